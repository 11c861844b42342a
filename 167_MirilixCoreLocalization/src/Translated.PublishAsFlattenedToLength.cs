using System;
using Mirilix.Core.Localization.Properties.Translated;


namespace Mirilix.Core.Localization
{
	/// <summary>
	/// Translation for Revu
	/// </summary>
	public sealed partial class Translated
	{
		#region Temporary Revenge of the Properties Folder

		/// <summary>
		/// Mirilix helps improve our products by automatically sending usage data to us. 
		/// Do you agree to participate?
		/// </summary>
		// Repeat: Translated.FlattenPolylineToHiddenPrintable.cs declares this member, reading the translated resource; built once there.
		// public string StrHelpMirilixImproveByAutomaticallySendingUsageData { get; } = $"{nameof(StrHelpMirilixImproveByAutomaticallySendingUsageData)} - Backport From Translation Package";

		/// <summary>
		/// Search for a localized string similar to Publish As Flattened.
		/// </summary>
		public string StrFeaturePublishAsFlattened => Resources.StrFeaturePublishAsFlattened;

		/// <summary>
		/// Search for a localized string similar to Areyou sure you would like to recalculate the entered distance?.
		/// </summary>
		public string StrAreYouSureRecalculate => Resources.StrAreYouSureRecalculate;

		/// <summary>
		/// Search for a localized string similar to All measurement markups on the page will be updated with the new calibration..
		/// </summary>
		public string StrAllMeasurementMarkupsOnPageWillBeUpdated => Resources.StrAllMeasurementMarkupsOnPageWillBeUpdated;

		/// <summary>
		/// Search for a localized string similar to Authority.
		/// </summary>
		public string StrAuthority => Resources.StrAuthority;

		/// <summary>
		/// Search for a localized string similar to Print Current View.
		/// </summary>
		public string StrPrintCurrentView => Resources.StrPrintCurrentView;

		/// <summary>
		/// Search for a localized string similar to Select Print Window.
		/// </summary>
		public string StrSelectPrintWindow => Resources.StrSelectPrintWindow;

		/// <summary>
		/// Search for a localized string similar to Mirilix helps improve its products by automatically sending usage data to us. 
		/// Do you agree to participate?.
		/// </summary>
		public string StrHelpMirilixImproveItsProductsByAutomaticallySendingUsageData => Resources.StrHelpMirilixImproveByAutomaticallySendingUsageData;

		/// <summary>
		/// Search for a localized string similar to Features.
		/// </summary>
		public string StrFeature => Resources.StrFeatures;

		/// <summary>
		/// Search for a localized string similar to Accelerated redering requires that all files have access to a hard drive.  For network files, please choose an option:.
		/// </summary>
		public string StrAcceleratedRendering => Resources.StrAcceleratedRendering;

		/// <summary>
		/// Search for a localized string similar to Show drawing progress in tabs.
		/// </summary>
		public string StrShowDrawingProgressInTab => Resources.StrShowDrawingProgressInTab;

		/// <summary>
		/// Search for a localized string similar to Send Mirilix usage data.
		/// </summary>
		public string StrSendMirilixUsageData => Resources.StrSendMirilixUsageData;

		/// <summary>
		/// Search for a localized string similar to The signed document has been modified since signing..
		/// </summary>
		public string StrSignatureUpdatedSinceSigned => Resources.StrSignatureUpdatedSinceSigned;

		/// <summary>
		/// Search for a localized string similar to The document has been locked since signing.  Therefore, modification or subsequent signatures will result in the loss of the existing signatures. Changes will also disable document validation..
		/// </summary>
		public string StrSignatureLockedOnSigning => Resources.StrSignatureLockedOnSigning;

		/// <summary>
		/// Search for a localized string similar to Measured Distance:.
		/// </summary>
		public string StrMeasuredDistanceColon => Resources.StrMeasuredDistanceColon;

		/// <summary>
		/// Search for a localized string similar to Set Scale.
		/// </summary>
		public string StrApplyScale => Resources.StrApplyScale;

		/// <summary>
		/// Search for a localized string similar to Drag and drop files or folders into this dialog to add to session or click to select from computer..
		/// </summary>
		public string StrDragAndDropFilesFolder => Resources.StrDragAndDropFilesFolders;

		/// <summary>
		/// Search for a localized string similar to Or select an option below:.
		/// </summary>
		public string StrOrSelectOptionBelow => Resources.StrOrSelectOptionBelow;

		/// <summary>
		/// Search for a localized string similar to Save scale settings within files to preserve measurements..
		/// </summary>
		public string StrSaveScaleInPage => Resources.StrSaveScaleInPage;

		/// <summary>
		/// Search for a localized string similar to Password Error.
		/// </summary>
		public string StrPasswordError => Resources.StrPasswordError;

