using System;
using System.Drawing;
using System.Drawing.Imaging;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.IO;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;
using PDFGraphicsTypes = DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;

namespace DradeZa.PDFGraphicsWin.DrawImage
{
    /// <summary>
    /// Same as DrawImage but with the ability to cache it to a memory stream before rendering.
    /// Note this class was introduced to be used in MT rendering so that draw images can also be rendered by multiple threads
    /// without creating deadlocks (since they previously used a shared memory stream that was not thread safe).
    /// To do this caching class, we created a tiny unscaled version of DrawImage and read from that to recreate the scaled and rotate
    /// draw image to draw down to the page.
    /// NOTE: some access methods are "unsafe" because they are not suitable to call externally from
    /// several async threads since they access Bitmap, which may be being disposed to clear memory.
    ///
    /// To add such an unsafe method, wrap it in a using block to ensure synchronous access to Bitmap.
    /// </summary>
    public class CachingDrawImage : CachingBitmap<DrawImageTiny>, IRenderableBitmapGDI
    {
        public CachingDrawImage(DrawImageTiny drawImage, IFileSource cachingFileSource)
        {
            // The cache keeps the image on disk through the given file source. The save delegate
            // is how the base class writes the reloaded bitmap back after a draw.
            _cache = new DiskCachedRenderable<DrawImageTiny>(drawImage, cachingFileSource, (bitmap, source) => bitmap.Save(source));
            Width = drawImage.Width;
            Height = drawImage.Height;
            // The byte size is captured while the full image is still at hand, so it can be
            // reported without reloading the image from the cache.
            _byteSize = drawImage.GetByteSize();
            Interpolate = drawImage.Interpolate;
            // The position is kept outside the cached bitmap, so draw points can change without
            // touching the disk copy.
            InitializePosition(drawImage.DrawPoints);
        }

        public CachingDrawImage(CachingDrawImage clone) : base(clone)
        {
        }

        protected override DrawImageTiny DefaultLoadFunc(IFileSource fileSource, BBPointF[] drawPoints)
        {
            // Every reload rebuilds the image from the file. The points stored in the file are
            // then replaced by the caller's current draw points, so a changed position wins over
            // the saved one.
            var image = DrawImageTiny.FromFile(fileSource, true);
            image.ResetPoints(drawPoints);
            return image;
        }

        public override DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IRenderableBitmap Clone()
        {
            // The clone shares the cache state through the base copy constructor rather than
            // reloading the image.
            return new CachingDrawImage(this);
        }

        public override IPDFGraphicsFactory PDFGraphicsFactory => PDFGraphicsFactoryGDI.Instance;

        #region Uncached methods

        /// <summary>
        /// Overlays mask image on APDFGraphics.
        /// </summary>
        /// <param name="pPDFGraphics">Current PDF Graphics for the page</param>
        /// <param name="pElements">CTM of the DrawImage</param>
        public void DrawMask(APDFGraphics pPDFGraphics, float[] pElements)
        {
            // The using block holds the bitmap loaded for the whole draw and releases it at the
            // end. Calls that touch Bitmap must stay inside such a block.
            using (var uncached = GetUncachedBitmap())
            {
                // When the bitmap could not be loaded, the null-conditional call turns the draw
                // into a no-op instead of throwing.
                uncached.Bitmap?.DrawMask(pPDFGraphics, pElements);
                // The save runs inside the using block, while the bitmap is still loaded. It
                // writes the bitmap back only when the cache has no saved copy yet.
                SaveIfUnsaved();
            }
        }

        /// <summary>
        /// Draws Image to a Graphics object using a Rectangle as the Destination.
        /// </summary>
        /// <param name="pGraphics">A Graphics object.</param>
        /// <param name="pBitmapRect">A Bitmap Rectangle </param>
        /// <param name="pProgressUpdate">The percent progress update function.</param>
        public void Draw(Graphics pGraphics, BBRectangle pBitmapRect, Action pProgressUpdate = null, System.Threading.CancellationToken? pCancel = null)
        {
            using (var uncached = GetUncachedBitmap())
            {
                uncached.Bitmap?.Draw(pGraphics, pBitmapRect, pProgressUpdate, pCancel);
                SaveIfUnsaved();
            }
        }

