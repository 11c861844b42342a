/*
 * Records drawing calls into a grid of tiles for later flattening, and also draws solid pen and
 * brush shapes straight to m_oGraphics. When m_bOCFlag is set, each Draw or Fill call becomes a
 * GraphicsPath or image item. The item is mapped through the current Graphics transform and then
 * scaled by SCALE_FACTOR. It is stamped with the running m_uOrder counter and handed to every
 * GridRegion its bounding box touches. Clip and blend-mode changes go into the shared
 * FlatGraphicStateList with the same counter, so items and state changes keep one sequence. A
 * nested layer is a second flattener made by FromGraphicsFlattened. FlatenLayer renders each of
 * its tiles into an image and adds that image to the matching tile here. PrintRegion then prints
 * every tile with the recorded state.
 */
using System;
using System.Runtime.CompilerServices;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

using Mirilix.Utilities.Redline;
using Mirilix.Utilities.Core;
using Mirilix.Geometry;

using DradeZa.Interfaces;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.DrawImage;
using DradeZa.PDFGraphics.Text;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.Flattening;
using DradeZa.PDFGraphics.Rendering.Flattening.FlatItems;
using DradeZa.Util;
using DradeZa.PDFShading.GSAAShading;

namespace DradeZa.PDFGraphics.Rendering
{
    class GDIPDFGraphicsFlattener : GDIPDFGraphicsUnbuffered
    {
        /// <summary>
        /// Tile rectangles and recorded item geometry are both multiplied by this factor, so
        /// bounding boxes and tiles can be compared directly. Each recording matrix below is a
        /// scale by this factor combined with the current Graphics transform.
        /// </summary>
        public const float SCALE_FACTOR = 5;

        /// <summary>
        /// Clip and blend-mode changes, each stamped with the m_uOrder value current when it was
        /// recorded, so they can be replayed in sequence with the flat items when tiles are drawn
        /// or printed.
        /// </summary>
        private FlatGraphicStateList m_oFlatGraphicState;
        private float m_fWidth;				// PDF point width
        private float m_fHeight;			// PDF point height
        private float m_fXRes;				// x dpi resolution
        private float m_fYRes;				// y dpi resolution
        /// <summary>
        /// Running sequence number shared by flat items and recorded state changes; it is only ever
        /// incremented.
        /// </summary>
        private uint m_uOrder;
        private int m_iHCount;
        private int m_iVCount;
        /// <summary>
        /// Indexed [column, row]: m_iHCount columns by m_iVCount rows covering the page.
        /// </summary>
        private GridRegion[,] m_oGridTiles;
        /// <summary>
        /// Tile side length in hundredths of an inch, truncated from the inch value passed to the
        /// constructor.
        /// </summary>
        private int m_iGridSize;

      /// <summary>
      /// Creates a new flattener with the same graphics, grid size, page size and resolution as pPDFGraphics.
      /// </summary>
      /// <param name="pPDFGraphics">The flattener whose settings are copied.</param>
      /// <param name="pLayer">Layer draw associated with the new flattener.</param>
      /// <returns>The new flattener.</returns>
        public static APDFGraphics FromGraphicsFlattened(GDIPDFGraphicsFlattener pPDFGraphics, int pLayer)
        {
            // Reuses the same Graphics target and converts the grid size back to inches; the
            // constructor multiplies by 100 again, so 150 becomes 1.5 and then 150 again.
            return new GDIPDFGraphicsFlattener(pPDFGraphics.m_oGraphics, pPDFGraphics.m_ePDFGraphicsType, (pPDFGraphics.m_iGridSize / 100f), pPDFGraphics.m_fWidth, pPDFGraphics.m_fHeight, pPDFGraphics.m_fXRes, pPDFGraphics.m_fYRes, pLayer); 
        }

