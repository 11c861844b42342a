using Mirilix.Core.RecentsDb;
using Mirilix.Windows.Utilities.Dependencies;
using System;
using System.Collections.Generic;
using System.IO;

namespace Mirilix.DbMigrationUtil
{
    /// <summary>
    /// Writes a new recents store with sample recent files, pinned files and folders and file
    /// accesses, in the form that a migration writes, without a legacy database.
    /// </summary>
    static class TestFileGenerator
    {
        /// <summary>
        /// Returns 0 when the files are written and 1 after any exception, like Main.
        /// </summary>
        public static int GenerateTestFiles(string directoryNewDb)
        {
            try
            {
                WinUtilitiesFactory factory = WinUtilitiesFactory.Create(false);
                var rfdb = new RecentFilesDb(directoryNewDb, true,
                                             factory.CreateBBMutex(RecentFilesDb.RecentFilesMutexKey, true),
                                             factory.CreateFileSourceFactory());

                string folder = Path.Combine(directoryNewDb, "Test");
                DateTime now = DateTime.Now;

                rfdb.InsertRecentFiles(new List<RecentFileDbItem>
                {
                    new RecentFileDbItem(1, folder, "Test1.pdf", now, 1, "", null),
                    new RecentFileDbItem(2, folder, "Test2.pdf", now.AddDays(-1), 2, "", null)
                });

                // A folder is given true for the last argument, as in the migration.
                rfdb.InsertPinnedFilesOrFolders(new List<PinnedFileOrFolderDbItem>
                {
                    new PinnedFileOrFolderDbItem(1, 0, "Test1.pdf", folder, "", false),
                    new PinnedFileOrFolderDbItem(2, folder, false, true)
                });

                rfdb.InsertFileAccesses(new List<FileAccessDbItem>
                {
                    new FileAccessDbItem(1, 1),
                    new FileAccessDbItem(2, 2),
                    new FileAccessDbItem(2, 3)
                });

                rfdb.Close();

                Console.WriteLine("Test files written to " + directoryNewDb);
            }
            catch (Exception e)
            {
                Console.WriteLine("ERROR: " + e.Message);
                return 1;
            }

            return 0;
        }
    }
}
