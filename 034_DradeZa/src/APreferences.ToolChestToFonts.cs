/*
 * Maps one block of application preferences onto a key/value store. Each setting's getter passes
 * its key and a fallback value to Get, and its setter hands the new value to Set. Colours pass
 * through the store as ARGB integers, most enums as their name strings, and edge sensitivity as a
 * single boolean. The three camera resolutions are instead read from instance fields, which their
 * setters update before persisting. Most settings pair with a _Default property that repeats the
 * getter's fallback, so the two must change together. The static constructor fills the shared
 * default constants and static state once, when the type is first used.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using Mirilix.Core.Graphics;
using Mirilix.Core.SharedUtilities.IO;
using Mirilix.Core.Utilities.Eventing.Weak;
using Mirilix.Core.Utilities.GraphicsUtil;
using Mirilix.Core.Utilities.IO;
using DradeZa.Properties;
using Mirilix.Types.Core.Enums;
using Mirilix.Types.Core.Interfaces;
namespace DradeZa
{
	public partial class APreferences : WeakPropertyChangedNotifier, IFlagSettings, IBatchSignSettings, IDimmerSettings, IAnnotationSettings, 
		INotifyPropertyChanged, ICompareReportSettings, IMeasurementSettings, IStudioSettings
	{
		/// <summary>
		/// Keeps its initial value unless the static constructor sees 8-byte pointers, in which
		/// case it becomes "x64.". A static readonly field may be reassigned only in the static
		/// constructor, which is why the change is made there.
		/// </summary>
		private static readonly string OS_LABEL = "";

		private static bool s_bLoaded = false;

		/// <summary>
		/// Resolved once, by static field initialisation, which runs before the static constructor
		/// body. This ordering lets the signature path defaults built there use it. Those defaults
		/// append file names directly, with no separator added, so the folder path is used exactly
		/// as returned.
		/// </summary>
		private static readonly string USER_DATA_FOLDER = LocalDirectorySource.GetSpecialFolderPath(BBFolders.UserData);

		/// <summary>
		/// Static, so one flag is shared by every APreferences instance; it is false until some
		/// caller sets it.
		/// </summary>
		public static bool TransitionDirectionConversionNeeded  { get; set; } = false;

		public int ToolChestColumn0Width_Default => DEFAULT_TOOLCHEST_COLUMN0_WIDTH;

		/// <summary>
		/// Has no backing key and no setter: it always returns the same constant as
		/// ToolChestColumn0Width_Default. The first column's width therefore cannot be changed or
		/// persisted through this class.
		/// </summary>
		public int ToolChestColumn0Width => DEFAULT_TOOLCHEST_COLUMN0_WIDTH;

		/// <summary>
		/// The literal 120 must match the fallback passed to Get in the getter below. Otherwise a
		/// reset to the _Default value and a read of an unset key would give different widths.
		/// Column 2 repeats the same pairing, while column 3 uses one shared constant in both
		/// places.
		/// </summary>
		public int ToolChestColumn1Width_Default => 120;

		public int ToolChestColumn1Width
		{
			get
			{
				return Get(KEY_TOOLCHEST_COLUMN1_WIDTH, 120);
			}
			set
			{
				Set(KEY_TOOLCHEST_COLUMN1_WIDTH, value);
			}
		}

		public int ToolChestColumn2Width_Default => 120;

		public int ToolChestColumn2Width
		{
			get
			{
				return Get(KEY_TOOLCHEST_COLUMN2_WIDTH, 120);
			}
			set
			{
				Set(KEY_TOOLCHEST_COLUMN2_WIDTH, value);
			}
		}

		public int ToolChestColumn3Width_Default => DEFAULT_TOOLCHEST_COLUMN3_WIDTH;

		public int ToolChestColumn3Width
		{
			get
			{
				return Get(KEY_TOOLCHEST_COLUMN3_WIDTH, DEFAULT_TOOLCHEST_COLUMN3_WIDTH);
			}
			set
			{
				Set(KEY_TOOLCHEST_COLUMN3_WIDTH, value);
			}
		}

		/// <summary>
		/// Stored as a float; when nothing is stored, the getter yields 1. FloorToolScale below
		/// follows the same rule.
		/// </summary>
		public float WallToolScale
		{
			get
			{
				return Get(WALL_TOOL_SCALE, 1f);
			}
			set
			{
				Set(WALL_TOOL_SCALE, value);
			}
		}

		/// <summary>
		/// Persisted as the integer from ToArgb and rebuilt with FromArgb on every read. The
		/// fallback is therefore the integer constant DEFAULT_WALL_TOOL_COLOR rather than a colour
		/// object. FloorToolColor uses the same round trip.
		/// </summary>
		public BBColor WallToolColor
		{
			get
			{
				return BBColor.FromArgb(Get(WALL_TOOL_COLOR, DEFAULT_WALL_TOOL_COLOR));
			}
			set
			{
				Set(WALL_TOOL_COLOR, value.ToArgb());
			}
		}

		public float FloorToolScale
		{
			get
			{
				return Get(FLOOR_TOOL_SCALE, 1f);
			}
			set
			{
				Set(FLOOR_TOOL_SCALE, value);
			}
		}

		public BBColor FloorToolColor
		{
			get
			{
				return BBColor.FromArgb(Get(FLOOR_TOOL_COLOR, DEFAULT_FLOOR_TOOL_COLOR));
			}
			set
			{
				Set(FLOOR_TOOL_COLOR, value.ToArgb());
			}
		}

		/// <summary>
		/// The enum is persisted as one boolean under the USE_8CELL_NEIGHBORHOOD key: true reads
		/// back as Low and false as High. The setter maps only Low to true, so any other enum value
		/// is stored as false and later reads back as High. With nothing stored, the fallback false
		/// also gives High.
		/// </summary>
		public EdgeSensitivityEnum UseLooseEdgeSensitivity
		{
			get
			{
				return ConvertEdgeSensitivityToEnum(Get(USE_8CELL_NEIGHBORHOOD, defaultValue: false));
			}
			set
			{
				Set(USE_8CELL_NEIGHBORHOOD, ConvertEdgeSensitivityToBool(value));
			}
		}

		/// <summary>
		/// Inverse of ConvertEdgeSensitivityToBool for the two values that round-trip: true gives
		/// Low, false gives High.
		/// </summary>
		private EdgeSensitivityEnum ConvertEdgeSensitivityToEnum(bool edgeSensitivity)
		{
			return edgeSensitivity ? EdgeSensitivityEnum.Low : EdgeSensitivityEnum.High;
		}

		private bool ConvertEdgeSensitivityToBool(EdgeSensitivityEnum edgeSensitivity)
		{
			return edgeSensitivity == EdgeSensitivityEnum.Low;
		}

		public float FillSpeed
		{
			get
			{
				return Get(FILL_SPEED, DEFAULT_FILL_SPEED);
			}
			set
			{
				Set(FILL_SPEED, value);
			}
		}

		public int RoomExtractionDPI
		{
			get
			{
				return Get(ROOM_EX_DPI, 300);
			}
			set
			{
				Set(ROOM_EX_DPI, value);
			}
		}

		public bool HideMarkups
		{
			get
			{
				return Get(HIDE_MARKUPS, defaultValue: true);
			}
			set
			{
				Set(HIDE_MARKUPS, value);
			}
		}

		public PhotoDragDropBehaviorEnu PhotoDragDropBehavior_Default => DEFAULT_TABLET_PHOTO_DRAGDROP_BEHAVIOR;

		/// <summary>
		/// Stored as the enum member's name, e.g. "AttachPhoto". The getter passes the default's
		/// name as the fallback, then parses the result. If the stored text is not a valid
		/// PhotoDragDropBehaviorEnu value, the default is returned instead of an exception being
		/// thrown. Because the setter writes value.ToString(), renaming an enum member leaves
		/// values saved under the old name unparseable, and those reads fall back to the default.
		/// </summary>
		public PhotoDragDropBehaviorEnu PhotoDragDropBehavior
		{
			get
			{
				if (Enum.TryParse<PhotoDragDropBehaviorEnu>(Get(KEY_TABLET_PHOTO_DRAGDROP_BEHAVIOR, DEFAULT_TABLET_PHOTO_DRAGDROP_BEHAVIOR.ToString()), out var result))
				{
					return result;
				}
				return DEFAULT_TABLET_PHOTO_DRAGDROP_BEHAVIOR;
			}
			set
			{
				Set(KEY_TABLET_PHOTO_DRAGDROP_BEHAVIOR, value.ToString());
			}
		}

		public CameraToolResolutionEnu CameraToolResolution_Default => DEFAULT_TABLET_CAMERA_RESOLUTION;

		/// <summary>
		/// Reads come from the m_eCameraResolution field, not from the store. The setter updates
		/// the field first and then writes the name string, so field and stored value agree only
		/// for changes made through this setter. VideoToolResolution and CaptureImageResolution
		/// below follow the same pattern.
		/// </summary>
		public CameraToolResolutionEnu CameraToolResolution
		{
			get
			{
				return m_eCameraResolution;
			}
			set
			{
				m_eCameraResolution = value;
				Set(KEY_TABLET_CAMERA_RESOLUTION, value.ToString());
			}
		}

		public CameraToolResolutionEnu VideoToolResolution_Default => DEFAULT_TABLET_VIDEO_RESOLUTION;

		public CameraToolResolutionEnu VideoToolResolution
		{
			get
			{
				return m_eVideoResolution;
			}
			set
			{
				m_eVideoResolution = value;
				Set(KEY_TABLET_VIDEO_RESOLUTION, value.ToString());
			}
		}

		public CameraToolResolutionEnu CaptureImageResolution_Default => DEFAULT_CAPTURE_IMAGE_RESOLUTION;

		public CameraToolResolutionEnu CaptureImageResolution
		{
			get
			{
				return m_eImageResolution;
			}
			set
			{
				m_eImageResolution = value;
				Set(KEY_CAPTURE_IMAGE_RESOLUTION, value.ToString());
			}
		}

		public bool CameraToolReverseOnPortrait_Default => false;

		public bool CameraToolReverseOnPortrait
		{
			get
			{
				return Get(KEY_TABLET_CAMERA_REVERSE_ON_PORTRAIT, defaultValue: false);
			}
			set
			{
				Set(KEY_TABLET_CAMERA_REVERSE_ON_PORTRAIT, value);
			}
		}

		public string CameraDevice_Default => "";

		public string CameraDevice
		{
			get
			{
				return Get(KEY_CAMERA_DEVICE, "");
			}
			set
			{
				Set(KEY_CAMERA_DEVICE, value);
			}
		}

		public int CameraMode_Default => 0;

		public int CameraMode
		{
			get
			{
				return Get(KEY_CAMERA_MODE, 0);
			}
			set
			{
				Set(KEY_CAMERA_MODE, value);
			}
		}

		public bool BatchMatchCapsSensitive_Default => false;

		/// <summary>
		/// The batch-match settings below each pair a stored value with a _Default that repeats the
		/// getter's fallback.
		/// </summary>
		public bool BatchMatchCapsSensitive
		{
			get
			{
				return Get(KEY_BATCHMATCH_CAPS_SENSITIVE, defaultValue: false);
			}
			set
			{
				Set(KEY_BATCHMATCH_CAPS_SENSITIVE, value);
			}
		}

		public int BatchMatchTypeIndex_Default => 0;

		public int BatchMatchTypeIndex
		{
			get
			{
				return Get(KEY_BATCHMATCH_TYPE_INDEX, 0);
			}
			set
			{
				Set(KEY_BATCHMATCH_TYPE_INDEX, value);
			}
		}

		public int BatchMatchSlipSheetMode_Default => 1;

		/// <summary>
		/// Falls back to 1 when unset. The integer is not range-checked here, so any stored number
		/// is returned as is. BatchMatchMinExpectedLabelLength, with its fallback of 4, behaves the
		/// same way.
		/// </summary>
		public int BatchMatchSlipSheetMode
		{
			get
			{
				return Get(KEY_BATCHMATCH_SLIPSHEET_MODE, 1);
			}
			set
			{
				Set(KEY_BATCHMATCH_SLIPSHEET_MODE, value);
			}
		}

		public bool BatchMatchSlipSheetCopyMarkups_Default => true;

		public bool BatchMatchSlipSheetCopyMarkups
		{
			get
			{
				return Get(KEY_BATCHMATCH_SLIPSHEET_COPY_MARKUPS, defaultValue: true);
			}
			set
			{
				Set(KEY_BATCHMATCH_SLIPSHEET_COPY_MARKUPS, value);
			}
		}

		public bool BatchMatchSlipSheetUnflattenBeforeCopy_Default => true;

		public bool BatchMatchSlipSheetUnflattenBeforeCopy
		{
			get
			{
				return Get(KEY_BATCHMATCH_SLIPSHEET_UNFLATTEN_BEFORE_COPY, defaultValue: true);
			}
			set
			{
				Set(KEY_BATCHMATCH_SLIPSHEET_UNFLATTEN_BEFORE_COPY, value);
			}
		}

		public bool BatchMatchSlipSheetFlattenAfterCopy_Default => false;

		public bool BatchMatchSlipSheetFlattenAfterCopy
		{
			get
			{
				return Get(KEY_BATCHMATCH_SLIPSHEET_FLATTEN_AFTER_COPY, defaultValue: false);
			}
			set
			{
				Set(KEY_BATCHMATCH_SLIPSHEET_FLATTEN_AFTER_COPY, value);
			}
		}

		public bool BatchMatchSlipSheetStampRevisions_Default => true;

		public bool BatchMatchSlipSheetStampRevisions
		{
			get
			{
				return Get(KEY_BATCHMATCH_SLIPSHEET_STAMP_REVISIONS, defaultValue: true);
			}
			set
			{
				Set(KEY_BATCHMATCH_SLIPSHEET_STAMP_REVISIONS, value);
			}
		}

		public int BatchMatchMinExpectedLabelLength_Default => 4;

		public int BatchMatchMinExpectedLabelLength
		{
			get
			{
				return Get(KEY_BATCHMATCH_MIN_EXPECTED_LABEL_LENGTH, 4);
			}
			set
			{
				Set(KEY_BATCHMATCH_MIN_EXPECTED_LABEL_LENGTH, value);
			}
		}

		public bool BatchMatchSlipSheetInsertRedirectDestinations_Default => true;

		public bool BatchMatchSlipSheetInsertRedirectDestinations
		{
			get
			{
				return Get(KEY_BATCHMATCH_SLIPSHEET_INSERT_REDIRECT_DESTINATIONS, defaultValue: true);
			}
			set
			{
				Set(KEY_BATCHMATCH_SLIPSHEET_INSERT_REDIRECT_DESTINATIONS, value);
			}
		}

		public string StudioSessionReportSessionID_Default => "";

		/// <summary>
		/// Falls back to an empty string, unlike the title and notes settings below, which fall
		/// back to null.
		/// </summary>
		public string StudioSessionReportSessionID
		{
			get
			{
				return Get(KEY_SESSION_REPORT_SESSION_ID, "");
			}
			set
			{
				Set(KEY_SESSION_REPORT_SESSION_ID, value);
			}
		}

		public int StudioSessionReportReportType_Default => 0;

		public int StudioSessionReportReportType
		{
			get
			{
				return Get(KEY_SESSION_REPORT_REPORT_TYPE, 0);
			}
			set
			{
				Set(KEY_SESSION_REPORT_REPORT_TYPE, value);
			}
		}

		public string StudioSessionReportTitle_Default => null;

		/// <summary>
		/// The (string)null cast gives the null literal a type, so overload resolution picks Get's
		/// string form. With nothing stored, the title reads back as null rather than an empty
		/// string, so callers must handle null. The notes title and notes follow the same rule.
		/// </summary>
		public string StudioSessionReportTitle
		{
			get
			{
				return Get(KEY_SESSION_REPORT_TITLE, (string)null);
			}
			set
			{
				Set(KEY_SESSION_REPORT_TITLE, value);
			}
		}

		public string StudioSessionReportNotesTitle_Default => null;

		public string StudioSessionReportNotesTitle
		{
			get
			{
				return Get(KEY_SESSION_REPORT_NOTES_TITLE, (string)null);
			}
			set
			{
				Set(KEY_SESSION_REPORT_NOTES_TITLE, value);
			}
		}

		public string StudioSessionReportNotes_Default => null;

		public string StudioSessionReportNotes
		{
			get
			{
				return Get(KEY_SESSION_REPORT_NOTES, (string)null);
			}
			set
			{
				Set(KEY_SESSION_REPORT_NOTES, value);
			}
		}

		public int StudioSessionReportPageSize_Default => 0;

		/// <summary>
		/// A plain integer with fallback 0; its meaning is left to callers, and no range check is
		/// made here.
		/// </summary>
		public int StudioSessionReportPageSize
		{
			get
			{
				return Get(KEY_SESSION_REPORT_PAGE_SIZE, 0);
			}
			set
			{
				Set(KEY_SESSION_REPORT_PAGE_SIZE, value);
			}
		}

		public bool StudioSessionReportLandscape_Default => true;

		public bool StudioSessionReportLandscape
		{
			get
			{
				return Get(KEY_SESSION_REPORT_LANDSCAPE, defaultValue: true);
			}
			set
			{
				Set(KEY_SESSION_REPORT_LANDSCAPE, value);
			}
		}

		public bool StudioSessionReportShowAttendees_Default => true;

		public bool StudioSessionReportShowAttendees
		{
			get
			{
				return Get(KEY_SESSION_REPORT_SHOW_ATTENDEES, defaultValue: true);
			}
			set
			{
				Set(KEY_SESSION_REPORT_SHOW_ATTENDEES, value);
			}
		}

		public bool StudioSessionReportShowDocuments_Default => true;

		public bool StudioSessionReportShowDocuments
		{
			get
			{
				return Get(KEY_SESSION_REPORT_SHOW_DOCUMENTS, defaultValue: true);
			}
			set
			{
				Set(KEY_SESSION_REPORT_SHOW_DOCUMENTS, value);
			}
		}

		public bool StudioSessionReportShowRecord_Default => true;

		public bool StudioSessionReportShowRecord
		{
			get
			{
				return Get(KEY_SESSION_REPORT_SHOW_RECORD, defaultValue: true);
			}
			set
			{
				Set(KEY_SESSION_REPORT_SHOW_RECORD, value);
			}
		}

		public bool StudioSessionReportFilteredItemsOnly_Default => false;

		public bool StudioSessionReportFilteredItemsOnly
		{
			get
			{
				return Get(KEY_SESSION_REPORT_FILTERED_ITEMS_ONLY, defaultValue: false);
			}
			set
			{
				Set(KEY_SESSION_REPORT_FILTERED_ITEMS_ONLY, value);
			}
		}

		public bool StudioSessionReportColumnDate_Default => true;

		public bool StudioSessionReportColumnDate
		{
			get
			{
				return Get(KEY_SESSION_REPORT_COLUMN_DATE, defaultValue: true);
			}
			set
			{
				Set(KEY_SESSION_REPORT_COLUMN_DATE, value);
			}
		}

		public bool StudioSessionReportColumnTime_Default => true;

		public bool StudioSessionReportColumnTime
		{
			get
			{
				return Get(KEY_SESSION_REPORT_COLUMN_TIME, defaultValue: true);
			}
			set
			{
				Set(KEY_SESSION_REPORT_COLUMN_TIME, value);
			}
		}

		public bool StudioSessionReportColumnDocument_Default => true;

		public bool StudioSessionReportColumnDocument
		{
			get
			{
				return Get(KEY_SESSION_REPORT_COLUMN_DOCUMENT, defaultValue: true);
			}
			set
			{
				Set(KEY_SESSION_REPORT_COLUMN_DOCUMENT, value);
			}
		}

		public bool StudioSessionReportColumnPage_Default => true;

		public bool StudioSessionReportColumnPage
		{
			get
			{
				return Get(KEY_SESSION_REPORT_COLUMN_PAGE, defaultValue: true);
			}
			set
			{
				Set(KEY_SESSION_REPORT_COLUMN_PAGE, value);
			}
		}

		public string ViewedWorkflows_Default => DEFAULT_KEY_VIEWED_WORKFLOWS;

		/// <summary>
		/// Held as one string and returned unchanged; any structure inside it is interpreted only
		/// by callers.
		/// </summary>
		public string ViewedWorkflows
		{
			get
			{
				return Get(KEY_VIEWED_WORKFLOWS, DEFAULT_KEY_VIEWED_WORKFLOWS);
			}
			set
			{
				Set(KEY_VIEWED_WORKFLOWS, value);
			}
		}

		/// <summary>
		/// Read-only in this class: there is no setter here, so the value comes only from what the
		/// store already holds. With nothing stored, it is false.
		/// </summary>
		public bool FontsExtendedLog => Get(KEY_FONTS_EXTENDED_LOG, defaultValue: false);

		/// <summary>
		/// Tri-state. Contains is checked first, so a key never written yields null; this lets
		/// callers tell "not yet chosen" apart from an explicit false. The setter reads
		/// value.Value, so callers must pass a non-null value.
		/// </summary>
		public bool? EnableRepairFonts
		{
			get
			{
				if (Contains(KEY_REPAIR_FONTS_ON_OPEN))
				{
					return Get(KEY_REPAIR_FONTS_ON_OPEN, defaultValue: false);
				}
				return null;
			}
			set
			{
				Set(KEY_REPAIR_FONTS_ON_OPEN, value.Value);
			}
		}

		/// <summary>
		/// Defaults to true when no value is stored; it has no _Default companion, unlike the font
		/// settings that follow.
		/// </summary>
		public bool EnableRepairFontsBackup
		{
			get
			{
				return Get(KEY_REPAIR_FONTS_BACKUP, defaultValue: true);
			}
			set
			{
				Set(KEY_REPAIR_FONTS_BACKUP, value);
			}
		}

		public bool EnableSystemFontFallback_Default => false;

		public bool EnableSystemFontFallback
		{
			get
			{
				return Get(KEY_ENABLE_SYSTEMFONT_FALLBACK, defaultValue: false);
			}
			set
			{
				Set(KEY_ENABLE_SYSTEMFONT_FALLBACK, value);
			}
		}

		public bool UseFontCacheExtension_Default => true;

		public bool UseFontCacheExtension
		{
			get
			{
				return Get(KEY_USE_FONTCACHE_EXTENSION, defaultValue: true);
			}
			set
			{
				Set(KEY_USE_FONTCACHE_EXTENSION, value);
			}
		}

		/// <summary>
		/// Order matters where one default is built from another. USER_DATA_FOLDER is ready before
		/// this body runs. DEFAULT_CAPTURE_SUMMARY_TITLE is set before it is copied.
		/// DEFAULT_ANNOTATION3D_SHOW_BBOX and DEFAULT_MAXIMUM_ZOOM are set before the static fields
		/// seeded from them.
		/// </summary>
		static APreferences()
		{
			// Captured once at type initialisation, so a later change of user within the same
			// process is not reflected.
			DEFAULT_USERNAME = Environment.UserName;
			DEFAULT_SNAP_COLOR = BBColor.Black.ToArgb();
			DEFAULT_EXPORT_IMAGE_PAGE_NUMBERING = Resources.StrPageNumberingDefault;
			DEFAULT_HORIZONTAL_MOUSE_WHEEL = true;
			KEY_LOCK_PANNING_IN_FIT_WIDTH = "Navigation.LockPanningInFitWidth";
			DEFAULT_LOCK_PANNING_IN_FIT_WIDTH = true;
			KEY_MAXIMUM_ZOOM = "Navigation.MaximumZoom";
			DEFAULT_MAXIMUM_ZOOM = 64f;
			DEFAULT_ANNOTATION3D_SELECTION_COLOR = BBColor.Magenta.ToArgb();
			DEFAULT_ANNOTATION3D_BBOX_COLOR = BBColor.Yellow.ToArgb();
			DEFAULT_ANNOTATION3D_SHOW_BBOX = true;
			DEFAULT_ANNOTATION3D_SHOW_TOOLBAR = true;
			DEFAULT_ANNOTATION3D_SHOW_MARKUP_INDICATORS = true;
			DEFAULT_ANNOTATION3D_VIEW_TRANSITION_TIME = 0.7f;
			DEFAULT_ANNOTATION3D_ANIMATION_FRAMERATE = FrameRateEnum.Sixty;
			DEFAULT_ANNOTATION3D_ANIMATION_ROTATE_TIME = 10f;
			DEFAULT_ANNOTATION3D_ANIMATIONROTATE_LOOP = true;
			DEFAULT_ANNOTATION3D_ANIMATIONROTATE_REVERSE = false;
			DEFAULT_ANNOTATION3D_ANIMATION_CYCLEVIEWS_TIME = 2f;
			DEFAULT_ANNOTATION3D_ANIMATION_CYCLEVIEWS_LOOP = true;
			DEFAULT_ANNOTATION3D_ANIMATION_CYCLEVIEWS_REVERSE = false;
			DEFAULT_ANNOTATION3D_ADD_BACKGROUND_COLOR = BBColor.White.ToArgb();
			DEFAULT_ANNOTATION3D_ADD_LIGHTING_MODE = 11;
			DEFAULT_ANNOTATION3D_ADD_RENDER_MODE = 0;
			DEFAULT_SIGNATURE_DIGITAL_IDS_PATH = USER_DATA_FOLDER + "DigitalIDs.xml";
			DEFAULT_SIGNATURE_TRUSTED_IDENTITIES_PATH = USER_DATA_FOLDER + "TrustedIDs.xml";
			DEFAULT_SPELLING_SPELL_CHECK_COLOR = BBColor.Red.ToArgb();
			// Takes the current culture's name at type initialisation; a process running under
			// en-US, for example, gets "en-US". Later culture changes do not update it.
			DEFAULT_SPELLING_DICTIONARY = CultureInfo.CurrentCulture.Name;
			DEFAULT_SPELLING_MARKUP_COLOR = BBColor.Red.ToArgb();
			// Regions whose current RegionInfo reports IsMetric get 4, all others 0. The test uses
			// the region in effect when the type initialises.
			DEFAULT_MARKUP_SUMMARY_PAGE_SIZE = ((!RegionInfo.CurrentRegion.IsMetric) ? 0 : 4);
			DEFAULT_COMPARE_MARKUP_COLOR = BBColor.Red.ToArgb();
			DEFAULT_COMPARE_MARKUP_FILL_COLOR = BBColor.OrangeRed.ToArgb();
			DEFAULT_COMPARE_MARKUP_SUBJECT = Resources.StrDifference;
			DEFAULT_COMPARE_FILE_SUFFIX = Resources.StrUnderscoreDiff;
			DEFAULT_COMPARE_REPORT_TITLE = Resources.StrCompareReportTitle;
			DEFAULT_CAPTURE_SUMMARY_TITLE = Resources.StrDefaultCaptureSummaryTitle;
			// Must follow the line above, because it copies the capture summary title set there.
			// Moved earlier, it would copy whatever the field held before.
			DEFAULT_FLATTEN_CAPTURE_SUMMARY_TITLE = DEFAULT_CAPTURE_SUMMARY_TITLE;
			DEFAULT_OVERLAY_PAGES_BATCH_OUTPUT_PATH = "";
			// The eight overlay colours are given as three-component values, while the background
			// on the line after them uses the four-argument form.
			DEFAULT_OVERLAY_PAGES_COLOR1 = BBColor.FromArgb(255, 0, 0).ToArgb();
			DEFAULT_OVERLAY_PAGES_COLOR2 = BBColor.FromArgb(0, 196, 0).ToArgb();
			DEFAULT_OVERLAY_PAGES_COLOR3 = BBColor.FromArgb(0, 0, 255).ToArgb();
			DEFAULT_OVERLAY_PAGES_COLOR4 = BBColor.FromArgb(0, 220, 220).ToArgb();
			DEFAULT_OVERLAY_PAGES_COLOR5 = BBColor.FromArgb(220, 0, 220).ToArgb();
			DEFAULT_OVERLAY_PAGES_COLOR6 = BBColor.FromArgb(220, 220, 0).ToArgb();
			DEFAULT_OVERLAY_PAGES_COLOR7 = BBColor.FromArgb(164, 164, 164).ToArgb();
			DEFAULT_OVERLAY_PAGES_COLOR8 = BBColor.FromArgb(0, 0, 0).ToArgb();
			DEFAULT_OVERLAY_PAGES_BACKGROUND_COLOR = BBColor.FromArgb(0, 255, 255, 255).ToArgb();
			// These calls pass 0 as the first component, which in ARGB order is alpha. The overlay
			// background and all eight layer-add colours below share this one value.
			DEFAULT_LAYER_ADD_PAGES_COLOR1 = BBColor.FromArgb(0, 255, 255, 255).ToArgb();
			DEFAULT_LAYER_ADD_PAGES_COLOR2 = BBColor.FromArgb(0, 255, 255, 255).ToArgb();
			DEFAULT_LAYER_ADD_PAGES_COLOR3 = BBColor.FromArgb(0, 255, 255, 255).ToArgb();
			DEFAULT_LAYER_ADD_PAGES_COLOR4 = BBColor.FromArgb(0, 255, 255, 255).ToArgb();
			DEFAULT_LAYER_ADD_PAGES_COLOR5 = BBColor.FromArgb(0, 255, 255, 255).ToArgb();
			DEFAULT_LAYER_ADD_PAGES_COLOR6 = BBColor.FromArgb(0, 255, 255, 255).ToArgb();
			DEFAULT_LAYER_ADD_PAGES_COLOR7 = BBColor.FromArgb(0, 255, 255, 255).ToArgb();
			DEFAULT_LAYER_ADD_PAGES_COLOR8 = BBColor.FromArgb(0, 255, 255, 255).ToArgb();
			DEFAULT_LAYER_ADD_PAGES_BACKGROUND_COLOR = BBColor.FromArgb(0, 255, 255, 255).ToArgb();
			DEFAULT_DEFAULT_TEMPLATE_NAME = "";
			// Width and height use the same IsMetric test, so they always come from the same pair.
			// Metric regions get 8.26 by 11.69, others 8.5 by 11.
			DEFAULT_DEFAULT_PAGE_WIDTH = (RegionInfo.CurrentRegion.IsMetric ? 8.26f : 8.5f);
			DEFAULT_DEFAULT_PAGE_HEIGHT = (RegionInfo.CurrentRegion.IsMetric ? 11.69f : 11f);
			// Stored as enum names, which keeps them consistent with the string-based storage used
			// for other enum settings.
			DEFAULT_APPLY_STAMP_ANCHOR = AnchorPosition.TopLeft.ToString();
			DEFAULT_APPLY_STAMP_BLENDMODE = BlendModeEnum.Normal.ToString();
			// Reuses DEFAULT_COMPARE_SENSITIVITY as its first two components, so changing that
			// constant also changes this highlight colour.
			DEFAULT_FORMS_HILIGHT_COLOR = BBColor.FromArgb(DEFAULT_COMPARE_SENSITIVITY, DEFAULT_COMPARE_SENSITIVITY, 128, 192).ToArgb();
			DEFAULT_FLAGS_COLOR = BBColor.MirilixBlue.ToArgb();
			DEFAULT_FLAGS_FONTSTYLE = OutlineItemFlagEnu.Normal;
			DEFAULT_FULLSCREEN_VIEWMODE = true;
			DEFAULT_ADD_IMAGE_DIRECTORY = LocalDirectorySource.GetSpecialFolderPath(BBFolders.MyPictures);
			DEFAULT_SPLIT_DOC_APPEND_LABEL = Resources.StrPartNumber;
			DEFAULT_TABLET_PHOTO_DRAGDROP_BEHAVIOR = PhotoDragDropBehaviorEnu.AttachPhoto;
			DEFAULT_TABLET_CAMERA_RESOLUTION = CameraToolResolutionEnu.Medium;
			DEFAULT_TABLET_VIDEO_RESOLUTION = CameraToolResolutionEnu.Low;
			DEFAULT_CAPTURE_IMAGE_RESOLUTION = CameraToolResolutionEnu.Original;
			// The shared dictionary starts empty and is created here, once per process, before any
			// instance exists.
			s_oDictionary = new Dictionary<string, string>();
			s_bShowGrid = false;
			s_bSnapToGrid = false;
			s_fGridSpacing = 0.25f;
			s_bSnapToContent = false;
			s_bSnapToMarkup = false;
			s_bSnapToForm = true;
			s_bSnapToLines = true;
			s_bSnapToMidPoints = true;
			s_bSnapToEndPoints = true;
			s_bSnapToCurves = true;
			s_bSnapToPageBoundary = true;
			s_bSnapToIntersections = true;
			s_bSnapIgnoreTinyLineSegments = true;
			s_iSnapSensitivity = 10;
			s_iApplyBooleanOperation = 1;
			s_iRenderEngine = RenderingEngine2D.SkiaGpu;
			s_iRenderStyle = 1;
			s_bBlendModes = true;
			s_bFillAntialias = true;
			s_bEnableRenderPreviewWhenPanning = true;
			s_bEnhanceThinLines = true;
			s_bCMYKColorCalibration = true;
			s_bRenderLineWeightsOn = true;
			s_bAnnotation3DShowOrientationAxis = true;
			s_bAnnotation3DZoomOnSelection = true;
			s_bAnnotation3DDoubleSidedRendering = false;
			s_bAnnotation3DBackfaceLighting = false;
			s_bAnnotation3DShowRotationCenter = true;
			s_bAnnotation3DAutohideOcclusions = true;
			// Seeded from defaults assigned earlier in this constructor. These static fields hold
			// those defaults until something else changes them.
			s_bAnnotation3DShowBBox = DEFAULT_ANNOTATION3D_SHOW_BBOX;
			s_fMaximumZoom = DEFAULT_MAXIMUM_ZOOM;
			_pageMangerTimeout = DEFAULT_PAGE_MANAGER_TIMEOUT;
			s_bMeasurementDisplayCollapsed = false;
			// IntPtr.Size is 8 only in a 64-bit process, so a 32-bit process leaves OS_LABEL at
			// its initial value.
			if (IntPtr.Size == 8)
			{
				OS_LABEL = "x64.";
			}
		}
	}
}
