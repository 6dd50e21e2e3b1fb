using Emby.ApiClient.Model;
using Emby.Client.Db.Common;
using Emby.Client.Db.Entities;
using Emby.Client.Model.Common;
using Emby.Client.Model.Services;
using Emby.Client.Sync.Model.Interfaces;
using Emby.Client.Sync.Model.Types;
using Microsoft.EntityFrameworkCore;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Emby.Client.Db
{
    /// <summary>
    /// Class UserActionRepository.
    /// </summary>
    public class UserActionRepository : CommonBase, IUserActionRepository
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UserActionRepository"/> class.
        /// </summary>
        /// <param name="serviceRoot">The service root.</param>
        public UserActionRepository(IServiceRoot serviceRoot) : base(serviceRoot)
        {
        }

        /// <summary>
        /// Occurs when [user action added].
        /// </summary>
        public event AsyncEventHandler<UserActionEventArgs> UserActionAdded;

        /// <summary>
        /// Method adds UserAction to local DB.
        /// </summary>
        /// <param name="id">id.</param>
        /// <param name="action">User action.</param>
        /// <returns>None.</returns>
        public async Task AddUserAction(string id, UserAction action)
        {
            using (LocalDataContext context = new LocalDataContext(ServiceRoot))
            {
                // The action is saved before listeners are told, so any handler reading the
                // repository can already find it.
                context.UserActions.Add(action.AsDbAction());
                await context.SaveChangesAsync().ConfigureAwait(false);
            }

            // Copies the delegate to a local before checking it, so a handler unsubscribing
            // between the null check and the call cannot cause a null invocation.
            var ev = UserActionAdded;
            if (ev != null)
            {
                // Handlers are not awaited. AddUserAction completes once the action is saved, and
                // handler failures go to the logger instead of reaching the caller.
                ev(this, new UserActionEventArgs(action)).FireAndForget(GetLogger());
            }
        }

        /// <summary>
        /// Method gets all user actions related to server.
        /// </summary>
        /// <param name="serverId">Server Guid.</param>
        /// <returns>List of UserActions.</returns>
        public async Task<IList<UserAction>> GetByServerId(string serverId)
        {
            using (LocalDataContext context = new LocalDataContext(ServiceRoot))
            {
                // The server id is compared as the raw string, unlike library items, which are
                // keyed by the long derived from the guid. The query runs synchronously.
                var res = context.UserActions.Where(a => a.ServerId == serverId);
                return res.AsUserActions().ToList();
            }
        }

        /// <summary>
        /// Method gets user action from local repository.
        /// </summary>
        /// <param name="id">Action id.</param>
        /// <returns>User action.</returns>
        public async Task<UserAction> GetUserAction(string id)
        {
            using (LocalDataContext context = new LocalDataContext(ServiceRoot))
            {
                var res = await context.UserActions.FindAsync(id);
                return res?.ToUserAction();
            }
        }

        /// <summary>
        /// Method deletes UserAction from local DB.
        /// </summary>
        /// <param name="id">Action's id.</param>
        /// <returns>None.</returns>
        public async Task DeleteUserAction(string id)
        {
            await DeleteUserActions(new List<string> { id });
        }

        /// <summary>
        /// Method deletes list of UserActions.
        /// </summary>
        /// <param name="ids">List ids.</param>
        /// <returns>None.</returns>
        public async Task DeleteUserActions(IList<string> ids)
        {
            using (LocalDataContext context = new LocalDataContext(ServiceRoot))
            {
                // Deletes through stub entities that carry only the key, which avoids loading each
                // row first. An id with no stored action makes SaveChanges throw a concurrency
                // exception, and duplicate ids in the list make attaching the stubs fail.
                var items = ids.Select(id => new DbAction { Id = id }).ToList();
                context.UserActions.RemoveRange(items);
                await context.SaveChangesAsync().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Method clears user actions.
        /// </summary>
        /// <returns>None.</returns>
        public async Task ClearUserActions()
        {
            using (LocalDataContext context = new LocalDataContext(ServiceRoot))
            {
                // Loads and deletes every queued action for all servers.
                context.UserActions.RemoveRange(context.UserActions);
                await context.SaveChangesAsync().ConfigureAwait(false);
            }
        }
    }
}
