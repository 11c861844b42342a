/*
 * Embedded resource paths for the Studio icons, badges, file-type icons, thumbnails and flags. A
 * themed loader swaps <theme> for its suffix, and the resource loader then replaces spaces with
 * underscores and slashes with dots behind the assembly name. Project under the light loader
 * becomes Resources/Studio/studio_project_light.svg, then
 * Resources.Studio.studio_project_light.svg after that prefix. Paths without the token name one
 * file shared by both themes. A path whose file is not embedded makes GetImage return null, and
 * nothing is cached for it.
 */
namespace Mirilix.Core.Image
{
	/// <summary>
	/// The embedded resource path of image files.
	/// </summary>
	public static class StudioImages
	{
		// Theme files
		public const string Project = "Resources/Studio/studio_project<theme>.svg";
		/// <summary>
		/// Themed entries need both a _light and a _dark file embedded, or one theme's loader gets
		/// null for them.
		/// </summary>
		public const string Session = "Resources/Studio/studio_session<theme>.svg";
		public const string Documents = "Resources/Studio/studio_documents<theme>.svg";
		public const string Drawings = "Resources/Studio/studio_drawings<theme>.svg";
		public const string Issues = "Resources/Studio/studio_issues<theme>.svg";
		public const string StudioLogo = "Resources/Studio/studio_logo<theme>.svg";
		/// <summary>
		/// The large variants point at separate files with a large_ prefix, so both sizes must be
		/// embedded.
		/// </summary>
		public const string DocumentsLarge = "Resources/Studio/large_studio_documents<theme>.svg";
		public const string DrawingsLarge = "Resources/Studio/large_studio_drawings<theme>.svg";
		public const string Group = "Resources/Studio/studio_group<theme>.svg";

		// Studio Icons
		public const string ConflictBadge = "Resources/Studio/studio_badge_conflict.svg";
		/// <summary>
		/// Like ConflictBadge above, the badges through FailedUploadBadge carry no &lt;theme&gt;
		/// token, so light and dark loaders resolve them to the same file.
		/// </summary>
		public const string VersionsBadge = "Resources/Studio/studio_badge_versions.svg";
		public const string RogueBadge = "Resources/Studio/studio_badge_rogue.svg";
		public const string RogueSessionBadge = "Resources/Studio/studio_badge_session.svg";
		public const string CheckedOutBadge = "Resources/Studio/studio_badge_checked_out.svg";
		public const string UserCheckedOutBadge = "Resources/Studio/studio_badge_user_checked_out.svg";
		public const string OpenedBadge = "Resources/Studio/studio_badge_opened.svg";
		public const string SyncOffBadge = "Resources/Studio/studio_badge_sync_off.svg";
		public const string SyncOnBadge = "Resources/Studio/studio_badge_sync_on.svg";
		public const string SyncOnGrayBadge = "Resources/Studio/studio_badge_sync_on_gray.svg";
		public const string FailedUploadBadge = "Resources/Studio/studio_badge_failed_upload.svg";

