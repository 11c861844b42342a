/*
 * Exposes a block of localized UI strings as read-only static properties on Resources. Every
 * getter passes its own key literal, together with the shared resourceCulture, to the shared
 * ResourceManager and returns whatever text it finds. Nothing is cached in these getters, so each
 * read does a fresh lookup. The result follows the culture in effect at that moment, falling back
 * through parent cultures to the neutral resources when a translation is missing. No getter
 * depends on another, and no call order is needed beyond the ResourceManager being available when
 * a property is first read.
 */
namespace Mirilix.Core.Localization.Properties.Translated {
    public partial class Resources {

        /// <summary>
        /// The literal passed to GetString is what selects the entry, not the property name. The
        /// two match here, but renaming the property alone is harmless, while changing the literal
        /// without renaming the stored entry makes the getter return null.
        /// </summary>
        public static string StrStandardText {
            get {
                // When resourceCulture is null, GetString uses the current thread's UI culture. A
                // request for fr-CA that finds no entry tries fr, then the neutral resources. Only
                // when every step of that chain lacks the key does the call return null.
                return ResourceManager.GetString("StrStandardText", resourceCulture);
            }
        }

        /// <summary>
        /// Each getter is static, so callers read Resources.StrStaple directly with no instance.
        /// The text still depends on the culture in effect when the getter runs.
        /// </summary>
        public static string StrStaple {
            get {
                return ResourceManager.GetString("StrStaple", resourceCulture);
            }
        }

        /// <summary>
        /// StrStapleAmp is looked up under its own key. It is not built from StrStaple, so editing
        /// one entry leaves the other unchanged.
        /// </summary>
        public static string StrStapleAmp {
            get {
                return ResourceManager.GetString("StrStapleAmp", resourceCulture);
            }
        }

        public static string StrStaplerContextMenu {
            get {
                return ResourceManager.GetString("StrStaplerContextMenu", resourceCulture);
            }
        }

        public static string StrStar {
            get {
                return ResourceManager.GetString("StrStar", resourceCulture);
            }
        }

        public static string StrStart {
            get {
                return ResourceManager.GetString("StrStart", resourceCulture);
            }
        }

        /// <summary>
        /// The Colon form is a separate stored entry, not StrStart with text appended in code. Each
        /// variant has to be translated on its own, or it falls back to the neutral text
        /// independently of its base word.
        /// </summary>
        public static string StrStartColon {
            get {
                return ResourceManager.GetString("StrStartColon", resourceCulture);
            }
        }

        public static string StrStartedReport {
            get {
                return ResourceManager.GetString("StrStartedReport", resourceCulture);
            }
        }

        /// <summary>
        /// The ellipsis forms in this class are full entries too. No suffix is added at run time,
        /// so the returned text is exactly what the matching culture stores.
        /// </summary>
        public static string StrStartingOperationEllipsis {
            get {
                return ResourceManager.GetString("StrStartingOperationEllipsis", resourceCulture);
            }
        }

        public static string StrStartLine {
            get {
                return ResourceManager.GetString("StrStartLine", resourceCulture);
            }
        }

        public static string StrStartNumberColon {
            get {
                return ResourceManager.GetString("StrStartNumberColon", resourceCulture);
            }
        }

        public static string StrStartOCRProcess {
            get {
                return ResourceManager.GetString("StrStartOCRProcess", resourceCulture);
            }
        }

        public static string StrStartPage {
            get {
                return ResourceManager.GetString("StrStartPage", resourceCulture);
            }
        }
                
        /// <summary>
        /// Nothing is cached in this class. Reading StrStartPortMonitor twice under different UI
        /// cultures can return two different strings, because each read calls GetString again.
        /// </summary>
        public static string StrStartPortMonitor {
            get {
                return ResourceManager.GetString("StrStartPortMonitor", resourceCulture);
            }
        }
        
        public static string StrStartsColon {
            get {
                return ResourceManager.GetString("StrStartsColon", resourceCulture);
            }
        }
        
        public static string StrStartSize {
            get {
                return ResourceManager.GetString("StrStartSize", resourceCulture);
            }
        }
        
        public static string StrStartStudioSession {
            get {
                return ResourceManager.GetString("StrStartStudioSession", resourceCulture);
            }
        }
        
        public static string StrStartupBlankPDF {
            get {
                return ResourceManager.GetString("StrStartupBlankPDF", resourceCulture);
            }
        }
        
        public static string StrStartupHomePages {
            get {
                return ResourceManager.GetString("StrStartupHomePages", resourceCulture);
            }
        }
        
        public static string StrStartupModeColon {
            get {
                return ResourceManager.GetString("StrStartupModeColon", resourceCulture);
            }
        }
        
        public static string StrStateColon {
            get {
                return ResourceManager.GetString("StrStateColon", resourceCulture);
            }
        }
        
