using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Mirilix.Studio.Client.Cache.Metadata;
using Mirilix.Studio.Client.SDK.Sessions.ServerState;
using Mirilix.Studio.Client.SDK.Sessions.ServerState.Cache.Repositories;
using Xunit;

namespace Mirilix.Tests.StudioClientSDK
{
    /// <summary>
    /// The SDK's SQLite caches (DataModelRepo tables in a database file): a session document's markup cache and the
    /// project sync selection repositories.
    /// </summary>
    public class CacheRepositoryTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "sdk-cache-" + Guid.NewGuid().ToString("N"));

        public CacheRepositoryTests() { Mirilix.Tests.StudioServices.NativeSqlite.Preload(); }
        public void Dispose() { try { Directory.Delete(dir, true); } catch { } }

        [Fact]
        public void Cached_markups_are_handed_to_their_new_author_and_keep_the_first_owner()
        {
            var cache = new MarkupCache(Path.Combine(dir, "doc-7", "markups.db"));
            cache.CreateOrReplace(new[]
            {
                new MarkupCacheObject { MarkupID = 1, UserID = -1, PageNumber = 0, Type = "Cloud", CRC = "0000000a" },
                new MarkupCacheObject { MarkupID = 2, UserID = -1, PageNumber = 1, Type = "Text", CRC = "0000000b" },
                new MarkupCacheObject { MarkupID = 3, UserID = 5, PageNumber = 1, Type = "Line", CRC = "0000000c" },
            });

            cache.UpdateMarkupUserIds(new long[] { 1, 2 }, 42, 7);

            var reopened = new MarkupCache(Path.Combine(dir, "doc-7", "markups.db"));
            Assert.Equal(42, reopened.Retrieve(1).UserID);
            Assert.Equal(7, reopened.Retrieve(2).OriginalOwnerID);
            Assert.Equal(5, reopened.Retrieve(3).UserID);
            Assert.Null(reopened.Retrieve(3).OriginalOwnerID);
            Assert.Equal(new long[] { 1, 2 }, reopened.Query("select * from MarkupCacheObject where UserID = 42").Select(m => m.MarkupID).OrderBy(i => i));

            // Update writes over an existing row only; a markup not yet cached is not created by it
            reopened.Update(3, new MarkupCacheObject { MarkupID = 3, UserID = 5, Type = "Line", CRC = "0000000d" });
            reopened.Update(9, new MarkupCacheObject { MarkupID = 9, UserID = 5 });
            Assert.Equal("0000000d", reopened.Retrieve(3).CRC);
            Assert.Null(reopened.Retrieve(9));
            Assert.Equal(3, reopened.RetrieveAll().Count);
        }

        private static T Row<T>(int id, int parent, string state) where T : new()
        {
            var row = new T();
            typeof(T).GetProperty("ID").SetValue(row, id);
            typeof(T).GetProperty("ParentFolderID").SetValue(row, parent);
            var sync = typeof(T).GetProperty("SyncState");
            sync.SetValue(row, Enum.Parse(sync.PropertyType, state));
            return row;
        }

        [Fact]
        public void A_folder_has_included_items_when_it_or_a_folder_or_file_below_it_is_included()
        {
            string db = Path.Combine(dir, "project", "sync.db");
            var folders = new ProjectFolderRepository(db);
            var files = new ProjectFileRepository(db);
            // 1 ─┬─ 2 ── 3 (included)
            //    ├─ 4 ── file 10 (included)
            //    └─ 5 (excluded) ── file 11 (passive)
            folders.CreateOrReplace(new[]
            {
                Row<ProjectFolderMetadata>(1, 0, "Passive"), Row<ProjectFolderMetadata>(2, 1, "Passive"),
                Row<ProjectFolderMetadata>(3, 2, "Include"), Row<ProjectFolderMetadata>(4, 1, "Passive"),
                Row<ProjectFolderMetadata>(5, 1, "Exclude"),
            });
            files.CreateOrReplace(10, Row<ProjectFileMetadata>(10, 4, "Include"));
            files.CreateOrReplace(11, Row<ProjectFileMetadata>(11, 5, "Passive"));

            Assert.True(folders.HasIncludedItems(3, files));
            Assert.True(folders.HasIncludedItems(2, files));
            Assert.True(folders.HasIncludedItems(1, files));
            Assert.True(folders.HasIncludedItems(4, files));
            Assert.False(folders.HasIncludedItems(5, files));
            Assert.Equal(new[] { 5 }, folders.GetExcludedFolders().Select(f => f.ID));

            // writing folder 3 again under its key replaces it: 2 loses its only included descendant
            folders.CreateOrReplace(3, Row<ProjectFolderMetadata>(3, 2, "Exclude"));
            Assert.Equal(5, folders.RetrieveAll().Count);
            Assert.False(folders.HasIncludedItems(2, files));
            Assert.True(folders.HasIncludedItems(1, files));

            // the file's row goes: folder 4 and the root have nothing included below them any more
            files.Delete(10);
            Assert.Null(files.Retrieve(10));
            Assert.False(folders.HasIncludedItems(1, files));
        }
    }
}
