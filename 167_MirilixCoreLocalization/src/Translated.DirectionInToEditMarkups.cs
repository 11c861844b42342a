/*
 * Exposes a block of localized interface strings as read-only instance properties, and each of
 * them forwards straight to the static member of the same name on the resource class aliased here.
 * Nothing is held or cached in this code. Each read returns whatever that resource member yields
 * at that moment, with no formatting, trimming or fallback added. The alias lets every getter name
 * the resource class briefly. Inside this class a bare Translated would bind to the enclosing
 * Translated type rather than to the Properties.Translated namespace segment, so
 * Translated.Resources would not resolve.
 */
using TranslatedResources = Mirilix.Core.Localization.Properties.Translated.Resources;

namespace Mirilix.Core.Localization {
    public sealed partial class Translated {
        /// <summary>
        /// The property has only a getter and no backing field, so callers cannot assign text
        /// through it. The text changes only through the resource member it reads. The property
        /// name and the resource member name are kept identical, one to one, and the rest of this
        /// block follows the same convention.
        /// </summary>
        public string StrDirectionIn {
            get {
                // This is a static member access on the aliased resource class, resolved at
                // compile time. A renamed or deleted resource entry therefore shows up as a build
                // error on this line, not as a missing string at run time.
                return TranslatedResources.StrDirectionIn;
            }
        }

        /// <summary>
        /// Each read goes back to the resource member again. If that member starts returning
        /// different text, the next read of this property reflects it, and the Translated object
        /// does not need to be recreated.
        /// </summary>
        public string StrDirectionLeft {
            get {
                return TranslatedResources.StrDirectionLeft;
            }
        }

        public string StrDirectionOut {
            get {
                return TranslatedResources.StrDirectionOut;
            }
        }

        public string StrDirectionRight {
            get {
                return TranslatedResources.StrDirectionRight;
            }
        }

        public string StrDirectionUp {
            get {
                return TranslatedResources.StrDirectionUp;
            }
        }

        public string StrDirectionUpLeft {
            get {
                return TranslatedResources.StrDirectionUpLeft;
            }
        }

        public string StrDirectionUpRight {
            get {
                return TranslatedResources.StrDirectionUpRight;
            }
        }

        /// <summary>
        /// StrDirectionVertical, StrDirectionVerticalIn and StrDirectionVerticalOut read three
        /// independent resource members. Nothing here builds the longer ones from the shorter, so
        /// rewording one leaves the others unchanged, and each must be edited on its own.
        /// </summary>
        public string StrDirectionVertical {
            get {
                return TranslatedResources.StrDirectionVertical;
            }
        }

        public string StrDirectionVerticalIn {
            get {
                return TranslatedResources.StrDirectionVerticalIn;
            }
        }

        public string StrDirectionVerticalOut {
            get {
                return TranslatedResources.StrDirectionVerticalOut;
            }
        }

        /// <summary>
        /// The resource value is passed through without a null check or default. If the member ever
        /// yields null, the caller receives null and must cope with it, because no substitute text
        /// is supplied at this level.
        /// </summary>
        public string StrDirectoryNotFound {
            get {
                return TranslatedResources.StrDirectoryNotFound;
            }
        }

        public string StrDirectoryPermissionDenied {
            get {
                return TranslatedResources.StrDirectoryPermissionDenied;
            }
        }

        public string StrDirectX11Hardware {
            get {
                return TranslatedResources.StrDirectX11Hardware;
            }
        }

        public string StrDirectX11Software {
            get {
                return TranslatedResources.StrDirectX11Software;
            }
        }

        public string StrDisabled {
            get {
                return TranslatedResources.StrDisabled;
            }
        }

        public string StrDiscardChanges {
            get {
                return TranslatedResources.StrDiscardChanges;
            }
        }

        public string StrDiscipline {
            get {
                return TranslatedResources.StrDiscipline;
            }
        }

        public string StrDisconnected {
            get {
                return TranslatedResources.StrDisconnected;
            }
        }

        public string StrDismiss {
            get {
                return TranslatedResources.StrDismiss;
            }
        }