        /// <summary>
        /// StrStatement and StrSTATEMENT_1 below use different key literals. ResourceManager
        /// compares names case-sensitively unless its IgnoreCase is set, so letter case in the
        /// literal decides which entry is found.
        /// </summary>
        public static string StrStatement {
            get {
                return ResourceManager.GetString("StrStatement", resourceCulture);
            }
        }
        
        /// <summary>
        /// The underscore and digit are part of the key. "StrSTATEMENT_1" and "StrStatement" are
        /// two unrelated entries that only share letters.
        /// </summary>
        public static string StrSTATEMENT_1 {
            get {
                return ResourceManager.GetString("StrSTATEMENT_1", resourceCulture);
            }
        }
        
        public static string StrStateModelMigration {
            get {
                return ResourceManager.GetString("StrStateModelMigration", resourceCulture);
            }
        }
        
        public static string StrStateModelReview {
            get {
                return ResourceManager.GetString("StrStateModelReview", resourceCulture);
            }
        }
        
        public static string StrStateModels {
            get {
                return ResourceManager.GetString("StrStateModels", resourceCulture);
            }
        }
        
        public static string StrStateProperties {
            get {
                return ResourceManager.GetString("StrStateProperties", resourceCulture);
            }
        }
        
        public static string StrStatesColon {
            get {
                return ResourceManager.GetString("StrStatesColon", resourceCulture);
            }
        }
        
        public static string StrStatus {
            get {
                return ResourceManager.GetString("StrStatus", resourceCulture);
            }
        }
        
        public static string StrStatusColon {
            get {
                return ResourceManager.GetString("StrStatusColon", resourceCulture);
            }
        }
        
        /// <summary>
        /// StrStatusConfirmed and StrStatusNotConfirmed are independent lookups. A missing
        /// translation for one falls back on its own, so a UI may briefly show one state translated
        /// and the other in neutral text.
        /// </summary>
        public static string StrStatusConfirmed {
            get {
                return ResourceManager.GetString("StrStatusConfirmed", resourceCulture);
            }
        }
        
        public static string StrStatusEllipsis {
            get {
                return ResourceManager.GetString("StrStatusEllipsis", resourceCulture);
            }
        }
        
        public static string StrStatusNotConfirmed {
            get {
                return ResourceManager.GetString("StrStatusNotConfirmed", resourceCulture);
            }
        }
        
        /// <summary>
        /// The step strings such as Step1, Step2 and Step3 carry their numbering in the key only.
        /// The getters do not number or order anything, so their sequence in a UI is set by whoever
        /// reads them.
        /// </summary>
        public static string StrStep1AddSourceFoldersAndFiles {
            get {
                return ResourceManager.GetString("StrStep1AddSourceFoldersAndFiles", resourceCulture);
            }
        }
        
        public static string StrStep1BookmarkAppearance {
            get {
                return ResourceManager.GetString("StrStep1BookmarkAppearance", resourceCulture);
            }
        }
        
        public static string StrStep1SelectFile {
            get {
                return ResourceManager.GetString("StrStep1SelectFile", resourceCulture);
            }
        }
        
        public static string StrStep1SelectSignatureRole {
            get {
                return ResourceManager.GetString("StrStep1SelectSignatureRole", resourceCulture);
            }
        }
        
        public static string StrStep1SelectType {
            get {
                return ResourceManager.GetString("StrStep1SelectType", resourceCulture);
            }
        }
        
        public static string StrStep2BookmarkFunctionality {
            get {
                return ResourceManager.GetString("StrStep2BookmarkFunctionality", resourceCulture);
            }
        }
        
        public static string StrStep2SelectFileIconLocation {
            get {
                return ResourceManager.GetString("StrStep2SelectFileIconLocation", resourceCulture);
            }
        }
        
        public static string StrStep2SelectLocation {
            get {
                return ResourceManager.GetString("StrStep2SelectLocation", resourceCulture);
            }
        }
        
        public static string StrStep2SelectOutput {
            get {
                return ResourceManager.GetString("StrStep2SelectOutput", resourceCulture);
            }
        }
        
        public static string StrStep2SelectSignatureLocation {
            get {
                return ResourceManager.GetString("StrStep2SelectSignatureLocation", resourceCulture);
            }
        }
        
        public static string StrStep3SetOutputFolder {
            get {
                return ResourceManager.GetString("StrStep3SetOutputFolder", resourceCulture);
            }
        }
        
        public static string StrStepColon {
            get {
                return ResourceManager.GetString("StrStepColon", resourceCulture);
            }
        }
        
        public static string StrStop {
            get {
                return ResourceManager.GetString("StrStop", resourceCulture);
            }
        }
        
        public static string StrStopInviting {
            get {
                return ResourceManager.GetString("StrStopInviting", resourceCulture);
            }
        }
        
        public static string StrStopInvitingUsersQuestion {
            get {
                return ResourceManager.GetString("StrStopInvitingUsersQuestion", resourceCulture);
            }
        }
        
        public static string StrStorageColon {
            get {
                return ResourceManager.GetString("StrStorageColon", resourceCulture);
            }
        }
        
