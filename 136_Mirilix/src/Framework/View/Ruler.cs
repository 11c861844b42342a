/*
 * Draws a document ruler along one edge of the view, horizontal when the control is wider than
 * tall and vertical otherwise. DoRefresh copies the page offset, scaled page size and true page
 * size from the view's DocumentContext into fields, and OnPaint reads them through axis-picking
 * properties to shade off-page areas and each annotation's extent, then hands ticks and labels to
 * a painter from UnitsManager. Mouse moves and leaves set the state for a solid cursor line and a
 * dashed snap line, each repainting at once. A right-click menu sets the application units.
 * SetDocumentView must be called before DoRefresh, which reads documentView without a null check.
 */
using System;
using Mirilix.Types.Core.Enums;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using Mirilix.Core.Graphics;
using DradeZa.Annotations;
using Mirilix.Utilities.GUI.Support;
using static DradeZa.APreferences;

namespace Mirilix.Framework.View
{
    /// <summary>
    /// Control used to display document ruler.
    /// </summary>
    public class Ruler : UserControl
    {
        #region Private Members

        DocumentView documentView;
        /// <summary>
        /// Page start in control coordinates for each axis, copied by DoRefresh; shading and tick
        /// positions are measured from it.
        /// </summary>
        BBPointF documentOffset;
        /// <summary>
        /// Scaled page size, used as the page's length in control coordinates.
        /// </summary>
        BBSizeF     pageSize;
        /// <summary>
        /// True page size; OnPaint divides the scaled length by this one to get distPerPixel.
        /// </summary>
        BBSizeF     pageViewSize;
        /// <summary>
        /// Last mouse position over the ruler, where the solid cursor line is drawn.
        /// </summary>
        BBPointF    mousePosition;
        bool        mouseOver;
        /// <summary>
        /// Created in OnRulerLoad, so it is null until the Load event has run.
        /// </summary>
        Font        rulerFont;
        IContainer  components = null;
        ContextMenuStrip contextMenuStrip;
        ToolStripMenuItem inchesToolStripMenuItem;
        ToolStripMenuItem centimetersToolStripMenuItem;
        ToolStripMenuItem millimetersToolStripMenuItem;
        ToolStripMenuItem pointsToolStripMenuItem;
        ToolStripMenuItem picasToolStripMenuItem;

        #endregion

        #region Constructors

        public Ruler()
        {
            this.InitializeComponent();
            mouseOver = false;
            documentView = null;
            // Without Redline.Core the control skips menu styling and all three event
            // subscriptions; Dispose checks Core again before removing the last two.
            if (Redline.Core == null) return;
            contextMenuStrip.Renderer    = ColorUtil.BB_RENDERER;
            contextMenuStrip.ForeColor   = ColorUtil.BB_COLOR_TABLE.ForeColor;
            Keg.OnUnitsChanged                            += this.UnitsChanged;
            Redline.Core.OnColorUpdate                   += this.ColorUpdated;
            Redline.Core.OnAnnotationsSwitch             += this.AnnotationsSwitched;
        }

        private bool IsHorizontal
        {
            // A square control counts as vertical.
            get { return this.Width > this.Height; }
        }

        private int RulerLength
        {
            get
            {
                if (!IsHorizontal)
                {
                    return this.Height;
                }
                return this.Width;
            }
        }

        /// <summary>
        /// Thickness across the ruler; tick lines are measured inward from this far edge.
        /// </summary>
        internal int RulerThickness
        {
            get
            {
                if (!IsHorizontal)
                {
                    return this.Width;
                }
                return this.Height;
            }
        }

        #endregion

        #region Properties

        internal void SetDocumentView(DocumentView pDocumentView)
        {
            documentView = pDocumentView;
        }

        private void OnRulerLoad(object sender, EventArgs e)
        {
            // Labels use 70 percent of the control's font size.
            float fontSize = this.Font.Size * 0.7f;
            this.rulerFont = new Font("Microsoft Sans Serif", fontSize);
        }

        private void ColorUpdated()
        {
            this.contextMenuStrip.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;
        }

