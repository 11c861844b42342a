/*
 * Exposes localized text as static read-only properties that look up their strings when they are
 * read. Each getter calls the class's ResourceManager.GetString with a key spelled exactly like
 * the property name and with the shared resourceCulture value. The getters store nothing, so every
 * read repeats the lookup and returns text for whatever culture applies at that moment.
 * ResourceManager and resourceCulture are the only state these properties share, so whatever
 * resourceCulture holds when a property is read decides the language of all of them together.
 * Resources is partial, so these properties join the other members of the class in this namespace
 * to form one type.
 */
namespace Mirilix.Core.Localization.Properties.Translated {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public partial class Resources {

        /// <summary>
        /// The property and its resource entry are linked only by the string literal passed to
        /// GetString. Renaming the property while keeping the literal leaves the lookup working.
        /// Editing the literal makes the getter read a different entry, or return null if no entry
        /// has that key.
        /// </summary>
        public static string StrAllMatchlinesWithinSpaceMustHaveUniqueNames {
            get {
                // GetString runs on every read and nothing is cached in this getter. A caller that
                // kept an earlier result keeps the older language until it reads the property
                // again, even after the culture has changed.
                return ResourceManager.GetString("StrAllMatchlinesWithinSpaceMustHaveUniqueNames", resourceCulture);
            }
        }

        /// <summary>
        /// When resourceCulture is null, GetString uses the current thread's UI culture. For
        /// example, with that culture set to fr-CA, the lookup for StrEditServerProfile tries
        /// fr-CA, then fr, then the neutral resources, and returns the first match.
        /// </summary>
        public static string StrEditServerProfile {
            get {
                return ResourceManager.GetString("StrEditServerProfile", resourceCulture);
            }
        }

        public static string StrEditSlope {
            get {
                // If no culture along the fallback chain defines this key, including the neutral
                // resources, GetString returns null instead of throwing. Code that formats,
                // concatenates or measures the result has to cope with a null string.
                return ResourceManager.GetString("StrEditSlope", resourceCulture);
            }
        }

        public static string StrEditSpace {
            get {
                return ResourceManager.GetString("StrEditSpace", resourceCulture);
            }
        }

        public static string StrEditSpaceName {
            // With the default ResourceManager settings, key matching is case-sensitive. An entry
            // stored under a differently cased spelling of StrEditSpaceName would not match, and
            // the property would come back null.
            get {
                return ResourceManager.GetString("StrEditSpaceName", resourceCulture);
            }
        }

        public static string StrEditStamp {
            get {
                // If the entry under this key holds an object that is not a string, such as an
                // image, GetString throws InvalidOperationException rather than converting it. The
                // value stored for StrEditStamp must therefore be text.
                return ResourceManager.GetString("StrEditStamp", resourceCulture);
            }
        }

        public static string StrEditStampDots {
            get {
                // If no usable resources can be found at all, not even for the neutral culture,
                // GetString raises MissingManifestResourceException. That exception propagates out
                // of this getter to whatever code read the property.
                return ResourceManager.GetString("StrEditStampDots", resourceCulture);
            }
        }

        public static string StrEditStampProperties {
            get {
                return ResourceManager.GetString("StrEditStampProperties", resourceCulture);
            }
        }

        /// <summary>
        /// Being static, the property needs no Resources instance, and every reader shares one
        /// ResourceManager and one resourceCulture. When resourceCulture is null, two threads whose
        /// UI cultures differ get different text from the same property at the same moment.
        /// </summary>
        public static string StrEditStructure {
            get {
                return ResourceManager.GetString("StrEditStructure", resourceCulture);
            }
        }

        public static string StrEditSubject {
            get {
                return ResourceManager.GetString("StrEditSubject", resourceCulture);
            }
        }

        public static string StrEditTag {
            get {
                return ResourceManager.GetString("StrEditTag", resourceCulture);
            }
        }

        public static string StrEditTagValuesHere {
            get {
                return ResourceManager.GetString("StrEditTagValuesHere", resourceCulture);
            }
        }

        /// <summary>
        /// Resources is partial, so the name StrEditText must be unique across every part of the
        /// class. A second declaration with this name in any part is a compile-time error, not a
        /// runtime conflict.
        /// </summary>
        public static string StrEditText {
            get {
                return ResourceManager.GetString("StrEditText", resourceCulture);
            }
        }

        public static string StrEditViewport {
            get {
                return ResourceManager.GetString("StrEditViewport", resourceCulture);
            }
        }

        public static string StrEditViews {
            // Fallback works per entry, not per file. If German resources exist but lack
            // StrEditViews while the neutral resources have it, a German UI culture gets the
            // neutral text here and translated text from its neighbours.
            get {
                return ResourceManager.GetString("StrEditViews", resourceCulture);
            }
        }

        public static string StrEditWebFavorites {
            get {
                return ResourceManager.GetString("StrEditWebFavorites", resourceCulture);
            }
        }

        /// <summary>
        /// StrEditWebFavorites and StrEditWebFavoritesEllipsis are looked up independently. A
        /// translation can define one and not the other, so one may show translated text while the
        /// other falls back to neutral text.
        /// </summary>
        public static string StrEditWebFavoritesEllipsis {
            get {
                return ResourceManager.GetString("StrEditWebFavoritesEllipsis", resourceCulture);
            }
        }

