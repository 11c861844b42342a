namespace Mirilix.Core.Localization.Properties {
    using System;
    
    
    public partial class Resources {
        
        /// <summary>
        ///   Looks up a localized string similar to Fixed striped images with transparency.
        /// </summary>
        public static string StrRepairReportFixedStripedImagesTransparency {
            get {
                return ResourceManager.GetString("StrRepairReportFixedStripedImagesTransparency", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Found {0} similar markups.
        /// </summary>
        public static string StrRepairReportFoundSimilarMarkup {
            get {
                return ResourceManager.GetString("StrRepairReportFoundSimilarMarkup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Optimized {0} solid color images..
        /// </summary>
        public static string StrRepairReportOptimizedSolidColorImages {
            get {
                return ResourceManager.GetString("StrRepairReportOptimizedSolidColorImages", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Removed {0} invalid image masks.
        /// </summary>
        public static string StrRepairReportRemovedInvalidImageMask {
            get {
                return ResourceManager.GetString("StrRepairReportRemovedInvalidImageMask", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Removed {0} invalid text clippings.
        /// </summary>
        public static string StrRepairReportRemovedTextClipping {
            get {
                return ResourceManager.GetString("StrRepairReportRemovedTextClipping", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Removed remote user ID.
        /// </summary>
        public static string StrRepairReportRemoveRemoteUserID {
            get {
                return ResourceManager.GetString("StrRepairReportRemoveRemoteUserID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Repaired {0} CJK markups.
        /// </summary>
        public static string StrRepairReportRepairedCJKMarkups {
            get {
                return ResourceManager.GetString("StrRepairReportRepairedCJKMarkups", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Repaired {0} wipeouts.
        /// </summary>
        public static string StrRepairReportRepairedWipeouts {
            get {
                return ResourceManager.GetString("StrRepairReportRepairedWipeouts", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Simplified {0} clippings.
        /// </summary>
        public static string StrRepairReportSimplifiedClipping {
            get {
                return ResourceManager.GetString("StrRepairReportSimplifiedClipping", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Successfully removed {0} duplicate markups.
        /// </summary>
        public static string StrRepairReportSuccessfullyRemovedDupicate {
            get {
                return ResourceManager.GetString("StrRepairReportSuccessfullyRemovedDupicate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Repeat text.
        /// </summary>
        public static string StrRepeatText {
            get {
                return ResourceManager.GetString("StrRepeatText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Replace.
        /// </summary>
        public static string StrReplace {
            get {
                return ResourceManager.GetString("StrReplace", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Replace (checked).
        /// </summary>
        public static string StrReplaceChecked {
            get {
                return ResourceManager.GetString("StrReplaceChecked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Completes the content replacement process.  The content of the current pages will be replaced with those of the revised pages.  Sessions and bookmarks in the current pages will be preserved.  The view of each replaced page will be based on the view of the corresponding revised page..
        /// </summary>
        public static string StrReplaceContentOnlyMsg {
            get {
                return ResourceManager.GetString("StrReplaceContentOnlyMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Replace current pages with revised pages.
        /// </summary>
        public static string StrReplaceCurrentPagesWithRevisedPages {
            get {
                return ResourceManager.GetString("StrReplaceCurrentPagesWithRevisedPages", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Replace current selection.
        /// </summary>
        public static string StrReplaceCurrentSelection {
            get {
                return ResourceManager.GetString("StrReplaceCurrentSelection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Replaced {0} pages..
        /// </summary>
        public static string StrReplacedPagesFormat {
            get {
                return ResourceManager.GetString("StrReplacedPagesFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Replaced with.
        /// </summary>
        public static string StrReplacedWith {
            get {
                return ResourceManager.GetString("StrReplacedWith", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Replace entire path.
        /// </summary>
        public static string StrReplaceEntirePath {
            get {
                return ResourceManager.GetString("StrReplaceEntirePath", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Replace file.
        /// </summary>
        public static string StrReplaceFile {
            get {
                return ResourceManager.GetString("StrReplaceFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Replace File...
        /// </summary>
        public static string StrReplaceFileEllipsis {
            get {
                return ResourceManager.GetString("StrReplaceFileEllipsis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Replace file in session.
        /// </summary>
        public static string StrReplaceFileInSession {
            get {
                return ResourceManager.GetString("StrReplaceFileInSession", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Replace halftone with thin lines.
        /// </summary>
        public static string StrReplaceHalftoneWithThinLines {
            get {
                return ResourceManager.GetString("StrReplaceHalftoneWithThinLines", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Replace page.
        /// </summary>
        public static string StrReplacePage {
            get {
                return ResourceManager.GetString("StrReplacePage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Replace page (content only).
        /// </summary>
        public static string StrReplacePageContentOnly {
            get {
                return ResourceManager.GetString("StrReplacePageContentOnly", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Replace pages.
        /// </summary>
        public static string StrReplacePages {
            get {
                return ResourceManager.GetString("StrReplacePages", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select a new file via the file system.
        /// </summary>
        public static string StrReplacePagesSelectNewFile {
            get {
                return ResourceManager.GetString("StrReplacePagesSelectNewFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Replace with.
        /// </summary>
        public static string StrReplaceWith {
            get {
                return ResourceManager.GetString("StrReplaceWith", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Replace with:.
        /// </summary>
        public static string StrReplaceWithColon {
            get {
                return ResourceManager.GetString("StrReplaceWithColon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Replace with::.
        /// </summary>
        public static string StrReplaceWithColon2 {
            get {
                return ResourceManager.GetString("StrReplaceWithColon2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Replace &amp;{0} with &amp;{1} {2}.
        /// </summary>
        public static string StrReplaceXWithY {
            get {
                return ResourceManager.GetString("StrReplaceXWithY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Replacing pages in &apos;{0}&apos;.
        /// </summary>
        public static string StrReplacingPagesIn {
            get {
                return ResourceManager.GetString("StrReplacingPagesIn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Replacing text....
        /// </summary>
        public static string StrReplacingText {
            get {
                return ResourceManager.GetString("StrReplacingText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Replies.
        /// </summary>
        public static string StrReplies {
            get {
                return ResourceManager.GetString("StrReplies", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Report.
        /// </summary>
        public static string StrReport {
            get {
                return ResourceManager.GetString("StrReport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Report finished.
        /// </summary>
        public static string StrReportFinished {
            get {
                return ResourceManager.GetString("StrReportFinished", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed. Could not report content modification..
        /// </summary>
        public static string StrReportItemError {
            get {
                return ResourceManager.GetString("StrReportItemError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Report options.
        /// </summary>
        public static string StrReportOptions {
            get {
                return ResourceManager.GetString("StrReportOptions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Report Settings.
        /// </summary>
        public static string StrReportSettings {
            get {
                return ResourceManager.GetString("StrReportSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Report Title:.
        /// </summary>
        public static string StrReportTitleColon {
            get {
                return ResourceManager.GetString("StrReportTitleColon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to *? represents zero or more characters. repeat[number] represents a sequence of fixed numeric digits with leading zeroes..
        /// </summary>
        public static string StrRepresentsZeroOrMoreCharactersRepresentsASeries {
            get {
                return ResourceManager.GetString("StrRepresentsZeroOrMoreCharactersRepresentsASeries", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Follow me to the following page or view.
        /// </summary>
        public static string StrRequestAttendeesFollowMe {
            get {
                return ResourceManager.GetString("StrRequestAttendeesFollowMe", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Requesting information from the server. .
        /// </summary>
        public static string StrRequestionInformationFromServer {
            get {
                return ResourceManager.GetString("StrRequestionInformationFromServer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Request Received.
        /// </summary>
        public static string StrRequestReceived {
            get {
                return ResourceManager.GetString("StrRequestReceived", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Required.
        /// </summary>
        public static string StrRequired {
            get {
                return ResourceManager.GetString("StrRequired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Required:.
        /// </summary>
        public static string StrRequired1 {
            get {
                return ResourceManager.GetString("StrRequired1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Required Password.
        /// </summary>
        public static string StrRequirePassword {
            get {
                return ResourceManager.GetString("StrRequirePassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Require Password To Open The Document.
        /// </summary>
        public static string StrRequirePasswordOpenTheDocument {
            get {
                return ResourceManager.GetString("StrRequirePasswordOpenTheDocument", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reselect.
        /// </summary>
        public static string StrReselect {
            get {
                return ResourceManager.GetString("StrReselect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reset.
        /// </summary>
        public static string StrReset {
            get {
                return ResourceManager.GetString("StrReset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reset all parts.
        /// </summary>
        public static string StrResetAllParts {
            get {
                return ResourceManager.GetString("StrResetAllParts", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reset Column Display Order.
        /// </summary>
        public static string StrResetColumnDisplayOrder {
            get {
                return ResourceManager.GetString("StrResetColumnDisplayOrder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reset Default Stamp Folder.
        /// </summary>
        public static string StrResetDefaultStampFolder {
            get {
                return ResourceManager.GetString("StrResetDefaultStampFolder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reset Form.
        /// </summary>
        public static string StrResetForm {
            get {
                return ResourceManager.GetString("StrResetForm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reset Hidden Messages.
        /// </summary>
        public static string StrResetHiddenMessages {
            get {
                return ResourceManager.GetString("StrResetHiddenMessages", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reset Layers.
        /// </summary>
        public static string StrResetLayers {
            get {
                return ResourceManager.GetString("StrResetLayers", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reset Page Labels.
        /// </summary>
        public static string StrResetPageLabels {
            get {
                return ResourceManager.GetString("StrResetPageLabels", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reset Page Labels.
        /// </summary>
        public static string StrResetPageLabelsTitleWarning {
            get {
                return ResourceManager.GetString("StrResetPageLabelsTitleWarning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Any prior customization of page labels will be removed. Do you want to proceed?.
        /// </summary>
        public static string StrResetPageLabelsWarning {
            get {
                return ResourceManager.GetString("StrResetPageLabelsWarning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reset selected parts.
        /// </summary>
        public static string StrResetSelectedParts {
            get {
                return ResourceManager.GetString("StrResetSelectedParts", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reset sequence per:.
        /// </summary>
        public static string StrResetSequencePerColon {
            get {
                return ResourceManager.GetString("StrResetSequencePerColon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reset Settings.
        /// </summary>
        public static string StrResetSettings {
            get {
                return ResourceManager.GetString("StrResetSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reset Template Folder.
        /// </summary>
        public static string StrResetTemplateFolder {
            get {
                return ResourceManager.GetString("StrResetTemplateFolder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Resize stamp.
        /// </summary>
        public static string StrResizeStamp {
            get {
                return ResourceManager.GetString("StrResizeStamp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Resize window to initial page.
        /// </summary>
        public static string StrResizeWindowToInitialPage {
            get {
                return ResourceManager.GetString("StrResizeWindowToInitialPage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Resolution.
        /// </summary>
        public static string StrResolution {
            get {
                return ResourceManager.GetString("StrResolution", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Resolution:.
        /// </summary>
        public static string StrResolutionColon {
            get {
                return ResourceManager.GetString("StrResolutionColon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Resolution (DPI):.
        /// </summary>
        public static string StrResolutionDPI {
            get {
                return ResourceManager.GetString("StrResolutionDPI", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Resolve calculation order.
        /// </summary>
        public static string StrResolveCalculationOrder {
            get {
                return ResourceManager.GetString("StrResolveCalculationOrder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Resource issues.
        /// </summary>
        public static string StrResourceIssues {
            get {
                return ResourceManager.GetString("StrResourceIssues", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &amp;Restart.
        /// </summary>
        public static string StrRestart {
            get {
                return ResourceManager.GetString("StrRestart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Restore.
        /// </summary>
        public static string StrRestore {
            get {
                return ResourceManager.GetString("StrRestore", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Restore Defaults.
        /// </summary>
        public static string StrRestoreDefaults {
            get {
                return ResourceManager.GetString("StrRestoreDefaults", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Restore revision.
        /// </summary>
        public static string StrRestoreRevision {
            get {
                return ResourceManager.GetString("StrRestoreRevision", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Restore Settings.
        /// </summary>
        public static string StrRestoreSettings {
            get {
                return ResourceManager.GetString("StrRestoreSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Restore Version.
        /// </summary>
        public static string StrRestoreVersion {
            get {
                return ResourceManager.GetString("StrRestoreVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Restoring file version.
        /// </summary>
        public static string StrRestoringFileVersion {
            get {
                return ResourceManager.GetString("StrRestoringFileVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Restrict Attendees.
        /// </summary>
        public static string StrRestrictAttendees {
            get {
                return ResourceManager.GetString("StrRestrictAttendees", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Restrict Attendees By Email Address.
        /// </summary>
        public static string StrRestrictAttendeesByEmailAddress {
            get {
                return ResourceManager.GetString("StrRestrictAttendeesByEmailAddress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Restrict Changes to Documents Which Invalidate Digital Signatures.
        /// </summary>
        public static string StrRestrictChangesDocumentsWhichInvalidateDigitalSignatures {
            get {
                return ResourceManager.GetString("StrRestrictChangesDocumentsWhichInvalidateDigitalSignatures", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Restricted.
        /// </summary>
        public static string StrRestricted {
            get {
                return ResourceManager.GetString("StrRestricted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The signature certificate of signed document [x] belongs to user [y], who is not on the SSL user whitelist (SSLRX1).  Do you wish to allow this document to be opened?.
        /// </summary>
        public static string StrRestrictedSigCert {
            get {
                return ResourceManager.GetString("StrRestrictedSigCert", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The user [x] of document [y] is not on the SSL user whitelist (SSLRX1). Do you wish to allow this document to be opened?.
        /// </summary>
        public static string StrRestrictedUser {
            get {
                return ResourceManager.GetString("StrRestrictedUser", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Restrict Users.
        /// </summary>
        public static string StrRestrictUsers {
            get {
                return ResourceManager.GetString("StrRestrictUsers", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Results.
        /// </summary>
        public static string StrResult {
            get {
                return ResourceManager.GetString("StrResult", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Results Cancelled.
        /// </summary>
        public static string StrResultCancelled {
            get {
                return ResourceManager.GetString("StrResultCancelled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}
        ///{0}Path: {1}.
        /// </summary>
        public static string StrResults {
            get {
                return ResourceManager.GetString("StrResults", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Results Completed.
        /// </summary>
        public static string StrResultsCompleted {
            get {
                return ResourceManager.GetString("StrResultsCompleted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Retain.
        /// </summary>
        public static string StrRetain {
            get {
                return ResourceManager.GetString("StrRetain", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Retain layer information when copying markups.
        /// </summary>
        public static string StrRetainLayerInformationWhenCopyingMarkups {
            get {
                return ResourceManager.GetString("StrRetainLayerInformationWhenCopyingMarkups", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Retry.
        /// </summary>
        public static string StrRetry {
            get {
                return ResourceManager.GetString("StrRetry", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Retry Download.
        /// </summary>
        public static string StrRetryDownload {
            get {
                return ResourceManager.GetString("StrRetryDownload", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Retry Upload.
        /// </summary>
        public static string StrRetryUpload {
            get {
                return ResourceManager.GetString("StrRetryUpload", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reuse.
        /// </summary>
        public static string StrReuse {
            get {
                return ResourceManager.GetString("StrReuse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reuse Measurement Properties.
        /// </summary>
        public static string StrReuseMeasurementProperties {
            get {
                return ResourceManager.GetString("StrReuseMeasurementProperties", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reuse Tools.
        /// </summary>
        public static string StrReuseTools {
            get {
                return ResourceManager.GetString("StrReuseTools", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reverse.
        /// </summary>
        public static string StrReverse {
            get {
                return ResourceManager.GetString("StrReverse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reverse Mouse Wheel When Zooming.
        /// </summary>
        public static string StrReverseMouseWheelWhenZooming {
            get {
                return ResourceManager.GetString("StrReverseMouseWheelWhenZooming", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Revert.
        /// </summary>
        public static string StrRevert {
            get {
                return ResourceManager.GetString("StrRevert", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Revert All Boxes.
        /// </summary>
        public static string StrRevertAllBoxes {
            get {
                return ResourceManager.GetString("StrRevertAllBoxes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Revert changes.
        /// </summary>
        public static string StrRevertChanges {
            get {
                return ResourceManager.GetString("StrRevertChanges", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Revert Changes for Current Selection.
        /// </summary>
        public static string StrRevertChangesForCurrentSelection {
            get {
                return ResourceManager.GetString("StrRevertChangesForCurrentSelection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Revert Changes (Undo Changes).
        /// </summary>
        public static string StrRevertChangesUndoChanges {
            get {
                return ResourceManager.GetString("StrRevertChangesUndoChanges", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Review and publish.
        /// </summary>
        public static string StrReviewAndPublish {
            get {
                return ResourceManager.GetString("StrReviewAndPublish", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reviewing.
        /// </summary>
        public static string StrReviewing {
            get {
                return ResourceManager.GetString("StrReviewing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Review Text.
        /// </summary>
        public static string StrReviewText {
            get {
                return ResourceManager.GetString("StrReviewText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Review the extracted text in your PDF file in Microsoft Office (Word, Excel or PowerPoint).
        ///
        ///Do not change the page layout information.
        ///
        ///When finished, select &quot;Text Re-import&quot; from this menu to bring the text back into the file..
        /// </summary>
        public static string StrReviewTextMsg {
            get {
                return ResourceManager.GetString("StrReviewTextMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Revised file.
        /// </summary>
        public static string StrRevisedFile {
            get {
                return ResourceManager.GetString("StrRevisedFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Revised files.
        /// </summary>
        public static string StrRevisedFiles {
            get {
                return ResourceManager.GetString("StrRevisedFiles", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Revised page.
        /// </summary>
        public static string StrRevisedPage {
            get {
                return ResourceManager.GetString("StrRevisedPage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Revised page only.
        /// </summary>
        public static string StrRevisedPageOnly {
            get {
                return ResourceManager.GetString("StrRevisedPageOnly", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Revised pages.
        /// </summary>
        public static string StrRevisedPages {
            get {
                return ResourceManager.GetString("StrRevisedPages", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Revise files.
        /// </summary>
        public static string StrReviseFiles {
            get {
                return ResourceManager.GetString("StrReviseFiles", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Revision.
        /// </summary>
        public static string StrRevision {
            get {
                return ResourceManager.GetString("StrRevision", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rev.
        /// </summary>
        public static string StrRevisionAbbreviation {
            get {
                return ResourceManager.GetString("StrRevisionAbbreviation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Revision action:.
        /// </summary>
        public static string StrRevisionActionColon {
            get {
                return ResourceManager.GetString("StrRevisionActionColon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Revision:.
        /// </summary>
        public static string StrRevisionColon {
            get {
                return ResourceManager.GetString("StrRevisionColon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Revision Date.
        /// </summary>
        public static string StrRevisionDate {
            get {
                return ResourceManager.GetString("StrRevisionDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Revision Description.
        /// </summary>
        public static string StrRevisionDescription {
            get {
                return ResourceManager.GetString("StrRevisionDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Revision field:.
        /// </summary>
        public static string StrRevisionFieldColon {
            get {
                return ResourceManager.GetString("StrRevisionFieldColon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Filter Revisions By:.
        /// </summary>
        public static string StrRevisionFilterColon {
            get {
                return ResourceManager.GetString("StrRevisionFilterColon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Revision History.
        /// </summary>
        public static string StrRevisionHistory {
            get {
                return ResourceManager.GetString("StrRevisionHistory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Revision #.
        /// </summary>
        public static string StrRevisionNumber {
            get {
                return ResourceManager.GetString("StrRevisionNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Revit Front.
        /// </summary>
        public static string StrRevitFront {
            get {
                return ResourceManager.GetString("StrRevitFront", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Revoke check-out.
        /// </summary>
        public static string StrRevokeCheckout {
            get {
                return ResourceManager.GetString("StrRevokeCheckout", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Revoke Check-Out.
        /// </summary>
        public static string StrRevokeCheckOut_1 {
            get {
                return ResourceManager.GetString("StrRevokeCheckOut_1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Revoke check-out?.
        /// </summary>
        public static string StrRevokeCheckOutColon {
            get {
                return ResourceManager.GetString("StrRevokeCheckOutColon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Revoking the check-out will overwrite any unsaved changes to this file..
        /// </summary>
        public static string StrRevokeCheckoutOverwriteChanges {
            get {
                return ResourceManager.GetString("StrRevokeCheckoutOverwriteChanges", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Revu.
        /// </summary>
        public static string StrRevu {
            get {
                return ResourceManager.GetString("StrRevu", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Revu has detected that the following files have lost changes.  Would you like to consolidate and save to allow rebasing?.
        /// </summary>
        public static string StrRevuHasDetectedThatTheFollowingFilesHaveLostChanges {
            get {
                return ResourceManager.GetString("StrRevuHasDetectedThatTheFollowingFilesHaveLostChanges", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Revu Help.
        /// </summary>
        public static string StrRevuHelp {
            get {
                return ResourceManager.GetString("StrRevuHelp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mirilix_Revu_{0}.
        /// </summary>
        public static string StrRevuHelpFilename {
            get {
                return ResourceManager.GetString("StrRevuHelpFilename", resourceCulture);
            }
        }
        
        public static string StrRevuHelpWebResource {
            get {
                return ResourceManager.GetString("StrRevuHelpWebResource", resourceCulture);
            }
        }
        
        public static string StrRevuHelpWebResourceMac {
            get {
                return ResourceManager.GetString("StrRevuHelpWebResourceMac", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Revu must close to reset settings..
        /// </summary>
        public static string StrRevuMustCloseForReset {
            get {
                return ResourceManager.GetString("StrRevuMustCloseForReset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Revu must close to restore settings..
        /// </summary>
        public static string StrRevuMustCloseForRestore {
            get {
                return ResourceManager.GetString("StrRevuMustCloseForRestore", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Revu Print Settings.
        /// </summary>
        public static string StrRevuPrintSettings {
            get {
                return ResourceManager.GetString("StrRevuPrintSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Revu up to date.
        /// </summary>
        public static string StrRevuUpToDate {
            get {
                return ResourceManager.GetString("StrRevuUpToDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You are currently using the most recent version..
        /// </summary>
        public static string StrRevuUpToDateMsg {
            get {
                return ResourceManager.GetString("StrRevuUpToDateMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Revu Version:.
        /// </summary>
        public static string StrRevuVersionColon {
            get {
                return ResourceManager.GetString("StrRevuVersionColon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Speed.
        /// </summary>
        public static string StrRexFillSpeed {
            get {
                return ResourceManager.GetString("StrRexFillSpeed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Revu eXtreme Settings.
        /// </summary>
        public static string StrRexSettings {
            get {
                return ResourceManager.GetString("StrRexSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An exception occurred.
        ///
        ///{0}.
        /// </summary>
        public static string StrRFSExceptionOccurred {
            get {
                return ResourceManager.GetString("StrRFSExceptionOccurred", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to High - Medium.
        /// </summary>
        public static string StrRFSHighMidQuality {
            get {
                return ResourceManager.GetString("StrRFSHighMidQuality", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to High (Excellent).
        /// </summary>
        public static string StrRFSHighQuality {
            get {
                return ResourceManager.GetString("StrRFSHighQuality", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Low - Paper.
        /// </summary>
        public static string StrRFSLowQuality1 {
            get {
                return ResourceManager.GetString("StrRFSLowQuality1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Low - Toner.
        /// </summary>
        public static string StrRFSLowQuality2 {
            get {
                return ResourceManager.GetString("StrRFSLowQuality2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Medium - Low Paper.
        /// </summary>
        public static string StrRFSMidLowQuality1 {
            get {
                return ResourceManager.GetString("StrRFSMidLowQuality1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Medium - Low Toner.
        /// </summary>
        public static string StrRFSMidLowQuality2 {
            get {
                return ResourceManager.GetString("StrRFSMidLowQuality2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Medium (Good).
        /// </summary>
        public static string StrRFSMidQuality {
            get {
                return ResourceManager.GetString("StrRFSMidQuality", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to RGB:.
        /// </summary>
        public static string StrRGBColon {
            get {
                return ResourceManager.GetString("StrRGBColon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Right alignment.
        /// </summary>
        public static string StrRightAlignment {
            get {
                return ResourceManager.GetString("StrRightAlignment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Right Arrow.
        /// </summary>
        public static string StrRightArrow {
            get {
                return ResourceManager.GetString("StrRightArrow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Right-click to show/hide columns.
        /// </summary>
        public static string StrRightClickToShowHideColumns {
            get {
                return ResourceManager.GetString("StrRightClickToShowHideColumns", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Right:.
        /// </summary>
        public static string StrRightColon {
            get {
                return ResourceManager.GetString("StrRightColon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Right Pointer.
        /// </summary>
        public static string StrRightPointer {
            get {
                return ResourceManager.GetString("StrRightPointer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Right to Left.
        /// </summary>
        public static string StrRightToLeft {
            get {
                return ResourceManager.GetString("StrRightToLeft", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rise/Drop.
        /// </summary>
        public static string StrRiseDrop {
            get {
                return ResourceManager.GetString("StrRiseDrop", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rise/Drop:.
        /// </summary>
        public static string StrRiseDropColon {
            get {
                return ResourceManager.GetString("StrRiseDropColon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rotate&apos;d View.
        /// </summary>
        public static string StrRoateView {
            get {
                return ResourceManager.GetString("StrRoateView", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rollover.
        /// </summary>
        public static string StrRollover {
            get {
                return ResourceManager.GetString("StrRollover", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rotate.
        /// </summary>
        public static string StrRotate {
            get {
                return ResourceManager.GetString("StrRotate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rotate all pages by default.
        /// </summary>
        public static string StrRotateAllPagesByDefault {
            get {
                return ResourceManager.GetString("StrRotateAllPagesByDefault", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rotate all pages by default:.
        /// </summary>
        public static string StrRotateAllPagesByDefault1 {
            get {
                return ResourceManager.GetString("StrRotateAllPagesByDefault1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rotate Content:.
        /// </summary>
        public static string StrRotateContentColon {
            get {
                return ResourceManager.GetString("StrRotateContentColon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rotate page clockwise.
        /// </summary>
        public static string StrRotatePageClockwise {
            get {
                return ResourceManager.GetString("StrRotatePageClockwise", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rotate Page Counter-Clockwise.
        /// </summary>
        public static string StrRotatePageCounterClockwise {
            get {
                return ResourceManager.GetString("StrRotatePageCounterClockwise", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rotate Revolution Time:.
        /// </summary>
        public static string StrRotateRevolutionTimeColon {
            get {
                return ResourceManager.GetString("StrRotateRevolutionTimeColon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rotate (X).
        /// </summary>
        public static string StrRotateX {
            get {
                return ResourceManager.GetString("StrRotateX", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rotation.
        /// </summary>
        public static string StrRotation {
            get {
                return ResourceManager.GetString("StrRotation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rotation:.
        /// </summary>
        public static string StrRotationColon {
            get {
                return ResourceManager.GetString("StrRotationColon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rotation (º):.
        /// </summary>
        public static string StrRotationInputColon {
            get {
                return ResourceManager.GetString("StrRotationInputColon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Round.
        /// </summary>
        public static string StrRound {
            get {
                return ResourceManager.GetString("StrRound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Run.
        /// </summary>
        public static string StrRun {
            get {
                return ResourceManager.GetString("StrRun", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Run &amp;AMP;.
        /// </summary>
        public static string StrRunAmp {
            get {
                return ResourceManager.GetString("StrRunAmp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Run Custom Validation Script:.
        /// </summary>
        public static string StrRunCustomValidationScriptColon {
            get {
                return ResourceManager.GetString("StrRunCustomValidationScriptColon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Same name and same type &amp;choice in unison.
        /// </summary>
        public static string StrSameNameChoiceInUnison {
            get {
                return ResourceManager.GetString("StrSameNameChoiceInUnison", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sample.
        /// </summary>
        public static string StrSample {
            get {
                return ResourceManager.GetString("StrSample", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sample:.
        /// </summary>
        public static string StrSampleColon {
            get {
                return ResourceManager.GetString("StrSampleColon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sat:.
        /// </summary>
        public static string StrSaturationColon {
            get {
                return ResourceManager.GetString("StrSaturationColon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Saturation Value.
        /// </summary>
        public static string StrSaturationValue {
            get {
                return ResourceManager.GetString("StrSaturationValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Saturday.
        /// </summary>
        public static string StrSaturday {
            get {
                return ResourceManager.GetString("StrSaturday", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Save.
        /// </summary>
        public static string StrSave {
            get {
                return ResourceManager.GetString("StrSave", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Save Accessibility Text.
        /// </summary>
        public static string StrSaveAccessText {
            get {
                return ResourceManager.GetString("StrSaveAccessText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Save a Local Copy.
        /// </summary>
        public static string StrSaveALocalCopy {
            get {
                return ResourceManager.GetString("StrSaveALocalCopy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Save and Exit.
        /// </summary>
        public static string StrSaveAndExit {
            get {
                return ResourceManager.GetString("StrSaveAndExit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Save &amp;As.
        /// </summary>
        public static string StrSaveAsAmp {
            get {
                return ResourceManager.GetString("StrSaveAsAmp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Save as:.
        /// </summary>
        public static string StrSaveAsColon {
            get {
                return ResourceManager.GetString("StrSaveAsColon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Save As...
        /// </summary>
        public static string StrSaveAsEllipsis {
            get {
                return ResourceManager.GetString("StrSaveAsEllipsis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Save As…
        /// </summary>
        public static string StrSaveAsEllipsis1 {
            get {
                return ResourceManager.GetString("StrSaveAsEllipsis1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Save as file type.
        /// </summary>
        public static string StrSaveAsFileType {
            get {
                return ResourceManager.GetString("StrSaveAsFileType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Save Attachment.
        /// </summary>
        public static string StrSaveAttachment {
            get {
                return ResourceManager.GetString("StrSaveAttachment", resourceCulture);
            }
        }
        
        public static string StrSaveBatch {
            get {
                return ResourceManager.GetString("StrSaveBatch", resourceCulture);
            }
        }
        
        public static string StrSaveBatchConfigurationFile {
            get {
                return ResourceManager.GetString("StrSaveBatchConfigurationFile", resourceCulture);
            }
        }
        
        public static string StrSaveBatchEllipsis {
            get {
                return ResourceManager.GetString("StrSaveBatchEllipsis", resourceCulture);
            }
        }
        
        public static string StrSaveCategoryTemplate {
            get {
                return ResourceManager.GetString("StrSaveCategoryTemplate", resourceCulture);
            }
        }
        
        public static string StrSaveChanges {
            get {
                return ResourceManager.GetString("StrSaveChanges", resourceCulture);
            }
        }
        
        public static string StrSaveChangesTheFollowingPDFFiles {
            get {
                return ResourceManager.GetString("StrSaveChangesTheFollowingPDFFiles", resourceCulture);
            }
        }
        
        public static string StrSaveChangesTheFollowingPDFFiles1 {
            get {
                return ResourceManager.GetString("StrSaveChangesTheFollowingPDFFiles1", resourceCulture);
            }
        }
        
        public static string StrSaveCollapseState {
            get {
                return ResourceManager.GetString("StrSaveCollapseState", resourceCulture);
            }
        }
        
        public static string StrSaveComparisonReport {
            get {
                return ResourceManager.GetString("StrSaveComparisonReport", resourceCulture);
            }
        }
        
        public static string StrSaveComputerInfoAs {
            get {
                return ResourceManager.GetString("StrSaveComputerInfoAs", resourceCulture);
            }
        }
        
        public static string StrSaveConfig {
            get {
                return ResourceManager.GetString("StrSaveConfig", resourceCulture);
            }
        }
        
        public static string StrSaveConfiguration {
            get {
                return ResourceManager.GetString("StrSaveConfiguration", resourceCulture);
            }
        }
        
        public static string StrSaveCopyOfComparisonDocument {
            get {
                return ResourceManager.GetString("StrSaveCopyOfComparisonDocument", resourceCulture);
            }
        }
        
        public static string StrSaveCredentials {
            get {
                return ResourceManager.GetString("StrSaveCredentials", resourceCulture);
            }
        }
        
        public static string StrSaved {
            get {
                return ResourceManager.GetString("StrSaved", resourceCulture);
            }
        }
        
        public static string StrSavedAsPDFA {
            get {
                return ResourceManager.GetString("StrSavedAsPDFA", resourceCulture);
            }
        }
        
        public static string StrSaveDocumentAs {
            get {
                return ResourceManager.GetString("StrSaveDocumentAs", resourceCulture);
            }
        }
        
        public static string StrSaveDocumentComparisonSettings {
            get {
                return ResourceManager.GetString("StrSaveDocumentComparisonSettings", resourceCulture);
            }
        }
        
        public static string StrSaveDocumentComparisonSettingsAs {
            get {
                return ResourceManager.GetString("StrSaveDocumentComparisonSettingsAs", resourceCulture);
            }
        }
        
        public static string StrSaveDocumentSecurityPolicy {
            get {
                return ResourceManager.GetString("StrSaveDocumentSecurityPolicy", resourceCulture);
            }
        }
        
        public static string StrSaveDocumentSecurityPolicyAs {
            get {
                return ResourceManager.GetString("StrSaveDocumentSecurityPolicyAs", resourceCulture);
            }
        }
        
        public static string StrSaveEllipsis {
            get {
                return ResourceManager.GetString("StrSaveEllipsis", resourceCulture);
            }
        }
        
        public static string StrSaveEmailTemplate {
            get {
                return ResourceManager.GetString("StrSaveEmailTemplate", resourceCulture);
            }
        }
        
        public static string StrSaveEmailTemplateAs {
            get {
                return ResourceManager.GetString("StrSaveEmailTemplateAs", resourceCulture);
            }
        }
        
        public static string StrSaveEmbeddedCategories {
            get {
                return ResourceManager.GetString("StrSaveEmbeddedCategories", resourceCulture);
            }
        }
        
        public static string StrSaveExtractedPagesAs {
            get {
                return ResourceManager.GetString("StrSaveExtractedPagesAs", resourceCulture);
            }
        }
        
        public static string StrSaveFileAs {
            get {
                return ResourceManager.GetString("StrSaveFileAs", resourceCulture);
            }
        }
        
        public static string StrSaveFilePrefixColon {
            get {
                return ResourceManager.GetString("StrSaveFilePrefixColon", resourceCulture);
            }
        }
        
        public static string StrSaveFileToSharePointLibrary {
            get {
                return ResourceManager.GetString("StrSaveFileToSharePointLibrary", resourceCulture);
            }
        }
    }
}