        private void AnnotationsSwitched(List<Annotation> pList)
        {
            this.Invalidate();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Paints a seperator line.
        /// </summary>
        internal void Draw(Graphics g, Pen pen, float offset, float size)
        {
            // Draws from the bottom (or right) edge inward by size; on a 20-pixel-high horizontal
            // ruler a size of 5 runs from y = 20 to y = 15, and size = RulerThickness spans the
            // whole ruler.
            if (IsHorizontal)
                g.DrawLine( pen, offset, this.RulerThickness, offset, this.RulerThickness - size );
            else
                g.DrawLine( pen, this.RulerThickness, offset, this.RulerThickness - size, offset );
        }

        /// <summary>
        /// Paints an area
        /// </summary>
        private void FillArea(Graphics g, Brush brush, float start, float width)
        {
            // Fills a band across the full thickness, from start along the ruler's length.
            if (IsHorizontal)
                g.FillRectangle( brush, start, 0, width, this.Height );
            else
                g.FillRectangle( brush, 0, start, this.Width, width );
        }

        internal void Draw(Graphics g, Brush brush, string lab, float offset)
        {
            SizeF size = g.MeasureString( lab, rulerFont );

            if (IsHorizontal)
            {
                // Horizontal labels are centred on offset, 1 pixel below the top.
                g.DrawString( lab, rulerFont, brush, offset - size.Width / 2, 1 );
            }
            else
            {
                // After rotating by -90 degrees, control position y = offset lies at rotated x =
                // -offset, so subtracting half the text width centres the label there; rotating
                // back restores the transform for later drawing.
                g.RotateTransform( -90 );
                g.DrawString( lab, rulerFont, brush, -offset - size.Width / 2, 1 );
                g.RotateTransform( 90 );
            }
        }

        internal float PageOffset
        {
            get
            {
                if (!IsHorizontal)
                {
                    return documentOffset.Y;
                }
                return documentOffset.X;
            }
        }

        internal float PageLength
        {
            get
            {
                if (!IsHorizontal)
                {
                    return pageSize.Height;
                }
                return pageSize.Width;
            }
        }

        internal float PageViewLength
        {
            get
            {
                if (!IsHorizontal)
                {
                    return pageViewSize.Height;
                }
                return pageViewSize.Width;
            }
        }

        internal float MouseLocation
        {
            get
            {
                if (!IsHorizontal)
                {
                    return mousePosition.Y;
                }
                return mousePosition.X;
            }
        }

        /// <summary>
        /// Determine the indces for distances on the ruler
        /// </summary>
        private void GetRange(Rectangle clipRectangle, float distPerPixel, float step, out float min, out float max)
        {
            var lowEdge = IsHorizontal ? clipRectangle.Left : clipRectangle.Top;
            var highEdge = IsHorizontal ? clipRectangle.Right : clipRectangle.Bottom;
            // Converts the clip's two edges from control coordinates to ruler distances measured
            // from the page start.
            min = (float)(lowEdge - PageOffset) / distPerPixel;
            max = (float)(highEdge - PageOffset) / distPerPixel;
            // Float % keeps the sign of min. A positive remainder is subtracted, e.g. min 7.3 with
            // step 2 gives 6; a negative one is subtracted and then one more step, e.g. min -3
            // gives -3 + 1 - 2 = -4. Either way min ends on a whole step at or before its old
            // value, and max is widened by the same amounts.
            float remainder = min % step;
            if (remainder != 0f)
            {
                min -= remainder;
                max += remainder;
                if (remainder < 0f)
                {
                    min -= step;
                    max += step;
                }
            }
        }
        #endregion

        #region "Event Generators"

        /// <summary>
        /// Generates the ruler display
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            if (documentView == null)
            {
                // Without a view only the background is filled.
                e.Graphics.FillRectangle(ColorUtil.BB_COLOR_TABLE.BrushControl, e.ClipRectangle);
                return;
            }
            Graphics graphics = e.Graphics;
            // Three bands: dark before the page, light over it, and dark after it to the ruler's
            // end.
            this.FillArea(graphics, ColorUtil.BB_COLOR_TABLE.BrushControlDarkDark, 0f, PageOffset);
            this.FillArea(graphics, ColorUtil.BB_COLOR_TABLE.BrushControlLightLight, PageOffset, PageLength);
            this.FillArea(graphics, ColorUtil.BB_COLOR_TABLE.BrushControlDarkDark, PageOffset + PageLength, RulerLength - PageOffset - PageLength);
            this.PaintAnnotationAreas(graphics);
            float unitMultiplier = Redline.Core.UnitsManager.GetUnitMultiplier();
            float distPerPixel = PageLength / PageViewLength / unitMultiplier;
            // 0/0 gives NaN when both lengths are zero; painting then stops after the bands and
            // annotation shading, with no ticks, mouse lines or borders.
            if (float.IsNaN(distPerPixel))
            {
                return;
            }
            var rulerPainter = Redline.Core.UnitsManager.GetRulerPainter(this);
            float stepSize = rulerPainter.GetStepSize(distPerPixel);
            // The start of the range is rounded to the painter's step size so ticks fall on whole
            // steps.
            this.GetRange(e.ClipRectangle, distPerPixel, stepSize, out float start, out float end);
            rulerPainter.DoPaint(graphics, this.rulerFont, distPerPixel, stepSize, start, end);
            if (mouseOver)
            {
                // The dashed line marks the last snapped PDF point in control coordinates and is
                // skipped when that point is empty; the solid mouse line is drawn whenever the
                // mouse is over.
                BBPointF snapPoint = documentView.DocumentCanvas.PDFToScreen(Redline.Core.UnitsManager.LastSnapPDFPoint);
                Pen pen;
                if (!Redline.Core.UnitsManager.LastSnapPDFPoint.IsEmpty)
                {
                    pen = new Pen(ColorUtil.BB_COLOR_TABLE.SelectionAlternate, FormsUtil.ScaleFactorHiRes * 2f)
                    {
                        DashStyle = DashStyle.Custom,
                        DashPattern = new float[] { FormsUtil.ScaleUIHiRes(2), FormsUtil.ScaleUIHiRes(1) }
                    };
                    this.Draw(graphics, pen, (IsHorizontal ? snapPoint.X : snapPoint.Y), RulerThickness);
                    pen.Dispose();
                }
                pen = new Pen(ColorUtil.BB_COLOR_TABLE.SelectionAlternate, FormsUtil.ScaleFactorHiRes * 2f);
                this.Draw(graphics, pen, MouseLocation, RulerThickness);
                pen.Dispose();
            }
            // Border lines along both long edges of the clip area, at 0 and at RulerThickness - 1.
            if (IsHorizontal)
            {
                graphics.DrawLine(ColorUtil.BB_COLOR_TABLE.PenControlDarkDark, e.ClipRectangle.Left, RulerThickness - 1, e.ClipRectangle.Right, RulerThickness - 1);
                graphics.DrawLine(ColorUtil.BB_COLOR_TABLE.PenControlDarkDark, e.ClipRectangle.Left, 0, e.ClipRectangle.Right, 0);
                return;
            }
            graphics.DrawLine(ColorUtil.BB_COLOR_TABLE.PenControlDarkDark, RulerThickness - 1, e.ClipRectangle.Top, RulerThickness - 1, e.ClipRectangle.Bottom);
            graphics.DrawLine(ColorUtil.BB_COLOR_TABLE.PenControlDarkDark, 0, e.ClipRectangle.Top, 0, e.ClipRectangle.Bottom);
        }