		/// <summary>
		/// Search for a localized string similar to The selected document is protected. Please enter the password to access this document. Once you supply the credentials, they will be stored in RAM and all files of the same name will be opened using the same credentials.  To forget the credentials you must restart the application..
		/// </summary>
		public string StrIProtectedPrompt => Resources.StrIProtectedPrompt;

		/// <summary>
		/// Search for a localized string similar to The PDF Package contains the following attached files:.
		/// </summary>
		public string StrPDFPackageRevuMessage => Resources.StrPDFPackageRevuMessage;

		/// <summary>
		/// Search for a localized string similar to While moving documents between devices, markups created on one device may not be rendered accurately because the graphics card does not support changes in the rendering environment.  If you see problems rendering the annotations, switch to Software Rendering.   .
		/// </summary>
		public string WarnStrGpuChange => Resources.WarnStrGpuChange;

		/// <summary>
		/// Search for a localized string similar to Update .
		/// </summary>
		public string StrUpdateRevu => Resources.StrUpdateRevu;

		/// <summary>
		/// Search for a localized string similar to A new version of  is available!.
		/// </summary>
		public string StrNewRevuVersion => Resources.StrNewRevuVersion;

		/// <summary>
		/// Search for a localized string similar to Skip This Version.
		/// </summary>
		public string StrSkipThisVersion => Resources.StrSkipThisVersion;

		/// <summary>
		/// Search for a localized string similar to Remind Me Later.
		/// </summary>
		public string StrRemindMeLater => Resources.StrRemindMeLater;

		/// <summary>
		/// Search for a localized string similar to Download.
		/// </summary>
		public string StrDownload => Resources.StrDownload;

		/// <summary>
		/// Search for a localized string similar to Skip Update.
		/// </summary>
		public string StrConfirmSkipUpdateHeader => Resources.StrConfirmSkipUpdateHeader;

		/// <summary>
		/// Search for a localized string similar to You will not be notified of future updates until the next version of  is released. Would you like to continue?.
		/// </summary>
		public string StrConfirmSkipUpdateMsg => Resources.StrConfirmSkipUpdateMsg;

		/// <summary>
		/// Search for a localized string similar to Insufficient Disk Space.
		/// </summary>
		public string StrUpdateInsufficientDiskSpace => Resources.StrUpdateInsufficientDiskSpace;

		/// <summary>
		/// Search for a localized string similar to Installing this update requires at least {0} GB of free space on the boot drive. Free at least {0} GB and then restart the update..
		/// </summary>
		public string StrUpdateInsufficientDiskSpaceSize => Resources.StrUpdateInsufficientDiskSpaceSize;

		/// <summary>
		/// Search for a localized string similar to Install.
		/// </summary>
		public string StrUpdateInstall => Resources.StrUpdateInstall;

		/// <summary>
		/// Search for a localized string similar to Update Ready.
		/// </summary>
		public string StrUpdateReady => Resources.StrUpdateReady;

		/// <summary>
		/// Search for a localized string similar to The update is ready to install. Please quit  to begin the update installation process..
		/// </summary>
		public string StrUpdateReadyMsg => Resources.StrUpdateReadyMsg;

		/// <summary>
		/// Search for a localized string similar to Are you sure you want to cancel?.
		/// </summary>
		public string StrAreYouSureYouWantToCancel => Resources.StrAreYouSureYouWantToCancel;

		/// <summary>
		/// Search for a localized string similar to Downloading this update will stop and it will be deleted. Are you sure you want to cancel?.
		/// </summary>
		public string StrUpdateCancelMsg => Resources.StrUpdateCancelMsg;

		/// <summary>
		/// Search for a localized string similar to Time Remaing.
		/// </summary>
		public string StrTimeRemaining => Resources.StrTimeRemaining;

		/// <summary>
		/// Search for a localized string similar to  downloaded of .
		/// </summary>
		public string StrDownloadedMBOfMB => Resources.StrDownloadedMBOfMB;

		/// <summary>
		/// Search for a localized string similar to Error Downloading Update.
		/// </summary>
		public string StrErrDownloadingUpdate => Resources.StrErrDownloadingUpdate;

		/// <summary>
		/// Search for a localized string similar to There was an error downloading the update. Please try to update later or download and install manually.
		/// </summary>
		public string StrErrDownloadingUpdateMsg => Resources.StrErrDownloadingUpdateMsg;

		/// <summary>
		/// Search for a localized string similar to No Update Available.
		/// </summary>
		public string StrRevuUpToDate => Resources.StrRevuUpToDate;

		/// <summary>
		/// Search for a localized string similar to  is up to date. 
		/// There is currently no update available..
		/// </summary>
		public string StrRevuUpToDateMsg => Resources.StrRevuUpToDateMsg;

		/// <summary>
		/// Search for a localized string similar to Checking for updates....
		/// </summary>
		public string StrCheckingForUpdates => Resources.StrCheckingForUpdates;

