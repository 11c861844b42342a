/*
 * Presents one studio project file to the UI. It wraps either a finished file node or a pending
 * upload node, and the constructors set only one of the two. When an upload completes, the view
 * model swaps from the upload node to the file node it produced. Most displayed values are built
 * lazily and cached in fields. Node events clear those caches and raise change notifications, so
 * bindings read the value again and rebuild it from the current node state. Badge, tooltip, sync
 * and upload state are all computed from the same node flags, so one node event can refresh
 * several properties at once.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Core.Utilities.Extensions;
using Mirilix.Revu.ViewModel.Core.Threading;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
using Mirilix.Studio.API.Client.Model.Projects;
using Mirilix.Studio.Client.SDK;
using Mirilix.Studio.Client.SDK.Projects;
using PointF = System.Drawing.PointF;

namespace Mirilix.Revu.ViewModel.Core.Studio
{
    public class FileViewModel : StudioItemViewModel, IFileViewModel
    {
        #region Fields

        private INotifyTask<string> _icon;
        private INotifyTask<string> _largeIcon;
        private IProjectFileNode _fileNode;
        private IProjectUploadNode _uploadNode;
        private string _badgeIcon;
        private string _badgeToolTip;
        private IVisualState<string> _syncIcon;
        private IBBCommand _toggleSyncCommand;
        private IBBCommand _retryUploadCommand;
        private string _extension;
        private INotifyTask<IFileHistoryViewModel> _history;
        /// <summary>
        /// Holds the token source of the latest preview render, so that starting a new render can
        /// signal cancellation to the one before it.
        /// </summary>
        private CancellationTokenSource _previewTokenSource;
        private INotifyTask<string> _previewPath;
        private INotifyTask<byte[]> _thumbnailTask;
        private string _cleanName;

        #endregion

        #region Constructor

        /// <summary>
        /// Builds the view model for an existing project file. It subscribes to the node's property
        /// changes and local-copy changes so the cached values can be refreshed.
        /// </summary>
        public FileViewModel(IProjectFileNode file)
        {
            if (file == null) throw new ArgumentNullException(nameof(file));
            
            this._fileNode = file;
            this._fileNode.PropertyChanged += this.OnFileNodeChanged;
            this._fileNode.LocalCopyChanged += this.OnLocalCopyChanged;
        }

        /// <summary>
        /// Builds the view model for a file that is still uploading. It listens to upload progress,
        /// state and error changes, and waits for completion to switch over to the resulting file
        /// node.
        /// </summary>
        public FileViewModel(IProjectUploadNode upload)
        {
            if (upload == null) throw new ArgumentNullException(nameof(upload));

            _uploadNode = upload;

            if (_uploadNode.ProjectUpload != null)
                _uploadNode.ProjectUpload.PropertyChanged += this.OnUploadChanged;

            _uploadNode.UploadCompleted += this.OnUploadCompleted;
        }

        #endregion

        #region Event Methods

        /// <summary>
        /// Drops every upload subscription and clears the upload node, so this view model stops
        /// reacting to the finished upload. It then attaches to the resulting file node. Every
        /// name, size, icon, badge and history value now comes from that file node, so each one is
        /// announced or reset. The final state call makes IsUpload and the related flags report
        /// false.
        /// </summary>
        private void OnUploadCompleted(object sender, FileNodeEventArgs e)
        {
            if (_uploadNode != null)
            {
                if (_uploadNode.ProjectUpload != null)
                    _uploadNode.ProjectUpload.PropertyChanged -= this.OnUploadChanged;

                _uploadNode.UploadCompleted -= this.OnUploadCompleted;
                _uploadNode = null;
            }

            _fileNode = e.Node;
            this._fileNode.PropertyChanged += this.OnFileNodeChanged;
            this._fileNode.LocalCopyChanged += this.OnLocalCopyChanged;
            this.RaisePropertyChanged(nameof(this.Name));
            this.RaisePropertyChanged(nameof(this.ToolTip));
            this.RaisePropertyChanged(nameof(this.Created));
            this.RaisePropertyChanged(nameof(this.Size));
            this.RaisePropertyChanged(nameof(this.CheckedOutBy));
            ResetExtension();
            ResetIcon();
            ResetLargeIcon();
            ResetBadgeIcon();
            ResetBadgeToolTip();
            ResetSyncIcon();
            ResetHistory();
            ResetThumbnail();
            OnUploadStateChanged();
        }
        #endregion

        /// <summary>
        /// While only the upload node exists, the name comes from the upload's file name, or an
        /// empty string if no upload object is attached.
        /// </summary>
        public override string Name => _fileNode == null ? _uploadNode.ProjectUpload?.FileName ?? string.Empty : _fileNode.ProjectFile.Info.Name;

        /// <summary>
        /// Cached once and cleared when ProjectFile changes, so a rename shows the new cleaned name.
        /// </summary>
        public override string CleanName => _cleanName ?? (_cleanName = Name.CleanHiddenCharacters());

        /// <summary>
        /// A non-empty upload error replaces the name as the tooltip. For example, a failed upload
        /// shows its error text, while a normal file shows its name.
        /// </summary>
        public override string ToolTip => _uploadNode != null && !String.IsNullOrEmpty(_uploadNode.ProjectUpload?.UploadError) ? _uploadNode.ProjectUpload.UploadError : this.Name;

        public IProjectFileNode FileNode => _fileNode;

        public override INotifyTask<string> Icon => _icon ?? (_icon = NotifyTask.Create(this.CreateIcon()));

        public override INotifyTask<string> LargeIcon => _largeIcon ?? (_largeIcon = NotifyTask.Create(this.CreateLargeIcon()));

        public virtual INotifyTask<byte[]> Thumbnail => _thumbnailTask ?? (_thumbnailTask = NotifyTask.Create(this.CreatePreview()));

        public virtual string BadgeIcon => _badgeIcon ?? (_badgeIcon = this.CreateBadgeIcon());

        public string BadgeToolTip => _badgeToolTip ?? (_badgeToolTip = this.CreateBadgeToolTip());

        public virtual IVisualState<string> SyncIcon => _syncIcon ?? (_syncIcon = this.CreateSyncIcon());

        public virtual bool IsIncludedInSync => this.FileNode?.IncludeInSync ?? false;

        public virtual string SyncToolTip => this.IsIncludedInSync ? CoreLoc.Translated.StrIncludedInSync : CoreLoc.Translated.StrSetToSync;

        public virtual IBBCommand ToggleSyncCommand => _toggleSyncCommand ?? (_toggleSyncCommand = new RelayCommand<object>(this.OnToggleSyncExecute, this.OnToggleSyncCanExecute));

        /// <summary>
        /// An upload with no file node yet reports the current time. A file node reports its stored
        /// creation time converted to local time.
        /// </summary>
        public override DateTime Created => this.FileNode == null ? DateTime.Now : this.FileNode.ProjectFile.Info.Created.ToLocalTime();

        public virtual long Size => this.FileNode?.ProjectFile.Info.Size ?? 0;

        /// <summary>
        /// Derived from Name and cached, so "plan.pdf" yields ".pdf". The icon lookups depend on
        /// this value, so renames reset it together with the icons.
        /// </summary>
        public virtual string Extension => _extension ?? (_extension = Path.GetExtension(this.Name));

        /// <summary>
        /// Null unless the file node reports a checkout. Otherwise it is the lock owner, who may be
        /// the current user.
        /// </summary>
        public virtual string CheckedOutBy => this.FileNode == null || !this.FileNode.IsCheckedOut() ? null : this.FileNode.ProjectFile.Info.LockOwner;

        public virtual INotifyTask<IFileHistoryViewModel> History => _history ?? (_history = NotifyTask.Create(this.CreateHistory()));

        public virtual bool IsCheckedOut => this.FileNode != null && this.FileNode.IsCheckedOutByMe;

        public virtual bool IsOpen => this.FileNode != null && this.FileNode.IsOpen;

        public virtual bool IsCheckedOutByOther => this.FileNode != null && this.FileNode.IsCheckedOut() && !this.FileNode.IsCheckedOutByMe;

        public virtual bool IsInSession => this.FileNode != null && this.FileNode.InSession;

        public virtual bool IsRogueEdit => this.FileNode != null && this.FileNode.IsRogueEdit;

        public virtual bool IsFailedUpload => _uploadNode != null && _uploadNode.IsFailedUpload;

        public virtual bool IsPausedUpload => _uploadNode != null && _uploadNode.IsPausedUpload;

        public virtual IBBCommand RetryUploadCommand => _retryUploadCommand ?? (_retryUploadCommand = new RelayCommand<object>(this.OnRetryUploadExecute, this.OnRetryUploadCanExecute));

        public virtual bool IsInConflict => this.FileNode != null && this.FileNode.IsInConflict;
        
        public INotifyTask<string> PreviewPath => _previewPath ?? (_previewPath = NotifyTask.Create(this.CreatePreviewPath()));

        /// <summary>
        /// Not cached: each read starts a new preview build. Through CreatePreview, that also
        /// cancels the token of the previous build.
        /// </summary>
        public INotifyTask<byte[]> Preview => NotifyTask.Create(this.CreatePreview());

        public bool IsUpload => _uploadNode !=null;

        /// <summary>
        /// Only a failure counts as not in progress, so a paused upload still reports true here.
        /// </summary>
        public bool IsUploadInProgress => _uploadNode != null && !_uploadNode.IsFailedUpload;

        /// <summary>
        /// Progress is a fraction scaled to percent and clamped to 0–100. For example, 0.42 gives
        /// 42, 1.3 gives 100, and a missing upload gives 0.
        /// </summary>
        public float UploadProgress => _uploadNode?.ProjectUpload == null ? 0 : Math.Max(0, Math.Min(100f, _uploadNode.ProjectUpload.Progress * 100));
        
        #region Overrides

        /// <summary>
        /// Uploads cannot be opened. A file is opened only if its owning view model accepts it as a
        /// single-item selection.
        /// </summary>
        protected override bool OnOpenCanExecute(object obj)
        {
            if (this.FileNode == null) return false;
            return this.FileNode.ViewModel.CanOpen(new List<IProjectItemNode>() { this.FileNode });
        }

        protected override void OnOpenExecute(object obj)
        {
            if (_fileNode == null) return;

            base.OnOpenExecute(obj);
            _fileNode.ViewModel.OpenProjectFileFromOutside(new List<IProjectItemNode>() { _fileNode });
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns the file node when one is present, otherwise the upload node seen as a generic
        /// project item.
        /// </summary>
        public IProjectItemNode GetProjectItem()
        {
            return _fileNode != null ? _fileNode : _uploadNode as IProjectItemNode;
        }

        #endregion

        #region Event Methods

        /// <summary>
        /// Routes each node property change to the handler that refreshes the view properties built
        /// from it. Property names not listed here are ignored.
        /// </summary>
        protected virtual void OnFileNodeChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(IProjectFileNode.ProjectFile):
                    this.OnFileNodeProjectFileChanged();
                    break;
                case nameof(IProjectFileNode.IsCheckedOutByMe):
                    this.OnFileNodeIsCheckedOutByMeChanged();
                    break;
                case nameof(IProjectFileNode.IsOpen):
                    this.OnFileNodeIsOpenChanged();
                    break;
                case nameof(IProjectFileNode.InSession):
                    this.OnFileNodeInSessionChanged();
                    break;
                case nameof(IProjectFileNode.IsRogueEdit):
                    this.OnFileNodeIsRogueEditChanged();
                    break;
                case nameof(IProjectFileNode.IsInConflict):
                    this.OnFileNodeIsInConflictChanged();
                    break;
                case nameof(IProjectFileNode.IncludeInSync):
                    this.OnFileNodeIncludedInSyncChanged();
                    break;
                default:
                    break;
            }
        }
        
        /// <summary>
        /// A changed project file can change the name, dates, size, lock owner, extension and
        /// history. So the cleaned-name cache is cleared and every dependent value is announced or
        /// reset.
        /// </summary>
        protected virtual void OnFileNodeProjectFileChanged()
        {
            _cleanName = null;
            this.RaisePropertyChanged(nameof(this.Name));
            this.RaisePropertyChanged(nameof(this.ToolTip));
            this.RaisePropertyChanged(nameof(this.Created));
            this.RaisePropertyChanged(nameof(this.Size));
            this.RaisePropertyChanged(nameof(this.CheckedOutBy));
            this.ResetExtension();
            this.ResetIcon();
            this.ResetLargeIcon();
            this.ResetBadgeIcon();
            this.ResetBadgeToolTip();
            this.ResetHistory();
        }

        /// <summary>
        /// Checkout state is one of the badge priorities, so both the badge and its tooltip are
        /// rebuilt.
        /// </summary>
        protected virtual void OnFileNodeIsCheckedOutByMeChanged()
        {
            this.RaisePropertyChanged(nameof(this.IsCheckedOut));
            this.ResetBadgeIcon();
            this.ResetBadgeToolTip();
        }

        protected virtual void OnFileNodeIsOpenChanged()
        {
            this.RaisePropertyChanged(nameof(this.IsOpen));
            this.ResetBadgeIcon();
            this.ResetBadgeToolTip();
        }

        protected virtual void OnFileNodeInSessionChanged()
        {
            this.RaisePropertyChanged(nameof(this.IsInSession));
            this.ResetBadgeIcon();
            this.ResetBadgeToolTip();
        }

        protected virtual void OnFileNodeIsRogueEditChanged()
        {
            this.RaisePropertyChanged(nameof(this.IsRogueEdit));
            this.ResetBadgeIcon();
            this.ResetBadgeToolTip();
        }

        /// <summary>
        /// Sync inclusion affects the flag, its tooltip and the sync icon, but not the badge.
        /// </summary>
        protected virtual void OnFileNodeIncludedInSyncChanged()
        {
            this.RaisePropertyChanged(nameof(this.IsIncludedInSync));
            this.RaisePropertyChanged(nameof(this.SyncToolTip));
            this.ResetSyncIcon();
        }

        protected virtual void OnFileNodeIsInConflictChanged()
        {
            this.RaisePropertyChanged(nameof(this.IsInConflict));
            this.ResetBadgeIcon();
            this.ResetBadgeToolTip();
        }

        /// <summary>
        /// Each Reset method raises a notification only when a cached value existed. A null field
        /// already means the next read builds a fresh value.
        /// </summary>
        protected void ResetExtension()
        {
            if (_extension != null)
            {
                _extension = null;
                this.RaisePropertyChanged(nameof(this.Extension));
            }
        }

        protected void ResetIcon()
        {
            if (_icon != null)
            {
                _icon = null;
                this.RaisePropertyChanged(nameof(this.Icon));
            }
        }

        protected void ResetLargeIcon()
        {
            if (_largeIcon != null)
            {
                _largeIcon = null;
                this.RaisePropertyChanged(nameof(this.LargeIcon));
            }
        }

        protected void ResetBadgeIcon()
        {
            if (_badgeIcon != null)
            {
                _badgeIcon = null;
                RaisePropertyChanged(nameof(BadgeIcon));
            }
        }

        private void ResetBadgeToolTip()
        {
            if (_badgeToolTip != null)
            {
                _badgeToolTip = null;
                RaisePropertyChanged(nameof(BadgeToolTip));
            }
        }

        protected void ResetSyncIcon()
        {
            if (_syncIcon != null)
            {
                _syncIcon = null;
                this.RaisePropertyChanged(nameof(this.SyncIcon));
            }
        }

        protected void ResetHistory()
        {
            if (_history != null)
            {
                _history = null;
                this.RaisePropertyChanged(nameof(this.History));
            }
        }

        protected void ResetThumbnail()
        {
            if (_thumbnailTask != null)
            {
                _thumbnailTask = null;
                RaisePropertyChanged(nameof(Thumbnail));
            }
        }

        /// <summary>
        /// Looks up the icon for the file extension and wraps it in a completed task, so it fits
        /// the asynchronous Icon property.
        /// </summary>
        protected virtual Task<string> CreateIcon()
        {
            return Task.FromResult(FileExtensionHelper.GetIcon(this.Extension));
        }

        protected virtual Task<string> CreateLargeIcon()
        {
            return Task.FromResult(FileExtensionHelper.GetLargeIcon(this.Extension));
        }

        /// <summary>
        /// Returns the first matching state. For example, a file that is in conflict and also
        /// checked out by me shows the conflict badge. An empty string means no badge.
        /// </summary>
        protected virtual string CreateBadgeIcon()
        {
            // Note: the order is important
            if (IsInConflict) return "StudioBadgeConflictImage";
            if (IsRogueEdit) return CoreLoc.Const.StrStudioBadgeRogueImage;
            if (IsInSession) return "StudioBadgeSessionImage";
            if (IsCheckedOutByOther) return "StudioBadgeUserCheckedOutImage";
            if (IsCheckedOut) return "StudioBadgeCheckedOutImage";
            if (IsOpen) return "StudioBadgeOpenedImage";
            if (IsFailedUpload) return "StudioBadgeFailedUploadImage";

            return string.Empty;
        }

        /// <summary>
        /// Checks the states in the same order as CreateBadgeIcon, so the tooltip always describes
        /// the badge being shown. The checked-out-by-other text adds the lock owner's name.
        /// </summary>
        private string CreateBadgeToolTip()
        {
            if (IsInConflict) return CoreLoc.Translated.StrConflict;
            if (IsRogueEdit) return CoreLoc.Translated.StrOfflineEdits;
            if (IsInSession) return CoreLoc.Translated.StrInSession;
            if (IsCheckedOutByOther) return $"{CoreLoc.Translated.StrCheckedOutBy} {FileNode?.ProjectFile?.Info?.LockOwner}";
            if (IsCheckedOut) return CoreLoc.Translated.StrCheckedOut;
            if (IsOpen) return CoreLoc.Translated.StrAvailableForCheckOut;
            if (IsFailedUpload) return CoreLoc.Translated.StrUploadFailed;

            return string.Empty;
        }

        /// <summary>
        /// An included file gets a fixed sync-on image. An excluded file shows the sync-off image
        /// only as its mouse-over state.
        /// </summary>
        protected virtual IVisualState<string> CreateSyncIcon()
        {
            return IsIncludedInSync 
                ? VisualStateViewModel<string>.Create(CoreLoc.Const.StrStudioBadgeSyncOnImage, null) 
                : VisualStateViewModel<string>.CreateWithMouseOver(null, null, CoreLoc.Const.StrStudioBadgeSyncOffImage);
        }

        /// <summary>
        /// Returns null when there is no file node, no connection, or no history. The history
        /// request runs inside Task.Run, so the caller's thread does not block on it.
        /// </summary>
        protected virtual async Task<IFileHistoryViewModel> CreateHistory()
        {
            var conn = this.FileNode?.ProjectFile?.Connection;
            if (conn is null)
                return null;

            var history = await Task.Run(() => conn.GetProjectItemHistory(this.FileNode.ProjectFile.Info.Id));
            if (history is null)
                return null;

            return new FileHistoryViewModel(history);
        }

        protected virtual async Task<string> CreatePreviewPath()
        {
            return await _fileNode.ProjectFile.GetProjectCopyPath();
        }

        /// <summary>
        /// Returns null when there is no file node, the working copy path is null, or the file is
        /// not a PDF. Only PDF working copies are rendered.
        /// </summary>
        protected virtual async Task<byte[]> CreatePreview()
        {
            if (_fileNode == null)
                return null;

            var filePathToRenderPdfFrom = await _fileNode.ProjectFile.GetWorkingCopyPath();

            if (filePathToRenderPdfFrom == null)
                return null;

            if(!filePathToRenderPdfFrom.IsPdfFileName())
                return null;

            // Signals cancellation to any earlier render before a new token source replaces it.
            _previewTokenSource?.Cancel();
            _previewTokenSource = new CancellationTokenSource();
            return await FileNode.ViewModel.GetPreview(filePathToRenderPdfFrom, _previewTokenSource.Token);
        }

        #endregion

        #region Event Methods

        /// <summary>
        /// Matches the upload's property names as strings. Progress updates only the percentage. A
        /// state or error change refreshes the upload flags, tooltip, commands and badge.
        /// </summary>
        protected virtual void OnUploadChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Progress":
                    this.OnUploadProgressChanged();
                    break;

                case "UploadState":
                case "UploadError":
                    this.OnUploadStateChanged();
                    break;
            }
        }

        protected virtual void OnUploadStateChanged()
        {
            this.RaisePropertyChanged(nameof(this.IsUpload));
            this.RaisePropertyChanged(nameof(this.IsUploadInProgress));
            this.RaisePropertyChanged(nameof(this.IsFailedUpload));
            this.RaisePropertyChanged(nameof(this.IsPausedUpload));
            this.RaisePropertyChanged(nameof(this.ToolTip));

            //May have been called on a background thread, so BeginInvoke on UI thread.
            MainThreadInvoker?.BeginInvoke(new Action(() => this.ToggleSyncCommand.RaiseCanExecuteChanged()));

            //May be a download, for which we aren't supporting upload retry...
            if (this.RetryUploadCommand != null)
            {
                //May have been called on a background thread, so BeginInvoke on UI thread.
                MainThreadInvoker?.BeginInvoke(new Action(() => this.RetryUploadCommand.RaiseCanExecuteChanged()));
            }
            
            // A failed upload is the last badge case, so state changes must rebuild the badge and
            // its tooltip.
            ResetBadgeIcon();
            ResetBadgeToolTip();
        }

        protected virtual void OnUploadProgressChanged()
        {
            this.RaisePropertyChanged(nameof(this.UploadProgress));
        }

        /// <summary>
        /// Asks the owning view model whether the sync flag can be flipped to the opposite of its
        /// current value. With no file node, the answer is false.
        /// </summary>
        protected virtual bool OnToggleSyncCanExecute(object arg)
        {
            return this.FileNode?.ViewModel?.SetSyncIncludeCommand.CanExecute(new SetSyncIncludeArgs(this.FileNode, !this.IsIncludedInSync)) ?? false;
        }

        /// <summary>
        /// Flips the current sync inclusion through the owning view model's command.
        /// </summary>
        protected virtual void OnToggleSyncExecute(object arg)
        {
            this.FileNode?.ViewModel?.SetSyncIncludeCommand.Execute(new SetSyncIncludeArgs(this.FileNode, !this.IsIncludedInSync));
        }

        /// <summary>
        /// Retry is allowed only for an upload that has failed, belongs to a project, and whose
        /// project reports that it is online.
        /// </summary>
        protected virtual bool OnRetryUploadCanExecute(object arg)
        {
            if (_uploadNode == null) return false;

            return _uploadNode.ViewModel.Project != null && _uploadNode.IsFailedUpload && _uploadNode.ViewModel.Project.Online();
        }

        /// <summary>
        /// Retries this single upload under its parent. The parent is passed as null when it is not
        /// a folder node.
        /// </summary>
        protected virtual void OnRetryUploadExecute(object arg)
        {
            if (_uploadNode == null) return;

            _uploadNode?.ViewModel.RetryUploadFilesCommand.Execute(new RetryUploadFilesArgs(_uploadNode.Parent as IProjectFolderNode, new List<IProjectUploadNode>() { _uploadNode }));
        }

        /// <summary>
        /// The preview is rendered from the working copy, so a changed local copy makes the cached
        /// thumbnail stale.
        /// </summary>
        protected void OnLocalCopyChanged(object sender, FileNodeEventArgs e)
        {
            ResetThumbnail();
        }

        #endregion
    }
}