        public string StrDisplay {
            get {
                return TranslatedResources.StrDisplay;
            }
        }

        public string StrDisplayBookmarksInViewerByDefault {
            get {
                return TranslatedResources.StrDisplayBookmarksInViewerByDefault;
            }
        }

        public string StrDisplayBoundingBoxes {
            get {
                return TranslatedResources.StrDisplayBoundingBoxes;
            }
        }

        public string StrDisplayed {
            get {
                return TranslatedResources.StrDisplayed;
            }
        }

        public string StrDisplayFilePropertiesWhenCreatingNewModel {
            get {
                return TranslatedResources.StrDisplayFilePropertiesWhenCreatingNewModel;
            }
        }

        /// <summary>
        /// StrDisplayName and StrDisplayNameColon below are separate resource entries. The Colon
        /// variant is not produced by appending anything to this value in code, so a wording change
        /// has to be made in both entries to keep them consistent.
        /// </summary>
        public string StrDisplayName {
            get {
                return TranslatedResources.StrDisplayName;
            }
        }

        public string StrDisplayNameColon {
            get {
                return TranslatedResources.StrDisplayNameColon;
            }
        }

        public string StrDisplayOrder {
            get {
                return TranslatedResources.StrDisplayOrder;
            }
        }

        public string StrDisplaySettings {
            get {
                return TranslatedResources.StrDisplaySettings;
            }
        }

        public string StrDisregardBorders {
            get {
                return TranslatedResources.StrDisregardBorders;
            }
        }

        public string StrDissolve {
            get {
                return TranslatedResources.StrDissolve;
            }
        }

        public string StrDistinguishedName {
            get {
                return TranslatedResources.StrDistinguishedName;
            }
        }

        public string StrDmmm {
            get {
                return TranslatedResources.StrDmmm;
            }
        }

        public string StrDmmmyy {
            get {
                return TranslatedResources.StrDmmmyy;
            }
        }

        public string StrDmmmyyyy {
            get {
                return TranslatedResources.StrDmmmyyyy;
            }
        }

        public string StrDMSBlankNameAlreadyExists {
            get {
                return TranslatedResources.StrDMSBlankNameAlreadyExists;
            }
        }

        public string StrDMSLogin {
            get {
                return TranslatedResources.StrDMSLogin;
            }
        }

        public string StrDMSLogout {
            get {
                return TranslatedResources.StrDMSLogout;
            }
        }

        public string StrDMSOpenFile {
            get {
                return TranslatedResources.StrDMSOpenFile;
            }
        }

        public string StrDMSSaveAs {
            get {
                return TranslatedResources.StrDMSSaveAs;
            }
        }

        public string StrDMSSiteNameAlreadyExists {
            get {
                return TranslatedResources.StrDMSSiteNameAlreadyExists;
            }
        }

        public string StrDMSSiteNotFound {
            get {
                return TranslatedResources.StrDMSSiteNotFound;
            }
        }

        public string StrDMSType {
            get {
                return TranslatedResources.StrDMSType;
            }
        }

        public string StrDocProcReportTotals {
            get {
                return TranslatedResources.StrDocProcReportTotals;
            }
        }

        public string StrDocPropClient {
            get {
                return TranslatedResources.StrDocPropClient;
            }
        }

        public string StrDocPropLocale {
            get {
                return TranslatedResources.StrDocPropLocale;
            }
        }

        public string StrDocPropProject {
            get {
                return TranslatedResources.StrDocPropProject;
            }
        }

        public string StrDocPropRevisor {
            get {
                return TranslatedResources.StrDocPropRevisor;
            }
        }

        public string StrDocPropTitle {
            get {
                return TranslatedResources.StrDocPropTitle;
            }
        }

        public string StrDocument {
            get {
                return TranslatedResources.StrDocument;
            }
        }

        /// <summary>
        /// The digits in StrDocument1Colon and StrDocument2Colon are part of the member names, not
        /// indices. There is no array or numeric lookup behind them, so a further numbered label
        /// would need its own resource member and its own getter.
        /// </summary>
        public string StrDocument1Colon {
            get {
                return TranslatedResources.StrDocument1Colon;
            }
        }