        public static string StrEditX {
            get {
                return ResourceManager.GetString("StrEditX", resourceCulture);
            }
        }

        public static string StrElement {
            get {
                return ResourceManager.GetString("StrElement", resourceCulture);
            }
        }

        public static string StrElements {
            get {
                return ResourceManager.GetString("StrElements", resourceCulture);
            }
        }

        public static string StrEllipse {
            get {
                return ResourceManager.GetString("StrEllipse", resourceCulture);
            }
        }

        public static string StrEllipseCutout {
            get {
                return ResourceManager.GetString("StrEllipseCutout", resourceCulture);
            }
        }

        public static string StrEllipseModeColon {
            get {
                return ResourceManager.GetString("StrEllipseModeColon", resourceCulture);
            }
        }

        public static string StrEllipseProperties {
            get {
                return ResourceManager.GetString("StrEllipseProperties", resourceCulture);
            }
        }

        /// <summary>
        /// A new property like this one needs a matching entry in the neutral resources. If the
        /// entry exists only in a translation, readers under every other culture fall through the
        /// chain and receive null.
        /// </summary>
        public static string StrEllipseSketchToScaleProperties {
            get {
                return ResourceManager.GetString("StrEllipseSketchToScaleProperties", resourceCulture);
            }
        }

        public static string StrEmail {
            get {
                return ResourceManager.GetString("StrEmail", resourceCulture);
            }
        }

        /// <summary>
        /// The key is "StrEmail3" in full, and the digit is part of it. Lookup does not relate it
        /// to StrEmail above. Each resolves its own entry, so editing one entry's text leaves the
        /// other unchanged.
        /// </summary>
        public static string StrEmail3 {
            get {
                return ResourceManager.GetString("StrEmail3", resourceCulture);
            }
        }

        public static string StrEmailAddress {
            get {
                return ResourceManager.GetString("StrEmailAddress", resourceCulture);
            }
        }

        public static string StrEmailAddressColon {
            get {
                return ResourceManager.GetString("StrEmailAddressColon", resourceCulture);
            }
        }

        public static string StrEmailColon {
            get {
                return ResourceManager.GetString("StrEmailColon", resourceCulture);
            }
        }

        public static string StrEmailConfiguration {
            get {
                return ResourceManager.GetString("StrEmailConfiguration", resourceCulture);
            }
        }

        public static string StrEmailConfirmation {
            get {
                return ResourceManager.GetString("StrEmailConfirmation", resourceCulture);
            }
        }

        /// <summary>
        /// The string comes back exactly as stored, with no trimming, escaping or substitution. Any
        /// placeholders or markup in the translated text reach the caller unchanged, and the caller
        /// is responsible for filling or rendering them.
        /// </summary>
        public static string StrEmailForResetPassword {
            get {
                return ResourceManager.GetString("StrEmailForResetPassword", resourceCulture);
            }
        }

        public static string StrEmailLog {
            get {
                return ResourceManager.GetString("StrEmailLog", resourceCulture);
            }
        }

        public static string StrEmailLogsToSupport {
            get {
                return ResourceManager.GetString("StrEmailLogsToSupport", resourceCulture);
            }
        }

        public static string StrEmailManager {
            get {
                return ResourceManager.GetString("StrEmailManager", resourceCulture);
            }
        }

        /// <summary>
        /// A non-null resourceCulture takes precedence over the thread's UI culture for this
        /// property and every other one in the class. Setting it to German makes StrEmailNotFound
        /// return German text even on a thread whose UI culture is English.
        /// </summary>
        public static string StrEmailNotFound {
            get {
                return ResourceManager.GetString("StrEmailNotFound", resourceCulture);
            }
        }

        public static string StrEmailNotMatch {
            get {
                return ResourceManager.GetString("StrEmailNotMatch", resourceCulture);
            }
        }

        public static string StrEmailOrDomainUsername {
            get {
                return ResourceManager.GetString("StrEmailOrDomainUsername", resourceCulture);
            }
        }

        public static string StrEmailReminder {
            get {
                return ResourceManager.GetString("StrEmailReminder", resourceCulture);
            }
        }

        /// <summary>
        /// Paired texts such as StrEmailReminder and StrEmailReminderToJoin are read separately. If
        /// the culture changes between the two reads, the pair can come from different languages.
        /// </summary>
        public static string StrEmailReminderToJoin {
            get {
                return ResourceManager.GetString("StrEmailReminderToJoin", resourceCulture);
            }
        }

        public static string StrEmailTemplates {
            get {
                return ResourceManager.GetString("StrEmailTemplates", resourceCulture);
            }
        }

        public static string StrEmailTemplatesColon {
            get {
                return ResourceManager.GetString("StrEmailTemplatesColon", resourceCulture);
            }
        }

        public static string StrEmailTemplatesEllipsis {
            get {
                return ResourceManager.GetString("StrEmailTemplatesEllipsis", resourceCulture);
            }
        }

        public static string StrEmailTheCertificate {
            get {
                return ResourceManager.GetString("StrEmailTheCertificate", resourceCulture);
            }
        }

