namespace Mirilix.Windows.Properties {
    public partial class Resources {

        public static string StrMeasureRadiusMsg {
            get {
                return ResourceManager.GetString("StrMeasureRadiusMsg", resourceCulture);
            }
        }
        
        public static string StrMeasureVolumeFormatDefault {
            get {
                return ResourceManager.GetString("StrMeasureVolumeFormatDefault", resourceCulture);
            }
        }
        
        public static string StrMedium {
            get {
                return ResourceManager.GetString("StrMedium", resourceCulture);
            }
        }
        
        public static string StrMenuBar {
            get {
                return ResourceManager.GetString("StrMenuBar", resourceCulture);
            }
        }
        
        public static string StrMessage {
            get {
                return ResourceManager.GetString("StrMessage", resourceCulture);
            }
        }
        
        public static string StrMetadata {
            get {
                return ResourceManager.GetString("StrMetadata", resourceCulture);
            }
        }
        
        public static string StrMethodNotSupported {
            get {
                return ResourceManager.GetString("StrMethodNotSupported", resourceCulture);
            }
        }
        
        public static string StrMigrated {
            get {
                return ResourceManager.GetString("StrMigrated", resourceCulture);
            }
        }
        
        public static string StrMigrateTypewrittenText {
            get {
                return ResourceManager.GetString("StrMigrateTypewrittenText", resourceCulture);
            }
        }
        
        public static string StrMigrating {
            get {
                return ResourceManager.GetString("StrMigrating", resourceCulture);
            }
        }
        
        public static string StrMigratingTypewrittenText {
            get {
                return ResourceManager.GetString("StrMigratingTypewrittenText", resourceCulture);
            }
        }
        
        public static string StrMigratingXofYFilesInProjectZ {
            get {
                return ResourceManager.GetString("StrMigratingXofYFilesInProjectZ", resourceCulture);
            }
        }
        
        public static string StrMigrationComplete {
            get {
                return ResourceManager.GetString("StrMigrationComplete", resourceCulture);
            }
        }
        
        public static string StrMigrationSkipped {
            get {
                return ResourceManager.GetString("StrMigrationSkipped", resourceCulture);
            }
        }
        
        public static string StrMigrationStatusFormatted {
            get {
                return ResourceManager.GetString("StrMigrationStatusFormatted", resourceCulture);
            }
        }
        
        public static string StrMinor {
            get {
                return ResourceManager.GetString("StrMinor", resourceCulture);
            }
        }
        
        public static string StrMinus {
            get {
                return ResourceManager.GetString("StrMinus", resourceCulture);
            }
        }
        
        public static string StrMinutes {
            get {
                return ResourceManager.GetString("StrMinutes", resourceCulture);
            }
        }
        
        public static string StrMirrorHorizontal {
            get {
                return ResourceManager.GetString("StrMirrorHorizontal", resourceCulture);
            }
        }
        
        public static string StrMirrorVertical {
            get {
                return ResourceManager.GetString("StrMirrorVertical", resourceCulture);
            }
        }
        
        public static string StrMissing {
            get {
                return ResourceManager.GetString("StrMissing", resourceCulture);
            }
        }
        
        public static string StrMissingUsernameOrComputerNameInToolSetLock {
            get {
                return ResourceManager.GetString("StrMissingUsernameOrComputerNameInToolSetLock", resourceCulture);
            }
        }
        
        public static string StrModel {
            get {
                return ResourceManager.GetString("StrModel", resourceCulture);
            }
        }
        
        public static string StrModified {
            get {
                return ResourceManager.GetString("StrModified", resourceCulture);
            }
        }
        
        public static string StrModifyColumn {
            get {
                return ResourceManager.GetString("StrModifyColumn", resourceCulture);
            }
        }
        
        public static string StrModifyCustomWord {
            get {
                return ResourceManager.GetString("StrModifyCustomWord", resourceCulture);
            }
        }
        
        public static string StrModifyDate {
            get {
                return ResourceManager.GetString("StrModifyDate", resourceCulture);
            }
        }
        
        public static string StrModifyEmailAddress {
            get {
                return ResourceManager.GetString("StrModifyEmailAddress", resourceCulture);
            }
        }
        
        public static string StrModifyToolbar {
            get {
                return ResourceManager.GetString("StrModifyToolbar", resourceCulture);
            }
        }
        