		/// <summary>
		/// Search for a localized string similar to This viewport is active and displaying the same page of the same document so you can not compare it to itself..
		/// </summary>
		public string StrUnableToCompareTheSameSetOfPages => Resources.StrUnableToCompareTheSameSetOfPages;

		/// <summary>
		/// Search for a localized string similar to Unable To Connect.
		/// </summary>
		public string StrUnableToConnect => Resources.StrUnableToConnect;

		/// <summary>
		/// Search for a localized string similar to Unable to connect to the update server. Please try again or check your connection.
		/// </summary>
		public string StrUnableToConnectMsg => Resources.StrUnableToConnectMsg;

		/// <summary>
		/// Search for a localized string similar to Dynamic Tool Set - Scaler.
		/// </summary>
		public string StrDynamicToolSetScaler => Resources.StrDynamicToolSetScaler;

		/// <summary>
		/// Search for a localized string similar to Select enter to manually enter measured distance or calibrate line to match measured distance to actual length..
		/// </summary>
		public string StrSelectEnterOrCalibrate => Resources.StrSelectEnterOrCalibrate;

		/// <summary>
		/// Search for a localized string similar to Use Scale.
		/// </summary>
		public string StrUseScale => Resources.StrUseScale;

		/// <summary>
		/// Search for a localized string similar to Add Current File To New Session.
		/// </summary>
		public string StrAddCurrentFileToNewSession => Resources.StrAddCurrentFileToNewSession;

		/// <summary>
		/// Search for a localized string similar to Verifying that documents can be saved to destination.  SHIFT+Escape to abort..
		/// </summary>
		public string StrVerifyingThatDocumentsCanBeSavedToDestination => Resources.StrVerifyingThatDocumentsCanBeSavedToDestination;

		/// <summary>
		/// Search for a localized string similar to Check Out Selected Files.
		/// </summary>
		public string StrCheckOutSelectedFiles => Resources.StrCheckOutSelectedFiles;

		/// <summary>
		/// Search for a localized string similar to Create A New Folder Within the Current Folder.
		/// </summary>
		public string StrCreateANewFolderWithinTheCurrentFolder => Resources.StrCreateANewFolderWithinTheCurrentFolder;

		/// <summary>
		/// Search for a localized string similar to Open Project Copy.
		/// </summary>
		public string StrOpenCurrentProjectCopy => Resources.StrOpenCurrentProjectCopy;

		/// <summary>
		/// Search for a localized string similar to Open the file using the default viewer.
		/// </summary>
		public string StrOpenTheFile => Resources.StrOpenTheFile;

		/// <summary>
		/// Search for a localized string similar to Replace Current Selection.
		/// </summary>
		public string StrReplaceCurrentSelection => Resources.StrReplaceCurrentSelection;

		/// <summary>
		/// Search for a localized string similar to Revert changes for current selection.
		/// </summary>
		public string StrRevertChangesForCurrentSelection => Resources.StrRevertChangesForCurrentSelection;

		/// <summary>
		/// Search for a localized string similar to Share File.
		/// </summary>
		public string StrShareLinkToSelectedFile => Resources.StrShareLinkToSelectedFile;

		/// <summary>
		/// Search for a localized string similar to Show the properties for the currently selected folder. 
		/// Show the Inbox project and video help if no folder is selected..
		/// </summary>
		public string StrShowPropertiesOfSelectedFileOrFolder => Resources.StrShowPropertiesOfSelectedFileOrFolder;

		/// <summary>
		/// Search for a localized string similar to Show Revision History.
		/// </summary>
		public string StrShowRevisionHistoryOfSelectedFile => Resources.StrShowRevisionHistoryOfSelectedFile;

		/// <summary>
		/// Search for a localized string similar to Undo Check Out.
		/// </summary>
		public string StrUndoCheckoutViaSharePointRESTAPI => Resources.StrUndoCheckoutViaSharePointRESTAPI;

		/// <summary>
		/// Search for a localized string similar to Undo Check Out via Revert Changes.
		/// </summary>
		public string StrUndoCheckoutViaRevertChanges => Resources.StrUndoCheckoutViaRevertChanges;

		/// <summary>
		/// Search for a localized string similar to Undo checkout for current selection.
		/// </summary>
		public string StrUndoCheckoutForCurrentSelection => Resources.StrUndoCheckoutForCurrentSelection;

		/// <summary>
		/// Search for a localized string similar to Update Server File.
		/// </summary>
		public string StrUpdateServerWithCurrentCopy => Resources.StrUpdateServerWithCurrentCopy;

		/// <summary>
		/// Search for a localized string similar to Upload A Folder Into the Current Folder.
		/// </summary>
		public string StrUploadAFolderIntoTheCurrentFolder => Resources.StrUploadAFolderIntoTheCurrentFolder;

