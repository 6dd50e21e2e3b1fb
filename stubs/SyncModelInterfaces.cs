// Stand-in for the sync model's repository interfaces (the host program's library, not served by
// any registry). They declare the public calls of LocalItemRepository and UserActionRepository.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Emby.ApiClient.Model;
using Emby.Client.Model.Common;
using Emby.Client.Sync.Model.Types;

namespace Emby.Client.Sync.Model.Interfaces
{
    public interface IItemRepository
    {
        bool CheckItemExists(string serverGuid, string id);

        LocalItem GetItemFromPath(string localPath);

        Task<QueryResult<BaseItemDto>> GetLibraryItems(string serverGuid, ItemsQueryOptions options);

        Task<IList<LocalItem>> GetAllLibraryItems(string serverGuid);

        Task<IList<LocalItem>> GetLibraryItemsBySyncStatus(string serverGuid, params SyncJobItemStatus[] status);

        Task<IList<LocalItem>> GetLibraryItemsByType(string serverGuid, List<string> types);

        Task<LocalItem> GetLibraryItem(string serverGuid, string id);

        Task<LocalItem> GetLibraryItemBySyncGuid(string syncGuid);

        Task<IList<LocalItem>> GetLibraryItemsByIds(string serverGuid, List<string> ids);

        Task<IList<ItemIdWithPath>> GetLibraryItemPathsByIds(string serverId, List<string> ids);

        SyncJobItemStatus? GetSyncStatusForItem(string serverGuid, string id);

        List<string> GetItemIdsBySyncStatus(string serverGuid, SyncJobItemStatus[] status, Func<LocalItem, bool> predicate);

        Task<IList<string>> GetLibarytemTypes(string serverId);

        Task<IList<string>> GetLibraryItemTypes(string serverGuid);

        Task AddLibraryItem(LocalItem item);

        Task DeleteLibraryItemByItem(LocalItem item);

        Task<LocalItem> DeleteLibraryItem(string serverGuid, string id);

        Task ClearLibrary();

        Task UpdateLibraryItem(string serverGuid, string id, LocalItem item);
    }

    public interface IUserActionRepository
    {
        event AsyncEventHandler<UserActionEventArgs> UserActionAdded;

        Task AddUserAction(string id, UserAction action);

        Task<IList<UserAction>> GetByServerId(string serverId);

        Task<UserAction> GetUserAction(string id);

        Task DeleteUserAction(string id);

        Task DeleteUserActions(IList<string> ids);

        Task ClearUserActions();
    }
}
