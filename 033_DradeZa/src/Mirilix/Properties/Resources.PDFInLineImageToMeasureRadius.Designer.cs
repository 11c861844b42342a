#pragma warning disable 1591

namespace Mirilix.Properties {
    using System;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public partial class Resources {
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string ErrMsgPDFInLineImageErrorProcessingData {
            get {
                return ResourceManager.GetString("ErrMsgPDFInLineImageErrorProcessingData", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string ErrMsgPDFObjectDoesNotSupportToPDFStream {
            get {
                return ResourceManager.GetString("ErrMsgPDFObjectDoesNotSupportToPDFStream", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string ErrMsgPDFObjectDoesNotSupportToPDFString {
            get {
                return ResourceManager.GetString("ErrMsgPDFObjectDoesNotSupportToPDFString", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string ErrMsgPDFPrintSetupCannotBeNull {
            get {
                return ResourceManager.GetString("ErrMsgPDFPrintSetupCannotBeNull", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string ErrMsgRegionGenericRefinementPullingFromPageBuffer {
            get {
                return ResourceManager.GetString("ErrMsgRegionGenericRefinementPullingFromPageBuffer", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string ErrMsgRichTextColorFormatInvalid {
            get {
                return ResourceManager.GetString("ErrMsgRichTextColorFormatInvalid", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string ErrMsgSecureDocumentsCannotBePrinted {
            get {
                return ResourceManager.GetString("ErrMsgSecureDocumentsCannotBePrinted", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string ErrMsgSomeAnnotDidNotGetImported {
            get {
                return ResourceManager.GetString("ErrMsgSomeAnnotDidNotGetImported", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string ErrMsgUnSupportedLZWType {
            get {
                return ResourceManager.GetString("ErrMsgUnSupportedLZWType", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap error {
            get {
                object obj = ResourceManager.GetObject("error", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string ErrPermissionRequiredToExportDocument {
            get {
                return ResourceManager.GetString("ErrPermissionRequiredToExportDocument", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string ErrPermissionRequiredToExportFormFields {
            get {
                return ResourceManager.GetString("ErrPermissionRequiredToExportFormFields", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string ErrPermissionRequiredToSaveAsImage {
            get {
                return ResourceManager.GetString("ErrPermissionRequiredToSaveAsImage", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string ErrPermissionRequiredToSaveAsText {
            get {
                return ResourceManager.GetString("ErrPermissionRequiredToSaveAsText", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string ErrRichMediaUnsupported {
            get {
                return ResourceManager.GetString("ErrRichMediaUnsupported", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string ErrStrAtLeastOneColumnMustBeVisible {
            get {
                return ResourceManager.GetString("ErrStrAtLeastOneColumnMustBeVisible", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string ErrStrCannotCreateNewDocumentFromSecuredPDFTemplate {
            get {
                return ResourceManager.GetString("ErrStrCannotCreateNewDocumentFromSecuredPDFTemplate", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string ErrStrCannotFindPageInDocument {
            get {
                return ResourceManager.GetString("ErrStrCannotFindPageInDocument", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string ErrStrCannotFitOnPage {
            get {
                return ResourceManager.GetString("ErrStrCannotFitOnPage", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string ErrStrChoiceItemMustBeUnique {
            get {
                return ResourceManager.GetString("ErrStrChoiceItemMustBeUnique", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string ErrStrColumnNameIsRequired {
            get {
                return ResourceManager.GetString("ErrStrColumnNameIsRequired", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string ErrStrCouldNotConnectToMirilixStudio {
            get {
                return ResourceManager.GetString("ErrStrCouldNotConnectToMirilixStudio", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string ErrStrCouldNotOpenFile {
            get {
                return ResourceManager.GetString("ErrStrCouldNotOpenFile", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string ErrStrDefaultMustBeGreaterThanMinimum {
            get {
                return ResourceManager.GetString("ErrStrDefaultMustBeGreaterThanMinimum", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string ErrStrDefaultMustBeLessThanMaximum {
            get {
                return ResourceManager.GetString("ErrStrDefaultMustBeLessThanMaximum", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string ErrStrDeviceFailed {
            get {
                return ResourceManager.GetString("ErrStrDeviceFailed", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string ErrStrDeviceNotResponding {
            get {
                return ResourceManager.GetString("ErrStrDeviceNotResponding", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string ErrStrDigitalIDAlreadyExists {
            get {
                return ResourceManager.GetString("ErrStrDigitalIDAlreadyExists", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string ErrStrDigitalIDUnavailable {
            get {
                return ResourceManager.GetString("ErrStrDigitalIDUnavailable", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string ErrStrEditTextVerticalWritingMode {
            get {
                return ResourceManager.GetString("ErrStrEditTextVerticalWritingMode", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string ErrStrEmailIsRequired {
            get {
                return ResourceManager.GetString("ErrStrEmailIsRequired", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string ErrStrErrorChangingPassword {
            get {
                return ResourceManager.GetString("ErrStrErrorChangingPassword", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string ErrStrErrorExportingCertificate {
            get {
                return ResourceManager.GetString("ErrStrErrorExportingCertificate", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string ErrStrErrorImportingPreferencesWrongVersion {
            get {
                return ResourceManager.GetString("ErrStrErrorImportingPreferencesWrongVersion", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string ErrStrErrorLoadingDigitalIDs {
            get {
                return ResourceManager.GetString("ErrStrErrorLoadingDigitalIDs", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string ErrStrErrorLoadingTrustedIDs {
            get {
                return ResourceManager.GetString("ErrStrErrorLoadingTrustedIDs", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string ErrStrExceptionExportingPreferences {
            get {
                return ResourceManager.GetString("ErrStrExceptionExportingPreferences", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string ErrStrExceptionImportingPreferences {
            get {
                return ResourceManager.GetString("ErrStrExceptionImportingPreferences", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string ErrStrExpectedTypeFound {
            get {
                return ResourceManager.GetString("ErrStrExpectedTypeFound", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string ErrStrFilenameInvalid {
            get {
                return ResourceManager.GetString("ErrStrFilenameInvalid", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string ErrStrFilenameIsRequired {
            get {
                return ResourceManager.GetString("ErrStrFilenameIsRequired", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string ErrStrFilterNotSpecified {
            get {
                return ResourceManager.GetString("ErrStrFilterNotSpecified", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string ErrStrImportError {
            get {
                return ResourceManager.GetString("ErrStrImportError", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string ErrStrInvalidNumber {
            get {
                return ResourceManager.GetString("ErrStrInvalidNumber", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string ErrStrLayerNameCannotBeBlank {
            get {
                return ResourceManager.GetString("ErrStrLayerNameCannotBeBlank", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string ErrStrLoginSharePoint {
            get {
                return ResourceManager.GetString("ErrStrLoginSharePoint", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string ErrStrLoginSharePointBadSite {
            get {
                return ResourceManager.GetString("ErrStrLoginSharePointBadSite", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string ErrStrMinimumMustBeLessThanMaxmimum {
            get {
                return ResourceManager.GetString("ErrStrMinimumMustBeLessThanMaxmimum", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string ErrStrMissingSharePointLibrary {
            get {
                return ResourceManager.GetString("ErrStrMissingSharePointLibrary", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string ErrStrMissMatchedTagsFound {
            get {
                return ResourceManager.GetString("ErrStrMissMatchedTagsFound", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string ErrStrNameIsRequired {
            get {
                return ResourceManager.GetString("ErrStrNameIsRequired", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string ErrStrNoPageNumbered {
            get {
                return ResourceManager.GetString("ErrStrNoPageNumbered", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string ErrStrNoValidSharePointForBrowsing {
            get {
                return ResourceManager.GetString("ErrStrNoValidSharePointForBrowsing", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string ErrStrOnlySelfSignDigitalIDsCanBeDeleted {
            get {
                return ResourceManager.GetString("ErrStrOnlySelfSignDigitalIDsCanBeDeleted", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string ErrStrOpeningFileBusy {
            get {
                return ResourceManager.GetString("ErrStrOpeningFileBusy", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string ErrStrPasswordConfirmation {
            get {
                return ResourceManager.GetString("ErrStrPasswordConfirmation", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string ErrStrPasswordMustHave5Characters {
            get {
                return ResourceManager.GetString("ErrStrPasswordMustHave5Characters", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string ErrStrPasswordRequiredPCKS12 {
            get {
                return ResourceManager.GetString("ErrStrPasswordRequiredPCKS12", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string ErrStrPleaseSelectDigitalID {
            get {
                return ResourceManager.GetString("ErrStrPleaseSelectDigitalID", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string ErrStrReadingRecoveryFile {
            get {
                return ResourceManager.GetString("ErrStrReadingRecoveryFile", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string ErrStrSharePointCannotLocateFile {
            get {
                return ResourceManager.GetString("ErrStrSharePointCannotLocateFile", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string ErrStrSharePointCannotSaveOverSelf {
            get {
                return ResourceManager.GetString("ErrStrSharePointCannotSaveOverSelf", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string ErrStrSharePointDocPropertiesNumInvalid {
            get {
                return ResourceManager.GetString("ErrStrSharePointDocPropertiesNumInvalid", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string ErrStrSharePointDocPropertiesNumOutOfRange {
            get {
                return ResourceManager.GetString("ErrStrSharePointDocPropertiesNumOutOfRange", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string ErrStrSharePointDocPropertiesNumTooHigh {
            get {
                return ResourceManager.GetString("ErrStrSharePointDocPropertiesNumTooHigh", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string ErrStrSharePointDocPropertiesNumTooLow {
            get {
                return ResourceManager.GetString("ErrStrSharePointDocPropertiesNumTooLow", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string ErrStrSharePointDocPropertiesUpdateFailed {
            get {
                return ResourceManager.GetString("ErrStrSharePointDocPropertiesUpdateFailed", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string ErrStrSharePointEmptyRequiredMetadata {
            get {
                return ResourceManager.GetString("ErrStrSharePointEmptyRequiredMetadata", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string ErrStrSharePointFailedToDownload {
            get {
                return ResourceManager.GetString("ErrStrSharePointFailedToDownload", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string ErrStrSharePointFileLockedByAnotherUser {
            get {
                return ResourceManager.GetString("ErrStrSharePointFileLockedByAnotherUser", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string ErrStrSharePointFileNotLocated {
            get {
                return ResourceManager.GetString("ErrStrSharePointFileNotLocated", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string ErrStrSharePointFileTooLarge {
            get {
                return ResourceManager.GetString("ErrStrSharePointFileTooLarge", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string ErrStrSharePointFormattedDownloadFailed {
            get {
                return ResourceManager.GetString("ErrStrSharePointFormattedDownloadFailed", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string ErrStrSharePointFormattedInvalidFolder {
            get {
                return ResourceManager.GetString("ErrStrSharePointFormattedInvalidFolder", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string ErrStrSharePointInitTimeout {
            get {
                return ResourceManager.GetString("ErrStrSharePointInitTimeout", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string ErrStrSharePointInvalidSiteEntered {
            get {
                return ResourceManager.GetString("ErrStrSharePointInvalidSiteEntered", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string ErrStrSharePointMustSaveLocally {
            get {
                return ResourceManager.GetString("ErrStrSharePointMustSaveLocally", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string ErrStrSharePointUploadFailed {
            get {
                return ResourceManager.GetString("ErrStrSharePointUploadFailed", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string ErrStrSharePointWrongSubSite {
            get {
                return ResourceManager.GetString("ErrStrSharePointWrongSubSite", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string ErrStrSpellingCouldNotFindMatchingCulture {
            get {
                return ResourceManager.GetString("ErrStrSpellingCouldNotFindMatchingCulture", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string ErrStrSpellingDictionaryAlreadyExists {
            get {
                return ResourceManager.GetString("ErrStrSpellingDictionaryAlreadyExists", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string ErrStrTheChosenNameContainsInvalidCharacters {
            get {
                return ResourceManager.GetString("ErrStrTheChosenNameContainsInvalidCharacters", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string ErrStrTitleIsRequired {
            get {
                return ResourceManager.GetString("ErrStrTitleIsRequired", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string ErrStrTitleMustBeUnique {
            get {
                return ResourceManager.GetString("ErrStrTitleMustBeUnique", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap exit_3d_mode {
            get {
                object obj = ResourceManager.GetObject("exit_3d_mode", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap exit_3d_mode_40x40 {
            get {
                object obj = ResourceManager.GetObject("exit_3d_mode_40x40", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap exit_3d_mode_down {
            get {
                object obj = ResourceManager.GetObject("exit_3d_mode_down", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap exit_3d_mode_down_40x40 {
            get {
                object obj = ResourceManager.GetObject("exit_3d_mode_down_40x40", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap exit_3d_mode_hover {
            get {
                object obj = ResourceManager.GetObject("exit_3d_mode_hover", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap exit_3d_mode_hover_40x40 {
            get {
                object obj = ResourceManager.GetObject("exit_3d_mode_hover_40x40", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap expand {
            get {
                object obj = ResourceManager.GetObject("expand", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap expand_40x40 {
            get {
                object obj = ResourceManager.GetObject("expand_40x40", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap export {
            get {
                object obj = ResourceManager.GetObject("export", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap export_40x40 {
            get {
                object obj = ResourceManager.GetObject("export_40x40", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap eyeball_12x12 {
            get {
                object obj = ResourceManager.GetObject("eyeball_12x12", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap eyeball_24x24 {
            get {
                object obj = ResourceManager.GetObject("eyeball_24x24", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap eyeball_gray_12x12 {
            get {
                object obj = ResourceManager.GetObject("eyeball_gray_12x12", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap eyeball_gray_24x24 {
            get {
                object obj = ResourceManager.GetObject("eyeball_gray_24x24", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap file_access_folder_level_up {
            get {
                object obj = ResourceManager.GetObject("file_access_folder_level_up", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap file_access_folder_level_up_40x40 {
            get {
                object obj = ResourceManager.GetObject("file_access_folder_level_up_40x40", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap file_access_new_folder {
            get {
                object obj = ResourceManager.GetObject("file_access_new_folder", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap file_access_new_folder_40x40 {
            get {
                object obj = ResourceManager.GetObject("file_access_new_folder_40x40", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap file_attachment {
            get {
                object obj = ResourceManager.GetObject("file_attachment", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap file_attachment_40x40 {
            get {
                object obj = ResourceManager.GetObject("file_attachment_40x40", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap file_close_16x16 {
            get {
                object obj = ResourceManager.GetObject("file_close_16x16", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap file_close_32x32 {
            get {
                object obj = ResourceManager.GetObject("file_close_32x32", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap filter {
            get {
                object obj = ResourceManager.GetObject("filter", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap filter_40x40 {
            get {
                object obj = ResourceManager.GetObject("filter_40x40", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string FitBox {
            get {
                return ResourceManager.GetString("FitBox", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string FitBoxHorizontal {
            get {
                return ResourceManager.GetString("FitBoxHorizontal", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string FitBoxVertical {
            get {
                return ResourceManager.GetString("FitBoxVertical", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string FitLocationAndZoom {
            get {
                return ResourceManager.GetString("FitLocationAndZoom", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string FitPage {
            get {
                return ResourceManager.GetString("FitPage", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap flag {
            get {
                object obj = ResourceManager.GetObject("flag", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap flag_40x40 {
            get {
                object obj = ResourceManager.GetObject("flag_40x40", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap flag_add {
            get {
                object obj = ResourceManager.GetObject("flag_add", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap flag_add_40x40 {
            get {
                object obj = ResourceManager.GetObject("flag_add_40x40", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap folder_50x50 {
            get {
                object obj = ResourceManager.GetObject("folder_50x50", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap hide_markups {
            get {
                object obj = ResourceManager.GetObject("hide_markups", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap hide_markups_40x40 {
            get {
                object obj = ResourceManager.GetObject("hide_markups_40x40", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap highlighter {
            get {
                object obj = ResourceManager.GetObject("highlighter", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap highlighter_40x40 {
            get {
                object obj = ResourceManager.GetObject("highlighter_40x40", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap hyperlink {
            get {
                object obj = ResourceManager.GetObject("hyperlink", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap hyperlink_16x16 {
            get {
                object obj = ResourceManager.GetObject("hyperlink_16x16", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap hyperlink_32x32 {
            get {
                object obj = ResourceManager.GetObject("hyperlink_32x32", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap hyperlink_40x40 {
            get {
                object obj = ResourceManager.GetObject("hyperlink_40x40", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap image {
            get {
                object obj = ResourceManager.GetObject("image", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap image_40x40 {
            get {
                object obj = ResourceManager.GetObject("image_40x40", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string ImportComments {
            get {
                return ResourceManager.GetString("ImportComments", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap javascript {
            get {
                object obj = ResourceManager.GetObject("javascript", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap javascript_40x40 {
            get {
                object obj = ResourceManager.GetObject("javascript_40x40", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string JScript_IDS_AM {
            get {
                return ResourceManager.GetString("JScript_IDS_AM", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string JScript_IDS_GREATER_THAN {
            get {
                return ResourceManager.GetString("JScript_IDS_GREATER_THAN", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string JScript_IDS_GT_AND_LT {
            get {
                return ResourceManager.GetString("JScript_IDS_GT_AND_LT", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string JScript_IDS_INVALID_DATE {
            get {
                return ResourceManager.GetString("JScript_IDS_INVALID_DATE", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string JScript_IDS_INVALID_DATE2 {
            get {
                return ResourceManager.GetString("JScript_IDS_INVALID_DATE2", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string JScript_IDS_INVALID_MONTH {
            get {
                return ResourceManager.GetString("JScript_IDS_INVALID_MONTH", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string JScript_IDS_INVALID_VALUE {
            get {
                return ResourceManager.GetString("JScript_IDS_INVALID_VALUE", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string JScript_IDS_LESS_THAN {
            get {
                return ResourceManager.GetString("JScript_IDS_LESS_THAN", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string JScript_IDS_MONTH_INFO {
            get {
                return ResourceManager.GetString("JScript_IDS_MONTH_INFO", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string JScript_IDS_PM {
            get {
                return ResourceManager.GetString("JScript_IDS_PM", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        public static string JScript_IDS_STARTUP_CONSOLE_MSG {
            get {
                return ResourceManager.GetString("JScript_IDS_STARTUP_CONSOLE_MSG", drr);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap layers {
            get {
                object obj = ResourceManager.GetObject("layers", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap layers_40x40 {
            get {
                object obj = ResourceManager.GetObject("layers_40x40", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap leaderline {
            get {
                object obj = ResourceManager.GetObject("leaderline", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap leaderline_40x40 {
            get {
                object obj = ResourceManager.GetObject("leaderline_40x40", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap line {
            get {
                object obj = ResourceManager.GetObject("line", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap line_40x40 {
            get {
                object obj = ResourceManager.GetObject("line_40x40", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap line_arrow {
            get {
                object obj = ResourceManager.GetObject("line_arrow", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap line_arrow_40x40 {
            get {
                object obj = ResourceManager.GetObject("line_arrow_40x40", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        public static byte[] LinePixelShader {
            get {
                object obj = ResourceManager.GetObject("LinePixelShader", drr);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        public static byte[] LinePixelShader9 {
            get {
                object obj = ResourceManager.GetObject("LinePixelShader9", drr);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        public static byte[] LineVertexShader {
            get {
                object obj = ResourceManager.GetObject("LineVertexShader", drr);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Byte[].
        /// </summary>
        public static byte[] LineVertexShader9 {
            get {
                object obj = ResourceManager.GetObject("LineVertexShader9", drr);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap lock_12x12 {
            get {
                object obj = ResourceManager.GetObject("lock_12x12", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap lock_24x24 {
            get {
                object obj = ResourceManager.GetObject("lock_24x24", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap lock_gold {
            get {
                object obj = ResourceManager.GetObject("lock_gold", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap lock_gold_40x40 {
            get {
                object obj = ResourceManager.GetObject("lock_gold_40x40", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap lock_visibility_12x12 {
            get {
                object obj = ResourceManager.GetObject("lock_visibility_12x12", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap lock_visibility_24x24 {
            get {
                object obj = ResourceManager.GetObject("lock_visibility_24x24", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap markups_group {
            get {
                object obj = ResourceManager.GetObject("markups_group", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap markups_group_40x40 {
            get {
                object obj = ResourceManager.GetObject("markups_group_40x40", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap markups_list {
            get {
                object obj = ResourceManager.GetObject("markups_list", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap markups_list_40x40 {
            get {
                object obj = ResourceManager.GetObject("markups_list_40x40", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap measure_angle {
            get {
                object obj = ResourceManager.GetObject("measure_angle", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap measure_angle_40x40 {
            get {
                object obj = ResourceManager.GetObject("measure_angle_40x40", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap measure_area {
            get {
                object obj = ResourceManager.GetObject("measure_area", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap measure_area_40x40 {
            get {
                object obj = ResourceManager.GetObject("measure_area_40x40", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap measure_counter {
            get {
                object obj = ResourceManager.GetObject("measure_counter", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap measure_counter_40x40 {
            get {
                object obj = ResourceManager.GetObject("measure_counter_40x40", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap measure_diameter {
            get {
                object obj = ResourceManager.GetObject("measure_diameter", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap measure_diameter_40x40 {
            get {
                object obj = ResourceManager.GetObject("measure_diameter_40x40", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap measure_length {
            get {
                object obj = ResourceManager.GetObject("measure_length", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap measure_length_40x40 {
            get {
                object obj = ResourceManager.GetObject("measure_length_40x40", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap measure_perimeter {
            get {
                object obj = ResourceManager.GetObject("measure_perimeter", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap measure_perimeter_40x40 {
            get {
                object obj = ResourceManager.GetObject("measure_perimeter_40x40", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap measure_radius {
            get {
                object obj = ResourceManager.GetObject("measure_radius", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap measure_radius_40x40 {
            get {
                object obj = ResourceManager.GetObject("measure_radius_40x40", drr);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}

#pragma warning restore 1591