		/// <summary>
		/// Search for a localized string similar to Upload Files Into the Current Folder.
		/// </summary>
		public string StrUploadFilesIntoCurrentFolder => Resources.StrUploadFilesIntoCurrentFolder;

		/// <summary>
		/// Search for a localized string similar to Measured Distance Must Be a Positive Number.
		/// </summary>
		public string StrMeasuredDistanceError => Resources.StrMeasuredDistanceError;

		/// <summary>
		/// Search for a localized string similar to Scale Error.
		/// </summary>
		public string StrNegativeScaleError => Resources.StrNegativeScaleError;

		/// <summary>
		/// Search for a localized string similar to Scale settings persist when the session closes.
		/// Enable Revu..
		/// </summary>
		public string StrSetScaleNote => Resources.StrSetScaleNote;

		/// <summary>
		/// Search for a localized string similar to Scale settings persisted in this session will be lost when the session closes..
		/// </summary>
		public string StrSetScaleStudioSessionNote => Resources.StrSetScaleStudioSessionNote;

		/// <summary>
		/// Search for a localized string similar to The scale may not be applied because it is not set on the page.
		/// Enable "Save scale settings within files to preserve measurements"..
		/// </summary>
		public string StrScaleNotSetOnPage => Resources.StrScaleNotSetOnPage;

		/// <summary>
		/// Search for a localized string similar to Note:.
		/// </summary>
		public string StrNoteColon => Resources.StrNoteColon;

		/// <summary>
		/// Search for a localized string similar to  now enables you to work offline with your projects. Open a project to synchronize and cache the project for offline use. Revu stores cached files in a dedicated location on the boot drive..
		/// </summary>
		public string StrOfflineAccessDot3X => Resources.StrOfflineAccessDot3X;

		/// <summary>
		/// Search for a localized string similar to Analyzing (M, F, X)... .
		/// </summary>
		public string StrAnalyzingStatusMsg => Resources.StrAnalyzingStatusMsg;

		/// <summary>
		/// Search for a localized string similar to Use First Page.
		/// </summary>
		public string StrApplyHeadersAndFooters => Resources.StrApplyHeadersAndFooters;

		/// <summary>
		/// Search for a localized string similar to Checkmark:.
		/// </summary>
		public string StrCheckmarkColon => Resources.StrCheckmarkColon;

		/// <summary>
		/// Search for a localized string similar to Close File.
		/// </summary>
		public string StrCloseFile => Resources.StrCloseFile;

		/// <summary>
		/// Search for a localized string similar to Connecting to {0}....
		/// </summary>
		public string StrConnectingtoXEllipses => Resources.StrConnectingtoXEllipses;

		/// <summary>
		/// Search for a localized string similar to Unable to create table summary report..
		/// </summary>
		public string StrUnabletoCreateTableSummaryReport => Resources.StrUnabletoCreateTableSummaryReport;

		/// <summary>
		/// Search for a localized string similar to Could not resolve the destination, falling back to backup temporary directory..
		/// </summary>
		public string StrCouldNotResolveDestination => Resources.StrCouldNotResolveDestination;

		/// <summary>
		/// Search for a localized string similar to Creation Date:.
		/// </summary>
		public string StrCreationDateColon => Resources.StrCreationDateColon;

		/// <summary>
		/// Search for a localized string similar to Drawing Table Elements.
		/// </summary>
		public string StrDrawingTableElements => Resources.StrDrawingTableElements;

		/// <summary>
		/// Search for a localized string similar to Server and Local File Conflict.
		/// </summary>
		public string StrServerLocalFileConflict => Resources.StrServerLocalFileConflict;

		/// <summary>
		/// Search for a localized string similar to Finishing Building Cache....
		/// </summary>
		public string StrFinishingBuildingCache => Resources.StrFinishingBuildingCache;

		/// <summary>
		/// Search for a localized string similar to Finishing the Report....
		/// </summary>
		public string StrFinishingReport => Resources.StrFinishingReport;

		/// <summary>
		/// Search for a localized string similar to File name contains invalid characters (e.g. / \ : ? " &lt; &gt; | ; ^ * # %).
		/// </summary>
		public string StrInvalidCharacters => Resources.StrInvalidCharacters;

		/// <summary>
		/// Search for a localized string similar to Invalid File.
		/// </summary>
		public string StrInvalidFile => Resources.StrInvalidFile;

		/// <summary>
		/// Search for a localized string similar to Move ...
		/// </summary>
		public string StrMoveX => Resources.StrMoveX;

		/// <summary>
		/// Search for a localized string similar to My Signatures.
		/// </summary>
		public string StrMySignatures => Resources.StrMySignatures;

		/// <summary>
		/// Search for a localized string similar to On Device.
		/// </summary>
		public string StrOnDevice => Resources.StrOnDevice;

		/// <summary>
		/// Search for a localized string similar to Processing Markups....
		/// </summary>
		public string StrProcessingMarkups => Resources.StrProcessingMarkups;