        public string StrDocument2Colon {
            get {
                return TranslatedResources.StrDocument2Colon;
            }
        }

        public string StrDocumentAARemoved {
            get {
                return TranslatedResources.StrDocumentAARemoved;
            }
        }

        public string StrDocumentAlreadyExistsAsNewLayer {
            get {
                return TranslatedResources.StrDocumentAlreadyExistsAsNewLayer;
            }
        }

        public string StrDocumentAOnly {
            get {
                return TranslatedResources.StrDocumentAOnly;
            }
        }

        public string StrDocumentAPageRange {
            get {
                return TranslatedResources.StrDocumentAPageRange;
            }
        }

        public string StrDocumentBased {
            get {
                return TranslatedResources.StrDocumentBased;
            }
        }

        public string StrDocumentBOnly {
            get {
                return TranslatedResources.StrDocumentBOnly;
            }
        }

        public string StrDocumentBPageRange {
            get {
                return TranslatedResources.StrDocumentBPageRange;
            }
        }

        public string StrDocumentColon {
            get {
                return TranslatedResources.StrDocumentColon;
            }
        }

        public string StrDocumentContainsAA {
            get {
                return TranslatedResources.StrDocumentContainsAA;
            }
        }

        public string StrDocumentHasChanged {
            get {
                return TranslatedResources.StrDocumentHasChanged;
            }
        }

        public string StrDocumentHeight {
            get {
                return TranslatedResources.StrDocumentHeight;
            }
        }

        /// <summary>
        /// This reads a distinct resource member from StrDocumentHeight just above. The two are not
        /// linked in code, and the same holds for the StrDocumentWidth and StrDocumentWidthColon
        /// pair further down.
        /// </summary>
        public string StrDocumentHeightColon {
            get {
                return TranslatedResources.StrDocumentHeightColon;
            }
        }

        public string StrDocumentIsCertified {
            get {
                return TranslatedResources.StrDocumentIsCertified;
            }
        }

        public string StrDocumentIsPDFA {
            get {
                return TranslatedResources.StrDocumentIsPDFA;
            }
        }

        public string StrDocumentManagement {
            get {
                return TranslatedResources.StrDocumentManagement;
            }
        }

        public string StrDocumentManagementSystems {
            get {
                return TranslatedResources.StrDocumentManagementSystems;
            }
        }

        public string StrDocumentMarkup {
            get {
                return TranslatedResources.StrDocumentMarkup;
            }
        }

        public string StrDocumentOnly {
            get {
                return TranslatedResources.StrDocumentOnly;
            }
        }

        public string StrDocumentOptions {
            get {
                return TranslatedResources.StrDocumentOptions;
            }
        }

        public string StrDocumentPathColon {
            get {
                return TranslatedResources.StrDocumentPathColon;
            }
        }

        public string StrDocumentProperties {
            get {
                return TranslatedResources.StrDocumentProperties;
            }
        }

        public string StrDocumentPropertiesCtrlD {
            get {
                return TranslatedResources.StrDocumentPropertiesCtrlD;
            }
        }

        public string StrDocumentRestrictionsSummary {
            get {
                return TranslatedResources.StrDocumentRestrictionsSummary;
            }
        }

        public string StrDocuments {
            get {
                return TranslatedResources.StrDocuments;
            }
        }

        public string StrDocumentSecurity {
            get {
                return TranslatedResources.StrDocumentSecurity;
            }
        }

        public string StrDocumentStructure {
            get {
                return TranslatedResources.StrDocumentStructure;
            }
        }

        public string StrDocumentSuccess {
            get {
                return TranslatedResources.StrDocumentSuccess;
            }
        }

        public string StrDocumentTitle {
            get {
                return TranslatedResources.StrDocumentTitle;
            }
        }

        public string StrDocumentTypeColon {
            get {
                return TranslatedResources.StrDocumentTypeColon;
            }
        }

        public string StrDocumentUploadPermissionDenied {
            get {
                return TranslatedResources.StrDocumentUploadPermissionDenied;
            }
        }

        public string StrDocumentWidth {
            get {
                return TranslatedResources.StrDocumentWidth;
            }
        }

