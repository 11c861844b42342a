/*
 * Exposes the program's interface texts as static, read-only members, each of which reads one
 * string from ResourceManager under a fixed key and the culture held in resourceCulture. No member
 * caches its result: every read does a fresh lookup, so a change to resourceCulture shows on the
 * next read. Every member's key literal matches its own member name, and the literal alone is what
 * ties it to the resource entry. StartingTaskText and FinishedTaskText are methods and must be
 * called; every other member is a property.
 */
namespace Mirilix.Windows.Properties
{
    public partial class Resources {
        
        public static string StrAddFileProgress {
            get {
                // The culture is passed explicitly. When resourceCulture is null, the
                // ResourceManager uses the thread's current UI culture. When it is, for example,
                // fr-CA, the search tries fr-CA, then fr, then the neutral resources, and returns
                // null only if none of them holds this key.
                return ResourceManager.GetString("StrAddFileProgress", resourceCulture);
            }
        }

        /// <summary>
        /// The text a progress dialog shows while its task starts.
        /// </summary>
        public static string StartingTaskText() {
            // Because this is a method rather than a property, callers must write
            // StartingTaskText() with parentheses. It still does the same per-call lookup as the
            // properties, so two calls on either side of a change to resourceCulture can return
            // different texts.
            return ResourceManager.GetString("StartingTaskText", resourceCulture);
        }

        /// <summary>
        /// The text a progress dialog shows once its task has finished.
        /// </summary>
        public static string FinishedTaskText() {
            // The lookup result is returned as it is, so a key missing from every culture reaches
            // the caller as null rather than as a fallback text; callers that display it directly
            // need to allow for that.
            return ResourceManager.GetString("FinishedTaskText", resourceCulture);
        }

        /// <summary>
        /// The session texts of the program's container and its dialogs: a session document being checked in
        /// already, a project copy that cannot be updated, and a session without the active document.
        /// </summary>
        public static string WarnStrServerCheckinInProgress {
            get {
                // Only the first of the three texts named in the summary above is read here. The
                // other two come from the separate keys in the next two properties, each looked up
                // on its own.
                return ResourceManager.GetString("WarnStrServerCheckinInProgress", resourceCulture);
            }
        }

        public static string ErrStrCannotUpdatProjectCopy {
            get {
                // The resource entry must carry exactly this spelling of the key. Renaming the
                // property or editing the literal on its own separates them, and the getter then
                // returns null.
                return ResourceManager.GetString("ErrStrCannotUpdatProjectCopy", resourceCulture);
            }
        }

        public static string ErrStrTheSessionDoesNotContainTheActiveDocument {
            // By default ResourceManager compares names case-sensitively, so a long key like this
            // one must match the resource entry letter for letter, including the capital on each
            // word.
            get {
                return ResourceManager.GetString("ErrStrTheSessionDoesNotContainTheActiveDocument", resourceCulture);
            }
        }

        /// <summary>
        /// The markups tab's messages: a markup whose custom status keeps its colour in a session,
        /// and the column template that must be applied before the status can be managed.
        /// </summary>
        public static string CantChangeAnnotationColorWhenItHasACustomStatusInASession {
            get {
                // No formatting is applied here; the text is handed back exactly as stored for the
                // chosen culture, and anything a caller inserts into it happens after this
                // returns.
                return ResourceManager.GetString("CantChangeAnnotationColorWhenItHasACustomStatusInASession", resourceCulture);
            }
        }

        /// <summary>
        /// The cache migration's texts: the warning before it is cancelled and the error when the
        /// account's cache cannot be tied to it.
        /// </summary>
        public static string WarnStrByChoosingNotToMigratePendingChangesMayBeLost {
            get {
                // This key is read independently of the cancel-migration and skip-migration
                // prompts further down, so each of those texts can be worded and translated
                // separately.
                return ResourceManager.GetString("WarnStrByChoosingNotToMigratePendingChangesMayBeLost", resourceCulture);
            }
        }

        public static string ErrStrUnableToMigrateData {
            get {
                // Like the warning before it, this is a single fixed key; the getter takes no
                // argument that could pick a different message for different failures.
                return ResourceManager.GetString("ErrStrUnableToMigrateData", resourceCulture);
            }
        }

        public static string WarnStrMustApplyColumnTempateBeforeContinuing {
            get {
                // Member order in the class plays no part in any lookup, so this property can be
                // moved freely; only the key literal matters.
                return ResourceManager.GetString("WarnStrMustApplyColumnTempateBeforeContinuing", resourceCulture);
            }
        }

        /// <summary>
        /// The change password dialog's title and the captions of its three password boxes.
        /// </summary>
        public static string StrChangePassword {
            get {
                // This title and the three captions after it are four unrelated keys as far as the
                // manager is concerned, so a culture can supply some of them and fall back to
                // neutral texts for the others.
                return ResourceManager.GetString("StrChangePassword", resourceCulture);
            }
        }

        public static string StrCurrentPassword {
            get {
                return ResourceManager.GetString("StrCurrentPassword", resourceCulture);
            }
        }

        public static string StrNewPassword {
            get {
                return ResourceManager.GetString("StrNewPassword", resourceCulture);
            }
        }

        public static string StrConfirmNewPassword {
            get {
                return ResourceManager.GetString("StrConfirmNewPassword", resourceCulture);
            }
        }

        public static string StrAddFiles {
            get {
                // StrAddFiles, StrAddingFiles and StrAddingFilesEllipsis are three distinct keys.
                // A shared prefix gives them no shared entry, so a change in wording has to be
                // made to each entry.
                return ResourceManager.GetString("StrAddFiles", resourceCulture);
            }
        }
        