        private void PaintAnnotationAreas(Graphics g)
        {
            BBPointF offset = BBPointF.Empty;
            // When the current interaction is a RulerHighlight, annotations being moved are shaded
            // shifted by its MoveOffsetScreen, so the shading follows the drag.
            var highlight = Redline.Core.InputManager.CurrentInteraction as RulerHighlight;
            if (highlight != null)
            {
                offset = highlight.MoveOffsetScreen;
            }

            if (documentView == null || documentView.DocumentContext == null)
                return;

            // Semi-transparent (alpha 140), so overlapping annotation bands show darker where they
            // meet.
            var brush = new SolidBrush(Color.FromArgb(140, ColorUtil.BB_BLUE10));
            
            foreach (var annotation in documentView.DocumentContext.ActiveAnnotations)
            {
                // Holding Alt, or the annotation being an AnnotationMeasureCount, makes it use its
                // own bounds whatever its grouping.
                bool paintAll = Redline.Core.InputManager.ALTDown;
                //Always paint if the object is a measurement.
                if (annotation is AnnotationMeasureCount)
                    paintAll = true;

                bool isGroupedChild = false;
                bool isGroupedParent = false;

                var annotationMarkup = annotation as AnnotationMarkup;

                if (annotationMarkup != null)
                {
                    isGroupedChild = annotationMarkup.IsGroupedChild;
                    isGroupedParent = annotationMarkup.IsGroupedParent;
                }
                // An ungrouped annotation, or any one with paintAll, uses its own bounds; a group
                // parent without paintAll uses bounds found with the first flag true; a grouped
                // child without paintAll keeps empty bounds and is not shaded.
                bool parentGroup = isGroupedParent && !paintAll;
                bool paintChild = paintAll || (!isGroupedParent && !isGroupedChild);
                BBRectangleF bounds = BBRectangleF.Empty;
                
                if (paintChild)
                {
                    bounds = Annotation.FindBoundingBoxControlPoints(new List<Annotation>(1)
                    {
                        annotation
                    }, false, false);
                }
                if (parentGroup)
                {
                    bounds = Annotation.FindBoundingBoxControlPoints(new List<Annotation>(1)
                    {
                        annotation
                    }, true, false);
                }
                // A highlight whose control-point bounds are zero in both directions falls back to
                // its Rect.
                if (annotation is AnnotationHighlight && (double)bounds.Width == 0.0 && (double)bounds.Height == 0.0)
                {
                    bounds = annotation.Rect;
                }
                // Shaded when either dimension is positive, so a straight horizontal or vertical
                // annotation still shows along its length.
                if (bounds.Width > 0f || bounds.Height > 0f)
                {
                    BBRectangleF screenBounds = documentView.DocumentCanvas.PDFToScreen(bounds);
                    if (IsHorizontal)
                    {
                        FillArea(g, brush, screenBounds.X + (annotation.Moving ? offset.X : 0f), screenBounds.Width);
                    }
                    else
                    {
                        FillArea(g, brush, screenBounds.Y + (annotation.Moving ? offset.Y : 0f), screenBounds.Height);
                    }
                }
            }
            brush.Dispose();
        }

