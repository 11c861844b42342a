/*
 * Keeps one page's rendered surface together with the screen position where it is drawn, and maps
 * screen points on a page back into page coordinates. PageBuffer.UpdateOffsets places the surface
 * relative to a PageView's offset and invalidates it once it no longer covers the visible part of
 * the page. SetImage installs a new surface, and DrawBuffer paints it at that position. The
 * surface and draw rectangle are swapped and read under one lock, so an image can be replaced
 * while another thread draws. PageView holds a page's screen rectangle and converts screen points
 * and rectangles into page space for each quarter-turn rotation.
 */
using System;
using System.Drawing;
using System.Linq;

namespace Mirilix.Framework.View
{
    public class PageBuffer
    {
        private DradeZa.Page _Page;
        /// <summary>
        /// Rendered surface in buffer pixels; null when nothing is buffered.
        /// </summary>
        private DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IRenderSurface _Buffer;
        private Object _SyncObject;
        private bool _Full;
        private bool _Valid;
        /// <summary>
        /// Screen position of the buffer's top-left corner, recomputed by UpdateOffsets.
        /// </summary>
        private Mirilix.Core.Graphics.BBPointF _BufferOffset;
        /// <summary>
        /// Buffer position relative to the page view in unscaled units; UpdateOffsets multiplies it
        /// by the buffer scale.
        /// </summary>
        private Mirilix.Core.Graphics.BBPointF _RelativeBufferOffset;
        private float _BufferScale;
        /// <summary>
        /// Screen area covered by the last DrawBuffer call; reset to empty whenever the surface
        /// changes.
        /// </summary>
        private Mirilix.Core.Graphics.BBRectangleF _DrawRectangle;

        public PageBuffer(DradeZa.Page pPage)
        {
            this._Page = pPage;
            this._DrawRectangle = Mirilix.Core.Graphics.BBRectangleF.Empty;
            this._Buffer = null;
            this._SyncObject = new Object();
            this._Full = false;
            this._Valid = false;
            this._BufferScale = 1.0f;
            this._BufferOffset = Mirilix.Core.Graphics.BBPointF.Empty;
            this._RelativeBufferOffset = Mirilix.Core.Graphics.BBPointF.Empty;
        }

        public bool IsBuffered
        {
            get { return (this._Buffer != null); }
        }

        public void Invalidate()
        {
            this._Valid = false;
        }

        public bool Valid
        {
            get { return _Valid; }
            set { _Valid = value; }
        }

        /// <summary>
        /// Example: a page view offset of (100,50), a relative offset of (20,10) and scale 2 give a
        /// buffer offset of (60,30).
        /// </summary>
        public void UpdateOffsets(PageView pPageView, float pBufferScale, Mirilix.Core.Graphics.BBRectangleF pScreenRect)
        {
            this._BufferOffset.X = pPageView.Offset.X - (this._RelativeBufferOffset.X * pBufferScale);
            this._BufferOffset.Y = pPageView.Offset.Y - (this._RelativeBufferOffset.Y * pBufferScale);

            // A full buffer skips the coverage check, and an invalid or missing buffer has nothing
            // to check.
            if (!this._Full && this._Valid && this._Buffer != null)
            {
                Mirilix.Core.Graphics.BBRectangleF contentRectangle = new Mirilix.Core.Graphics.BBRectangleF(this._BufferOffset, new Mirilix.Core.Graphics.BBSizeF(this._Buffer.Width * pBufferScale, this._Buffer.Height * pBufferScale));
                // The visible area is the part of the page's display rectangle that lies on
                // screen, truncated to whole units.
                Mirilix.Core.Graphics.BBRectangleF visableRect = (Mirilix.Core.Graphics.BBRectangleF)Mirilix.Core.Graphics.BBRectangle.Truncate(Mirilix.Core.Graphics.BBRectangleF.Intersect(pPageView.DisplayRectangleF, pScreenRect));
                // If the scaled buffer no longer covers that area, the view has scrolled past the
                // rendered region and the buffer is marked invalid.
                if (!contentRectangle.Contains(visableRect))
                {
                    this.Invalidate();
                }
            }
        }

