/*
 * Wraps one project file as a node in the project tree, exposing its status, permissions and local
 * working copy to the view. The constructor takes the file, subscribes to its info changes so
 * Label is re-raised, and seeds the rogue-edit and conflict flags from the project's pending
 * change for the file's id. Permission checks go through the parent folder. A FileOnly folder
 * defers to the file's own rights, any other level checks the folder (for delete, the folder or
 * the file), and a file with no resolvable folder gets false. Download and WasDownloaded both
 * resolve the working copy path from the file on each call.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.IO;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
using Mirilix.Studio.API.Client.Model;
using Mirilix.Studio.API.Model;
using Mirilix.Studio.Client.SDK.Projects;
using Mirilix.Studio.Client.SDK.Projects.Cache;
using Mirilix.Studio.Client.SDK.Sessions;
using JetBrains.Annotations;
using PendingChangeState = Mirilix.Studio.Client.SDK.Projects.Cache.PendingChangeState;

namespace Mirilix.Revu.ViewModel.Core.Studio;

public class ProjectFileNode : ProjectFileTreeViewItem, IProjectFileNode
{
    private bool _isOpen;

    private bool _isInConflict;
    private bool _isRogueEdit;

    private IStudioProjectFile _projectFile;

    /// <summary>
    /// Handlers are stored in the shared event manager under the event's name, so
    /// RaiseLocalCopyChanged has to use that same name to reach them.
    /// </summary>
    public event EventHandler<FileNodeEventArgs> LocalCopyChanged
    {
        add => _eventManager.Subscribe<FileNodeEventArgs>(nameof(LocalCopyChanged), value);
        remove => _eventManager.Unsubscribe<FileNodeEventArgs>(nameof(LocalCopyChanged), value);
    }

    public ProjectFileNode([CanBeNull] IProjectItemNode pParent, IStudioProjectFile pFile, IStudioProjectViewModel pViewModel) :
        base(pParent, pViewModel, pFile.Info.Id)
    {
        ProjectFile = pFile;

        ProjectFile.InfoChanged += OnInfoChanged;

        // With no pending change for this file both flags keep their default false; RogueEdit and
        // Conflict are distinct states, so a change sets at most one of them.
        var pendingChange = ViewModel.Project.PendingChanges.GetById(pFile.Info.Id.Value);
        if(pendingChange is not null)
        {
            IsRogueEdit    = pendingChange.State is PendingChangeState.RogueEdit;
            IsInConflict   = pendingChange.State is PendingChangeState.Conflict;
        }
    }

    /// <summary>
    /// The extension is compared ignoring case, so a name ending in ".PDF" counts as a PDF; IsSet
    /// does the same for ".bex".
    /// </summary>
    public bool IsPDF => string.Equals(Path.GetExtension(ProjectFile.Info.Name), ".pdf", StringComparison.CurrentCultureIgnoreCase);
    public bool IsSet => string.Equals(Path.GetExtension(ProjectFile.Info.Name), ".bex", StringComparison.CurrentCultureIgnoreCase);

    public bool IsOpen
    {
        get => _isOpen;
        set
        {
            _isOpen = value;
            RaisePropertyChanged(nameof(IsOpen));
        }
    }

    public override bool CanRename
    {
        get
        {
            if(ViewModel?.Project is not null)
            {
                var folder = GetParentProjectFolder();

                // Nested choice: no parent folder gives false, a FileOnly folder defers to the
                // file's rename right, and any other folder's rename right decides alone.
                return folder is not null ? folder.Info.Permission != RESTProjectFolderPermissionLevel.FileOnly
                           ? ViewModel.Project.Permissions.CanRename(folder)
                           : ViewModel.Project.Permissions.CanRename(ProjectFile)
                     : false;
            }

            return false;
        }
    }

    public override bool CanDelete
    {
        get
        {
            if(ViewModel?.Project is not null)
            {
                var folder = GetParentProjectFolder();

                // Unlike rename, a folder that is not FileOnly allows delete when either the
                // folder or the file itself may be deleted.
                return folder is not null ? folder.Info.Permission != RESTProjectFolderPermissionLevel.FileOnly
                           ? ViewModel.Project.Permissions.CanDelete(folder) ||
                             ViewModel.Project.Permissions.CanDelete(ProjectFile)
                           : ViewModel.Project.Permissions.CanDelete(ProjectFile)
                     : false;
            }

            return false;
        }
    }

    public bool CanWrite
    {
        get
        {
            if(ViewModel?.Project is null)
            {
                return false;
            }

            var folder = GetParentProjectFolder();

            // Same shape as CanRename but with write rights: folder rights unless the folder is
            // FileOnly, false when no folder is found.
            return folder is not null ? folder.Info.Permission != RESTProjectFolderPermissionLevel.FileOnly ?
                       ViewModel.Project.Permissions.CanWrite(folder) :
                       ViewModel.Project.Permissions.CanWrite(ProjectFile) :
                   false;
        }
    }

    public bool CanRevokeCheckout
    {
        get
        {
            if(ViewModel?.Project is not null)
            {
                // Checked at project level, so every file node in the same project gets the same
                // answer.
                return ViewModel.Project.Permissions.CanRevokeCheckout();
            }

            return false;
        }
    }

    public bool IsAvailable => ProjectFile.Info.Status == ProjectFileState.Available;

    public bool InSession => ProjectFile.Info.Status == ProjectFileState.InSession;

    public StudioSessionId SessionId => ProjectFile.Info.SessionId;

    /// <summary>
    /// Example: session name Review with id 42 gives "Review" - 42; a null id leaves nothing after
    /// the dash.
    /// </summary>
    public string SessionName => $"\"{ProjectFile.Info.SessionName}\" - {ProjectFile.Info.SessionId?.Value}";

    public bool CanCreateSession => ViewModel?.Project is not null && ViewModel.Project.Permissions.CanCreateSessions();

    /// <summary>
    /// Only stored here; Download and WasDownloaded ask ProjectFile for the path instead of reading
    /// this.
    /// </summary>
    public string WorkingCopyPath { get; set; }

    public bool IsRogueEdit
    {
        get => _isRogueEdit;
        set
        {
            if(value != _isRogueEdit)
            {
                _isRogueEdit = value;
                RaisePropertyChanged(nameof(IsRogueEdit));
            }
        }
    }

    public bool IsInConflict
    {
        get => _isInConflict;
        set
        {
            if(value != _isInConflict)
            {
                _isInConflict = value;
                RaisePropertyChanged(nameof(IsInConflict));
            }
        }
    }

    public string ProjectRelativePath => ProjectFile?.Info.Path;

    public IStudioProjectFolder GetParentProjectFolder()
    {
        // A node in the tree takes its folder from the parent node; a node with no parent looks
        // the folder up by the file's parent folder id, and returns null when the file has none.
        if(Parent == null)
        {
            var parentFolderId = ProjectFile.Info.ParentFolderId;
            if(parentFolderId != null)
            {
                return ViewModel.Project.FolderRepository.GetById(parentFolderId);
            }
        }
        else
        {
            return (Parent as ProjectFolderNode).ProjectFolder;
        }

        return null;
    }

    public bool IsCheckedOutByMe => ProjectFile.Info.Status == ProjectFileState.CheckedOutByMe;
    /// <summary>
    /// Only IsCheckedOutByMe is re-raised; the other status properties read ProjectFile.Info when
    /// asked and get no notice here.
    /// </summary>
    public void Refresh() => RaisePropertyChanged(nameof(IsCheckedOutByMe));

    public async Task Download()
    {
        string workingCopyPath = await ProjectFile.GetWorkingCopyPath();

        IFileSourceFactory fileSourceFactory = UtilitiesFactory.Worker.CreateFileSourceFactory();
        IFileSource        fileSource        = fileSourceFactory.Create(workingCopyPath);
        // The stream is opened before the try, so a failure while opening it leaves nothing to
        // dispose.
        Stream             f                 = fileSource.OpenFile(BBFileMode.Create);

        // The stream is disposed once the download returns or throws.
        try
        {
            // The download may take at most five minutes before the timeout applies.
            await ProjectFile.Download(f, default, timeout: TimeSpan.FromMinutes(5));
        }
        finally
        {
            f.Dispose();
        }
    }

    public async Task<bool> WasDownloaded()
    {
        string workingCopyPath = await ProjectFile.GetWorkingCopyPath();

        IFileSourceFactory fileSourceFactory = UtilitiesFactory.Worker.CreateFileSourceFactory();
        IFileSource        fileSource        = fileSourceFactory.Create(workingCopyPath);

        // Only checks that a file exists at the working copy path, not whether it matches the
        // server copy.
        return fileSource.FileExists();
    }

    /// <summary>
    /// True for a checkout by anyone, this user included; IsCheckedOutByMe narrows it to this user.
    /// </summary>
    public bool IsCheckedOut() => ProjectFile.Info.Status
                               is ProjectFileState.CheckedOut
                               or ProjectFileState.CheckedOutByMe;

    #region IProjectFileNode Interface

    public IStudioProjectFile ProjectFile
    {
        get => _projectFile;
        set
        {
            // No equality check: every assignment raises both notices, and IsCheckedOutByMe is
            // raised because it reads the new file's status.
            _projectFile = value;

            RaisePropertyChanged(nameof(ProjectFile));
            RaisePropertyChanged(nameof(IsCheckedOutByMe));
        }
    }

    /// <summary>
    /// Two nodes are equal when their files share an id value, even if the node or file objects
    /// differ; a null other is never equal.
    /// </summary>
    public bool Equals(IProjectFileNode other) => other is not null && _projectFile.Info.Id.Value == other.ProjectFile.Info.Id.Value;

    #endregion

    /// <summary>
    /// Supplies the file name that Label falls back on when no label was set.
    /// </summary>
    public override string ToString() => ProjectFile.Info.Name;

    public void RaiseLocalCopyChanged() => _eventManager.InvokeEvent(nameof(LocalCopyChanged), this, new FileNodeEventArgs(this));
}
