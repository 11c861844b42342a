/*
 * Exposes localized error messages, dialog titles, file-type descriptions, group box captions and
 * labels as read-only instance properties of the sealed class Translated. Each getter forwards to
 * the static member of the same name on
 * Mirilix.Plugin.Localization.Properties.Translated.Resources and returns it unchanged. This part
 * of the class keeps no fields, so every read goes back to the resources class and returns
 * whatever that member yields at that moment. Callers must hold a Translated instance, but every
 * instance gives the same text because nothing is stored per instance. No call order matters, and
 * every property name has to match its resource member exactly or the code does not compile.
 */
using System.Windows.Forms;

namespace Mirilix.Plugin.Localization
{
    public sealed partial class Translated
    {
        /// <summary>
        /// Like every getter below, this one has no null check, fallback or caching. If the
        /// resource member returns null or an empty string, the caller gets exactly that, so code
        /// that displays or formats the text has to handle those cases itself.
        /// </summary>
        public string ERR_STR_DISPLAYING_ABOUT_SCREEN_EXP
        {
            // The full namespace path matters here. Inside this class, a bare Translated binds to
            // the class itself, so Translated.Resources would be looked up as a nested member of
            // this class and not in the Properties namespace. Spelling out
            // Mirilix.Plugin.Localization.Properties removes that ambiguity.
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.ERR_STR_DISPLAYING_ABOUT_SCREEN_EXP; }
        }

