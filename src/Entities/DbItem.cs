using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Emby.ApiClient.Model;
using Emby.Client.Model.Common;
using Emby.Client.Sync.Model.Types;

namespace Emby.Client.Db.Entities
{
/// <summary>
/// Local database entity of item
/// </summary>
public class DbItem
{
    /// <summary>
    ///     Sync server id
    /// </summary>
    public long Id { get; set; }

    /// <summary>
    ///     Gets or sets the server identifier.
    /// </summary>
    /// <value>The server identifier.</value>
    public long ServerId { get; set; }

    /// <summary>
    ///     Server unique id (guid)
    /// </summary>
    /// <value>The server guid.</value>
    [MaxLength(50)]
    public string ServerGuid { get; set; }

    /// <summary>
    ///     Gets or sets the item identifier.
    /// </summary>
    /// <value>The item identifier.</value>
    [MaxLength(50)]
    public string ItemId { get; set; }

    /// <summary>
    /// Copied unchanged from the LocalItem and handed back to DbLocalItem unchanged.
    /// </summary>
    public long SyncJobItemId { get; set; }

    /// <summary>
    ///     Gets or sets the local path.
    /// </summary>
    /// <value>The local path.</value>
    [MaxLength(500)]
    public string LocalPath { get; set; }

    /// <summary>
    ///     Gets or sets the item JSON-blob.
    /// </summary>
    /// <value>The item JSON-blob.</value>
    public string ItemBlob { get; set; }

    /// <summary>
    ///     Gets or sets the status.
    /// </summary>
    /// <value>The status.</value>
    public SyncJobItemStatus Status { get; set; }

    /// <summary>
    /// Indexed and limited to 40 characters; longer values are rejected by length validation.
    /// </summary>
    [MaxLength(40)]
    public string SyncGuid { get; set; }

    /// <summary>
    ///     Gets or sets the type of the item.
    /// </summary>
    /// <value>The type of the item.</value>
    [MaxLength(20)]
    public string ItemType { get; set; }

    /// <summary>
    ///     Gets or sets the type of the media.
    /// </summary>
    /// <value>The type of the media.</value>
    [MaxLength(20)]
    public string MediaType { get; set; }

    /// <summary>
    ///     Gets or sets a value indicating whether this instance is folder.
    /// </summary>
    /// <value><c>true</c> if this instance is folder; otherwise, <c>false</c>.</value>
    public bool? IsFolder { get; set; }

    /// <summary>
    ///     Gets or sets the parent identifier.
    /// </summary>
    /// <value>The parent identifier.</value>
    public long? ParentId { get; set; }

    /// <summary>
    ///     Gets or sets the season identifier.
    /// </summary>
    /// <value>The season identifier.</value>
    public long? SeasonId { get; set; }

    /// <summary>
    ///     Gets or sets the series identifier.
    /// </summary>
    /// <value>The series identifier.</value>
    public long? SeriesId { get; set; }

    /// <summary>
    ///     Gets or sets the album identifier.
    /// </summary>
    /// <value>The album identifier.</value>
    public long? AlbumId { get; set; }

    /// <summary>
    ///     Gets or sets the index number.
    /// </summary>
    /// <value>The index number.</value>
    public int? IndexNumber { get; set; }

    /// <summary>
    ///     Gets or sets the parent index number.
    /// </summary>
    /// <value>The parent index number.</value>
    public int? ParentIndexNumber { get; set; }

    /// <summary>
    ///     Gets or sets the index of the sort.
    /// </summary>
    /// <value>The index of the sort.</value>
    public int? SortIndexNumber { get; set; }

    /// <summary>
    ///     Gets or sets the sort parent index number.
    /// </summary>
    /// <value>The sort parent index number.</value>
    public int? SortParentIndexNumber { get; set; }

    /// <summary>
    ///     Gets or sets the name of the sort.
    /// </summary>
    /// <value>The name of the sort.</value>
    [MaxLength(100)]
    public string SortName { get; set; }

    /// <summary>
    ///     Gets or sets the display order.
    /// </summary>
    /// <value>The display order.</value>
    [MaxLength(100)]
    public string DisplayOrder { get; set; }

    /// <summary>
    ///     Gets or sets the premiere date.
    /// </summary>
    /// <value>The premiere date.</value>
    public DateTime? PremiereDate { get; set; }

    /// <summary>
    ///     Gets or sets the production year.
    /// </summary>
    /// <value>The production year.</value>
    public int? ProductionYear { get; set; }

    /// <summary>
    ///     Gets or sets the date created.
    /// </summary>
    /// <value>The date created.</value>
    public DateTime? DateCreated { get; set; }

    /// <summary>
    ///     Gets or sets the parent.
    /// </summary>
    /// <value>The parent.</value>
    public DbItem Parent { get; set; }

    /// <summary>
    ///     Gets or sets the children.
    /// </summary>
    /// <value>The children.</value>
    public ICollection<DbItem> Children { get; set; }

    /// <summary>
    ///     Creates the local storable item from item on server
    /// </summary>
    /// <param name="localItem">Item object</param>
    /// <returns>DbItem.</returns>
    public static DbItem FromLocalItem(LocalItem localItem)
    {
        // Dereferences localItem.Item with no null check, so an item with no Item throws
        // NullReferenceException here.
        return new DbItem
        {
            Id = localItem.Id,
            ServerId = localItem.ServerId.LowerGuidPartAsLong(),
            ItemId = localItem.ItemId,
            ItemType = localItem.Item.Type,
            MediaType = localItem.Item.MediaType,
            LocalPath = localItem.LocalPath,
            ServerGuid = localItem.ServerId,
            Status = localItem.Status,
            SyncGuid = localItem.SyncGuid,
            SyncJobItemId = localItem.SyncJobItemId,
            IsFolder = localItem.Item.IsFolder,
            ParentId = localItem.Item.ParentId?.AsLong(),
            SeriesId = localItem.Item.SeriesId?.AsLong(),
            SeasonId = localItem.Item.SeasonId?.AsLong(),
            AlbumId = localItem.Item.AlbumId?.AsLong(),
            IndexNumber = localItem.Item.IndexNumber,
            ParentIndexNumber = localItem.Item.ParentIndexNumber,
            SortIndexNumber = localItem.Item.SortIndexNumber,
            SortParentIndexNumber = localItem.Item.SortParentIndexNumber,
            DisplayOrder = localItem.Item.DisplayOrder,
            PremiereDate = localItem.Item.PremiereDate?.LocalDateTime,
            ProductionYear = localItem.Item.ProductionYear,
            DateCreated = localItem.Item.DateCreated?.LocalDateTime,
            SortName = localItem.Item.SortName,
            ItemBlob = LocalDataContext.JsonSerializer.SerializeToString(localItem.Item)
        };
    }
}
}