        public static string StrEmailWithDash {
            get {
                return ResourceManager.GetString("StrEmailWithDash", resourceCulture);
            }
        }

        public static string StrEmbed {
            get {
                return ResourceManager.GetString("StrEmbed", resourceCulture);
            }
        }

        /// <summary>
        /// The literal is passed as it is, with no culture code added to or removed from the key.
        /// Culture selection happens only through the second argument.
        /// </summary>
        public static string StrEmbedded {
            get {
                return ResourceManager.GetString("StrEmbedded", resourceCulture);
            }
        }

        public static string StrEmbeddedFilesColon {
            get {
                return ResourceManager.GetString("StrEmbeddedFilesColon", resourceCulture);
            }
        }

        public static string StrEmbedFile {
            get {
                return ResourceManager.GetString("StrEmbedFile", resourceCulture);
            }
        }

        public static string StrEmbedFonts {
            get {
                return ResourceManager.GetString("StrEmbedFonts", resourceCulture);
            }
        }

        public static string StrEmbedSolidWorksModel {
            get {
                return ResourceManager.GetString("StrEmbedSolidWorksModel", resourceCulture);
            }
        }

        public static string StrEmpty {
            get {
                return ResourceManager.GetString("StrEmpty", resourceCulture);
            }
        }

        /// <summary>
        /// StrEnable and StrEnabled differ by one letter but are unrelated keys. Swapping the two
        /// literals would silently show the other entry's text, and no error would be raised.
        /// </summary>
        public static string StrEnable {
            get {
                return ResourceManager.GetString("StrEnable", resourceCulture);
            }
        }

        public static string StrEnable3DContentRendering {
            get {
                return ResourceManager.GetString("StrEnable3DContentRendering", resourceCulture);
            }
        }

        public static string StrEnable3DMouse {
            get {
                return ResourceManager.GetString("StrEnable3DMouse", resourceCulture);
            }
        }

        public static string StrEnableAccessMenusViaKeyboardAccelerators {
            get {
                return ResourceManager.GetString("StrEnableAccessMenusViaKeyboardAccelerators", resourceCulture);
            }
        }

        public static string StrEnableAutoComplete {
            get {
                return ResourceManager.GetString("StrEnableAutoComplete", resourceCulture);
            }
        }

        public static string StrEnableBacksideLighting {
            get {
                return ResourceManager.GetString("StrEnableBacksideLighting", resourceCulture);
            }
        }

        public static string StrEnableBatchCheckinWhenClosingSets {
            get {
                return ResourceManager.GetString("StrEnableBatchCheckinWhenClosingSets", resourceCulture);
            }
        }

        /// <summary>
        /// The trailing digit makes this a separate key from StrEnableBatchCheckinWhenClosingSets.
        /// The two entries can hold different text in any culture, and changing one does not change
        /// what the other returns.
        /// </summary>
        public static string StrEnableBatchCheckinWhenClosingSets1 {
            get {
                return ResourceManager.GetString("StrEnableBatchCheckinWhenClosingSets1", resourceCulture);
            }
        }

        public static string StrEnableBookmarks {
            get {
                return ResourceManager.GetString("StrEnableBookmarks", resourceCulture);
            }
        }

        public static string StrEnabled {
            get {
                return ResourceManager.GetString("StrEnabled", resourceCulture);
            }
        }

        public static string StrEnableDocumentRecovery {
            get {
                return ResourceManager.GetString("StrEnableDocumentRecovery", resourceCulture);
            }
        }

        public static string StrEnableDoubleSidedRendering {
            get {
                return ResourceManager.GetString("StrEnableDoubleSidedRendering", resourceCulture);
            }
        }

        /// <summary>
        /// Every getter here uses the two-argument GetString overload. Switching to the
        /// one-argument overload would ignore resourceCulture and use only the thread's UI culture,
        /// so a culture set through resourceCulture would no longer apply.
        /// </summary>
        public static string StrEnableFlashingEffectOnStudioAlerts {
            get {
                return ResourceManager.GetString("StrEnableFlashingEffectOnStudioAlerts", resourceCulture);
            }
        }

        public static string StrEnableFlashingOnSessionAlerts {
            get {
                return ResourceManager.GetString("StrEnableFlashingOnSessionAlerts", resourceCulture);
            }
        }

        public static string StrEnableGlobalBookmarkOptions {
            get {
                return ResourceManager.GetString("StrEnableGlobalBookmarkOptions", resourceCulture);
            }
        }

        public static string StrEnableGlobalSettings {
            get {
                return ResourceManager.GetString("StrEnableGlobalSettings", resourceCulture);
            }
        }

        public static string StrEnableHorizontalMouseWheel {
            get {
                return ResourceManager.GetString("StrEnableHorizontalMouseWheel", resourceCulture);
            }
        }

        public static string StrEnableHorizontalScrollbar {
            get {
                return ResourceManager.GetString("StrEnableHorizontalScrollbar", resourceCulture);
            }
        }

        public static string StrEnableJavaScript {
            get {
                return ResourceManager.GetString("StrEnableJavaScript", resourceCulture);
            }
        }

