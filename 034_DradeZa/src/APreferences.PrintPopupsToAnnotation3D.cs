/*
 * Exposes a block of user preferences as typed properties, most of them paired with a companion
 * ending in _Default that returns the value the setting starts from. Most settings read and write
 * directly through Get and Set with a key constant and a fallback, and that fallback is usually
 * the same value the companion returns. Enum settings are stored as their int value and cast back
 * on read. A second group keeps its current value in an s_-prefixed field: the getter returns the
 * field, and the setter assigns the field and then persists through Set. A few setters also derive
 * extra cached values, or notify listeners through the SynchronizeViewsUpdated event or the
 * OnReusePropertiesChanged callback.
 */
namespace DradeZa
{
    using Mirilix.Core.Graphics;
    using Mirilix.Core.Utilities.Eventing.Weak;
    using Mirilix.Types.Core.Interfaces;
    using System;

    public partial class APreferences : WeakPropertyChangedNotifier, IFlagSettings, IBatchSignSettings, IDimmerSettings, IAnnotationSettings, System.ComponentModel.INotifyPropertyChanged, Mirilix.Types.Core.Interfaces.ICompareReportSettings, Mirilix.Types.Core.Interfaces.IMeasurementSettings, IStudioSettings
    {
        /// <summary>
        /// Raised by the SynchronizeViews setter on every assignment, including one that leaves the
        /// value unchanged; the sender is this preferences object and the arguments carry no data,
        /// so handlers must read SynchronizeViews themselves to learn the new state.
        /// </summary>
        public event EventHandler SynchronizeViewsUpdated;

        /// <summary>
        /// Companion default for PrintPopups; the same literal true is passed again as the getter's
        /// fallback, so the two must be changed together or the reported default and the fallback
        /// will disagree.
        /// </summary>
        public bool PrintPopups_Default
        {
            get { return true; }
        }

        /// <summary>
        /// True to include the opaque popup content in the printed output.
        /// </summary>
        public bool PrintPopups
        {
            // The fallback handed to Get is written out here rather than read from
            // PrintPopups_Default, which is why the two literals have to be kept in step by hand.
            get { return Get(KEY_MARKUP_PRINT_POPUPS, true); }
            set { Set(KEY_MARKUP_PRINT_POPUPS, value); }
        }

        public int PrintPopupOpacity_Default
        {
            // Shares its constant with the getter below, so changing
            // DEFAULT_MARKUP_PRINT_POPUP_OPACITY moves the reported default and the fallback
            // together.
            get { return DEFAULT_MARKUP_PRINT_POPUP_OPACITY; }
        }

        /// <summary>
        /// The opacity of the popup content when printed.
        /// </summary>
        public int PrintPopupsOpacity
        {
            // Neither accessor bounds the opacity: any int given to the setter goes to Set
            // unchanged and comes back through Get as is.
            get { return Get(KEY_MARKUP_PRINT_POPUP_OPACITY, DEFAULT_MARKUP_PRINT_POPUP_OPACITY); }
            set { Set(KEY_MARKUP_PRINT_POPUP_OPACITY, value); }
        }

        /// <summary>
        /// The members take the implicit values 0 and 1, and those ints are what the
        /// DragBehaviorForShapes setter persists, so reordering or inserting members would change
        /// what already saved values mean.
        /// </summary>
        public enum DragBehaviorForShapesEnum { DragRectangle, RubberBand};
        public DragBehaviorForShapesEnum DragBehaviorForShapes_Default { get { return DragBehaviorForShapesEnum.DragRectangle; } }

        /// <summary>
        /// Sets the default drag behavior for shape markups.
        /// RubberBand: After the initial point is placed, the mouse can be released and the other dimensions will follow the movement of the mouse. A second left-click sets down the final shape.
        /// DragRectangle: The drag creates a bounding rectangle for the shape, and the shape is placed when the mouse is released.
        /// </summary>
        public DragBehaviorForShapesEnum DragBehaviorForShapes
        {
            // The enum round-trips as an int: the fallback is DragRectangle cast to 0, and the int
            // read back is cast to the enum without a check, so a stored int other than 0 or 1
            // yields an unnamed enum value rather than an exception.
            get { return  (DragBehaviorForShapesEnum) Get(KEY_MARKUP_DRAG_BEHAVIOR_FOR_SHAPES, (int)DragBehaviorForShapesEnum.DragRectangle); }
            set { Set(KEY_MARKUP_DRAG_BEHAVIOR_FOR_SHAPES, (int)value); }
        }

        public string DefaultStateModel_Default
        {
            get { return DEFAULT_MARKUP_DEFAULT_STATE_MODEL; }
        }

        /// <summary>
        /// Used with the non-MicroStation states.
        /// </summary>
        public string DefaultStateModel
        {
            // The string goes to Set exactly as given, with no trimming or null check in this
            // setter.
            get { return Get(KEY_MARKUP_DEFAULT_STATE_MODEL, DEFAULT_MARKUP_DEFAULT_STATE_MODEL); }
            set { Set(KEY_MARKUP_DEFAULT_STATE_MODEL, value); }
        }

        public bool MarkupRetainLayerInfoOnCopy_Default
        {
            get { return true; }
        }

        /// <summary>
        /// True to preserve locked and hidden layer information on copied annotations
        /// </summary>
        public bool MarkupRetainLayerInfoOnCopy
        {
            // Reads and writes the flag under its own key; the fallback true mirrors
            // MarkupRetainLayerInfoOnCopy_Default.
            get { return Get(KEY_MARKUP_RETAIN_LAYER_INFO_ON_COPY, true); }
            set { Set(KEY_MARKUP_RETAIN_LAYER_INFO_ON_COPY, value); }
        }

        public bool MarkupExportExcludeFilteredMarkups_Default
        {
            get { return false; }
        }

