/*
 * Plain holder pairing an item id and server id with a level.
 */
namespace Emby.Client.Db.Dto
{
public class HierarchyId
{
    public long Id { get; set; }

    public long ServerId { get; set; }

    public int Level { get; set; }
}
}
