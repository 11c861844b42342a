/*
 * Drives a radial-controller wheel that edits the line color, fill color, line width and opacity
 * of the selected annotations, and paints that wheel onto a document canvas. The dial has two
 * modes. In select mode, rotation moves between the four property items, and a click enters use
 * mode for an enabled item. In use mode, rotation steps through a fixed table of values, and each
 * step is applied to the annotations through the property manager. RefreshDisplay reads the
 * selection to decide which items are enabled and which table entry all the annotations share;
 * rapid changes on a non-temporary document are grouped into one annotation batch that a 200 ms
 * timer closes. ProcessPaint draws the ring, and the Invalidate calls around each controller event
 * repaint the area the wheel covers.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Core;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.UI.Support;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.PDFGraphics.ColorSpace.Patterns.Hatch;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using Mirilix.Windows.View;
using Mirilix.Windows.View.Support;
using Windows.UI.Input;
using Mirilix.Windows.Wheel;

namespace Mirilix.Windows.UWP.WheelManager
{
    using Redline = Mirilix.Framework.Redline;
    using WinExtentions = Mirilix.Windows.View.Support.WinExtentions;

    /// <summary>
    /// Implements the annotation property provider interface so the property manager can be given
    /// this object; its four getters return the table entries at the current indices.
    /// </summary>
    public class PropertiesWheelFunction : AWheelFunction, Mirilix.Windows.Support.Annotations.IAnnotationPropertyProvider
    {
        #region Private

        /// <summary>
        /// Palette for both color modes, 41 entries, in the order their sectors appear around the
        /// ring. The last entry is transparent: line color rotation and lookup use only indices 0
        /// to 39, while fill color mode also reaches index 40.
        /// </summary>
        private static readonly BBColor[] COLORS = new[]
        {
            BBColor.FromArgb(0, 0, 0),
            BBColor.FromArgb(128, 0, 0),
            BBColor.FromArgb(255, 0, 0),
            BBColor.FromArgb(255, 0, 255),
            BBColor.FromArgb(255, 153, 204),
            BBColor.FromArgb(153, 51, 0),
            BBColor.FromArgb(255, 102, 0),
            BBColor.FromArgb(255, 153, 0),
            BBColor.FromArgb(255, 204, 0),
            BBColor.FromArgb(255, 204, 153),
            BBColor.FromArgb(51, 51, 0),
            BBColor.FromArgb(128, 128, 0),
            BBColor.FromArgb(153, 204, 0),
            BBColor.FromArgb(255, 255, 0),
            BBColor.FromArgb(255, 255, 153),
            BBColor.FromArgb(0, 51, 0),
            BBColor.FromArgb(0, 128, 0),
            BBColor.FromArgb(51, 153, 102),
            BBColor.FromArgb(0, 255, 0),
            BBColor.FromArgb(204, 255, 204),
            BBColor.FromArgb(0, 51, 102),
            BBColor.FromArgb(0, 128, 128),
            BBColor.FromArgb(51, 204, 204),
            BBColor.FromArgb(0, 255, 255),
            BBColor.FromArgb(204, 255, 255),
            BBColor.FromArgb(0, 0, 128),
            BBColor.FromArgb(0, 0, 255),
            BBColor.FromArgb(51, 102, 255),
            BBColor.FromArgb(0, 204, 255),
            BBColor.FromArgb(153, 204, 255),
            BBColor.FromArgb(51, 51, 153),
            BBColor.FromArgb(102, 102, 153),
            BBColor.FromArgb(128, 0, 128),
            BBColor.FromArgb(153, 51, 102),
            BBColor.FromArgb(204, 153, 255),
            BBColor.FromArgb(51, 51, 51),
            BBColor.FromArgb(128, 128, 128),
            BBColor.FromArgb(153, 153, 153),
            BBColor.FromArgb(192, 192, 192),
            BBColor.FromArgb(255, 255, 255),
            BBColor.Transparent
        };

        /// <summary>
        /// Line widths offered in width mode, 12 entries in ascending order. Each one is drawn as a
        /// spoke of that width times the screen scale, and the centre label comes from FormatWidth.
        /// </summary>
        private static readonly float[] WIDTHS = new[]
        {
            0.25f,
            0.5f,
            0.75f,
            1f,
            2f,
            3f,
            4f,
            5f,
            6f,
            8f,
            10f,
            12f
        };

        /// <summary>
        /// Ten opacities from 1.0 down to 0.1. Each sector is painted black with alpha OPACITIES[i]
        /// * 255, truncated, so 0.5 gives (int)127.5 = 127.
        /// </summary>
        private static readonly float[] OPACITIES = new[]
        {
            1.0f,
            0.9f,
            0.8f,
            0.7f,
            0.6f,
            0.5f,
            0.4f,
            0.3f,
            0.2f,
            0.1f
        };

        /// <summary>
        /// One entry on the select ring: the property it edits, the label shown in the centre, the
        /// icon placed on the ring and whether the current selection allows editing it.
        /// </summary>
        private class PropertyItem
        {
            public PropertyType Type { get; set; }
            public string Text { get; set; }
            public System.Drawing.Bitmap Icon { get; set; }
            /// <summary>
            /// Set only by RefreshDisplay; a disabled item can still be highlighted, but
            /// ButtonClicked will not enter use mode for it.
            /// </summary>
            public bool Enabled { get; set; }
        }

        /// <summary>
        /// Select: rotation moves the highlight between items. Use: rotation changes the value of
        /// the highlighted item.
        /// </summary>
        private enum PropertyMode
        {
            Select,
            Use
        }

        /// <summary>
        /// RotationChanged, RefreshDisplay and ProcessPaint each switch on this to pick the table
        /// and drawing for the active item.
        /// </summary>
        private enum PropertyType
        {
            Color,
            ColorFill,
            LineWidth,
            Opacity
        }

        /// <summary>
        /// Wheel items in ring order. The constructor fills the list and nothing resizes it
        /// afterwards, so _active stays a valid index once it is wrapped into 0..Count-1.
        /// </summary>
        private readonly List<PropertyItem> _items = new List<PropertyItem>();
        /// <summary>
        /// Index of the highlighted item in _items; RotationChanged wraps it at both ends.
        /// </summary>
        private int _active;
        private PropertyMode _mode;

        /// <summary>
        /// Current table positions, one per property. RefreshDisplay sets them to -1 when the
        /// selected annotations have no common value or the value is not in the table; painting
        /// then shows no highlight, and the next rotation step moves the index back into range.
        /// </summary>
        private int _colorActive;
        private int _fillActive;
        private int _widthActive;
        private int _opacityActive;

        /// <summary>
        /// The same controller the base receives, kept so the rotation resolution can switch
        /// between the 15 degree select step and the base default resolution.
        /// </summary>
        private readonly RadialController _controller;

        /// <summary>
        /// Windows Forms timer, so Tick runs on the UI thread; it closes the annotation batch 200
        /// ms after the last value change.
        /// </summary>
        private readonly System.Windows.Forms.Timer _batchTimer = new System.Windows.Forms.Timer();
        /// <summary>
        /// True between BatchAnnotationManager.Begin in UpdateAnnotations and End in the timer
        /// tick. It decides whether a change opens a new batch or only extends the running one.
        /// </summary>
        private bool _inBatch;
        /// <summary>
        /// Document context the open batch was started on. End and the refresh use it rather than
        /// the active canvas, which may have changed since the batch began; it is cleared after
        /// End.
        /// </summary>
        private DocumentContext _batchDC;
        #endregion Private

        #region Constructor
        /// <summary>
        /// Every item starts disabled, and the RefreshDisplay call at the end enables items from
        /// the current selection. The wheel starts in select mode on the first item, which is
        /// opacity.
        /// </summary>
        public PropertiesWheelFunction(RadialController controller, bool onScreen, BBPointF screenPos, BBRectangleF screenBounds,
            double defaultResolution)
            : base(controller, onScreen, screenPos, screenBounds, defaultResolution)
        {
            _controller = controller;

            // Select mode uses a 15 degree step so each detent moves one item; ButtonClicked
            // switches between this and the base default resolution.
            controller.UseAutomaticHapticFeedback = true;
            controller.RotationResolutionInDegrees = 15f;


            // Insertion order fixes ring order: opacity, fill color, line color, line width. With
            // four items on a full ring, each sector spans 90 degrees.
            _items.Add(new PropertyItem
            {
                Type = PropertyType.Opacity,
                Text = CoreLoc.Translated.StrOpacity,
                Icon = Properties.Resources.opacity_40x40,
                Enabled = false
            });

            _items.Add(new PropertyItem
            {
                Type = PropertyType.ColorFill,
                Text = CoreLoc.Translated.StrFillColor,
                Icon = Properties.Resources.color_fill_40x40,
                Enabled = false
            });

            _items.Add(new PropertyItem
            {
                Type = PropertyType.Color,
                Text = CoreLoc.Translated.StrBlendModeColor,
                Icon = Properties.Resources.color_line_40x40,
                Enabled = false
            });

            _items.Add(new PropertyItem
            {
                Type = PropertyType.LineWidth,
                Text = CoreLoc.Translated.StrWidth,
                Icon = Properties.Resources.line_width_40x40,
                Enabled = false
            });

            // Tick closes the batch opened by UpdateAnnotations.
            _batchTimer.Tick += _batchTimer_Tick;

            // Subscribed here and unsubscribed in Exit so that a canvas being left is repainted
            // without the wheel.
            Redline.Core.OnBeforeDocumentContextSwitch += Core_OnBeforeDocumentContextSwitch;
            RefreshDisplay();
        }
        #endregion Constructor

        #region Event Handlers
        /// <summary>
        /// Detaches from document context switches and marks the wheel released. ProcessPaint
        /// checks that flag after its base call and draws nothing, so the final Invalidate erases
        /// the wheel.
        /// </summary>
        public override void Exit()
        {
            base.Exit();

            Redline.Core.OnBeforeDocumentContextSwitch -= Core_OnBeforeDocumentContextSwitch;

            // Set before Invalidate so the repaint it triggers already sees the released state.
            _released = true;
            Invalidate();
        }

        /// <summary>
        /// Nothing in this class resets it, so an instance that has received Exit does not paint
        /// the wheel again.
        /// </summary>
        private bool _released;


        /// <summary>
        /// Invalidates the whole outgoing canvas, not just the wheel area, so a wheel drawn there
        /// disappears when another document context becomes active. Nothing happens if the old
        /// context is null or its canvas is not a DocumentCanvas.
        /// </summary>
        private void Core_OnBeforeDocumentContextSwitch(Core.Framework.DocumentView.IDocumentContextCore pOldDocumentContext,
            Core.Framework.DocumentView.IDocumentContextCore pNewDocumentContext)
        {
            if (pOldDocumentContext?.DocumentCanvas is DocumentCanvas documentCanvas)
            {
                documentCanvas.Invalidate();
            }
        }

        /// <summary>
        /// Invalidating both before and after the base handler repaints the wheel area as computed
        /// from the state before that handler and from the state it leaves, so an old position is
        /// cleared and the new one drawn.
        /// </summary>
        public override void ScreenContactStarted(RadialController sender,
            RadialControllerScreenContactStartedEventArgs args, Point screenPoint)
        {
            Invalidate();
            base.ScreenContactStarted(sender, args, screenPoint);
            Invalidate();
        }

        /// <summary>
        /// Same invalidate-around-base pattern as ScreenContactStarted, for each movement of the
        /// contact.
        /// </summary>
        public override void ScreenContactContinued(RadialController sender, RadialControllerScreenContactContinuedEventArgs args)
        {
            Invalidate();
            base.ScreenContactContinued(sender, args);
            Invalidate();
        }

        public override void ScreenContactEnded(RadialController sender, object args)
        {
            Invalidate();
            base.ScreenContactEnded(sender, args);
            Invalidate();
        }

        /// <summary>
        /// ProcessPaint skips drawing while _hasControl is false, so the repaint after the base
        /// handler reflects whatever control state it leaves.
        /// </summary>
        public override void ControlLost(RadialController sender, object args)
        {
            Invalidate();
            base.ControlLost(sender, args);
            Invalidate();
        }

        public override void ControlAcquired(RadialController sender, RadialControllerControlAcquiredEventArgs args)
        {
            Invalidate();
            base.ControlAcquired(sender, args);
            Invalidate();
        }

        /// <summary>
        /// A click toggles modes. From select mode it enters use mode only for an enabled item;
        /// otherwise only the repaint happens. Entering use mode switches to the base default
        /// resolution for the value steps, and leaving it restores the 15 degree item step.
        /// </summary>
        public override void ButtonClicked(RadialController sender, RadialControllerButtonClickedEventArgs args)
        {
            switch (_mode)
            {
                case PropertyMode.Select:
                    if (_items[_active].Enabled)
                    {
                        _mode = PropertyMode.Use;
                        _controller.RotationResolutionInDegrees = _defaultResolution;
                    }
                    break;

                case PropertyMode.Use:
                    _mode = PropertyMode.Select;
                    _controller.RotationResolutionInDegrees = 15f;
                    break;
            }

            Invalidate();
        }

        /// <summary>
        /// A positive delta steps forward; any other delta, negative or zero, steps back. Each
        /// event moves exactly one position, however many degrees it reports. In select mode only
        /// the highlight moves; in use mode the active item's index moves and the new value is
        /// applied to the selection at once.
        /// </summary>
        public override void RotationChanged(RadialController sender, RadialControllerRotationChangedEventArgs args)
        {
            switch (_mode)
            {
                case PropertyMode.Select:
                    if (args.RotationDeltaInDegrees > 0)
                    {
                        // With four items, index 3 stepping forward wraps to 0, and 0 stepping
                        // back wraps to 3.
                        _active++;
                        if (_active >= _items.Count)
                        {
                            _active = 0;
                        }
                    }
                    else
                    {
                        _active--;
                        if (_active < 0)
                        {
                            _active = _items.Count - 1;
                        }
                    }
                    break;

                case PropertyMode.Use:
                    switch (_items[_active].Type)
                    {
                        case PropertyType.Color:
                            if (args.RotationDeltaInDegrees > 0)
                            {
                                _colorActive++;
                                // Line color range is 0..COLORS.Length-2, that is 0..39. Starting
                                // from -1 (no common color), a forward step lands on 0, and a
                                // backward step reaches -2 and wraps to 39.
                                if (_colorActive >= COLORS.Length - 1) // Skip the last item, that's transparent
                                {
                                    _colorActive = 0;
                                }
                            }
                            else
                            {
                                _colorActive--;
                                if (_colorActive < 0)
                                {
                                    _colorActive = COLORS.Length - 2; // Skip the last item, that's transparent
                                }
                            }
                            // Every branch leaves its index inside its table before this call, so
                            // the provider getters read a valid entry.
                            UpdateAnnotations(Mirilix.Windows.Support.Annotations.AnnotationPropertyManager.ValidPropertyEnu.Color,
                                CoreLoc.Translated.StrEditMarkups);
                            break;

                        case PropertyType.ColorFill:
                            if (args.RotationDeltaInDegrees > 0)
                            {
                                _fillActive++;
                                // Fill range includes the transparent last entry, 0..40.
                                if (_fillActive >= COLORS.Length)
                                {
                                    _fillActive = 0;
                                }
                            }
                            else
                            {
                                _fillActive--;
                                if (_fillActive < 0)
                                {
                                    _fillActive = COLORS.Length - 1;
                                }
                            }
                            UpdateAnnotations(Mirilix.Windows.Support.Annotations.AnnotationPropertyManager.ValidPropertyEnu.ColorFill,
                                CoreLoc.Translated.StrEditMarkups);
                            break;

                        case PropertyType.LineWidth:
                            if (args.RotationDeltaInDegrees > 0)
                            {
                                _widthActive++;
                                if (_widthActive >= WIDTHS.Length)
                                {
                                    _widthActive = 0;
                                }
                            }
                            else
                            {
                                _widthActive--;
                                if (_widthActive < 0)
                                {
                                    _widthActive = WIDTHS.Length - 1;
                                }
                            }
                            UpdateAnnotations(Mirilix.Windows.Support.Annotations.AnnotationPropertyManager.ValidPropertyEnu.LineWidth,
                                CoreLoc.Translated.StrEditMarkups);
                            break;

                        case PropertyType.Opacity:
                            if (args.RotationDeltaInDegrees > 0)
                            {
                                _opacityActive++;
                                if (_opacityActive >= OPACITIES.Length)
                                {
                                    _opacityActive = 0;
                                }
                            }
                            else
                            {
                                _opacityActive--;
                                if (_opacityActive < 0)
                                {
                                    _opacityActive = OPACITIES.Length - 1;
                                }
                            }
                            UpdateAnnotations(Mirilix.Windows.Support.Annotations.AnnotationPropertyManager.ValidPropertyEnu.OpacityDynamic,
                                CoreLoc.Translated.StrEditMarkups);
                            break;
                    }
                    break;
            }

            Invalidate();
        }

        /// <summary>
        /// Applies the current value of one property to the selected annotations and refreshes
        /// their view, returning without change when there is no active canvas or no selected
        /// annotation. For a non-temporary document, the first change opens a batch with the given
        /// undo text. Later changes within 200 ms only restart the timer, so a continuous turn of
        /// the dial becomes one batch.
        /// </summary>
        private void UpdateAnnotations(Mirilix.Windows.Support.Annotations.AnnotationPropertyManager.ValidPropertyEnu pProperty,
            string pText)
        {
            DocumentCanvas dc = Redline.Core.ActiveDocumentCanvas;
            if (dc == null)
            {
                return;
            }
            List<Annotation> annots = Revu.Application.AnnotationPropertyManager.ActiveAnnotations;
            if (annots.Count <= 0)
            {
                return;
            }
            // The first annotation's document stands for the whole selection when deciding about
            // batching.
            PDF.Document docHost = ((PDF.DocObject)annots[0]).Document;
            DocumentContext docContext = dc.DocumentContext;

            // Temporary documents skip batching and receive the update directly.
            if( !docHost.IsTemp )
            {
                if (_inBatch)
                {
                    // Stopping here and starting below resets the 200 ms countdown. For example,
                    // steps 150 ms apart keep one batch open until 200 ms after the last step.
                    _batchTimer.Stop(); // Restart batch timer
                }
                else
                {
                    // Begin receives the active document, the undo text and the current page
                    // position; the context is stored so End targets the same document.
                    Redline.Core.BatchAnnotationManager.Begin(docContext.Document, pText, docContext.GetPagePosition());
                    _batchDC = docContext;
                    _inBatch = true;
                    _batchTimer.Interval = 200;
                }
                _batchTimer.Start();
            }
            // This object is passed as the value provider; its getters return the table entries at
            // the indices just moved.
            Revu.Application.AnnotationPropertyManager.UpdateAnnotations(pProperty,
                this);

            ((IRefreshView)Redline.Core).DoViewRefresh(docContext.Document, Mirilix.Core.Utilities.GraphicsUtil.RefreshFlags.Annotations);
        }

        /// <summary>
        /// Closes the batch 200 ms after the last change. It stops the timer so the tick fires
        /// once, ends the batch on the document it was begun on, and refreshes that document's
        /// annotations.
        /// </summary>
        void _batchTimer_Tick(object sender, EventArgs e)
        {
            _batchTimer.Stop();
            _inBatch = false;
            Redline.Core.BatchAnnotationManager.End(_batchDC.Document);

            ((IRefreshView)Redline.Core).DoViewRefresh(_batchDC.Document, Mirilix.Core.Utilities.GraphicsUtil.RefreshFlags.Annotations);

            // The next change stores a fresh context in UpdateAnnotations.
            _batchDC = null;
        }

        /// <summary>
        /// Repaints only the square around the outer ring on the target canvas, grown by 2 pixels
        /// per side and rounded to whole pixels. The growth covers the highlight stroke, which
        /// reaches slightly past the outer rectangle, and the smoothed edges. Does nothing when
        /// there is no canvas.
        /// </summary>
        private void Invalidate()
        {
            DocumentCanvas pageView = GetTargetCanvas();
            if (pageView == null)
            {
                return;
            }

            GetRectangles(pageView, out _, out BBRectangleF borderRect, out _);
            borderRect.Inflate(2, 2);
            pageView.Invalidate(BBRectangle.Round(borderRect).ToGDI());
        }
        #endregion Event Handlers

        #region Methods
        /// <summary>
        /// Picks the canvas to draw on. If the wheel is off screen, no canvas lies under the wheel
        /// position, or the wheel bounds do not fit entirely inside that canvas's client area, it
        /// returns the active document canvas; otherwise it returns the canvas under the wheel.
        /// </summary>
        private DocumentCanvas GetTargetCanvas()
        {
            var pageView = Redline.Core.ActiveDocumentCanvas;
            if (_onScreen)
            {
                // _screenPos and _screenBounds are in _form client coordinates and are mapped to
                // screen coordinates before the canvas lookup and containment test.
                var screenPt = new Point((int)_screenPos.X, (int)_screenPos.Y);
                screenPt = _form.PointToScreen(screenPt);
                var pageViewTemp = Revu.Application.GetDocumentCanvasFromPoint(screenPt);
                if (pageViewTemp != null)
                {
                    var screenBounds = _form.RectangleToScreen(Rectangle.Round(_screenBounds.ToGDI()));
                    var pageContextCanvasRect = pageViewTemp.RectangleToClient(screenBounds).ToBB();

                    var pageBounds = new BBRectangleF(0, 0, pageViewTemp.Width, pageViewTemp.Height);

                    if (pageBounds.Contains(pageContextCanvasRect))
                    {
                        return pageViewTemp;
                    }
                }
            }
            return pageView;
        }

        /// <summary>
        /// Computes the inner disc and outer ring bounds in pDocumentCanvas client coordinates.
        /// On-screen placement uses the controller's screen bounds as the inner disc and makes the
        /// ring 32 scaled pixels wider on every side. pShowOnScreen is set to true only when the
        /// inner disc fits inside the canvas; otherwise both rectangles are overwritten with a
        /// fixed layout near the top-left corner.
        /// </summary>
        private void GetRectangles(Control pDocumentCanvas, out BBRectangleF pInnerRect, out BBRectangleF pOuterRect, out bool pShowOnScreen)
        {
            var scale = FormsUtil.ScaleFactorHiRes;

            pShowOnScreen = false;

            if (_onScreen)
            {
                var screenPt = new Point((int)_screenPos.X, (int)_screenPos.Y);
                screenPt = _form.PointToScreen(screenPt);
                var screenBounds = _form.RectangleToScreen(Rectangle.Round(_screenBounds.ToGDI()));
                var pageContextCanvasRect = pDocumentCanvas.RectangleToClient(screenBounds).ToBB();
                pInnerRect = pageContextCanvasRect;
                pOuterRect = pInnerRect;
                pOuterRect.Inflate(32 * scale, 32 * scale);

                var pageBounds = new BBRectangleF(0, 0, pDocumentCanvas.Width, pDocumentCanvas.Height);
                if (pageBounds.Contains(pInnerRect))
                {
                    pShowOnScreen = true;
                    return;
                }
            }

            // Fixed layout: inner diameter 64, outer 128, both centred at (80, 80), all multiplied
            // by scale. At scale 1, the outer square spans 16..144 and the inner 48..112 on both
            // axes.
            var innerDiameter = 64 * scale;
            var outerDiameter = innerDiameter + 64 * scale;

            var targetLeft = 80 * scale;
            var targetTop = 80 * scale;
            pOuterRect = new BBRectangleF(targetLeft - outerDiameter / 2, targetTop - outerDiameter / 2,
                outerDiameter, outerDiameter);
            pInnerRect = new BBRectangleF(targetLeft - innerDiameter / 2, targetTop - innerDiameter / 2,
                innerDiameter, innerDiameter);
        }

        /// <summary>
        /// Re-reads the selected annotations to set which items are enabled and which table entry
        /// each property currently matches. An item is enabled only when commenting is allowed and
        /// the manager reports the property for the selection. When there is no document, the NONE
        /// flags are used.
        /// </summary>
        public override void RefreshDisplay()
        {
            base.RefreshDisplay();

            var doc = Redline.Core.ActiveDocumentContext?.Document;
            var annots = Revu.Application.AnnotationPropertyManager.ActiveAnnotations;
            var flags = PDF.Security.DocSecurityFlags.SECURITY_FLAGS_NONE;
            if (doc != null)
            {
                flags = doc.DocSecurityFlags;
            }

            bool canComment = flags.CanComment;
            // With a selection, canComment also needs the first annotation to be editable and no
            // annotation to be locked or read-only.
            if (annots != null && annots.Count > 0)
            {
                canComment &= annots[0].Editable;
                foreach (var annot in annots)
                {
                    canComment &= !(annot.Locked || annot.ReadOnly);
                }
            }

            var supportedProperties = Revu.Application.AnnotationPropertyManager.AllSupportedProperties(annots);

            foreach (var item in _items)
            {
                switch (item.Type)
                {
                    case PropertyType.Color:
                        #region Color
                        item.Enabled = canComment
                            && (supportedProperties & AnnotationPropertyEnu.PropertyColor) == AnnotationPropertyEnu.PropertyColor;

                        // init marks that the first supporting annotation has been read; a later
                        // different value sets the result to null and stops the scan. The other
                        // cases reuse the same variable.
                        bool init = false;
                        BBColor? color = null;
                        if (item.Enabled && annots != null)
                        {
                            foreach (var annot in annots)
                            {
                                if ((annot.SupportedProperties & AnnotationPropertyEnu.PropertyColor) == AnnotationPropertyEnu.PropertyColor)
                                {
                                    var curColor = annot.Color;

                                    // Look for shape lines
                                    if (annot is AnnotationFreeText ft)
                                    {
                                        // Free text annotations are matched on their line color
                                        // rather than Color.
                                        curColor = ft.LineColor;
                                    }

                                    if (!init)
                                    {
                                        color = curColor;
                                        init = true;
                                    }
                                    else if (curColor != color)
                                    {
                                        color = null;
                                        break;
                                    }
                                }
                            }
                        }

                        // Reset before searching, so a disabled item, an empty selection or a
                        // mixed color all end at -1. The search leaves out the transparent entry,
                        // so a line color equal to it also gives -1.
                        _colorActive = -1;
                        if (color.HasValue)
                        {
                            for (int i = 0; i < COLORS.Length - 1; i++) // Skip the trans item
                            {
                                if (COLORS[i] == color.Value)
                                {
                                    _colorActive = i;
                                    break;
                                }
                            }
                        }
                        #endregion Color
                        break;

                    case PropertyType.ColorFill:
                        #region Fill Color
                        item.Enabled = canComment
                            && (supportedProperties & AnnotationPropertyEnu.PropertyColorFill) == AnnotationPropertyEnu.PropertyColorFill;

                        init = false;
                        BBColor? fillColor = null;
                        if (item.Enabled && annots != null)
                        {
                            foreach (var annot in annots)
                            {
                                if ((annot.SupportedProperties & AnnotationPropertyEnu.PropertyColorFill) == AnnotationPropertyEnu.PropertyColorFill)
                                {
                                    var curColor = annot.InteriorColor;

                                    if (!init)
                                    {
                                        fillColor = curColor;
                                        init = true;
                                    }
                                    else if (curColor != fillColor)
                                    {
                                        fillColor = null;
                                        break;
                                    }
                                }
                            }
                        }

                        _fillActive = -1;
                        if (fillColor.HasValue)
                        {
                            // Unlike the line color search, this one includes the transparent
                            // entry.
                            for (int i = 0; i < COLORS.Length; i++)
                            {
                                if (COLORS[i] == fillColor.Value)
                                {
                                    _fillActive = i;
                                    break;
                                }
                            }
                        }
                        #endregion Fill Color
                        break;

                    case PropertyType.LineWidth:
                        #region Line Width
                        item.Enabled = canComment
                            && (supportedProperties & AnnotationPropertyEnu.PropertyLineWidth) == AnnotationPropertyEnu.PropertyLineWidth;

                        init = false;
                        float width = -1;
                        if (item.Enabled && annots != null)
                        {
                            foreach (var annot in annots)
                            {
                                if ((annot.SupportedProperties & AnnotationPropertyEnu.PropertyLineWidth) == AnnotationPropertyEnu.PropertyLineWidth)
                                {
                                    var curWidth = annot.BorderWidth;

                                    if (!init)
                                    {
                                        width = curWidth;
                                        init = true;
                                    }
                                    else if (curWidth != width)
                                    {
                                        width = -1;
                                        break;
                                    }
                                }
                            }
                        }

                        _widthActive = -1;
                        // A width of -1 means none found or mixed. BBMath.Compare returning 0
                        // counts as a match, so a border width of 1 gives index 3.
                        if (width >= 0)
                        {
                            for (int i = 0; i < WIDTHS.Length; i++)
                            {
                                if (BBMath.Compare(width, WIDTHS[i]) == 0)
                                {
                                    _widthActive = i;
                                    break;
                                }
                            }
                        }
                        #endregion Line Width
                        break;

                    case PropertyType.Opacity:
                        #region Opacity
                        item.Enabled = canComment
                            && (supportedProperties & AnnotationPropertyEnu.PropertyOpacityDynamicHatch) == AnnotationPropertyEnu.PropertyOpacityDynamicHatch;

                        init = false;
                        float opacity = -1;
                        if (item.Enabled && annots != null)
                        {
                            foreach (var annot in annots)
                            {
                                if ((annot.SupportedProperties & AnnotationPropertyEnu.PropertyOpacityDynamicHatch) == AnnotationPropertyEnu.PropertyOpacityDynamicHatch)
                                {
                                    // Only markup annotations contribute an opacity; other
                                    // supporting annotations are skipped.
                                    var am = annot as AnnotationMarkup;
                                    if (am != null)
                                    {
                                        float curOpacity;
                                        if ((annot.SupportedProperties & AnnotationPropertyEnu.PropertyOpacityFill) == AnnotationPropertyEnu.PropertyOpacityFill)
                                        {
                                            // Properties that have a fill opacity, match either the fill opacity or the dynamic opacity, whichever is in use

                                            var tempCurFillColor = annot.InteriorColor;
                                            bool hatched = false;
                                            float curDynamicOpacity = am.Opacity;
                                            float curFillOpacity = opacity;
                                            if (am is AnnotationShapeBase shape)
                                            {
                                                curFillOpacity = shape.OpacityFill;
                                                hatched = shape.HasHatchPattern;
                                            }
                                            else if (am is AnnotationFreeText ft)
                                            {
                                                curFillOpacity = ft.OpacityFill;
                                            }

                                            // A transparent fill without hatching means the
                                            // dynamic opacity is the one in use; otherwise the
                                            // fill opacity is matched.
                                            if (AnnotationMarkup.IsColorTransparent(tempCurFillColor) && !hatched)
                                            {
                                                curOpacity = curDynamicOpacity;
                                            }
                                            else
                                            {
                                                curOpacity = curFillOpacity;
                                            }
                                        }
                                        else
                                        {
                                            // Annotations that only have the dynamic opacity slider

                                            curOpacity = am.Opacity;
                                        }

                                        if (!init)
                                        {
                                            opacity = curOpacity;
                                            init = true;
                                        }
                                        else if (curOpacity != opacity)
                                        {
                                            opacity = -1;
                                            break;
                                        }
                                    }
                                }
                            }
                        }

                        _opacityActive = -1;
                        // The search runs whenever at least one value was read; a mixed value,
                        // reset to -1, matches no entry, so the index stays -1. For example, two
                        // annotations at 0.5 give index 5, while 0.5 and 0.45 give -1.
                        if (init)
                        {
                            for (int i = 0; i < OPACITIES.Length; i++)
                            {
                                if (BBMath.Compare(opacity, OPACITIES[i]) == 0)
                                {
                                    _opacityActive = i;
                                    break;
                                }
                            }
                        }
                        #endregion Opacity
                        break;
                }
            }

            // If the selection changed so that the property being edited is no longer allowed,
            // fall back to select mode and the 15 degree step.
            if (_mode == PropertyMode.Use && !_items[_active].Enabled)
            {
                _mode = PropertyMode.Select;
                _controller.RotationResolutionInDegrees = 15f;
            }

            Invalidate();
        }

        /// <summary>
        /// Splits the available arc into pItemCount equal sectors, in degrees, adding pOffset -90
        /// to every start. With the Cos/Sin placement in ProcessPaint and y growing downward, -90
        /// points straight up, so sector 0 starts at the top. On-screen placement uses half the
        /// ring: 180..360, the left half, for Right pop-up menu alignment, and 0..180, the right
        /// half, otherwise. Examples: four items on a full ring give 90 degrees each, and ten
        /// opacities on a half ring give 18.
        /// </summary>
        private void GetAngles(int pItemCount, bool pShowOnScreen, out float pMin, out float pMax, out float pOffset, out float pDelta)
        {
            pOffset = -90;
            if (pShowOnScreen)
            {
                if (SystemInformation.PopupMenuAlignment == LeftRightAlignment.Right)
                {
                    pMin = 180;
                    pMax = 360;
                }
                else
                {
                    pMin = 0;
                    pMax = 180;
                }
            }
            else
            {
                pMin = 0;
                pMax = 360;
            }

            pDelta = (pMax - pMin) / pItemCount;
        }

        /// <summary>
        /// Draws the wheel on the canvas being painted. After the base paint, it stops if Exit was
        /// received, if the controller is not held, or if this canvas is not the one
        /// GetTargetCanvas picks, so the wheel appears on one canvas only.
        /// </summary>
        public override void ProcessPaint(DocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
        {
            base.ProcessPaint(pDocumentCanvas, pGraphics);

            if (_released)
            {
                return; // We've received an Exit call, so don't continue here.
            }
            if (!_hasControl)
            {
                return;
            }

            var pageView = GetTargetCanvas();

            if (pDocumentCanvas != pageView)
            {
                return;
            }

            pGraphics.SmoothingMode = PDFSmoothingMode.HighQuality;

            BBRectangleF innerRect;
            BBRectangleF outerRect;
            bool showOnScreen;
            // The inner rectangle's centre is the common origin for placing icons, spokes and
            // sectors.
            GetRectangles(pDocumentCanvas, out innerRect, out outerRect, out showOnScreen);
            var scale = FormsUtil.ScaleFactorHiRes;

            var innerDiameter = innerRect.Width;
            var outerDiameter = outerRect.Width;
            var controlOriginX = innerRect.X + innerRect.Width / 2;
            var controlOriginY = innerRect.Y + innerRect.Height / 2;

            // The black outer disc is the background for every mode and stays visible in the
            // unused half of a half ring.
            using (var subTransBrush = pGraphics.CreateBrush(BBColor.Black))
            {
                pGraphics.FillEllipse(subTransBrush, outerRect);
            }

            switch (_mode)
            {
                case PropertyMode.Select:
                    float min, max, offset, delta;
                    GetAngles(_items.Count, showOnScreen, out min, out max, out offset, out delta);

                    // Each item gets one sector. The active one is darkened with a wedge to the
                    // centre and marked along the rim by a blue arc inset one scaled pixel.
                    for (int i = 0; i < _items.Count; i++)
                    {
                        if (i == _active)
                        {
                            using (var curLineBrush = pGraphics.CreateBrush(BBColor.FromArgb(25, 25, 25)))
                            {
                                using (var circlePath = pGraphics.CreateGraphicsPath())
                                {
                                    circlePath.AddArc(outerRect, offset + delta * i + min, delta);
                                    // The line from the arc's last point to the centre, followed
                                    // by CloseFigure, turns the arc into a pie wedge; the inner
                                    // disc painted later hides its tip.
                                    circlePath.AddLine(circlePath.PathPoints[circlePath.PointCount - 1], outerRect.CenterPoint);
                                    circlePath.CloseFigure();
                                    pGraphics.FillPath(curLineBrush, circlePath);
                                }
                            }
                            using (var strokePen = pGraphics.CreatePen(BBColor.BB_BLUE10, 2.5f * scale + 1))
                            {
                                var rect = outerRect;
                                rect.Inflate(-1 * scale, -1 * scale);
                                pGraphics.DrawArc(strokePen, rect, offset + delta * i + min, delta);
                            }
                        }

                        // The icon centre sits at the middle angle of its sector, 16 scaled pixels
                        // in from the rim. In the fixed layout at scale 1, item 0 of four lies at
                        // -90 + 45 = -45 degrees on a radius of 64 - 16 = 48.
                        var angle = ((offset + i * delta + delta / 2 + min) * (Math.PI / 180));
                        var itemCenterX = controlOriginX + (outerDiameter / 2 - 16 * scale) * Math.Cos(angle);
                        var itemCenterY = controlOriginY + (outerDiameter / 2 - 16 * scale) * Math.Sin(angle);

                        var textRect = new BBRectangle(Convert.ToInt32(itemCenterX - 10 * scale), Convert.ToInt32(itemCenterY - 10 * scale),
                            Convert.ToInt32(20 * scale), Convert.ToInt32(20 * scale));
                        // Icons are 20 by 20 scaled pixels; disabled items pass 100 as the last
                        // argument, enabled ones null.
                        pGraphics.DrawBitmap(_items[i].Icon, textRect,
                            _items[i].Enabled ? null : (int?)100);
                    }

                    // Painted after the wedges so the centre shows only the label.
                    using (var innerBrush = pGraphics.CreateBrush(BBColor.FromArgb(30,30,30)))
                    {
                        pGraphics.FillEllipse(innerBrush, innerRect);
                    }

                    var itemText = _items[_active].Text;
                    // Disabled items are labelled in the system gray text color.
                    BBColor textColor = _items[_active].Enabled ? BBColor.White : SystemColors.GrayText.ToBBColor();
                    using (var textBrush = pGraphics.CreateBrush(textColor))
                    {
                        // Uses the canvas font. The text is centred in the whole outer rectangle,
                        // and since the inner disc is centred in it in both layouts, the label
                        // lands on the disc.
                        using (var font = pGraphics.PDFGraphicsFactory.CreateFont(pDocumentCanvas.Font.FontFamily.Name, pDocumentCanvas.Font.Size))
                        {
                            pGraphics.DrawString(itemText, font, textBrush, BBRectangle.Round(outerRect), PDF.Dependencies.BBTextFormatFlags.Centered);
                        }
                    }
                    break;

                case PropertyMode.Use:
                    switch (_items[_active].Type)
                    {
                        case PropertyType.Color:
                            // Line color mode leaves out the transparent entry and shows its
                            // sample as a ring; fill mode includes it and fills the centre.
                            DrawColorPanel(pGraphics, outerRect, innerRect, showOnScreen, false, false, _colorActive);
                            break;

                        case PropertyType.ColorFill:
                            DrawColorPanel(pGraphics, outerRect, innerRect, showOnScreen, true, true, _fillActive);
                            break;

                        case PropertyType.LineWidth:
                            // Twelve spokes, 30 degrees apart on a full ring or 15 on a half ring.
                            GetAngles(WIDTHS.Length, showOnScreen, out min, out max, out offset, out delta);

                            for (int i = 0; i < WIDTHS.Length; i++)
                            {
                                if (i == _widthActive)
                                {
                                    using (var curLineBrush = pGraphics.CreateBrush(BBColor.FromArgb(25, 25, 25)))
                                    {
                                        using (var circlePath = pGraphics.CreateGraphicsPath())
                                        {
                                            circlePath.AddArc(outerRect, offset + delta * i + min, delta);
                                            circlePath.AddLine(circlePath.PathPoints[circlePath.PointCount - 1], outerRect.CenterPoint);
                                            circlePath.CloseFigure();
                                            pGraphics.FillPath(curLineBrush, circlePath);
                                        }
                                    }
                                    using (var strokePen = pGraphics.CreatePen(BBColor.BB_BLUE10, 2.5f * scale + 1))
                                    {
                                        var rect = outerRect;
                                        rect.Inflate(-1 * scale, -1 * scale);
                                        pGraphics.DrawArc(strokePen, rect, offset + delta * i + min, delta);
                                    }
                                }

                                // Each spoke runs from 2 scaled pixels outside the inner disc to 2
                                // inside the rim, with its own width times scale as the pen width,
                                // so the ring previews every width.
                                using (var widthPen = pGraphics.CreatePen(BBColor.White, WIDTHS[i] * scale))
                                {
                                    var angle = ((offset + i * delta + delta / 2 + min) * (Math.PI / 180));
                                    float lineStartX = (float)(controlOriginX + (innerDiameter / 2 + 2 * scale) * Math.Cos(angle));
                                    float lineStartY = (float)(controlOriginY + (innerDiameter / 2 + 2 * scale) * Math.Sin(angle));
                                    float lineEndX = (float)(controlOriginX + (outerDiameter / 2 - 2 * scale) * Math.Cos(angle));
                                    float lineEndY = (float)(controlOriginY + (outerDiameter / 2 - 2 * scale) * Math.Sin(angle));
                                    pGraphics.DrawLine(widthPen, new BBPointF(lineStartX, lineStartY), new BBPointF(lineEndX, lineEndY));
                                }
                            }

                            using (var innerBrush = pGraphics.CreateBrush(BBColor.FromArgb(30, 30, 30)))
                            {
                                pGraphics.FillEllipse(innerBrush, innerRect);
                            }

                            // With no common width (-1), the centre stays empty.
                            if (_widthActive >= 0)
                            {
                                var title = FormatWidth(WIDTHS[_widthActive]);
                                using (var font = pGraphics.PDFGraphicsFactory.CreateFont(pDocumentCanvas.Font.FontFamily.Name, pDocumentCanvas.Font.Size))
                                {
                                    using (var whiteBrush = pGraphics.CreateBrush(BBColor.White))
                                    {
                                        pGraphics.DrawString(title, font, whiteBrush, BBRectangle.Round(outerRect), PDF.Dependencies.BBTextFormatFlags.Centered);
                                    }
                                }
                            }
                            break;

                        case PropertyType.Opacity:
                            GetAngles(OPACITIES.Length, showOnScreen, out min, out max, out offset, out delta);

                            // A checkerboard clipped to the ring shows through the partly
                            // transparent black sectors, so each sector shows its own opacity.
                            using (var opacityPath = pGraphics.CreateGraphicsPath())
                            {
                                var ellipseRect = outerRect;
                                ellipseRect.Inflate(-1 * scale, -1 * scale);

                                // PushGS and PopGS bracket the clip so the ellipse clip applies to
                                // the grid only.
                                pGraphics.PushGS(PDF.PDFGraphics.GSCloneEnum.BasicAndClipping);
                                opacityPath.AddEllipse(ellipseRect);
                                pGraphics.IntersectClip(opacityPath);

                                DrawGrid(pGraphics, outerRect);

                                pGraphics.PopGS();

                                // Only on the half-ring layout: black wedges cover the unused half
                                // of the checkerboard. For Right alignment (180..360), the wedge
                                // from -90 spanning 180 covers it, and the second wedge is skipped
                                // because max is 360. Otherwise min is 0, so only the wedge from
                                // 90 spanning 180 is drawn.
                                if (max - min < 360)
                                {
                                    if (min > 0)
                                    {
                                        using (var blackBrush = pGraphics.CreateBrush(BBColor.Black))
                                        {
                                            using (var circlePath = pGraphics.CreateGraphicsPath())
                                            {
                                                circlePath.AddArc(ellipseRect, offset, min);
                                                circlePath.AddLine(circlePath.PathPoints[circlePath.PointCount - 1], ellipseRect.CenterPoint);
                                                circlePath.CloseFigure();
                                                pGraphics.FillPath(blackBrush, circlePath);
                                            }
                                        }
                                    }

                                    if (max < 360)
                                    {
                                        using (var blackBrush = pGraphics.CreateBrush(BBColor.Black))
                                        {
                                            using (var circlePath = pGraphics.CreateGraphicsPath())
                                            {
                                                circlePath.AddArc(ellipseRect, max + offset, 360 - max);
                                                circlePath.AddLine(circlePath.PathPoints[circlePath.PointCount - 1], ellipseRect.CenterPoint);
                                                circlePath.CloseFigure();
                                                pGraphics.FillPath(blackBrush, circlePath);
                                            }
                                        }
                                    }
                                }

                                for (int i = 0; i < OPACITIES.Length; i++)
                                {
                                    // 1.0 gives alpha 255 and 0.1 gives (int)25.5 = 25.
                                    using (var curBrush = pGraphics.CreateBrush(BBColor.FromArgb((int)(OPACITIES[i] * 255), BBColor.Black)))
                                    {
                                        using (var circlePath = pGraphics.CreateGraphicsPath())
                                        {
                                            circlePath.AddArc(ellipseRect, offset + delta * i + min, delta);
                                            circlePath.AddLine(circlePath.PathPoints[circlePath.PointCount - 1], ellipseRect.CenterPoint);
                                            circlePath.CloseFigure();
                                            pGraphics.FillPath(curBrush, circlePath);
                                        }
                                    }
                                }

                                using (var whitePen = pGraphics.CreatePen(BBColor.Black, 2 * scale))
                                {
                                    pGraphics.DrawEllipse(whitePen, ellipseRect);
                                }

                                // With a known value, the centre shows the percentage and the
                                // active sector gets the blue rim arc; otherwise only the dark
                                // centre disc is drawn.
                                if (_opacityActive >= 0)
                                {
                                    using (var transBrush = pGraphics.CreateBrush(BBColor.FromArgb(30, 30, 30)))
                                    {
                                        pGraphics.FillEllipse(transBrush, innerRect);
                                    }

                                    // Rounding absorbs float error in the product, so 0.3f is
                                    // shown as "30%".
                                    var title = ((int)Math.Round(OPACITIES[_opacityActive] * 100)).ToString() + "%";
                                    using (var font = pGraphics.PDFGraphicsFactory.CreateFont(pDocumentCanvas.Font.FontFamily.Name, pDocumentCanvas.Font.Size))
                                    {
                                        using (var whiteBrush = pGraphics.CreateBrush(BBColor.White))
                                        {
                                            pGraphics.DrawString(title, font, whiteBrush, BBRectangle.Round(outerRect), PDF.Dependencies.BBTextFormatFlags.Centered);
                                        }
                                    }

                                    using (var whitePen = pGraphics.CreatePen(BBColor.BB_BLUE10, 2.5f * scale + 1))
                                    {
                                        pGraphics.DrawArc(whitePen, ellipseRect, offset + delta * _opacityActive + min, delta);
                                    }
                                }
                                else
                                {
                                    using (var transBrush = pGraphics.CreateBrush(BBColor.FromArgb(30, 30, 30)))
                                    {
                                        pGraphics.FillEllipse(transBrush, innerRect);
                                    }
                                }
                            }
                            break;

                        default:
                            return;
                    }
                    break;
                default:
                    return;
            }
        }

        /// <summary>
        /// Fills pRect with a 24 by 24 checkerboard, each box a 24th of the width and height. Boxes
        /// where x + y is odd are dark gray and the rest gray. Callers clip first, so only a circle
        /// of it shows.
        /// </summary>
        private void DrawGrid(APDFGraphics pGraphics, BBRectangleF pRect)
        {
            var boxWidth = pRect.Width / 24;
            var boxHeight = pRect.Height / 24;

            using (var darkBrush = pGraphics.CreateBrush(BBColor.DarkGray))
            using (var grayBrush = pGraphics.CreateBrush(BBColor.Gray))
            {
                for (int x = 0; x < 24; x++)
                {
                    for (int y = 0; y < 24; y++)
                    {
                        var boxRect = new BBRectangleF(pRect.X + boxWidth * x,
                            pRect.Y + boxHeight * y,
                            boxWidth, boxHeight);
                        pGraphics.FillRectangle((x + y) % 2 == 1 ? darkBrush : grayBrush,
                            boxRect);
                    }
                }
            }
        }

        /// <summary>
        /// Draws a ring of color sectors for line color mode (pIncludeTransparent and pFill false)
        /// or fill mode (both true), highlights the sector at pActiveIndex and shows a sample in
        /// the centre. Line color mode has 40 sectors of 9 degrees on a full ring; fill mode has 41
        /// sectors of about 8.78 degrees.
        /// </summary>
        private void DrawColorPanel(APDFGraphics pGraphics, BBRectangleF pOuterRect, BBRectangleF pInnerRect, bool pShowOnScreen,
            bool pIncludeTransparent, bool pFill, int pActiveIndex)
        {
            var scale = FormsUtil.ScaleFactorHiRes;

            var numberOfColors = pIncludeTransparent ? COLORS.Length : COLORS.Length - 1;
            float innerMin, innerMax, innerOffset, innerDelta;
            GetAngles(numberOfColors, pShowOnScreen, out innerMin, out innerMax, out innerOffset, out innerDelta);

            // Sectors are inset 2 scaled pixels from the outer rectangle, so the blue rim arc,
            // inset 1, lies over their outer edge.
            var colorRect = pOuterRect;
            colorRect.Inflate(-2 * scale, -2 * scale);

            // Checkerboard background for the transparent sector, with the unused half blacked out
            // on the half-ring layout. Line color mode needs neither, because the black outer disc
            // from ProcessPaint already lies behind it.
            if (pIncludeTransparent)
            {
                var outerBorderRect = pOuterRect;
                outerBorderRect.Inflate(-1 * scale, -1 * scale);

                using (var circlePath = pGraphics.CreateGraphicsPath())
                {
                    var innerRect = pOuterRect;
                    innerRect.Inflate(-2 * scale, -2 * scale);

                    pGraphics.PushGS(PDF.PDFGraphics.GSCloneEnum.BasicAndClipping);
                    circlePath.AddEllipse(innerRect);
                    pGraphics.IntersectClip(circlePath);

                    DrawGrid(pGraphics, pOuterRect);

                    pGraphics.PopGS();
                }

                using (var whitePen = pGraphics.CreatePen(BBColor.Black, 2 * scale))
                {
                    pGraphics.DrawEllipse(whitePen, outerBorderRect);
                }

                if (innerMax - innerMin < 360)
                {
                    if (innerMin > 0)
                    {
                        using (var blackBrush = pGraphics.CreateBrush(BBColor.Black))
                        {
                            using (var circlePath = pGraphics.CreateGraphicsPath())
                            {
                                circlePath.AddArc(colorRect, innerOffset, innerMin);
                                circlePath.AddLine(circlePath.PathPoints[circlePath.PointCount - 1], colorRect.CenterPoint);
                                circlePath.CloseFigure();
                                pGraphics.FillPath(blackBrush, circlePath);
                            }
                        }
                    }

                    if (innerMax < 360)
                    {
                        using (var blackBrush = pGraphics.CreateBrush(BBColor.Black))
                        {
                            using (var circlePath = pGraphics.CreateGraphicsPath())
                            {
                                circlePath.AddArc(colorRect, innerMax + innerOffset, 360 - innerMax);
                                circlePath.AddLine(circlePath.PathPoints[circlePath.PointCount - 1], colorRect.CenterPoint);
                                circlePath.CloseFigure();
                                pGraphics.FillPath(blackBrush, circlePath);
                            }
                        }
                    }
                }
            }

            // In fill mode the last sector uses the BBColor.Transparent brush over the
            // checkerboard.
            for (int i = 0; i < numberOfColors; i++)
            {
                using (var curBrush = pGraphics.CreateBrush(COLORS[i]))
                {
                    using (var circlePath = pGraphics.CreateGraphicsPath())
                    {
                        circlePath.AddArc(colorRect, innerMin + innerDelta * i + innerOffset, innerDelta);
                        circlePath.AddLine(circlePath.PathPoints[circlePath.PointCount - 1], colorRect.CenterPoint);
                        circlePath.CloseFigure();
                        pGraphics.FillPath(curBrush, circlePath);
                    }
                }
            }

            // A black disc slightly larger than the inner disc hides the sector tips and gives the
            // centre sample a border.
            var currentColorBorderRect = pInnerRect;
            currentColorBorderRect.Inflate(2 * scale, 2 * scale);

            using (var subTransBrush = pGraphics.CreateBrush(BBColor.Black))
            {
                pGraphics.FillEllipse(subTransBrush, currentColorBorderRect);
            }

            // With no common color, the centre stays black and no sector is highlighted.
            if (pActiveIndex < 0)
            {
                return;
            }

            var arcBorderRect = pOuterRect;
            arcBorderRect.Inflate(-1 * scale, -1 * scale);

            using (var strokePen = pGraphics.CreatePen(BBColor.BB_BLUE10, 2.5f * scale + 1))
            {
                pGraphics.DrawArc(strokePen, arcBorderRect, innerMin + innerDelta * pActiveIndex + innerOffset, innerDelta);
            }

            // Index 40 in fill mode is the transparent entry; its sample is a checkerboard clipped
            // to the inner disc with a black outline.
            if (pFill && pActiveIndex == COLORS.Length - 1) // Show Transparent fill
            {
                using (var circlePath = pGraphics.CreateGraphicsPath())
                {
                    var transRect = pInnerRect;

                    pGraphics.PushGS(PDF.PDFGraphics.GSCloneEnum.BasicAndClipping);
                    circlePath.AddEllipse(transRect);
                    pGraphics.IntersectClip(circlePath);

                    DrawGrid(pGraphics, pOuterRect);

                    pGraphics.PopGS();
                }

                var borderRect = pInnerRect;
                borderRect.Inflate(1 * scale, 1 * scale);
                using (var whitePen = pGraphics.CreatePen(BBColor.Black, 2 * scale))
                {
                    pGraphics.DrawEllipse(whitePen, borderRect);
                }
            }
            else if (pFill)
            {
                // Fill sample: the active color fills the whole inner disc.
                using (var fillBrush = pGraphics.CreateBrush(COLORS[pActiveIndex]))
                {
                    pGraphics.FillEllipse(fillBrush, pInnerRect);
                }
            }
            else
            {
                // Line color sample: a dark disc with a ring 4 scaled pixels wide in the active
                // color, inset 8 scaled pixels.
                using (var transBrush = pGraphics.CreateBrush(BBColor.FromArgb(30, 30, 30)))
                {
                    pGraphics.FillEllipse(transBrush, pInnerRect);
                }

                var borderRect = pInnerRect;
                borderRect.Inflate(-8 * scale, -8 * scale);
                using (var strokePen = pGraphics.CreatePen(COLORS[pActiveIndex], 4 * scale))
                {
                    pGraphics.DrawEllipse(strokePen, borderRect);
                }
            }
        }

        /// <summary>
        /// Returns single fraction glyphs for the quarter, half and three-quarter widths. Any other
        /// width uses float.ToString, which follows the current culture, so 2f gives "2".
        /// </summary>
        private string FormatWidth(float pWidth)
        {
            if (BBMath.Equals(pWidth, 0.25f))
            {
                return "¼";
            }
            else if (BBMath.Equals(pWidth, 0.5f))
            {
                return "½";
            }
            else if (BBMath.Equals(pWidth, 0.75f))
            {
                return "¾";
            }
            else
            {
                return pWidth.ToString();
            }
        }
        #endregion Methods

        #region IAnnotationPropertyProvider Implementation
        /// <summary>
        /// The provider getters return the entries at the current indices, converted to GDI colors
        /// for the two color properties. Each one requires its index to lie inside its table, which
        /// RotationChanged ensures before every UpdateAnnotations call.
        /// </summary>
        public Color Color
        {
            get { return COLORS[_colorActive].ToGDIColor(); }
        }

        public Color ColorFill
        {
            get { return COLORS[_fillActive].ToGDIColor(); }
        }

        public float OpacityDynamic
        {
            get { return OPACITIES[_opacityActive]; }
        }

        public float LineWidth
        {
            get { return WIDTHS[_widthActive]; }
        }
        #endregion
    }
}
