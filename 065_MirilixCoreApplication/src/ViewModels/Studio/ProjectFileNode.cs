/*
 * Tree node for one file of a studio project, wrapping an IStudioProjectFile and exposing its
 * state for binding. Status, check-out and type flags are read live from ProjectFile.Info on every
 * get, while the rogue-edit and conflict flags are captured once from pending changes in the
 * constructor. Permission flags resolve the parent folder, then ask the project's permissions
 * about the file itself when that folder is PublisherContent, or about the folder otherwise.
 * Download writes the file to its working-copy path, and WasDownloaded only checks that path
 * exists. Equality is by project item id.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Mirilix.Core.Framework;
using Mirilix.Studio.Client.SDK.Projects;
using Mirilix.Studio.Client.SDK.Projects.Cache;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    public class ProjectFileNode : ProjectFileTreeViewItem, IEquatable<ProjectFileNode>
    {
        private bool _isOpen;
        private IStudioProjectFile _projectFile;

        public ProjectFileNode(ProjectFileTreeViewItem pParent, IStudioProjectFile pFile, StudioProjectViewModel pViewModel)
            : base(pParent, pViewModel, pFile.Info.Id)
        {
            _isOpen = false;
            ProjectFile = pFile;
            // The base handler re-announces Label, so a renamed file shows its new name.
            ProjectFile.InfoChanged += OnInfoChanged;

            // Unlike the permission getters, this needs a non-null view model; with no pending
            // entry both flags stay false.
            var pendingChangeItem =
                ViewModel.Project.PendingChanges.GetById(pFile.Info.Id.Value);
            if (pendingChangeItem != null)
            {
                IsRogueEdit = pendingChangeItem.State == PendingChangeState.Rogue;
                IsInConflict = pendingChangeItem.State == PendingChangeState.ConflictResolving;
            }
        }

        public bool IsPDF
        {
            get
            {
                // GetExtension returns only the last extension with its dot, compared ignoring
                // case: "Plan.PDF" is true, "plan.pdf.zip" is false.
                var extension = Path.GetExtension(ProjectFile.Info.Name);
                return string.Equals(extension, ".pdf", StringComparison.CurrentCultureIgnoreCase);
            }
        }

        public bool IsSet
        {
            get
            {
                var extension = Path.GetExtension(ProjectFile.Info.Name);
                return string.Equals(extension, ".bex", StringComparison.CurrentCultureIgnoreCase);
            }
        }

        public bool IsOpen
        {
            get { return _isOpen; }
            set
            {
                _isOpen = value;
                NotifyPropertyChanged("IsOpen");
            }
        }

        /// <summary>
        /// False without a view model or a resolvable parent folder; a PublisherContent folder
        /// defers to the file's own rename permission.
        /// </summary>
        public override bool CanRename
        {
            get
            {
                if (ViewModel == null)
                {
                    return false;
                }
                var folder = GetParentProjectFolder();
                if (folder == null)
                {
                    return false;
                }
                if (folder.Info.Permission == ProjectUserPermission.PublisherContent)
                {
                    return ViewModel.Project.Permissions.CanRename(ProjectFile);
                }
                return ViewModel.Project.Permissions.CanRename(folder);
            }
        } 

        /// <summary>
        /// In a PublisherContent folder deletion is gated by write permission on the file;
        /// elsewhere by delete permission on the folder.
        /// </summary>
        public override bool CanDelete
        {
            get
            {
                if (ViewModel == null)
                {
                    return false;
                }
                var folder = GetParentProjectFolder();
                if (folder == null)
                {
                    return false;
                }
                if (folder.Info.Permission == ProjectUserPermission.PublisherContent)
                {
                    return ViewModel.Project.Permissions.CanWrite(ProjectFile);
                }
                return ViewModel.Project.Permissions.CanDelete(folder);
            }
        }

        /// <summary>
        /// Same resolution as CanRename, but asking for write permission.
        /// </summary>
        public bool CanWrite
        {
            get
            {
                if (ViewModel == null)
                {
                    return false;
                }
                var folder = GetParentProjectFolder();
                if (folder == null)
                {
                    return false;
                }
                if (folder.Info.Permission == ProjectUserPermission.PublisherContent)
                {
                    return ViewModel.Project.Permissions.CanWrite(ProjectFile);
                }
                return ViewModel.Project.Permissions.CanWrite(folder);
            }
        }

        public bool CanRevokeCheckout
        {
            get
            {
                if (ViewModel == null)
                {
                    return false;
                }
                return ViewModel.Project.Permissions.CanRevokeCheckout();
            }
        }

        public bool IsAvailable
        {
            get
            {
                return ProjectFile.Info.Status == ProjectFileState.Available;
            }
        }

        public bool InSession
        {
            get
            {
                return ProjectFile.Info.Status == ProjectFileState.InSession;
            }
        }

        public bool CanCreateSession
        {
            get
            {
                if (ViewModel == null)
                {
                    return false;
                }
                return ViewModel.Project.Permissions.CanCreateSessions();
            }
        }

        /// <summary>
        /// Download and WasDownloaded don't read this; they ask ProjectFile for the path.
        /// </summary>
        public string WorkingCopyPath { get; set; }

        /// <summary>
        /// Set only from the pending change found at construction; InfoChanged does not refresh it
        /// or IsInConflict.
        /// </summary>
        public bool IsRogueEdit { get; set; }

        public bool IsInConflict { get; set; }

        /// <summary>
        /// With no parent node the folder is looked up by ParentFolderId, returning null when the
        /// id is null; with a parent node, that node must be a ProjectFolderNode.
        /// </summary>
        public IStudioProjectFolder GetParentProjectFolder()
        {
            if (Parent == null)
            {
                var parentId = ProjectFile.Info.ParentFolderId;
                if (parentId == null)
                {
                    return null;
                }
                return ViewModel.Project.FolderRepository.GetById(parentId);
            }
            return (Parent as ProjectFolderNode).ProjectFolder;
        }

        /// <summary>
        /// Create truncates any existing working copy, so only the new content remains.
        /// </summary>
        public async Task Download()
        {
            // The path is awaited before opening, so the file stream is only created once the path
            // is known.
            var workingCopyPath = await ProjectFile.GetWorkingCopyPath();
            using (var stream = new FileStream(workingCopyPath, FileMode.Create))
            {
                // The stream is disposed whether the download completes or throws; after a failed
                // download the truncated or partial file still exists, so WasDownloaded reports
                // true.
                await ProjectFile.Download(stream);
            }
        }

        public async Task<bool> WasDownloaded()
        {
            var workingCopyPath = await ProjectFile.GetWorkingCopyPath();

            // Checks existence only, not whether the content matches the server copy.
            var workingCopyExists = File.Exists(workingCopyPath);

            return workingCopyExists;
        }

        public bool IsCheckedOut()
        {
            // True for a check-out by the current user or by someone else.
            return ProjectFile.Info.Status == ProjectFileState.CheckedOutByMe ||
                   ProjectFile.Info.Status == ProjectFileState.CheckedOut;
        }

        public bool IsCheckedOutByMe
        {
            get { return ProjectFile.Info.Status == ProjectFileState.CheckedOutByMe; }
        }

        /// <summary>
        /// CheckedOutByMe maps to Checked, CheckedOut to CheckedOutByOtherUser, and every other
        /// status, InSession included, to None.
        /// </summary>
        public async Task<ProjectFileCellIconType> GetStatusIconType()
        {
            if (ProjectFile.Info.Status == ProjectFileState.CheckedOutByMe)
            {
                return ProjectFileCellIconType.Checked;
            }
            if (ProjectFile.Info.Status == ProjectFileState.CheckedOut)
            {
                return ProjectFileCellIconType.CheckedOutByOtherUser;
            }
            return ProjectFileCellIconType.None;
        }

        public IStudioProjectFile ProjectFile
        {
            get { return _projectFile; }
            set
            {
                _projectFile = value;
                NotifyPropertyChanged("ProjectFile");
                // IsCheckedOutByMe is announced here because it derives from the file; the other
                // derived flags such as IsAvailable are not announced.
                NotifyPropertyChanged("IsCheckedOutByMe");
            }
        }

        public bool Equals(ProjectFileNode pOther)
        {
            if (pOther == null)
            {
                return false;
            }
            // Compares ids only, so two nodes wrapping the same file are equal; a null other is
            // never equal.
            return _projectFile.Info.Id.Value == pOther.ProjectFile.Info.Id.Value;
        }

        public override string ToString()
        {
            // Label falls back to this name when no label is set.
            return ProjectFile.Info.Name;
        }
    }
}