        /// <summary>
        /// ERR_STR_DISPLAYING_BATCH and ERR_STR_DISPLAYING_BATCH_EXP read two separate resource
        /// entries. This layer never joins them, so a caller that wants both must read both
        /// properties and combine them itself.
        /// </summary>
        public string ERR_STR_DISPLAYING_BATCH
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.ERR_STR_DISPLAYING_BATCH; }
        }

        /// <summary>
        /// The _EXP suffix is part of the member name and nothing more. The getter treats it like
        /// any other entry, with no lookup rule keyed on the suffix.
        /// </summary>
        public string ERR_STR_DISPLAYING_BATCH_EXP
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.ERR_STR_DISPLAYING_BATCH_EXP; }
        }

        /// <summary>
        /// The property name repeats the resource member name character for character, spelling
        /// included. Renaming either side alone breaks the build, so a rename has to change both,
        /// along with every caller.
        /// </summary>
        public string ERR_STR_DISPLAYING_HEPLFILE
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.ERR_STR_DISPLAYING_HEPLFILE; }
        }

        public string ERR_STR_DISPLAYING_HEPLFILE_EXP
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.ERR_STR_DISPLAYING_HEPLFILE_EXP; }
        }

        /// <summary>
        /// DSIPLAYING is kept exactly as the resource member spells it. As with the HEPLFILE pair
        /// above, the two names must stay identical for this line to compile.
        /// </summary>
        public string ERR_STR_DSIPLAYING_LOG
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.ERR_STR_DSIPLAYING_LOG; }
        }

        public string ERR_STR_DSIPLAYING_LOG_EXP
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.ERR_STR_DSIPLAYING_LOG_EXP; }
        }

        /// <summary>
        /// The text is returned as the resources class supplies it. No formatting happens here, so
        /// any placeholders it may contain stay unfilled until the caller formats it.
        /// </summary>
        public string ERR_STR_OUT_OF_MEMORY
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.ERR_STR_OUT_OF_MEMORY; }
        }

        /// <summary>
        /// From here the prefixes become mixed-case forms (ErrAppend..., ErrMsg..., ErrTitle...,
        /// Error...). Casing is only part of each identifier, and every one of these getters
        /// behaves exactly like the upper-case ones above.
        /// </summary>
        public string ErrAppendFromPDFPackage
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.ErrAppendFromPDFPackage; }
        }

        public string ErrAppendPrepend
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.ErrAppendPrepend; }
        }

        public string ErrAutoCadPluginNotAvailable
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.ErrAutoCadPluginNotAvailable; }
        }

        public string ErrLoadingRegistryKey
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.ErrLoadingRegistryKey; }
        }

        /// <summary>
        /// ErrMsgAddPageSizeAdminPermissions and ErrMsgEditPageSizeAdminPermissions further down
        /// are distinct entries. Translations can differ between the add and edit cases, so
        /// swapping one property for the other changes the text shown.
        /// </summary>
        public string ErrMsgAddPageSizeAdminPermissions
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.ErrMsgAddPageSizeAdminPermissions; }
        }

        /// <summary>
        /// The AlreadyExists message for adding has its own entry, separate from the one for
        /// editing below. Each getter reads only its own member.
        /// </summary>
        public string ErrMsgAddPageSizeFormAlreadyExists
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.ErrMsgAddPageSizeFormAlreadyExists; }
        }

        public string ErrMsgAppendPDFPackage
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.ErrMsgAppendPDFPackage; }
        }

        public string ErrMsgDeleteFormName
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.ErrMsgDeleteFormName; }
        }

        /// <summary>
        /// Only the message text is returned here. ErrTitleDirNotFound further down is a separate
        /// property, and nothing in this class ties the two together, so a caller showing both must
        /// read each one.
        /// </summary>
        public string ErrMsgDirNotFound
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.ErrMsgDirNotFound; }
        }

        public string ErrMsgEditPageSizeAdminPermissions
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.ErrMsgEditPageSizeAdminPermissions; }
        }

        public string ErrMsgEditPageSizeFormAlreadyExists
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.ErrMsgEditPageSizeFormAlreadyExists; }
        }

        /// <summary>
        /// ErrMsgFileAccessDeny pairs by name with ErrTitleFileAccessDeny below. As with the
        /// directory pair, the link exists only in the names, and each getter returns its own
        /// entry.
        /// </summary>
        public string ErrMsgFileAccessDeny
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.ErrMsgFileAccessDeny; }
        }

        public string ErrMsgFileOpen
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.ErrMsgFileOpen; }
        }

        public string ErrMsgFileReadOnly
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.ErrMsgFileReadOnly; }
        }

        public string ErrMsgInvalidFormName
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.ErrMsgInvalidFormName; }
        }

        public string ErrMsgInvalidPageSizeEnglish
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.ErrMsgInvalidPageSizeEnglish; }
        }

        public string ErrMsgInvalidPageSizeMetric
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.ErrMsgInvalidPageSizeMetric; }
        }

        public string ErrMsgSaveFormsAdminError
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.ErrMsgSaveFormsAdminError; }
        }

        public string ErrMsgSyncPageSizes
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.ErrMsgSyncPageSizes; }
        }

        /// <summary>
        /// Unkown matches the resource member exactly. The related title property
        /// ErrTitleUnknownAccess is spelled differently, so the two names cannot be derived from
        /// each other and each has to be written out in full.
        /// </summary>
        public string ErrMsgUnkownAccess
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.ErrMsgUnkownAccess; }
        }

        public string ErrNoFoldersSelected
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.ErrNoFoldersSelected; }
        }

        public string ErrNoMessagesSelected
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.ErrNoMessagesSelected; }
        }

        /// <summary>
        /// The getter is a plain forward, and every read reaches the resources class again.
        /// </summary>
        public string ErrOle
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.ErrOle; }
        }

        /// <summary>
        /// The Error... prefix sits beside Err... in the same class. Both forms compile to
        /// identical pass-through getters, so the prefix does not signal any different handling.
        /// </summary>
        public string ErrorAutoCADRestart
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.ErrorAutoCADRestart; }
        }

        /// <summary>
        /// ErrorCopyFiles and ErrorCopyFilesTitle are two separate entries. Reading one never loads
        /// or checks the other.
        /// </summary>
        public string ErrorCopyFiles
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.ErrorCopyFiles; }
        }

        public string ErrorCopyFilesTitle
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.ErrorCopyFilesTitle; }
        }

        public string ErrorFinalizingPdf
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.ErrorFinalizingPdf; }
        }

        public string ErrorGeneralException
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.ErrorGeneralException; }
        }

        public string ErrorSettingFolder
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.ErrorSettingFolder; }
        }

        /// <summary>
        /// Because nothing is cached, reading ErrorTitle twice makes two calls into the resources
        /// class. If that class returns text for a different culture between the two reads, the two
        /// results can differ.
        /// </summary>
        public string ErrorTitle
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.ErrorTitle; }
        }

        public string ErrorViewingPdf
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.ErrorViewingPdf; }
        }

        public string ErrPluginNotAvailable
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.ErrPluginNotAvailable; }
        }

        public string ErrStrCouldNotInstallPrinter
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.ErrStrCouldNotInstallPrinter; }
        }

        /// <summary>
        /// CountNotBeFound is the exact member name on the resources class. The property has to
        /// keep that spelling for the forward to resolve.
        /// </summary>
        public string ErrTemplateCountNotBeFound
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.ErrTemplateCountNotBeFound; }
        }

        /// <summary>
        /// The ErrTitle... group starts here. These are title-style entries stored apart from the
        /// ErrMsg... message entries above, and nothing here checks that a matching message exists.
        /// </summary>
        public string ErrTitleAddPageSizeError
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.ErrTitleAddPageSizeError; }
        }

        public string ErrTitleDeleteFormName
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.ErrTitleDeleteFormName; }
        }

        public string ErrTitleDirNotFound
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.ErrTitleDirNotFound; }
        }

        public string ErrTitleEditPageSizeError
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.ErrTitleEditPageSizeError; }
        }

        public string ErrTitleFileAccessDeny
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.ErrTitleFileAccessDeny; }
        }

        public string ErrTitleFormError
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.ErrTitleFormError; }
        }

        /// <summary>
        /// Only a stored string is returned here. No password length is tested in this code; any
        /// such rule is applied by whoever shows this text.
        /// </summary>
        public string ErrTitlePasswordMustBeOneCharacterOrMore
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.ErrTitlePasswordMustBeOneCharacterOrMore; }
        }

        /// <summary>
        /// Like the title above, this only returns text and performs no comparison of passwords.
        /// </summary>
        public string ErrTitlePasswordsMustDiffer
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.ErrTitlePasswordsMustDiffer; }
        }

        public string ErrTitlePleaseConfirmPasswords
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.ErrTitlePleaseConfirmPasswords; }
        }

        public string ErrTitleSaveForms
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.ErrTitleSaveForms; }
        }

        public string ErrTitleSyncPageSizes
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.ErrTitleSyncPageSizes; }
        }

        public string ErrTitleUnknownAccess
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.ErrTitleUnknownAccess; }
        }

        /// <summary>
        /// Two properties share the base name ExitToolStripMenuItem. The _StaplerForm and
        /// _BatchPlotFormRedux suffixes keep them apart as distinct resource entries, so each
        /// returns its own value.
        /// </summary>
        public string ExitToolStripMenuItem_StaplerForm
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.ExitToolStripMenuItem_StaplerForm; }
        }

        public string ExitToolStripMenuItem_BatchPlotFormRedux
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.ExitToolStripMenuItem_BatchPlotFormRedux; }
        }

        /// <summary>
        /// FILE_FILTER is passed through unchanged. Whatever format a consumer expects must already
        /// be in the resource text, because nothing here builds, splits or validates it.
        /// </summary>
        public string FILE_FILTER
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.FILE_FILTER; }
        }

        /// <summary>
        /// The FileDescription... set overlaps in formats with the FileTypeDesc... set below; both
        /// have BMP, GIF, PDF, PNG and TIFF entries. They are separate entries, so the text for the
        /// same format can differ between the two sets.
        /// </summary>
        public string FileDescriptionBMP
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.FileDescriptionBMP; }
        }

        public string FileDescriptionGIF
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.FileDescriptionGIF; }
        }

        public string FileDescriptionJPG
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.FileDescriptionJPG; }
        }

        public string FileDescriptionPDF
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.FileDescriptionPDF; }
        }

        /// <summary>
        /// StrInsertPages sits among the FileDescription entries. The order of members in this
        /// class has no effect on behavior, and each property stands alone.
        /// </summary>
        public string StrInsertPages
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.StrInsertPages; }
        }

        public string FileDescriptionPNG
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.FileDescriptionPNG; }
        }

        public string FileDescriptionPS
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.FileDescriptionPS; }
        }

        public string FileDescriptionTIFF
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.FileDescriptionTIFF; }
        }

        /// <summary>
        /// The FileTypeDesc... set begins here and covers more formats than the FileDescription
        /// set, including DWF, EPS, EXIF, HPGL, PCX and PNM. Each one is a single forward.
        /// </summary>
        public string FileTypeDescBMP
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.FileTypeDescBMP; }
        }

        public string FileTypeDescDWF
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.FileTypeDescDWF; }
        }

        public string FileTypeDescEPS
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.FileTypeDescEPS; }
        }

        public string FileTypeDescEXIF
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.FileTypeDescEXIF; }
        }

        public string FileTypeDescGIF
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.FileTypeDescGIF; }
        }

        public string FileTypeDescHPGL
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.FileTypeDescHPGL; }
        }

        public string FileTypeDescJPEG
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.FileTypeDescJPEG; }
        }

        public string FileTypeDescPCX
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.FileTypeDescPCX; }
        }

        public string FileTypeDescPDF
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.FileTypeDescPDF; }
        }

        public string FileTypeDescPNG
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.FileTypeDescPNG; }
        }

        public string FileTypeDescPNM
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.FileTypeDescPNM; }
        }

        /// <summary>
        /// This entry spells out Postscript where the FileDescription set uses PS. The names
        /// differ, so they resolve to different resource members.
        /// </summary>
        public string FileTypeDescPostscript
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.FileTypeDescPostscript; }
        }

        public string FileTypeDescTIFF
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.FileTypeDescTIFF; }
        }

        /// <summary>
        /// There are three folder browser description entries here, distinct by name. Each reads
        /// its own member, and none falls back to another if its text is empty.
        /// </summary>
        public string FolderBrowserDialogDescription
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.FolderBrowserDialogDescription; }
        }
        public string FolderBrowserDialogAddFolderDescription
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.FolderBrowserDialogAddFolderDescription; }
        }
        public string FolderBrowserDialogCustomFolderDescription
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.FolderBrowserDialogCustomFolderDescription; }
        }

        /// <summary>
        /// The FTPMsg... entries supply prompt text only. No FTP work happens in this code.
        /// </summary>
        public string FTPMsgAnonymous
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.FTPMsgAnonymous; }
        }

        public string FTPMsgButtonText
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.FTPMsgButtonText; }
        }

        public string FTPMsgEmail
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.FTPMsgEmail; }
        }

        /// <summary>
        /// This entry returns prompt text only. No password is read, stored or passed through here.
        /// </summary>
        public string FTPMsgEnterFTPPassword
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.FTPMsgEnterFTPPassword; }
        }

        public string FTPMsgServer
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.FTPMsgServer; }
        }

        /// <summary>
        /// FTPQuestionAreYouSurePermDelete and FTPQuestionAreYouSureYouWantToDelete are separate
        /// entries. Picking the right one is up to the caller, since both have the same form here.
        /// </summary>
        public string FTPQuestionAreYouSurePermDelete
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.FTPQuestionAreYouSurePermDelete; }
        }

        public string FTPQuestionAreYouSureYouWantToDelete
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.FTPQuestionAreYouSureYouWantToDelete; }
        }

        /// <summary>
        /// The delete title is its own entry, apart from both delete questions above.
        /// </summary>
        public string FTPQuestionDeleteTitle
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.FTPQuestionDeleteTitle; }
        }

        /// <summary>
        /// GROUP_NAME is upper-case like the ERR_STR entries but is otherwise an ordinary forward.
        /// </summary>
        public string GROUP_NAME
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.GROUP_NAME; }
        }

        /// <summary>
        /// GroupBox1 keeps its numeric suffix as part of the member name. The getter does nothing
        /// with the number.
        /// </summary>
        public string GroupBox1
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.GroupBox1; }
        }

        /// <summary>
        /// The GroupBox... caption group starts here. Each property returns one caption string and
        /// nothing else.
        /// </summary>
        public string GroupBoxActiveConverters
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.GroupBoxActiveConverters; }
        }

        public string GroupBoxAdd3DContent
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.GroupBoxAdd3DContent; }
        }

        public string GroupBoxAddDrawingDefaults
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.GroupBoxAddDrawingDefaults; }
        }

        public string GroupBoxAppearance
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.GroupBoxAppearance; }
        }

        public string GroupBoxAuthentication
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.GroupBoxAuthentication; }
        }

        public string GroupBoxAutoCheckoutSP
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.GroupBoxAutoCheckoutSP; }
        }

        public string GroupBoxBookmarkOptions
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.GroupBoxBookmarkOptions; }
        }

        public string GroupBoxBookmarkStructure
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.GroupBoxBookmarkStructure; }
        }

        public string GroupBoxColorSettings
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.GroupBoxColorSettings; }
        }

        public string GroupBoxDefaultTemplates
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.GroupBoxDefaultTemplates; }
        }

        /// <summary>
        /// The _SwPageSetupTab suffix is part of the name and keeps this entry apart from any other
        /// drawing color caption.
        /// </summary>
        public string GroupBoxDrawingColor_SwPageSetupTab
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.GroupBoxDrawingColor_SwPageSetupTab; }
        }

        public string GroupBoxDrawings
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.GroupBoxDrawings; }
        }

        public string GroupBoxEmail
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.GroupBoxEmail; }
        }

        public string GroupBoxFieldOptions
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.GroupBoxFieldOptions; }
        }

        public string GroupBoxFileType
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.GroupBoxFileType; }
        }

        public string GroupBoxGeneral
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.GroupBoxGeneral; }
        }

        public string GroupBoxHiddenLineViews
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.GroupBoxHiddenLineViews; }
        }

        public string GroupBoxImageResolution
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.GroupBoxImageResolution; }
        }

        public string GroupBoxLayoutName
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.GroupBoxLayoutName; }
        }

        public string GroupBoxLineWeights
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.GroupBoxLineWeights; }
        }

        public string GroupBoxLocation
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.GroupBoxLocation; }
        }

        public string GroupBoxMiscSettings
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.GroupBoxMiscSettings; }
        }

        public string GroupBoxMonitor
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.GroupBoxMonitor; }
        }

        public string GroupBoxOptions
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.GroupBoxOptions; }
        }

        public string GroupBoxOutputFolder
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.GroupBoxOutputFolder; }
        }

        public string GroupBoxPageSetups
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.GroupBoxPageSetups; }
        }

        public string GroupBoxPageSizes
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.GroupBoxPageSizes; }
        }

        public string GroupBoxPaperMargins
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.GroupBoxPaperMargins; }
        }

        public string GroupBoxPaperPlacement
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.GroupBoxPaperPlacement; }
        }

        public string GroupBoxPaperSize
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.GroupBoxPaperSize; }
        }

        /// <summary>
        /// GroupBoxPaperSizeAndOrientation has two variants, _AcadPageSetupTab and
        /// _RevitPageSetupTab. They are distinct entries, so their text can differ even though the
        /// base name is the same.
        /// </summary>
        public string GroupBoxPaperSizeAndOrientation_AcadPageSetupTab
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.GroupBoxPaperSizeAndOrientation_AcadPageSetupTab; }
        }

        public string GroupBoxPaperSizeAndOrientation_RevitPageSetupTab
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.GroupBoxPaperSizeAndOrientation_RevitPageSetupTab; }
        }

        public string GroupBoxPartsAssemblies
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.GroupBoxPartsAssemblies; }
        }

        public string GroupBoxPDFBookmarks
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.GroupBoxPDFBookmarks; }
        }

        public string GroupBoxPDFFile
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.GroupBoxPDFFile; }
        }

        public string GroupBoxPDFPrinter
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.GroupBoxPDFPrinter; }
        }

        /// <summary>
        /// The _AcadConversionSettingsTab suffix marks a separate entry. Removing it from the name
        /// would point the getter at a different member.
        /// </summary>
        public string GroupBoxPDFQuality_AcadConversionSettingsTab
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.GroupBoxPDFQuality_AcadConversionSettingsTab; }
        }

        public string GroupBoxPDFSecurity
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.GroupBoxPDFSecurity; }
        }

        public string GroupBoxPlotArea
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.GroupBoxPlotArea; }
        }

        public string GroupBoxPlotOffset
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.GroupBoxPlotOffset; }
        }

        public string GroupBoxPlotOptions
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.GroupBoxPlotOptions; }
        }

        public string GroupBoxPlotQuality
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.GroupBoxPlotQuality; }
        }

        public string GroupBoxPlotScale
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.GroupBoxPlotScale; }
        }

        public string GroupBoxPlotStyleTable
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.GroupBoxPlotStyleTable; }
        }

        /// <summary>
        /// The two GroupBoxPostProcess entries, _BBPostProcessDialog and _AdvancedSettingsForm, are
        /// told apart only by suffix. Each returns its own text.
        /// </summary>
        public string GroupBoxPostProcess_BBPostProcessDialog
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.GroupBoxPostProcess_BBPostProcessDialog; }
        }

        public string GroupBoxPostProcess_AdvancedSettingsForm
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.GroupBoxPostProcess_AdvancedSettingsForm; }
        }

        public string GroupBoxPrintStyle
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.GroupBoxPrintStyle; }
        }

        public string GroupBoxPrintWorksheet
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.GroupBoxPrintWorksheet; }
        }

        public string GroupBoxScale
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.GroupBoxScale; }
        }

        public string GroupBoxSetPermissions
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.GroupBoxSetPermissions; }
        }

        /// <summary>
        /// StrSettings sits among the GroupBox entries, but it is a plain forward like the rest.
        /// Its position does not group it with the captions around it.
        /// </summary>
        public string StrSettings
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.StrSettings; }
        }

        public string GroupBoxShaded
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.GroupBoxShaded; }
        }

        public string GroupBoxShow
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.GroupBoxShow; }
        }

        public string GroupBoxSMTPSettings
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.GroupBoxSMTPSettings; }
        }

        public string GroupBoxSource
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.GroupBoxSource; }
        }

        /// <summary>
        /// The Step1 and Step2 entries carry the _CustomBookmark suffix, while GroupBoxStep3 below
        /// has none. Each property name must match its resource member exactly, with or without a
        /// suffix.
        /// </summary>
        public string GroupBoxStep1_CustomBookmark
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.GroupBoxStep1_CustomBookmark; }
        }

        public string GroupBoxStep2_CustomBookmark
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.GroupBoxStep2_CustomBookmark; }
        }

        public string GroupBoxStep3
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.GroupBoxStep3; }
        }

        /// <summary>
        /// GroupBoxTemplates appears twice, once with _EmailControl and once with
        /// _FormCustomizeFileProperties. They are two separate entries.
        /// </summary>
        public string GroupBoxTemplates_EmailControl
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.GroupBoxTemplates_EmailControl; }
        }

        public string GroupBoxTemplates_FormCustomizeFileProperties
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.GroupBoxTemplates_FormCustomizeFileProperties; }
        }

        public string GroupBoxTransfer
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.GroupBoxTransfer; }
        }

        public string GroupBoxViewsAcad
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.GroupBoxViewsAcad; }
        }

        /// <summary>
        /// GroupBoxWhatToPlot has an Acad and an Excel variant, each reading its own suffixed
        /// member.
        /// </summary>
        public string GroupBoxWhatToPlot_AcadConversionSettingsTab
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.GroupBoxWhatToPlot_AcadConversionSettingsTab; }
        }

        public string GroupBoxWhatToPlot_ExcelConversionSettingsTab
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.GroupBoxWhatToPlot_ExcelConversionSettingsTab; }
        }

        /// <summary>
        /// Height returns stored text, not a number. Nothing here parses or measures anything.
        /// </summary>
        public string Height
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.Height; }
        }

        public string HOME_VIEW_NAME
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.HOME_VIEW_NAME; }
        }

        /// <summary>
        /// ImageDPI is text as well. Any numeric DPI value handled elsewhere has no link to this
        /// getter.
        /// </summary>
        public string ImageDPI
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.ImageDPI; }
        }

        /// <summary>
        /// InputFolderLocationToolStripMenuItem and InputFolderLocationToolStripMenuItem1 are two
        /// distinct entries. The trailing 1 is part of the second name, and neither one falls back
        /// to the other.
        /// </summary>
        public string InputFolderLocationToolStripMenuItem
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.InputFolderLocationToolStripMenuItem; }
        }

        public string InputFolderLocationToolStripMenuItem1
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.InputFolderLocationToolStripMenuItem1; }
        }

        /// <summary>
        /// Only message text comes back here. No page range is parsed or checked in this class.
        /// </summary>
        public string InvalidPageRanges
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.InvalidPageRanges; }
        }

        public string ItemAbout
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.ItemAbout; }
        }

        public string ItemHelp
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.ItemHelp; }
        }

        /// <summary>
        /// JobOptsCaption and JobOptsDescription are separate entries, each returned unchanged.
        /// </summary>
        public string JobOptsCaption
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.JobOptsCaption; }
        }

        public string JobOptsDescription
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.JobOptsDescription; }
        }

        /// <summary>
        /// StrPreparingElementsEllipsis is returned unchanged. Nothing is appended to it, so the
        /// text is used exactly as stored.
        /// </summary>
        public string StrPreparingElementsEllipsis
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.StrPreparingElementsEllipsis; }
        }

        /// <summary>
        /// Label1 has several variants, kept apart by the suffixes _FormPbMngr,
        /// _BatchStartupFormRedux, _AboutForm and _ExcelPageSetupTab. Each is its own entry.
        /// </summary>
        public string Label1_FormPbMngr
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.Label1_FormPbMngr; }
        }

        public string Label1_BatchStartupFormRedux
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.Label1_BatchStartupFormRedux; }
        }

        public string Label1_AboutForm
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.Label1_AboutForm; }
        }

        public string Label1_ExcelPageSetupTab
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.Label1_ExcelPageSetupTab; }
        }

        /// <summary>
        /// Label2 likewise has _ExcelPageSetupTab and _RevitPageSetupTab variants, with separate
        /// text for each.
        /// </summary>
        public string Label2_ExcelPageSetupTab
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.Label2_ExcelPageSetupTab; }
        }

        public string Label2_RevitPageSetupTab
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.Label2_RevitPageSetupTab; }
        }

        /// <summary>
        /// Label4 through Label9 have no suffix. Each name maps to exactly one resource member.
        /// </summary>
        public string Label4
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.Label4; }
        }

        public string Label5
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.Label5; }
        }

        public string Label6
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.Label6; }
        }

        public string Label7
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.Label7; }
        }

        public string Label8
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.Label8; }
        }

        public string Label9
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.Label9; }
        }

        /// <summary>
        /// The Label... entries from here on use descriptive names, but they work the same way as
        /// the numbered ones.
        /// </summary>
        public string LabelAddViewsAcad
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.LabelAddViewsAcad; }
        }

        public string LabelAdjustTo
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.LabelAdjustTo; }
        }

        public string LabelApps
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.LabelApps; }
        }

        /// <summary>
        /// LabelAttachments follows the same pattern as every property above: a read-only instance
        /// getter that returns the like-named static resource member with no checks, caching or
        /// changes.
        /// </summary>
        public string LabelAttachments
        {
            get { return Mirilix.Plugin.Localization.Properties.Translated.Resources.LabelAttachments; }
        }
    }
}