        public Mirilix.Core.Graphics.BBPointF BufferOffset
        {
            get { return this._BufferOffset; }
            set { this._BufferOffset = value; }
        }

        public Mirilix.Core.Graphics.BBPointF RelativeBufferOffset
        {
            get { return this._RelativeBufferOffset; }
            set { this._RelativeBufferOffset = value; }
        }

        public Mirilix.Core.Graphics.BBRectangleF DrawRectangle
        {
            get { return this._DrawRectangle; }
        }

        public float BufferScale
        {
            get { return _BufferScale; }
            set { this._BufferScale = value; }
        }

        public bool Full
        {
            get { return _Full; }
        }

        public void ClearImage()
        {
            lock (this._SyncObject)
            {
                if (this._Buffer != null)
                {
                    this._Buffer.Dispose();
                    this._DrawRectangle = Mirilix.Core.Graphics.BBRectangleF.Empty;
                    this._Buffer = null;
                }
            }
        }

        /// <summary>
        /// pFull marks the surface as covering the whole page, and pScale is stored with the cached
        /// bitmap.
        /// </summary>
        public void SetImage(DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IRenderSurface pBuffer, bool pFull, float pScale, bool pCacheInPage)
        {
            lock (this._SyncObject)
            {
                // ClearImage takes the same lock again, which works because C# monitors are
                // reentrant; this disposes the previous surface before the new one is stored.
                ClearImage();
                this._Full = pFull;
                this._Buffer = pBuffer;
                // Stays empty until the next DrawBuffer call computes where the new surface lands.
                this._DrawRectangle = Mirilix.Core.Graphics.BBRectangleF.Empty;

                if (pCacheInPage)
                {
                    // Only a full-page image is handed to the page as its interactive cached
                    // image, and only while the page reference is still set.
                    if (pFull && this._Page != null)
                    {
                        this._Page.SetCachedImage(new DradeZa.CachedPDFBitmap(this._Buffer.GetPDFBitmap(), pScale), DradeZa.PageCachedImageType.Interactive);
                    }
                }
            }
        }

        /// <summary>
        /// The page reference is cleared after the image, so later SetImage calls no longer cache
        /// into the page.
        /// </summary>
        public void Dispose()
        {
            this.ClearImage();
            this._Page = null;
        }

        public void DrawBuffer(DradeZa.PDFGraphics.Rendering.APDFGraphics g2, float pBufferScale, Mirilix.Core.Graphics.BBRectangle pClipRect, bool pIsHighRes)
        {
            lock (this._SyncObject)
            {
                if (this._Buffer != null)
                {
                    // Bicubic interpolation is used when high resolution is requested or when the
                    // buffer is being enlarged.
                    bool useHighRes = (pIsHighRes || pBufferScale > 1.0f);
                    DradeZa.PDFGraphics.Rendering.PDFInterpolationMode oldIterpolationMode = g2.InterpolationMode;
                    
                    if (useHighRes)
                    {
                        g2.InterpolationMode = DradeZa.PDFGraphics.Rendering.PDFInterpolationMode.HighQualityBicubic;
                    }

                    float bufferWidth = this._Buffer.Width * pBufferScale;
                    float bufferHeight = this._Buffer.Height * pBufferScale;

                    // Records the screen area the scaled buffer occupies for this draw.
                    this._DrawRectangle = new Mirilix.Core.Graphics.BBRectangleF(this._BufferOffset.X, this._BufferOffset.Y, bufferWidth, bufferHeight);

                    // When the buffer covers the clip completely, only the clipped part is copied
                    // instead of scaling the whole surface.
                    if (this._DrawRectangle.Contains((Mirilix.Core.Graphics.BBRectangleF)pClipRect))
                    {
                        // Maps the clip back into buffer pixels. Example: buffer offset (60,30),
                        // scale 2 and clip (80,40,40,20) give the source rectangle (10,5,20,10).
                        float clipX = (pClipRect.X - this._BufferOffset.X) / pBufferScale;
                        float clipY = (pClipRect.Y - this._BufferOffset.Y) / pBufferScale;
                        float clipWidth = pClipRect.Width /pBufferScale;
                        float clipHeight = pClipRect.Height /pBufferScale;
                        Mirilix.Core.Graphics.BBRectangleF topBufferRectangle = new Mirilix.Core.Graphics.BBRectangleF(clipX, clipY, clipWidth, clipHeight);
                        // The clipped overload is called on the concrete graphics type; anything
                        // that is not the DX type is treated as the GDI type.
                        if (g2 is Mirilix.Windows.PDF.PDFGraphicsWin.PDFGraphicsDX)
                            ((Mirilix.Windows.PDF.PDFGraphicsWin.PDFGraphicsDX)g2).DrawRenderSurface(this._Buffer, pClipRect, topBufferRectangle);
                        else
                            ((DradeZa.PDFGraphicsWin.PDFGraphicsGDI)g2).DrawRenderSurface(this._Buffer, pClipRect, topBufferRectangle);
                    }
                    else
                    {
                        // A buffer that only partly covers the clip is drawn whole at its scaled
                        // size.
                        g2.DrawRenderSurface(this._Buffer, this._BufferOffset.X, this._BufferOffset.Y, bufferWidth, bufferHeight);
                    }
                    // Restores the caller's interpolation mode, so the setting does not leak into
                    // later drawing.
                    g2.InterpolationMode = oldIterpolationMode;
                }
            }
        }
    }