		/// <summary>
		/// Unlike the untinted badges above, OverdueBadge is themed, so it resolves to
		/// studio_issues_overdue_light.svg or studio_issues_overdue_dark.svg.
		/// </summary>
		public const string OverdueBadge = "Resources/Studio/studio_issues_overdue<theme>.svg";
		/// <summary>
		/// The check-in and check-out paths use a dms_ file prefix rather than studio_, so search
		/// by the path, not the constant name, to find the files.
		/// </summary>
		public const string CheckIn = "Resources/Studio/dms_check_in<theme>.svg";
		public const string CheckOut = "Resources/Studio/dms_check_out<theme>.svg";
		public const string CheckOutUndo = "Resources/Studio/dms_check_out_undo<theme>.svg";
		public const string SessionCreate = "Resources/Studio/studio_session_create<theme>.svg";
		public const string SessionFinalize = "Resources/Studio/studio_session_finalize<theme>.svg";
		/// <summary>
		/// The colour variants from here to SessionExpired are separate themed files; the colour is
		/// chosen by picking a constant, not by tinting at load time.
		/// </summary>
		public const string SessionOrange = "Resources/Studio/studio_session_orange<theme>.svg";
		public const string SessionRed = "Resources/Studio/studio_session_red<theme>.svg";
		public const string SessionExpiredOrange = "Resources/Studio/studio_session_expired_orange<theme>.svg";
		public const string SessionExpiredRed = "Resources/Studio/studio_session_expired_red<theme>.svg";
		public const string SessionExpired = "Resources/Studio/studio_session_expired<theme>.svg";
		/// <summary>
		/// SessionAlertCircle lacks the token, so it is the only session image here shared by both
		/// themes.
		/// </summary>
		public const string SessionAlertCircle = "Resources/Studio/studio_session_alert_circle.svg";
		public const string SessionSettings = "Resources/Studio/studio_session_settings<theme>.svg";
		public const string ProjectCreate = "Resources/Studio/studio_project_create<theme>.svg";
		public const string Join = "Resources/Studio/studio_join<theme>.svg";
		public const string Leave = "Resources/Studio/studio_leave<theme>.svg";
		public const string Invite = "Resources/Studio/studio_attendee_invite<theme>.svg";
		public const string InviteUser = "Resources/Studio/studio_user_invite<theme>.svg";
		public const string Sync = "Resources/Studio/studio_sync<theme>.svg";
		public const string Refresh = "Resources/Studio/refresh<theme>.svg";
		public const string Versions = "Resources/Studio/studio_versions<theme>.svg";
		public const string Upload = "Resources/Studio/studio_upload<theme>.svg";
		public const string UploadFile = "Resources/Studio/studio_upload_file<theme>.svg";
		/// <summary>
		/// The White variants have no token and sit beside themed twins; each path differs from its
		/// twin by _white in place of &lt;theme&gt;.
		/// </summary>
		public const string UploadFileWhite = "Resources/Studio/studio_upload_file_white.svg";
		public const string UploadFolder = "Resources/Studio/studio_upload_folder<theme>.svg";
		public const string UploadFolderWhite = "Resources/Studio/studio_upload_folder_white.svg";
		/// <summary>
		/// AddFolder and AddFolderWhite use a pdf_package_ file prefix even though they sit in the
		/// Studio folder.
		/// </summary>
		public const string AddFolder = "Resources/Studio/pdf_package_add_folder<theme>.svg";
		public const string AddFolderWhite = "Resources/Studio/pdf_package_add_folder_white.svg";
		public const string Rogue = "Resources/Studio/studio_rogue<theme>.svg";
		public const string ExpandToDashboard = "Resources/Studio/studio_expand_to_dashboard<theme>.svg";
		/// <summary>
		/// This Download path is Resources/Studio/download&lt;theme&gt;.svg, a different file from
		/// MiscImages.Download in the Misc folder.
		/// </summary>
		public const string Download = "Resources/Studio/download<theme>.svg";
		/// <summary>
		/// EditSheetMetaData reuses the Misc folder's edit image; its path equals MiscImages.Edit,
		/// so a given loader returns the same cached SKSvg for both.
		/// </summary>
		public const string EditSheetMetaData = "Resources/Misc/edit<theme>.svg";
		public const string FileOpenInSplitView = "Resources/Studio/dialog_split<theme>.svg";
		public const string DialogDrawings = "Resources/Studio/dialog_drawings<theme>.svg";

		// File icons
		public const string FileAudio = "Resources/Studio/studio_file_audio.svg";
		/// <summary>
		/// Like FileAudio above, the file-type icons through FileWord have no &lt;theme&gt; token
		/// and resolve to the same file under both themes.
		/// </summary>
		public const string FileBax = "Resources/Studio/studio_file_bax.svg";
		public const string FileBcf = "Resources/Studio/studio_file_bcf.svg";
		public const string FileBci = "Resources/Studio/studio_file_bci.svg";
		public const string FileBcx = "Resources/Studio/studio_file_bcx.svg";
		public const string FileBex = "Resources/Studio/studio_file_bex.svg";
		public const string FileBfx = "Resources/Studio/studio_file_bfx.svg";
		public const string FileBhx = "Resources/Studio/studio_file_bhx.svg";
		public const string FileBlx = "Resources/Studio/studio_file_blx.svg";
		public const string FileBpx = "Resources/Studio/studio_file_bpx.svg";
		public const string FileBsx = "Resources/Studio/studio_file_bsx.svg";
		public const string FileBtx = "Resources/Studio/studio_file_btx.svg";
		public const string FileCad = "Resources/Studio/studio_file_cad.svg";
		public const string FileExcel = "Resources/Studio/studio_file_excel.svg";
		public const string FileFdf = "Resources/Studio/studio_file_fdf.svg";
		public const string FileGeneric = "Resources/Studio/studio_file_generic.svg";
		public const string FileImage = "Resources/Studio/studio_file_image.svg";
		public const string FilePdf = "Resources/Studio/studio_file_pdf.svg";
		public const string FilePowerPoint = "Resources/Studio/studio_file_powerpoint.svg";
		public const string FileVideo = "Resources/Studio/studio_file_video.svg";
		public const string FileWord = "Resources/Studio/studio_file_word.svg";
		/// <summary>
		/// FilePdfThemed is the themed counterpart of FilePdf; the untinted studio_file_pdf.svg and
		/// the themed _light and _dark files are three separate resources.
		/// </summary>
		public const string FilePdfThemed = "Resources/Studio/studio_file_pdf<theme>.svg";

