using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using DradeZa.Dependencies;
using DradeZa.PDFGraphics.ColorSpace.Patterns.Hatch;
using DradeZa.PDFGraphics.PathBuilder;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphicsWin.GDI;
using Mirilix.Core.Graphics;

namespace Mirilix.Redline.DockTabs.PropertyPanels.Hatch
{
    /// <summary>
    /// Draws one cell of a hatch pattern on a grid and edits it with the mouse: in Line mode a drag
    /// adds a line, in the dot modes a click adds a small or large dot, and in Select mode a click
    /// selects the element under the mouse. Points are in cell units, 0 to 1 with Y up, as the
    /// pattern stores them; they snap to the grid and, if asked, to the elements already drawn.
    /// </summary>
    public class HatchEditorControl : Control
    {
        public enum HatchInteractionEnum { Select, Line, DotSmall, DotLarge }

        public delegate void HatchHandler(HatchPattern pCurrentPattern);
        public delegate void ElementHanlder(HatchPattern.HatchElement pElement);

        public event HatchHandler OnHatchUpdate;
        public event ElementHanlder OnSelectedElementChange;

        // The grid divides the cell into eighths; content snaps within 8 pixels.
        private const int GRID_DIVISIONS = 8;
        private const float SNAP_PIXELS = 8.0f;

        private HatchPattern m_oHatch;
        private HatchPattern.HatchElement m_oSelectedElement;
        private HatchInteractionEnum m_eInteraction;
        private bool m_bSnapToGrid;
        private bool m_bSnapToContent;
        private BorderStyle m_eBorderStyle;

        private bool m_bDrawingLine;
        private BBPointF m_oLineStart;
        private BBPointF m_oLineEnd;

        public HatchEditorControl()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
            m_bSnapToGrid = true;
        }

        public BorderStyle BorderStyle
        {
            get { return m_eBorderStyle; }
            set { m_eBorderStyle = value; Invalidate(); }
        }

        /// <summary>
        /// The pattern edited; setting it drops the selection and reports the new pattern.
        /// </summary>
        public HatchPattern Hatch
        {
            get { return m_oHatch; }
            set
            {
                m_oHatch = value;
                m_bDrawingLine = false;
                SelectElement(null);
                HatchUpdated();
            }
        }

        public HatchPattern.HatchSizeEnu HatchSize
        {
            get { return m_oHatch != null ? m_oHatch.HatchSize : HatchPattern.HatchSizeEnu.QuarterInch; }
            set
            {
                if (m_oHatch != null && m_oHatch.HatchSize != value)
                {
                    m_oHatch.HatchSize = value;
                    HatchUpdated();
                }
            }
        }

        public float LineWidth
        {
            get { return m_oHatch != null ? m_oHatch.LineWidth : 1.0f; }
            set
            {
                if (m_oHatch != null && m_oHatch.LineWidth != value)
                {
                    m_oHatch.LineWidth = value;
                    HatchUpdated();
                }
            }
        }

        public bool SnapToGrid
        {
            get { return m_bSnapToGrid; }
            set { m_bSnapToGrid = value; }
        }

        public bool SnapToContent
        {
            get { return m_bSnapToContent; }
            set { m_bSnapToContent = value; }
        }

        public HatchPattern.HatchElement SelectedElement
        {
            get { return m_oSelectedElement; }
        }

        public HatchInteractionEnum Interaction
        {
            get { return m_eInteraction; }
            set
            {
                m_eInteraction = value;
                m_bDrawingLine = false;
                Cursor = value == HatchInteractionEnum.Select ? Cursors.Default : Cursors.Cross;
                Invalidate();
            }
        }

        public void DeleteSelectedElement()
        {
            if (m_oHatch != null && m_oSelectedElement != null)
            {
                m_oHatch.Delete(m_oSelectedElement);
                SelectElement(null);
                HatchUpdated();
            }
        }

        public void Clear()
        {
            if (m_oHatch != null)
            {
                m_oHatch.Clear();
                SelectElement(null);
                HatchUpdated();
            }
        }