        /// <summary>
        /// The key text is matched character for character as written, including its internal
        /// casing. Changing the casing on only one side, either here or in the stored entry, breaks
        /// the match.
        /// </summary>
        public static string StrStoreLastaccessedFolder {
            get {
                return ResourceManager.GetString("StrStoreLastaccessedFolder", resourceCulture);
            }
        }
        
        public static string StrStoreScale {
            get {
                return ResourceManager.GetString("StrStoreScale", resourceCulture);
            }
        }
        
        public static string StrStoreScaleInPage {
            get {
                return ResourceManager.GetString("StrStoreScaleInPage", resourceCulture);
            }
        }
        
        public static string StrStrikethrough {
            get {
                return ResourceManager.GetString("StrStrikethrough", resourceCulture);
            }
        }
        
        public static string StrStrikethroughChecked {
            get {
                return ResourceManager.GetString("StrStrikethroughChecked", resourceCulture);
            }
        }
        
        public static string StrStrokeEraser {
            get {
                return ResourceManager.GetString("StrStrokeEraser", resourceCulture);
            }
        }
        
        public static string StrStrokeOpacityRemoved {
            get {
                return ResourceManager.GetString("StrStrokeOpacityRemoved", resourceCulture);
            }
        }
        
        public static string StrStructure {
            get {
                return ResourceManager.GetString("StrStructure", resourceCulture);
            }
        }
        
        /// <summary>
        /// Key length has no limit in this lookup. Long descriptive keys like this one work the
        /// same as short ones, as long as the literal matches the stored name exactly.
        /// </summary>
        public static string StrStructureAlreadyExistsWouldYouLikeToOverwrite {
            get {
                return ResourceManager.GetString("StrStructureAlreadyExistsWouldYouLikeToOverwrite", resourceCulture);
            }
        }
        
        public static string StrStructureAlreadyLoaded {
            get {
                return ResourceManager.GetString("StrStructureAlreadyLoaded", resourceCulture);
            }
        }
        
        public static string StrStructureIsReadOnly {
            get {
                return ResourceManager.GetString("StrStructureIsReadOnly", resourceCulture);
            }
        }
        
        public static string StrStructures {
            get {
                return ResourceManager.GetString("StrStructures", resourceCulture);
            }
        }
        
        public static string StrStudioAlert {
            get {
                return ResourceManager.GetString("StrStudioAlert", resourceCulture);
            }
        }
        
        public static string StrStudioConnectingFailed {
            get {
                return ResourceManager.GetString("StrStudioConnectingFailed", resourceCulture);
            }
        }
        
        public static string StrStudioDisabledByYourSystemAdmin {
            get {
                return ResourceManager.GetString("StrStudioDisabledByYourSystemAdmin", resourceCulture);
            }
        }
        
        public static string StrStudioDisconnectedInactivity {
            get {
                return ResourceManager.GetString("StrStudioDisconnectedInactivity", resourceCulture);
            }
        }
        
        public static string StrStudioDuplicateLoginMessage {
            get {
                return ResourceManager.GetString("StrStudioDuplicateLoginMessage", resourceCulture);
            }
        }
        
        public static string StrStudioEncounteredAnIssuePleaseTryAgainLater {
            get {
                return ResourceManager.GetString("StrStudioEncounteredAnIssuePleaseTryAgainLater", resourceCulture);
            }
        }
        
        public static string StrStudioFollowRequestMessage {
            get {
                return ResourceManager.GetString("StrStudioFollowRequestMessage", resourceCulture);
            }
        }
        
        /// <summary>
        /// If the stored entry for this key is not a string, GetString throws
        /// InvalidOperationException instead of returning null. Entries read through these getters
        /// must therefore hold text.
        /// </summary>
        public static string StrStudioHasDetectedThatYouHaveWorkedOnProjectsInA {
            get {
                return ResourceManager.GetString("StrStudioHasDetectedThatYouHaveWorkedOnProjectsInA", resourceCulture);
            }
        }
        
        public static string StrStudioIDColon {
            get {
                return ResourceManager.GetString("StrStudioIDColon", resourceCulture);
            }
        }
        
        public static string StrStudioLogin {
            get {
                return ResourceManager.GetString("StrStudioLogin", resourceCulture);
            }
        }
        
        public static string StrStudioMessage {
            get {
                return ResourceManager.GetString("StrStudioMessage", resourceCulture);
            }
        }
        
        public static string StrStudioMigrationOptions {
            get {
                return ResourceManager.GetString("StrStudioMigrationOptions", resourceCulture);
            }
        }
        
        public static string StrStudioProgressChangingPassword {
            get {
                return ResourceManager.GetString("StrStudioProgressChangingPassword", resourceCulture);
            }
        }
        
        public static string StrStudioProgressCommunicating {
            get {
                return ResourceManager.GetString("StrStudioProgressCommunicating", resourceCulture);
            }
        }
        
