/*
 * Keeps an in-memory index of project files and folders, keyed by path, in front of two persistent
 * metadata repositories. Each write goes to a repository and to the path dictionaries. Each add or
 * remove also edits the parent folder's stored list of child IDs, so folder metadata stays in step
 * with its contents. Reads check the dictionaries first and fall back to the repositories,
 * rebuilding objects from metadata. GUIDs and child-ID sets are stored as JSON strings. Project
 * must be assigned before any rebuild from metadata, because the translation helpers read its Id,
 * Connection and UserId.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Studio.Client.Cache.Metadata;
using Mirilix.Studio.Client.SDK.Projects;
using Newtonsoft.Json;

namespace Mirilix.Studio.Client.SDK.Sessions.ServerState.Cache.Repositories
{
    /// <summary>
    /// One object serves both the file and folder repository interfaces, so both kinds of entry
    /// share the same repositories and the parent-folder bookkeeping.
    /// </summary>
    public class ProjectFolderRepoAdapter : IStudioProjectFolderRepository, IStudioProjectFileRepository
    {
        private readonly ProjectFileRepository _fileRepository;
        private readonly ProjectFolderRepository _folderRepository;

        /// <summary>
        /// Read by every metadata-to-object conversion; while it is null, any fallback to the
        /// repositories throws NullReferenceException.
        /// </summary>
        public StudioProject Project;

        /// <summary>
        /// Keys are file paths lowercased with ToLower, so file path lookups ignore case as long as
        /// callers lowercase the same way.
        /// </summary>
        private readonly Dictionary<string, IStudioProjectFile> _filesByPath = new Dictionary<string, IStudioProjectFile>();
        /// <summary>
        /// Keys are folder paths exactly as given, so folder path lookups are case-sensitive.
        /// </summary>
        private readonly Dictionary<string, IStudioProjectFolder> _foldersByPath = new Dictionary<string, IStudioProjectFolder>();

        public ProjectFolderRepoAdapter(ProjectFolderRepository folderRepo, ProjectFileRepository fileRepo)
        {
            _folderRepository = folderRepo;
            _fileRepository = fileRepo;
        }

        #region IStudioProjectFileRepository

        /// <summary>
        /// Persists the file, indexes it under its lowercased path and registers its ID with the
        /// parent folder. relativePath is the file's previous path. For example, renaming
        /// "/a/Old.txt" to "/a/new.txt" indexes "/a/new.txt" and then drops "/a/old.txt", so only
        /// the new path remains. A previous path that differs only by case is left alone, because
        /// it already maps to the same key.
        /// </summary>
        public void AddOrUpdate(IStudioProjectFile file, string relativePath = null)
        {
            if (file == null) throw new ArgumentNullException(nameof(file));

            _fileRepository.CreateOrReplace(file.Info.Id.Value, TranslateToMetadata(file));

            if (_filesByPath.ContainsKey(file.Info.Path.ToLower()))
            {
                _filesByPath[file.Info.Path.ToLower()] = file;
            }
            else
            {
                _filesByPath.Add(file.Info.Path.ToLower(), file);
            }

            ProjectFolderMetadata folderMetadata = null;
            // Files without a parent folder skip the parent bookkeeping, as does a parent whose
            // metadata is not stored.
            if (file.Info.ParentFolderId != null)
            {
                folderMetadata = _folderRepository.Retrieve(file.Info.ParentFolderId.Value);
            }

            if (folderMetadata != null)
            {
                //Adds file to parent folder metadata if it doesn't already exist
                var projectFileIds = folderMetadata.GetProjectFileIDs();
                if (!projectFileIds.Contains(file.Info.Id.Value))
                {
                    projectFileIds.Add(file.Info.Id.Value);
                    // The edited ID list is written back through SetSubfileIDs and then persisted
                    // with Update. The write happens only when the ID was missing, so repeat calls
                    // cost no update.
                    folderMetadata.SetSubfileIDs(projectFileIds);
                    _folderRepository.Update(file.Info.ParentFolderId.Value, folderMetadata);
                }
            }

            // Remove files which are being renamed
            if (!string.IsNullOrEmpty(relativePath) && relativePath.ToLower() != file.Info.Path.ToLower())
            {
                _filesByPath.Remove(relativePath.ToLower());
            }
        }

        /// <summary>
        /// All records are persisted in one CreateOrReplace call. Only the first file's parent is
        /// updated, so every file passed should share that parent, and the first must have a
        /// non-null ParentFolderId. Unlike the single-file overload, old paths of renamed files are
        /// not removed. files is enumerated several times, so a lazy sequence is evaluated again on
        /// each pass.
        /// </summary>
        public void AddOrUpdate(IEnumerable<IStudioProjectFile> files)
        {
            if (files == null) throw new ArgumentNullException(nameof(files));

            // If there's nothing to do, then exit
            if (!files.Any()) return;

            _fileRepository.CreateOrReplace(files.Select(TranslateToMetadata));

            foreach (var file in files)
            {
                if (_filesByPath.ContainsKey(file.Info.Path.ToLower()))
                    _filesByPath[file.Info.Path.ToLower()] = file;
                else
                {
                    _filesByPath.Add(file.Info.Path.ToLower(), file);
                }
            }

            var firstFile = files.First();
            var folderMetadata = _folderRepository.Retrieve(firstFile.Info.ParentFolderId.Value);
            if (folderMetadata != null)
            {
                //Adds file to parent folder metadata if it doesn't already exist
                var projectFileIds = folderMetadata.GetProjectFileIDs();
                foreach (var file in files)
                {
                    // Skipping IDs already present keeps each ID at most once, even when the batch
                    // repeats a file.
                    if (!projectFileIds.Contains(file.Info.Id.Value)) projectFileIds.Add(file.Info.Id.Value);
                }
                folderMetadata.SetSubfileIDs(projectFileIds);
                _folderRepository.Update(firstFile.Info.ParentFolderId.Value, folderMetadata);
            }
        }

        /// <summary>
        /// Clears the index entry and the parent's child ID, and only then deletes the stored
        /// record. A file whose ParentFolderId is null still has its index entry and record
        /// removed.
        /// </summary>
        public void Remove(IStudioProjectFile file)
        {
            if (file == null) throw new ArgumentNullException(nameof(file));

            if (_filesByPath.ContainsKey(file.Info.Path.ToLower()))
            {
                _filesByPath.Remove(file.Info.Path.ToLower());
            }
            ProjectFolderMetadata folderMetadata = null;
            if (file.Info.ParentFolderId != null)
            {
                folderMetadata = _folderRepository.Retrieve(file.Info.ParentFolderId.Value);
            }
            if (folderMetadata != null)
            {
                //Removes file from parent folder metadata if it exists there
                var projectFileIds = folderMetadata.GetProjectFileIDs();
                if (projectFileIds.Contains(file.Info.Id.Value))
                {
                    projectFileIds.Remove(file.Info.Id.Value);
                    folderMetadata.SetSubfileIDs(projectFileIds);
                    _folderRepository.Update(file.Info.ParentFolderId.Value, folderMetadata);
                }
            }
            _fileRepository.Delete(file.Info.Id.Value);
        }

        /// <summary>
        /// Removal by raw values, for callers whose file object already carries a new path.
        /// parentFolderId is always used for the parent lookup, and a missing parent record just
        /// skips that step.
        /// </summary>
        public void Remove(string oldFilePath, int fileId, int parentFolderId)
        {
            if (string.IsNullOrEmpty(oldFilePath)) throw new ArgumentNullException(nameof(oldFilePath));

            oldFilePath = oldFilePath.ToLower();
            if (_filesByPath.ContainsKey(oldFilePath))
            {
                _filesByPath.Remove(oldFilePath);
            }
            var folderMetadata = _folderRepository.Retrieve(parentFolderId);
            if (folderMetadata != null)
            {
                //Removes file from parent folder metadata if it exists there
                var projectFileIds = folderMetadata.GetProjectFileIDs();
                if (projectFileIds.Contains(fileId))
                {
                    projectFileIds.Remove(fileId);
                    folderMetadata.SetSubfileIDs(projectFileIds);
                    _folderRepository.Update(parentFolderId, folderMetadata);
                }
            }
            _fileRepository.Delete(fileId);
        }

        /// <summary>
        /// Scans every cached file for a matching Id, which is linear in the cache size. If none
        /// matches, the file is rebuilt from its stored record. The rebuilt file is not added to
        /// _filesByPath, so later path lookups still miss it. Returns null when neither source has
        /// the ID.
        /// </summary>
        IStudioProjectFile IStudioProjectFileRepository.GetById(StudioProjectItemId itemId)
        {
            if (itemId == null) throw new ArgumentNullException(nameof(itemId));

            IStudioProjectFile file = _filesByPath.FirstOrDefault(fd => fd.Value.Info.Id.Equals(itemId)).Value;
            if (file == null)
            {
                var metadata = _fileRepository.Retrieve(itemId.Value);
                if (metadata != null)
                {
                    file = TranslateFromMetadata(metadata);
                }
            }

            return file;
        }

        /// <summary>
        /// Looks only in the cache; a file that exists only in the repository returns null.
        /// </summary>
        IStudioProjectFile IStudioProjectFileRepository.GetByPath(string path)
        {
            if (path == null) throw new ArgumentNullException(nameof(path));
            if (!_filesByPath.ContainsKey(path.ToLower()))
                return null;
            return _filesByPath[path.ToLower()];
        }

        /// <summary>
        /// Matches Name exactly, case included, among cached files only, and returns the first hit
        /// in dictionary order or null.
        /// </summary>
        public IStudioProjectFile GetByName(string name)
        {
            if (name == null) throw new ArgumentNullException(nameof(name));
            return _filesByPath.FirstOrDefault(fd => fd.Value.Info.Name.Equals(name)).Value;
        }

        /// <summary>
        /// Lists the Info of cached files only, not every stored record.
        /// </summary>
        List<StudioProjectFileInfo> IStudioProjectFileRepository.GetMetadata()
        {
            var files = new List<StudioProjectFileInfo>();
            foreach (var pKey in _filesByPath.Keys)
            {
                files.Add(_filesByPath[pKey].Info);
            }
            return files;
        }

        /// <summary>
        /// This will load the contents of a folder offline we assume that the folder exists offline
        /// </summary>
        /// <param name="folder"></param>
        public void LoadContents(IStudioProjectFolder folder)
        {
            // With no stored metadata for the folder, the call does nothing.
            var folderMetadata = _folderRepository.Retrieve(folder.Info.Id.Value);
            if (folderMetadata != null) { LoadContents(folderMetadata, folder); }
        }

        #endregion

        #region IStudioProjectFolderRepository

        /// <summary>
        /// Existing metadata is updated from the folder's info. New metadata is built from the
        /// folder, including IDs of its current files and subfolders. Either way the record is
        /// stored with CreateOrReplace before the index and the parent are touched. oldRelativePath
        /// is the folder's previous path; when it differs ignoring case, the old path and
        /// everything under it are dropped from both indexes.
        /// </summary>
        public void AddOrUpdate(IStudioProjectFolder folder, string oldRelativePath = null)
        {
            var folderMetadata = _folderRepository.Retrieve(folder.Info.Id.Value);
            if (folderMetadata != null) folderMetadata.UpdateFrom(folder.Info);
            else folderMetadata = TranslateToMetadata(folder);

            _folderRepository.CreateOrReplace(folderMetadata);

            _foldersByPath[folder.Info.Path] = folder;

            // ID 0 is handled as having no parent, so no parent list is edited for it.
            if (folder.Info.Id.Value != 0)
            {
                var parentFolderMetadata = _folderRepository.Retrieve(folder.Info.ParentId.Value);
                if (parentFolderMetadata != null)
                {
                    //Adds folder to parent folder metadata if it doesn't already exist
                    var projectFolderIds = parentFolderMetadata.GetProjectFolderIDs();
                    if (!projectFolderIds.Contains(folder.Info.Id.Value))
                    {
                        projectFolderIds.Add(folder.Info.Id.Value);
                        parentFolderMetadata.SetSubfolderIDs(projectFolderIds);
                        _folderRepository.Update(folder.Info.ParentId.Value, parentFolderMetadata);
                    }
                }
            }

            if (oldRelativePath != null &&
                !oldRelativePath.Equals(folder.Info.Path, StringComparison.CurrentCultureIgnoreCase))
            {
                // Keys are copied first because removing entries while enumerating the
                // dictionary's own key collection would throw.
                var filePaths = _filesByPath.Keys.ToList();
                foreach (string filePath in filePaths)
                {
                    // Matching the exact path or the path plus "/" removes whole subtrees without
                    // touching siblings that share a prefix. For example, old path "/Docs" removes
                    // "/docs" and "/docs/a.txt" but keeps "/docs2/b.txt".
                    if (filePath.Equals(oldRelativePath, StringComparison.CurrentCultureIgnoreCase) ||
                        filePath.StartsWith(oldRelativePath + "/", StringComparison.CurrentCultureIgnoreCase))
                    {
                        _filesByPath.Remove(filePath);
                    }
                }

                var folderPaths = _foldersByPath.Keys.ToList();
                foreach (var folderPath in folderPaths)
                {
                    if (folderPath.Equals(oldRelativePath, StringComparison.CurrentCultureIgnoreCase) ||
                        folderPath.StartsWith(oldRelativePath + "/", StringComparison.CurrentCultureIgnoreCase))
                    {
                        _foldersByPath.Remove(folderPath);
                    }
                }
            }
        }

        /// <summary>
        /// Deletes the folder's record first, then its own index entry, then its ID from the
        /// parent's subfolder list. Entries and records under the folder's path are left as they
        /// are.
        /// </summary>
        public void Remove(IStudioProjectFolder folder)
        {
            _folderRepository.Delete(folder.Info.Id.Value);

            if (_foldersByPath.ContainsKey(folder.Info.Path))
            {
                _foldersByPath.Remove(folder.Info.Path);
            }

            if (folder.Info.Id.Value != 0)
            {
                var folderMetadata = _folderRepository.Retrieve(folder.Info.ParentId.Value);
                if (folderMetadata != null)
                {
                    //Removes folder from parent folder metadata if it exists there
                    var projectFolderIds = folderMetadata.GetProjectFolderIDs();
                    if (projectFolderIds.Contains(folder.Info.Id.Value))
                    {
                        projectFolderIds.Remove(folder.Info.Id.Value);
                        folderMetadata.SetSubfolderIDs(projectFolderIds);
                        _folderRepository.Update(folder.Info.ParentId.Value, folderMetadata);
                    }
                }
            }
        }

        /// <summary>
        /// Cache first, then the repository. For a stored folder that is not cached, the parent
        /// chain is resolved recursively to build its path. With root 0 named "R", folder 3 named
        /// "A" and folder 7 named "B", paths come out as "/R", "/R/A" and "/R/A/B". Every
        /// ancestor's metadata must be retrievable, since a null parent would throw at the Path
        /// access. Each rebuilt ancestor is cached on the way.
        /// </summary>
        public IStudioProjectFolder GetById(StudioProjectItemId itemId)
        {
            IStudioProjectFolder folder =
                _foldersByPath.FirstOrDefault(fd => fd.Value.Info.Id.Equals(itemId)).Value;
            if (folder != null) return folder;

            var metadata = _folderRepository.Retrieve(itemId.Value);
            if (metadata == null) return null;

            var parentPath = "";
            if (itemId.Value != 0)
            {
                var parentFolder = GetById(new StudioProjectItemId(itemId.ProjectId, metadata.ParentFolderID));
                parentPath = parentFolder.Info.Path;
            }

            folder = TranslateFromMetadata(metadata, parentPath);
            // Caching the rebuilt folder lets GetByPath and later GetById calls find it without
            // another repository read.
            _foldersByPath[folder.Info.Path] = folder;

            return folder;
        }

        /// <summary>
        /// Exact-case lookup in the cache, with no repository fallback.
        /// </summary>
        public IStudioProjectFolder GetByPath(string path)
        {
            if (path == null) throw new ArgumentNullException(nameof(path));

            if (_foldersByPath.ContainsKey(path))
                return _foldersByPath[path];

            return null;
        }

        public List<StudioProjectFolderInfo> GetMetadata()
        {
            var folders = new List<StudioProjectFolderInfo>();
            foreach (var pKey in _foldersByPath.Keys)
            {
                folders.Add(_foldersByPath[pKey].Info);
            }
            return folders;
        }

        /// <summary>
        /// Only objects currently cached receive the new connection. Folders or files rebuilt later
        /// take Project.Connection instead.
        /// </summary>
        public void UpdateConnection(IStudioProjectConnection pConnection)
        {
            foreach (string pKey in _foldersByPath.Keys)
            {
                _foldersByPath[pKey].Connection = pConnection;
            }
            foreach (string pKey in _filesByPath.Keys)
            {
                _filesByPath[pKey].Connection = pConnection;
            }
        }

        #endregion

        #region Translation Helpers

        /// <summary>
        /// A missing parent is stored as -1. Child IDs pass through a HashSet, so duplicate
        /// children collapse to one ID before serialisation.
        /// </summary>
        private ProjectFolderMetadata TranslateToMetadata(IStudioProjectFolder folder)
        {
            var info = folder.Info;
            return new ProjectFolderMetadata
            {
                Guid = JsonConvert.SerializeObject(info.Guid),
                ID = info.Id.Value,
                ParentFolderID = info.ParentId != null ? info.ParentId.Value : -1,
                Name = info.Name,
                Created = info.Created,
                // The sub project file IDs need to be the file IDs, not the StudioProjectFileInfo (which contains the Project ID and Name)
                ProjectFileIDs =
                    JsonConvert.SerializeObject(new HashSet<int>(folder.GetFiles().Select(p => p.Info.Id.Value))),
                ProjectFolderIDs =
                    JsonConvert.SerializeObject(new HashSet<int>(folder.GetFolders().Select(p => p.Info.Id.Value)))
            };
        }

        /// <summary>
        /// Path is the parent path with trailing slashes trimmed, then "/", then the name. For
        /// example, "/R/" and "A" give "/R/A", and the default "/" gives "/A". A stored parent of
        /// -1 becomes a null ParentId.
        /// </summary>
        private StudioProjectFolderInfo MetadataToInfo(ProjectFolderMetadata metadata, string parentPath = "/")
        {
            var info = new StudioProjectFolderInfo();
            info.Id = new StudioProjectItemId(Project.Id, metadata.ID);
            info.Guid = JsonConvert.DeserializeObject<Guid>(metadata.Guid);
            info.ParentId = metadata.ParentFolderID == -1 ? null : new StudioProjectItemId(Project.Id, metadata.ParentFolderID);
            info.Created = metadata.Created;
            info.Name = metadata.Name;
            info.Path = parentPath.TrimEnd('/') + "/" + metadata.Name;
            return info;
        }

        /// <summary>
        /// Unlike folders, the file path is read straight from the stored record rather than
        /// derived from the parent. The stored session ID and name are not copied back.
        /// </summary>
        private StudioProjectFileInfo MetadataToInfo(ProjectFileMetadata metadata)
        {
            var info = new StudioProjectFileInfo
            {
                Id = new StudioProjectItemId(Project.Id, metadata.ID),
            };

            info.ParentFolderId = metadata.ParentFolderID == -1 ? null : new StudioProjectItemId(Project.Id, metadata.ParentFolderID);

            info.Name = metadata.Name;
            info.Created = metadata.Created;
            info.Path = metadata.Path;
            info.Size = metadata.Size;
            info.CRC = new StudioCRC(metadata.CRC);
            info.LockOwner = metadata.LockOwnerEmail;
            // InSession takes precedence over lock state. A locked file is CheckedOutByMe when the
            // lock owner equals the current user ignoring case, otherwise CheckedOut. An
            // unlocked file is Available.
            info.Status = metadata.InSession ? ProjectFileState.InSession : (metadata.IsLocked ? (string.Equals(metadata.LockOwnerEmail, Project.UserId.Value, StringComparison.CurrentCultureIgnoreCase) ? ProjectFileState.CheckedOutByMe : ProjectFileState.CheckedOut) : ProjectFileState.Available);
            info.StorageLocation = metadata.ContentLocation;
            info.Permission = metadata.Permission;
            info.RevisionID = metadata.RevisionID;
            // A record without a stored Guid yields Guid.Empty by deserialising that value's own
            // JSON form.
            info.Guid = JsonConvert.DeserializeObject<Guid>(metadata.Guid ?? JsonConvert.SerializeObject(System.Guid.Empty));
            return info;
        }

        /// <summary>
        /// Rebuilding a folder also loads its direct subfolders and files into the indexes.
        /// Subfolders are built without their own contents, so loading goes one level deep.
        /// </summary>
        private IStudioProjectFolder TranslateFromMetadata(ProjectFolderMetadata metadata, string ParentPath)
        {
            var folder = new StudioProjectFolder(MetadataToInfo(metadata, ParentPath), Project, Project.Connection);
            LoadContents(metadata, folder);
            return folder;
        }

        private IStudioProjectFile TranslateFromMetadata(ProjectFileMetadata metadata)
        {
            return new StudioProjectFile(Project, Project.Connection, MetadataToInfo(metadata));
        }

        /// <summary>
        /// Loads subfolders and subfiles from a folder metadata and adds it to the folder object.
        /// </summary>
        /// <param name="metadata"></param>
        /// <param name="folder"></param>
        private void LoadContents(ProjectFolderMetadata metadata, IStudioProjectFolder folder)
        {
            // SubFolders
            var subFolderIDs = metadata.GetProjectFolderIDs();
            // Subfolder IDs with no stored record are skipped. The query is lazy and runs only
            // when the loop below enumerates it.
            var subFolderMetadatas = subFolderIDs.Select(_folderRepository.Retrieve).Where(a => a != null);

            var subFolders =
                subFolderMetadatas.Select(
                    subMetadata => new StudioProjectFolder(MetadataToInfo(subMetadata, folder.Info.Path), Project, Project.Connection));

            foreach (StudioProjectFolder subFolder in subFolders)
            {
                _foldersByPath[subFolder.Info.Path] = subFolder;
                folder.AddFolderOffline(subFolder.Info.Id);
            }

            // SubFiles
            var subFileIds = metadata.GetProjectFileIDs();

            // Below 100 file IDs, each record is read on its own. At 100 or more, all file records
            // are read once and grouped by ID, so 250 IDs cost one RetrieveAll instead of 250
            // Retrieve calls. The small branch registers files with the folder by Id, and the
            // large branch registers them by Path.
            if (subFileIds.Count < 100)
            {
                foreach (int subFileId in subFileIds)
                {
                    var subFileMetadata = _fileRepository.Retrieve(subFileId);
                    if (subFileMetadata != null)
                    {
                        var file = TranslateFromMetadata(subFileMetadata);
                        _filesByPath[file.Info.Path.ToLower()] = file;
                        folder.AddFileOffline(file.Info.Id);
                    }
                }
            }
            else
            {
                // A lookup tolerates repeated IDs in the full record set, and FirstOrDefault picks
                // the first record for each ID.
                var subFileMetadataById = _fileRepository.RetrieveAll().ToLookup(a => a.ID);
                foreach (int subFileId in subFileIds)
                {
                    if (subFileMetadataById.Contains(subFileId))
                    {
                        var subFileMetadata = subFileMetadataById[subFileId].FirstOrDefault();
                        var file = TranslateFromMetadata(subFileMetadata);
                        _filesByPath[file.Info.Path.ToLower()] = file;
                        folder.AddFileOffline(file.Info.Path);
                    }
                }
            }

        }

        /// <summary>
        /// A null CRC is stored as 0. IsLocked is true for every status except Available, InSession
        /// included. On reload, MetadataToInfo checks InSession first and recomputes CheckedOut or
        /// CheckedOutByMe from the lock owner.
        /// </summary>
        private ProjectFileMetadata TranslateToMetadata(IStudioProjectFile file)
        {
            var crc = file.Info.CRC == null ? 0 : file.Info.CRC.AsInt;
            var metaData = new ProjectFileMetadata
            {
                CRC = crc,
                ContentLocation = file.Info.StorageLocation,
                Created = file.Info.Created,
                ID = file.Info.Id.Value,
                LockOwnerEmail = file.Info.LockOwner,
                Size = file.Info.Size,
                Name = file.Info.Name,
                Path = file.Info.Path,
                ParentFolderID = file.Info.ParentFolderId == null ? -1 : file.Info.ParentFolderId.Value,
                Guid = JsonConvert.SerializeObject(file.Info.Guid),
                IsLocked = file.Info.Status != ProjectFileState.Available,
                InSession = file.Info.Status == ProjectFileState.InSession,
                SessionID = file.Info.SessionId?.Value,
                SessionName = file.Info.SessionName,
                Permission = file.Info.Permission,
                RevisionID = file.Info.RevisionID
            };
            return metaData;
        }
        #endregion
    }
}
