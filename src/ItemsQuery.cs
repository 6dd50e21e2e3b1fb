/*
 * Answers a browse request over one server's stored items with one SQLite context: it narrows the
 * rows to that server, optionally to the descendants of a parent found by GetDescendants, then to
 * the wanted item types, counts what is left, and only then sorts and pages. Counting before Skip
 * and Take makes TotalRecordCount cover every match, not just the returned page. GetDescendants
 * reuses the caller's context and hands back only ids, which become an id filter on the main
 * query.
 */
using Emby.ApiClient.Model;
using Emby.Client.Db.Common;
using Emby.Client.Db.Dto;
using Emby.Client.Db.Entities;
using Emby.Client.Model.Common;
using Emby.Client.Model.Services;
using Emby.Client.Sync.Model.Types;
using Microsoft.EntityFrameworkCore;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Emby.Client.Db
{
    /// <summary>
    /// Browses the stored items of one server: filter, sort and page.
    /// </summary>
    public class ItemsQuery : CommonBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ItemsQuery"/> class.
        /// </summary>
        /// <param name="serviceRoot">The service root.</param>
        public ItemsQuery(IServiceRoot serviceRoot) : base(serviceRoot)
        {
        }

        /// <summary>
        /// Method gets library items.
        /// </summary>
        /// <param name="serverGuid">Guid for server.</param>
        /// <param name="options">Items query options.</param>
        /// <returns>Query result with BaseItemDto's.</returns>
        public async Task<QueryResult<BaseItemDto>> GetLibraryItemsAsync(string serverGuid, ItemsQueryOptions options)
        {
            // Rows store the server as a long, so the guid is reduced to that key once and reused
            // by every filter below.
            long serverId = serverGuid.LowerGuidPartAsLong();

            // The context is disposed when this block ends, so the result is materialized with
            // ToArray inside it rather than returned as a deferred query.
            using (LocalDataContext context = new LocalDataContext(ServiceRoot))
            {
                IQueryable<DbItem> items = context.LocalItems.Where(item => item.ServerId == serverId);

                if (options.ParentId.IsNotEmpty())
                {
                    var descendants = await GetDescendants(context, serverId, options.ParentId.AsLong(), options.Recursive);
                    var ids = descendants.Select(e => e.Id).ToList();
                    // Matching on Id alone is enough here because both this query and
                    // GetDescendants are already limited to the same server.
                    items = items.Where(item => ids.Contains(item.Id));
                }

                if (options.IncludeItemTypes?.Length > 0)
                {
                    var types = options.IncludeItemTypes;
                    items = items.Where(item => types.Contains(item.ItemType));
                }

                // Example: four episodes below the parent give 4 here even when StartIndex 1 and
                // Limit 2 return only two of them.
                int totalRecordCount = await items.CountAsync();

                if (options.SortBy.IsNotEmpty())
                {
                    items = items.OrderBy(options.SortBy, options.SortDescending);
                }

                // Skip comes before Take: descending E4, E3, E2, E1 with StartIndex 1 and Limit 2
                // yields E3, E2.
                if (options.StartIndex.HasValue)
                {
                    items = items.Skip(options.StartIndex.Value);
                }

                if (options.Limit.HasValue)
                {
                    items = items.Take(options.Limit.Value);
                }

                return new QueryResult<BaseItemDto>
                {
                    Items = items.AsLocalItems().Select(item => item.Item).ToArray(),
                    TotalRecordCount = totalRecordCount
                };
            }
        }

        // Walks down from the parent one level per query through the (ServerId, ParentId) index;
        // Level is the depth below the parent.
        private static async Task<List<HierarchyId>> GetDescendants(LocalDataContext context, long serverId, long parentId, bool recursive)
        {
            var descendants = new List<HierarchyId>();
            var parentIds = new List<long> { parentId };

            // The loop ends on a level with no children; without recursion parentIds is emptied
            // after the first level, so only direct children come back. Example: parent 1 with
            // seasons 2 and 3 and episodes 4 to 7 runs three queries, the last finding nothing.
            for (int level = 1; parentIds.Count > 0; level++)
            {
                // The parent itself is never added, only rows whose ParentId is in the current
                // level; the null check guards the Value read.
                var children = await context.LocalItems
                    .Where(item => item.ServerId == serverId && item.ParentId != null && parentIds.Contains(item.ParentId.Value))
                    .Select(item => new HierarchyId { Id = item.Id, ServerId = item.ServerId, Level = level })
                    .ToListAsync();
                descendants.AddRange(children);
                parentIds = recursive ? children.Select(e => e.Id).ToList() : new List<long>();
            }

            return descendants;
        }
    }
}