        /// <summary>
        /// Declaration order has no effect on lookup, because each key is resolved by name. A new
        /// property can go anywhere in the class without changing what its neighbours return.
        /// </summary>
        public static string StrEnablePermissionsLimitPrintingAndEditing {
            get {
                return ResourceManager.GetString("StrEnablePermissionsLimitPrintingAndEditing", resourceCulture);
            }
        }

        public static string StrEnablePressureSensitivity {
            get {
                return ResourceManager.GetString("StrEnablePressureSensitivity", resourceCulture);
            }
        }

        public static string StrEnableRecentFiles {
            get {
                return ResourceManager.GetString("StrEnableRecentFiles", resourceCulture);
            }
        }

        /// <summary>
        /// Each read performs a keyed lookup, and ResourceManager keeps loaded resource sets
        /// cached, so the assembly is not read again every time. Code that reads this property in a
        /// tight loop can keep the result in a local variable, at the cost of not following later
        /// culture changes.
        /// </summary>
        public static string StrEnableRenderPreviewWhenPanning {
            get {
                return ResourceManager.GetString("StrEnableRenderPreviewWhenPanning", resourceCulture);
            }
        }

        public static string StrEnableRightClickLassoWhileInking {
            get {
                return ResourceManager.GetString("StrEnableRightClickLassoWhileInking", resourceCulture);
            }
        }

        public static string StrEnableSingleKeyShortcuts {
            get {
                return ResourceManager.GetString("StrEnableSingleKeyShortcuts", resourceCulture);
            }
        }

        public static string StrEnableSingleKeyShortcutsWithFormFields {
            get {
                return ResourceManager.GetString("StrEnableSingleKeyShortcutsWithFormFields", resourceCulture);
            }
        }

        /// <summary>
        /// If resourceCulture is the invariant culture, only the neutral resources are consulted
        /// for StrEnableSpellCheck. Translated entries for it are then skipped regardless of the
        /// thread's UI culture.
        /// </summary>
        public static string StrEnableSpellCheck {
            get {
                return ResourceManager.GetString("StrEnableSpellCheck", resourceCulture);
            }
        }

        public static string StrEnableTabletZoomFeature {
            get {
                return ResourceManager.GetString("StrEnableTabletZoomFeature", resourceCulture);
            }
        }

        public static string StrEnableTextHighlighting {
            get {
                return ResourceManager.GetString("StrEnableTextHighlighting", resourceCulture);
            }
        }

        public static string StrEnableVerticalScrollbar {
            get {
                return ResourceManager.GetString("StrEnableVerticalScrollbar", resourceCulture);
            }
        }

        public static string StrEnableViewTransitions {
            get {
                return ResourceManager.GetString("StrEnableViewTransitions", resourceCulture);
            }
        }

        public static string StrEncoding {
            get {
                return ResourceManager.GetString("StrEncoding", resourceCulture);
            }
        }

        public static string StrEncodingColon {
            get {
                return ResourceManager.GetString("StrEncodingColon", resourceCulture);
            }
        }

        public static string StrEncryptionColon {
            get {
                return ResourceManager.GetString("StrEncryptionColon", resourceCulture);
            }
        }

        public static string StrEnd {
            get {
                return ResourceManager.GetString("StrEnd", resourceCulture);
            }
        }

        public static string StrEndColon {
            get {
                return ResourceManager.GetString("StrEndColon", resourceCulture);
            }
        }

        public static string StrEndLine {
            get {
                return ResourceManager.GetString("StrEndLine", resourceCulture);
            }
        }

        public static string StrEndSize {
            get {
                return ResourceManager.GetString("StrEndSize", resourceCulture);
            }
        }

        /// <summary>
        /// This entry is resolved through the active culture like every other one. Nothing in the
        /// getter ties the returned text to a particular language.
        /// </summary>
        public static string StrEnglish {
            get {
                return ResourceManager.GetString("StrEnglish", resourceCulture);
            }
        }

        public static string StrEnhanceThinLines {
            get {
                return ResourceManager.GetString("StrEnhanceThinLines", resourceCulture);
            }
        }

        public static string StrEnter {
            get {
                return ResourceManager.GetString("StrEnter", resourceCulture);
            }
        }

        public static string StrEnterAMasterPassword {
            get {
                return ResourceManager.GetString("StrEnterAMasterPassword", resourceCulture);
            }
        }

        public static string StrEnterAURLForTheLinkColon {
            get {
                return ResourceManager.GetString("StrEnterAURLForTheLinkColon", resourceCulture);
            }
        }

        public static string StrEnterAUserPassword {
            get {
                return ResourceManager.GetString("StrEnterAUserPassword", resourceCulture);
            }
        }

        public static string StrEnterDistanceOnDrawingBetweenTwoPoints {
            get {
                return ResourceManager.GetString("StrEnterDistanceOnDrawingBetweenTwoPoints", resourceCulture);
            }
        }

        public static string StrEnterEmailAddress {
            get {
                return ResourceManager.GetString("StrEnterEmailAddress", resourceCulture);
            }
        }

        public static string StrEnterFullScreen {
            get {
                return ResourceManager.GetString("StrEnterFullScreen", resourceCulture);
            }
        }