        /// <summary>
        /// CTOR
        /// </summary>
        /// <param name="g">The Graphics object to draw the flat objects to.</param>
        /// <param name="pPDFGraphicType">The enumerated PDFGraphic type.</param>
        /// <param name="pGridSizeInches">Side length of a grid tile in inches.</param>
        /// <param name="pWidth">Width of the flattened page in PDF points.</param>
        /// <param name="pHeight">Height of the flattened page in PDF points.</param>
        /// <param name="pHorizontalRes">Horizontal resolution.</param>
        /// <param name="pVerticalRes">Vertical resolution.</param>
        /// <param name="pLayer">Layer draw associated with this render</param>
        internal GDIPDFGraphicsFlattener(Graphics g, APDFGraphicsType pPDFGraphicType, float pGridSizeInches, float pWidth, float pHeight, float pHorizontalRes, float pVerticalRes, int pLayer)
            : base(g, pPDFGraphicType)
        {
            // E.g. 1.5 inches gives 150; anything finer than a hundredth of an inch is truncated.
            m_iGridSize = (int)(pGridSizeInches * 100f);
            m_uOrder = 0;

            m_fWidth = pWidth;
            m_fHeight = pHeight;
            m_fXRes = pHorizontalRes;
            m_fYRes = pVerticalRes;

            // Covers the page with width and height rounded up to whole units, e.g. 612.3 becomes
            // 613.
            m_oBackgroundRect = new Rectangle(0, 0, (int)Math.Ceiling(pWidth), (int)Math.Ceiling(pHeight));

            //calculate total number of horizontal and vertical bitmaps
            float widthInches = m_fWidth / m_fXRes;
            float heightInches = m_fHeight / m_fYRes;
            // Example: width 612 at resolution 72 is 8.5 inches, and with 1.5-inch tiles this
            // gives ceil(5.67) = 6 columns.
            m_iHCount = (int)Math.Ceiling(widthInches / pGridSizeInches);
            m_iVCount = (int)Math.Ceiling(heightInches / pGridSizeInches);

            //Determine gridSize of bitmaps at the end of each row and column
            int hGridOverhang = (int)(widthInches * 100f - (m_iHCount - 1) * m_iGridSize);
            // A remainder that truncates to zero falls back to a full tile.
            if (hGridOverhang == 0)
                hGridOverhang = m_iGridSize;
            int vGridOverhang = (int)(heightInches * 100f - (m_iVCount - 1) * m_iGridSize);
            if (vGridOverhang == 0)
                vGridOverhang = m_iGridSize;

            m_oFlatGraphicState = new FlatGraphicStateList();

            m_oGridTiles = new GridRegion[m_iHCount, m_iVCount];

            // Both stay zero, so each tile starts exactly where the previous one ends.
            int patchPixelWidth = 0; // how many additional pixels to add to width
            int patchPixelHeight = 0; // how many additional pixels to add to Height

            for (int i = 0; i < m_iHCount; ++i)
            {
                for (int j = 0; j < m_iVCount; ++j)
                {
                    //i and j are tile index * tile pixel width + patch width
                    RectangleF tileRegion = new RectangleF(i * m_iGridSize * SCALE_FACTOR - patchPixelWidth,
                        j * m_iGridSize * SCALE_FACTOR - patchPixelHeight,
                        (i == m_iHCount - 1 ? hGridOverhang : m_iGridSize) * SCALE_FACTOR + patchPixelWidth,
                        (j == m_iVCount - 1 ? vGridOverhang : m_iGridSize) * SCALE_FACTOR + patchPixelHeight);

                    m_oGridTiles[i, j] = new GridRegion(tileRegion, m_fXRes, m_fYRes, pLayer);
                }
            }
        }

        /// <summary>
        /// Empty method since all tasks are one level up in the buffered graphics object.
        /// </summary>
        public override void EnableBlendMode()
        {
            return;
        }

        public override Region Clip
        {
            get
            {
                return base.Clip;
            }
            set
            {
                // The unscaled region stays on the base graphics. What gets recorded is a copy
                // mapped through the current transform and then scaled, matching the space flat
                // items are stored in.
                base.Clip = value;
                Region region = base.Clip.Clone();
                Matrix m = new Matrix(SCALE_FACTOR, 0, 0, SCALE_FACTOR, 0, 0);
                // Multiply prepends by default, so points pass through the Graphics transform
                // first and are then scaled.
                m.Multiply(m_oGraphics.Transform);
                region.Transform(m);
                m.Dispose();

                // Stamped with the current counter, so it takes effect for items recorded from
                // this point on.
                m_oFlatGraphicState.AddClipRegion(region, m_uOrder);
            }
        }

