/*
 * Fills the database folder named by its one argument with a series, a season and two episodes for
 * a single server, prints the episodes found below the series, then queues a played action for the
 * first episode and prints how many actions the server holds. Both repositories are built over the
 * same ServiceRoot. Store skips ids already present, so a second run on the same folder reuses the
 * stored items while still queuing another action under a fresh id.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Emby.ApiClient.Model;
using Emby.Client.Db;
using Emby.Client.Model.Services;
using Emby.Client.Sync.Model.Interfaces;
using Emby.Client.Sync.Model.Types;

namespace Example
{
    /// <summary>
    /// Stores a small series for one server, lists its episodes and queues a played action.
    /// </summary>
    public static class Program
    {
        private const string ServerGuid = "6f9619ff-8b86-d011-b42d-00c04fc964ff";

        public static async Task<int> Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: dotnet run --project example -- <database folder>");
                return 1;
            }

            // The folder has to exist before the context opens its localdata.db file inside it;
            // CreateDirectory does nothing when it is already there.
            Directory.CreateDirectory(args[0]);
            var serviceRoot = new ServiceRoot(args[0]);
            IItemRepository items = new LocalItemRepository(serviceRoot);
            IUserActionRepository actions = new UserActionRepository(serviceRoot);

            // Ids chain through ParentId: series 100 holds season 101, which holds episodes 102
            // and 103.
            await Store(items, 100, "Series", "The Show", null);
            await Store(items, 101, "Season", "Season 1", 100);
            await Store(items, 102, "Episode", "Pilot", 101);
            await Store(items, 103, "Episode", "Second", 101);

            // Recursive is needed because the episodes sit two levels below series 100; a
            // direct-children query would reach only season 101, which the Episode filter then
            // drops.
            var episodes = await items.GetLibraryItems(ServerGuid, new ItemsQueryOptions
            {
                ParentId = "100",
                Recursive = true,
                IncludeItemTypes = new[] { "Episode" },
                SortBy = "SortName"
            });
            Console.WriteLine($"{episodes.TotalRecordCount} episodes:");
            foreach (var episode in episodes.Items)
            {
                Console.WriteLine($"  {episode.Name}");
            }

            // Subscribed before AddUserAction so this run's action is announced; the handler
            // returns a completed Task because the event's delegate type is asynchronous.
            actions.UserActionAdded += (sender, e) =>
            {
                Console.WriteLine($"queued {e.UserAction.Type} of item {e.UserAction.ItemId}");
                return Task.CompletedTask;
            };
            string id = Guid.NewGuid().ToString("N");
            await actions.AddUserAction(id, new UserAction
            {
                Id = id,
                ItemId = "102",
                ServerId = ServerGuid,
                UserId = "user",
                Type = UserActionType.PlayedItem,
                Date = DateTimeOffset.Now
            });

            var queued = await actions.GetByServerId(ServerGuid);
            Console.WriteLine($"{queued.Count} actions queued for the server");
            return 0;
        }

        private static async Task Store(IItemRepository items, long id, string type, string name, long? parentId)
        {
            if (items.CheckItemExists(ServerGuid, id.ToString()))
            {
                return;
            }

            await items.AddLibraryItem(new LocalItem
            {
                Id = id,
                ServerId = ServerGuid,
                Status = SyncJobItemStatus.Synced,
                LocalPath = "/media/" + name,
                Item = new BaseItemDto { Name = name, SortName = name, Type = type, ParentId = parentId?.ToString() }
            });
        }
    }
}
