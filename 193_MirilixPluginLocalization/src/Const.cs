/*
 * Supplies fixed strings that are never translated: lowercase collection words, coordinate labels,
 * image key names, a display name and a log error message. Every member is an expression-bodied
 * get-only property returning a literal, so the class keeps no state and repeated reads give equal
 * strings. The shared instance is reached through CoreLoc.Const.
 */
namespace Mirilix.Plugin.Localization
{
    /// <summary>
    /// Relies on its implicit public parameterless constructor, because the Lazy&lt;Const&gt; in
    /// CoreLoc creates the instance through it.
    /// </summary>
    public sealed class Const
    {
       #region Variables
        /// <summary>
        /// These are returned already in lowercase, so callers use them as they are; a casing
        /// change belongs here rather than at each use.
        /// </summary>
        public string StrSessionsLower => "sessions";
        public string StrProjectsLower => "projects";
        /// <summary>
        /// The colon is part of the label, so a caller appends only the value, e.g. StrXColon + "
        /// 12" gives "X: 12".
        /// </summary>
        public string StrXColon => "X:";
        public string StrYColon => "Y:";
        /// <summary>
        /// Image keys: a property's name and its returned text need not match, as StrEditImage
        /// returns "IconEdit", so trace uses by the returned string rather than the property name.
        /// </summary>
        public string StrStudioImage => "StudioImage";
        public string StrStudioProjectImage => "StudioProjectImage";
        public string StrStudioSessionImage => "StudioSessionImage";
        public string StrStudioProjectCreateImage => "StudioProjectCreateImage";
        public string StrStudioSessionCreateImage => "StudioSessionCreateImage";
        public string StrStudioJoinImage => "StudioJoinImage";
        public string StrStudioLeaveImage => "StudioLeaveImage";
        public string StrStudioSyncImage => "StudioSyncImage";
        public string StrStudioDrawingsImage => "StudioDrawingsImage";
        public string StrStudioIssuesImage => "StudioDrawingsImage";
        public string StrStudioIssueOverdueImage => "StudioDrawingsImage";
        /// <summary>
        /// Returns a key with a Large prefix and Documents wording, not one built from the
        /// property's Drawings wording.
        /// </summary>
        public string StrLargeDrawingsImage => "LargeStudioDocumentsImage";
        public string StrStudioBadgeSyncOffImage => "StudioBadgeSyncOffImage";
        public string StrStudioBadgeSyncOnImage => "StudioBadgeSyncOnImage";
        public string StrStudioBadgeSyncOnGrayImage => "StudioBadgeSyncOnGrayImage";
        public string StrStudioBadgeVersionsImage => "StudioBadgeVersionsImage";
        public string StrStudioBadgeRogueImage => "StudioBadgeRogueImage";
        public string StrStudioUploadFolderImage => "StudioUploadFolderImage";
        public string StrStudioUploadFolderWhiteImage => "StudioUploadFolderWhiteImage";
        public string StrStudioUploadFileImage => "StudioUploadFileImage";
        public string StrStudioUploadFileWhiteImage => "StudioUploadFileWhiteImage";
        public string StrStudioUserInviteImage => "StudioUserInviteImage";
        public string StrThumbnailsImage => "ThumbnailsImage";
        public string StrFileSaveAsImage => "FileSaveAsImage";
        public string StrFileOpenImage => "FileOpenImage";
        public string StrShareImage => "ShareImage";
        public string StrEllipsesImage => "EllipsesImage";
        /// <summary>
        /// Both add-folder keys carry a PdfPackage prefix that the property names leave out.
        /// </summary>
        public string StrAddFolderImage => "PdfPackageAddFolderImage";
        public string StrAddFolderWhiteImage => "PdfPackageAddFolderWhiteImage";
        /// <summary>
        /// Key casing differs from the property names, e.g. StrDmsCheckinImage returns
        /// "DMSCheckInImage"; only the returned text counts.
        /// </summary>
        public string StrDmsCheckinImage => "DMSCheckInImage";
        public string StrDmsCheckOutImage => "DMSCheckOutImage";
        public string StrDMSCheckOutUndoImage => "DMSCheckOutUndoImage";
        public string StrRefreshImage => "RefreshImage";
        public string StrManageImage => "ManageImage";
        public string StrCheckmarkImage => "CheckmarkImage";
        public string StrPreferencesImage => "PreferencesImage";
        public string StrDownloadImage => "DownloadImage";
        public string StrEditImage => "IconEdit";
        public string StrAddImage => "IconAdd";
        public string StrDeleteImage => "IconDelete";
        public string StrCopyImage => "EditCopyImage";
        public string StrCutImage => "EditCutImage";
        public string StrPasteImage => "EditPasteImage";
        public string StrListImage => "ListImage";
        public string StrFilterImage => "FilterImage";
        public string StrSortUpImage => "SortUpImage";
        public string StrSortDownImage => "SortDownImage";
        public string StrSortAlphaImage => "SortAlphaImage";
        public string StrFlagUsaImage => "FlagUsaImage";
        public string StrFlagUkImage => "FlagUkImage";
        public string StrFlagAuImage => "FlagAuImage";
        public string StrFlagDeImage => "FlagDeImage";
        public string StrFlagSeImage => "FlagSeImage";

        /// <summary>
        /// One key for each alert kind: error, warning, question and information.
        /// </summary>
        public string StrAlertErrorImage => "AlertErrorImage";
        public string StrAlertWarningImage => "AlertWarningImage";
        public string StrAlertQuestionImage => "AlertQuestionImage";
        public string StrAlertInformationImage => "AlertInformationImage";

        /// <summary>
        /// Measurement tool keys, each returned exactly as its property name reads without the Str
        /// prefix.
        /// </summary>
        public string StrMeasurePerimeterAnnotationImage => "MeasurePerimeterAnnotationImage";
        public string StrMeasureCutoutPolygonImage => "MeasureCutoutPolygonImage";
        public string StrMeasureCutoutEllipseImage => "MeasureCutoutEllipseImage";
        public string StrMeasure3PointRadiusAnnotationImage => "Measure3PointRadiusAnnotationImage";

        public string StrMIP => "MIP";

        /// <summary>
        /// Kept in this untranslated class, so the name reads the same in every language.
        /// </summary>
        public string StrOcrUpdaterDisplayName => "Mirilix OCR";
        /// <summary>
        /// A whole message kept constant and untranslated; the two spaces after the first sentence
        /// are part of the literal.
        /// </summary>
        public string StrMissingMediaFeaturePackLogError => "Please enable Media Feature Pack (in Windows Optional Features) in order to use this feature.  We recommend trying this workflow again after a reboot, as Windows may need to finalize the Media Feature Pack setup.";

        #endregion
    }
}