        public override void SetClip(GraphicsPath pPath)
        {
            // Intersects with the current clip and assigns through the Clip setter, so the
            // narrowed region is also recorded in the flat state list.
            Region region = Clip.Clone();
            region.Intersect(pPath);
            Clip = region;
        }

        public override void SetClip(RectangleF pRect)
        {
            Region region = Clip.Clone();
            region.Intersect(pRect);
            Clip = region;
        }

        public override void ResetClip()
        {
            //reseting the clip only for PDFGraphics but added for API consistency
            base.ResetClip();

            // Records the reset clip with the current order, so tiles see the change at the same
            // point in the sequence.
            m_oFlatGraphicState.AddClipRegion(Clip, m_uOrder);
        }

        internal override void AddTransparencyChangeEvent(PDFReactorState pReactorState)
        {
            base.AddTransparencyChangeEvent(pReactorState);
            // SubtractTransparencyChangeEvent removes this handler again; that works because
            // delegates over the same method and target compare equal.
            pReactorState.OnTransparencyChange += new PDFReactorState.TransparencyChangeHandler(OnTransparencyChange);
        }

        internal override void SubtractTransparencyChangeEvent(PDFReactorState pReactorState)
        {
            base.SubtractTransparencyChangeEvent(pReactorState);
            pReactorState.OnTransparencyChange -= new PDFReactorState.TransparencyChangeHandler(OnTransparencyChange);
        }

        private void OnTransparencyChange(PDFGraphicsState pPDFGraphicsState)
        {
            // Only recorded while no nested layer is open; while m_iLayerCount is above zero, this
            // list is not updated here.
            if (m_iLayerCount == 0)
            {
                m_oFlatGraphicState.AddBlendMode(pPDFGraphicsState, m_uOrder);
            }
        }

        private void AddFlatItem(AFlatItem pFlatItem)
        {
            // The caller has already stamped the item with the current value when constructing it,
            // so the counter moves past that number here.
            m_uOrder++;
            RectangleF boundingRect = pFlatItem.GetBoundingBox();
            float pixelSize = m_iGridSize * SCALE_FACTOR;
            // Maps the scaled bounding box to tile indices by dividing by the scaled tile size and
            // clamping to the grid. With 750-unit tiles, a box from x 800 to 1600 covers columns 1
            // and 2. A box wholly past the right or bottom edge yields a minimum above the maximum
            // and reaches no tile.
            int minX = Math.Max((int)(boundingRect.Left / pixelSize), 0);
            int minY = Math.Max((int)(boundingRect.Top / pixelSize), 0);
            int maxX = Math.Min((int)(boundingRect.Right / pixelSize), m_iHCount - 1);
            int maxY = Math.Min((int)(boundingRect.Bottom / pixelSize), m_iVCount - 1);

            for (int i = minX; i <= maxX; ++i)
            {
                for (int j = minY; j <= maxY; ++j)
                {
                    m_oGridTiles[i, j].AddFlatItem(pFlatItem);
                }
            }
        }

        private void AddFlattedPath(GraphicsPath pPath, Pen pDrawPen)
        {
            // Keeps the pen's RGB and ORs the current stroke alpha over it, so the alpha value
            // lands in the top byte.
            int argb = pDrawPen.Color.ToArgb() & 0xffffff | m_oFlatGraphicState.AlphaStroke;

            Color currentColor;
            // only draw the current pen if the is no PDF transparencies
            if ((argb & 0xff000000) == 0xff000000)
            {
                m_oGraphics.DrawPath(pDrawPen, pPath);
            }
            else
            {
                currentColor = pDrawPen.Color;
                pDrawPen.Color = Color.FromArgb(APDFGraphics.BlendColors(-1, argb, BlendModeEnum.Normal));
                m_oGraphics.DrawPath(pDrawPen, pPath);
                pDrawPen.Color = currentColor;
            }

            Matrix m = new Matrix(SCALE_FACTOR, 0, 0, SCALE_FACTOR, 0, 0);
            m.Multiply(m_oGraphics.Transform);
            // Widen replaces pPath with the stroke's outline area in scaled space, so the flat
            // item is a filled shape; the immediate draw above needs the original path and so must
            // come first.
            pPath.Widen(pDrawPen, m);
            m.Dispose();

            // The item keeps the unblended color with its real alpha, not the white-blended one
            // used for drawing.
            GPFlatItem flatItem = new GPFlatItem(pPath, argb, m_uOrder);
            AddFlatItem(flatItem);
        }

