namespace Mirilix.Properties {
    public partial class Resources {
        
        public static string ErrPermissionRequiredToSaveAsImage {
            get {
                return ResourceManager.GetString("ErrPermissionRequiredToSaveAsImage", cgr);
            }
        }
        
        public static string ErrPermissionRequiredToSaveAsText {
            get {
                return ResourceManager.GetString("ErrPermissionRequiredToSaveAsText", cgr);
            }
        }
        
        public static string ErrSharePointDataReadOnly {
            get {
                return ResourceManager.GetString("ErrSharePointDataReadOnly", cgr);
            }
        }
        
        public static string ErrStrAtLeastOneColumnMustBeVisible {
            get {
                return ResourceManager.GetString("ErrStrAtLeastOneColumnMustBeVisible", cgr);
            }
        }
        
        public static string ErrStrCannotCreateNewDocumentFromSecuredPDFTemplate {
            get {
                return ResourceManager.GetString("ErrStrCannotCreateNewDocumentFromSecuredPDFTemplate", cgr);
            }
        }
        
        public static string ErrStrCannotFindPageInDocument {
            get {
                return ResourceManager.GetString("ErrStrCannotFindPageInDocument", cgr);
            }
        }
        
        public static string ErrStrCannotFitOnPage {
            get {
                return ResourceManager.GetString("ErrStrCannotFitOnPage", cgr);
            }
        }
        
        public static string ErrStrCapturedMediaNoLongerExists {
            get {
                return ResourceManager.GetString("ErrStrCapturedMediaNoLongerExists", cgr);
            }
        }
        
        public static string ErrStrCategoriesTemplateNotFound {
            get {
                return ResourceManager.GetString("ErrStrCategoriesTemplateNotFound", cgr);
            }
        }
        
        public static string ErrStrChoiceItemMustBeUnique {
            get {
                return ResourceManager.GetString("ErrStrChoiceItemMustBeUnique", cgr);
            }
        }
        
        public static string ErrStrColumnNameIsRequired {
            get {
                return ResourceManager.GetString("ErrStrColumnNameIsRequired", cgr);
            }
        }
        
        public static string ErrStrCouldNotConnectToMirilixStudio {
            get {
                return ResourceManager.GetString("ErrStrCouldNotConnectToMirilixStudio", cgr);
            }
        }
        
        public static string ErrStrDefaultMustBeGreaterThanMinimum {
            get {
                return ResourceManager.GetString("ErrStrDefaultMustBeGreaterThanMinimum", cgr);
            }
        }
        
        public static string ErrStrDefaultMustBeLessThanMaximum {
            get {
                return ResourceManager.GetString("ErrStrDefaultMustBeLessThanMaximum", cgr);
            }
        }
        
        public static string ErrStrDeviceFailed {
            get {
                return ResourceManager.GetString("ErrStrDeviceFailed", cgr);
            }
        }
        
        public static string ErrStrDeviceNotResponding {
            get {
                return ResourceManager.GetString("ErrStrDeviceNotResponding", cgr);
            }
        }
        
        public static string ErrStrDigitalIDAlreadyExists {
            get {
                return ResourceManager.GetString("ErrStrDigitalIDAlreadyExists", cgr);
            }
        }
        
        public static string ErrStrDigitalIDUnavailable {
            get {
                return ResourceManager.GetString("ErrStrDigitalIDUnavailable", cgr);
            }
        }
        
        public static string ErrStrDuplicateCategory {
            get {
                return ResourceManager.GetString("ErrStrDuplicateCategory", cgr);
            }
        }
        
        public static string ErrStrDuplicateCategoryFilter {
            get {
                return ResourceManager.GetString("ErrStrDuplicateCategoryFilter", cgr);
            }
        }
        
        public static string ErrStrEmailIsRequired {
            get {
                return ResourceManager.GetString("ErrStrEmailIsRequired", cgr);
            }
        }
        
        public static string ErrStrEmptyCategory {
            get {
                return ResourceManager.GetString("ErrStrEmptyCategory", cgr);
            }
        }
        