        /// <summary>
        /// For a neutral culture such as es, with no region, the chain is shorter: es first, then
        /// the neutral resources. A missing Spanish entry for StrEnterGroupName therefore yields
        /// the neutral text.
        /// </summary>
        public static string StrEnterGroupName {
            get {
                return ResourceManager.GetString("StrEnterGroupName", resourceCulture);
            }
        }

        public static string StrEnterInviteesEmail {
            get {
                return ResourceManager.GetString("StrEnterInviteesEmail", resourceCulture);
            }
        }

        public static string StrEnterKnownLengthCorrespondingToMeasuredDistance {
            get {
                return ResourceManager.GetString("StrEnterKnownLengthCorrespondingToMeasuredDistance", resourceCulture);
            }
        }

        public static string StrEnterLayerName {
            get {
                return ResourceManager.GetString("StrEnterLayerName", resourceCulture);
            }
        }

        public static string StrEnterMeasurementBetweenTheTwoPoints {
            get {
                return ResourceManager.GetString("StrEnterMeasurementBetweenTheTwoPoints", resourceCulture);
            }
        }

        public static string StrEnterModel {
            get {
                return ResourceManager.GetString("StrEnterModel", resourceCulture);
            }
        }

        public static string StrEnterName {
            get {
                return ResourceManager.GetString("StrEnterName", resourceCulture);
            }
        }

        public static string StrEnterNameForSession {
            get {
                return ResourceManager.GetString("StrEnterNameForSession", resourceCulture);
            }
        }

        public static string StrEnterNameForViewport {
            get {
                return ResourceManager.GetString("StrEnterNameForViewport", resourceCulture);
            }
        }

        public static string StrEnterNameOfNewPinnedCategory {
            get {
                return ResourceManager.GetString("StrEnterNameOfNewPinnedCategory", resourceCulture);
            }
        }

        public static string StrEnterNewDescription {
            get {
                return ResourceManager.GetString("StrEnterNewDescription", resourceCulture);
            }
        }

        public static string StrEnterNewFolderName {
            get {
                return ResourceManager.GetString("StrEnterNewFolderName", resourceCulture);
            }
        }

        public static string StrEnterNewFolderNameAs {
            get {
                return ResourceManager.GetString("StrEnterNewFolderNameAs", resourceCulture);
            }
        }

        public static string StrEnterOwnerPasswordToChangeSecurity {
            get {
                return ResourceManager.GetString("StrEnterOwnerPasswordToChangeSecurity", resourceCulture);
            }
        }

        /// <summary>
        /// The result depends only on the resources and the culture. No document, selection or
        /// application state affects what StrEnterPageRange returns.
        /// </summary>
        public static string StrEnterPageRange {
            get {
                return ResourceManager.GetString("StrEnterPageRange", resourceCulture);
            }
        }

        public static string StrEnterPassword {
            get {
                return ResourceManager.GetString("StrEnterPassword", resourceCulture);
            }
        }

        /// <summary>
        /// StrEnterPassword, StrEnterPassword1, StrEnterPasswordColon and StrEnterPasswords are
        /// four independent keys. Each can be missing or translated on its own, so they can differ
        /// in language when translations are incomplete.
        /// </summary>
        public static string StrEnterPassword1 {
            get {
                return ResourceManager.GetString("StrEnterPassword1", resourceCulture);
            }
        }

        public static string StrEnterPasswordColon {
            get {
                return ResourceManager.GetString("StrEnterPasswordColon", resourceCulture);
            }
        }

        public static string StrEnterPasswords {
            get {
                return ResourceManager.GetString("StrEnterPasswords", resourceCulture);
            }
        }

        public static string StrEnterProjectName {
            get {
                return ResourceManager.GetString("StrEnterProjectName", resourceCulture);
            }
        }

        public static string StrEnterReplyTextForTheSelectedMarkup {
            get {
                return ResourceManager.GetString("StrEnterReplyTextForTheSelectedMarkup", resourceCulture);
            }
        }

        public static string StrEnterSessionID {
            get {
                return ResourceManager.GetString("StrEnterSessionID", resourceCulture);
            }
        }

        public static string StrEnterTemplateName {
            get {
                return ResourceManager.GetString("StrEnterTemplateName", resourceCulture);
            }
        }

        /// <summary>
        /// Both the name and the literal would have to change together for a caller switching from
        /// StrEnterValidHeight to a new key. Changing only the property name breaks callers at
        /// compile time, while changing only the literal breaks the text at runtime.
        /// </summary>
        public static string StrEnterValidHeight {
            get {
                return ResourceManager.GetString("StrEnterValidHeight", resourceCulture);
            }
        }

        public static string StrEnterValidLayerName {
            get {
                return ResourceManager.GetString("StrEnterValidLayerName", resourceCulture);
            }
        }

        public static string StrEnterValidPageCount {
            get {
                return ResourceManager.GetString("StrEnterValidPageCount", resourceCulture);
            }
        }

        public static string StrEnterValidWidth {
            get {
                return ResourceManager.GetString("StrEnterValidWidth", resourceCulture);
            }
        }

        public static string StrEnterYourEmail {
            get {
                return ResourceManager.GetString("StrEnterYourEmail", resourceCulture);
            }
        }