        private void AddFlattedPath(GraphicsPath pPath, Brush pBrush)
        {
            AFlatItem flatItem = null;

            if (pBrush is SolidBrush)
            {
                SolidBrush brush = pBrush as SolidBrush;
                int alpha = m_oFlatGraphicState.AlphaFill;
                int argb = brush.Color.ToArgb() & 0xffffff | alpha;

                // Compared against opaque alpha as a signed int, which is why unchecked is needed
                // for 0xff000000.
                if (alpha == unchecked((int)0xff000000))
                {
                    m_oGraphics.FillPath(pBrush, pPath);
                }
                else
                {
                    Color oldColor = brush.Color;
                    brush.Color = Color.FromArgb(APDFGraphics.BlendColors(-1, argb, BlendModeEnum.Normal));
                    m_oGraphics.FillPath(brush, pPath);
                    brush.Color = oldColor;
                }

                Matrix m = new Matrix(SCALE_FACTOR, 0, 0, SCALE_FACTOR, 0, 0);
                m.Multiply(m_oGraphics.Transform);
                // Transforms the caller's path in place, which is why every caller passes a fresh
                // or cloned path.
                pPath.Transform(m);
                m.Dispose();

                flatItem = new GPFlatItem(pPath, argb, m_uOrder);
            }
            else if (pBrush is TextureBrush)
            {
                // Texture fills are not drawn here; the item gets the untransformed path together
                // with the scale matrix.
                Matrix m = new Matrix(SCALE_FACTOR, 0, 0, SCALE_FACTOR, 0, 0);
                m.Multiply(m_oGraphics.Transform);
                flatItem = new TextureFlatItem(pPath, pBrush as TextureBrush, m, m_uOrder);
            }

            // Brushes other than SolidBrush and TextureBrush leave flatItem null, so they are
            // neither drawn nor recorded.
            if (flatItem != null)
                AddFlatItem(flatItem);
        }

        private void AddFlattedImage(Image pImage, RectangleF pBoundingBox)
        {
            Color solidColor;

            // A solid-color image becomes a filled rectangle, so it goes through the same drawing
            // and blending as any solid fill.
            if (ImageUtil.IsSolidColor(pImage as Bitmap, out solidColor))
            {
                GraphicsPath path = new GraphicsPath();
                path.AddRectangle(pBoundingBox);
                SolidBrush brush = new SolidBrush(solidColor);

                AddFlattedPath(path, brush);
            }
            else
            {
                // Other images are only recorded, not drawn to m_oGraphics here.
                Matrix m = new Matrix(SCALE_FACTOR, 0, 0, SCALE_FACTOR, 0, 0);
                m.Multiply(m_oGraphics.Transform);
                ImageFlatItem flatItem = new ImageFlatItem(pImage, pBoundingBox, m, m_uOrder);
                AddFlatItem(flatItem);
            }

        }

        private void AddFlattedDrawImage(ADrawImage pDrawImage)
        {
            if (pDrawImage == null)
                return;

            Color solidColor;

            if (pDrawImage.IsSolidColor(out solidColor))
            {
                PointF[] drawPoints = pDrawImage.DrawPoints;
                // Builds a closed four-corner figure from the first three draw points, taking the
                // fourth corner as (point1.X, point2.Y); for (0,0), (10,0), (0,5) that is (10,5).
                PointF[] rectPoints ={drawPoints[0], drawPoints[1], new PointF(drawPoints[1].X, drawPoints[2].Y), drawPoints[2]};

                GraphicsPath path = new GraphicsPath();
                path.AddLines(rectPoints);
                path.CloseFigure();

                SolidBrush brush = new SolidBrush(solidColor);

                AddFlattedPath(path, brush);
            }
            else
            {
                Matrix m = new Matrix(SCALE_FACTOR, 0, 0, SCALE_FACTOR, 0, 0);
                m.Multiply(m_oGraphics.Transform);
                DrawImageFlatItem flatItem = new DrawImageFlatItem(pDrawImage, m, m_uOrder);
                AddFlatItem(flatItem);
            }
        }