        public static string StrAddFilesAndFolders {
            get {
                return ResourceManager.GetString("StrAddFilesAndFolders", resourceCulture);
            }
        }
        
        public static string StrAddFilesToCompareBatch {
            get {
                // The lookup runs on each read, so code that reads this text once and keeps it
                // will not pick up a later change to resourceCulture.
                return ResourceManager.GetString("StrAddFilesToCompareBatch", resourceCulture);
            }
        }
        
        public static string StrAddFilesToSession {
            get {
                return ResourceManager.GetString("StrAddFilesToSession", resourceCulture);
            }
        }
        
        public static string StrAddFlag {
            get {
                // ResourceManager.GetString can be called from any thread, so this static getter
                // can be read from worker code as well as from the interface thread.
                return ResourceManager.GetString("StrAddFlag", resourceCulture);
            }
        }
        
        public static string StrAddFolder {
            get {
                return ResourceManager.GetString("StrAddFolder", resourceCulture);
            }
        }
        
        public static string StrAddFreeTextMsg {
            get {
                // This is one entry among several "Add...Msg" keys that follow. Each Msg text is a
                // separate entry, and none is built from the matching non-Msg text.
                return ResourceManager.GetString("StrAddFreeTextMsg", resourceCulture);
            }
        }
        
        public static string StrAddGroup {
            get {
                return ResourceManager.GetString("StrAddGroup", resourceCulture);
            }
        }
        
        public static string StrAddHatchPattern {
            get {
                return ResourceManager.GetString("StrAddHatchPattern", resourceCulture);
            }
        }
        
        public static string StrAddHeaderAndFooter {
            // StrAddHeaderAndFooter and StrAddHeaderFooter are two separate keys. A caller gets
            // only the entry it names, and a culture missing one of them falls back for that key
            // alone.
            get {
                return ResourceManager.GetString("StrAddHeaderAndFooter", resourceCulture);
            }
        }

        public static string StrAddHeaderFooter {
            get {
                return ResourceManager.GetString("StrAddHeaderFooter", resourceCulture);
            }
        }
        
        public static string StrAddHighlight {
            // StrAddHighlight and StrAddHighlightMsg are read separately, so a translation may
            // supply one without the other.
            get {
                return ResourceManager.GetString("StrAddHighlight", resourceCulture);
            }
        }
        
        public static string StrAddHighlightMsg {
            get {
                return ResourceManager.GetString("StrAddHighlightMsg", resourceCulture);
            }
        }
        
        public static string StrAddHyperlinkMsg {
            get {
                return ResourceManager.GetString("StrAddHyperlinkMsg", resourceCulture);
            }
        }
        
        public static string StrAddHyperlinkTo {
            get {
                return ResourceManager.GetString("StrAddHyperlinkTo", resourceCulture);
            }
        }
        
        public static string StrAddingFiles {
            get {
                return ResourceManager.GetString("StrAddingFiles", resourceCulture);
            }
        }
        
        public static string StrAddingFilesEllipsis {
            // Any trailing ellipsis is part of the stored text; nothing in this getter appends
            // one.
            get {
                return ResourceManager.GetString("StrAddingFilesEllipsis", resourceCulture);
            }
        }
        
        public static string StrAddingTags {
            get {
                return ResourceManager.GetString("StrAddingTags", resourceCulture);
            }
        }
        
        public static string StrAddInkMsg {
            get {
                return ResourceManager.GetString("StrAddInkMsg", resourceCulture);
            }
        }
        
        public static string StrAddItems {
            // Repeated reads are cheap because the ResourceManager keeps the resource sets it has
            // already loaded. A lookup by key still happens on every read.
            get {
                return ResourceManager.GetString("StrAddItems", resourceCulture);
            }
        }
        
        public static string StrAddLayer {
            get {
                return ResourceManager.GetString("StrAddLayer", resourceCulture);
            }
        }
        
        public static string StrAddLayerDefaults {
            // A culture-specific entry takes precedence over the neutral one only for this key;
            // neighbouring layer texts resolve their cultures independently.
            get {
                return ResourceManager.GetString("StrAddLayerDefaults", resourceCulture);
            }
        }
        
        public static string StrAddLayerFromPage {
            get {
                return ResourceManager.GetString("StrAddLayerFromPage", resourceCulture);
            }
        }
        
        public static string StrAddLayersToPage {
            get {
                return ResourceManager.GetString("StrAddLayersToPage", resourceCulture);
            }
        }
        
        public static string StrAddLeader {
            get {
                return ResourceManager.GetString("StrAddLeader", resourceCulture);
            }
        }
        
        public static string StrAddLegendMsg {
            get {
                return ResourceManager.GetString("StrAddLegendMsg", resourceCulture);
            }
        }
        
        public static string StrAddLineMsg {
            get {
                return ResourceManager.GetString("StrAddLineMsg", resourceCulture);
            }
        }
        
        public static string StrAddLineStyle {
            get {
                return ResourceManager.GetString("StrAddLineStyle", resourceCulture);
            }
        }
        
        public static string StrAddLinkMsg {
            get {
                return ResourceManager.GetString("StrAddLinkMsg", resourceCulture);
            }
        }
        
        public static string StrAddMarkup {
            get {
                return ResourceManager.GetString("StrAddMarkup", resourceCulture);
            }
        }
        
        public static string StrAddMarkupLegend {
            // StrAddMarkup and StrAddMarkupLegend are separate keys, and neither is derived from
            // the other by appending text in code.
            get {
                return ResourceManager.GetString("StrAddMarkupLegend", resourceCulture);
            }
        }
        
