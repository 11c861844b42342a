/*
 * Builds one composite dialog service and makes it the view-model layer's default dialog service,
 * also setting the default main-thread invoker. It then fills that service's Wpf registry with one
 * entry per view model type. Each entry pairs a view model type with a parameterless lambda that
 * constructs a new dialog, window or page. No view is created here, because a lambda body runs
 * only when something invokes it. The method keeps no state of its own, so everything it sets up
 * is held by the ViewModel defaults and by the service object.
 */
using System;

using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.Dialogs.Announcements;
using Mirilix.Windows.Dialogs.BatchMatch;
using Mirilix.Windows.Dialogs.BatchSign;
using Mirilix.Windows.Dialogs.BatchSummary;
using Mirilix.Windows.Dialogs.Bookmarks;
using Mirilix.Windows.Dialogs.CompareDocuments;
using Mirilix.Windows.Dialogs.InAppUpdates;
using Mirilix.Windows.Dialogs.KeyboardShortcuts;
using Mirilix.Windows.Dialogs.Layers;
using Mirilix.Windows.Dialogs.Measurements;
using Mirilix.Windows.Dialogs.Markup.Filter;
using Mirilix.Windows.Dialogs.PagesManagement;
using Mirilix.Windows.Dialogs.PagesManagement.HeaderFooter;
using Mirilix.Windows.Dialogs.Preferences;
using Mirilix.Windows.Dialogs.PreferencePanels;
using Mirilix.Windows.Dialogs.PreferencePanels.Studio;
using Mirilix.Windows.Dialogs.SlipSheet;
using Mirilix.Windows.Dialogs.Stamp;
using Mirilix.Windows.Dialogs.Studio;
using Mirilix.Windows.Dialogs.TestDialogs;
using Mirilix.Windows.Dialogs.ToolSet;
using Mirilix.Windows.Printing;
using Mirilix.Windows.Tabs.PageSet;
using Mirilix.Windows.Tabs.Studio.Dialogs;
using Mirilix.Windows.UI.Revu.DialogService;
using Mirilix.Windows.UI.WPF.Controls;
using Mirilix.Windows.User.FeatureElements;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Revu.ViewModel.Core.CompareDocuments;
using Mirilix.Revu.ViewModel.Core.Layers;
using Mirilix.Revu.ViewModel.Core.Measurements;
using Mirilix.Revu.ViewModel.Core.Stamps;
using Mirilix.Revu.ViewModel.Core.Studio.Dialogs;

