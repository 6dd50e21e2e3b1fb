/*
 * Exercises LocalItemRepository through its interface against a real SQLite file in the fresh
 * folder TempStore gives each test: persistence across instances, lookups by each key, list
 * filters, id lists in the caller's order, updates, deletes and the library browse. Items for
 * OtherServer are mixed in to show that results stay within one server.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Emby.ApiClient.Model;
using Emby.Client.Sync.Model.Interfaces;
using Emby.Client.Sync.Model.Types;
using Xunit;

namespace Emby.Client.Db.Tests
{
    public class LocalItemRepositoryTests : TempStore
    {
        private readonly IItemRepository repository;

        public LocalItemRepositoryTests()
        {
            repository = new LocalItemRepository(Root);
        }

        [Fact]
        public async Task ItemsOutliveTheRepository()
        {
            await repository.AddLibraryItem(Item(1, "Movie", "Film"));

            // A second instance over the same root must see the item, so storage lives in the
            // database file, not in the repository object.
            IItemRepository reopened = new LocalItemRepository(Root);

            Assert.True(reopened.CheckItemExists(Server, "1"));
        }

        [Fact]
        public async Task AddedItemIsFoundByEachKey()
        {
            // Queued rather than the helper's default Synced, so GetSyncStatusForItem is seen
            // returning the stored value.
            var item = Item(7, "Movie", "Film", status: SyncJobItemStatus.Queued);
            // Year and premiere date check that item fields beyond the name come back from
            // storage.
            item.Item.ProductionYear = 1999;
            item.Item.PremiereDate = new DateTimeOffset(1999, 3, 31, 0, 0, 0, TimeSpan.Zero);
            await repository.AddLibraryItem(item);

            var found = await repository.GetLibraryItem(Server, "7");
            Assert.Equal(Server, found.ServerId);
            Assert.Equal("7", found.ItemId);
            Assert.Equal("Film", found.Item.Name);
            Assert.Equal(1999, found.Item.ProductionYear);
            Assert.Equal(item.Item.PremiereDate, found.Item.PremiereDate);
            Assert.True(repository.CheckItemExists(Server, "7"));
            // The same id on OtherServer is not found, so the server is part of the lookup key.
            Assert.False(repository.CheckItemExists(OtherServer, "7"));
            Assert.Equal(SyncJobItemStatus.Queued, repository.GetSyncStatusForItem(Server, "7"));
            // Path and sync guid come from the Item helper: /media/ plus the name, and sync- plus
            // the id.
            Assert.Equal(7, repository.GetItemFromPath("/media/Film").Id);
            Assert.Equal(7, (await repository.GetLibraryItemBySyncGuid("sync-7")).Id);
        }

        [Fact]
        public async Task ListsFilterByServerStatusAndType()
        {
            await repository.AddLibraryItem(Item(1, "Movie", "Synced film"));
            await repository.AddLibraryItem(Item(2, "Movie", "Queued film", status: SyncJobItemStatus.Queued));
            await repository.AddLibraryItem(Item(3, "Audio", "Song"));
            await repository.AddLibraryItem(Item(4, "Book", "Elsewhere", server: OtherServer));

            // Three items belong to Server; item 4 on OtherServer is left out here and its Book
            // type is absent from the type list.
            Assert.Equal(3, (await repository.GetAllLibraryItems(Server)).Count);
            Assert.Equal(new long[] { 2 }, (await repository.GetLibraryItemsBySyncStatus(Server, SyncJobItemStatus.Queued)).Select(e => e.Id));
            // Only item 1 is expected though item 2 is also a Movie; the two differ only in item 2
            // being Queued.
            Assert.Equal(new long[] { 1 }, (await repository.GetLibraryItemsByType(Server, new List<string> { "Movie" })).Select(e => e.Id));
            Assert.Equal(new[] { "Audio", "Movie" }, (await repository.GetLibraryItemTypes(Server)).OrderBy(e => e));
            // Among Synced items 1 and 3 the predicate keeps the Audio one, and ids come back as
            // strings.
            var ids = repository.GetItemIdsBySyncStatus(Server, new[] { SyncJobItemStatus.Synced }, e => e.Item.Type == "Audio");
            Assert.Equal(new[] { "3" }, ids);
        }

        [Fact]
        public async Task ByIdsKeepsCallersOrderAndFallsBackToMediaSources()
        {
            // Item 10 has no LocalPath and one source with both Path and StreamUrl, and the stream
            // URL is expected; item 20 has an empty LocalPath, an empty first source and a Path in
            // the second, and /source is expected; item 30 keeps its own path.
            var streamed = Item(10, "Movie", "Streamed");
            streamed.LocalPath = null;
            streamed.Item.MediaSources = new List<MediaSourceInfo> { new MediaSourceInfo { Path = "/source", StreamUrl = "http://localhost/stream" } };
            var sourced = Item(20, "Movie", "Sourced");
            sourced.LocalPath = "";
            sourced.Item.MediaSources = new List<MediaSourceInfo> { new MediaSourceInfo(), new MediaSourceInfo { Path = "/source" } };
            await repository.AddLibraryItem(streamed);
            await repository.AddLibraryItem(sourced);
            await repository.AddLibraryItem(Item(30, "Movie", "Local"));

            // Unknown id 99 is dropped and the rest come back in request order, 30 before 10, not
            // in id order.
            var items = await repository.GetLibraryItemsByIds(Server, new List<string> { "30", "99", "10" });
            Assert.Equal(new long[] { 30, 10 }, items.Select(e => e.Id));

            var paths = await repository.GetLibraryItemPathsByIds(Server, new List<string> { "10", "20", "30" });
            Assert.Equal(new[] { "10", "20", "30" }, paths.Select(e => e.ItemId));
            Assert.Equal(new[] { "http://localhost/stream", "/source", "/media/Local" }, paths.Select(e => e.LocalPath));
        }

        [Fact]
        public async Task UpdateOverwritesStoredColumns()
        {
            var item = Item(5, "Movie", "Film", status: SyncJobItemStatus.Queued);
            await repository.AddLibraryItem(item);

            // The same object is changed and passed back, so the checks read the stored status and
            // path, not the object.
            item.Status = SyncJobItemStatus.Synced;
            item.LocalPath = "/media/moved";
            await repository.UpdateLibraryItem(Server, "5", item);

            Assert.Equal(SyncJobItemStatus.Synced, repository.GetSyncStatusForItem(Server, "5"));
            Assert.Equal(5, repository.GetItemFromPath("/media/moved").Id);
        }

        [Fact]
        public async Task DeletesSingleItemsAndClearsTheLibrary()
        {
            await repository.AddLibraryItem(Item(1, "Movie", "Gone"));
            await repository.AddLibraryItem(Item(2, "Movie", "Removed"));
            await repository.AddLibraryItem(Item(3, "Series", "Parent"));
            // Item 4 is a child of item 3, so ClearLibrary has to remove a parent together with
            // its child.
            await repository.AddLibraryItem(Item(4, "Season", "Child", parentId: 3));

            Assert.Equal("Gone", (await repository.DeleteLibraryItem(Server, "1")).Item.Name);
            Assert.Null(await repository.DeleteLibraryItem(Server, "1"));

            // A new object with the same id and server is enough; the stored instance is not
            // needed.
            await repository.DeleteLibraryItemByItem(Item(2, "Movie", "Removed"));
            Assert.False(repository.CheckItemExists(Server, "2"));

            await repository.ClearLibrary();
            Assert.Empty(await repository.GetAllLibraryItems(Server));
        }

        [Fact]
        public async Task LibraryItemsWalkTheTreeThenFilterSortAndPage()
        {
            await repository.AddLibraryItem(Item(1, "Series", "Show"));
            await repository.AddLibraryItem(Item(2, "Season", "Season 1", parentId: 1));
            await repository.AddLibraryItem(Item(3, "Season", "Season 2", parentId: 1));
            await repository.AddLibraryItem(Item(4, "Episode", "E1", parentId: 2));
            await repository.AddLibraryItem(Item(5, "Episode", "E2", parentId: 2));
            await repository.AddLibraryItem(Item(6, "Episode", "E3", parentId: 3));
            await repository.AddLibraryItem(Item(7, "Episode", "E4", parentId: 3));
            // OtherServer reuses id 1 and puts episode 8 under it, which must not leak into
            // Server's walk from parent 1.
            await repository.AddLibraryItem(Item(1, "Series", "Other show", server: OtherServer));
            await repository.AddLibraryItem(Item(8, "Episode", "E9", parentId: 1, server: OtherServer));

            var page = await repository.GetLibraryItems(Server, new ItemsQueryOptions
            {
                ParentId = "1",
                Recursive = true,
                IncludeItemTypes = new[] { "Episode" },
                SortBy = "SortName",
                SortDescending = true,
                StartIndex = 1,
                Limit = 2
            });
            // E1 to E4 match, four in all; sorted descending as E4, E3, E2, E1, skipping one and
            // taking two leaves E3, E2.
            Assert.Equal(4, page.TotalRecordCount);
            Assert.Equal(new[] { "E3", "E2" }, page.Items.Select(e => e.Name));

            // Without Recursive and a type filter only the direct children of 1, the two seasons,
            // come back.
            var seasons = await repository.GetLibraryItems(Server, new ItemsQueryOptions { ParentId = "1", SortBy = "SortName" });
            Assert.Equal(new[] { "Season 1", "Season 2" }, seasons.Items.Select(e => e.Name));
        }

        [Fact]
        public async Task LibraryItemsRejectAnUnknownSortProperty()
        {
            // No ParentId is set, so the unknown sort name alone has to cause the exception.
            await Assert.ThrowsAsync<ApplicationException>(
                () => repository.GetLibraryItems(Server, new ItemsQueryOptions { SortBy = "NoSuchColumn" }));
        }
    }
}
