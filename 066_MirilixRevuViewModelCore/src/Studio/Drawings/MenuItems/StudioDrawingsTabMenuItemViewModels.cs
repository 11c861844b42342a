using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using AnalyticsCategory = Mirilix.Core.Utilities.Dependencies.AnalyticsCategory;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Extensions;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Revu.ViewModel.Core.EventArgs;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Revu.ViewModel.Core.Progress;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Drawings;
using Mirilix.Studio.Client.SDK.Drawings;
using Mirilix.Studio.Client.SDK.Providers;
using Mirilix.Studio.Services.Extensions;
using Mirilix.Studio.Services.Permissions;

namespace Mirilix.Revu.ViewModel.Core.Studio.Drawings.MenuItems
{
    /// <summary>
    /// A menu item to export the drawing log to a csv file
    /// </summary>
    public class ExportDrawingLogMenuItemViewModel : AMenuItemViewModel
    {
        private readonly IStudioProjectViewModel _projectViewModel;
        private readonly DrawingLogViewModel     _drawingLog;
        private readonly IDrawingExporter        _exporter;
        private static readonly FileDialogFilter[] _fileFilters = new[]
        {
            new FileDialogFilter(CoreLoc.Regional.StrCSV, CoreLoc.Regional.StrCSVSuffix)
        };

        /// <summary>
        /// Constructor
        /// </summary>
        public ExportDrawingLogMenuItemViewModel(IStudioProjectViewModel pProjectViewModel, DrawingLogViewModel pDrawingLogViewModel)
        {
            _exporter          = pProjectViewModel.Project.DrawingsExporter;
            _projectViewModel  = pProjectViewModel;
            _drawingLog        = pDrawingLogViewModel;

            // These subscriptions are never removed in the shown code, so the project keeps this
            // menu item alive.
            _projectViewModel.Project.OnlineChanged += OnProjectIsOnlineChanged;
            _projectViewModel.Project.ProjectModulePermissionsProvider.PermissionsChanged += OnPermissionsChanged;
        }

        /// <summary>
        /// Determines if the menu item is visible
        /// </summary>
        public override bool IsVisible => true;

        /// <summary>
        /// Determines if the menu item is visible when it is disabled
        /// </summary>
        public override bool IsVisibleWhenDisabled => true;

        /// <summary>
        /// Determines if the menu item is checkable
        /// </summary>
        public override bool IsCheckable => false;

        /// <summary>
        /// The text of the menu item
        /// </summary>
        public override string Text => CoreLoc.Translated.StrExport;

        /// <summary>
        /// The icon of the menu item
        /// </summary>
        public override string Icon => "Resources/Studio/download<theme>.svg";

        /// <summary>
        /// The tooltip of the menu item
        /// </summary>
        public override string ToolTip => CoreLoc.Translated.StrExportLog;

        /// <summary>
        /// Returns whether the menu item can be executed in its current state
        /// </summary>
        protected override bool OnCanExecute(object arg)
        {
            // Export requires both an online project and the export permission.
            return _projectViewModel.Project.Online() && ((IDrawingPermissions)_projectViewModel.Project.ProjectModulePermissionsProvider.AllModulePermissions).ExportDrawingLog;
        }

        /// <summary>
        /// Executes the menu item operation
        /// </summary>
        protected override async void OnExecute(object arg)
        {
            // Permissions are rechecked here because they can change between the CanExecute
            // evaluation and the click.
            if (!((IDrawingPermissions)_projectViewModel.Project.ProjectModulePermissionsProvider.AllModulePermissions).ExportDrawingLog)
            {
                return;
            }
            // GetSaveDestination is passed as a callback, so the save dialog is shown only when
            // the exporter asks for a destination.
            var result = await _exporter.ExportDrawingLog(_drawingLog.ShowLatestVersionOnly, GetSaveDestination);

            if (result.Type == DrawingExportResponseType.Success)
            {
                // The folder containing the exported file is opened only on a completed export.
                // Other result types are still tracked below.
                Process.Start(Path.GetDirectoryName(result.Destination), string.Empty);
            }
            // The event name carries the result type, so cancelled and failed exports are tracked
            // as well.
            _projectViewModel.AnalyticsData.TrackEvent(AnalyticsCategory.Projects,  $"ExportLog{result.Type}");
        }