        public static string StrAddNewLayer {
            get {
                return ResourceManager.GetString("StrAddNewLayer", resourceCulture);
            }
        }
        
        public static string StrAddNoteMsg {
            get {
                return ResourceManager.GetString("StrAddNoteMsg", resourceCulture);
            }
        }
        
        public static string StrAddPointMsg {
            get {
                return ResourceManager.GetString("StrAddPointMsg", resourceCulture);
            }
        }
        
        public static string StrAddPolygonMsg {
            get {
                return ResourceManager.GetString("StrAddPolygonMsg", resourceCulture);
            }
        }
        
        public static string StrAddPolylineMsg {
            get {
                return ResourceManager.GetString("StrAddPolylineMsg", resourceCulture);
            }
        }
        
        public static string StrAddPrefixToFileName {
            // The prefix and suffix texts, here and at StrAddSuffixToFileName, are plain lookups;
            // this class applies nothing to a file name.
            get {
                return ResourceManager.GetString("StrAddPrefixToFileName", resourceCulture);
            }
        }
        
        public static string StrAddProfile {
            get {
                return ResourceManager.GetString("StrAddProfile", resourceCulture);
            }
        }
        
        public static string StrAddRectangleMsg {
            get {
                return ResourceManager.GetString("StrAddRectangleMsg", resourceCulture);
            }
        }
        
        public static string StrAddSignature {
            // StrAddSignature, StrAddSignatureFieldOnly and StrAddSignatureMsg are three
            // independent entries, each resolved by its own exact key.
            get {
                return ResourceManager.GetString("StrAddSignature", resourceCulture);
            }
        }
        
        public static string StrAddSignatureFieldOnly {
            get {
                return ResourceManager.GetString("StrAddSignatureFieldOnly", resourceCulture);
            }
        }
        
        public static string StrAddSignatureMsg {
            get {
                return ResourceManager.GetString("StrAddSignatureMsg", resourceCulture);
            }
        }
        
        public static string StrAddSpace {
            get {
                return ResourceManager.GetString("StrAddSpace", resourceCulture);
            }
        }
        
        public static string StrAddSpaceMsg {
            get {
                return ResourceManager.GetString("StrAddSpaceMsg", resourceCulture);
            }
        }
        
        public static string StrAddSquiggly {
            get {
                return ResourceManager.GetString("StrAddSquiggly", resourceCulture);
            }
        }
        
        public static string StrAddSquigglyMsg {
            get {
                return ResourceManager.GetString("StrAddSquigglyMsg", resourceCulture);
            }
        }
        
        public static string StrAddStampMsg {
            get {
                return ResourceManager.GetString("StrAddStampMsg", resourceCulture);
            }
        }
        
        public static string StrAddStrikeOutMsg {
            get {
                return ResourceManager.GetString("StrAddStrikeOutMsg", resourceCulture);
            }
        }
        
        public static string StrAddStrikethrough {
            // StrAddStrikethrough and StrAddStrikeOutMsg use different stems, so a search for one
            // spelling will not find the other.
            get {
                return ResourceManager.GetString("StrAddStrikethrough", resourceCulture);
            }
        }
        
        public static string StrAddSuffixToFileName {
            get {
                return ResourceManager.GetString("StrAddSuffixToFileName", resourceCulture);
            }
        }
        
        public static string StrAddTag {
            get {
                return ResourceManager.GetString("StrAddTag", resourceCulture);
            }
        }
        
        public static string StrAddTo {
            get {
                return ResourceManager.GetString("StrAddTo", resourceCulture);
            }
        }
        
        public static string StrAddToDictionary {
            // Any text that a caller later adds to a dictionary comes from elsewhere; this only
            // returns the label stored under this key.
            get {
                return ResourceManager.GetString("StrAddToDictionary", resourceCulture);
            }
        }
        
        public static string StrAddToMyTools {
            get {
                return ResourceManager.GetString("StrAddToMyTools", resourceCulture);
            }
        }
        
        public static string StrAddToNewSession {
            get {
                return ResourceManager.GetString("StrAddToNewSession", resourceCulture);
            }
        }
        
        public static string StrAddToolbar {
            get {
                return ResourceManager.GetString("StrAddToolbar", resourceCulture);
            }
        }
        
        public static string StrAddToolSetItemMsg {
            // Read on demand like the other Msg keys, so the text shown follows resourceCulture at
            // the moment of the read.
            get {
                return ResourceManager.GetString("StrAddToolSetItemMsg", resourceCulture);
            }
        }
        
        public static string StrAddTypewriterMsg {
            get {
                return ResourceManager.GetString("StrAddTypewriterMsg", resourceCulture);
            }
        }
        
        public static string StrAddUnderline {
            get {
                return ResourceManager.GetString("StrAddUnderline", resourceCulture);
            }
        }
        
        public static string StrAddUnderlineMsg {
            get {
                return ResourceManager.GetString("StrAddUnderlineMsg", resourceCulture);
            }
        }
        
        public static string StrAddUser {
            get {
                return ResourceManager.GetString("StrAddUser", resourceCulture);
            }
        }
        
        public static string StrAddViewport {
            get {
                return ResourceManager.GetString("StrAddViewport", resourceCulture);
            }
        }
        
        public static string StrAddViewportMsg {
            get {
                return ResourceManager.GetString("StrAddViewportMsg", resourceCulture);
            }
        }
        
        public static string StrAddWall {
            get {
                return ResourceManager.GetString("StrAddWall", resourceCulture);
            }
        }
        