        public string StrDocumentWidthColon {
            get {
                return TranslatedResources.StrDocumentWidthColon;
            }
        }

        public string StrDomainEmailColon {
            get {
                return TranslatedResources.StrDomainEmailColon;
            }
        }

        /// <summary>
        /// The trailing digit is simply part of the resource key name that this getter reads
        /// verbatim. It carries no numeric meaning in this code and selects no variant at run time.
        /// </summary>
        public string StrDone1 {
            get {
                return TranslatedResources.StrDone1;
            }
        }

        public string StrDoNothing {
            get {
                return TranslatedResources.StrDoNothing;
            }
        }

        public string StrDoNotProcess {
            get {
                return TranslatedResources.StrDoNotProcess;
            }
        }

        public string StrDoNotSaveFiles {
            get {
                return TranslatedResources.StrDoNotSaveFiles;
            }
        }

        /// <summary>
        /// StrDoNotShowThisMessageAgain and StrDontShowAgain, a few members below, read two
        /// unrelated resource members. This class makes no choice between them, and the caller
        /// decides which text to display.
        /// </summary>
        public string StrDoNotShowThisMessageAgain {
            get {
                return TranslatedResources.StrDoNotShowThisMessageAgain;
            }
        }

        public string StrDontShowAgain {
            get {
                return TranslatedResources.StrDontShowAgain;
            }
        }

        /// <summary>
        /// At this point the declarations are not in strict alphabetical order, and the order has
        /// no effect. Every property is bound to its resource member by name at compile time, so
        /// members can be moved or regrouped without changing behavior.
        /// </summary>
        public string StrDontLetSomeoneElseEditMarkups {
            get {
                return TranslatedResources.StrDontLetSomeoneElseEditMarkups;
            }
        }

        public string StrDontUpdate {
            get {
                return TranslatedResources.StrDontUpdate;
            }
        }

        public string StrDontSave {
            get {
                return TranslatedResources.StrDontSave;
            }
        }

        public string StrDoorOpen {
            get {
                return TranslatedResources.StrDoorOpen;
            }
        }

        public string StrDotStudioTitle {
            get {
                return TranslatedResources.StrDotStudioTitle;
            }
        }

        public string StrDoubleClickModifyPageRange {
            get {
                return TranslatedResources.StrDoubleClickModifyPageRange;
            }
        }

        public string StrDownloadCanceled {
            get {
                return TranslatedResources.StrDownloadCanceled;
            }
        }

        public string StrDownloadCopy {
            get {
                return TranslatedResources.StrDownloadCopy;
            }
        }

        public string StrDownloadFailed {
            get {
                return TranslatedResources.StrDownloadFailed;
            }
        }

        public string StrDownloading {
            get {
                return TranslatedResources.StrDownloading;
            }
        }

        /// <summary>
        /// StrDownloading1 reads a member separate from StrDownloading just above. The two values
        /// are fetched independently and may differ freely, since nothing here relates them.
        /// </summary>
        public string StrDownloading1 {
            get {
                return TranslatedResources.StrDownloading1;
            }
        }

        public string StrDownloadingDocuments {
            get {
                return TranslatedResources.StrDownloadingDocuments;
            }
        }

        public string StrDownloadingDot3X {
            get {
                return TranslatedResources.StrDownloadingDot3X;
            }
        }

        public string StrDownloadingMarkupResources {
            get {
                return TranslatedResources.StrDownloadingMarkupResources;
            }
        }

        public string StrDownloadingMarkups {
            get {
                return TranslatedResources.StrDownloadingMarkups;
            }
        }

        public string StrDownloadingMarkupsDot3X {
            get {
                return TranslatedResources.StrDownloadingMarkupsDot3X;
            }
        }

        public string StrDownloadingTiles {
            get {
                return TranslatedResources.StrDownloadingTiles;
            }
        }

        public string StrDownloadingViews {
            get {
                return TranslatedResources.StrDownloadingViews;
            }
        }

        public string StrDownloadingXMarkupResources {
            get {
                return TranslatedResources.StrDownloadingXMarkupResources;
            }
        }