        public static string StrModifyViewport {
            get {
                return ResourceManager.GetString("StrModifyViewport", resourceCulture);
            }
        }
        
        public static string StrMonday {
            get {
                return ResourceManager.GetString("StrMonday", resourceCulture);
            }
        }
        
        public static string StrMonthFullName {
            get {
                return ResourceManager.GetString("StrMonthFullName", resourceCulture);
            }
        }
        
        public static string StrMonthThreeLetter {
            get {
                return ResourceManager.GetString("StrMonthThreeLetter", resourceCulture);
            }
        }
        
        public static string StrMonthTwoDigit {
            get {
                return ResourceManager.GetString("StrMonthTwoDigit", resourceCulture);
            }
        }
        
        public static string StrMore {
            get {
                return ResourceManager.GetString("StrMore", resourceCulture);
            }
        }
        
        public static string StrMostAccessed {
            get {
                return ResourceManager.GetString("StrMostAccessed", resourceCulture);
            }
        }
        
        public static string StrMove {
            get {
                return ResourceManager.GetString("StrMove", resourceCulture);
            }
        }
        
        public static string StrMoveMarkups {
            get {
                return ResourceManager.GetString("StrMoveMarkups", resourceCulture);
            }
        }
        
        public static string StrMoveSpaces {
            get {
                return ResourceManager.GetString("StrMoveSpaces", resourceCulture);
            }
        }
        
        public static string StrMovingX {
            get {
                return ResourceManager.GetString("StrMovingX", resourceCulture);
            }
        }
        
        public static string StrMsgAutoCompleteWordAlreadyDefined {
            get {
                return ResourceManager.GetString("StrMsgAutoCompleteWordAlreadyDefined", resourceCulture);
            }
        }
        
        public static string StrMultipleFilesFound {
            get {
                return ResourceManager.GetString("StrMultipleFilesFound", resourceCulture);
            }
        }
        
        public static string StrMultipleFoldersSelected {
            get {
                return ResourceManager.GetString("StrMultipleFoldersSelected", resourceCulture);
            }
        }
        
        public static string StrMultipleLayerProperties {
            get {
                return ResourceManager.GetString("StrMultipleLayerProperties", resourceCulture);
            }
        }
        
        public static string StrMultipleProperties {
            get {
                return ResourceManager.GetString("StrMultipleProperties", resourceCulture);
            }
        }
        
        public static string StrMultipleSelection {
            get {
                return ResourceManager.GetString("StrMultipleSelection", resourceCulture);
            }
        }

        public static string StrMultiply {
            get {
                return ResourceManager.GetString("StrMultiply", resourceCulture);
            }
        }
        
        public static string StrMustSaveDocument {
            get {
                return ResourceManager.GetString("StrMustSaveDocument", resourceCulture);
            }
        }
        
        public static string StrMyComputer {
            get {
                return ResourceManager.GetString("StrMyComputer", resourceCulture);
            }
        }
        
        public static string StrMyProjects {
            get {
                return ResourceManager.GetString("StrMyProjects", resourceCulture);
            }
        }
        
        public static string StrMySessions {
            get {
                return ResourceManager.GetString("StrMySessions", resourceCulture);
            }
        }
        
        public static string StrMyTools {
            get {
                return ResourceManager.GetString("StrMyTools", resourceCulture);
            }
        }
        
        public static string StrName {
            get {
                return ResourceManager.GetString("StrName", resourceCulture);
            }
        }
        
        public static string StrNameColon {
            get {
                return ResourceManager.GetString("StrNameColon", resourceCulture);
            }
        }
        
        public static string StrNavigation {
            get {
                return ResourceManager.GetString("StrNavigation", resourceCulture);
            }
        }
        
        public static string StrNavigationBarLeft {
            get {
                return ResourceManager.GetString("StrNavigationBarLeft", resourceCulture);
            }
        }
        
        public static string StrNavigationBarMiddle {
            get {
                return ResourceManager.GetString("StrNavigationBarMiddle", resourceCulture);
            }
        }
        
        public static string StrNavigationBarRight {
            get {
                return ResourceManager.GetString("StrNavigationBarRight", resourceCulture);
            }
        }
        
        public static string StrNeverRaster {
            get {
                return ResourceManager.GetString("StrNeverRaster", resourceCulture);
            }
        }
        
