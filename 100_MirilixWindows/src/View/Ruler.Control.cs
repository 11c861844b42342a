/*
 * A WinForms control draws a ruler along one edge of a document view, and takes its orientation
 * from its shape. DoRefresh copies the screen offset and the active page's scaled and unscaled
 * sizes from the view's document context. OnPaint then shades the page span and the areas outside
 * it, marks the extent of active annotations, and passes tick drawing to a ruler painter made by
 * the units manager. UpdateMousePosition adds a marker line and HideMouse removes it, and a
 * right-click menu switches the application units. SetParent must run before DoRefresh, and until
 * it does, painting only fills the control.
 */
namespace Mirilix.Windows.View
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;
    using Mirilix.Core.Graphics;
    using Mirilix.Core.Utilities.UI.Support;
    using DradeZa;
    using DradeZa.Annotations;
    using Mirilix.Types.Core.Enums;
    using Mirilix.Windows.UI.Themes;
    using Mirilix.Windows.UI.Themes.Interfaces;
    using Mirilix.Windows.UI.WinForms.Controls.Utilities;
    using Mirilix.Windows.View.Input;
    using PDF = DradeZa;

    public class Ruler : UserControl
    {
        /// <summary>
        /// These brushes and pens are static, so every Ruler shares them. The text, active,
        /// inactive and line resources are built once, by the first constructor, from the light
        /// theme. The others are disposed and rebuilt whenever any instance handles a theme change.
        /// </summary>
        private static Brush _textBrush;
        private static Brush _ctrlBrush;
        private static Brush _highlightAnnotationBrush;
        private static Brush _activeRulerBrush;
        private static Brush _inactiveRulerBrush;
        private static Pen _linePen;
        private static Pen _mouseLinePen;
        private static Pen _lastSnapPointPen;
        private readonly InputManager _inputManager;
        private DocumentView _documentView = null;

        private BBPointF _offset;             // Offset relative to origin in screen pixels
        private BBSizeF _scaledPageSize;      // Size of the active page in screen pixels

        private BBSizeF _pageSize;            // Size of the active page in PDF units

        /// <summary>
        /// Holds the last value given to UpdateMousePosition, and it is drawn only while _showMouse
        /// is true.
        /// </summary>
        private BBPointF _mousePosition = BBPointF.Empty;

        private bool _showMouse;

        private Font _font;
        private int _fontHeight;

        private IRulerPainter _rulerPainter;

        public Pen LinePen => _linePen;
        public Brush TextBrush => _textBrush;

        /// <summary>
        /// RulerHeight is the thickness across the ruler and Length is its extent along it, so a
        /// 800x20 control has RulerHeight 20 and Length 800.
        /// </summary>
        internal int RulerHeight => IsHorizontal ? Height : Width;
        internal float MyOffset => IsHorizontal ? _offset.X : _offset.Y;
        private float MyScaledPageSize => IsHorizontal ? _scaledPageSize.Width : _scaledPageSize.Height;
        private float MyPageSize => IsHorizontal ? _pageSize.Width : _pageSize.Height;
        private float MyMousePosition => IsHorizontal ? _mousePosition.X : _mousePosition.Y;
        /// <summary>
        /// A square control counts as vertical, because only a strictly greater width makes it
        /// horizontal.
        /// </summary>
        private bool IsHorizontal => Width > Height;
        private int Length => IsHorizontal ? Width : Height;

        public Ruler()
        {
            InitializeComponent();

            // The null check on one static brush decides whether the shared resources already
            // exist, so later instances reuse the first instance's brushes and pen.
            if (_textBrush == null)
            {
                ITheme theme = BBTheme.LightTheme;
                _textBrush = new SolidBrush(theme.PrimaryTextColor);
                _activeRulerBrush = new SolidBrush(theme.UIForegroundColor);
                _inactiveRulerBrush = new SolidBrush(theme.CanvasColor);
                _linePen = new Pen(theme.PrimaryTextColor);
            }

            _showMouse = false;

            _documentView = null;

            contextMenuStrip.Renderer = new NorraReltripRenderer(BBTheme.Theme);

            // These are static events, so they keep a reference to this control until BBDispose
            // removes the handlers from Dispose.
            PDF.APreferences.Keg.OnUnitsChanged += this.UnitsManager_OnUnitsChanged;

            BBTheme.ThemeChanged += this.OnThemeChanged;

            Redline.Core.OnAnnotationsSwitch += DoAnnotationsSwitch;

            _inputManager = Redline.Core.InputManager;

            // Called directly so that _ctrlBrush and the highlight and mouse resources exist
            // before the first paint.
            OnThemeChanged(null, null);
        }

        private void BBDispose()
        {
            PDF.APreferences.Keg.OnUnitsChanged -= this.UnitsManager_OnUnitsChanged;
            BBTheme.ThemeChanged -= this.OnThemeChanged;
            Redline.Core.OnAnnotationsSwitch -= DoAnnotationsSwitch;
        }

        private void OnThemeChanged(object? sender, EventArgs? e)
        {
            _ctrlBrush?.Dispose();
            _ctrlBrush = new SolidBrush(BBTheme.Theme.ControlFillColor);

            _highlightAnnotationBrush?.Dispose();
            _highlightAnnotationBrush = new SolidBrush(Color.FromArgb(140, BBTheme.Theme.MirilixBlueColor));

            _mouseLinePen?.Dispose();
            // The width scales with the high-resolution UI factor, for example 2 pixels at factor
            // 1 and 3 at factor 1.5.
            _mouseLinePen = new Pen(BBTheme.Theme.OrangeColor, FormsUtil.ScaleFactorHiRes * 2f);

            _lastSnapPointPen?.Dispose();
            // In GDI+ the DashPattern entries are multiples of the pen width, so the dash and gap
            // lengths grow with both the scale factor and the pen width.
            _lastSnapPointPen = new Pen(BBTheme.Theme.OrangeColor, FormsUtil.ScaleFactorHiRes * 2f)
            {
                DashStyle = DashStyle.Custom,
                DashPattern = [
                    FormsUtil.ScaleUIHiRes(2),
                    FormsUtil.ScaleUIHiRes(1)
                ]
            };

            Invalidate();
        }

        internal void SetParent(DocumentView pDocumentView)
        {
            _documentView = pDocumentView;
        }

        private void Ruler_Load(object sender, EventArgs e)
        {
            // The tick font is 70% of the control font and is created only on Load, so _font and
            // _fontHeight are unset before the control loads.
            float size = Font.Size * .7f;
            _font = new Font("Microsoft Sans Serif", size);
            _fontHeight = _font.Height;
        }

        private void DoAnnotationsSwitch(List<Annotation> pAnnotations)
        {
            Invalidate();
        }

        /// <summary>
        /// Each line starts at the inner edge (the bottom of a horizontal ruler or the right of a
        /// vertical one) and runs pHeight toward the outer edge. For example, with height 20,
        /// position 100 and pHeight 5, it runs from (100,20) to (100,15).
        /// </summary>
        internal void DrawLine(Graphics g, Pen pPen, float pPosition, float pHeight)
        {
            if (IsHorizontal)
            {
                g.DrawLine(pPen, pPosition, RulerHeight, pPosition, RulerHeight - pHeight);
            }
            else
            {
                g.DrawLine(pPen, RulerHeight, pPosition, RulerHeight - pHeight, pPosition);
            }
        }

        private void Fill(Graphics g, Brush pBrush, float pStart, float pLength)
        {
            if (IsHorizontal)
            {
                g.FillRectangle(pBrush, pStart, 0, pLength, Height);
            }
            else
            {
                g.FillRectangle(pBrush, 0, pStart, Width, pLength);
            }
        }

        /// <summary>
        /// Horizontal text is centred on pPosition, one pixel below the top. Vertical text is drawn
        /// in a frame rotated -90 degrees, where the rotated point (-pPosition, 1) lands on the
        /// device point (1, pPosition), so the text reads bottom to top. Rotating back by 90
        /// restores the previous transform.
        /// </summary>
        internal void DrawString(Graphics g, Brush pBrush, string pString, float pPosition)
        {
            SizeF size = g.MeasureString(pString, _font);

            if (IsHorizontal)
            {
                g.DrawString(pString, _font, pBrush, pPosition - size.Width / 2, 1);
            }
            else
            {
                g.RotateTransform(-90);
                g.DrawString(pString, _font, pBrush, -pPosition - size.Width / 2, 1);
                g.RotateTransform(90);
            }
        }

        /// <summary>
        /// Converts the clipped pixel range into ruler units as (pixel - offset) / pUnitLength, so
        /// pUnitLength acts as pixels per unit. It then moves pLow down to a multiple of pStep and
        /// widens pHigh by the same amount, so ticks start on the step grid.
        /// </summary>
        private void GetLowHigh(Rectangle pClipRectangle, float pUnitLength, float pStep, out float pLow, out float pHigh)
        {
            int clipMin = IsHorizontal ? pClipRectangle.Left : pClipRectangle.Top;
            int clipMax = IsHorizontal ? pClipRectangle.Right : pClipRectangle.Bottom;

            pLow = ((float)clipMin - MyOffset) / pUnitLength;
            pHigh = ((float)clipMax - MyOffset) / pUnitLength;

            // C# % keeps the dividend's sign. With step 1 and low 2.3, modul is 0.3, so low
            // becomes 2. With low -2.3, modul is -0.3, so low first becomes -2.0 and the extra
            // step then takes it to -3.0, below the original value.
            float modul = pLow % pStep;
            if (modul != 0.0)
            {
                pLow -= modul;
                pHigh += modul;

                // Take care of problematic (negative) numbers
                if (modul < 0f)
                {
                    pLow -= pStep;
                    pHigh += pStep;
                }
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // With no document view there is no page geometry, so the clip area just gets the
            // control colour.
            if (_documentView == null)
            {
                e.Graphics.FillRectangle(_ctrlBrush, e.ClipRectangle);
                return;
            }

            Graphics g = e.Graphics;

            // Background
            this.Fill(g, _inactiveRulerBrush, 0, MyOffset);
            this.Fill(g, _activeRulerBrush, MyOffset, MyScaledPageSize);
            this.Fill(g, _inactiveRulerBrush, MyOffset + MyScaledPageSize, Length - MyOffset - MyScaledPageSize);

            HighlightActiveAnnotations(g);

            float unitMultiplier = Redline.Core.UnitsManager.GetUnitMultiplier();

            // The result is NaN when both page sizes are zero, as they are before DoRefresh has
            // run, and painting then stops after the background and highlights.
            float unitsPerPixel = MyScaledPageSize / MyPageSize / unitMultiplier;
            if (float.IsNaN(unitsPerPixel))
            {
                return;
            }

            // The painter is created lazily on the first successful paint and replaced when the
            // units change.
            _rulerPainter ??= Redline.Core.UnitsManager.CreateRulerPainter(this);

            var step = _rulerPainter.GetStepSize(unitsPerPixel);

            GetLowHigh(e.ClipRectangle, unitsPerPixel, step, out float low, out float high);
            _rulerPainter.DoPaint(g, _fontHeight, unitsPerPixel, step, low, high);

            // The snap-point line is drawn before the mouse line, so the mouse line appears on top
            // where they overlap. Both lines span the ruler's full thickness.
            if (_showMouse)
            {
                if (!Redline.Core.UnitsManager.LastSnapPDFPoint.IsEmpty)
                {
                    BBPointF p = _documentView.DocumentCanvas.PDFToScreen(Redline.Core.UnitsManager.LastSnapPDFPoint);
                    DrawLine(g, _lastSnapPointPen, IsHorizontal ? p.X : p.Y, RulerHeight);
                }

                DrawLine(g, _mouseLinePen, MyMousePosition, RulerHeight);
            }

            // Border
            if (IsHorizontal)
            {
                // The border lines are drawn only across the clip rectangle, which is enough
                // because the rest was not invalidated.
                g.DrawLine(LinePen, e.ClipRectangle.Left, RulerHeight - 1, e.ClipRectangle.Right, RulerHeight - 1);
                g.DrawLine(LinePen, e.ClipRectangle.Left, 0, e.ClipRectangle.Right, 0);
            }
            else
            {
                g.DrawLine(LinePen, RulerHeight - 1, e.ClipRectangle.Top, RulerHeight - 1, e.ClipRectangle.Bottom);
                g.DrawLine(LinePen, 0, e.ClipRectangle.Top, 0, e.ClipRectangle.Bottom);
            }
        }

        private void HighlightActiveAnnotations(Graphics g)
        {
            // While a RulerHighlight interaction is active, its screen offset shifts the
            // highlights of annotations flagged as Moving, so the shading follows the move.
            BBPointF moveOffset = BBPointF.Empty;
            RulerHighlight rh = _inputManager.CurrentInteraction as RulerHighlight;
            if (rh != null)
            {
                moveOffset = rh.MoveOffsetScreen;
            }

            if (_documentView?.DocumentContext == null)
            {
                return;
            }

            foreach (Annotation ann in _documentView.DocumentContext.ActiveAnnotations)
            {
                bool altDown = _inputManager.ALTDown;
                // Count annotations are handled as if ALT were held, so they always get their own
                // highlight even inside a group.
                if (ann is AnnotationMeasureCount)
                {
                    altDown = true;
                }

                // If the annotation is a child of a grouped annotation then just highlight the parent
                bool isChild = false;
                bool isGroup = false;
                if (ann is AnnotationMarkup markupAnn)
                {
                    isChild = markupAnn.IsGroupedChild;
                    isGroup = markupAnn.IsGroupedParent;
                }

                // A group only highlights its total area, not the individual children
                bool highlightGroup = isGroup && !altDown;

                // Only highlight the status if the annotation is not a child or a group or ALT is down
                bool highlightChild = altDown || (!isGroup && !isChild);

                BBRectangleF status = BBRectangleF.Empty;
                if (highlightChild)
                {
                    status = Annotation.FindBoundingBoxControlPoints(new List<Annotation>(1) { ann });
                }

                if (highlightGroup)
                {
                    status = Annotation.FindBoundingBoxControlPoints(new List<Annotation>(1) { ann }, true);
                }

                // If it's a highlight and it's collapsed, use the main Rect to size the highlight
                if (ann is AnnotationHighlight && status.Width == 0 && status.Height == 0)
                {
                    status = ann.Rect;
                }

                // An empty box, such as that of a grouped child without ALT, draws nothing.
                if (status.Width > 0 || status.Height > 0)
                {
                    BBRectangleF s = _documentView.DocumentCanvas.PDFToScreen(status);
                    if (IsHorizontal)
                    {
                        Fill(g, _highlightAnnotationBrush, s.X + (ann.Moving ? moveOffset.X : 0), s.Width);
                    }
                    else
                    {
                        Fill(g, _highlightAnnotationBrush, s.Y + (ann.Moving ? moveOffset.Y : 0), s.Height);
                    }
                }
            }
        }

        /// <summary>
        /// Refresh repaints at once rather than only invalidating, so the marker keeps up with
        /// mouse movement. HideMouse only invalidates.
        /// </summary>
        public void UpdateMousePosition(BBPoint mousePosition)
        {
            _showMouse = true;
            _mousePosition = mousePosition;
            Refresh();
        }

        public void HideMouse()
        {
            _showMouse = false;
            Invalidate();
        }

        /// <summary>
        /// Requires SetParent to have run, because _documentView is used without a null check. It
        /// does nothing when there is no document context.
        /// </summary>
        public void DoRefresh()
        {
            DocumentContext dc = _documentView.DocumentContext;
            if (dc == null)
            {
                return;
            }

            if (_offset != dc.ScreenOffset)
            {
                _offset = new BBPointF(dc.ScreenOffset.X, dc.ScreenOffset.Y);
            }

            // Both sizes come from the active page, so the shaded page band and the tick scale
            // always describe that page only.
            _scaledPageSize = new BBSizeF(dc.GetScaledWidth(dc.ActivePage), dc.GetScaledHeight(dc.ActivePage));
            _pageSize = new BBSizeF(dc.GetWidth(dc.ActivePage), dc.GetHeight(dc.ActivePage));

            Invalidate();
        }

        private void UnitsManager_OnUnitsChanged(UnitsEnu pNewUnits)
        {
            // A new painter is built for the new units, and the next paint uses it.
            _rulerPainter = Redline.Core.UnitsManager.CreateRulerPainter(this);
            Invalidate();
        }

        private void Ruler_MouseClick(object sender, MouseEventArgs e)
        {
            // Before the menu opens, the item for the current units is checked and the rest are
            // cleared. Metric maps to centimetres and Metric_Large to millimetres. A units value
            // outside these cases leaves the checks as they were.
            if ((e.Button & MouseButtons.Right) == MouseButtons.Right)
            {
                switch (PDF.APreferences.Keg.ApplicationUnits)
                {
                    case UnitsEnu.US_Imperial:
                        inchesToolStripMenuItem.Checked = true;
                        centimetersToolStripMenuItem.Checked = false;
                        millimetersToolStripMenuItem.Checked = false;
                        pointsToolStripMenuItem.Checked = false;
                        picasToolStripMenuItem.Checked = false;
                        break;
                    case UnitsEnu.Metric:
                        inchesToolStripMenuItem.Checked = false;
                        centimetersToolStripMenuItem.Checked = true;
                        millimetersToolStripMenuItem.Checked = false;
                        pointsToolStripMenuItem.Checked = false;
                        picasToolStripMenuItem.Checked = false;
                        break;
                    case UnitsEnu.Metric_Large:
                        inchesToolStripMenuItem.Checked = false;
                        centimetersToolStripMenuItem.Checked = false;
                        millimetersToolStripMenuItem.Checked = true;
                        pointsToolStripMenuItem.Checked = false;
                        picasToolStripMenuItem.Checked = false;
                        break;
                    case UnitsEnu.Points:
                        inchesToolStripMenuItem.Checked = false;
                        centimetersToolStripMenuItem.Checked = false;
                        millimetersToolStripMenuItem.Checked = false;
                        pointsToolStripMenuItem.Checked = true;
                        picasToolStripMenuItem.Checked = false;
                        break;
                    case UnitsEnu.Picas:
                        inchesToolStripMenuItem.Checked = false;
                        centimetersToolStripMenuItem.Checked = false;
                        millimetersToolStripMenuItem.Checked = false;
                        pointsToolStripMenuItem.Checked = false;
                        picasToolStripMenuItem.Checked = true;
                        break;
                }

                contextMenuStrip.Show(this, e.X, e.Y);
            }
        }

        private void inchesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Each menu handler only sets the preference and asks for a display refresh. The
            // ruler's painter changes through UnitsManager_OnUnitsChanged if the units-changed
            // event fires.
            PDF.APreferences.Keg.ApplicationUnits = UnitsEnu.US_Imperial;
            Redline.Core.RefreshDisplay();
        }

        private void centimetersToolStripMenuItem_Click(object sender, EventArgs e)
        {
            PDF.APreferences.Keg.ApplicationUnits = UnitsEnu.Metric;
            Redline.Core.RefreshDisplay();
        }

        private void millimetersToolStripMenuItem_Click(object sender, EventArgs e)
        {
            PDF.APreferences.Keg.ApplicationUnits = UnitsEnu.Metric_Large;
            Redline.Core.RefreshDisplay();
        }

        private void pointsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            PDF.APreferences.Keg.ApplicationUnits = UnitsEnu.Points;
            Redline.Core.RefreshDisplay();
        }

        private void picasToolStripMenuItem_Click(object sender, EventArgs e)
        {
            PDF.APreferences.Keg.ApplicationUnits = UnitsEnu.Picas;
            Redline.Core.RefreshDisplay();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The event handlers are removed on both the disposing and the finalizer paths, but
            // the font is released only when disposing.
            BBDispose();

            if (disposing && (components != null))
            {
                components.Dispose();
            }

            if (disposing)
            {
                _font?.Dispose();
                _font = null;
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(Ruler));
            contextMenuStrip = new ContextMenuStrip(components);
            inchesToolStripMenuItem = new ToolStripMenuItem();
            centimetersToolStripMenuItem = new ToolStripMenuItem();
            millimetersToolStripMenuItem = new ToolStripMenuItem();
            pointsToolStripMenuItem = new ToolStripMenuItem();
            picasToolStripMenuItem = new ToolStripMenuItem();
            contextMenuStrip.SuspendLayout();
            SuspendLayout();
            // 
            // contextMenuStrip
            // 
            contextMenuStrip.Items.AddRange(new ToolStripItem[] { inchesToolStripMenuItem, centimetersToolStripMenuItem, millimetersToolStripMenuItem, pointsToolStripMenuItem, picasToolStripMenuItem });
            contextMenuStrip.Name = "contextMenuStrip";
            resources.ApplyResources(contextMenuStrip, "contextMenuStrip");
            // 
            // inchesToolStripMenuItem
            // 
            inchesToolStripMenuItem.Name = "inchesToolStripMenuItem";
            resources.ApplyResources(inchesToolStripMenuItem, "inchesToolStripMenuItem");
            inchesToolStripMenuItem.Click += inchesToolStripMenuItem_Click;
            // 
            // centimetersToolStripMenuItem
            // 
            centimetersToolStripMenuItem.Name = "centimetersToolStripMenuItem";
            resources.ApplyResources(centimetersToolStripMenuItem, "centimetersToolStripMenuItem");
            centimetersToolStripMenuItem.Click += centimetersToolStripMenuItem_Click;
            // 
            // millimetersToolStripMenuItem
            // 
            millimetersToolStripMenuItem.Name = "millimetersToolStripMenuItem";
            resources.ApplyResources(millimetersToolStripMenuItem, "millimetersToolStripMenuItem");
            millimetersToolStripMenuItem.Click += millimetersToolStripMenuItem_Click;
            // 
            // pointsToolStripMenuItem
            // 
            pointsToolStripMenuItem.Name = "pointsToolStripMenuItem";
            resources.ApplyResources(pointsToolStripMenuItem, "pointsToolStripMenuItem");
            pointsToolStripMenuItem.Click += pointsToolStripMenuItem_Click;
            // 
            // picasToolStripMenuItem
            // 
            picasToolStripMenuItem.Name = "picasToolStripMenuItem";
            resources.ApplyResources(picasToolStripMenuItem, "picasToolStripMenuItem");
            picasToolStripMenuItem.Click += picasToolStripMenuItem_Click;
            // 
            // Ruler
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.White;
            DoubleBuffered = true;
            Name = "Ruler";
            Load += Ruler_Load;
            MouseClick += Ruler_MouseClick;
            contextMenuStrip.ResumeLayout(false);
            ResumeLayout(false);
        }

        /// <summary>
        /// This container owns the context menu and is disposed together with the control.
        /// </summary>
        private IContainer components;
        private ContextMenuStrip contextMenuStrip;
        private ToolStripMenuItem inchesToolStripMenuItem;
        private ToolStripMenuItem centimetersToolStripMenuItem;
        private ToolStripMenuItem millimetersToolStripMenuItem;
        private ToolStripMenuItem pointsToolStripMenuItem;
        private ToolStripMenuItem picasToolStripMenuItem;
        #endregion
    }
}
