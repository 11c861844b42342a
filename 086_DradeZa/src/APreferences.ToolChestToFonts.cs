using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Eventing.Weak;
using Mirilix.Core.Utilities.IO;
using DradeZa.Properties;
using Mirilix.Types.Core.Enums;
using Mirilix.Types.Core.Interfaces;

namespace DradeZa
{
	public partial class APreferences : WeakPropertyChangedNotifier, IFlagSettings, IBatchSignSettings, IDimmerSettings, IAnnotationSettings, INotifyPropertyChanged, ICompareReportSettings, IMeasurementSettings, IStudioSettings, ILastUsedScaleSettings
	{
		public int ToolChestColumn0Width_Default => DEFAULT_TOOLCHEST_COLUMN0_WIDTH;

		/// <summary>
		/// No key backs this column, so it always reports the constant default and cannot be
		/// changed or persisted.
		/// </summary>
		public int ToolChestColumn0Width => DEFAULT_TOOLCHEST_COLUMN0_WIDTH;

		public int ToolChestColumn1Width_Default => 120;

		public int ToolChestColumn1Width
		{
			get
			{
				// The literal 120 is repeated in ToolChestColumn1Width_Default; the two have to
				// change together. The same applies to column 2.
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

		public APreferences.PropertiesModeCommentOptionEnum PropertiesModeCommentOption_Default => 
			APreferences.PropertiesModeCommentOptionEnum.ApplyCommentForNonTextBoxes;

		public APreferences.PropertiesModeCommentOptionEnum PropertiesModeCommentOption
		{
			get
			{
				// The value is stored as the enum's integer, and a missing key gives the raw 1.
				// Renumbering the enum members changes the meaning of saved preferences and of
				// this fallback. The fallback should stay equal to the value named in
				// PropertiesModeCommentOption_Default.
				return (APreferences.PropertiesModeCommentOptionEnum)Get(KEY_PROPERTIES_MODE_COMMENT_OPTION, 1);
			}
			set
			{
				Set(KEY_PROPERTIES_MODE_COMMENT_OPTION, (int)value);
			}
		}

		public bool ToolChestUpdateToolSetOnReuse_Default => false;

		public bool ToolChestUpdateToolSetOnReuse
		{
			get
			{
				return Get(KEY_TOOLCHEST_UPDATE_TOOLSET_ON_REUSE, false);
			}
			set
			{
				Set(KEY_TOOLCHEST_UPDATE_TOOLSET_ON_REUSE, value);
			}
		}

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

		public BBColor WallToolColor
		{
			get
			{
				// Colours are persisted as packed ARGB ints and rebuilt on every read, so each get
				// returns a new BBColor.
				return BBColor.FromArgb(Get(WALL_TOOL_COLOR, DEFAULT_WALL_TOOL_COLOR));
			}
			set
			{
				Set(WALL_TOOL_COLOR, value.ToArgb());
			}
		}

#if REPEATED_DECLARATION // repeats P FloorToolScale kept in 086_DradeZa/src/APreferences.ToolChestToUserSettings.cs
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
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P FloorToolColor kept in 086_DradeZa/src/APreferences.ToolChestToUserSettings.cs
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
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P UseLooseEdgeSensitivity kept in 086_DradeZa/src/APreferences.ToolChestToUserSettings.cs
		public APreferences.EdgeSensitivityEnum UseLooseEdgeSensitivity
		{
			get
			{
				// The edge sensitivity is stored as a bool under the 8-cell neighbourhood key.
				// True reads back as Low and false as High, so the missing-key default of false
				// gives High.
				return ConvertEdgeSensitivityToEnum(Get(USE_8CELL_NEIGHBORHOOD, false));
			}
			set
			{
				Set(USE_8CELL_NEIGHBORHOOD, ConvertEdgeSensitivityToBool(value));
			}
		}
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats M ConvertEdgeSensitivityToEnum(bool) kept in 086_DradeZa/src/APreferences.ToolChestToUserSettings.cs
		private APreferences.EdgeSensitivityEnum ConvertEdgeSensitivityToEnum(bool edgeSensitivity)
		{
			return edgeSensitivity ? APreferences.EdgeSensitivityEnum.Low : APreferences.EdgeSensitivityEnum.High;
		}
#endif // REPEATED_DECLARATION

		/// <summary>
		/// Only Low maps to true. Every other member is saved as false and reads back as High, so a
		/// third enum member cannot round-trip through this key.
		/// </summary>
#if REPEATED_DECLARATION // repeats M ConvertEdgeSensitivityToBool(APreferences.EdgeSensitivityEnum) kept in 086_DradeZa/src/APreferences.ToolChestToUserSettings.cs
		private bool ConvertEdgeSensitivityToBool(APreferences.EdgeSensitivityEnum edgeSensitivity)
		{
			return edgeSensitivity == APreferences.EdgeSensitivityEnum.Low;
		}
#endif // REPEATED_DECLARATION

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
				// No range check is applied, so any stored int, including zero or a negative
				// value, is returned as is.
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
				return Get(HIDE_MARKUPS, true);
			}
			set
			{
				Set(HIDE_MARKUPS, value);
			}
		}

