// Stand-in for the API client's model types (the host program's library, not served by any
// registry). Only the members that src/ uses are here.
using System;
using System.Collections.Generic;

namespace Emby.ApiClient.Model
{
    /// <summary>
    /// An item as the server describes it.
    /// </summary>
    public class BaseItemDto
    {
        public string Name { get; set; }

        public string Type { get; set; }

        public string MediaType { get; set; }

        public bool? IsFolder { get; set; }

        public string ParentId { get; set; }

        public string SeriesId { get; set; }

        public string SeasonId { get; set; }

        public string AlbumId { get; set; }

        public int? IndexNumber { get; set; }

        public int? ParentIndexNumber { get; set; }

        public int? SortIndexNumber { get; set; }

        public int? SortParentIndexNumber { get; set; }

        public string DisplayOrder { get; set; }

        public DateTimeOffset? PremiereDate { get; set; }

        public int? ProductionYear { get; set; }

        public DateTimeOffset? DateCreated { get; set; }

        public string SortName { get; set; }

        public List<MediaSourceInfo> MediaSources { get; set; }
    }

    /// <summary>
    /// A location the item's media can be read from.
    /// </summary>
    public class MediaSourceInfo
    {
        public string Path { get; set; }

        public string StreamUrl { get; set; }
    }

    /// <summary>
    /// One page of a query's items with the count of all that matched.
    /// </summary>
    public class QueryResult<T>
    {
        public T[] Items { get; set; }

        public int TotalRecordCount { get; set; }
    }

    /// <summary>
    /// Something the user did with an item while offline, queued for the server.
    /// </summary>
    public class UserAction
    {
        public string Id { get; set; }

        public string ItemId { get; set; }

        public string ServerId { get; set; }

        public string UserId { get; set; }

        public UserActionType Type { get; set; }

        public DateTimeOffset? Date { get; set; }

        public long? PositionTicks { get; set; }
    }

    public enum UserActionType
    {
        PlayedItem
    }
}
