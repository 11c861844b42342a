/*
 * Records each drawing call twice: once drawn straight onto the background Graphics, and once as a
 * flat item filed into a grid of page cells so it can be composited later. Opaque strokes and
 * fills are drawn as given, partly transparent ones are drawn with a flattened solid colour, and
 * fully transparent ones are dropped. Every recorded item is transformed by SCALE_FACTOR times the
 * current background transform into the same scaled space as the cell rectangles, then added to
 * each cell its bounds touch. Clip and blend changes go into mGraphicStates tagged with the
 * running item id, which fixes their order relative to the items. Nested layers are separate
 * instances that FlatenLayer merges cell by cell as images, and DrawToPreview finally renders
 * every cell with progress and cancel checks.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using DradeZa.PDFGraphics.DrawImage;
using DradeZa.PDFGraphics.Rendering.Flattening;
using DradeZa.PDFGraphics.Rendering.Flattening.FlatItems;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.GDI;
using DradeZa.PDFPrinting;
using DradeZa.Util;
using Mirilix.Utilities.Redline;

namespace DradeZa.PDFGraphics.Rendering
{
    /// <summary>
    /// Splits the page into GridRegion cells and buckets flattened drawing items into them while
    /// still drawing onto the inherited background Graphics.
    /// </summary>
    class PDFGraphicsGDIFlattener : PDFGraphicsGDI
    {
        /// <summary>
        /// Multiplies into every recording transform and every cell rectangle, so a 1 inch cell
        /// (100 hundredths) spans 500 units of scaled space.
        /// </summary>
        public const float SCALE_FACTOR = 5;
        /// <summary>
        /// Holds clip regions and blend modes keyed by item id, and supplies the stroke and fill
        /// alpha used when colours are built.
        /// </summary>
        private FlatGraphicStateList mGraphicStates;
        private float mPageWidth;
        private float mPageHeight;
        private float mHorizontalRes;
        private float mVerticalRes;
        /// <summary>
        /// Running sequence number; items take its current value, and clip or blend records use it
        /// to mark where in the sequence they apply.
        /// </summary>
        private uint mItemId;
        private int mGridCountWidth;
        private int mGridCountHeight;
        /// <summary>
        /// Indexed [column, row]; every cell is created in the constructor, so no entry is null
        /// afterwards.
        /// </summary>
        private GridRegion[,] mGrid;
        /// <summary>
        /// Cell size truncated to whole hundredths of an inch, e.g. 0.5 in gives 50 and 0.257 in
        /// gives 25.
        /// </summary>
        private int mGridSizeInHundreths;

        /// <summary>
        /// Builds a fresh layer that shares the source's background Graphics, graphics type, page
        /// size, resolutions and grid size, so its grid has exactly the same dimensions; it starts
        /// with an empty grid, empty state list and item id zero. FlatenLayer depends on the
        /// matching dimensions.
        /// </summary>
        public static APDFGraphics FromGraphicsFlattened(PDFGraphicsGDIFlattener pPDFGraphics, int pLayer)
        {
            return new PDFGraphicsGDIFlattener(pPDFGraphics.m_oBackgroundGraphics,
                                               pPDFGraphics.m_ePDFGraphicsType, 
                                               pPDFGraphics.mGridSizeInHundreths / 100f,
                                               pPDFGraphics.mPageWidth,
                                               pPDFGraphics.mPageHeight,
                                               pPDFGraphics.mHorizontalRes,
                                               pPDFGraphics.mVerticalRes, 
                                               pLayer);
        }

        /// <summary>
        /// pWidth and pHeight are divided by the resolutions to get inches, so they are expected in
        /// the same dot units as pHorizontalRes and pVerticalRes.
        /// </summary>
        internal PDFGraphicsGDIFlattener(Graphics g, APDFGraphicsType pPDFGraphicType, float pGridSizeInches, float pWidth, float pHeight, float pHorizontalRes, float pVerticalRes, int pLayer)
            : base(g, pPDFGraphicType)
        {
            mGridSizeInHundreths = (int) (pGridSizeInches * 100);
            mItemId = 0;

            mPageWidth = pWidth;
            mPageHeight = pHeight;

            mHorizontalRes = pHorizontalRes;
            mVerticalRes = pVerticalRes;

            m_oBackgroundRect = new Rectangle(0, 0, (int) Math.Ceiling(pWidth), (int) Math.Ceiling(pHeight));

            // Page size in inches, e.g. 2550 dots wide at 300 dpi gives 8.5.
            var requestedWidth = mPageWidth / mHorizontalRes;
            var requestedHeight = mPageHeight / mVerticalRes;

            // Rounds up so a partial strip at the right or bottom still gets a cell: 8.5 in with a
            // 1 in grid gives 9 columns.
            mGridCountWidth = (int) Math.Ceiling(requestedWidth / pGridSizeInches);
            mGridCountHeight = (int) Math.Ceiling(requestedHeight / pGridSizeInches);


            // What remains of the page after the other cells, in hundredths, sizes the last grid
            // column and row. Example: width 8.5 in with 1 in grid gives 850 - 8 * 100 = 50, so
            // the last column is 50 hundredths wide instead of 100.
            var overshootX = (int) (requestedWidth * 100f - (mGridCountWidth - 1) * mGridSizeInHundreths);
            var overshootY = (int) (requestedHeight * 100f - (mGridCountHeight - 1) * mGridSizeInHundreths);

            //Overshot should only be zero when less than a hundredth of an inch is left for the last column
            if (overshootX == 0) overshootX = mGridSizeInHundreths;
            // A zero overshoot gives the last column or row the full grid size rather than
            // collapsing it to zero width.
            if (overshootY == 0) overshootY = mGridSizeInHundreths;

            // The state list is given this instance; the grid is allocated only after the cell
            // counts and overshoots are final.
            mGraphicStates = new FlatGraphicStateList(this);
            mGrid = new GridRegion[mGridCountWidth, mGridCountHeight];

            // Both pads are zero, so neighbouring cell rectangles meet exactly with no overlap.
            const int PAD_RIGHT = 0;
            const int PAD_TOP = 0;

            var widthScaled = mGridSizeInHundreths*PDFGraphicsGDIFlattener.SCALE_FACTOR;
            var heightScaled = mGridSizeInHundreths*PDFGraphicsGDIFlattener.SCALE_FACTOR;

            // Example with a 1 in grid: cell (2, 1) gets origin (1000, 500) and size 500 by 500,
            // unless it is the last column or row, whose width or height uses the overshoot
            // instead.
            for (var x = 0; x < mGridCountWidth; x++)
                for (var y = 0; y < mGridCountHeight; y++)
                {
                    var rect = new RectangleF(x * widthScaled - PAD_RIGHT,
                                              y * heightScaled - PAD_TOP,
                                              (x == mGridCountWidth - 1 ? overshootX : mGridSizeInHundreths) * PDFGraphicsGDIFlattener.SCALE_FACTOR + PAD_RIGHT,
                                              (y == mGridCountHeight - 1 ? overshootY : mGridSizeInHundreths) * PDFGraphicsGDIFlattener.SCALE_FACTOR + PAD_TOP);
                    mGrid[x, y] = new GridRegion(rect, mHorizontalRes, mVerticalRes, pLayer);
                }
        }

        public override void EnableBlendMode()
        {
            //Not needed
        }

        #region Clipping

        /// <summary>
        /// Setting the clip stores it in the base first, then records a scaled copy so clip shapes
        /// live in the same space as the items they later clip.
        /// </summary>
        public override IPDFClipPath ClipPath
        {
            get { return base.ClipPath; }
            set
            {
                base.ClipPath = value;

                // Cloned so the transform below does not alter the clip the base class keeps for
                // its own drawing.
                var path = base.ClipPath.Clone();
                var matrix = new Matrix(PDFGraphicsGDIFlattener.SCALE_FACTOR, 0, 0, PDFGraphicsGDIFlattener.SCALE_FACTOR, 0, 0);
                matrix.Multiply(m_oBackgroundGraphics.Transform);
                path.Transform(matrix);

                mGraphicStates.AddClipRegion(path, mItemId);
            }
        }

        /// <summary>
        /// Intersects in the base, then records the resulting combined clip, not just the new path,
        /// in scaled space under the current item id.
        /// </summary>
        public override void ClipPathIntersect(IPDFGraphicsPath pPDFGraphicsPath)
        {
            base.ClipPathIntersect(pPDFGraphicsPath);
            var path = ClipPath.Clone();
            var matrix = new Matrix(PDFGraphicsGDIFlattener.SCALE_FACTOR, 0, 0, PDFGraphicsGDIFlattener.SCALE_FACTOR, 0, 0);
            matrix.Multiply(m_oBackgroundGraphics.Transform);
            path.Transform(matrix);
            mGraphicStates.AddClipRegion(path, mItemId);
        }

        public override void ClipPathIntersect(RectangleF pRect)
        {
            base.ClipPathIntersect(pRect);
            var path = ClipPath.Clone();
            var matrix = new Matrix(PDFGraphicsGDIFlattener.SCALE_FACTOR, 0, 0, PDFGraphicsGDIFlattener.SCALE_FACTOR, 0, 0);
            matrix.Multiply(m_oBackgroundGraphics.Transform);
            path.Transform(matrix);
            mGraphicStates.AddClipRegion(path, mItemId);
        }

        /// <summary>
        /// Records the base clip as it stands after the reset, under the current item id.
        /// </summary>
        public override void ResetClip()
        {
            base.ResetClip();
            mGraphicStates.AddClipRegion(ClipPath, mItemId);
        }

        #endregion

        #region Transparency

        /// <summary>
        /// Blend changes are recorded only when no layer is open; inside a layer the state is left
        /// to the layer's own flattener.
        /// </summary>
        public override void DoTransparencyChange()
        {
            base.DoTransparencyChange();
            if (m_iLayerCount == 0)
            {
                mGraphicStates.AddBlendMode(m_oCurrentGraphicsState, mItemId);
            }
        }

        #endregion

        /// <summary>
        /// Callers build the item with the current mItemId before calling here, so the increment
        /// makes any clip or blend recorded next share the id of the following item.
        /// </summary>
        private void AddItem(AFlatItem flatItem)
        {
            mItemId++;
            var scaledBounds = (RectangleF) flatItem.GetBoundsScaled();
            var flatSize = PDFGraphicsGDIFlattener.SCALE_FACTOR*mGridSizeInHundreths;

            // Cell index is the scaled coordinate divided by the cell size and truncated. Example
            // with a 1 in grid (500 units): bounds from 1200 to 1700 give columns 2 through 3.
            // Results are clamped to the grid, so items reaching past the page land in the edge
            // cells.
            var left = Math.Max((int) (scaledBounds.Left/flatSize), 0);
            var top = Math.Max((int) (scaledBounds.Top/flatSize), 0);
            var right = Math.Min((int) (scaledBounds.Right/flatSize), mGridCountWidth - 1);
            var bottom = Math.Min((int) (scaledBounds.Bottom/flatSize), mGridCountHeight - 1);

            for (var x = left; x <= right; x++)
                for (var y = top; y <= bottom; y++)
                    mGrid[x, y].AddItem(flatItem);
        }

        #region Drawing

        /// <summary>
        /// Strokes pPath, which it then widens and transforms in place, so callers pass a path they
        /// own. The stroke alpha from the graphic state replaces the pen's alpha, e.g. pen
        /// 0xFF336699 with stroke alpha 0x80 in the top byte gives 0x80336699.
        /// </summary>
        private void DrawPath(IPDFGraphicsPath pPath, IPDFPen pPen)
        {
            //Get ARGB, or'ed by Alpha Mask
            var argbValue = pPen.Color.ToArgb() & Convert.ToInt32("00FFFFFF", 16) | mGraphicStates.AlphaStroke;

            var pen = (PDFPenGDI) pPen;

            // Three cases on the alpha byte: fully opaque is drawn as is, partial is drawn with a
            // flattened colour, and zero returns before anything is recorded.
            if ((argbValue & Convert.ToInt32("FF000000", 16)) == Convert.ToInt32("FF000000", 16))
            {
                m_oBackgroundGraphics.DrawPath(pen.Pen, ((PDFGraphicsPathGDI) pPath).GraphicsPath);
            }
            else if ((argbValue & Convert.ToInt32("FF000000", 16)) != 0)
            {
                //Flatten the transparency into a solid color for drawing directly to the page
                var startingColor = pPen.Color;
                pPen.Color = Color.FromArgb(APDFGraphics.ApplyTransparency(-1, argbValue, BlendModeEnum.Normal));
                m_oBackgroundGraphics.DrawPath(pen.Pen, ((PDFGraphicsPathGDI)pPath).GraphicsPath);
                // Restores the caller's pen colour so the flattened colour does not leak into
                // later strokes.
                pPen.Color = startingColor;
            }
            else
            {
                return;
            }

            var matrix = new Matrix(PDFGraphicsGDIFlattener.SCALE_FACTOR, 0, 0, PDFGraphicsGDIFlattener.SCALE_FACTOR, 0, 0);
            matrix.Multiply(m_oBackgroundGraphics.Transform);
            // Widening turns the stroke into its outline area, already scaled and transformed, so
            // the stored item can be filled like any other path.
            pPath.Widen(pPen, matrix);

            // Stores argbValue with its real alpha, while the background received the flattened
            // colour, so later compositing can still use the transparency.
            var gdiFlatItem = new GPFlatItem(pPath, argbValue, mItemId);
            AddItem(gdiFlatItem);
        }

        /// <summary>
        /// Fills pPath, which the solid-brush branch transforms in place; public callers pass a new
        /// path or a clone. Only SolidBrush and TextureBrush produce an item; any other brush type
        /// leaves flatItem null and records nothing.
        /// </summary>
        private void FillPath(IPDFGraphicsPath pPath, IPDFBrush pBrush)
        {
            AFlatItem flatItem = null;
            var brush = ((PDFBrushGDI) pBrush).Brush;

            #region SolidBrush

            if (brush is SolidBrush)
            {
                var solidBrush = brush as SolidBrush;

                //Get ARGB, or'ed by Alpha Fill
                var alphaFill = mGraphicStates.AlphaFill;
                // As in DrawPath, the fill alpha from the graphic state replaces the brush's own
                // alpha byte.
                var argbValue = solidBrush.Color.ToArgb() & Convert.ToInt32("00FFFFFF", 16) | alphaFill;

                if (alphaFill == Convert.ToInt32("FF000000", 16))
                {
                    // We can draw the path directly if there is no transparency
                    m_oBackgroundGraphics.FillPath(brush, ((PDFGraphicsPathGDI)pPath).GraphicsPath);
                }
                else if (alphaFill != 0)
                {
                    var startingColor = solidBrush.Color;
                    solidBrush.Color = Color.FromArgb(APDFGraphics.ApplyTransparency(-1, argbValue, BlendModeEnum.Normal));
                    m_oBackgroundGraphics.FillPath(solidBrush, ((PDFGraphicsPathGDI)pPath).GraphicsPath);
                    solidBrush.Color = startingColor;
                }
                else
                {
                    // A zero fill alpha makes the shape invisible, so it is neither drawn nor
                    // recorded and no item id is used.
                    return;
                }

                // We only alter the underlying path, which makes drawing easier later
                var matrix = new Matrix(PDFGraphicsGDIFlattener.SCALE_FACTOR, 0, 0, PDFGraphicsGDIFlattener.SCALE_FACTOR, 0, 0);
                matrix.Multiply(m_oBackgroundGraphics.Transform);
                pPath.Transform(matrix);

                flatItem = new GPFlatItem(pPath, argbValue, mItemId);
            }

            #endregion

            #region TextureBrush

            else if (brush is TextureBrush)
            {
                // Texture fills are not drawn to the background here; the texture item keeps the
                // untransformed path and receives the scaled transform to apply itself.
                var matrix = new Matrix(PDFGraphicsGDIFlattener.SCALE_FACTOR, 0, 0, PDFGraphicsGDIFlattener.SCALE_FACTOR, 0, 0);
                matrix.Multiply(m_oBackgroundGraphics.Transform);
                flatItem = new TextureFlatItem(pPath, brush as TextureBrush, matrix, mItemId);
            }

            #endregion

            if (flatItem != null)
                AddItem(flatItem);
        }

        /// <summary>
        /// A bitmap of one colour is turned into a filled rectangle so it takes the solid-fill
        /// route, including alpha handling and direct background drawing; other images become image
        /// items.
        /// </summary>
        private void DrawImage(Image image, RectangleF rect)
        {
            Color c;
            if (ImageUtil.IsSolidColor(image as Bitmap, out c))
            {
                var path = CreateGraphicsPath();
                path.AddRectangle(rect);
                FillPath(path, CreateBrush(c));
            }
            else
            {
                var matrix = new Matrix(PDFGraphicsGDIFlattener.SCALE_FACTOR, 0, 0, PDFGraphicsGDIFlattener.SCALE_FACTOR, 0, 0);
                matrix.Multiply(m_oBackgroundGraphics.Transform);
                var flatItem = new ImageFlatItem(image, rect, matrix, mItemId);
                AddItem(flatItem);
            }
        }

        private void DrawFlatImage(ADrawImage pDrawImage)
        {
            if (pDrawImage == null) return;
            Color c;
            if (pDrawImage.IsSolidColor(out c))
            {
                var drawPoints = pDrawImage.DrawPoints;
                var p0 = drawPoints[0];
                var p1 = drawPoints[1];
                var p2 = drawPoints[2];
                // The fourth corner of the parallelogram is p2 shifted by the edge p0 to p1.
                // Example: p0 (0,0), p1 (10,0), p2 (0,5) give p4 (10,5), and the order p0, p1, p4,
                // p2 walks the outline without crossing.
                var p4 = new PointF(p2.X+(p1.X-p0.X), p2.Y+(p1.Y-p0.Y));

                var points = new[] { p0, p1, p4, p2 };

                var path = CreateGraphicsPath();
                path.AddLines(points);
                path.CloseFigure();
                FillPath(path, CreateBrush(c));
            }
            else
            {
                var matrix = new Matrix(PDFGraphicsGDIFlattener.SCALE_FACTOR, 0, 0, PDFGraphicsGDIFlattener.SCALE_FACTOR, 0, 0);
                matrix.Multiply(m_oBackgroundGraphics.Transform);
                var flatItem = new DrawImageFlatItem(pDrawImage, matrix, mItemId);
                AddItem(flatItem);
            }
        }

        /// <summary>
        /// Same as the overload above, but the image is first moved onto pDrawToRect.
        /// </summary>
        private void DrawFlatImage(ADrawImage pDrawImage, RectangleF pDrawToRect)
        {
            if (pDrawImage == null) return;
            Color c;
            if (pDrawImage.IsSolidColor(out c))
            {
                var path = CreateGraphicsPath();
                path.AddRectangle(pDrawToRect);
                FillPath(path, CreateBrush(c));
            }
            else
            {
                var matrix = new Matrix(PDFGraphicsGDIFlattener.SCALE_FACTOR, 0, 0, PDFGraphicsGDIFlattener.SCALE_FACTOR, 0, 0);
                matrix.Multiply(m_oBackgroundGraphics.Transform);

                // Changes the caller's draw image so its points cover the target rectangle before
                // the item captures it.
                pDrawImage.ResetPoints(pDrawToRect);
                var flatItem = new DrawImageFlatItem(pDrawImage, matrix, mItemId);
                AddItem(flatItem);
            }
        }

        #endregion

        /// <summary>
        /// Draws an item onto the background with a flattened opaque colour, then files it in one
        /// given region under a fresh id, carrying the colour it should keep for later compositing.
        /// </summary>
        internal void AddItemToRegions(AFlatItem pItem, GridRegion pRegion)
        {
            var origColor = pItem.Color;
            var color = pItem.Color;
            // A non-opaque item colour is flattened for the background draw only.
            if ((color & Convert.ToInt32("FF000000", 16)) != Convert.ToInt32("FF000000", 16))
            {
                color = APDFGraphics.ApplyTransparency(-1, color, BlendModeEnum.Normal);
            }

            // When the current fill alpha is not opaque, it overrides the item's alpha; that
            // alpha-carrying value becomes what the item keeps after the draw, and a flattened
            // copy is used for the background.
            var alphaFill = mGraphicStates.AlphaFill;
            if (alphaFill != Convert.ToInt32("FF000000", 16))
            {
                color = color & Convert.ToInt32("00FFFFFF", 16) | alphaFill;
                origColor = color;
                color = APDFGraphics.ApplyTransparency(-1, color, BlendModeEnum.Normal);
            }

            pItem.Color = color;

            var debugFill = new SolidBrush(Color.Black);

            // The item's own Draw decides how colour and brush are used; its Color is set to the
            // flattened value only for this call.
            pItem.Draw(m_oBackgroundGraphics, debugFill);

            // Post-increment: the item takes the current id and the counter moves past it.
            pItem.ItemId = mItemId++;

            // Restores the colour with alpha, so the region stores the unflattened value while the
            // background shows the flattened one.
            pItem.Color = origColor;

            pRegion.AddItem(pItem);
        }

        #region Normal Drawing

        /// <summary>
        /// Like every public drawing override in this class, returns at once when m_bOCFlag is
        /// false; shapes are built into a fresh path because the private DrawPath widens and
        /// transforms its path in place.
        /// </summary>
        public override void DrawLine(float x1, float y1, float x2, float y2)
        {
            if (!m_bOCFlag) return;
            var path = CreateGraphicsPath();
            path.AddLine(x1, y1, x2, y2);
            DrawPath(path, m_oStrokePen);
        }

        public override void DrawLine(IPDFPen pen, float x1, float y1, float x2, float y2)
        {
            if (!m_bOCFlag) return;
            var path = CreateGraphicsPath();
            path.AddLine(x1, y1, x2, y2);
            DrawPath(path, pen);
        }

        public override void DrawLine(Point p1, Point p2)
        {
            if (!m_bOCFlag) return;
            var path = CreateGraphicsPath();
            path.AddLine(p1.X, p1.Y, p2.X, p2.Y);
            DrawPath(path, m_oStrokePen);
        }

        public override void DrawLine(IPDFPen pen, Point p1, Point p2)
        {
            if (!m_bOCFlag) return;
            var path = CreateGraphicsPath();
            path.AddLine(p1.X, p1.Y, p2.X, p2.Y);
            DrawPath(path, pen);
        }


        public override void DrawLine(IPDFPen pen, PointF p1, PointF p2)
        {
            if (!m_bOCFlag) return;
            var path = CreateGraphicsPath();
            path.AddLine(p1.X, p1.Y, p2.X, p2.Y);
            DrawPath(path, pen);
        }

        public override void DrawLine(PointF p1, PointF p2)
        {
            // Delegate to DrawPath
            if (!m_bOCFlag) return;
            var path = CreateGraphicsPath();
            path.AddLine(p1.X, p1.Y, p2.X, p2.Y);
            DrawPath(path, m_oStrokePen);
        }

        public override void DrawRectangle(float x, float y, float width, float height)
        {
            if (!m_bOCFlag) return;
            var path = CreateGraphicsPath();
            path.AddRectangle(new RectangleF(x, y, width, height));
            DrawPath(path, m_oStrokePen);
        }

        public override void DrawRectangle(IPDFPen pen, float x, float y, float width, float height)
        {
            if (!m_bOCFlag) return;
            var path = CreateGraphicsPath();
            path.AddRectangle(new RectangleF(x, y, width, height));
            DrawPath(path, pen);
        }

        public override void DrawRectangle(Rectangle pRect)
        {
            if (!m_bOCFlag) return;
            var path = CreateGraphicsPath();
            path.AddRectangle(pRect);
            DrawPath(path, m_oStrokePen);
        }

        public override void DrawRectangle(IPDFPen pen, Rectangle pRect)
        {
            if (!m_bOCFlag) return;
            var path = CreateGraphicsPath();
            path.AddRectangle(pRect);
            DrawPath(path, pen);
        }

        public override void DrawRectangle(RectangleF pRect)
        {
            if (!m_bOCFlag) return;
            var path = CreateGraphicsPath();
            path.AddRectangle(pRect);
            DrawPath(path, m_oStrokePen);
        }

        public override void DrawRectangle(IPDFPen pen, RectangleF pRect)
        {
            if (!m_bOCFlag) return;
            var path = CreateGraphicsPath();
            path.AddRectangle(pRect);
            DrawPath(path, pen);
        }

        /// <summary>
        /// Text is converted to glyph outlines and filled, so it is flattened and bucketed like any
        /// other filled shape.
        /// </summary>
        public override void DrawString(string text, Font font, IPDFBrush brush, float x, float y)
        {
            if (!m_bOCFlag) return;
            var path = CreateGraphicsPath();
            path.AddString(text,
                                  font.FontFamily,
                                  (int)font.Style,
                                  font.Size,
                                  new PointF(x, y),
                                  StringFormat.GenericDefault);
            FillPath(path, brush);
        }

        public override void DrawString(string text, Font font, IPDFBrush brush, Rectangle rect, StringFormat pStringFormat)
        {
            if (!m_bOCFlag) return;
            var path = CreateGraphicsPath();
            path.AddString(text, font.FontFamily, (int)font.Style, font.Size, rect, pStringFormat);
            FillPath(path, brush);
        }

        /// <summary>
        /// This overload is passed to the base implementation instead of being turned into a path
        /// and recorded here.
        /// </summary>
        public override void DrawString(string text, Font font, IPDFBrush brush, Rectangle rect, TextFormatFlags pTextFormatFlags)
        {
            if (!m_bOCFlag) return;
            base.DrawString(text, font, brush, rect, pTextFormatFlags);
        }

        public override void DrawBezier(float x1, float y1, float cx1, float cy1, float cx2, float cy2, float x2, float y2)
        {
            if (!m_bOCFlag) return;
            var path = CreateGraphicsPath();
            path.AddBezier(x1, y1, cx1, cy1, cx2, cy2, x2, y2);
            DrawPath(path, m_oStrokePen);
        }

        public override void DrawBezier(IPDFPen pen, float x1, float y1, float cx1, float cy1, float cx2, float cy2, float x2, float y2)
        {
            if (!m_bOCFlag) return;
            var path = CreateGraphicsPath();
            path.AddBezier(x1, y1, cx1, cy1, cx2, cy2, x2, y2);
            DrawPath(path, pen);
        }

        public override void DrawEllipse(Rectangle rect)
        {
            if (!m_bOCFlag) return;
            var path = CreateGraphicsPath();
            path.AddEllipse(rect);
            DrawPath(path, m_oStrokePen);
        }

        public override void DrawEllipse(IPDFPen pen, Rectangle rect)
        {
            if (!m_bOCFlag) return;
            var path = CreateGraphicsPath();
            path.AddEllipse(rect);
            DrawPath(path, pen);
        }

        public override void DrawEllipse(RectangleF rect)
        {
            if (!m_bOCFlag) return;
            var path = CreateGraphicsPath();
            path.AddEllipse(rect);
            DrawPath(path, m_oStrokePen);
        }

        public override void DrawEllipse(IPDFPen pen, RectangleF rect)
        {
            if (!m_bOCFlag) return;
            var path = CreateGraphicsPath();
            path.AddEllipse(rect);
            DrawPath(path, pen);
        }

        /// <summary>
        /// Paths with fewer than two points have no segment to stroke and are skipped, as is a null
        /// path.
        /// </summary>
        public override void DrawPath(IPDFGraphicsPath gp)
        {
            if (!m_bOCFlag) return;
            if (gp != null && gp.PointCount > 1)
            {
                var path = CreateGraphicsPath();
                // Copied into a new path so widening and transforming leave the caller's path
                // unchanged.
                path.AddPath(gp, false);
                DrawPath(path, m_oStrokePen);
            }
        }

        public override void DrawPath(IPDFPen pen, IPDFGraphicsPath gp)
        {
            if (!m_bOCFlag) return;
            if (gp != null && gp.PointCount > 1)
            {
                var path = CreateGraphicsPath();
                path.AddPath(gp, false);
                DrawPath(path, pen);
            }
        }

        /// <summary>
        /// Bitmaps that are not PDFBitmapGDI are ignored, since only their GDI Bitmap can be drawn.
        /// </summary>
        public override void DrawImage(IPDFBitmap pPDFBitmap, float x, float y, float width, float height)
        {
            if (!(pPDFBitmap is PDFBitmapGDI)) return;
            if (!m_bOCFlag) return;
            RectangleF rect = new RectangleF(x, y, width, height);
            DrawImage((pPDFBitmap as PDFBitmapGDI).Bitmap, rect);
        }

        public override void DrawImage(IPDFBitmap pPDFBitmap, Rectangle pDestRect, RectangleF pSourceRect)
        {
            if (!(pPDFBitmap is PDFBitmapGDI)) return;
            if (!m_bOCFlag) return;
            DrawImage((pPDFBitmap as PDFBitmapGDI).Bitmap, (RectangleF) pDestRect);
        }

        public override void DrawImage(Image image, float x, float y, float width, float height)
        {
            if (!m_bOCFlag) return;
            RectangleF rect = new RectangleF(x, y, width, height);
            DrawImage(image, rect);
        }

        public override void DrawImage(ADrawImage pDrawImage, ImageAttributes ia, int pDimValue)
        {
            if (!m_bOCFlag) return;
            DrawFlatImage(pDrawImage);
        }

        public override void DrawImage(ADrawImage pDrawImage)
        {
            if (!m_bOCFlag) return;
            DrawFlatImage(pDrawImage);
        }

        public override void DrawImage(ADrawImage pDrawImage, RectangleF pDrawToRect, bool pWidenRect = true)
        {
            if (!m_bOCFlag) return;
            DrawFlatImage(pDrawImage, pDrawToRect);
        }

        /// <summary>
        /// Fewer than three points cannot enclose an area, so such paths are skipped; the clone
        /// protects the caller's path from the in-place transform.
        /// </summary>
        public override void FillPath(IPDFGraphicsPath p)
        {
            if (!m_bOCFlag) return;
            if (p.PointCount <= 2) return;
            FillPath(p.Clone(), m_oFillBrush);
        }

        public override void FillPath(IPDFBrush b, IPDFGraphicsPath p)
        {
            if (!m_bOCFlag) return;
            if (p.PointCount <= 2) return;
            FillPath(p.Clone(), b);
        }

        public override void FillRectangle(float x, float y, float width, float height)
        {
            if (!m_bOCFlag) return;
            var path = CreateGraphicsPath();
            path.AddRectangle(new RectangleF(x, y, width, height));
            FillPath(path, m_oFillBrush);
        }

        public override void FillRectangle(IPDFBrush b, float x, float y, float width, float height)
        {
            if (!m_bOCFlag) return;
            var path = CreateGraphicsPath();
            path.AddRectangle(new RectangleF(x, y, width, height));
            FillPath(path, b);
        }

        public override void FillRectangle(RectangleF rect)
        {
            if (!m_bOCFlag) return;
            var path = CreateGraphicsPath();
            path.AddRectangle(rect);
            FillPath(path, m_oFillBrush);
        }

        public override void FillRectangle(IPDFBrush brush, RectangleF rect)
        {
            if (!m_bOCFlag) return;
            var path = CreateGraphicsPath();
            path.AddRectangle(rect);
            FillPath(path, brush);
        }

        public override void FillEllipse(Rectangle rect)
        {
            if (!m_bOCFlag) return;
            var path = CreateGraphicsPath();
            path.AddEllipse(rect);
            FillPath(path, m_oFillBrush);
        }

        public override void FillEllipse(IPDFBrush brush, Rectangle rect)
        {
            if (!m_bOCFlag) return;
            var path = CreateGraphicsPath();
            path.AddEllipse(rect);
            FillPath(path, brush);
        }

        public override void FillEllipse(RectangleF rect)
        {
            if (!m_bOCFlag) return;
            var path = CreateGraphicsPath();
            path.AddEllipse(rect);
            FillPath(path, m_oFillBrush);
        }

        public override void FillEllipse(IPDFBrush brush, RectangleF rect)
        {
            if (!m_bOCFlag) return;
            var path = CreateGraphicsPath();
            path.AddEllipse(rect);
            FillPath(path, brush);
        }

        #endregion

        /// <summary>
        /// Total number of cells, e.g. 9 columns by 11 rows gives 99.
        /// </summary>
        internal int RegionCount
        {
            get { return mGridCountHeight*mGridCountWidth; }
        }

        /// <summary>
        /// Closes a layer: the clip is reapplied and the layer count drops before the self check,
        /// so the count falls even when topLayer is this instance. Otherwise each of the top
        /// layer's cells is rendered to an image and added to the matching cell here.
        /// </summary>
        public override void FlatenLayer(APDFGraphics topLayer, RectangleF pClipRect)
        {
            ReClip(pClipRect);

            m_iLayerCount--;

            // We're already at the top stack. Nothing to do.
            if (topLayer == this) return;


            // Indexing topLayerRaw.mGrid with this grid's bounds requires a flattener with the
            // same grid dimensions, as FromGraphicsFlattened guarantees.
            var topLayerRaw = topLayer as PDFGraphicsGDIFlattener;


            int numX = mGrid.GetLength(0);
            int numY = mGrid.GetLength(1);
            var identity = new Matrix();
            for (int x = 0; x < numX; x++)
            {
                for (int y = 0; y < numY; y++)
                {
                    GridRegion topRegion = topLayerRaw.mGrid[x, y];
                    GridRegion curRegion = mGrid[x, y];

                    // The image is built in this instance's context but with the top layer's
                    // graphic states, so its clips and blends apply; a null result means nothing
                    // to merge for that cell.
                    var img = topRegion.TurnIntoImage(this, topLayerRaw.mGraphicStates);
                    if (img == null) continue;

                    // The image is placed on the region's bounds, which are already in scaled
                    // space, so the item needs no further transform.
                    img.ResetPoints(topRegion.GetBounds());
                    var item = new DrawImageFlatItem(img, identity, mItemId++); // Just apply an identity matrix, because of how PDFGraphicsGDIFlattener works
                    // Added straight to the matching region rather than through AddItem, because
                    // the image covers exactly that one cell and is not drawn to the background
                    // again.
                    curRegion.AddItem(item);
                }
            }
        }

        /// <summary>
        /// Renders each cell in turn with the shared graphic states and pItemIndex, reporting
        /// progress after each one.
        /// </summary>
        internal void DrawToPreview(PDFPrintJob pJob, Page pPage, int pItemIndex)
        {
            int filledGrids = 0;

            // Progress is the fraction of cells done, e.g. after 33 of 99 cells it reports about
            // 0.333.
            float totalGridCount = mGrid.Length;
            foreach (GridRegion gridRegion in mGrid)
            {
                gridRegion.DrawToPreview(this, mGraphicStates, pItemIndex);
                pPage.Document.Documents.ShowDrawingProgress(pPage, ++filledGrids / totalGridCount, pJob.ID);

                // Cancel is checked only after a cell finishes, so the current cell always
                // completes before stopping.
                if (pJob.Cancel)
                    break;
            }
        }
    }
}
