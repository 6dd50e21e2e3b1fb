/*
 * Up creates two tables, LocalItems and UserActions, and then adds three indexes to LocalItems.
 * Down drops both tables. LocalItems rows form a tree through a parent reference that stays inside
 * one server. UserActions has no foreign key to LocalItems, so the two tables are independent.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace Emby.Client.Db.Migrations
{
    /// <inheritdoc />
    public partial class InitialCreate : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.CreateTable(
                name: "LocalItems",
                columns: table => new
                {
                    ServerId = table.Column<long>(nullable: false),
                    Id = table.Column<long>(nullable: false),
                    ItemId = table.Column<string>(maxLength: 50, nullable: true),
                    ServerGuid = table.Column<string>(maxLength: 50, nullable: true),
                    SyncJobItemId = table.Column<long>(nullable: false),
                    LocalPath = table.Column<string>(maxLength: 500, nullable: true),
                    ItemBlob = table.Column<string>(nullable: true),
                    Status = table.Column<int>(nullable: false),
                    SyncGuid = table.Column<string>(maxLength: 40, nullable: true),
                    ItemType = table.Column<string>(maxLength: 20, nullable: true),
                    MediaType = table.Column<string>(maxLength: 20, nullable: true),
                    IsFolder = table.Column<bool>(nullable: true),
                    AlbumId = table.Column<long>(nullable: true),
                    ParentId = table.Column<long>(nullable: true),
                    SeasonId = table.Column<long>(nullable: true),
                    SeriesId = table.Column<long>(nullable: true),
                    IndexNumber = table.Column<int>(nullable: true),
                    ParentIndexNumber = table.Column<int>(nullable: true),
                    SortIndexNumber = table.Column<int>(nullable: true),
                    SortParentIndexNumber = table.Column<int>(nullable: true),
                    DisplayOrder = table.Column<string>(maxLength: 100, nullable: true),
                    SortName = table.Column<string>(maxLength: 100, nullable: true),
                    PremiereDate = table.Column<DateTime>(nullable: true),
                    ProductionYear = table.Column<int>(nullable: true),
                    DateCreated = table.Column<DateTime>(nullable: true)
                },
                constraints: table =>
                {
                    // The composite key means an Id is unique only within its server, so the rows
                    // (1, 42) and (2, 42) can both exist.
                    table.PrimaryKey("PK_LocalItems", x => new { x.ServerId, x.Id });
                    // The parent link reuses the row's own ServerId, so a parent must belong to
                    // the same server. A null ParentId means the row has no parent. With Restrict,
                    // deleting an item that still has children is rejected rather than cascading
                    // to them.
                    table.ForeignKey(
                        name: "FK_LocalItems_LocalItems_ServerId_ParentId",
                        columns: x => new { x.ServerId, x.ParentId },
                        principalTable: "LocalItems",
                        principalColumns: new[] { "ServerId", "Id" },
                        onDelete: ReferentialAction.Restrict);
                });

            // UserActions stores ServerId and ItemId as strings of up to 50 characters, not as the
            // long key columns of LocalItems, and no constraint links the two tables.
            migrationBuilder.CreateTable(
                name: "UserActions",
                columns: table => new
                {
                    Id = table.Column<string>(maxLength: 50, nullable: false),
                    Date = table.Column<DateTimeOffset>(nullable: false),
                    ItemId = table.Column<string>(maxLength: 50, nullable: true),
                    ServerId = table.Column<string>(maxLength: 50, nullable: true),
                    PositionTicks = table.Column<long>(nullable: true),
                    Type = table.Column<int>(nullable: false),
                    UserId = table.Column<string>(maxLength: 50, nullable: true)
                },
                constraints: table =>
                {
                    // The key is a string of up to 50 characters that the caller must supply,
                    // because nothing here generates it.
                    table.PrimaryKey("PK_UserActions", x => x.Id);
                });

            // This index lets rows be looked up by SyncGuid, which is not unique and may be null.
            migrationBuilder.CreateIndex(
                name: "IX_LocalItems_SyncGuid",
                table: "LocalItems",
                column: "SyncGuid");

            // This index covers finding the children of one parent on one server. It also covers
            // the lookups that the self-referencing foreign key needs.
            migrationBuilder.CreateIndex(
                name: "IX_LocalItems_ServerId_ParentId",
                table: "LocalItems",
                columns: new[] { "ServerId", "ParentId" });

            // This index serves queries that filter items by Status within one server.
            migrationBuilder.CreateIndex(
                name: "IX_LocalItems_ServerId_Status",
                table: "LocalItems",
                columns: new[] { "ServerId", "Status" });
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping LocalItems also removes its indexes and its self-referencing key. The order
            // of the two drops does not matter because no key crosses between the tables.
            migrationBuilder.DropTable(
                name: "LocalItems");

            migrationBuilder.DropTable(
                name: "UserActions");
        }
    }
}
