/*
 * Presents a stored DbItem as a LocalItem by copying its columns and holding the item JSON
 * unparsed until Item is first read.
 */
using Emby.ApiClient.Model;
using Emby.Client.Db.Entities;
using Emby.Client.Model.Common;
using Emby.Client.Sync.Model.Types;

namespace Emby.Client.Db.Dto
{
public sealed class DbLocalItem : LocalItem
{
    private string itemBlob;
    private BaseItemDto baseItem;

    internal DbLocalItem(DbItem dbItem)
    {
        Id = dbItem.Id;
        ServerId = dbItem.ServerGuid;
        Status = dbItem.Status;
        SyncGuid = dbItem.SyncGuid;
        SyncJobItemId = dbItem.SyncJobItemId;
        LocalPath = dbItem.LocalPath;
        itemBlob = dbItem.ItemBlob;
    }

    public override BaseItemDto Item
    {
        get
        {
            // Parses at most once and then drops the blob so the cached object is the only copy;
            // the setter clears both, so a stale blob can't replace a set value.
            if (baseItem == null &&
                itemBlob.IsNotEmpty())
            {
                baseItem = LocalDataContext.JsonSerializer.DeserializeFromString<BaseItemDto>(itemBlob);
                itemBlob = null;
            }

            return baseItem;
        }

        set
        {
            baseItem = value;
            itemBlob = null;
        }
    }
}
}