        /// <summary>
        /// Exclude filtered markups in the Markups tab when exporting.
        /// </summary>
        public bool MarkupExportExcludeFilteredMarkups
        {
            // The key constant carries a MARKUPTAB prefix rather than MARKUP, so a search for the
            // markup keys must include both spellings.
            get { return Get(KEY_MARKUPTAB_EXPORT_EXCLUDE_FILTERED_MARKUPS, false); }
            set { Set(KEY_MARKUPTAB_EXPORT_EXCLUDE_FILTERED_MARKUPS, value); }
        }

        public bool MarkupGroupColumnsFromDominant_Default
        {
            get { return false; }
        }

        /// <summary>
        /// Use the dominant markup in a group for the list grid.
        /// </summary>
        public bool MarkupGroupColumnsFromDominant
        {
            get { return Get(KEY_MARKUPTAB_GROUP_COLUMNS_FROM_DOMINANT, false); }
            set { Set(KEY_MARKUPTAB_GROUP_COLUMNS_FROM_DOMINANT, value); }
        }

        public bool SplitCountBySpace_Default
        {
            get { return true; }
        }

        /// <summary>
        /// If true, split count annotations on a measurement line when the line is split by a line break or during add instance.
        /// </summary>
        public bool SplitCountBySpace
        {
            // Fallback true here mirrors SplitCountBySpace_Default and must be updated alongside
            // it.
            get { return Get(KEY_SPLIT_COUNT_BY_SPACE, true); }
            set { Set(KEY_SPLIT_COUNT_BY_SPACE, value); }
        }

        public bool ReuseMeasurementProperties_Default
        {
            get { return false; }
        }

        /// <summary>
        /// Unlike the Get-backed settings above, this getter returns the cached field, so the value
        /// seen is whatever that field holds and the stored key is not re-read on access.
        /// </summary>
        public bool ReuseMeasurementProperties
        {
            get { return s_bReuseMeasurementProperties; }
            set
            {
                // The change guard means assigning the value already held does nothing at all: no
                // store write and no callback. Example: with the field false, assigning true
                // updates the field, persists true and invokes the callback with true; assigning
                // true again skips all three steps.
                if (s_bReuseMeasurementProperties != value)
                {
                    // The field is updated before the callback runs, so a handler that reads
                    // ReuseMeasurementProperties during the callback already sees the new value.
                    s_bReuseMeasurementProperties = value;
                    Set(KEY_REUSE_MEASUREMENT_PROPERTIES, value);
                    // The null check skips the call when nothing is attached; the new value is
                    // handed to the callback directly instead of being read back.
                    if (OnReusePropertiesChanged != null) OnReusePropertiesChanged(value);
                }
                
            }
        }

        public bool MarkupAlwaysShowReplyIndicator_Default
        {
            get { return true; }
        }

        /// <summary>
        /// If True Markuptools control the visibility of the ReplyIndicator (Controll are for example: Measurementsystem)
        /// </summary>
        public bool MarkupAlwaysShowReplyIndicator
        {
            // Same cached-field pattern with a change guard as ReuseMeasurementProperties, but
            // this setter persists before updating the field and raises no notification.
            get { return s_bMarkupAlwaysShowReplyIndicator; }
            set
            {
                if (s_bMarkupAlwaysShowReplyIndicator != value)
                {
                    // Set runs before the field changes, so code reached from inside Set that
                    // reads this property would still see the old value.
                    Set(KEY_MARKUP_ALWAYS_SHOW_REPLY_INDICATOR, value);
                    s_bMarkupAlwaysShowReplyIndicator = value;
                }
            }
        }

        public bool SketchToScaleRelativeRotationInput_Default
        {
            get { return false; }
        }

        /// <summary>
        /// Whether the rotation input box in SketchToScale should use relative or absolute coordinates.
        /// </summary>
        public bool SketchToScaleRelativeRotationInput
        {
            // Default false, matching SketchToScaleRelativeRotationInput_Default; the key uses a
            // SKETCHTAB prefix.
            get { return Get(KEY_SKETCHTAB_RELATIVE_ROTATION_INPUT, false); }
            set { Set(KEY_SKETCHTAB_RELATIVE_ROTATION_INPUT, value); }
        }

        public bool SketchToScaleDefaultEllipseMode_Default
        {
            get { return false; }
        }

        /// <summary>
        /// True to default to being in rotated ellipse mode in SketchToScale.
        /// </summary>
        public bool SketchToScaleDefaultEllipseMode
        {
            get { return Get(KEY_SKETCHTAB_DEFAULT_ELLIPSE_MODE, false); }
            set { Set(KEY_SKETCHTAB_DEFAULT_ELLIPSE_MODE, value); }
        }

        /// <summary>
        /// Zoom and Scroll take the implicit values 0 and 1; both mouse-wheel properties below
        /// persist these ints, so member order fixes the meaning of saved values.
        /// </summary>
        public enum MouseWheelZoomEnum { Zoom, Scroll }

        public MouseWheelZoomEnum MouseWheelZoomSingle_Default
        {
            get { return MouseWheelZoomEnum.Zoom; }
        }

        /// <summary>
        /// How the mouse wheel control in the document works when in single page mode
        /// </summary>
        public MouseWheelZoomEnum MouseWheelZoomSingle
        {
            // The stored int, falling back to Zoom, is passed to Limit together with the Scroll
            // and Zoom ints before the result is cast back to the enum; the setter stores the raw
            // int with no such step.
            get { return (MouseWheelZoomEnum)(Limit(Get(KEY_MOUSEWHEEL_ZOOMSINGLE, (int)MouseWheelZoomEnum.Zoom), (int)MouseWheelZoomEnum.Scroll, (int)MouseWheelZoomEnum.Zoom)); }
            set { Set(KEY_MOUSEWHEEL_ZOOMSINGLE, (int)value); }
        }

        public MouseWheelZoomEnum MouseWheelZoomContinuous_Default
        {
            get { return MouseWheelZoomEnum.Scroll; }
        }