        public static string StrEntireWorkbook {
            get {
                return ResourceManager.GetString("StrEntireWorkbook", resourceCulture);
            }
        }

        public static string StrEntitlementMissing360ImageCaptureHeader {
            get {
                return ResourceManager.GetString("StrEntitlementMissing360ImageCaptureHeader", resourceCulture);
            }
        }

        /// <summary>
        /// A header and message meant to be shown together are read at different times. For
        /// example, if the header is read under fr and the culture switches to de before this
        /// getter runs, the message comes back German while the header stays French.
        /// </summary>
        public static string StrEntitlementMissing360ImageCaptureMessage {
            get {
                return ResourceManager.GetString("StrEntitlementMissing360ImageCaptureMessage", resourceCulture);
            }
        }

        public static string StrEntitlementMissing3DViews {
            get {
                return ResourceManager.GetString("StrEntitlementMissing3DViews", resourceCulture);
            }
        }

        public static string StrEntitlementMissingTitleFeatureUnavailable {
            get {
                return ResourceManager.GetString("StrEntitlementMissingTitleFeatureUnavailable", resourceCulture);
            }
        }

        public static string StrEntries {
            get {
                return ResourceManager.GetString("StrEntries", resourceCulture);
            }
        }

        public static string StrEntriesColon {
            get {
                return ResourceManager.GetString("StrEntriesColon", resourceCulture);
            }
        }

        public static string StrEntry {
            get {
                return ResourceManager.GetString("StrEntry", resourceCulture);
            }
        }

        public static string StrEntryType {
            get {
                return ResourceManager.GetString("StrEntryType", resourceCulture);
            }
        }

        public static string StrEquivalentQueriesScheduled {
            get {
                return ResourceManager.GetString("StrEquivalentQueriesScheduled", resourceCulture);
            }
        }

        public static string StrErase {
            get {
                return ResourceManager.GetString("StrErase", resourceCulture);
            }
        }

        public static string StrEraseContent {
            get {
                return ResourceManager.GetString("StrEraseContent", resourceCulture);
            }
        }

        public static string StrErasingContent {
            get {
                return ResourceManager.GetString("StrErasingContent", resourceCulture);
            }
        }

        public static string StrErrBadRexSpaces {
            get {
                return ResourceManager.GetString("StrErrBadRexSpaces", resourceCulture);
            }
        }

        public static string StrErrCannotPostComments {
            get {
                return ResourceManager.GetString("StrErrCannotPostComments", resourceCulture);
            }
        }

        public static string StrErrCaptionCritical {
            get {
                return ResourceManager.GetString("StrErrCaptionCritical", resourceCulture);
            }
        }

        /// <summary>
        /// Properties such as the error captions are likely read while an error is being reported.
        /// If the resources themselves cannot be found, the read throws
        /// MissingManifestResourceException, and that exception replaces the caption text in the
        /// reporting code.
        /// </summary>
        public static string StrErrCaptionPrinter {
            get {
                return ResourceManager.GetString("StrErrCaptionPrinter", resourceCulture);
            }
        }

        public static string StrErrCaptionUnhandled {
            get {
                return ResourceManager.GetString("StrErrCaptionUnhandled", resourceCulture);
            }
        }

        public static string StrErrClearJobs {
            get {
                return ResourceManager.GetString("StrErrClearJobs", resourceCulture);
            }
        }

        public static string StrErrCombining {
            get {
                return ResourceManager.GetString("StrErrCombining", resourceCulture);
            }
        }

        public static string StrErrConfigure {
            get {
                return ResourceManager.GetString("StrErrConfigure", resourceCulture);
            }
        }

        public static string StrErrConverting {
            get {
                return ResourceManager.GetString("StrErrConverting", resourceCulture);
            }
        }

        public static string StrErrConvertingAfter {
            get {
                return ResourceManager.GetString("StrErrConvertingAfter", resourceCulture);
            }
        }

        public static string StrErrConvertingBefore {
            get {
                return ResourceManager.GetString("StrErrConvertingBefore", resourceCulture);
            }
        }

        /// <summary>
        /// A missing key produces null, not an exception. The error path that uses
        /// StrErrConvertingFileNotFound therefore gets a null string rather than a file-related
        /// exception when the entry is absent.
        /// </summary>
        public static string StrErrConvertingFileNotFound {
            get {
                return ResourceManager.GetString("StrErrConvertingFileNotFound", resourceCulture);
            }
        }

        public static string StrErrCreatingDirectory {
            get {
                return ResourceManager.GetString("StrErrCreatingDirectory", resourceCulture);
            }
        }

        public static string StrErrDeletingKnownPages {
            get {
                return ResourceManager.GetString("StrErrDeletingKnownPages", resourceCulture);
            }
        }

        public static string StrErrDeletingPages {
            get {
                return ResourceManager.GetString("StrErrDeletingPages", resourceCulture);
            }
        }

        public static string StrErrDirectoryCouldNotBeFound {
            get {
                return ResourceManager.GetString("StrErrDirectoryCouldNotBeFound", resourceCulture);
            }
        }

        public static string StrErrDirectoryNotRooted {
            get {
                return ResourceManager.GetString("StrErrDirectoryNotRooted", resourceCulture);
            }
        }