        /// <summary>
        /// MouseMove handler.
        /// </summary>
        public void OnMouseMove(object sender, MouseEventArgs e)
        {
            mouseOver = true;
            mousePosition = e.Location.ToBB();
            // Refresh repaints at once rather than queueing a paint, so the mouse line keeps up
            // with the pointer.
            this.Refresh();
        }

        /// <summary>
        /// OnMouseLeave handler.
        /// </summary>
        public void OnMouseLeave(object sender)
        {
            mouseOver = false;
            this.Refresh();
        }

        public void DoRefresh()
        {
            DocumentContext documentContext = documentView.DocumentContext;
            // A null DocumentContext leaves the stored offset and sizes unchanged and skips the
            // repaint.
            if (documentContext == null)
            {
                return;
            }
            if (documentOffset != documentContext.Offset)
            {
                documentOffset = new BBPointF(documentContext.Offset.X, documentContext.Offset.Y);
            }
            // pageSize takes the scaled size and pageViewSize the true size of the active page.
            BBSizeF size = new BBSizeF(documentContext.GetScaledTrueWidth(documentContext.ActivePage), documentContext.GetScaledTrueHeight(documentContext.ActivePage));
            if (pageSize != size)
            {
                pageSize = size;
            }
            size = new BBSizeF(documentContext.GetTrueWidth(documentContext.ActivePage), documentContext.GetTrueHeight(documentContext.ActivePage));
            if (pageViewSize != size)
            {
                pageViewSize = size;
            }
            // Repaints on every call, whether or not any value changed.
            this.Refresh();
        }

        private void UnitsChanged(UnitsEnu pUnits)
        {
            this.Invalidate();
        }

        private void RulerMouseClick(object sender, MouseEventArgs e)
        {
            if ((e.Button & System.Windows.Forms.MouseButtons.Right) == System.Windows.Forms.MouseButtons.Right)
            {
                // Ticks only the item for the current units; a units value not listed leaves the
                // checks as they were.
                switch (Keg.ApplicationUnits)
                {
                    case UnitsEnu.Inches:
                        inchesToolStripMenuItem.Checked = true;
                        centimetersToolStripMenuItem.Checked = false;
                        millimetersToolStripMenuItem.Checked = false;
                        pointsToolStripMenuItem.Checked = false;
                        picasToolStripMenuItem.Checked = false;
                        break;
                    case UnitsEnu.Centimeters:
                        inchesToolStripMenuItem.Checked = false;
                        centimetersToolStripMenuItem.Checked = true;
                        millimetersToolStripMenuItem.Checked = false;
                        pointsToolStripMenuItem.Checked = false;
                        picasToolStripMenuItem.Checked = false;
                        break;
                    case UnitsEnu.Millimeters:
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
                // Shown at the click point in the ruler's coordinates.
                contextMenuStrip.Show(this, e.X, e.Y);
            }
        }

        private void inchesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Sets the application-wide units and refreshes the whole display, not just this
            // ruler.
            Keg.ApplicationUnits = UnitsEnu.Inches;
            Redline.Core.RefreshDisplay();
        }