        /// <summary>
        /// How the mouse wheel control in the document works when in continuous mode
        /// </summary>
        public MouseWheelZoomEnum MouseWheelZoomContinuous
        {
            // Same shape as MouseWheelZoomSingle, except that Scroll is both the fallback and each
            // of the two further arguments passed to Limit.
            get { return (MouseWheelZoomEnum)(Limit(Get(KEY_MOUSEWHEEL_ZOOMCONTINUOUS, (int)MouseWheelZoomEnum.Scroll), (int)MouseWheelZoomEnum.Scroll, (int)MouseWheelZoomEnum.Scroll)); }
            set { Set(KEY_MOUSEWHEEL_ZOOMCONTINUOUS, (int)value); }
        }

        /// <summary>
        /// Companion default for the older bool form of the single-page wheel setting, kept apart
        /// from the enum-based MouseWheelZoomSingle.
        /// </summary>
        public bool MouseWheelZoomSingle_old_Default { get { return true; } }

        /// <summary>
        /// Read-only: there is no setter, and it reads its own key, holding a bool rather than the
        /// int the enum version stores.
        /// </summary>
        public bool MouseWheelZoomSingle_old
        {
            get { return Get(KEY_MOUSEWHEEL_ZOOMSINGLE_OLD, true); }
        }

        public bool MouseWheelZoomContinuous_old_Default { get { return false; } }

        /// <summary>
        /// Also read-only, under a key separate from MouseWheelZoomContinuous; its fallback false
        /// matches the companion default just above.
        /// </summary>
        public bool MouseWheelZoomContinuous_old
        {
            get { return Get(KEY_MOUSEWHEEL_ZOOMCONTINUOUS_OLD, false); }
        }

        public bool MouseWheelInvert_Default
        {
            get { return false; }
        }

        /// <summary>
        /// Invert which direction the scroll wheel rotating causes the view to go.
        /// </summary>
        public bool MouseWheelInvert
        {
            // Inversion is a plain flag; this code does not apply it to any scroll direction
            // itself.
            get { return Get(KEY_MOUSEWHEEL_INVERTMOUSEWHEEL, false); }
            set { Set(KEY_MOUSEWHEEL_INVERTMOUSEWHEEL, value); }
        }

        public int MouseWheelSensitivity_Default
        {
            // The sensitivity 4 is written twice, here and as the getter's fallback, so both
            // literals must change together.
            get { return 4; }
        }

        /// <summary>
        /// How sensitive the mouse wheel is when used to execute actions like zooming in the document pane.  
        /// </summary>
        public int MouseWheelSensitivity
        {
            // No bound is applied in either direction; any int assigned is persisted and returned
            // as is.
            get { return Get(KEY_MOUSEWHEEL_SENSITIVITY, 4); }
            set { Set(KEY_MOUSEWHEEL_SENSITIVITY, value); }
        }


        public bool SynchronizeViews_Default
        {
            get { return false; }
        }

        /// <summary>
        /// Synchronize the view across all open sessions of the same document
        /// </summary>
        public bool SynchronizeViews
        {
            // Reads through Get on each access, while the setter also raises
            // SynchronizeViewsUpdated.
            get { return Get(KEY_SYNCHRONIZE_VIEWS, false); }
            set
            {
                // Persisting comes first, so the event only fires once Set has been called with
                // the new value.
                Set(KEY_SYNCHRONIZE_VIEWS, value);
                // The null check skips raising when nothing is subscribed; there is no change
                // guard, so assigning the current value still notifies every handler.
                if (SynchronizeViewsUpdated != null) SynchronizeViewsUpdated(this, new EventArgs());
            }
        }

        /// <summary>
        /// Explicit values 0 and 1 pin the persisted ints, so reordering these members would not
        /// change the meaning of stored settings.
        /// </summary>
        public enum SynchronizeViewsModeEnum { Document = 0, SupportedPages = 1 }
        public SynchronizeViewsModeEnum SynchronizeViewsMode_Default { get { return SynchronizeViewsModeEnum.Document; } }

        public SynchronizeViewsModeEnum SynchronizeViewsMode
        {
            // The stored int is cast back without validation; the fallback is Document, which is
            // 0.
            get { return (SynchronizeViewsModeEnum)Get(KEY_SYNCHRONIZE_VIEWS_MODE, (int)SynchronizeViewsModeEnum.Document); }
            set { Set(KEY_SYNCHRONIZE_VIEWS_MODE, (int)value); }
        }

       
        public bool HorizontalScrollbar_Default
        {
            get { return false; }
        }

        /// <summary>
        /// True to show the horizontal scrollbar on the document
        /// </summary>
        public bool HorizontalScrollbar
        {
            get { return Get(KEY_HORIZONTAL_SCROLLBAR, false); }
            set { Set(KEY_HORIZONTAL_SCROLLBAR, value); }
        }

        /// <summary>
        /// Unlike the horizontal scrollbar, the vertical one defaults to shown; the getter's
        /// fallback true matches.
        /// </summary>
        public bool VerticalScrollbar_Default { get { return true; } }

        /// <summary>
        /// True to show the vertical scrollbar on the document
        /// </summary>
        public bool VerticalScrollbar
        {
            get { return Get(KEY_VERTICAL_SCROLLBAR, true); }
            set { Set(KEY_VERTICAL_SCROLLBAR, value); }
        }

        public bool ShowVerticalScrollbarOnLeft_Default { get { return false; } }

        public bool ShowVerticalScrollbarOnLeft
        {
            // Only the side is stored here; whether the vertical scrollbar shows at all is the
            // separate VerticalScrollbar setting.
            get { return Get(KEY_SHOW_VERTICAL_SCROLLBAR_ON_LEFT, false); }
            set { Set(KEY_SHOW_VERTICAL_SCROLLBAR_ON_LEFT, value); }
        }

        public bool HorizontalMouseWheel_Default { get { return DEFAULT_HORIZONTAL_MOUSE_WHEEL; } }