        private void AddFlattedDrawImage(ADrawImage pDrawImage, RectangleF pBoundingBox)
        {
            if (pDrawImage == null)
                return;

            Color solidColor;

            if (pDrawImage.IsSolidColor(out solidColor))
            {
                // The solid fill covers pBoundingBox rather than the image's own draw points.
                GraphicsPath path = new GraphicsPath();
                path.AddRectangle(pBoundingBox);
                SolidBrush brush = new SolidBrush(solidColor);

                AddFlattedPath(path, brush);
            }
            else
            {
                Matrix m = new Matrix(SCALE_FACTOR, 0, 0, SCALE_FACTOR, 0, 0);
                m.Multiply(m_oGraphics.Transform);
                //this is necessary to get around a bug in the points which need to be reset to new rect
                pDrawImage.ResetPoints(pBoundingBox);
                DrawImageFlatItem flatItem = new DrawImageFlatItem(pDrawImage, m, m_uOrder);
                AddFlatItem(flatItem);
            }
        }

        /// <summary>
        /// Draws a pFlatItem on the Grid Region pRegion.
        /// </summary>
        /// <param name="pFlatItem">pFlatItem to draw.</param>
        /// <param name="pRegion">Region which to draw items on.</param>
        internal void DrawItemOnRegion(AFlatItem pFlatItem, GridRegion pRegion)
        {
            // originalColor is what the item keeps after drawing; the blended itemColor is used
            // only for the draw call.
            int originalColor = pFlatItem.Color;

            int itemColor = pFlatItem.Color;
            // A translucent item color is first blended over opaque white.
            if ((itemColor & 0xff000000) != 0xff000000)
                itemColor = APDFGraphics.BlendColors(-1, itemColor, BlendModeEnum.Normal);

            int tileFillAlpha = m_oFlatGraphicState.AlphaFill;

            // When the current fill alpha is translucent, the item's RGB is combined with that
            // alpha. That combination becomes the color kept on the item, and it is blended over
            // white again for drawing.
            if (tileFillAlpha != unchecked((int)0xff000000))
            {
                itemColor = (itemColor & 0xffffff) | tileFillAlpha;
                originalColor = itemColor;
                itemColor = APDFGraphics.BlendColors(-1, itemColor, BlendModeEnum.Normal);
            }

            pFlatItem.Color = itemColor;
            // The brush is only a placeholder; the item draws after its Color has been set to the
            // blended value.
            SolidBrush dummyPaintBrush = new SolidBrush(Color.Black);
            pFlatItem.Draw(m_oGraphics, dummyPaintBrush);
            dummyPaintBrush.Dispose();
            // Takes a fresh order number so it sorts after everything recorded so far, and the
            // counter moves past it.
            pFlatItem.Order = m_uOrder++;
            pFlatItem.Color = originalColor;

            // Added straight to the given region, without the bounding-box search that AddFlatItem
            // does.
            pRegion.AddFlatItem(pFlatItem);
        }
        public override void DrawLine(Pen pen, float x1, float y1, float x2, float y2)
        {
            // m_bOCFlag gates this and every later draw and fill; while it is false, calls neither
            // record nor draw anything.
            if (m_bOCFlag)
            {
                // A fresh path per call, because AddFlattedPath keeps the path it receives and
                // widens or transforms it.
                GraphicsPath path = new GraphicsPath();
                path.AddLine(x1, y1, x2, y2);
                AddFlattedPath(path, pen);
            }
        }

        public override void DrawRectangle(Pen pen, float x, float y, float width, float height)
        {
            if (m_bOCFlag)
            {
                GraphicsPath path = new GraphicsPath();
                path.AddRectangle(new RectangleF(x, y, width, height));
                AddFlattedPath(path, pen);
            }
        }

        public override void DrawRectangle(Pen pen, Rectangle pRect)
        {
            if (m_bOCFlag)
            {
                GraphicsPath path = new GraphicsPath();
                path.AddRectangle(pRect);
                AddFlattedPath(path, pen);
            }
        }

        public override void DrawRectangle(Pen pen, RectangleF pRect)
        {
            if (m_bOCFlag)
            {
                GraphicsPath path = new GraphicsPath();
                path.AddRectangle(pRect);
                AddFlattedPath(path, pen);
            }
        }

