/*
 * Builds the application's dialog service at startup and tells it which WPF view to create for
 * each dialog view model. Initialize creates one CompositeDialogService from the host's invoker
 * and parent window. It installs that service as the ViewModel default, sets a main-thread
 * invoker, and then fills the service's WPF part with view-model-to-view factories. Each mapping
 * is a Register call keyed by the view model type, and its lambda builds a fresh view only when
 * invoked. Several view models share one view class, so a view type can appear under more than one
 * key.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.Measurements;
using Mirilix.Revu.ViewModel.Core.Progress;
using Mirilix.Revu.ViewModel.Core.RevuSignIn;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.Dialogs.BatchMatch;
using Mirilix.Windows.Dialogs.BatchSign;
using Mirilix.Windows.Dialogs.BatchSummary;
using Mirilix.Windows.Dialogs.CompareDocuments;
using Mirilix.Windows.Dialogs.Layers;
using Mirilix.Windows.Dialogs.Markup.Column;
using Mirilix.Windows.Dialogs.Markup.Filter;
using Mirilix.Windows.Dialogs.OverlayPages;
using Mirilix.Windows.Dialogs.PagesManagement;
using Mirilix.Windows.Dialogs.PreferencePanels;
using Mirilix.Windows.Dialogs.Preferences;
using Mirilix.Windows.Dialogs.SlipSheet;
using Mirilix.Windows.Dialogs.Studio;
using Mirilix.Windows.Dialogs.TestDialogs;
using Mirilix.Windows.Dialogs.ToolSet;
using Mirilix.Windows.Printing;
using Mirilix.Windows.Tabs.Studio;
using Mirilix.Windows.UI.Revu.DialogService;
using Mirilix.Windows.UI.WPF.Controls;
using Mirilix.Windows.User.FeatureElements;

namespace Mirilix.Windows
{
    using Redline = Mirilix.Framework.Redline;

    /// <summary>
    /// Holds no state of its own; everything it sets up lives in the CompositeDialogService and in
    /// the ViewModel defaults it configures.
    /// </summary>
    public static class DialogServiceRegistration
    {
        /// <summary>
        /// Creates the service and populates it in one pass. Each call builds a new
        /// CompositeDialogService, hands it to ViewModel and registers the full mapping set on that
        /// new instance.
        /// </summary>
        public static void Initialize()
        {
            // Redline.Core is read with the null-conditional operator. If Core is null, both the
            // invoker and the parent window passed here are null, and this line does not throw.
            var dialogService = new CompositeDialogService(Redline.Core?.GetInvoker(), Redline.Core?.ParentWindow);
            // Installs the composite as the default before any mapping exists. The mappings are
            // added a few lines later to its Wpf member, so they can be reached through this
            // default once Initialize returns.
            ViewModel.SetDefaultDialogService(dialogService);
            // The main-thread invoker is fetched from Redline.Core a second time rather than
            // reusing the value given to the constructor. It too is null when Core is null.
            ViewModel.SetDefaultMainThreadInvoker(Redline.Core?.GetInvoker());
            // Wpf exposes the WPF side of the composite. The registrations made on it below are
            // what let the service find a view for each listed view model.
            var wpfService = dialogService.Wpf;
            // Must come after the service is constructed, because it needs the Wpf member. Running
            // it after the defaults are set causes no gap, since nothing in Initialize shows a
            // dialog in between.
            RegisterWpfViewMappings(wpfService);
        }

        /// <summary>
        /// Each line pairs a view model type, given as the generic argument, with a parameterless
        /// factory for its view. Some names are fully qualified even though their namespace is
        /// imported; both forms name the same type. Adding a dialog means adding one Register line
        /// here. The factory should construct with new, as every lambda here does, so each
        /// invocation yields its own view.
        /// </summary>
        private static void RegisterWpfViewMappings(WpfDialogService wpf)
        {
            // The lambdas are not run here. A view object is created only when the service invokes
            // the factory, so registering this long list constructs no windows.
            wpf.Register<BookmarkPropertiesViewModel>(() => new Mirilix.Windows.Dialogs.Bookmarks.DialogBookmarkProperties());

            wpf.Register<Mirilix.Windows.Dialogs.Bookmarks.DialogExportBookmarksViewModel>(() => new Mirilix.Windows.Dialogs.Bookmarks.DialogExportBookmarks());
            // The generic prompt view models for message, single-line input and multiline input
            // map to the BBMessageBox, BBInputBox and BBMultilineInputBox views. These are the
            // views used when such prompts go through the default service.
            wpf.Register<MessageBoxViewModel>(() => new BBMessageBox());
            wpf.Register<Mirilix.Windows.Dialogs.OCR.DialogDocOCROptionsViewModel>(() => new Mirilix.Windows.OCR.DialogDocOCROptions());
            wpf.Register<InputBoxViewModel>(() => new BBInputBox());
            wpf.Register<MultilineInputBoxViewModel>(() => new BBMultilineInputBox());
            // The compare and overlay step-two view models share the same view class. Each factory
            // still constructs its own instance, so the two flows never share a window object, but
            // any change to DialogBatchCompareOverlayStepTwo must suit both view models.
            wpf.Register<BatchCompareStepTwoViewModel>(() => new Mirilix.Windows.Dialogs.BatchMatch.DialogBatchCompareOverlayStepTwo());
            wpf.Register<BatchOverlayStepTwoViewModel>(() => new Mirilix.Windows.Dialogs.BatchMatch.DialogBatchCompareOverlayStepTwo());
            wpf.Register<BatchSlipSheetStepTwoViewModel>(() => new DialogBatchSlipSheetStepTwo());
            wpf.Register<SetsSlipSheetViewModel>(() => new Mirilix.Windows.Dialogs.SlipSheet.DialogSetsSlipSheet());
            wpf.Register<DialogBatchPageMatchBaseViewModel>(() => new Mirilix.Windows.Dialogs.BatchMatch.DialogBatchPageMatchBase());
            wpf.Register<BatchMatchAdvancedViewModel>(() => new Mirilix.Windows.Dialogs.BatchMatch.DialogBatchMatchAdvanced());
            wpf.Register<BatchMatchSummaryExtractViewModel>(() => new Mirilix.Windows.Dialogs.BatchMatch.DialogBatchMatchSummaryExtract());
            wpf.Register<BatchMatchSummaryViewModel>(() => new Mirilix.Windows.Dialogs.BatchMatch.DialogBatchMatchSummary());
            wpf.Register<DialogDeletePagesViewModel>(() => new Mirilix.Windows.Dialogs.PagesManagement.DialogDeletePages());
            wpf.Register<DialogCreateHyperlinksViewModel>(() => new Mirilix.Windows.Dialogs.PagesManagement.DialogCreateHyperlinks());
            wpf.Register<DialogAutoLabelPagesViewModel>(() => new Mirilix.Windows.Dialogs.PagesManagement.DialogAutoLabelPages());
            wpf.Register<DialogCreateBookmarksViewModel>(() => new Mirilix.Windows.Dialogs.PagesManagement.DialogCreateBookmarks());
            wpf.Register<DialogEditDMSViewModel>(() => new DialogEditDMS());
            wpf.Register<DialogEditFavoritesViewModel>(() => new DialogEditFavorites());
            // DialogProgressViewModel and ProgressViewModel both resolve to DialogProgress.
            // Changes to that view must work with whichever of the two it is given.
            wpf.Register<DialogProgressViewModel>(() => new DialogProgress());
            wpf.Register<ProgressViewModel>(() => new DialogProgress());
            wpf.Register<BatchSignSummaryViewModel>(() => new Mirilix.Windows.Dialogs.BatchSign.BatchSignSummary());
            wpf.Register<DialogPageNumberingViewModel>(() => new Mirilix.Windows.Dialogs.PagesManagement.DialogPageNumbering());
            wpf.Register<DialogDocumentPropertiesViewModel>(() => new DialogDocumentProperties());
            wpf.Register<DialogExtractPagesViewModel>(() => new Mirilix.Windows.Dialogs.PagesManagement.DialogExtractPages());
            wpf.Register<BatchSignViewModel>(() => new Mirilix.Windows.Dialogs.BatchSign.BatchSignFilesPage());
            wpf.Register<DialogBatchRotatePagesViewModel>(() => new Mirilix.Windows.Dialogs.PagesManagement.DialogBatchRotatePages());
            wpf.Register<FlattenMarkupsViewModel>(() => new Mirilix.Windows.Dialogs.PagesManagement.DialogFlattenMarkups());
            wpf.Register<BatchSummaryViewModel>(() => new Mirilix.Windows.Dialogs.BatchSummary.DialogBatchSummary());
            wpf.Register<Mirilix.Windows.Dialogs.Actions.ActionsViewModel>(() => new Mirilix.Windows.Dialogs.Actions.DialogActions());
            wpf.Register<BatchSummaryOptionsPageViewModel>(() => new Mirilix.Windows.Dialogs.BatchSummary.BatchSummaryOptionsPage());
            wpf.Register<KeyboardShortcutMappingViewModel>(() => new Mirilix.Windows.Dialogs.KeyboardShortcuts.DialogCustomKeyboardShortcuts());
            wpf.Register<CleanseContentViewModel>(() => new Mirilix.Windows.Dialogs.PagesManagement.DialogCleanseContent());
            wpf.Register<DialogSplitDocumentsViewModel>(() => new Mirilix.Windows.Dialogs.PagesManagement.DialogSplitDocuments());
            wpf.Register<InsertFromScannerViewModel>(() => new Mirilix.Windows.Dialogs.PagesManagement.DialogInsertFromScanner());
            wpf.Register<DialogChangeSecurityViewModel>(() => new DialogChangeSecurity());
            wpf.Register<CalibrateViewModel>(() => new DialogCalibrate());
            wpf.Register<PrintViewModel>(() => new DialogPrint());
            wpf.Register<DialogSharePointPreferencesViewModel>(() => new Mirilix.Windows.Dialogs.Preferences.DialogSharePointPreferences());
            wpf.Register<StampPropertiesViewModel>(() => new Mirilix.Windows.Dialogs.Stamp.DialogStampProperties());
            wpf.Register<CreateStampViewModel>(() => new Mirilix.Windows.Dialogs.Stamp.DialogCreateStamp());
            wpf.Register<ApplyStampViewModel>(() => new Mirilix.Windows.Dialogs.PagesManagement.DialogStamp());
            wpf.Register<DialogPreferencesViewModel>(() => new Mirilix.Windows.Dialogs.Preferences.DialogPreferences());
            wpf.Register<DialogInsertBlankPageViewModel>(() => new Mirilix.Windows.Dialogs.PagesManagement.DialogInsertBlankPage());
            wpf.Register<Mirilix.Windows.Dialogs.PagesManagement.HeaderFooter.DialogDateFormatViewModel>(() => new Mirilix.Windows.Dialogs.PagesManagement.HeaderFooter.DialogDateFormat());
            wpf.Register<Mirilix.Windows.Dialogs.Bookmarks.DialogCSVSettingsViewModel>(() => new Mirilix.Windows.Dialogs.Bookmarks.DialogCSVSettings());
            wpf.Register<DialogReduceFileSizeSimpleViewModel>(() => new Mirilix.Windows.Dialogs.DialogReduceFileSizeSimple());
            wpf.Register<DialogTagFieldEditorViewModel>(() => new DialogTagFieldEditor());
            wpf.Register<DialogBatchSignAndSealViewModel>(() => new Mirilix.Windows.Dialogs.BatchSign.DialogBatchSignSetupBatchPage());
            wpf.Register<DialogRecoverDocumentsViewModel>(() => new Mirilix.Windows.Dialogs.DialogRecoverDocuments());
            wpf.Register<DialogCropPagesFileSelectorViewModel>(() => new Mirilix.Windows.Dialogs.PagesManagement.DialogCropPagesFileSelector());
            // This key and its view are written with a shortened Windows.Tabs.PageSet prefix
            // rather than the full Mirilix form used elsewhere.
            wpf.Register<Windows.Tabs.PageSet.DialogNewCategoryViewModel>(() => new Windows.Tabs.PageSet.DialogNewCategory());
            wpf.Register<DialogBatchErrorSummaryViewModel>(() => new Mirilix.Windows.Dialogs.PagesManagement.DialogBatchErrorSummary());
            wpf.Register<Mirilix.Revu.ViewModel.Core.Layers.CreateNewLayerDialogViewModel>(() => new Mirilix.Windows.Dialogs.Layers.DialogCreateNewLayer());
            wpf.Register<DialogEULAViewModel>(() => new Mirilix.Windows.Dialogs.DialogEULA());
            // Long registrations are split over two lines only for width. The view model comes
            // from a ViewModel.Core namespace and the view from Windows.Dialogs, the same split
            // seen through most of the list.
            wpf.Register<Mirilix.Revu.ViewModel.Core.CompareDocuments.DialogCompareReportPDFViewModel>(
                () => new Mirilix.Windows.Dialogs.CompareDocuments.DialogCompareReportPDF());
            wpf.Register<Mirilix.Windows.Dialogs.InAppUpdates.AppUpdateNotesViewModel>(
                () => new  Mirilix.Windows.Dialogs.DialogAppUpdateNotes());
            wpf.Register<Mirilix.Windows.Dialogs.InAppUpdates.AppUpdateReleaseNotesViewModel>(
                () => new Mirilix.Windows.Dialogs.InAppUpdates.AppUpdateReleaseNotesWindow());
            // OpenFilesViewModel is named with its full namespace although
            // Mirilix.Revu.ViewModel.Core is imported at the top. Both spellings refer to the same
            // key type.
            wpf.Register<Mirilix.Revu.ViewModel.Core.OpenFilesViewModel>(() => new OpenFilesWindow());

            // ToolSetScaleViewModel and ScaleNotSetViewModel both produce ScaleNotSetDialog, so
            // that dialog has to handle either view model as its data.
            wpf.Register<Mirilix.Revu.ViewModel.Core.Measurements.ToolSetScaleViewModel>(() => new Mirilix.Windows.Dialogs.Measurements.ScaleNotSetDialog());
            wpf.Register<Mirilix.Revu.ViewModel.Core.Measurements.ScaleNotSetViewModel>(() => new Mirilix.Windows.Dialogs.Measurements.ScaleNotSetDialog());
            // The measurement totals view model maps to a detached dialog view. It is keyed by the
            // short name brought in by the Measurements using directive.
            wpf.Register<MeasurementTotalsViewModel>(() => new Mirilix.Windows.Dialogs.Measurements.MeasurementTotalsDetachedDialog());
            wpf.Register<Mirilix.Windows.Dialogs.Markup.Filter.DialogCustomFilterViewModel>(() => new DialogCustomFilterNew());
            wpf.Register<Mirilix.Windows.Dialogs.PagesManagement.DialogApplyToPagesViewModel>(() => new DialogApplyToPages());
            wpf.Register<ToolsetUploadConfirmationViewModel>(() => new DialogToolsetUploadConfirmation());
            wpf.Register<ToolSetsManageViewModel>(() => new DialogToolSetsManage());
            wpf.Register<Mirilix.Revu.ViewModel.Core.SequenceViewModel>(() => new Mirilix.Windows.Dialogs.DialogSequence());
            wpf.Register<PunchToolSetImportHelpViewModel>(() => new DialogPunchToolSetImportHelp());
            wpf.Register<ToolSetsAddViewModel>(() => new DialogToolSetsAdd());
            wpf.Register<ToolSetsEditViewModel>(() => new DialogToolSetsEdit());
            wpf.Register<ToolSetManageColumnsViewModel>(() => new DialogToolSetColumnManagement());
            wpf.Register<ToolChestSettingsViewModel>(() => new DialogToolChestSettings());
            wpf.Register<ToolSetAddPunchItemViewModel>(() => new DialogToolSetAddPunchItem());
            wpf.Register<OffsetViewModel>(() => new DialogOffset());
            wpf.Register<LayersAddViewModel>(() => new DialogAddLayers());
            wpf.Register<LayerEditViewModel>(() => new DialogLayerEdit());
            wpf.Register<LayerDefaultsViewModel>(() => new DialogLayerDefaults());
            wpf.Register<CompareDocumentsViewModel>(() => new DialogCompareDocumentsWpf());
            wpf.Register<CompareDocumentsSettingsViewModel>(() => new DialogCompareDocumentsSettingsWpf());
            wpf.Register<DialogShareFileViewModel>(() => new DialogShareFile());
            wpf.Register<DialogTranslateMarkupsWpfViewModel>(() => new DialogTranslateMarkupsWpf());
            wpf.Register<DialogManageColumnsV2ViewModel>(() => new Mirilix.Windows.Dialogs.Markup.Column.DialogManageColumnsV2());
            wpf.Register<DialogCustomColumnAddOrEditViewModel>(() => new Mirilix.Windows.Dialogs.Markup.Column.DialogCustomColumnAddOrEdit());
            wpf.Register<Mirilix.Windows.Dialogs.MachineLicense.DialogMachineLicenseViewModel>(() => new Mirilix.Windows.Dialogs.MachineLicense.DialogMachineLicense());
            // Not every mapped view is named as a dialog. PopoverControl is registered exactly
            // like the windows, so the service receives whatever object the factory returns.
            wpf.Register<Mirilix.Windows.Popover.PopoverViewModel>(() => new Mirilix.Windows.Popover.PopoverControl());
            wpf.Register<AddExistingBTAVM>(() => new DialogAddExistingBTA());
            // The sign-in and modal web view models come from ViewModel.Core.Studio.Dialogs, while
            // their views live under Tabs.Studio.Dialogs. Keys and views do not need to share a
            // namespace.
            wpf.Register<Mirilix.Revu.ViewModel.Core.Studio.Dialogs.DialogSignInWebViewModel>(() => new Mirilix.Windows.Tabs.Studio.Dialogs.DialogSignInWebView());
            wpf.Register<Mirilix.Revu.ViewModel.Core.Studio.Dialogs.ModalWebViewModel>(() => new Mirilix.Windows.Tabs.Studio.Dialogs.ModalWebView());
            wpf.Register<DialogHeaderFooterFileSelectorViewModel>(
                () => new Mirilix.Windows.Dialogs.PagesManagement.DialogHeaderFooterFileSelector());
            wpf.Register<DialogAnnotationBombardmentFileSelectorViewModel>(
                () => new Mirilix.Windows.Dialogs.TestDialogs.DialogAnnotationBombardmentFileSelector());
            // These Studio view models come from yet another root,
            // Mirilix.Core.Application.ViewModels. Registration depends only on the type passed as
            // the generic argument, not on where it is declared.
            wpf.Register<Mirilix.Core.Application.ViewModels.Studio.DialogOfflineLoginViewModel>(
                () => new Mirilix.Windows.Dialogs.PreferencePanels.Studio.DialogLoginOffline());
            wpf.Register<Mirilix.Core.Application.ViewModels.Studio.OfflineAccessViewModel>(
                () => new Mirilix.Windows.Dialogs.PreferencePanels.Studio.DialogCreateOfflinePIN());
            wpf.Register<Mirilix.Windows.Dialogs.PagesManagement.DialogUploadFileSelectorViewModel>(
                () => new Mirilix.Windows.Dialogs.PagesManagement.DialogUploadFileSelector());
            wpf.Register<Mirilix.Windows.Tabs.Studio.Dialogs.DialogEditServerConfigViewModel>(
                () => new Mirilix.Windows.Tabs.Studio.Dialogs.DialogEditServerConfig());
            wpf.Register<Mirilix.Revu.ViewModel.Core.Studio.Dialogs.SelectProjectItemsViewModel>(
                () => new Mirilix.Windows.Dialogs.Studio.SelectProjectItemsWindow());
            wpf.Register<Mirilix.Core.Application.ViewModels.Studio.AttendeeMultiInvitationViewModel>(
                () => new Mirilix.Windows.Tabs.Studio.Dialogs.DialogInviteMulti());
            wpf.Register<Mirilix.Core.Application.ViewModels.Studio.DenyUsersViewModel>(
                () => new Mirilix.Windows.Tabs.Studio.Dialogs.DialogDenyUsers());
            wpf.Register<Mirilix.Windows.Tabs.Studio.Dialogs.DialogCreateSessionWpfViewModel>(
                () => new Mirilix.Windows.Tabs.Studio.Dialogs.DialogCreateSessionWpf());
            wpf.Register<ProjectDocumentPropertiesV2ViewModel>(
                () => new Mirilix.Windows.Dialogs.Studio.DialogProjectDocumentProperties());
            wpf.Register<Mirilix.Core.Application.ViewModels.Studio.SessionDocumentPropertiesV2ViewModel>(
                () => new Mirilix.Windows.Dialogs.Studio.DialogSessionDocumentProperties());
            // RevuSignInViewModel is resolved through the RevuSignIn using directive, while its
            // window is written with its full name.
            wpf.Register<RevuSignInViewModel>(
                () => new Mirilix.Windows.Dialogs.RevuSignIn.RevuSignInWindow());
            // This is the last mapping. A view model without an entry in this list has no WPF view
            // registered by this method.
            wpf.Register<Mirilix.Revu.ViewModel.Core.WebViewWindowViewModel>(
                () => new Mirilix.Windows.Tabs.Studio.Dialogs.WebViewWindowView());
        }
    }
}