        /// <summary>
        /// True to use the mouse wheel to scroll horizontally instead of vertically.  The ALT or SHIFT modifier key does the inverse for a one-time toggle.
        /// </summary>
        public bool HorizontalMouseWheel
        {
            // Fallback and companion default both come from DEFAULT_HORIZONTAL_MOUSE_WHEEL, so
            // that constant alone decides the starting value.
            get { return Get(KEY_HORIZONTAL_MOUSE_WHEEL, DEFAULT_HORIZONTAL_MOUSE_WHEEL); }
            set { Set(KEY_HORIZONTAL_MOUSE_WHEEL, value); }
        }

        public bool LockPanningInFitWidth_Default { get { return DEFAULT_LOCK_PANNING_IN_FIT_WIDTH; } }

        /// <summary>
        /// Determines whether or not the panning should be locked in fit width
        /// </summary>
        public bool LockPanningInFitWidth
        {
            // Shares DEFAULT_LOCK_PANNING_IN_FIT_WIDTH with LockPanningInFitWidth_Default, keeping
            // the two in step.
            get { return Get(KEY_LOCK_PANNING_IN_FIT_WIDTH, DEFAULT_LOCK_PANNING_IN_FIT_WIDTH); }
            set { Set(KEY_LOCK_PANNING_IN_FIT_WIDTH, value); }
        }

        public float MaximumZoom_Default { get { return DEFAULT_MAXIMUM_ZOOM; } }

        /// <summary>
        /// The largest zoom level results can be created at on document 
        /// </summary>
        public float MaximumZoom
        {
            // Returns the cached float field rather than reading the key, so the value is whatever
            // the field currently holds.
            get { return s_fMaximumZoom; }
            set
            {
                // No clamping or check is done here: the field takes the value first and the same
                // float is then persisted, with no change guard.
                s_fMaximumZoom = value;
                Set(KEY_MAXIMUM_ZOOM, value);
            }
        }

        public bool MouseCrosshairs_Default { get { return false; } }

        /// <summary>
        /// True to show crosshair lines extended all the way across the page when the mouse is hovering over the page.
        /// </summary>
        public bool MouseCrosshairs
        {
            get { return Get(KEY_MOUSE_CROSSHAIRS, false); }
            set { Set(KEY_MOUSE_CROSSHAIRS, value); }
        }

        public bool Mouse3D_Default { get { return true; } }

        /// <summary>
        /// True to enable 3D devices to be used to pan zoom and rotate
        /// </summary>
        public bool Mouse3D
        {
            // Defaults to true, matching Mouse3D_Default.
            get { return Get(KEY_MOUSE3D, true); }
            set { Set(KEY_MOUSE3D, value); }
        }

        public bool AccessMenusViaKeyboardAccelerators_Default { get { return false; } }

        public bool AccessMenusViaKeyboardAccelerators
        {
            // Plain flag read through Get with fallback false; it has no summary of its own.
            get { return Get(KEY_ACCESS_MENUS_VIA_KEYBOARD_ACCELERATORS, false); }
            set { Set(KEY_ACCESS_MENUS_VIA_KEYBOARD_ACCELERATORS, value); }
        }

        public bool PresentationLoopAfterLastPage_Default { get { return false; } }

        /// <summary>
        /// True to loop back to the first page after hitting the last page
        /// </summary>
        public bool PresentationLoopAfterLastPage
        {
            get { return Get(KEY_PRESENTATION_LOOP_AFTER_LAST_PAGE, false); }
            set { Set(KEY_PRESENTATION_LOOP_AFTER_LAST_PAGE, value); }
        }

        public bool PresentationAutoAdvance_Default { get { return false; } }

        /// <summary>
        /// True to automatically advance the presentation
        /// </summary>
        public bool PresentationAutoAdvance
        {
            // Auto-advance is a flag only; the wait between pages is stored separately in
            // PresentationAutoAdvanceTime.
            get { return Get(KEY_PRESENTATION_AUTO_ADVANCE, false); }
            set { Set(KEY_PRESENTATION_AUTO_ADVANCE, value); }
        }

        public int PresentationAutoAdvanceTime_Default { get { return 5; } }

        /// <summary>
        /// The amount of time to wait between automatically advancing
        /// </summary>
        public int PresentationAutoAdvanceTime
        {
            // The value 5 appears both here and in PresentationAutoAdvanceTime_Default, and any
            // int is accepted with no range check.
            get { return Get(KEY_PRESENTATION_AUTO_ADVANCE_TIME, 5); }
            set { Set(KEY_PRESENTATION_AUTO_ADVANCE_TIME, value); }
        }

        /// <summary>
        /// 0xFF000000 is a uint literal above int.MaxValue, so converting it to int in a constant
        /// expression needs unchecked to compile; the bits are kept unchanged and the resulting int
        /// is -16777216.
        /// </summary>
        public int PresentationBackgroundColor_Default { get { return unchecked((int)0xFF000000); } }

        /// <summary>
        /// The background color of the presentation
        /// </summary>
        public int PresentationBackgroundColor
        {
            // The same unchecked literal is repeated as the fallback, so a change to the default
            // must be made in both places.
            get { return Get(KEY_PRESENTATION_BACKGROUND_COLOR, unchecked((int)0xFF000000)); }
            set { Set(KEY_PRESENTATION_BACKGROUND_COLOR, value); }
        }

        /// <summary>
        /// Show, Hide and DelayHide take the implicit values 0, 1 and 2; the cursor setting
        /// persists these ints, so the default DelayHide is stored as 2.
        /// </summary>
        public enum PresentationMouseEnum { Show, Hide, DelayHide }

        public PresentationMouseEnum PresentationMouseCursor_Default { get { return PresentationMouseEnum.DelayHide; } }

        public PresentationMouseEnum PresentationMouseCursor
        {
            // The stored int is cast back to PresentationMouseEnum without validation.
            get { return (PresentationMouseEnum)(Get(KEY_PRESENTATION_MOUSE_CURSOR, (int)PresentationMouseEnum.DelayHide)); }
            set { Set(KEY_PRESENTATION_MOUSE_CURSOR, (int)value); }
        }

