/*
 * Holds the entity model that Entity Framework Core compares with the current model when a new
 * migration is added, so it must match the entities. It maps DbAction to the UserActions table and
 * DbItem to LocalItems, each property to a TEXT or INTEGER column. LocalItems rows are keyed by
 * server and id and point to their parent row on the same server.
 */
#pragma warning disable 1591

namespace Emby.Client.Db.Migrations
{
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
    /// <summary>
    /// Ties this snapshot to LocalDataContext, so migrations for that context are diffed against
    /// it.
    /// </summary>
    [DbContext(typeof(LocalDataContext))]
    internal class LocalDataContextModelSnapshot : ModelSnapshot
    {
        protected override void BuildModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            modelBuilder.HasAnnotation("ProductVersion", "3.1.32");

            modelBuilder.Entity("Emby.Client.Db.Entities.DbAction", b =>
                {
                    // The string Id is the whole key of UserActions, so a second action with the
                    // same Id clashes with the first.
                    b.Property<string>("Id")
                        .HasMaxLength(50)
                        .HasColumnType("TEXT");

                    b.Property<DateTimeOffset>("Date")
                        .HasColumnType("TEXT");

                    b.Property<string>("ItemId")
                        .HasMaxLength(50)
                        .HasColumnType("TEXT");

                    b.Property<long?>("PositionTicks")
                        .HasColumnType("INTEGER");

                    b.Property<string>("ServerId")
                        .HasMaxLength(50)
                        .HasColumnType("TEXT");

                    // The action type enum is stored as its integer value, so renumbering the enum
                    // changes what existing rows mean.
                    b.Property<int>("Type")
                        .HasColumnType("INTEGER");

                    b.Property<string>("UserId")
                        .HasMaxLength(50)
                        .HasColumnType("TEXT");

                    b.HasKey("Id");

                    b.ToTable("UserActions");
                });

            modelBuilder.Entity("Emby.Client.Db.Entities.DbItem", b =>
                {
                    // ServerId comes from DbItem.FromLocalItem, which reduces the server guid to a
                    // long with LowerGuidPartAsLong.
                    b.Property<long>("ServerId")
                        .HasColumnType("INTEGER");

                    b.Property<long>("Id")
                        .HasColumnType("INTEGER");

                    b.Property<long?>("AlbumId")
                        .HasColumnType("INTEGER");

                    b.Property<DateTime?>("DateCreated")
                        .HasColumnType("TEXT");

                    b.Property<string>("DisplayOrder")
                        .HasMaxLength(100)
                        .HasColumnType("TEXT");

                    b.Property<int?>("IndexNumber")
                        .HasColumnType("INTEGER");

                    // The nullable bool is kept in an INTEGER column, with null meaning unknown.
                    b.Property<bool?>("IsFolder")
                        .HasColumnType("INTEGER");

                    b.Property<string>("ItemBlob")
                        .HasColumnType("TEXT");

                    b.Property<string>("ItemId")
                        .HasMaxLength(50)
                        .HasColumnType("TEXT");

                    b.Property<string>("ItemType")
                        .HasMaxLength(20)
                        .HasColumnType("TEXT");

                    b.Property<string>("LocalPath")
                        .HasMaxLength(500)
                        .HasColumnType("TEXT");

                    b.Property<string>("MediaType")
                        .HasMaxLength(20)
                        .HasColumnType("TEXT");

                    b.Property<long?>("ParentId")
                        .HasColumnType("INTEGER");

                    b.Property<int?>("ParentIndexNumber")
                        .HasColumnType("INTEGER");

                    b.Property<DateTime?>("PremiereDate")
                        .HasColumnType("TEXT");

                    b.Property<int?>("ProductionYear")
                        .HasColumnType("INTEGER");

                    b.Property<long?>("SeasonId")
                        .HasColumnType("INTEGER");

                    b.Property<long?>("SeriesId")
                        .HasColumnType("INTEGER");

                    b.Property<string>("ServerGuid")
                        .HasMaxLength(50)
                        .HasColumnType("TEXT");

                    b.Property<int?>("SortIndexNumber")
                        .HasColumnType("INTEGER");

                    b.Property<string>("SortName")
                        .HasMaxLength(100)
                        .HasColumnType("TEXT");

                    b.Property<int?>("SortParentIndexNumber")
                        .HasColumnType("INTEGER");

                    // The sync status enum is stored as an integer and is filtered together with
                    // ServerId by the index below.
                    b.Property<int>("Status")
                        .HasColumnType("INTEGER");

                    b.Property<string>("SyncGuid")
                        .HasMaxLength(40)
                        .HasColumnType("TEXT");

                    b.Property<long>("SyncJobItemId")
                        .HasColumnType("INTEGER");

                    // The composite key lets the same Id exist once per server, so items from
                    // different servers don't collide.
                    b.HasKey("ServerId", "Id");

                    // Speeds up lookups of items by SyncGuid across all servers.
                    b.HasIndex("SyncGuid");

                    // Serves child listings for one parent on one server, and doubles as the index
                    // for the parent foreign key.
                    b.HasIndex("ServerId", "ParentId");

                    b.HasIndex("ServerId", "Status");

                    b.ToTable("LocalItems");
                });

            // The self-reference is configured apart from the columns; it uses the properties
            // declared above.
            modelBuilder.Entity("Emby.Client.Db.Entities.DbItem", b =>
                {
                    // The foreign key (ServerId, ParentId) points at the key (ServerId, Id), so a
                    // parent must be on the same server; a null ParentId means the row has no
                    // parent.
                    b.HasOne("Emby.Client.Db.Entities.DbItem", "Parent")
                        .WithMany("Children")
                        .HasForeignKey("ServerId", "ParentId");
                });
#pragma warning restore 612, 618
        }
    }
}
#pragma warning restore 1591
