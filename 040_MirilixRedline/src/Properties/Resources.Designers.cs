/*
 * Exposes named resource entries as static read-only properties. String properties fetch text
 * through ResourceManager.GetString, and image properties fetch objects through
 * ResourceManager.GetObject and cast them to System.Drawing.Bitmap. Every getter passes the same
 * resourceCulture value, so changing that one value changes the culture for all lookups at once.
 * No getter stores a result or depends on another getter, so every read performs a fresh lookup
 * and the properties can be read in any order.
 */
namespace Mirilix.Redline.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    internal partial class Resources {
        
        /// <summary>
        /// The string properties all follow this pattern: the getter has no body beyond one
        /// GetString call, so the value comes from the resource entry and culture at the moment of
        /// the read, not from the time the class was first used.
        /// </summary>
        internal static string StrWelcomeProfilePowerDescription {
            get {
                // The string literal, not the property name, is the key that selects the entry.
                // Renaming the property alone leaves the lookup unchanged, while editing the
                // literal points the property at a different entry. For example, reading
                // StrWelcomeProfilePowerDescription asks GetString for the key
                // "StrWelcomeProfilePowerDescription" with resourceCulture.
                return ResourceManager.GetString("StrWelcomeProfilePowerDescription", resourceCulture);
            }
        }
        
        internal static string StrWelcomeProfileTablet {
            get {
                return ResourceManager.GetString("StrWelcomeProfileTablet", resourceCulture);
            }
        }
        
        internal static string StrWelcomeProfileTabletDescription {
            get {
                return ResourceManager.GetString("StrWelcomeProfileTabletDescription", resourceCulture);
            }
        }
        
        internal static string StrWelcomeProfileViewer {
            get {
                return ResourceManager.GetString("StrWelcomeProfileViewer", resourceCulture);
            }
        }
        
        internal static string StrWelcomeProfileViewerDescription {
            get {
                return ResourceManager.GetString("StrWelcomeProfileViewerDescription", resourceCulture);
            }
        }
        
        /// <summary>
        /// Keys here match their property names character for character. When adding an entry, keep
        /// the literal identical to the entry's name in the resource data so the lookup finds it.
        /// </summary>
        internal static string StrWidth {
            get {
                return ResourceManager.GetString("StrWidth", resourceCulture);
            }
        }
        
        internal static string StrWikipediaLink {
            get {
                return ResourceManager.GetString("StrWikipediaLink", resourceCulture);
            }
        }
        
        internal static string StrWindowsCertificateStore {
            get {
                return ResourceManager.GetString("StrWindowsCertificateStore", resourceCulture);
            }
        }
        
        internal static string StrWord {
            get {
                return ResourceManager.GetString("StrWord", resourceCulture);
            }
        }
        
        internal static string StrXMLSummary {
            get {
                return ResourceManager.GetString("StrXMLSummary", resourceCulture);
            }
        }
        
        internal static string StrYes {
            get {
                return ResourceManager.GetString("StrYes", resourceCulture);
            }
        }
        
        internal static string StrYesLower {
            get {
                return ResourceManager.GetString("StrYesLower", resourceCulture);
            }
        }
        
        internal static string StrYouCannotDeleteAllPages {
            get {
                return ResourceManager.GetString("StrYouCannotDeleteAllPages", resourceCulture);
            }
        }
        
        internal static string StrYouCurrentlyDoNotHaveAlockOn {
            get {
                return ResourceManager.GetString("StrYouCurrentlyDoNotHaveAlockOn", resourceCulture);
            }
        }
        
        /// <summary>
        /// This is the last string property before the image properties begin. Those use GetObject
        /// plus a cast instead of GetString.
        /// </summary>
        internal static string StrZoomRectangleMsg {
            get {
                return ResourceManager.GetString("StrZoomRectangleMsg", resourceCulture);
            }
        }
        