        public static string StrStudioProgressConnecting {
            get {
                return ResourceManager.GetString("StrStudioProgressConnecting", resourceCulture);
            }
        }
        
        public static string StrStudioProgressCreatingAccount {
            get {
                return ResourceManager.GetString("StrStudioProgressCreatingAccount", resourceCulture);
            }
        }
        
        public static string StrStudioProgressUpdatingAccount {
            get {
                return ResourceManager.GetString("StrStudioProgressUpdatingAccount", resourceCulture);
            }
        }
        
        public static string StrStudioProject {
            get {
                return ResourceManager.GetString("StrStudioProject", resourceCulture);
            }
        }
        
        public static string StrStudioReceivingFailed {
            get {
                return ResourceManager.GetString("StrStudioReceivingFailed", resourceCulture);
            }
        }
        
        public static string StrStudioRecordReplacedDocument {
            get {
                return ResourceManager.GetString("StrStudioRecordReplacedDocument", resourceCulture);
            }
        }
        
        public static string StrStudioRevisionHistoryAdded {
            get {
                return ResourceManager.GetString("StrStudioRevisionHistoryAdded", resourceCulture);
            }
        }
        
        /// <summary>
        /// The key literal is used exactly as spelled. Its spelling must stay identical to the
        /// stored entry name, or the lookup misses and returns null.
        /// </summary>
        public static string StrStudioRevisonHistroyMoved {
            get {
                return ResourceManager.GetString("StrStudioRevisonHistroyMoved", resourceCulture);
            }
        }
        
        public static string StrStudioSendingFailed {
            get {
                return ResourceManager.GetString("StrStudioSendingFailed", resourceCulture);
            }
        }
        
        public static string StrStudioServerColon {
            get {
                return ResourceManager.GetString("StrStudioServerColon", resourceCulture);
            }
        }
        
        public static string StrStudioServerStatus {
            get {
                return ResourceManager.GetString("StrStudioServerStatus", resourceCulture);
            }
        }
        
        public static string StrStudioSessionInviteMessage {
            get {
                return ResourceManager.GetString("StrStudioSessionInviteMessage", resourceCulture);
            }
        }
        
        public static string StrStudioShutdownForMaintenance {
            get {
                return ResourceManager.GetString("StrStudioShutdownForMaintenance", resourceCulture);
            }
        }
        
        public static string StrStudioSignedInAs {
            get {
                return ResourceManager.GetString("StrStudioSignedInAs", resourceCulture);
            }
        }
        
        public static string StrStudioSignIn {
            get {
                return ResourceManager.GetString("StrStudioSignIn", resourceCulture);
            }
        }
        
        public static string StrStudioSignInDotDotDot {
            get {
                return ResourceManager.GetString("StrStudioSignInDotDotDot", resourceCulture);
            }
        }
        
        public static string StrStudioTimeout {
            get {
                return ResourceManager.GetString("StrStudioTimeout", resourceCulture);
            }
        }
        
        public static string StrStudioUpgradeRequired {
            get {
                return ResourceManager.GetString("StrStudioUpgradeRequired", resourceCulture);
            }
        }
        
        /// <summary>
        /// Digits inside a key, as in this one, are plain characters of the name. They take no part
        /// in the culture selection, which comes from resourceCulture alone.
        /// </summary>
        public static string StrStudioV1Revu85AndAbove {
            get {
                return ResourceManager.GetString("StrStudioV1Revu85AndAbove", resourceCulture);
            }
        }
        
        public static string StrStudioWelcomeMessage {
            get {
                return ResourceManager.GetString("StrStudioWelcomeMessage", resourceCulture);
            }
        }
        
        public static string StrStyle {
            get {
                return ResourceManager.GetString("StrStyle", resourceCulture);
            }
        }
        
        public static string StrStyleColon {
            get {
                return ResourceManager.GetString("StrStyleColon", resourceCulture);
            }
        }
        
        public static string StrSubject {
            get {
                return ResourceManager.GetString("StrSubject", resourceCulture);
            }
        }
        
        public static string StrSubjectColon {
            get {
                return ResourceManager.GetString("StrSubjectColon", resourceCulture);
            }
        }
        
        public static string StrSubmitEmailContents {
            get {
                return ResourceManager.GetString("StrSubmitEmailContents", resourceCulture);
            }
        }
        
        public static string StrSubmitEmailSubject {
            get {
                return ResourceManager.GetString("StrSubmitEmailSubject", resourceCulture);
            }
        }
        
        public static string StrSubmitForm {
            get {
                return ResourceManager.GetString("StrSubmitForm", resourceCulture);
            }
        }
        
        public static string StrSubmitFormOptions {
            get {
                return ResourceManager.GetString("StrSubmitFormOptions", resourceCulture);
            }
        }
        
        public static string StrSubscript {
            get {
                return ResourceManager.GetString("StrSubscript", resourceCulture);
            }
        }
        