    public class PageView
    {
        private DradeZa.Page _Page;
        private Mirilix.Core.Graphics.BBPointF _Offset;
        private float _Width;
        private float _Height;
        private bool _Visable;
        private int _Value = 0;

        public PageView(DradeZa.Page pPage, float pX, float pY, float pWidth, float pHeight)
        {
            this._Page = pPage;
            this._Offset = new Mirilix.Core.Graphics.BBPointF(pX, pY);
            this._Width = pWidth;
            this._Height = pHeight;
        }

        public PageView(DradeZa.Page pPage, Mirilix.Core.Graphics.BBPointF pOffset, float pWidth, float pHeight)
        {
            this._Page = pPage;
            this._Offset = pOffset;
            this._Width = pWidth;
            this._Height = pHeight;
        }

        /// <summary>
        /// Stores the result so Visable reports the outcome of the latest check.
        /// </summary>
        public bool CheckVisable(Mirilix.Core.Graphics.BBRectangle screenRect)
        {
            this._Visable = screenRect.IntersectsWith(this.DisplayRectangle);
            return this._Visable;
        }

        public DradeZa.Page Page
        {
            get { return this._Page; }
        }

        public Mirilix.Core.Graphics.BBPointF Offset
        {
            get { return this._Offset; }
        }

        public Mirilix.Core.Graphics.BBRectangle DisplayRectangle
        {
            // Each value is cast to int, which truncates toward zero, so this can be slightly
            // smaller than DisplayRectangleF.
            get { return new Mirilix.Core.Graphics.BBRectangle((int)this._Offset.X, (int)this._Offset.Y, (int)this._Width, (int)this._Height); }
        }

        public Mirilix.Core.Graphics.BBRectangleF DisplayRectangleF
        {
            get { return new Mirilix.Core.Graphics.BBRectangleF(this._Offset.X, this._Offset.Y, this._Width, this._Height); }
        }

        public Int32 Value
        {
            get { return this._Value; }
            set { this._Value = value; }
        }

        public float Width
        {
            get { return this._Width; }
        }

        public float Height
        {
            get { return this._Height; }
        }