        public static string StrAddX {
            // The text is returned raw. If a caller passes it to string.Format, every brace index
            // in the stored text needs a matching argument there, or the call throws
            // FormatException in the caller, not here.
            get {
                return ResourceManager.GetString("StrAddX", resourceCulture);
            }
        }
        
        public static string StrAdvanced {
            // StrAdvanced, StrAdvancedComparisonOptions and StrAdvancedEllipses are three separate
            // entries, so changing the wording of one leaves the other two as they are.
            get {
                return ResourceManager.GetString("StrAdvanced", resourceCulture);
            }
        }
        
        public static string StrAdvancedComparisonOptions {
            get {
                return ResourceManager.GetString("StrAdvancedComparisonOptions", resourceCulture);
            }
        }
        
        public static string StrAdvancedEllipses {
            get {
                return ResourceManager.GetString("StrAdvancedEllipses", resourceCulture);
            }
        }
        
        public static string StrAlert {
            // StrAlert and StrAlerts are different keys, so singular and plural forms come from
            // separate entries rather than from code that adds a letter.
            get {
                return ResourceManager.GetString("StrAlert", resourceCulture);
            }
        }
        
        public static string StrAlertAttendee {
            get {
                return ResourceManager.GetString("StrAlertAttendee", resourceCulture);
            }
        }
        
        public static string StrAlertedYouTo {
            get {
                return ResourceManager.GetString("StrAlertedYouTo", resourceCulture);
            }
        }
        
        public static string StrAlerts {
            get {
                return ResourceManager.GetString("StrAlerts", resourceCulture);
            }
        }
        
        public static string StrAlignBottom {
            get {
                return ResourceManager.GetString("StrAlignBottom", resourceCulture);
            }
        }
        
        public static string StrAlignCamaraWithCuttingPlane {
            // The resource entry must spell this key exactly as the literal does, since the
            // manager matches the name as given.
            get {
                return ResourceManager.GetString("StrAlignCamaraWithCuttingPlane", resourceCulture);
            }
        }
        
        public static string StrAlignCenter {
            get {
                return ResourceManager.GetString("StrAlignCenter", resourceCulture);
            }
        }
        
        public static string StrAlignCenterDocument {
            get {
                return ResourceManager.GetString("StrAlignCenterDocument", resourceCulture);
            }
        }
        
        public static string StrAlignHeight {
            // The alignment texts from StrAlignBottom to StrAlignWidth are each looked up by their
            // own key; nothing in this class groups them into a set.
            get {
                return ResourceManager.GetString("StrAlignHeight", resourceCulture);
            }
        }
        
        public static string StrAlignHorizontalSpacing {
            get {
                return ResourceManager.GetString("StrAlignHorizontalSpacing", resourceCulture);
            }
        }
        
        public static string StrAlignLeft {
            get {
                return ResourceManager.GetString("StrAlignLeft", resourceCulture);
            }
        }
        
        public static string StrAlignment {
            // StrAlignment is a key of its own, distinct from every StrAlign... key around it,
            // although the names share a prefix.
            get {
                return ResourceManager.GetString("StrAlignment", resourceCulture);
            }
        }
        
        public static string StrAlignMiddle {
            get {
                return ResourceManager.GetString("StrAlignMiddle", resourceCulture);
            }
        }
        
        public static string StrAlignPoints {
            get {
                return ResourceManager.GetString("StrAlignPoints", resourceCulture);
            }
        }
        
        public static string StrAlignRight {
            get {
                return ResourceManager.GetString("StrAlignRight", resourceCulture);
            }
        }
        
        public static string StrAlignSize {
            get {
                return ResourceManager.GetString("StrAlignSize", resourceCulture);
            }
        }
        
        public static string StrAlignTop {
            get {
                return ResourceManager.GetString("StrAlignTop", resourceCulture);
            }
        }
        
        public static string StrAlignVerticalSpacing {
            get {
                return ResourceManager.GetString("StrAlignVerticalSpacing", resourceCulture);
            }
        }
        
        public static string StrAlignWidth {
            get {
                return ResourceManager.GetString("StrAlignWidth", resourceCulture);
            }
        }
        
        public static string StrAll {
            // Short keys are matched just as exactly as long ones: StrAll does not resolve to
            // StrAllPages, StrAllFiles or StrAllBookmarks, each of which has its own entry.
            get {
                return ResourceManager.GetString("StrAll", resourceCulture);
            }
        }
        
        public static string StrAllBookmarks {
            get {
                return ResourceManager.GetString("StrAllBookmarks", resourceCulture);
            }
        }
        
        public static string StrAllFiles {
            get {
                return ResourceManager.GetString("StrAllFiles", resourceCulture);
            }
        }
        
        public static string StrAllFilesFilter {
            // Whatever structure a caller expects of this text has to be present in the resource
            // entry, because the getter passes it through unchanged.
            get {
                return ResourceManager.GetString("StrAllFilesFilter", resourceCulture);
            }
        }
        
        public static string StrAllFilesType {
            // StrAllFiles, StrAllFilesFilter and StrAllFilesType are three entries, and a culture
            // can override any one of them alone.
            get {
                return ResourceManager.GetString("StrAllFilesType", resourceCulture);
            }
        }
        
        public static string StrAllModificationsExceptExtractingPages {
            get {
                return ResourceManager.GetString("StrAllModificationsExceptExtractingPages", resourceCulture);
            }
        }
        
        public static string StrAllOpenDocuments {
            get {
                return ResourceManager.GetString("StrAllOpenDocuments", resourceCulture);
            }
        }
        
        public static string StrAllow {
            // StrAllow and StrAllowed are separate keys, so the verb and the past-tense form are
            // translated independently.
            get {
                return ResourceManager.GetString("StrAllow", resourceCulture);
            }
        }
        
