/*
 * Copies recent files, pinned files and folders, and file access records out of a legacy SQL
 * Server Compact database into a RecentFilesDb in a destination directory. Main parses the
 * arguments first, because ParseArguments sets the DataDirectory value that the entity connection
 * string resolves against. It then opens the legacy database, running an in-place engine upgrade
 * and retrying once if the first open fails. The three insert steps run in order against the same
 * context and target, and the target is closed on success or failure. The process returns 0 on
 * success and 1 on any error, unless test mode hands the result off to TestFileGenerator.
 */
using Mirilix.Common.Utilities;
using Mirilix.Core.RecentsDb;
using Mirilix.Windows.Utilities.Dependencies;
using System;
using System.Data.SqlServerCe;
using System.Reflection;
using System.Linq;
using System.Collections.Generic;
using System.IO;

namespace Mirilix.DbMigrationUtil
{
    class Program
    {
        /// <summary>
        /// Builds a context over RevuDB.sdf and adds the sPagePosition column to RecentFile when it
        /// is missing, because the RecentFile entity maps that column and InsertRecentFiles reads
        /// it. On any exception it disposes the partly built context and returns null, so callers
        /// test for null instead of catching.
        /// </summary>
        private static RevuDBEntities CreateDbEntities()
        {
            RevuDBEntities dbe = null;

            try
            {
                // Specify the provider name, server and database.
                Assembly myAssembly = Assembly.GetCallingAssembly();
                // The model's csdl, ssdl and msl resources are resolved by this assembly's full
                // name.
                string ImageViewerIconsAssemblyName = myAssembly.FullName;
                // |DataDirectory| is replaced with the AppDomain value that ParseArguments sets,
                // so that call has to come before this one.
                string source = @"|DataDirectory|\RevuDB.sdf";

                string EDMconnection = "metadata=res://" + ImageViewerIconsAssemblyName + "/RevuDBModel.csdl|res://" + ImageViewerIconsAssemblyName + "/RevuDBModel.ssdl|res://" + ImageViewerIconsAssemblyName + "/RevuDBModel.msl; " + "provider=System.Data.SqlServerCe.4.0; provider connection string=" + "\"Data Source=" + source + "\"";

                dbe = new RevuDBEntities(EDMconnection);

                // The count is 0 when the column is absent and 1 when it exists.
                var result = dbe.ExecuteStoreQuery<int>("SELECT Count(*) FROM INFORMATION_SCHEMA.COLUMNS WHERE " +
                    " (TABLE_NAME = 'RecentFile') AND (COLUMN_NAME = 'sPagePosition')");

                // If no row comes back, FirstOrDefault gives 0 and the column is added.
                var first = result.FirstOrDefault();

                if (first == 0)
                {
                    // The column is nullable, so existing rows take NULL and no default is needed.
                    dbe.ExecuteStoreCommand("ALTER TABLE RecentFile ADD sPagePosition national character varying (128) NULL");
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("ERROR: [ createDbEntities() ] " + e.Message);
                if (dbe != null)
                {
                    dbe.Dispose();
                }
                dbe = null;
            }

            return dbe;
        }

        /// <summary>
        /// Gets the connection.
        /// </summary>
        /// <returns></returns>
        private static RevuDBEntities GetConnection(string dbFullpath)
        {
            // A first failure is treated as an old file format: the file is upgraded and the open
            // is tried once more. A second null goes back to Main, which turns it into an error.
            RevuDBEntities dbe = CreateDbEntities();
            if (dbe != null)
            {
                return dbe;
            }

            UpgradeDatabase(dbFullpath);
            return CreateDbEntities();
        }

        private static void UpgradeDatabase(string dbFullpath)
        {
            try
            {
                // The path is quoted inside the connection string, so paths with spaces are
                // accepted.
                using (var engine = new SqlCeEngine(@"Data Source=""" + dbFullpath + @""""))
                {
                    engine.Upgrade();
                }
            }
            catch (Exception e)
            {
                // Errors here are only logged; a failed upgrade shows up when the retry in
                // GetConnection returns null.
                Console.WriteLine(@"ERROR: [ SqlCeEngine.Upgrade() ] " + e.Message);
            }
        }

        /// <summary>
        /// Example: with args {"C:\data\RevuDB.sdf"}, both directories become C:\data. With
        /// {"Generate_Test_Files", "D:\out"}, the code enters test mode, the legacy path and
        /// directory are "", and the new database directory is D:\out. With no args at all, the
        /// per-user default file is used and the output goes beside it.
        /// </summary>
        private static void ParseArguments(string[] args, out string pathLegacySqlDb, out string directoryLegacySqlDb, out string directoryNewDb, out bool isTestMode)
        {
            if (args.Count() > 0)
            {
                isTestMode = (args[0] == "Generate_Test_Files");

                // First parameter is the patch of the database file - only used if not generating test files
                pathLegacySqlDb = isTestMode ? "" : args[0];
            }
            else
            {
                isTestMode = false;

                // If no first parameter is sent, use the current user's app data as the base path for now.
                pathLegacySqlDb = GetDefaultSqlCeFile();
            }

            // Get the just the directory (the Db conversion SQL is hardcoded to this location for now)
            directoryLegacySqlDb = string.IsNullOrEmpty(pathLegacySqlDb) ?
                "" : Path.GetDirectoryName(pathLegacySqlDb);

            // either destination directory needs to be in the second parameter, or the same directory as the source RevuDB.sdf.
            directoryNewDb = args.Count() > 1 ? args[1] : directoryLegacySqlDb;

            // This has to run before any RevuDBEntities is created, because its connection string
            // contains |DataDirectory|.
            AppDomain.CurrentDomain.SetData("DataDirectory", directoryLegacySqlDb);
        }

        private static string GetDefaultSqlCeFile()
        {
            const string RecentFilename = "RevuDB.sdf";


            // This resolves to the current user's roaming application data folder.
            string userAppDataPath = Environment.GetFolderPath(
                    Environment.SpecialFolder.ApplicationData);

            // C:\Users\<username>\AppData\Roaming\Mirilix Software\Revu\12\

            return Path.Combine(userAppDataPath, @"Mirilix Software\Revu\12" + @"\" + RecentFilename);

        }

        /// <summary>
        /// Enumerating RecentFiles reads the whole table. All seven columns, sPagePosition
        /// included, go into a single batch insert.
        /// </summary>
        private static void InsertRecentFiles(RevuDBEntities dbEntities, RecentFilesDb rfdb)
        {
            var items = new List<RecentFileDbItem>();

            foreach (RecentFile rf in dbEntities.RecentFiles)
            {
                items.Add(
                    new RecentFileDbItem(
                        rf.iFileID,
                        rf.sPath,
                        rf.sFileName,
                        rf.dLastAccessDate,
                        rf.iAccessCount,
                        rf.sLocalTmpPath, 
                        rf.sPagePosition));
            }

            rfdb.InsertRecentFiles(items);

            Console.WriteLine($"    Inserted {items.Count} recent file items...");
        }

        /// <summary>
        /// Pinned files and folders share one list and one insert call. The last constructor
        /// argument is false for files and true for folders.
        /// </summary>
        private static void InsertPinnedFilesAndFolders(RevuDBEntities dbEntities, RecentFilesDb rfdb)
        {
            var items = new List<PinnedFileOrFolderDbItem>();

            foreach (PinnedFile pf in dbEntities.PinnedFiles)
            {
                items.Add(
                    new PinnedFileOrFolderDbItem(
                        pf.iPinnedFileID,
                        pf.iPinnedFolderID,
                        pf.sFileName,
                        pf.sPath,
                        pf.sLocalTmpPath,
                        false));
            }

            foreach (PinnedFolder pf in dbEntities.PinnedFolders)
            {
                items.Add(
                    new PinnedFileOrFolderDbItem(
                        pf.iPinnedFolderID,
                        pf.sPath,
                        pf.iType == 1,
                        true));
            }

            rfdb.InsertPinnedFilesOrFolders(items);
            // These Count() calls query the legacy tables again rather than reusing the list.
            Console.WriteLine($"    Inserted {dbEntities.PinnedFiles.Count()} pinned files and {dbEntities.PinnedFolders.Count()}  pinned folders...");
        }

        private static void InsertFileAccesses(RevuDBEntities dbEntities, RecentFilesDb rfdb)
        {
            var items = new List<FileAccessDbItem>();
            // Only the file and access ids are copied for each access row.
            foreach (RecentFileAccess rf in dbEntities.RecentFileAccesses)
            {
                items.Add(new FileAccessDbItem(rf.iFileID, rf.iAccessID));
            }

            rfdb.InsertFileAccesses(items);

            Console.WriteLine($"    Inserted {items.Count} recent file access items...");
        }

        /// <summary>
        /// Test mode returns before any database is opened. Otherwise a failure at any step is
        /// printed and gives exit code 1.
        /// </summary>
        private static int Main(string[] args)
        {
            try
            {
                // All variations of parameters (including none)
                string pathLegacySqlDb;
                string directoryLegacySqlDb;
                string directoryNewDb;
                bool testMode;
                ParseArguments(args, out pathLegacySqlDb, out directoryLegacySqlDb, out directoryNewDb, out testMode);

                if (testMode)
                {
                    return TestFileGenerator.GenerateTestFiles(directoryNewDb);
                }

                // Get legacy database connection
                string filename = Path.GetFileName(pathLegacySqlDb);
                Console.WriteLine("Opening " + filename + "...");
                // This can return null after the upgrade-and-retry path fails.
                var dbEntities = GetConnection(pathLegacySqlDb);

                if (dbEntities == null)
                {
                    throw new Exception("Unable to connect to " + filename + "...");
                }

                WinUtilitiesFactory factory = WinUtilitiesFactory.Create(false);

                // The target database lives in directoryNewDb, which defaults to the legacy file's
                // own directory.
                var recentFilesDbImpl = new RecentFilesDb(directoryNewDb, true,
                                                         factory.CreateBBMutex(
                                                             RecentFilesDb.RecentFilesMutexKey, true),
                                                         factory.CreateFileSourceFactory());
                

                // The order is recent files, then pinned items, then accesses. A failure in one
                // step skips the steps after it.
                try
                {
                    // Populate the new PDF files
                    InsertRecentFiles(dbEntities, recentFilesDbImpl);

                    // Populate pinned files and folders
                    InsertPinnedFilesAndFolders(dbEntities, recentFilesDbImpl);

                    // Populate file access times
                    InsertFileAccesses(dbEntities, recentFilesDbImpl);
                }
                finally
                {
                    // Close is reached on success and after an exception alike.
                    recentFilesDbImpl.Close();
                }

                Console.WriteLine("Complete.");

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
