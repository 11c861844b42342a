/*
 * Builds the list of project files a sync should download. The list comes either from the whole
 * project tree or, as a narrower mini sync, from the items marked true in the project's
 * SyncIncludeMap. GetProjectFileSyncList() resets the per-run sets and flag, then either walks the
 * tree from the root or refreshes each included item from the server, drops items that no longer
 * exist and collects files and folder contents. Each folder's contents are fetched at most once
 * per run through SyncFolderContents. A file is kept when it has pending changes or
 * FileNeedsDownload finds it out of date, subject to the map.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using Mirilix.Studio.Client.SDK;
using Mirilix.Studio.Client.SDK.Projects;

namespace Mirilix.Core.Application.ViewModels.Studio.Utils
{
    internal class StudioProjectSyncHelper
    {
        private readonly StudioProjectViewModel _projectViewModel;
        private readonly StudioProgressViewModel _progressViewModel;
        /// <summary>
        /// Within one run, the first set holds IDs of folders whose contents were fetched and the
        /// second holds IDs of folders whose files were collected; both stop repeat work when
        /// included folders overlap.
        /// </summary>
        private HashSet<int> _alreadySyncedItems;
        private HashSet<int> _alreadyVisitedFolders;

        //Defaults to true, but if everything in the sync map is already sync'ed we don't bother with the mini sync
        //also if it doesn't have a record of what to sync we also don't bother with the mini sync
        private bool _doMiniSync;

        /// <summary>
        /// progressViewModel may be null; every message call on it uses ?.
        /// </summary>
        public StudioProjectSyncHelper(StudioProjectViewModel projectViewModel,    StudioProgressViewModel progressViewModel)
        {
            _projectViewModel = projectViewModel;
            _progressViewModel = progressViewModel;
        }

        //Looks at the sync includes map and determines what to sync
        //If sync include map doesn't exist then mini-sync doesn't happen
        public async Task<List<IStudioProjectFile>> GetProjectFileSyncList()
        {
            // Only IDs mapped to true are taken as sync items.
            var syncItemIds = _projectViewModel.Project.SyncIncludeMap.Where(x => x.Value).Select(x => x.Key).ToList();
            _alreadySyncedItems = new HashSet<int>();
            _alreadyVisitedFolders = new HashSet<int>();
            _doMiniSync = true;


            // Example: 3 included items of which 2 are folders gives 2 + 3 = 5. If the project has
            // 5 or fewer folders, the mini sync is dropped and the full tree is walked from the
            // root with _doMiniSync false, so ShouldSkipFolder skips nothing.
            var localFolderCount = GetSyncedFolderCount(syncItemIds);
            var totalLength = localFolderCount + syncItemIds.Count;
            var projectFolderLenth = _projectViewModel.Project.GetProjectFolders().Count();
            if(totalLength >= projectFolderLenth)
            {
                _doMiniSync = false;
                return await GetProjectFileSyncList(_projectViewModel.FileTree.RootNode.ProjectFolder);
            }

            // Mini sync: each included ID is first refreshed from the server, so removed items are
            // switched off in the map and left out.
            var itemIdList = await UpdateLocalInfoAndDropRemovedItems(_projectViewModel.Project.Id, syncItemIds);
            return await GetFileListFromSyncItems(itemIdList);
        }

        /// <summary>
        /// Works in two passes. First the IDs are split into folders and files, and each file is
        /// added directly if ShouldAddToSyncList agrees. Then each folder not yet visited is
        /// fetched and walked recursively. A HashSet collects the results, so a file reached both
        /// directly and through a folder appears once.
        /// </summary>
        private async Task<List<IStudioProjectFile>> GetFileListFromSyncItems(IEnumerable<StudioProjectItemId> itemIdList)
        {
            var fileList = new HashSet<IStudioProjectFile>();
            var folderList = new List<IStudioProjectFolder>();

            IStudioProjectFile file;
            foreach (var itemId in itemIdList)
            {
                // An ID is looked up as a folder first and tried as a file only if no folder has
                // it; IDs matching neither are ignored.
                var folder = _projectViewModel.Project.FolderRepository.GetById(itemId);

                if (folder != null)
                {
                    folderList.Add(folder);
                    continue;
                }

                file = _projectViewModel.Project.FileRepository.GetById(itemId);
                if(file == null)
                {
                    continue;
                }

                var shouldAddToSyncList = await ShouldAddToSyncList(file, fileList);

                if(!shouldAddToSyncList)
                {
                    continue;
                }

                fileList.Add(file);
            }

            foreach (var folder in folderList)
            {
                var folderId = folder.Info.Id.Value;
                // Skips an included folder that was already walked as part of an earlier included
                // ancestor.
                if(_alreadyVisitedFolders.Contains(folderId))
                {
                    continue;
                }

                await SyncFolderContents(folder);

                var syncList = await GetProjectFileSyncList(folder);
                foreach (var syncListFile in syncList)
                {
                    file = syncListFile;
                    var shouldAddToSyncList = await ShouldAddToSyncList(file, fileList);

                    if (!shouldAddToSyncList)
                    {
                        continue;
                    }

                    fileList.Add(file);
                }
            }

            return fileList.ToList();
        }

        /// <summary>
        /// Depth-first: subfolders are fetched and walked before this folder's own files are
        /// examined, and the folder is marked visited only after its subfolders. A file is a
        /// candidate when it has pending changes, the map is null, or it needs downloading. A
        /// candidate whose ID is in the map follows its own map value. Any other candidate follows
        /// this folder or its nearest mapped ancestor through CheckParentSyncStatus.
        /// </summary>
        private async Task<List<IStudioProjectFile>> GetProjectFileSyncList(IStudioProjectFolder pFolder)
        {
            var fileList = new List<IStudioProjectFile>();
            
            foreach (var folder in pFolder.GetFolders())
            {
                if (ShouldSkipFolder(folder.Info.Id.Value))
                {
                    continue;
                }

                await SyncFolderContents(folder);
                fileList.AddRange(await GetProjectFileSyncList(folder));
            }

            // Marked visited before the files are examined, so an included folder reached later is
            // not walked again.
            _alreadyVisitedFolders.Add(pFolder.Info.Id.Value);

            foreach (var file in pFolder.GetFiles())
            {
                //whats in the pending changes list should get in the download list this is used when working with the offline session
                bool shouldAddToSyncList = (_projectViewModel.Project.PendingChanges.GetById(file.Info.Id.Value) != null || _projectViewModel.Project.SyncIncludeMap == null);
                // Files with pending local changes are kept here. FileNeedsDownload is checked
                // only for files without them.
                if (!shouldAddToSyncList)
                {
                    shouldAddToSyncList = await FileNeedsDownload(file);
                }

                if (!shouldAddToSyncList)
                {
                    continue;
                }

                // Example: a file mapped to false is dropped even when it has pending changes,
                // because this check comes after the pending test.
                if (_projectViewModel.Project.SyncIncludeMap.ContainsKey(file.Info.Id.Value))
                {
                    if (_projectViewModel.Project.SyncIncludeMap[file.Info.Id.Value])
                    {
                        fileList.Add(file);
                    }

                    continue;
                }

                if (!CheckParentSyncStatus(pFolder))
                {
                    continue;
                }

                fileList.Add(file);
            }

            return fileList;
        }

        /// <summary>
        /// Fetches a folder's contents at most once per run, keyed by folder ID. The ID is recorded
        /// only after GetContents completes, so an exception from it leaves the folder unrecorded.
        /// </summary>
        private async Task SyncFolderContents(IStudioProjectFolder folder)
        {
            var folderId = folder.Info.Id.Value;
            if(_alreadySyncedItems.Contains(folderId))
            {
                return;
            }

            _progressViewModel?.Message(folder.Info.Name ?? string.Empty);
            await folder.GetContents(false);
            _alreadySyncedItems.Add(folderId);
        }

        /// <summary>
        /// In a mini sync, a folder is skipped when the map has it as false or it was already
        /// visited; in a full sync nothing is skipped.
        /// </summary>
        private bool ShouldSkipFolder(int itemId)
        {
            return _doMiniSync
                    && ((_projectViewModel.Project.SyncIncludeMap.ContainsKey(itemId) &&
                         !_projectViewModel.Project.SyncIncludeMap[itemId]) || _alreadyVisitedFolders.Contains(itemId));
        }

        /// <summary>
        /// Keeps the input order and returns only IDs that TryUpdateProjectItem confirms; items are
        /// awaited one after another, one server call at a time.
        /// </summary>
        private async Task<List<StudioProjectItemId>> UpdateLocalInfoAndDropRemovedItems(StudioProjectId id, IEnumerable<int> pItemList)
        {
            var retList = new List<StudioProjectItemId>();
            foreach (var item in pItemList)
            {
                var itemId = new StudioProjectItemId(id, item);

                var shouldRetItem = await TryUpdateProjectItem(itemId);
                if (!shouldRetItem)
                {
                    continue;
                }

                retList.Add(itemId);
            }

            return retList;
        }

        /// <summary>
        /// A file has its local info refreshed from the server. A folder gets the server's item
        /// info and copies the returned folder path onto the local record. An ID that is neither a
        /// local file nor a local folder, or that raises ProjectDoesNotContainFileException, is set
        /// to false in the sync map and reported as not kept. Other exceptions propagate to the
        /// caller.
        /// </summary>
        private async Task<bool> TryUpdateProjectItem(StudioProjectItemId itemId)
        {
            var file = _projectViewModel.Project.FileRepository.GetById(itemId);
            if (file == null)
            {
                try
                {
                    var localFolder = _projectViewModel.Project.FolderRepository.GetById(itemId);
                    if(localFolder == null)
                    {
                        _projectViewModel.Project.SetSyncMapValue(itemId.Value, false);
                        return false;
                    }

                    _progressViewModel?.Message(localFolder.Info.Name);
                    var results = await _projectViewModel.Project.Connection.GetProjectItemInfo(itemId);
                    localFolder.Info.Path = results.Folder.Path;
                    return true;
                }
                catch (ProjectDoesNotContainFileException folderMissingException)
                {
                    _projectViewModel.Project.SetSyncMapValue(itemId.Value, false);
                    _projectViewModel.StudioViewModel?.StudioLogger?.ErrorException("A synced folder is no longer in the project.", folderMissingException);
                    return false;
                }
            }

            try
            {
                _progressViewModel?.Message(file.Info.Name ?? string.Empty);
                await file.TryUpdateLocalInfoFromServer();

                return true;
            }
            catch (ProjectDoesNotContainFileException fileMissingException)
            {
                _projectViewModel.Project.SetSyncMapValue(itemId.Value, false);
                _projectViewModel.StudioViewModel?.StudioLogger?.ErrorException("A synced file is no longer in the project.", fileMissingException);
                return false;
            }
        }

        private int GetSyncedFolderCount(IEnumerable<int> pSyncItemIds)
        {
            // One item ID is reused, with only its Value changed for each lookup, to count how
            // many included IDs are folders in the local repository.
            var itemId = new StudioProjectItemId(_projectViewModel.Project.Id, 0);

            int retVal = 0;
            foreach(var syncId in pSyncItemIds)
            {
                itemId.Value = syncId;
                if(_projectViewModel.Project.FolderRepository.GetById(itemId) != null)
                {
                    retVal++;
                }
            }

            return retVal;
        }


        /// <summary>
        /// False for a file already in the list; otherwise true when it needs downloading, has
        /// pending changes, or the map is null. FileNeedsDownload is evaluated first, so it runs
        /// even for files with pending changes.
        /// </summary>
        private async Task<bool> ShouldAddToSyncList(IStudioProjectFile file, ICollection<IStudioProjectFile> fileList)
        {
            bool shouldAddFromMinisync = !fileList.Contains(file);
            if (shouldAddFromMinisync)
            {
                shouldAddFromMinisync = await FileNeedsDownload(file) ||
                                        (_projectViewModel.Project.PendingChanges.GetById(file.Info.Id.Value) != null) ||
                                         _projectViewModel.Project.SyncIncludeMap == null;
            }

            return shouldAddFromMinisync;
        }

        /// <summary>
        /// Walks up from pFolder to the first folder present in the map and returns that folder's
        /// value. Reaching ID 0, a missing parent ID or a parent absent from the repository yields
        /// false. Example: folder 7 is not mapped but its parent 3 is mapped true, so the result is
        /// true.
        /// </summary>
        private bool CheckParentSyncStatus(IStudioProjectFolder pFolder)
        {
            if(pFolder == null)
            {
                return false;
            }

            if (_projectViewModel.Project.SyncIncludeMap.ContainsKey(pFolder.Info.Id.Value))
            {
                return _projectViewModel.Project.SyncIncludeMap[pFolder.Info.Id.Value];
            }

            // only the local root folder so no need to check for further parent folders
            if(pFolder.Info.Id.Value == 0 || pFolder.Info?.ParentId == null)
            {
                return false;
            }

            var parentFolder = _projectViewModel.Project.FolderRepository.GetById(pFolder.Info.ParentId);
            if(parentFolder == null)
            {
                return false;
            }

            return CheckParentSyncStatus(parentFolder);
        }

        /// <summary>
        /// A Synchronized status means no download. Otherwise a missing working copy needs one, and
        /// an existing copy needs one only when its CRC check against Info.CRC fails.
        /// </summary>
        private async Task<bool> FileNeedsDownload(IStudioProjectFile pFile)
        {
            if (pFile.Info.Status == ProjectFileState.Synchronized)
            {
                return false;
            }

            if (!File.Exists(await pFile.GetWorkingCopyPath()))
            {
                return true;
            }

            return !(await pFile.CheckCRC(pFile.Info.CRC));
        }
    }
}