        public static string StrAllowed {
            get {
                return ResourceManager.GetString("StrAllowed", resourceCulture);
            }
        }
        
        public static string StrAllPages {
            get {
                return ResourceManager.GetString("StrAllPages", resourceCulture);
            }
        }
        
        public static string StrAlreadyExists {
            get {
                return ResourceManager.GetString("StrAlreadyExists", resourceCulture);
            }
        }
        
        public static string StrAlwaysRaster {
            get {
                return ResourceManager.GetString("StrAlwaysRaster", resourceCulture);
            }
        }
        
        public static string StrAmpersandAbout {
            // An ampersand in the stored text reaches the caller as is; this getter neither adds
            // one nor strips one.
            get {
                return ResourceManager.GetString("StrAmpersandAbout", resourceCulture);
            }
        }
        
        public static string StrAnalyzingFile {
            get {
                return ResourceManager.GetString("StrAnalyzingFile", resourceCulture);
            }
        }
        
        public static string StrAnd {
            get {
                return ResourceManager.GetString("StrAnd", resourceCulture);
            }
        }
        
        public static string StrAngle {
            get {
                return ResourceManager.GetString("StrAngle", resourceCulture);
            }
        }
        
        public static string StrAnnotation {
            get {
                return ResourceManager.GetString("StrAnnotation", resourceCulture);
            }
        }
        
        public static string StrAnnotationProperties {
            get {
                return ResourceManager.GetString("StrAnnotationProperties", resourceCulture);
            }
        }
        
        public static string StrAppearance {
            get {
                return ResourceManager.GetString("StrAppearance", resourceCulture);
            }
        }
        
        public static string StrAppearances {
            // StrAppearance and StrAppearances are separate keys, so the singular and plural each
            // need their own entry in every culture that is translated.
            get {
                return ResourceManager.GetString("StrAppearances", resourceCulture);
            }
        }
        
        public static string StrAppendedPagesFormat {
            // Only the stored text is returned. Any values a caller inserts are supplied at the
            // call site, and a mismatch between the text's placeholders and those values surfaces
            // there.
            get {
                return ResourceManager.GetString("StrAppendedPagesFormat", resourceCulture);
            }
        }
        
        public static string StrAppendedWith {
            get {
                return ResourceManager.GetString("StrAppendedWith", resourceCulture);
            }
        }
        
        public static string StrApply {
            get {
                return ResourceManager.GetString("StrApply", resourceCulture);
            }
        }
        
        public static string StrApplyColumnTemplate {
            get {
                return ResourceManager.GetString("StrApplyColumnTemplate", resourceCulture);
            }
        }
        
        public static string StrApplyDynamicFill {
            get {
                return ResourceManager.GetString("StrApplyDynamicFill", resourceCulture);
            }
        }
        
        public static string StrApplyingStamp {
            get {
                return ResourceManager.GetString("StrApplyingStamp", resourceCulture);
            }
        }
        
        public static string StrApplyingTags {
            get {
                return ResourceManager.GetString("StrApplyingTags", resourceCulture);
            }
        }
        
        public static string StrApplyingXMarkupResourcesToY {
            // This is the first of four "Applying X ... to Y" keys. Each is read independently,
            // and none of them fills in values; that is left to the caller.
            get {
                return ResourceManager.GetString("StrApplyingXMarkupResourcesToY", resourceCulture);
            }
        }

        public static string StrApplyingXMarkupsToY {
            get {
                return ResourceManager.GetString("StrApplyingXMarkupsToY", resourceCulture);
            }
        }

        public static string StrApplyingXSequencesToY {
            get {
                return ResourceManager.GetString("StrApplyingXSequencesToY", resourceCulture);
            }
        }

        public static string StrApplyingXViewsToY {
            get {
                return ResourceManager.GetString("StrApplyingXViewsToY", resourceCulture);
            }
        }
        
        public static string StrApplyMarkupsToAllPages {
            // This is one fixed key with no parameter, so the same text is returned however many
            // pages a caller is working on.
            get {
                return ResourceManager.GetString("StrApplyMarkupsToAllPages", resourceCulture);
            }
        }
        
        public static string StrApplyStamp {
            get {
                return ResourceManager.GetString("StrApplyStamp", resourceCulture);
            }
        }
        
        public static string StrArchived {
            get {
                return ResourceManager.GetString("StrArchived", resourceCulture);
            }
        }
        
        public static string StrArcProperties {
            get {
                return ResourceManager.GetString("StrArcProperties", resourceCulture);
            }
        }
        
        public static string StrArea {
            get {
                return ResourceManager.GetString("StrArea", resourceCulture);
            }
        }
        
        public static string StrAreaMeasurement {
            get {
                return ResourceManager.GetString("StrAreaMeasurement", resourceCulture);
            }
        }
        
        public static string StrAreaMeasurementProperties {
            get {
                return ResourceManager.GetString("StrAreaMeasurementProperties", resourceCulture);
            }
        }
        
        public static string StrAreYouSureClearPinnedCategories {
            // Each "are you sure" prompt from here to StrAreYouSureYouWantToStopTheSyncProcess is
            // a separate entry, so two dialogs never share a text by accident.
            get {
                return ResourceManager.GetString("StrAreYouSureClearPinnedCategories", resourceCulture);
            }
        }
        
        public static string StrAreYouSureClearPinnedFiles {
            get {
                return ResourceManager.GetString("StrAreYouSureClearPinnedFiles", resourceCulture);
            }
        }
        
        public static string StrAreYouSureClearRecentHistory {
            get {
                return ResourceManager.GetString("StrAreYouSureClearRecentHistory", resourceCulture);
            }
        }
        