        public static string StrErrDirectoryWizard {
            get {
                return ResourceManager.GetString("StrErrDirectoryWizard", resourceCulture);
            }
        }

        public static string StrErrDirectoryWizardFailed {
            get {
                return ResourceManager.GetString("StrErrDirectoryWizardFailed", resourceCulture);
            }
        }

        public static string StrErrDocument1EqualsDocument2 {
            get {
                return ResourceManager.GetString("StrErrDocument1EqualsDocument2", resourceCulture);
            }
        }

        public static string StrErrDocument1IsNotSet {
            get {
                return ResourceManager.GetString("StrErrDocument1IsNotSet", resourceCulture);
            }
        }

        public static string StrErrDocument2IsNotSet {
            get {
                return ResourceManager.GetString("StrErrDocument2IsNotSet", resourceCulture);
            }
        }

        public static string StrErrDownloadingUpdate {
            get {
                return ResourceManager.GetString("StrErrDownloadingUpdate", resourceCulture);
            }
        }

        public static string StrErrDownloadingUpdateMsg {
            get {
                return ResourceManager.GetString("StrErrDownloadingUpdateMsg", resourceCulture);
            }
        }

        public static string StrErrDuplicateStapler {
            get {
                return ResourceManager.GetString("StrErrDuplicateStapler", resourceCulture);
            }
        }

        public static string StrErrDWFViewerNotAvailable {
            get {
                return ResourceManager.GetString("StrErrDWFViewerNotAvailable", resourceCulture);
            }
        }

        public static string StrErrDwgDwf {
            get {
                return ResourceManager.GetString("StrErrDwgDwf", resourceCulture);
            }
        }

        /// <summary>
        /// The key is matched against entry names only, never against entry values. Two entries
        /// with identical translated text remain separate keys, and each property keeps returning
        /// its own entry.
        /// </summary>
        public static string StrErrEmptyFile {
            get {
                return ResourceManager.GetString("StrErrEmptyFile", resourceCulture);
            }
        }

        public static string StrErrEnterFilename {
            get {
                return ResourceManager.GetString("StrErrEnterFilename", resourceCulture);
            }
        }

        public static string StrErrEnterFiletype {
            get {
                return ResourceManager.GetString("StrErrEnterFiletype", resourceCulture);
            }
        }

        public static string StrErrFileIsOpen {
            get {
                return ResourceManager.GetString("StrErrFileIsOpen", resourceCulture);
            }
        }

        public static string StrErrFileIsReadOnly {
            get {
                return ResourceManager.GetString("StrErrFileIsReadOnly", resourceCulture);
            }
        }

        public static string StrErrGeneric {
            get {
                return ResourceManager.GetString("StrErrGeneric", resourceCulture);
            }
        }

        public static string StrErrGenericContinue {
            get {
                return ResourceManager.GetString("StrErrGenericContinue", resourceCulture);
            }
        }

        public static string StrErrInputFileMissing {
            get {
                return ResourceManager.GetString("StrErrInputFileMissing", resourceCulture);
            }
        }

        public static string StrErrInsertBlankPage {
            get {
                return ResourceManager.GetString("StrErrInsertBlankPage", resourceCulture);
            }
        }

        public static string StrErrInvalidFileTypes {
            get {
                return ResourceManager.GetString("StrErrInvalidFileTypes", resourceCulture);
            }
        }

        public static string StrErrInvalidPath {
            get {
                return ResourceManager.GetString("StrErrInvalidPath", resourceCulture);
            }
        }

        public static string StrErrMain {
            get {
                return ResourceManager.GetString("StrErrMain", resourceCulture);
            }
        }

        public static string StrErrMsgUnableToPlaceStampFile {
            get {
                return ResourceManager.GetString("StrErrMsgUnableToPlaceStampFile", resourceCulture);
            }
        }

        public static string StrErrNoDocumentsToOverlay {
            get {
                return ResourceManager.GetString("StrErrNoDocumentsToOverlay", resourceCulture);
            }
        }

        public static string StrErrNoPagesToRedact {
            get {
                return ResourceManager.GetString("StrErrNoPagesToRedact", resourceCulture);
            }
        }

        public static string StrErrNoPagesToSummarize {
            get {
                return ResourceManager.GetString("StrErrNoPagesToSummarize", resourceCulture);
            }
        }

        public static string StrErrOnlyOneDocumentSelectedForOverlay {
            get {
                return ResourceManager.GetString("StrErrOnlyOneDocumentSelectedForOverlay", resourceCulture);
            }
        }

        public static string StrErrOnlyOneProjectWiseVersionCanBeUsed {
            get {
                return ResourceManager.GetString("StrErrOnlyOneProjectWiseVersionCanBeUsed", resourceCulture);
            }
        }

        public static string StrErrOpeningFile {
            get {
                return ResourceManager.GetString("StrErrOpeningFile", resourceCulture);
            }
        }

        public static string StrErrOpenJobs {
            get {
                return ResourceManager.GetString("StrErrOpenJobs", resourceCulture);
            }
        }