        private string GetSaveDestination()
        {
            // Example: a project "Tower" exported on 5 March 2024 at 14:07 gives "Tower - 05 Mar
            // 24 - 14_07 PM". Underscores replace the colon, which is not allowed in file names.
            var fileName = $"{_projectViewModel.Project.Info.Name} - { DateTime.Now:dd MMM yy '-' HH'_'mm tt}";
            var result = DialogService.ShowSaveFile(CoreLoc.Translated.StrSaveFileAs, fileName, _fileFilters);
            // Null signals to the exporter that the user cancelled the save dialog.
            return result.Result != BBDialogResult.OK ? null : result.Path;
        }

        /// <summary>
        /// Method that triggers when the project goes offline/online
        /// </summary>
        protected virtual void OnProjectIsOnlineChanged(object sender, System.EventArgs e)
        {
            // The online state may change on a background thread, so the change notification is
            // posted to the main thread.
            MainThreadInvoker.BeginInvoke((Action) (() => { Command.RaiseCanExecuteChanged(); }));
        }

        /// <summary>
        /// Method that triggers when the permissions change
        /// </summary>
        protected virtual void OnPermissionsChanged(object sender, System.EventArgs eventArgs)
        {
            // Unlike the online handler, this raises directly on the calling thread.
            Command.RaiseCanExecuteChanged();
        }
    }

    /// <summary>
    /// Open drawing menu item for the drawings tab editor
    /// </summary>
    public class OpenDrawingMenuItemViewModel : ADrawingMenuItemViewModel
    {
        private IDrawingNavigationManager _drawingsTab;
        /// <summary>
        /// Constructor
        /// </summary>
        public OpenDrawingMenuItemViewModel(IDrawingNavigationManager pDrawingsTab, IStudioProjectViewModel pProject, IStudioItemSelectionContext pSelectionContext)
        : base(pProject, pSelectionContext)
        {
            _drawingsTab = pDrawingsTab;
        }

        /// <summary>
        /// The text of the menu item
        /// </summary>
        public override string Text => CoreLoc.Translated.StrOpen;

        /// <summary>
        /// The icon of the menu item
        /// </summary>
        public override string Icon => "Resources/Studio/studio_drawings<theme>.svg";

        /// <summary>
        /// The tooltip of the menu item
        /// </summary>
        public override string ToolTip => CoreLoc.Translated.StrOpenTheFile;

        /// <summary>
        /// Determines if the menu item is visible when it is disabled
        /// </summary>
        public override bool IsVisibleWhenDisabled => true;

        /// <summary>
        /// Returns whether the menu item can be executed in its current state
        /// </summary>
        protected override bool OnCanExecute(object obj)
        {
            // Only drawing item view models count. Other selected items are ignored here and in
            // OnExecute.
            return Project.CanOpenSheets(GetSelectedDrawingItems().OfType<IDrawingItemViewModel>());
        }

        /// <summary>
        /// Executes the menu item operation
        /// </summary>
        protected override async void OnExecute(object obj)
        {
            // Yields so the menu command returns before sheets start opening.
            await Task.Yield();

            var items = GetSelectedDrawingItems();
            // Sheets are opened one at a time, in selection order, and each waits for the previous
            // one to finish.
            foreach (var vm in items.OfType<IDrawingItemViewModel>())
            {
                await Project.OpenSheet(vm.VersionInfo, _drawingsTab);
            }
        }
    }

    /// <summary>
    ///     A menu item to refresh drawings
    /// </summary>
    public class RefreshDrawingsMenuItemViewModel : AMenuItemViewModel
    {
        /// <summary>
        ///     Constructor
        /// </summary>
        public RefreshDrawingsMenuItemViewModel(IDrawingsActivityViewModel activity, IBBCommand command)
        {
            // Both arguments are required. A null throws immediately instead of failing later when
            // the menu is used.
            Activity = activity ?? throw new ArgumentNullException(nameof(activity));
            Command = command ?? throw new ArgumentNullException(nameof(command));
        }

        /// <summary>
        ///     Determines if the menu item is visible when it is disabled
        /// </summary>
        public override bool IsVisibleWhenDisabled => true;

        /// <summary>
        ///     The text of the menu item
        /// </summary>
        public override string Text => CoreLoc.Translated.StrFeatureRefresh;

        /// <summary>
        ///     The icon of the menu item
        /// </summary>
        public override string Icon => "Resources/Studio/refresh<theme>.svg";

        /// <summary>
        ///     The tooltip of the menu item
        /// </summary>
        public override string ToolTip => CoreLoc.Translated.StrFeatureRefresh;

        /// <summary>
        ///     The activity that this menu item is associated with
        /// </summary>
        public IDrawingsActivityViewModel Activity { get; }

        /// <summary>
        ///     The command executed by the menu item
        /// </summary>
        public override IBBCommand Command { get; }
    }