        /// <summary>
        /// None is 0 and Dissolve is 1, and these are the ints persisted by
        /// PresentationPageTransition.
        /// </summary>
        public enum PresentationTransitionEnum { None, Dissolve }

        public PresentationTransitionEnum PresentationPageTransition_Default { get { return APreferences.PresentationTransitionEnum.None; } }

        public PresentationTransitionEnum PresentationPageTransition
        {
            get { return (PresentationTransitionEnum)(Get(KEY_PRESENTATION_PAGE_TRANSITION, (int)PresentationTransitionEnum.None)); }
            set { Set(KEY_PRESENTATION_PAGE_TRANSITION, (int)value); }
        }

        /// <summary>
        /// Down is 0 and Up is 1; PresentationDirection stores these ints, so member order must
        /// stay fixed.
        /// </summary>
        public enum PresentationDirectionEnum { Down, Up }

        public PresentationDirectionEnum    PresentationDirection_Default { get { return APreferences.PresentationDirectionEnum.Down; } }

        public PresentationDirectionEnum PresentationDirection
        {
            get { return (PresentationDirectionEnum)(Get(KEY_PRESENTATION_DIRECTION, (int)PresentationDirectionEnum.Down)); }
            set { Set(KEY_PRESENTATION_DIRECTION, (int)value); }
        }

        public int ApplyBooleanOperation_Default
        {
            get { return 1; }
        }

        /// <summary>
        /// Cached int setting: the getter returns the field, and the setter assigns the field and
        /// persists the same int with no range check.
        /// </summary>
        public int ApplyBooleanOperation
        {
            get { return s_iApplyBooleanOperation; }
            set
            {
                s_iApplyBooleanOperation = value;
                Set(KEY_APPLY_BOOLEAN_OPERATION, value);
            }

        }

        public RenderingEngine2D RenderEngine_Default
        {
            get { return APreferences.RenderingEngine2D.SkiaGpu; }
        }

        /// <summary>
        /// The field holds the enum itself, while the store receives its int value; the getter
        /// never reads the key.
        /// </summary>
        public RenderingEngine2D RenderEngine
        {
            get
            {
                return s_iRenderEngine;
            }

            set
            {
                s_iRenderEngine = value;
                // Persisted as an int, so the RenderingEngine2D member values decide what is
                // saved.
                Set(KEY_RENDER_ENGINE, (int)value);
            }
        }

        /// <summary>
        /// True for either of the two Skia members and false for every other RenderingEngine2D
        /// value. Example: after RenderEngine is set to Skia, this returns true; it reads the
        /// cached field, so it follows the field rather than the stored key.
        /// </summary>
        public bool RenderEngineIsSKia
        {
            get
            {
                return (s_iRenderEngine == APreferences.RenderingEngine2D.SkiaGpu || s_iRenderEngine == APreferences.RenderingEngine2D.Skia);
            }
        }

        public int RenderStyle_Default
        {
            get { return 1; }
        }

        /// <summary>
        /// Cached int setting like ApplyBooleanOperation; RenderStyle_Default returns 1.
        /// </summary>
        public int RenderStyle
        {
            get { return s_iRenderStyle; }
            set
            {
                s_iRenderStyle = value;
                Set(KEY_RENDER_STYLE, value);
            }
        }

        public int RenderRate_Default
        {
            get { return 2; }
        }

        public int RenderRate
        {
            get { return 2; }
            set
            {
                Set(KEY_RENDER_RATE, 2);
            }
        }

        public bool BlendModes_Default
        {
            get { return true; }
        }

        /// <summary>
        /// Like the other cached-field settings here, this setter has no change guard: every
        /// assignment updates the field and calls Set, even when the value is the same.
        /// </summary>
        public bool BlendModes
        {
            get { return s_bBlendModes; }
            set
            {
                s_bBlendModes = value;
                Set(KEY_BLENDMODES, value);
            }
        }

        public bool FillAntialiasing_Default
        {
            get { return true; }
        }

        public bool FillAntialiasing
        {
            // The field and key names shorten the property name to FillAntialias; the getter reads
            // only the field.
            get { return s_bFillAntialias; }
            set
            {
                s_bFillAntialias = value;
                Set(KEY_FILLANTIALIAS, value);
            }
        }

        public bool EnableRenderPreviewWhenPanning_Default
        {
            get { return true; }
        }

        public bool EnableRenderPreviewWhenPanning
        {
            // Cached flag; the getter never re-reads KEY_ENABLE_RENDER_PREVIEW_WHEN_PANNING.
            get { return s_bEnableRenderPreviewWhenPanning; }
            set
            {
                s_bEnableRenderPreviewWhenPanning = value;
                Set(KEY_ENABLE_RENDER_PREVIEW_WHEN_PANNING, value);
            }
        }

        public bool EnhanceThinLines_Default
        {
            get { return true; }
        }

        public bool EnhanceThinLines
        {
            // Reads the cached field, and the setter writes the field before persisting it.
            get { return s_bEnhanceThinLines; }
            set
            {
                s_bEnhanceThinLines = value;
                Set(KEY_ENHANCE_THIN_LINES, value);
            }
        }

        public bool CMYKColorCalibration_Default
        {
            get { return true; }
        }

        public bool CMYKColorCalibration
        {
            // Same cached-field pattern, with default true from CMYKColorCalibration_Default.
            get { return s_bCMYKColorCalibration; }
            set
            {
                s_bCMYKColorCalibration = value;
                Set(KEY_CMYK_COLOR_CALIBRATION, value);
            }
        }

        public int PageDimPercent_Default
        {
            get { return 40; }
        }