        /// <summary>
        /// Draws Image to a Graphics object using a Rectangle as the Destination.
        /// </summary>
        /// <param name="pGraphics">A Graphics object.</param>
        /// <param name="pBitmapRect">A Bitmap Rectangle </param>
        /// <param name="ia">An ImageAttributes object.</param>
        /// <param name="pProgressUpdate">The percent progress update function.</param>
        public void Draw(Graphics pGraphics, BBRectangle pBitmapRect, ImageAttributes ia, Action pProgressUpdate = null, System.Threading.CancellationToken? pCancel = null)
        {
            using (var uncached = GetUncachedBitmap())
            {
                uncached.Bitmap?.Draw(pGraphics, pBitmapRect, ia, pProgressUpdate, pCancel);
                SaveIfUnsaved();
            }
        }

        /// <summary>
        /// Draws DrawImage to the graphics after updating the draw points to match the given rectangle.
        /// </summary>
        /// <param name="pGraphics">Graphics object to draw to.</param>
        /// <param name="pBitmapRect">Rectangle showing what portion of the DrawImage to draw.</param>
        /// <param name="pDrawToRect">Where to draw the image.</param>
        /// <param name="pProgressUpdate">Percentage to update upon progress.</param>
        /// <param name="pCancel">Cancellation token</param>
        public void Draw(Graphics pGraphics, BBRectangle pBitmapRect, BBRectangleF pDrawToRect, Action pProgressUpdate = null, System.Threading.CancellationToken? pCancel = null)
        {
            // The points are reset on the shared _position, so two threads calling this overload
            // on the same instance at once would overwrite each other's points.
            var oldPoints = DrawPoints;
            try
            {
                // Maps the rectangle onto three draw points: bottom-left, bottom-right, then
                // top-left. Y + Height is taken as the bottom edge here. For a rect at (10,20)
                // sized 100x50, this gives (10,70), (110,70) and (10,20).
                _position.ResetPoints(new[]
                {
                    new BBPointF(pDrawToRect.X, pDrawToRect.Y + pDrawToRect.Height),
                    new BBPointF(pDrawToRect.X + pDrawToRect.Width, pDrawToRect.Y + pDrawToRect.Height),
                    new BBPointF(pDrawToRect.X, pDrawToRect.Y)
                });
                // This goes through the rectangle Draw overload, which reloads the bitmap with the
                // points that were just set.
                Draw(pGraphics, pBitmapRect, pProgressUpdate, pCancel);
            }
            finally
            {
                // Puts back the points captured before the reset even if the draw throws or is
                // cancelled. Otherwise this shared instance would keep the temporary rectangle as
                // its position for every later draw.
                _position.ResetPoints(oldPoints);
            }
        }

        #endregion

        #region Drawing Methods

        /// <summary>
        /// Renders to the given APDFGraphics object while respecting the clip boundaries and blend mode of the graphics.
        /// </summary>
        /// <param name="pPDFGraphics">Native PDF Graphics Object.</param>
        /// <param name="pElements">The Current Transformation Matrix</param>
        /// <param name="pDimParams">The dimension parameters for the underlying objects. Used with draw image scaling</param>
        /// <param name="pProgressUpdate">Action to update the percent progress. Can be null.</param>
        public void DrawTo(APDFGraphics pPDFGraphics, float[] pElements, DimParams pDimParams, Action pProgressUpdate = null, System.Threading.CancellationToken? pCancel = null, PixelSnapMode pSnapMode = PixelSnapMode.Grow)
        {
            // Every public draw follows the same pattern: load the bitmap, draw it, then save it
            // if it was unsaved, all inside the using block. New unsafe methods should follow it
            // too.
            using (var uncached = GetUncachedBitmap())
            {
                uncached.Bitmap?.DrawTo(pPDFGraphics, pElements, pDimParams, pProgressUpdate, pCancel, pSnapMode);
                SaveIfUnsaved();
            }
        }

