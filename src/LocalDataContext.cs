using System.IO;
using Emby.Client.Db.Entities;
using Emby.Client.Model.Common;
using Emby.Client.Model.Services;
using Microsoft.EntityFrameworkCore;

namespace Emby.Client.Db
{
    /// <summary>
    /// Sqlite database of synced items and queued user actions, in the service root's data folder.
    /// </summary>
    public class LocalDataContext : DbContext
    {
        private readonly string databasePath;

        /// <summary>
        /// Initializes a new instance of the <see cref="LocalDataContext"/> class.
        /// </summary>
        /// <param name="serviceRoot">The service root.</param>
        public LocalDataContext(IServiceRoot serviceRoot)
        {
            JsonSerializer = serviceRoot.JsonSerializer;
            databasePath = Path.Combine(serviceRoot.DataFolder, "localdata.db");
        }

        /// <summary>
        /// Serializer for the item blobs, shared with the entities that read and write them.
        /// </summary>
        public static IJsonSerializer JsonSerializer { get; private set; }

        public DbSet<DbItem> LocalItems { get; set; }

        public DbSet<DbAction> UserActions { get; set; }

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            optionsBuilder.UseSqlite("Data Source=" + databasePath);
        }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<DbItem>(b =>
            {
                // Key order matters: Find takes (serverId, itemId).
                b.HasKey(item => new { item.ServerId, item.Id });
                b.HasIndex(item => item.SyncGuid);
                b.HasIndex(item => new { item.ServerId, item.Status });
                b.HasOne(item => item.Parent)
                    .WithMany(item => item.Children)
                    .HasForeignKey(item => new { item.ServerId, item.ParentId });
            });
        }
    }
}