        public static string StrAreYouSureClearRecents {
            get {
                return ResourceManager.GetString("StrAreYouSureClearRecents", resourceCulture);
            }
        }
        
        public static string StrAreYouSureDelete3DView {
            get {
                return ResourceManager.GetString("StrAreYouSureDelete3DView", resourceCulture);
            }
        }
        
        public static string StrAreYouSureDeleteDMS {
            // StrAreYouSureDeleteDMS and StrAreYouSureDeleteMultipleDMSItems are different keys,
            // so the single-item and multi-item prompts are chosen by the caller, not here.
            get {
                return ResourceManager.GetString("StrAreYouSureDeleteDMS", resourceCulture);
            }
        }
        
        public static string StrAreYouSureDeleteMultipleDMSItems {
            get {
                return ResourceManager.GetString("StrAreYouSureDeleteMultipleDMSItems", resourceCulture);
            }
        }
        
        public static string StrAreYouSureDeleteSaveComparisonSettings {
            get {
                return ResourceManager.GetString("StrAreYouSureDeleteSaveComparisonSettings", resourceCulture);
            }
        }
        
        public static string StrAreYouSureDeleteSaveDocumentSecurityPolicy {
            get {
                return ResourceManager.GetString("StrAreYouSureDeleteSaveDocumentSecurityPolicy", resourceCulture);
            }
        }
        
        public static string StrAreYouSureDeleteSaveHeaderFooterSettings {
            get {
                return ResourceManager.GetString("StrAreYouSureDeleteSaveHeaderFooterSettings", resourceCulture);
            }
        }
        
        public static string StrAreYouSureDeleteSaveRFSOptions {
            get {
                return ResourceManager.GetString("StrAreYouSureDeleteSaveRFSOptions", resourceCulture);
            }
        }
        
        public static string StrAreYouSureDeleteSession {
            // This text is returned under the current culture. The getter does not know which
            // session a caller is about to delete.
            get {
                return ResourceManager.GetString("StrAreYouSureDeleteSession", resourceCulture);
            }
        }
        
        public static string StrAreYouSureModAndSave {
            get {
                return ResourceManager.GetString("StrAreYouSureModAndSave", resourceCulture);
            }
        }
        
        public static string StrAreYouSureOverwriteLocalPDFs {
            get {
                return ResourceManager.GetString("StrAreYouSureOverwriteLocalPDFs", resourceCulture);
            }
        }
        
        public static string StrAreYouSureRemoveFileFromSession {
            get {
                return ResourceManager.GetString("StrAreYouSureRemoveFileFromSession", resourceCulture);
            }
        }
        
        public static string StrAreYouSureReplaceFile {
            get {
                return ResourceManager.GetString("StrAreYouSureReplaceFile", resourceCulture);
            }
        }
        
        public static string StrAreYouSureYouWantToCancelCheckOut {
            // The cancel prompts that start here each map to their own key, so the wording for one
            // operation can change without touching the others.
            get {
                return ResourceManager.GetString("StrAreYouSureYouWantToCancelCheckOut", resourceCulture);
            }
        }
        
        public static string StrAreYouSureYouWantToCancelCopyingProjectFilesAndFolders {
            get {
                return ResourceManager.GetString("StrAreYouSureYouWantToCancelCopyingProjectFilesAndFolders", resourceCulture);
            }
        }
        
        public static string StrAreYouSureYouWantToCancelDownloading {
            get {
                return ResourceManager.GetString("StrAreYouSureYouWantToCancelDownloading", resourceCulture);
            }
        }

        public static string StrAreYouSureYouWantToCancelFinalizingTheSession {
            get {
                return ResourceManager.GetString("StrAreYouSureYouWantToCancelFinalizingTheSession", resourceCulture);
            }
        }
        
        public static string StrAreYouSureYouWantToCancelMigration {
            get {
                return ResourceManager.GetString("StrAreYouSureYouWantToCancelMigration", resourceCulture);
            }
        }
        
        public static string StrAreYouSureYouWantToCancelMovingProjectFilesAndFolders {
            get {
                return ResourceManager.GetString("StrAreYouSureYouWantToCancelMovingProjectFilesAndFolders", resourceCulture);
            }
        }
        
        public static string StrAreYouSureYouWantToCancelTheVerification {
            get {
                return ResourceManager.GetString("StrAreYouSureYouWantToCancelTheVerification", resourceCulture);
            }
        }
        
        public static string StrAreYouSureYouWantToCancelUndoingYourCheckOut {
            get {
                return ResourceManager.GetString("StrAreYouSureYouWantToCancelUndoingYourCheckOut", resourceCulture);
            }
        }
        
        public static string StrAreYouSureYouWantToCancelUploading {
            get {
                return ResourceManager.GetString("StrAreYouSureYouWantToCancelUploading", resourceCulture);
            }
        }
        
        public static string StrAreYouSureYouWantToClearTheToolSet {
            get {
                return ResourceManager.GetString("StrAreYouSureYouWantToClearTheToolSet", resourceCulture);
            }
        }
        
        public static string StrAreYouSureYouWantToClearYourAccountInformation {
            get {
                return ResourceManager.GetString("StrAreYouSureYouWantToClearYourAccountInformation", resourceCulture);
            }
        }
        
        public static string StrAreYouSureYouWantToClearYourRecentTools {
            get {
                return ResourceManager.GetString("StrAreYouSureYouWantToClearYourRecentTools", resourceCulture);
            }
        }
        
