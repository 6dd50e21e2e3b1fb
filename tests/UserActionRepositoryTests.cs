/*
 * Tests UserActionRepository on the temporary database: the add event and per-server listing, an
 * action stored without a date while the local zone is ahead of UTC, and deleting one, several and
 * all actions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Emby.ApiClient.Model;
using Emby.Client.Sync.Model.Interfaces;
using Xunit;

namespace Emby.Client.Db.Tests
{
    public class UserActionRepositoryTests : TempStore
    {
        private readonly IUserActionRepository repository;

        public UserActionRepositoryTests()
        {
            // The item repository creates the tables.
            new LocalItemRepository(Root);
            repository = new UserActionRepository(Root);
        }

        /// <summary>
        /// Every action points at item 42 with 1000 ticks, so tests differ only by id and server.
        /// </summary>
        private static UserAction Action(string id, string server = Server)
        {
            return new UserAction
            {
                Id = id,
                ItemId = "42",
                ServerId = server,
                UserId = "user",
                Type = UserActionType.PlayedItem,
                Date = DateTimeOffset.Now,
                PositionTicks = 1000
            };
        }

        [Fact]
        public async Task AddedActionIsAnnouncedAndStored()
        {
            // Each add overwrites this, so after both adds it holds a2: the event fires for the
            // OtherServer action too.
            UserAction announced = null;
            repository.UserActionAdded += (sender, e) =>
            {
                announced = e.UserAction;
                return Task.CompletedTask;
            };

            await repository.AddUserAction("a1", Action("a1"));
            await repository.AddUserAction("a2", Action("a2", OtherServer));

            Assert.Equal("a2", announced.Id);
            // Only a1 is listed for Server; a2 is kept apart by its server.
            Assert.Equal(new[] { "a1" }, (await repository.GetByServerId(Server)).Select(e => e.Id));
            var stored = await repository.GetUserAction("a1");
            Assert.Equal("42", stored.ItemId);
            Assert.Equal(1000, stored.PositionTicks);
            // An unknown id gives null rather than an exception.
            Assert.Null(await repository.GetUserAction("missing"));
        }

        [Fact]
        public async Task ActionWithoutDateIsReadBackAheadOfUtc()
        {
            // TZ picks the local zone on Unix-like systems and ClearCachedData makes TimeZoneInfo
            // read it again; Tokyo is nine hours ahead of UTC. The finally block puts the old
            // value back and clears the cache once more.
            string zone = Environment.GetEnvironmentVariable("TZ");
            Environment.SetEnvironmentVariable("TZ", "Asia/Tokyo");
            TimeZoneInfo.ClearCachedData();
            try
            {
                var action = Action("a1");
                action.Date = null;
                await repository.AddUserAction("a1", action);

                // A missing date must come back as null, and the action must still be listed for
                // its server.
                Assert.Null((await repository.GetUserAction("a1")).Date);
                Assert.Single(await repository.GetByServerId(Server));
            }
            finally
            {
                Environment.SetEnvironmentVariable("TZ", zone);
                TimeZoneInfo.ClearCachedData();
            }
        }

        [Fact]
        public async Task DeletesOneManyAndAll()
        {
            foreach (var id in new[] { "a1", "a2", "a3", "a4" })
            {
                await repository.AddUserAction(id, Action(id));
            }

            await repository.DeleteUserAction("a1");
            await repository.DeleteUserActions(new List<string> { "a2", "a3" });
            // The single and list deletes leave only a4.
            Assert.Equal(new[] { "a4" }, (await repository.GetByServerId(Server)).Select(e => e.Id));

            await repository.ClearUserActions();
            Assert.Empty(await repository.GetByServerId(Server));
        }
    }
}
