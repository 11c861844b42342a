using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Eventing.Weak;
using Mirilix.Core.Utilities.IO;
using Mirilix.Utilities.JSON;
using DradeZa.Properties;
using DradeZa.Util;
using Mirilix.Types.Core.Enums;
using Mirilix.Types.Core.Interfaces;
using KingProperties = Mirilix.Core.Localization.Properties.Resources;
using PDFResources = DradeZa.Properties.Resources;

#nullable enable

using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;

namespace DradeZa {
    #region APreferences class
    //-----------------------------------------------------------------------------
    /// <summary>
    /// Application preference interfaces. Interfaces are grouped and nested
    /// alphabetically.
    /// </summary>
    //-----------------------------------------------------------------------------
    public partial class APreferences : WeakPropertyChangedNotifier,
        IFlagSettings,
        IBatchSignSettings,
        IDimmerSettings,
        IAnnotationSettings,
        ICompareReportSettings,
        IMeasurementSettings,
        IStudioSettings,
        ILastUsedScaleSettings {

        #region Static fields
        //---------------------------------------------------------------------------
#if REPEATED_DECLARATION // repeats P OS_LABEL kept in 086_DradeZa/src/APreferences.ToolChestToFonts.cs
        private static readonly string OS_LABEL = "";
#endif // REPEATED_DECLARATION
#if REPEATED_DECLARATION // repeats P s_bLoaded kept in 086_DradeZa/src/APreferences.ToolChestToFonts.cs
        private static bool s_bLoaded = false;
#endif // REPEATED_DECLARATION
        private static readonly string USER_DATA_FOLDER = LocalDirectorySource.GetSpecialFolderPath(BBFolders.BBUserData);

        /// <summary>
        /// After the directory transition, we need to convert direction preferences once if we were ever on 21.1.
        /// </summary>
#if REPEATED_DECLARATION // repeats P TransitionDirectionConversionNeeded kept in 086_DradeZa/src/APreferences.ToolChestToFonts.cs
        public static bool TransitionDirectionConversionNeeded { get; set; } = false; //2069
#endif // REPEATED_DECLARATION
        #endregion

        #region Static constructor
        //---------------------------------------------------------------------------
        static APreferences() {
            // The default user name is taken from the operating-system account when the type is
            // first used.
            DEFAULT_USERNAME = Environment.UserName; //132341

            DEFAULT_SNAP_COLOR = BBColor.Black.ToArgb();
            DEFAULT_EXPORT_IMAGE_PAGE_NUMBERING = PDFResources.StrPageNumberingDefault;
            DEFAULT_HORIZONTAL_MOUSE_WHEEL = true;

            KEY_LOCK_PANNING_IN_FIT_WIDTH = "Navigation.LockPanningInFitWidth";
            DEFAULT_LOCK_PANNING_IN_FIT_WIDTH = true;

            KEY_MAXIMUM_ZOOM = "Navigation.MaximumZoom";
            DEFAULT_MAXIMUM_ZOOM = 64f;

            KEY_AUTOMATION_TEST_ADJUST_ZOOM_FIT = "Navigation.AutomationTestAdjustZoomFit";
            DEFAULT_AUTOMATION_TEST_ADJUST_ZOOM_FIT = false;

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
            DEFAULT_SPELLING_DICTIONARY = CultureInfo.CurrentCulture.Name;
            DEFAULT_SPELLING_MARKUP_COLOR = BBColor.Red.ToArgb();

            // Metric regions default to A4 and all others to Letter, based on the region at
            // start-up.
            DEFAULT_MARKUP_SUMMARY_PAGE_SIZE = RegionInfo.CurrentRegion.IsMetric ? (int)Mirilix.Types.Core.Enums.PageSizeOption.A4 : (int)Mirilix.Types.Core.Enums.PageSizeOption.Letter;

            DEFAULT_COMPARE_MARKUP_COLOR = BBColor.Red.ToArgb();
            DEFAULT_COMPARE_MARKUP_FILL_COLOR = BBColor.OrangeRed.ToArgb();
            DEFAULT_COMPARE_MARKUP_SUBJECT = PDFResources.StrDifference;
            DEFAULT_COMPARE_FILE_SUFFIX = PDFResources.StrUnderscoreDiff;
            DEFAULT_COMPARE_REPORT_TITLE = PDFResources.StrCompareReportTitle;
            DEFAULT_CAPTURE_SUMMARY_TITLE = PDFResources.StrDefaultCaptureSummaryTitle;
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
            // An alpha of 0 makes the overlay and layer background colours fully transparent by
            // default.
            DEFAULT_OVERLAY_PAGES_BACKGROUND_COLOR = BBColor.FromArgb(0, 255, 255, 255).ToArgb();

            DEFAULT_OFFSET_PREVIEW = true;
            DEFAULT_OFFSET_COPIES = 1;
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
            // Page sizes are kept in inches. For example, 21 cm / 2.54 gives about 8.27 in for the
            // A4 width, and 29.7 / 2.54 gives about 11.69 in for its height.
            DEFAULT_DEFAULT_PAGE_WIDTH = RegionInfo.CurrentRegion.IsMetric ? 21.0f / 2.54f : (8.5f); // 21cm (A4 width) : 8.5in
            DEFAULT_DEFAULT_PAGE_HEIGHT = RegionInfo.CurrentRegion.IsMetric ? 29.7f / 2.54f : 11; // 29.7cm (A4 height) : 11in

            DEFAULT_APPLY_STAMP_ANCHOR = AnchorPosition.Automatic.ToString();
            DEFAULT_APPLY_STAMP_BLENDMODE = Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal.ToString();
            // The first two colour components reuse the compare sensitivity default, so changing
            // that constant also changes this highlight colour.
            DEFAULT_FORMS_HILIGHT_COLOR = BBColor.FromArgb(DEFAULT_COMPARE_SENSITIVITY, DEFAULT_COMPARE_SENSITIVITY, 128, 192).ToArgb();
            DEFAULT_FLAGS_COLOR = BBColor.MirilixBlue.ToArgb();

            DEFAULT_FLAGS_FONTSTYLE = default(OutlineItemFlagEnu);
            DEFAULT_ADD_IMAGE_DIRECTORY = LocalDirectorySource.GetSpecialFolderPath(BBFolders.MyDocuments);

            DEFAULT_SPLIT_DOC_APPEND_LABEL = PDFResources.StrPartNumber;

            DEFAULT_TABLET_PHOTO_DRAGDROP_BEHAVIOR = PhotoDragDropBehaviorEnu.AttachPhoto;
            DEFAULT_TABLET_CAMERA_RESOLUTION = CameraToolResolutionEnu.Medium;
            DEFAULT_TABLET_VIDEO_RESOLUTION = CameraToolResolutionEnu.Low;
            DEFAULT_CAPTURE_IMAGE_RESOLUTION = CameraToolResolutionEnu.Original;

            // The store must exist before any property is read, and all the static fields below
            // are their starting values until loading replaces them.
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

            s_iApplyBooleanOperation = (int)MarkupBooleanOperation.Union;

            s_iRenderEngine = RenderingEngine2D.SkiaGpu;
            s_iRenderStyle = (int)RenderingStyleEnu.Normal;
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
            s_bAnnotation3DShowBBox = DEFAULT_ANNOTATION3D_SHOW_BBOX;

            s_fMaximumZoom = DEFAULT_MAXIMUM_ZOOM;
            _pageMangerTimeout = DEFAULT_PAGE_MANAGER_TIMEOUT;

            s_bMeasurementDisplayCollapsed = false;
            s_bEnableAngleBracketColumnNameSyntax = true;


            // A pointer size of 8 bytes means a 64-bit process; in a 32-bit process the label
            // stays empty.
            if (8 == IntPtr.Size) {
                OS_LABEL = "x64.";
            }
        }
        #endregion Static constructor

        #region ToolChest
        //---------------------------------------------------------------------------
#if REPEATED_DECLARATION // repeats P ToolChestColumn0Width_Default kept in 086_DradeZa/src/APreferences.ToolChestToFonts.cs
        public int ToolChestColumn0Width_Default => DEFAULT_TOOLCHEST_COLUMN0_WIDTH;
#endif // REPEATED_DECLARATION
        /// <summary>
        /// Both the getter and the default return the constant, so this width is never read from or
        /// written to the store.
        /// </summary>
#if REPEATED_DECLARATION // repeats P ToolChestColumn0Width kept in 086_DradeZa/src/APreferences.ToolChestToFonts.cs
        public int ToolChestColumn0Width => DEFAULT_TOOLCHEST_COLUMN0_WIDTH; // Hard coded!
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P ToolChestColumn1Width_Default kept in 086_DradeZa/src/APreferences.ToolChestToFonts.cs
        public int ToolChestColumn1Width_Default => 120;
#endif // REPEATED_DECLARATION
#if REPEATED_DECLARATION // repeats P ToolChestColumn1Width kept in 086_DradeZa/src/APreferences.ToolChestToFonts.cs
        public int ToolChestColumn1Width {
            get => Get(KEY_TOOLCHEST_COLUMN1_WIDTH, 120);
            set => Set(KEY_TOOLCHEST_COLUMN1_WIDTH, value);
        }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P ToolChestColumn2Width_Default kept in 086_DradeZa/src/APreferences.ToolChestToFonts.cs
        public int ToolChestColumn2Width_Default => 120;
#endif // REPEATED_DECLARATION
#if REPEATED_DECLARATION // repeats P ToolChestColumn2Width kept in 086_DradeZa/src/APreferences.ToolChestToFonts.cs
        public int ToolChestColumn2Width {
            get => Get(KEY_TOOLCHEST_COLUMN2_WIDTH, 120);
            set => Set(KEY_TOOLCHEST_COLUMN2_WIDTH, value);
        }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P ToolChestColumn3Width_Default kept in 086_DradeZa/src/APreferences.ToolChestToFonts.cs
        public int ToolChestColumn3Width_Default => DEFAULT_TOOLCHEST_COLUMN3_WIDTH;
#endif // REPEATED_DECLARATION
#if REPEATED_DECLARATION // repeats P ToolChestColumn3Width kept in 086_DradeZa/src/APreferences.ToolChestToFonts.cs
        public int ToolChestColumn3Width {
            get => Get(KEY_TOOLCHEST_COLUMN3_WIDTH, DEFAULT_TOOLCHEST_COLUMN3_WIDTH);
            set => Set(KEY_TOOLCHEST_COLUMN3_WIDTH, value);
        }
#endif // REPEATED_DECLARATION
        #endregion

        #region WallTool
        //---------------------------------------------------------------------------
#if REPEATED_DECLARATION // repeats P WallToolScale kept in 086_DradeZa/src/APreferences.ToolChestToFonts.cs
        public float WallToolScale {
            get => Get(WALL_TOOL_SCALE, 1f);
            set => Set(WALL_TOOL_SCALE, value);
        }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P WallToolColor kept in 086_DradeZa/src/APreferences.ToolChestToFonts.cs
        public BBColor WallToolColor {
            // The colour is stored as a packed ARGB integer and rebuilt on each read.
            get => BBColor.FromArgb(Get(WALL_TOOL_COLOR, DEFAULT_WALL_TOOL_COLOR));
            set => Set(WALL_TOOL_COLOR, value.ToArgb());
        }
#endif // REPEATED_DECLARATION
        #endregion WallTool
        #region FloorTool
        //---------------------------------------------------------------------------

        public float FloorToolScale {
            get { return Get(FLOOR_TOOL_SCALE, 1f); }
            set { Set(FLOOR_TOOL_SCALE, value); }
        }

        public BBColor FloorToolColor {
            get { return BBColor.FromArgb(Get(FLOOR_TOOL_COLOR, DEFAULT_FLOOR_TOOL_COLOR)); }
            set { Set(FLOOR_TOOL_COLOR, value.ToArgb()); }
        }

        /// <summary>
        /// Returns and sets the edge sensitivity level. Low sensitivity means a looser
        /// level of edge detection.
        /// </summary>
        public APreferences.EdgeSensitivityEnum UseLooseEdgeSensitivity {
            get {
                // The stored flag is true for low sensitivity, meaning looser detection, and false
                // for high. With no stored value the result is High.
                return ConvertEdgeSensitivityToEnum(Get(USE_8CELL_NEIGHBORHOOD, false));
            }
            set {
                Set(USE_8CELL_NEIGHBORHOOD, ConvertEdgeSensitivityToBool(value));
            }
        }

        private APreferences.EdgeSensitivityEnum ConvertEdgeSensitivityToEnum(bool edgeSensitivity) {
            if (edgeSensitivity)
                return APreferences.EdgeSensitivityEnum.Low;
            else
                return APreferences.EdgeSensitivityEnum.High;
        }

        private bool ConvertEdgeSensitivityToBool(APreferences.EdgeSensitivityEnum edgeSensitivity) {
            // Any value other than Low is stored as false and reads back as High.
            return edgeSensitivity == APreferences.EdgeSensitivityEnum.Low;
        }

        /// <summary>
        /// Returns and sets how fast the fill progress indicator moves.
        /// </summary>
#if REPEATED_DECLARATION // repeats P FillSpeed kept in 086_DradeZa/src/APreferences.ToolChestToFonts.cs
        public float FillSpeed {
            get => Get(FILL_SPEED, DEFAULT_FILL_SPEED);
            set => Set(FILL_SPEED, value);
        }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P RoomExtractionDPI kept in 086_DradeZa/src/APreferences.ToolChestToFonts.cs
        public int RoomExtractionDPI {
            get => Get(ROOM_EX_DPI, 300);
            set => Set(ROOM_EX_DPI, value);
        }
#endif // REPEATED_DECLARATION
        /// <summary>
        /// Returns whether the user wants to hide the highlight markups.
        /// </summary>
#if REPEATED_DECLARATION // repeats P HideMarkups kept in 086_DradeZa/src/APreferences.ToolChestToFonts.cs
        public bool HideMarkups {
            get => Get(HIDE_MARKUPS, true);
            set => Set(HIDE_MARKUPS, value);
        }
#endif // REPEATED_DECLARATION
        #endregion FloorTool

        #region PhotoDragDropBehaviorEnu

#if REPEATED_DECLARATION // repeats P PhotoDragDropBehavior_Default kept in 086_DradeZa/src/APreferences.ToolChestToFonts.cs
        public PhotoDragDropBehaviorEnu PhotoDragDropBehavior_Default => DEFAULT_TABLET_PHOTO_DRAGDROP_BEHAVIOR;
#endif // REPEATED_DECLARATION
        public PhotoDragDropBehaviorEnu PhotoDragDropBehavior {
            get {
                PhotoDragDropBehaviorEnu result;
                // The enum is stored by name. An unknown or renamed name falls back to the default
                // instead of throwing.
                string value = Get(KEY_TABLET_PHOTO_DRAGDROP_BEHAVIOR, DEFAULT_TABLET_PHOTO_DRAGDROP_BEHAVIOR.ToString());
                if (Enum.TryParse<PhotoDragDropBehaviorEnu>(value, out result)) {
                    return result;
                }
                return DEFAULT_TABLET_PHOTO_DRAGDROP_BEHAVIOR;
            }
            set {
                Set(KEY_TABLET_PHOTO_DRAGDROP_BEHAVIOR, value.ToString());
            }
        }

        #endregion

        #region CameraToolResolutionEnu

#if REPEATED_DECLARATION // repeats P CameraToolResolution_Default kept in 086_DradeZa/src/APreferences.ToolChestToFonts.cs
        public CameraToolResolutionEnu CameraToolResolution_Default => DEFAULT_TABLET_CAMERA_RESOLUTION;
#endif // REPEATED_DECLARATION
#if REPEATED_DECLARATION // repeats P CameraToolResolution kept in 086_DradeZa/src/APreferences.ToolChestToFonts.cs
        public CameraToolResolutionEnu CameraToolResolution {
            // The getter returns the cached field, not the store. The setter updates both, so
            // setting a value here and setting it directly on the store are not equivalent.
            get => m_eCameraResolution;
            set {
                m_eCameraResolution = value;
                Set(KEY_TABLET_CAMERA_RESOLUTION, value.ToString());
            }
        }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P VideoToolResolution_Default kept in 086_DradeZa/src/APreferences.ToolChestToFonts.cs
        public CameraToolResolutionEnu VideoToolResolution_Default => DEFAULT_TABLET_VIDEO_RESOLUTION;
#endif // REPEATED_DECLARATION
        public CameraToolResolutionEnu VideoToolResolution {
            // Backed by a field, like the camera resolution; changing only the stored string does
            // not change what this returns.
            get => m_eVideoResolution;
            set {
                m_eVideoResolution = value;
                Set(KEY_TABLET_VIDEO_RESOLUTION, value.ToString());
            }
        }

#if REPEATED_DECLARATION // repeats P CaptureImageResolution_Default kept in 086_DradeZa/src/APreferences.ToolChestToFonts.cs
        public CameraToolResolutionEnu CaptureImageResolution_Default => DEFAULT_CAPTURE_IMAGE_RESOLUTION;
#endif // REPEATED_DECLARATION
        public CameraToolResolutionEnu CaptureImageResolution {
            // Backed by a field, like the camera resolution; changing only the stored string does
            // not change what this returns.
            get => m_eImageResolution;
            set {
                m_eImageResolution = value;
                Set(KEY_CAPTURE_IMAGE_RESOLUTION, value.ToString());
            }
        }

        #endregion

        #region CameraToolReverseOnPortrait

#if REPEATED_DECLARATION // repeats P CameraToolReverseOnPortrait_Default kept in 086_DradeZa/src/APreferences.ToolChestToFonts.cs
        public bool CameraToolReverseOnPortrait_Default => false;
#endif // REPEATED_DECLARATION
#if REPEATED_DECLARATION // repeats P CameraToolReverseOnPortrait kept in 086_DradeZa/src/APreferences.ToolChestToFonts.cs
        public bool CameraToolReverseOnPortrait {
            get => Get(KEY_TABLET_CAMERA_REVERSE_ON_PORTRAIT, false);
            set => Set(KEY_TABLET_CAMERA_REVERSE_ON_PORTRAIT, value);
        }
#endif // REPEATED_DECLARATION

        #endregion

        #region CameraDevice

#if REPEATED_DECLARATION // repeats P CameraDevice_Default kept in 086_DradeZa/src/APreferences.ToolChestToFonts.cs
        public string CameraDevice_Default => "";
#endif // REPEATED_DECLARATION
#if REPEATED_DECLARATION // repeats P CameraDevice kept in 086_DradeZa/src/APreferences.ToolChestToFonts.cs
        public string CameraDevice {
            get => Get(KEY_CAMERA_DEVICE, "");
            set => Set(KEY_CAMERA_DEVICE, value);
        }
#endif // REPEATED_DECLARATION

        #endregion

        #region CameraMode

#if REPEATED_DECLARATION // repeats P CameraMode_Default kept in 086_DradeZa/src/APreferences.ToolChestToFonts.cs
        public int CameraMode_Default => 0;
#endif // REPEATED_DECLARATION
#if REPEATED_DECLARATION // repeats P CameraMode kept in 086_DradeZa/src/APreferences.ToolChestToFonts.cs
        public int CameraMode {
            get => Get(KEY_CAMERA_MODE, 0);
            set => Set(KEY_CAMERA_MODE, value);
        }
#endif // REPEATED_DECLARATION

        #endregion CameraMode
        #region Batchmatch settings
        //-----------------------------------------------------------------------------
#if REPEATED_DECLARATION // repeats P BatchMatchCapsSensitive_Default kept in 086_DradeZa/src/APreferences.ToolChestToFonts.cs
        public bool BatchMatchCapsSensitive_Default => false;
#endif // REPEATED_DECLARATION
#if REPEATED_DECLARATION // repeats P BatchMatchCapsSensitive kept in 086_DradeZa/src/APreferences.ToolChestToFonts.cs
        public bool BatchMatchCapsSensitive {
            get => Get(KEY_BATCHMATCH_CAPS_SENSITIVE, false);
            set => Set(KEY_BATCHMATCH_CAPS_SENSITIVE, value);
        }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P BatchMatchTypeIndex_Default kept in 086_DradeZa/src/APreferences.ToolChestToFonts.cs
        public int BatchMatchTypeIndex_Default => 0;
#endif // REPEATED_DECLARATION
#if REPEATED_DECLARATION // repeats P BatchMatchTypeIndex kept in 086_DradeZa/src/APreferences.ToolChestToFonts.cs
        public int BatchMatchTypeIndex {
            get => Get(KEY_BATCHMATCH_TYPE_INDEX, 0);
            set => Set(KEY_BATCHMATCH_TYPE_INDEX, value);
        }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P BatchMatchSlipSheetMode_Default kept in 086_DradeZa/src/APreferences.ToolChestToFonts.cs
        public int BatchMatchSlipSheetMode_Default => 1;
#endif // REPEATED_DECLARATION
#if REPEATED_DECLARATION // repeats P BatchMatchSlipSheetMode kept in 086_DradeZa/src/APreferences.ToolChestToFonts.cs
        public int BatchMatchSlipSheetMode {
            get => Get(KEY_BATCHMATCH_SLIPSHEET_MODE, 1);
            set => Set(KEY_BATCHMATCH_SLIPSHEET_MODE, value);
        }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P BatchMatchSlipSheetCopyMarkups_Default kept in 086_DradeZa/src/APreferences.ToolChestToFonts.cs
        public bool BatchMatchSlipSheetCopyMarkups_Default => true;
#endif // REPEATED_DECLARATION
#if REPEATED_DECLARATION // repeats P BatchMatchSlipSheetCopyMarkups kept in 086_DradeZa/src/APreferences.ToolChestToFonts.cs
        public bool BatchMatchSlipSheetCopyMarkups {
            get => Get(KEY_BATCHMATCH_SLIPSHEET_COPY_MARKUPS, true);
            set => Set(KEY_BATCHMATCH_SLIPSHEET_COPY_MARKUPS, value);
        }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P BatchMatchSlipSheetUnflattenBeforeCopy_Default kept in 086_DradeZa/src/APreferences.ToolChestToFonts.cs
        public bool BatchMatchSlipSheetUnflattenBeforeCopy_Default => true;
#endif // REPEATED_DECLARATION
#if REPEATED_DECLARATION // repeats P BatchMatchSlipSheetUnflattenBeforeCopy kept in 086_DradeZa/src/APreferences.ToolChestToFonts.cs
        public bool BatchMatchSlipSheetUnflattenBeforeCopy {
            get => Get(KEY_BATCHMATCH_SLIPSHEET_UNFLATTEN_BEFORE_COPY, true);
            set => Set(KEY_BATCHMATCH_SLIPSHEET_UNFLATTEN_BEFORE_COPY, value);
        }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P BatchMatchSlipSheetFlattenAfterCopy_Default kept in 086_DradeZa/src/APreferences.ToolChestToFonts.cs
        public bool BatchMatchSlipSheetFlattenAfterCopy_Default => false;
#endif // REPEATED_DECLARATION
#if REPEATED_DECLARATION // repeats P BatchMatchSlipSheetFlattenAfterCopy kept in 086_DradeZa/src/APreferences.ToolChestToFonts.cs
        public bool BatchMatchSlipSheetFlattenAfterCopy {
            get => Get(KEY_BATCHMATCH_SLIPSHEET_FLATTEN_AFTER_COPY, false);
            set => Set(KEY_BATCHMATCH_SLIPSHEET_FLATTEN_AFTER_COPY, value);
        }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P BatchMatchSlipSheetStampRevisions_Default kept in 086_DradeZa/src/APreferences.ToolChestToFonts.cs
        public bool BatchMatchSlipSheetStampRevisions_Default => true;
#endif // REPEATED_DECLARATION
#if REPEATED_DECLARATION // repeats P BatchMatchSlipSheetStampRevisions kept in 086_DradeZa/src/APreferences.ToolChestToFonts.cs
        public bool BatchMatchSlipSheetStampRevisions {
            get => Get(KEY_BATCHMATCH_SLIPSHEET_STAMP_REVISIONS, true);
            set => Set(KEY_BATCHMATCH_SLIPSHEET_STAMP_REVISIONS, value);
        }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P BatchMatchMinExpectedLabelLength_Default kept in 086_DradeZa/src/APreferences.ToolChestToFonts.cs
        public int BatchMatchMinExpectedLabelLength_Default => 4;
#endif // REPEATED_DECLARATION
#if REPEATED_DECLARATION // repeats P BatchMatchMinExpectedLabelLength kept in 086_DradeZa/src/APreferences.ToolChestToFonts.cs
        public int BatchMatchMinExpectedLabelLength {
            get => Get(KEY_BATCHMATCH_MIN_EXPECTED_LABEL_LENGTH, 4);
            set => Set(KEY_BATCHMATCH_MIN_EXPECTED_LABEL_LENGTH, value);
        }
#endif // REPEATED_DECLARATION

#if REPEATED_DECLARATION // repeats P BatchMatchSlipSheetInsertRedirectDestinations_Default kept in 086_DradeZa/src/APreferences.ToolChestToFonts.cs
        public bool BatchMatchSlipSheetInsertRedirectDestinations_Default => true;
#endif // REPEATED_DECLARATION
#if REPEATED_DECLARATION // repeats P BatchMatchSlipSheetInsertRedirectDestinations kept in 086_DradeZa/src/APreferences.ToolChestToFonts.cs
        public bool BatchMatchSlipSheetInsertRedirectDestinations {
            get => Get(KEY_BATCHMATCH_SLIPSHEET_INSERT_REDIRECT_DESTINATIONS, true);
            set => Set(KEY_BATCHMATCH_SLIPSHEET_INSERT_REDIRECT_DESTINATIONS, value);
        }
#endif // REPEATED_DECLARATION
        #endregion
        #region StudioSessionReport

#if REPEATED_DECLARATION // repeats P StudioSessionReportSessionID_Default kept in 086_DradeZa/src/APreferences.ToolChestToFonts.cs
        public string StudioSessionReportSessionID_Default => "";
#endif // REPEATED_DECLARATION
        public string StudioSessionReportSessionID {
            // An empty string means no session is selected.
            get => Get(KEY_SESSION_REPORT_SESSION_ID, StudioSessionReportSessionID_Default);
            set => Set(KEY_SESSION_REPORT_SESSION_ID, value);
        }

#if REPEATED_DECLARATION // repeats P StudioSessionReportReportType_Default kept in 086_DradeZa/src/APreferences.ToolChestToFonts.cs
        public int StudioSessionReportReportType_Default => 0;
#endif // REPEATED_DECLARATION
        #endregion
        #region Import/Export

        public PreferenceImportResultEnu Import(string pFileName) {
            try {
                XElement root = XDocument.Load(pFileName).Elements(EXPORT_KEY_HEADER).FirstOrDefault();
                // A document whose root is not the export header is reported the same way as a
                // thrown exception.
                if (root == null) {
                    return PreferenceImportResultEnu.ErrorException;
                }
                // Only read files of the same version or earlier versions
                double version = root.Attribute(EXPORT_KEY_VERSION) == null ? -1 : double.Parse(root.Attribute(EXPORT_KEY_VERSION).Value);
                // Files written by a newer exporter are refused. A missing version attribute
                // counts as -1 and is read as an old file.
                if (version > 2) {
                    return PreferenceImportResultEnu.ErrorNewVersion;
                }
                // A version of 1 or lower, including a file with no version attribute, marks the
                // one-time direction conversion as pending.
                if (version <= 1) TransitionDirectionConversionNeeded = true;

                XAttribute mergeAttr = root.Attribute(EXPORT_KEY_MERGE);
                // Without a merge attribute the import is not a merge; the flag is passed through
                // to LoadUserSettings.
                bool merge = mergeAttr == null ? false : bool.Parse(mergeAttr.Value);
                XElement studioCache;
                IEnumerable<XElement>? dmsElements;
                {
                    // The studio cache key is a dotted path: its first segment names the child of
                    // the root and its second names the element holding the serialized server
                    // data.
                    string[] studioLocation = KEY_STUDIO_CACHE.Split('.');
                    studioCache = root.Element(studioLocation[0]);
                    if (studioCache is not null) {
                        XElement studioServerCache = studioCache.Element(studioLocation[1]);
                        if (studioServerCache is not null) {
                            try {
                                // If the cache text cannot be parsed or stripped, the whole
                                // element is dropped rather than kept, so a malformed cache never
                                // reaches LoadUserSettings with credentials still in it.
                                studioServerCache.Value = this.StripServerCacheData(studioServerCache.Value);
                            }
                            catch {
                                studioServerCache.Remove();
                            }
                        }
                    }
                    dmsElements = root.Element("DocManSys")?.Elements();
                }
                if (dmsElements is not null)
                {
                    // clear out entries related to directly storing credentials
                    foreach (int index in Enumerable.Range(0, dmsElements.Count()).Reverse())
                    {
                        XElement elem = dmsElements.ElementAt(index);
                        string name = elem.Name.ToString();
                        // The keys are dotted paths, and only the part after the first dot is
                        // compared with the element name. StartsWith also drops indexed or
                        // suffixed variants of the login and password names, not only exact
                        // matches.
                        if (name.StartsWith(KEY_DMS_ITEM_LOGINNAME.Split('.')[1]) || name.StartsWith(KEY_DMS_ITEM_PASSWORD.Split('.')[1]))
                            elem.Remove();
                    }
                }
                // Runs only after both credential passes, so the loaded settings never see the
                // stripped studio server values or the removed document-system login and password
                // elements.
                LoadUserSettings(root, pForImport: true, pMerge: merge);
                return PreferenceImportResultEnu.Success;
            }
            catch (Exception ex) {
                PDFUtil.Report.Err(ex);
                return PreferenceImportResultEnu.ErrorException;
            }
        }

        /// <summary>
        /// Blanks the email, password and user name of each entry in the Servers array by replacing
        /// their literal text in the raw JSON string. Every occurrence of that text anywhere in the
        /// string is cleared, not only the field value. Empty values are skipped, because replacing
        /// an empty string is not allowed. Parse errors propagate to the caller, which removes the
        /// element.
        /// </summary>
        private string StripServerCacheData(string studioServerCacheData) {
            // Look in the studioServerCacheData for any email, password, userName keys in the servers array.
            // Those are live credentials that we don't allow users to store in preferences, and they will likely cause failures when importing preferences on other machines.
            var jsonObj = JSONObject.ParseJSON(studioServerCacheData);
            // A cache with no Servers array, or one that is not an array, comes back unchanged.
            JSONArray? servers = jsonObj["Servers"] as JSONArray;
            if (servers is not null) {
                for (int idx = 0; idx < servers.Count; idx++) {
                    var server = servers[idx] as JSONObject;
                    var email = server["ServerEmail"] as JSONString;
                    if (email is not null && !string.IsNullOrEmpty(email.Value)) {
                        studioServerCacheData = studioServerCacheData.Replace(email.Value, "");
                    }
                    var pwd = server["ServerPassword"] as JSONString;
                    if (pwd is not null && !string.IsNullOrEmpty(pwd.Value)) {
                        studioServerCacheData = studioServerCacheData.Replace(pwd.Value, "");
                    }
                    var username = server["ServerUserName"] as JSONString;
                    if (username is not null && !string.IsNullOrEmpty(username.Value)) {
                        studioServerCacheData = studioServerCacheData.Replace(username.Value, "");
                    }
                }
            }
            return studioServerCacheData;
        }

        /// <summary>
        /// User preferences can be exported to a file by system admins to customize user experiences.
        /// </summary>
        /// <param name="pFileName">The file path to save user preferences to.</param>
        /// <returns>True if successful; otherwise false.</returns>
        public bool Export(string pFileName) {
            try {
                IFileSource src = UtilitiesFactory.Worker.CreateFileSourceFactory().Create(pFileName, false);
                IDirectorySource dir = src.GetDirectorySource();
                // Creates the target folder first, because opening the file in Create mode needs
                // the directory to exist.
                if (!dir.Exists()) {
                    dir.CreateDirectory();
                }
                using (Stream fs = src.OpenFile(BBFileMode.Create, BBFileAccess.Write, BBFileShare.Read)) {
                    XmlWriterSettings settings = new XmlWriterSettings();
                    settings.Encoding = Encoding.UTF8;
                    settings.Indent = true;
                    // CloseOutput lets disposing the writer close the stream too; the outer using
                    // then disposes it a second time, which streams accept.
                    settings.CloseOutput = true;
                    using (XmlWriter wr = XmlWriter.Create(fs, settings)) {
                        wr.WriteStartDocument();
                        wr.WriteStartElement(EXPORT_KEY_HEADER);
                        // The version is written with the application's number format, so the file
                        // does not depend on the exporting machine's culture. It must match the
                        // highest version Import accepts.
                        wr.WriteAttributeString(EXPORT_KEY_VERSION, 2d.ToString(PDFUtil.NFI));
                        // Writing the defaults as well makes the file a full snapshot, so
                        // importing it on another machine sets every value and does not fall back
                        // to that machine's own defaults.
                        SaveUserSettings(wr, pExport: true);
                        wr.WriteEndElement();
                        wr.WriteEndDocument();
                    }
                }
                return true;
            }
            catch (Exception ex) {
                PDFUtil.Report.Err(ex);
                return false;
            }
        }
        #endregion
        #region Getters and Setters
        //-----------------------------------------------------------------------------
        protected bool Contains(string pKey) {
            return s_oDictionary.ContainsKey(pKey);
        }
        protected bool Remove(string pKey) {
            return s_oDictionary.Remove(pKey);
        }
        /// <summary>
        /// All setters store strings in one static dictionary, so every instance shares the same
        /// preference values.
        /// </summary>
        protected void Set(string pKey, string pValue) {
            s_oDictionary[pKey] = pValue;
        }
        protected void Set(string pKey, int pValue) {
            // Numbers are written with the application's number format so that the float and int
            // getters can read them back whatever the current culture is.
            s_oDictionary[pKey] = pValue.ToString(PDFUtil.NFI);
        }
#if REPEATED_DECLARATION // repeats M Set(string,bool) kept in 086_DradeZa/src/APreferences.UserSettings.cs
        protected void Set(string pKey, bool pValue) {
            s_oDictionary[pKey] = pValue.ToString();
        }
#endif // REPEATED_DECLARATION
        protected void Set(string pKey, float pValue) {
            s_oDictionary[pKey] = pValue.ToString(PDFUtil.NFI);
        }
        protected string Get(string pKey, string pDefault) {
            string sValue;
            if (s_oDictionary.TryGetValue(pKey, out sValue)) {
                return sValue;
            }
            else {
                return pDefault;
            }
        }
        /// <summary>
        /// A missing key or an unparsable value both yield the default; a stored value is never
        /// turned into an exception.
        /// </summary>
        protected int Get(string pKey, int pDefault) {
            string sValue;
            int iValue;
            if (s_oDictionary.TryGetValue(pKey, out sValue) && int.TryParse(sValue, out iValue)) {
                return iValue;
            }
            else {
                return pDefault;
            }
        }
        /// <summary>
        /// Same as the int getter, but the default may be null, so a caller can tell that no valid
        /// value is stored.
        /// </summary>
        protected int? GetNullable(string pKey, int? pDefault) {
            string sValue;
            int iValue;
            if (s_oDictionary.TryGetValue(pKey, out sValue) && int.TryParse(sValue, out iValue)) {
                return iValue;
            }
            else {
                return pDefault;
            }
        }
        /// <summary>
        /// A value outside the range of short fails TryParse and yields the default.
        /// </summary>
        protected short Get(string pKey, short pDefault) {
            string sValue;
            short iValue;
            if (s_oDictionary.TryGetValue(pKey, out sValue) && short.TryParse(sValue, out iValue)) {
                return iValue;
            }
            else {
                return pDefault;
            }
        }
        protected bool Get(string pKey, bool pDefault) {
            string sValue;
            bool bValue;
            if (s_oDictionary.TryGetValue(pKey, out sValue) && bool.TryParse(sValue, out bValue)) {
                return bValue;
            }
            else {
                return pDefault;
            }
        }
        /// <summary>
        /// Parsing uses the same number format the setter wrote with. For example, 0.25 stored as
        /// "0.25" reads back correctly even under a culture that uses a comma decimal separator.
        /// </summary>
        protected float Get(string pKey, float pDefault) {
            string sValue;
            float fValue;
            if (s_oDictionary.TryGetValue(pKey, out sValue) && float.TryParse(sValue, NumberStyles.Float, PDFUtil.NFI, out fValue)) {
                return fValue;
            }
            else {
                return pDefault;
            }
        }
        /// <summary>
        /// Values above pMax fall back to the default rather than being clamped. For example,
        /// Limit(70, 64, 10) gives 10, not 64. There is no lower bound.
        /// </summary>
        protected int Limit(int pVal, int pMax, int pDefault) {
            return (pVal <= pMax) ? pVal : pDefault;
        }
        #endregion Getters and Setters

    }
    #endregion APreferences class
}
