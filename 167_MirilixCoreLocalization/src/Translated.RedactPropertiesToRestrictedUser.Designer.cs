namespace Mirilix.Core.Localization {
    public sealed partial class Translated {

        public string StrRedactProperties {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRedactProperties;
            }
        }

        public string StrRedo {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRedo;
            }
        }

        public string StrReduce3DContentDPI {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrReduce3DContentDPI;
            }
        }

        public string StrReduceFileSizeCustomSettings {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrReduceFileSizeCustomSettings;
            }
        }

        public string StrReduceFileSizeMantainRevisionsQuestion {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrReduceFileSizeMantainRevisionsQuestion;
            }
        }

        public string StrReduceFileSizeResults {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrReduceFileSizeResults;
            }
        }

        public string StrReduceIconSize {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrReduceIconSize;
            }
        }

        public string StrReduceThumbnailSize {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrReduceThumbnailSize;
            }
        }

        public string StrReducingFileSize {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrReducingFileSize;
            }
        }

        public string StrRefineColors {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRefineColors;
            }
        }

        public string StrRefinedTemplate {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRefinedTemplate;
            }
        }

        public string StrRefreshingHierarchy {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRefreshingHierarchy;
            }
        }

        public string StrRefreshingSessionDocumentsDot3X {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRefreshingSessionDocumentsDot3X;
            }
        }

        public string StrRefreshF5 {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRefreshF5;
            }
        }

        public string StrRegion {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRegion;
            }
        }

        public string StrRegionColonSignIn {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRegionColonSignIn;
            }
        }

        public string StrRegister {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRegister;
            }
        }

        public string StrRegisterAmp {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRegisterAmp;
            }
        }

        public string StrReinstallPrinter {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrReinstallPrinter;
            }
        }

        public string StrRelative {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRelative;
            }
        }

        public string StrRelativePath {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRelativePath;
            }
        }

        public string StrRelativeToTargetPage {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRelativeToTargetPage;
            }
        }

        public string StrReleaseCheckout {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrReleaseCheckout;
            }
        }

        public string StrRememberLastPage {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRememberLastPage;
            }
        }

        public string StrRememberPassword {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRememberPassword;
            }
        }

        public string StrRememberPassword1 {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRememberPassword1;
            }
        }

        public string StrRememberSelection {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRememberSelection;
            }
        }

        public string StrRemoteDirColon {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRemoteDirColon;
            }
        }

        public string StrRemoteDocumentCannotOpenBFXInvalidProvider {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRemoteDocumentCannotOpenBFXInvalidProvider;
            }
        }

        public string StrRemoteDocumentInvalidBFXVersion {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRemoteDocumentInvalidBFXVersion;
            }
        }

        public string StrRemoteDocumentInvalidFileResponse {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRemoteDocumentInvalidFileResponse;
            }
        }

        public string StrRemoteDocumentInvalidFileResponseVersion {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRemoteDocumentInvalidFileResponseVersion;
            }
        }

        public string StrRemoteDocumentInvalidFileUrl {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRemoteDocumentInvalidFileUrl;
            }
        }

        public string StrRemoteDocumentInvalidLoggingResponse {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRemoteDocumentInvalidLoggingResponse;
            }
        }

        public string StrRemoteDocumentInvalidLoggingResponseNoResult {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRemoteDocumentInvalidLoggingResponseNoResult;
            }
        }

        public string StrRemoteDocumentInvalidLoggingResponseVersion {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRemoteDocumentInvalidLoggingResponseVersion;
            }
        }

        public string StrRemoteDocumentInvalidPostResponse {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRemoteDocumentInvalidPostResponse;
            }
        }

        public string StrRemoteDocumentInvalidPostResponseNoResult {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRemoteDocumentInvalidPostResponseNoResult;
            }
        }

        public string StrRemoteDocumentInvalidPostResponseVersion {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRemoteDocumentInvalidPostResponseVersion;
            }
        }

        public string StrRemoteDocumentInvalidRemotePackage {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRemoteDocumentInvalidRemotePackage;
            }
        }

        public string StrRemoteDocumentInvalidRemotePackageID {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRemoteDocumentInvalidRemotePackageID;
            }
        }

        public string StrRemoteDocumentInvalidRemotePackageVersion {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRemoteDocumentInvalidRemotePackageVersion;
            }
        }

        public string StrRemoteDocumentSaveFailedFileClosed {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRemoteDocumentSaveFailedFileClosed;
            }
        }

        public string StrRemoteDocumentSaveFailedUserCancelled {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRemoteDocumentSaveFailedUserCancelled;
            }
        }

        public string StrRemoteDocumentSaveFailedWebError {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRemoteDocumentSaveFailedWebError;
            }
        }

        public string StrRemoteFileDownload {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRemoteFileDownload;
            }
        }

        public string StrRemoteFileDownloadFileName {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRemoteFileDownloadFileName;
            }
        }

        public string StrRemoteFileSaveProgress {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRemoteFileSaveProgress;
            }
        }

        public string StrRemotePackageFailedPassword {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRemotePackageFailedPassword;
            }
        }

        public string StrRemotePackageFailedURL {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRemotePackageFailedURL;
            }
        }

        public string StrRemotePackagePosting {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRemotePackagePosting;
            }
        }

        public string StrRemotePackageSaveCancelled {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRemotePackageSaveCancelled;
            }
        }

        public string StrRemotePackageUnknownSize {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRemotePackageUnknownSize;
            }
        }

        public string StrRemotePackageWaiting {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRemotePackageWaiting;
            }
        }

        public string StrRemovableDisk {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRemovableDisk;
            }
        }

        public string StrRemove {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRemove;
            }
        }

        public string StrRemoveCaption {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRemoveCaption;
            }
        }

        public string StrRemoveConfirm {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRemoveConfirm;
            }
        }

        public string StrRemoveFileFromSession {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRemoveFileFromSession;
            }
        }

        public string StrRemoveFromBatchJob {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRemoveFromBatchJob;
            }
        }

        public string StrRemoveFromList {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRemoveFromList;
            }
        }

        public string StrRemoveHiddenContent {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRemoveHiddenContent;
            }
        }

        public string StrRemoveICCColorProfiles {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRemoveICCColorProfiles;
            }
        }

        public string StrRemoveLinesUsingColon {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRemoveLinesUsingColon;
            }
        }

        public string StrRemoveLink {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRemoveLink;
            }
        }

        public string StrRemovePagesColon {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRemovePagesColon;
            }
        }

        public string StrRemoveScale {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRemoveScale;
            }
        }

        public string StrRemoveTextClipping {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRemoveTextClipping;
            }
        }

        public string StrRemoveTextClipping1 {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRemoveTextClipping1;
            }
        }

        public string StrRemovingDefaultDecodeParams {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRemovingDefaultDecodeParams;
            }
        }

        public string StrRemovingFreeXRefs {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRemovingFreeXRefs;
            }
        }

        public string StrRemovingICC {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRemovingICC;
            }
        }

        public string strRename {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.strRename;
            }
        }

        public string StrRenameFieldMsg {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRenameFieldMsg;
            }
        }

        public string StrRenameFilesAndFolders {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRenameFilesAndFolders;
            }
        }

        public string StrRenameGroup {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRenameGroup;
            }
        }

        public string StrRenameItems {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRenameItems;
            }
        }

        public string StrRenameLayer {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRenameLayer;
            }
        }

        public string StrRenameLayerGroup {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRenameLayerGroup;
            }
        }

        public string StrRenameOutputFileEllipsis {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRenameOutputFileEllipsis;
            }
        }

        public string StrRenamePhoto {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRenamePhoto;
            }
        }

        public string StrRenameView {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRenameView;
            }
        }

        public string StrRenameViewport {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRenameViewport;
            }
        }

        public string StrRenderingColon {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRenderingColon;
            }
        }

        public string StrRenderingEngineColon {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRenderingEngineColon;
            }
        }

        public string StrRenderingIntentUnknown {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRenderingIntentUnknown;
            }
        }

        public string StrRenderingIntentUnknownAndRemoved {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRenderingIntentUnknownAndRemoved;
            }
        }

        public string StrRenderingModeColon {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRenderingModeColon;
            }
        }

        public string StrRenderingRateColon {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRenderingRateColon;
            }
        }

        public string StrRenderingSpeedColon {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRenderingSpeedColon;
            }
        }

        public string StrRenderingStyleColon {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRenderingStyleColon;
            }
        }

        public string StrRenderMode {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRenderMode;
            }
        }

        public string StrRenderModeColon {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRenderModeColon;
            }
        }

        public string StrRenderOptions {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRenderOptions;
            }
        }

        public string StrRenumberWhenMarkupsDeleted {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRenumberWhenMarkupsDeleted;
            }
        }

        public string StrReopenFilesFromLastSession {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrReopenFilesFromLastSession;
            }
        }

        public string StrReopenFilesFromLastSessionOnStartup {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrReopenFilesFromLastSessionOnStartup;
            }
        }

        public string StrReorder3DViews {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrReorder3DViews;
            }
        }

        public string StrReorderBookmarks {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrReorderBookmarks;
            }
        }

        public string StrReorderCalculationFields {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrReorderCalculationFields;
            }
        }

        public string StrReorderFlags {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrReorderFlags;
            }
        }

        public string StrReorderFormCalculationFields {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrReorderFormCalculationFields;
            }
        }

        public string StrReorderFormFields {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrReorderFormFields;
            }
        }

        public string StrReorderLayers {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrReorderLayers;
            }
        }

        public string StrReorderPages {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrReorderPages;
            }
        }

        public string StrRepair {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRepair;
            }
        }

        public string StrRepairFonts {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRepairFonts;
            }
        }

        public string StrRepairFontsOnOpen {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRepairFontsOnOpen;
            }
        }

        public string StrRepairPageContent {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRepairPageContent;
            }
        }

        public string StrRepairPDFReportDescription {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRepairPDFReportDescription;
            }
        }

        public string StrRepairPDFReportQuestion {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRepairPDFReportQuestion;
            }
        }

        public string StrRepairPDFSaveBackup {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRepairPDFSaveBackup;
            }
        }

        public string StrRepairReportCombineImages {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRepairReportCombineImages;
            }
        }

        public string StrRepairReportDuplcateParentMessage {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRepairReportDuplcateParentMessage;
            }
        }

        public string StrRepairReportFixedStripedImagesTransparency {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRepairReportFixedStripedImagesTransparency;
            }
        }

        public string StrRepairReportFoundSimilarMarkup {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRepairReportFoundSimilarMarkup;
            }
        }

        public string StrRepairReportOptimizedSolidColorImages {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRepairReportOptimizedSolidColorImages;
            }
        }

        public string StrRepairReportRemovedInvalidImageMask {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRepairReportRemovedInvalidImageMask;
            }
        }

        public string StrRepairReportRemovedTextClipping {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRepairReportRemovedTextClipping;
            }
        }

        public string StrRepairReportRemoveRemoteUserID {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRepairReportRemoveRemoteUserID;
            }
        }

        public string StrRepairReportRepairedCJKMarkups {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRepairReportRepairedCJKMarkups;
            }
        }

        public string StrRepairReportRepairedWipeouts {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRepairReportRepairedWipeouts;
            }
        }

        public string StrRepairReportSimplifiedClipping {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRepairReportSimplifiedClipping;
            }
        }

        public string StrRepairReportSuccessfullyRemovedDupicate {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRepairReportSuccessfullyRemovedDupicate;
            }
        }

        public string StrRepeatText {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRepeatText;
            }
        }

        public string StrReplace {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrReplace;
            }
        }

        public string StrReplaceChecked {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrReplaceChecked;
            }
        }

        public string StrReplaceContentOnlyMsg {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrReplaceContentOnlyMsg;
            }
        }

        public string StrReplaceCurrentPagesWithRevisedPages {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrReplaceCurrentPagesWithRevisedPages;
            }
        }

        public string StrReplacedPagesFormat {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrReplacedPagesFormat;
            }
        }

        public string StrReplacedWith {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrReplacedWith;
            }
        }

        public string StrReplaceEntirePath {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrReplaceEntirePath;
            }
        }

        public string StrReplaceFile {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrReplaceFile;
            }
        }

        public string StrReplaceFileInSession {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrReplaceFileInSession;
            }
        }

        public string StrReplaceHalftoneWithThinLines {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrReplaceHalftoneWithThinLines;
            }
        }

        public string StrReplacePage {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrReplacePage;
            }
        }

        public string StrReplacePageContentOnly {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrReplacePageContentOnly;
            }
        }

        public string StrReplacePages {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrReplacePages;
            }
        }

        public string StrReplacePagesSelectNewFile {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrReplacePagesSelectNewFile;
            }
        }

        public string StrReplaceWith {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrReplaceWith;
            }
        }

        public string StrReplaceWithColon {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrReplaceWithColon;
            }
        }

        public string StrReplaceWithColon2 {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrReplaceWithColon2;
            }
        }

        public string StrReplaceXWithY {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrReplaceXWithY;
            }
        }

        public string StrReplacingPagesIn {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrReplacingPagesIn;
            }
        }

        public string StrReplacingText {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrReplacingText;
            }
        }

        public string StrReplies {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrReplies;
            }
        }

        public string StrReport {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrReport;
            }
        }

        public string StrReportFinished {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrReportFinished;
            }
        }

        public string StrReportOptions {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrReportOptions;
            }
        }

        public string StrRepresentsZeroOrMoreCharactersRepresentsASeries {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRepresentsZeroOrMoreCharactersRepresentsASeries;
            }
        }

        public string StrRequestAttendeesFollowMe {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRequestAttendeesFollowMe;
            }
        }

        public string StrRequestionInformationFromServer {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRequestionInformationFromServer;
            }
        }

        public string StrRequestReceived {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRequestReceived;
            }
        }

        public string StrRequired {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRequired;
            }
        }

        public string StrRequired1 {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRequired1;
            }
        }

        public string StrRequirePassword {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRequirePassword;
            }
        }

        public string StrRequirePasswordOpenTheDocument {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRequirePasswordOpenTheDocument;
            }
        }

        public string StrReselect {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrReselect;
            }
        }

        public string StrReset {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrReset;
            }
        }

        public string StrResetAllParts {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrResetAllParts;
            }
        }

        public string StrResetColumnDisplayOrder {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrResetColumnDisplayOrder;
            }
        }

        public string StrResetForm {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrResetForm;
            }
        }

        public string StrResetHiddenMessages {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrResetHiddenMessages;
            }
        }

        public string StrResetLayers {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrResetLayers;
            }
        }

        public string StrResetPageLabels {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrResetPageLabels;
            }
        }

        public string StrResetPageLabelsWarning {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrResetPageLabelsWarning;
            }
        }

        public string StrResetPageLabelsTitleWarning {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrResetPageLabelsTitleWarning;
            }
        }

        public string StrResetSelectedParts {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrResetSelectedParts;
            }
        }

        public string StrResetSequencePerColon {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrResetSequencePerColon;
            }
        }

        public string StrResetSettings {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrResetSettings;
            }
        }

        public string StrResetTemplateFolder {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrResetTemplateFolder;
            }
        }

        public string StrResizeStamp {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrResizeStamp;
            }
        }

        public string StrResizeWindowToInitialPage {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrResizeWindowToInitialPage;
            }
        }

        public string StrResolution {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrResolution;
            }
        }

        public string StrResolutionColon {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrResolutionColon;
            }
        }

        public string StrExportPDFAsImageResolutionColon {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrExportPDFAsImageResolutionColon;
            }
        }

        public string StrResolutionDPI {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrResolutionDPI;
            }
        }

        public string StrResolveCalculationOrder {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrResolveCalculationOrder;
            }
        }

        public string StrResourceIssues {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrResourceIssues;
            }
        }

        public string StrRestart {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRestart;
            }
        }

        public string StrRestore {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRestore;
            }
        }

        public string StrRestoreDefaults {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRestoreDefaults;
            }
        }

        public string StrRestoreRevision {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRestoreRevision;
            }
        }

        public string StrRestoreSettings {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRestoreSettings;
            }
        }

        public string StrRestoreVersion {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRestoreVersion;
            }
        }

        public string StrRestoringFileVersion {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRestoringFileVersion;
            }
        }

        public string StrRestrictAttendees {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRestrictAttendees;
            }
        }

        public string StrRestrictAttendeesByEmailAddress {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRestrictAttendeesByEmailAddress;
            }
        }

        public string StrRestrictChangesDocumentsWhichInvalidateDigitalSignatures {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRestrictChangesDocumentsWhichInvalidateDigitalSignatures;
            }
        }

        public string StrRestricted {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRestricted;
            }
        }

        public string StrRestrictedSigCert {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRestrictedSigCert;
            }
        }

        public string StrRestrictedUser {
            get {
                return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrRestrictedUser;
            }
        }
    }
}