		/// <summary>
		/// Search for a localized string similar to Server error: .
		/// </summary>
		public string StrServerErrorColonMsg => Resources.StrServerErrorColonMsg;

		/// <summary>
		/// Search for a localized string similar to Set ....
		/// </summary>
		public string StrSetVerb => Resources.StrSetVerb;

		/// <summary>
		/// Search for a localized string similar to Error Placing Stamp.
		/// </summary>
		public string StrStampError => Resources.StrStampError;

		/// <summary>
		/// Search for a localized string similar to Table Summary Error.
		/// </summary>
		public string StrTableSummaryError => Resources.StrTableSummaryError;

		/// <summary>
		/// Search for a localized string similar to Use StatusPortal.
		/// </summary>
		public string StrServerSwitchOnLink => Resources.StrServerSwitchOnLink;

		/// <summary>
		/// Search for a localized string similar to Please use StatusPortal to import custom columns.
		/// </summary>
		public string StrCustomColumnImportNoPermissionMsg => Resources.StrCustomColumnImportNoPermissionMsg;

		/// <summary>
		/// Search for a localized string similar to No Permission.
		/// </summary>
		public string StrCustomColumnImportNoPermission => Resources.StrCustomColumnImportNoPermission;

		/// <summary>
		/// Search for a localized string similar to Unable to place stamp file into the document(s).
		/// </summary>
		public string StrErrMsgUnableToPlaceStampFile => Resources.StrErrMsgUnableToPlaceStampFile;

		/// <summary>
		/// Search for a localized string similar to Your recent history will be lost. Are you sure you want to logout?.
		/// </summary>
		public string StrWarnRecentHistoryLost => Resources.StrWarnRecentHistoryLost;

		/// <summary>
		/// Search for a localized string similar to Analyzing....
		/// </summary>
		public string StrAnalyzing => Resources.StrAnalyzing;

		/// <summary>
		/// Search for a localized string similar to Update Document Properties in Local Cache.
		/// </summary>
		public string StrUpdateDocumentProperties => Resources.StrUpdateDocumentProperties;

		/// <summary>
		/// Search for a localized string similar to Save scale settings within files to preserve measurements.
		/// </summary>
		public string StrSaveScaleInPageNote => Resources.StrSaveScaleInPageNote;

		/// <summary>
		/// Search for a localized string similar to Abort.
		/// </summary>
		public string StrAbort => Resources.StrAbort;

		/// <summary>
		/// Search for a localized string similar to About .
		/// </summary>
		public string StrAboutRevu => Resources.StrAboutRevu;

		/// <summary>
		/// Search for a localized string similar to Add Child Bookmark.
		/// </summary>
		public string StrAddChildBookmark => Resources.StrAddChildBookmark;

		/// <summary>
		/// Search for a localized string similar to Add to existing session ... .
		/// </summary>
		public string StrAddToExistingSessionTemplate => Resources.StrAddToExistingSessionTemplate;

		/// <summary>
		/// Search for a localized string similar to Add To New Session....
		/// </summary>
		public string StrAddToNewSessionDotDotDot => Resources.StrAddToNewSessionDotDotDot;

		/// <summary>
		/// Search for a localized string similar to Apply To All.
		/// </summary>
		public string StrApplyToAll => Resources.StrApplyToAll;

		/// <summary>
		/// Search for a localized string similar to Bring All to Front.
		/// </summary>
		public string StrBringAllToFront => Resources.StrBringAllToFront;

		/// <summary>
		/// Search for a localized string similar to Cannot Add Markup.
		/// </summary>
		public string StrCannotAddMarkup => Resources.StrCannotAddMarkup;

		/// <summary>
		/// Search for a localized string similar to Please check your permissions.
		/// </summary>
		public string StrCannotOpenTheSelectedFile => Resources.StrCannotOpenTheSelectedFile;

		/// <summary>
		/// Search for a localized string similar to Center Content.
		/// </summary>
		public string StrCenterContent => Resources.StrCenterContent;

		/// <summary>
		/// Search for a localized string similar to Check for Updates....
		/// </summary>
		public string StrCheckForUpdates => Resources.StrCheckForUpdates;

		/// <summary>
		/// Search for a localized string similar to Clear Viewports.
		/// </summary>
		public string StrClearViewports => Resources.StrClearViewports;

		/// <summary>
		/// Search for a localized string similar to Comparison.
		/// </summary>
		public string StrComparison => Resources.StrComparison;

		/// <summary>
		/// Search for a localized string similar to Copy ....
		/// </summary>
		public string StrCopyX => Resources.StrCopyX;

		/// <summary>
		/// Search for a localized string similar to Creating Overlay .....
		/// </summary>
		public string StrCreatingOverlay => Resources.StrCreatingOverlay;