        public static string ErrStrEmptyCategoryFilter {
            get {
                return ResourceManager.GetString("ErrStrEmptyCategoryFilter", cgr);
            }
        }
        
        public static string ErrStrErrorChangingPassword {
            get {
                return ResourceManager.GetString("ErrStrErrorChangingPassword", cgr);
            }
        }
        
        public static string ErrStrErrorExportingCertificate {
            get {
                return ResourceManager.GetString("ErrStrErrorExportingCertificate", cgr);
            }
        }
        
        public static string ErrStrErrorImportingPreferencesWrongVersion {
            get {
                return ResourceManager.GetString("ErrStrErrorImportingPreferencesWrongVersion", cgr);
            }
        }
        
        public static string ErrStrErrorLoadingDigitalIDs {
            get {
                return ResourceManager.GetString("ErrStrErrorLoadingDigitalIDs", cgr);
            }
        }
        
        public static string ErrStrErrorLoadingTrustedIDs {
            get {
                return ResourceManager.GetString("ErrStrErrorLoadingTrustedIDs", cgr);
            }
        }
        
        public static string ErrStrExceptionExportingPreferences {
            get {
                return ResourceManager.GetString("ErrStrExceptionExportingPreferences", cgr);
            }
        }
        
        public static string ErrStrExceptionImportingPreferences {
            get {
                return ResourceManager.GetString("ErrStrExceptionImportingPreferences", cgr);
            }
        }
        
        public static string ErrStrExpectedTypeFound {
            get {
                return ResourceManager.GetString("ErrStrExpectedTypeFound", cgr);
            }
        }
        
        public static string ErrStrFilenameInvalid {
            get {
                return ResourceManager.GetString("ErrStrFilenameInvalid", cgr);
            }
        }
        
        public static string ErrStrFilenameIsRequired {
            get {
                return ResourceManager.GetString("ErrStrFilenameIsRequired", cgr);
            }
        }
        
        public static string ErrStrFilterNotSpecified {
            get {
                return ResourceManager.GetString("ErrStrFilterNotSpecified", cgr);
            }
        }
        
        public static string ErrStrImportError {
            get {
                return ResourceManager.GetString("ErrStrImportError", cgr);
            }
        }
        
        public static string ErrStrInvalidNumber {
            get {
                return ResourceManager.GetString("ErrStrInvalidNumber", cgr);
            }
        }
        
        public static string ErrStrLayerNameCannotBeBlank {
            get {
                return ResourceManager.GetString("ErrStrLayerNameCannotBeBlank", cgr);
            }
        }
        
        public static string ErrStrLoginSharePoint {
            get {
                return ResourceManager.GetString("ErrStrLoginSharePoint", cgr);
            }
        }
        
        public static string ErrStrLoginSharePointBadSite {
            get {
                return ResourceManager.GetString("ErrStrLoginSharePointBadSite", cgr);
            }
        }
        
        public static string ErrStrMinimumMustBeLessThanMaxmimum {
            get {
                return ResourceManager.GetString("ErrStrMinimumMustBeLessThanMaxmimum", cgr);
            }
        }
        
        public static string ErrStrMissingSharePointLibrary {
            get {
                return ResourceManager.GetString("ErrStrMissingSharePointLibrary", cgr);
            }
        }
        
        public static string ErrStrMissMatchedTagsFound {
            get {
                return ResourceManager.GetString("ErrStrMissMatchedTagsFound", cgr);
            }
        }
        
        public static string ErrStrNameIsRequired {
            get {
                return ResourceManager.GetString("ErrStrNameIsRequired", cgr);
            }
        }
        
        public static string ErrStrNoPageNumbered {
            get {
                return ResourceManager.GetString("ErrStrNoPageNumbered", cgr);
            }
        }
        
        public static string ErrStrNoValidSharePointForBrowsing {
            get {
                return ResourceManager.GetString("ErrStrNoValidSharePointForBrowsing", cgr);
            }
        }
        
        public static string ErrStrOnlySelfSignDigitalIDsCanBeDeleted {
            get {
                return ResourceManager.GetString("ErrStrOnlySelfSignDigitalIDsCanBeDeleted", cgr);
            }
        }
        