        /// <summary>
        /// The key here starts with a lowercase s, and default lookup is case-sensitive. Only an
        /// entry named exactly "strError" satisfies it; an entry spelled "StrError" would leave
        /// this property returning null.
        /// </summary>
        public static string strError {
            get {
                return ResourceManager.GetString("strError", resourceCulture);
            }
        }

        public static string StrErrorAddingHatchset {
            get {
                return ResourceManager.GetString("StrErrorAddingHatchset", resourceCulture);
            }
        }

        public static string StrErrorAddingStructure {
            get {
                return ResourceManager.GetString("StrErrorAddingStructure", resourceCulture);
            }
        }

        public static string StrErrorAddingToolset {
            get {
                return ResourceManager.GetString("StrErrorAddingToolset", resourceCulture);
            }
        }

        public static string StrErrorCanNotAddAToolsetNamed {
            get {
                return ResourceManager.GetString("StrErrorCanNotAddAToolsetNamed", resourceCulture);
            }
        }

        /// <summary>
        /// StrErrorCaptionColumnCalculationOrder and StrErrorColumnCalculationOrder are distinct
        /// entries read by separate calls. A translation may cover one and not the other.
        /// </summary>
        public static string StrErrorCaptionColumnCalculationOrder {
            get {
                return ResourceManager.GetString("StrErrorCaptionColumnCalculationOrder", resourceCulture);
            }
        }

        public static string StrErrorColumnCalculationOrder {
            get {
                return ResourceManager.GetString("StrErrorColumnCalculationOrder", resourceCulture);
            }
        }

        public static string StrErrorCreateImagePageSizeTooLarge {
            get {
                return ResourceManager.GetString("StrErrorCreateImagePageSizeTooLarge", resourceCulture);
            }
        }

        public static string StrErrorDeployingDefaults {
            get {
                return ResourceManager.GetString("StrErrorDeployingDefaults", resourceCulture);
            }
        }

        public static string StrErrorDeplpyingProfiles {
            get {
                return ResourceManager.GetString("StrErrorDeplpyingProfiles", resourceCulture);
            }
        }

        public static string StrErrorEditingProfile {
            get {
                return ResourceManager.GetString("StrErrorEditingProfile", resourceCulture);
            }
        }

        public static string StrErrorExpiredContent {
            get {
                return ResourceManager.GetString("StrErrorExpiredContent", resourceCulture);
            }
        }

        public static string StrErrorExportingHatchSet {
            get {
                return ResourceManager.GetString("StrErrorExportingHatchSet", resourceCulture);
            }
        }

        public static string StrErrorExportingProfile {
            get {
                return ResourceManager.GetString("StrErrorExportingProfile", resourceCulture);
            }
        }

        public static string StrErrorExportingShortcutTextFile {
            get {
                return ResourceManager.GetString("StrErrorExportingShortcutTextFile", resourceCulture);
            }
        }

        public static string StrErrorExportingStructure {
            get {
                return ResourceManager.GetString("StrErrorExportingStructure", resourceCulture);
            }
        }

        public static string StrErrorExportingToolSet {
            get {
                return ResourceManager.GetString("StrErrorExportingToolSet", resourceCulture);
            }
        }

        public static string StrErrorFileIsCurrentlyOpened {
            get {
                return ResourceManager.GetString("StrErrorFileIsCurrentlyOpened", resourceCulture);
            }
        }

        public static string StrErrorFileLockedByAnotherUser {
            get {
                return ResourceManager.GetString("StrErrorFileLockedByAnotherUser", resourceCulture);
            }
        }

        /// <summary>
        /// As with every getter here, the argument list is the key and resourceCulture, in that
        /// order. Reversing or omitting resourceCulture would change which culture applies to
        /// StrErrorFormatIndirectRefs.
        /// </summary>
        public static string StrErrorFormatIndirectRefs {
            get {
                return ResourceManager.GetString("StrErrorFormatIndirectRefs", resourceCulture);
            }
        }

        public static string StrErrorFormatingPageContents {
            get {
                return ResourceManager.GetString("StrErrorFormatingPageContents", resourceCulture);
            }
        }

        public static string StrErrorFormattingAnnotations {
            get {
                return ResourceManager.GetString("StrErrorFormattingAnnotations", resourceCulture);
            }
        }

        public static string StrErrorFormattingFileAttachments {
            get {
                return ResourceManager.GetString("StrErrorFormattingFileAttachments", resourceCulture);
            }
        }

        public static string StrErrorFormattingStreams {
            get {
                return ResourceManager.GetString("StrErrorFormattingStreams", resourceCulture);
            }
        }

        public static string StrErrorImportingHatchPattern {
            get {
                return ResourceManager.GetString("StrErrorImportingHatchPattern", resourceCulture);
            }
        }

        public static string StrErrorImportingHatchSet {
            get {
                return ResourceManager.GetString("StrErrorImportingHatchSet", resourceCulture);
            }
        }

        /// <summary>
        /// The property has only a getter, so its text cannot be changed by assignment. Different
        /// text for StrErrorImportingProfile has to come from the resource entries or from a
        /// different culture.
        /// </summary>
        public static string StrErrorImportingProfile {
            get {
                return ResourceManager.GetString("StrErrorImportingProfile", resourceCulture);
            }
        }
    }
}