		/// <summary>
		/// Search for a localized string similar to Custom Position.
		/// </summary>
		public string StrCustomPosition => Resources.StrCustomPosition;

		/// <summary>
		/// Search for a localized string similar to Delete Bookmark.
		/// </summary>
		public string StrDeleteBookmark => Resources.StrDeleteBookmark;

		/// <summary>
		/// Search for a localized string similar to Edit Stamp....
		/// </summary>
		public string StrEditStampDots => Resources.StrEditStampDots;

		/// <summary>
		/// Search for a localized string similar to Email Log ....
		/// </summary>
		public string StrEmailLog => Resources.StrEmailLog;

		/// <summary>
		/// Search for a localized string similar to Enter Full Screen.
		/// </summary>
		public string StrEnterFullScreen => Resources.StrEnterFullScreen;

		/// <summary>
		/// Search for a localized string similar to Enter Pages:.
		/// </summary>
		public string StrEnterPageRange => Resources.StrEnterPageRange;

		/// <summary>
		/// Search for a localized string similar to Error Deploying Profiles.
		/// </summary>
		public string StrErrorDeplpyingProfiles => Resources.StrErrorDeplpyingProfiles;

		/// <summary>
		/// Reads the resource on every access, so the title follows whatever UI language is current
		/// at the time it is read rather than the language active when this object was built.
		/// </summary>
		public string StrErrorOpeningDocumentTitle => Resources.StrErrorOpeningDocumentTitle;

		/// <summary>
		/// Search for a localized string similar to Exit Full Screen.
		/// </summary>
		public string StrExitFullScreen => Resources.StrExitFullScreen;

		/// <summary>
		/// Search for a localized string similar to Flatten Annotations As....
		/// </summary>
		public string StrFeatureFlattenAs => Resources.StrFeatureFlattenAs;

		/// <summary>
		/// Search for a localized string similar to Linear Measure.
		/// </summary>
		public string StrFeatureMeasureLinear => Resources.StrFeatureMeasureLinear;

		/// <summary>
		/// Passes the resource straight through; nothing here caches, trims or formats the value,
		/// so callers see the resource text exactly as stored.
		/// </summary>
		public string StrFeatureShowInFinder => Resources.StrFeatureShowInFinder;

		/// <summary>
		/// Search for a localized string similar to Spelling Mistakes.
		/// </summary>
		public string StrFeatureSpellingMistakes => Resources.StrFeatureSpellingMistakes;

		/// <summary>
		/// Search for a localized string similar to Sub-Control Point.
		/// </summary>
		public string StrFeatureSubControlPoint => Resources.StrFeatureSubControlPoint;

		/// <summary>
		/// Search for a localized string similar to File Access Error.
		/// </summary>
		public string StrFileAccessError => Resources.StrFileAccessError;

		/// <summary>
		/// Search for a localized string similar to Another application or service has changed the contents of  outside of Revu. Your changes will be appended to the new version of this file..
		/// </summary>
		public string StrFileEditedOutsideRevu => Resources.StrFileEditedOutsideRevu;

		/// <summary>
		/// Search for a localized string similar to File Error.
		/// </summary>
		public string StrFileError => Resources.StrFileError;

		/// <summary>
		/// Search for a localized string similar to Fill Paper.
		/// </summary>
		public string StrFillPaper => Resources.StrFillPaper;

		/// <summary>
		/// Search for a localized string similar to Follow.
		/// </summary>
		public string StrFollow => Resources.StrFollow;

		/// <summary>
		/// Search for a localized string similar to Full Screen.
		/// </summary>
		public string StrFullscreen => Resources.StrFullscreen;

		/// <summary>
		/// Search for a localized string similar to General Properties.
		/// </summary>
		public string StrGeneralProperties => Resources.StrGeneralProperties;

		/// <summary>
		/// Search for a localized string similar to Hide Command Bar.
		/// </summary>
		public string StrHideCommandBar => Resources.StrHideCommandBar;

		/// <summary>
		/// Search for a localized string similar to Hide Others.
		/// </summary>
		public string StrHideOthers => Resources.StrHideOthers;

		/// <summary>
		/// Search for a localized string similar to Hide .
		/// </summary>
		public string StrHideRevu => Resources.StrHideRevu;

		/// <summary>
		/// Search for a localized string similar to Join session ... .
		/// </summary>
		public string StrJoinExistingSessionTemplate => Resources.StrJoinExistingSessionTemplate;

		/// <summary>
		/// Search for a localized string similar to Keep Both.
		/// </summary>
		public string StrKeepBoth => Resources.StrKeepBoth;

		/// <summary>
		/// Search for a localized string similar to Make a Suggestion.
		/// </summary>
		public string StrMakeASuggestion => Resources.StrMakeASuggestion;

		/// <summary>
		/// Search for a localized string similar to Need To Close.
		/// </summary>
		public string StrNeedToCloseTitle => Resources.StrNeedToCloseTitle;

