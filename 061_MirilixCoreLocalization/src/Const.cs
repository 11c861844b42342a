/*
 * Supplies fixed strings that are the same in every language: a few short labels, the key strings
 * for static images, an abbreviation, and an OCR display name and error message. Each member is an
 * instance property that returns a literal, so reading one costs nothing and its value never
 * changes at run time. Code reaches these values through the single lazily created instance held
 * by CoreLoc.Const, alongside the Regional and Translated sets.
 */
namespace Mirilix.Core.Localization
{
    /// <summary>
    /// Holds no state, so any instance returns exactly the same values as the shared one from
    /// CoreLoc.Const.
    /// </summary>
    public sealed class Const
    {
        #region BF-4959 - Artifacts that cannot be localized effectively

        /// <summary>
        /// These words are kept out of translation, so editing their text changes it for every
        /// culture at once.
        /// </summary>
        public string StrSessionsLower => "sessions";
        public string StrProjectsLower => "projects";
        /// <summary>
        /// The colon is part of the value, so a caller that adds its own colon would show two.
        /// </summary>
        public string StrXColon => "X:";
        public string StrYColon => "Y:";

        #endregion
        #region Static Images
        /// <summary>
        /// Each image property returns a key string rather than an image. Several keys differ from
        /// their property names, so match images by the returned value, not by the member name.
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

        public string StrLargeDrawingsImage => "LargeStudioDocumentsImage";

        public string StrStudioBadgeSyncOffImage => "StudioBadgeSyncOffImage";
        public string StrStudioBadgeSyncOnImage => "StudioBadgeSyncOnImage";
        public string StrStudioBadgeSyncOnGrayImage => "StudioBadgeSyncOnGrayImage";
        public string StrStudioBadgeVersionsImage => "StudioBadgeVersionsImage";

        public string StrStudioBadgeRogueImage => "StudioBadgeRogueImage";
        public string StrStudioBadgeThreatDetectionImage => "StudioBadgeThreatDetectionImage";

        public string StrStudioUploadFolderImage => "StudioUploadFolderImage";
        public string StrStudioUploadFolderWhiteImage => "StudioUploadFolderWhiteImage";
        public string StrStudioUploadFileImage => "StudioUploadFileImage";
        public string StrStudioUploadFileWhiteImage => "StudioUploadFileWhiteImage";

        public string StrStudioUserInviteImage => "StudioUserInviteImage";

        public string StrStudioCloudSearchImage => "StudioCloudSearchImage";

        public string StrThumbnailsImage => "ThumbnailsImage";

        public string StrFileSaveAsImage => "FileSaveAsImage";
        public string StrFileOpenImage => "FileOpenImage";
        public string StrShareImage => "ShareImage";
        public string StrEllipsesImage => "EllipsesImage";

        public string StrAddFolderImage => "PdfPackageAddFolderImage";
        public string StrAddFolderWhiteImage => "PdfPackageAddFolderWhiteImage";

        /// <summary>
        /// These keys spell DMS in capitals and use CheckIn, which differs from the casing in the
        /// property names, e.g. StrDmsCheckinImage yields DMSCheckInImage.
        /// </summary>
        public string StrDmsCheckinImage => "DMSCheckInImage";
        public string StrDmsCheckOutImage => "DMSCheckOutImage";
        public string StrDMSCheckOutUndoImage => "DMSCheckOutUndoImage";

        public string StrRefreshImage => "RefreshImage";

        public string StrManageImage => "ManageImage";
        public string StrCheckmarkImage => "CheckmarkImage";
        public string StrPreferencesImage => "PreferencesImage";
        public string StrDownloadImage => "DownloadImage";
        /// <summary>
        /// These three keys use an Icon prefix with no trailing Image, e.g. StrEditImage yields
        /// IconEdit; the next three keep an Edit prefix instead.
        /// </summary>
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

        public string StrAlertErrorImage => "AlertErrorImage";
        public string StrAlertWarningImage => "AlertWarningImage";
        public string StrAlertWarningImage2 => "AlertWarningImage2";
        public string StrAlertQuestionImage => "AlertQuestionImage";
        public string StrAlertInformationImage => "AlertInformationImage";

        public string StrMeasurePerimeterAnnotationImage => "MeasurePerimeterAnnotationImage";
        public string StrMeasureCutoutPolygonImage => "MeasureCutoutPolygonImage";
        public string StrMeasureCutoutEllipseImage => "MeasureCutoutEllipseImage";
        public string StrMeasure3PointRadiusAnnotationImage => "Measure3PointRadiusAnnotationImage";

        /// <summary>
        /// Abbreviation for "Minimum Inspection Period"
        /// </summary>
        public string StrMIP => "MIP";
        #endregion Static Images

        //WinOCR
        public string StrOcrUpdaterDisplayName => "Mirilix OCR";
        /// <summary>
        /// The message stays in English whatever the culture, since it sits in Const rather than
        /// Translated. The double space after the first sentence is part of the literal.
        /// </summary>
        public string StrMissingMediaFeaturePackLogError => "Please enable Media Feature Pack (in Windows Optional Features) in order to use this feature.  We recommend trying this workflow again after a reboot, as Windows may need to finalize the Media Feature Pack setup.";
    }
}
