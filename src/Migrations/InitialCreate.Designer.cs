using System;
using Emby.Client.Db;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace Emby.Client.Db.Migrations
{
    [DbContext(typeof(LocalDataContext))]
    [Migration("20240329194226_InitialCreate")]
    partial class InitialCreate
    {
        /// <inheritdoc />
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
#pragma warning disable 612, 618
            modelBuilder.HasAnnotation("ProductVersion", "3.1.32");

            modelBuilder.Entity("Emby.Client.Db.Entities.DbAction", b =>
                {
                    b.Property<string>("Id")
                        .HasColumnType("TEXT")
                        .HasMaxLength(50);

                    b.Property<DateTimeOffset>("Date")
                        .HasColumnType("TEXT");

                    b.Property<string>("ItemId")
                        .HasColumnType("TEXT")
                        .HasMaxLength(50);

                    b.Property<long?>("PositionTicks")
                        .HasColumnType("INTEGER");

                    b.Property<string>("ServerId")
                        .HasColumnType("TEXT")
                        .HasMaxLength(50);

                    b.Property<int>("Type")
                        .HasColumnType("INTEGER");

                    b.Property<string>("UserId")
                        .HasColumnType("TEXT")
                        .HasMaxLength(50);

                    b.HasKey("Id");

                    b.ToTable("UserActions");
                });

            modelBuilder.Entity("Emby.Client.Db.Entities.DbItem", b =>
                {
                    b.Property<long>("ServerId")
                        .HasColumnType("INTEGER");

                    b.Property<long>("Id")
                        .HasColumnType("INTEGER");

                    b.Property<long?>("AlbumId")
                        .HasColumnType("INTEGER");

                    b.Property<DateTime?>("DateCreated")
                        .HasColumnType("TEXT");

                    b.Property<string>("DisplayOrder")
                        .HasColumnType("TEXT")
                        .HasMaxLength(100);

                    b.Property<int?>("IndexNumber")
                        .HasColumnType("INTEGER");

                    b.Property<bool?>("IsFolder")
                        .HasColumnType("INTEGER");

                    b.Property<string>("ItemBlob")
                        .HasColumnType("TEXT");

                    b.Property<string>("ItemId")
                        .HasColumnType("TEXT")
                        .HasMaxLength(50);

                    b.Property<string>("ItemType")
                        .HasColumnType("TEXT")
                        .HasMaxLength(20);

                    b.Property<string>("LocalPath")
                        .HasColumnType("TEXT")
                        .HasMaxLength(500);

                    b.Property<string>("MediaType")
                        .HasColumnType("TEXT")
                        .HasMaxLength(20);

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
                        .HasColumnType("TEXT")
                        .HasMaxLength(50);

                    b.Property<int?>("SortIndexNumber")
                        .HasColumnType("INTEGER");

                    b.Property<string>("SortName")
                        .HasColumnType("TEXT")
                        .HasMaxLength(100);

                    b.Property<int?>("SortParentIndexNumber")
                        .HasColumnType("INTEGER");

                    b.Property<int>("Status")
                        .HasColumnType("INTEGER");

                    b.Property<string>("SyncGuid")
                        .HasColumnType("TEXT")
                        .HasMaxLength(40);

                    b.Property<long>("SyncJobItemId")
                        .HasColumnType("INTEGER");

                    b.HasKey("ServerId", "Id");

                    b.HasIndex("SyncGuid");

                    b.HasIndex("ServerId", "ParentId");

                    b.HasIndex("ServerId", "Status");

                    b.ToTable("LocalItems");
                });

            modelBuilder.Entity("Emby.Client.Db.Entities.DbItem", b =>
                {
                    b.HasOne("Emby.Client.Db.Entities.DbItem", "Parent")
                        .WithMany("Children")
                        .HasForeignKey("ServerId", "ParentId");
                });
#pragma warning restore 612, 618
        }
    }
}