        public static string StrNew {
            get {
                return ResourceManager.GetString("StrNew", resourceCulture);
            }
        }
        
        public static string StrNew3DPDF {
            get {
                return ResourceManager.GetString("StrNew3DPDF", resourceCulture);
            }
        }
        
        public static string StrNewBatchSearch {
            get {
                return ResourceManager.GetString("StrNewBatchSearch", resourceCulture);
            }
        }
        
        public static string StrNewCategory {
            get {
                return ResourceManager.GetString("StrNewCategory", resourceCulture);
            }
        }
        
        public static string StrNewConfiguration {
            get {
                return ResourceManager.GetString("StrNewConfiguration", resourceCulture);
            }
        }
        
        public static string StrNewCopyCurrentPage {
            get {
                return ResourceManager.GetString("StrNewCopyCurrentPage", resourceCulture);
            }
        }
        
        public static string StrNewCopyRevisedPage {
            get {
                return ResourceManager.GetString("StrNewCopyRevisedPage", resourceCulture);
            }
        }
        
        public static string StrNewCustomWord {
            get {
                return ResourceManager.GetString("StrNewCustomWord", resourceCulture);
            }
        }
        
        public static string StrNewFolder {
            get {
                return ResourceManager.GetString("StrNewFolder", resourceCulture);
            }
        }
        
        public static string StrNewLayer {
            get {
                return ResourceManager.GetString("StrNewLayer", resourceCulture);
            }
        }
        
        public static string StrNewLayerConfiguration {
            get {
                return ResourceManager.GetString("StrNewLayerConfiguration", resourceCulture);
            }
        }
        
        public static string StrNewLayerGroup {
            get {
                return ResourceManager.GetString("StrNewLayerGroup", resourceCulture);
            }
        }
        
        public static string StrNewParagraph {
            get {
                return ResourceManager.GetString("StrNewParagraph", resourceCulture);
            }
        }
        
        public static string StrNewProject {
            get {
                return ResourceManager.GetString("StrNewProject", resourceCulture);
            }
        }
        
        public static string StrNewRevisionColonSpace {
            get {
                return ResourceManager.GetString("StrNewRevisionColonSpace", resourceCulture);
            }
        }
        
        public static string StrNewServer {
            get {
                return ResourceManager.GetString("StrNewServer", resourceCulture);
            }
        }
        
        public static string StrNewSession {
            get {
                return ResourceManager.GetString("StrNewSession", resourceCulture);
            }
        }
        
        public static string StrNewsUpdatesCurrentlyUnavailable {
            get {
                return ResourceManager.GetString("StrNewsUpdatesCurrentlyUnavailable", resourceCulture);
            }
        }
        
        public static string StrNewToolbar {
            get {
                return ResourceManager.GetString("StrNewToolbar", resourceCulture);
            }
        }
        
        public static string StrNewVersionFoundQuestion {
            get {
                return ResourceManager.GetString("StrNewVersionFoundQuestion", resourceCulture);
            }
        }
        
        public static string StrNext {
            get {
                return ResourceManager.GetString("StrNext", resourceCulture);
            }
        }
        
        public static string StrNextWeeks {
            get {
                return ResourceManager.GetString("StrNextWeeks", resourceCulture);
            }
        }
        
        public static string StrNHyperlinksWereCreated {
            get {
                return ResourceManager.GetString("StrNHyperlinksWereCreated", resourceCulture);
            }
        }
        
        public static string StrNightLights {
            get {
                return ResourceManager.GetString("StrNightLights", resourceCulture);
            }
        }
        
        public static string StrNo {
            get {
                return ResourceManager.GetString("StrNo", resourceCulture);
            }
        }
        
        public static string StrNoActiveProfileSelected {
            get {
                return ResourceManager.GetString("StrNoActiveProfileSelected", resourceCulture);
            }
        }
        
        public static string StrNoAlternateMeaning {
            get {
                return ResourceManager.GetString("StrNoAlternateMeaning", resourceCulture);
            }
        }
        
        public static string StrNoChange {
            get {
                return ResourceManager.GetString("StrNoChange", resourceCulture);
            }
        }
        
        public static string StrNoChangesAllowed {
            get {
                return ResourceManager.GetString("StrNoChangesAllowed", resourceCulture);
            }
        }
        