        public int PageDimPercent
        {
            // The getter reads the stored percent through Get with fallback 40, while PageDimByte
            // and PageDimFraction return fields; reading this property does not touch those
            // fields, and it is this setter that refreshes them.
            get { return Get(KEY_PAGEDIMMER, 40); }
            set
            {
                // Turns the percent into a fraction by float division; example: 40 gives 0.4.
                s_fPageDimFraction = (float)value / 100f;
                // Scales the fraction to a byte, and the cast truncates toward zero: 40 percent
                // gives 0.4 × 255 = 102, while 50 percent gives 127.5, which becomes 127.
                s_iPageDimByte = (byte)(s_fPageDimFraction * 255.0f);
                // The raw percent is what gets persisted; the fraction and the byte are derived
                // values held only in fields.
                Set(KEY_PAGEDIMMER, value);
            }
        }

        /// <summary>
        /// Returns the byte derived from the percent by the PageDimPercent setter, for callers that
        /// need a 0 to 255 value.
        /// </summary>
        public byte PageDimByte
        {
            get { return s_iPageDimByte; }
        }

        /// <summary>
        /// Returns the 0 to 1 fraction computed alongside PageDimByte in the PageDimPercent setter.
        /// </summary>
        public float PageDimFraction
        {
            get { return s_fPageDimFraction; }
        }

        public int PrintingMaxDPI_Default
        {
            get { return 300; }
        }

        public int PrintingMaxDPI
        {
            // The field and the key are named for DPI without the Max, but they back this
            // property; the getter reads the field only.
            get { return s_iPrintingDPI; }
            set
            {
                s_iPrintingDPI = value;
                Set(KEY_PRINTING_DPI, value);
            }
        }

        public float Resolution_Default
        {
            get { return 0f; }
        }

        public float Resolution
        {
            // Cached float setting whose companion default is 0f; the setter persists any float
            // without a check.
            get { return s_fResolution; }
            set
            {
                s_fResolution = value;
                Set(KEY_RESOLUTION, value);
            }
        }

        public bool LineWeightsOn_Default
        {
            get { return true; }
        }

        public bool LineWeightsOn
        {
            // Returns the cached field; the setter updates the field and then persists it.
            get { return s_bRenderLineWeightsOn; }
            set
            {
                s_bRenderLineWeightsOn = value;
                Set(KEY_RENDER_LINE_WEIGHTS_ON, value);
            }
        }


        /// <summary>
        /// Read-only and with no _Default companion: it returns the field and offers no way to
        /// change it here.
        /// </summary>
        public long PageManagerTimeout
        {
            get
            {
                return _pageMangerTimeout;
            }
        }

        /// <summary>
        /// Has no _Default companion; the getter returns the cached field, and the setter updates
        /// the field and persists it under the canvas key.
        /// </summary>
        public bool CanvasMeasurementDisplayCollapsed
        {
            get
            {
                return s_bMeasurementDisplayCollapsed;
            }
            set
            {
                s_bMeasurementDisplayCollapsed = value;
                Set(KEY_CANVAS_MEASUREMENT_DISPLAY_COLLAPSED, value);
            }
        }

        public bool PDFALockReadonly_Default
        {
            get { return true; }
        }

        /// <summary>
        /// Expression-bodied settings such as this one and the PDFA ints below read and write
        /// straight through Get and Set, with fallbacks matching their _Default companions.
        /// </summary>
        public bool PDFALockReadonly { get => Get(KEY_PDFA_LOCK_READONLY, true); set => Set(KEY_PDFA_LOCK_READONLY, value); }

        public int PDFAFormat_Default
        {
            get { return 0; }
        }

        /// <summary>
        /// Stored as a plain int with no enum, so this code does not limit which values are
        /// accepted.
        /// </summary>
        public int PDFAFormat { get => Get(KEY_PDFA_FORMAT, 0); set => Set(KEY_PDFA_FORMAT, value); }

        public int PDFAUnsuportedAnnotations_Default
        {
            get { return 0; }
        }

        public int PDFAUnsuportedAnnotations { get => Get(KEY_PDFA_UNSUPORTED_ANNOTATIONS, 0); set => Set(KEY_PDFA_UNSUPORTED_ANNOTATIONS, value); }

        public int PDFA3DContent_Default
        {
            get { return 1; }
        }

        /// <summary>
        /// Its fallback and default are 1, unlike the other PDFA ints beside it, which use 0.
        /// </summary>
        public int PDFA3DContent { get => Get(KEY_PDFA_3D_CONTENT, 1); set => Set(KEY_PDFA_3D_CONTENT, value); }

        public int PDFATransparence_Default
        {
            get { return 0; }
        }

        public int PDFATransparence { get => Get(KEY_PDFA_TRANSPARENCE, 0); set => Set(KEY_PDFA_TRANSPARENCE, value); }

        public int PDFAEmbeddedFiles_Default
        {
            get { return 0; }
        }

        public int PDFAEmbeddedFiles { get => Get(KEY_PDFA_EMBEDDED_FILES, 0); set => Set(KEY_PDFA_EMBEDDED_FILES, value); }

        public bool Annotation3DRenderingEnabled_Default
        {
            get { return true; }
        }

        /// <summary>
        /// false to disable 3D annotation rendering
        /// </summary>
        public bool Annotation3DRenderingEnabled
        {
            // Reads straight through Get each time, with no cached field, and defaults to true.
            get { return Get(KEY_ANNOTATION3D_RENDERING_ENABLED, true); }
            set { Set(KEY_ANNOTATION3D_RENDERING_ENABLED, value); }
        }

        public RenderingEngine3D Annotation3DRenderingEngine_Default
        {
            get { return RenderingEngine3D.DirectX11Hardware; }
        }

        public RenderingEngine3D Annotation3DRenderingEngine
        {
            // The stored int is cast to RenderingEngine3D without validation, and the setter
            // persists the enum's int value.
            get { return (RenderingEngine3D)Get(KEY_ANNOTATION3D_RENDERING_ENGINE, 0); }
            set { Set(KEY_ANNOTATION3D_RENDERING_ENGINE, (int)value); }
        }