        /// <summary>
        /// A missing key yields null rather than an exception. A caller that assigns the result
        /// straight to a label shows empty text, and one that calls a string method on it throws at
        /// that point.
        /// </summary>
        public static string StrSubscriptionExpiredPleaseSubscribe {
            get {
                return ResourceManager.GetString("StrSubscriptionExpiredPleaseSubscribe", resourceCulture);
            }
        }
        
        public static string StrSubset {
            get {
                return ResourceManager.GetString("StrSubset", resourceCulture);
            }
        }
        
        public static string StrSubsetColon {
            get {
                return ResourceManager.GetString("StrSubsetColon", resourceCulture);
            }
        }
        
        public static string StrSubtractOpenings {
            get {
                return ResourceManager.GetString("StrSubtractOpenings", resourceCulture);
            }
        }
        
        public static string StrSubtractPointMsg {
            get {
                return ResourceManager.GetString("StrSubtractPointMsg", resourceCulture);
            }
        }
        
        public static string StrSuccess {
            get {
                return ResourceManager.GetString("StrSuccess", resourceCulture);
            }
        }
        
        /// <summary>
        /// StrSuccess, StrSuccess_1 and StrSUCCESS_2 are three separate entries. Each resolves
        /// through its own culture fallback, and none is derived from the others.
        /// </summary>
        public static string StrSuccess_1 {
            get {
                return ResourceManager.GetString("StrSuccess_1", resourceCulture);
            }
        }
        
        public static string StrSUCCESS_2 {
            get {
                return ResourceManager.GetString("StrSUCCESS_2", resourceCulture);
            }
        }
        
        public static string StrSuccessfullyAddedHatchSet {
            get {
                return ResourceManager.GetString("StrSuccessfullyAddedHatchSet", resourceCulture);
            }
        }
        
        public static string StrSuccessfullyAddedLineStyleSet {
            get {
                return ResourceManager.GetString("StrSuccessfullyAddedLineStyleSet", resourceCulture);
            }
        }
        
        public static string StrSuccessfullyAddedToolSet {
            get {
                return ResourceManager.GetString("StrSuccessfullyAddedToolSet", resourceCulture);
            }
        }
        
        public static string StrSuccessfullyImportedHatchSet {
            get {
                return ResourceManager.GetString("StrSuccessfullyImportedHatchSet", resourceCulture);
            }
        }
        
        public static string StrSuccessfullyImportedLineStyleSet {
            get {
                return ResourceManager.GetString("StrSuccessfullyImportedLineStyleSet", resourceCulture);
            }
        }
        
        public static string StrSuccessfullyImportedProfile {
            get {
                return ResourceManager.GetString("StrSuccessfullyImportedProfile", resourceCulture);
            }
        }
        
        public static string StrSuccessfullyImportedStamp {
            get {
                return ResourceManager.GetString("StrSuccessfullyImportedStamp", resourceCulture);
            }
        }
        
        public static string StrSuccessfullyImportedToolSet {
            get {
                return ResourceManager.GetString("StrSuccessfullyImportedToolSet", resourceCulture);
            }
        }
        
        public static string StrSuccessfullyProcessed {
            get {
                return ResourceManager.GetString("StrSuccessfullyProcessed", resourceCulture);
            }
        }
        
        public static string StrSuccessReport {
            get {
                return ResourceManager.GetString("StrSuccessReport", resourceCulture);
            }
        }
        
        public static string StrSuffix {
            get {
                return ResourceManager.GetString("StrSuffix", resourceCulture);
            }
        }
        
        /// <summary>
        /// StrSuffix1 differs from StrSuffix only by the trailing digit. Both keys must exist
        /// separately for both getters to return text.
        /// </summary>
        public static string StrSuffix1 {
            get {
                return ResourceManager.GetString("StrSuffix1", resourceCulture);
            }
        }
        
        public static string StrSuffixColon {
            get {
                return ResourceManager.GetString("StrSuffixColon", resourceCulture);
            }
        }
        
        public static string StrSuggestionsColon {
            get {
                return ResourceManager.GetString("StrSuggestionsColon", resourceCulture);
            }
        }
        
        public static string StrSuggestionsFor {
            get {
                return ResourceManager.GetString("StrSuggestionsFor", resourceCulture);
            }
        }
        
        public static string StrSum {
            get {
                return ResourceManager.GetString("StrSum", resourceCulture);
            }
        }
        
        public static string StrSummary {
            get {
                return ResourceManager.GetString("StrSummary", resourceCulture);
            }
        }
        
        public static string StrSummaryOptions {
            get {
                return ResourceManager.GetString("StrSummaryOptions", resourceCulture);
            }
        }
        
        public static string StrSummaryOptionsColon {
            get {
                return ResourceManager.GetString("StrSummaryOptionsColon", resourceCulture);
            }
        }
        
        public static string StrSummaryReport {
            get {
                return ResourceManager.GetString("StrSummaryReport", resourceCulture);
            }
        }
        