        public bool Visable
        {
            get { return this._Visable; }
        }

        
        /// <summary>
        /// Subtracts the view offset and divides by the document scale times the base scale, then
        /// flips or swaps axes by rotation. Example at rotation 0, with a combined scale of 2,
        /// offset (100,50) and page height 792: the point (300,250) becomes (100,692). The page
        /// then converts this position itself.
        /// </summary>
        internal Mirilix.Core.Graphics.BBPointF ConvertToPDF(DocumentContext pDocumentContext, Mirilix.Core.Graphics.BBPointF pPoint)
        {
            float xPos;
            float yPos;

            // The modulo keeps 450 as 90, but a negative rotation such as -90 stays negative and
            // falls to the default case.
            int rotation = pDocumentContext.Rotation % 360;
            switch (rotation)
            {
                case 0:
                    {
                        xPos = (pPoint.X - this._Offset.X)/(pDocumentContext.Scale * Redline.BaseScaleX);
                        yPos = this._Page.Height - (pPoint.Y - this._Offset.Y)/(pDocumentContext.Scale * Redline.BaseScaleY);
                        break;
                    }
                case 90:
                    {
                        // At 90 degrees screen x feeds page y and screen y feeds page x, with
                        // neither axis flipped.
                        yPos = (pPoint.X - this._Offset.X)/(pDocumentContext.Scale * Redline.BaseScaleX);
                        xPos = (pPoint.Y - this._Offset.Y) / (pDocumentContext.Scale * Redline.BaseScaleY);
     
                        break;
                    }
                    

                case 180:
                    {
                        // At 180 degrees only the x axis is flipped against the page width.
                        xPos = this._Page.Width - (pPoint.X - this._Offset.X)/(pDocumentContext.Scale * Redline.BaseScaleX);
                        yPos = (pPoint.Y - this._Offset.Y) / (pDocumentContext.Scale * Redline.BaseScaleY);
                  
                        break;
                    }
                case 270:
                    {
                        // At 270 degrees the axes are swapped and both are flipped against the
                        // page size.
                        yPos = this._Page.Height - (pPoint.X - this._Offset.X) /(pDocumentContext.Scale * Redline.BaseScaleX);
                        xPos = this._Page.Width - (pPoint.Y - this._Offset.Y) / (pDocumentContext.Scale * Redline.BaseScaleY);

                        break;
                    }
                default:// Redline default case Rotation=0
                    {
                        xPos = (pPoint.X - this._Offset.X) / (pDocumentContext.Scale * Redline.BaseScaleX);
                        yPos = this._Page.Height - (pPoint.Y - this._Offset.Y) / (pDocumentContext.Scale * Redline.BaseScaleY);
                        break;
                    }

            }
            return this._Page.ConvertToPDF(xPos, yPos);
        }

        /// <summary>
        /// Rotation can swap or mirror the corners, so the two converted corners are normalised
        /// rather than used as location and size.
        /// </summary>
        internal Mirilix.Core.Graphics.BBRectangleF ConvertToPDF(DocumentContext pDocumentContext, Mirilix.Core.Graphics.BBRectangleF pRectangle)
        {
            Mirilix.Core.Graphics.BBPointF topLeft = this.ConvertToPDF(pDocumentContext, pRectangle.Location);
            Mirilix.Core.Graphics.BBPointF bottomRight = this.ConvertToPDF(pDocumentContext, new Mirilix.Core.Graphics.BBPointF(pRectangle.Right, pRectangle.Bottom));
            Mirilix.Core.Graphics.BBRectangleF newRectangle = this.CreateRectangle(topLeft, bottomRight);

            return newRectangle;
        }

        /// <summary>
        /// Builds the rectangle spanned by two corners in any order. Example: (10,40) and (30,5)
        /// give location (10,5), width 20 and height 35.
        /// </summary>
        private Mirilix.Core.Graphics.BBRectangleF CreateRectangle(Mirilix.Core.Graphics.BBPointF pFirst, Mirilix.Core.Graphics.BBPointF pSecond)
        {
            float xPos = Math.Min(pFirst.X, pSecond.X);
            float yPos = Math.Min(pFirst.Y, pSecond.Y);
            float width = Math.Abs(pFirst.X - pSecond.X);
            float height = Math.Abs(pFirst.Y - pSecond.Y);

            return new Mirilix.Core.Graphics.BBRectangleF(xPos, yPos, width, height);
        }
    }

}