		// Thumbnail icons
		public const string ThumbnailAudio = "Resources/Studio/studio_thumbnail_audio.svg";
		/// <summary>
		/// Thumbnails mirror the file-type list with a studio_thumbnail_ prefix and, apart from
		/// ThumbnailFolder, no theme token.
		/// </summary>
		public const string ThumbnailBax = "Resources/Studio/studio_thumbnail_bax.svg";
		public const string ThumbnailBcf = "Resources/Studio/studio_thumbnail_bcf.svg";
		public const string ThumbnailBci = "Resources/Studio/studio_thumbnail_bci.svg";
		public const string ThumbnailBcx = "Resources/Studio/studio_thumbnail_bcx.svg";
		public const string ThumbnailBex = "Resources/Studio/studio_thumbnail_bex.svg";
		public const string ThumbnailBfx = "Resources/Studio/studio_thumbnail_bfx.svg";
		public const string ThumbnailBhx = "Resources/Studio/studio_thumbnail_bhx.svg";
		public const string ThumbnailBlx = "Resources/Studio/studio_thumbnail_blx.svg";
		public const string ThumbnailBpx = "Resources/Studio/studio_thumbnail_bpx.svg";
		public const string ThumbnailBsx = "Resources/Studio/studio_thumbnail_bsx.svg";
		public const string ThumbnailBtx = "Resources/Studio/studio_thumbnail_btx.svg";
		public const string ThumbnailCad = "Resources/Studio/studio_thumbnail_cad.svg";
		public const string ThumbnailExcel = "Resources/Studio/studio_thumbnail_excel.svg";
		public const string ThumbnailFdf = "Resources/Studio/studio_thumbnail_fdf.svg";
		/// <summary>
		/// ThumbnailFolder is the only themed thumbnail, so it needs _light and _dark files where
		/// its neighbours need one.
		/// </summary>
		public const string ThumbnailFolder = "Resources/Studio/studio_thumbnail_folder<theme>.svg";
		public const string ThumbnailGeneric = "Resources/Studio/studio_thumbnail_generic.svg";
		public const string ThumbnailImage = "Resources/Studio/studio_thumbnail_image.svg";
		public const string ThumbnailPdf = "Resources/Studio/studio_thumbnail_pdf.svg";
		public const string ThumbnailPowerPoint = "Resources/Studio/studio_thumbnail_powerpoint.svg";
		public const string ThumbnailVideo = "Resources/Studio/studio_thumbnail_video.svg";
		public const string ThumbnailWord = "Resources/Studio/studio_thumbnail_word.svg";
		/// <summary>
		/// Studio here is Resources/Studio/studio&lt;theme&gt;.svg, distinct from TabImages.Studio
		/// in the Tab folder.
		/// </summary>
		public const string Studio = "Resources/Studio/studio<theme>.svg";

		/// <summary>
		/// Flag images are untinted; FlagUS points at flag_usa.svg, so the constant and the file
		/// suffix differ.
		/// </summary>
		public const string FlagUS = "Resources/Studio/flag_usa.svg";
		public const string FlagUK = "Resources/Studio/flag_uk.svg";
		public const string FlagAU = "Resources/Studio/flag_au.svg";
	}
}
