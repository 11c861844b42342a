namespace Mirilix.Core.Localization.Properties.Translated {
    using System;
    
    
    public partial class Resources {
        
        /// <summary>
        ///   Looks up a localized string similar to This file has been encrypted with filter type {0}. Filter is not supported for decryption..
        /// </summary>
        public static string ErrMsgEncryptedWithAnUnsupportedFilter {
            get {
                return ResourceManager.GetString("ErrMsgEncryptedWithAnUnsupportedFilter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The version of the filter could not be recognized..
        /// </summary>
        public static string ErrMsgEncryptedWithAnUnsupportedFilterVersion {
            get {
                return ResourceManager.GetString("ErrMsgEncryptedWithAnUnsupportedFilterVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please enter a DMS Display name..
        /// </summary>
        public static string ErrMsgEnterDMSDisplayName {
            get {
                return ResourceManager.GetString("ErrMsgEnterDMSDisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please enter a ProjectWise datasource..
        /// </summary>
        public static string ErrMsgEnterProjectWiseDataSource {
            get {
                return ResourceManager.GetString("ErrMsgEnterProjectWiseDataSource", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please enter a SharePoint Site URL..
        /// </summary>
        public static string ErrMsgEnterSharePointSite {
            get {
                return ResourceManager.GetString("ErrMsgEnterSharePointSite", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to There was a problem creating the print job..
        /// </summary>
        public static string ErrMsgErrorCreatingPrintJob {
            get {
                return ResourceManager.GetString("ErrMsgErrorCreatingPrintJob", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error while importing the data to PDF. Can&apos;t find the file {0}..
        /// </summary>
        public static string ErrMsgErrorFDFOpeningPDF {
            get {
                return ResourceManager.GetString("ErrMsgErrorFDFOpeningPDF", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An error occurred while importing data to PDF. The generated XFDF file was not valid..
        /// </summary>
        public static string ErrMsgErrorImportingFDFUnsuported {
            get {
                return ResourceManager.GetString("ErrMsgErrorImportingFDFUnsuported", resourceCulture);
            }
        }
        
        public static string ErrMsgErrorOpeningFileContactSupport {
            get {
                return ResourceManager.GetString("ErrMsgErrorOpeningFileContactSupport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error parsing JBIG2 segment header..
        /// </summary>
        public static string ErrMsgErrorParsingJBIG2SegmentHeader {
            get {
                return ResourceManager.GetString("ErrMsgErrorParsingJBIG2SegmentHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}: cannot find file or protocol..
        /// </summary>
        public static string ErrMsgFailureToLaunchURI {
            get {
                return ResourceManager.GetString("ErrMsgFailureToLaunchURI", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The operation (ID {0}) is not implemented..
        /// </summary>
        public static string ErrMsgFeatureNotImplemented {
            get {
                return ResourceManager.GetString("ErrMsgFeatureNotImplemented", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The file is incompatible with this version of Revu / Studio..
        /// </summary>
        public static string ErrMsgFileIncompatible {
            get {
                return ResourceManager.GetString("ErrMsgFileIncompatible", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The file is currently open. Please close all instances to view or modify this file..
        /// </summary>
        public static string ErrMsgFileOpen {
            get {
                return ResourceManager.GetString("ErrMsgFileOpen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An error occurred while opening the file..
        /// </summary>
        public static string ErrMsgFileOpenError {
            get {
                return ResourceManager.GetString("ErrMsgFileOpenError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The filter &quot;{0}&quot; is not supported with image streams..
        /// </summary>
        public static string ErrMsgFilterNotSupportImageEncoding {
            get {
                return ResourceManager.GetString("ErrMsgFilterNotSupportImageEncoding", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The filter &quot;{0}&quot; is not supported with stream encoding..
        /// </summary>
        public static string ErrMsgFilterNotSupportStreamEncoding {
            get {
                return ResourceManager.GetString("ErrMsgFilterNotSupportStreamEncoding", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Font cache data store is corrupt. Please clear all font caches..
        /// </summary>
        public static string ErrMsgFontCacheCorrupt {
            get {
                return ResourceManager.GetString("ErrMsgFontCacheCorrupt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to At least one font did not get embedded because the embedding limitation e.g. NotEmbeddable, KernOnly, &quot;Bitmap embedding only&quot; in the font license has been hit..
        /// </summary>
        public static string ErrMsgFontNotEmbeddedDueToLicLimit {
            get {
                return ResourceManager.GetString("ErrMsgFontNotEmbeddedDueToLicLimit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0} failed to open FTP connection..
        /// </summary>
        public static string ErrMsgFtpNoConnect {
            get {
                return ResourceManager.GetString("ErrMsgFtpNoConnect", resourceCulture);
            }
        }
        
        public static string ErrMsgIllegalDoubleQuote {
            get {
                return ResourceManager.GetString("ErrMsgIllegalDoubleQuote", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The specified image file is not a bitmap..
        /// </summary>
        public static string ErrMsgImageIsNotABitmap {
            get {
                return ResourceManager.GetString("ErrMsgImageIsNotABitmap", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Index was out of range. Must be non-negative and less than the size of the collection..
        /// </summary>
        public static string ErrMsgIndexOutOfRange {
            get {
                return ResourceManager.GetString("ErrMsgIndexOutOfRange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The number of value elements is not equal to the number of value columns (during CSV Data Merge)..
        /// </summary>
        public static string ErrMsgInputCountDoesNotMatch {
            get {
                return ResourceManager.GetString("ErrMsgInputCountDoesNotMatch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Interior color is not supported..
        /// </summary>
        public static string ErrMsgInteriorColorNotSupported {
            get {
                return ResourceManager.GetString("ErrMsgInteriorColorNotSupported", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalid PostScript calculator function..
        /// </summary>
        public static string ErrMsgInvalidPostscriptCalculatorFuction {
            get {
                return ResourceManager.GetString("ErrMsgInvalidPostscriptCalculatorFuction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The PDF file contains an invalid trailer (the trailer does not point to the object stream)..
        /// </summary>
        public static string ErrMsgInvalidTrailerObjectPositionInPDFFile {
            get {
                return ResourceManager.GetString("ErrMsgInvalidTrailerObjectPositionInPDFFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The PDF file contains an invalid trailer (the trailer does not begin on the first character of a line)..
        /// </summary>
        public static string ErrMsgInvalidTrailerPositionInPDFFile {
            get {
                return ResourceManager.GetString("ErrMsgInvalidTrailerPositionInPDFFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Missing required fields..
        /// </summary>
        public static string ErrMsgMissingRequirededFields {
            get {
                return ResourceManager.GetString("ErrMsgMissingRequirededFields", resourceCulture);
            }
        }
        
        public static string ErrMsgNoConnectRemoteServer {
            get {
                return ResourceManager.GetString("ErrMsgNoConnectRemoteServer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot connect to remote server. Please make sure there is a working network connection..
        /// </summary>
        public static string ErrMsgNoConnectToRemoteServer {
            get {
                return ResourceManager.GetString("ErrMsgNoConnectToRemoteServer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The operation (ID {0}) is not allowed in a non-full-screen page mode..
        /// </summary>
        public static string ErrMsgNotAllowedInNonFullScreenPageMode {
            get {
                return ResourceManager.GetString("ErrMsgNotAllowedInNonFullScreenPageMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This file is not recognized as a valid font file..
        /// </summary>
        public static string ErrMsgNotAValidTypeFontFile {
            get {
                return ResourceManager.GetString("ErrMsgNotAValidTypeFontFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An error occurred opening {0}..
        /// </summary>
        public static string ErrMsgOpeningFile {
            get {
                return ResourceManager.GetString("ErrMsgOpeningFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to open this document. The PDF is protected via DRM..
        /// </summary>
        public static string ErrMsgOpenStampFileLocked {
            get {
                return ResourceManager.GetString("ErrMsgOpenStampFileLocked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to open this document. The file cannot be found at the specified location..
        /// </summary>
        public static string ErrMsgOpenStampFileNotFound {
            get {
                return ResourceManager.GetString("ErrMsgOpenStampFileNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to open the document. The password is incorrect..
        /// </summary>
        public static string ErrMsgOpenStampPasswordFailure {
            get {
                return ResourceManager.GetString("ErrMsgOpenStampPasswordFailure", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to open this document. The security settings are incompatible..
        /// </summary>
        public static string ErrMsgOpenStampSecuritySettings {
            get {
                return ResourceManager.GetString("ErrMsgOpenStampSecuritySettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Page titling is not implemented..
        /// </summary>
        public static string ErrMsgPageTitlingNotImplemented {
            get {
                return ResourceManager.GetString("ErrMsgPageTitlingNotImplemented", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pattern not supported by image.
        /// </summary>
        public static string ErrMsgPatternNotSupportedByImage {
            get {
                return ResourceManager.GetString("ErrMsgPatternNotSupportedByImage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to PCBRTRenderer only support PDFFontItem.
        /// </summary>
        public static string ErrMsgPCBRTRendererSupportOnlyPDFFontItem {
            get {
                return ResourceManager.GetString("ErrMsgPCBRTRendererSupportOnlyPDFFontItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This PDF object does not allow Write functions..
        /// </summary>
        public static string ErrMsgPDFBlockDoesNotSupportWrite {
            get {
                return ResourceManager.GetString("ErrMsgPDFBlockDoesNotSupportWrite", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This PDF object does not allow writing as a stream..
        /// </summary>
        public static string ErrMsgPDFObjectDoesNotSupportToPDFStream {
            get {
                return ResourceManager.GetString("ErrMsgPDFObjectDoesNotSupportToPDFStream", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This PDF object does not allow writing as a string..
        /// </summary>
        public static string ErrMsgPDFObjectDoesNotSupportToPDFString {
            get {
                return ResourceManager.GetString("ErrMsgPDFObjectDoesNotSupportToPDFString", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The PDF Print Setup fields cannot be null..
        /// </summary>
        public static string ErrMsgPDFPrintSetupCannotBeNull {
            get {
                return ResourceManager.GetString("ErrMsgPDFPrintSetupCannotBeNull", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Generic region refinement must pull data from a progressive page buffer..
        /// </summary>
        public static string ErrMsgRegionGenericRefinementPullingFromPageBuffer {
            get {
                return ResourceManager.GetString("ErrMsgRegionGenericRefinementPullingFromPageBuffer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The Rich text colors must be in the RGB colorspace. {0} is not valid..
        /// </summary>
        public static string ErrMsgRichTextColorFormatInvalid {
            get {
                return ResourceManager.GetString("ErrMsgRichTextColorFormatInvalid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Editing or printing documents that are secured, or contain secured documents, is not allowed. Click Permission Settings within the Document Security pane in order to adjust the Change Document Security Settings..
        /// </summary>
        public static string ErrMsgSecureDocumentsCannotBePrinted {
            get {
                return ResourceManager.GetString("ErrMsgSecureDocumentsCannotBePrinted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Some annotations were not imported because of incompatibility..
        /// </summary>
        public static string ErrMsgSomeAnnotDidNotGetImported {
            get {
                return ResourceManager.GetString("ErrMsgSomeAnnotDidNotGetImported", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unsupported LZW type..
        /// </summary>
        public static string ErrMsgUnSupportedLZWType {
            get {
                return ResourceManager.GetString("ErrMsgUnSupportedLZWType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User canceled..
        /// </summary>
        public static string ErrMsgUserCancel {
            get {
                return ResourceManager.GetString("ErrMsgUserCancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No folders have been selected..
        /// </summary>
        public static string ErrNoFoldersSelected {
            get {
                return ResourceManager.GetString("ErrNoFoldersSelected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No messages selected.\r\n\r\nDifference Reports will be created using the messages in a conversation. Please select messages to continue..
        /// </summary>
        public static string ErrNoMessagesSelected {
            get {
                return ResourceManager.GetString("ErrNoMessagesSelected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The following files are not available for check out. Files can only be checked out if they are available..
        /// </summary>
        public static string ErrNotAvailableForCheckout {
            get {
                return ResourceManager.GetString("ErrNotAvailableForCheckout", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Could not find show form.
        /// </summary>
        public static string ErrOle {
            get {
                return ResourceManager.GetString("ErrOle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error restarting AutoCAD..
        /// </summary>
        public static string ErrorAutoCADRestart {
            get {
                return ResourceManager.GetString("ErrorAutoCADRestart", resourceCulture);
            }
        }
        
        public static string ErrorCopyFiles {
            get {
                return ResourceManager.GetString("ErrorCopyFiles", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Revu Error.
        /// </summary>
        public static string ErrorCopyFilesTitle {
            get {
                return ResourceManager.GetString("ErrorCopyFilesTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fatal Revu Extensions error {0}.
        /// </summary>
        public static string ErrorFatalRevu {
            get {
                return ResourceManager.GetString("ErrorFatalRevu", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An error occurred while finalizing the PDF. {0}.
        /// </summary>
        public static string ErrorFinalizingPdf {
            get {
                return ResourceManager.GetString("ErrorFinalizingPdf", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error: {0}.
        /// </summary>
        public static string ErrorGeneralException {
            get {
                return ResourceManager.GetString("ErrorGeneralException", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error: {0}: {1}.
        /// </summary>
        public static string ErrorGeneralException1 {
            get {
                return ResourceManager.GetString("ErrorGeneralException1", resourceCulture);
            }
        }
        
        public static string ErrorSavingDrawingLog {
            get {
                return ResourceManager.GetString("ErrorSavingDrawingLog", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to pickup the preferred folder. Defaulting to installed folder..
        /// </summary>
        public static string ErrorSettingFolder {
            get {
                return ResourceManager.GetString("ErrorSettingFolder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to set printer Page Size.
        /// </summary>
        public static string ErrorSyncPageSizePermTitle {
            get {
                return ResourceManager.GetString("ErrorSyncPageSizePermTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error.
        /// </summary>
        public static string ErrorTitle {
            get {
                return ResourceManager.GetString("ErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unknown error.
        /// </summary>
        public static string ErrorUnknown {
            get {
                return ResourceManager.GetString("ErrorUnknown", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Valid values are between 0 and 1..
        /// </summary>
        public static string ErrorValidValues {
            get {
                return ResourceManager.GetString("ErrorValidValues", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An error occurred while viewing the PDF. {0}.
        /// </summary>
        public static string ErrorViewingPdf {
            get {
                return ResourceManager.GetString("ErrorViewingPdf", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Password must be at least {0} characters..
        /// </summary>
        public static string ErrPasswordAtLeastXCharacters {
            get {
                return ResourceManager.GetString("ErrPasswordAtLeastXCharacters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Password length is insufficient.
        /// </summary>
        public static string ErrPasswordLength {
            get {
                return ResourceManager.GetString("ErrPasswordLength", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Permission required to export document. .
        /// </summary>
        public static string ErrPermissionRequiredToExportDocument {
            get {
                return ResourceManager.GetString("ErrPermissionRequiredToExportDocument", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This document cannot be exported as FDF or XFDF. Only administrators can export forms for secured PDFs..
        /// </summary>
        public static string ErrPermissionRequiredToExportFormFields {
            get {
                return ResourceManager.GetString("ErrPermissionRequiredToExportFormFields", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Permission required to save PDF as image. .
        /// </summary>
        public static string ErrPermissionRequiredToSaveAsImage {
            get {
                return ResourceManager.GetString("ErrPermissionRequiredToSaveAsImage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Permission required to save PDF as text. .
        /// </summary>
        public static string ErrPermissionRequiredToSaveAsText {
            get {
                return ResourceManager.GetString("ErrPermissionRequiredToSaveAsText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please join project &apos;{0}&apos; and try again..
        /// </summary>
        public static string ErrPleaseJoinProjectXAndTryAgain {
            get {
                return ResourceManager.GetString("ErrPleaseJoinProjectXAndTryAgain", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please save the document..
        /// </summary>
        public static string ErrPleaseSaveDocument {
            get {
                return ResourceManager.GetString("ErrPleaseSaveDocument", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This plugin is not available in this version..
        /// </summary>
        public static string ErrPluginNotAvailable {
            get {
                return ResourceManager.GetString("ErrPluginNotAvailable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error reopening document: {0}..
        /// </summary>
        public static string ErrReOpeningDocument {
            get {
                return ResourceManager.GetString("ErrReOpeningDocument", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot save PDF with Rich Media annotations; Rich Media annotations will be converted..
        /// </summary>
        public static string ErrRichMediaUnsupported {
            get {
                return ResourceManager.GetString("ErrRichMediaUnsupported", resourceCulture);
            }
        }
        
        public static string ErrSavingBookmarkSummary {
            get {
                return ResourceManager.GetString("ErrSavingBookmarkSummary", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error spliting documents, can&apos;t find document in session {0}..
        /// </summary>
        public static string ErrSessionDoesNotContainDocument {
            get {
                return ResourceManager.GetString("ErrSessionDoesNotContainDocument", resourceCulture);
            }
        }
        
        public static string ErrSessionFileLimitReached {
            get {
                return ResourceManager.GetString("ErrSessionFileLimitReached", resourceCulture);
            }
        }
        
        public static string ErrSharePointDataReadOnly {
            get {
                return ResourceManager.GetString("ErrSharePointDataReadOnly", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Signing into the Revu server failed..
        /// </summary>
        public static string ErrSigningIntoRevu {
            get {
                return ResourceManager.GetString("ErrSigningIntoRevu", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot split documents while working offline..
        /// </summary>
        public static string ErrSplitingDocumentsWorkingOffLine {
            get {
                return ResourceManager.GetString("ErrSplitingDocumentsWorkingOffLine", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Access to this document has been disallowed by MIP policy..
        /// </summary>
        public static string ErrStrAccessMipDocument {
            get {
                return ResourceManager.GetString("ErrStrAccessMipDocument", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The action name already exists..
        /// </summary>
        public static string ErrStrActionAlreadyExists {
            get {
                return ResourceManager.GetString("ErrStrActionAlreadyExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The user was not found in the Active Directory..
        /// </summary>
        public static string ErrStrActiveDirectoryUserNotFound {
            get {
                return ResourceManager.GetString("ErrStrActiveDirectoryUserNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A file with this name already exists..
        /// </summary>
        public static string ErrStrAFileWithThisNameAlreadyExists {
            get {
                return ResourceManager.GetString("ErrStrAFileWithThisNameAlreadyExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A folder with this name already exists..
        /// </summary>
        public static string ErrStrAFolderWithThisNameAlreadyExists {
            get {
                return ResourceManager.GetString("ErrStrAFolderWithThisNameAlreadyExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A group with that name already exists..
        /// </summary>
        public static string ErrStrAGroupWithThatNameAlreadyExists {
            get {
                return ResourceManager.GetString("ErrStrAGroupWithThatNameAlreadyExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0} files must be available for checkout in order to delete a folder..
        /// </summary>
        public static string ErrStrAllFilesInXMustBeAvailableForCheckoutBeforeDeletingTheFolder {
            get {
                return ResourceManager.GetString("ErrStrAllFilesInXMustBeAvailableForCheckoutBeforeDeletingTheFolder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An attendee with the provided name already exists..
        /// </summary>
        public static string ErrStrAnAttendeeWithTheProvidedNameAlreadyExists {
            get {
                return ResourceManager.GetString("ErrStrAnAttendeeWithTheProvidedNameAlreadyExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An unknown error has occurred..
        /// </summary>
        public static string ErrStrAnUnknownErrorHasOccured {
            get {
                return ResourceManager.GetString("ErrStrAnUnknownErrorHasOccured", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An unknown error has occurred: {0}.
        /// </summary>
        public static string ErrStrAnUnknownErrorHasOccured1 {
            get {
                return ResourceManager.GetString("ErrStrAnUnknownErrorHasOccured1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A project file or folder by that name already exists..
        /// </summary>
        public static string ErrStrAProjectFileOrFolderByThatNameAlreadyExists {
            get {
                return ResourceManager.GetString("ErrStrAProjectFileOrFolderByThatNameAlreadyExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A SQL error has occurred..
        /// </summary>
        public static string ErrStrASQLErrorHasOccured {
            get {
                return ResourceManager.GetString("ErrStrASQLErrorHasOccured", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A SQL error has occurred: {0}.
        /// </summary>
        public static string ErrStrASQLErrorHasOccured1 {
            get {
                return ResourceManager.GetString("ErrStrASQLErrorHasOccured1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to At least one built in column must be visible..
        /// </summary>
        public static string ErrStrAtLeastOneBuiltInColumnMustBeVisible {
            get {
                return ResourceManager.GetString("ErrStrAtLeastOneBuiltInColumnMustBeVisible", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Search text contains invalid characters. Refine your search and try again..
        /// </summary>
        public static string ErrStrAutoMarkInvalidCharacters {
            get {
                return ResourceManager.GetString("ErrStrAutoMarkInvalidCharacters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You must define a search range in order to use the &quot;range&quot; search option..
        /// </summary>
        public static string ErrStrAutoMarkUndefinedRegion {
            get {
                return ResourceManager.GetString("ErrStrAutoMarkUndefinedRegion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A validated email address is required to complete login..
        /// </summary>
        public static string ErrStrAValidatedEmailAddressIsRequiredToLogin {
            get {
                return ResourceManager.GetString("ErrStrAValidatedEmailAddressIsRequiredToLogin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalid page value {0}..
        /// </summary>
        public static string ErrStrBadPageValue {
            get {
                return ResourceManager.GetString("ErrStrBadPageValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An error occurred while saving the compared files. Closing this file will abort this batch comparison, do you wish to continue?.
        /// </summary>
        public static string ErrStrBatchCompareFileSave {
            get {
                return ResourceManager.GetString("ErrStrBatchCompareFileSave", resourceCulture);
            }
        }
        
        public static string ErrStrBatchMatchAdjustFilter {
            get {
                return ResourceManager.GetString("ErrStrBatchMatchAdjustFilter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unexpected error in AdjustPageRanges.
        /// </summary>
        public static string ErrStrBatchMatchAdjustPageRanges {
            get {
                return ResourceManager.GetString("ErrStrBatchMatchAdjustPageRanges", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Duplicate filename {0}.
        /// </summary>
        public static string ErrStrBatchMatchDuplicateFilename {
            get {
                return ResourceManager.GetString("ErrStrBatchMatchDuplicateFilename", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An error occurred while attempting to create one or more files for Batch Match. Please check your Batch Match rules and try again..
        /// </summary>
        public static string ErrStrBatchMatchErrorCreatingDMSOutput {
            get {
                return ResourceManager.GetString("ErrStrBatchMatchErrorCreatingDMSOutput", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Filename contention {0}.
        /// </summary>
        public static string ErrStrBatchMatchFilenameContention {
            get {
                return ResourceManager.GetString("ErrStrBatchMatchFilenameContention", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot open combined DMS output from Studio..
        /// </summary>
        public static string ErrStrBatchMatchOutputOpenFromStudio {
            get {
                return ResourceManager.GetString("ErrStrBatchMatchOutputOpenFromStudio", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Page label contention {0}.
        /// </summary>
        public static string ErrStrBatchMatchPageLabelContention {
            get {
                return ResourceManager.GetString("ErrStrBatchMatchPageLabelContention", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An error occurred while saving the overlaid files. Closing this file will abort this batch overlay, do you wish to continue?.
        /// </summary>
        public static string ErrStrBatchOverlayFileSave {
            get {
                return ResourceManager.GetString("ErrStrBatchOverlayFileSave", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error in BatchSlipSheetDataSource, cannot update file {0} - {1}.
        /// </summary>
        public static string ErrStrBatchSlipSheetCannotUpdateFile {
            get {
                return ResourceManager.GetString("ErrStrBatchSlipSheetCannotUpdateFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An error occurred importing the Mirilix Vision CSV into the current Index File..
        /// </summary>
        public static string ErrStrBatchSummaryImportFile {
            get {
                return ResourceManager.GetString("ErrStrBatchSummaryImportFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You cannot add a second My Tools command. You can only have one My Tools command..
        /// </summary>
        public static string ErrStrCannotAddASecondMyTools {
            get {
                return ResourceManager.GetString("ErrStrCannotAddASecondMyTools", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You can&apos;t add empty text or both text and file to My Tools..
        /// </summary>
        public static string ErrStrCannotAddSelectedItems {
            get {
                return ResourceManager.GetString("ErrStrCannotAddSelectedItems", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot certify a document that contains digital signatures..
        /// </summary>
        public static string ErrStrCannotCertifySignedDoc {
            get {
                return ResourceManager.GetString("ErrStrCannotCertifySignedDoc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The name cannot contain any of the following characters (\ / * &lt; &gt; : ? |).
        /// </summary>
        public static string ErrStrCannotContainAnyOfTheFollowingCharacters {
            get {
                return ResourceManager.GetString("ErrStrCannotContainAnyOfTheFollowingCharacters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot create account.\r\nThese credentials are already in use.\r\n\r\nPlease sign in .
        /// </summary>
        public static string ErrStrCannotCreateAccountTheCredentialsAreAlreadyInUse {
            get {
                return ResourceManager.GetString("ErrStrCannotCreateAccountTheCredentialsAreAlreadyInUse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot create account.\r\nThe e-mail address is already in use.\r\n\r\nPlease sign in or use another e-mail..
        /// </summary>
        public static string ErrStrCannotCreateAccountTheEmailAddressIsAlreadyInUse {
            get {
                return ResourceManager.GetString("ErrStrCannotCreateAccountTheEmailAddressIsAlreadyInUse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot create new document from secured PDF template..
        /// </summary>
        public static string ErrStrCannotCreateNewDocumentFromSecuredPDFTemplate {
            get {
                return ResourceManager.GetString("ErrStrCannotCreateNewDocumentFromSecuredPDFTemplate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot extract: no appropriate permission. .
        /// </summary>
        public static string ErrStrCannotExtract {
            get {
                return ResourceManager.GetString("ErrStrCannotExtract", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot find page in document.\r\nPage is off document..
        /// </summary>
        public static string ErrStrCannotFindPageInDocument {
            get {
                return ResourceManager.GetString("ErrStrCannotFindPageInDocument", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot fit to page content region: Page content region is invalid..
        /// </summary>
        public static string ErrStrCannotFitOnPage {
            get {
                return ResourceManager.GetString("ErrStrCannotFitOnPage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You can&apos;t follow someone who is already following you.\r\nYou can only indirectly follow someone who is already following you..
        /// </summary>
        public static string ErrStrCannotFollowSomeoneWhoIsAlreadyFollowingYou {
            get {
                return ResourceManager.GetString("ErrStrCannotFollowSomeoneWhoIsAlreadyFollowingYou", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to One or more files do not have appropriate permissions to move. Files must be available for checkout in order to be moved..
        /// </summary>
        public static string ErrStrCannotMoveFileIntoFolder {
            get {
                return ResourceManager.GetString("ErrStrCannotMoveFileIntoFolder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to One or more folders do not have appropriate permissions to move. Files must be available for checkout in order to be moved..
        /// </summary>
        public static string ErrStrCannotMoveFolderIntoFolder {
            get {
                return ResourceManager.GetString("ErrStrCannotMoveFolderIntoFolder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please enter a different filename of the resulting CSV Report..
        /// </summary>
        public static string ErrStrCannotOverwriteCSVBatchMatchReport {
            get {
                return ResourceManager.GetString("ErrStrCannotOverwriteCSVBatchMatchReport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The file you are attempting to overwrite is currently in use. Please enter a different filename of the resulting CSV Report..
        /// </summary>
        public static string ErrStrCannotOverwriteOpenBatchMatchReport {
            get {
                return ResourceManager.GetString("ErrStrCannotOverwriteOpenBatchMatchReport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot paste until current paste completes..
        /// </summary>
        public static string ErrStrCannotPasteUntilCurrentPasteCompletes {
            get {
                return ResourceManager.GetString("ErrStrCannotPasteUntilCurrentPasteCompletes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You are unable to perform the required operation because there is already a session with the same name. Please try again using a different name..
        /// </summary>
        public static string ErrStrCannotPerformStudioOperationTheSessionAlreadyExists {
            get {
                return ResourceManager.GetString("ErrStrCannotPerformStudioOperationTheSessionAlreadyExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Studio session does not exist..
        /// </summary>
        public static string ErrStrCannotPerformStudioOperationTheSessionDoesNotExist {
            get {
                return ResourceManager.GetString("ErrStrCannotPerformStudioOperationTheSessionDoesNotExist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Studio operation permission not granted. You are not the session host..
        /// </summary>
        public static string ErrStrCannotPerformStudioOperationUserIsNotTheSessionHost {
            get {
                return ResourceManager.GetString("ErrStrCannotPerformStudioOperationUserIsNotTheSessionHost", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot recover an account that has not been closed.\r\nPlease sign in .
        /// </summary>
        public static string ErrStrCannotRecoverAnAccountThatHasNotBeenClosed {
            get {
                return ResourceManager.GetString("ErrStrCannotRecoverAnAccountThatHasNotBeenClosed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot reduce file size..
        /// </summary>
        public static string ErrStrCannotReduceFileSize {
            get {
                return ResourceManager.GetString("ErrStrCannotReduceFileSize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot remove all languages. At least one language must be defined..
        /// </summary>
        public static string ErrStrCannotRemoveAllLanguages {
            get {
                return ResourceManager.GetString("ErrStrCannotRemoveAllLanguages", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot rename field {0}, a field with that name already exists..
        /// </summary>
        public static string ErrStrCannotRenameField {
            get {
                return ResourceManager.GetString("ErrStrCannotRenameField", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot send {0} to session {1} because it is currently checked out to a different user..
        /// </summary>
        public static string ErrStrCannotSendXToSessionYBecauseItIsCurrentlyCheckedOutToADifferentUser {
            get {
                return ResourceManager.GetString("ErrStrCannotSendXToSessionYBecauseItIsCurrentlyCheckedOutToADifferentUser", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot set link from new document.\r\nPlease save document with a filename before setting links..
        /// </summary>
        public static string ErrStrCannotSetLinkFromNewDoc {
            get {
                return ResourceManager.GetString("ErrStrCannotSetLinkFromNewDoc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot set link to new document.\r\nPlease save document with a filename before setting links..
        /// </summary>
        public static string ErrStrCannotSetLinkToNewDoc {
            get {
                return ResourceManager.GetString("ErrStrCannotSetLinkToNewDoc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to  Cannot sign. Opening this file is disallowed by policy because the value of EnableGlobalIRM is 1 and the value of EnableSignature is 0..
        /// </summary>
        public static string ErrStrCannotSignDisabled {
            get {
                return ResourceManager.GetString("ErrStrCannotSignDisabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot update project copy..
        /// </summary>
        public static string ErrStrCannotUpdatProjectCopy {
            get {
                return ResourceManager.GetString("ErrStrCannotUpdatProjectCopy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to We were unable to reach {0}. Do you want to work offline?.
        /// </summary>
        public static string ErrStrCantReachXWorkOffline {
            get {
                return ResourceManager.GetString("ErrStrCantReachXWorkOffline", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Captured media no longer exists..
        /// </summary>
        public static string ErrStrCapturedMediaNoLongerExists {
            get {
                return ResourceManager.GetString("ErrStrCapturedMediaNoLongerExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Categories template file not found at {0}..
        /// </summary>
        public static string ErrStrCategoriesTemplateNotFound {
            get {
                return ResourceManager.GetString("ErrStrCategoriesTemplateNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot create measurement group/space with that name.\r\nThe name already exists in this category or it is not valid..
        /// </summary>
        public static string ErrStrCellNameExistsOrInvalid {
            get {
                return ResourceManager.GetString("ErrStrCellNameExistsOrInvalid", resourceCulture);
            }
        }
        
        public static string ErrStrCellNameInvalid {
            get {
                return ResourceManager.GetString("ErrStrCellNameInvalid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Choice cannot be empty or contain only spaces..
        /// </summary>
        public static string ErrStrChoiceCannotBeEmpty {
            get {
                return ResourceManager.GetString("ErrStrChoiceCannotBeEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The item {0} already exists..
        /// </summary>
        public static string ErrStrChoiceItemMustBeUnique {
            get {
                return ResourceManager.GetString("ErrStrChoiceItemMustBeUnique", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please choose a rectangle in order to define search region..
        /// </summary>
        public static string ErrStrChooseRectangle {
            get {
                return ResourceManager.GetString("ErrStrChooseRectangle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please select the component that advances to the next line..
        /// </summary>
        public static string ErrStrChooseSelectAComponentType {
            get {
                return ResourceManager.GetString("ErrStrChooseSelectAComponentType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Circular references are not allowed..
        /// </summary>
        public static string ErrStrCircularReference {
            get {
                return ResourceManager.GetString("ErrStrCircularReference", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Column name is required..
        /// </summary>
        public static string ErrStrColumnNameIsRequired {
            get {
                return ResourceManager.GetString("ErrStrColumnNameIsRequired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Compared files cannot be saved from comparison studio..
        /// </summary>
        public static string ErrStrCompareDocsCannotSaveAsRemote {
            get {
                return ResourceManager.GetString("ErrStrCompareDocsCannotSaveAsRemote", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Compared documents must have the same number of documents..
        /// </summary>
        public static string ErrStrCompareDocumentCountsMismatch {
            get {
                return ResourceManager.GetString("ErrStrCompareDocumentCountsMismatch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to At least one comparison document is null..
        /// </summary>
        public static string ErrStrCompareNullDoc {
            get {
                return ResourceManager.GetString("ErrStrCompareNullDoc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Compared documents must have the same number of pages..
        /// </summary>
        public static string ErrStrComparePageCountsMismatch {
            get {
                return ResourceManager.GetString("ErrStrComparePageCountsMismatch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The report file name can not contain the \ / : * ? &quot; &lt; &gt; | characters..
        /// </summary>
        public static string ErrStrCompareReportIllegalChars {
            get {
                return ResourceManager.GetString("ErrStrCompareReportIllegalChars", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The report title can not be blank.  Please define a title..
        /// </summary>
        public static string ErrStrCompareReportNoTitle {
            get {
                return ResourceManager.GetString("ErrStrCompareReportNoTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The report subject can not be blank.  Please define a subject..
        /// </summary>
        public static string ErrStrCompareSubjectBlank {
            get {
                return ResourceManager.GetString("ErrStrCompareSubjectBlank", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Output Document suffix cannot be blank. Please enter in a non-empty suffix..
        /// </summary>
        public static string ErrStrCompareSuffixBlank {
            get {
                return ResourceManager.GetString("ErrStrCompareSuffixBlank", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Comparison suffix cannot contain the following characters: \ / .... Please choose a different suffix.
        /// </summary>
        public static string ErrStrCompareSuffixIllegal {
            get {
                return ResourceManager.GetString("ErrStrCompareSuffixIllegal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Compare aborted..
        /// </summary>
        public static string ErrStrComparisonAborted {
            get {
                return ResourceManager.GetString("ErrStrComparisonAborted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please select a component that advances line.\r\n\r\nThis is used to define your field layout..
        /// </summary>
        public static string ErrStrComponentThatAdvancesLineRequired {
            get {
                return ResourceManager.GetString("ErrStrComponentThatAdvancesLineRequired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Could not connect to Mirilix Studio. Check your connection and try again..
        /// </summary>
        public static string ErrStrCouldNotConnectToMirilixStudio {
            get {
                return ResourceManager.GetString("ErrStrCouldNotConnectToMirilixStudio", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Could not connect to studio..
        /// </summary>
        public static string ErrStrCouldNotConnectToStudio {
            get {
                return ResourceManager.GetString("ErrStrCouldNotConnectToStudio", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The selected folder cannot be seen or has been removed..
        /// </summary>
        public static string ErrStrCouldNotFindFolder {
            get {
                return ResourceManager.GetString("ErrStrCouldNotFindFolder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Selected folders no longer exist..
        /// </summary>
        public static string ErrStrCouldNotFindFolders {
            get {
                return ResourceManager.GetString("ErrStrCouldNotFindFolders", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Could not install the printer, please contact Technical Support..
        /// </summary>
        public static string ErrStrCouldNotInstallPrinter {
            get {
                return ResourceManager.GetString("ErrStrCouldNotInstallPrinter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Could not open file..
        /// </summary>
        public static string ErrStrCouldNotOpenFile {
            get {
                return ResourceManager.GetString("ErrStrCouldNotOpenFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The document could not be opened. It has been protected using Microsoft Azure Information Protection (MIP) and the current user does not have permission to view it..
        /// </summary>
        public static string ErrStrDecryptMipDocument {
            get {
                return ResourceManager.GetString("ErrStrDecryptMipDocument", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Default must be greater than minimum..
        /// </summary>
        public static string ErrStrDefaultMustBeGreaterThanMinimum {
            get {
                return ResourceManager.GetString("ErrStrDefaultMustBeGreaterThanMinimum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Default must be less than maximum..
        /// </summary>
        public static string ErrStrDefaultMustBeLessThanMaximum {
            get {
                return ResourceManager.GetString("ErrStrDefaultMustBeLessThanMaximum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Destination names cannot be blank..
        /// </summary>
        public static string ErrStrDestinationNameCannotBeBlank {
            get {
                return ResourceManager.GetString("ErrStrDestinationNameCannotBeBlank", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Destination names must be unique. Please enter a unique name..
        /// </summary>
        public static string ErrStrDestinationNameMustBeUnique {
            get {
                return ResourceManager.GetString("ErrStrDestinationNameMustBeUnique", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Device unavailable..
        /// </summary>
        public static string ErrStrDeviceUnavailable {
            get {
                return ResourceManager.GetString("ErrStrDeviceUnavailable", resourceCulture);
            }
        }
    }
}
