using System;
using System.ComponentModel.DataAnnotations;
using Emby.ApiClient.Model;

namespace Emby.Client.Db.Entities
{
/// <summary>
/// Local database entity for tracking user activity on items
/// </summary>
public class DbAction
{
    /// <summary>
    /// Gets or sets the unique identifier.
    /// </summary>
    /// <value>The unique identifier.</value>
    [MaxLength(50)]
    public string Id { get; set; }

    /// <summary>
    /// Gets or sets the date of the action.
    /// </summary>
    /// <value>The date.</value>
    public DateTime Date { get; set; }

    /// <summary>
    /// Gets or sets the item identifier.
    /// </summary>
    /// <value>The item identifier.</value>
    [MaxLength(50)]
    public string ItemId { get; set; }

    /// <summary>
    /// Gets or sets the server identifier.
    /// </summary>
    /// <value>The server identifier.</value>
    [MaxLength(50)]
    public string ServerId { get; set; }

    /// <summary>
    /// Gets or sets the position ticks.
    /// </summary>
    /// <value>The position ticks.</value>
    public long? PositionTicks { get; set; }

    /// <summary>
    /// Gets or sets the type of action.
    /// </summary>
    /// <value>The type of action.</value>
    public UserActionType Type { get; set; }

    /// <summary>
    /// Gets or sets the user identifier.
    /// </summary>
    /// <value>The user identifier.</value>
    [MaxLength(50)]
    public string UserId { get; set; }

    /// <summary>
    /// Action record from the API
    /// </summary>
    /// <param name="userAction">Action record from the API</param>
    /// <returns>Database entity</returns>
    public static DbAction FromUserAction(UserAction userAction)
    {
        // A missing Date is stored as DateTime.MinValue rather than left empty, and a present one
        // is first converted to local time, which drops its original offset.
        return new DbAction
        {
            Id = userAction.Id,
            ItemId = userAction.ItemId,
            Date = userAction.Date?.LocalDateTime ?? DateTime.MinValue,
            PositionTicks = userAction.PositionTicks,
            ServerId = userAction.ServerId,
            Type = userAction.Type,
            UserId = userAction.UserId
        };
    }

    /// <summary>
    /// API request object from local db format.
    /// </summary>
    /// <returns>Action record for use with the Api</returns>
    public UserAction ToUserAction()
    {
        // The DateTimeOffset constructor reads Date's Kind; the stored value is local time, so the
        // local offset is attached. DateTime.MinValue, stored for a missing Date, is read back as
        // no Date.
        return new UserAction
        {
            Id = Id,
            ItemId = ItemId,
            Date = Date == DateTime.MinValue ? (DateTimeOffset?)null : new DateTimeOffset(Date),
            PositionTicks = PositionTicks,
            ServerId = ServerId,
            Type = Type,
            UserId = UserId
        };
    }
}
}
