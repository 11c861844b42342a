using System;
using System.ComponentModel;
using Mirilix.Core.Utilities.Eventing.Weak;
using DradeZa.PDFTypes;
using DradeZa.Properties;
using Mirilix.Types.Core.Interfaces;

namespace DradeZa
{
	/// <summary>
	///  APreferences class. This class is used to get and set PDF renderer and viewer preferences.
	/// </summary>
	public partial class APreferences : WeakPropertyChangedNotifier, IFlagSettings, IBatchSignSettings, IDimmerSettings,
		IAnnotationSettings, INotifyPropertyChanged, ICompareReportSettings, IMeasurementSettings, IStudioSettings, ILastUsedScaleSettings
	{
		#region OfficeExport

		/// <summary>
		///     Gets / sets the image anchoring settings
		/// </summary>
		public int ExportWordImageAnchoring
		{
			// Falls back to 0 when nothing is stored. This setting has no _Default property.
			get { return Get(KEY_EXPORT_WORD_IMAGE_ANCHORING, 0); }
			set { Set(KEY_EXPORT_WORD_IMAGE_ANCHORING, value); }
		}

		/// <summary>
		///     Gets the default setting for whether list text should be detected and converted to Word lists
		/// </summary>
		public bool ExportWordDetectLists_Default => true;

		/// <summary>
		///     Gets / sets whether list text should be detected and converted to Word lists
		/// </summary>
		public bool ExportWordDetectLists
		{
			get { return Get(KEY_EXPORT_WORD_DETECT_LISTS, ExportWordDetectLists_Default); }
			set { Set(KEY_EXPORT_WORD_DETECT_LISTS, value); }
		}

		/// <summary>
		///     Gets the default setting for whether to include markups / comments
		/// </summary>
		public bool ExportWordIncludeMarkups_Default => true;

		/// <summary>
		///     Gets / sets whether to include markups / comments
		/// </summary>
		public bool ExportWordIncludeMarkups
		{
			get { return Get(KEY_EXPORT_WORD_INCLUDE_MARKUPS, ExportWordIncludeMarkups_Default); }
			set { Set(KEY_EXPORT_WORD_INCLUDE_MARKUPS, value); }
		}

		/// <summary>
		///     Gets the default setting for OCR usage for Office export
		/// </summary>
		public RecoveryTypeEnu ExportOfficeOcrUsage_Default => RecoveryTypeEnu.ProcessScannedContentOnly;

		/// <summary>
		///     Gets / sets the OCR usage for Office export
		/// </summary>
		public RecoveryTypeEnu ExportOfficeOcrUsage
		{
			get { return (RecoveryTypeEnu)Get(KEY_EXPORT_OFFICE_OCR_USAGE, 0); }
			set { Set(KEY_EXPORT_OFFICE_OCR_USAGE, (int)value); }
		}

		/// <summary>
		///     Gets the default OCR nse mode for Office export
		/// </summary>
		public int ExportOfficeOcrNseMode_Default => 1;

		/// <summary>
		///     Gets / sets the OCR nse mode
		/// </summary>
		public int ExportOfficeOcrNseMode
		{
			get { return Get(KEY_EXPORT_OFFICE_OCR_NSE_MODE, ExportOfficeOcrNseMode_Default); }
			set { Set(KEY_EXPORT_OFFICE_OCR_NSE_MODE, value); }
		}

		/// <summary>
		///     Gets the default setting for whether to keep invisible text for Office export
		/// </summary>
		public bool ExportOfficeKeepInvisibleText_Default => true;

		/// <summary>
		///     Gets / sets whether to keep invisible text layer
		/// </summary>
		public bool ExportOfficeKeepInvisibleText
		{
			get { return Get(KEY_EXPORT_OFFICE_KEEP_INVISIBLE_TEXT, ExportOfficeKeepInvisibleText_Default); }
			set { Set(KEY_EXPORT_OFFICE_KEEP_INVISIBLE_TEXT, value); }
		}

		#endregion

		#region Markup

		/// <summary>
		/// Raised when the Reuse setting updates
		/// </summary>
		public event EventHandler ReuseUpdated;

		/// <summary>
		/// Gets the default for Reuse
		/// </summary>
		public bool Reuse_Default => false;

		/// <summary>
		/// Gets/sets whether the Reuse button is depressed
		/// </summary>
		public bool Reuse
		{
			get { return Get(KEY_REUSE, Reuse_Default); }
			set
			{
				Set(KEY_REUSE, value);

				// Raised on every assignment, even one that repeats the current value. It is
				// raised only after the value is stored, so handlers reading Reuse see the new
				// value.
				if (ReuseUpdated != null)
					ReuseUpdated(this, new EventArgs());
			}
		}

		/// <summary>
		///  Gets the default for enabling markup selection cycling
		/// </summary>
		public bool EnableMarkupCycleSelection_Default => true;

		/// <summary>
		///  Gets/sets whether canvas always searches for the topmost markup to select or cycles it on multiple clicks
		/// </summary>
		public bool EnableMarkupCycleSelection
		{
			get { return Get(KEY_ENABLE_MARKUP_CYCLE_SELECTION, EnableMarkupCycleSelection_Default); }
			set { Set(KEY_ENABLE_MARKUP_CYCLE_SELECTION, value); }
		}
		
		/// <summary>
		/// Gets the default value for the dynamic default state of the Markup Tab
		/// </summary>
		public bool DynamicDefault_Default => false;

		/// <summary>
		/// Gets/sets the dynamic default state of the Markup Tab
		/// </summary>
		public bool DynamicDefault
		{
			get { return Get(KEY_DYNAMICDEFAULT, DynamicDefault_Default); }
			set
			{
				Set(KEY_DYNAMICDEFAULT, value);
				// Raised after storing, so subscribers reading DynamicDefault get the new value.
				// It fires even when the assigned value equals the old one.
				RaisePropertyChanged(nameof(DynamicDefault));
			}
		}

		/// <summary>
		/// Gets the default value for the auto-size free text  state of the Markup Tab
		/// </summary>
		public bool AutoSizeFreeText_Default => false;

		/// <summary>
		/// Gets/sets the auto-size free text state of the Markup Tab
		/// </summary>
		public bool AutoSizeFreeText
		{
			get { return Get(KEY_AUTOSIZEFREETEXT, AutoSizeFreeText_Default); }
			set { Set(KEY_AUTOSIZEFREETEXT, value); }
		}

		/// <summary>
		/// Gets the default value for the scale group properties setting of the Markup Tab
		/// </summary>
		public bool ScaleGroupProperties_Default => true;

		/// <summary>
		/// Gets/sets the scale group properties state of the Markup Tab
		/// </summary>
		public bool ScaleGroupProperties
		{
			get { return Get(KEY_SCALEGROUPPROPERTIES, ScaleGroupProperties_Default); }
			set { Set(KEY_SCALEGROUPPROPERTIES, value); }
		}
		
		/// <summary>
		/// Gets the default value for the copy contents into new textmarkups dynamic state of the Markup Tab
		/// </summary>
		public bool CopyTextIntoTextMarkups_Default => true;

		/// <summary>
		/// Gets/sets the dynamic textmarkup copy contents state of the Markup Tab
		/// </summary>
		public bool CopyTextIntoTextMarkups
		{
			get { return Get(KEY_COPYTEXTINTOTEXTMARKUP, CopyTextIntoTextMarkups_Default); }
			set { Set(KEY_COPYTEXTINTOTEXTMARKUP, value); }
		}

		/// <summary>
		/// Gets the default value for the use relative paths setting of the Markup Tab
		/// </summary>
		public bool UseRelativePaths_Default => true;

		/// <summary>
		/// Gets/sets the use relative paths state of the Markup Tab
		/// </summary>
		public bool UseRelativePaths
		{
			get { return Get(KEY_USE_RELATIVE_PATHS, UseRelativePaths_Default); }
			set { Set(KEY_USE_RELATIVE_PATHS, value); }
		}

		/// <summary>
		/// Gets the default value for the action set new window state of the Markup Tab
		/// </summary>
		public bool ActionSetNewWindow_Default => true;

		/// <summary>
		/// Gets/sets the action set new window state of the Markup Tab
		/// </summary>
		public bool ActionSetNewWindow
		{
			get { return Get(KEY_ACTION_SET_NEW_WINDOW, ActionSetNewWindow_Default); }
			set { Set(KEY_ACTION_SET_NEW_WINDOW, value); }
		}

		/// <summary>
		/// Gets the default value for the default image encoding for the Markup Tab and Stamp Manager
		/// </summary>
		public ImageTypeEnum DefaultImageEncoding_Default => ImageTypeEnum.None;

		/// <summary>
		/// Gets/sets the default image encoding for the Markup Tab and Stamp Manager
		/// </summary>
		public ImageTypeEnum DefaultImageEncoding
		{
			// Enum settings are stored as their integer value. The cast back does not validate, so
			// a stored integer with no matching member comes back as an unnamed enum value.
			get { return (ImageTypeEnum)Get(KEY_DEFAULT_IMAGE_ENCODING, (int)ImageTypeEnum.None); }
			set { Set(KEY_DEFAULT_IMAGE_ENCODING, (int)value); }
		}

		/// <summary>
		/// Gets the default value for the zoom fit setting of the Markup Tab
		/// </summary>
		public bool MarkupTabZoomFit_Default => false;

		/// <summary>
		/// Gets/sets the zoom fit state of the Markup Tab
		/// </summary>
		public bool MarkupTabZoomFit
		{
			get { return Get(KEY_MARKUPTAB_ZOOMFIT, MarkupTabZoomFit_Default); }
			set { Set(KEY_MARKUPTAB_ZOOMFIT, value); }
		}

		/// <summary>
		/// Gets the default value for the rich text setting of the Markup Tab
		/// </summary>
		public bool MarkupTabUseRichText_Default => false;

		/// <summary>
		/// Gets/sets the rich text state of the Markup Tab
		/// </summary>
		public bool MarkupTabUseRichText
		{
			get { return Get(KEY_MARKUPTAB_USERICHTEXT, MarkupTabUseRichText_Default); }
			set { Set(KEY_MARKUPTAB_USERICHTEXT, value); }
		}

		/// <summary>
		/// Gets the default value for the word wrap setting of the Markup Tab
		/// </summary>
		public bool MarkupTabWordWrap_Default => true;

		/// <summary>
		/// Gets/sets the word wrap state of the Markup Tab
		/// </summary>
		public bool MarkupTabWordWrap
		{
			get { return Get(KEY_MARKUPTAB_WORDWRAP, MarkupTabWordWrap_Default); }
			set { Set(KEY_MARKUPTAB_WORDWRAP, value); }
		}

		/// <summary>
		/// Gets the default value for the markup dimmer fraction
		/// </summary>
		public int MarkupDimPercent_Default => 40;

		/// <summary>
		/// Gets or sets the markup dimmer percentage
		/// </summary>
		public int MarkupDimPercent
		{
			// The fallback literal 40 must be kept equal to MarkupDimPercent_Default. Reading this
			// property does not update MarkupDimFraction.
			get { return Get(KEY_MARKUPDIMMER, 40); }
			set
			{
				// The float cast comes before the division, so a percent such as 40 gives 0.4
				// rather than the integer result 0. The fraction is cached before the percent is
				// stored.
				s_fMarkupDimFraction = (float)value / 100.0f;
				Set(KEY_MARKUPDIMMER, value);
			}
		}

		/// <summary>
		/// Gets/sets the current markup dimmer fraction
		/// </summary>
		public float MarkupDimFraction
		{
			// Returns the cached fraction, not the stored percent. Assigning MarkupDimFraction
			// directly stores nothing and leaves MarkupDimPercent unchanged, so the two can
			// disagree until MarkupDimPercent is set again.
			get { return s_fMarkupDimFraction; }
			set { s_fMarkupDimFraction = value; }
		}
		
		/// <summary>
		/// Gets the default value for whether to embed fonts for markup appearance streams
		/// </summary>
		public bool MarkupEmbedFonts_Default => true;

		/// <summary>
		/// Get/sets whether to embed fonts for markup appearance streams
		/// </summary>
		public bool MarkupEmbedFonts
		{
			get { return Get(KEY_MARKUP_EMBED_FONTS, MarkupEmbedFonts_Default); }
			set { Set(KEY_MARKUP_EMBED_FONTS, value); }
		}

		/// <summary>
		/// Gets the default value for whether to show the author and date in popups
		/// </summary>
		public bool ShowAuthorAndDateInPopups_Default => false;

		/// <summary>
		/// Gets/sets whether to show the author and date in popups
		/// </summary>
		public bool ShowAuthorAndDateInPopups
		{
			get { return Get(KEY_MARKUP_SHOW_TITLE_AND_DATE_IN_POPUPS, ShowAuthorAndDateInPopups_Default); }
			set { Set(KEY_MARKUP_SHOW_TITLE_AND_DATE_IN_POPUPS, value); }
		}

		/// <summary>
		/// Gets the default for whether to print PDF content with popups
		/// </summary>
		public bool PrintPopups_Default => true;

		/// <summary>
		/// Gets/sets whether to print PDF content with popups
		/// </summary>
		public bool PrintPopups
		{
			get { return Get(KEY_MARKUP_PRINT_POPUPS, PrintPopups_Default); }
			set { Set(KEY_MARKUP_PRINT_POPUPS, value); }
		}

		/// <summary>
		/// Gets the default opacity value in percent for printed popups
		/// </summary>
		public int PrintPopupOpacity_Default => DEFAULT_MARKUP_PRINT_POPUP_OPACITY;

		/// <summary>
		/// Gets/sets the opacity value in percent for printed popups
		/// </summary>
		public int PrintPopupsOpacity
		{
			// Uses the same constant as PrintPopupOpacity_Default, so the two stay equal. The
			// percent is not clamped on read or write.
			get { return Get(KEY_MARKUP_PRINT_POPUP_OPACITY, DEFAULT_MARKUP_PRINT_POPUP_OPACITY); }
			set { Set(KEY_MARKUP_PRINT_POPUP_OPACITY, value); }
		}

		/// <summary>
		/// Gets the default drag behaviour for shape masups
		/// </summary>
		public DragBehaviorForShapesEnum DragBehaviorForShapes_Default => DragBehaviorForShapesEnum.DragRectangle;

		/// <summary>
		/// Gets/sets the drag behaviour for shape masups
		/// </summary>
		public DragBehaviorForShapesEnum DragBehaviorForShapes
		{
			// The fallback repeats DragRectangle directly, so it must match
			// DragBehaviorForShapes_Default.
			get { return (DragBehaviorForShapesEnum)Get(KEY_MARKUP_DRAG_BEHAVIOR_FOR_SHAPES, (int)DragBehaviorForShapesEnum.DragRectangle); }
			set { Set(KEY_MARKUP_DRAG_BEHAVIOR_FOR_SHAPES, (int)value); }
		}

		/// <summary>
		/// Gets the default markup state model
		/// </summary>
		public string DefaultStateModel_Default => DEFAULT_MARKUP_DEFAULT_STATE_MODEL;

		/// <summary>
		/// Gets/sets the default markup state model
		/// </summary>
		public string DefaultStateModel
		{
			// Uses the same constant as DefaultStateModel_Default. A null assigned here is passed
			// to Set unchanged.
			get { return Get(KEY_MARKUP_DEFAULT_STATE_MODEL, DEFAULT_MARKUP_DEFAULT_STATE_MODEL); }
			set { Set(KEY_MARKUP_DEFAULT_STATE_MODEL, value); }
		}

		/// <summary>
		///     Gets the default value for whether the user would like to retain OCG layer information when annotation is copied
		/// </summary>
		public bool MarkupRetainLayerInfoOnCopy_Default => true;

		/// <summary>
		///     Gets or sets whether the user would like to retain OCG layer information when annotation is copied
		/// </summary>
		public bool MarkupRetainLayerInfoOnCopy
		{
			get { return Get(KEY_MARKUP_RETAIN_LAYER_INFO_ON_COPY, MarkupRetainLayerInfoOnCopy_Default); }
			set { Set(KEY_MARKUP_RETAIN_LAYER_INFO_ON_COPY, value); }
		}

		/// <summary>
		///     Gets the default state of whether to exclude / ignore filtered markups when performing export
		/// </summary>
		public bool MarkupExportExcludeFilteredMarkups_Default => false;

		/// <summary>
		///     Gets / sets whether to exclude / ignore filtered markups when performing export
		/// </summary>
		public bool MarkupExportExcludeFilteredMarkups
		{
			get { return Get(KEY_MARKUPTAB_EXPORT_EXCLUDE_FILTERED_MARKUPS, MarkupExportExcludeFilteredMarkups_Default); }
			set { Set(KEY_MARKUPTAB_EXPORT_EXCLUDE_FILTERED_MARKUPS, value); }
		}

		/// <summary>
		///     Gets the default state of whether to group columns together from dominant columns
		/// </summary>
		public bool MarkupGroupColumnsFromDominant_Default => false;

		/// <summary>
		///     Gets / sets whether to group columns together from dominant columns
		/// </summary>
		public bool MarkupGroupColumnsFromDominant
		{
			get { return Get(KEY_MARKUPTAB_GROUP_COLUMNS_FROM_DOMINANT, MarkupGroupColumnsFromDominant_Default); }
			set { Set(KEY_MARKUPTAB_GROUP_COLUMNS_FROM_DOMINANT, value); }
		}

		/// <summary>
		///     Gets the default value for whether to count space as a delimiter
		/// </summary>
		public bool SplitCountBySpace_Default => true;

		/// <summary>
		///     Gets / sets whether to count space as a delimiter
		/// </summary>
		public bool SplitCountBySpace
		{
			get { return Get(KEY_SPLIT_COUNT_BY_SPACE, SplitCountBySpace_Default); }
			set { Set(KEY_SPLIT_COUNT_BY_SPACE, value); }
		}

		/// <summary>
		///     Gets the default value for whether to reuse measurement annotation properties
		/// </summary>
		public bool ReuseMeasurementProperties_Default => false;

		/// <summary>
		///     Gets / sets whether to reuse measurement annotation properties
		/// </summary>
		public bool ReuseMeasurementProperties
		{
			// Returns the cached field rather than reading storage; only the setter writes the
			// key.
			get { return s_bReuseMeasurementProperties; }
			set
			{
				// Assigning the current value does nothing: no key is written and
				// OnReusePropertiesChanged is not raised. The field is updated before the callback
				// runs, so a handler reading ReuseMeasurementProperties sees the new value.
				if (s_bReuseMeasurementProperties != value)
				{
					s_bReuseMeasurementProperties = value;
					Set(KEY_REUSE_MEASUREMENT_PROPERTIES, value);
					OnReusePropertiesChanged?.Invoke(value);
				}
			}
		}

		/// <summary>
		///     Gets the default value for whether to always show the markup reply indicator
		/// </summary>
		public bool MarkupAlwaysShowReplyIndicator_Default => true;

		/// <summary>
		///     Gets / sets whether to always show the markup reply indicator
		/// </summary>
		public bool MarkupAlwaysShowReplyIndicator
		{
			// Returns the cached field rather than reading storage.
			get { return s_bMarkupAlwaysShowReplyIndicator; }
			set
			{
				// An unchanged value is not rewritten. Unlike ReuseMeasurementProperties, no
				// notification is raised when this setting changes.
				if (s_bMarkupAlwaysShowReplyIndicator != value)
				{
					Set(KEY_MARKUP_ALWAYS_SHOW_REPLY_INDICATOR, value);
					s_bMarkupAlwaysShowReplyIndicator = value;
				}
			}
		}

		/// <summary>
		///     Gets/sets whether to preview the last selected scale on sketch to scale and annotation menus
		/// </summary>
		public bool EnableLastSelectedScale
		{
			// Falls back to true when nothing is stored. This setting has no _Default property.
			get { return Get(KEY_MARKUP_ENABLE_LAST_SELECTED_SCALE, true); }
			set { Set(KEY_MARKUP_ENABLE_LAST_SELECTED_SCALE, value); }
		}

		/// <summary>
		///     Gets/sets the last selected scale integer value
		/// </summary>
		public int LastSelectedScaleInt
		{
			// Callers see -1 until a value is first stored.
			get { return Get(KEY_MARKUP_LAST_SELECTED_SCALE_INT, -1); }
			set { Set(KEY_MARKUP_LAST_SELECTED_SCALE_INT, value); }
		}

		/// <summary>
		///     Gets/sets the last selected precision integer value
		/// </summary>
		public int LastSelectedPrecisionInt
		{
			// Callers see -1 until a value is first stored.
			get { return Get(KEY_MARKUP_LAST_SELECTED_PRECISION_INT, -1); }
			set { Set(KEY_MARKUP_LAST_SELECTED_PRECISION_INT, value); }
		}

		/// <summary>
		///     Gets/sets whether to use a separate Y scale on sketch to scale or annotation menus
		/// </summary>
		public bool LastSelectedSeparateYScale
		{
			// Falls back to false. This setting has no _Default property.
			get { return Get(KEY_MARKUP_LAST_SELECTED_SEPARATE_Y_SCALE, false); }
			set { Set(KEY_MARKUP_LAST_SELECTED_SEPARATE_Y_SCALE, value); }
		}

		/// <summary>
		///     Gets/sets the last selected Y scale integer value
		/// </summary>
		public int LastSelectedYScaleInt
		{
			// Callers see -1 until a value is first stored.
			get { return Get(KEY_MARKUP_LAST_SELECTED_Y_SCALE_INT, -1); }
			set { Set(KEY_MARKUP_LAST_SELECTED_Y_SCALE_INT, value); }
		}
		/// <summary>
		/// This property is read-only: it returns a cached field, has no setter and writes no key.
		/// </summary>
		public bool EnableAngleBracketColumnNameSyntax
		{
			get { return s_bEnableAngleBracketColumnNameSyntax; }
		}

		/// <summary>
		///     Gets default value for whether relative input of rotation is used in the Sketch To Scale tab
		/// </summary>
		public bool SketchToScaleRelativeRotationInput_Default => false;

		/// <summary>
		///     Gets/sets whether relative input of rotation is used in the Sketch To Scale tab
		/// </summary>
		public bool SketchToScaleRelativeRotationInput
		{
			get { return Get(KEY_SKETCHTAB_RELATIVE_ROTATION_INPUT, SketchToScaleRelativeRotationInput_Default); }
			set { Set(KEY_SKETCHTAB_RELATIVE_ROTATION_INPUT, value); }
		}

		/// <summary>
		///     Gets default value for whether Ellipse mode is always used on the Sketch To Scale tab
		/// </summary>
		public bool SketchToScaleDefaultEllipseMode_Default => false;

		/// <summary>
		///     Gets/sets whether Ellipse mode is always used on the Sketch To Scale tab
		/// </summary>
		public bool SketchToScaleDefaultEllipseMode
		{
			get { return Get(KEY_SKETCHTAB_DEFAULT_ELLIPSE_MODE, SketchToScaleDefaultEllipseMode_Default); }
			set { Set(KEY_SKETCHTAB_DEFAULT_ELLIPSE_MODE, value); }
		}
		#endregion Markup

		#region Mouse Wheel Preferences

		/// <summary>
		/// The getter below uses Zoom directly rather than this property, so the two must be
		/// changed together.
		/// </summary>
		public MouseWheelZoomEnum MouseWheelZoomSingle_Default => MouseWheelZoomEnum.Zoom;
		public MouseWheelZoomEnum MouseWheelZoomSingle
		{
			// The stored integer is passed to Limit with the Zoom and Scroll values as bounds
			// before it is cast back to the enum.
			get { return (MouseWheelZoomEnum)Limit(Get(KEY_MOUSEWHEEL_ZOOMSINGLE, (int)MouseWheelZoomEnum.Zoom), (int)MouseWheelZoomEnum.Zoom, (int)MouseWheelZoomEnum.Scroll); }
			set { Set(KEY_MOUSEWHEEL_ZOOMSINGLE, (int)value); }
		}

		/// <summary>
		/// The getter below falls back to Scroll directly rather than using this property, so the
		/// two must be changed together.
		/// </summary>
		public MouseWheelZoomEnum MouseWheelZoomContinuous_Default => MouseWheelZoomEnum.Scroll;
		public MouseWheelZoomEnum MouseWheelZoomContinuous
		{
			get { return (MouseWheelZoomEnum)Limit(Get(KEY_MOUSEWHEEL_ZOOMCONTINUOUS, (int)MouseWheelZoomEnum.Scroll),(int)MouseWheelZoomEnum.Zoom, (int)MouseWheelZoomEnum.Zoom); }
			set { Set(KEY_MOUSEWHEEL_ZOOMCONTINUOUS, (int)value); }
		}

		public bool MouseWheelZoomSingle_old_Default => true;
		/// <summary>
		/// This property is read-only and reads a key separate from MouseWheelZoomSingle. Nothing
		/// in this class writes that key.
		/// </summary>
		public bool MouseWheelZoomSingle_old { get { return Get(KEY_MOUSEWHEEL_ZOOMSINGLE_OLD, MouseWheelZoomSingle_old_Default); } }

		public bool MouseWheelZoomContinuous_old_Default => false;
		/// <summary>
		/// This property is read-only and reads a key separate from MouseWheelZoomContinuous.
		/// Nothing in this class writes that key.
		/// </summary>
		public bool MouseWheelZoomContinuous_old { get { return Get(KEY_MOUSEWHEEL_ZOOMCONTINUOUS_OLD, MouseWheelZoomContinuous_old_Default); } }


		public bool MouseWheelInvert_Default => false;
		public bool MouseWheelInvert
		{
			get { return Get(KEY_MOUSEWHEEL_INVERTMOUSEWHEEL, MouseWheelInvert_Default); }
			set { Set(KEY_MOUSEWHEEL_INVERTMOUSEWHEEL, value); }
		}

		public int MouseWheelSensitivity_Default => 4;
		public int MouseWheelSensitivity
		{
			// The fallback literal 4 must be kept equal to MouseWheelSensitivity_Default. No range
			// check is applied, so zero or negative values are stored and returned as given.
			get { return Get(KEY_MOUSEWHEEL_SENSITIVITY, 4); }
			set { Set(KEY_MOUSEWHEEL_SENSITIVITY, value); }
		}



		#endregion Mouse Wheel Settings

		#region Viewer Preferences

		public event EventHandler SynchronizeViewsUpdated;

		// makes the main view's page sync with the page manager view
		public bool SynchronizeViews_Default => false;

		public bool SynchronizeViews
		{
			get { return Get(KEY_SYNCHRONIZE_VIEWS, SynchronizeViews_Default); }
			set
			{
				Set(KEY_SYNCHRONIZE_VIEWS, value);

				// Raised on every assignment and only after storing, so handlers reading
				// SynchronizeViews see the new value.
				if (SynchronizeViewsUpdated != null)
					SynchronizeViewsUpdated(this, new EventArgs());
			}
		}

		public SynchronizeViewsModeEnum SynchronizeViewsMode_Default => SynchronizeViewsModeEnum.Document;

		public SynchronizeViewsModeEnum SynchronizeViewsMode
		{
			// Stored as an int and cast back without validation, like the other enum-typed
			// settings.
			get { return (SynchronizeViewsModeEnum)Get(KEY_SYNCHRONIZE_VIEWS_MODE, (int)SynchronizeViewsModeEnum.Document); }
			set { Set(KEY_SYNCHRONIZE_VIEWS_MODE, (int)value); }
		}

		public bool HorizontalScrollbar_Default => false;

		public bool HorizontalScrollbar
		{
			get { return Get(KEY_HORIZONTAL_SCROLLBAR, HorizontalScrollbar_Default); }
			set { Set(KEY_HORIZONTAL_SCROLLBAR, value); }
		}

		public bool VerticalScrollbar_Default => true;

		public bool VerticalScrollbar
		{
			get { return Get(KEY_VERTICAL_SCROLLBAR, VerticalScrollbar_Default); }
			set { Set(KEY_VERTICAL_SCROLLBAR, value); }
		}

		public bool ShowVerticalScrollbarOnLeft_Default => false;

		public bool ShowVerticalScrollbarOnLeft
		{
			get { return Get(KEY_SHOW_VERTICAL_SCROLLBAR_ON_LEFT, ShowVerticalScrollbarOnLeft_Default); }
			set { Set(KEY_SHOW_VERTICAL_SCROLLBAR_ON_LEFT, value); }
		}

		public bool HorizontalMouseWheel_Default => DEFAULT_HORIZONTAL_MOUSE_WHEEL;

		public bool HorizontalMouseWheel
		{
			get { return Get(KEY_HORIZONTAL_MOUSE_WHEEL, DEFAULT_HORIZONTAL_MOUSE_WHEEL); }
			set { Set(KEY_HORIZONTAL_MOUSE_WHEEL, value); }
		}

		public bool LockPanningInFitWidth_Default => DEFAULT_LOCK_PANNING_IN_FIT_WIDTH;

		public bool LockPanningInFitWidth
		{
			get { return Get(KEY_LOCK_PANNING_IN_FIT_WIDTH, DEFAULT_LOCK_PANNING_IN_FIT_WIDTH); }
			set { Set(KEY_LOCK_PANNING_IN_FIT_WIDTH, value); }
		}

		
		public float MaximumZoom_Default => DEFAULT_MAXIMUM_ZOOM;

		public float MaximumZoom
		{
			get
			{
				// Returns the cached field without reading storage or MaximumZoom_Default.
				return s_fMaximumZoom;
			}
			set
			{
				// The field is set before storing, so the new limit applies in this process as
				// soon as the setter runs.
				s_fMaximumZoom = value;
				Set(KEY_MAXIMUM_ZOOM, value);
			}
		}

		// Specifies whether the zoom factor is reduced so that when a PDF is displayed in "Fit Width" mode,
		// the lower horizontal edge of the content never touching the bottom thumbnail's top edge.
		// This avoids the thumbnail border overlapping with PDF's black border.
		public bool AutomationTestAdjustZoomFit_Default => DEFAULT_AUTOMATION_TEST_ADJUST_ZOOM_FIT;

		public bool AutomationTestAdjustZoomFit
		{
			get { return Get(KEY_AUTOMATION_TEST_ADJUST_ZOOM_FIT, DEFAULT_AUTOMATION_TEST_ADJUST_ZOOM_FIT); }
			set { Set(KEY_AUTOMATION_TEST_ADJUST_ZOOM_FIT, value); }
		}

		public bool MouseCrosshairs_Default => false;

		public bool MouseCrosshairs
		{
			get { return Get(KEY_MOUSE_CROSSHAIRS, MouseCrosshairs_Default); }
			set { Set(KEY_MOUSE_CROSSHAIRS, value); }
		}

		public bool Mouse3D_Default => true;

		public bool Mouse3D
		{
			get { return Get(KEY_MOUSE3D, Mouse3D_Default); }
			set { Set(KEY_MOUSE3D, value); }
		}

		public bool AccessMenusViaKeyboardAccelerators_Default => false;

		/// <summary>
		/// Specify whether standard Windows keyboard accelerators (Alt+F, Alt+E, etc.) will work
		/// in the menus instead of the standard Revu key-sequences
		/// </summary>
		public bool AccessMenusViaKeyboardAccelerators
		{
			get { return Get(KEY_ACCESS_MENUS_VIA_KEYBOARD_ACCELERATORS, AccessMenusViaKeyboardAccelerators_Default); }
			set { Set(KEY_ACCESS_MENUS_VIA_KEYBOARD_ACCELERATORS, value); }
		}
		#endregion

		#region Presentation Preferences

		public bool PresentationLoopAfterLastPage_Default => false;

		public bool PresentationLoopAfterLastPage
		{
			get { return Get(KEY_PRESENTATION_LOOP_AFTER_LAST_PAGE, PresentationLoopAfterLastPage_Default); }
			set { Set(KEY_PRESENTATION_LOOP_AFTER_LAST_PAGE, value); }
		}

		public bool PresentationAutoAdvance_Default => false;

		public bool PresentationAutoAdvance
		{
			get { return Get(KEY_PRESENTATION_AUTO_ADVANCE, PresentationAutoAdvance_Default); }
			set { Set(KEY_PRESENTATION_AUTO_ADVANCE, value); }
		}

		public int PresentationAutoAdvanceTime_Default => 5;

		public int PresentationAutoAdvanceTime
		{
			// No range check is applied, so zero or negative times are stored and returned as
			// given.
			get { return Get(KEY_PRESENTATION_AUTO_ADVANCE_TIME, PresentationAutoAdvanceTime_Default); }
			set { Set(KEY_PRESENTATION_AUTO_ADVANCE_TIME, value); }
		}

		public int PresentationBackgroundColor_Default => -16777216;

		public int PresentationBackgroundColor
		{
			get { return Get(KEY_PRESENTATION_BACKGROUND_COLOR, PresentationBackgroundColor_Default); }
			set { Set(KEY_PRESENTATION_BACKGROUND_COLOR, value); }
		}

		public PresentationMouseEnum PresentationMouseCursor_Default => PresentationMouseEnum.DelayHide;

		public PresentationMouseEnum PresentationMouseCursor
		{
			get { return (PresentationMouseEnum)Get(KEY_PRESENTATION_MOUSE_CURSOR, (int)PresentationMouseEnum.DelayHide); }
			set { Set(KEY_PRESENTATION_MOUSE_CURSOR, (int)value); }
		}

		public PresentationTransitionEnum PresentationPageTransition_Default => PresentationTransitionEnum.None;

		public PresentationTransitionEnum PresentationPageTransition
		{
			get { return (PresentationTransitionEnum)Get(KEY_PRESENTATION_PAGE_TRANSITION, (int)PresentationTransitionEnum.None); }
			set { Set(KEY_PRESENTATION_PAGE_TRANSITION, (int)value); }
		}

		public PresentationDirectionEnum PresentationDirection_Default => PresentationDirectionEnum.Down;

		public PresentationDirectionEnum PresentationDirection
		{
			get { return (PresentationDirectionEnum)Get(KEY_PRESENTATION_DIRECTION, (int)PresentationDirectionEnum.Down); }
			set { Set(KEY_PRESENTATION_DIRECTION, (int)value); }
		}

		#endregion Presentation

		#region Render Preferences
		public int ApplyBooleanOperation_Default => 1;

        public int ApplyBooleanOperation
        {
	        get
	        {
		        // Returns the cached field; storage is only written by the setter.
		        return s_iApplyBooleanOperation;
	        }
	        set
	        {
		        // The cached field is updated before storing, so the getter reflects the change at
		        // once.
		        s_iApplyBooleanOperation = value;
		        Set(KEY_APPLY_BOOLEAN_OPERATION, value);
			}
        }



		public RenderingEngine2D RenderEngine_Default => RenderingEngine2D.SkiaGpu;

		public RenderingEngine2D RenderEngine
		{
			get
			{
				// Returns the cached engine; RenderEngine_Default is not consulted here.
				return s_iRenderEngine;
			}
			set
			{
				s_iRenderEngine = value;
				// The enum is stored as its integer value, while the cached field keeps the enum
				// itself.
				Set(KEY_RENDER_ENGINE, (int)value);
			}
		}

		/// <summary>
		/// True for both SkiaGpu and Skia. It reads the cached field, so it follows the last value
		/// assigned through RenderEngine.
		/// </summary>
		public bool RenderEngineIsSKia => s_iRenderEngine == RenderingEngine2D.SkiaGpu || s_iRenderEngine == RenderingEngine2D.Skia;

		public int RenderStyle_Default => 1;

		public int RenderStyle
		{
			// Reads and writes follow the same pattern as the other render settings: the field is
			// updated first, then stored.
			get { return s_iRenderStyle; }
			set { s_iRenderStyle = value; Set(KEY_RENDER_STYLE, value); }
		}

		public int RenderRate_Default => 2;

		public int RenderRate
		{
			// Always returns 2, whatever is stored under KEY_RENDER_RATE.
			get { return 2; }
			// The assigned value is ignored and 2 is written, so RenderRate stays 2 whatever
			// callers pass.
			set { Set(KEY_RENDER_RATE, 2); }
		}

		public bool BlendModes_Default => true;

		public bool BlendModes
		{
			get { return s_bBlendModes; }
			set { s_bBlendModes = value; Set(KEY_BLENDMODES, value); }
		}

		public bool FillAntialiasing_Default => true;
		public bool FillAntialiasing
		{
			get { return s_bFillAntialias; }
			set { s_bFillAntialias = value; Set(KEY_FILLANTIALIAS, value); }
		}

		/// <summary>
		/// Gets the default value for whether to render a zoomed blur preview when panning
		/// </summary>
		public bool EnableRenderPreviewWhenPanning_Default => true;

		/// <summary>
		/// Gets/sets whether to render a zoomed blur preview when panning
		/// </summary>
		public bool EnableRenderPreviewWhenPanning
		{
			get { return s_bEnableRenderPreviewWhenPanning; }
			set { s_bEnableRenderPreviewWhenPanning = value; Set(KEY_ENABLE_RENDER_PREVIEW_WHEN_PANNING, value); }
		}

		public bool EnhanceThinLines_Default => true;
		public bool EnhanceThinLines
		{
			get { return s_bEnhanceThinLines; }
			set { s_bEnhanceThinLines = value; Set(KEY_ENHANCE_THIN_LINES, value); }
		}

		public bool CMYKColorCalibration_Default => true;
		public bool CMYKColorCalibration
		{
			get { return s_bCMYKColorCalibration; }
			set { s_bCMYKColorCalibration = value; Set(KEY_CMYK_COLOR_CALIBRATION, value); }
		}

		public int PageDimPercent_Default => 40;

		public int PageDimPercent
		{
			// The fallback literal 40 must be kept equal to PageDimPercent_Default. This getter
			// reads storage and does not refresh the cached fraction or byte.
			get { return Get(KEY_PAGEDIMMER, 40); }
			set
			{
				// keep in synch w/ s_PreviewDimFraction 
				s_fPageDimFraction = (float)value / 100.0f;
				// The cast truncates, so the byte is the fraction scaled to 0..255 and rounded
				// down. For example, 40 gives 0.4 * 255 = 102, 50 gives 127.5 and stores 127, and
				// 100 gives 255. This setter is where both the fraction and the byte are
				// recomputed from the percent.
				s_iPageDimByte = (Byte)(s_fPageDimFraction * 255.0f);

				// The cached fraction and byte are updated before the percent is stored, so
				// PageDimFraction and PageDimByte reflect the new value as soon as this setter
				// runs.
				Set(KEY_PAGEDIMMER, value);
			}
		}

		public Byte PageDimByte => s_iPageDimByte;

		public float PageDimFraction => s_fPageDimFraction;

		public int PrintingMaxDPI_Default => 300;

		public int PrintingMaxDPI
		{
			get
			{
				// Returns the cached field. The setter applies no range check, so zero or negative
				// DPI values are stored as given.
				return s_iPrintingDPI;
			}
			set
			{
				s_iPrintingDPI = value;
				Set(KEY_PRINTING_DPI, value);
			}
		}

		public float Resolution_Default => 0f;

		public float Resolution
		{
			get
			{
				// Returns the cached field without applying Resolution_Default.
				return s_fResolution;
			}
			set
			{
				s_fResolution = value;
				Set(KEY_RESOLUTION, value);
			}
		}

		public bool LineWeightsOn_Default => true;
		public bool LineWeightsOn
		{
			get { return s_bRenderLineWeightsOn; }
			set { s_bRenderLineWeightsOn = value; Set(KEY_RENDER_LINE_WEIGHTS_ON, value); }
		}

		// Invert-view preferences

		public bool InvertColors_Default => false;
		public bool InvertColors
		{
			get { return s_bRenderInvertColors; }
			// The field is updated before storing, so rendering code reading InvertColors sees the
			// change at once.
			set { s_bRenderInvertColors = value; Set(KEY_RENDER_INVERT_COLORS, value); }
		}

		public int InvertBackgroundColor_Default => DEFAULT_RENDER_INVERT_BACKGROUND_COLOR;
		public int InvertBackgroundColor
		{
			get { return s_bRenderInvertBackgroundColor; }
			set { s_bRenderInvertBackgroundColor = value; Set(KEY_RENDER_INVERT_BACKGROUND_COLOR, value); }
		}

		public bool InvertPhotographs_Default => false;
		public bool InvertPhotographs
		{
			get { return s_bRenderInvertPhotographs; }
			set { s_bRenderInvertPhotographs = value; Set(KEY_RENDER_INVERT_PHOTOGRAPHS, value); }
		}

		/// <summary>
		/// This property is read-only: it returns a field and has no stored key.
		/// </summary>
		public long PageManagerTimeout { get { return _pageMangerTimeout; } }

		#endregion

		#region Tool Preferences

		/// <summary>
		/// Gets/sets whether the Measurement Display is collapsed
		/// </summary>
		public bool CanvasMeasurementDisplayCollapsed
		{
			// Reads the cached field. The setter updates the field first and then stores the
			// value.
			get {return s_bMeasurementDisplayCollapsed;}
			set
			{
				s_bMeasurementDisplayCollapsed = value;
				Set(KEY_CANVAS_MEASUREMENT_DISPLAY_COLLAPSED, value);
			}
		}

		#endregion

		#region PDF/A

		/// <summary>
		/// Gets the default value for whether the PDF/A string in Revu will be locked irremovable to save space for the 
		/// documentation link
		/// </summary>
		public bool PDFALockReadonly_Default => true;

		/// <summary>
		/// Gets/sets whether the PDF/A string in Revu will be locked irremovable to save space for the documentation link
		/// </summary>
		public bool PDFALockReadonly
		{
			get { return Get(KEY_PDFA_LOCK_READONLY, PDFALockReadonly_Default); }
			set { Set(KEY_PDFA_LOCK_READONLY, value); }
		}

		/// <summary>
		/// Gets the default value for the PDF/A export format enum
		/// </summary>
		public int PDFAFormat_Default => (int)PdfaOptionsPreferences.ExportFormatEnum.PdfA_1a;

		/// <summary>
		/// Gets/sets the PDF/A export format enum
		/// </summary>
		public int PDFAFormat
		{
			// PDF/A options are exposed as int rather than as the enum type. Callers cast to the
			// matching PdfaOptionsPreferences enum, and no range check is applied on read or
			// write.
			get { return Get(KEY_PDFA_FORMAT, (int)PdfaOptionsPreferences.ExportFormatEnum.PdfA_1a); }
			set { Set(KEY_PDFA_FORMAT, value); }
		}

		/// <summary>
		/// Gets the default value for the PDF/A unsuported annotations option enum
		/// </summary>
		public int PDFAUnsuportedAnnotations_Default => (int)PdfaOptionsPreferences.UnsupportedAnnotationsEnum.Ignore;

		/// <summary>
		/// Gets/sets the PDF/A unsuported annotations option enum
		/// </summary>
		public int PDFAUnsuportedAnnotations
		{
			get { return Get(KEY_PDFA_UNSUPORTED_ANNOTATIONS, (int)PdfaOptionsPreferences.UnsupportedAnnotationsEnum.Ignore); }
			set { Set(KEY_PDFA_UNSUPORTED_ANNOTATIONS, value); }
		}

		/// <summary>
		/// Gets the default value for the PDF/A 3D content option enum
		/// </summary>
		public int PDFA3DContent_Default => (int)PdfaOptionsPreferences.Content3DEnum.TransformTo2Dimage;

		/// <summary>
		/// Gets/sets the PDF/A 3D content option enum
		/// </summary>
		public int PDFA3DContent
		{
			get { return Get(KEY_PDFA_3D_CONTENT, (int)PdfaOptionsPreferences.Content3DEnum.TransformTo2Dimage); }
			set { Set(KEY_PDFA_3D_CONTENT, value); }
		}

		/// <summary>
		/// Gets the default value for the PDF/A transparence option enum
		/// </summary>
		public int PDFATransparence_Default => (int)PdfaOptionsPreferences.TransparenceEnum.Ignore;

		/// <summary>
		/// Gets/sets the PDF/A transparence option enum
		/// </summary>
		public int PDFATransparence
		{
			get { return Get(KEY_PDFA_TRANSPARENCE, (int)(int)PdfaOptionsPreferences.TransparenceEnum.Ignore); }
			set { Set(KEY_PDFA_TRANSPARENCE, value); }
		}

		/// <summary>
		/// Gets the default value for the PDF/A embedded files option enum
		/// </summary>
		public int PDFAEmbeddedFiles_Default => (int)PdfaOptionsPreferences.EmbeddedFilesEnum.Ignore;
		
		/// <summary>
		/// Gets/sets the PDF/A embedded files option enum
		/// </summary>
		public int PDFAEmbeddedFiles
		{
			get { return Get(KEY_PDFA_EMBEDDED_FILES, (int)PdfaOptionsPreferences.EmbeddedFilesEnum.Ignore); }
			set { Set(KEY_PDFA_EMBEDDED_FILES, value); }
		}
		#endregion PDF/A

		#region 3D Preferences

		/// <summary>
		/// Only a default is given here; no matching property reads or writes a key for it.
		/// </summary>
		public bool Annotation3DRenderingEnabled_Default => true;

		#endregion
	}
}
