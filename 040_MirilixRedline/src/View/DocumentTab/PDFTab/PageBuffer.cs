using System;
using DradeZa;
using DradeZa.Util;
using System.Drawing;
using DradeZa.PDFGraphics.Rendering;

namespace Mirilix.Redline.View.DocumentTab.PDFTab
{
    /// <summary>
    /// Holds one rendered image of a page plus the offset and scale needed to draw it; the image
    /// may cover only part of the page when it is not a full render.
    /// </summary>
    public class PageBuffer
    {
        #region private members
        private Page m_oPage;

        private Bitmap m_oBufferedImage;
        private Size m_oBufferedImageSize;

        private object m_oLock;
        private bool m_bFullBuffer;
        private bool m_valid;
        
        /// <summary>
        /// Screen position of the buffer's top-left corner, recomputed from the page view offset on
        /// each UpdateOffsets call.
        /// </summary>
        private PointF m_oBufferOffset;
        //the following is important for panning images horizontally and vertically
        private PointF m_oRelativeBufferOffset;
        private float m_fBufferScale;
        private RectangleF m_drawRectangle = RectangleF.Empty;
        #endregion

        #region constructor
        public PageBuffer(Page pPage)
        {
            m_oPage = pPage;           
            m_drawRectangle = RectangleF.Empty;

            m_oBufferedImage = null;
            m_oBufferedImageSize = Size.Empty;
            m_oLock = new Object();
            m_bFullBuffer = false;
            m_valid = false;

            m_fBufferScale = 1.0f;
            m_oBufferOffset = PointF.Empty;
            m_oRelativeBufferOffset = PointF.Empty;
        }
        #endregion

        #region public properties
        public bool IsBuffered
        {
            get { return m_oBufferedImage != null; }
        }

        public void Invalidate()
        {
            m_valid = false;
        }

        /// <summary>
        /// Use caution when making the image valid. Make sure it is the intended view.
        /// </summary>
        public bool Valid
        {
            get { return m_valid; }
            set { m_valid = value; }
        }

        /// <summary>
        /// This function determines if the backing buffer should be invalidated due to further panning of the image.
        /// 
        /// If the buffer contains the entire contents of the bitmap, there is no need to invalidate the contents.
        /// However, if this isn't the case, the screen might be scrolling past the edges of bitmap.
        /// By panning to much more of the image may be viewed (white space) so we need to check if the bounding.
        /// </summary>
        /// <param name="pPageView"></param>
        /// <param name="pBufferScale"></param>
        /// <param name="pScreenRect"></param>
        public void UpdateOffsets(PageView pPageView, float pBufferScale, RectangleF pScreenRect)
        {
            // Buffer offset is the page offset minus the relative offset scaled to the current
            // zoom, so a relative offset of 100 at scale 2 places the buffer 200 units right of
            // the page origin.
            m_oBufferOffset.X = pPageView.Offset.X - m_oRelativeBufferOffset.X * pBufferScale;
            m_oBufferOffset.Y = pPageView.Offset.Y - m_oRelativeBufferOffset.Y * pBufferScale;

            // A full buffer never needs invalidating for panning, and an already invalid or
            // missing buffer has nothing to check.
            if( !m_bFullBuffer && m_valid && m_oBufferedImage != null )
            {
                //If we're not rendering a full bitmap but have a valid buffer, determine if we should invalidate the buffer
                RectangleF oBufferSize = new RectangleF( m_oBufferOffset, new SizeF( m_oBufferedImageSize.Width * pBufferScale, m_oBufferedImageSize.Height * pBufferScale ) );
                // The visible area is the part of the page that is on screen, truncated to whole
                // units before the containment test.
                RectangleF oVisibleRect = Rectangle.Truncate( RectangleF.Intersect( pPageView.DisplayRectangleF, pScreenRect ) );

                //if the buffer isn't big enough to hold the entire visible page, kill it - force it to redraw
                if(!oBufferSize.Contains(oVisibleRect))
                {
                    // Only clears the valid flag; the bitmap is kept until SetImage or ClearImage
                    // replaces it.
                    Invalidate();
                }
            }
        }

