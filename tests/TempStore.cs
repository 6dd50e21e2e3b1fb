/*
 * Gives each test instance its own temporary folder with a ServiceRoot over it, two server guids
 * and a factory for stored items; xUnit calls Dispose after each test, which deletes the folder
 * with its database.
 */
using System;
using System.IO;
using Emby.ApiClient.Model;
using Emby.Client.Model.Services;
using Emby.Client.Sync.Model.Types;

namespace Emby.Client.Db.Tests
{
    /// <summary>
    /// A fresh database folder for each test, removed afterwards.
    /// </summary>
    public abstract class TempStore : IDisposable
    {
        protected const string Server = "0f8fad5b-d9cb-469f-a165-70867728950e";
        // Differs from Server only in the lower 64 bits, which make the numeric server key.
        protected const string OtherServer = "0f8fad5b-d9cb-469f-a165-70867728950f";

        /// <summary>
        /// A new guid name per instance, so no two tests share a database file.
        /// </summary>
        protected readonly string Folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        protected TempStore()
        {
            Directory.CreateDirectory(Folder);
            Root = new ServiceRoot(Folder);
        }

        protected ServiceRoot Root { get; }

        /// <summary>
        /// SortName copies Name, so sorting by SortName orders by name; SyncGuid and LocalPath
        /// follow the id and name, which the path and sync guid lookups rely on.
        /// </summary>
        protected static LocalItem Item(long id, string type, string name, long? parentId = null,
            SyncJobItemStatus status = SyncJobItemStatus.Synced, string server = Server)
        {
            return new LocalItem
            {
                Id = id,
                ServerId = server,
                Status = status,
                SyncGuid = "sync-" + id,
                LocalPath = "/media/" + name,
                Item = new BaseItemDto { Name = name, SortName = name, Type = type, ParentId = parentId?.ToString() }
            };
        }

        public void Dispose()
        {
            Directory.Delete(Folder, true);
        }
    }
}
