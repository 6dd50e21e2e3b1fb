// Stand-in for the sync model's types (the host program's library, not served by any registry).
// Only the members that src/ uses are here, and ItemsQueryOptions for GetLibraryItems.
using System;
using System.Globalization;
using Emby.ApiClient.Model;

namespace Emby.Client.Sync.Model.Types
{
    /// <summary>
    /// An item synced to this device.
    /// </summary>
    public class LocalItem
    {
        public long Id { get; set; }

        /// <summary>
        /// The item's id as the server gives it, derived from Id.
        /// </summary>
        public string ItemId => Id.ToString(CultureInfo.InvariantCulture);

        public string ServerId { get; set; }

        public string SyncGuid { get; set; }

        public string LocalPath { get; set; }

        public SyncJobItemStatus Status { get; set; }

        public long SyncJobItemId { get; set; }

        public virtual BaseItemDto Item { get; set; }
    }

    public enum SyncJobItemStatus
    {
        Queued,
        Synced
    }

    public class ItemIdWithPath
    {
        public string ItemId { get; set; }

        public string LocalPath { get; set; }
    }

    public class UserActionEventArgs : EventArgs
    {
        public UserActionEventArgs(UserAction userAction)
        {
            UserAction = userAction;
        }

        public UserAction UserAction { get; }
    }

    /// <summary>
    /// What GetLibraryItems filters, sorts and pages by.
    /// </summary>
    public class ItemsQueryOptions
    {
        public string ParentId { get; set; }

        public bool Recursive { get; set; }

        public string[] IncludeItemTypes { get; set; }

        /// <summary>
        /// Name of a DbItem property.
        /// </summary>
        public string SortBy { get; set; }

        public bool SortDescending { get; set; }

        public int? StartIndex { get; set; }

        public int? Limit { get; set; }
    }
}