        private void SelectElement(HatchPattern.HatchElement pElement)
        {
            if (m_oSelectedElement != pElement)
            {
                m_oSelectedElement = pElement;
                OnSelectedElementChange?.Invoke(pElement);
            }
            Invalidate();
        }

        private void HatchUpdated()
        {
            OnHatchUpdate?.Invoke(m_oHatch);
            Invalidate();
        }

        #region Cell geometry

        /// <summary>
        /// The cell is the largest square that fits, centred in the control.
        /// </summary>
        private RectangleF CellBounds
        {
            get
            {
                float size = Math.Max(1, Math.Min(ClientSize.Width, ClientSize.Height) - 1);
                return new RectangleF((ClientSize.Width - size) / 2.0f, (ClientSize.Height - size) / 2.0f, size, size);
            }
        }

        private BBPointF ToScreen(BBPointF pCellPoint)
        {
            RectangleF cell = CellBounds;
            return new BBPointF(cell.X + pCellPoint.X * cell.Width, cell.Y + (1.0f - pCellPoint.Y) * cell.Height);
        }

        private BBPointF ToCell(Point pScreenPoint)
        {
            RectangleF cell = CellBounds;
            return new BBPointF((pScreenPoint.X - cell.X) / cell.Width, 1.0f - (pScreenPoint.Y - cell.Y) / cell.Height);
        }

        /// <summary>
        /// Screen pixels for one point of the pattern's cell.
        /// </summary>
        private float PixelsPerPoint
        {
            get { return CellBounds.Width / m_oHatch.HatchPoints; }
        }

        private BBPointF Snap(BBPointF pCellPoint)
        {
            if (m_bSnapToContent && m_oHatch != null)
            {
                float bestDistance = float.MaxValue;
                BBPointF best = pCellPoint;
                foreach (HatchPattern.HatchElement element in m_oHatch)
                {
                    BBPointF snapPoint;
                    float distance;
                    if (element.TrySnapPoint(pCellPoint, SNAP_PIXELS / CellBounds.Width, out snapPoint, out distance) && distance < bestDistance)
                    {
                        bestDistance = distance;
                        best = snapPoint;
                    }
                }
                if (bestDistance < float.MaxValue)
                {
                    return best;
                }
            }

            if (m_bSnapToGrid)
            {
                return new BBPointF((float)Math.Round(pCellPoint.X * GRID_DIVISIONS) / GRID_DIVISIONS, (float)Math.Round(pCellPoint.Y * GRID_DIVISIONS) / GRID_DIVISIONS);
            }

            return pCellPoint;
        }

        #endregion

        #region Mouse

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Focus();

            if (m_oHatch == null || e.Button != MouseButtons.Left)
            {
                return;
            }

            BBPointF point = Snap(ToCell(e.Location));