        public static string StrAreYouSureYouWantToCutPages {
            get {
                return ResourceManager.GetString("StrAreYouSureYouWantToCutPages", resourceCulture);
            }
        }
        
        public static string StrAreYouSureYouWantToDelete {
            // StrAreYouSureYouWantToDelete, StrAreYouSureYouWantToDeleteItems and the "cannot be
            // undone" variant are three distinct entries read by exact name.
            get {
                return ResourceManager.GetString("StrAreYouSureYouWantToDelete", resourceCulture);
            }
        }
        
        public static string StrAreYouSureYouWantToDeleteItems {
            get {
                return ResourceManager.GetString("StrAreYouSureYouWantToDeleteItems", resourceCulture);
            }
        }
        
        public static string StrAreYouSureYouWantToDeleteThisProcessCannotBeUndone {
            get {
                return ResourceManager.GetString("StrAreYouSureYouWantToDeleteThisProcessCannotBeUndone", resourceCulture);
            }
        }
        
        public static string StrAreYouSureYouWantToDismissTheAlert {
            get {
                return ResourceManager.GetString("StrAreYouSureYouWantToDismissTheAlert", resourceCulture);
            }
        }
        
        public static string StrAreYouSureYouWantToHideTheMenuBar {
            get {
                return ResourceManager.GetString("StrAreYouSureYouWantToHideTheMenuBar", resourceCulture);
            }
        }
        
        public static string StrAreYouSureYouWantToOverwriteExistingHatchSet {
            // The hatch set, line set and tool set overwrite prompts are parallel keys with no
            // shared entry, so each needs its own translation.
            get {
                return ResourceManager.GetString("StrAreYouSureYouWantToOverwriteExistingHatchSet", resourceCulture);
            }
        }
        
        public static string StrAreYouSureYouWantToOverwriteExistingLineSet {
            get {
                return ResourceManager.GetString("StrAreYouSureYouWantToOverwriteExistingLineSet", resourceCulture);
            }
        }
        
        public static string StrAreYouSureYouWantToOverwriteExistingToolSet {
            get {
                return ResourceManager.GetString("StrAreYouSureYouWantToOverwriteExistingToolSet", resourceCulture);
            }
        }
        
        public static string StrAreYouSureYouWantToOverwriteStamp {
            get {
                return ResourceManager.GetString("StrAreYouSureYouWantToOverwriteStamp", resourceCulture);
            }
        }
        
        public static string StrAreYouSureYouWantToRemoveX {
            // Any name a caller places into this text is added after the lookup; the getter
            // returns the same stored text on every call under one culture.
            get {
                return ResourceManager.GetString("StrAreYouSureYouWantToRemoveX", resourceCulture);
            }
        }
        
        public static string StrAreYouSureYouWantToSkipMigration {
            get {
                return ResourceManager.GetString("StrAreYouSureYouWantToSkipMigration", resourceCulture);
            }
        }
        
        public static string StrAreYouSureYouWantToStopTheSyncProcess {
            get {
                return ResourceManager.GetString("StrAreYouSureYouWantToStopTheSyncProcess", resourceCulture);
            }
        }
        
        public static string StrArrow {
            get {
                return ResourceManager.GetString("StrArrow", resourceCulture);
            }
        }
        
        public static string StrArrowProperties {
            // StrArrow and StrArrowProperties are separate entries; the properties text is not
            // built by appending to the arrow text.
            get {
                return ResourceManager.GetString("StrArrowProperties", resourceCulture);
            }
        }
        
        public static string StrArtwork {
            get {
                return ResourceManager.GetString("StrArtwork", resourceCulture);
            }
        }
        
        public static string StrAscending {
            get {
                return ResourceManager.GetString("StrAscending", resourceCulture);
            }
        }
        
        public static string StrAServerWithThatAddressAlreadyExists {
            // This is a fixed message key; nothing here compares server addresses, it only
            // supplies the text for a caller that already has.
            get {
                return ResourceManager.GetString("StrAServerWithThatAddressAlreadyExists", resourceCulture);
            }
        }
        
        public static string StrAskAttachLogsSupport {
            get {
                return ResourceManager.GetString("StrAskAttachLogsSupport", resourceCulture);
            }
        }
        
        public static string StrAttachment {
            get {
                return ResourceManager.GetString("StrAttachment", resourceCulture);
            }
        }
        
        public static string StrAttachmentsPlusPage {
            get {
                return ResourceManager.GetString("StrAttachmentsPlusPage", resourceCulture);
            }
        }
        
        public static string StrAttendedProjects {
            get {
                return ResourceManager.GetString("StrAttendedProjects", resourceCulture);
            }
        }
        
        public static string StrAttendedSessions {
            get {
                return ResourceManager.GetString("StrAttendedSessions", resourceCulture);
            }
        }
        
        public static string StrAttendee {
            get {
                return ResourceManager.GetString("StrAttendee", resourceCulture);
            }
        }
        
        public static string StrAttendeeAccess {
            get {
                return ResourceManager.GetString("StrAttendeeAccess", resourceCulture);
            }
        }
        
        public static string StrAttendeeAccessMessage {
            // StrAttendeeAccess and StrAttendeeAccessMessage are read by different keys, so a
            // caption and its longer message can differ per culture.
            get {
                return ResourceManager.GetString("StrAttendeeAccessMessage", resourceCulture);
            }
        }
        
        public static string StrAttendees {
            get {
                return ResourceManager.GetString("StrAttendees", resourceCulture);
            }
        }
        
        public static string StrAttendeesAreConnectedDoYouWishToContinue {
            // The attendee texts that follow are each a single lookup, and none of them reads any
            // setting; which one is shown is up to the caller.
            get {
                return ResourceManager.GetString("StrAttendeesAreConnectedDoYouWishToContinue", resourceCulture);
            }
        }
        