        public static string ErrStrOpeningFileBusy {
            get {
                return ResourceManager.GetString("ErrStrOpeningFileBusy", cgr);
            }
        }
        
        public static string ErrStrPasswordConfirmation {
            get {
                return ResourceManager.GetString("ErrStrPasswordConfirmation", cgr);
            }
        }
        
        public static string ErrStrPasswordMustHave5Characters {
            get {
                return ResourceManager.GetString("ErrStrPasswordMustHave5Characters", cgr);
            }
        }
        
        public static string ErrStrPasswordRequiredPCKS12 {
            get {
                return ResourceManager.GetString("ErrStrPasswordRequiredPCKS12", cgr);
            }
        }
        
        public static string ErrStrPleaseSelectDigitalID {
            get {
                return ResourceManager.GetString("ErrStrPleaseSelectDigitalID", cgr);
            }
        }
        
        public static string ErrStrReadingRecoveryFile {
            get {
                return ResourceManager.GetString("ErrStrReadingRecoveryFile", cgr);
            }
        }
        
        public static string ErrStrSharePointCannotLocateFile {
            get {
                return ResourceManager.GetString("ErrStrSharePointCannotLocateFile", cgr);
            }
        }
        
        public static string ErrStrSharePointCannotSaveOverSelf {
            get {
                return ResourceManager.GetString("ErrStrSharePointCannotSaveOverSelf", cgr);
            }
        }
        
        public static string ErrStrSharePointDocPropertiesNumInvalid {
            get {
                return ResourceManager.GetString("ErrStrSharePointDocPropertiesNumInvalid", cgr);
            }
        }
        
        public static string ErrStrSharePointDocPropertiesNumOutOfRange {
            get {
                return ResourceManager.GetString("ErrStrSharePointDocPropertiesNumOutOfRange", cgr);
            }
        }
        
        public static string ErrStrSharePointDocPropertiesNumTooHigh {
            get {
                return ResourceManager.GetString("ErrStrSharePointDocPropertiesNumTooHigh", cgr);
            }
        }
        
        public static string ErrStrSharePointDocPropertiesNumTooLow {
            get {
                return ResourceManager.GetString("ErrStrSharePointDocPropertiesNumTooLow", cgr);
            }
        }
        
        public static string ErrStrSharePointDocPropertiesUpdateFailed {
            get {
                return ResourceManager.GetString("ErrStrSharePointDocPropertiesUpdateFailed", cgr);
            }
        }
        
        public static string ErrStrSharePointEmptyRequiredMetadata {
            get {
                return ResourceManager.GetString("ErrStrSharePointEmptyRequiredMetadata", cgr);
            }
        }
        
        public static string ErrStrSharePointFailedToDownload {
            get {
                return ResourceManager.GetString("ErrStrSharePointFailedToDownload", cgr);
            }
        }
        
        public static string ErrStrSharePointFileLockedByAnotherUser {
            get {
                return ResourceManager.GetString("ErrStrSharePointFileLockedByAnotherUser", cgr);
            }
        }
        
        public static string ErrStrSharePointFileNotLocated {
            get {
                return ResourceManager.GetString("ErrStrSharePointFileNotLocated", cgr);
            }
        }
        
        public static string ErrStrSharePointFileTooLarge {
            get {
                return ResourceManager.GetString("ErrStrSharePointFileTooLarge", cgr);
            }
        }
        
        public static string ErrStrSharePointFormattedDownloadFailed {
            get {
                return ResourceManager.GetString("ErrStrSharePointFormattedDownloadFailed", cgr);
            }
        }
        
        public static string ErrStrSharePointFormattedInvalidFolder {
            get {
                return ResourceManager.GetString("ErrStrSharePointFormattedInvalidFolder", cgr);
            }
        }
        
        public static string ErrStrSharePointInitTimeout {
            get {
                return ResourceManager.GetString("ErrStrSharePointInitTimeout", cgr);
            }
        }
        
        public static string ErrStrSharePointInvalidSiteEntered {
            get {
                return ResourceManager.GetString("ErrStrSharePointInvalidSiteEntered", cgr);
            }
        }
        