		public APreferences.PhotoDragDropBehaviorEnu PhotoDragDropBehavior_Default => DEFAULT_TABLET_PHOTO_DRAGDROP_BEHAVIOR;

#if REPEATED_DECLARATION // repeats P PhotoDragDropBehavior kept in 086_DradeZa/src/APreferences.ToolChestToUserSettings.cs
		public APreferences.PhotoDragDropBehaviorEnu PhotoDragDropBehavior
		{
			get
			{
				// The value is stored by member name. A stored name that no longer parses, for
				// example after a member rename, falls back to the default instead of throwing.
				// Enum.TryParse also accepts a numeric string.
				if (Enum.TryParse(Get(KEY_TABLET_PHOTO_DRAGDROP_BEHAVIOR, DEFAULT_TABLET_PHOTO_DRAGDROP_BEHAVIOR.ToString()), out APreferences.PhotoDragDropBehaviorEnu result))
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
#endif // REPEATED_DECLARATION

		public APreferences.CameraToolResolutionEnu CameraToolResolution_Default => DEFAULT_TABLET_CAMERA_RESOLUTION;

		public APreferences.CameraToolResolutionEnu CameraToolResolution
		{
			get
			{
				// The three resolution getters return cached fields and never read the store. Each
				// setter updates its field first and then persists the enum name. Anything that
				// writes these keys some other way must also update the matching field, or the
				// getter keeps returning the old value.
				return m_eCameraResolution;
			}
			set
			{
				// The field is assigned before Set, so anything that reacts to Set and reads this
				// property back already sees the new value.
				m_eCameraResolution = value;
				Set(KEY_TABLET_CAMERA_RESOLUTION, value.ToString());
			}
		}

		public APreferences.CameraToolResolutionEnu VideoToolResolution_Default => DEFAULT_TABLET_VIDEO_RESOLUTION;

#if REPEATED_DECLARATION // repeats P VideoToolResolution kept in 086_DradeZa/src/APreferences.ToolChestToUserSettings.cs
		public APreferences.CameraToolResolutionEnu VideoToolResolution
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
#endif // REPEATED_DECLARATION

		public APreferences.CameraToolResolutionEnu CaptureImageResolution_Default => DEFAULT_CAPTURE_IMAGE_RESOLUTION;

#if REPEATED_DECLARATION // repeats P CaptureImageResolution kept in 086_DradeZa/src/APreferences.ToolChestToUserSettings.cs
		public APreferences.CameraToolResolutionEnu CaptureImageResolution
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
#endif // REPEATED_DECLARATION

		public bool CameraToolReverseOnPortrait_Default => false;

		public bool CameraToolReverseOnPortrait
		{
			get
			{
				return Get(KEY_TABLET_CAMERA_REVERSE_ON_PORTRAIT, false);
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

		public bool BatchMatchCapsSensitive
		{
			get
			{
				return Get(KEY_BATCHMATCH_CAPS_SENSITIVE, false);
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
				return Get(KEY_BATCHMATCH_SLIPSHEET_COPY_MARKUPS, true);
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
				return Get(KEY_BATCHMATCH_SLIPSHEET_UNFLATTEN_BEFORE_COPY, true);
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
				return Get(KEY_BATCHMATCH_SLIPSHEET_FLATTEN_AFTER_COPY, false);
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
				return Get(KEY_BATCHMATCH_SLIPSHEET_STAMP_REVISIONS, true);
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
				return Get(KEY_BATCHMATCH_SLIPSHEET_INSERT_REDIRECT_DESTINATIONS, true);
			}
			set
			{
				Set(KEY_BATCHMATCH_SLIPSHEET_INSERT_REDIRECT_DESTINATIONS, value);
			}
		}

		public string StudioSessionReportSessionID_Default => "";

#if REPEATED_DECLARATION // repeats P StudioSessionReportSessionID kept in 086_DradeZa/src/APreferences.ToolChestToUserSettings.cs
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
#endif // REPEATED_DECLARATION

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

		public string StudioSessionReportTitle
		{
			get
			{
				// The (string) cast picks the string overload of Get for a null default. The
				// property returns null when the key is absent.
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
				return Get(KEY_SESSION_REPORT_LANDSCAPE, true);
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
				return Get(KEY_SESSION_REPORT_SHOW_ATTENDEES, true);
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
				return Get(KEY_SESSION_REPORT_SHOW_DOCUMENTS, true);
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
				return Get(KEY_SESSION_REPORT_SHOW_RECORD, true);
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
				return Get(KEY_SESSION_REPORT_FILTERED_ITEMS_ONLY, false);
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
				return Get(KEY_SESSION_REPORT_COLUMN_DATE, true);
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
				return Get(KEY_SESSION_REPORT_COLUMN_TIME, true);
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
				return Get(KEY_SESSION_REPORT_COLUMN_DOCUMENT, true);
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
				return Get(KEY_SESSION_REPORT_COLUMN_PAGE, true);
			}
			set
			{
				Set(KEY_SESSION_REPORT_COLUMN_PAGE, value);
			}
		}

		public string ViewedWorkflows_Default => DEFAULT_KEY_VIEWED_WORKFLOWS;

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
		/// This is read-only here, so the flag can only come from the stored key and defaults to
		/// false.
		/// </summary>
		public bool FontsExtendedLog => Get(KEY_FONTS_EXTENDED_LOG, false);

		public bool? RepairFontsOnOpen
		{
			get
			{
				// Null means the key has never been written, which lets callers tell "not yet
				// answered" from an explicit false.
				if (Contains(KEY_REPAIR_FONTS_ON_OPEN))
				{
					return Get(KEY_REPAIR_FONTS_ON_OPEN, false);
				}
				return null;
			}
			set
			{
				// Assigning null throws InvalidOperationException from Nullable.Value. Once set,
				// the key cannot be cleared back to null through this property.
				Set(KEY_REPAIR_FONTS_ON_OPEN, value.Value);
			}
		}

		public bool RepairFontsOnOpenIgnore
		{
			get
			{
				return Get(KEY_REPAIR_FONTS_ON_OPEN_IGNORE, true);
			}
			set
			{
				Set(KEY_REPAIR_FONTS_ON_OPEN_IGNORE, value);
			}
		}

		public bool EnableRepairFontsBackup
		{
			get
			{
				return Get(KEY_REPAIR_FONTS_BACKUP, true);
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
				return Get(KEY_ENABLE_SYSTEMFONT_FALLBACK, false);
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
				return Get(KEY_USE_FONTCACHE_EXTENSION, true);
			}
			set
			{
				Set(KEY_USE_FONTCACHE_EXTENSION, value);
			}
		}

		public bool SAVELOCALE_DEFAULT => false;

		/// <summary>
		/// This is static, so the flag is shared by every instance rather than stored per
		/// preferences object.
		/// </summary>
		public static bool TransitionDirectionConversionNeeded { get; set; } = false;

		private static readonly string OS_LABEL = "";

		private static bool s_bLoaded = false;

#if REPEATED_DECLARATION // repeats P USER_DATA_FOLDER kept in 086_DradeZa/src/APreferences.ToolChestToUserSettings.cs
		private static readonly string USER_DATA_FOLDER = LocalDirectorySource.GetSpecialFolderPath(BBFolders.AppData);
#endif // REPEATED_DECLARATION

		/// <summary>
		/// Static field initializers run before this body in textual order. USER_DATA_FOLDER is
		/// therefore already set when the signature paths below are built. Within the body, each
		/// DEFAULT_ value must be assigned before a later line copies it. Examples are the capture
		/// summary title, the 3D bounding box flag, the maximum zoom and the invert background
		/// colour.
		/// </summary>
#if REPEATED_DECLARATION // repeats M .cctor() kept in 086_DradeZa/src/APreferences.ToolChestToUserSettings.cs
		static APreferences()
		{
			// The user name, culture and region are captured once, on first use of the type. Later
			// changes to any of them do not affect these defaults.
			DEFAULT_USERNAME = Environment.UserName;
			DEFAULT_SNAP_COLOR = BBColor.Black.ToArgb();
			DEFAULT_EXPORT_IMAGE_PAGE_NUMBERING = Resources.StrPageNumberingDefault;
			DEFAULT_HORIZONTAL_MOUSE_WHEEL = true;
			KEY_LOCK_PANNING_IN_FIT_WIDTH = "Navigation.LockPanningInFitWidth";
			DEFAULT_LOCK_PANNING_IN_FIT_WIDTH = true;
			KEY_MAXIMUM_ZOOM = "Navigation.MaximumZoom";
			DEFAULT_MAXIMUM_ZOOM = 64f;
			KEY_AUTOMATION_TEST_ADJUST_ZOOM_FIT = "Navigation.AutomationTestAdjustZoomFit";
			DEFAULT_AUTOMATION_TEST_ADJUST_ZOOM_FIT = false;
			DEFAULT_RENDER_INVERT_BACKGROUND_COLOR = BBColor.FromArgb(38, 38, 38).ToArgb();
			DEFAULT_ANNOTATION3D_SELECTION_COLOR = BBColor.Magenta.ToArgb();
			DEFAULT_ANNOTATION3D_BBOX_COLOR = BBColor.Yellow.ToArgb();
			DEFAULT_ANNOTATION3D_SHOW_BBOX = true;
			DEFAULT_ANNOTATION3D_SHOW_TOOLBAR = true;
			DEFAULT_ANNOTATION3D_SHOW_MARKUP_INDICATORS = true;
			DEFAULT_ANNOTATION3D_VIEW_TRANSITION_TIME = 0.7f;
			DEFAULT_ANNOTATION3D_ANIMATION_FRAMERATE = APreferences.FrameRateEnum.Sixty;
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
			// The default dictionary is the current culture name, for example "en-US".
			DEFAULT_SPELLING_DICTIONARY = CultureInfo.CurrentCulture.Name;
			DEFAULT_SPELLING_MARKUP_COLOR = BBColor.Red.ToArgb();
			// The default depends on whether the current region is metric.
			DEFAULT_MARKUP_SUMMARY_PAGE_SIZE = (RegionInfo.CurrentRegion.IsMetric ? 4 : 0);
			DEFAULT_COMPARE_MARKUP_COLOR = BBColor.Red.ToArgb();
			DEFAULT_COMPARE_MARKUP_FILL_COLOR = BBColor.OrangeRed.ToArgb();
			DEFAULT_COMPARE_MARKUP_SUBJECT = Resources.StrDifference;
			DEFAULT_COMPARE_FILE_SUFFIX = Resources.StrUnderscoreDiff;
			DEFAULT_COMPARE_REPORT_TITLE = Resources.StrCompareReportTitle;
			DEFAULT_CAPTURE_SUMMARY_TITLE = Resources.StrDefaultCaptureSummaryTitle;
			// This copies the capture summary title just assigned on the line above. Moving this
			// line earlier would copy null.
			DEFAULT_FLATTEN_CAPTURE_SUMMARY_TITLE = DEFAULT_CAPTURE_SUMMARY_TITLE;
			DEFAULT_OVERLAY_PAGES_BATCH_OUTPUT_PATH = "";
			DEFAULT_OVERLAY_PAGES_COLOR1 = BBColor.FromArgb(255, 0, 0).ToArgb();
			DEFAULT_OVERLAY_PAGES_COLOR2 = BBColor.FromArgb(0, 196, 0).ToArgb();
			DEFAULT_OVERLAY_PAGES_COLOR3 = BBColor.FromArgb(0, 0, 255).ToArgb();
			DEFAULT_OVERLAY_PAGES_COLOR4 = BBColor.FromArgb(0, 220, 220).ToArgb();
			DEFAULT_OVERLAY_PAGES_COLOR5 = BBColor.FromArgb(220, 0, 220).ToArgb();
			DEFAULT_OVERLAY_PAGES_COLOR6 = BBColor.FromArgb(220, 220, 0).ToArgb();
			DEFAULT_OVERLAY_PAGES_COLOR7 = BBColor.FromArgb(164, 164, 164).ToArgb();
			DEFAULT_OVERLAY_PAGES_COLOR8 = BBColor.FromArgb(0, 0, 0).ToArgb();
			// Alpha 0 makes this a fully transparent white. The layer colours and background below
			// use the same value.
			DEFAULT_OVERLAY_PAGES_BACKGROUND_COLOR = BBColor.FromArgb(0, 255, 255, 255).ToArgb();
			DEFAULT_OFFSET_PREVIEW = true;
			DEFAULT_OFFSET_COPIES = 1u;
			DEFAULT_OFFSET_DISTANCE = 1f;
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
			// Metric regions get A4 in inches: 210 mm / 25.4 = 8.267717 and 297 mm / 25.4 =
			// 11.69291. Other regions get 8.5 x 11.
			DEFAULT_DEFAULT_PAGE_WIDTH = ((!RegionInfo.CurrentRegion.IsMetric) ? 8.5f : 8.267717f);
			DEFAULT_DEFAULT_PAGE_HEIGHT = ((!RegionInfo.CurrentRegion.IsMetric) ? 11f : 11.69291f);
			DEFAULT_APPLY_STAMP_ANCHOR = AnchorPosition.None.ToString();
			DEFAULT_APPLY_STAMP_BLENDMODE = Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal.ToString();
			// Both alpha and red come from DEFAULT_COMPARE_SENSITIVITY, so changing that default
			// also changes this highlight colour. It is not assigned in this constructor, so it
			// must already hold its value here.
			DEFAULT_FORMS_HILIGHT_COLOR = BBColor.FromArgb(DEFAULT_COMPARE_SENSITIVITY, DEFAULT_COMPARE_SENSITIVITY, 128, 192).ToArgb();
			DEFAULT_FLAGS_COLOR = BBColor.MirilixBlue.ToArgb();
			DEFAULT_FLAGS_FONTSTYLE = OutlineItemFlagEnu.None;
			DEFAULT_ADD_IMAGE_DIRECTORY = LocalDirectorySource.GetSpecialFolderPath(BBFolders.My_Pictures);
			DEFAULT_SPLIT_DOC_APPEND_LABEL = Resources.StrPartNumber;
			// The tablet and capture defaults must be set here because the _Default properties and
			// the drag-drop getter fall back to them.
			DEFAULT_TABLET_PHOTO_DRAGDROP_BEHAVIOR = APreferences.PhotoDragDropBehaviorEnu.AttachPhoto;
			DEFAULT_TABLET_CAMERA_RESOLUTION = APreferences.CameraToolResolutionEnu.Medium;
			DEFAULT_TABLET_VIDEO_RESOLUTION = APreferences.CameraToolResolutionEnu.Low;
			DEFAULT_CAPTURE_IMAGE_RESOLUTION = APreferences.CameraToolResolutionEnu.Original;
			// A fresh empty dictionary is created once per process and shared by all instances.
			s_oDictionary = new Dictionary<string, string>();
			s_bShowGrid = false;
			s_bSnapToGrid = false;
			s_fGridSpacing = 0.25f;
			s_bSnapToContent = false;
			s_bSnapToContentAlignment = true;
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
			s_iRenderEngine = APreferences.RenderingEngine2D.SkiaGpu;
			s_iRenderStyle = 1;
			s_bBlendModes = true;
			s_bFillAntialias = true;
			s_bEnableRenderPreviewWhenPanning = true;
			s_bEnhanceThinLines = true;
			s_bCMYKColorCalibration = true;
			s_bRenderLineWeightsOn = true;
			s_bRenderInvertColors = false;
			// This takes the default assigned above, so the startup invert background is the same
			// 38, 38, 38 grey.
			s_bRenderInvertBackgroundColor = DEFAULT_RENDER_INVERT_BACKGROUND_COLOR;
			s_bRenderInvertPhotographs = false;
			s_bAnnotation3DShowOrientationAxis = true;
			s_bAnnotation3DZoomOnSelection = true;
			s_bAnnotation3DDoubleSidedRendering = false;
			s_bAnnotation3DBackfaceLighting = false;
			s_bAnnotation3DShowRotationCenter = true;
			s_bAnnotation3DAutohideOcclusions = true;
			s_bAnnotation3DShowBBox = DEFAULT_ANNOTATION3D_SHOW_BBOX;
			// The startup maximum zoom mirrors DEFAULT_MAXIMUM_ZOOM (64), which must be assigned
			// first.
			s_fMaximumZoom = DEFAULT_MAXIMUM_ZOOM;
			_pageMangerTimeout = DEFAULT_PAGE_MANAGER_TIMEOUT;
			s_bMeasurementDisplayCollapsed = false;
			s_bEnableAngleBracketColumnNameSyntax = true;
			// IntPtr.Size is 8 only in a 64-bit process. In a 32-bit process OS_LABEL stays empty.
			if (IntPtr.Size == 8)
			{
				OS_LABEL = "x64.";
			}
		}
#endif // REPEATED_DECLARATION

		/// <summary>
		/// Whether the session report also lists the record items that the record's filter hides:
		/// the inverse of StudioSessionReportFilteredItemsOnly, kept under that setting's key.
		/// </summary>
		public bool StudioSessionReportIncludeFilteredReportItems_Default => !StudioSessionReportFilteredItemsOnly_Default;

		public bool StudioSessionReportIncludeFilteredReportItems
		{
			get
			{
				return !StudioSessionReportFilteredItemsOnly;
			}
			set
			{
				StudioSessionReportFilteredItemsOnly = !value;
			}
		}
	}
}