    /// <summary>
    /// Menu item to upload files to drawings
    /// </summary>
    public class UploadDrawingsMenuItemViewModel : ADrawingMenuItemViewModel
    {
        private const HttpStatusCode RATE_LIMITED = (HttpStatusCode) 429;

        /// <summary>
        /// Constructor
        /// </summary>
        public UploadDrawingsMenuItemViewModel(IStudioProjectViewModel pProject, IStudioItemSelectionContext selectionContext) 
            : base(pProject, selectionContext)
        {
            _uploader = pProject.Project.DrawingProvider.Uploader;
            AddProjectIsOnlineChangedHandler();
            AddPermissionsChangedHandler();
            _permissionsProvider = pProject.Project.ProjectModulePermissionsProvider;
            // Limit changes raise the same handler as permission changes, because UploadStatus is
            // part of OnCanExecute.
            _permissionsProvider.DrawingLimits.PropertyChanged += OnPermissionsChanged;
        }

        private readonly IDrawingUploader _uploader;
        private readonly IProjectModulePermissionsProvider _permissionsProvider;

        /// <summary>
        /// Determines if the menu item is visible when it is disabled
        /// </summary>
        public override bool IsVisibleWhenDisabled => false;

        /// <summary>
        /// The text of the menu item
        /// </summary>
        public override string Text => CoreLoc.Translated.StrUploadEllipsis;

        /// <summary>
        /// The icon of the menu item
        /// </summary>
        public override string Icon => "Resources/Studio/studio_upload<theme>.svg";

        /// <summary>
        /// Returns whether the menu item can be executed in its current state
        /// </summary>
        protected override bool OnCanExecute(object obj)
        {
            // All three conditions must hold. A missing project counts as offline.
            return _permissionsProvider.DrawingPermissions.Upload 
                && (Project.Project?.Online() ?? false) 
                && _permissionsProvider.DrawingLimits.UploadStatus != UploadLimitStatusEnum.Over;
        }
        private static readonly FileDialogFilter[] _fileFilters = new []
        {
            new FileDialogFilter(CoreLoc.Translated.StrPDFFiles, CoreLoc.Regional.StrPDFSuffix)
        };

        /// <summary>
        /// Executes the menu item operation
        /// </summary>
        protected override void OnExecute(object obj)
        {
            // The task is not awaited, so exceptions thrown inside OnExecuteAsync are not observed
            // by the caller.
            OnExecuteAsync(obj);
        }