		/// <summary>
		/// Search for a localized string similar to New Folder ....
		/// </summary>
		public string StrNewFolderEllipsis => Resources.StrNewFolderEllipsis;

		/// <summary>
		/// Search for a localized string similar to No Name Specified.
		/// </summary>
		public string StrNoNameSpecified => Resources.StrNoNameSpecified;

		/// <summary>
		/// Search for a localized string similar to Operation System:.
		/// </summary>
		public string StrOperatingSystemColon => Resources.StrOperatingSystemColon;

		/// <summary>
		/// Search for a localized string similar to The page does not exist..
		/// </summary>
		public string StrPageNotPresent => Resources.StrPageNotPresent;

		/// <summary>
		/// Search for a localized string similar to Please enter a valid name:.
		/// </summary>
		public string StrPleaseEnterAValidName => Resources.StrPleaseEnterAValidName;

		/// <summary>
		/// Search for a localized string similar to Precision:.
		/// </summary>
		public string StrPrecisionColon => Resources.StrPrecisionColon;

		/// <summary>
		/// Search for a localized string similar to Product:.
		/// </summary>
		public string StrProductColon => Resources.StrProductColon;

		/// <summary>
		/// Search for a localized string similar to The project name exceeds the maximum length. You will be redirected to your projects page..
		/// </summary>
		public string StrProjectNameLengthExceeded => Resources.StrProjectNameLengthExceeded;

		/// <summary>
		/// Search for a localized string similar to PDF 1.6 with Uncompressed Images.
		/// </summary>
		public string StrPublishUncompressed => Resources.StrPublishUncompressed;

		/// <summary>
		/// Search for a localized string similar to Quit .
		/// </summary>
		public string StrQuitRevu => Resources.StrQuitRevu;

		/// <summary>
		/// Search for a localized string similar to Re-Label.
		/// </summary>
		public string StrReLabel => Resources.StrReLabel;

		/// <summary>
		/// Search for a localized string similar to Rename ....
		/// </summary>
		public string StrRenameEllipsis => Resources.StrRenameEllipsis;

		/// <summary>
		/// Search for a localized string similar to Reset Default Stamp Folder.
		/// </summary>
		public string StrResetDefaultStampFolder => Resources.StrResetDefaultStampFolder;

		/// <summary>
		/// Search for a localized string similar to Revu Help.
		/// </summary>
		public string StrRevuHelp => Resources.StrRevuHelp;

		/// <summary>
		/// Search for a localized string similar to Revu Print Settings.
		/// </summary>
		public string StrRevuPrintSettings => Resources.StrRevuPrintSettings;

		/// <summary>
		/// Search for a localized string similar to Rotate Page Clockwise.
		/// </summary>
		public string StrRotatePageClockwise => Resources.StrRotatePageClockwise;

		/// <summary>
		/// Search for a localized string similar to Rotate Page Counter Clockwise.
		/// </summary>
		public string StrRotatePageCounterClockwise => Resources.StrRotatePageCounterClockwise;

		/// <summary>
		/// Search for a localized string similar to Services.
		/// </summary>
		public string StrServices => Resources.StrServices;

		/// <summary>
		/// Search for a localized string similar to Share Link ....
		/// </summary>
		public string StrShareLinkEllipsis => Resources.StrShareLinkEllipsis;

		/// <summary>
		/// Search for a localized string similar to Show Checkout Review....
		/// </summary>
		public string StrShowCheckoutReviewEllipsis => Resources.StrShowCheckoutReviewEllipsis;

		/// <summary>
		/// Search for a localized string similar to Spin.
		/// </summary>
		public string StrSpin => Resources.StrSpin;

		/// <summary>
		/// Search for a localized string similar to Speed.
		/// </summary>
		public string StrSpeed => Resources.StrSpeed;

		/// <summary>
		/// Search for a localized string similar to Split Horizontal.
		/// </summary>
		public string StrSplitHorizontal => Resources.StrSplitHorizontal;

		/// <summary>
		/// Search for a localized string similar to Split poly.
		/// </summary>
		public string StrSplitPoly => Resources.StrSplitPoly;

		/// <summary>
		/// Search for a localized string similar to Split poly all.
		/// </summary>
		public string StrSplitPolyAll => Resources.StrSplitPolyAll;

		/// <summary>
		/// Search for a localized string similar to Split Vertical.
		/// </summary>
		public string StrSplitVertical => Resources.StrSplitVertical;

		/// <summary>
		/// Search for a localized string similar to Technical Support.
		/// </summary>
		public string StrTechnicalSupprt => Resources.StrTechnicalSupprt;

		/// <summary>
		/// Search for a localized string similar to Unable to Open Document.
		/// </summary>
		public string StrUnableToOpenDocument => Resources.StrUnableToOpenDocument;

