/*
 * Collects the flattening items that fall in one rectangular cell of a page and outputs them
 * either as vector region primitives or as one rasterized bitmap. Items come in through ADD, which
 * forces rasterizing for image-like items. Unless rasterizing is forced, Draw and Convert use
 * DrawImageToRegion, which resolves overlaps into region primitives. Draw also falls back to a
 * bitmap from RenderAsADrawImage when too many primitives appear. The FlatGraphicStateList is
 * shared with the items and is reset before each pass, because each pass queries it item by item
 * in order.
 */
using System;
using System.Collections.Generic;
using DradeZa.PDFGraphics.DrawImage;
using DradeZa.PDFGraphics.Rendering.Flattening.FlatItems;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.Util;
using DradeZa.PDFTypes.Extended;
using Mirilix.Utilities.Redline;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace DradeZa.PDFGraphics.Rendering.Flattening
{
    internal class GridRegion
    {
        private RectangleF m_oBoundBox;
        private List<AFlatItem> m_oFlatList;
        /// <summary>
        /// A layer above zero switches on the handling that turns shading items into regions and
        /// trims opaque backgrounds.
        /// </summary>
        private int m_iLayer;
        private float m_fHRes;
        private float m_fVRes;

        /// <summary>
        /// Once true, the cell is drawn as a bitmap; nothing here sets it back to false.
        /// </summary>
        protected bool m_bRasterize;

        internal GridRegion(RectangleF pBoundBox, float pHorizontalRes, float pVerticalRes, int pLayer)
        {
            m_bRasterize = false;
            m_oBoundBox = pBoundBox;
            m_iLayer = pLayer;
            m_fHRes = pHorizontalRes;
            m_fVRes = pVerticalRes;
            m_oFlatList = new List<AFlatItem>();
        }

        /// <summary>
        /// Any image-like item forces the whole cell onto the bitmap path, because the region path
        /// fills shapes on raw GDI.
        /// </summary>
        internal void ADD(AFlatItem a) {
            if (a is DrawImageFlatItem || a is ImageFlatItem || a is TextureFlatItem)
                m_bRasterize = true;

            m_oFlatList.Add(a);
        }

        internal RectangleF BoundBox
        {
            get { return this.m_oBoundBox; }
        }

        /// <summary>
        /// Returns how many primitives were drawn: the region count, or 1 when the cell went out as
        /// a bitmap. A cell with more items than pMaxListLength stays marked for rasterizing.
        /// </summary>
        internal int Draw(APDFGraphics pGraphics, FlatGraphicStateList pFlatGraphicStateList, int pMaxListLength)
        {
            pGraphics.ResetClip();
            pGraphics.Transform = new Matrix();
            pFlatGraphicStateList.Reset();

            if (this.m_oFlatList.Count > pMaxListLength)
            {
                this.m_bRasterize = true;
            }

            if (!m_bRasterize) {
                return DrawRegion(pGraphics, pFlatGraphicStateList);
            }
            else {
                return RenderBitmap(pGraphics, pFlatGraphicStateList);
            }
        }

        /// <summary>
        /// Returns the cell's content as flat items instead of drawing it: either the region
        /// primitives, or a single draw-image item covering the bound box with an identity matrix.
        /// On the region path the result is null when the primitive limit is exceeded.
        /// </summary>
        internal List<AFlatItem> Convert(APDFGraphics pGraphics, FlatGraphicStateList pFlatGraphicStateList)
        {
            pGraphics.ResetClip();
            pGraphics.Transform = new Matrix();
            pFlatGraphicStateList.Reset();

            if (!m_bRasterize)
                return DrawImageToRegion(pGraphics, pFlatGraphicStateList);
            ADrawImage image = RenderAsADrawImage(pGraphics, pFlatGraphicStateList, false);
            image.ResetPoints(this.m_oBoundBox);
            AFlatItem drawImageFlatItem = new DrawImageFlatItem(image, new Matrix(), 0);
            return new List<AFlatItem> { drawImageFlatItem };
        }

        /// <summary>
        /// Renders the cell to an image without disturbing the caller's graphics, since clip and
        /// transform are saved and restored around the pass. Returns null for an empty cell.
        /// </summary>
        internal ADrawImage ToDrawImage(APDFGraphics pGraphics, FlatGraphicStateList pFlatGraphicStateList)
        {
            if (this.m_oFlatList.Count == 0)
                return null;
            IPDFClipPath oldClip = pGraphics.ClipPath;
            Matrix oldTransform = pGraphics.Transform;

            pGraphics.ResetClip();
            pGraphics.Transform = new Matrix();
            pFlatGraphicStateList.Reset();

            ADrawImage aDrawImage = RenderAsADrawImage(pGraphics, pFlatGraphicStateList, false);

            pGraphics.Transform = oldTransform;
            pGraphics.ClipPath = oldClip;
            return aDrawImage;
        }

        private int DrawRegion(APDFGraphics pGraphics, FlatGraphicStateList pFlatGraphicStateList)
        {
            List<AFlatItem> drawingPrimitives = DrawImageToRegion(pGraphics, pFlatGraphicStateList);
            if (drawingPrimitives != null) {
                DrawRegion(pGraphics.RawGraphics, pFlatGraphicStateList, drawingPrimitives);
                return drawingPrimitives.Count;
            }

            // Null from DrawImageToRegion means the primitive limit was hit, so the cell is
            // rasterized after all.
            return RenderBitmap(pGraphics, pFlatGraphicStateList);
        }

        /// <summary>
        /// Builds the region primitives by testing each item against the entries before it. Every
        /// item, and every overlap item produced, goes into the check list, so later items are
        /// compared against them too. Each inner loop's bound is taken before the loop starts, so
        /// it skips the item itself and any overlaps made during that loop.
        /// </summary>
        private List<AFlatItem> DrawImageToRegion(APDFGraphics pGraphics, FlatGraphicStateList pFlatGraphicStateList)
        {
            List<AFlatItem> drawingPrimitives = new List<AFlatItem>();
            bool drawPrimitives = false;
            List<AFlatItem> flatItemsToCheckForIntersect = new List<AFlatItem>();

            for (int i = 0; i < this.m_oFlatList.Count; i++)
            {
                AFlatItem fi = this.m_oFlatList[i];
                // Moves the state list to this item's entry, so BlendMode reflects this item.
                pFlatGraphicStateList.GetBlendModeIndex(fi.Index);
                BlendModeEnum currentBlend = pFlatGraphicStateList.BlendMode;
                //Check for a shading object aka gp item in the top most layer, replace the GP item with its region equivalent.
                if (this.m_iLayer > 0 && fi is GPFlatItem)
                {
                    fi = new RegionFlatItem(pGraphics, fi as GPFlatItem);
                    drawingPrimitives.Add(fi);
                }
                flatItemsToCheckForIntersect.Add(fi);

                // For example, an opaque item (alpha 0xFF) with blend mode 0 on layer 0 skips this
                // branch. Once primitives exist, it is checked only against region items.
                if (currentBlend != 0 || (fi.Color & 0xFF000000) != 0xFF000000 || this.m_iLayer > 0)
                {
                    // slow path
                    for (int j = 0, end = flatItemsToCheckForIntersect.Count - 1; j < end; j++)
                    {
                        AFlatItem f_oElement = fi.GetIntersection(pGraphics, this.m_oBoundBox,
                                                                 currentBlend, flatItemsToCheckForIntersect[j],
                                                                 this.m_iLayer, pFlatGraphicStateList);
                        if (f_oElement != null)
                        {
                            drawingPrimitives.Add(f_oElement);
                            flatItemsToCheckForIntersect.Add(f_oElement);
                            drawPrimitives = true;
                        }// end if f_oElement != null
                    }// end for j
                }//if blend mode !=0
                else if (drawPrimitives)
                {
                    // fast path, only check against existing primitives to deal with fill alpha and clipping
                    for (int j = 0, end = flatItemsToCheckForIntersect.Count - 1; j < end; j++)
                    {
                        RegionFlatItem rfi = flatItemsToCheckForIntersect[j] as RegionFlatItem;
                        if (rfi != null)
                        {
                            AFlatItem f_oElement = fi.GetIntersection(pGraphics, this.m_oBoundBox,
                                                                     currentBlend, rfi,
                                                                     this.m_iLayer, pFlatGraphicStateList);
                            if (f_oElement != null)
                            {
                                drawingPrimitives.Add(f_oElement);
                                flatItemsToCheckForIntersect.Add(f_oElement);
                                drawPrimitives = true;
                            }// end if f_oElement != null
                        }// end if rfi != null
                    }// end for j
                }//end if drawPrimitives

                // Going past the configured maximum abandons the region path; callers treat null
                // as a request to rasterize.
                if (drawingPrimitives.Count > PreferenceKeg.PrintRasterLevel_Max)
                {
                    return null;
                }
            }
            return drawingPrimitives;
        }

        /// <summary>
        /// Fills the primitives on the raw GDI Graphics with one shared brush that region items
        /// recolor. The 0.2 scale matches the one used when drawing the bitmap, so both paths land
        /// in the same place.
        /// </summary>
        internal void DrawRegion(System.Drawing.Graphics g, FlatGraphicStateList flatStateList, List<AFlatItem> drawingPrimitives)

        {
            g.ResetClip();
            SolidBrush brush = new SolidBrush(System.Drawing.Color.Black);
            g.ScaleTransform(0.2f, 0.2f);

            foreach (AFlatItem item in drawingPrimitives)
            {
                item.Draw(g, brush);
            } // end foreach
            brush.Dispose();
        }

        unsafe private int RenderBitmap(APDFGraphics pGraphics, FlatGraphicStateList pFlatGraphicStateList)
        {
            ADrawImage drawImage = RenderAsADrawImage(pGraphics, pFlatGraphicStateList);
            // The bitmap is owned here and disposed after drawing; the returned 1 counts it as one
            // primitive.
            DrawRegion(pGraphics.RawGraphics, drawImage);
            drawImage.Dispose();

            return 1;
        }

        /// <summary>
        /// Renders every item into a new 32-bit ARGB bitmap covering the bound box and returns it;
        /// the caller owns and disposes it. The pixel size is the box size divided by 500 times the
        /// resolution, rounded up: a box 1000 units wide at 300 gives 600 pixels.
        /// </summary>
        unsafe private ADrawImage RenderAsADrawImage(APDFGraphics pGraphics, FlatGraphicStateList pFlatGraphicStateList, bool clear = true)
        {
            bool drawFirstItem = true;
            bool boundsMatchClip = true;
            IPDFClipPath currentClip = pGraphics.CreateClipPath(this.m_oBoundBox);
            int width = (int)Math.Ceiling(this.m_oBoundBox.Width / 500 * m_fHRes);
            int height = (int)Math.Ceiling(this.m_oBoundBox.Height / 500 * m_fVRes);
            ADrawImage drawImage = ADrawImage.Create(null, null, width, height, false, PixelFormat.Format32bppArgb, true);
            try
            {
                fixed (byte* pBits = drawImage.LockBits(drawImage.PixelFormat))
                {
                    // A transparent background is used only when some state has alpha, and white
                    // otherwise; with clear false the buffer is left as created.
                    bool renderAlpha = pFlatGraphicStateList.HasAlpha;
                    Bitmap renderBitmap = drawImage.GetBitmap(new IntPtr(pBits));
                    PDFGraphicsGDIBuffered graphics = APDFGraphics.FromImage(renderBitmap, APDFGraphicsType.Normal) as PDFGraphicsGDIBuffered;
                    if (clear) graphics.Clear(renderAlpha ? Color.Transparent : Color.White);
                    graphics.ScaleTransform(m_fHRes / 500, m_fVRes / 500);
                    graphics.TranslateTransform(-this.m_oBoundBox.X - 0.25f, -this.m_oBoundBox.Y); //offset by .25 pixels to fix issue in gdi+ (translate transform needs to be the first write to the transform matrix)
                    graphics.ClipPath = graphics.CreateClipPath(this.m_oBoundBox);
                    graphics.EnableBlendMode();
                    graphics.InterpolationMode = InterpolationMode.NearestNeighbor;
                    graphics.PixelOffsetMode = PixelOffsetMode.None;
                    graphics.SmoothingMode = SmoothingMode.AntiAlias;

                    IPDFBrush brush = graphics.CreateBrush(Color.Black);

                    for (int i = 0; i < this.m_oFlatList.Count; i++)
                    {
                        AFlatItem fi = this.m_oFlatList[i];
                        // Transparency settings are reapplied only when this item starts a new
                        // blend state.
                        if (pFlatGraphicStateList.NextBlendModeIndex(fi.Index))
                        {
                            graphics.SetTransparencyState(pFlatGraphicStateList.BlendMode,
                                                         pFlatGraphicStateList.StrokeOpacity,
                                                         pFlatGraphicStateList.FillOpacity);
                        }
                        // On a clip change the new clip is limited to the cell. An empty result
                        // stops drawing until the next clip change. A clip equal to the whole cell
                        // is assigned only when the graphics clip may differ from it, which
                        // boundsMatchClip tracks.
                        if (pFlatGraphicStateList.NextClipIndex(fi.Index))
                        {
                            IPDFClipPath newClip = pFlatGraphicStateList.Clip.Clone();
                            newClip.Intersect(currentClip);
                            if (newClip.IsEmpty())
                            {
                                boundsMatchClip = false;
                                drawFirstItem = false;
                            }
                            else
                            {
                                bool equalsClip = newClip.Equals(currentClip);
                                //Don't reset graphics state when the clip region has not changed
                                if (equalsClip && boundsMatchClip != false)
                                {
                                    drawFirstItem = true;
                                }

                                else
                                {
                                    drawFirstItem = true;
                                    graphics.ClipPath = newClip;
                                    boundsMatchClip = equalsClip;
                                }
                            }
                        }
                        if (drawFirstItem)
                            fi.Draw(graphics, brush);
                    }
                    // RemoveTransparency runs only on cleared renders that use alpha, matching the
                    // transparent clear above.
                    if (clear)
                        if (renderAlpha)
                            graphics.RemoveTransparency();
                    graphics.Dispose(true);
                }
            }
            finally
            {
                // Unlocking in finally releases the pixel buffer even when an item throws.
                drawImage.UnlockBits(); 
            }

            return drawImage;
        }

        /// <summary>
        /// Draws a rendered cell image onto raw GDI at the same 0.2 scale as the region path. A
        /// single-color image is replaced by a filled rectangle, so the bitmap is not drawn at all.
        /// </summary>
        unsafe internal void DrawRegion(System.Drawing.Graphics g, ADrawImage context)
        {
            Color color;
            g.ScaleTransform(0.2f, 0.2f);
            if (context.IsSolidColor(out color))
            {
                Brush b = new SolidBrush(color);
                g.FillRectangle(b, this.m_oBoundBox);
                b.Dispose();
                return;
            }//end if is solid color

            g.InterpolationMode = InterpolationMode.NearestNeighbor;
            try
            {
                fixed (byte* pBits = context.LockBits())
                {
                    Bitmap renderBitmap = context.GetBitmap(new IntPtr(pBits));
                    // The bitmap is stretched into the bound box with nearest-neighbour sampling,
                    // and the temporary wrapper is disposed before the bits are unlocked.
                    g.DrawImage(renderBitmap, this.m_oBoundBox);
                    renderBitmap.Dispose();
                }
            }
            finally
            {
                context.UnlockBits();
            }
            return;
        }

    }
}