        public bool Annotation3DHarwareRendering_Default
        {
            get { return true; }
        }

        public bool Annotation3DHarwareRendering
        {
            // The property and key both spell Harware as written; renaming either would also
            // rename the stored key or the public member.
            get { return Get(KEY_ANNOTATION3D_HARWARE_RENDERING, true); }
            set { Set(KEY_ANNOTATION3D_HARWARE_RENDERING, value); }
        }

        public bool Annotation3DDoubleSidedRendering_Default
        {
            get { return false; }
        }

        public bool Annotation3DDoubleSidedRendering
        {
            // Cached flag; the setter updates the field and then persists it, with no change
            // guard.
            get { return s_bAnnotation3DDoubleSidedRendering; }
            set
            {
                s_bAnnotation3DDoubleSidedRendering = value;
                Set(KEY_ANNOTATION3D_DOUBLESIDED_RENDERING, value);
            }
        }

        public bool Annotation3DBackfaceLighting_Default
        {
            get
            {
                return false;
            }
        }

        public bool Annotation3DBackfaceLighting
        {
            get
            {
                // Returns the cached field; the setter writes the field and then the store.
                return s_bAnnotation3DBackfaceLighting;
            }
            set
            {
                s_bAnnotation3DBackfaceLighting = value;
                Set(KEY_ANNOTATION3D_BACKFACE_LIGHTING, value);
            }
        }

        public IndicatorSizeEnum Annotation3DMarkupIndicatorSize_Default
        {
            get { return IndicatorSizeEnum.Medium; }
        }

        public IndicatorSizeEnum Annotation3DMarkupIndicatorSize
        {
            // The stored int is cast to IndicatorSizeEnum without validation, and the setter
            // persists the enum's int value.
            get { return (IndicatorSizeEnum)Get(KEY_ANNOTATION3D_MARKUP_INDICATOR_SIZE, 10); }
            set { Set(KEY_ANNOTATION3D_MARKUP_INDICATOR_SIZE, (int)value); }
        }

        public ModelNavigationEnum Annotation3DDefaultInteraction_Default
        {
            get { return APreferences.ModelNavigationEnum.Spin; }
        }

        /// <summary>
        /// What tool to use when you click a 3D model
        /// </summary>
        public ModelNavigationEnum Annotation3DDefaultInteraction
        {
            // The int read is cast to ModelNavigationEnum without a check, so any stored int
            // becomes an enum value whether or not it is named.
            get { return (ModelNavigationEnum)Get(KEY_ANNOTATION3D_DEFAULT_INTERACTION, 1); }
            set { Set(KEY_ANNOTATION3D_DEFAULT_INTERACTION, (int)value); }
        }

        public bool Annotation3DShowRotationCenter_Default
        {
            get { return true; }
        }

        public bool Annotation3DShowRotationCenter
        {
            // Cached flag; the getter does not consult KEY_ANNOTATION3D_SHOW_ROTATION_CENTER.
            get { return s_bAnnotation3DShowRotationCenter; }
            set
            {
                s_bAnnotation3DShowRotationCenter = value;
                Set(KEY_ANNOTATION3D_SHOW_ROTATION_CENTER, value);
            }
        }

        public bool Annotation3DShowOrientationAxis_Default
        {
            get { return true; }
        }

        public bool Annotation3DShowOrientationAxis
        {
            // Same cached-field pattern as the rotation-center flag above.
            get { return s_bAnnotation3DShowOrientationAxis; }
            set
            {
                s_bAnnotation3DShowOrientationAxis = value;
                Set(KEY_ANNOTATION3D_SHOW_ORIENTATION_AXIS, value);
            }
        }

        public bool Annotation3DZoomOnSelection_Default
        {
            get { return true; }
        }

        public bool Annotation3DZoomOnSelection
        {
            // Cached flag defaulting to true; each assignment rewrites both the field and the
            // store.
            get { return s_bAnnotation3DZoomOnSelection; }
            set
            {
                s_bAnnotation3DZoomOnSelection = value;
                Set(KEY_ANNOTATION3D_ZOOM_ON_SELECTION, value);
            }
        }

        public bool Annotation3DAutohideOcclusions_Default
        {
            get { return true; }
        }

        public bool Annotation3DAutohideOcclusions
        {
            // Cached flag; the field is written before Set runs.
            get { return s_bAnnotation3DAutohideOcclusions; }
            set
            {
                s_bAnnotation3DAutohideOcclusions = value;
                Set(KEY_ANNOTATION3D_AUTOHIDE_OCCLUSIONS, value);
            }
        }

        public BBColor Annotation3DSelectionColor_Default
        {
            // Builds a new BBColor from the int constant through BBColor.FromArgb on every read.
            get { return BBColor.FromArgb(DEFAULT_ANNOTATION3D_SELECTION_COLOR); }
        }

        public BBColor Annotation3DSelectionColor
        {
            get { return s_oAnnotation3DSelectionColor; }
            set
            {
                s_oAnnotation3DSelectionColor = value;
                // Colors are persisted as their ToArgb int, while the field keeps the BBColor
                // itself, so the getter returns the object without converting anything.
                Set(KEY_ANNOTATION3D_SELECTION_COLOR, value.ToArgb());
            }
        }

        public BBColor Annotation3DBBoxColor_Default
        {
            get { return BBColor.FromArgb(DEFAULT_ANNOTATION3D_BBOX_COLOR); }
        }

        public BBColor Annotation3DBBoxColor
        {
            get { return s_oAnnotation3DBBoxColor; }
            set
            {
                s_oAnnotation3DBBoxColor = value;
                // Same int-persisted color pattern as the selection color, using its own key.
                Set(KEY_ANNOTATION3D_BBOX_COLOR, value.ToArgb());
            }
        }

        public bool Annotation3DShowBBox_Default
        {
            get { return DEFAULT_ANNOTATION3D_SHOW_BBOX; }
        }