        private void centimetersToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Keg.ApplicationUnits = UnitsEnu.Centimeters;
            Redline.Core.RefreshDisplay();
        }

        private void millimetersToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Keg.ApplicationUnits = UnitsEnu.Millimeters;
            Redline.Core.RefreshDisplay();
        }

        private void pointsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Keg.ApplicationUnits = UnitsEnu.Points;
            Redline.Core.RefreshDisplay();
        }

        private void picasToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Keg.ApplicationUnits = UnitsEnu.Picas;
            Redline.Core.RefreshDisplay();
        }

        #endregion

        #region Override Methods

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            if (disposing)
            {
                // Mirrors the constructor: the units event is removed always, the Core events only
                // when Core exists, and rulerFont may still be null if Load never ran.
                Keg.OnUnitsChanged -= this.UnitsChanged;
                if (Redline.Core != null)
                {
                    Redline.Core.OnColorUpdate -= this.ColorUpdated;
                    Redline.Core.OnAnnotationsSwitch -= this.AnnotationsSwitched;
                }
                rulerFont?.Dispose();
            }

            base.Dispose( disposing );
        }

        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Ruler));
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip( components );
            this.inchesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.centimetersToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.millimetersToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pointsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.picasToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.inchesToolStripMenuItem,
            this.centimetersToolStripMenuItem,
            this.millimetersToolStripMenuItem,
            this.pointsToolStripMenuItem,
            this.picasToolStripMenuItem});
            this.contextMenuStrip.Name = "contextMenuStrip";
            resources.ApplyResources(this.contextMenuStrip, "contextMenuStrip");
            // 
            // inchesToolStripMenuItem
            // 
            this.inchesToolStripMenuItem.Name = "inchesToolStripMenuItem";
            resources.ApplyResources(this.inchesToolStripMenuItem, "inchesToolStripMenuItem");
            this.inchesToolStripMenuItem.Click += new System.EventHandler(this.inchesToolStripMenuItem_Click);
            // 
            // centimetersToolStripMenuItem
            // 
            this.centimetersToolStripMenuItem.Name = "centimetersToolStripMenuItem";
            resources.ApplyResources(this.centimetersToolStripMenuItem, "centimetersToolStripMenuItem");
            this.centimetersToolStripMenuItem.Click += new System.EventHandler(this.centimetersToolStripMenuItem_Click);
            // 
            // millimetersToolStripMenuItem
            // 
            this.millimetersToolStripMenuItem.Name = "millimetersToolStripMenuItem";
            resources.ApplyResources(this.millimetersToolStripMenuItem, "millimetersToolStripMenuItem");
            this.millimetersToolStripMenuItem.Click += new System.EventHandler(this.millimetersToolStripMenuItem_Click);
            // 
            // pointsToolStripMenuItem
            // 
            this.pointsToolStripMenuItem.Name = "pointsToolStripMenuItem";
            resources.ApplyResources(this.pointsToolStripMenuItem, "pointsToolStripMenuItem");
            this.pointsToolStripMenuItem.Click += new System.EventHandler(this.pointsToolStripMenuItem_Click);
            // 
            // picasToolStripMenuItem
            // 
            this.picasToolStripMenuItem.Name = "picasToolStripMenuItem";
            resources.ApplyResources(this.picasToolStripMenuItem, "picasToolStripMenuItem");
            this.picasToolStripMenuItem.Click += new System.EventHandler(this.picasToolStripMenuItem_Click);
            // 
            // Ruler
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.DoubleBuffered = true;
            this.Name = "Ruler";
            this.Load += new System.EventHandler(this.OnRulerLoad);
            this.MouseClick += new System.Windows.Forms.MouseEventHandler(this.RulerMouseClick);
            this.contextMenuStrip.ResumeLayout(false);            
            this.ResumeLayout(false);            
        }
        #endregion

    }
}