        public static string ErrStrSharePointLookupDataUnavailable {
            get {
                return ResourceManager.GetString("ErrStrSharePointLookupDataUnavailable", cgr);
            }
        }
        
        public static string ErrStrSharePointMustSaveLocally {
            get {
                return ResourceManager.GetString("ErrStrSharePointMustSaveLocally", cgr);
            }
        }
        
        public static string ErrStrSharePointUploadFailed {
            get {
                return ResourceManager.GetString("ErrStrSharePointUploadFailed", cgr);
            }
        }
        
        public static string ErrStrSharePointWrongSubSite {
            get {
                return ResourceManager.GetString("ErrStrSharePointWrongSubSite", cgr);
            }
        }
        
        public static string ErrStrSpellingCouldNotFindMatchingCulture {
            get {
                return ResourceManager.GetString("ErrStrSpellingCouldNotFindMatchingCulture", cgr);
            }
        }
        
        public static string ErrStrSpellingDictionaryAlreadyExists {
            get {
                return ResourceManager.GetString("ErrStrSpellingDictionaryAlreadyExists", cgr);
            }
        }
        
        public static string ErrStrTheChosenNameContainsInvalidCharacters {
            get {
                return ResourceManager.GetString("ErrStrTheChosenNameContainsInvalidCharacters", cgr);
            }
        }
        
        public static string ErrStrTitleIsRequired {
            get {
                return ResourceManager.GetString("ErrStrTitleIsRequired", cgr);
            }
        }
        
        public static string ErrStrTitleMustBeUnique {
            get {
                return ResourceManager.GetString("ErrStrTitleMustBeUnique", cgr);
            }
        }
        