        public string StrDownloadingXSessionMarkups {
            get {
                return TranslatedResources.StrDownloadingXSessionMarkups;
            }
        }

        public string StrDownloadingXViews {
            get {
                return TranslatedResources.StrDownloadingXViews;
            }
        }

        /// <summary>
        /// StrDpi, StrDPI1 and StrDPIColon use different casing. C# member names are case
        /// sensitive, so each getter must match the exact casing of its resource member, or the
        /// build fails on the access.
        /// </summary>
        public string StrDpi {
            get {
                return TranslatedResources.StrDpi;
            }
        }

        public string StrDPI1 {
            get {
                return TranslatedResources.StrDPI1;
            }
        }

        public string StrDPIColon {
            get {
                return TranslatedResources.StrDPIColon;
            }
        }

        public string StrDraft {
            get {
                return TranslatedResources.StrDraft;
            }
        }

        public string StrDraftQuality {
            get {
                return TranslatedResources.StrDraftQuality;
            }
        }

        public string StrDragBehaviorForShapesColon {
            get {
                return TranslatedResources.StrDragBehaviorForShapesColon;
            }
        }

        public string StrDragCurves {
            get {
                return TranslatedResources.StrDragCurves;
            }
        }

        public string StrDragFilesFoldersSelectOptionBelow {
            get {
                return TranslatedResources.StrDragFilesFoldersSelectOptionBelow;
            }
        }

        public string StrDragFilesHereConvertOr {
            get {
                return TranslatedResources.StrDragFilesHereConvertOr;
            }
        }

        public string StrDragRectangle {
            get {
                return TranslatedResources.StrDragRectangle;
            }
        }

        public string StrDrawing {
            get {
                return TranslatedResources.StrDrawing;
            }
        }

        public string StrDrawingAndLayout {
            get {
                return TranslatedResources.StrDrawingAndLayout;
            }
        }

        public string StrDrawingColon {
            get {
                return TranslatedResources.StrDrawingColon;
            }
        }

        public string StrDrawingColor {
            get {
                return TranslatedResources.StrDrawingColor;
            }
        }

        public string StrDrawingDate {
            get {
                return TranslatedResources.StrDrawingDate;
            }
        }

        public string StrDrawingFilter {
            get {
                return TranslatedResources.StrDrawingFilter;
            }
        }

        public string StrDrawingLayout {
            get {
                return TranslatedResources.StrDrawingLayout;
            }
        }

        public string StrDrawingLog {
            get {
                return TranslatedResources.StrDrawingLog;
            }
        }

        public string StrDrawingMode {
            get {
                return TranslatedResources.StrDrawingMode;
            }
        }

        public string StrDrawingNumberColon {
            get {
                return TranslatedResources.StrDrawingNumberColon;
            }
        }

        public string StrDrawings {
            get {
                return TranslatedResources.StrDrawings;
            }
        }

        public string StrDrawnBy {
            get {
                return TranslatedResources.StrDrawnBy;
            }
        }

        public string StrDriverColon {
            get {
                return TranslatedResources.StrDriverColon;
            }
        }

        public string StrDropEmbedded {
            get {
                return TranslatedResources.StrDropEmbedded;
            }
        }

        public string StrDropFreeXRefs {
            get {
                return TranslatedResources.StrDropFreeXRefs;
            }
        }

        public string StrDropMetadata {
            get {
                return TranslatedResources.StrDropMetadata;
            }
        }

        public string StrDroppingFontsMisc {
            get {
                return TranslatedResources.StrDroppingFontsMisc;
            }
        }

        public string StrDroppingUnusedResources {
            get {
                return TranslatedResources.StrDroppingUnusedResources;
            }
        }

        public string StrDropPrivateData {
            get {
                return TranslatedResources.StrDropPrivateData;
            }
        }

        public string StrDropThumbnails {
            get {
                return TranslatedResources.StrDropThumbnails;
            }
        }

        public string StrDropUnusedResources {
            get {
                return TranslatedResources.StrDropUnusedResources;
            }
        }

        public string StrDueDate {
            get {
                return TranslatedResources.StrDueDate;
            }
        }

