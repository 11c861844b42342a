namespace Mirilix.Core.Localization
{
    /// <summary>
    /// Properties
    /// This utility class is necessary in order to avoid constants or GetString
    /// in Xaml.
    /// </summary>
    public sealed partial class Translated
    {
        #region Public Members

        /// <summary>
        /// Failure Sending Message
        ///
        ///                              Description:
        ///                                  Message displayed when a success email did not send.
        ///
        ///                              Recommendation:
        ///                                  N/A
        ///
        /// </summary>
        public string ErrMsgFailureToLaunchURI
        {
            // Nothing is cached in this class. Every read goes back to
            // Properties.Translated.Resources, so a binding shows whatever that source returns at
            // the moment of the read. All the other properties in this region share this pattern.
            get { return Properties.Translated.Resources.ErrMsgFailureToLaunchURI; }
        }

        /// <summary>
        /// The function or method that you are trying to use has not been implemented yet.
        ///
        ///                              Description:
        ///                                  Feature not implemented.
        ///
        ///                              Recommendation:
        ///                                  N/A
        ///
        /// </summary>
        public string ErrMsgFeatureNotImplemented
        {
            get { return Properties.Translated.Resources.ErrMsgFeatureNotImplemented; }
        }

        /// <summary>
        /// FILE OPEN:
        /// </summary>
        public string ErrMsgFileOpen
        {
            // This and ErrMsgFileOpenError are separate keys. Their summaries differ by a trailing
            // colon, so text meant as a prefix and text meant as a header are not interchangeable.
            get { return Properties.Translated.Resources.ErrMsgFileOpen; }
        }

        /// <summary>
        /// FILE OPEN
        ///
        ///                              Description:
        ///                                  User message Header
        ///
        ///                              Recommendation:
        ///                                  N/A
        ///
        /// </summary>
        public string ErrMsgFileOpenError
        {
            // This is header text. Message bodies come from other keys.
            get { return Properties.Translated.Resources.ErrMsgFileOpenError; }
        }

        /// <summary>
        /// Filter doesn't support image encoding format '{0}' for image {1}
        ///
        /// {0} - Encoding format string (for example:" JBIG2Decode ").
        /// {1} - Image description string (for example: " The following image /CS and /DS parameters that refer to it have had "Indexed->" prepended). Image information: "
        /// </summary>
        public string ErrMsgFilterNotSupportImageEncoding
        {
            // The text takes two arguments: the encoding name first and the image description
            // second. Passing only one makes string.Format throw a FormatException, because {1}
            // has no value.
            get { return Properties.Translated.Resources.ErrMsgFilterNotSupportImageEncoding; }
        }

        /// <summary>
        /// Filter doesn't support stream encoding format {0}
        ///
        /// {0} -Encoding format string (for example:" JBIG2Decode ").
        /// </summary>
        public string ErrMsgFilterNotSupportStreamEncoding
        {
            // The single placeholder takes the stream encoding name.
            get { return Properties.Translated.Resources.ErrMsgFilterNotSupportStreamEncoding; }
        }

        /// <summary>
        /// FONT CACHE CORRUPT
        ///
        ///                              Description:
        ///                                  When Font Cache is corrupt, we show the user a list of fonts
        ///                                  that were not loaded.
        ///
        ///                              Recommendation:
        ///                                  N/A
        ///
        /// </summary>
        public string ErrMsgFontCacheCorrupt
        {
            get { return Properties.Translated.Resources.ErrMsgFontCacheCorrupt; }
        }

        /// <summary>
        /// Font is not embedded due to license restrictions, some appearance changes are possible
        ///
        /// {0} - Filename
        /// </summary>
        public string ErrMsgFontNotEmbeddedDueToLicLimit
        {
            // The summary documents one placeholder, for a file name. A caller that formats this
            // text must supply that argument.
            get { return Properties.Translated.Resources.ErrMsgFontNotEmbeddedDueToLicLimit; }
        }

        /// <summary>
        /// FTP Connect
        ///
        ///                              Description:
        ///                                  This error message is shown when a connection cannot be made
        ///                                  to an FTP server when attempting to save a document to the server.
        ///
        ///                              Recommendation:
        ///                                  N/A
        ///
        /// </summary>
        public string ErrMsgFtpNoConnect
        {
            get { return Properties.Translated.Resources.ErrMsgFtpNoConnect; }
        }

        /// <summary>
        /// The object cannot parse the text to a valid Hypertext object. The illegal double quote is found at position {0}
        /// {0}- Index in the string where the first illegal double quote was found.
        /// </summary>
        public string ErrMsgIllegalDoubleQuote
        {
            // The placeholder takes the index, within the parsed string, of the first offending
            // double quote.
            get { return Properties.Translated.Resources.ErrMsgIllegalDoubleQuote; }
        }

        /// <summary>
        /// ERROR-MSG-IMAGE-IS-NOT-BITMAP
        ///
        ///                              Description:
        ///                                  Error message to output to file hanldes for debugging images.
        ///
        ///                              Recommendation:
        ///                                  N/A
        ///
        /// </summary>
        public string ErrMsgImageIsNotABitmap
        {
            get { return Properties.Translated.Resources.ErrMsgImageIsNotABitmap; }
        }

        /// <summary>
        /// The input index {0} is not between 0 and {1}
        /// {0} - Index entered by the user.
        /// {1} - Total number of items in the list.
        /// </summary>
        public string ErrMsgIndexOutOfRange
        {
            // If the text carries the two placeholders its summary shows, a caller fills them with
            // string.Format before showing it. For example, index 7 against a list of 5 items
            // reads "The input index 7 is not between 0 and 5". A XAML binding to this property
            // shows the braces unfilled.
            get { return Properties.Translated.Resources.ErrMsgIndexOutOfRange; }
        }

        /// <summary>
        /// The input domain array size ({0}) does not match with the number of inputs ({1}).
        ///
        /// {0} - The domain array size.
        /// {1} - The number of input.
        /// </summary>
        public string ErrMsgInputCountDoesNotMatch
        {
            // The first argument is the domain array size and the second is the input count.
            // Swapping them still formats without error but reports the numbers the wrong way
            // round.
            get { return Properties.Translated.Resources.ErrMsgInputCountDoesNotMatch; }
        }

        /// <summary>
        /// Tbe Interior color of the selected annotation is not supported
        /// </summary>
        public string ErrMsgInteriorColorNotSupported
        {
            get { return Properties.Translated.Resources.ErrMsgInteriorColorNotSupported; }
        }

        /// <summary>
        /// Unable to build calculator, function does not fit into defined format.
        /// </summary>
        public string ErrMsgInvalidPostscriptCalculatorFuction
        {
            get { return Properties.Translated.Resources.ErrMsgInvalidPostscriptCalculatorFuction; }
        }

        /// <summary>
        /// Invalid pdf file, trailer object position can not be determined
        /// </summary>
        public string ErrMsgInvalidTrailerObjectPositionInPDFFile
        {
            get { return Properties.Translated.Resources.ErrMsgInvalidTrailerObjectPositionInPDFFile; }
        }

        /// <summary>
        /// Invalid pdf file, trailer position can not be determined.
        /// </summary>
        public string ErrMsgInvalidTrailerPositionInPDFFile
        {
            get { return Properties.Translated.Resources.ErrMsgInvalidTrailerPositionInPDFFile; }
        }

        /// <summary>
        /// Please fill in all required fields
        ///
        ////// Description:
        ///                                  Describes to the user that they forgot to fill out a required field
        ///
        ///                              Recommendation:
        ///                                  N/A
        ///
        /// </summary>
        public string ErrMsgMissingRequirededFields
        {
            get { return Properties.Translated.Resources.ErrMsgMissingRequirededFields; }
        }

        /// <summary>
        /// NO CONNECT REMOTE SERVER
        ///
        ///                              Description:
        ///                                  User message when there's a connection failure to the
        ///                                  markup server to perform an operation.
        ///
        ///                              Recommendation:
        ///                                  N/A
        ///
        /// </summary>
        public string ErrMsgNoConnectRemoteServer
        {
            get { return Properties.Translated.Resources.ErrMsgNoConnectRemoteServer; }
        }

        /// <summary>
        /// NO CONNECT RMT SERVER:
        /// </summary>
        public string ErrMsgNoConnectToRemoteServer
        {
            // This is a distinct key from ErrMsgNoConnectRemoteServer. Switching a binding from
            // one to the other changes the displayed text.
            get { return Properties.Translated.Resources.ErrMsgNoConnectToRemoteServer; }
        }

        /// <summary>
        /// The operation could not proceed because it is not allowed if the document is in non-full screen mode.
        /// </summary>
        public string ErrMsgNotAllowedInNonFullScreenPageMode
        {
            get { return Properties.Translated.Resources.ErrMsgNotAllowedInNonFullScreenPageMode; }
        }

        /// <summary>
        /// ERROR-MSG-NOT-A-VALID-TYPE-1-FONT-FILE
        ///
        ///                              Description:
        ///                                  Error message when attempting to embed arbitrary Type 1 font file
        ///                                  and it does not contain any glyphs.
        ///
        ///                              Recommendation:
        ///                                  N/A
        ///
        /// </summary>
        public string ErrMsgNotAValidTypeFontFile
        {
            get { return Properties.Translated.Resources.ErrMsgNotAValidTypeFontFile; }
        }

        /// <summary>
        /// OPENING: 
        /// </summary>
        public string ErrMsgOpeningFile
        {
            // Per its summary, this text ends in a colon and a space, so it reads as a prefix for
            // a file name appended by the caller.
            get { return Properties.Translated.Resources.ErrMsgOpeningFile; }
        }

        /// <summary>
        /// File is locked by another user
        ///
        ///                              Description:
        ///                                  This error message is displayed when a user attempts to open a file
        ///                                  that is locked by another user
        ///
        ///                              Recommendation:
        ///                                  N/A
        ///
        /// </summary>
        public string ErrMsgOpenStampFileLocked
        {
            get { return Properties.Translated.Resources.ErrMsgOpenStampFileLocked; }
        }

        /// <summary>
        /// File does not exist
        ///
        ///                              Description:
        ///                                  This error message is displayed when a user tries to open a
        ///                                  document that does not exist
        ///
        ///                              Recommendation:
        ///                                  N/A
        ///
        /// </summary>
        public string ErrMsgOpenStampFileNotFound
        {
            get { return Properties.Translated.Resources.ErrMsgOpenStampFileNotFound; }
        }

        /// <summary>
        /// INCORRECT PASSWORD
        ///
        ///                              Description:
        ///                                  This error message is show when a user attempts to open
        ///                                  a password protected PDF with the incorrect password
        ///
        ///                              Recommendation:
        ///                                  N/A
        ///
        /// </summary>
        public string ErrMsgOpenStampPasswordFailure
        {
            get { return Properties.Translated.Resources.ErrMsgOpenStampPasswordFailure; }
        }

        /// <summary>
        /// DOCUMENT SECURITY
        ///
        ///                              Description:
        ///                                  This error message is displayed when a user attempts to view
        ///                                  a PDF that has security settings preventing it from being opened.
        ///
        ///                              Recommendation:
        ///                                  N/A
        ///
        /// </summary>
        public string ErrMsgOpenStampSecuritySettings
        {
            get { return Properties.Translated.Resources.ErrMsgOpenStampSecuritySettings; }
        }

        /// <summary>
        /// The portfolio file name in page title parameter is not implemented yet.
        /// </summary>
        public string ErrMsgPageTitlingNotImplemented
        {
            get { return Properties.Translated.Resources.ErrMsgPageTitlingNotImplemented; }
        }

        /// <summary>
        /// Pattern color space {0} isn't supported by image.
        ///
        /// {0} - Pattern type string. (for example: " Tiling ").
        /// </summary>
        public string ErrMsgPatternNotSupportedByImage
        {
            // The single placeholder takes the pattern type name.
            get { return Properties.Translated.Resources.ErrMsgPatternNotSupportedByImage; }
        }

        /// <summary>
        /// PCBRTRenderer only support PDFFontItem
        /// </summary>
        public string ErrMsgPCBRTRendererSupportOnlyPDFFontItem
        {
            get { return Properties.Translated.Resources.ErrMsgPCBRTRendererSupportOnlyPDFFontItem; }
        }

        /// <summary>
        /// PDFBlock doesn't support write.
        /// </summary>
        public string ErrMsgPDFBlockDoesNotSupportWrite
        {
            get { return Properties.Translated.Resources.ErrMsgPDFBlockDoesNotSupportWrite; }
        }

        /// <summary>
        /// The PDF object {0} doesn't support the ToPDFStream method.
        ///
        /// {0} - PDF object name such as PDFDictionary, PDFName, PDFNumber...
        /// </summary>
        public string ErrMsgPDFObjectDoesNotSupportToPDFStream
        {
            // The placeholder takes the PDF object type name.
            get { return Properties.Translated.Resources.ErrMsgPDFObjectDoesNotSupportToPDFStream; }
        }

        /// <summary>
        /// The PDF object {0} doesn't support the ToPDFString method.
        ///
        /// {0} - PDF object name such as PDFDictionary, PDFName, PDFNumber...
        /// </summary>
        public string ErrMsgPDFObjectDoesNotSupportToPDFString
        {
            // The placeholder takes the PDF object type name, exactly as in the ToPDFStream
            // message above.
            get { return Properties.Translated.Resources.ErrMsgPDFObjectDoesNotSupportToPDFString; }
        }

        /// <summary>
        /// Unable to perform the action because PDF print setup can not be undefined
        /// </summary>
        public string ErrMsgPDFPrintSetupCannotBeNull
        {
            get { return Properties.Translated.Resources.ErrMsgPDFPrintSetupCannotBeNull; }
        }

        /// <summary>
        /// Error occurred when pulling pre-allocated data for row {0}.  Could be either corrupt data stream or color data
        ///
        /// {0} - row index
        /// </summary>
        public string ErrMsgRegionGenericRefinementPullingFromPageBuffer
        {
            // The placeholder takes the row index at which the pull failed.
            get { return Properties.Translated.Resources.ErrMsgRegionGenericRefinementPullingFromPageBuffer; }
        }

        /// <summary>
        /// Invalid RichText color.
        /// </summary>
        public string ErrMsgRichTextColorFormatInvalid
        {
            get { return Properties.Translated.Resources.ErrMsgRichTextColorFormatInvalid; }
        }

        /// <summary>
        /// Secure Documents Cannot Be Printed
        /// </summary>
        public string ErrMsgSecureDocumentsCannotBePrinted
        {
            get { return Properties.Translated.Resources.ErrMsgSecureDocumentsCannotBePrinted; }
        }

        /// <summary>
        /// Some annotations was not imported becuases they belong to filtered pages.
        /// </summary>
        public string ErrMsgSomeAnnotDidNotGetImported
        {
            get { return Properties.Translated.Resources.ErrMsgSomeAnnotDidNotGetImported; }
        }

        /// <summary>
        /// File you are opening is using an unsupported encryption type.  The file does not appear to have been
        /// created by a Mirilix product.
        /// </summary>
        public string ErrMsgUnSupportedLZWType
        {
            get { return Properties.Translated.Resources.ErrMsgUnSupportedLZWType; }
        }

        /// <summary>
        /// You have chosen to cancel the operation you selected.
        /// </summary>
        public string ErrMsgUserCancel
        {
            get { return Properties.Translated.Resources.ErrMsgUserCancel; }
        }

        /// <summary>
        /// There are no folders selected in which to move selected messages to.
        /// </summary>
        public string ErrNoFoldersSelected
        {
            // This is paired with ErrNoMessagesSelected. This one covers a missing target folder,
            // and that one covers an empty message list.
            get { return Properties.Translated.Resources.ErrNoFoldersSelected; }
        }

        /// <summary>
        /// There are no messages in the list to move.
        /// </summary>
        public string ErrNoMessagesSelected
        {
            // This covers an empty message list, the counterpart of ErrNoFoldersSelected.
            get { return Properties.Translated.Resources.ErrNoMessagesSelected; }
        }

        /// <summary>
        /// The document, document pack, or comparison report you have selected is not available.
        /// </summary>
        public string ErrNotAvailableForCheckout
        {
            get { return Properties.Translated.Resources.ErrNotAvailableForCheckout; }
        }

        /// <summary>
        /// ERROR GENERAL
        ///
        ///                              Description:
        ///                                  This error message is displayed when an exception is encountered
        ///
        ///                              Recommendation:
        ///                                  N/A
        ///
        /// </summary>
        public string ErrOle
        {
            get { return Properties.Translated.Resources.ErrOle; }
        }

        /// <summary>
        /// ERR STR SIGNING INTO RMT SVRS
        ///
        ///                              Description:
        ///                                  This error message is display whenever we try to provide
        ///                                  more specific details regarding why we couldn't sign into
        ///                                  Mirilix Studio.
        ///
        ///                              Recommendation:
        ///                                  N/A
        ///
        /// </summary>
        public string ErrSigningIntoRevu
        {
            get { return Properties.Translated.Resources.ErrSigningIntoRevu; }
        }

        /// <summary>
        /// Could not go offline, license will expire.
        ///
        /// Description:
        ///     This message occurs when the user attempts to go offline, but their license
        ///     is due to expire in a couple of days.
        ///
        ///  Recommendation:
        ///     N/A
        /// </summary>
        public string ErrStrOfflineExpiration
        {
            get { return Properties.Translated.Resources.ErrStrOfflineExpiration; }
        }

        /// <summary>
        /// Error message indicating that the path length is too long when performing
        /// Batch Operations.
        /// </summary>
        public string ErrStrPathTooLong
        {
            get { return Properties.Translated.Resources.ErrStrPathTooLong; }
        }

        /// <summary>
        /// Logon
        ///
        ///                              Description:
        ///                                  Whenever you try to do an offline document with the stapler,
        ///                                  you logon to studio within the web space.
        ///
        ///                              Recommendation:
        ///                                  N/A
        ///
        /// </summary>
        public string ErrStrStaplerSignIntoRevu
        {
            get { return Properties.Translated.Resources.ErrStrStaplerSignIntoRevu; }
        }

        /// <summary>
        /// ERROR: Filename length
        /// </summary>
        public string ErrTitleFileNameLength
        {
            get { return Properties.Translated.Resources.ErrTitleFileNameLength; }
        }

        /// <summary>
        /// CAN NOT COPY FILES
        /// </summary>
        public string ErrorCopyFiles
        {
            // This is body text. ErrorCopyFilesTitle holds the matching title.
            get { return Properties.Translated.Resources.ErrorCopyFiles; }
        }

        /// <summary>
        /// Error copying files
        /// </summary>
        public string ErrorCopyFilesTitle
        {
            // This is the title that pairs with ErrorCopyFiles.
            get { return Properties.Translated.Resources.ErrorCopyFilesTitle; }
        }

        /// <summary>
        /// An unspecified fatal error occured. Your document cannot be loaded.
        ///
        ///                              Description:
        ///                                  This error message is displayed when an exception is encountered
        ///
        ///                              Recommendation:
        ///                                  N/A
        ///
        /// </summary>
        public string ErrorFatalRevu
        {
            get { return Properties.Translated.Resources.ErrorFatalRevu; }
        }

        /// <summary>
        /// Error Finalizing PDF
        ///
        ///                              Description:
        ///                                  This message is display whenever someone fails to save changed to the
        ///                                  App preferences at shutdown.
        ///
        ///                              Recommendation:
        ///                                  N/A
        ///
        /// </summary>
        public string ErrorFinalizingPdf
        {
            get { return Properties.Translated.Resources.ErrorFinalizingPdf; }
        }

        /// <summary>
        /// Error
        ///
        ///                              Description:
        ///                                  This error message is displayed when a generic exception is encountered
        ///
        ///                              Recommendation:
        ///                                  N/A
        ///
        /// </summary>
        public string ErrorGeneralException
        {
            get { return Properties.Translated.Resources.ErrorGeneralException; }
        }

        /// <summary>
        /// ERROR: Exception
        /// </summary>
        public string ErrorGeneralException1
        {
            // This is a separate key from ErrorGeneralException, and its summary text differs. The
            // numeric suffix only keeps the two names distinct.
            get { return Properties.Translated.Resources.ErrorGeneralException1; }
        }

        /// <summary>
        /// Error saving drawing log.
        ///
        ///                              Description:
        ///                                  Error message when an exception occurred while saving the log file.
        ///
        ///                              Recommendation:
        ///                                  N/A
        ///
        /// </summary>
        public string ErrorSavingDrawingLog
        {
            get { return Properties.Translated.Resources.ErrorSavingDrawingLog; }
        }

        /// <summary>
        /// Insufficient Permission To Sync Sizes
        /// </summary>
        public string ErrorSyncPageSizePermTitle
        {
            get { return Properties.Translated.Resources.ErrorSyncPageSizePermTitle; }
        }

        /// <summary>
        /// ERROR
        /// </summary>
        public string ErrorTitle
        {
            // This is a generic title. Specific messages come from their own keys.
            get { return Properties.Translated.Resources.ErrorTitle; }
        }

        /// <summary>
        /// An unknown error occurred!
        ///
        ///                              Description:
        ///                                  This error message is displayed when an unknown error occurs
        ///                                  in a tool.
        ///
        ///                              Recommendation:
        ///                                  N/A
        ///
        /// </summary>
        public string ErrorUnknown
        {
            get { return Properties.Translated.Resources.ErrorUnknown; }
        }

        /// <summary>
        /// Invalid value: values must be between {0} and {1}
        ///
        ///                              Description:
        ///                                  This message is shown when user entered an invalid value into the UI.
        ///
        ///                              Recommendation:
        ///                                  N/A
        ///
        /// </summary>
        public string ErrorValidValues
        {
            // This is a format string with a lower and an upper bound, in that order. With 1 and
            // 100 it reads "values must be between 1 and 100". When bound straight from XAML, the
            // placeholders appear as literal text.
            get { return Properties.Translated.Resources.ErrorValidValues; }
        }

        /// <summary>
        /// Error viewing PDF
        ///
        ///                              Description:
        ///                                  This error message is displayed when there is an exception while opening
        ///                                  the source PDF for viewing.
        ///
        ///                              Recommendation:
        ///                                  N/A
        ///
        /// </summary>
        public string ErrorViewingPdf
        {
            get { return Properties.Translated.Resources.ErrorViewingPdf; }
        }

        /// <summary>
        /// Password must be a minimum of {0} characters.
        ///
        /// {0} - Number of character that will be shown in error.
        /// </summary>
        public string ErrPasswordAtLeastXCharacters
        {
            // The single placeholder takes the minimum character count. Formatting with 8 gives
            // "Password must be a minimum of 8 characters".
            get { return Properties.Translated.Resources.ErrPasswordAtLeastXCharacters; }
        }

        /// <summary>
        /// password length
        /// </summary>
        public string ErrPasswordLength
        {
            // This is separate from ErrPasswordAtLeastXCharacters, which takes the minimum length
            // as an argument. This text takes none.
            get { return Properties.Translated.Resources.ErrPasswordLength; }
        }

        /// <summary>
        /// You need permission to export the document.
        /// </summary>
        public string ErrPermissionRequiredToExportDocument
        {
            get { return Properties.Translated.Resources.ErrPermissionRequiredToExportDocument; }
        }

        /// <summary>
        /// You need permission to export form field data.
        /// </summary>
        public string ErrPermissionRequiredToExportFormFields
        {
            get { return Properties.Translated.Resources.ErrPermissionRequiredToExportFormFields; }
        }

        /// <summary>
        /// You need permission to save the document in the desired format.
        /// </summary>
        public string ErrPermissionRequiredToSaveAsImage
        {
            // Per the summaries, this shares its text with ErrPermissionRequiredToSaveAsText, but
            // each reads its own key, so translations may differ.
            get { return Properties.Translated.Resources.ErrPermissionRequiredToSaveAsImage; }
        }

        /// <summary>
        /// You need permission to save the document in the desired format.
        /// </summary>
        public string ErrPermissionRequiredToSaveAsText
        {
            // This is a separate key from ErrPermissionRequiredToSaveAsImage.
            get { return Properties.Translated.Resources.ErrPermissionRequiredToSaveAsText; }
        }

        /// <summary>
        /// You are working offline: Please go online and join the project '{0} [x]' before accessing the document or check the document back into the project and then go offline.
        ///
        /// {0} - Project name.
        /// [x] - Project Indicator. "/12345"
        /// </summary>
        public string ErrPleaseJoinProjectXAndTryAgain
        {
            // Only the {0} placeholder is filled by formatting. The "[x]" marker in the summary is
            // not a format item, so string.Format leaves it untouched. Any project indicator has
            // to be built into the argument.
            get { return Properties.Translated.Resources.ErrPleaseJoinProjectXAndTryAgain; }
        }

        /// <summary>
        /// Please save your document before proceeding with this operation.
        /// </summary>
        public string ErrPleaseSaveDocument
        {
            get { return Properties.Translated.Resources.ErrPleaseSaveDocument; }
        }

        /// <summary>
        /// The Plugin is not available.
        ///
        /// Description:
        ///     This message occurs when the user is working offline and the plugin only available online.
        ///
        ///  Recommendation:
        ///     N/A
        /// </summary>
        public string ErrPluginNotAvailable
        {
            get { return Properties.Translated.Resources.ErrPluginNotAvailable; }
        }

        /// <summary>
        /// REOPENING DOCUMENT
        ///
        ///                              Description:
        ///                                  This message is displayed when there is an error during re-opening a
        ///                                  file after performing some file operation.
        ///
        ///                              Recommendation:
        ///                                  N/A
        ///
        /// </summary>
        public string ErrReOpeningDocument
        {
            get { return Properties.Translated.Resources.ErrReOpeningDocument; }
        }

        /// <summary>
        /// Rich media annotations are not supported by Mirilix Revu
        /// </summary>
        public string ErrRichMediaUnsupported
        {
            get { return Properties.Translated.Resources.ErrRichMediaUnsupported; }
        }

        /// <summary>
        /// There was an error saving the Bookmark Summary. Would you like to try again?
        /// </summary>
        public string ErrSavingBookmarkSummary
        {
            get { return Properties.Translated.Resources.ErrSavingBookmarkSummary; }
        }

        /// <summary>
        /// The session does not contain the document you are attempting to send.
        /// </summary>
        public string ErrSessionDoesNotContainDocument
        {
            get { return Properties.Translated.Resources.ErrSessionDoesNotContainDocument; }
        }

        /// <summary>
        /// Session file limit reached.
        ///
        /// The file could not be added to the session because the maximum number of files
        /// have already been shared.
        /// </summary>
        public string ErrSessionFileLimitReached
        {
            get { return Properties.Translated.Resources.ErrSessionFileLimitReached; }
        }

        /// <summary>
        /// SharePoint data transfer failed
        ///
        ///                              Description:
        ///                                  This is a generic error message that is shown when any SharePoint
        ///                                  interation fails
        ///
        ///                              Recommendation:
        ///                                  N/A
        ///
        /// </summary>
        public string ErrSharePointDataReadOnly
        {
            get { return Properties.Translated.Resources.ErrSharePointDataReadOnly; }
        }

        /// <summary>
        /// You will be working offline. (pack and document)
        /// </summary>
        public string ErrSplitingDocumentsWorkingOffLine
        {
            get { return Properties.Translated.Resources.ErrSplitingDocumentsWorkingOffLine; }
        }

        /// <summary>
        /// AN ACTION WITH THAT NAME ALREADY EXISTS
        ///
        ///                              Description:
        ///                                  This error message is displayed when a user adds an action to
        ///                                  an area that already has that action assigned to it.
        ///
        ///                              Recommendation:
        ///                                  N/A
        ///
        /// </summary>
        public string ErrStrActionAlreadyExists
        {
            get { return Properties.Translated.Resources.ErrStrActionAlreadyExists; }
        }

        /// <summary>
        /// ACTIVE DIRECTORY USER NOT FOUND
        ///
        ///                              Description:
        ///                                  This goes with the UpdateFromActiveDirectory() method of the TeamAdd
        ///                                  dialog box and will be shown if the user cannot be found in Active
        ///                                  Directory
        ///
        ///                              Recommendation:
        ///                                  N/A
        ///
        /// </summary>
        public string ErrStrActiveDirectoryUserNotFound
        {
            get { return Properties.Translated.Resources.ErrStrActiveDirectoryUserNotFound; }
        }

        /// <summary>
        /// A FILE WITH THIS NAME ALREADY EXISTS
        ///
        ///                              Description:
        ///                                  This error message is displayed when a user tries to rename a
        ///                                  file to a name that already exists.
        ///
        ///                              Recommendation:
        ///                                  N/A
        ///
        /// </summary>
        public string ErrStrAFileWithThisNameAlreadyExists
        {
            // This is one of several "already exists" keys, each scoped differently. This one is
            // for files, the next for folders, and the key after that for names across a project,
            // file or folder.
            get { return Properties.Translated.Resources.ErrStrAFileWithThisNameAlreadyExists; }
        }

        /// <summary>
        /// A FOLDER WITH THAT NAME ALREADY EXISTS
        ///
        ///                              Description:
        ///                                  This error message is displayed when a user tries to create a new folder
        ///                                  and a folder with that name already exists. It is also displayed when
        ///                                  a user tries to rename a project or folder to a name that already exists.
        ///
        ///                              Recommendation:
        ///                                  N/A
        ///
        /// </summary>
        public string ErrStrAFolderWithThisNameAlreadyExists
        {
            // This is scoped to folders and, per its summary, to project renames as well.
            get { return Properties.Translated.Resources.ErrStrAFolderWithThisNameAlreadyExists; }
        }

        /// <summary>
        /// A GROUP WITH THAT NAME ALREADY EXISTS
        ///
        ///                              Description:
        ///                                  This error message occurs when attempting to add a password to the Password
        ///                                  Tool with a name thats already in use.
        ///
        ///                              Recommendation:
        ///                                  N/A
        ///
        /// </summary>
        public string ErrStrAGroupWithThatNameAlreadyExists
        {
            get { return Properties.Translated.Resources.ErrStrAGroupWithThatNameAlreadyExists; }
        }

        /// <summary>
        /// ALL FILES IN XXXXX MUST BE SET AS AVAILABLE FOR CHECK OUT BEFORE DELETING THE FOLDER
        ///
        ///                              Description:
        ///                                  This error message is displayed when a user tries to delete a
        ///                                  file or folder that is not available for check out.
        ///
        ///                              Recommendation:
        ///                                  N/A
        ///
        /// </summary>
        public string ErrStrAllFilesInXMustBeAvailableForCheckoutBeforeDeletingTheFolder
        {
            get { return Properties.Translated.Resources.ErrStrAllFilesInXMustBeAvailableForCheckoutBeforeDeletingTheFolder; }
        }

        /// <summary>
        /// AN ATTENDEE WITH THE PROVIDED NAME ALREADY EXISTS
        ///
        ///                              Description:
        ///                                  This error message is displayed when a user tries to use a name that is
        ///                                  already in use within the session when inviting users.
        ///
        ///                              Recommendation:
        ///                                  N/A
        ///
        /// </summary>
        public string ErrStrAnAttendeeWithTheProvidedNameAlreadyExists
        {
            get { return Properties.Translated.Resources.ErrStrAnAttendeeWithTheProvidedNameAlreadyExists; }
        }

        /// <summary>
        /// AN UNKNOWN ERROR HAS OCCURRED
        ///
        ///                              Description:
        ///                                  This error message is displayed when a user tries to move a
        ///                                  file between projects
        ///
        ///                              Recommendation:
        ///                                  N/A
        ///
        /// </summary>
        public string ErrStrAnUnknownErrorHasOccured
        {
            get { return Properties.Translated.Resources.ErrStrAnUnknownErrorHasOccured; }
        }

        /// <summary>
        /// ERROR: AN UNORECOGNIZED ERROR HAS OCCURRED
        ///
        ///                              Description:
        ///                                  This error message is displayed when an unknown error occurs
        ///                                  in importing a diagnostic package
        ///
        ///                              Recommendation:
        ///                                  N/A
        ///
        /// </summary>
        public string ErrStrAnUnknownErrorHasOccured1
        {
            // This is a separate key from ErrStrAnUnknownErrorHasOccured, with its own text. The
            // suffix only keeps the names distinct.
            get { return Properties.Translated.Resources.ErrStrAnUnknownErrorHasOccured1; }
        }

        /// <summary>
        /// A PROJECT, FILE OR FOLDER BY THAT NAME ALREADY EXISTS
        ///
        ///                              Description:
        ///                                  This error message is displayed when a user tries to rename a
        ///                                  file to an existing file name inside the project and in the
        ///                                  project folders.
        ///
        ///                              Recommendation:
        ///                                  N/A
        ///
        /// </summary>
        public string ErrStrAProjectFileOrFolderByThatNameAlreadyExists
        {
            // This covers a name clash across a project, its files and its folders.
            get { return Properties.Translated.Resources.ErrStrAProjectFileOrFolderByThatNameAlreadyExists; }
        }

        /// <summary>
        /// A SQL ERROR HAS OCCURED
        ///
        ///                              Description:
        ///                                  This error message is displayed when a user tries to move a
        ///                                  file between projects and there is a database error
        ///
        ///                              Recommendation:
        ///                                  N/A
        ///
        /// </summary>
        public string ErrStrASQLErrorHasOccured
        {
            get { return Properties.Translated.Resources.ErrStrASQLErrorHasOccured; }
        }

        /// <summary>
        /// ERROR: A SQL ERROR HAS OCCURED
        ///
        ///                              Description:
        ///                                  This error message is displayed when a user tries to move a
        ///                                  file between projects and there is a database error
        ///
        ///                              Recommendation:
        ///                                  N/A
        ///
        /// </summary>
        public string ErrStrASQLErrorHasOccured1
        {
            // This is a separate key from ErrStrASQLErrorHasOccured, even though the two
            // descriptions match. Their texts differ by the leading "ERROR:".
            get { return Properties.Translated.Resources.ErrStrASQLErrorHasOccured1; }
        }

        /// <summary>
        /// AT LEAST ONE BUILT-IN COLUMN MUST BE VISIBLE
        ///
        ///                              Description:
        ///                                  This error message is displayed when a user tries to hide all
        ///                                  built-in columns.
        ///
        ///                              Recommendation:
        ///                                  N/A
        ///
        /// </summary>
        public string ErrStrAtLeastOneBuiltInColumnMustBeVisible
        {
            get { return Properties.Translated.Resources.ErrStrAtLeastOneBuiltInColumnMustBeVisible; }
        }

        /// <summary>
        /// Invalid characters in the prefix or suffix
        ///
        ///                              Description:
        ///                                  This message is shown when the user enters illegal characters in the suffix or the prefix.
        ///
        ///                              Recommendation:
        ///                                  N/A
        ///
        /// </summary>
        public string ErrStrAutoMarkInvalidCharacters
        {
            get { return Properties.Translated.Resources.ErrStrAutoMarkInvalidCharacters; }
        }

        /// <summary>
        /// In order to perform this task, you must define a valid area.
        ///
        /// Description:
        ///     This message is show when the user is trying to perform an automark action without first choosing an area.
        ///
        ///  Recommendation:
        ///     N/A
        /// </summary>
        public string ErrStrAutoMarkUndefinedRegion
        {
            get { return Properties.Translated.Resources.ErrStrAutoMarkUndefinedRegion; }
        }

        /// <summary>
        /// A validated email address is required to login
        ///
        ///                              Description:
        ///                                  This error message is displayed when attempting to login
        ///                                  with an unverified email address
        ///
        ///                              Recommendation:
        ///                                  N/A
        ///
        /// </summary>
        public string ErrStrAValidatedEmailAddressIsRequiredToLogin
        {
            get { return Properties.Translated.Resources.ErrStrAValidatedEmailAddressIsRequiredToLogin; }
        }

        /// <summary>
        /// File cannot be saved because it is a local document and incompatible with the Batch Compare Tool.
        ///
        ///                              Description:
        ///                                  This error message is displayed when the batch compare tool attempts
        ///                                  to save the two documents being compared, but either of them are
        ///                                  local documents and can not be saved to a remote DMS folder.
        ///
        ///                              Recommendation:
        ///                                  No local documents are permitted for Batch Compare when using Mirilix
        ///                                  Studio. To be used, a Mirilix Studio document or document pack (no local
        ///                                  documents) has to be selected. Leaving the Batch Compare PDFs to
        ///                                  save, to save to the same directory.
        ///
        /// </summary>
        public string ErrStrBatchCompareFileSave
        {
            get { return Properties.Translated.Resources.ErrStrBatchCompareFileSave; }
        }

        /// <summary>
        /// Filter criteria cannot be empty when page range criteria are specified.
        ///
        ///                              Description:
        ///                                  This error message is displayed when the cause of the error
        ///                                  is attributed to the fact that the filter criteria are
        ///                                  empty but the page ranges are not.
        ///
        ///                              Recommendation:
        ///                                  The user should either specify filter criteria or
        ///                                  clear out the page ranges depending on the specific situation.
        ///
        /// </summary>
        public string ErrStrBatchMatchAdjustFilter
        {
            // This is one half of a pair with ErrStrBatchMatchAdjustPageRanges. This one covers
            // empty filter criteria with page ranges set. The other covers the reverse case.
            get { return Properties.Translated.Resources.ErrStrBatchMatchAdjustFilter; }
        }

        /// <summary>
        /// Page ranges cannot be empty when filter criteria are specified.
        ///
        ///                              Description:
        ///                                  This error message is displayed when the cause of the error
        ///                                  is attributed to the fact that the page ranges are
        ///                                  empty but the filter criteria are not.
        ///
        ///                              Recommendation:
        ///                                  The user should either specify page ranges or
        ///                                  clear out the filter criteria depending on the specific situation.
        ///
        /// </summary>
        public string ErrStrBatchMatchAdjustPageRanges
        {
            // This is the reverse case of ErrStrBatchMatchAdjustFilter: page ranges are empty
            // while filter criteria are set.
            get { return Properties.Translated.Resources.ErrStrBatchMatchAdjustPageRanges; }
        }

        /// <summary>
        /// Unable to save match results to Project/Folder because one or more proposed file names already exists in said Project/Folder.
        ///
        ///                              Description:
        ///                                  A document output directory must be empty /resolved to be used.
        ///                                  Existing document in the directory with the same name would be overwritten.
        ///
        ///                              Recommendation:
        ///                                  Look in the specified output directory and examine, if any, documents with the same names as the
        ///                                  matched documents.
        ///                                  Please remove them from the directory and retry or specify different directory
        ///                                  for the output.
        /// </summary>
        public string ErrStrBatchMatchDuplicateFilename
        {
            get { return Properties.Translated.Resources.ErrStrBatchMatchDuplicateFilename; }
        }

        /// <summary>
        /// Error creating output destination folder
        ///
        ///                              Description:
        ///                                  This error occurs when an unforeseen error occurs when creating the destination output folder.
        ///
        ///                              Recommendation:
        ///                                  We should not typically reach this error.  This may indicate a  programming error.
        ///                                  This should be referred to Customer service and troubleshooting.
        /// </summary>
        public string ErrStrBatchMatchErrorCreatingDMSOutput
        {
            get { return Properties.Translated.Resources.ErrStrBatchMatchErrorCreatingDMSOutput; }
        }

        /// <summary>
        /// String Contention occurred while saving node {0}: The file already exists.
        ///
        ///                              Description:
        ///                                  This error messages is displayed when attempting to save a file
        ///                                  and the file already exists.
        ///
        ///                              Recommendation:
        ///                                  N/A
        /// <param name="item1">The title of the node that was being saved when the collision occured</param>
        /// </summary>
        public string ErrStrBatchMatchFilenameContention
        {
            // Per its summary, the caller formats this text with the title of the node being
            // saved.
            get { return Properties.Translated.Resources.ErrStrBatchMatchFilenameContention; }
        }

        /// <summary>
        /// One or more documents could not be opened in Mirilix Studio.
        /// </summary>
        public string ErrStrBatchMatchOutputOpenFromStudio
        {
            get { return Properties.Translated.Resources.ErrStrBatchMatchOutputOpenFromStudio; }
        }

        /// <summary>
        /// A page label collision with the label "{0}" was encountered.
        ///
        ///                              Description:
        ///                                  This error message is displayed when attempting to save a file
        ///                                  and two or more first source pages share the same page label.
        ///
        ///                              Recommendation:
        ///                                  N/A
        /// <param name="item1">The label that was causing issues</param>
        /// </summary>
        public string ErrStrBatchMatchPageLabelContention
        {
            // Per its summary, the caller formats this text with the colliding page label.
            get { return Properties.Translated.Resources.ErrStrBatchMatchPageLabelContention; }
        }

        /// <summary>
        /// The following file is open in the viewer: {0}. Please close the document and try again.
        ///
        ///                              Description:
        ///                                  This error message is displayed when attempting to save a Batch Overlay Report,
        ///                                  but the name of the Batch Overlay Report selected is
        ///                                  already open in the application.
        ///
        ///                              Recommendation:
        ///                                  Close the existing locked Batch Overlay Report with the file name in question, available in the list,
        ///                                  overwrite it by running Batch Overlay tool again.  Or save the Batch Overlay Report with a different
        ///                                  name.
        /// <param name="item1">The suffix for the new Batch Overlay Report entered by user in the Options page</param>
        /// </summary>
        public string ErrStrBatchOverlayFileSave
        {
            // Per its summary, this text takes one argument.
            get { return Properties.Translated.Resources.ErrStrBatchOverlayFileSave; }
        }

        /// <summary>
        /// Batch Slip Sheet cannot update a specified DMS file: {0}
        ///
        ///                              Description:
        ///                                  We attempted to output a document to a folder or project in the DMS but
        ///                                  were unable to access the specified folder or save the document.
        ///
        ///                              Recommendation:
        ///                                  N/A
        ///
        /// </summary>
        public string ErrStrBatchSlipSheetCannotUpdateFile
        {
            // Per its summary, this text takes one argument, the DMS file that could not be
            // updated.
            get { return Properties.Translated.Resources.ErrStrBatchSlipSheetCannotUpdateFile; }
        }

        /// <summary>
        /// Unable to import the batch summary report "{0}".
        ///
        /// {0} - The summary report name
        ///
        /// </summary>
        public string ErrStrBatchSummaryImportFile
        {
            // The placeholder takes the summary report name.
            get { return Properties.Translated.Resources.ErrStrBatchSummaryImportFile; }
        }

        /// <summary>
        /// ONLY ONE MY TOOLS CAN BE ADDED PER CABINET
        ///
        ///                              Description:
        ///                                  This error message is displayed when a user tries to create a new
        ///                                  MyTools.
        ///
        ///                              Recommendation:
        ///                                  N/A
        ///
        /// </summary>
        public string ErrStrCannotAddASecondMyTools
        {
            get { return Properties.Translated.Resources.ErrStrCannotAddASecondMyTools; }
        }

        /// <summary>
        /// Cannot certify a signed document
        ///
        /// Description:
        ///     This error message is shown when the user attempts to apply a certification to a document that already has a signature
        ///
        ///  Recommendation:
        ///     Remove the signature and try to certify the document again.
        ///
        /// </summary>
        public string ErrStrCannotCertifySignedDoc
        {
            get { return Properties.Translated.Resources.ErrStrCannotCertifySignedDoc; }
        }

        /// <summary>
        /// Illegal Characters
        ///
        ///                              Description:
        ///                                  This error message is displayed when a user tries to use
        ///                                  characters in the tool that are not allowed.
        ///
        ///                              Recommendation:
        ///                                  N/A
        ///
        /// </summary>
        public string ErrStrCannotContainAnyOfTheFollowingCharacters
        {
            get { return Properties.Translated.Resources.ErrStrCannotContainAnyOfTheFollowingCharacters; }
        }

        /// <summary>
        /// CANNOT CREATE ACCOUNT - THE CREDENTIALS ARE ALREADY IN USE
        ///
        ///                              Description:
        ///                                  This error message is shown whenever a user tries to create an account
        ///                                  using the same RPS credentials for another account.
        ///
        ///                              Recommendation:
        ///                                  N/A
        ///
        /// </summary>
        public string ErrStrCannotCreateAccountTheCredentialsAreAlreadyInUse
        {
            // This and the next property share a description but read different keys. This one
            // covers credentials already in use.
            get { return Properties.Translated.Resources.ErrStrCannotCreateAccountTheCredentialsAreAlreadyInUse; }
        }

        /// <summary>
        /// CANNOT CREATE ACCOUNT - THE EMAIL ADDRESS IS ALREADY IN USE
        ///
        ///                              Description:
        ///                                  This error message is shown whenever a user tries to create an account
        ///                                  using the same RPS credentials for another account.
        ///
        ///                              Recommendation:
        ///                                  N/A
        ///
        /// </summary>
        public string ErrStrCannotCreateAccountTheEmailAddressIsAlreadyInUse
        {
            // This covers an email address already in use. Credentials already in use have their
            // own key.
            get { return Properties.Translated.Resources.ErrStrCannotCreateAccountTheEmailAddressIsAlreadyInUse; }
        }

        /// <summary>
        /// Cannot create new document from secured PDF template document.
        ///
        ///                              Description:
        ///                                  This error message is displayed when the batch compare tool attempts
        ///                                  creates a document based on a template and then sets a password,
        ///                                     if it fails or cancels, it is displayed to the user to notify them
        ///                                  the new document was not created to prevent unauthorized access.
        ///
        ///                              Recommendation:
        ///                                  Batch Compare requires that the template be a non password
        ///                                  protected PDF to create a new document and then the file can be secured.
        ///
        /// </summary>
        public string ErrStrCannotCreateNewDocumentFromSecuredPDFTemplate
        {
            get { return Properties.Translated.Resources.ErrStrCannotCreateNewDocumentFromSecuredPDFTemplate; }
        }

        /// <summary>
        /// CAN NOT EXTACT
        ///
        ///                              Description:
        ///                                  This error message is shown whenever a user attempts to extract
        ///                                  to the same file, we must use a different file name.
        ///
        ///                              Recommendation:
        ///                                  N/A
        ///
        /// </summary>
        public string ErrStrCannotExtract
        {
            get { return Properties.Translated.Resources.ErrStrCannotExtract; }
        }

        /// <summary>
        /// Can not find this page in this document.
        /// </summary>
        public string ErrStrCannotFindPageInDocument
        {
            // Per its summary, this text takes no arguments, so it can be bound directly.
            get { return Properties.Translated.Resources.ErrStrCannotFindPageInDocument; }
        }

        /// <summary>
        /// Cannot fit on page matrix is not invertable
        /// </summary>
        public string ErrStrCannotFitOnPage
        {
            // Per its summary, this text takes no arguments.
            get { return Properties.Translated.Resources.ErrStrCannotFitOnPage; }
        }

        /// <summary>
        /// CANNOT MOVE FILE INTO FOLDER
        ///
        ///                              Description:
        ///                                  This error message is shown whenever a user attempts to move a file
        ///                                  into a subfolder.
        ///
        ///                              Recommendation:
        ///                                  N/A
        ///
        /// </summary>
        public string ErrStrCannotMoveFileIntoFolder
        {
            // This is paired with ErrStrCannotMoveFolderIntoFolder. This one is for files and that
            // one is for folders.
            get { return Properties.Translated.Resources.ErrStrCannotMoveFileIntoFolder; }
        }

        /// <summary>
        /// CANNOT MOVE FOLDER INTO FOLDER
        ///
        ///                              Description:
        ///                                  This error message is shown whenever a user attempts to move a
        ///                                  folder into a subfolder.
        ///
        ///                              Recommendation:
        ///                                  N/A
        ///
        /// </summary>
        public string ErrStrCannotMoveFolderIntoFolder
        {
            // This is the folder counterpart of ErrStrCannotMoveFileIntoFolder.
            get { return Properties.Translated.Resources.ErrStrCannotMoveFolderIntoFolder; }
        }

        /// <summary>
        /// The selected items cannot be pasted into this session.
        ///
        /// The user may have attempted to paste a document that is not a part of their DMS account
        /// or they may have been performing an action that is currently disabled.
        /// </summary>
        public string ErrStrCannotAddSelectedItems
        {
            get { return Properties.Translated.Resources.ErrStrCannotAddSelectedItems; }
        }

        /// <summary>
        /// You cannot paste until your current paste completes
        /// </summary>
        public string ErrStrCannotPasteUntilCurrentPasteCompletes
        {
            get { return Properties.Translated.Resources.ErrStrCannotPasteUntilCurrentPasteCompletes; }
        }

        /// <summary>
        /// Unable to save Batch Match Report to Project/Folder because a file by the same name already exists.
        ///
        ///                              Description:
        ///                                  The Batch Match Tool has attempted to save the CSV report to either
        ///                                  a Project or Folder but was unable because there is already a file
        ///                                  of the same name in that Folder or Project.
        ///
        ///                              Recommendation:
        ///                                  1.  Delete the old file in the Folder or Project and run the Batch Match
        ///                                      operation again.
        ///                                  2.  Use a different filename for the Batch Match Report.
        /// </summary>
        public string ErrStrCannotOverwriteCSVBatchMatchReport
        {
            // This covers a report name that already exists in the target location.
            // ErrStrCannotOverwriteOpenBatchMatchReport covers a report that is held open.
            get { return Properties.Translated.Resources.ErrStrCannotOverwriteCSVBatchMatchReport; }
        }

        /// <summary>
        /// Unable to save match results because there is an open Batch Match Report in either a Project or Folder.
        ///
        ///                              Description:
        ///                                  The Batch Match Tool has attempted to save the matched documents to a DMS
        ///                                  location, but an existing, open CSV Batch Match Report (in the disk) matches.
        ///                                  Overwriting is blocked.
        ///
        ///                              Recommendation:
        ///                                  1.  Close the CSV Batch Match Report and run the Batch Match operation again.
        ///                                  2.  Use a different filename for the Batch Match Report.
        /// </summary>
        public string ErrStrCannotOverwriteOpenBatchMatchReport
        {
            // This covers a report that is held open. ErrStrCannotOverwriteCSVBatchMatchReport
            // covers a name that already exists.
            get { return Properties.Translated.Resources.ErrStrCannotOverwriteOpenBatchMatchReport; }
        }

        /// <summary>
        /// Studio Error Message
        ///
        ///                              Description
        ///                                  ErrStrCannotPerformStudioOperation This error message is shown to the user when a Studio
        ///                                  session is at a state where the operation is not allowed.
        ///
        ///                              Recommendation:
        ///                                  N/A
        ///
        /// </summary>
        public string ErrStrCannotPerformStudioOperationTheSessionAlreadyExists
        {
            // This and the next two properties share the same summary description but read
            // different keys. Each one maps to a distinct session-state condition.
            get { return Properties.Translated.Resources.ErrStrCannotPerformStudioOperationTheSessionAlreadyExists; }
        }

        /// <summary>
        /// Studio Error Message
        ///
        ///                              Description
        ///                                  ErrStrCannotPerformStudioOperation This error message is shown to the user when a Studio
        ///                                  session is at a state where the operation is not allowed.
        ///
        ///                              Recommendation:
        ///                                  N/A
        ///
        /// </summary>
        public string ErrStrCannotPerformStudioOperationTheSessionDoesNotExist
        {
            get { return Properties.Translated.Resources.ErrStrCannotPerformStudioOperationTheSessionDoesNotExist; }
        }

        /// <summary>
        /// Session Error Message
        ///
        ///                              Description
        ///                                  ErrStrCannotPerformStudioOperationUserIsNotTheSessionHost This error message is shown to
        ///                                  the user when a Session has a state where the operation is not allowed.
        ///
        ///                              Recommendation:
        ///                                  N/A
        ///
        /// </summary>
        public string ErrStrCannotPerformStudioOperationUserIsNotTheSessionHost
        {
            get { return Properties.Translated.Resources.ErrStrCannotPerformStudioOperationUserIsNotTheSessionHost; }
        }

        /// <summary>
        /// CANNOT RECOVER ACCOUNT; THAT HAS NOT BEEN RECOVERED
        ///
        ///                              Description:
        ///                                  This error message is shown whenever a user tries to recover
        ///                                  a Studio Account that has not been closed/deleted
        ///
        ///                              Recommendation:
        ///                                  N/A
        ///
        /// </summary>
        public string ErrStrCannotRecoverAnAccountThatHasNotBeenClosed
        {
            get { return Properties.Translated.Resources.ErrStrCannotRecoverAnAccountThatHasNotBeenClosed; }
        }

        /// <summary>
        /// Cannot further reduce file size. The file already contains auto-reduce as a sanitization process and the file size is set to the optimal level specified in your preferences.
        /// </summary>
        public string ErrStrCannotReduceFileSize
        {
            get { return Properties.Translated.Resources.ErrStrCannotReduceFileSize; }
        }

        /// <summary>
        /// You may not remove every language.
        ///
        ///                              Description:
        ///                                  This error message is displayed when a user tries to remove every language
        ///                                  from the language list in the file properties-info dialog box.
        ///
        ///                              Recommendation:
        ///                                  N/A
        ///
        /// </summary>
        public string ErrStrCannotRemoveAllLanguages
        {
            get { return Properties.Translated.Resources.ErrStrCannotRemoveAllLanguages; }
        }

        /// <summary>
        /// ERROR
        /// </summary>
        public string ErrStrCannotRenameField
        {
            get { return Properties.Translated.Resources.ErrStrCannotRenameField; }
        }

        /// <summary>
        /// {0} is checked out by another user and cannot be shared.
        /// </summary>
        public string ErrStrCannotSendXToSessionYBecauseItIsCurrentlyCheckedOutToADifferentUser
        {
            // The placeholder takes the item that is checked out. The property name mentions a
            // session, but only one placeholder appears in the summary.
            get { return Properties.Translated.Resources.ErrStrCannotSendXToSessionYBecauseItIsCurrentlyCheckedOutToADifferentUser; }
        }

        /// <summary>
        /// Signing disabled.
        ///
        /// Description:
        ///     This message is displayed upon applying an ODC signature if the Signer has not met all Permissions required to sign with an ODC.
        ///     In order for the Signer to sign with an ODC they must have the following Permissions:
        ///
        ///         Contribution.AttachDocument.(document number)
        ///         Contribution.AttachDocument.(project number)
        ///
        ///         OR the user must have SubscriptionManager access to the cabinet.
        ///
        ///  Recommendation:
        ///     Ask an Administrator of the document to make sure you have the correct Permissions.
        /// </summary>
        public string ErrStrCannotSignDisabled
        {
            get { return Properties.Translated.Resources.ErrStrCannotSignDisabled; }
        }

        /// <summary>
        /// Error retrieving details about {0} from project file
        /// </summary>
        public string ErrStrCannotUpdatProjectCopy
        {
            // The placeholder takes the item whose details could not be read.
            get { return Properties.Translated.Resources.ErrStrCannotUpdatProjectCopy; }
        }

        /// <summary>
        /// Can't reach {0} - will work offline.
        ///
        ///
        ///                              Description:
        ///                                  The user is a in session and their session folder is not reachable.
        ///
        ///                              Recommendation:
        ///                                  Contact you administrator and ensure that the network share is available.
        ///
        /// </summary>
        public string ErrStrCantReachXWorkOffline
        {
            // The placeholder takes the unreachable location.
            get { return Properties.Translated.Resources.ErrStrCantReachXWorkOffline; }
        }

        /// <summary>
        /// The captured multimedia no longer exists.
        /// </summary>
        public string ErrStrCapturedMediaNoLongerExists
        {
            get { return Properties.Translated.Resources.ErrStrCapturedMediaNoLongerExists; }
        }

        /// <summary>
        /// Cannot locate categories.buicon file
        /// </summary>
        public string ErrStrCategoriesTemplateNotFound
        {
            get { return Properties.Translated.Resources.ErrStrCategoriesTemplateNotFound; }
        }

        /// <summary>
        /// The named cell you have selected already exists or is invalid.
        /// </summary>
        public string ErrStrCellNameExistsOrInvalid
        {
            // This key is used when a cell name either clashes with an existing one or is
            // malformed. ErrStrCellNameInvalid only states the format rule.
            get { return Properties.Translated.Resources.ErrStrCellNameExistsOrInvalid; }
        }

        /// <summary>
        /// A cell name must begin with a letter or an underscore (_). Characters can consist of letters,
        /// numbers and underscores.
        /// </summary>
        public string ErrStrCellNameInvalid
        {
            // Per its summary, this text states the naming rule: the first character must be a
            // letter or an underscore, and later characters may only be letters, digits or
            // underscores. For example, "_a1" fits the rule and "1a" does not.
            get { return Properties.Translated.Resources.ErrStrCellNameInvalid; }
        }

        /// <summary>
        /// CHOICE CANNOT BE EMPTY
        ///
        ///                              Description:
        ///                                  This error message is displayed when a user tries to create a
        ///                                  choice component but does not have one item in th choice list.
        ///
        ///                              Recommendation:
        ///                                  N/A
        ///
        /// </summary>
        public string ErrStrChoiceCannotBeEmpty
        {
            // This is paired with ErrStrChoiceItemMustBeUnique. This one covers an empty choice
            // list, and that one covers duplicate entries.
            get { return Properties.Translated.Resources.ErrStrChoiceCannotBeEmpty; }
        }

        /// <summary>
        /// CHOICE ITEM MUST BE UNIQUE
        ///
        ///                              Description:
        ///                                  This error message is displayed when a user tries to create a
        ///                                  choice component but does not have unique items in the choice list
        ///
        ///                              Recommendation:
        ///                                  N/A
        ///
        /// </summary>
        public string ErrStrChoiceItemMustBeUnique
        {
            // This covers duplicate entries in a choice list. The empty-list case has its own key
            // above.
            get { return Properties.Translated.Resources.ErrStrChoiceItemMustBeUnique; }
        }

        /// <summary>
        /// CHOOSE A COMPONENT TYPE
        ///
        ///                              Description:
        ///                                  This error message is displayed when a user tries to create a
        ///                                  cabinet component but does not select a component type.
        ///
        ///                              Recommendation:
        ///                                  N/A
        ///
        /// </summary>
        public string ErrStrChooseSelectAComponentType
        {
            get { return Properties.Translated.Resources.ErrStrChooseSelectAComponentType; }
        }

        /// <summary>
        /// CIRCULAR REFERENCE
        /// </summary>
        public string ErrStrCircularReference
        {
            get { return Properties.Translated.Resources.ErrStrCircularReference; }
        }

        /// <summary>
        /// Column name is a required field.
        ///
        ///                              Description:
        ///                                  This error message is displayed when a required field is
        ///                                  being set to an empty string.
        ///
        ///                              Recommendation:
        ///                                  N/A
        ///
        /// </summary>
        public string ErrStrColumnNameIsRequired
        {
            get { return Properties.Translated.Resources.ErrStrColumnNameIsRequired; }
        }

        /// <summary>
        /// MIRILIX COMPARE TOOL
        ///
        ///                              Description:
        ///                                  This error message is shown when documents were selected to
        ///                                  be Compared in Batch Compare we could not save one of the documents.
        ///
        ///                              Recommendation:
        ///                                  N/A
        ///
        /// </summary>
        public string ErrStrCompareDocsCannotSaveAsRemote
        {
            get { return Properties.Translated.Resources.ErrStrCompareDocsCannotSaveAsRemote; }
        }

        /// <summary>
        /// The number of documents in Original and Revised are not the same.
        /// </summary>
        public string ErrStrCompareDocumentCountsMismatch
        {
            // This compares document counts between the Original and Revised sets.
            // ErrStrComparePageCountsMismatch compares page counts between two documents.
            get { return Properties.Translated.Resources.ErrStrCompareDocumentCountsMismatch; }
        }

        /// <summary>
        /// No file has been selected.
        ///
        ///                              Description:
        ///                                  This error message is shown when the user tries to compare without
        ///                                  having a second file selected.
        ///
        ///                              Recommendation:
        ///                                  N/A
        ///
        /// </summary>
        public string ErrStrCompareNullDoc
        {
            get { return Properties.Translated.Resources.ErrStrCompareNullDoc; }
        }

        /// <summary>
        /// The number of pages in the two documents do not match.
        ///
        ///
        /// </summary>
        public string ErrStrComparePageCountsMismatch
        {
            // This compares page counts. Document-count mismatches use
            // ErrStrCompareDocumentCountsMismatch.
            get { return Properties.Translated.Resources.ErrStrComparePageCountsMismatch; }
        }

        /// <summary>
        /// COMPARISON TOOL ERROR
        ///
        ///                              Description:
        ///                                  This error message is shown when the user tries to compare and the title
        ///                                  contains illegal chars.
        ///
        ///                              Recommendation:
        ///                                  N/A
        ///
        /// </summary>
        public string ErrStrCompareReportIllegalChars
        {
            // This shares its summary with ErrStrCompareSuffixIllegal but reads a different key.
            get { return Properties.Translated.Resources.ErrStrCompareReportIllegalChars; }
        }

        /// <summary>
        /// COMPARISON TOOL ERROR
        ///
        ///                              Description:
        ///                                  This error message is shown when the user tries to compare and the file
        ///                                  does not have a title.
        ///
        ///                              Recommendation:
        ///                                  N/A
        ///
        /// </summary>
        public string ErrStrCompareReportNoTitle
        {
            // This covers a missing title. Illegal characters in a title use
            // ErrStrCompareReportIllegalChars.
            get { return Properties.Translated.Resources.ErrStrCompareReportNoTitle; }
        }

        /// <summary>
        /// A subject must be entered.
        ///
        ///                              Description:
        ///                                  This error message is displayed when a user leaves the message
        ///                                  subject box blank and tries to send the message.
        ///
        ///                              Recommendation:
        ///                                  N/A
        ///
        /// </summary>
        public string ErrStrCompareSubjectBlank
        {
            get { return Properties.Translated.Resources.ErrStrCompareSubjectBlank; }
        }

        /// <summary>
        /// A suffix must be provide when using an existing directory
        /// </summary>
        public string ErrStrCompareSuffixBlank
        {
            // Per its summary, a suffix is required only when an existing directory is the target.
            get { return Properties.Translated.Resources.ErrStrCompareSuffixBlank; }
        }

        /// <summary>
        /// COMPARISON TOOL ERROR
        ///
        ///                              Description:
        ///                                  This error message is shown when the user tries to compare and the title
        ///                                  contains illegal chars.
        ///
        ///                              Recommendation:
        ///                                  N/A
        ///
        /// </summary>
        public string ErrStrCompareSuffixIllegal
        {
            get { return Properties.Translated.Resources.ErrStrCompareSuffixIllegal; }
        }

        /// <summary>
        /// The comparison was aborted.
        /// </summary>
        public string ErrStrComparisonAborted
        {
            get { return Properties.Translated.Resources.ErrStrComparisonAborted; }
        }

        /// <summary>
        /// COMPONENT THAT ADVANCES LINE
        ///
        ///                              Description:
        ///                                  This error message is displayed when a user tries to save a
        ///                                  cabinet component but the component bid does not have a shortcode
        ///                                  that will advance the line of a text component
        ///
        ///                              Recommendation:
        ///                                  N/A
        ///
        /// </summary>
        public string ErrStrComponentThatAdvancesLineRequired
        {
            get { return Properties.Translated.Resources.ErrStrComponentThatAdvancesLineRequired; }
        }

        /// <summary>
        /// Could not conntect to Mirilix Studio
        ///
        ///                              Description:
        ///                                  This message is displayed when a connection problem is encounter
        ///                                  while trying to connect to Mirilix Studio.
        ///
        ///                              Recommendation:
        ///                                  N/A
        ///
        /// </summary>
        public string ErrStrCouldNotConnectToMirilixStudio
        {
            get { return Properties.Translated.Resources.ErrStrCouldNotConnectToMirilixStudio; }
        }

        /// <summary>
        /// We could not find this folder.
        /// </summary>
        public string ErrStrCouldNotFindFolder
        {
            // This is the singular form. ErrStrCouldNotFindFolders is the plural form for more
            // than one missing folder.
            get { return Properties.Translated.Resources.ErrStrCouldNotFindFolder; }
        }

        /// <summary>
        /// We could not find these folders.
        /// </summary>
        public string ErrStrCouldNotFindFolders
        {
            // This is the plural form of ErrStrCouldNotFindFolder.
            get { return Properties.Translated.Resources.ErrStrCouldNotFindFolders; }
        }

        /// <summary>
        /// Could not install the printer.
        /// </summary>
        public string ErrStrCouldNotInstallPrinter
        {
            get { return Properties.Translated.Resources.ErrStrCouldNotInstallPrinter; }
        }

        /// <summary>
        /// We could not open this file.
        /// </summary>
        public string ErrStrCouldNotOpenFile
        {
            get { return Properties.Translated.Resources.ErrStrCouldNotOpenFile; }
        }

        /// <summary>
        /// The default value of {0} must be greater than or equal to the minimum value for {1}.
        /// </summary>
        public string ErrStrDefaultMustBeGreaterThanMinimum
        {
            // The text takes two arguments, both of which the caller must supply. Per the summary
            // wording, the rule it reports allows the default to equal the minimum.
            get { return Properties.Translated.Resources.ErrStrDefaultMustBeGreaterThanMinimum; }
        }

        /// <summary>
        /// The default value of {0} must be less than the maximum value for {1}.
        /// </summary>
        public string ErrStrDefaultMustBeLessThanMaximum
        {
            // The text takes two arguments. Per the summary wording, the rule it reports excludes
            // a default equal to the maximum, which is the opposite edge case from the minimum
            // message.
            get { return Properties.Translated.Resources.ErrStrDefaultMustBeLessThanMaximum; }
        }

        /// <summary>
        /// DESTINATION NAME CANNOT BE BLANK
        ///
        ///                              Description:
        ///                                  This error message is displayed when a user tries to send
        ///                                  an email with a cabinet destination, but does not enter a destination name.
        ///
        ///                              Recommendation:
        ///                                  N/A
        ///
        /// </summary>
        public string ErrStrDestinationNameCannotBeBlank
        {
            // This is paired with ErrStrDestinationNameMustBeUnique. This one covers a blank name,
            // and that one covers a duplicate.
            get { return Properties.Translated.Resources.ErrStrDestinationNameCannotBeBlank; }
        }

        /// <summary>
        /// DESTINATION NAME MUST BE UNIQUE
        ///
        ///                              Description:
        ///                                  This error message is displayed when a user tries to send
        ///                                  an email with a cabinet destination, but the destination
        ///                                  name is not unique.
        ///
        ///                              Recommendation:
        ///                                  N/A
        ///
        /// </summary>
        public string ErrStrDestinationNameMustBeUnique
        {
            // This covers a duplicate destination name. The blank-name case has its own key above.
            get { return Properties.Translated.Resources.ErrStrDestinationNameMustBeUnique; }
        }

        /// <summary>
        /// Device unavailable.
        ///
        ///                              Description:
        ///                                  This error message is show when one of the camera devices
        ///                                  becomes unavailable.
        ///
        ///                              Recommendation:
        ///                                  N/A
        ///
        /// </summary>
        public string ErrStrDeviceUnavailable
        {
            get { return Properties.Translated.Resources.ErrStrDeviceUnavailable; }
        }

        /// <summary>
        /// DIGITAL ID ALREADY EXISTS
        ///
        ///                              Description:
        ///                                  The name of the Digital ID already exists.
        ///
        ///                              Recommendation:
        ///                                  N/A
        ///
        /// </summary>
        public string ErrStrDigitalIDAlreadyExists
        {
            // This is paired with ErrStrDigitalIDUnavailable. This one covers a duplicate name,
            // and that one covers a missing ID.
            get { return Properties.Translated.Resources.ErrStrDigitalIDAlreadyExists; }
        }

        /// <summary>
        /// DIGITAL ID UNAVAILABLE
        ///
        ///                              Description:
        ///                                  Digital ID unavailable.
        ///
        ///                              Recommendation:
        ///                                  N/A
        ///
        /// </summary>
        public string ErrStrDigitalIDUnavailable
        {
            // This covers an ID that cannot be reached. A duplicate name has its own key above.
            get { return Properties.Translated.Resources.ErrStrDigitalIDUnavailable; }
        }

        /// <summary>
        /// The batch match output folder is not accessible.
        ///
        ///                              Description:
        ///                                  The batch match output folder is not accessible.
        ///
        ///                              Recommendation:
        ///                                  N/A
        ///
        /// </summary>
        public string ErrStrDMSOutputFolderNotAccessible
        {
            get { return Properties.Translated.Resources.ErrStrDMSOutputFolderNotAccessible; }
        }

        #endregion
    }
}
