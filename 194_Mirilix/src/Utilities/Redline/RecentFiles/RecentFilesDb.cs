using Mirilix.Core.Utilities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Mirilix.Utilities.Redline.RecentFiles
{
    /// <summary>
    /// for handling data related to recently opened files (F9), pinned files(in categories) and pinned folders(F8)
    /// </summary>
    public class RecentFilesDb
    {
        public const string LEGACY_SQLCE_FILENAME = "RevuDB.sdf";
        public const string DB_MIGRATION_UTIL_FILENAME = "Mirilix.DbMigrationUtil.exe";
        #region public functions


        public bool IsLoaded
        {
            get
            {
                return m_bIsLoaded;
            }
        }

        /// <summary>
        /// A check to see if the Db files exist in the directory
        /// </summary>
        /// <param name="pDirectory"></param>
        /// <returns></returns>
        public static bool DoRecentsDataFilesExist(string pDirectory)
        {
            return File.Exists(RecentsTableFilePath(pDirectory)) && File.Exists(PinnedItemsV2TableFilePath(pDirectory)) &&
                (File.Exists(RecentFileAccessesTableFilePath(pDirectory)) || File.Exists(PinnedItemsTableFilePath(pDirectory)));
        }

        /// <summary>
        /// Clean-up function that removes records in the history that is past the provided
        /// thresholds
        /// </summary>
        /// <param name="pRecentFilesThresholdCount"></param>
        /// <param name="pMaxDeletedFileFactor"></param>
        /// <param name="pMaxDays"></param>
        /// <returns>Returns whether cleanup was successful</returns>
        public bool DoCleanup(int pRecentFilesThresholdCount, int pMaxDeletedFileFactor, int pMaxDays)
        {
            bool bReturn = false;
            // Every lock in this class is taken as a writer lock with a timeout of 3, so reads and
            // writes are serialized alike.
            m_readerWriterLock.AcquireWriterLock(3);
            try
            {
                //clean if there were too many deleted records in recents
                int iRecentsCount = m_recentFilesAreaTable.ReadCount();
                //calculate the ceiling of the number of deleted record per recent data file that is acceptable
                int iMaxDeletedForRecents = iRecentsCount / pMaxDeletedFileFactor;
                //Also consider the number of deleted records to the MaxRecentFiles value.
                int iMaxDeletedForConfigValue = pRecentFilesThresholdCount / pMaxDeletedFileFactor;

                // The larger of the two allowances wins, e.g. 45 recents / 10 = 4 and a threshold
                // of 100 / 10 = 10 gives 10, so small tables are not rewritten for every few
                // deletions.
                int iExceedsDeletedCount = Math.Max(iMaxDeletedForRecents, iMaxDeletedForConfigValue);

                // Lazy query: each Count() below re-enumerates the dictionary, so the counts
                // reflect the cache at the moment each is evaluated.
                IEnumerable<RecentFileDbItem> RecentFilesNotDeleted = m_dictRecentFiles.Values.Where(notDeleted);
                // The stored record count includes deleted records, while the cache only gains
                // items that are not deleted, so the difference is the number of deleted records
                // kept in the data file.
                int iDeletedRecentsCount = iRecentsCount - RecentFilesNotDeleted.Count();

                //Don't clean if there are less Recent files than those being asked to clean up
                if (RecentFilesNotDeleted.Count() >= pRecentFilesThresholdCount)
                {
                    // Guards AddDays below: DateTime.Today.AddDays(-pMaxDays) would fall before
                    // DateTime.MinValue and throw when pMaxDays exceeds the days elapsed since
                    // year 1.
                    if (pMaxDays < (DateTime.Today - new DateTime()).TotalDays)
                    {
                        DateTime cutoffDate = DateTime.Today.AddDays(-pMaxDays);
                        // File access ids are DateTime ticks, so comparing them with the cutoff
                        // ticks filters accesses by date.
                        long cutoffTicks = cutoffDate.Ticks;
                        //ignore recents older than a certain threshold
                        Dictionary<long, RecentFileDbItem> dictGoodRecents = RecentFilesNotDeleted
                                                                             .Where((recent) => recent.dLastAccessDate >= cutoffDate)
                                                                             .ToDictionary(recent => recent.Id);

                        //rewrite when old recents can be dropped while keeping enough of them, or when too many deleted records piled up
                        if ((dictGoodRecents.Count() < RecentFilesNotDeleted.Count() && dictGoodRecents.Count() >= pRecentFilesThresholdCount) || (iDeletedRecentsCount >= iExceedsDeletedCount))
                        {
                            // Keeps only accesses of recents that survive and that happened after
                            // the cutoff, so the rewritten access table holds no entries for
                            // dropped recents.
                            IEnumerable<FileAccessDbItem> FileAccessDbItems = from access in m_dictSortedFileAccessHistory.Values
                                                                              where dictGoodRecents.ContainsKey(access.Id) && access.iAccessID >= cutoffTicks
                                                                              select access;
                            List<FileAccessDbItem> FileAccessDbItemSorted = FileAccessDbItems.OrderBy(access => access.iAccessID).ToList();

                            // Both lists are written in ascending id order; the rewrite replaces
                            // the data files and reloads the caches, so the dictionaries used here
                            // are replaced afterwards.
                            Rewrite(dictGoodRecents.Values.OrderBy(recent => recent.Id).ToList<RecentFileDbItem>(), FileAccessDbItemSorted);
                            bReturn = true;
                        }
                    }
                }
            }
            finally
            {
                m_readerWriterLock.ReleaseWriterLock();
            }
            // Returns true only when a rewrite ran; false covers both "nothing to trim" and
            // "thresholds not reached".
            return bReturn;
        }

        /// <summary>
        /// Refreshes the recents from the Db. 
        /// </summary>
        public void Refresh()
        {
            // Before Load the directory is unknown, so refreshing does nothing.
            if (IsLoaded)
            {
                m_readerWriterLock.AcquireWriterLock(3);
                try
                {
                    // Rebuilds the in-memory caches from the data files, dropping any sorted list.
                    LoadOrCreate(m_strLoadedDirectory, false);
                }
                finally
                {
                    m_readerWriterLock.ReleaseWriterLock();
                }
            }
        }

        /// <summary>
        /// clears all scores we have for recents and pinnedfiles.
        /// </summary>
        public void Clear()
        {
            ClearRecents();
            // Only pinned files are cleared here; pinned folders and categories are kept.
            ClearPinnedItems(PinnedItemType.File);
        }

        /// <summary>
        /// Clears the pinned files or pinned folders tables.
        /// </summary>
        /// <param name="pTypeOfFolder">Which table to clear: pinned files or pinned folders</param>
        public void ClearPinnedItems(PinnedItemType pTypeOfFolder)
        {
            m_readerWriterLock.AcquireWriterLock(3);
            try
            {
                if (pTypeOfFolder == PinnedItemType.File)
                {
                    //No filter being used for pinned files so delete all records
                    RecentFileStore<PinnedFileOrFolderDbItem> pinnedItemsTable = new RecentFileStore<PinnedFileOrFolderDbItem>(this, m_strPinnedItemsTableV2FilePath, PinnedItemsTableHeaderValue, null, true);
                    pinnedItemsTable.ResetFile();
                }

                Dictionary<long, PinnedFileOrFolderDbItem> dictFiles, dictFolders;
                RecentFileStore<PinnedFileOrFolderDbItem> tempPinnedFolderOrFileTable = GetPinnedFileOrFolderHelper(out dictFiles, out dictFolders);

                // Takes a copy with ToList because DeletePinnedFolder removes entries from
                // dictFolders while this loop runs.
                List<PinnedFileOrFolderDbItem> listPinnedFilesorFolders = dictFolders.Values.Where(folder => folder.Type == pTypeOfFolder).ToList();

                foreach (PinnedFileOrFolderDbItem pinnedItemToDelete in listPinnedFilesorFolders)
                {
                    // Passing true also deletes the pinned files held in each folder.
                    DeletePinnedFolder(pinnedItemToDelete, dictFiles, dictFolders, true);
                }

                // ResetFile before the two WriteAll calls: the table is rebuilt from the
                // dictionaries, files first and then folders, each in ascending id order.
                tempPinnedFolderOrFileTable.ResetFile();

                //write the remaining files
                tempPinnedFolderOrFileTable.WriteAll(dictFiles.Values.OrderBy(obj => obj.Id).ToList());

                //write the remaining folders
                tempPinnedFolderOrFileTable.WriteAll(dictFolders.Values.OrderBy(obj => obj.Id).ToList());

            }
            finally
            {
                m_readerWriterLock.ReleaseWriterLock();
            }
        }

        /// <summary>
        /// Updates the pinned category name.
        /// </summary>
        /// <param name="pItem"></param>
        /// <param name="pStrNewCatName"></param>
        /// <returns>Whether item was successfully updated</returns>
        public bool RenameCategory(PinnedFileOrFolderDbItem pItem, string pStrNewCatName)
        {
            m_readerWriterLock.AcquireWriterLock(3);
            try
            {
                Dictionary<long, PinnedFileOrFolderDbItem> dictFiles, dictFolders;
                RecentFileStore<PinnedFileOrFolderDbItem> tempPinnedFolderOrFileTable = GetPinnedFileOrFolderHelper(out dictFiles, out dictFolders);

                //Search for the corresponding category in our items read from the db and update the name.
                if (!dictFolders.ContainsKey(pItem.Id))
                    return false;

                PinnedFileOrFolderDbItem cat = dictFolders[pItem.Id];

                if (cat.Type != PinnedItemType.Category)
                    return false;

                // Changes the freshly read copy that is written back; the caller's item is updated
                // after the write succeeds.
                cat.SetPath(pStrNewCatName);

                tempPinnedFolderOrFileTable.ResetFile();

                //write the name changes.
                tempPinnedFolderOrFileTable.WriteAll(dictFiles.Values.OrderBy(obj => obj.Id).ToList());

                tempPinnedFolderOrFileTable.WriteAll(dictFolders.Values.OrderBy(obj => obj.Id).ToList());
            }
            finally
            {
                m_readerWriterLock.ReleaseWriterLock();
            }
            // Runs only after the lock is released and the file rewrite did not throw, so the
            // caller's item matches what was stored.
            pItem.SetPath(pStrNewCatName);
            return true;
        }

        /// <summary>
        /// Removes all of the recent file table. See also: clear
        /// </summary>
        public void ClearRecents()
        {
            m_readerWriterLock.AcquireWriterLock(3);
            try
            {
                // Records are marked deleted and rewritten, not removed; they stay in the data
                // file until DoCleanup rewrites it.
                foreach (RecentFileDbItem item in m_dictRecentFiles.Values)
                {
                    item.Delete();
                    m_recentFilesAreaTable.Write(item);
                }
                // Forces GetRecentFiles to rebuild its sorted list on the next call.
                m_listSortedRecents = null;
            }
            finally
            {
                m_readerWriterLock.ReleaseWriterLock();
            }
        }

        /// <summary>
        /// Loads the Db from the given DB directory, this has to be done in any case before reading recents or pinned files or folders or before
        /// modifying them. Doen on construction.
        /// </summary>
        /// <param name="path"></param>
        public void Load(string path)
        {
            LoadOrCreate(path, false);
        }
        // Recent file added before the Db was loaded
        private struct PendingRecentFile
        {
            public string Path;
            public string Name;
            public string TempPath;
            public PendingRecentFile(string arg1, string arg2, string arg3)
            {
                Path = arg1;
                Name = arg2;
                TempPath = arg3;
            }
        }

        /// <summary>
        /// Constructor: Does nothing until call to load() or load with file is done
        /// </summary>
        public RecentFilesDb()
        {
            m_readerWriterLock = new System.Threading.ReaderWriterLock();
        }

        /// <summary>
        /// Constructor: When a file is being used in a thread, the db is loaded in the thread and can be used right away, 
        /// This is so we write the recents before the garbage collector closes the 
        /// db file or collect this instance. And allows for cleanup (should not be done in thread that does not close application).
        /// </summary>
        /// <param name="pDbDirectory">Which Db directory to load from or create the DB</param>
        /// <param name="pDeleteExisting"> Whether to start from scratch instead of reading existing db files in the directory. Do not set to true for the main thread.</param>
        public RecentFilesDb(string pDbDirectory, bool pDeleteExisting)
        {
            m_readerWriterLock = new System.Threading.ReaderWriterLock();
            // Set before LoadOrCreate so that Refresh and Rewrite can reload the same directory.
            m_strLoadedDirectory = pDbDirectory;
            LoadOrCreate(pDbDirectory, pDeleteExisting);
        }

        /// <summary>
        /// Gets a recent file from the Db with the given id. Note that once it's retreived, it's state is not updated with any
        /// changes that are synced with the storage Db.
        /// </summary>
        /// <param name="pIdFile">The id of the recent file</param>
        /// <returns></returns>
        public RecentFileDbItem GetRecentFile(long pIdFile)
        {
            if (m_dictRecentFiles == null)
                return null;

            // Items marked deleted may still be in the cache, so they are filtered out here.
            if (m_dictRecentFiles.ContainsKey(pIdFile))
            {
                RecentFileDbItem existing = m_dictRecentFiles[pIdFile];
                if (existing.IsDeleted)
                    return null;
                else
                    return existing;
            }
            return null;
        }

        /// <summary>
        /// Gets the time stamp of the last cleaningtable time stamp from the Db. Used to see if someone 
        /// else has cleaned since our last load.
        /// </summary>
        public DateTime TimeOfLastCleaning
        {
            get
            {
                if (m_recentFilesAreaTable == null)
                    return new DateTime();

                return m_recentFilesAreaTable.Timestamp;
            }
        }

        /// <summary>
        /// Returns a recent file by locating one with the given path and name, remember that a recent file
        /// can have the same name but not the same path.
        /// </summary>
        /// <param name="pPath"> Path of the file</param>
        /// <param name="pName">Name of the file</param>
        /// <returns></returns>
        public RecentFileDbItem FindRecentFile(string pPath, string pName)
        {
            if (!IsLoaded)
                return null;

            // Compares with ==, so both path and name must match exactly including case.
            IEnumerable<RecentFileDbItem> RecentFileResults = from file in m_dictRecentFiles.Values
                                                              where file.sPath == pPath && file.sFileName == pName && !file.IsDeleted
                                                              select file;

            if (RecentFileResults.Any())
                return RecentFileResults.First();

            return null;
        }

        /// <summary>
        /// This adds a new recent file to the Db, the recent file will be marked as already existing in the Db. No need
        /// to call sync on this to store it in a Db.
        /// </summary>
        /// <param name="pPath"> The path of the file to add to the Db</param>
        /// <param name="pName"> The name of the file to add to the Db</param>
        /// <param name="pPathTemp">Any related temp path</param>
        /// <returns></returns>
        public RecentFileDbItem AddNewRecentFile(string pPath, string pName, string pPathTemp)
        {
            if (!IsLoaded)
            {
                // While the database is not loaded the file is only queued and null is returned;
                // callers must handle a null item.
                m_listRecentFilesInit.Add(new PendingRecentFile(pPath, pName, pPathTemp));
                return null;
            }

            m_readerWriterLock.AcquireWriterLock(3);
            try
            {
                // Ids come from GetNewId, so the new recent and its first access get distinct,
                // increasing ids.
                RecentFileDbItem newRecentFile = new RecentFileDbItem(GetNewId(), pPath, pName, DateTime.Now, 1, pPathTemp, "");
                // Only a recent that is not deleted gets its first access record.
                if (!newRecentFile.IsDeleted)
                {
                    FileAccessDbItem newFileAccess = new FileAccessDbItem(newRecentFile, GetNewId());
                    InsertRecentFile(newRecentFile);
                    InsertFileAccess(newFileAccess);
                }

                return newRecentFile;
            }
            finally
            {
                m_readerWriterLock.ReleaseWriterLock();
            }
        }


        /// <summary>
        /// Updates an existing recent file in the Db, this call increments the recent file count and updates the
        /// last access date, all within the Db. 
        /// </summary>
        /// <param name="pRecentFile">the recent file to udpate</param>
        /// <param name="pIsOnOpen">Whether to count this call as an open of the file, as a result</param>
        public void AddToRecentFileAccesses(RecentFileDbItem pRecentFile, bool pIsOnOpen)
        {
            if (!IsLoaded)
                return;

            m_readerWriterLock.AcquireWriterLock(3);
            try
            {
                // The item is changed in place and its whole record is rewritten to the table.
                pRecentFile.IncrementFileAccess();
                m_recentFilesAreaTable.Write(pRecentFile);

                // Only opens add an access history entry; other calls just raise the count and
                // date.
                if (pIsOnOpen)
                {
                    // increment the accesses table as well
                    FileAccessDbItem newFileAccess = new FileAccessDbItem(pRecentFile, GetNewId());
                    InsertFileAccess(newFileAccess);
                }

                m_listSortedRecents = null;
            }
            finally
            {
                m_readerWriterLock.ReleaseWriterLock();
            }
        }

        /// <summary>
        /// Marks the recent deleted and writes it; the record stays in the cache until the next
        /// reload.
        /// </summary>
        public void Delete(RecentFileDbItem pItem)
        {

            m_readerWriterLock.AcquireWriterLock(3);
            try
            {
                pItem.Delete();
                m_recentFilesAreaTable.Write(pItem);

                m_listSortedRecents = null;
            }
            finally
            {
                m_readerWriterLock.ReleaseWriterLock();
            }

        }

        public PinnedItemType Delete(PinnedFileOrFolderDbItem pItem)
        {

            m_readerWriterLock.AcquireWriterLock(3);
            try
            {
                Dictionary<long, PinnedFileOrFolderDbItem> dictFiles, dictFolders;
                RecentFileStore<PinnedFileOrFolderDbItem> tempPinnedFolderOrFileTable = GetPinnedFileOrFolderHelper(out dictFiles, out dictFolders);

                //delete the item and optionally any top file/folder or empty folders below its hyrearchy.
                PinnedItemType typeOfDeletedItem = pItem.IsFile ? DeletePinnedFile(pItem, dictFiles, dictFolders, true) : DeletePinnedFolder(pItem, dictFiles, dictFolders, true);

                tempPinnedFolderOrFileTable.ResetFile();

                //write the deletion changes
                tempPinnedFolderOrFileTable.WriteAll(dictFiles.Values.OrderBy(obj => obj.Id).ToList());

                tempPinnedFolderOrFileTable.WriteAll(dictFolders.Values.OrderBy(obj => obj.Id).ToList());

                return typeOfDeletedItem;
            }
            finally
            {
                m_readerWriterLock.ReleaseWriterLock();
            }
        }

        /// <summary>
        /// Adds a new category or folder to the pinned items table.
        /// </summary>
        /// <param name="pPath"></param>
        /// <param name="pType"></param>
        /// <returns></returns>
        public PinnedFileOrFolderDbItem AddNewPinnedFolder(string pPath, PinnedItemType pType)
        {
            m_readerWriterLock.AcquireWriterLock(3);
            try
            {
                // A non-category type is stored as a folder entry.
                PinnedFileOrFolderDbItem newPinnedFolderDbItem = new PinnedFileOrFolderDbItem(GetNewId(),
                pPath, pType == PinnedItemType.Category, false);

                InsertPinnedFileOrFolder(newPinnedFolderDbItem);
                return newPinnedFolderDbItem;
            }
            finally
            {
                m_readerWriterLock.ReleaseWriterLock();
            }
        }
        /// <summary>
        /// Adds a new pinned file to the pinned items table.
        /// </summary>
        /// <param name="path"></param>
        /// <param name="name"></param>
        /// <param name="pathTemp"></param>
        /// <param name="parent"></param>
        public void AddNewPinnedFile(string path, string name, string pathTemp, PinnedFileOrFolderDbItem parent)
        {
            m_readerWriterLock.AcquireWriterLock(3);
            try
            {
                // The new file records the parent's id; parent must not be null.
                PinnedFileOrFolderDbItem newPinnedFileDbItem = new PinnedFileOrFolderDbItem(GetNewId(),
                parent.Id, name, path, pathTemp, false);

                InsertPinnedFileOrFolder(newPinnedFileDbItem);
            }
            finally
            {
                m_readerWriterLock.ReleaseWriterLock();
            }

        }

        /// <summary>
        /// Update the page number as stored in the recent file.
        /// </summary>
        /// <param name="pRecentFile"></param>
        /// <param name="pNewPagePosition"></param>
        public void UpdateRecentFilePagePosition(RecentFileDbItem pRecentFile, string pNewPagePosition)
        {
            m_readerWriterLock.AcquireWriterLock(3);
            try
            {
                pRecentFile.SetPagePosition(pNewPagePosition);
                m_recentFilesAreaTable.Write(pRecentFile);
            }
            finally
            {
                m_readerWriterLock.ReleaseWriterLock();
            }
        }

        /// <summary>
        /// Gets all of the recent files ordered by a certain order up to n count (-1 for no limit) 
        /// </summary>
        /// <param name="n"> Number of top recent files to retrieved, -1 returns everything</param>
        /// <param name="pOrder"> The order to use to retrieve the top n, by date order or item accessed</param>
        /// <returns></returns>
        public List<RecentFileDbItem> GetRecentFiles(int n, RecentFileOrder pOrder)
        {
            // The cached list is reused until something resets it or a different ordering is asked
            // for.
            if (m_listSortedRecents == null || m_RecentFileOrdering != pOrder)
            {
                if (m_dictRecentFiles == null)
                    return new List<RecentFileDbItem>();

                IEnumerable<RecentFileDbItem> filteredRecent = from recent in m_dictRecentFiles.Values where !recent.IsDeleted select recent;

                switch (pOrder)
                {
                    case RecentFileOrder.ByDate:
                        filteredRecent = filteredRecent.OrderByDescending(r => r.dLastAccessDate);
                        break;
                    case RecentFileOrder.ByAccessCount:
                        // Ties on access count are broken by the most recent access date.
                        filteredRecent = filteredRecent.OrderByDescending(r => r.iAccessCount).
                                         ThenByDescending(r => r.dLastAccessDate);
                        break;
                }
                m_listSortedRecents = filteredRecent.ToList();
                m_RecentFileOrdering = pOrder;
            }


            // With n == -1 the cached list itself is returned, so callers that change it change
            // the cache. Any other negative n returns an empty list through Take.
            return n == -1 ? m_listSortedRecents :
                            m_listSortedRecents.Take(n).ToList();
        }

        /// <summary>
        /// Returns the list of files pinned in categories ordered by category name.
        /// Note that folders are excluded from this result.
        /// </summary>
        /// <returns></returns>
        public List<PinnedFileOrFolderDbItem> GetFilesPinnedInCategories()
        {
            // Each pinned query rereads the pinned items file, so results reflect the stored
            // table, not a cached copy.
            m_readerWriterLock.AcquireWriterLock(3);
            try
            {
                Dictionary<long, PinnedFileOrFolderDbItem> dictFiles, dictFolders;
                GetPinnedFileOrFolderHelper(out dictFiles, out dictFolders);
                // Files read through SplitPinnedFilesAndOrFolders always have a parent set,
                // otherwise reading throws.
                var query = from file in dictFiles.Select(kv => kv.Value)
                            where file.PinnedFolder.Type == PinnedItemType.Category
                            orderby file.PinnedFolder.sPath
                            select file;
                return query.ToList();
            }
            finally
            {
                m_readerWriterLock.ReleaseWriterLock();
            }
        }

        /// <summary>
        /// Retrieves pinned files ordered by date, folder or alphabetically.
        /// </summary>
        /// <param name="pOrderPinnedFile"></param>
        /// <returns></returns>
        public List<PinnedFileOrFolderDbItem> GetPinnedFiles(PinnedFileOrder pOrderPinnedFile)
        {
            m_readerWriterLock.AcquireWriterLock(3);
            try
            {
                Dictionary<long, PinnedFileOrFolderDbItem> dictFiles, dictFolders;
                GetPinnedFileOrFolderHelper(out dictFiles, out dictFolders);
                IEnumerable<PinnedFileOrFolderDbItem> filteredPinnedFolder = from file in dictFiles.Select(kv => kv.Value)
                                                                             where file.PinnedFolder.Type == PinnedItemType.Folder
                                                                             select file;

                switch (pOrderPinnedFile)
                {
                    case RecentFilesDb.PinnedFileOrder.ByDate:
                        // Ordering by the pinned file id gives the newest pins first, since ids
                        // grow with the time they were made.
                        filteredPinnedFolder = filteredPinnedFolder.OrderByDescending(r => r.iPinnedFileID);
                        break;
                    case RecentFilesDb.PinnedFileOrder.ByFolder:
                        filteredPinnedFolder = filteredPinnedFolder.OrderBy(file => file.PinnedFolder.sPath);
                        break;
                    case RecentFilesDb.PinnedFileOrder.ByAlphabeticalOrder:
                        filteredPinnedFolder = filteredPinnedFolder.OrderBy(r => r.sFileName);
                        break;
                }
                return filteredPinnedFolder.ToList();
            }
            finally
            {
                m_readerWriterLock.ReleaseWriterLock();
            }
        }

        /// <summary>
        /// Retrieves a given category or pinned folder.
        /// </summary>
        /// <param name="pPath"></param>
        /// <param name="pType"></param>
        /// <returns></returns>
        public PinnedFileOrFolderDbItem GetPinnedFolderOrCategory(string pPath, PinnedItemType pType)
        {
            m_readerWriterLock.AcquireWriterLock(3);
            try
            {
                Dictionary<long, PinnedFileOrFolderDbItem> dictFiles, dictFolders;
                GetPinnedFileOrFolderHelper(out dictFiles, out dictFolders);
                var query = from folder in dictFolders.Values
                            where folder.sPath == pPath && folder.Type == pType
                            select folder;
                // When several entries share a path and type, the first one found is returned.
                return query.Any() ? query.First() : null;
            }
            finally
            {
                m_readerWriterLock.ReleaseWriterLock();
            }
        }

        /// <summary>
        /// Retrive the categories, ordered alphabetrically by category name.
        /// </summary>
        /// <returns></returns>
        public List<PinnedFileOrFolderDbItem> GetCategories()
        {
            m_readerWriterLock.AcquireWriterLock(3);
            try
            {
                Dictionary<long, PinnedFileOrFolderDbItem> dictFiles, dictFolders;
                GetPinnedFileOrFolderHelper(out dictFiles, out dictFolders);

                IEnumerable<PinnedFileOrFolderDbItem> filteredCategories = from folder in dictFolders.Values
                                                                           where folder.Type == PinnedItemType.Category
                                                                           select folder;
                return filteredCategories.OrderBy(file => file.sPath).ToList();
            }
            finally
            {
                m_readerWriterLock.ReleaseWriterLock();
            }
        }

        /// <summary>
        /// Gets the file accesses that are of the corresponding dates.
        /// </summary>
        /// <param name="pStart">Optionally specify a start date for the filter.</param>
        /// <param name="pFinish">Optionally specify a finish date for the filter.</param>
        /// <returns></returns>
        public List<FileAccessDbItem> GetFileAccesses(DateTime pStart = new DateTime(), DateTime pFinish = new DateTime())
        {
            List<FileAccessDbItem> results = new List<FileAccessDbItem>();
            // The history dictionary uses a reverse comparer, so results come newest first.
            foreach (FileAccessDbItem access in m_dictSortedFileAccessHistory.Values)
            {
                // Access ids are ticks, so they convert back to the access time.
                if (InRange(new DateTime(access.iAccessID), pStart, pFinish))
                {
                    if (!access.IsDeleted)
                        results.Add(access);
                }
            }

            return results;
        }
        public void InsertRecentFile(RecentFileDbItem pItem)
        {
            List<RecentFileDbItem> items = new List<RecentFileDbItem>();
            items.Add(pItem);
            InsertRecentFiles(items);
        }


        /// <summary>
        /// Insert recent files to the Db.  Note that this table upholds no referential integrity so
        /// the client must make suer to also add file accesses for the currently being added recent files or they will
        /// not count to the display of recent files.
        /// </summary>
        /// <param name="pItems"></param>

        public void InsertRecentFiles(List<RecentFileDbItem> pItems)
        {
            m_readerWriterLock.AcquireWriterLock(3);
            try
            {
                // The file is written before the cache is updated; deleted items are written but
                // not cached.
                m_recentFilesAreaTable.WriteAll(pItems);
                UpdateInMemoryCachedStoredRecentFiles(pItems);

                m_listSortedRecents = null;
            }
            finally
            {
                m_readerWriterLock.ReleaseWriterLock();
            }


        }
        public void InsertPinnedFileOrFolder(PinnedFileOrFolderDbItem pItem)
        {
            List<PinnedFileOrFolderDbItem> items = new List<PinnedFileOrFolderDbItem>();
            items.Add(pItem);
            InsertPinnedFilesOrFolders(items);
        }

        public void InsertPinnedFilesOrFolders(List<PinnedFileOrFolderDbItem> pItems)
        {
            m_readerWriterLock.AcquireWriterLock(3);
            try
            {
                RecentFileStore<PinnedFileOrFolderDbItem> tablePinnedFilesAndFolders = new RecentFileStore<PinnedFileOrFolderDbItem>(this, m_strPinnedItemsTableV2FilePath, PinnedItemsTableHeaderValue, null, true);
                tablePinnedFilesAndFolders.WriteAll(pItems);
            }
            finally
            {
                m_readerWriterLock.ReleaseWriterLock();
            }
        }

        /// <summary>
        /// Inserts a new file access. Note that this table does not support referential integrity with the recent files table
        /// so a new recent file might need to be added if the recent file corresponding to this file access is not in the Db.
        /// </summary>
        /// <param name="pItem">The file access to add to the Db.</param>
        public void InsertFileAccess(FileAccessDbItem pItem)
        {
            List<FileAccessDbItem> items = new List<FileAccessDbItem>();
            items.Add(pItem);
            InsertFileAccesses(items);
        }

        /// <summary>
        /// Inserts file accesses into the Db, see the notes in the InsertFileAccess function for important 
        /// differences in treatment of recents and recent accesses
        /// </summary>
        /// <param name="pItems"></param>

        public void InsertFileAccesses(List<FileAccessDbItem> pItems)
        {
            m_readerWriterLock.AcquireWriterLock(3);
            try
            {
                // Accesses are keyed by access id in the cache, so an id already present replaces
                // the earlier entry.
                m_listRecentFileAccessesAreaTable.WriteAll(pItems);
                UpdateInMemoryCachedStoredFileAccesses(pItems);

            }
            finally
            {
                m_readerWriterLock.ReleaseWriterLock();
            }
        }

        public void Close()
        {
            // Stores which pinned folders are collapsed so that state survives the next launch.
            SyncPinnedFileOrFolderTable();
        }

        public void MarkPinnedFolderAsOpenedOrClosed(PinnedFileOrFolderDbItem pFolder, bool pIsClosed)
        {
            if (pFolder == null)
                return;
            pFolder.IsClosed = pIsClosed;
            //To know what pinned folders are opened between sessions, store their ids in the HasSet.
            if (pIsClosed)
                m_setOfClosedFolders.Add(pFolder.Id);
            else if (m_setOfClosedFolders.Contains(pFolder.Id))
                m_setOfClosedFolders.Remove(pFolder.Id);
        }
        #endregion

        #region private members

        private const uint RecentsTableHeaderValue = 1;
        private const uint RecentFileAccessesTableHeaderValue = 1;
        private const uint PinnedItemsTableHeaderValue = 1;

        private System.Threading.ReaderWriterLock m_readerWriterLock;
        private RecentFileStore<RecentFileDbItem> m_recentFilesAreaTable;
        private RecentFileStore<FileAccessDbItem> m_listRecentFileAccessesAreaTable;
        private Dictionary<long, RecentFileDbItem> m_dictRecentFiles;
        private List<RecentFileDbItem> m_listSortedRecents;
        private RecentFileOrder m_RecentFileOrdering;
        private SortedDictionary<long, FileAccessDbItem> m_dictSortedFileAccessHistory;
        private HashSet<long> m_setOfClosedFolders;
        private List<PendingRecentFile> m_listRecentFilesInit = new List<PendingRecentFile>();
        private string m_strLoadedDirectory;
        private string m_strPinnedItemsTableV2FilePath;
        private bool m_bIsLoaded = false;

        private static string RecentsTableFilePath(string pDirectory) => Path.Combine(pDirectory, LEGACY_SQLCE_FILENAME);

        private static string RecentFileAccessesTableFilePath(string pDirectory) => Path.Combine(pDirectory, "RevuDBFileAccesses.sdf");

        private static string PinnedItemsTableFilePath(string pDirectory) => Path.Combine(pDirectory, "RevuDBPinnedFilesFolders.sdf");

        private static string PinnedItemsV2TableFilePath(string pDirectory) => Path.Combine(pDirectory, "RevuDBPinnedFilesFolders.sdf.v2");

        /// <summary>
        /// Writes the supplied recent files and file accesses to temp files, replaces the stored
        /// tables with them and reloads.
        /// </summary>
        /// <param name="listRecent">Recent files to write</param>
        /// <param name="listFileAccess">file accesses to write.  </param>
        void Rewrite(List<RecentFileDbItem> listRecent, List<FileAccessDbItem> listFileAccess)
        {

            // First write the items to separate tables tied to the temp files.
            string strRecentTempFilePath = RecentsTableFilePath(Path.GetTempPath());
            // Both temp files use the same names in the shared temp directory, so leftovers from
            // an earlier run are deleted first.
            string strRecentAccessTempFilePath = RecentFileAccessesTableFilePath(Path.GetTempPath());
            if (File.Exists(strRecentTempFilePath))
                File.Delete(strRecentTempFilePath);
            if (File.Exists(strRecentAccessTempFilePath))
                File.Delete(strRecentAccessTempFilePath);
            // No owner or load callback is given, so writing these stores does not touch this
            // instance's caches.
            RecentFileStore<RecentFileDbItem> recentFilesTemp = new RecentFileStore<RecentFileDbItem>(null, strRecentTempFilePath,
                RecentsTableHeaderValue, null, false);
            recentFilesTemp.WriteAll(listRecent);
            RecentFileStore<FileAccessDbItem> areaCleaningTemp = new RecentFileStore<FileAccessDbItem>(null, strRecentAccessTempFilePath,
                RecentFileAccessesTableHeaderValue, null, false);
            areaCleaningTemp.WriteAll(listFileAccess);

            // Delete the currently stored tables items, so  as to allow the rename on below on these 2 files
            File.Delete(m_recentFilesAreaTable.FilePath);
            File.Move(strRecentTempFilePath, m_recentFilesAreaTable.FilePath);
            File.Delete(m_listRecentFileAccessesAreaTable.FilePath);
            File.Move(strRecentAccessTempFilePath, m_listRecentFileAccessesAreaTable.FilePath);
            //Just call regular Create to reload tables, now that the files have been written to disk. However, non of the pinned items (folder or 
            // file) have been touched so we preserve them as is.
            LoadOrCreate(m_strLoadedDirectory, false);
        }

        /// <summary>
        /// Gets the currently saved pinned files and folders. The folders are returned separetely 
        /// in the out folders dictionary.
        /// </summary>
        /// <returns>pinned files and folders db items</returns>
        RecentFileStore<PinnedFileOrFolderDbItem> GetPinnedFileOrFolderHelper(out Dictionary<long, PinnedFileOrFolderDbItem> pretFiles, out Dictionary<long, PinnedFileOrFolderDbItem> pPinnedFolders)
        {
            Dictionary<long, PinnedFileOrFolderDbItem> files = null;
            Dictionary<long, PinnedFileOrFolderDbItem> folders = null;
            //We read the files in a new table so as to not alter the Db list we have in memory with database deletions that are pending.
            RecentFileStore<PinnedFileOrFolderDbItem> tempPinnedFolderOrFileTable = new RecentFileStore<PinnedFileOrFolderDbItem>(this, m_strPinnedItemsTableV2FilePath, PinnedItemsTableHeaderValue,
                (items) => SplitPinnedFilesAndOrFolders(items, out files, out folders), true);

            pretFiles = files;
            pPinnedFolders = folders;

            // The set is filled from the file only on the first read in a session; after that the
            // in-memory set overrides what the file says.
            if (m_setOfClosedFolders == null)
            {
                m_setOfClosedFolders = new HashSet<long>();
                foreach (PinnedFileOrFolderDbItem folderDbItem in pPinnedFolders.Values.Where(folder => folder.IsClosed))
                {
                    m_setOfClosedFolders.Add(folderDbItem.Id);
                }
            }
            else
            {
                foreach (PinnedFileOrFolderDbItem folderDbItem in pPinnedFolders.Values)
                {
                    folderDbItem.IsClosed = m_setOfClosedFolders.Contains(folderDbItem.Id);
                }
            }

            return tempPinnedFolderOrFileTable;
        }

        /// <summary>
        /// This is the main function that will read the recents and file accesses from the Db directory. If the
        /// files are missing, or existing ones are to be discarded, empty tables are created instead.
        /// </summary>
        /// <param name="path"> the directory path</param>
        /// <param name="bDeleteExisting">whether to discard the existing tables in the directory</param>
        void LoadOrCreate(string path, bool bDeleteExisting)
        {
            // Set outside the lock; Refresh and Rewrite call this with the stored directory.
            m_strLoadedDirectory = path;

            m_readerWriterLock.AcquireWriterLock(3);
            try
            {
                string strRecentsFile = RecentsTableFilePath(path);
                string strRecentAccessesFile = RecentFileAccessesTableFilePath(path);
                string strPinnedItemsFile = PinnedItemsTableFilePath(path);
                m_strPinnedItemsTableV2FilePath = PinnedItemsV2TableFilePath(path);

                m_dictRecentFiles = new Dictionary<long, RecentFileDbItem>();
                m_listSortedRecents = null;
                // ReverseComparer keeps the access history in descending id order, newest first.
                m_dictSortedFileAccessHistory = new SortedDictionary<long, FileAccessDbItem>(new ReverseComparer<long>());

                // Existing tables are reused only when the recents file and one of the two other
                // legacy files exist and discarding was not asked for.
                if (File.Exists(strRecentsFile) &&
                    (File.Exists(strRecentAccessesFile) || File.Exists(strPinnedItemsFile)) &&
                    !bDeleteExisting)
                {
                    m_recentFilesAreaTable = new RecentFileStore<RecentFileDbItem>(this, strRecentsFile, RecentsTableHeaderValue, this.UpdateInMemoryCachedStoredRecentFiles, true);
                    // This overload also takes the legacy pinned items path besides the accesses
                    // path.
                    m_listRecentFileAccessesAreaTable = new RecentFileStore<FileAccessDbItem>(this, strRecentAccessesFile, strPinnedItemsFile, RecentFileAccessesTableHeaderValue, this.UpdateInMemoryCachedStoredFileAccesses, true);
                }
                else
                {
                    m_recentFilesAreaTable = new RecentFileStore<RecentFileDbItem>(this, strRecentsFile, RecentsTableHeaderValue, null, false);
                    m_listRecentFileAccessesAreaTable = new RecentFileStore<FileAccessDbItem>(this, strRecentAccessesFile, RecentFileAccessesTableHeaderValue, null, false);
                    // Created only so that an empty pinned items table exists in the directory;
                    // the store is not kept.
                    new RecentFileStore<PinnedFileOrFolderDbItem>(this, m_strPinnedItemsTableV2FilePath, PinnedItemsTableHeaderValue, null, false);
                }

                // Set before replaying the queue: AddNewRecentFile would queue the files again
                // while IsLoaded is false.
                m_bIsLoaded = true;

                //Now write the offline used recent files
                if (m_listRecentFilesInit.Count() > 0)
                {
                    // Replays the queued files; AddNewRecentFile takes the writer lock again while
                    // this method already holds it.
                    foreach (PendingRecentFile recentFile in m_listRecentFilesInit)
                    {
                        AddNewRecentFile(recentFile.Path, recentFile.Name, recentFile.TempPath);
                    }
                    m_listRecentFilesInit.Clear();
                }

            }
            finally
            {
                m_readerWriterLock.ReleaseWriterLock();
            }
        }


        /// <summary>
        /// Updates the Db with our current list of folders that are opened or closed. This is so
        /// we can remember if they were open or closed on next open or application re-launch.  
        /// </summary>
        void SyncPinnedFileOrFolderTable()
        {
            // Nothing was read from the pinned table this session, so there is no state to write
            // back.
            if (m_setOfClosedFolders == null)
                return;

            m_readerWriterLock.AcquireWriterLock(3);
            try
            {
                Dictionary<long, PinnedFileOrFolderDbItem> dictPinnedFiles, dictPinnedFolders;
                RecentFileStore<PinnedFileOrFolderDbItem> tempPinnedFolderOrFileTable = GetPinnedFileOrFolderHelper(out dictPinnedFiles, out dictPinnedFolders);

                foreach (PinnedFileOrFolderDbItem folders in dictPinnedFolders.Values)
                {
                    folders.IsClosed = m_setOfClosedFolders.Contains(folders.Id);
                }

                tempPinnedFolderOrFileTable.ResetFile();

                tempPinnedFolderOrFileTable.WriteAll(dictPinnedFiles.Values.OrderBy(obj => obj.Id).ToList());

                tempPinnedFolderOrFileTable.WriteAll(dictPinnedFolders.Values.OrderBy(obj => obj.Id).ToList());
            }
            finally
            {
                m_readerWriterLock.ReleaseWriterLock();
            }
        }

        /// <summary>
        /// Splits the field returned from the Db into the 2 collections, pinned files and pinned files or folders.
        /// </summary>
        /// <param name="listPinnedFilesandFolders">Field returned from the pinned files and pinned folders Db table</param>
        /// <param name="pretFiles">OUT: will contain a Dictionary with all the gotten pinned files</param>
        /// <param name="pPinnedFolders">OUT: will contain seperately the found pinned folders, so they can be assed to subdirs as children</param>
        static void SplitPinnedFilesAndOrFolders(List<PinnedFileOrFolderDbItem> listPinnedFilesandFolders, out Dictionary<long, PinnedFileOrFolderDbItem> pretFiles, out Dictionary<long, PinnedFileOrFolderDbItem> pPinnedFolders)
        {

            Dictionary<long, PinnedFileOrFolderDbItem> files = new Dictionary<long, PinnedFileOrFolderDbItem>();
            Dictionary<long, PinnedFileOrFolderDbItem> folders = new Dictionary<long, PinnedFileOrFolderDbItem>();

            foreach (PinnedFileOrFolderDbItem item in listPinnedFilesandFolders)
            {
                if (item.IsFile)
                {
                    files[item.Id] = item;
                }
                else
                {
                    folders[item.Id] = item;
                }

            }

            foreach (PinnedFileOrFolderDbItem file in files.Values)
            {
                // A file whose parent id is not among the folders makes the whole read fail with
                // an exception.
                if (!folders.ContainsKey(file.ParentId))
                {
                    throw new Exception("Pinned file missing parent folder with Id:" + file.ParentId);
                }

                PinnedFileOrFolderDbItem parent = folders[file.ParentId];
                // Links the file to its parent only once, so items that already have a parent are
                // not added to it twice.
                if (file.PinnedFolder == null)
                {
                    file.SetParent(parent);
                    parent.AddChild(file);
                }
            }
            pretFiles = files;
            pPinnedFolders = folders;
        }

        /// <summary>
        /// Delete a pinned file from the system, and its parent folder when that folder holds no other file.
        /// Returns the type of the item deleted last.
        /// </summary>
        /// <param name="pItem"></param>
        /// <param name="pDictFiles"> Dictionary with files</param>
        /// <param name="pDictFolders">Dictionary with folders</param>
        /// <returns></returns>
        PinnedItemType DeletePinnedFile(PinnedFileOrFolderDbItem pItem, Dictionary<long, PinnedFileOrFolderDbItem> pDictFiles, Dictionary<long, PinnedFileOrFolderDbItem> pDictFolders, bool pbDeleteLastFolder = true)
        {
            PinnedItemType typeOfDeletedResult = PinnedItemType.File;
            // Items that are not files or are no longer in the dictionary are skipped; File is
            // returned in both cases.
            if (!pItem.IsFile || !pDictFiles.ContainsKey(pItem.Id))
                return typeOfDeletedResult;

            pDictFiles.Remove(pItem.Id);

            PinnedFileOrFolderDbItem parent = pItem.PinnedFolder;

            //check for empty dirs, and remove them
            if (pbDeleteLastFolder && parent.PinnedFiles != null &&
                                        parent.PinnedFiles.Count() == 1 &&
                                        parent.PinnedFiles[0].Id == pItem.Id &&
                                        pDictFolders.ContainsKey(parent.Id))
            {
                return DeletePinnedFolder(parent, pDictFiles, pDictFolders, false);
            }
            return typeOfDeletedResult;
        }

        /// <summary>
        /// Deletes a pinned folder and, when requested, the pinned files in that folder.
        /// </summary>
        /// <param name="pItem"> Folder to delete</param>
        /// <param name="pDictFiles"> Dictionary with files</param>
        /// <param name="pDictFolders">Dictionary with folders</param>
        /// <returns>The type of the deleted folder</returns>
        PinnedItemType DeletePinnedFolder(PinnedFileOrFolderDbItem pItem, Dictionary<long, PinnedFileOrFolderDbItem> pDictFiles, Dictionary<long, PinnedFileOrFolderDbItem> pDictFolders, bool pbDeleteLastFolder = true)
        {
            PinnedItemType typeOfDeletedResult = PinnedItemType.File;
            // A folder already removed returns File, as in DeletePinnedFile.
            if (!pDictFolders.ContainsKey(pItem.Id))
                return typeOfDeletedResult;

            pDictFolders.Remove(pItem.Id);
            typeOfDeletedResult = pItem.Type;

            if (pbDeleteLastFolder)
            {
                // The file list is read from the folder item, and each file is removed from
                // pDictFiles with pbDeleteLastFolder false, so the folder is not removed twice.
                foreach (PinnedFileOrFolderDbItem file in pItem.PinnedFiles)
                {
                    DeletePinnedFile(file, pDictFiles, pDictFolders, false);
                }
            }

            return typeOfDeletedResult;
        }

        /// <summary>
        /// A predicate filter that tells if the item in pItem is not deleted
        /// </summary>
        /// <param name="pItem"></param>
        /// <returns></returns>
        static bool notDeleted(RecentFileDbItem pItem)
        {
            return !pItem.IsDeleted;
        }
        #endregion

        #region Static functions and methods


        /// <summary>
        /// This function checks to see if the given date falls within the given start and end dates. If 
        /// both of the dates are set to minvalue then it means the filter should not take them into account
        /// </summary>
        /// <param name="pDt"></param>
        /// <param name="pStart"></param>
        /// <param name="pFinish"></param>
        /// <returns></returns>
        static bool InRange(DateTime pDt, DateTime pStart, DateTime pFinish)
        {
            // Both bounds at default mean no filter; an unset finish leaves no upper bound.
            if (pStart == DateTime.MinValue && pFinish == DateTime.MinValue)
                return true;

            // Both bounds are exclusive: an access exactly at pStart or pFinish is left out.
            return pDt > pStart && (pFinish == DateTime.MinValue || pDt < pFinish);
        }

        static long lastId = -1;
        static readonly object s_idLock = new object();

        /// <summary>
        /// For internal use, to generate the next available id
        /// </summary>
        /// <returns></returns>
        static long GetNewId()
        {
            // Ids are tick based and strictly increasing: if the clock has not advanced past the
            // last id, the last id plus one is used. lastId is static and shared by all instances,
            // guarded by a static lock.
            lock (s_idLock)
            {
                long tmpId = DateTime.Now.Ticks;
                if ((tmpId) <= lastId)
                {
                    lastId++;
                    return lastId;
                }
                else
                {
                    lastId = tmpId;
                    return lastId;
                }
            }
        }
        #endregion

        #region Db RE-Write from in-memory structures
        /// <summary>
        /// Updates the in-memory cache of recent files
        /// </summary>
        /// <param name="pItems">List of items to update</param>
        void UpdateInMemoryCachedStoredRecentFiles(List<RecentFileDbItem> pItems)
        {
            foreach (RecentFileDbItem recent in pItems)
            {
                // Deleted items are not added, but an already cached item marked deleted stays in
                // the dictionary until the next load.
                if (!recent.IsDeleted)
                    m_dictRecentFiles[recent.Id] = recent;
            }

        }

        /// <summary>
        /// Updates the in-memory cache of file accesses.
        /// </summary>
        /// <param name="pItems">the list of file accesses to add to the cache.</param>
        void UpdateInMemoryCachedStoredFileAccesses(List<FileAccessDbItem> pItems)
        {
            foreach (FileAccessDbItem recentOpenedFile in pItems)
            {
                // Keyed by access id, which is also the access time in ticks.
                m_dictSortedFileAccessHistory[recentOpenedFile.iAccessID] = recentOpenedFile;
            }
        }
        #endregion

        #region Orderings
        public enum PinnedFileOrder
        {
            ByDate = 0,
            ByFolder = 1,
            ByAlphabeticalOrder = 2,
        }

        public enum RecentFileOrder
        {
            ByDate = 0,
            ByAccessCount = 1,
        }
        #endregion

    }
}