        public static string StrNoDevicesWereFound {
            get {
                return ResourceManager.GetString("StrNoDevicesWereFound", resourceCulture);
            }
        }
        
        public static string StrNoExistingLayerSelected {
            get {
                return ResourceManager.GetString("StrNoExistingLayerSelected", resourceCulture);
            }
        }
        
        public static string StrNoGroupsOrUsersAvailable {
            get {
                return ResourceManager.GetString("StrNoGroupsOrUsersAvailable", resourceCulture);
            }
        }
        
        public static string StrNoHatchSetFileLocationSelected {
            get {
                return ResourceManager.GetString("StrNoHatchSetFileLocationSelected", resourceCulture);
            }
        }
        
        public static string StrNoHatchSetTitleSelected {
            get {
                return ResourceManager.GetString("StrNoHatchSetTitleSelected", resourceCulture);
            }
        }
        
        public static string StrNoHyperlinksWereFound {
            get {
                return ResourceManager.GetString("StrNoHyperlinksWereFound", resourceCulture);
            }
        }
        
        public static string StrNoLayerName {
            get {
                return ResourceManager.GetString("StrNoLayerName", resourceCulture);
            }
        }
        
        public static string StrNoLights {
            get {
                return ResourceManager.GetString("StrNoLights", resourceCulture);
            }
        }
        
        public static string StrNoLineSetFileLocationSelected {
            get {
                return ResourceManager.GetString("StrNoLineSetFileLocationSelected", resourceCulture);
            }
        }
        
        public static string StrNoLineSetTitleSelected {
            get {
                return ResourceManager.GetString("StrNoLineSetTitleSelected", resourceCulture);
            }
        }
        
        public static string StrNoLower {
            get {
                return ResourceManager.GetString("StrNoLower", resourceCulture);
            }
        }
        
        public static string StrNone {
            get {
                return ResourceManager.GetString("StrNone", resourceCulture);
            }
        }
        
        public static string StrNoneFeminineForm {
            get {
                return ResourceManager.GetString("StrNoneFeminineForm", resourceCulture);
            }
        }
        
        public static string StrNoNotifications {
            get {
                return ResourceManager.GetString("StrNoNotifications", resourceCulture);
            }
        }
        
        public static string StrNonZero {
            get {
                return ResourceManager.GetString("StrNonZero", resourceCulture);
            }
        }
        
        public static string StrNoPendingActivity {
            get {
                return ResourceManager.GetString("StrNoPendingActivity", resourceCulture);
            }
        }
        
        public static string StrNoPrintersWhereFound {
            get {
                return ResourceManager.GetString("StrNoPrintersWhereFound", resourceCulture);
            }
        }
        
        public static string StrNoResultsFound {
            get {
                return ResourceManager.GetString("StrNoResultsFound", resourceCulture);
            }
        }
        
        public static string StrNormal {
            get {
                return ResourceManager.GetString("StrNormal", resourceCulture);
            }
        }
        
        public static string StrNoSecurity {
            get {
                return ResourceManager.GetString("StrNoSecurity", resourceCulture);
            }
        }
        
        public static string StrNoStampsFound {
            get {
                return ResourceManager.GetString("StrNoStampsFound", resourceCulture);
            }
        }
        
        public static string StrNoSuggestions {
            get {
                return ResourceManager.GetString("StrNoSuggestions", resourceCulture);
            }
        }
        
        public static string StrNotAppendedWith {
            get {
                return ResourceManager.GetString("StrNotAppendedWith", resourceCulture);
            }
        }
        
        public static string StrNotComparedWith {
            get {
                return ResourceManager.GetString("StrNotComparedWith", resourceCulture);
            }
        }
        
        public static string StrNote {
            get {
                return ResourceManager.GetString("StrNote", resourceCulture);
            }
        }
        
        public static string StrNoteOriginalFilesAreOpenOverwrite {
            get {
                return ResourceManager.GetString("StrNoteOriginalFilesAreOpenOverwrite", resourceCulture);
            }
        }
        
        public static string StrNoteProperties {
            get {
                return ResourceManager.GetString("StrNoteProperties", resourceCulture);
            }
        }
        
        public static string StrNotifications {
            get {
                return ResourceManager.GetString("StrNotifications", resourceCulture);
            }
        }
        