        public string StrDuplicate {
            get {
                return TranslatedResources.StrDuplicate;
            }
        }

        public string StrDynamic {
            get {
                return TranslatedResources.StrDynamic;
            }
        }

        public string StrDynamicallySetAsDefaultProperties {
            get {
                return TranslatedResources.StrDynamicallySetAsDefaultProperties;
            }
        }

        public string StrDynamicFill {
            get {
                return TranslatedResources.StrDynamicFill;
            }
        }

        public string StrDynamicFillAddBoundary {
            get {
                return TranslatedResources.StrDynamicFillAddBoundary;
            }
        }

        public string StrDynamicFillInputDPI {
            get {
                return TranslatedResources.StrDynamicFillInputDPI;
            }
        }

        /// <summary>
        /// Like StrDynamicFillInputDPI just above, this simply returns its own same-named member.
        /// Choosing between the plain and the numbered form is left entirely to the calling code.
        /// </summary>
        public string StrDynamicFillInputDPI1 {
            get {
                return TranslatedResources.StrDynamicFillInputDPI1;
            }
        }

        public string StrDynamicFillInputColon {
            get {
                return TranslatedResources.StrDynamicFillInputColon;
            }
        }

        public string StrDynamicFillSpace {
            get {
                return TranslatedResources.StrDynamicFillSpace;
            }
        }

        public string StrDynamicText {
            get {
                return TranslatedResources.StrDynamicText;
            }
        }

        public string StrEarlierThisMonth {
            get {
                return TranslatedResources.StrEarlierThisMonth;
            }
        }

        public string StrEdgeSensitivity {
            get {
                return TranslatedResources.StrEdgeSensitivity;
            }
        }

        public string StrEdgeSensitivityColon {
            get {
                return TranslatedResources.StrEdgeSensitivityColon;
            }
        }

        public string StrEdit {
            get {
                return TranslatedResources.StrEdit;
            }
        }

        public string StrEdit3DContent {
            get {
                return TranslatedResources.StrEdit3DContent;
            }
        }

        public string StrEditAction {
            get {
                return TranslatedResources.StrEditAction;
            }
        }

        /// <summary>
        /// StrEditAmp and StrEditAmpEllipsis below are two separate resource entries. No characters
        /// are added or removed in code between them, so any difference in their text comes only
        /// from the resource values themselves.
        /// </summary>
        public string StrEditAmp {
            get {
                return TranslatedResources.StrEditAmp;
            }
        }

        public string StrEditAmpEllipsis {
            get {
                return TranslatedResources.StrEditAmpEllipsis;
            }
        }

        public string StrEditArcMsg {
            get {
                return TranslatedResources.StrEditArcMsg;
            }
        }

        public string StrEditAuthor {
            get {
                return TranslatedResources.StrEditAuthor;
            }
        }

        public string StrEditBookmarkAction {
            get {
                return TranslatedResources.StrEditBookmarkAction;
            }
        }

        public string StrEditBookmarkProperties {
            get {
                return TranslatedResources.StrEditBookmarkProperties;
            }
        }

        public string StrEditBookmarkText {
            get {
                return TranslatedResources.StrEditBookmarkText;
            }
        }

        public string StrEditCalloutMsg {
            get {
                return TranslatedResources.StrEditCalloutMsg;
            }
        }

        public string StrEditCloudMsg {
            get {
                return TranslatedResources.StrEditCloudMsg;
            }
        }

        public string StrEditColumns {
            get {
                return TranslatedResources.StrEditColumns;
            }
        }

        public string StrEditComments {
            get {
                return TranslatedResources.StrEditComments;
            }
        }

        public string StrEditCustomColumn {
            get {
                return TranslatedResources.StrEditCustomColumn;
            }
        }

        public string StrEditDefaults {
            get {
                return TranslatedResources.StrEditDefaults;
            }
        }

        public string StrEditDefaultsEllipsis {
            get {
                return TranslatedResources.StrEditDefaultsEllipsis;
            }
        }

        public string StrEditDepth {
            get {
                return TranslatedResources.StrEditDepth;
            }
        }