        public static System.Drawing.Bitmap exit_3d_mode {
            get {
                object obj = ResourceManager.GetObject("exit_3d_mode", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap exit_3d_mode_40x40 {
            get {
                object obj = ResourceManager.GetObject("exit_3d_mode_40x40", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap exit_3d_mode_down {
            get {
                object obj = ResourceManager.GetObject("exit_3d_mode_down", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap exit_3d_mode_down_40x40 {
            get {
                object obj = ResourceManager.GetObject("exit_3d_mode_down_40x40", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap exit_3d_mode_hover {
            get {
                object obj = ResourceManager.GetObject("exit_3d_mode_hover", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap exit_3d_mode_hover_40x40 {
            get {
                object obj = ResourceManager.GetObject("exit_3d_mode_hover_40x40", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap expand {
            get {
                object obj = ResourceManager.GetObject("expand", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap expand_40x40 {
            get {
                object obj = ResourceManager.GetObject("expand_40x40", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap export {
            get {
                object obj = ResourceManager.GetObject("export", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap export_40x40 {
            get {
                object obj = ResourceManager.GetObject("export_40x40", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap export_capture_32x32 {
            get {
                object obj = ResourceManager.GetObject("export_capture_32x32", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap export_capture_64x64 {
            get {
                object obj = ResourceManager.GetObject("export_capture_64x64", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap eyeball_12x12 {
            get {
                object obj = ResourceManager.GetObject("eyeball_12x12", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap eyeball_24x24 {
            get {
                object obj = ResourceManager.GetObject("eyeball_24x24", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap eyeball_gray_12x12 {
            get {
                object obj = ResourceManager.GetObject("eyeball_gray_12x12", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap eyeball_gray_24x24 {
            get {
                object obj = ResourceManager.GetObject("eyeball_gray_24x24", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap file_access_folder_level_up {
            get {
                object obj = ResourceManager.GetObject("file_access_folder_level_up", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap file_access_folder_level_up_40x40 {
            get {
                object obj = ResourceManager.GetObject("file_access_folder_level_up_40x40", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap file_access_new_folder {
            get {
                object obj = ResourceManager.GetObject("file_access_new_folder", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap file_access_new_folder_40x40 {
            get {
                object obj = ResourceManager.GetObject("file_access_new_folder_40x40", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap file_attachment {
            get {
                object obj = ResourceManager.GetObject("file_attachment", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap file_attachment_40x40 {
            get {
                object obj = ResourceManager.GetObject("file_attachment_40x40", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap file_close_16x16 {
            get {
                object obj = ResourceManager.GetObject("file_close_16x16", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap file_close_32x32 {
            get {
                object obj = ResourceManager.GetObject("file_close_32x32", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap filter {
            get {
                object obj = ResourceManager.GetObject("filter", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap filter_40x40 {
            get {
                object obj = ResourceManager.GetObject("filter_40x40", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap flag {
            get {
                object obj = ResourceManager.GetObject("flag", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap flag_40x40 {
            get {
                object obj = ResourceManager.GetObject("flag_40x40", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap flag_add {
            get {
                object obj = ResourceManager.GetObject("flag_add", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap flag_add_40x40 {
            get {
                object obj = ResourceManager.GetObject("flag_add_40x40", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap folder_50x50 {
            get {
                object obj = ResourceManager.GetObject("folder_50x50", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap hide_markups {
            get {
                object obj = ResourceManager.GetObject("hide_markups", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap hide_markups_40x40 {
            get {
                object obj = ResourceManager.GetObject("hide_markups_40x40", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap highlighter {
            get {
                object obj = ResourceManager.GetObject("highlighter", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap highlighter_40x40 {
            get {
                object obj = ResourceManager.GetObject("highlighter_40x40", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap hyperlink {
            get {
                object obj = ResourceManager.GetObject("hyperlink", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap hyperlink_16x16 {
            get {
                object obj = ResourceManager.GetObject("hyperlink_16x16", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap hyperlink_32x32 {
            get {
                object obj = ResourceManager.GetObject("hyperlink_32x32", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap hyperlink_40x40 {
            get {
                object obj = ResourceManager.GetObject("hyperlink_40x40", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap image {
            get {
                object obj = ResourceManager.GetObject("image", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap image_40x40 {
            get {
                object obj = ResourceManager.GetObject("image_40x40", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap javascript {
            get {
                object obj = ResourceManager.GetObject("javascript", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap javascript_40x40 {
            get {
                object obj = ResourceManager.GetObject("javascript_40x40", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap layers {
            get {
                object obj = ResourceManager.GetObject("layers", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap layers_40x40 {
            get {
                object obj = ResourceManager.GetObject("layers_40x40", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap leaderline {
            get {
                object obj = ResourceManager.GetObject("leaderline", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap leaderline_40x40 {
            get {
                object obj = ResourceManager.GetObject("leaderline_40x40", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap line {
            get {
                object obj = ResourceManager.GetObject("line", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap line_40x40 {
            get {
                object obj = ResourceManager.GetObject("line_40x40", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap line_arrow {
            get {
                object obj = ResourceManager.GetObject("line_arrow", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap line_arrow_40x40 {
            get {
                object obj = ResourceManager.GetObject("line_arrow_40x40", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap lock_12x12 {
            get {
                object obj = ResourceManager.GetObject("lock_12x12", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap lock_24x24 {
            get {
                object obj = ResourceManager.GetObject("lock_24x24", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap lock_gold {
            get {
                object obj = ResourceManager.GetObject("lock_gold", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap lock_gold_40x40 {
            get {
                object obj = ResourceManager.GetObject("lock_gold_40x40", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap lock_visibility_12x12 {
            get {
                object obj = ResourceManager.GetObject("lock_visibility_12x12", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap lock_visibility_24x24 {
            get {
                object obj = ResourceManager.GetObject("lock_visibility_24x24", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap markups_group {
            get {
                object obj = ResourceManager.GetObject("markups_group", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap markups_group_40x40 {
            get {
                object obj = ResourceManager.GetObject("markups_group_40x40", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap markups_list {
            get {
                object obj = ResourceManager.GetObject("markups_list", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap markups_list_40x40 {
            get {
                object obj = ResourceManager.GetObject("markups_list_40x40", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap measure_angle {
            get {
                object obj = ResourceManager.GetObject("measure_angle", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap measure_angle_40x40 {
            get {
                object obj = ResourceManager.GetObject("measure_angle_40x40", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap measure_area {
            get {
                object obj = ResourceManager.GetObject("measure_area", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap measure_area_40x40 {
            get {
                object obj = ResourceManager.GetObject("measure_area_40x40", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap measure_counter {
            get {
                object obj = ResourceManager.GetObject("measure_counter", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap measure_counter_40x40 {
            get {
                object obj = ResourceManager.GetObject("measure_counter_40x40", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap measure_diameter {
            get {
                object obj = ResourceManager.GetObject("measure_diameter", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap measure_diameter_40x40 {
            get {
                object obj = ResourceManager.GetObject("measure_diameter_40x40", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap measure_length {
            get {
                object obj = ResourceManager.GetObject("measure_length", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap measure_length_40x40 {
            get {
                object obj = ResourceManager.GetObject("measure_length_40x40", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap measure_perimeter {
            get {
                object obj = ResourceManager.GetObject("measure_perimeter", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap measure_perimeter_40x40 {
            get {
                object obj = ResourceManager.GetObject("measure_perimeter_40x40", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap measure_radius {
            get {
                object obj = ResourceManager.GetObject("measure_radius", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap measure_radius_40x40 {
            get {
                object obj = ResourceManager.GetObject("measure_radius_40x40", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap measure_volume {
            get {
                object obj = ResourceManager.GetObject("measure_volume", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap measure_volume_40x40 {
            get {
                object obj = ResourceManager.GetObject("measure_volume_40x40", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static string MsgContentsDiameter {
            get {
                return ResourceManager.GetString("MsgContentsDiameter", cgr);
            }
        }
        
        public static string MsgIsReadOnly {
            get {
                return ResourceManager.GetString("MsgIsReadOnly", cgr);
            }
        }
        
        public static string MsgPage {
            get {
                return ResourceManager.GetString("MsgPage", cgr);
            }
        }
        
        public static string MsgPerimeter {
            get {
                return ResourceManager.GetString("MsgPerimeter", cgr);
            }
        }
        
        public static string MsgStrConfirmDelete {
            get {
                return ResourceManager.GetString("MsgStrConfirmDelete", cgr);
            }
        }
        
        public static string MsgStrPDFAUnlockMessage {
            get {
                return ResourceManager.GetString("MsgStrPDFAUnlockMessage", cgr);
            }
        }
        
        public static string MsgStrPleaseEnterPasswordDigitalID {
            get {
                return ResourceManager.GetString("MsgStrPleaseEnterPasswordDigitalID", cgr);
            }
        }
        
        public static string MsgSubjectGroup {
            get {
                return ResourceManager.GetString("MsgSubjectGroup", cgr);
            }
        }
        
        public static System.Drawing.Bitmap nav_begin {
            get {
                object obj = ResourceManager.GetObject("nav_begin", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap nav_begin_40x40 {
            get {
                object obj = ResourceManager.GetObject("nav_begin_40x40", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap nav_end {
            get {
                object obj = ResourceManager.GetObject("nav_end", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap nav_end_40x40 {
            get {
                object obj = ResourceManager.GetObject("nav_end_40x40", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap nav_next {
            get {
                object obj = ResourceManager.GetObject("nav_next", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap nav_next_32x32 {
            get {
                object obj = ResourceManager.GetObject("nav_next_32x32", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap nav_next_40x40 {
            get {
                object obj = ResourceManager.GetObject("nav_next_40x40", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap nav_next_64x64 {
            get {
                object obj = ResourceManager.GetObject("nav_next_64x64", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap nav_previous {
            get {
                object obj = ResourceManager.GetObject("nav_previous", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap nav_previous_32x32 {
            get {
                object obj = ResourceManager.GetObject("nav_previous_32x32", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap nav_previous_40x40 {
            get {
                object obj = ResourceManager.GetObject("nav_previous_40x40", cgr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
