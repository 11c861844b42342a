/*
 * Implements IPDFGraphicsFactory on System.Drawing (GDI+). It builds buffered graphics objects,
 * 32bpp ARGB render surfaces, GDI graphics paths, fonts, and bitmap builders that share
 * LargeBitmapDiskCache.Instance. The constructor is private, so Instance, created lazily on first
 * use, is the only object of this type. GetPathScans turns a path into region scan rectangles, and
 * CollectBitmapBytes forces a full collection and waits for finalizers.
 */
using System;
using System.Linq;
using System.Drawing;
using Mirilix.Core.Graphics;

using Image = System.Drawing.Image;

using DradeZa.PDFGraphics.ColorSpace;

using PathBuilderType = DradeZa.PDFGraphics.PathBuilder;
using DradeZa.Dependencies;
using System.Threading;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.ColorSpace.Patterns.Hatch;
using DradeZa.PDFGraphics.PathBuilder;
using DradeZa.PDFGraphicsWin;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes;
using GDI = DradeZa.PDFGraphicsWin.GDI;
using DrawImage = DradeZa.PDFGraphicsWin.DrawImage;
using PDFGraphicsTypes = DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using Mirilix;

namespace DradeZa.Dependencies
{
    /// <summary>
    /// This is the PDFGraphics implementation for the PDFGraphicsGDIBuffered.
    /// </summary>
    public class PDFGraphicsFactoryGDI : IPDFGraphicsFactory
    {
        #region static instance  

        /// <summary>
        /// System.Lazy creates the single instance on first access, and its default mode makes
        /// concurrent first reads get the same object.
        /// </summary>
        private static readonly System.Lazy<PDFGraphicsFactoryGDI> GraphicsFactory =
           new System.Lazy<PDFGraphicsFactoryGDI>(() =>
               {
                   return new PDFGraphicsFactoryGDI();
               });

        public static PDFGraphicsFactoryGDI Instance
        {
            get { return GraphicsFactory.Value; }

        }

        private PDFGraphicsFactoryGDI() { }

        #endregion

        #region IPDFGraphicsFactory

        public APDFGraphics CreatePDFGraphics(DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IRenderSurface bitmap, APDFGraphicsType pPDFGraphicType, float pBaseScale = 1.0f)
        {
            return new PDFGraphicsGDIBuffered(bitmap, pPDFGraphicType);
        }

        public APDFGraphics CreatePDFGraphics(APDFGraphics pBasePDFGraphics, bool pUsedTileGraphicsState, PDFGraphicsTypes.IRenderSurface bitmap, APDFGraphicsType pPDFGraphicType)
        {
            return new PDFGraphicsGDIBuffered(pBasePDFGraphics, pUsedTileGraphicsState, bitmap, pPDFGraphicType);
        }

        public APDFGraphics CreatePDFGraphicsExtended(PDFGraphicsTypes.IRenderSurface bitmap, APDFGraphicsType pPDFGraphicType, out GraphicsSizeFilter filter)
        {
            // The out filter is the Filter of the same extended graphics object that is returned,
            // so the caller gets both from one call.
            var novel = new PDFGraphicsGDIBufferedExtended(bitmap, pPDFGraphicType);
            filter = novel.Filter;
            return novel;
        }

        public PDFGraphicsTypes.IRenderSurface CreateRenderSurface(int pWidth, int pHeight)
        {
            return new GDI.PDFBitmapGDI(pWidth, pHeight, PDFGraphicsTypes.PDFPixelFormat.Format32bppArgb);
        }
        public PDFGraphicsTypes.IRenderSurface CreateRenderSurface(int pWidth, int pHeight, int pStride, IntPtr pFixedDataPtr)
        {
            // Unlike the overload above, this one is handed an existing buffer through
            // pFixedDataPtr with its stride, in the same 32bpp ARGB format.
            return new GDI.PDFBitmapGDI(pWidth, pHeight, pStride, PDFGraphicsTypes.PDFPixelFormat.Format32bppArgb, pFixedDataPtr, null);
        }

        public IRenderableBitmap CreateRenderableBitmapNoInterpolation(int pWidth, int pHeight, PDFGraphicsTypes.StripeBitsHandler pBitsWriter)
        {
            var retVal = new DrawImage.DrawImageTiny(pWidth, pHeight, PDFGraphicsTypes.PDFPixelFormat.Format32bppArgb);
            // pBitsWriter is handed to BuildNextStripeLockBits once, before the bitmap is
            // returned.
            retVal.BuildNextStripeLockBits(pBitsWriter);
            return retVal;
        }

        public PDFGraphicsTypes.IPDFGraphicsPath CreateGraphicsPath()
        {
            return new GDI.PDFGraphicsPathGDI();
        }

        public PDFGraphicsTypes.IRenderableBitmapBuilder CreateRenderableBitmapBuilder(
            IImageCache pImageCache,
            ILargeImageTracker pTracker,
            ILargeImageDrawer pLID,
            CancellationToken pCancel,
            bool pAllowStriping)
        {
            // Every builder from this factory shares the one LargeBitmapDiskCache.Instance, while
            // the image cache, tracker and drawer come from the caller.
            return new DrawImage.ADrawImageBuilder(pImageCache, DrawImage.LargeBitmapDiskCache.Instance, pTracker, pLID, pCancel, pAllowStriping);
        }

        public PDFGraphicsTypes.IRenderableBitmap CreateRenderableBitmap(PDFBitmap pdfBitmap)
        {

            return DradeZa.PDFGraphicsWin.DrawImage.DrawImageTiny.FromPDFBitmap(pdfBitmap);
        }

        public Mirilix.Core.Graphics.BBRectangleF[] GetPathScans(PDFPath pPath)
        {
            using (var bbPath = new GDI.PDFGraphicsPathGDI(pPath))
            using (var region = new Region(bbPath.GraphicsPath))
            using (var matrix = new System.Drawing.Drawing2D.Matrix(1, 0, 0, 1, 0, 0))
            {
                // GetRegionScans returns the rectangles that make up the filled region. ToBB
                // converts them to BBRectangleF, and the using blocks dispose the GDI path, the
                // region and the matrix.
                var scanRects = region.GetRegionScans(matrix);
                return scanRects.ToBB();
            }
        }

        public IBBFont CreateFont(string pFontFamilyName, float pSize)
        {
            return new GDI.BBFontGDI(pFontFamilyName, pSize);
        }

        public void CollectBitmapBytes()
        {
            // 3/29/2019 Weird Trace line #14307
            // 3/29/2019 Found System.Drawing.Bitmap.Dispose where you see minial objects left after a full garbage collection.
            // 3/29/2019 So. force a collection on esc after a tile draw call to force any straggling bitmaps to release their unmanaged resources.
            // 3/29/2019 We have derived from system.drawing.bitmap.. Defined dispose there.  But GC is not finishing up.
            System.GC.Collect();
            // Waiting for pending finalizers makes the call block until the finalizers queued by
            // the collection have run, not just until the collection ends.
            System.GC.WaitForPendingFinalizers();
        }


        #endregion
    }
}