        public static string StrNotInDictionary {
            get {
                return ResourceManager.GetString("StrNotInDictionary", resourceCulture);
            }
        }
        
        public static string StrNotInitialized {
            get {
                return ResourceManager.GetString("StrNotInitialized", resourceCulture);
            }
        }
        
        public static string StrNoToolSetFileLocationSelected {
            get {
                return ResourceManager.GetString("StrNoToolSetFileLocationSelected", resourceCulture);
            }
        }
        
        public static string StrNoToolSetTitleSelected {
            get {
                return ResourceManager.GetString("StrNoToolSetTitleSelected", resourceCulture);
            }
        }
        
        public static string StrNotOverlayedWith {
            get {
                return ResourceManager.GetString("StrNotOverlayedWith", resourceCulture);
            }
        }
        
        public static string StrNotPrependedWith {
            get {
                return ResourceManager.GetString("StrNotPrependedWith", resourceCulture);
            }
        }
        
        public static string StrNotReplacedWith {
            get {
                return ResourceManager.GetString("StrNotReplacedWith", resourceCulture);
            }
        }
        
        public static string StrNotSet {
            get {
                return ResourceManager.GetString("StrNotSet", resourceCulture);
            }
        }
        
        public static string StrNoValidTipFileWereFound {
            get {
                return ResourceManager.GetString("StrNoValidTipFileWereFound", resourceCulture);
            }
        }
        
        public static string StrNumber {
            get {
                return ResourceManager.GetString("StrNumber", resourceCulture);
            }
        }
        
        public static string StrNumberingPages {
            get {
                return ResourceManager.GetString("StrNumberingPages", resourceCulture);
            }
        }
        
        public static string StrNumericCurrency {
            get {
                return ResourceManager.GetString("StrNumericCurrency", resourceCulture);
            }
        }
        
        public static string StrNumericNormal {
            get {
                return ResourceManager.GetString("StrNumericNormal", resourceCulture);
            }
        }
        
        public static string StrNumericPercentage {
            get {
                return ResourceManager.GetString("StrNumericPercentage", resourceCulture);
            }
        }
        
        public static string StrOdd {
            get {
                return ResourceManager.GetString("StrOdd", resourceCulture);
            }
        }
        
        public static string StrOf {
            get {
                return ResourceManager.GetString("StrOf", resourceCulture);
            }
        }
        
        public static string StrOffline {
            get {
                return ResourceManager.GetString("StrOffline", resourceCulture);
            }
        }
        
        public static string StrOK {
            get {
                return ResourceManager.GetString("StrOK", resourceCulture);
            }
        }
        
        public static string StrOlder {
            get {
                return ResourceManager.GetString("StrOlder", resourceCulture);
            }
        }
        
        public static string StrOneCentimeter {
            get {
                return ResourceManager.GetString("StrOneCentimeter", resourceCulture);
            }
        }
        
        public static string StrOneHyperlinkWasFound {
            get {
                return ResourceManager.GetString("StrOneHyperlinkWasFound", resourceCulture);
            }
        }
        
        public static string StrOneInch {
            get {
                return ResourceManager.GetString("StrOneInch", resourceCulture);
            }
        }
        
        public static string StrOneWeeksAgo {
            get {
                return ResourceManager.GetString("StrOneWeeksAgo", resourceCulture);
            }
        }
        
        public static string StrOpacity {
            get {
                return ResourceManager.GetString("StrOpacity", resourceCulture);
            }
        }
        
        public static string StrOpen {
            get {
                return ResourceManager.GetString("StrOpen", resourceCulture);
            }
        }
        
        public static string StrOpenAll {
            get {
                return ResourceManager.GetString("StrOpenAll", resourceCulture);
            }
        }
        
        public static string StrOpenAndMasterPasswordsMustNotMatch {
            get {
                return ResourceManager.GetString("StrOpenAndMasterPasswordsMustNotMatch", resourceCulture);
            }
        }
        
        public static string StrOpenBCXTitle {
            get {
                return ResourceManager.GetString("StrOpenBCXTitle", resourceCulture);
            }
        }
        
        public static string StrOpenDocument {
            get {
                return ResourceManager.GetString("StrOpenDocument", resourceCulture);
            }
        }
        