        /// <summary>
        /// The image properties all follow this pattern: the getter fetches the entry as object and
        /// casts it to Bitmap, so the property's static type is fixed by this code rather than by
        /// the stored data.
        /// </summary>
        internal static System.Drawing.Bitmap subscript {
            get {
                // The result is held in a local only long enough to cast it. Nothing is kept
                // between reads, so each access of subscript repeats the lookup.
                object obj = ResourceManager.GetObject("subscript", resourceCulture);
                // This is a reference-type cast, so a null lookup result passes through as a null
                // Bitmap. A stored object of any other type makes the cast throw
                // InvalidCastException at the point of the read.
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// This property differs from subscript only in the key "subscript_black". Which of the
        /// suffixed variants is shown is decided by whoever reads these properties, not here.
        /// </summary>
        internal static System.Drawing.Bitmap subscript_black {
            get {
                object obj = ResourceManager.GetObject("subscript_black", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap subscript_dark {
            get {
                object obj = ResourceManager.GetObject("subscript_dark", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap superscript {
            get {
                object obj = ResourceManager.GetObject("superscript", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap superscript_black {
            get {
                object obj = ResourceManager.GetObject("superscript_black", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap superscript_dark {
            get {
                object obj = ResourceManager.GetObject("superscript_dark", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Key case is part of the literal: this key begins "Tab_", while the next two begin
        /// "tab_". Each literal must match its entry exactly as written, so the case cannot be
        /// normalised across the family without also renaming the entries.
        /// </summary>
        internal static System.Drawing.Bitmap Tab_attachments {
            get {
                object obj = ResourceManager.GetObject("Tab_attachments", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap Tab_close {
            get {
                object obj = ResourceManager.GetObject("Tab_close", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap tab_close_dark {
            get {
                object obj = ResourceManager.GetObject("tab_close_dark", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap tab_closeoverdown {
            get {
                object obj = ResourceManager.GetObject("tab_closeoverdown", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// The literal "TabLayers_12x12_eye" carries digits and underscores as part of the key.
        /// They are kept verbatim, and the property name repeats them so the two stay aligned.
        /// </summary>
        internal static System.Drawing.Bitmap TabLayers_12x12_eye {
            get {
                object obj = ResourceManager.GetObject("TabLayers_12x12_eye", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap TabLayers_12x12_eye_disabled {
            get {
                object obj = ResourceManager.GetObject("TabLayers_12x12_eye_disabled", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap tabletinput_backspace {
            get {
                object obj = ResourceManager.GetObject("tabletinput_backspace", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap tabletinput_caps {
            get {
                object obj = ResourceManager.GetObject("tabletinput_caps", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap tabletinput_return {
            get {
                object obj = ResourceManager.GetObject("tabletinput_return", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap tabletinput_space {
            get {
                object obj = ResourceManager.GetObject("tabletinput_space", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap TabMarkup_next {
            get {
                object obj = ResourceManager.GetObject("TabMarkup_next", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap TabMarkup_previous {
            get {
                object obj = ResourceManager.GetObject("TabMarkup_previous", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap TabMarkup_search {
            get {
                object obj = ResourceManager.GetObject("TabMarkup_search", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// Property names such as text are plain identifiers in C#, so this getter coexists with
        /// the text_* family that follows. Each resolves its own key with no shared lookup.
        /// </summary>
        internal static System.Drawing.Bitmap text {
            get {
                object obj = ResourceManager.GetObject("text", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap text_dark {
            get {
                object obj = ResourceManager.GetObject("text_dark", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap text_markuphighlight {
            get {
                object obj = ResourceManager.GetObject("text_markuphighlight", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap text_markupinsert {
            get {
                object obj = ResourceManager.GetObject("text_markupinsert", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap text_markupinsert_dark {
            get {
                object obj = ResourceManager.GetObject("text_markupinsert_dark", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap text_markupreplace {
            get {
                object obj = ResourceManager.GetObject("text_markupreplace", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap text_markupreplace_dark {
            get {
                object obj = ResourceManager.GetObject("text_markupreplace_dark", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap text_markupsquigly {
            get {
                object obj = ResourceManager.GetObject("text_markupsquigly", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap text_markupsquigly_dark {
            get {
                object obj = ResourceManager.GetObject("text_markupsquigly_dark", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap text_markupstrikeout {
            get {
                object obj = ResourceManager.GetObject("text_markupstrikeout", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap text_markupstrikeout_dark {
            get {
                object obj = ResourceManager.GetObject("text_markupstrikeout_dark", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap text_markupunderline {
            get {
                object obj = ResourceManager.GetObject("text_markupunderline", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap text_markupunderline_dark {
            get {
                object obj = ResourceManager.GetObject("text_markupunderline_dark", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// text_touchup and text_touchup_dark are separate entries. Reading one never falls back to
        /// the other, because each getter asks only for its own key.
        /// </summary>
        internal static System.Drawing.Bitmap text_touchup {
            get {
                object obj = ResourceManager.GetObject("text_touchup", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap text_touchup_dark {
            get {
                object obj = ResourceManager.GetObject("text_touchup_dark", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap textalign_center {
            get {
                object obj = ResourceManager.GetObject("textalign_center", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap textalign_center_black {
            get {
                object obj = ResourceManager.GetObject("textalign_center_black", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap textalign_left {
            get {
                object obj = ResourceManager.GetObject("textalign_left", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap textalign_left_black {
            get {
                object obj = ResourceManager.GetObject("textalign_left_black", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap textalign_right {
            get {
                object obj = ResourceManager.GetObject("textalign_right", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap textalign_right_black {
            get {
                object obj = ResourceManager.GetObject("textalign_right_black", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// The thumbnails family mixes suffixed and unsuffixed keys. Only the exact names in these
        /// literals exist as properties, so any other combination needs a new getter.
        /// </summary>
        internal static System.Drawing.Bitmap thumbnails {
            get {
                object obj = ResourceManager.GetObject("thumbnails", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap thumbnails_decrease_dark {
            get {
                object obj = ResourceManager.GetObject("thumbnails_decrease_dark", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap thumbnails_increase_dark {
            get {
                object obj = ResourceManager.GetObject("thumbnails_increase_dark", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap thumbnails_togglenumb {
            get {
                object obj = ResourceManager.GetObject("thumbnails_togglenumb", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap thumbnails_togglenumb_dark {
            get {
                object obj = ResourceManager.GetObject("thumbnails_togglenumb_dark", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// The toolchest getters fetch one Bitmap per key in the same way. Adding a variant means
        /// adding one property whose literal names the new entry.
        /// </summary>
        internal static System.Drawing.Bitmap toolchest {
            get {
                object obj = ResourceManager.GetObject("toolchest", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap toolchest_add {
            get {
                object obj = ResourceManager.GetObject("toolchest_add", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap toolchest_add_dark {
            get {
                object obj = ResourceManager.GetObject("toolchest_add_dark", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap toolchest_displaymode {
            get {
                object obj = ResourceManager.GetObject("toolchest_displaymode", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap toolchest_displaymode_dark {
            get {
                object obj = ResourceManager.GetObject("toolchest_displaymode_dark", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap toolchest_properties {
            get {
                object obj = ResourceManager.GetObject("toolchest_properties", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap toolchest_properties_dark {
            get {
                object obj = ResourceManager.GetObject("toolchest_properties_dark", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap toolchest_propertiesmode {
            get {
                object obj = ResourceManager.GetObject("toolchest_propertiesmode", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap toolchest_propertiesmode_dark {
            get {
                object obj = ResourceManager.GetObject("toolchest_propertiesmode_dark", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap toolchest_remove {
            get {
                object obj = ResourceManager.GetObject("toolchest_remove", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// The string pattern resumes here for the ToolTip entries. These are fetched with
        /// GetString like the Str properties above, so they return text rather than images.
        /// </summary>
        internal static string ToolTipAddControlPoint {
            get {
                return ResourceManager.GetString("ToolTipAddControlPoint", resourceCulture);
            }
        }
        
        /// <summary>
        /// Reading ToolTipAddSignatureField calls GetString("ToolTipAddSignatureField",
        /// resourceCulture). The text returned follows whatever resourceCulture holds at that
        /// moment.
        /// </summary>
        internal static string ToolTipAddSignatureField {
            get {
                return ResourceManager.GetString("ToolTipAddSignatureField", resourceCulture);
            }
        }
        
        internal static string ToolTipAlignBottom {
            get {
                return ResourceManager.GetString("ToolTipAlignBottom", resourceCulture);
            }
        }
        
        internal static string ToolTipAlignLeft {
            get {
                return ResourceManager.GetString("ToolTipAlignLeft", resourceCulture);
            }
        }
        
        internal static string ToolTipAlignRight {
            get {
                return ResourceManager.GetString("ToolTipAlignRight", resourceCulture);
            }
        }
        
        internal static string ToolTipAlignTop {
            get {
                return ResourceManager.GetString("ToolTipAlignTop", resourceCulture);
            }
        }
        
        internal static string ToolTipAnnotSquiggly {
            get {
                return ResourceManager.GetString("ToolTipAnnotSquiggly", resourceCulture);
            }
        }
        
        internal static string ToolTipAnnotStrikethrough {
            get {
                return ResourceManager.GetString("ToolTipAnnotStrikethrough", resourceCulture);
            }
        }
        
        internal static string ToolTipAnnotUnderline {
            get {
                return ResourceManager.GetString("ToolTipAnnotUnderline", resourceCulture);
            }
        }
        
        internal static string ToolTipApplyRedactions {
            get {
                return ResourceManager.GetString("ToolTipApplyRedactions", resourceCulture);
            }
        }
        
        internal static string ToolTipArc {
            get {
                return ResourceManager.GetString("ToolTipArc", resourceCulture);
            }
        }
        
        internal static string ToolTipArrow {
            get {
                return ResourceManager.GetString("ToolTipArrow", resourceCulture);
            }
        }
        
        internal static string ToolTipBold {
            get {
                return ResourceManager.GetString("ToolTipBold", resourceCulture);
            }
        }
        
        internal static string ToolTipCallout {
            get {
                return ResourceManager.GetString("ToolTipCallout", resourceCulture);
            }
        }
        
        internal static string ToolTipCenterAlignment {
            get {
                return ResourceManager.GetString("ToolTipCenterAlignment", resourceCulture);
            }
        }
        
        internal static string ToolTipCloud {
            get {
                return ResourceManager.GetString("ToolTipCloud", resourceCulture);
            }
        }
        
        /// <summary>
        /// Here the literal "ToolTipCombinePDFs" keeps its upper-case run exactly. A key written as
        /// "ToolTipCombinePdfs" would name a different entry.
        /// </summary>
        internal static string ToolTipCombinePDFs {
            get {
                return ResourceManager.GetString("ToolTipCombinePDFs", resourceCulture);
            }
        }
        
        internal static string ToolTipConvertControlPoint {
            get {
                return ResourceManager.GetString("ToolTipConvertControlPoint", resourceCulture);
            }
        }
        
        internal static string ToolTipCopy {
            get {
                return ResourceManager.GetString("ToolTipCopy", resourceCulture);
            }
        }
        
        internal static string ToolTipCreatePDF {
            get {
                return ResourceManager.GetString("ToolTipCreatePDF", resourceCulture);
            }
        }
        
        internal static string ToolTipCropPages {
            get {
                return ResourceManager.GetString("ToolTipCropPages", resourceCulture);
            }
        }
        
        internal static string ToolTipCut {
            get {
                return ResourceManager.GetString("ToolTipCut", resourceCulture);
            }
        }
        
        internal static string ToolTipDelete {
            get {
                return ResourceManager.GetString("ToolTipDelete", resourceCulture);
            }
        }
        
        internal static string ToolTipDimension {
            get {
                return ResourceManager.GetString("ToolTipDimension", resourceCulture);
            }
        }
        
        internal static string ToolTipEditText {
            get {
                return ResourceManager.GetString("ToolTipEditText", resourceCulture);
            }
        }
        
        internal static string ToolTipEllipse {
            get {
                return ResourceManager.GetString("ToolTipEllipse", resourceCulture);
            }
        }
        
        internal static string ToolTipEmail {
            get {
                return ResourceManager.GetString("ToolTipEmail", resourceCulture);
            }
        }
        
        internal static string ToolTipEraser {
            get {
                return ResourceManager.GetString("ToolTipEraser", resourceCulture);
            }
        }
        
        internal static string ToolTipFileAttachment {
            get {
                return ResourceManager.GetString("ToolTipFileAttachment", resourceCulture);
            }
        }
        
        internal static string ToolTipFlag {
            get {
                return ResourceManager.GetString("ToolTipFlag", resourceCulture);
            }
        }
        
        internal static string ToolTipFlattenMarkups {
            get {
                return ResourceManager.GetString("ToolTipFlattenMarkups", resourceCulture);
            }
        }
        
        internal static string ToolTipHeadersAndFooters {
            get {
                return ResourceManager.GetString("ToolTipHeadersAndFooters", resourceCulture);
            }
        }
        
        internal static string ToolTipHighlight {
            get {
                return ResourceManager.GetString("ToolTipHighlight", resourceCulture);
            }
        }
        
        internal static string ToolTipHyperlink {
            get {
                return ResourceManager.GetString("ToolTipHyperlink", resourceCulture);
            }
        }
        
        internal static string ToolTipImage {
            get {
                return ResourceManager.GetString("ToolTipImage", resourceCulture);
            }
        }
        
        internal static string ToolTipItalic {
            get {
                return ResourceManager.GetString("ToolTipItalic", resourceCulture);
            }
        }
        
        internal static string ToolTipLasso {
            get {
                return ResourceManager.GetString("ToolTipLasso", resourceCulture);
            }
        }
        
        internal static string ToolTipLeftAlignment {
            get {
                return ResourceManager.GetString("ToolTipLeftAlignment", resourceCulture);
            }
        }
        
        internal static string ToolTipLine {
            get {
                return ResourceManager.GetString("ToolTipLine", resourceCulture);
            }
        }
        
        internal static string ToolTipMarkForRedaction {
            get {
                return ResourceManager.GetString("ToolTipMarkForRedaction", resourceCulture);
            }
        }
        
        internal static string ToolTipMeasureTool {
            get {
                return ResourceManager.GetString("ToolTipMeasureTool", resourceCulture);
            }
        }
        
        internal static string ToolTipMirrorHorizontal {
            get {
                return ResourceManager.GetString("ToolTipMirrorHorizontal", resourceCulture);
            }
        }
        
        internal static string ToolTipMirrorVertical {
            get {
                return ResourceManager.GetString("ToolTipMirrorVertical", resourceCulture);
            }
        }
        
        internal static string ToolTipNote {
            get {
                return ResourceManager.GetString("ToolTipNote", resourceCulture);
            }
        }
        
        internal static string ToolTipOpen {
            get {
                return ResourceManager.GetString("ToolTipOpen", resourceCulture);
            }
        }
        
        internal static string ToolTipPan {
            get {
                return ResourceManager.GetString("ToolTipPan", resourceCulture);
            }
        }
        
        internal static string ToolTipPaste {
            get {
                return ResourceManager.GetString("ToolTipPaste", resourceCulture);
            }
        }
        
        internal static string ToolTipPen {
            get {
                return ResourceManager.GetString("ToolTipPen", resourceCulture);
            }
        }
        
        internal static string ToolTipPolygon {
            get {
                return ResourceManager.GetString("ToolTipPolygon", resourceCulture);
            }
        }
        
        internal static string ToolTipPolyline {
            get {
                return ResourceManager.GetString("ToolTipPolyline", resourceCulture);
            }
        }
        
        internal static string ToolTipPrint {
            get {
                return ResourceManager.GetString("ToolTipPrint", resourceCulture);
            }
        }
        
        internal static string ToolTipRectangle {
            get {
                return ResourceManager.GetString("ToolTipRectangle", resourceCulture);
            }
        }
        
        internal static string ToolTipReviewText {
            get {
                return ResourceManager.GetString("ToolTipReviewText", resourceCulture);
            }
        }
        
        internal static string ToolTipRightAlignment {
            get {
                return ResourceManager.GetString("ToolTipRightAlignment", resourceCulture);
            }
        }
        
        internal static string ToolTipRotateClockwise {
            get {
                return ResourceManager.GetString("ToolTipRotateClockwise", resourceCulture);
            }
        }
        
        internal static string ToolTipRotateCounterclockwise {
            get {
                return ResourceManager.GetString("ToolTipRotateCounterclockwise", resourceCulture);
            }
        }
        
        internal static string ToolTipSave {
            get {
                return ResourceManager.GetString("ToolTipSave", resourceCulture);
            }
        }
        
        internal static string ToolTipSearch {
            get {
                return ResourceManager.GetString("ToolTipSearch", resourceCulture);
            }
        }
        
        internal static string ToolTipSelect {
            get {
                return ResourceManager.GetString("ToolTipSelect", resourceCulture);
            }
        }
        
        internal static string ToolTipSelectText {
            get {
                return ResourceManager.GetString("ToolTipSelectText", resourceCulture);
            }
        }
        
        internal static string ToolTipSignDocument {
            get {
                return ResourceManager.GetString("ToolTipSignDocument", resourceCulture);
            }
        }
        
        internal static string ToolTipSnapshot {
            get {
                return ResourceManager.GetString("ToolTipSnapshot", resourceCulture);
            }
        }
        
        internal static string ToolTipSpellCheck {
            get {
                return ResourceManager.GetString("ToolTipSpellCheck", resourceCulture);
            }
        }
        
        internal static string ToolTipStamp {
            get {
                return ResourceManager.GetString("ToolTipStamp", resourceCulture);
            }
        }
        
        /// <summary>
        /// ToolTipStrikethrough and ToolTipAnnotStrikethrough above read two different keys. Their
        /// texts are independent entries even though the names overlap.
        /// </summary>
        internal static string ToolTipStrikethrough {
            get {
                return ResourceManager.GetString("ToolTipStrikethrough", resourceCulture);
            }
        }
        
        internal static string ToolTipSubscript {
            get {
                return ResourceManager.GetString("ToolTipSubscript", resourceCulture);
            }
        }
        
        internal static string ToolTipSubtractControlPoint {
            get {
                return ResourceManager.GetString("ToolTipSubtractControlPoint", resourceCulture);
            }
        }
        
        internal static string ToolTipSuperscript {
            get {
                return ResourceManager.GetString("ToolTipSuperscript", resourceCulture);
            }
        }
        
        internal static string ToolTipTextBox {
            get {
                return ResourceManager.GetString("ToolTipTextBox", resourceCulture);
            }
        }
        
        internal static string ToolTipTypewriter {
            get {
                return ResourceManager.GetString("ToolTipTypewriter", resourceCulture);
            }
        }
        
        internal static string ToolTipUnderline {
            get {
                return ResourceManager.GetString("ToolTipUnderline", resourceCulture);
            }
        }
        
        internal static string ToolTipZoom {
            get {
                return ResourceManager.GetString("ToolTipZoom", resourceCulture);
            }
        }
        
        /// <summary>
        /// The getter pattern switches back to Bitmap here, with the same cast rule: null passes
        /// through, and a non-Bitmap entry throws when read.
        /// </summary>
        internal static System.Drawing.Bitmap trashcan {
            get {
                object obj = ResourceManager.GetObject("trashcan", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap trashcan_dark {
            get {
                object obj = ResourceManager.GetObject("trashcan_dark", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap typewriter {
            get {
                object obj = ResourceManager.GetObject("typewriter", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap underline {
            get {
                object obj = ResourceManager.GetObject("underline", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap underline_black {
            get {
                object obj = ResourceManager.GetObject("underline_black", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap underline_dark {
            get {
                object obj = ResourceManager.GetObject("underline_dark", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// undo and undo_dark are looked up separately on every access. Callers that read them
        /// repeatedly pay one lookup per read.
        /// </summary>
        internal static System.Drawing.Bitmap undo {
            get {
                object obj = ResourceManager.GetObject("undo", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap undo_dark {
            get {
                object obj = ResourceManager.GetObject("undo_dark", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap view_actual {
            get {
                object obj = ResourceManager.GetObject("view_actual", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap view_fittopage {
            get {
                object obj = ResourceManager.GetObject("view_fittopage", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap view_fittopage_dark {
            get {
                object obj = ResourceManager.GetObject("view_fittopage_dark", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap view_fitwidth {
            get {
                object obj = ResourceManager.GetObject("view_fitwidth", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap view_fitwidth_dark {
            get {
                object obj = ResourceManager.GetObject("view_fitwidth_dark", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap view_horizontal {
            get {
                object obj = ResourceManager.GetObject("view_horizontal", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap view_quad {
            get {
                object obj = ResourceManager.GetObject("view_quad", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap view_single {
            get {
                object obj = ResourceManager.GetObject("view_single", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        /// This last getter follows the same GetObject-and-cast pattern as every image property
        /// above, keyed by "view_vertical".
        /// </summary>
        internal static System.Drawing.Bitmap view_vertical {
            get {
                object obj = ResourceManager.GetObject("view_vertical", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
