using Emby.ApiClient.Model;
using Emby.Client.Db.Common;
using Emby.Client.Db.Entities;
using Emby.Client.Model.Common;
using Emby.Client.Model.Services;
using Emby.Client.Sync.Model.Interfaces;
using Emby.Client.Sync.Model.Types;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Emby.Client.Db
{
    /// <summary>
    /// Sqlite repository for local items.
    /// </summary>
    public class LocalItemRepository : CommonBase, IItemRepository
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LocalItemRepository"/> class.
        /// </summary>
        /// <param name="serviceRoot">The service root.</param>
        public LocalItemRepository(IServiceRoot serviceRoot) : base(serviceRoot)
        {
            // create tables
            using (LocalDataContext context = new LocalDataContext(ServiceRoot))
            {
                // Applies any pending migrations before the repository is used, so every later
                // method can assume the LocalItems table exists and matches the current model.
                // This runs once per repository instance, on a context that is opened and disposed
                // here.
                context.Database.Migrate();
            }
        }

        /// <summary>
        /// Method determines if item is in local collection or not.
        /// </summary>
        /// <param name="serverGuid">Guid for server.</param>
        /// <param name="id">Item id.</param>
        /// <returns>true if exists, false if not.</returns>
        public bool CheckItemExists(string serverGuid, string id)
        {
            // Rows are keyed by a composite of server id and item id, both longs. The server guid
            // is reduced to a long, and a non-numeric item id makes Convert.ToInt64 throw a
            // FormatException instead of returning false.
            long serverId = serverGuid.LowerGuidPartAsLong();
            long itemId = Convert.ToInt64(id);

            using (LocalDataContext context = new LocalDataContext(ServiceRoot))
            {
                // Find takes the key values in key order (server id, then item id). It returns
                // null when no row matches.
                var res = context.LocalItems.Find(serverId, itemId);
                return res != null;
            }
        }

        /// <summary>
        /// Gets the local item from path.
        /// </summary>
        /// <param name="localPath">The local path.</param>
        /// <returns>The local item.</returns>
        public LocalItem GetItemFromPath(string localPath)
        {
            using (LocalDataContext context = new LocalDataContext(ServiceRoot))
            {
                // Matches the stored path by exact equality across all servers. If several rows
                // share a path, the first one the database returns is used. The result is null
                // when nothing matches.
                var res = context.LocalItems.FirstOrDefault(item => item.LocalPath == localPath);
                return res?.AsLocalItem();
            }
        }

        /// <summary>
        /// Method gets library items.
        /// </summary>
        /// <param name="serverGuid">Guid for server.</param>
        /// <param name="options">Items query options.</param>
        /// <returns>Query result with BaseItemDto's.</returns>
        public async Task<QueryResult<BaseItemDto>> GetLibraryItems(string serverGuid, ItemsQueryOptions options)
        {
            ItemsQuery query = new ItemsQuery(ServiceRoot);
            return await query.GetLibraryItemsAsync(serverGuid, options);
        }

        /// <summary>
        /// Method gets all library items.
        /// </summary>
        /// <param name="serverGuid">Server guid.</param>
        /// <returns>List of all LocalItem objects.</returns>
        public async Task<IList<LocalItem>> GetAllLibraryItems(string serverGuid)
        {
            long serverId = serverGuid.LowerGuidPartAsLong();

            using (LocalDataContext context = new LocalDataContext(ServiceRoot))
            {
                var res = await context.LocalItems.Where(item => item.ServerId == serverId).ToListAsync();
                return res.AsLocalItems().ToList();
            }
        }

        /// <summary>
        /// Method gets all library items by status.
        /// </summary>
        /// <param name="serverGuid">Server guid.</param>
        /// <param name="status">Sync status.</param>
        /// <returns>List of items.</returns>
        public async Task<IList<LocalItem>> GetLibraryItemsBySyncStatus(string serverGuid, params SyncJobItemStatus[] status)
        {
            long serverId = serverGuid.LowerGuidPartAsLong();

            using (LocalDataContext context = new LocalDataContext(ServiceRoot))
            {
                // The status array is translated into an IN clause. An empty array matches no
                // rows. The query runs synchronously inside this async method, so the caller's
                // thread blocks while it runs.
                var res = context.LocalItems.Where(item => item.ServerId == serverId && status.Contains(item.Status));
                return res.AsLocalItems().ToList();
            }
        }

        /// <summary>
        /// Gets all library items for particular type.
        /// </summary>
        /// <param name="serverGuid">Server guid.</param>
        /// <param name="types">The types.</param>
        /// <returns>List of items.</returns>
        public async Task<IList<LocalItem>> GetLibraryItemsByType(string serverGuid, List<string> types)
        {
            long serverId = serverGuid.LowerGuidPartAsLong();
            // Only fully synced items are listed by type, so items still downloading or in any
            // other state are excluded.
            SyncJobItemStatus[] syncStatus = { SyncJobItemStatus.Synced };

            using (LocalDataContext context = new LocalDataContext(ServiceRoot))
            {
                // An empty type list returns no items.
                var res = context.LocalItems.Where(item => item.ServerId == serverId && syncStatus.Contains(item.Status) && types.Contains(item.ItemType));
                return res.AsLocalItems().ToList();
            }
        }

        /// <summary>
        /// Method gets library item by id.
        /// </summary>
        /// <param name="serverGuid">Server guid.</param>
        /// <param name="id">Item's id.</param>
        /// <returns>LocalItem.</returns>
        public async Task<LocalItem> GetLibraryItem(string serverGuid, string id)
        {
            long serverId = serverGuid.LowerGuidPartAsLong();
            // Throws when the id is not numeric.
            long itemId = Convert.ToInt64(id);

            using (LocalDataContext context = new LocalDataContext(ServiceRoot))
            {
                var res = await context.LocalItems.FindAsync(serverId, itemId);
                return res?.AsLocalItem();
            }
        }

        /// <summary>
        /// Gets the library item by synchronize unique identifier.
        /// </summary>
        /// <param name="syncGuid">The synchronize unique identifier.</param>
        /// <returns>Task&lt;LocalItem&gt;.</returns>
        public async Task<LocalItem> GetLibraryItemBySyncGuid(string syncGuid)
        {
            using (LocalDataContext context = new LocalDataContext(ServiceRoot))
            {
                // Searches by sync guid across every server, with no server filter. The result is
                // null if there is no match.
                var res = await context.LocalItems
                    .FirstOrDefaultAsync(e => e.SyncGuid == syncGuid);
                return res?.AsLocalItem();
            }
        }

        /// <summary>
        /// Gets the library items by ids.
        /// </summary>
        /// <param name="serverGuid">The server guid.</param>
        /// <param name="ids">The ids.</param>
        /// <returns>Items with given ids.</returns>
        public async Task<IList<LocalItem>> GetLibraryItemsByIds(string serverGuid, List<string> ids)
        {
            var serverId = serverGuid.LowerGuidPartAsLong();    // ids of a server in data base
            // Every id must parse as a long, otherwise the whole call throws before the database
            // is queried.
            var longIds = ids.Select(e => Convert.ToInt64(e)).ToList(); // ids from caller

            using (LocalDataContext context = new LocalDataContext(ServiceRoot))
            {
                List<DbItem> dbItems = await context.LocalItems.Where(
                    item => item.ServerId == serverId &&
                    longIds.Contains(item.Id)).ToListAsync();
                // Restores the caller's order, because the IN query returns rows in database
                // order. For example, ids [30, 10, 20] with rows 10 and 30 present give 30 then
                // 10. Ids that are missing are skipped, and a duplicate id yields its row only
                // once.
                var orderedDbItems = dbItems.OrderBy(item => longIds.IndexOf(item.Id));
                var res = orderedDbItems.Select(item => item.AsLocalItem());
                return res.ToList();
            }
        }

        /// <summary>
        /// Gets the library item paths (with item ids) from ids.
        /// </summary>
        /// <param name="serverId">The server identifier.</param>
        /// <param name="ids">The ids.</param>
        /// <returns>List of ItemIdWithPath</returns>
        public async Task<IList<ItemIdWithPath>> GetLibraryItemPathsByIds(string serverId, List<string> ids)
        {
            // Distinct relies on ItemIdWithPath equality. The result keeps the order of the ids
            // that were found.
            return (from localItem in await GetLibraryItemsByIds(serverId, ids) select CreateItemIdWithPath(localItem)).Distinct().ToList();
        }

        /// <summary>
        /// Method to get item's sync status. It doesn't check if item is desired or not. User action queue has such property.
        /// </summary>
        /// <param name="serverGuid">Server guid.</param>
        /// <param name="id">Item id.</param>
        /// <returns>Local item's status.</returns>
        public SyncJobItemStatus? GetSyncStatusForItem(string serverGuid, string id)
        {
            long serverId = serverGuid.LowerGuidPartAsLong();
            long itemId = Convert.ToInt64(id);

            using (var context = new LocalDataContext(ServiceRoot))
            {
                var res = context.LocalItems.Find(serverId, itemId);
                return res?.Status;
            }
        }

        /// <summary>
        /// Method gets all library items according given parameters and predicate.
        /// </summary>
        /// <param name="serverGuid">Server guid.</param>
        /// <param name="status">Items' status.</param>
        /// <param name="predicate">The predicate.</param>
        /// <returns>List of ids.</returns>
        public List<string> GetItemIdsBySyncStatus(string serverGuid, SyncJobItemStatus[] status, Func<LocalItem, bool> predicate)
        {
            long serverId = serverGuid.LowerGuidPartAsLong();

            using (LocalDataContext context = new LocalDataContext(ServiceRoot))
            {
                // Status filtering is done in the database, but the predicate runs in memory on
                // the converted items because it is a delegate and cannot be translated to SQL.
                var res = context.LocalItems.Where(item => item.ServerId == serverId && status.Contains(item.Status))
                    .AsLocalItems().Where(predicate);
                return res.Select(item => item.ItemId).ToList();
            }
        }

        /// <summary>
        /// Gets the library item types.
        /// </summary>
        /// <param name="serverId">The server identifier.</param>
        /// <returns>Task&lt;IList&lt;System.String&gt;&gt;.</returns>
        public Task<IList<string>> GetLibarytemTypes(string serverId)
        {
            // Forwards to GetLibraryItemTypes, which does the actual work.
            return GetLibraryItemTypes(serverId);
        }

        /// <summary>
        /// Gets the library item types.
        /// </summary>
        /// <param name="serverGuid">The server unique identifier.</param>
        /// <returns>Task&lt;IList&lt;System.String&gt;&gt;.</returns>
        public async Task<IList<string>> GetLibraryItemTypes(string serverGuid)
        {
            long serverId = serverGuid.LowerGuidPartAsLong();

            using (LocalDataContext context = new LocalDataContext(ServiceRoot))
            {
                // The distinct set of item types stored for this server. A server with no rows
                // gives an empty list.
                return await context.LocalItems.Where(item => item.ServerId == serverId).Select(item => item.ItemType).Distinct().ToListAsync();
            }
        }

        /// <summary>
        /// Method adds LocalItem to repository.
        /// </summary>
        /// <param name="item">Local item.</param>
        /// <returns>None.</returns>
        public async Task AddLibraryItem(LocalItem item)
        {
            using (LocalDataContext context = new LocalDataContext(ServiceRoot))
            {
                DebugLog($"[ItemRepository] InsertNew '{item.Item.Name}'");

                // Adding a row whose server and item key already exists fails on SaveChanges. To
                // change an existing row, use UpdateLibraryItem instead.
                context.LocalItems.Add(item.AsDbItem());
                await context.SaveChangesAsync();
            }
        }

        /// <summary>
        /// Deletes the library item by item.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns>Task.</returns>
        public async Task DeleteLibraryItemByItem(LocalItem item)
        {
            using (LocalDataContext context = new LocalDataContext(ServiceRoot))
            {
                // Removes by key through a detached entity built from the item, so the item's
                // server and item ids must match a stored row. If no row matches, SaveChanges
                // throws a concurrency exception.
                context.LocalItems.Remove(item.AsDbItem());
                await context.SaveChangesAsync();
            }
        }

        /// <summary>
        /// Method deletes LocalItem from repository.
        /// </summary>
        /// <param name="serverGuid">Server guid.</param>
        /// <param name="id">Item's id.</param>
        /// <returns>Deleted item.</returns>
        public async Task<LocalItem> DeleteLibraryItem(string serverGuid, string id)
        {
            long serverId = serverGuid.LowerGuidPartAsLong();

            using (LocalDataContext context = new LocalDataContext(ServiceRoot))
            {
                // Unlike the other lookups, this one parses the id with AsLong rather than
                // Convert.ToInt64.
                var localItem = await context.LocalItems.FindAsync(serverId, id.AsLong());
                if (localItem != null)
                {
                    context.LocalItems.Remove(localItem);
                    await context.SaveChangesAsync();
                }

                return localItem?.AsLocalItem();
            }
        }

        /// <summary>
        /// Method removes all items from repository.
        /// </summary>
        /// <returns>None.</returns>
        public async Task ClearLibrary()
        {
            using (LocalDataContext context = new LocalDataContext(ServiceRoot))
            {
                // Loads every row into the context and deletes them one by one on save. This
                // covers items for all servers.
                context.LocalItems.RemoveRange(context.LocalItems);
                await context.SaveChangesAsync();
            }
        }

        /// <summary>
        /// Method updates LocalItem in local repository.
        /// </summary>
        /// <param name="serverGuid">Guid for server.</param>
        /// <param name="id">Item id.</param>
        /// <param name="item">LocalItem.</param>
        /// <returns>None.</returns>
        public async Task UpdateLibraryItem(string serverGuid, string id, LocalItem item)
        {
            using (LocalDataContext context = new LocalDataContext(ServiceRoot))
            {
                // Marks the whole converted entity as modified, so every column is overwritten
                // using the key carried inside the item. The serverGuid and id parameters are not
                // used to locate the row. If no row matches the key, SaveChanges throws a
                // concurrency exception.
                context.Entry(item.AsDbItem()).State = EntityState.Modified;
                await context.SaveChangesAsync();
            }
        }

        // private methods
        private ItemIdWithPath CreateItemIdWithPath(LocalItem localItem)
        {
            var itemIdWithPath = new ItemIdWithPath { ItemId = localItem.ItemId, LocalPath = localItem.LocalPath };
            // Falls back to the first media source that has a usable location when no local path
            // is stored. The stream URL is preferred over the source path. The result is null if
            // no source has a non-empty value.
            if (itemIdWithPath.LocalPath.IsEmpty())
            {
                if (localItem.Item?.MediaSources?.Count > 0)
                {
                    itemIdWithPath.LocalPath = localItem.Item.MediaSources.Select(e => e.StreamUrl ?? e.Path).FirstOrDefault(e => e.IsNotEmpty());
                }
            }

            return itemIdWithPath;
        }
    }
}
