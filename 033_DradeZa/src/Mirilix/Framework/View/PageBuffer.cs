/*
 * Holds one rendered bitmap of a page, together with where and at what scale it sits on screen,
 * and paints it into a graphics context. A caller stores an image with SetImage, keeps its screen
 * position current with UpdateOffsets, and paints it with DrawBuffer; ClearImage and Dispose
 * release the bitmap. The bitmap and the last draw rectangle change only under a single lock
 * object, so clearing, replacing and drawing cannot interleave. A buffer that is not full is
 * marked invalid when the visible part of its page falls outside it, which tells callers it needs
 * rendering again.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using DradeZa;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;


namespace Mirilix.Framework.View
{
    public class PageBuffer
    {
        private Page m_Page;
        private IPDFBitmap m_Buffer;
        private object m_Lock;
        /// <summary>
        /// True when the bitmap covers the whole page; only buffers that are not full are checked
        /// for coverage in UpdateOffsets.
        /// </summary>
        private bool m_Full;
        private bool m_Valid;
        /// <summary>
        /// Screen position of the bitmap's top-left corner, recomputed by UpdateOffsets and used by
        /// DrawBuffer.
        /// </summary>
        private PointF m_Offset;
        /// <summary>
        /// Bitmap position relative to its page, in unscaled units; UpdateOffsets multiplies it by
        /// the scale before subtracting it from the page offset.
        /// </summary>
        private PointF m_RelativeBufferOffset;
        private float m_BufferScale;
        private RectangleF m_DrawRectangle;
        

        public PageBuffer(Page pPage)
        {
            m_Page = pPage;

            m_DrawRectangle = RectangleF.Empty;
            
            m_Buffer = null;
            m_Lock = new object();
            m_Full = false;
            m_Valid = false;

            m_BufferScale = 1;

            m_Offset = PointF.Empty;
            m_RelativeBufferOffset = PointF.Empty;
        }

        public bool IsBuffered
        {
            get { return m_Buffer != null; }
        }

        public void Invalidate()
        {
            m_Valid = false;
        }

        public bool Valid
        {
            get { return m_Valid; }
            set { m_Valid = value; }
        }

        /// <summary>
        /// For example, a page offset of (100, 50), a relative offset of (20, 10) and a scale of 2
        /// give a buffer offset of (60, 30).
        /// </summary>
        public void UpdateOffsets(PageView pPageView, float pBufferScale, RectangleF pScreenRect)
        {
            m_Offset.X = pPageView.Offset.X - m_RelativeBufferOffset.X * pBufferScale;
            m_Offset.Y = pPageView.Offset.Y - m_RelativeBufferOffset.Y * pBufferScale;

            // check if the cached image should be re-rendered b/c still has empty space 
            if (!m_Full && m_Valid && m_Buffer != null)
            {
                RectangleF rectBuffer = new RectangleF(m_Offset, new SizeF(m_Buffer.Width * pBufferScale, m_Buffer.Height * pBufferScale));
                // The visible part of the page is truncated to whole units before the containment
                // test.
                RectangleF visibleIntersect = Rectangle.Truncate(RectangleF.Intersect(pPageView.DisplayRectangleF, pScreenRect));

                // If any visible part of the page lies outside the scaled bitmap, the partial
                // image has a gap and is flagged for rendering again.
                if (!rectBuffer.Contains(visibleIntersect))
                    Invalidate();
            }
        }

        public PointF BufferOffset
        {
            get { return m_Offset; }
            set { m_Offset = value; }
        }


        public PointF RelativeBufferOffset
        {
            get { return m_RelativeBufferOffset; }
            set { m_RelativeBufferOffset = value; }
        }

        public RectangleF DrawRectangle
        {
            get { return m_DrawRectangle; }
        }

        public float BufferScale
        {
            get { return m_BufferScale; }
            set { m_BufferScale = value; }
        }

        public bool Full
        {
            get { return m_Full; }
        }

        public void ClearImage()
        {
            lock (m_Lock)
            {
                if (m_Buffer != null)
                {
                    m_Buffer.Dispose();
                    m_DrawRectangle = RectangleF.Empty;
                    m_Buffer = null;
                }
            }
        }

        public void SetImage(IPDFBitmap pBuffer, bool pFull, float pScale, bool pCacheInPage)
        {
			lock (m_Lock)
			{
                // The lock is re-entrant, so this nested call acquires it again without blocking
                // and disposes the previous bitmap before the new one takes its place.
                ClearImage();

                m_Full = pFull;
                m_Buffer = pBuffer;
                m_DrawRectangle = RectangleF.Empty;
                
                if (pCacheInPage)
                {
                    // Only full-page images are handed to the page's cache; partial ones stay
                    // local to this buffer.
                    if (pFull && m_Page != null)
                        m_Page.SetCachedImage(m_Buffer, pScale, PageCachedImageType.Page);

                }
			}
        }

        public void Dispose()
        {
            ClearImage();
            m_Page = null;
		}

        //pClipRect is in screen coords!
        public void DrawBuffer(APDFGraphics g2, float pBufferScale, Rectangle pClipRect, bool pIsHighRes)
        {
            lock (m_Lock)
            {
                if (m_Buffer != null)
                {
                    // Both high-resolution drawing and a scale above 1 switch the graphics object
                    // to nearest-neighbour sampling; its previous mode is saved and restored after
                    // drawing, so the caller's settings are left as they were.
                    bool interpolate = pIsHighRes || pBufferScale > 1;

                    //cache interpolation mode and set to nearest neighbor if zooming in
                    InterpolationMode savedInterpolation = g2.InterpolationMode;
                    if (interpolate)
                        g2.InterpolationMode = InterpolationMode.NearestNeighbor;

                    // Draw buffer to the graphics screen
                    float bmpScaledWidth = m_Buffer.Width * pBufferScale;
                    float bmpScaledHeight = m_Buffer.Height * pBufferScale;

                    // Records the screen area covered by this draw, which the DrawRectangle
                    // property reports afterwards.
                    m_DrawRectangle = new RectangleF(m_Offset.X, m_Offset.Y, bmpScaledWidth, bmpScaledHeight);
                    
                    //Draw portions of the buffer that intersect
                    if (m_DrawRectangle.Contains(pClipRect))
                    {
                        //convert screen coords to bitmap coords
                        float x = (pClipRect.X - m_Offset.X) / pBufferScale;
                        // For example, a clip of (70, 40, 100, 50), an offset of (60, 30) and a
                        // scale of 2 give a source region of (5, 5, 50, 25) in the bitmap.
                        float y = (pClipRect.Y - m_Offset.Y) / pBufferScale;
                        float width = pClipRect.Width / pBufferScale;
                        float height = pClipRect.Height / pBufferScale;
                        RectangleF src = new RectangleF(x, y, width, height);

                        g2.DrawImage(m_Buffer, pClipRect, src);
                    }
                    else //Draw the whole buffer (fills the screen entirely)
                    {
                        // When the clip reaches past the scaled bitmap, the whole bitmap is drawn
                        // at its offset and scaled size.
                        g2.DrawImage(m_Buffer, m_Offset.X, m_Offset.Y, bmpScaledWidth, bmpScaledHeight);
                    }

                    //restore interpolation mode
                    g2.InterpolationMode = savedInterpolation;
				}
			}
        }
    }



}