        public PointF BufferOffset
        {
            get{ return m_oBufferOffset; }
            set{ m_oBufferOffset = value; }
        }

        public PointF RelativeBufferOffset
        {
            get { return m_oRelativeBufferOffset; }
            set { m_oRelativeBufferOffset = value; }
        }

        //In case a partial image is rendered, it's location and dimensions must be stored
        public RectangleF DrawRectangle
        {
            get
            {
                return m_drawRectangle;
            }
        }

        public float BufferScale
        {
            set { m_fBufferScale = value; }
            get { return m_fBufferScale; }
        }

        public bool Full
        {
            get
            {
                return m_bFullBuffer;
            }
        }
        #endregion

        #region public methods
        public void ClearImage()
        {
            // The same lock guards DrawBuffer, so the bitmap cannot be disposed while it is being
            // painted.
            lock( m_oLock )
            {
                if(m_oBufferedImage != null)
                {
                    m_oBufferedImage.Dispose();
                    m_oBufferedImageSize = Size.Empty;
                    m_drawRectangle = RectangleF.Empty;
                    m_oBufferedImage = null;
                }
            }
        }

        /// <summary>
        /// This is typically called from the PageView's SetPageImage routine on the GUI thread after rendering is completed
        /// </summary>
        /// <param name="pBuffer"></param>
        /// <param name="pFull"></param>
        /// <param name="pScale"></param>
        /// <param name="pCacheInPage"></param>
        public void SetImage(Bitmap pBuffer, bool pFull, float pScale, bool pCacheInPage)
        {
            // ClearImage takes the same lock again; this is allowed because C# monitors are
            // reentrant on the same thread.
            lock( m_oLock )
            {
                //Clear any existing image first
                ClearImage();

                m_bFullBuffer = pFull;
                // The buffer takes ownership of the bitmap and disposes it on the next SetImage,
                // ClearImage or Dispose.
                m_oBufferedImage = pBuffer;
                m_oBufferedImageSize = m_oBufferedImage.Size;
                //We will store draw rectangle no matter what, but delete it when appropriate
                m_drawRectangle = RectangleF.Empty;

                //Only cache full page renders
                if(pCacheInPage&&pFull&&m_oPage != null)
                {
                    //Let the page cache the image since it won't be used again soon
                    m_oPage.SetCachedImage(m_oBufferedImage, pScale, PageCachedImageType.PAGE_IMAGE);
                }
            }
        }

        public void Dispose()
        {
            ClearImage();
            m_oPage = null;
        }

        /// <summary>
        /// Called from the PageView's paint method
        /// </summary>
        /// <param name="g2"></param>
        /// <param name="pBufferScale"></param>
        public void DrawBuffer(APDFGraphics g2, float pBufferScale)
        {
            //We dont want the image to clear itself while we're painting it
            lock( m_oLock )
            {
                if(m_oBufferedImage != null)
                {
                    // Stored image size is multiplied by the current scale, so a 400 by 300 image
                    // at scale 0.5 is drawn as 200 by 150.
                    float width = m_oBufferedImageSize.Width*pBufferScale;
                    float height = m_oBufferedImageSize.Height*pBufferScale;

                    //Update the rectangle where the image will be drawn - this is important since we could render
                    //part of the page only, so the rectangle will be later reported when needed via DrawRectangle member
                    m_drawRectangle = new RectangleF(m_oBufferOffset.X, m_oBufferOffset.Y, width, height);

                    //Map the draw rectangle to the screen's size
                    m_drawRectangle = GraphicUtil.TransformRectangle( g2.Transform, m_drawRectangle );

                    //Actually draw the image using the offset coordinates
                    g2.DrawImage(m_oBufferedImage, m_oBufferOffset.X, m_oBufferOffset.Y, width, height);
                }
            }
        }
        #endregion
    }
}
