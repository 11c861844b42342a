/*
 * Stores recently opened files, their access history, and pinned files, folders and categories in
 * three data files in one directory, with every file operation guarded by a mutex supplied from
 * outside. Initialize reads the recents and access files once into in-memory tables; after that,
 * each change is appended to the file and applied to the table together, and a sorted list of
 * recents is cached until a change sets it back to null. Pinned items are instead reloaded from
 * disk on every query. Inserts append to the pinned file, while deletes, renames and state saves
 * clear it and rewrite files then folders, each sorted by Id. Adds requested before loading are
 * queued and replayed at the end of Initialize, and DoCleanup replaces the recents and access
 * files through temporary copies.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Mirilix.Core.Utilities;
using IO = Mirilix.Core.Utilities.IO;

namespace Mirilix.Core.RecentsDb
{

  /// <summary>
  /// An instance can be created unloaded and loaded later with Load, or loaded at once by the
  /// second constructor.
  /// </summary>
  public class RecentFilesDb
  {
    private const string RECENT_FILES_FILENAME = "RdbRecentFiles.dat";
    private const string PINNED_FILES_FILENAME = "RdbPinnedFiles.dat";
    /// <summary>
    /// The access file may exist under this older name; it is still accepted when checking for and
    /// reading existing data.
    /// </summary>
    private const string FILE_ACCESSES_FILENAME_OLD = "RdbFileAccesses.dat";
    private const string FILE_ACCESSES_FILENAME = "RdbFileAccess.dat";
    public const string LEGACY_SQLCE_FILENAME = "RevuDB.sdf";
    public const string DB_MIGRATION_UTIL_FILENAME = "Mirilix.DbMigrationUtil.exe";

    /// <summary>
    /// Backing file for recents; UpdateItem and AppendItems on it are the only writes of recent
    /// records.
    /// </summary>
    private RecentsDataFile<RecentFileDbItem> _fileRecent;
    private RecentsDataFile<FileAccessDbItem> _fileAccesses;
    /// <summary>
    /// Static, so IDs stay increasing across every instance in the process; -1 lets the first tick
    /// value always win in GetUniqueID.
    /// </summary>
    private static long _LastID = -1;

    /// <summary>
    /// Keyed by item Id; it is filled only with records not marked deleted when read, but entries
    /// deleted later stay here with IsDeleted set, so readers filter on IsDeleted.
    /// </summary>
    private Dictionary<long, RecentFileDbItem> _dictRecent;
    /// <summary>
    /// Cache for GetRecentFiles, valid only for _orderRecentfiles; any change that affects ordering
    /// or membership sets it to null.
    /// </summary>
    private List<RecentFileDbItem> _listRecentFiles;
    private RecentFileOrder _orderRecentfiles;
    /// <summary>
    /// Keyed by AccessID and ordered by the comparer given in Initialize.
    /// </summary>
    private SortedDictionary<long, FileAccessDbItem> _accesses;
    /// <summary>
    /// Ids of closed pinned folders; null means the pinned file has not yet been read, which
    /// LoadPinnedItems and MarkPinnedFolderAsOpenedOrClosed rely on.
    /// </summary>
    private HashSet<long> _closedFolders;

    // list of recents received before we were initialized
    private List<CachedAddRecentRequest> _listCachedStartupRecents = new List<CachedAddRecentRequest>();
    /// <summary>
    /// Holds the arguments of one AddNewRecentFile call made before IsLoaded became true.
    /// </summary>
    private struct CachedAddRecentRequest
    {
      public string Path;
      public string Name;
      public string Temp;

      public CachedAddRecentRequest(string pPath, string pName, string pTemp)
      {
        Path = pPath;
        Name = pName;
        Temp = pTemp;
      }
    }

    private string _directory;
    private IBBMutex _mutex;
    private IO.IFileSource _pinnedFiles;
    private bool _isLoaded;
    /// <summary>
    /// Static and set by each constructor, so the static path helpers and DoRecentsDataFilesExist
    /// use the factory of the most recently constructed instance and fail with a null reference if
    /// no instance was built yet.
    /// </summary>
    private static IO.IFileSourceFactory _fileSourceFactory;

    /// <summary>
    /// Becomes true at the end of a successful Initialize, and also when unreadable files were
    /// replaced by empty ones.
    /// </summary>
    public bool IsLoaded
    {
      get
      {
        return _isLoaded;
      }
    }

    /// <summary>
    /// Stricter than the check in Initialize, because it also requires the pinned file; either
    /// access file name counts.
    /// </summary>
    public static bool DoRecentsDataFilesExist(string pDirectory)
    {
      return GetRecentsFullpath(pDirectory).FileExists()
        && GetPinnedFullpath(pDirectory).FileExists()
        && (GetFileAccessFullpath(pDirectory).FileExists()
          || GetFileAccessFullpathOld(pDirectory).FileExists());
    }

    /// <summary>
    /// This class never reads the key itself; it only uses the IBBMutex passed to its constructor.
    /// </summary>
    public static string RecentFilesMutexKey
    {
      get { return "Mirilix.Key.RecentFiles:{a80e6d0a-4803-43b1-9d44-a7fd6d506268}"; }
    }

    /// <summary>
    /// Leaves the instance unloaded: IsLoaded stays false until Load, so AddNewRecentFile only
    /// queues requests in the meantime.
    /// </summary>
    public RecentFilesDb(IBBMutex pMutex, IO.IFileSourceFactory pFileSourceFactory)
    {
      _mutex = pMutex;
      _fileSourceFactory = pFileSourceFactory;
    }

    /// <summary>
    /// pDeleteExisting true makes Initialize create new files instead of reading the existing ones.
    /// </summary>
    public RecentFilesDb(string pDbDirectory, bool pDeleteExisting, IBBMutex pMutex, IO.IFileSourceFactory pFileSourceFactory)
    {
      _mutex = pMutex;
      _directory = pDbDirectory;
      _fileSourceFactory = pFileSourceFactory;
      Initialize(pDbDirectory, pDeleteExisting);
    }

    public void Load(string pPath)
    {
      Initialize(pPath, false);
    }

    /// <summary>
    /// Returns null when nothing is loaded, when the Id is unknown, or when the entry has been
    /// marked deleted.
    /// </summary>
    public RecentFileDbItem GetRecentFile(long pIdFile)
    {
      if (_dictRecent == null)
        return null;

      if (_dictRecent.ContainsKey(pIdFile))
      {
        RecentFileDbItem file = _dictRecent[pIdFile];
        if (file.IsDeleted)
          return null;

        return file;
      }
      return null;
    }

    /// <summary>
    /// Does nothing before the first load; otherwise it rebuilds every in-memory table from the
    /// files in _directory, so objects handed out earlier are no longer the ones held in the
    /// tables.
    /// </summary>
    public void Refresh()
    {
      if (IsLoaded)
      {
        if (!_mutex.WaitOne())
          return;

        try
        {
          Initialize(_directory, false);
        }
        finally
        {
          _mutex.ReleaseMutex();
        }
      }
    }

    /// <summary>
    /// This operation cleans up deleted and old recent files.  It will only do anything if the number of
    ///   "not deleted" recents (e.g. the true recents) is at or above a threshold, and either enough recents
    ///   would remain after dropping those older than the given number of days, or the number of recorded
    ///   recents marked deleted is above a threshold.
    /// This will cause the recent files file to be completely rewritten.
    /// </summary>
    public bool DoCleanup(int pRecentFilesThresholdCount, int pMaxDeletedFileFactor, int pMaxDays)
    {
      // pMaxDeletedFileFactor must not be zero, since both thresholds below divide by it.
      bool cleaned = false;
      if (!_mutex.WaitOne())
        return false;

      try
      {
        // Counts records on disk, which includes deleted ones, unlike the live entries counted
        // below.
        int cRecords = _fileRecent.ReadNumFilesFromFile();
        int cUnDeletedDesiredThreshold = cRecords / pMaxDeletedFileFactor;
        int cDeleted = pRecentFilesThresholdCount / pMaxDeletedFileFactor;
        // Example: 400 records, threshold count 50 and factor 4 give max(100, 12) = 100, so at
        // least 100 stale records are needed to clean up for the deleted-records reason alone.
        int cThreshold = Math.Max(cUnDeletedDesiredThreshold, cDeleted);

        var allNonDeletedRecents = _dictRecent.Values.Where(recent => !recent.IsDeleted);
        // Records in the file that have no live entry; with 400 records and 120 live recents this
        // is 280, which meets the threshold of 100 above.
        int numDeletedRecentsToRemove = cRecords - allNonDeletedRecents.Count();
        if (allNonDeletedRecents.Count() >= pRecentFilesThresholdCount)
        {
          // Guards AddDays below, which would fall before DateTime.MinValue and throw if pMaxDays
          // reached back past it.
          if (pMaxDays < (DateTime.Today - DateTime.MinValue).TotalDays)
          {
            DateTime cutoffDate = DateTime.Today.AddDays(-pMaxDays);
            long cutoffTicks = cutoffDate.Ticks;
            var dictGoodRecents = allNonDeletedRecents.Where(recent => recent.LastAccessDate >= cutoffDate).ToDictionary(item => item.Id);
            // Continuing the example with 90 days: if 100 of the 120 live recents were accessed
            // since the cutoff, 100 < 120 and 100 >= 50, so the age cleanup applies; if only 40
            // were, nothing is removed for age.
            bool shouldCleanUpAgeThreshold = dictGoodRecents.Count() < allNonDeletedRecents.Count()
                                          && dictGoodRecents.Count() >= pRecentFilesThresholdCount; // don't cleanup if there would be too few remaining recents.
            bool shouldCleanUpDeleted = numDeletedRecentsToRemove >= cThreshold;
            if (shouldCleanUpAgeThreshold || shouldCleanUpDeleted)
            {
              // Keeps only accesses of surviving recents that also fall after the cutoff, treating
              // AccessID as a tick count, in ascending AccessID order for rewriting.
              var allGoodAccesses = _accesses.Values.Where(access => dictGoodRecents.ContainsKey(access.Id) && access.AccessID >= cutoffTicks)
                                     .OrderBy(access => access.AccessID)
                                     .ToList();

              // Surviving recents are written in Id order; deleted and stale records are dropped
              // because only these items are written.
              ResetRecentsFiles(dictGoodRecents.Values.OrderBy(item => item.Id).ToList(), allGoodAccesses);
              cleaned = true;
            }
          }
        }
      }
      finally
      {
        _mutex.ReleaseMutex();
      }
      return cleaned;
    }

    /// <summary>
    /// Writes both new files completely in the temp directory before the live files are deleted and
    /// replaced, then reloads so the tables match the new files.
    /// </summary>
    private void ResetRecentsFiles(List<RecentFileDbItem> pRecents, List<FileAccessDbItem> pAccesses)
    {
      // Any leftover temp files with the same names are removed first, so the new files start
      // empty.
      var pathRecentsTemp = GetRecentsFullpath(Path.GetTempPath());
      var pathFileAccessTemp = GetFileAccessFullpath(Path.GetTempPath());

      if (pathRecentsTemp.FileExists())
        pathRecentsTemp.DeleteFile();

      if (pathFileAccessTemp.FileExists())
        pathFileAccessTemp.DeleteFile();

      // Built with the same non-reading arguments Initialize uses for new files and with no owner,
      // so nothing is loaded into this instance's tables while writing.
      var RecentFilesData = new RecentsDataFile<RecentFileDbItem>(null, pathRecentsTemp, 1, null, false);
      RecentFilesData.AppendItems(pRecents);

      var FileAccessData = new RecentsDataFile<FileAccessDbItem>(null, pathFileAccessTemp, 1, null, false);
      FileAccessData.AppendItems(pAccesses);

      _fileRecent.FileSource.DeleteFile();
      pathRecentsTemp.MoveFile(_fileRecent.FileSource);

      _fileAccesses.FileSource.DeleteFile();
      pathFileAccessTemp.MoveFile(_fileAccesses.FileSource);

      // Reinitializing also clears the cached recents list and reloads _dictRecent and _accesses
      // from the replaced files.
      Initialize(_directory, false);
    }

    /// <summary>
    /// Each of the two calls takes the mutex separately, so the recents and pinned items are not
    /// cleared as one locked step.
    /// </summary>
    public void Clear()
    {
      ClearRecents();
      ClearAllPinnedItems();
    }

    /// <summary>
    /// Category or None removes folders of exactly that type together with their files; File
    /// removes every pinned file and any folder left empty by that; any other type removes nothing,
    /// but the file is still rewritten.
    /// </summary>
    public void ClearPinnedItems(PinnedItemType pTypeOfFolder)
    {
      if (!_mutex.WaitOne())
        return;

      try
      {
        Dictionary<long, PinnedFileOrFolderDbItem> pinnedFiles, pinnedFolders;
        var pinnedFileData = LoadPinnedItems(out pinnedFiles, out pinnedFolders);

        if (pTypeOfFolder == PinnedItemType.Category || pTypeOfFolder == PinnedItemType.None)
        {
          var allCategoriesToDelete = pinnedFolders.Values.Where(folder => folder.Type == pTypeOfFolder).ToList();
          foreach (PinnedFileOrFolderDbItem category in allCategoriesToDelete)
          {
            DeletePinnedFolder(category, pinnedFiles, pinnedFolders);
          }          
        }

        if (pTypeOfFolder == PinnedItemType.File)
        {
          var allFilesToDelete = pinnedFiles.Values.ToList();
          foreach (PinnedFileOrFolderDbItem file in allFilesToDelete)
          {
            DeletePinnedFile(file, pinnedFiles, pinnedFolders);
          }
        }
        // The pinned file is cleared and rewritten in full, files first, then folders, each in Id
        // order.
        pinnedFileData.Clear();
        pinnedFileData.AppendItems(pinnedFiles.Values.OrderBy(pinned => pinned.Id).ToList());
        pinnedFileData.AppendItems(pinnedFolders.Values.OrderBy(pinned => pinned.Id).ToList());
      }
      finally
      {
        _mutex.ReleaseMutex();
      }
    }

    private void ClearAllPinnedItems()
    {
      if (!_mutex.WaitOne())
        return;

      try
      {
        // Clears the file before loading, so the load and rewrite below operate on the cleared
        // contents.
        var itemFile = new RecentsDataFile<PinnedFileOrFolderDbItem>(this, _pinnedFiles, 1, null, true);
        itemFile.Clear();

        Dictionary<long, PinnedFileOrFolderDbItem> pinnedFiles, pinnedFolders;
        var pinnedFileData = LoadPinnedItems(out pinnedFiles, out pinnedFolders);

        pinnedFileData.Clear();
        pinnedFileData.AppendItems(pinnedFiles.Values.OrderBy(pinned => pinned.Id).ToList());
        pinnedFileData.AppendItems(pinnedFolders.Values.OrderBy(pinned => pinned.Id).ToList());
      }
      finally
      {
        _mutex.ReleaseMutex();
      }
    }

    /// <summary>
    /// Returns false when the item is not a stored category; the caller's object is renamed only
    /// after the stored copy has been written.
    /// </summary>
    public bool RenameCategory(PinnedFileOrFolderDbItem pItem, string pNewCatName)
    {
      bool success = false;

      if (!_mutex.WaitOne())
        return false;

      try
      {
        Dictionary<long, PinnedFileOrFolderDbItem> pinnedFiles, pinnedFolders;
        var pinnedFileData = LoadPinnedItems(out pinnedFiles, out pinnedFolders);

        if (!pinnedFolders.ContainsKey(pItem.Id))
          return success;

        PinnedFileOrFolderDbItem category = pinnedFolders[pItem.Id];
        if (category.Type != PinnedItemType.Category)
          return success;

        // A category keeps its name in Path, which is also why category lists are sorted by Path.
        category.SetPath(pNewCatName);

        pinnedFileData.Clear();
        pinnedFileData.AppendItems(pinnedFiles.Values.OrderBy(pinned => pinned.Id).ToList());
        pinnedFileData.AppendItems(pinnedFolders.Values.OrderBy(pinned => pinned.Id).ToList());
        success = true;
      }
      finally
      {
        _mutex.ReleaseMutex();
      }

      // Done after the mutex is released, because pItem is the caller's object and not the one
      // loaded from disk.
      if (success)
        pItem.SetPath(pNewCatName);

      return success;
    }

    public DateTime TimeOfLastCleaning
    {
      get
      {
        // Returns DateTime.MinValue (the default) when nothing has been loaded yet.
        if (_fileRecent == null)
          return new DateTime();

        return _fileRecent.LastCleaningTime;
      }
    }

    /// <summary>
    /// Only marks entries deleted and writes each one back; they stay in _dictRecent and are
    /// filtered out by IsDeleted everywhere.
    /// </summary>
    public void ClearRecents()
    {
      if (!_mutex.WaitOne())
        return;

      try
      {
        foreach (RecentFileDbItem item in _dictRecent.Values)
        {
          item.Delete();
          _fileRecent.UpdateItem(item);
        }
        _listRecentFiles = null;
      }
      finally
      {
        _mutex.ReleaseMutex();
      }
    }

    /// <summary>
    /// Matches path and name by exact, case-sensitive string comparison; returns null before
    /// loading or when no live entry matches, and the first match in dictionary order if there are
    /// several.
    /// </summary>
    public RecentFileDbItem FindRecentFile(string pPath, string pName)
    {
      if (!IsLoaded)
        return null;

      var recents = _dictRecent.Values.Where(file => (file.Path == pPath) && (file.FileName == pName) && !file.IsDeleted);
      if (recents.Any())
        return recents.First();

      return null;
    }

    /// <summary>
    /// Before loading, the request is queued and null is returned; Initialize replays it once the
    /// files are read.
    /// </summary>
    public RecentFileDbItem AddNewRecentFile(string pPath, string pName, string pPathTemp)
    {
      if (!IsLoaded)
      {
        _listCachedStartupRecents.Add(new CachedAddRecentRequest(pPath, pName, pPathTemp));
        return null;
      }

      if (!_mutex.WaitOne())
        return null;

      try
      {
        // A new entry starts with an access count of 1 and the current time; separate IDs are
        // drawn for the file and its access record.
        var recentFile = new RecentFileDbItem(GetUniqueID(), pPath, pName, DateTime.Now, 1, pPathTemp, "");
        if (!recentFile.IsDeleted)
        {
          var recentAccess = new FileAccessDbItem(recentFile, GetUniqueID());
          InsertRecentFile(recentFile);
          InsertFileAccess(recentAccess);
        }
        return recentFile;
      }
      finally
      {
        _mutex.ReleaseMutex();
      }
    }

    /// <summary>
    /// Every call raises the count and timestamp; only openings (pIsOnOpen) add an access-history
    /// record, so the count can exceed the number of access records.
    /// </summary>
    public void AddToRecentFileAccesses(RecentFileDbItem pRecentFile, bool pIsOnOpen)
    {
      if (!IsLoaded)
        return;

      if (!_mutex.WaitOne())
        return;

      try
      {
        pRecentFile.IncrementFileAccess();
        _fileRecent.UpdateItem(pRecentFile);                // update new order count and timestamp

        if (pIsOnOpen)
        {
          var fileAccess = new FileAccessDbItem(pRecentFile, GetUniqueID());
          InsertFileAccess(fileAccess);
        }
        // Both ByDate and ByAccessCount ordering may have changed, so the cache is discarded.
        _listRecentFiles = null;
      }
      finally
      {
        _mutex.ReleaseMutex();
      }
    }

    /// <summary>
    /// Orders offered by GetRecentFiles, both newest or most-used first.
    /// </summary>
    public enum RecentFileOrder
    {
      ByDate,
      ByAccessCount,
    }

    /// <summary>
    /// Orders offered by GetPinnedFiles.
    /// </summary>
    public enum PinnedFileOrder
    {
      ByDate,
      ByFolder,
      ByAlphabeticalOrder,
      TimeOfLastAccess,
    }

    /// <summary>
    /// Marks both the caller's object and the stored entry, because after a Refresh they can be
    /// different instances; the caller's object is then written back.
    /// </summary>
    public void Delete(RecentFileDbItem pItem)
    {
      if (!_mutex.WaitOne())
        return;

      try
      {
        pItem.Delete();
        if (_dictRecent.ContainsKey(pItem.Id))
          _dictRecent[pItem.Id].Delete();

        _fileRecent.UpdateItem(pItem);
        _listRecentFiles = null;
      }
      finally
      {
        _mutex.ReleaseMutex();
      }
    }

    /// <summary>
    /// Returns the type actually removed: File when a file was deleted or nothing matched, or the
    /// folder's type when a folder went, including one removed with its last file.
    /// </summary>
    public PinnedItemType Delete(PinnedFileOrFolderDbItem pItem)
    {
      if (!_mutex.WaitOne())
        return PinnedItemType.None;

      try
      {
        Dictionary<long, PinnedFileOrFolderDbItem> pinnedFiles, pinnedFolders;
        var pinnedFileData = LoadPinnedItems(out pinnedFiles, out pinnedFolders);

        PinnedItemType deletedType = pItem.IsFile ? DeletePinnedFile(pItem, pinnedFiles, pinnedFolders) : DeletePinnedFolder(pItem, pinnedFiles, pinnedFolders);

        pinnedFileData.Clear();
        pinnedFileData.AppendItems(pinnedFiles.Values.OrderBy(pinned => pinned.Id).ToList());
        pinnedFileData.AppendItems(pinnedFolders.Values.OrderBy(pinned => pinned.Id).ToList());
        return deletedType;
      }
      finally
      {
        _mutex.ReleaseMutex();
      }
    }

    /// <summary>
    /// Example: folder F holds only file A, so deleting A also removes F and returns F's type; if F
    /// also held B, only A goes and File is returned.
    /// </summary>
    private PinnedItemType DeletePinnedFile(PinnedFileOrFolderDbItem pItem, Dictionary<long, PinnedFileOrFolderDbItem> pPinnedFiles, Dictionary<long, PinnedFileOrFolderDbItem> pPinnedFolders, bool shouldDeleteParent = true)
    {
      var deletedType = PinnedItemType.File;
      if (pItem.IsFile && pPinnedFiles.ContainsKey(pItem.Id))
      {
        // Only the dictionaries change; the parent's child list is left as is, and that is
        // harmless because every caller rewrites the file and later reads reload from disk.
        pPinnedFiles.Remove(pItem.Id);

        // The parent is deleted with shouldDeleteChildren false so that it does not loop back into
        // deleting this same file.
        PinnedFileOrFolderDbItem pinnedFolder = pItem.PinnedFolder;
        // delete the folder if no files are left
        if (shouldDeleteParent && pinnedFolder.PinnedFiles != null && pinnedFolder.PinnedFiles.Count() == 1 && pinnedFolder.PinnedFiles[0].Id == pItem.Id && pPinnedFolders.ContainsKey(pinnedFolder.Id))
          deletedType = DeletePinnedFolder(pinnedFolder, pPinnedFiles, pPinnedFolders, false /*even if this has zero attached files left, don't delete it because the file was deleted*/);
      }
      return deletedType;
    }

    /// <summary>
    /// Returns File when the folder is not stored, otherwise the folder's own type.
    /// </summary>
    private PinnedItemType DeletePinnedFolder(PinnedFileOrFolderDbItem pItem, Dictionary<long, PinnedFileOrFolderDbItem> pPinnedFiles, Dictionary<long, PinnedFileOrFolderDbItem> pPinnedFolders, bool shouldDeleteChildren = true)
    {
      var deletedType = PinnedItemType.File;
      if (pPinnedFolders.ContainsKey(pItem.Id))
      {
        pPinnedFolders.Remove(pItem.Id);
        deletedType = pItem.Type; // folder or category

        // delete all the files attached to the folder
        if (shouldDeleteChildren && pItem.PinnedFiles != null)
        {
          // Passing false keeps each child from trying to delete this folder again, since it has
          // already been removed.
          foreach (PinnedFileOrFolderDbItem pinnedFile in pItem.PinnedFiles)
            DeletePinnedFile(pinnedFile, pPinnedFiles, pPinnedFolders, false /*don't recurse, because they're both gonna be deleted*/);
        }
      }
      return deletedType;
    }

    /// <summary>
    /// Any type other than Category creates a plain folder.
    /// </summary>
    public PinnedFileOrFolderDbItem AddNewPinnedFolder(string pPath, PinnedItemType pType)
    {
      if (!_mutex.WaitOne())
        return null;

      try
      {
        var pinnedItem = new PinnedFileOrFolderDbItem(GetUniqueID(), pPath, pType == PinnedItemType.Category, false);
        InsertPinnedFileOrFolder(pinnedItem);

        return pinnedItem;
      }
      finally
      {
        _mutex.ReleaseMutex();
      }
    }

    /// <summary>
    /// pParent must already be stored in the pinned file, or the next LoadPinnedItems throws on the
    /// unknown parent Id.
    /// </summary>
    public void AddNewPinnedFile(string pPath, string pName, string pPathTemp, PinnedFileOrFolderDbItem pParent)
    {
      if (!_mutex.WaitOne())
        return;

      try
      {
        var pinnedItem = new PinnedFileOrFolderDbItem(GetUniqueID(), pParent.Id, pName, pPath, pPathTemp, false);
        InsertPinnedFileOrFolder(pinnedItem);

        // Also links the new file into the caller's in-memory parent so it shows up without a
        // reload.
        pParent.AddChild(pinnedItem);
      }
      finally
      {
        _mutex.ReleaseMutex();
      }
    }

    /// <summary>
    /// The cache is kept, because page position plays no part in either ordering.
    /// </summary>
    public void UpdateRecentFilePagePosition(RecentFileDbItem pRecentFile, string pNewPagePosition)
    {
      if (!_mutex.WaitOne())
        return;

      try
      {
        pRecentFile.SetPagePosition(pNewPagePosition);
        _fileRecent.UpdateItem(pRecentFile);
      }
      finally
      {
        _mutex.ReleaseMutex();
      }
    }

    /// <summary>
    /// Example for ByAccessCount: C (7 opens), B (5, newer) and A (5, older) come out as C, B, A.
    /// </summary>
    public List<RecentFileDbItem> GetRecentFiles(int pNum, RecentFileOrder pOrder)
    {
      _mutex.WaitOne();
      try
      {
        // The list is rebuilt only when it was invalidated or a different order is requested.
        if (_listRecentFiles == null || _orderRecentfiles != pOrder)
        {
          // Warning: pretty expensive to do this at all...
          if (_dictRecent == null)
            return new List<RecentFileDbItem>();

          IEnumerable<RecentFileDbItem> recentFilesSorted = _dictRecent.Values.Where(item => !item.IsDeleted);
          switch (pOrder)
          {
            case RecentFileOrder.ByDate:
              recentFilesSorted = recentFilesSorted.OrderByDescending(rf => rf.LastAccessDate);
              break;
            case RecentFileOrder.ByAccessCount:
              recentFilesSorted = recentFilesSorted.OrderByDescending(rf => rf.AccessCount).ThenByDescending(rf => rf.LastAccessDate);
              break;
          }

          _listRecentFiles = recentFilesSorted.ToList();
          _orderRecentfiles = pOrder;
        }

        // -1 returns the cached list itself, so changes made by the caller alter the cache; other
        // values return a copy of at most pNum items, and a negative value other than -1 returns
        // an empty list.
        return (pNum != -1) ? _listRecentFiles.Take(pNum).ToList() : _listRecentFiles;
      }
      finally
      {
        _mutex.ReleaseMutex();
      }
    }

    /// <summary>
    /// Reads the pinned file again and returns only files whose parent is a category, grouped by
    /// category name.
    /// </summary>
    public List<PinnedFileOrFolderDbItem> GetFilesPinnedInCategories()
    {
      _mutex.WaitOne();

      try
      {
        Dictionary<long, PinnedFileOrFolderDbItem> pinnedFiles, pinnedFolders;
        LoadPinnedItems(out pinnedFiles, out pinnedFolders);
        return pinnedFiles.Select(kvp => kvp.Value).Where(pinned => pinned.PinnedFolder.Type == PinnedItemType.Category).OrderBy(pinned => pinned.PinnedFolder.Path).ToList();
      }
      finally
      {
        _mutex.ReleaseMutex();
      }
    }

    /// <summary>
    /// Reads the pinned file again and returns only files whose parent is a plain folder; category
    /// files come from GetFilesPinnedInCategories.
    /// </summary>
    public List<PinnedFileOrFolderDbItem> GetPinnedFiles(PinnedFileOrder pOrderPinnedFile)
    {
      _mutex.WaitOne();
      try
      {
        Dictionary<long, PinnedFileOrFolderDbItem> pinnedFiles, pinnedFolders;
        LoadPinnedItems(out pinnedFiles, out pinnedFolders);

        IEnumerable<PinnedFileOrFolderDbItem> pinnedItems = pinnedFiles.Select(kvp => kvp.Value).Where(pinned => pinned.PinnedFolder.Type == PinnedItemType.Folder);
        switch (pOrderPinnedFile)
        {
          case PinnedFileOrder.ByDate:
            // Sorted on the descending PinnedFileID.
            pinnedItems = pinnedItems.OrderByDescending(pinned => pinned.PinnedFileID);
            break;
          case PinnedFileOrder.ByFolder:
            pinnedItems = pinnedItems.OrderBy(pinned => pinned.PinnedFolder.Path);
            break;
          case PinnedFileOrder.ByAlphabeticalOrder:
            pinnedItems = pinnedItems.OrderBy(pinned => pinned.FileName);
            break;
          case PinnedFileOrder.TimeOfLastAccess:
            // The last opened first, by the recent entry of the same path and name; files never
            // opened come last.
            pinnedItems = pinnedItems.OrderByDescending(pinned => FindRecentFile(pinned.Path, pinned.FileName)?.LastAccessDate ?? DateTime.MinValue);
            // Before loading, FindRecentFile returns null for every item, so all keys are MinValue
            // and the stable sort keeps the loaded order.
            break;
        }

        return pinnedItems.ToList();
      }
      finally
      {
        _mutex.ReleaseMutex();
      }
    }

    /// <summary>
    /// Returns a pinned folder or category or null if it doesn't exist.  WARNING: This could return a null value if they don't exist in in the DB!  if that is the
    /// case, then the caller might want to create it by calling AddNewPinnedFolder
    /// </summary>
    public PinnedFileOrFolderDbItem GetPinnedFolderOrCategory(string pPath, PinnedItemType pType)
    {
      // Matches path exactly and type exactly, so a folder and a category with the same path are
      // told apart.
      if (!_mutex.WaitOne())
        return null;

      try
      {
        Dictionary<long, PinnedFileOrFolderDbItem> pinnedFiles, pinnedFolders;
        LoadPinnedItems(out pinnedFiles, out pinnedFolders);

        var folders = pinnedFolders.Values.Where(folder => (folder.Path == pPath) && (folder.Type == pType));
        if (folders.Any())
          return folders.First();

        return null;
      }
      finally
      {
        _mutex.ReleaseMutex();
      }
    }

    /// <summary>
    /// Sorted by Path, which holds the category name.
    /// </summary>
    public List<PinnedFileOrFolderDbItem> GetCategories()
    {
      _mutex.WaitOne();

      try
      {
        Dictionary<long, PinnedFileOrFolderDbItem> pinnedFiles, pinnedFolders;
        LoadPinnedItems(out pinnedFiles, out pinnedFolders);
        return pinnedFolders.Values.Where(folder => folder.Type == PinnedItemType.Category).OrderBy(cat => cat.Path).ToList();
      }
      finally
      {
        _mutex.ReleaseMutex();
      }
    }

    public List<PinnedFileOrFolderDbItem> GetFolders()
    {
      _mutex.WaitOne();

      try
      {
        Dictionary<long, PinnedFileOrFolderDbItem> pinnedFiles, pinnedFolders;
        LoadPinnedItems(out pinnedFiles, out pinnedFolders);
        return pinnedFolders.Values.Where(folder => folder.Type == PinnedItemType.Folder).OrderBy(cat => cat.Path).ToList();
      }
      finally
      {
        _mutex.ReleaseMutex();
      }
    }

    /// <summary>
    /// The returned data file is the one callers clear and rewrite after editing the two
    /// dictionaries in place.
    /// </summary>
    private RecentsDataFile<PinnedFileOrFolderDbItem> LoadPinnedItems(out Dictionary<long, PinnedFileOrFolderDbItem> pPinnedFiles, out Dictionary<long, PinnedFileOrFolderDbItem> pPinnedFolders)
    {
      Dictionary<long, PinnedFileOrFolderDbItem> pinnedFiles = null;
      Dictionary<long, PinnedFileOrFolderDbItem> pinnedFolders = null;

      // The callback fills the local dictionaries while the data file is being constructed, and
      // they are read right after, so they come only from that callback.
      var itemFile = new RecentsDataFile<PinnedFileOrFolderDbItem>(this, _pinnedFiles, 1, (items) => AddPinnedFilesToTables(items, out pinnedFiles, out pinnedFolders), true);

      pPinnedFiles = pinnedFiles;
      pPinnedFolders = pinnedFolders;

      // load up closed folders and apply the set of folder/category "isClosed" status
      if (_closedFolders == null)
      {
        // The first read seeds the set from the IsClosed flags stored in the file.
        _closedFolders = new HashSet<long>(); // this only occurs on startup
        foreach (var folder in pPinnedFolders.Values.Where(folder => folder.IsClosed))
          _closedFolders.Add(folder.Id);
      }
      else
      {
        // Later reads overwrite each loaded folder's flag from the set, so changes made through
        // MarkPinnedFolderAsOpenedOrClosed survive reloads but reach disk only in
        // WritePinnedFolderState.
        foreach (var pinnedItem in pPinnedFolders.Values)
          pinnedItem.IsClosed = _closedFolders.Contains(pinnedItem.Id);
      }

      return itemFile;
    }

    /// <summary>
    /// With both dates left at the default, every non-deleted access is returned; the bounds are
    /// exclusive, and AccessID is treated as a tick count.
    /// </summary>
    public List<FileAccessDbItem> GetFileAccesses(DateTime pStart = new DateTime(), DateTime pFinish = new DateTime())
    {
      var recents = new List<FileAccessDbItem>();
      foreach (var access in _accesses.Values)
      {
        if (IsDateTimeInRange(new DateTime(access.AccessID), pStart, pFinish) && !access.IsDeleted)
        {
          recents.Add(access);
        }
      }

      return recents;
    }

    private static bool IsDateTimeInRange(DateTime pDt, DateTime pStart, DateTime pFinish)
    {
      if (pStart == DateTime.MinValue && pFinish == DateTime.MinValue) //parameters not specified
      {
        return true;
      }

      // Example: start at noon and finish left at the default returns accesses strictly after
      // noon; an access exactly at noon is excluded.
      return (pDt > pStart && (pFinish == DateTime.MinValue || pDt < pFinish));
    }

    // initialize the incremental counter to the current ticks - over time, we may drift forward
    //   in time, but never falls behind from the number of ticks the DB has up to date, because it
    //   it forward in time every interval of 1 tick.
    //
    // Safe by design - but only if the computer time isn't adjusted backward by the user!  BB-15058
    private static long GetUniqueID()
    {
      // Example: at tick 1000 with _LastID -1 the ID is 1000; a second call in the same tick gives
      // 1001, and a third gives 1002; a call at tick 1500 jumps to 1500. This keeps IDs increasing
      // even when calls share a tick.
      long id = DateTime.Now.Ticks;
      if (id <= _LastID)
        _LastID++;
      else
        _LastID = id;
      return _LastID;
    }

    /// <summary>
    /// Wraps the item in a one-element list and goes through the locked InsertRecentFiles path.
    /// </summary>
    public void InsertRecentFile(RecentFileDbItem pItem)
    {
      InsertRecentFiles(new List<RecentFileDbItem>() { pItem });
    }

    /// <summary>
    /// Callers in this class already hold the mutex when they call this, and the mutex is taken
    /// again here.
    /// </summary>
    public void InsertRecentFiles(List<RecentFileDbItem> pItems)
    {
      if (!_mutex.WaitOne())
        return;

      try
      {
        // Written to disk first, then added to the table; items already marked deleted are written
        // but not added to the table.
        _fileRecent.AppendItems(pItems);
        AddRecentFilesToTable(pItems);
        _listRecentFiles = null;
      }
      finally
      {
        _mutex.ReleaseMutex();
      }
    }

    public void InsertPinnedFileOrFolder(PinnedFileOrFolderDbItem pItem)
    {
      InsertPinnedFilesOrFolders(new List<PinnedFileOrFolderDbItem>() { pItem });
    }

    /// <summary>
    /// Unlike the other inserts, this one keeps no pinned table in memory and just appends to the
    /// file.
    /// </summary>
    public void InsertPinnedFilesOrFolders(List<PinnedFileOrFolderDbItem> pItems)
    {
      if (!_mutex.WaitOne())
        return;

      try
      {
        var itemFile = new RecentsDataFile<PinnedFileOrFolderDbItem>(this, _pinnedFiles, 1, null, true);
        itemFile.AppendItems(pItems);
      }
      finally
      {
        _mutex.ReleaseMutex();
      }
    }

    public void InsertFileAccess(FileAccessDbItem pItem)
    {
      InsertFileAccesses(new List<FileAccessDbItem>() { pItem });
    }

    /// <summary>
    /// AccessID is the table key, so an access with an existing AccessID replaces the older one in
    /// memory.
    /// </summary>
    public void InsertFileAccesses(List<FileAccessDbItem> pItems)
    {
      if (!_mutex.WaitOne())
        return;

      try
      {
        _fileAccesses.AppendItems(pItems);
        AddFileAccessesToTable(pItems);
      }
      finally
      {
        _mutex.ReleaseMutex();
      }
    }

    /// <summary>
    /// Writes nothing when no pinned folder data was ever read or changed.
    /// </summary>
    public void Close()
    {
      WritePinnedFolderState(); // Save state of which folders are open before closing the file
    }

    /// <summary>
    /// When the pinned file has not been read yet, it is read here first so that the stored closed
    /// flags seed the set before this change is applied.
    /// </summary>
    public void MarkPinnedFolderAsOpenedOrClosed(PinnedFileOrFolderDbItem pFolder, bool pIsClosed)
    {
      // We loaded these early on jus tin case we wanted to set it, otherwise we could lose compatibility
      if (pFolder == null)
        return;

      if (_closedFolders == null)
      {
        if (!_mutex.WaitOne())
          return;

        try
        {
          Dictionary<long, PinnedFileOrFolderDbItem> pinnedFiles = new Dictionary<long, PinnedFileOrFolderDbItem>(), pinnedFolders = new Dictionary<long, PinnedFileOrFolderDbItem>();
          LoadPinnedItems(out pinnedFiles, out pinnedFolders);
        }
        finally
        {
          _mutex.ReleaseMutex();
        }
      }

      // Updates both the caller's object and the set; nothing is written until Close.
      pFolder.IsClosed = pIsClosed;
      if (pIsClosed)
        _closedFolders.Add(pFolder.Id);
      else
      {
        if (_closedFolders.Contains(pFolder.Id))
          _closedFolders.Remove(pFolder.Id);
      }
    }

    // Anything calling write() / flush() / etc to a file on the C: (temp) drive risks triggering some av, particularly when the file type is .data/.dat, etc.
    // This is a known issue with Kapersky-related av tools - BA-20369, BA-20253, BA-18615

    private static IO.IFileSource GetRecentsFullpath(string pDirectory)
    {
      // Each helper builds a fresh file source for one fixed name inside pDirectory, using the
      // static factory.
      return _fileSourceFactory.Create(Path.Combine(pDirectory, RECENT_FILES_FILENAME), false);
    }

    private static IO.IFileSource GetFileAccessFullpath(string pDirectory)
    {
      return _fileSourceFactory.Create(Path.Combine(pDirectory, FILE_ACCESSES_FILENAME), false);
    }

    private static IO.IFileSource GetFileAccessFullpathOld(string pDirectory)
    {
      return _fileSourceFactory.Create(Path.Combine(pDirectory, FILE_ACCESSES_FILENAME_OLD), false);
    }

    private static IO.IFileSource GetPinnedFullpath(string pDirectory)
    {
      return _fileSourceFactory.Create(Path.Combine(pDirectory, PINNED_FILES_FILENAME), false);
    }

    /// <summary>
    /// A recents file that cannot be read is force-deleted and replaced by an empty one, so loading
    /// still succeeds with no recents.
    /// </summary>
    private RecentsDataFile<RecentFileDbItem> ReadRecentsDataFile(IO.IFileSource pathRecentFiles)
    {
      try
      {
        return new RecentsDataFile<RecentFileDbItem>(this, pathRecentFiles, 1, AddRecentFilesToTable, true);
      }
      catch (Exception)
      {
        if (pathRecentFiles.FileExists())
          pathRecentFiles.ForceDeleteFile();
        return new RecentsDataFile<RecentFileDbItem>(this, pathRecentFiles, 1, null, false);
      }
    }

    /// <summary>
    /// Reads from the current name and also accepts the older one; on failure both are deleted and
    /// an empty file is opened under the current name.
    /// </summary>
    private RecentsDataFile<FileAccessDbItem> ReadRecentFileAccessFile(IO.IFileSource pathFileAccesses, IO.IFileSource pathFileAccessesOld)
    {
      try
      {
        return new RecentsDataFile<FileAccessDbItem>(this, pathFileAccesses, pathFileAccessesOld, 1, AddFileAccessesToTable, true);
      }
      catch (Exception)
      {
        if (pathFileAccesses.FileExists())
          pathFileAccesses.ForceDeleteFile();

        if (pathFileAccessesOld.FileExists())
          pathFileAccessesOld.ForceDeleteFile();

        return new RecentsDataFile<FileAccessDbItem>(this, pathFileAccesses, 1, null, false);
      }
    }

    /// <summary>
    /// The cache is dropped and the directory recorded before the mutex is taken, so both stay
    /// changed even if the mutex cannot be acquired.
    /// </summary>
    private void Initialize(string pDirectory, bool pDeleteExisting)
    {
      _listRecentFiles = null;
      _directory = pDirectory;

      if (!_mutex.WaitOne())
        return;

      try
      {
        IO.IFileSource pathRecentFiles = GetRecentsFullpath(pDirectory);
        IO.IFileSource pathFileAccesses = GetFileAccessFullpath(pDirectory);
        IO.IFileSource pathFileAccessesOld = GetFileAccessFullpathOld(pDirectory);
        _pinnedFiles = GetPinnedFullpath(pDirectory);

        _dictRecent = new Dictionary<long, RecentFileDbItem>();
        // Both tables are replaced, never merged, so a reload discards entries that exist only in
        // memory.
        _accesses = new SortedDictionary<long, FileAccessDbItem>(new ReverseComparer<long>());

        // The pinned file is not part of this test; it is read later, on demand, by
        // LoadPinnedItems.
        bool haveRecentDataFiles = pathRecentFiles.FileExists()
          && (pathFileAccesses.FileExists() || pathFileAccessesOld.FileExists());

        // Only the read path fills the tables, through the AddRecentFilesToTable and
        // AddFileAccessesToTable callbacks.
        if (haveRecentDataFiles && !pDeleteExisting)
        {
          _fileRecent = ReadRecentsDataFile(pathRecentFiles);
          _fileAccesses = ReadRecentFileAccessFile(pathFileAccesses, pathFileAccessesOld);
        }
        else
        {
          // create new files in case they previously didn't exist or if we're deleting existing things
          _fileRecent = new RecentsDataFile<RecentFileDbItem>(this, pathRecentFiles, 1, null, false);
          _fileAccesses = new RecentsDataFile<FileAccessDbItem>(this, pathFileAccesses, 1, null, false);
          var pinnedFileData = new RecentsDataFile<PinnedFileOrFolderDbItem>(this, _pinnedFiles, 1, null, false);
        }

        // Set before replaying, because AddNewRecentFile would otherwise queue each request again
        // instead of inserting it.
        _isLoaded = true;

        // Replays happen in arrival order, and each gets fresh IDs and the current time rather
        // than the time of the original request.
        if (_listCachedStartupRecents.Any())
        {
          foreach (var cached in _listCachedStartupRecents)
            this.AddNewRecentFile(cached.Path, cached.Name, cached.Temp);

          _listCachedStartupRecents.Clear();
        }
      }
      finally
      {
        _mutex.ReleaseMutex();
      }
    }

    /// <summary>
    /// Reloads the pinned file so that only the closed flags change, then rewrites it in Id order.
    /// </summary>
    private void WritePinnedFolderState()
    {
      if (_closedFolders == null)
        return; // Never opened any pinned folders, so file state should be unchanged

      if (!_mutex.WaitOne())
        return;

      try
      {
        Dictionary<long, PinnedFileOrFolderDbItem> pinnedFolders, pinnedFiles;
        var pinnedFileData = LoadPinnedItems(out pinnedFiles, out pinnedFolders);
        foreach (var folder in pinnedFolders.Values)
        {
          folder.IsClosed = _closedFolders.Contains(folder.Id);
        }

        pinnedFileData.Clear();

        // write out in sorted order every time
        pinnedFileData.AppendItems(pinnedFiles.Values.OrderBy(pinned => pinned.Id).ToList());
        pinnedFileData.AppendItems(pinnedFolders.Values.OrderBy(pinned => pinned.Id).ToList());
      }
      finally
      {
        _mutex.ReleaseMutex();
      }
    }

    /// <summary>
    /// Records marked deleted are skipped, and a later record with the same Id replaces an earlier
    /// one.
    /// </summary>
    private void AddRecentFilesToTable(List<RecentFileDbItem> pItems)
    {
      foreach (RecentFileDbItem item in pItems)
      {
        if (!item.IsDeleted)
          _dictRecent[item.Id] = item;
      }
    }

    /// <summary>
    /// Static, so it fills only the out dictionaries it is given and touches no instance state.
    /// </summary>
    private static void AddPinnedFilesToTables(List<PinnedFileOrFolderDbItem> pItems, out Dictionary<long, PinnedFileOrFolderDbItem> pDictPinnedFiles, out Dictionary<long, PinnedFileOrFolderDbItem> pDictPinnedFolders)
    {
      pDictPinnedFiles = new Dictionary<long, PinnedFileOrFolderDbItem>();
      pDictPinnedFolders = new Dictionary<long, PinnedFileOrFolderDbItem>();
      foreach (PinnedFileOrFolderDbItem file in pItems)
      {
        // IsFile decides which table an item goes to; folders and categories share the folders
        // table.
        if (file.IsFile)
          pDictPinnedFiles[file.Id] = file;
        else
          pDictPinnedFolders[file.Id] = file;
      }

      foreach (PinnedFileOrFolderDbItem pinnedFile in pDictPinnedFiles.Values)
      {
        // A file whose parent Id has no stored folder or category throws, and that exception
        // escapes from the pinned-file read.
        if (!pDictPinnedFolders.ContainsKey(pinnedFile.ParentId))
          throw new Exception("Unknown folder or category: " + pinnedFile.ParentId);

        var folder = pDictPinnedFolders[pinnedFile.ParentId];

        // Linking happens only for unlinked files, so a file that already has a parent is not
        // added to its folder twice.
        if (pinnedFile.PinnedFolder == null)
        {
          pinnedFile.SetParent(folder);
          folder.AddChild(pinnedFile);
        }
      }
    }

    private void AddFileAccessesToTable(List<FileAccessDbItem> pItems)
    {
      foreach (FileAccessDbItem item in pItems)
      {
        // AccessID is the key, so duplicate IDs keep only the last record read.
        _accesses[item.AccessID] = item;
      }
    }
  }
}