        public static string StrOpenFile {
            get {
                return ResourceManager.GetString("StrOpenFile", resourceCulture);
            }
        }
        
        public static string StrOpenFileAttachment {
            get {
                return ResourceManager.GetString("StrOpenFileAttachment", resourceCulture);
            }
        }
        
        public static string StrOpenFileExplorer {
            get {
                return ResourceManager.GetString("StrOpenFileExplorer", resourceCulture);
            }
        }
        
        public static string StrOpenFileReadOnly {
            get {
                return ResourceManager.GetString("StrOpenFileReadOnly", resourceCulture);
            }
        }
        
        public static string StrOpenFolder {
            get {
                return ResourceManager.GetString("StrOpenFolder", resourceCulture);
            }
        }
        
        public static string StrOpenFromDisk {
            get {
                return ResourceManager.GetString("StrOpenFromDisk", resourceCulture);
            }
        }
        
        public static string StrOpening {
            get {
                return ResourceManager.GetString("StrOpening", resourceCulture);
            }
        }
        
        public static string StrOpeningDocumentDot3X {
            get {
                return ResourceManager.GetString("StrOpeningDocumentDot3X", resourceCulture);
            }
        }
        
        public static string StrOpeningX {
            get {
                return ResourceManager.GetString("StrOpeningX", resourceCulture);
            }
        }
        
        public static string StrOpenInNewTab {
            get {
                return ResourceManager.GetString("StrOpenInNewTab", resourceCulture);
            }
        }
        
        public static string StrOpenPDFToMarkup {
            get {
                return ResourceManager.GetString("StrOpenPDFToMarkup", resourceCulture);
            }
        }
        
        public static string StrOpenPopupNote {
            get {
                return ResourceManager.GetString("StrOpenPopupNote", resourceCulture);
            }
        }
        
        public static string StrOpenProject {
            get {
                return ResourceManager.GetString("StrOpenProject", resourceCulture);
            }
        }
        
        public static string StrOpenProjectCopy {
            get {
                return ResourceManager.GetString("StrOpenProjectCopy", resourceCulture);
            }
        }
        
        public static string StrOpenReadOnly {
            get {
                return ResourceManager.GetString("StrOpenReadOnly", resourceCulture);
            }
        }
        
        public static string StrOpenSession {
            get {
                return ResourceManager.GetString("StrOpenSession", resourceCulture);
            }
        }
        
        public static string StrOpenWith {
            get {
                return ResourceManager.GetString("StrOpenWith", resourceCulture);
            }
        }
        
        public static string StrOperatingSystem {
            get {
                return ResourceManager.GetString("StrOperatingSystem", resourceCulture);
            }
        }
        
        public static string StrOperation {
            get {
                return ResourceManager.GetString("StrOperation", resourceCulture);
            }
        }
        
        public static string StrOptions {
            get {
                return ResourceManager.GetString("StrOptions", resourceCulture);
            }
        }
        
        public static string StrOrder {
            get {
                return ResourceManager.GetString("StrOrder", resourceCulture);
            }
        }
        
        public static string StrOriginal {
            get {
                return ResourceManager.GetString("StrOriginal", resourceCulture);
            }
        }
        
        public static string StrOtherDot3X {
            get {
                return ResourceManager.GetString("StrOtherDot3X", resourceCulture);
            }
        }
        
        public static string StrOutboundCount {
            get {
                return ResourceManager.GetString("StrOutboundCount", resourceCulture);
            }
        }
        
        public static string StrOutline {
            get {
                return ResourceManager.GetString("StrOutline", resourceCulture);
            }
        }
        
        public static string StrOverlay {
            get {
                return ResourceManager.GetString("StrOverlay", resourceCulture);
            }
        }
        
        public static string StrOverlayDocument {
            get {
                return ResourceManager.GetString("StrOverlayDocument", resourceCulture);
            }
        }
        
        public static string StrOverlayedPagesFormat {
            get {
                return ResourceManager.GetString("StrOverlayedPagesFormat", resourceCulture);
            }
        }
        
        public static string StrOverlayedWith {
            get {
                return ResourceManager.GetString("StrOverlayedWith", resourceCulture);
            }
        }
        
        public static string StrOverlayingPages {
            get {
                return ResourceManager.GetString("StrOverlayingPages", resourceCulture);
            }
        }
        
