namespace Mirilix.Properties {
    public partial class Resources {
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap sets_add_files {
            get {
                object obj = ResourceManager.GetObject("sets_add_files", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap sets_add_files_40x40 {
            get {
                object obj = ResourceManager.GetObject("sets_add_files_40x40", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap sets_close {
            get {
                object obj = ResourceManager.GetObject("sets_close", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap sets_close_40x40 {
            get {
                object obj = ResourceManager.GetObject("sets_close_40x40", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap sets_modify_singular {
            get {
                object obj = ResourceManager.GetObject("sets_modify_singular", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap sets_modify_singular_40x40 {
            get {
                object obj = ResourceManager.GetObject("sets_modify_singular_40x40", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap sets_new {
            get {
                object obj = ResourceManager.GetObject("sets_new", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap sets_new_40x40 {
            get {
                object obj = ResourceManager.GetObject("sets_new_40x40", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap sets_open {
            get {
                object obj = ResourceManager.GetObject("sets_open", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap sets_open_40x40 {
            get {
                object obj = ResourceManager.GetObject("sets_open_40x40", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap sets_print {
            get {
                object obj = ResourceManager.GetObject("sets_print", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap sets_print_40x40 {
            get {
                object obj = ResourceManager.GetObject("sets_print_40x40", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap sets_publish {
            get {
                object obj = ResourceManager.GetObject("sets_publish", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap sets_publish_40x40 {
            get {
                object obj = ResourceManager.GetObject("sets_publish_40x40", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap sets_save {
            get {
                object obj = ResourceManager.GetObject("sets_save", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap sets_save_40x40 {
            get {
                object obj = ResourceManager.GetObject("sets_save_40x40", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap sets_save_as {
            get {
                object obj = ResourceManager.GetObject("sets_save_as", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap sets_save_as_40x40 {
            get {
                object obj = ResourceManager.GetObject("sets_save_as_40x40", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap sets_toggle_view {
            get {
                object obj = ResourceManager.GetObject("sets_toggle_view", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap sets_toggle_view_40x40 {
            get {
                object obj = ResourceManager.GetObject("sets_toggle_view_40x40", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap show_grid {
            get {
                object obj = ResourceManager.GetObject("show_grid", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap show_grid_40x40 {
            get {
                object obj = ResourceManager.GetObject("show_grid_40x40", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap show_page_label {
            get {
                object obj = ResourceManager.GetObject("show_page_label", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap show_page_label_40x40 {
            get {
                object obj = ResourceManager.GetObject("show_page_label_40x40", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap size_decrease {
            get {
                object obj = ResourceManager.GetObject("size_decrease", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap size_decrease_40x40 {
            get {
                object obj = ResourceManager.GetObject("size_decrease_40x40", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap size_increase {
            get {
                object obj = ResourceManager.GetObject("size_increase", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap size_increase_40x40 {
            get {
                object obj = ResourceManager.GetObject("size_increase_40x40", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap snap_to_content {
            get {
                object obj = ResourceManager.GetObject("snap_to_content", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap snap_to_content_40x40 {
            get {
                object obj = ResourceManager.GetObject("snap_to_content_40x40", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap snap_to_grid {
            get {
                object obj = ResourceManager.GetObject("snap_to_grid", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap snap_to_grid_40x40 {
            get {
                object obj = ResourceManager.GetObject("snap_to_grid_40x40", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap snap_to_markup {
            get {
                object obj = ResourceManager.GetObject("snap_to_markup", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap snap_to_markup_40x40 {
            get {
                object obj = ResourceManager.GetObject("snap_to_markup_40x40", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap snapshot {
            get {
                object obj = ResourceManager.GetObject("snapshot", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap snapshot_40x40 {
            get {
                object obj = ResourceManager.GetObject("snapshot_40x40", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap snapshot_markup {
            get {
                object obj = ResourceManager.GetObject("snapshot_markup", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap snapshot_markup_40x40 {
            get {
                object obj = ResourceManager.GetObject("snapshot_markup_40x40", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap stamp {
            get {
                object obj = ResourceManager.GetObject("stamp", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap stamp_40x40 {
            get {
                object obj = ResourceManager.GetObject("stamp_40x40", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static string Str0_25_inch {
            get {
                return ResourceManager.GetString("Str0_25_inch", drr);
            }
        }
        
        public static string Str0_5_inch {
            get {
                return ResourceManager.GetString("Str0_5_inch", drr);
            }
        }
        
        public static string Str1_inch {
            get {
                return ResourceManager.GetString("Str1_inch", drr);
            }
        }
        
        public static string Str1000Elements {
            get {
                return ResourceManager.GetString("Str1000Elements", drr);
            }
        }
        
        public static string Str100Elements {
            get {
                return ResourceManager.GetString("Str100Elements", drr);
            }
        }
        
        public static string Str2_inch {
            get {
                return ResourceManager.GetString("Str2_inch", drr);
            }
        }
        
        public static string Str3_inch {
            get {
                return ResourceManager.GetString("Str3_inch", drr);
            }
        }
        
        public static string Str3DContent {
            get {
                return ResourceManager.GetString("Str3DContent", drr);
            }
        }
        
        public static string Str3DFilePathNotFound {
            get {
                return ResourceManager.GetString("Str3DFilePathNotFound", drr);
            }
        }
        
        public static string Str3DFilePathNotFoundOnClipboard {
            get {
                return ResourceManager.GetString("Str3DFilePathNotFoundOnClipboard", drr);
            }
        }
        
        public static string Str3DInteractionMessage {
            get {
                return ResourceManager.GetString("Str3DInteractionMessage", drr);
            }
        }
        
        public static string Str3DView {
            get {
                return ResourceManager.GetString("Str3DView", drr);
            }
        }
        
        public static string Str4_inch {
            get {
                return ResourceManager.GetString("Str4_inch", drr);
            }
        }
        
        public static string Str500Elements {
            get {
                return ResourceManager.GetString("Str500Elements", drr);
            }
        }
        
        public static string StrAccessdenied {
            get {
                return ResourceManager.GetString("StrAccessdenied", drr);
            }
        }
        
        public static string StrAcroformButtonName {
            get {
                return ResourceManager.GetString("StrAcroformButtonName", drr);
            }
        }
        
        public static string StrAcroformCheckBoxName {
            get {
                return ResourceManager.GetString("StrAcroformCheckBoxName", drr);
            }
        }
        
        public static string StrAcroformComboBoxName {
            get {
                return ResourceManager.GetString("StrAcroformComboBoxName", drr);
            }
        }
        
        public static string StrAcroformListBoxName {
            get {
                return ResourceManager.GetString("StrAcroformListBoxName", drr);
            }
        }
        
        public static string StrAcroformRadioButtonChoiceName {
            get {
                return ResourceManager.GetString("StrAcroformRadioButtonChoiceName", drr);
            }
        }
        
        public static string StrAcroformRadioButtonGroupName {
            get {
                return ResourceManager.GetString("StrAcroformRadioButtonGroupName", drr);
            }
        }
        
        public static string StrAcroformSignatureName {
            get {
                return ResourceManager.GetString("StrAcroformSignatureName", drr);
            }
        }
        
        public static string StrAcroformTextBoxName {
            get {
                return ResourceManager.GetString("StrAcroformTextBoxName", drr);
            }
        }
        
        public static string StrActionsDeleted {
            get {
                return ResourceManager.GetString("StrActionsDeleted", drr);
            }
        }
        
        public static string StrActionsIssues {
            get {
                return ResourceManager.GetString("StrActionsIssues", drr);
            }
        }
        
        public static string StrActualFont {
            get {
                return ResourceManager.GetString("StrActualFont", drr);
            }
        }
        
        public static string StrActualSize {
            get {
                return ResourceManager.GetString("StrActualSize", drr);
            }
        }
        
        public static string StrActualType {
            get {
                return ResourceManager.GetString("StrActualType", drr);
            }
        }
        
        public static string StrAdd {
            get {
                return ResourceManager.GetString("StrAdd", drr);
            }
        }
        
        public static string StrAdd3DContent {
            get {
                return ResourceManager.GetString("StrAdd3DContent", drr);
            }
        }
        
        public static string StrAdd3DView {
            get {
                return ResourceManager.GetString("StrAdd3DView", drr);
            }
        }
        
        public static string StrAddColumn {
            get {
                return ResourceManager.GetString("StrAddColumn", drr);
            }
        }
        
        public static string StrAddFileAttachment {
            get {
                return ResourceManager.GetString("StrAddFileAttachment", drr);
            }
        }
        
        public static string StrAddFiles {
            get {
                return ResourceManager.GetString("StrAddFiles", drr);
            }
        }
        
        public static string StrAddFolder {
            get {
                return ResourceManager.GetString("StrAddFolder", drr);
            }
        }
        
        public static string StrAddHeaderFooter {
            get {
                return ResourceManager.GetString("StrAddHeaderFooter", drr);
            }
        }
        
        public static string StrAddingFiles {
            get {
                return ResourceManager.GetString("StrAddingFiles", drr);
            }
        }
        
        public static string StrAddLayer {
            get {
                return ResourceManager.GetString("StrAddLayer", drr);
            }
        }
        
        public static string StrAddMarkup {
            get {
                return ResourceManager.GetString("StrAddMarkup", drr);
            }
        }
        
        public static string StrAddNewFolder {
            get {
                return ResourceManager.GetString("StrAddNewFolder", drr);
            }
        }
        
        public static string StrAddSpace {
            get {
                return ResourceManager.GetString("StrAddSpace", drr);
            }
        }
        
        public static string StrAddToDictionary {
            get {
                return ResourceManager.GetString("StrAddToDictionary", drr);
            }
        }
        
        public static string StrAlignCamaraWithCuttingPlane {
            get {
                return ResourceManager.GetString("StrAlignCamaraWithCuttingPlane", drr);
            }
        }
        
        public static string StrAll {
            get {
                return ResourceManager.GetString("StrAll", drr);
            }
        }
        
        public static string StrAllBlendModesPDFA {
            get {
                return ResourceManager.GetString("StrAllBlendModesPDFA", drr);
            }
        }
        
        public static string StrAllFillOpacityPDFA {
            get {
                return ResourceManager.GetString("StrAllFillOpacityPDFA", drr);
            }
        }
        
        public static string StrAllow {
            get {
                return ResourceManager.GetString("StrAllow", drr);
            }
        }
        
        public static string StrAllowed {
            get {
                return ResourceManager.GetString("StrAllowed", drr);
            }
        }
        
        public static string StrAllPages {
            get {
                return ResourceManager.GetString("StrAllPages", drr);
            }
        }
        
        public static string StrAllStrokeOpacityPDFA {
            get {
                return ResourceManager.GetString("StrAllStrokeOpacityPDFA", drr);
            }
        }
        
        public static string StrAlreadyExists {
            get {
                return ResourceManager.GetString("StrAlreadyExists", drr);
            }
        }
        
        public static string StrAlwaysRaster {
            get {
                return ResourceManager.GetString("StrAlwaysRaster", drr);
            }
        }
        
        public static string StrAnalyzingFile {
            get {
                return ResourceManager.GetString("StrAnalyzingFile", drr);
            }
        }
        
        public static string StrAnd {
            get {
                return ResourceManager.GetString("StrAnd", drr);
            }
        }
        
        public static string StrAnnotation {
            get {
                return ResourceManager.GetString("StrAnnotation", drr);
            }
        }
        
        public static string StrAnnotationColorIssues {
            get {
                return ResourceManager.GetString("StrAnnotationColorIssues", drr);
            }
        }
        
        public static string StrAnnotationComplexAppearance {
            get {
                return ResourceManager.GetString("StrAnnotationComplexAppearance", drr);
            }
        }
        
        public static string StrAnnotationDeleteRequired {
            get {
                return ResourceManager.GetString("StrAnnotationDeleteRequired", drr);
            }
        }
        
        public static string StrAnnotationFileAttachmentDeleted {
            get {
                return ResourceManager.GetString("StrAnnotationFileAttachmentDeleted", drr);
            }
        }
        
        public static string StrAnnotationHasInvalidFlags {
            get {
                return ResourceManager.GetString("StrAnnotationHasInvalidFlags", drr);
            }
        }
        
        public static string StrAnnotationInlineImageColorIssues {
            get {
                return ResourceManager.GetString("StrAnnotationInlineImageColorIssues", drr);
            }
        }
        
        public static string StrAnnotationIssues {
            get {
                return ResourceManager.GetString("StrAnnotationIssues", drr);
            }
        }
        
        public static string StrAnnotationNotSupported {
            get {
                return ResourceManager.GetString("StrAnnotationNotSupported", drr);
            }
        }
        
        public static string StrAnnotationNotSupportedDeleted {
            get {
                return ResourceManager.GetString("StrAnnotationNotSupportedDeleted", drr);
            }
        }
        
        public static string StrAnnotationNotSupportedDeleteOnly {
            get {
                return ResourceManager.GetString("StrAnnotationNotSupportedDeleteOnly", drr);
            }
        }
        
        public static string StrAnnotationNotSupportedFlattened {
            get {
                return ResourceManager.GetString("StrAnnotationNotSupportedFlattened", drr);
            }
        }
        
        public static string StrAnnotationOpacityLessThanOne {
            get {
                return ResourceManager.GetString("StrAnnotationOpacityLessThanOne", drr);
            }
        }
        
        public static string StrAnnotationOptionalContentIssues {
            get {
                return ResourceManager.GetString("StrAnnotationOptionalContentIssues", drr);
            }
        }
        
        public static string StrAnnotationProperties {
            get {
                return ResourceManager.GetString("StrAnnotationProperties", drr);
            }
        }
        
        public static string StrAppearances {
            get {
                return ResourceManager.GetString("StrAppearances", drr);
            }
        }
        
        public static string StrApplyColumnTemplate {
            get {
                return ResourceManager.GetString("StrApplyColumnTemplate", drr);
            }
        }
        
        public static string StrArea {
            get {
                return ResourceManager.GetString("StrArea", drr);
            }
        }
        
        public static string StrAreaFirstLetter {
            get {
                return ResourceManager.GetString("StrAreaFirstLetter", drr);
            }
        }
        
        public static string StrAreYouSureDelete3DView {
            get {
                return ResourceManager.GetString("StrAreYouSureDelete3DView", drr);
            }
        }
        
        public static string StrAreYouSureYouWantToDelete {
            get {
                return ResourceManager.GetString("StrAreYouSureYouWantToDelete", drr);
            }
        }
        
        public static string StrArrow {
            get {
                return ResourceManager.GetString("StrArrow", drr);
            }
        }
        
        public static string StrArtwork {
            get {
                return ResourceManager.GetString("StrArtwork", drr);
            }
        }
        
        public static string StrAskAttachLogsSupport {
            get {
                return ResourceManager.GetString("StrAskAttachLogsSupport", drr);
            }
        }
        
        public static string StrAttachmentsPlusPage {
            get {
                return ResourceManager.GetString("StrAttachmentsPlusPage", drr);
            }
        }
        
        public static string StrAuthor {
            get {
                return ResourceManager.GetString("StrAuthor", drr);
            }
        }
        
        public static string StrAutoCompleteCategoryAuthor {
            get {
                return ResourceManager.GetString("StrAutoCompleteCategoryAuthor", drr);
            }
        }
        
        public static string StrAutoCompleteCategoryCustom {
            get {
                return ResourceManager.GetString("StrAutoCompleteCategoryCustom", drr);
            }
        }
        
        public static string StrAutoCompleteCategoryEmail {
            get {
                return ResourceManager.GetString("StrAutoCompleteCategoryEmail", drr);
            }
        }
        
        public static string StrAutoCompleteCategoryLabel {
            get {
                return ResourceManager.GetString("StrAutoCompleteCategoryLabel", drr);
            }
        }
        
        public static string StrAutoCompleteCategorySearch {
            get {
                return ResourceManager.GetString("StrAutoCompleteCategorySearch", drr);
            }
        }
        
        public static string StrAutoCompleteCategorySubject {
            get {
                return ResourceManager.GetString("StrAutoCompleteCategorySubject", drr);
            }
        }
        
        public static string StrBack {
            get {
                return ResourceManager.GetString("StrBack", drr);
            }
        }
        
        public static string StrBackgroundColor {
            get {
                return ResourceManager.GetString("StrBackgroundColor", drr);
            }
        }
        
        public static string StrBatch {
            get {
                return ResourceManager.GetString("StrBatch", drr);
            }
        }
        
        public static string StrBatchFileReadonly {
            get {
                return ResourceManager.GetString("StrBatchFileReadonly", drr);
            }
        }
        
        public static string StrBatchLink {
            get {
                return ResourceManager.GetString("StrBatchLink", drr);
            }
        }
        
        public static string StrBatchLinkExceptionOccurredInTheseDocuments {
            get {
                return ResourceManager.GetString("StrBatchLinkExceptionOccurredInTheseDocuments", drr);
            }
        }
        
        public static string StrBexFileUnsavedQuestion {
            get {
                return ResourceManager.GetString("StrBexFileUnsavedQuestion", drr);
            }
        }
        
        public static string StrBlankSettings {
            get {
                return ResourceManager.GetString("StrBlankSettings", drr);
            }
        }
        
        public static string StrBlendModesRemoved {
            get {
                return ResourceManager.GetString("StrBlendModesRemoved", drr);
            }
        }
        
        public static string StrBlock {
            get {
                return ResourceManager.GetString("StrBlock", drr);
            }
        }
        
        public static string StrBlueLights {
            get {
                return ResourceManager.GetString("StrBlueLights", drr);
            }
        }
        
        public static string StrBookmarksPlusPage {
            get {
                return ResourceManager.GetString("StrBookmarksPlusPage", drr);
            }
        }
        
        public static string StrBoolAND {
            get {
                return ResourceManager.GetString("StrBoolAND", drr);
            }
        }
        
        public static string StrBoolOR {
            get {
                return ResourceManager.GetString("StrBoolOR", drr);
            }
        }
        
        public static string StrBottom {
            get {
                return ResourceManager.GetString("StrBottom", drr);
            }
        }
        
        public static string StrBoundingBox {
            get {
                return ResourceManager.GetString("StrBoundingBox", drr);
            }
        }
        
        public static string StrBrightLights {
            get {
                return ResourceManager.GetString("StrBrightLights", drr);
            }
        }
        
        public static string StrBroken {
            get {
                return ResourceManager.GetString("StrBroken", drr);
            }
        }
        
        public static string StrBuildingXRefTree {
            get {
                return ResourceManager.GetString("StrBuildingXRefTree", drr);
            }
        }
        
        public static string StrBusy {
            get {
                return ResourceManager.GetString("StrBusy", drr);
            }
        }
        
        public static string StrButton {
            get {
                return ResourceManager.GetString("StrButton", drr);
            }
        }
        
        public static string StrButtonClose {
            get {
                return ResourceManager.GetString("StrButtonClose", drr);
            }
        }
        
        public static string StrCADOptimizedLights {
            get {
                return ResourceManager.GetString("StrCADOptimizedLights", drr);
            }
        }
        
        public static string StrCamera {
            get {
                return ResourceManager.GetString("StrCamera", drr);
            }
        }
        
        public static string StrCameraPortraitRotationInverted {
            get {
                return ResourceManager.GetString("StrCameraPortraitRotationInverted", drr);
            }
        }
        
        public static string StrCameraPortraitRotationNormal {
            get {
                return ResourceManager.GetString("StrCameraPortraitRotationNormal", drr);
            }
        }
        
        public static string StrCameraProperties {
            get {
                return ResourceManager.GetString("StrCameraProperties", drr);
            }
        }
        
        public static string StrCameraResHigh {
            get {
                return ResourceManager.GetString("StrCameraResHigh", drr);
            }
        }
        
        public static string StrCameraResLow {
            get {
                return ResourceManager.GetString("StrCameraResLow", drr);
            }
        }
        
        public static string StrCameraResMedium {
            get {
                return ResourceManager.GetString("StrCameraResMedium", drr);
            }
        }
        
        public static string StrCancel {
            get {
                return ResourceManager.GetString("StrCancel", drr);
            }
        }
        
        public static string StrCanNotAddPackageFilesToSet {
            get {
                return ResourceManager.GetString("StrCanNotAddPackageFilesToSet", drr);
            }
        }
        
        public static string StrCannotCheckInFileToSave {
            get {
                return ResourceManager.GetString("StrCannotCheckInFileToSave", drr);
            }
        }
        
        public static string StrCannotCheckOutFileForEdits {
            get {
                return ResourceManager.GetString("StrCannotCheckOutFileForEdits", drr);
            }
        }
        
        public static string StrCenterPart {
            get {
                return ResourceManager.GetString("StrCenterPart", drr);
            }
        }
        
        public static string StrCenterPoint {
            get {
                return ResourceManager.GetString("StrCenterPoint", drr);
            }
        }
        
        public static string StrCentimeters {
            get {
                return ResourceManager.GetString("StrCentimeters", drr);
            }
        }
        
        public static string StrCertificationInvalidCertificateRevoked {
            get {
                return ResourceManager.GetString("StrCertificationInvalidCertificateRevoked", drr);
            }
        }
        
        public static string StrCertificationInvalidDocumentAltered {
            get {
                return ResourceManager.GetString("StrCertificationInvalidDocumentAltered", drr);
            }
        }
        
        public static string StrChangedCustomColumns {
            get {
                return ResourceManager.GetString("StrChangedCustomColumns", drr);
            }
        }
        
        public static string StrCheck {
            get {
                return ResourceManager.GetString("StrCheck", drr);
            }
        }
        
        public static string StrCheckIn {
            get {
                return ResourceManager.GetString("StrCheckIn", drr);
            }
        }
        
        public static string StrCheckmark {
            get {
                return ResourceManager.GetString("StrCheckmark", drr);
            }
        }
        
        public static string StrChoice {
            get {
                return ResourceManager.GetString("StrChoice", drr);
            }
        }
        
        public static string StrChooseSharePointSite {
            get {
                return ResourceManager.GetString("StrChooseSharePointSite", drr);
            }
        }
        
        public static string StrClearColumnTemplate {
            get {
                return ResourceManager.GetString("StrClearColumnTemplate", drr);
            }
        }
        
        public static string StrClearFilters {
            get {
                return ResourceManager.GetString("StrClearFilters", drr);
            }
        }
        
        public static string StrClickOKToApplyTheUserDefinedColumns {
            get {
                return ResourceManager.GetString("StrClickOKToApplyTheUserDefinedColumns", drr);
            }
        }
        
        public static string StrClickOkToRevertBackToUsingOnlyTheStandardColumns {
            get {
                return ResourceManager.GetString("StrClickOkToRevertBackToUsingOnlyTheStandardColumns", drr);
            }
        }
        
        public static string StrClickToSign {
            get {
                return ResourceManager.GetString("StrClickToSign", drr);
            }
        }
        
        public static string StrCM {
            get {
                return ResourceManager.GetString("StrCM", drr);
            }
        }
        
        public static string StrCollapse {
            get {
                return ResourceManager.GetString("StrCollapse", drr);
            }
        }
        
        public static string StrCollapseAll {
            get {
                return ResourceManager.GetString("StrCollapseAll", drr);
            }
        }
        
        public static string StrColon {
            get {
                return ResourceManager.GetString("StrColon", drr);
            }
        }
        
        public static string StrColor {
            get {
                return ResourceManager.GetString("StrColor", drr);
            }
        }
        
        public static string StrColumns {
            get {
                return ResourceManager.GetString("StrColumns", drr);
            }
        }
        
        public static string StrCombiningColorspaces {
            get {
                return ResourceManager.GetString("StrCombiningColorspaces", drr);
            }
        }
        
        public static string StrComments {
            get {
                return ResourceManager.GetString("StrComments", drr);
            }
        }
        
        public static string StrCompareReportTitle {
            get {
                return ResourceManager.GetString("StrCompareReportTitle", drr);
            }
        }
        
        public static string StrCompressingUncompressedStreams {
            get {
                return ResourceManager.GetString("StrCompressingUncompressedStreams", drr);
            }
        }
        
        public static string StrConfirmDelete {
            get {
                return ResourceManager.GetString("StrConfirmDelete", drr);
            }
        }
        
        public static string StrConstants {
            get {
                return ResourceManager.GetString("StrConstants", drr);
            }
        }
        
        public static string StrContactInfo {
            get {
                return ResourceManager.GetString("StrContactInfo", drr);
            }
        }
        
        public static string StrContactInformation {
            get {
                return ResourceManager.GetString("StrContactInformation", drr);
            }
        }
        
        public static string StrContinue {
            get {
                return ResourceManager.GetString("StrContinue", drr);
            }
        }
        
        public static string StrConvertImageToPDF {
            get {
                return ResourceManager.GetString("StrConvertImageToPDF", drr);
            }
        }
        
        public static string StrConvertingImages {
            get {
                return ResourceManager.GetString("StrConvertingImages", drr);
            }
        }
        
        public static string StrCopy {
            get {
                return ResourceManager.GetString("StrCopy", drr);
            }
        }
        
        public static string StrCopyAsImage {
            get {
                return ResourceManager.GetString("StrCopyAsImage", drr);
            }
        }
        
        public static string StrCount {
            get {
                return ResourceManager.GetString("StrCount", drr);
            }
        }
        
        public static string StrCreated {
            get {
                return ResourceManager.GetString("StrCreated", drr);
            }
        }
        
        public static string StrCreateNew {
            get {
                return ResourceManager.GetString("StrCreateNew", drr);
            }
        }
        
        public static string StrCreateNewLayer {
            get {
                return ResourceManager.GetString("StrCreateNewLayer", drr);
            }
        }
        
        public static string StrCreationDate {
            get {
                return ResourceManager.GetString("StrCreationDate", drr);
            }
        }
        
        public static string StrCroppingContentToCropbox {
            get {
                return ResourceManager.GetString("StrCroppingContentToCropbox", drr);
            }
        }
        
        public static string StrCrossOut {
            get {
                return ResourceManager.GetString("StrCrossOut", drr);
            }
        }
        
        public static string StrCrossSection {
            get {
                return ResourceManager.GetString("StrCrossSection", drr);
            }
        }
        
        public static string StrCrossSectionProperties {
            get {
                return ResourceManager.GetString("StrCrossSectionProperties", drr);
            }
        }
        
        public static string StrCSVSummary {
            get {
                return ResourceManager.GetString("StrCSVSummary", drr);
            }
        }
        
        public static string StrCTRLClickToFollowLink {
            get {
                return ResourceManager.GetString("StrCTRLClickToFollowLink", drr);
            }
        }
        
        public static string StrCubeLights {
            get {
                return ResourceManager.GetString("StrCubeLights", drr);
            }
        }
        
        public static string StrCurrencyDeutschmark {
            get {
                return ResourceManager.GetString("StrCurrencyDeutschmark", drr);
            }
        }
        
        public static string StrCurrencyDollar {
            get {
                return ResourceManager.GetString("StrCurrencyDollar", drr);
            }
        }
        
        public static string StrCurrencyEuro {
            get {
                return ResourceManager.GetString("StrCurrencyEuro", drr);
            }
        }
        
        public static string StrCurrencyFranc {
            get {
                return ResourceManager.GetString("StrCurrencyFranc", drr);
            }
        }
        
        public static string StrCurrencyGuilder {
            get {
                return ResourceManager.GetString("StrCurrencyGuilder", drr);
            }
        }
        
        public static string StrCurrencyKrona {
            get {
                return ResourceManager.GetString("StrCurrencyKrona", drr);
            }
        }
        
        public static string StrCurrencyLira {
            get {
                return ResourceManager.GetString("StrCurrencyLira", drr);
            }
        }
        
        public static string StrCurrencyPeseta {
            get {
                return ResourceManager.GetString("StrCurrencyPeseta", drr);
            }
        }
        
        public static string StrCurrencyPound {
            get {
                return ResourceManager.GetString("StrCurrencyPound", drr);
            }
        }
        
        public static string StrCurrencyYen {
            get {
                return ResourceManager.GetString("StrCurrencyYen", drr);
            }
        }
        
        public static string StrCurrent {
            get {
                return ResourceManager.GetString("StrCurrent", drr);
            }
        }
        
        public static string StrCurrent3DContent {
            get {
                return ResourceManager.GetString("StrCurrent3DContent", drr);
            }
        }
        
        public static string StrCurrent3DViewDefaultWillBeLost {
            get {
                return ResourceManager.GetString("StrCurrent3DViewDefaultWillBeLost", drr);
            }
        }
        
        public static string StrCurrentPage {
            get {
                return ResourceManager.GetString("StrCurrentPage", drr);
            }
        }
        
        public static string StrCustom {
            get {
                return ResourceManager.GetString("StrCustom", drr);
            }
        }
        
        public static string StrCustomColumn {
            get {
                return ResourceManager.GetString("StrCustomColumn", drr);
            }
        }
        
        public static string StrCustomColumns {
            get {
                return ResourceManager.GetString("StrCustomColumns", drr);
            }
        }
    }
}