        public static string StrSummarySuffix {
            get {
                return ResourceManager.GetString("StrSummarySuffix", resourceCulture);
            }
        }
        
        public static string StrSummaryTemplate {
            get {
                return ResourceManager.GetString("StrSummaryTemplate", resourceCulture);
            }
        }
        
        public static string StrSunday {
            get {
                return ResourceManager.GetString("StrSunday", resourceCulture);
            }
        }
        
        public static string StrSuperscript {
            get {
                return ResourceManager.GetString("StrSuperscript", resourceCulture);
            }
        }
        
        public static string StrSuperseded {
            get {
                return ResourceManager.GetString("StrSuperseded", resourceCulture);
            }
        }
        
        public static string StrSupportColon {
            get {
                return ResourceManager.GetString("StrSupportColon", resourceCulture);
            }
        }
        
        public static string StrSuspendLinks {
            get {
                return ResourceManager.GetString("StrSuspendLinks", resourceCulture);
            }
        }
        
        public static string StrSwitch {
            get {
                return ResourceManager.GetString("StrSwitch", resourceCulture);
            }
        }
        
        public static string StrSwitchProjectsQuestion {
            get {
                return ResourceManager.GetString("StrSwitchProjectsQuestion", resourceCulture);
            }
        }
        
        public static string StrSwitchServers {
            get {
                return ResourceManager.GetString("StrSwitchServers", resourceCulture);
            }
        }
        
        /// <summary>
        /// As with StrSwitchServers above, the trailing 1 makes a distinct key. Deleting either
        /// entry affects only its own getter.
        /// </summary>
        public static string StrSwitchServers1 {
            get {
                return ResourceManager.GetString("StrSwitchServers1", resourceCulture);
            }
        }
        
        public static string StrSwitchToOrthogonal {
            get {
                return ResourceManager.GetString("StrSwitchToOrthogonal", resourceCulture);
            }
        }
        
        public static string StrSwitchToPerspective {
            get {
                return ResourceManager.GetString("StrSwitchToPerspective", resourceCulture);
            }
        }
        
        public static string StrSwitchUser {
            get {
                return ResourceManager.GetString("StrSwitchUser", resourceCulture);
            }
        }
        
        public static string StrSymbol {
            get {
                return ResourceManager.GetString("StrSymbol", resourceCulture);
            }
        }
        
        public static string StrSymbolLocationColon {
            get {
                return ResourceManager.GetString("StrSymbolLocationColon", resourceCulture);
            }
        }
        
        public static string StrSymbolsColon {
            get {
                return ResourceManager.GetString("StrSymbolsColon", resourceCulture);
            }
        }
        
        public static string StrSymbolSizeColon {
            get {
                return ResourceManager.GetString("StrSymbolSizeColon", resourceCulture);
            }
        }
        
        public static string StrSync {
            get {
                return ResourceManager.GetString("StrSync", resourceCulture);
            }
        }
        
        public static string StrSyncExclude {
            get {
                return ResourceManager.GetString("StrSyncExclude", resourceCulture);
            }
        }
        
        public static string StrSynchronizationModeColon {
            get {
                return ResourceManager.GetString("StrSynchronizationModeColon", resourceCulture);
            }
        }
        
        public static string StrSynchronizeAllBoxes {
            get {
                return ResourceManager.GetString("StrSynchronizeAllBoxes", resourceCulture);
            }
        }
        
        public static string StrSynchronizeDocument {
            get {
                return ResourceManager.GetString("StrSynchronizeDocument", resourceCulture);
            }
        }
        
        public static string StrSynchronizePage {
            get {
                return ResourceManager.GetString("StrSynchronizePage", resourceCulture);
            }
        }
        
        /// <summary>
        /// The getter performs no formatting or substitution. Whatever characters the stored text
        /// holds are returned unchanged, so any filling in of values happens in the caller.
        /// </summary>
        public static string StrSynchronizingXFiles {
            get {
                return ResourceManager.GetString("StrSynchronizingXFiles", resourceCulture);
            }
        }
        
        public static string StrSyncInclude {
            get {
                return ResourceManager.GetString("StrSyncInclude", resourceCulture);
            }
        }
        
        public static string StrSyntaxProblemStreamDict {
            get {
                return ResourceManager.GetString("StrSyntaxProblemStreamDict", resourceCulture);
            }
        }
        
        public static string StrSyntaxProblemStreamDictExternalRefernce {
            get {
                return ResourceManager.GetString("StrSyntaxProblemStreamDictExternalRefernce", resourceCulture);
            }
        }
        
        public static string StrSyntaxProblemStreamDictLength {
            get {
                return ResourceManager.GetString("StrSyntaxProblemStreamDictLength", resourceCulture);
            }
        }
        
        public static string StrSystem {
            get {
                return ResourceManager.GetString("StrSystem", resourceCulture);
            }
        }
        
        /// <summary>
        /// The digits in StrSystem120 are part of the key name only. This getter does no numeric
        /// handling.
        /// </summary>
        public static string StrSystem120 {
            get {
                return ResourceManager.GetString("StrSystem120", resourceCulture);
            }
        }
        
