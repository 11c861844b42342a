using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using Mirilix.Utilities.GUI;
using Mirilix.Utilities.Redline.RecentFiles;
using Xunit;

namespace Mirilix.Tests.Part194
{
    public class ErrorDialogAndRecentsTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "recents194-" + Guid.NewGuid().ToString("N"));

        public ErrorDialogAndRecentsTests() { Directory.CreateDirectory(_dir); }

        public void Dispose() { Directory.Delete(_dir, true); }

        // The error dialog program: the dialog takes the error text and caption it is given and lays
        // itself out; its Load handler then reads its button captions through 194's Resources class,
        // whose manifest name is a hidden string, so showing it stops there.
        [Fact]
        public void TheErrorDialogTakesTheTextAndStopsAtItsHiddenNamedStrings()
        {
            ConstructorInfo ctor = typeof(ErrorDialog).GetConstructors(BindingFlags.NonPublic | BindingFlags.Instance).Single();
            using (var dialog = (ErrorDialog)ctor.Invoke(new object[] { "The file could not be opened.", "Mirilix",
                new InvalidOperationException("disk full"), MessageBoxButtons.OKCancel, MessageBoxIcon.Error, null }))
            {
                Assert.Equal("Mirilix", dialog.Text);
                Assert.Equal("The file could not be opened.", dialog.Controls["m_lblText"].Text);
                Assert.True(dialog.Controls["m_btnOk"].Right <= dialog.ClientSize.Width);

                MethodInfo load = typeof(ErrorDialog).GetMethod("MessageBoxShowWindow_Load", BindingFlags.NonPublic | BindingFlags.Instance);
                var error = Assert.Throws<TargetInvocationException>(() => load.Invoke(dialog, new object[] { dialog, EventArgs.Empty }));
                Assert.IsType<MissingManifestResourceException>(error.InnerException);
            }
        }

        // 194's recent-files store: files opened in one session are read back, with their access
        // counts and the store's last-cleaning time, by the next.
        [Fact]
        public void RecentFilesAreReadBackByTheNextSession()
        {
            var db = new RecentFilesDb(_dir, true);
            var a = db.AddNewRecentFile(@"C:\plans", "a.pdf", "");
            db.AddNewRecentFile(@"C:\plans", "b.pdf", "");
            db.AddToRecentFileAccesses(a, true);
            DateTime cleaned = db.TimeOfLastCleaning;

            var next = new RecentFilesDb(_dir, false);
            var files = next.GetRecentFiles(-1, RecentFilesDb.RecentFileOrder.ByAccessCount);
            Assert.Equal(new[] { "a.pdf", "b.pdf" }, files.Select(f => f.sFileName));
            Assert.Equal(2, files[0].iAccessCount);
            Assert.Equal(a.Id, files[0].Id);
            Assert.Equal(cleaned, next.TimeOfLastCleaning);
            Assert.NotEqual(default(DateTime), cleaned);
        }

        // A refresh picks up files that another session added since the list was last read.
        [Fact]
        public void RefreshShowsFilesAddedByAnotherSession()
        {
            var db = new RecentFilesDb(_dir, true);
            db.AddNewRecentFile(@"C:\plans", "a.pdf", "");
            Assert.Single(db.GetRecentFiles(-1, RecentFilesDb.RecentFileOrder.ByDate));

            new RecentFilesDb(_dir, false).AddNewRecentFile(@"C:\plans", "b.pdf", "");
            db.Refresh();

            var files = db.GetRecentFiles(-1, RecentFilesDb.RecentFileOrder.ByDate);
            Assert.Equal(new[] { "a.pdf", "b.pdf" }, files.Select(f => f.sFileName).OrderBy(n => n));
        }
    }
}