        public override void DrawString(string text, Font font, Brush brush, float x, float y)
        {
            if (m_bOCFlag)
            {
                GraphicsPath path = new GraphicsPath();
                // Text becomes an outline path filled through the brush route, so it is tiled like
                // any other shape.
                path.AddString(text, font.FontFamily, (int)font.Style, font.Size, new PointF(x, y), StringFormat.GenericDefault);
                AddFlattedPath(path, brush);
            }
        }

        public override void DrawString(string text, Font font, Brush brush, Rectangle rect, StringFormat pStringFormat)
        {
            if (m_bOCFlag)
            {
                GraphicsPath path = new GraphicsPath();
                path.AddString(text, font.FontFamily, (int)font.Style, font.Size, rect, pStringFormat);
                AddFlattedPath(path, brush);
            }
        }

        public override void DrawBezier(Pen pen, float x1, float y1, float cx1, float cy1, float cx2, float cy2, float x2, float y2)
        {
            if (m_bOCFlag)
            {
                GraphicsPath path = new GraphicsPath();
                path.AddBezier(x1, y1, cx1, cy1, cx2, cy2, x2, y2);
                AddFlattedPath(path, pen);
            }
        }

        public override void DrawEllipse(Pen pen, Rectangle rect)
        {
            if (m_bOCFlag)
            {
                GraphicsPath path = new GraphicsPath();
                path.AddEllipse(rect);
                AddFlattedPath(path, pen);
            }
        }

        public override void DrawEllipse(Pen pen, RectangleF rect)
        {
            if (m_bOCFlag)
            {
                GraphicsPath path = new GraphicsPath();
                path.AddEllipse(rect);
                AddFlattedPath(path, pen);
            }
        }

        public override void DrawPath(Pen pen, GraphicsPath gp)
        {
            // gp is copied because widening would change the caller's path; paths with fewer than
            // two points are skipped.
            if (m_bOCFlag && gp != null && gp.PointCount > 1)
            {
                GraphicsPath path = new GraphicsPath();
                path.AddPath(gp, false);
                AddFlattedPath(path, pen);
            }
        }

        public override void DrawImage(Image image, float x, float y, float width, float height)
        {
            if (m_bOCFlag)
            {
                RectangleF rect = new RectangleF(x, y, width, height);
                AddFlattedImage(image, rect);
            }
        }

        public override void DrawImage(Image image, Rectangle rect, float x, float y, float width, float height, GraphicsUnit gu, ImageAttributes ia)
        {
            if (m_bOCFlag)
            {
                // Only the destination rectangle is used; the source values, unit and attributes
                // are not passed on.
                AddFlattedImage(image, rect);
            }
        }

        public override void DrawImage(Image image, RectangleF rect, ImageAttributes ia)
        {
            if (m_bOCFlag)
            {
                AddFlattedImage(image, rect);
            }
        }

        public override void DrawImage(ADrawImage pDrawImage, ImageAttributes ia, int pDimValue)
        {
            if (m_bOCFlag)
            {
                // The attributes and pDimValue are not passed on.
                AddFlattedDrawImage(pDrawImage);
            }
        }

        public override void DrawImage(ADrawImage pDrawImage)
        {
            if (m_bOCFlag)
            {
                AddFlattedDrawImage(pDrawImage);
            }
        }

        public override void DrawImage(ADrawImage pDrawImage, RectangleF pDrawToRect)
        {
            if (m_bOCFlag)
            {
                AddFlattedDrawImage(pDrawImage, pDrawToRect);
            }
        }

        public override void FillPath(Brush b, GraphicsPath p)
        {
            // Cloned so the in-place transform leaves the caller's path alone; paths with two or
            // fewer points are skipped.
            if (m_bOCFlag && p.PointCount > 2)
            {
                AddFlattedPath(p.Clone() as GraphicsPath, b);
            }
        }

        public override void FillRectangle(Brush b, float x, float y, float width, float height)
        {
            if (m_bOCFlag)
            {
                GraphicsPath path = new GraphicsPath();
                path.AddRectangle(new RectangleF(x, y, width, height));
                AddFlattedPath(path, b);
            }
        }