        public static string StrSystemResolution {
            get {
                return ResourceManager.GetString("StrSystemResolution", resourceCulture);
            }
        }
        
        public static string StrTab {
            get {
                return ResourceManager.GetString("StrTab", resourceCulture);
            }
        }
        
        public static string StrTabAccess {
            get {
                return ResourceManager.GetString("StrTabAccess", resourceCulture);
            }
        }
        
        public static string StrTable {
            get {
                return ResourceManager.GetString("StrTable", resourceCulture);
            }
        }
        
        public static string StrTablesAndForms {
            get {
                return ResourceManager.GetString("StrTablesAndForms", resourceCulture);
            }
        }
        
        public static string StrTableStyle {
            get {
                return ResourceManager.GetString("StrTableStyle", resourceCulture);
            }
        }
        
        public static string StrTableStyleColon {
            get {
                return ResourceManager.GetString("StrTableStyleColon", resourceCulture);
            }
        }
        
        public static string StrTableSummaryError {
            get {
                return ResourceManager.GetString("StrTableSummaryError", resourceCulture);
            }
        }
        
        public static string StrTabletPC {
            get {
                return ResourceManager.GetString("StrTabletPC", resourceCulture);
            }
        }
        
        public static string StrTabLinks {
            get {
                return ResourceManager.GetString("StrTabLinks", resourceCulture);
            }
        }
        
        public static string StrTabs {
            get {
                return ResourceManager.GetString("StrTabs", resourceCulture);
            }
        }
        
        public static string StrTabSet {
            get {
                return ResourceManager.GetString("StrTabSet", resourceCulture);
            }
        }
        
        public static string StrTabThumbnails {
            get {
                return ResourceManager.GetString("StrTabThumbnails", resourceCulture);
            }
        }
        
        public static string StrTabTruncationColon {
            get {
                return ResourceManager.GetString("StrTabTruncationColon", resourceCulture);
            }
        }
        
        public static string StrTag {
            get {
                return ResourceManager.GetString("StrTag", resourceCulture);
            }
        }
        
        public static string StrTagColon {
            get {
                return ResourceManager.GetString("StrTagColon", resourceCulture);
            }
        }
        
        public static string StrTagDrawingNumber {
            get {
                return ResourceManager.GetString("StrTagDrawingNumber", resourceCulture);
            }
        }
        
        public static string StrTagFieldEditor {
            get {
                return ResourceManager.GetString("StrTagFieldEditor", resourceCulture);
            }
        }
        
        public static string StrTaggedPDFColon {
            get {
                return ResourceManager.GetString("StrTaggedPDFColon", resourceCulture);
            }
        }
        
        public static string StrTagName {
            get {
                return ResourceManager.GetString("StrTagName", resourceCulture);
            }
        }
        
        public static string StrTagNameColon {
            get {
                return ResourceManager.GetString("StrTagNameColon", resourceCulture);
            }
        }
        
        public static string StrTagPreferences {
            get {
                return ResourceManager.GetString("StrTagPreferences", resourceCulture);
            }
        }
        
        public static string StrTags {
            get {
                return ResourceManager.GetString("StrTags", resourceCulture);
            }
        }
        
        public static string StrTagTypeColon {
            get {
                return ResourceManager.GetString("StrTagTypeColon", resourceCulture);
            }
        }
        
        public static string StrTakeEmailsAndRemoveExtraCharacters {
            get {
                return ResourceManager.GetString("StrTakeEmailsAndRemoveExtraCharacters", resourceCulture);
            }
        }
        
        public static string StrTakeoff {
            get {
                return ResourceManager.GetString("StrTakeoff", resourceCulture);
            }
        }
        
        public static string StrTakeVectorSnapshots {
            get {
                return ResourceManager.GetString("StrTakeVectorSnapshots", resourceCulture);
            }
        }
        
        public static string StrTall {
            get {
                return ResourceManager.GetString("StrTall", resourceCulture);
            }
        }
        
        public static string StrTargetColon {
            get {
                return ResourceManager.GetString("StrTargetColon", resourceCulture);
            }
        }
        
        public static string StrTechnicalSupportInquirty {
            get {
                return ResourceManager.GetString("StrTechnicalSupportInquirty", resourceCulture);
            }
        }
        
        public static string StrTechnicalSupprt {
            get {
                return ResourceManager.GetString("StrTechnicalSupprt", resourceCulture);
            }
        }
        
        public static string StrTemplate {
            get {
                return ResourceManager.GetString("StrTemplate", resourceCulture);
            }
        }
        
        public static string StrTemplateColon {
            get {
                return ResourceManager.GetString("StrTemplateColon", resourceCulture);
            }
        }
        
        public static string StrTemplateOverwrite {
            get {
                return ResourceManager.GetString("StrTemplateOverwrite", resourceCulture);
            }
        }
        
