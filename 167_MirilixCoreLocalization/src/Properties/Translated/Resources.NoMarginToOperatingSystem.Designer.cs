namespace Mirilix.Core.Localization.Properties.Translated {
    using System;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public partial class Resources {
        
        /// <summary>
        ///   Looks up a localized string similar to No margin.
        /// </summary>
        public static string StrNoMargin {
            get {
                return ResourceManager.GetString("StrNoMargin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No name was specified..
        /// </summary>
        public static string StrNoNameSpecified {
            get {
                return ResourceManager.GetString("StrNoNameSpecified", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to (None).
        /// </summary>
        public static string Strnone {
            get {
                return ResourceManager.GetString("Strnone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No country/region.
        /// </summary>
        public static string StrNone_CountryRegion {
            get {
                return ResourceManager.GetString("StrNone_CountryRegion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to None.
        /// </summary>
        public static string StrNone1 {
            get {
                return ResourceManager.GetString("StrNone1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to None.
        /// </summary>
        public static string StrNone8 {
            get {
                return ResourceManager.GetString("StrNone8", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to None.
        /// </summary>
        public static string StrNoneFeminineForm {
            get {
                return ResourceManager.GetString("StrNoneFeminineForm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No Notifications.
        /// </summary>
        public static string StrNoNotifications {
            get {
                return ResourceManager.GetString("StrNoNotifications", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Non-zero.
        /// </summary>
        public static string StrNonZero {
            get {
                return ResourceManager.GetString("StrNonZero", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No U3D objects were selected..
        /// </summary>
        public static string strNoObjectsSelected {
            get {
                return ResourceManager.GetString("strNoObjectsSelected", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to There is not enough physical paper to fit one column of the layout properly..
        /// </summary>
        public static string StrNoOffsetFitMessage {
            get {
                return ResourceManager.GetString("StrNoOffsetFitMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No included files were copied..
        /// </summary>
        public static string StrNoOneIncludedAddedToProject {
            get {
                return ResourceManager.GetString("StrNoOneIncludedAddedToProject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No included files were copied.
        /// </summary>
        public static string StrNoOneIncludedAddedToSession {
            get {
                return ResourceManager.GetString("StrNoOneIncludedAddedToSession", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No (Overwrite).
        /// </summary>
        public static string StrNoOverwrite {
            get {
                return ResourceManager.GetString("StrNoOverwrite", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No Pending Activity.
        /// </summary>
        public static string StrNoPendingActivity {
            get {
                return ResourceManager.GetString("StrNoPendingActivity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No results found..
        /// </summary>
        public static string StrNoResultsFound {
            get {
                return ResourceManager.GetString("StrNoResultsFound", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Normal.
        /// </summary>
        public static string StrNormal {
            get {
                return ResourceManager.GetString("StrNormal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Normal:.
        /// </summary>
        public static string StrNormalColon {
            get {
                return ResourceManager.GetString("StrNormalColon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Normal size.
        /// </summary>
        public static string StrNormalSize {
            get {
                return ResourceManager.GetString("StrNormalSize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No Scale.
        /// </summary>
        public static string StrNoScale {
            get {
                return ResourceManager.GetString("StrNoScale", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No security:.
        /// </summary>
        public static string StrNoSecurity {
            get {
                return ResourceManager.GetString("StrNoSecurity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No selection criteria found..
        /// </summary>
        public static string StrNoSelectionCriteria {
            get {
                return ResourceManager.GetString("StrNoSelectionCriteria", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No Stamps were found..
        /// </summary>
        public static string StrNoStampsFound {
            get {
                return ResourceManager.GetString("StrNoStampsFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No file location was selected for this structure..
        /// </summary>
        public static string StrNoStructureFileLocationSelected {
            get {
                return ResourceManager.GetString("StrNoStructureFileLocationSelected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No structure title was specified..
        /// </summary>
        public static string StrNoStructureTitleSelected {
            get {
                return ResourceManager.GetString("StrNoStructureTitleSelected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No subject.
        /// </summary>
        public static string StrNoSubject {
            get {
                return ResourceManager.GetString("StrNoSubject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No suggestions.
        /// </summary>
        public static string StrNoSuggestions {
            get {
                return ResourceManager.GetString("StrNoSuggestions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Not appended with.
        /// </summary>
        public static string StrNotAppendedWith {
            get {
                return ResourceManager.GetString("StrNotAppendedWith", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No target document was found.
        /// </summary>
        public static string StrNoTargetDocument {
            get {
                return ResourceManager.GetString("StrNoTargetDocument", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Not available.
        /// </summary>
        public static string StrNotAvailable {
            get {
                return ResourceManager.GetString("StrNotAvailable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &lt;div id=&quot;main&quot;&gt;
        ///&lt;p&gt; Mirilix Studio is not able to be accessed at this time. To resume use of this service, please visit Mirilix Studio - Open Cases to review our reported issues. Please call us with any questions. &lt;/p&gt;
        ///&lt;/div&gt;.
        /// </summary>
        public static string StrNotBeAbleToAccessStudioOnServerX {
            get {
                return ResourceManager.GetString("StrNotBeAbleToAccessStudioOnServerX", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Not compared with.
        /// </summary>
        public static string StrNotComparedWith {
            get {
                return ResourceManager.GetString("StrNotComparedWith", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Not current.
        /// </summary>
        public static string StrNotCurrent {
            get {
                return ResourceManager.GetString("StrNotCurrent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Note:.
        /// </summary>
        public static string StrNote {
            get {
                return ResourceManager.GetString("StrNote", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to _Note_: &lt;strong&gt;Åß&lt;/strong&gt; is already invited to this session{2} or this project{3}..
        /// </summary>
        public static string StrNoteAlreadyInvitedXPeopleToSessionOrProject {
            get {
                return ResourceManager.GetString("StrNoteAlreadyInvitedXPeopleToSessionOrProject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The applications may need to restarted for the plug-in to be activated/deactivated correctly..
        /// </summary>
        public static string StrNOTEApplicationsNeedBeRestartedForPluginBeActivateddeactivated {
            get {
                return ResourceManager.GetString("StrNOTEApplicationsNeedBeRestartedForPluginBeActivateddeactivated", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Notebook paper (100% relative space).
        /// </summary>
        public static string StrNotebookPaper {
            get {
                return ResourceManager.GetString("StrNotebookPaper", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Note: Clicking Cancel will disable security..
        /// </summary>
        public static string StrNoteClickingCancelWillDisableSecurity {
            get {
                return ResourceManager.GetString("StrNoteClickingCancelWillDisableSecurity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Note:.
        /// </summary>
        public static string StrNoteColon {
            get {
                return ResourceManager.GetString("StrNoteColon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Note: the ^ character indicates the place of number position..
        /// </summary>
        public static string StrNoteColonCharacterIndicatesNumberPosition {
            get {
                return ResourceManager.GetString("StrNoteColonCharacterIndicatesNumberPosition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Note Limit.
        /// </summary>
        public static string StrNoteLimit {
            get {
                return ResourceManager.GetString("StrNoteLimit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Note: Original files are open and will be overwritten..
        /// </summary>
        public static string StrNoteOriginalFilesAreOpenOverwrite {
            get {
                return ResourceManager.GetString("StrNoteOriginalFilesAreOpenOverwrite", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Note: Page scale is protected. .
        /// </summary>
        public static string StrNotePageScaleIsProtected {
            get {
                return ResourceManager.GetString("StrNotePageScaleIsProtected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Note Properties.
        /// </summary>
        public static string StrNoteProperties {
            get {
                return ResourceManager.GetString("StrNoteProperties", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Notes:.
        /// </summary>
        public static string StrNotesColon {
            get {
                return ResourceManager.GetString("StrNotesColon", resourceCulture);
            }
        }

        
        /// <summary>
        ///   Looks up a localized string similar to Note: The toplisted home page is the primary home page. .
        /// </summary>
        public static string StrNoteTheToplistedHomePageIsThePrimaryHomePage {
            get {
                return ResourceManager.GetString("StrNoteTheToplistedHomePageIsThePrimaryHomePage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to NOTE Use the ^ character to &lt;br /&gt; indicate the character position of the Page number in the label..
        /// </summary>
        public static string StrNoteUseTheCharacterPositionTheNumberInTheLabel {
            get {
                return ResourceManager.GetString("StrNoteUseTheCharacterPositionTheNumberInTheLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No text was found. Would you like to continue...
        /// </summary>
        public static string StrNoTextOCRPrompt {
            get {
                return ResourceManager.GetString("StrNoTextOCRPrompt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Notification Preferences.
        /// </summary>
        public static string StrNotificationPreferences {
            get {
                return ResourceManager.GetString("StrNotificationPreferences", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Notifications.
        /// </summary>
        public static string StrNotifications {
            get {
                return ResourceManager.GetString("StrNotifications", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No Timestamp.
        /// </summary>
        public static string StrNoTimestamp {
            get {
                return ResourceManager.GetString("StrNoTimestamp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Not in dictionary.
        /// </summary>
        public static string StrNotInDictionary {
            get {
                return ResourceManager.GetString("StrNotInDictionary", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Not in dictionary?.
        /// </summary>
        public static string StrNotInDictionary1 {
            get {
                return ResourceManager.GetString("StrNotInDictionary1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Not initialized.
        /// </summary>
        public static string StrNotInitialized {
            get {
                return ResourceManager.GetString("StrNotInitialized", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Not joined.
        /// </summary>
        public static string StrNotJoined {
            get {
                return ResourceManager.GetString("StrNotJoined", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to (Not joined - come online before you can add markups, attachments, and more.).
        /// </summary>
        public static string StrNotJoinedComeOnlineNote {
            get {
                return ResourceManager.GetString("StrNotJoinedComeOnlineNote", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Not joined.
        /// </summary>
        public static string StrNotJoinedUsersContext {
            get {
                return ResourceManager.GetString("StrNotJoinedUsersContext", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Not joined ({0}).
        /// </summary>
        public static string StrNotJoinedWithCount {
            get {
                return ResourceManager.GetString("StrNotJoinedWithCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Not Licensed for Subscription.
        /// </summary>
        public static string StrNotLicensedForSubscription {
            get {
                return ResourceManager.GetString("StrNotLicensedForSubscription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No toner.
        /// </summary>
        public static string StrNoToner {
            get {
                return ResourceManager.GetString("StrNoToner", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No file location was selected for this tool set..
        /// </summary>
        public static string StrNoToolSetFileLocationSelected {
            get {
                return ResourceManager.GetString("StrNoToolSetFileLocationSelected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No tool set title was specified..
        /// </summary>
        public static string StrNoToolSetTitleSelected {
            get {
                return ResourceManager.GetString("StrNoToolSetTitleSelected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Not overlayed with.
        /// </summary>
        public static string StrNotOverlayedWith {
            get {
                return ResourceManager.GetString("StrNotOverlayedWith", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Not prepended with.
        /// </summary>
        public static string StrNotPrependedWith {
            get {
                return ResourceManager.GetString("StrNotPrependedWith", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No transition.
        /// </summary>
        public static string StrNoTransition {
            get {
                return ResourceManager.GetString("StrNoTransition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Not replaced with.
        /// </summary>
        public static string StrNotReplacedWith {
            get {
                return ResourceManager.GetString("StrNotReplacedWith", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Not set.
        /// </summary>
        public static string StrNotSet {
            get {
                return ResourceManager.GetString("StrNotSet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This feature is not supported on Enterprise clients..
        /// </summary>
        public static string StrNotSupportedOnEnterprise {
            get {
                return ResourceManager.GetString("StrNotSupportedOnEnterprise", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No U3D object found..
        /// </summary>
        public static string strNoU3DObjectsGenerated {
            get {
                return ResourceManager.GetString("strNoU3DObjectsGenerated", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No valid tip files were found in folder. Tips will be recognized if they are .txt files..
        /// </summary>
        public static string StrNoValidTipFileWereFound {
            get {
                return ResourceManager.GetString("StrNoValidTipFileWereFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No valid user.
        /// </summary>
        public static string StrNoValidUser {
            get {
                return ResourceManager.GetString("StrNoValidUser", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to November.
        /// </summary>
        public static string StrNovember {
            get {
                return ResourceManager.GetString("StrNovember", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Number:.
        /// </summary>
        public static string StrNumberColon {
            get {
                return ResourceManager.GetString("StrNumberColon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Number Format.
        /// </summary>
        public static string StrNumberFormat {
            get {
                return ResourceManager.GetString("StrNumberFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Numbering.
        /// </summary>
        public static string StrNumbering {
            get {
                return ResourceManager.GetString("StrNumbering", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Numbering pages ....
        /// </summary>
        public static string StrNumberingPages {
            get {
                return ResourceManager.GetString("StrNumberingPages", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Number of digits:.
        /// </summary>
        public static string StrNumberOfDigitsColon {
            get {
                return ResourceManager.GetString("StrNumberOfDigitsColon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Number of pages:.
        /// </summary>
        public static string StrNumberOfPagesColon {
            get {
                return ResourceManager.GetString("StrNumberOfPagesColon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Number Options.
        /// </summary>
        public static string StrNumberOptions {
            get {
                return ResourceManager.GetString("StrNumberOptions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Number {0} of {1} pages.
        /// </summary>
        public static string StrNumberPages_1 {
            get {
                return ResourceManager.GetString("StrNumberPages_1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Numeric (Currency).
        /// </summary>
        public static string StrNumericCurrency {
            get {
                return ResourceManager.GetString("StrNumericCurrency", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Numeric Detection.
        /// </summary>
        public static string StrNumericDetection {
            get {
                return ResourceManager.GetString("StrNumericDetection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Numeric (Percentage).
        /// </summary>
        public static string StrNumericPercentage {
            get {
                return ResourceManager.GetString("StrNumericPercentage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The PDF Object ObjStms stream containing object {0} is corrupt. The index header is invalid and will be manually updated..
        /// </summary>
        public static string StrObjIndexHeaderInvalid {
            get {
                return ResourceManager.GetString("StrObjIndexHeaderInvalid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to OCR.
        /// </summary>
        public static string StrOCR {
            get {
                return ResourceManager.GetString("StrOCR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error loading OCR 64-bit plugin (OCR 64 for Windows)..
        /// </summary>
        public static string StrOCR64Bit {
            get {
                return ResourceManager.GetString("StrOCR64Bit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Study OCR Configuration.
        /// </summary>
        public static string StrOCRConfiguration {
            get {
                return ResourceManager.GetString("StrOCRConfiguration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to PDF &amp;Text Search.
        /// </summary>
        public static string StrOCRModule {
            get {
                return ResourceManager.GetString("StrOCRModule", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to OCR Report.
        /// </summary>
        public static string StrOCRModuleReport {
            get {
                return ResourceManager.GetString("StrOCRModuleReport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to October.
        /// </summary>
        public static string StrOctober {
            get {
                return ResourceManager.GetString("StrOctober", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Odd.
        /// </summary>
        public static string StrOdd {
            get {
                return ResourceManager.GetString("StrOdd", resourceCulture);
            }
        }
        

        /// <summary>
        ///   Looks up a localized string similar to Odd pages only.
        /// </summary>
        public static string StrOddPagesOnly {
            get {
                return ResourceManager.GetString("StrOddPagesOnly", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to of.
        /// </summary>
        public static string StrOf {
            get {
                return ResourceManager.GetString("StrOf", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Of 11.
        /// </summary>
        public static string StrOf11 {
            get {
                return ResourceManager.GetString("StrOf11", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Off.
        /// </summary>
        public static string StrOff {
            get {
                return ResourceManager.GetString("StrOff", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Office.
        /// </summary>
        public static string StrOffice {
            get {
                return ResourceManager.GetString("StrOffice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Offline.
        /// </summary>
        public static string StrOffline {
            get {
                return ResourceManager.GetString("StrOffline", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Offline Access.
        /// </summary>
        public static string StrOfflineAccess {
            get {
                return ResourceManager.GetString("StrOfflineAccess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Offline Access.....
        /// </summary>
        public static string StrOfflineAccessDot3X {
            get {
                return ResourceManager.GetString("StrOfflineAccessDot3X", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Offline edits are not saved on this computer.
        /// </summary>
        public static string StrOfflineEdits {
            get {
                return ResourceManager.GetString("StrOfflineEdits", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to There was an error setting your offline access PIN. Please try again..
        /// </summary>
        public static string StrOfflineErrorSettingPIN {
            get {
                return ResourceManager.GetString("StrOfflineErrorSettingPIN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Offline Help.
        /// </summary>
        public static string StrOfflineHelp {
            get {
                return ResourceManager.GetString("StrOfflineHelp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Offline ({0}).
        /// </summary>
        public static string StrOfflineWithCountInParens {
            get {
                return ResourceManager.GetString("StrOfflineWithCountInParens", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Offset.
        /// </summary>
        public static string StrOffset {
            get {
                return ResourceManager.GetString("StrOffset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Offset:.
        /// </summary>
        public static string StrOffsetColon {
            get {
                return ResourceManager.GetString("StrOffsetColon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Offset from corner.
        /// </summary>
        public static string StrOffsetFromCorner {
            get {
                return ResourceManager.GetString("StrOffsetFromCorner", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Offset _X_:.
        /// </summary>
        public static string StrOffsetXColon {
            get {
                return ResourceManager.GetString("StrOffsetXColon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Offset &lt;em&gt;X&lt;/em&gt;:.
        /// </summary>
        public static string StrOffsetXColon1 {
            get {
                return ResourceManager.GetString("StrOffsetXColon1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to of pages.
        /// </summary>
        public static string StrOfPages {
            get {
                return ResourceManager.GetString("StrOfPages", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Of the following fields:.
        /// </summary>
        public static string StrOfTheFollowingFieldsColon {
            get {
                return ResourceManager.GetString("StrOfTheFollowingFieldsColon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to of &lt;em&gt;X&lt;/em&gt;.
        /// </summary>
        public static string StrOfX {
            get {
                return ResourceManager.GetString("StrOfX", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Oil &amp; Gas.
        /// </summary>
        public static string StrOilGas {
            get {
                return ResourceManager.GetString("StrOilGas", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to OK.
        /// </summary>
        public static string StrOK {
            get {
                return ResourceManager.GetString("StrOK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &amp;OK.
        /// </summary>
        public static string StrOk_1 {
            get {
                return ResourceManager.GetString("StrOk_1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to OK.
        /// </summary>
        public static string StrOK1 {
            get {
                return ResourceManager.GetString("StrOK1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Older.
        /// </summary>
        public static string StrOlder {
            get {
                return ResourceManager.GetString("StrOlder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Old passwords:.
        /// </summary>
        public static string StrOldPasswordColon {
            get {
                return ResourceManager.GetString("StrOldPasswordColon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to On.
        /// </summary>
        public static string StrOn {
            get {
                return ResourceManager.GetString("StrOn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Once you verify your email address, you&apos;ll have full sign in privilages and access to more security features..
        /// </summary>
        public static string StrOnceYouVerifyYourEmail {
            get {
                return ResourceManager.GetString("StrOnceYouVerifyYourEmail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to On device.
        /// </summary>
        public static string StrOnDevice {
            get {
                return ResourceManager.GetString("StrOnDevice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to One.
        /// </summary>
        public static string StrOne {
            get {
                return ResourceManager.GetString("StrOne", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to One centimeter.
        /// </summary>
        public static string StrOneCentimeter {
            get {
                return ResourceManager.GetString("StrOneCentimeter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to one domain.
        /// </summary>
        public static string StrOneDomain {
            get {
                return ResourceManager.GetString("StrOneDomain", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to one domain, one participant.
        /// </summary>
        public static string StrOneDomainOneParticipant {
            get {
                return ResourceManager.GetString("StrOneDomainOneParticipant", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to one domain, {0} participants.
        /// </summary>
        public static string StrOneDomainXParticipants {
            get {
                return ResourceManager.GetString("StrOneDomainXParticipants", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to _1_ email error found.
        /// </summary>
        public static string StrOneEmailErrorFound {
            get {
                return ResourceManager.GetString("StrOneEmailErrorFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 1 email reminding attendees to join &apos;Λ&apos; project sent.
        /// </summary>
        public static string StrOneEmailRemindingAttendeesToJoinXProjectSent {
            get {
                return ResourceManager.GetString("StrOneEmailRemindingAttendeesToJoinXProjectSent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to _1_ file per view/sheet is created..
        /// </summary>
        public static string StrOneFilePerViewSheet {
            get {
                return ResourceManager.GetString("StrOneFilePerViewSheet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to One hyperlink was found..
        /// </summary>
        public static string StrOneHyperlinkWasFound {
            get {
                return ResourceManager.GetString("StrOneHyperlinkWasFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to One inch.
        /// </summary>
        public static string StrOneInch {
            get {
                return ResourceManager.GetString("StrOneInch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The documents contain 1 markup that is excluded from comparison.
        /// </summary>
        public static string StrOneMarkupHidden {
            get {
                return ResourceManager.GetString("StrOneMarkupHidden", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to One output file.
        /// </summary>
        public static string StrOneOutputFile {
            get {
                return ResourceManager.GetString("StrOneOutputFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to One output file per.
        /// </summary>
        public static string StrOneOutputFilePer {
            get {
                return ResourceManager.GetString("StrOneOutputFilePer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to _1_ output file(s) per document.
        /// </summary>
        public static string StrOneOutputFilePerDocument {
            get {
                return ResourceManager.GetString("StrOneOutputFilePerDocument", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to _1_ output file(s) per document.
        /// </summary>
        public static string StrOneOutputFilePerDocument1 {
            get {
                return ResourceManager.GetString("StrOneOutputFilePerDocument1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to One participant.
        /// </summary>
        public static string StrOneParticipant {
            get {
                return ResourceManager.GetString("StrOneParticipant", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to One Participant.
        /// </summary>
        public static string StrOneParticipantCapsP {
            get {
                return ResourceManager.GetString("StrOneParticipantCapsP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to One weeks ago - _Λ_.
        /// </summary>
        public static string StrOneWeeksAgo {
            get {
                return ResourceManager.GetString("StrOneWeeksAgo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You&apos;re online ({0}).
        /// </summary>
        public static string StrOnlineWithCountInParens {
            get {
                return ResourceManager.GetString("StrOnlineWithCountInParens", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Only flatten selected markups.
        /// </summary>
        public static string StrOnlyFlattenSelectedMarkups {
            get {
                return ResourceManager.GetString("StrOnlyFlattenSelectedMarkups", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0} sets will fit on the available space..
        /// </summary>
        public static string StrOnlySomeCopiesWillFitMessage {
            get {
                return ResourceManager.GetString("StrOnlySomeCopiesWillFitMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to On (When in document edit mode).
        /// </summary>
        public static string StrOnWhenInRange {
            get {
                return ResourceManager.GetString("StrOnWhenInRange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Opacity.
        /// </summary>
        public static string StrOpacity {
            get {
                return ResourceManager.GetString("StrOpacity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Opacity:.
        /// </summary>
        public static string StrOpacityColon {
            get {
                return ResourceManager.GetString("StrOpacityColon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Opaque.
        /// </summary>
        public static string StrOpaque {
            get {
                return ResourceManager.GetString("StrOpaque", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open.
        /// </summary>
        public static string StrOpen {
            get {
                return ResourceManager.GetString("StrOpen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open a File.....
        /// </summary>
        public static string StrOpenAFile {
            get {
                return ResourceManager.GetString("StrOpenAFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open a File:.
        /// </summary>
        public static string StrOpenAFileColon {
            get {
                return ResourceManager.GetString("StrOpenAFileColon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open All.
        /// </summary>
        public static string StrOpenAll {
            get {
                return ResourceManager.GetString("StrOpenAll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open &amp;amp;.....
        /// </summary>
        public static string StrOpenAmpEllipsis {
            get {
                return ResourceManager.GetString("StrOpenAmpEllipsis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open and master passwords cannot match..
        /// </summary>
        public static string StrOpenAndMasterPasswordsMustNotMatch {
            get {
                return ResourceManager.GetString("StrOpenAndMasterPasswordsMustNotMatch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open Batch.
        /// </summary>
        public static string StrOpenBatch {
            get {
                return ResourceManager.GetString("StrOpenBatch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open Batch&amp;amp;.....
        /// </summary>
        public static string StrOpenBatchAmpEllipsis {
            get {
                return ResourceManager.GetString("StrOpenBatchAmpEllipsis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open from Mirilix Cloud.
        /// </summary>
        public static string StrOpenBCXTitle {
            get {
                return ResourceManager.GetString("StrOpenBCXTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open from Mirilix Cloud.
        /// </summary>
        public static string StrOpenMirilixCloud {
            get {
                return ResourceManager.GetString("StrOpenMirilixCloud", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open Current Project Copy.
        /// </summary>
        public static string StrOpenCurrentProjectCopy {
            get {
                return ResourceManager.GetString("StrOpenCurrentProjectCopy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Default Programs.
        /// </summary>
        public static string StrOpenDefaultPrograms {
            get {
                return ResourceManager.GetString("StrOpenDefaultPrograms", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open Drawing.....
        /// </summary>
        public static string StrOpenDocument {
            get {
                return ResourceManager.GetString("StrOpenDocument", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open Drawing:.
        /// </summary>
        public static string StrOpenDocumentColon {
            get {
                return ResourceManager.GetString("StrOpenDocumentColon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open drawings:.
        /// </summary>
        public static string StrOpenDocumentsColon {
            get {
                return ResourceManager.GetString("StrOpenDocumentsColon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open Drawing.....
        /// </summary>
        public static string StrOpenDrawingEllipsis {
            get {
                return ResourceManager.GetString("StrOpenDrawingEllipsis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open edited documents:.
        /// </summary>
        public static string StrOpenEditedDocumentsColon {
            get {
                return ResourceManager.GetString("StrOpenEditedDocumentsColon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open.....
        /// </summary>
        public static string StrOpenEllipsis {
            get {
                return ResourceManager.GetString("StrOpenEllipsis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open Existing Batch.
        /// </summary>
        public static string StrOpenExistingBatch {
            get {
                return ResourceManager.GetString("StrOpenExistingBatch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open existing.....
        /// </summary>
        public static string StrOpenExistingEllipsis {
            get {
                return ResourceManager.GetString("StrOpenExistingEllipsis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open File.
        /// </summary>
        public static string StrOpenFile {
            get {
                return ResourceManager.GetString("StrOpenFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open File.....
        /// </summary>
        public static string StrOpenFile1 {
            get {
                return ResourceManager.GetString("StrOpenFile1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open files after creation.
        /// </summary>
        public static string StrOpenFileAfterCreation {
            get {
                return ResourceManager.GetString("StrOpenFileAfterCreation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open files after export.
        /// </summary>
        public static string StrOpenFileAfterExport {
            get {
                return ResourceManager.GetString("StrOpenFileAfterExport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open File Attachment.
        /// </summary>
        public static string StrOpenFileAttachment {
            get {
                return ResourceManager.GetString("StrOpenFileAttachment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open File.....
        /// </summary>
        public static string StrOpenFileEllipsis {
            get {
                return ResourceManager.GetString("StrOpenFileEllipsis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open File Explorer.
        /// </summary>
        public static string StrOpenFileExplorer {
            get {
                return ResourceManager.GetString("StrOpenFileExplorer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open File from File from SharePoint Library.
        /// </summary>
        public static string StrOpenFileFromSharePointLibrary {
            get {
                return ResourceManager.GetString("StrOpenFileFromSharePointLibrary", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open File in Viewer.
        /// </summary>
        public static string StrOpenFileInViewer {
            get {
                return ResourceManager.GetString("StrOpenFileInViewer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open File Read-Only.
        /// </summary>
        public static string StrOpenFileReadOnly {
            get {
                return ResourceManager.GetString("StrOpenFileReadOnly", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open Files.
        /// </summary>
        public static string StrOpenFiles {
            get {
                return ResourceManager.GetString("StrOpenFiles", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open files after extraction.
        /// </summary>
        public static string StrOpenFilesAfterExtraction {
            get {
                return ResourceManager.GetString("StrOpenFilesAfterExtraction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open Files after Extraction.
        /// </summary>
        public static string StrOpenFilesAfterExtraction1 {
            get {
                return ResourceManager.GetString("StrOpenFilesAfterExtraction1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open Files.
        /// </summary>
        public static string StrOpenFilesNoun {
            get {
                return ResourceManager.GetString("StrOpenFilesNoun", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open Folder.
        /// </summary>
        public static string StrOpenFolder {
            get {
                return ResourceManager.GetString("StrOpenFolder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open Folder.....
        /// </summary>
        public static string StrOpenFolder1 {
            get {
                return ResourceManager.GetString("StrOpenFolder1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open From Disk.
        /// </summary>
        public static string StrOpenFromDisk {
            get {
                return ResourceManager.GetString("StrOpenFromDisk", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open From Disk&amp;.....
        /// </summary>
        public static string StrOpenFromDisk1 {
            get {
                return ResourceManager.GetString("StrOpenFromDisk1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open from Disk....
        /// </summary>
        public static string StrOpenFromDisk2 {
            get {
                return ResourceManager.GetString("StrOpenFromDisk2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open home page in Web tab on startup.
        /// </summary>
        public static string StrOpenHomePageInWebTabOnStartup {
            get {
                return ResourceManager.GetString("StrOpenHomePageInWebTabOnStartup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open hyperlink in new tab.
        /// </summary>
        public static string StrOpenHyperLinkNewTab {
            get {
                return ResourceManager.GetString("StrOpenHyperLinkNewTab", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open in External Window.
        /// </summary>
        public static string StrOpenInExternalWindow {
            get {
                return ResourceManager.GetString("StrOpenInExternalWindow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open in full screen mode.
        /// </summary>
        public static string StrOpenInFullScreenMode {
            get {
                return ResourceManager.GetString("StrOpenInFullScreenMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Opening.
        /// </summary>
        public static string StrOpening {
            get {
                return ResourceManager.GetString("StrOpening", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Opening Document For Compare....
        /// </summary>
        public static string StrOpeningDocumentDot3X {
            get {
                return ResourceManager.GetString("StrOpeningDocumentDot3X", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Opening Documents.
        /// </summary>
        public static string StrOpeningDocuments {
            get {
                return ResourceManager.GetString("StrOpeningDocuments", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Opening {0}.
        /// </summary>
        public static string StrOpeningX {
            get {
                return ResourceManager.GetString("StrOpeningX", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &amp;Open in a New Tab.
        /// </summary>
        public static string StrOpenInNewTab1 {
            get {
                return ResourceManager.GetString("StrOpenInNewTab1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open &lt;em&gt;in place&lt;/em&gt;.
        /// </summary>
        public static string StrOpenInPlace {
            get {
                return ResourceManager.GetString("StrOpenInPlace", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open in Viewer.
        /// </summary>
        public static string StrOpenInViewer {
            get {
                return ResourceManager.GetString("StrOpenInViewer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open in &lt;em&gt;Viewer&lt;/em&gt;.
        /// </summary>
        public static string StrOpenInViewer1 {
            get {
                return ResourceManager.GetString("StrOpenInViewer1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open Job.
        /// </summary>
        public static string StrOpenJob {
            get {
                return ResourceManager.GetString("StrOpenJob", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open on startup:.
        /// </summary>
        public static string StrOpenOnStartupColon {
            get {
                return ResourceManager.GetString("StrOpenOnStartupColon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open password:.
        /// </summary>
        public static string StrOpenPasswordColon {
            get {
                return ResourceManager.GetString("StrOpenPasswordColon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An open password must be set in order to lock the document..
        /// </summary>
        public static string StrOpenPasswordMustBeSetToLockDocument {
            get {
                return ResourceManager.GetString("StrOpenPasswordMustBeSetToLockDocument", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open password passwords do not match..
        /// </summary>
        public static string StrOpenPasswordsDoNotMatch {
            get {
                return ResourceManager.GetString("StrOpenPasswordsDoNotMatch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open PDF/A documents as locked.
        /// </summary>
        public static string StrOpenPDFADocumentsAsLocked {
            get {
                return ResourceManager.GetString("StrOpenPDFADocumentsAsLocked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open PDF Hyperlinks in Web Tabs.
        /// </summary>
        public static string StrOpenPDFHyperlinksInWebTabs {
            get {
                return ResourceManager.GetString("StrOpenPDFHyperlinksInWebTabs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open the PDF to Markup.
        /// </summary>
        public static string StrOpenPDFToMarkup {
            get {
                return ResourceManager.GetString("StrOpenPDFToMarkup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open Project.
        /// </summary>
        public static string StrOpenProject {
            get {
                return ResourceManager.GetString("StrOpenProject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open Project Copy.
        /// </summary>
        public static string StrOpenProjectCopy {
            get {
                return ResourceManager.GetString("StrOpenProjectCopy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open Project+Doc Split View.
        /// </summary>
        public static string StrOpenProjectDocSplitView {
            get {
                return ResourceManager.GetString("StrOpenProjectDocSplitView", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open Project File.
        /// </summary>
        public static string StrOpenProjectFile {
            get {
                return ResourceManager.GetString("StrOpenProjectFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Read-Only.
        /// </summary>
        public static string StrOpenReadOnly {
            get {
                return ResourceManager.GetString("StrOpenReadOnly", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open Recent.
        /// </summary>
        public static string StrOpenRecent {
            get {
                return ResourceManager.GetString("StrOpenRecent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Opened in reverse order.
        /// </summary>
        public static string StrOpenReversed {
            get {
                return ResourceManager.GetString("StrOpenReversed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Opened Revision.
        /// </summary>
        public static string StrOpenRevision {
            get {
                return ResourceManager.GetString("StrOpenRevision", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Opened Session.
        /// </summary>
        public static string StrOpenSession {
            get {
                return ResourceManager.GetString("StrOpenSession", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open status.
        /// </summary>
        public static string StrOpenStatus {
            get {
                return ResourceManager.GetString("StrOpenStatus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open the file.
        /// </summary>
        public static string StrOpenTheFile {
            get {
                return ResourceManager.GetString("StrOpenTheFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open to page:.
        /// </summary>
        public static string StrOpenToPageColon {
            get {
                return ResourceManager.GetString("StrOpenToPageColon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open Version.
        /// </summary>
        public static string StrOpenVersion {
            get {
                return ResourceManager.GetString("StrOpenVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open Web PDF&apos;s in Split View.
        /// </summary>
        public static string StrOpenWebPDFsInSplitview {
            get {
                return ResourceManager.GetString("StrOpenWebPDFsInSplitview", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open when edited:.
        /// </summary>
        public static string StrOpenWhenEditedColon {
            get {
                return ResourceManager.GetString("StrOpenWhenEditedColon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open with.
        /// </summary>
        public static string StrOpenWith {
            get {
                return ResourceManager.GetString("StrOpenWith", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Operating System.
        /// </summary>
        public static string StrOperatingSystem {
            get {
                return ResourceManager.GetString("StrOperatingSystem", resourceCulture);
            }
        }
    }
}