        /// <summary>
        /// Async operation to open the file dialog and show upload progress
        /// </summary>
        protected async Task OnExecuteAsync(object obj)
        {
            // ApproachingLimit only warns, then continues to the file picker. AtLimit blocks the
            // upload entirely, which mirrors OnCanExecute disabling the item at OverLimit.
            switch (_permissionsProvider.DrawingLimits.UploadStatus)
            {
                case UploadLimitStatusEnum.Approaching:
                    DialogService.ShowModal(
                        new MessageBoxViewModel(
                            CoreLoc.Translated.StrAddDrawings, 
                            CoreLoc.Translated.StrApproachingLimit,
                            CoreLoc.Translated.StrContactAdminToIncreaseLimit, 
                            AlertButtons.Ok, AlertIcons.Warning));
                    break;
                case UploadLimitStatusEnum.Reached:
                    DialogService.ShowModal(
                        new MessageBoxViewModel(
                            CoreLoc.Translated.StrAddDrawings,
                            CoreLoc.Translated.StrReachedLimit,
                            CoreLoc.Translated.StrContactAdminToIncreaseLimit,
                            AlertIcons.Error, false, new[] { CoreLoc.Translated.StrClose }, null, null));
                    return;
            }

            var openFile = new OpenFilesViewModel(CoreLoc.Translated.StrUploadFiles, filters:_fileFilters);
            if (DialogService.ShowModal(openFile) != BBDialogResult.OK)
            {
                return;
            }

            var paths = openFile.GetPaths();
            // Each pass makes a fresh progress dialog and starts a fresh upload of the same
            // selected paths. The loop repeats only when the user accepts a retry after a
            // rate-limit or unrecognized error.
            while (true)
            {
                var progressViewModel = new ProgressViewModel(CoreLoc.Translated.StrUploadDrawings, false, false)
                {
                    Message = string.Format(CoreLoc.Translated.StrUploadingNFilesToN, paths.Length,
                        Project.Project?.Info?.Name)
                };

                var progress = new Progress<DrawingUploadEventArgs>(e =>
                {
                    // Sent/Size can briefly exceed 1 at the end of a file, so the value is capped
                    // at 100. For example, 150 of 120 bytes would give 125 and is shown as 100.
                    progressViewModel.Progress = Math.Min(100d * e.Sent / e.Size, 100d);
                    progressViewModel.SecondaryMessage = string.Format(CoreLoc.Translated.StrNOfN, e.FileIndex + 1,
                        e.FileCount);
                });

                // The upload starts before the progress dialog is shown, so the modal wait cannot
                // keep the upload from beginning. The dialog's cancellation token is the only way
                // to stop it.
                var uploadTask = _uploader.UploadFiles(paths, progress, progressViewModel.CancellationToken);
                var progressTask = DialogService.ShowModalAsync(progressViewModel);

                // If we finish first it's because we canceled out of the progress dialog
                if (await Task.WhenAny(uploadTask, progressTask) == progressTask)
                {
                    // We weren't able to cancel out of the upload fast enough
                    return;
                }

                // We need to close the progress manually otherwise it will be present for the next dialog
                progressViewModel.CloseProgress();

                // If we were canceled
                if (uploadTask.IsCanceled)
                {
                    return;
                }

                // Reaching here means the upload finished without a fault, so it succeeded.
                if (!uploadTask.IsFaulted)
                {
                    DialogService.ShowModal(
                        new MessageBoxViewModel(
                            CoreLoc.Translated.StrUploadDrawings,
                            CoreLoc.Translated.StrUploadSuccessful,
                            CoreLoc.Translated.StrDrawingsUploadSuccess,
                            pButtons:AlertButtons.Ok,
                            pCustomIconPath:"Resources/Studio/dialog_drawings<theme>.svg"));
                    return;
                }

                // The error is unwrapped from the task's AggregateException. When it is not an
                // HttpRequestResponseException, ex is null and the switch takes the default
                // branch.
                var ex = uploadTask.Exception?.GetInnerException<HttpRequestResponseException>();
                switch (ex?.StatusCode)
                {
                    // The server refused the upload because the drawing limit is reached. This
                    // shows the same dialog as the AtLimit case before the file picker, without a
                    // retry.
                    case HttpStatusCode.UpgradeRequired:
                        DialogService.ShowModal(
                            new MessageBoxViewModel(
                                CoreLoc.Translated.StrAddDrawings, 
                                CoreLoc.Translated.StrReachedLimit, 
                                CoreLoc.Translated.StrContactAdminToIncreaseLimit, 
                                AlertIcons.Error, false, new[] { CoreLoc.Translated.StrClose }, null, null));
                        return;
                    case HttpStatusCode.Forbidden:
                        DialogService.ShowModal(
                            new MessageBoxViewModel(
                                CoreLoc.Translated.StrUploadDrawings,
                                CoreLoc.Translated.StrPermissionDenied,
                                CoreLoc.Translated.StrDrawingsUploadPermissionError,
                                AlertButtons.Ok, AlertIcons.Error));
                        return;
                    // 429 has no named HttpStatusCode member in this framework, so it is declared
                    // as a cast constant.
                    case RATE_LIMITED:
                        var rateLimitDialog = new MessageBoxViewModel(
                            CoreLoc.Translated.StrUploadDrawings,
                            CoreLoc.Translated.StrErrorUploading,
                            CoreLoc.Translated.StrRateLimit, 
                            AlertIcons.Error, 
                            pDefaultResult:BBDialogResult.Accept, 
                            pButtonResults: new[] { BBDialogResult.Accept, BBDialogResult.Cancel});
                        if (DialogService.ShowModal(rateLimitDialog) == BBDialogResult.Accept)
                        {
                            continue;
                        }

                        return;
                    default:
                        var defaultDialog = new MessageBoxViewModel(
                            CoreLoc.Translated.StrUploadDrawings,
                            CoreLoc.Translated.StrErrorUploading,
                            CoreLoc.Translated.StrServerUnresponsive, 
                            AlertIcons.Error, 
                            pDefaultResult:BBDialogResult.Accept, 
                            pButtonResults: new[] { BBDialogResult.Accept, BBDialogResult.Cancel});
                        if (DialogService.ShowModal(defaultDialog) == BBDialogResult.Accept)
                        {
                            continue;
                        }

                        // Leaves the switch only. The break after the switch then leaves the loop
                        // and falls through to the lost-connection handling.
                        break;
                }

                break;
            }

            // This is reached only after the user declines a retry for an unrecognized upload
            // error. Rate-limit declines, success, cancellation, permission errors and limit
            // errors all return earlier.
            await Project.LostConnection();
        }
    }
}