        public override void FillRectangle(Brush brush, RectangleF rect)
        {
            if (m_bOCFlag)
            {
                GraphicsPath path = new GraphicsPath();
                path.AddRectangle(rect);
                AddFlattedPath(path, brush);
            }
        }

        public override void FillEllipse(Brush brush, Rectangle rect)
        {
            if (m_bOCFlag)
            {
                GraphicsPath path = new GraphicsPath();
                path.AddEllipse(rect);
                AddFlattedPath(path, brush);
            }
        }

        public override void FillEllipse(Brush brush, RectangleF rect)
        {
            if (m_bOCFlag)
            {
                GraphicsPath path = new GraphicsPath();
                path.AddEllipse(rect);
                AddFlattedPath(path, brush);
            }
        }

        internal int Regions
        {
            get
            {
                // Total tile count, e.g. 6 columns by 8 rows gives 48.
                return m_iVCount * m_iHCount;
            }
        }

      /// <summary>
      /// Flattens the grid tiles of topLayer into the grid tiles of this layer.
      /// </summary>
      /// <param name="topLayer">The layer to flatten onto this one.</param>
      /// <param name="pClipRect">The clip rectangle of the layer.</param>
      /// <param name="pPDFReactorState">The reactor state whose transparency state is updated.</param>
        internal override void FlatenLayer(APDFGraphics topLayer, RectangleF pClipRect, PDFReactorState pPDFReactorState)
        {
            // Draw hidden path at end of layering: force draw for later GDI Click
            AddHiddenPath(pClipRect);

            // Drops the top layer's transparency subscription and lowers the layer count before
            // refreshing the reactor state. Once the count is back to zero, OnTransparencyChange
            // records on this layer again.
            topLayer.SubtractTransparencyChangeEvent(pPDFReactorState);
            --m_iLayerCount;
            pPDFReactorState.UpdateTransparencyState();

            // Flattening a layer onto itself does only the bookkeeping above.
            if ((object)topLayer == (object)this)
                return;

            // The top layer is treated as a flattener with the same grid, as FromGraphicsFlattened
            // creates, so its tiles are read by the same indices.
            GDIPDFGraphicsFlattener topFlattener = topLayer as GDIPDFGraphicsFlattener;

            int columns = m_oGridTiles.GetLength(0);
            int rows = m_oGridTiles.GetLength(1);

            // Identity matrix, because the tile rectangle is already in scaled space.
            Matrix matrix = new Matrix();
            for (int r = 0; r < columns; r++)
            {
                for (int c = 0; c < rows; c++)
                {
                    GridRegion topRegion = topFlattener.m_oGridTiles[r, c];
                    GridRegion currentRegion = m_oGridTiles[r, c];

                    // Renders the top layer's tile with that layer's own recorded state; a null
                    // result adds nothing to this tile.
                    DrawImage.ADrawImage drawImage = topRegion.DrawGridTile(m_oGraphics, topFlattener.m_oFlatGraphicState);

                    if (drawImage != null)
                    {
                        // No two layers will ever be identical so we can reuse the copied DrawGridTile (no need to rebuild)
                        drawImage.ResetPoints(topRegion.GetRectangle());
                        // Added directly to the tile at the same index, with the next order number
                        // so it sorts after what this layer already holds.
                        DrawImageFlatItem flatItem = new DrawImageFlatItem(drawImage, matrix, m_uOrder++);
                        currentRegion.AddFlatItem(flatItem);
                    }
                }
            }
        }

        internal void PrintRegion(PDFPrinting.PDFPrintJob pJob, Page pPage, int pLayer)
        {
            int j = 0;
            float totalRegions = m_oGridTiles.Length;
            // foreach over a 2D array walks the last index fastest, so tiles print column by
            // column.
            foreach (GridRegion region in m_oGridTiles)
            {
                region.Print(m_oGraphics, m_oFlatGraphicState, pLayer);

                // Progress is the fraction of tiles done, e.g. 12 of 48 reports 0.25. Cancellation
                // is checked after each tile, so the remaining tiles are skipped.
                pPage.Document.Documents.StatusChanged(pPage, ++j / totalRegions, pJob.ID);
                if (pJob.Cancel) return;
            }
        }
    }
}