namespace Mirilix.Windows
{
	/// <summary>
	/// Static and stateless: each call to Initialize builds a separate CompositeDialogService with
	/// its own registrations and hands that new object to the same two ViewModel setters.
	/// </summary>
	public static class DialogServiceRegistration
	{
		public static void Initialize()
		{
			// Register Wpf dialogs for WPF view model support
			var wpf = new CompositeDialogService(Redline.Core?.GetInvoker(), Redline.Core?.ParentWindow);
			// The service becomes the default before any view model type is registered on it. All
			// the Register calls below go to this same local instance.
			ViewModel.SetDefaultDialogService(wpf);
			// GetInvoker is called a second time here instead of reusing the value passed to the
			// constructor, so the default invoker is whatever this second call returns.
			ViewModel.SetDefaultMainThreadInvoker(Redline.Core?.GetInvoker());
			
			// The type argument is the view model type and the lambda builds its view. Because
			// each invocation runs new, every invocation yields its own view object and none is
			// shared between invocations.
			wpf.Wpf.Register<BookmarkPropertiesViewModel>(() => new DialogBookmarkProperties());
			wpf.Wpf.Register<DialogExportBookmarksViewModel>(() => new DialogExportBookmarks());
			wpf.Wpf.Register<MessageBoxViewModel>(() => new BBMessageBox());
			wpf.Wpf.Register<InputBoxViewModel>(() => new BBInputBox());
			wpf.Wpf.Register<MultilineInputBoxViewModel>(() => new BBMultilineInputBox());

			// This entry and the next map two different view model types to the same
			// DialogBatchCompareOverlayStepTwo view, so either view model gets that dialog.
			wpf.Wpf.Register<BatchCompareStepTwoViewModel>(() => new DialogBatchCompareOverlayStepTwo());
			// This qualified name resolves under the enclosing Mirilix.Windows namespace, because
			// Mirilix.Windows.Dialogs.OverlayPages is not among the using directives.
			wpf.Wpf.Register<Dialogs.OverlayPages.BatchOverlayStepTwoViewModel>(() => new DialogBatchCompareOverlayStepTwo());
			wpf.Wpf.Register<BatchSlipSheetStepTwoViewModel>(() => new DialogBatchSlipSheetStepTwo());
			wpf.Wpf.Register<SetsSlipSheetViewModel>(() => new DialogSetsSlipSheet());
			wpf.Wpf.Register<DialogBatchPageMatchBaseViewModel>(() => new DialogBatchPageMatchBase());
			wpf.Wpf.Register<BatchMatchAdvancedViewModel>(() => new DialogBatchMatchAdvanced());
			wpf.Wpf.Register<BatchMatchSummaryExtractViewModel>(() => new DialogBatchMatchSummaryExtract());
			wpf.Wpf.Register<BatchMatchSummaryViewModel>(() => new DialogBatchMatchSummary());
			wpf.Wpf.Register<DialogDeletePagesViewModel>(() => new DialogDeletePages());
			wpf.Wpf.Register<DialogCreateHyperlinksViewModel>(() => new DialogCreateHyperlinks());
			wpf.Wpf.Register<DialogAutoLabelPagesViewModel>(() => new DialogAutoLabelPages());
			wpf.Wpf.Register<DialogCreateBookmarksViewModel>(() => new DialogCreateBookmarks());
			wpf.Wpf.Register<DialogEditDMSViewModel>(() => new DialogEditDMS());
			wpf.Wpf.Register<DialogEditFavoritesViewModel>(() => new DialogEditFavorites());
			// This entry and the next map two view model types, DialogProgressViewModel and the
			// qualified ProgressViewModel, to the same DialogProgress view.
			wpf.Wpf.Register<DialogProgressViewModel>(() => new DialogProgress());
			wpf.Wpf.Register<Revu.ViewModel.Core.Progress.ProgressViewModel>(() => new DialogProgress());
			wpf.Wpf.Register<BatchSignSummaryViewModel>(() => new BatchSignSummary());
			wpf.Wpf.Register<DialogPageNumberingViewModel>(() => new DialogPageNumbering());
			wpf.Wpf.Register<DialogDocumentPropertiesViewModel>(() => new DialogDocumentProperties());
			wpf.Wpf.Register<DialogExtractPagesViewModel>(() => new DialogExtractPages());
			wpf.Wpf.Register<BatchSignViewModel>(() => new BatchSignFilesPage());
			wpf.Wpf.Register<DialogBatchRotatePagesViewModel>(() => new DialogBatchRotatePages());
			wpf.Wpf.Register<FlattenMarkupsViewModel>(() => new DialogFlattenMarkups());
			wpf.Wpf.Register<BatchSummaryViewModel>(() => new DialogBatchSummary());
			wpf.Wpf.Register<BatchSummaryOptionsPageViewModel>(() => new BatchSummaryOptionsPage());
			wpf.Wpf.Register<KeyboardShortcutMappingViewModel>(() => new DialogCustomKeyboardShortcuts());
			wpf.Wpf.Register<CleanseContentViewModel>(() => new DialogCleanseContent());
			wpf.Wpf.Register<DialogSplitDocumentsViewModel>(() => new DialogSplitDocuments());
			wpf.Wpf.Register<InsertFromScannerViewModel>(() => new DialogInsertFromScanner());
			wpf.Wpf.Register<DialogChangeSecurityViewModel>(() => new DialogChangeSecurity());
			wpf.Wpf.Register<CalibrateViewModel>(() => new DialogCalibrate());
			wpf.Wpf.Register<PrintViewModel>(() => new DialogPrint());
			wpf.Wpf.Register<DialogSharePointPreferencesViewModel>(() => new DialogSharePointPreferences());
			wpf.Wpf.Register<StampPropertiesViewModel>(() => new DialogStampProperties());
			wpf.Wpf.Register<CreateStampViewModel>(() => new DialogCreateStamp());
			wpf.Wpf.Register<ApplyStampViewModel>(() => new DialogStamp());
			wpf.Wpf.Register<DialogPreferencesViewModel>(() => new DialogPreferences());
			wpf.Wpf.Register<DialogInsertBlankPageViewModel>(() => new DialogInsertBlankPage());
			wpf.Wpf.Register<DialogDateFormatViewModel>(() => new DialogDateFormat());
			wpf.Wpf.Register<DialogCSVSettingsViewModel>(() => new DialogCSVSettings());
			wpf.Wpf.Register<DialogReduceFileSizeSimpleViewModel>(() => new DialogReduceFileSizeSimple());
			wpf.Wpf.Register<DialogTagFieldEditorViewModel>(() => new DialogTagFieldEditor());
			wpf.Wpf.Register<DialogBatchSignAndSealViewModel>(() => new DialogBatchSignSetupBatchPage());
			wpf.Wpf.Register<DialogRecoverDocumentsViewModel>(() => new DialogRecoverDocuments());
			wpf.Wpf.Register<DialogCropPagesFileSelectorViewModel>(() => new DialogCropPagesFileSelector());
			wpf.Wpf.Register<DialogNewCategoryViewModel>(() => new DialogNewCategory());
			wpf.Wpf.Register<DialogBatchErrorSummaryViewModel>(() => new DialogBatchErrorSummary());
			wpf.Wpf.Register<CreateNewLayerDialogViewModel>(() => new DialogCreateNewLayer());
			wpf.Wpf.Register<DialogEULAViewModel>(() => new DialogEULA());
			wpf.Wpf.Register<DialogCompareReportPDFViewModel>(() => new DialogCompareReportPDF());
			wpf.Wpf.Register<AppUpdateNotesViewModel>(() => new DialogAppUpdateNotes());
			wpf.Wpf.Register<OpenFilesViewModel>(() => new OpenFilesWindow());
			// Both ToolSetScaleViewModel and ScaleNotSetViewModel map to ScaleNotSetDialog, so the
			// two scale-related view models share one view.
			wpf.Wpf.Register<ToolSetScaleViewModel>(() => new ScaleNotSetDialog());
			wpf.Wpf.Register<ScaleNotSetViewModel>(() => new ScaleNotSetDialog());
			wpf.Wpf.Register<MeasurementTotalsViewModel>(() => new MeasurementTotalsDetachedDialog());
			// The view paired here is DialogCustomFilterNew, not a class named after the view
			// model, so changing the filter dialog means editing that class.
			wpf.Wpf.Register<DialogCustomFilterViewModel>(() => new DialogCustomFilterNew());
			
			wpf.Wpf.Register<DialogApplyToPagesViewModel>(() => new DialogApplyToPages());
			wpf.Wpf.Register<AnnouncementViewModel>(() => new DialogAnnouncement());
			wpf.Wpf.Register<ToolsetUploadConfirmationViewModel>(() => new DialogToolsetUploadConfirmation());
			wpf.Wpf.Register<OffsetViewModel>(() => new DialogOffset());

			wpf.Wpf.Register<LayersAddViewModel>(() => new DialogAddLayers());
			wpf.Wpf.Register<LayerEditViewModel>(() => new DialogLayerEdit());
			wpf.Wpf.Register<LayerDefaultsViewModel>(() => new DialogLayerDefaults());

			// Compare Documents Dialog Model Registration
			wpf.Wpf.Register<CompareDocumentsViewModel>(() => new DialogCompareDocumentsWpf());
			wpf.Wpf.Register<CompareDocumentsSettingsViewModel>(() => new DialogCompareDocumentsSettingsWpf());

			// Studio WPF dialogs
			wpf.Wpf.Register<ModalBrowserViewModel>(() => new Tabs.Studio.Dialogs.ModalBrowserView());
			wpf.Wpf.Register<DialogSignInWebViewModel>(() => new DialogSignInWebView());
			wpf.Wpf.Register<ModalWebViewModel>(() => new Tabs.Studio.Dialogs.ModalWebView());
			
			// Test dialogs
			wpf.Wpf.Register<DialogHeaderFooterFileSelectorViewModel>(() => new DialogHeaderFooterFileSelector());
			wpf.Wpf.Register<DialogAnnotationBombardmentFileSelectorViewModel>(() => new DialogAnnotationBombardmentFileSelector());

			// Offline access
			wpf.Wpf.Register<DialogOfflineLoginViewModel>(() => new DialogLoginOffline());
			// OfflineAccessViewModel maps to DialogCreateOfflinePIN, while the login view model
			// just above maps to DialogLoginOffline.
			wpf.Wpf.Register<OfflineAccessViewModel>(() => new DialogCreateOfflinePIN());
			
			// Studio WPF dialogs
			wpf.Wpf.Register<DialogUploadFileSelectorViewModel>(() => new DialogUploadFileSelector());
			wpf.Wpf.Register<DialogEditServerConfigViewModel>(() => new DialogEditServerConfig());
			wpf.Wpf.Register<SelectProjectItemsViewModel>(() => new SelectProjectItemsWindow());
			wpf.Wpf.Register<AttendeeMultiInvitationViewModel>(() => new DialogInviteMulti());
			wpf.Wpf.Register<DenyUsersViewModel>(() => new DialogDenyUsers());
		}
	}
}