        public static string StrAttendeesCanMarkupAllSessionDocuments {
            get {
                return ResourceManager.GetString("StrAttendeesCanMarkupAllSessionDocuments", resourceCulture);
            }
        }
        
        public static string StrAttendeesCanPrintAllSessionDocuments {
            get {
                return ResourceManager.GetString("StrAttendeesCanPrintAllSessionDocuments", resourceCulture);
            }
        }
        
        public static string StrAttendeesCanSendMarkupAlerts {
            get {
                return ResourceManager.GetString("StrAttendeesCanSendMarkupAlerts", resourceCulture);
            }
        }
        
        public static string StrAttendeesCanUploadDocumentsToASession {
            get {
                return ResourceManager.GetString("StrAttendeesCanUploadDocumentsToASession", resourceCulture);
            }
        }
        
        public static string StrAttendeesConnected {
            get {
                return ResourceManager.GetString("StrAttendeesConnected", resourceCulture);
            }
        }
        
        public static string StrAttendeesHaveFullAdministrativeRights {
            get {
                return ResourceManager.GetString("StrAttendeesHaveFullAdministrativeRights", resourceCulture);
            }
        }
        
        public static string StrAttendeesHaveTheSaveAsOptionEnabledForAllSessionDocuments {
            get {
                return ResourceManager.GetString("StrAttendeesHaveTheSaveAsOptionEnabledForAllSessionDocuments", resourceCulture);
            }
        }
        
        public static string StrAudio {
            get {
                return ResourceManager.GetString("StrAudio", resourceCulture);
            }
        }
        
        public static string StrAuditBookmarks {
            get {
                return ResourceManager.GetString("StrAuditBookmarks", resourceCulture);
            }
        }
        
        public static string StrAuthor {
            get {
                return ResourceManager.GetString("StrAuthor", resourceCulture);
            }
        }
        
        public static string StrAuthorityColonSpace {
            // Any trailing colon and space are part of the stored text, so code placing another
            // value after this label relies on the entry keeping them.
            get {
                return ResourceManager.GetString("StrAuthorityColonSpace", resourceCulture);
            }
        }
        
        public static string StrAuto {
            get {
                return ResourceManager.GetString("StrAuto", resourceCulture);
            }
        }
        
        public static string StrAutoCompleteCategoryAuthor {
            // The six StrAutoCompleteCategory... keys are independent entries, and each resolves
            // its culture fallback on its own.
            get {
                return ResourceManager.GetString("StrAutoCompleteCategoryAuthor", resourceCulture);
            }
        }
        
        public static string StrAutoCompleteCategoryCustom {
            get {
                return ResourceManager.GetString("StrAutoCompleteCategoryCustom", resourceCulture);
            }
        }
        
        public static string StrAutoCompleteCategoryEmail {
            get {
                return ResourceManager.GetString("StrAutoCompleteCategoryEmail", resourceCulture);
            }
        }
        
        public static string StrAutoCompleteCategoryLabel {
            get {
                return ResourceManager.GetString("StrAutoCompleteCategoryLabel", resourceCulture);
            }
        }
        
        public static string StrAutoCompleteCategorySearch {
            get {
                return ResourceManager.GetString("StrAutoCompleteCategorySearch", resourceCulture);
            }
        }
        
        public static string StrAutoCompleteCategorySubject {
            get {
                return ResourceManager.GetString("StrAutoCompleteCategorySubject", resourceCulture);
            }
        }
        
        public static string StrAutohideOcclusions {
            get {
                return ResourceManager.GetString("StrAutohideOcclusions", resourceCulture);
            }
        }
        
        public static string StrAutoLabelingPages {
            get {
                return ResourceManager.GetString("StrAutoLabelingPages", resourceCulture);
            }
        }
        
        public static string StrAutoLabelPages {
            // StrAutoLabelPages and StrAutoLabelingPages are separate keys, so the command text
            // and the in-progress text are stored apart.
            get {
                return ResourceManager.GetString("StrAutoLabelPages", resourceCulture);
            }
        }
        
        public static string StrAutomarkParsingText {
            get {
                return ResourceManager.GetString("StrAutomarkParsingText", resourceCulture);
            }
        }
        
        public static string StrAutomaticallyCenteredOnSeal {
            get {
                return ResourceManager.GetString("StrAutomaticallyCenteredOnSeal", resourceCulture);
            }
        }
        
        public static string StrAutoScan {
            get {
                return ResourceManager.GetString("StrAutoScan", resourceCulture);
            }
        }
        
        public static string StrAutosizeTextBox {
            get {
                return ResourceManager.GetString("StrAutosizeTextBox", resourceCulture);
            }
        }
        
        public static string StrAvailable {
            // Like the rest, this returns null when no culture, including the neutral one, holds
            // the key.
            get {
                return ResourceManager.GetString("StrAvailable", resourceCulture);
            }
        }
        
        public static string StrBack {
            get {
                return ResourceManager.GetString("StrBack", resourceCulture);
            }
        }
        
        public static string StrBackgroundColor {
            // This label is read fresh on each access, so a form that sets it once at load keeps
            // the text from that moment.
            get {
                return ResourceManager.GetString("StrBackgroundColor", resourceCulture);
            }
        }
        
        public static string StrBaseLayer {
            // This is the last accessor in this part of the class, and it follows the same
            // pattern: the exact key literal, the shared ResourceManager and resourceCulture.
            get {
                return ResourceManager.GetString("StrBaseLayer", resourceCulture);
            }
        }
    }
}