        public static string StrTemplates {
            get {
                return ResourceManager.GetString("StrTemplates", resourceCulture);
            }
        }
        
        public static string StrTemplatesEllipsis {
            get {
                return ResourceManager.GetString("StrTemplatesEllipsis", resourceCulture);
            }
        }
        
        public static string StrTenantIdColon {
            get {
                return ResourceManager.GetString("StrTenantIdColon", resourceCulture);
            }
        }
        
        public static string StrTerms {
            get {
                return ResourceManager.GetString("StrTerms", resourceCulture);
            }
        }
        
        public static string StrTermsEllipses {
            get {
                return ResourceManager.GetString("StrTermsEllipses", resourceCulture);
            }
        }
        
        public static string StrTermsOfUse {
            get {
                return ResourceManager.GetString("StrTermsOfUse", resourceCulture);
            }
        }
        
        public static string StrText {
            get {
                return ResourceManager.GetString("StrText", resourceCulture);
            }
        }
        
        public static string StrTextBox {
            get {
                return ResourceManager.GetString("StrTextBox", resourceCulture);
            }
        }
        
        /// <summary>
        /// StrTextBox2 and StrTextBox are unrelated lookups, and the 2 does not index into
        /// anything. Each returns its own stored text.
        /// </summary>
        public static string StrTextBox2 {
            get {
                return ResourceManager.GetString("StrTextBox2", resourceCulture);
            }
        }
        
        public static string StrTextColon {
            get {
                return ResourceManager.GetString("StrTextColon", resourceCulture);
            }
        }
        
        public static string StrTextColor {
            get {
                return ResourceManager.GetString("StrTextColor", resourceCulture);
            }
        }
        
        public static string StrTextColorColon {
            get {
                return ResourceManager.GetString("StrTextColorColon", resourceCulture);
            }
        }
        
        public static string StrTextContentRecovery {
            get {
                return ResourceManager.GetString("StrTextContentRecovery", resourceCulture);
            }
        }
        
        public static string StrTextDocuments {
            get {
                return ResourceManager.GetString("StrTextDocuments", resourceCulture);
            }
        }
        
        public static string StrTextField {
            get {
                return ResourceManager.GetString("StrTextField", resourceCulture);
            }
        }
        
        public static string StrTextHighlight {
            get {
                return ResourceManager.GetString("StrTextHighlight", resourceCulture);
            }
        }
        
        public static string StrTextInput {
            get {
                return ResourceManager.GetString("StrTextInput", resourceCulture);
            }
        }
        
        /// <summary>
        /// Internal casing such as "Textlike" is part of the key. Because lookups are
        /// case-sensitive by default, a stored entry spelled "TextLike" would not be found and the
        /// getter would return null.
        /// </summary>
        public static string StrTextlikeContentRecoveryColon {
            get {
                return ResourceManager.GetString("StrTextlikeContentRecoveryColon", resourceCulture);
            }
        }
        
        public static string StrTextOutlineColorColon {
            get {
                return ResourceManager.GetString("StrTextOutlineColorColon", resourceCulture);
            }
        }
        
        public static string StrTextOutlineWidthColon {
            get {
                return ResourceManager.GetString("StrTextOutlineWidthColon", resourceCulture);
            }
        }
        
        public static string StrTextStamps {
            get {
                return ResourceManager.GetString("StrTextStamps", resourceCulture);
            }
        }
        
        public static string StrTheActionRequiresSwitchingToStudioProject {
            get {
                return ResourceManager.GetString("StrTheActionRequiresSwitchingToStudioProject", resourceCulture);
            }
        }
        
        public static string StrTheBFXFileExchangeTabTracksAndManagesPDFMarkups {
            get {
                return ResourceManager.GetString("StrTheBFXFileExchangeTabTracksAndManagesPDFMarkups", resourceCulture);
            }
        }
        
        public static string StrTheDocumentHasBeenModified {
            get {
                return ResourceManager.GetString("StrTheDocumentHasBeenModified", resourceCulture);
            }
        }
        
        public static string StrTheDocumentNoLongerContainsTheMarkups {
            get {
                return ResourceManager.GetString("StrTheDocumentNoLongerContainsTheMarkups", resourceCulture);
            }
        }
        
        public static string StrTheDocumentYouAreAttemptingToEmailHasUnsavedChanges {
            get {
                return ResourceManager.GetString("StrTheDocumentYouAreAttemptingToEmailHasUnsavedChanges", resourceCulture);
            }
        }
        
        public static string StrTheFileAlreadyExists {
            get {
                return ResourceManager.GetString("StrTheFileAlreadyExists", resourceCulture);
            }
        }
        
        /// <summary>
        /// This property sits after the T entries, out of alphabetical order. Property order has no
        /// effect on lookup, since each getter finds its entry by key name alone.
        /// </summary>
        public static string StrFolderProperties {
            get {
                return ResourceManager.GetString("StrFolderProperties", resourceCulture);
            }
        }
    }
}
