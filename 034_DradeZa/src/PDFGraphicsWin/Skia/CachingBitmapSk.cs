using System;
using System.Threading;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.IO;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes.Extended;
using SkiaSharp;

namespace DradeZa.PDFGraphicsWin.Skia
{
    /// <summary>
    /// Useful for representing `PDFBitmaps` that we don't want to clog up memory with, but 
    /// don't to incur too much overhead doing draw calls. It acts as a wrapper around 
    /// `PDFBitmapSk` and serializes the data to disk after its used or to cache. I.e.
    /// this is for big images whose content shouldn't stay in memory.
    /// </summary>
    public class CachingBitmapSk : CachingBitmap<PDFBitmapSk>, IRenderableBitmapSk, ISkBitmapWriter
    {
        private bool _alreadySaved = false;
        private BBColor _fillColor;

        /// <summary>
        /// Transparency mask flags taken from the original bitmap.
        /// </summary>
        public MaskType TransparencyFlags { get; }

        /// <inheritdoc />
        public override IPDFGraphicsFactory PDFGraphicsFactory => PDFGraphicsFactorySkia.Instance;

        /// <summary>
        /// Create a new instance of Caching PDF Bitmap by providing the PDFBitmapSk instance to wrap.
        /// this will cache the Bitmap Data to the FileSource.
        /// </summary>
        /// <param name="bitmap">The bitmap to cache</param>
        /// <param name="cachingFileSource">The source to write and read from</param>
        public CachingBitmapSk(PDFBitmapSk bitmap, IFileSource cachingFileSource)
        {
            // The save callback writes the cache only once per instance, however many times the
            // bitmap is uncached.
            _cache = new DiskCachedRenderable<PDFBitmapSk>(bitmap, cachingFileSource, (bmp, source) =>
            {
                if (!_alreadySaved)
                {
                    bmp.SaveCache(source);
                    _alreadySaved = true;
                }
            });

            Width = bitmap.Width;
            Height = bitmap.Height;
            // Size and flags are copied now so they stay readable without loading pixels from
            // disk.
            _byteSize = bitmap.GetByteSize();
            Interpolate = bitmap.Interpolate;
            TransparencyFlags = bitmap.TransparencyFlags;
            InitializePosition(bitmap.DrawPoints);
        }

        /// <summary>
        /// Creates a new instance of Caching PDF Bitmap using another instance.
        /// </summary>
        private CachingBitmapSk(CachingBitmapSk bitmap) : base(bitmap)
        {
            TransparencyFlags = bitmap.TransparencyFlags;
            _fillColor = bitmap._fillColor;
        }

        protected override PDFBitmapSk DefaultLoadFunc(IFileSource fileSource, BBPointF[] drawPoints)
        {
            var newBitmap = PDFBitmapSk.FromCacheFile(fileSource);
            // The points passed in replace those stored in the cache file, so the reloaded bitmap
            // draws at the wrapper's current position.
            newBitmap.ResetPoints(drawPoints);

            return newBitmap;
        }

        public override IRenderableBitmap Clone()
        {
            return new CachingBitmapSk(this);
        }

        /// <summary>
        /// Same load as DefaultLoadFunc, wrapped as a static delegate so each draw can pass it to
        /// UncacheBitmap.
        /// </summary>
        private static DiskCachedRenderable<PDFBitmapSk>.LoadFunc GetLoadFunc()
        {
            PDFBitmapSk LoadFunc(IFileSource source, BBPointF[] points)
            {
                PDFBitmapSk bitmap = PDFBitmapSk.FromCacheFile(source);
                bitmap.ResetPoints(points);
                return bitmap;
            }

            return LoadFunc;
        }

        /// <summary>
        /// Sets the image mask color.
        /// </summary>
        /// <param name="pFillColor"></param>
        /// <param name="pPrinting"></param>
        public override void SetImageMaskColor(BBColor pFillColor, bool pPrinting)
        {
            // The colour is only stored here; it is applied to the loaded bitmap at draw time,
            // since the pixels are not in memory now.
            _fillColor = pFillColor;
        }

        /// <summary>
        /// Draws the image on the Skia canvas.
        /// </summary>
        /// <param name="pCanvas"></param>
        /// <param name="pProgressUpdate"></param>
        /// <param name="pCancel"></param>
        /// <param name="pSnapMode"></param>
        /// <param name="pPaint"></param>
        public void Draw(SKCanvas pCanvas, Action pProgressUpdate = null, CancellationToken? pCancel = null, PixelSnapMode pSnapMode = PixelSnapMode.Grow, SKPaint pPaint = null)
        {
            var loadFunc = GetLoadFunc();
            // The loaded bitmap lives only inside this using block and is released when drawing
            // ends.
            using (DiskCachedRenderable<PDFBitmapSk>.UncachedBitmap uncachedBitmap = _cache.UncacheBitmap(DrawPoints, loadFunc))
            {
                if (IsImageMaskColor)
                {
                    // The mask set-up runs on each load because the bitmap read back from disk
                    // does not keep it.
                    uncachedBitmap.Bitmap.InitalizeImageMask(true);
                    uncachedBitmap.Bitmap.SetImageMaskColor(_fillColor, false);
                }
                uncachedBitmap.Bitmap?.Draw(pCanvas, pProgressUpdate, pCancel, pSnapMode, pPaint);

                // Saving after drawing means the first draw writes the cache; later calls skip it
                // through the saved flag.
                SaveIfUnsaved();
            }
        }

        /// <summary>
        /// Draws the image mask on the Skia canvas.
        /// </summary>
        /// <param name="skCanvas"></param>
        /// <param name="paint"></param>
        /// <param name="pProgressUpdate"></param>
        /// <param name="pCancel"></param>
        public void DrawMask(SKCanvas skCanvas, SKPaint paint, Action pProgressUpdate = null, CancellationToken? pCancel = null)
        {
            var loadFunc = GetLoadFunc();
            using (DiskCachedRenderable<PDFBitmapSk>.UncachedBitmap uncachedBitmap = _cache.UncacheBitmap(DrawPoints, loadFunc))
            {
                uncachedBitmap.Bitmap?.DrawMask(skCanvas, paint, pProgressUpdate, pCancel);

                SaveIfUnsaved();
            }
        }
    }
}