        public static string StrOverlayPages {
            get {
                return ResourceManager.GetString("StrOverlayPages", resourceCulture);
            }
        }
        
        public static string StrOverlayPagesEllipsis {
            get {
                return ResourceManager.GetString("StrOverlayPagesEllipsis", resourceCulture);
            }
        }
        
        public static string StrOverlayPDF {
            get {
                return ResourceManager.GetString("StrOverlayPDF", resourceCulture);
            }
        }
        
        public static string StrOverlayVerb {
            get {
                return ResourceManager.GetString("StrOverlayVerb", resourceCulture);
            }
        }
        
        public static string StrOverriteSettingsQuestion {
            get {
                return ResourceManager.GetString("StrOverriteSettingsQuestion", resourceCulture);
            }
        }
        
        public static string StrOverwrite {
            get {
                return ResourceManager.GetString("StrOverwrite", resourceCulture);
            }
        }
        
        public static string StrOverwriteExisting {
            get {
                return ResourceManager.GetString("StrOverwriteExisting", resourceCulture);
            }
        }
        
        public static string StrOverwriteExitingFileQuestion {
            get {
                return ResourceManager.GetString("StrOverwriteExitingFileQuestion", resourceCulture);
            }
        }
        
        public static string StrOverwriteExitingFileQuestionSharePoint {
            get {
                return ResourceManager.GetString("StrOverwriteExitingFileQuestionSharePoint", resourceCulture);
            }
        }
        
        public static string StrOverwriteExitingFileQuestionSharePoint2 {
            get {
                return ResourceManager.GetString("StrOverwriteExitingFileQuestionSharePoint2", resourceCulture);
            }
        }
        
        public static string StrOverwriteHatchSet {
            get {
                return ResourceManager.GetString("StrOverwriteHatchSet", resourceCulture);
            }
        }
        
        public static string StrOverwriteLineSet {
            get {
                return ResourceManager.GetString("StrOverwriteLineSet", resourceCulture);
            }
        }
        
        public static string StrOverwriteLocalPDF {
            get {
                return ResourceManager.GetString("StrOverwriteLocalPDF", resourceCulture);
            }
        }
        
        public static string StrOverwriteProfile {
            get {
                return ResourceManager.GetString("StrOverwriteProfile", resourceCulture);
            }
        }
        
        public static string StrOverwriteStamp {
            get {
                return ResourceManager.GetString("StrOverwriteStamp", resourceCulture);
            }
        }
        
        public static string StrOverwriteToolSet {
            get {
                return ResourceManager.GetString("StrOverwriteToolSet", resourceCulture);
            }
        }
        
        public static string StrPackage {
            get {
                return ResourceManager.GetString("StrPackage", resourceCulture);
            }
        }
        
        public static string StrPackageMoveFiles {
            get {
                return ResourceManager.GetString("StrPackageMoveFiles", resourceCulture);
            }
        }
        
        public static string StrPage {
            get {
                return ResourceManager.GetString("StrPage", resourceCulture);
            }
        }
        
        public static string StrPageCount {
            get {
                return ResourceManager.GetString("StrPageCount", resourceCulture);
            }
        }
        
        public static string StrPageIn {
            get {
                return ResourceManager.GetString("StrPageIn", resourceCulture);
            }
        }
        
        public static string StrPageIndex {
            get {
                return ResourceManager.GetString("StrPageIndex", resourceCulture);
            }
        }
        
        public static string StrPageLabel {
            get {
                return ResourceManager.GetString("StrPageLabel", resourceCulture);
            }
        }
        
        public static string StrPageNumber {
            get {
                return ResourceManager.GetString("StrPageNumber", resourceCulture);
            }
        }
        
        public static string StrPageNumberColumnName {
            get {
                return ResourceManager.GetString("StrPageNumberColumnName", resourceCulture);
            }
        }
        
        public static string StrPageNumberColumnValue {
            get {
                return ResourceManager.GetString("StrPageNumberColumnValue", resourceCulture);
            }
        }
        
        public static string StrPageNumberTooBig {
            get {
                return ResourceManager.GetString("StrPageNumberTooBig", resourceCulture);
            }
        }
        
        public static string StrPageOnly {
            get {
                return ResourceManager.GetString("StrPageOnly", resourceCulture);
            }
        }
        