        /// <summary>
        /// Renders to the given APDFGraphics object while respecting the clip boundaries and blend mode of the graphics.
        /// Draws to a rectangle bounds instead of respecting its existing draw points.
        /// </summary>
        /// <param name="pPDFGraphics">Native PDF Graphics Object.</param>
        /// <param name="pDrawToRect">Rectangle to draw the image to.</param>
        /// <param name="pDimParams">The dimension parameters for the underlying objects. Used with draw image scaling</param>
        /// <param name="pProgressUpdate">Action to update the percent progress. Can be null.</param>
        public void DrawTo(APDFGraphics pPDFGraphics, BBRectangleF pDrawToRect, DimParams pDimParams, Action pProgressUpdate = null, System.Threading.CancellationToken? pCancel = null, PixelSnapMode pSnapMode = PixelSnapMode.Grow)
        {
            // Builds an affine matrix [a b c d e f] that maps the unit square onto the rectangle.
            // The Y scale is negative so that unit y=0 lands on Y + Height and y=1 lands on Y. For
            // rect (10,20,100,50) it is [100,0,0,-50,10,70].
            var scaleAndOffset = new []
            {
                pDrawToRect.Width, 0,
                0, -pDrawToRect.Height,
                pDrawToRect.X, pDrawToRect.Y + pDrawToRect.Height
            };
            // Applies the rectangle mapping first and the current graphics transform after it, so
            // the result is still clipped and placed by the page transform.
            var elementsToUse = GraphicUtil.MatrixMultiply(pPDFGraphics.TransformElements, scaleAndOffset);
            DrawTo(pPDFGraphics, elementsToUse, pDimParams, pProgressUpdate, pCancel, pSnapMode);
        }

        /// <summary>
        /// This draws the Image on the graphics object using raw image units.  This method is used to print the image with the stamp.
        /// </summary>
        /// <param name="pGraphics">Native PDF Graphics Object.</param>
        /// <param name="pPoint">The location to print the bitmap.</param>
        public void DrawUnscaled(APDFGraphics pGraphics, BBPoint pPoint)
        {
            using (var uncached = GetUncachedBitmap())
            {
                uncached.Bitmap?.DrawUnscaled(pGraphics, pPoint);
                SaveIfUnsaved();
            }
        }

        /// <summary>
        /// Draws the existing drawn image raster data ( 1 bits ) at the point of 0,0 with the correct color.
        /// </summary>
        /// <param name="g">GDI+ Graphics Object</param>
        /// <param name="c">Color to Draw</param>
        public void DrawUnscaledMaskedColorDebugOnly(APDFGraphics g, BBColor c)
        {
            using (var uncached = GetUncachedBitmap())
            {
                uncached.Bitmap?.DrawUnscaledMaskedColorDebugOnly(g, c);
                SaveIfUnsaved();
            }
        }

        /// <summary>
        /// Draws the existing drawn image raster data ( 1 bits ) at the given point with a given color.
        /// </summary>
        /// <param name="g">GDI+ Graphics Object</param>
        /// <param name="pPoint">The point to draw at.</param>
        /// <param name="c">Color to Draw</param>
        public void DrawUnscaledMaskedColorDebugOnly(APDFGraphics g, BBPoint pPoint, BBColor c)
        {
            using (var uncached = GetUncachedBitmap())
            {
                uncached.Bitmap?.DrawUnscaledMaskedColorDebugOnly(g, pPoint, c);
                SaveIfUnsaved();
            }
        }
        
        #endregion
    }
}