        public bool Annotation3DShowBBox
        {
            // Cached flag whose companion default comes from DEFAULT_ANNOTATION3D_SHOW_BBOX.
            get { return s_bAnnotation3DShowBBox; }
            set
            {
                s_bAnnotation3DShowBBox = value;
                Set(KEY_ANNOTATION3D_SHOW_BBOX, value);
            }
        }

        public bool Annotation3DShowToolbar_Default
        {
            get { return DEFAULT_ANNOTATION3D_SHOW_TOOLBAR; }
        }

        public bool Annotation3DShowToolbar
        {
            // Reads through Get on each access, with no cached field, unlike the bounding-box flag
            // above.
            get { return Get(KEY_ANNOTATION3D_SHOW_TOOLBAR, DEFAULT_ANNOTATION3D_SHOW_TOOLBAR); }
            set { Set(KEY_ANNOTATION3D_SHOW_TOOLBAR, value); }
        }

        public bool Annotation3DShowMarkupIndicators_Default
        {
            get { return DEFAULT_ANNOTATION3D_SHOW_MARKUP_INDICATORS; }
        }

        public bool Annotation3DShowMarkupIndicators
        {
            get { return Get(KEY_ANNOTATION3D_SHOW_MARKUP_INDICATORS, DEFAULT_ANNOTATION3D_SHOW_MARKUP_INDICATORS); }
            set { Set(KEY_ANNOTATION3D_SHOW_MARKUP_INDICATORS, value); }
        }

        public float Annotation3DViewTransitionTime_Default
        {
            get { return DEFAULT_ANNOTATION3D_VIEW_TRANSITION_TIME; }
        }

        public float Annotation3DViewTransitionTime
        {
            // Float setting read through Get, with its fallback taken from the same constant as
            // the companion default.
            get { return Get(KEY_ANNOTATION3D_VIEW_TRANSITION_TIME, DEFAULT_ANNOTATION3D_VIEW_TRANSITION_TIME); }
            set { Set(KEY_ANNOTATION3D_VIEW_TRANSITION_TIME, value); }
        }

        public FrameRateEnum Annotation3DAnimationFrameRate_Default
        {
            get { return DEFAULT_ANNOTATION3D_ANIMATION_FRAMERATE; }
        }

        public FrameRateEnum Annotation3DAnimationFrameRate
        {
            // The enum round-trips as an int, with the default constant cast to int as the
            // fallback; the int read back is cast without validation.
            get { return (FrameRateEnum)Get(KEY_ANNOTATION3D_ANIMATION_FRAMERATE, (int)DEFAULT_ANNOTATION3D_ANIMATION_FRAMERATE); }
            set { Set(KEY_ANNOTATION3D_ANIMATION_FRAMERATE, (int)value); }
        }

        /// <summary>
        /// The amount of time to spend rotating the number of times specified.
        /// </summary>
        public float Annotation3DAnimationRotateTime_Default
        {
            get { return DEFAULT_ANNOTATION3D_ANIMATION_ROTATE_TIME; }
        }

        public float Annotation3DAnimationRotateTime
        {
            // Float read through Get, with the fallback shared with
            // Annotation3DAnimationRotateTime_Default.
            get { return Get(KEY_ANNOTATION3D_ANIMATION_ROTATE_TIME, DEFAULT_ANNOTATION3D_ANIMATION_ROTATE_TIME); }
            set { Set(KEY_ANNOTATION3D_ANIMATION_ROTATE_TIME, value); }
        }

        /// <summary>
        /// Whether to loop the number of times specified
        /// </summary>
        public bool Annotation3DAnimationRotateLoop_Default
        {
            get { return DEFAULT_ANNOTATION3D_ANIMATIONROTATE_LOOP; }
        }

        public bool Annotation3DAnimationRotateLoop
        {
            // Loop flag read through Get; the key spells ANIMATIONROTATE as one word, unlike the
            // ANIMATION_ROTATE_TIME key.
            get { return Get(KEY_ANNOTATION3D_ANIMATIONROTATE_LOOP, DEFAULT_ANNOTATION3D_ANIMATIONROTATE_LOOP); }
            set { Set(KEY_ANNOTATION3D_ANIMATIONROTATE_LOOP, value); }
        }

        public bool Annotation3DAnimationRotateReverse_Default
        {
            get { return DEFAULT_ANNOTATION3D_ANIMATIONROTATE_REVERSE; }
        }

        public bool Annotation3DAnimationRotateReverse
        {
            // Reverse flag read through Get, with its fallback shared with the companion default.
            get { return Get(KEY_ANNOTATION3D_ANIMATIONROTATE_REVERSE, DEFAULT_ANNOTATION3D_ANIMATIONROTATE_REVERSE); }
            set { Set(KEY_ANNOTATION3D_ANIMATIONROTATE_REVERSE, value); }
        }

        /// <summary>
        /// The amount of time to spend cycling between all camera views
        /// </summary>
        public float Annotation3DAnimationCycleViewsTime_Default
        {
            get { return DEFAULT_ANNOTATION3D_ANIMATION_CYCLEVIEWS_TIME; }
        }

        public float Annotation3DAnimationCycleViewsTime
        {
            // Float read through Get, with a fallback from the same constant as
            // Annotation3DAnimationCycleViewsTime_Default.
            get { return Get(KEY_ANNOTATION3D_ANIMATION_CYCLEVIEWS_TIME, DEFAULT_ANNOTATION3D_ANIMATION_CYCLEVIEWS_TIME); }
            set { Set(KEY_ANNOTATION3D_ANIMATION_CYCLEVIEWS_TIME, value); }
        }

        /// <summary>
        /// Whether to loop the cycling indefinitely
        /// </summary>
        public bool Annotation3DAnimationCycleViewsLoop_Default
        {
            // Returns the constant that serves as this loop flag's starting value.
            get { return DEFAULT_ANNOTATION3D_ANIMATION_CYCLEVIEWS_LOOP; }
        }
    }
}
