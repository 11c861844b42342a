/*
 * Wraps a DrawImageTiny in a disk-backed cache. The constructor hands the image and a save
 * delegate to DiskCachedRenderable, and copies size, byte size, interpolation and draw points so
 * they stay readable on this object without loading the image. DefaultLoadFunc rebuilds an image
 * from a file source and reapplies the stored draw points. Every drawing method follows one
 * pattern: get the bitmap from GetUncachedBitmap inside a using block, forward the call, then call
 * SaveIfUnsaved before the result is disposed. The rectangle overloads turn the target rectangle
 * into draw points or a matrix and delegate to the other overloads.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;

using Mirilix.Core.Graphics;
using Mirilix.Core.SharedUtilities.IO;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Sampling;
using DradeZa.Dependencies;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace DradeZa.PDFGraphicsWin.DrawImage
{
    /// <summary>
    /// A bitmap that will store it's contents to disk to minimize memory usage.
    /// </summary>
    public class CachingDrawImage : CachingBitmap<DrawImageTiny>, IRenderableBitmapGDI
    {
        /// <summary> Creates a caching bitmap using the given data. </summary>
        public CachingDrawImage(DrawImageTiny drawImage, IFileSource cachingFileSource)
        {
            // The delegate writes the image to the given file source with DrawImageTiny.Save.
            _cache = new DiskCachedRenderable<DrawImageTiny>(
                drawImage, cachingFileSource, (bitmap, source) => bitmap.Save(source));
            Width = drawImage.Width;
            Height = drawImage.Height;
            _byteSize = drawImage.GetByteSize();
            Interpolate = drawImage.Interpolate;
            // The draw points are kept in the position state, which the rectangle Draw overload
            // temporarily replaces.
            InitializePosition(drawImage.DrawPoints);
        }

        /// <summary> Reference copy. </summary>
        public CachingDrawImage(CachingDrawImage clone) : base(clone) { }

        protected override DrawImageTiny DefaultLoadFunc(IFileSource fileSource, BBPointF[] drawPoints)
        {
            DrawImageTiny image = DrawImageTiny.FromFile(fileSource, true);
            // Reapplies the stored draw points to the loaded image so that it draws at the cached
            // position.
            image.ResetPoints(drawPoints);
            return image;
        }

        public override IRenderableBitmap Clone()
        {
            return new CachingDrawImage(this);
        }

        public override IPDFGraphicsFactory PDFGraphicsFactory => PDFGraphicsFactoryGDI.Instance;

        public void DrawMask(APDFGraphics pPDFGraphics, float[] pElements)
        {
            using (var result = GetUncachedBitmap())
            {
                // If Bitmap is null the draw is skipped, but SaveIfUnsaved still runs before the
                // result is disposed.
                result.Bitmap?.DrawMask(pPDFGraphics, pElements);
                SaveIfUnsaved();
            }
        }

        public void Draw(System.Drawing.Graphics pGraphics, BBRectangle pBitmapRect, Action pProgressUpdate = null, CancellationToken? pCancel = null)
        {
            using (var result = GetUncachedBitmap())
            {
                result.Bitmap?.Draw(pGraphics, pBitmapRect, pProgressUpdate, pCancel);
                SaveIfUnsaved();
            }
        }

        public void Draw(System.Drawing.Graphics pGraphics, BBRectangle pBitmapRect, System.Drawing.Imaging.ImageAttributes ia, Action pProgressUpdate = null, CancellationToken? pCancel = null)
        {
            using (var result = GetUncachedBitmap())
            {
                result.Bitmap?.Draw(pGraphics, pBitmapRect, ia, pProgressUpdate, pCancel);
                SaveIfUnsaved();
            }
        }

        public void Draw(System.Drawing.Graphics pGraphics, BBRectangle pBitmapRect, BBRectangleF pDrawToRect, Action pProgressUpdate = null, CancellationToken? pCancel = null)
        {
            var drawPts = DrawPoints;
            try
            {
                // Maps the rectangle to bottom-left, bottom-right and top-left points, so Y is
                // flipped. For example, rect (10, 20, 100, 50) gives (10, 70), (110, 70) and (10,
                // 20).
                _position.ResetPoints(new BBPointF[]
                {
                    new BBPointF(pDrawToRect.X, pDrawToRect.Y + pDrawToRect.Height),
                    new BBPointF(pDrawToRect.X + pDrawToRect.Width, pDrawToRect.Y + pDrawToRect.Height),
                    new BBPointF(pDrawToRect.X, pDrawToRect.Y)
                });
                // This Draw call reads the temporary points set just above.
                Draw(pGraphics, pBitmapRect, pProgressUpdate, pCancel);
            }
            finally
            {
                // Restoring in finally keeps the original points even when drawing throws or is
                // cancelled.
                _position.ResetPoints(drawPts);
            }
        }

        /// <summary>
        /// Draws the image to the given graphics.
        /// </summary>
        public void DrawTo(APDFGraphics pPDFGraphics, float[] pElements, int pDimValue, Action pProgressUpdate = null, CancellationToken? pCancel = null, PixelSnapMode pSnapMode = PixelSnapMode.Grow)
        {
            using (var result = GetUncachedBitmap())
            {
                result.Bitmap?.DrawTo(pPDFGraphics, pElements, pDimValue, pProgressUpdate, pCancel, pSnapMode);
                SaveIfUnsaved();
            }
        }

        public void DrawTo(APDFGraphics pPDFGraphics, BBRectangleF pDrawToRect, int pDimValue, Action pProgressUpdate = null, CancellationToken? pCancel = null, PixelSnapMode pSnapMode = PixelSnapMode.Grow)
        {
            // Maps the unit square onto the rectangle with Y flipped. With X=10, Y=20, W=100,
            // H=50, unit point (0,0) lands at (10,70) and (1,1) at (110,20).
            float[] matrix = new float[]
            {
                pDrawToRect.Width,
                0.0f,
                0.0f,
                -pDrawToRect.Height,
                pDrawToRect.X,
                pDrawToRect.Y + pDrawToRect.Height
            };

            // Combines the rectangle matrix with the graphics' current transform elements, so the
            // element-based DrawTo receives a single matrix.
            float[] elements = GraphicUtil.MatrixMultiply(pPDFGraphics.TransformElements, matrix);
            DrawTo(pPDFGraphics, elements, pDimValue, pProgressUpdate, pCancel, pSnapMode);
        }

        /// <summary>
        /// Draws the image unscaled at the given point.
        /// </summary>
        public void DrawUnscaled(APDFGraphics pGraphics, BBPoint pPoint)
        {
            using (var result = GetUncachedBitmap())
            {
                result.Bitmap?.DrawUnscaled(pGraphics, pPoint);
                SaveIfUnsaved();
            }
        }

        public void DrawUnscaledMaskedColorDebugOnly(APDFGraphics g, BBColor c)
        {
            using (var result = GetUncachedBitmap())
            {
                result.Bitmap?.DrawUnscaledMaskedColorDebugOnly(g, c);
                SaveIfUnsaved();
            }
        }

        public void DrawUnscaledMaskedColorDebugOnly(APDFGraphics g, BBPoint pPoint, BBColor c)
        {
            using (var result = GetUncachedBitmap())
            {
                result.Bitmap?.DrawUnscaledMaskedColorDebugOnly(g, pPoint, c);
                SaveIfUnsaved();
            }
        }
    }
}