        public string StrEditDescription {
            get {
                return TranslatedResources.StrEditDescription;
            }
        }

        public string StrEditDestination {
            get {
                return TranslatedResources.StrEditDestination;
            }
        }

        /// <summary>
        /// The trailing 2 is part of the resource key, as with StrEditFreeText2 further down. The
        /// getter does not compute a second variant from another string.
        /// </summary>
        public string StrEditDimension2 {
            get {
                return TranslatedResources.StrEditDimension2;
            }
        }

        public string StrEditDocument {
            get {
                return TranslatedResources.StrEditDocument;
            }
        }

        public string StrEditDocumentManagementSystem {
            get {
                return TranslatedResources.StrEditDocumentManagementSystem;
            }
        }

        public string StrEditEllipseMsg {
            get {
                return TranslatedResources.StrEditEllipseMsg;
            }
        }

        public string StrEditEllipses {
            get {
                return TranslatedResources.StrEditEllipses;
            }
        }

        public string StrEditEmbeddedCategories {
            get {
                return TranslatedResources.StrEditEmbeddedCategories;
            }
        }

        public string StrEditFieldProperties {
            get {
                return TranslatedResources.StrEditFieldProperties;
            }
        }

        public string StrEditFiles {
            get {
                return TranslatedResources.StrEditFiles;
            }
        }

        public string StrEditFlagAction {
            get {
                return TranslatedResources.StrEditFlagAction;
            }
        }

        public string StrEditFlagMsg {
            get {
                return TranslatedResources.StrEditFlagMsg;
            }
        }

        public string StrEditFlagProperties {
            get {
                return TranslatedResources.StrEditFlagProperties;
            }
        }

        public string StrEditFlagText {
            get {
                return TranslatedResources.StrEditFlagText;
            }
        }

        public string StrEditFormFields {
            get {
                return TranslatedResources.StrEditFormFields;
            }
        }

        /// <summary>
        /// StrEditFreeText2 and StrEditFreetextMsg spell the same word with different
        /// capitalization. Because member lookup is case sensitive, copy the exact spelling of the
        /// resource member when adding or renaming a getter near these two.
        /// </summary>
        public string StrEditFreeText2 {
            get {
                return TranslatedResources.StrEditFreeText2;
            }
        }

        public string StrEditFreetextMsg {
            get {
                return TranslatedResources.StrEditFreetextMsg;
            }
        }

        public string StrEditHyperlinkAction {
            get {
                return TranslatedResources.StrEditHyperlinkAction;
            }
        }

        public string StrEditImageMsg {
            get {
                return TranslatedResources.StrEditImageMsg;
            }
        }

        public string StrEditingColon {
            get {
                return TranslatedResources.StrEditingColon;
            }
        }

        public string StrEditInkMsg {
            get {
                return TranslatedResources.StrEditInkMsg;
            }
        }

        public string StrEditJavaScriptCode {
            get {
                return TranslatedResources.StrEditJavaScriptCode;
            }
        }

        public string StrEditLabel {
            get {
                return TranslatedResources.StrEditLabel;
            }
        }

        public string StrEditLayerProperties {
            get {
                return TranslatedResources.StrEditLayerProperties;
            }
        }

        public string StrEditLeaderLineMsg {
            get {
                return TranslatedResources.StrEditLeaderLineMsg;
            }
        }

        public string StrEditLegendColumns {
            get {
                return TranslatedResources.StrEditLegendColumns;
            }
        }

        public string StrEditLineMsg {
            get {
                return TranslatedResources.StrEditLineMsg;
            }
        }

        public string StrEditLineStyleSet {
            get {
                return TranslatedResources.StrEditLineStyleSet;
            }
        }

        public string StrEditLink {
            get {
                return TranslatedResources.StrEditLink;
            }
        }

        /// <summary>
        /// A new string follows the pattern used throughout this block. Add the member to the
        /// resource class first, then add a getter here that returns it, because the getter cannot
        /// compile until that resource member exists.
        /// </summary>
        public string StrEditMarkups {
            get {
                return TranslatedResources.StrEditMarkups;
            }
        }
    }
}
