using System;
using System.IO;
using System.Linq;
using System.Threading;
using Mirilix.Core.RecentsDb;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.IO;
using Xunit;

namespace Mirilix.Tests.RecentsDb
{
    public class RecentFilesDbTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "recents-" + Guid.NewGuid().ToString("N"));
        private readonly BBMutex _mutex = new BBMutex("recents-" + Guid.NewGuid().ToString("N"), false);
        private readonly FileSourceFactory _files = new FileSourceFactory();

        public RecentFilesDbTests() { Directory.CreateDirectory(_dir); }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        private RecentFilesDb Open(bool deleteExisting = false) => new RecentFilesDb(_dir, deleteExisting, _mutex, _files);

        // The recent-files list: opening files adds them, reopening counts, removing hides them,
        // and all of it is read back by the next session from the data files.
        [Fact]
        public void AddsReadsAndRemovesRecentFilesAcrossSessions()
        {
            var db = Open();
            Assert.True(RecentFilesDb.DoRecentsDataFilesExist(_dir));
            var a = db.AddNewRecentFile(@"C:\plans", "a.pdf", "");
            var b = db.AddNewRecentFile(@"C:\plans", "b.pdf", "");
            var c = db.AddNewRecentFile(@"D:\specs", "c.pdf", @"C:\tmp\c.pdf");
            db.AddToRecentFileAccesses(a, true);
            db.AddToRecentFileAccesses(a, false);
            db.UpdateRecentFilePagePosition(c, "3;0.5;120");

            Assert.Equal(new[] { "a.pdf", "c.pdf", "b.pdf" }, db.GetRecentFiles(-1, RecentFilesDb.RecentFileOrder.ByAccessCount).Select(f => f.FileName));
            Assert.Equal("a.pdf", db.GetRecentFiles(1, RecentFilesDb.RecentFileOrder.ByDate).Single().FileName);
            Assert.Same(b, db.FindRecentFile(@"C:\plans", "b.pdf"));
            Assert.Null(db.FindRecentFile(@"D:\plans", "b.pdf"));

            db.Delete(b);
            Assert.Null(db.GetRecentFile(b.Id));
            Assert.Null(db.FindRecentFile(@"C:\plans", "b.pdf"));
            Assert.Equal(2, db.GetRecentFiles(-1, RecentFilesDb.RecentFileOrder.ByDate).Count);
            Assert.Equal(3, db.GetFileAccesses().Count); // the adds of a and c and the reopen of a; b's goes with b
            Assert.Equal(3, db.GetFileAccesses(DateTime.Now.AddHours(-1)).Count); // a start alone leaves no upper bound
            db.Close();

            var next = Open();
            var read = next.GetRecentFiles(-1, RecentFilesDb.RecentFileOrder.ByAccessCount);
            Assert.Equal(new[] { "a.pdf", "c.pdf" }, read.Select(f => f.FileName));
            Assert.Equal(3, read[0].AccessCount);
            Assert.Equal(@"C:\tmp\c.pdf", read[1].LocalTmpPath);
            Assert.Equal("3;0.5;120", read[1].PagePosition);
            Assert.Equal(a.Id, read[0].Id);

            next.ClearRecents();
            Assert.Empty(next.GetRecentFiles(-1, RecentFilesDb.RecentFileOrder.ByDate));
            Assert.Empty(Open().GetRecentFiles(-1, RecentFilesDb.RecentFileOrder.ByDate));
            Assert.Empty(Open(deleteExisting: true).GetRecentFiles(-1, RecentFilesDb.RecentFileOrder.ByDate));
        }

        // Files opened before the database is loaded (at start-up) are queued and added on Load.
        [Fact]
        public void RecentsAddedBeforeLoadAreKeptAndAddedOnLoad()
        {
            var db = new RecentFilesDb(_mutex, _files);
            Assert.False(db.IsLoaded);
            Assert.Null(db.AddNewRecentFile(@"C:\plans", "early.pdf", ""));
            Assert.Empty(db.GetRecentFiles(-1, RecentFilesDb.RecentFileOrder.ByDate));

            db.Load(_dir);
            Assert.True(db.IsLoaded);
            Assert.Equal("early.pdf", db.GetRecentFiles(-1, RecentFilesDb.RecentFileOrder.ByDate).Single().FileName);
            Assert.Equal("early.pdf", Open().GetRecentFiles(-1, RecentFilesDb.RecentFileOrder.ByDate).Single().FileName);
        }

        // Pinned files live in folders or categories; removing the last file of a folder removes the
        // folder, and clearing categories takes their files with them.
        [Fact]
        public void PinnedFilesFollowTheirFoldersAndCategories()
        {
            var db = Open();
            var folder = db.AddNewPinnedFolder(@"C:\plans", PinnedItemType.Folder);
            var category = db.AddNewPinnedFolder("Reviews", PinnedItemType.Category);
            db.AddNewPinnedFile(@"C:\plans", "a.pdf", "", folder);
            db.AddNewPinnedFile(@"C:\plans", "b.pdf", "", category);
            db.AddNewPinnedFile(@"D:\specs", "c.pdf", "", category);

            Assert.Equal("a.pdf", db.GetPinnedFiles(RecentFilesDb.PinnedFileOrder.ByAlphabeticalOrder).Single().FileName);
            Assert.Equal(new[] { "b.pdf", "c.pdf" }, db.GetFilesPinnedInCategories().Select(p => p.FileName).OrderBy(n => n));
            Assert.Equal(category.Id, db.GetPinnedFolderOrCategory("Reviews", PinnedItemType.Category).Id);
            Assert.Null(db.GetPinnedFolderOrCategory("Reviews", PinnedItemType.Folder));

            var pinnedA = db.GetPinnedFiles(RecentFilesDb.PinnedFileOrder.ByDate).Single();
            Assert.Equal(PinnedItemType.Folder, db.Delete(pinnedA));
            Assert.Empty(db.GetFolders());
            Assert.Single(db.GetCategories());

            db.ClearPinnedItems(PinnedItemType.Category);
            Assert.Empty(db.GetCategories());
            Assert.Empty(db.GetFilesPinnedInCategories());
        }
    }
}