        public static string StrPageRange {
            get {
                return ResourceManager.GetString("StrPageRange", resourceCulture);
            }
        }
        
        public static string StrPageRangeNoBatch {
            get {
                return ResourceManager.GetString("StrPageRangeNoBatch", resourceCulture);
            }
        }
        
        public static string StrPageRegion {
            get {
                return ResourceManager.GetString("StrPageRegion", resourceCulture);
            }
        }
        
        public static string StrPages {
            get {
                return ResourceManager.GetString("StrPages", resourceCulture);
            }
        }
        
        public static string StrPageSet {
            get {
                return ResourceManager.GetString("StrPageSet", resourceCulture);
            }
        }
        
        public static string StrPageSetAddFiles {
            get {
                return ResourceManager.GetString("StrPageSetAddFiles", resourceCulture);
            }
        }
        
        public static string StrPageSetArchive {
            get {
                return ResourceManager.GetString("StrPageSetArchive", resourceCulture);
            }
        }
        
        public static string StrPageSetArchiveCombine {
            get {
                return ResourceManager.GetString("StrPageSetArchiveCombine", resourceCulture);
            }
        }
        
        public static string StrPageSetArchivePackage {
            get {
                return ResourceManager.GetString("StrPageSetArchivePackage", resourceCulture);
            }
        }
        
        public static string StrPageSetClose {
            get {
                return ResourceManager.GetString("StrPageSetClose", resourceCulture);
            }
        }
        
        public static string StrPageSetExportDrawingLog {
            get {
                return ResourceManager.GetString("StrPageSetExportDrawingLog", resourceCulture);
            }
        }
        
        public static string StrPageSetFileExt {
            get {
                return ResourceManager.GetString("StrPageSetFileExt", resourceCulture);
            }
        }
        
        public static string StrPageSetModify {
            get {
                return ResourceManager.GetString("StrPageSetModify", resourceCulture);
            }
        }
        
        public static string StrPageSetNew {
            get {
                return ResourceManager.GetString("StrPageSetNew", resourceCulture);
            }
        }
        
        public static string StrPageSetNewFileName {
            get {
                return ResourceManager.GetString("StrPageSetNewFileName", resourceCulture);
            }
        }
        
        public static string StrPageSetOpen {
            get {
                return ResourceManager.GetString("StrPageSetOpen", resourceCulture);
            }
        }
        
        public static string StrPageSetOpening {
            get {
                return ResourceManager.GetString("StrPageSetOpening", resourceCulture);
            }
        }
        
        public static string StrPageSetPreferences {
            get {
                return ResourceManager.GetString("StrPageSetPreferences", resourceCulture);
            }
        }
        
        public static string StrPageSetPrint {
            get {
                return ResourceManager.GetString("StrPageSetPrint", resourceCulture);
            }
        }
        
        public static string StrPageSetRemoveFiles {
            get {
                return ResourceManager.GetString("StrPageSetRemoveFiles", resourceCulture);
            }
        }
        
        public static string StrPageSetRemoveFilesQuestion {
            get {
                return ResourceManager.GetString("StrPageSetRemoveFilesQuestion", resourceCulture);
            }
        }
        
        public static string StrPageSets {
            get {
                return ResourceManager.GetString("StrPageSets", resourceCulture);
            }
        }
        
        public static string StrPageSetSave {
            get {
                return ResourceManager.GetString("StrPageSetSave", resourceCulture);
            }
        }
        
        public static string StrPageSetSaveAs {
            get {
                return ResourceManager.GetString("StrPageSetSaveAs", resourceCulture);
            }
        }
        
        public static string StrPageSetSaving {
            get {
                return ResourceManager.GetString("StrPageSetSaving", resourceCulture);
            }
        }
        
        public static string StrPageSetSearch {
            get {
                return ResourceManager.GetString("StrPageSetSearch", resourceCulture);
            }
        }
        
        public static string StrPageSetUpdating {
            get {
                return ResourceManager.GetString("StrPageSetUpdating", resourceCulture);
            }
        }
        
        public static string StrPagesExtractedFromASecureFileWillLoseThereSecuritySettings {
            get {
                return ResourceManager.GetString("StrPagesExtractedFromASecureFileWillLoseThereSecuritySettings", resourceCulture);
            }
        }
    }
}