		/// <summary>
		/// Search for a localized string similar to Unable to Open File.
		/// </summary>
		public string StrUnableToOpenFile => Resources.StrUnableToOpenFile;

		/// <summary>
		/// Search for a localized string similar to Unable to Open .
		/// </summary>
		public string StrUnableToOpenNameWithRemove => Resources.StrUnableToOpenNameWithRemove;

		/// <summary>
		/// Search for a localized string similar to Unsplit.
		/// </summary>
		public string StrUnsplit => Resources.StrUnsplit;

		/// <summary>
		/// Search for a localized string similar to Upload Files ....
		/// </summary>
		public string StrUploadFilesEllipsis => Resources.StrUploadFilesEllipsis;

		/// <summary>
		/// Search for a localized string similar to Upload Folder ....
		/// </summary>
		public string StrUploadFolderEllipsis => Resources.StrUploadFolderEllipsis;

		/// <summary>
		/// Search for a localized string similar to Viewport.
		/// </summary>
		public string StrViewportWarning => Resources.StrViewportWarning;

		/// <summary>
		/// Search for a localized string similar to View  License Agreement.
		/// </summary>
		public string StrViewRevuMacEULA => Resources.StrViewRevuMacEULA;

		/// <summary>
		/// Plain pass-through to the resource of the same name. Keep the property name and the
		/// resource key in step, because renaming only one of them breaks compilation against the
		/// generated resource class.
		/// </summary>
		public string StrAppendToCurrentPDF_1 => Resources.StrAppendToCurrentPDF_1;

		/// <summary>
		/// Evaluated on each read, so a language switch at runtime is picked up without recreating
		/// this object.
		/// </summary>
		public string StrClipboard => Resources.StrClipboard;

		/// <summary>
		/// The name ends in Colon, so the text is used as a label ahead of further detail; callers
		/// append that detail rather than formatting it in.
		/// </summary>
		public string StrErrorLoadingProfileColon => Resources.StrErrorLoadingProfileColon;

		/// <summary>
		/// Like the other Colon entries, this text is a label prefix; any detail after it is added
		/// by the caller.
		/// </summary>
		public string StrErrorSavingUserPreferenceColon => Resources.StrErrorSavingUserPreferenceColon;

		/// <summary>
		/// Plain pass-through; the returned text is whatever the resource holds for the current
		/// language.
		/// </summary>
		public string StrGeometric => Resources.StrGeometric;

		/// <summary>
		/// Name and resource key match exactly, suffix included; keep them identical when either
		/// side is renamed.
		/// </summary>
		public string StrInherit_1 => Resources.StrInherit_1;

		/// <summary>
		/// Name and resource key match exactly, suffix included, as with the other entries ending
		/// in _1.
		/// </summary>
		public string StrInto_1 => Resources.StrInto_1;

		/// <summary>
		/// Plain pass-through, read fresh on each access so it tracks the current UI language.
		/// </summary>
		public string StrInvalidNameTitleCase => Resources.StrInvalidNameTitleCase;

		/// <summary>
		/// Plain pass-through to the resource of the same name; nothing is cached here.
		/// </summary>
		public string StrMeasureTool => Resources.StrMeasureTool;

		/// <summary>
		/// Plain pass-through to the resource of the same name; nothing is cached here.
		/// </summary>
		public string StrNavigate => Resources.StrNavigate;

		/// <summary>
		/// Name and resource key match exactly, suffix included; renaming one without the other
		/// breaks the build.
		/// </summary>
		public string StrNumberPages_1 => Resources.StrNumberPages_1;

		/// <summary>
		/// The Ellipsis in the name marks a command that opens further input; the resource text
		/// itself carries the trailing dots, so callers must not add their own.
		/// </summary>
		public string StrReplaceFileEllipsis => Resources.StrReplaceFileEllipsis;

		/// <summary>
		/// The property name is spelled exactly as the resource key; correcting the spelling on
		/// only one side breaks compilation.
		/// </summary>
		public string StrRoateView => Resources.StrRoateView;

		/// <summary>
		/// Plain pass-through, read on every access so it follows the current UI language.
		/// </summary>
		public string StrSelectAllText => Resources.StrSelectAllText;

        /// <summary>
        /// Plain pass-through to the resource of the same name; nothing is cached here.
        /// </summary>
        public string StrEditLayer => Resources.StrEditLayer;

		/// <summary>
		/// Kept apart from entries whose text ends in dots; pick this one where the label must
		/// appear without a trailing ellipsis.
		/// </summary>
		public string StrSetScaleNoEllipses => Resources.StrSetScaleNoEllipses;

		/// <summary>
		/// Label prefix like the other Colon entries; the length value after it is appended by the
		/// caller.
		/// </summary>
		public string StrLengthColon => Resources.StrLengthColon;

		#endregion Temporary Revenge of the Properties Folder
	}
}
