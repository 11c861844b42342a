#pragma warning disable 1591

namespace Mirilix.Windows.Properties {
    
    
    public partial class Resources {

        /// <summary>
        ///   Looks up a localized string similar to Users can download copies of project files out from their project to their local file system..
        /// </summary>
        public static string StrUsersCanDownloadCopiesOfProjectFilesOutFromTheirProjectTotheirLocalFileSystem {
            get {
                return ResourceManager.GetString("StrUsersCanDownloadCopiesOfProjectFilesOutFromTheirProjectTotheirLocalFileSystem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Users can invite others to this project..
        /// </summary>
        public static string StrUsersCanInviteOthersToThisProject {
            get {
                return ResourceManager.GetString("StrUsersCanInviteOthersToThisProject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Users can modify the permissions of others..
        /// </summary>
        public static string StrUsersCanModifyThePermissionsOfOthers {
            get {
                return ResourceManager.GetString("StrUsersCanModifyThePermissionsOfOthers", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Users can perform an undo-checkout on files they didn&apos;t checkout themseleves..
        /// </summary>
        public static string StrUsersCanPerformAnUndoCheckoutOnFilesTheyDidntCheckoutThemseleves {
            get {
                return ResourceManager.GetString("StrUsersCanPerformAnUndoCheckoutOnFilesTheyDidntCheckoutThemseleves", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Users can rename files or folders in this project..
        /// </summary>
        public static string StrUsersCanRenameFilesOrFoldersInThisProject {
            get {
                return ResourceManager.GetString("StrUsersCanRenameFilesOrFoldersInThisProject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Users can send project files to new or existing sessions..
        /// </summary>
        public static string StrUsersCanSendProjectFilesToNewOrExistingSessions {
            get {
                return ResourceManager.GetString("StrUsersCanSendProjectFilesToNewOrExistingSessions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Users have full administrative rights..
        /// </summary>
        public static string StrUsersHaveFullAdministrativeRights {
            get {
                return ResourceManager.GetString("StrUsersHaveFullAdministrativeRights", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Using {0} of this project&apos;s {1} of space..
        /// </summary>
        public static string StrUsingXOfThisProjectsYOfSpace {
            get {
                return ResourceManager.GetString("StrUsingXOfThisProjectsYOfSpace", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Using {0} of your account&apos;s free {1} of space..
        /// </summary>
        public static string StrUsingXOfYourAccountsFreeYOfSpace {
            get {
                return ResourceManager.GetString("StrUsingXOfYourAccountsFreeYOfSpace", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Validating {0}..
        /// </summary>
        public static string StrValidatingX {
            get {
                return ResourceManager.GetString("StrValidatingX", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to  In variables like &lt;code&gt;${foo}&lt;/code&gt;, &lt;code&gt;${document.path}&lt;/code&gt; or &lt;code&gt;${.bookmarks[1].page}&lt;/code&gt;, the &lt;code&gt;$&lt;/code&gt; specifies this is a variable, and in &lt;code&gt;foo&lt;/code&gt; or &lt;code&gt;document.path&lt;/code&gt; or &lt;code&gt;.bookmarks[1].page&lt;/code&gt;, they&apos;re a path to an underlying object.  They are case sensitive! [rest of string was truncated]&quot;;.
        /// </summary>
        public static string StrValidationEditCustomScript {
            get {
                return ResourceManager.GetString("StrValidationEditCustomScript", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Value.
        /// </summary>
        public static string StrValue {
            get {
                return ResourceManager.GetString("StrValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Variables.
        /// </summary>
        public static string StrVariables {
            get {
                return ResourceManager.GetString("StrVariables", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Variable &apos;${0}&apos; is undefined..
        /// </summary>
        public static string StrVariableUndefinedFormat {
            get {
                return ResourceManager.GetString("StrVariableUndefinedFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Verified..
        /// </summary>
        public static string StrVerified {
            get {
                return ResourceManager.GetString("StrVerified", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Verified PDF/A..
        /// </summary>
        public static string StrVerifiedPDFA {
            get {
                return ResourceManager.GetString("StrVerifiedPDFA", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Verify.
        /// </summary>
        public static string StrVerify {
            get {
                return ResourceManager.GetString("StrVerify", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Verifying {0}&quot;.
        /// </summary>
        public static string StrVerifyingDot3X {
            get {
                return ResourceManager.GetString("StrVerifyingDot3X", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Verifying link destinations...
        /// </summary>
        public static string StrVerifyingLinkDestinations {
            get {
                return ResourceManager.GetString("StrVerifyingLinkDestinations", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Version.
        /// </summary>
        public static string StrVersion {
            get {
                return ResourceManager.GetString("StrVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Version History.
        /// </summary>
        public static string StrVersionHistory {
            get {
                return ResourceManager.GetString("StrVersionHistory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Vertical.
        /// </summary>
        public static string StrVertical {
            get {
                return ResourceManager.GetString("StrVertical", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Vertices.
        /// </summary>
        public static string StrVertices {
            get {
                return ResourceManager.GetString("StrVertices", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Video.
        /// </summary>
        public static string StrVideo {
            get {
                return ResourceManager.GetString("StrVideo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to View.
        /// </summary>
        public static string StrView {
            get {
                return ResourceManager.GetString("StrView", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to View Options.
        /// </summary>
        public static string StrViewOptions {
            get {
                return ResourceManager.GetString("StrViewOptions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Viewport.
        /// </summary>
        public static string StrViewport {
            get {
                return ResourceManager.GetString("StrViewport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to View Properties.
        /// </summary>
        public static string StrViewProperties {
            get {
                return ResourceManager.GetString("StrViewProperties", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Views.
        /// </summary>
        public static string StrViews {
            get {
                return ResourceManager.GetString("StrViews", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to View Transition.
        /// </summary>
        public static string StrViewTransition {
            get {
                return ResourceManager.GetString("StrViewTransition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Visible.
        /// </summary>
        public static string StrVisible {
            get {
                return ResourceManager.GetString("StrVisible", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Volume.
        /// </summary>
        public static string StrVolume {
            get {
                return ResourceManager.GetString("StrVolume", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Volume Measurement.
        /// </summary>
        public static string StrVolumeMeasurement {
            get {
                return ResourceManager.GetString("StrVolumeMeasurement", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Volume Measurement Properties.
        /// </summary>
        public static string StrVolumeMeasurementProperties {
            get {
                return ResourceManager.GetString("StrVolumeMeasurementProperties", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Waiting.
        /// </summary>
        public static string StrWaiting {
            get {
                return ResourceManager.GetString("StrWaiting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Waiting for Downloads.
        /// </summary>
        public static string StrWaitingDownload {
            get {
                return ResourceManager.GetString("StrWaitingDownload", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Waiting for annotations to load{0}.
        /// </summary>
        public static string StrWaitingForAnnotationsToLoadDot3X {
            get {
                return ResourceManager.GetString("StrWaitingForAnnotationsToLoadDot3X", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Waiting for document{0}.
        /// </summary>
        public static string StrWaitingForDocumentDot3X {
            get {
                return ResourceManager.GetString("StrWaitingForDocumentDot3X", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Waiting for document to open{0}.
        /// </summary>
        public static string StrWaitingForDocumentToOpenDot3X {
            get {
                return ResourceManager.GetString("StrWaitingForDocumentToOpenDot3X", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Uploading.
        /// </summary>
        public static string StrWaitingUpload {
            get {
                return ResourceManager.GetString("StrWaitingUpload", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Walk.
        /// </summary>
        public static string StrWalk {
            get {
                return ResourceManager.GetString("StrWalk", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Wall Area.
        /// </summary>
        public static string StrWallArea {
            get {
                return ResourceManager.GetString("StrWallArea", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Warning.
        /// </summary>
        public static string StrWarning {
            get {
                return ResourceManager.GetString("StrWarning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Some bookmark titles contained forbidden characters and were converted..
        /// </summary>
        public static string StrWarningBookmarkInvalidCharactersSubstituted {
            get {
                return ResourceManager.GetString("StrWarningBookmarkInvalidCharactersSubstituted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Profile {0} contains semi-transparent colors files with transparency not modified..
        /// </summary>
        public static string StrWarningColorProcessingTransparent {
            get {
                return ResourceManager.GetString("StrWarningColorProcessingTransparent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Some page labels contained forbidden characters and were converted..
        /// </summary>
        public static string StrWarningPageLabelInvalidCharactersSubstituted {
            get {
                return ResourceManager.GetString("StrWarningPageLabelInvalidCharactersSubstituted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Are you sure you want to revert your settings to the original defaults? The current settings will be lost..
        /// </summary>
        public static string StrWarningRevertMsg {
            get {
                return ResourceManager.GetString("StrWarningRevertMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Warning.
        /// </summary>
        public static string StrWarningRevertTitle {
            get {
                return ResourceManager.GetString("StrWarningRevertTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Water Marks.
        /// </summary>
        public static string StrWaterMark {
            get {
                return ResourceManager.GetString("StrWaterMark", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Weds.
        /// </summary>
        public static string StrWednesday {
            get {
                return ResourceManager.GetString("StrWednesday", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Advanced.
        /// </summary>
        public static string StrWelcomeProfileAdvanced {
            get {
                return ResourceManager.GetString("StrWelcomeProfileAdvanced", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Use all the advanced tools offered in Revu..
        /// </summary>
        public static string StrWelcomeProfileAdvnacedDescription {
            get {
                return ResourceManager.GetString("StrWelcomeProfileAdvnacedDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Construction Professional.
        /// </summary>
        public static string StrWelcomeProfileConstruction {
            get {
                return ResourceManager.GetString("StrWelcomeProfileConstruction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This is a Revu workspace optimized for construction professionals.
        ///Users have access to the Tools tab containing measure tools for the estimation process.
        ///The Review tab is optimized to help constructors communicate with external parties..
        /// </summary>
        public static string StrWelcomeProfileConstructionDescription {
            get {
                return ResourceManager.GetString("StrWelcomeProfileConstructionDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Design Review.
        /// </summary>
        public static string StrWelcomeProfileDesignReview {
            get {
                return ResourceManager.GetString("StrWelcomeProfileDesignReview", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This is a Revu workspace optimized for design professionals. 
        ///Users have a streamlined annotation toolkit which supports collaboration with others.
        ///Option to output a document history .pdf file when saving..
        /// </summary>
        public static string StrWelcomeProfileDesignReviewDescription {
            get {
                return ResourceManager.GetString("StrWelcomeProfileDesignReviewDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Office.
        /// </summary>
        public static string StrWelcomeProfileOffice {
            get {
                return ResourceManager.GetString("StrWelcomeProfileOffice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This is a Revu workspace optimized for use in the office. 
        ///Users have access to find and audit tools.
        ///Option to remember user session for easy sharing with colleagues..
        /// </summary>
        public static string StrWelcomeProfileOfficeDescription {
            get {
                return ResourceManager.GetString("StrWelcomeProfileOfficeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Oil and Gas.
        /// </summary>
        public static string StrWelcomeProfileOilAndGas {
            get {
                return ResourceManager.GetString("StrWelcomeProfileOilAndGas", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This is a Revu workspace optimized for use in the oil and gas industry.
        ///Users have access to annotation and measure tools targeted for the industry.
        ///Special ribbon tabs are available to support the RFI and join sketch processes..
        /// </summary>
        public static string StrWelcomeProfileOilAndGasDescription {
            get {
                return ResourceManager.GetString("StrWelcomeProfileOilAndGasDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Simple.
        /// </summary>
        public static string StrWelcomeProfileSimple {
            get {
                return ResourceManager.GetString("StrWelcomeProfileSimple", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This is a Revu workspace optimized to hide complex annotations.
        ///Users can use basic annotation and mark-up tools..
        /// </summary>
        public static string StrWelcomeProfileSimpleDescription {
            get {
                return ResourceManager.GetString("StrWelcomeProfileSimpleDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tablet.
        /// </summary>
        public static string StrWelcomeProfileTablet {
            get {
                return ResourceManager.GetString("StrWelcomeProfileTablet", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This is a Revu workspace optimized for tablet use. 
        /// Menus are replaced by icons, opening the upload a file dialog defaults to the camera, and
        /// there is in increased touch pressure sensitivity..
        /// </summary>
        public static string StrWelcomeProfileTabletDescription {
            get {
                return ResourceManager.GetString("StrWelcomeProfileTabletDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Takeoff.
        /// </summary>
        public static string StrWelcomeProfileTakeoff {
            get {
                return ResourceManager.GetString("StrWelcomeProfileTakeoff", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This is a Revu workspace optimized for making annotations 
        ///and measuring takeoffs. Because the emphasis is on measuring, users have access to 
        ///calibrater and measuring tools..
        /// </summary>
        public static string StrWelcomeProfileTakeoffDescription {
            get {
                return ResourceManager.GetString("StrWelcomeProfileTakeoffDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to White Lights.
        /// </summary>
        public static string StrWhiteLights {
            get {
                return ResourceManager.GetString("StrWhiteLights", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Width.
        /// </summary>
        public static string StrWidth {
            get {
                return ResourceManager.GetString("StrWidth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to http://en.wikipedia.org/wiki/Regular_expression.
        /// </summary>
        public static string StrWikipediaLink {
            get {
                return ResourceManager.GetString("StrWikipediaLink", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Standard wildcard syntax: &apos;?&apos; to match any one character, and &apos;*&apos; to match any number of characters (including none)..
        /// </summary>
        public static string StrWildcardHelp {
            get {
                return ResourceManager.GetString("StrWildcardHelp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Wildcard syntax (&apos;?&apos; matches any character, &apos;*&apos; matches any number including none); see Help for more information..
        /// </summary>
        public static string StrWildcardSyntax {
            get {
                return ResourceManager.GetString("StrWildcardSyntax", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Windows Certificate Store.
        /// </summary>
        public static string StrWindowsCertificateStore {
            get {
                return ResourceManager.GetString("StrWindowsCertificateStore", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Wireframe.
        /// </summary>
        public static string StrWireframe {
            get {
                return ResourceManager.GetString("StrWireframe", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Word.
        /// </summary>
        public static string StrWord {
            get {
                return ResourceManager.GetString("StrWord", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add.
        /// </summary>
        public static string StrWordHeadersAdd {
            get {
                return ResourceManager.GetString("StrWordHeadersAdd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remove.
        /// </summary>
        public static string StrWordHeadersRemove {
            get {
                return ResourceManager.GetString("StrWordHeadersRemove", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Retain.
        /// </summary>
        public static string StrWordHeadersRetain {
            get {
                return ResourceManager.GetString("StrWordHeadersRetain", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reconstruct words in normal text.
        /// </summary>
        public static string StrWordReconstructionContinuous {
            get {
                return ResourceManager.GetString("StrWordReconstructionContinuous", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reconstruct source positions and use spaces in text.
        /// </summary>
        public static string StrWordReconstructionExact {
            get {
                return ResourceManager.GetString("StrWordReconstructionExact", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reconstruct words using a mixture of source positions and normal text.
        /// </summary>
        public static string StrWordReconstructionFlowing {
            get {
                return ResourceManager.GetString("StrWordReconstructionFlowing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Workflow.
        /// </summary>
        public static string StrWorkflows {
            get {
                return ResourceManager.GetString("StrWorkflows", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Work Offline.
        /// </summary>
        public static string StrWorkOffline {
            get {
                return ResourceManager.GetString("StrWorkOffline", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Work Online.
        /// </summary>
        public static string StrWorkOnline {
            get {
                return ResourceManager.GetString("StrWorkOnline", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Would you like to save?.
        /// </summary>
        public static string StrWouldYouLikeToSave {
            get {
                return ResourceManager.GetString("StrWouldYouLikeToSave", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Would you like to save a local copy of {0}?.
        /// </summary>
        public static string StrWouldYouLikeToSaveALocalCopy {
            get {
                return ResourceManager.GetString("StrWouldYouLikeToSaveALocalCopy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Would you like to work offline?.
        /// </summary>
        public static string StrWouldYouLikeToWorkOffline {
            get {
                return ResourceManager.GetString("StrWouldYouLikeToWorkOffline", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A message from {0} to {1}:

        ///----------------------------------------


        ///{2}.
        /// </summary>
        public static string StrXAlertedYouToY {
            get {
                return ResourceManager.GetString("StrXAlertedYouToY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0} by {1}.
        /// </summary>
        public static string StrXByY {
            get {
                return ResourceManager.GetString("StrXByY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0} downloaded cache files were automatically upgraded.{1} of them had been skipped as they are the most recent downloaded version of those files..
        /// </summary>
        public static string StrXCachedFilesMigratedYSkipped {
            get {
                return ResourceManager.GetString("StrXCachedFilesMigratedYSkipped", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0} downloaded cache files were automatically upgraded.
        ///.
        /// </summary>
        public static string StrXCacheFilesMigrated {
            get {
                return ResourceManager.GetString("StrXCacheFilesMigrated", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0} checked out to {1}..
        /// </summary>
        public static string StrXCheckedOutToY {
            get {
                return ResourceManager.GetString("StrXCheckedOutToY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0} copied to {1}..
        /// </summary>
        public static string StrXCopiedToY {
            get {
                return ResourceManager.GetString("StrXCopiedToY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &quot;{0}&quot; files will be checked out..
        /// </summary>
        public static string StrXFilesWillBeCheckedOutBatch {
            get {
                return ResourceManager.GetString("StrXFilesWillBeCheckedOutBatch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0} Found.
        /// </summary>
        public static string StrXFound {
            get {
                return ResourceManager.GetString("StrXFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to{0} though their file size would have increased..
        /// </summary>
        public static string StrXImagesWouldHaveIncreased {
            get {
                return ResourceManager.GetString("StrXImagesWouldHaveIncreased", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to XML Documents (*.xml)|*.xml.
        /// </summary>
        public static string StrXmlFilter {
            get {
                return ResourceManager.GetString("StrXmlFilter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to XML Options.
        /// </summary>
        public static string StrXMLOptions {
            get {
                return ResourceManager.GetString("StrXMLOptions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0} of {1}.
        /// </summary>
        public static string StrXOfY {
            get {
                return ResourceManager.GetString("StrXOfY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0:F1}% reduction in size.
        /// </summary>
        public static string StrXReductionInSize {
            get {
                return ResourceManager.GetString("StrXReductionInSize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to X:{0}{2} Y:{1}{2}.
        /// </summary>
        public static string StrXYScale {
            get {
                return ResourceManager.GetString("StrXYScale", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Y.
        /// </summary>
        public static string StrY {
            get {
                return ResourceManager.GetString("StrY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to yyyy.
        /// </summary>
        public static string StrYearFourDigit {
            get {
                return ResourceManager.GetString("StrYearFourDigit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to YY.
        /// </summary>
        public static string StrYearTwoDigit {
            get {
                return ResourceManager.GetString("StrYearTwoDigit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Yes.
        /// </summary>
        public static string StrYes {
            get {
                return ResourceManager.GetString("StrYes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Yes.
        /// </summary>
        public static string StrYesLower {
            get {
                return ResourceManager.GetString("StrYesLower", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Yesterday.
        /// </summary>
        public static string StrYesterday {
            get {
                return ResourceManager.GetString("StrYesterday", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to One page must remain..
        /// </summary>
        public static string StrYouCannotDeleteAllPages {
            get {
                return ResourceManager.GetString("StrYouCannotDeleteAllPages", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You currently do not have a lock on the file, you cannot save..
        /// </summary>
        public static string StrYouCurrentlyDoNotHaveAlockOn {
            get {
                return ResourceManager.GetString("StrYouCurrentlyDoNotHaveAlockOn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You do not have access to join the session..
        /// </summary>
        public static string StrYouDoNotHaveAccessToJoinTheSession {
            get {
                return ResourceManager.GetString("StrYouDoNotHaveAccessToJoinTheSession", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You do not have permission to access &apos;{0}&apos;..
        /// </summary>
        public static string StrYouDoNotHavePermissionToAccessX {
            get {
                return ResourceManager.GetString("StrYouDoNotHavePermissionToAccessX", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You have been invited by {0} to view document &quot;{1}&quot;

        ///
        ///Click &quot;Join Session&quot; button below. If you don&apos;t have Revu, then you will be given a link to download it:
        ///{2}.
        /// </summary>
        public static string StrYouhavebeeninvitedby0toviewdocument1FileURL2 {
            get {
                return ResourceManager.GetString("StrYouhavebeeninvitedby0toviewdocument1FileURL2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You have been invited by {0} to join the project &quot;{1}&quot;
        ///
        ///Click &quot;Join&quot; below. If you don&apos;t have Revu, then you will be given a link to download it:
        ///{2}.
        /// </summary>
        public static string StrYouHaveBeenInvitedByXToJoinAMirilixStudioProject {
            get {
                return ResourceManager.GetString("StrYouHaveBeenInvitedByXToJoinAMirilixStudioProject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You need permission from the host to join this session..
        /// </summary>
        public static string StrYouNeedPermissionFromTheHostToJoinThisSession {
            get {
                return ResourceManager.GetString("StrYouNeedPermissionFromTheHostToJoinThisSession", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Your system clock is not set to the correct time.

        ///
        ///Some Revu actions (such as logging into an account) could fail..
        /// </summary>
        public static string StrYourSystemClockIsNotSetToTheCorrectTime {
            get {
                return ResourceManager.GetString("StrYourSystemClockIsNotSetToTheCorrectTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Z.
        /// </summary>
        public static string StrZ {
            get {
                return ResourceManager.GetString("StrZ", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Zoom.
        /// </summary>
        public static string StrZoom {
            get {
                return ResourceManager.GetString("StrZoom", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Zoom to Selection.
        /// </summary>
        public static string StrZoomOnSelection {
            get {
                return ResourceManager.GetString("StrZoomOnSelection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Zooms to the selected rectangle.
        /// </summary>
        public static string StrZoomRectangleMsg {
            get {
                return ResourceManager.GetString("StrZoomRectangleMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Zoom to Part.
        /// </summary>
        public static string StrZoomToPart {
            get {
                return ResourceManager.GetString("StrZoomToPart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        public static string StrFilename {
            get {
                return ResourceManager.GetString("StrFilename", resourceCulture);
            }
        }
        
        public static System.Drawing.Bitmap profile_64x64 {
            get {
                object obj = ResourceManager.GetObject("profile_64x64", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap welcome_dark {
            get {
                object obj = ResourceManager.GetObject("welcome_dark", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap welcome_light {
            get {
                object obj = ResourceManager.GetObject("welcome_light", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Splash {
            get {
                object obj = ResourceManager.GetObject("Splash", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap copy {
            get {
                object obj = ResourceManager.GetObject("copy", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap toolsets_upload {
            get {
                object obj = ResourceManager.GetObject("toolsets_upload", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap studio {
            get {
                object obj = ResourceManager.GetObject("studio", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        public static System.Drawing.Bitmap studio_12x12 {
            get {
                object obj = ResourceManager.GetObject("studio_12x12", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        public static System.Drawing.Bitmap studio_24x24 {
            get {
                object obj = ResourceManager.GetObject("studio_24x24", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        public static System.Drawing.Bitmap studio_32x32 {
            get {
                object obj = ResourceManager.GetObject("studio_32x32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        public static System.Drawing.Bitmap studio_40x40 {
            get {
                object obj = ResourceManager.GetObject("studio_40x40", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        public static System.Drawing.Bitmap studio_64x64 {
            get {
                object obj = ResourceManager.GetObject("studio_64x64", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        public static System.Drawing.Bitmap studio_attendee {
            get {
                object obj = ResourceManager.GetObject("studio_attendee", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        public static System.Drawing.Bitmap studio_attendee_40x40 {
            get {
                object obj = ResourceManager.GetObject("studio_attendee_40x40", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        public static System.Drawing.Bitmap studio_attendee_filter {
            get {
                object obj = ResourceManager.GetObject("studio_attendee_filter", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        public static System.Drawing.Bitmap studio_attendee_filter_40x40 {
            get {
                object obj = ResourceManager.GetObject("studio_attendee_filter_40x40", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        public static System.Drawing.Bitmap studio_attendee_follow {
            get {
                object obj = ResourceManager.GetObject("studio_attendee_follow", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        public static System.Drawing.Bitmap studio_attendee_follow_40x40 {
            get {
                object obj = ResourceManager.GetObject("studio_attendee_follow_40x40", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        public static System.Drawing.Bitmap studio_default_permissions {
            get {
                object obj = ResourceManager.GetObject("studio_default_permissions", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        public static System.Drawing.Bitmap studio_default_permissions_40x40 {
            get {
                object obj = ResourceManager.GetObject("studio_default_permissions_40x40", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        public static System.Drawing.Bitmap studio_follow {
            get {
                object obj = ResourceManager.GetObject("studio_follow", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        public static System.Drawing.Bitmap studio_follow_40x40 {
            get {
                object obj = ResourceManager.GetObject("studio_follow_40x40", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        public static System.Drawing.Bitmap studio_go_offline {
            get {
                object obj = ResourceManager.GetObject("studio_go_offline", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        public static System.Drawing.Bitmap studio_go_offline_40x40 {
            get {
                object obj = ResourceManager.GetObject("studio_go_offline_40x40", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        public static System.Drawing.Bitmap studio_go_online {
            get {
                object obj = ResourceManager.GetObject("studio_go_online", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        public static System.Drawing.Bitmap studio_go_online_40x40 {
            get {
                object obj = ResourceManager.GetObject("studio_go_online_40x40", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        public static System.Drawing.Bitmap studio_groups {
            get {
                object obj = ResourceManager.GetObject("studio_groups", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        public static System.Drawing.Bitmap studio_groups_40x40 {
            get {
                object obj = ResourceManager.GetObject("studio_groups_40x40", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        public static System.Drawing.Bitmap studio_home {
            get {
                object obj = ResourceManager.GetObject("studio_home", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        public static System.Drawing.Bitmap studio_home_40x40 {
            get {
                object obj = ResourceManager.GetObject("studio_home_40x40", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        public static System.Drawing.Bitmap studio_join {
            get {
                object obj = ResourceManager.GetObject("studio_join", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        public static System.Drawing.Bitmap studio_join_40x40 {
            get {
                object obj = ResourceManager.GetObject("studio_join_40x40", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        public static System.Drawing.Bitmap studio_leave {
            get {
                object obj = ResourceManager.GetObject("studio_leave", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        public static System.Drawing.Bitmap studio_leave_40x40 {
            get {
                object obj = ResourceManager.GetObject("studio_leave_40x40", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        public static System.Drawing.Bitmap studio_manage_groups {
            get {
                object obj = ResourceManager.GetObject("studio_manage_groups", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        public static System.Drawing.Bitmap studio_manage_groups_40x40 {
            get {
                object obj = ResourceManager.GetObject("studio_manage_groups_40x40", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        public static System.Drawing.Bitmap studio_notification {
            get {
                object obj = ResourceManager.GetObject("studio_notification", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        public static System.Drawing.Bitmap studio_notification_40x40 {
            get {
                object obj = ResourceManager.GetObject("studio_notification_40x40", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

		/// <summary>
		///   Looks up a localized System.Drawing.Bitmap similar to (Bitmap).
		/// </summary>
		public static System.Drawing.Bitmap studio_notification_dark
		{
			get
			{
				object obj = ResourceManager.GetObject("studio_notification_dark", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		/// <summary>
		///   Looks up a localized System.Drawing.Bitmap similar to (Bitmap).
		/// </summary>
		public static System.Drawing.Bitmap studio_notification_dark_40x40
		{
			get
			{
				object obj = ResourceManager.GetObject("studio_notification_dark_40x40", resourceCulture);
				return ((System.Drawing.Bitmap)(obj));
			}
		}

		/// <summary>
		///   Looks up a localized System.Drawing.Bitmap similar to (Bitmap).
		/// </summary>
		public static System.Drawing.Bitmap studio_project_attended {
            get {
                object obj = ResourceManager.GetObject("studio_project_attended", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        public static System.Drawing.Bitmap studio_project_attended_40x40 {
            get {
                object obj = ResourceManager.GetObject("studio_project_attended_40x40", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        public static System.Drawing.Bitmap studio_project_create {
            get {
                object obj = ResourceManager.GetObject("studio_project_create", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        public static System.Drawing.Bitmap studio_project_create_40x40 {
            get {
                object obj = ResourceManager.GetObject("studio_project_create_40x40", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        public static System.Drawing.Bitmap studio_project_open {
            get {
                object obj = ResourceManager.GetObject("studio_project_open", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        public static System.Drawing.Bitmap studio_project_open_40x40 {
            get {
                object obj = ResourceManager.GetObject("studio_project_open_40x40", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        public static System.Drawing.Bitmap studio_project_settings {
            get {
                object obj = ResourceManager.GetObject("studio_project_settings", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        public static System.Drawing.Bitmap studio_project_settings_40x40 {
            get {
                object obj = ResourceManager.GetObject("studio_project_settings_40x40", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        public static System.Drawing.Bitmap studio_projects {
            get {
                object obj = ResourceManager.GetObject("studio_projects", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        public static System.Drawing.Bitmap studio_projects_40x40 {
            get {
                object obj = ResourceManager.GetObject("studio_projects_40x40", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        public static byte[] studio_report_sketch_ellipse {
            get {
                object obj = ResourceManager.GetObject("studio_report_sketch_ellipse", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        public static byte[] studio_report_sketch_polygon {
            get {
                object obj = ResourceManager.GetObject("studio_report_sketch_polygon", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        public static byte[] studio_report_sketch_polyline {
            get {
                object obj = ResourceManager.GetObject("studio_report_sketch_polyline", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        public static byte[] studio_report_sketch_rectangle {
            get {
                object obj = ResourceManager.GetObject("studio_report_sketch_rectangle", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        public static System.Drawing.Bitmap studio_rogue_edit {
            get {
                object obj = ResourceManager.GetObject("studio_rogue_edit", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        public static System.Drawing.Bitmap studio_rogue_edit_40x40 {
            get {
                object obj = ResourceManager.GetObject("studio_rogue_edit_40x40", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        public static System.Drawing.Bitmap studio_session {
            get {
                object obj = ResourceManager.GetObject("studio_session", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        public static System.Drawing.Bitmap studio_session_40x40 {
            get {
                object obj = ResourceManager.GetObject("studio_session_40x40", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        public static System.Drawing.Bitmap studio_session_create {
            get {
                object obj = ResourceManager.GetObject("studio_session_create", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        public static System.Drawing.Bitmap studio_session_create_40x40 {
            get {
                object obj = ResourceManager.GetObject("studio_session_create_40x40", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        public static System.Drawing.Bitmap studio_session_finalize {
            get {
                object obj = ResourceManager.GetObject("studio_session_finalize", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        public static System.Drawing.Bitmap studio_session_finalize_40x40 {
            get {
                object obj = ResourceManager.GetObject("studio_session_finalize_40x40", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        public static System.Drawing.Bitmap studio_session_inactive {
            get {
                object obj = ResourceManager.GetObject("studio_session_inactive", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        public static System.Drawing.Bitmap studio_session_inactive_40x40 {
            get {
                object obj = ResourceManager.GetObject("studio_session_inactive_40x40", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        public static System.Drawing.Bitmap studio_session_inactive_orange {
            get {
                object obj = ResourceManager.GetObject("studio_session_inactive_orange", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        public static System.Drawing.Bitmap studio_session_inactive_orange_40x40 {
            get {
                object obj = ResourceManager.GetObject("studio_session_inactive_orange_40x40", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        public static System.Drawing.Bitmap studio_session_inactive_red {
            get {
                object obj = ResourceManager.GetObject("studio_session_inactive_red", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        public static System.Drawing.Bitmap studio_session_inactive_red_40x40 {
            get {
                object obj = ResourceManager.GetObject("studio_session_inactive_red_40x40", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        public static System.Drawing.Bitmap studio_session_orange {
            get {
                object obj = ResourceManager.GetObject("studio_session_orange", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        public static System.Drawing.Bitmap studio_session_orange_40x40 {
            get {
                object obj = ResourceManager.GetObject("studio_session_orange_40x40", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        public static System.Drawing.Bitmap studio_session_red {
            get {
                object obj = ResourceManager.GetObject("studio_session_red", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        public static System.Drawing.Bitmap studio_session_red_40x40 {
            get {
                object obj = ResourceManager.GetObject("studio_session_red_40x40", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        public static System.Drawing.Bitmap studio_session_settings {
            get {
                object obj = ResourceManager.GetObject("studio_session_settings", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        public static System.Drawing.Bitmap studio_session_settings_40x40 {
            get {
                object obj = ResourceManager.GetObject("studio_session_settings_40x40", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        public static System.Drawing.Bitmap studio_sessions {
            get {
                object obj = ResourceManager.GetObject("studio_sessions", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized System.Drawing.Bitmap similar to (Bitmap).
        /// </summary>
        public static System.Drawing.Bitmap studio_sessions_40x40 {
            get {
                object obj = ResourceManager.GetObject("studio_sessions_40x40", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Access to the folder {0} is denied..
        /// </summary>
        public static string ErrAccessToFolderXIsDenied {
            get {
                return ResourceManager.GetString("ErrAccessToFolderXIsDenied", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot move {0} into {1}: the folder already holds an item of that name..
        /// </summary>
        public static string ErrStrCannotMoveFileIntoFolder {
            get {
                return ResourceManager.GetString("ErrStrCannotMoveFileIntoFolder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot move the folder {0} into {1}..
        /// </summary>
        public static string ErrStrCannotMoveFolderIntoFolder {
            get {
                return ResourceManager.GetString("ErrStrCannotMoveFolderIntoFolder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot send {0} to Session {1} because it is currently checked out to a different user..
        /// </summary>
        public static string ErrStrCannotSendXToSessionYBecauseItIsCurrentlyCheckedOutToADifferentUser {
            get {
                return ResourceManager.GetString("ErrStrCannotSendXToSessionYBecauseItIsCurrentlyCheckedOutToADifferentUser", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0} is {1}, larger than the {2} a Studio file may be..
        /// </summary>
        public static string ErrStudioFileLimitExceeded {
            get {
                return ResourceManager.GetString("ErrStudioFileLimitExceeded", resourceCulture);
            }
        }
    }
}