            switch (m_eInteraction)
            {
                case HatchInteractionEnum.Select:
                    SelectElement(HitTest(e.Location));
                    break;

                case HatchInteractionEnum.Line:
                    m_bDrawingLine = true;
                    m_oLineStart = m_oLineEnd = point;
                    Capture = true;
                    break;

                case HatchInteractionEnum.DotSmall:
                case HatchInteractionEnum.DotLarge:
                    m_oHatch.AddDot(point, m_eInteraction == HatchInteractionEnum.DotSmall ? HatchPattern.DotSizeEnum.Small : HatchPattern.DotSizeEnum.Large);
                    HatchUpdated();
                    break;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            if (m_bDrawingLine)
            {
                m_oLineEnd = Snap(ToCell(e.Location));
                Invalidate();
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            if (m_bDrawingLine)
            {
                m_bDrawingLine = false;
                Capture = false;
                m_oLineEnd = Snap(ToCell(e.Location));

                // A click without a drag adds nothing.
                if (m_oLineEnd != m_oLineStart)
                {
                    m_oHatch.AddLine(m_oLineStart, m_oLineEnd);
                    HatchUpdated();
                }
                Invalidate();
            }
        }

        /// <summary>
        /// The topmost element whose selection outline holds the point, or null.
        /// </summary>
        private HatchPattern.HatchElement HitTest(Point pScreenPoint)
        {
            HatchPattern.HatchElement found = null;
            foreach (HatchPattern.HatchElement element in m_oHatch)
            {
                using (GraphicsPath path = ToGraphicsPath(element.GetSelectionPath(ToScreen, Math.Max(PixelsPerPoint, 3.0f))))
                {
                    if (path.IsVisible(pScreenPoint))
                    {
                        found = element;
                    }
                }
            }
            return found;
        }

        private static GraphicsPath ToGraphicsPath(PDFPath pPath)
        {
            BBPointF[] points = pPath.PathPoints;
            PointF[] gdiPoints = new PointF[points.Length];
            for (int i = 0; i < points.Length; ++i)
            {
                gdiPoints[i] = new PointF(points[i].X, points[i].Y);
            }
            return new GraphicsPath(gdiPoints, pPath.PathTypes);
        }

        #endregion

        #region Painting

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.Clear(BackColor);
            RectangleF cell = CellBounds;

            using (Pen gridPen = new Pen(Color.Gainsboro))
            {
                for (int i = 1; i < GRID_DIVISIONS; ++i)
                {
                    float offset = cell.Width * i / GRID_DIVISIONS;
                    g.DrawLine(gridPen, cell.X + offset, cell.Top, cell.X + offset, cell.Bottom);
                    g.DrawLine(gridPen, cell.Left, cell.Y + offset, cell.Right, cell.Y + offset);
                }
            }
            g.DrawRectangle(Pens.Gray, cell.X, cell.Y, cell.Width, cell.Height);

            if (m_oHatch != null)
            {
                g.SmoothingMode = SmoothingMode.HighQuality;

                // The elements draw themselves in points through the engine's graphics; the
                // transform scales the cell up to the screen, so line widths and dot sizes keep
                // their proportions.
                using (Bitmap bmp = new Bitmap((int)cell.Width + 1, (int)cell.Height + 1))
                {
                    APDFGraphics cellGraphics = PDFGraphicsFactoryGDI.Instance.CreatePDFGraphics(new PDFBitmapGDI(bmp), APDFGraphicsType.Normal);
                    cellGraphics.SmoothingMode = PDFSmoothingMode.AntiAlias;
                    cellGraphics.Transform = new BBMatrix(PixelsPerPoint, 0, 0, PixelsPerPoint, 0, 0);
                    var pen = cellGraphics.CreatePen(ForeColor.ToBBColor(), m_oHatch.LineWidth);
                    foreach (HatchPattern.HatchElement element in m_oHatch)
                    {
                        element.Draw(cellGraphics, pen, m_oHatch.HatchPoints, m_oHatch.HatchPoints);
                    }
                    pen.Dispose();
                    cellGraphics.Dispose();
                    g.DrawImage(bmp, cell.X, cell.Y);
                }

                if (m_oSelectedElement != null)
                {
                    using (GraphicsPath path = ToGraphicsPath(m_oSelectedElement.GetSelectionPath(ToScreen, Math.Max(PixelsPerPoint, 3.0f))))
                    using (Brush brush = new SolidBrush(Color.FromArgb(80, SystemColors.Highlight)))
                    {
                        g.FillPath(brush, path);
                    }
                }

                if (m_bDrawingLine)
                {
                    using (Pen pen = new Pen(SystemColors.Highlight) { DashStyle = DashStyle.Dash })
                    {
                        BBPointF start = ToScreen(m_oLineStart);
                        BBPointF end = ToScreen(m_oLineEnd);
                        g.DrawLine(pen, start.X, start.Y, end.X, end.Y);
                    }
                }
            }

            if (m_eBorderStyle != BorderStyle.None)
            {
                ControlPaint.DrawBorder(g, ClientRectangle, SystemColors.ControlDark, ButtonBorderStyle.Solid);
            }
        }

        #endregion
    }
}
