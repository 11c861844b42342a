/*
 * Presents one project folder node as a browsable collection: child folders become nested
 * DirectoryViewModel instances, and child files and uploads both become FileViewModel instances,
 * gathered into a name-sorted collection when the items are first built. Handlers attached in the
 * constructor to the node's add, remove and property-change events keep that collection and the
 * derived properties current. Directories and Files are lazily cached filtered views over the same
 * items task, and a successful add or remove clears them so the next read rebuilds them. The sync
 * icon, tooltip and toggle command follow the node's IncludeInSync and HasSyncedDescendant flags,
 * and the toggle is forwarded to the node's own view model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collections;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Core.Utilities.Extensions;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
using Mirilix.Revu.ViewModel.Core.Threading;
using Mirilix.Core.Localization;

namespace Mirilix.Revu.ViewModel.Core.Studio
{
    [System.Diagnostics.DebuggerDisplay("DirectoryViewModel: {FolderNode.ProjectFolder.Info.Path}")]
    public class DirectoryViewModel : StudioCollectionViewModel<IDocumentItemViewModel>, IDirectoryViewModel
    {
        private const string DefaultIcon = "FolderImage";
        private const string DefaultLargeIcon = "StudioThumbnailFolderImage";

        #region Private members

        private readonly IProjectFolderNode _folderNode;

        private string _cleanName;
        private INotifyTask<IEnumerable<IDirectoryViewModel>> _directories;
        private INotifyTask<IEnumerable<IFileViewModel>> _files;
        private bool _isExpanded;
        /// <summary>
        /// Static, so every folder instance hands out the same icon task object instead of
        /// allocating one per folder.
        /// </summary>
        private static readonly INotifyTask<string> _icon = NotifyTask.FromResult((DefaultIcon)); 
        private static readonly INotifyTask<string> _largeIcon = NotifyTask.FromResult((DefaultLargeIcon));
        private IVisualState<string> _syncIcon;
        private IBBCommand _toggleSyncCommand;

        #endregion

        /// <summary>
        /// Throws ArgumentNullException for a null node; the add and remove handlers subscribed
        /// here check CanAddChild and CanRemoveChild before they touch the items.
        /// </summary>
        public DirectoryViewModel(IProjectFolderNode pFolderNode) : base()
        {
            if (pFolderNode == null)
                throw new ArgumentNullException("pFolderNode");

            _folderNode = pFolderNode;

            _folderNode.PropertyChanged += OnProjectFolderPropertyChanged;
            _folderNode.FileAdded += OnProjectFileAdded;
            _folderNode.UploadAdded += OnProjectUploadAdded;
            _folderNode.FolderAdded += OnProjectFolderAdded;
            _folderNode.FileRemoved += OnProjectFileRemoved;
            _folderNode.UploadRemoved += OnProjectUploadRemoved;
            _folderNode.FolderRemoved += OnProjectFolderRemoved;
        }

        #region StudioCollectionViewModel<IDocumentItemViewModel> Overrides

        public override string Name
        {
            get { return _folderNode.Label; }
        }

        public override string CleanName
        {
            // Cached on first read and cleared when the label changes.
            get { return (_cleanName ?? (_cleanName = Name.CleanHiddenCharacters())); }
        }

        public override INotifyTask<string> Icon
        {
            get { return _icon; }
        }

        public override INotifyTask<string> LargeIcon
        {
            get { return _largeIcon; }
        }

        /// <summary>
        /// Folders supply no thumbnail here, so callers get null rather than a task; the member is
        /// virtual so a subclass can provide one.
        /// </summary>
        public virtual INotifyTask<byte[]> Thumbnail
        {
            get { return null; }
        }

        public override System.DateTime Created
        {
            // Converted to local time on every read rather than stored.
            get { return FolderNode.ProjectFolder.Info.Created.ToLocalTime(); }
        }

        #endregion

        #region IDirectoryViewModel Members

        public IProjectFolderNode FolderNode
        {
            get { return _folderNode; }
        }

        public INotifyTask<IEnumerable<IDirectoryViewModel>> Directories
        {
            // Built on first read and kept until ResetDirectories clears it; the wrapped task
            // finishes only after Items.TaskCompleted does.
            get { return (_directories ?? (_directories = NotifyTask.Create(GetDirectories()))); }
        }

        public INotifyTask<IEnumerable<IFileViewModel>> Files
        {
            get { return (_files ?? (_files = NotifyTask.Create(GetFiles()))); }
        }

        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                // The equality guard keeps bindings from receiving a PropertyChanged when the
                // value has not changed.
                if (_isExpanded == value) return;

                _isExpanded = value;
                RaisePropertyChanged("IsExpanded");
            }
        }

        public virtual string BadgeIcon
        {
            get { return null; }
        }

        public virtual string BadgeToolTip
        {
            get { return null; }
        }

        public virtual IVisualState<string> SyncIcon
        {
            get { return (_syncIcon ?? (_syncIcon = CreateSyncIcon())); }
        }

        public virtual bool IsIncludedInSync
        {
            get { return FolderNode.IncludeInSync; }
        }

        public virtual string SyncToolTip
        {
            get { return IsIncludedInSync ? CoreLoc.Translated.StrIncludedInSync : CoreLoc.Translated.StrSetToSync; }
        }

        public virtual bool HasSyncedDescendant
        {
            get { return FolderNode.HasSyncedDescendant; }
        }

        public virtual IBBCommand ToggleSyncCommand
        {
            get
            {
                // Created once and reused; both delegates work out the target state as the inverse
                // of the current IsIncludedInSync.
                return _toggleSyncCommand ?? (_toggleSyncCommand = new RelayCommand<object> (OnToggleSyncExecute, OnToggleSyncCanExecute));
            }
        }

        public IProjectItemNode GetProjectItem()
        {
            return _folderNode;
        }

        /// <summary>
        /// Returns null rather than an empty sequence when the items task yields null. ToArray
        /// takes a snapshot, so a returned result does not follow later changes, which is why
        /// AddChild and RemoveChild drop the cached task.
        /// </summary>
        public virtual async Task<IEnumerable<IDirectoryViewModel>> GetDirectories ()
        {
            return (await Items.TaskCompleted)?.OfType<IDirectoryViewModel>().ToArray();
        }

        public virtual async Task<IEnumerable<IFileViewModel>> GetFiles ()
        {
            return (await Items.TaskCompleted)?.OfType<IFileViewModel>().ToArray();
        }

        /// <summary>
        /// Directories and Files were computed from the old items, so they are cleared along with
        /// them.
        /// </summary>
        public override void ResetItems()
        {
            base.ResetItems();

            ResetDirectories();
            ResetFiles();
        }

        /// <summary>
        /// The node's first-time expansion is awaited before ChildFolders, ChildFiles and
        /// ChildUploads are read, so the lists are read only after it completes. The order nodes
        /// are added in does not matter, because the sorted collection orders them with
        /// StudioItemNameComparer.
        /// </summary>
        protected override async Task<RangeObservableCollection<IDocumentItemViewModel>> CreateItemsOverride()
        {
            await FolderNode.ExpandFolderFirstTime();

            var nodes = new List<IDocumentItemViewModel>();

            foreach (IProjectFolderNode childFolder in FolderNode.ChildFolders)
                nodes.Add(new DirectoryViewModel(childFolder));

            foreach (IProjectFileNode childFile in FolderNode.ChildFiles)
                nodes.Add(new FileViewModel(childFile));

            foreach (IProjectUploadNode childUpload in FolderNode.ChildUploads)
                nodes.Add(new FileViewModel(childUpload));

            return new SortedObservableCollection<IDocumentItemViewModel>(nodes, new StudioItemNameComparer<IDocumentItemViewModel>());
        }

        /// <summary>
        /// When the base reports that the item was not added, the cached views are kept and no
        /// Directories or Files change is raised.
        /// </summary>
        protected override bool AddChild(IDocumentItemViewModel pItem)
        {
            var added = base.AddChild(pItem);
            if (added)
            {
                ResetDirectories();
                ResetFiles();
            }

            return added;
        }

        /// <summary>
        /// Same rule as AddChild: only a removal the base reports as done invalidates the cached
        /// views.
        /// </summary>
        protected override bool RemoveChild(IDocumentItemViewModel pItem)
        {
            var removed = base.RemoveChild(pItem);
            if (removed)
            {
                ResetDirectories();
                ResetFiles();
            }

            return removed;
        }

        /// <summary>
        /// When nothing is cached there is nothing for bindings to refresh, so the notification is
        /// skipped; otherwise clearing the field makes the next read of Directories build a fresh
        /// task.
        /// </summary>
        protected void ResetDirectories()
        {
            if (_directories == null) return;

            _directories = null;
            RaisePropertyChanged("Directories");
        }

        protected void ResetFiles()
        {
            if (_files == null) return;

            _files = null;
            RaisePropertyChanged("Files");
        }

        /// <summary>
        /// Clearing the cache makes the next SyncIcon read call CreateSyncIcon again with the
        /// current flags.
        /// </summary>
        protected void ResetSyncIcon()
        {
            if (_syncIcon == null) return;

            _syncIcon = null;
            RaisePropertyChanged("SyncIcon");
        }

        #endregion

        #region Events

        /// <summary>
        /// Names are matched as literal strings, and any other node property change is ignored.
        /// </summary>
        private void OnProjectFolderPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Label":
                    OnProjectFolderLabelChanged();
                    break;
                case "IncludeInSync":
                    OnProjectFolderIncludeInSyncChanged();
                    break;
                case "HasSyncedDescendant":
                    OnProjectFolderHasSyncedDescendantChanged();
                    break;
            }
        }

        /// <summary>
        /// The cache is cleared before notifying so that bindings re-reading CleanName get a value
        /// derived from the new label.
        /// </summary>
        protected virtual void OnProjectFolderLabelChanged()
        {
            _cleanName = null;
            RaisePropertyChanged("Name");
            RaisePropertyChanged("CleanName");
        }

        /// <summary>
        /// SyncToolTip is derived from IsIncludedInSync, so both are raised, and the icon is
        /// rebuilt because CreateSyncIcon chooses its images from that flag.
        /// </summary>
        protected virtual void OnProjectFolderIncludeInSyncChanged()
        {
            RaisePropertyChanged("IsIncludedInSync");
            RaisePropertyChanged("SyncToolTip");

            ResetSyncIcon();
        }

        protected virtual void OnProjectFolderHasSyncedDescendantChanged()
        {
            RaisePropertyChanged("HasSyncedDescendant");

            ResetSyncIcon();
        }

        /// <summary>
        /// Uploads, handled below, get the same FileViewModel wrapper as regular files.
        /// </summary>
        private void OnProjectFileAdded(object sender, FileNodeEventArgs e)
        {
            if (!CanAddChild) return;

            AddChild(new FileViewModel(e.Node));
        }

        private void OnProjectUploadAdded(object sender, UploadNodeEventArgs e)
        {
            if (!CanAddChild) return;

            AddChild(new FileViewModel(e.Node));
        }

        private void OnProjectFolderAdded(object sender, FolderNodeEventArgs e)
        {
            if (!CanAddChild) return;

            AddChild(new DirectoryViewModel(e.Node));
        }

        private void OnProjectFileRemoved(object sender, FileNodeEventArgs e)
        {
            if (!CanRemoveChild) return;

            // The comparison is reference equality on the project node, so only the wrapper built
            // around the removed node matches.
            RemoveChild(i => i.GetProjectItem() == e.Node);
        }

        private void OnProjectUploadRemoved(object sender, UploadNodeEventArgs e)
        {
            if (!CanRemoveChild) return;

            RemoveChild(i => i.GetProjectItem() == e.Node);
        }

        private void OnProjectFolderRemoved(object sender, FolderNodeEventArgs e)
        {
            if (!CanRemoveChild) return;

            RemoveChild(i => i.GetProjectItem() == e.Node);
        }

        #endregion

        #region Sync

        /// <summary>
        /// Three cases in priority order. Included in sync gives the plain sync-on image. Not
        /// included but with a synced descendant gives the gray sync-on image plus the sync-off
        /// image for mouse-over. Otherwise no base image, only the sync-off image for mouse-over.
        /// For example, IncludeInSync false with HasSyncedDescendant true takes the second branch.
        /// </summary>
        protected virtual IVisualState<string> CreateSyncIcon()
        {
            if (IsIncludedInSync)
                return VisualStateViewModel<string>.Create(CoreLoc.Const.StrStudioBadgeSyncOnImage, null);
            if (HasSyncedDescendant)
                return VisualStateViewModel<string>.CreateWithMouseOver(CoreLoc.Const.StrStudioBadgeSyncOnGrayImage, null, CoreLoc.Const.StrStudioBadgeSyncOffImage);

            return VisualStateViewModel<string>.CreateWithMouseOver(null, null, CoreLoc.Const.StrStudioBadgeSyncOffImage);
        }

        #endregion

        #region ISyncItemViewModel Members

        /// <summary>
        /// A folder is never an upload, so the upload status members return fixed values.
        /// </summary>
        public bool IsUpload
        {
            get { return false; }
        }

        public bool IsFailedUpload
        {
            get { return false; }
        }

        public bool IsUploadInProgress
        {
            get { return false; }
        }

        public float UploadProgress
        {
            get { return 0; }
        }

        #endregion

        #region ToggleSyncCommand

        protected virtual bool OnToggleSyncCanExecute(object arg)
        {
            // Reports false when the node has no view model. The request asks for the opposite of
            // the current state, so a folder that is currently included asks to be excluded.
            return FolderNode.ViewModel?.SetSyncIncludeCommand.CanExecute(new SetSyncIncludeArgs(FolderNode, !IsIncludedInSync)) ?? false;
        }

        protected virtual void OnToggleSyncExecute(object arg)
        {
            // Does nothing when the node has no view model.
            FolderNode.ViewModel?.SetSyncIncludeCommand.Execute(new SetSyncIncludeArgs(FolderNode, !IsIncludedInSync));
        }

        #endregion
    }
}
