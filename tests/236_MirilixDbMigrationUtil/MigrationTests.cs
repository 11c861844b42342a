using System;
using System.IO;
using System.Linq;
using Mirilix.Core.RecentsDb;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.DbMigrationUtil
{
    /// <summary>The migration utility, run from its Main: its test mode writes a recents store that 023's RecentFilesDb
    /// reads back, and a legacy database that cannot be opened ends the run with exit code 1.</summary>
    public class MigrationTests
    {
        static int RunMain(params string[] args)
        {
            var main = typeof(Mirilix.DbMigrationUtil.RevuDBEntities).Assembly.EntryPoint;
            return (int)main.Invoke(null, new object[] { args });
        }

        static string NewDirectory()
        {
            string dir = Path.Combine(Path.GetTempPath(), "g23mig-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        [Fact]
        public void TestModeWritesARecentsStoreThatLoadsBack()
        {
            string dir = NewDirectory();
            Assert.Equal(0, RunMain("Generate_Test_Files", dir));
            Assert.True(RecentFilesDb.DoRecentsDataFilesExist(dir));

            var factory = WinUtilitiesFactory.Create(false);
            var db = new RecentFilesDb(dir, false, factory.CreateBBMutex(RecentFilesDb.RecentFilesMutexKey, true), factory.CreateFileSourceFactory());
            var recent = db.GetRecentFiles(10, RecentFilesDb.RecentFileOrder.ByDate);
            Assert.Equal(new[] { "Test1.pdf", "Test2.pdf" }, recent.Select(r => r.FileName).ToArray());
            db.Close();
            Directory.Delete(dir, true);
        }

        [Fact]
        public void ALegacyDatabaseThatCannotBeOpenedEndsWithExitCode1()
        {
            string dir = NewDirectory();
            string legacy = Path.Combine(dir, "RevuDB.sdf");
            File.WriteAllText(legacy, "");
            Assert.Equal(1, RunMain(legacy, Path.Combine(dir, "new")));
            Assert.False(Directory.Exists(Path.Combine(dir, "new")));
            Directory.Delete(dir, true);
        }
    }
}
