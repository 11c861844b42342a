/*
 * Implements IPDFGraphicsFactory on Skia, with the same shape as the GDI factory: a lazily created
 * single Instance behind a private constructor. It builds Skia graphics objects, render surfaces,
 * paths and fonts, plus a SkiaBitmapBuilder that shares LargeBitmapDiskCache.Instance.
 * GetPathScans is not supported, and CollectBitmapBytes does nothing.
 */
using System;
using System.Threading;
using Mirilix.Core.Graphics;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.ColorSpace.Patterns.Hatch;
using DradeZa.PDFGraphics.PathBuilder;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFGraphicsWin;
using DradeZa.PDFGraphicsWin.DrawImage;
using DradeZa.PDFGraphicsWin.Skia;
using PDFGraphicsTypes = DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;

namespace DradeZa.Dependencies
{
    public class PDFGraphicsFactorySkia : IPDFGraphicsFactory
    {
        #region static instance  

        private static readonly System.Lazy<PDFGraphicsFactorySkia> GraphicsFactory =
           new System.Lazy<PDFGraphicsFactorySkia>(() =>
               {
                   return new PDFGraphicsFactorySkia();
               });

        public static PDFGraphicsFactorySkia Instance
        {
            get { return GraphicsFactory.Value; }

        }

        private PDFGraphicsFactorySkia() { }

        #endregion

        public APDFGraphics CreatePDFGraphics(IRenderSurface bitmap, APDFGraphicsType pPDFGraphicType, float pBaseScale = 1)
        {
            return new PDFGraphicsSkia(bitmap, pPDFGraphicType);
        }

        public APDFGraphics CreatePDFGraphics(APDFGraphics pBasePDFGraphics, bool pUsedTileGraphicsState, IRenderSurface bitmap, APDFGraphicsType pPDFGraphicType)
        {
            return new PDFGraphicsSkia(pBasePDFGraphics, pUsedTileGraphicsState, bitmap, pPDFGraphicType);
        }

        public APDFGraphics CreatePDFGraphicsExtended(IRenderSurface bitmap, APDFGraphicsType pPDFGraphicType, out GraphicsSizeFilter filter)
        {
            // The out filter is the Filter of the returned size-filtered graphics object.
            var novel = new PDFGraphicsSkiaSizeFiltered(bitmap, pPDFGraphicType);
            filter = novel.Filter;
            return novel;
        }

        public IRenderSurface CreateRenderSurface(int pWidth, int pHeight)
        {
            return new RenderSurfaceSk(pWidth, pHeight);
        }
        public IRenderSurface CreateRenderSurface(int pWidth, int pHeight, int pStride, IntPtr pFixedDataPtr)
        {
            // Uses the caller's buffer at pFixedDataPtr with its stride, unlike the
            // width-and-height overload above.
            return new RenderSurfaceSk(pWidth, pHeight, pStride, pFixedDataPtr);
        }

        public IRenderableBitmap CreateRenderableBitmapNoInterpolation(int pWidth, int pHeight, PDFGraphicsTypes.StripeBitsHandler pBitsWriter)
        {
            // Unlike the GDI factory's 32bpp ARGB bitmap, this one is RGBA; pBitsWriter is then
            // handed to BuildNextStripeLockBits once before return.
            var retVal = new PDFBitmapSk(pWidth, pHeight, SkiaPixelFormat.RGBA, false);
            retVal.BuildNextStripeLockBits(pBitsWriter);
            return retVal;
        }

        public IPDFGraphicsPath CreateGraphicsPath()
        {
            return new PDFGraphicsPathSk();
        }

        public IRenderableBitmapBuilder CreateRenderableBitmapBuilder(IImageCache pImageCache, ILargeImageTracker pTracker, ILargeImageDrawer pLID, CancellationToken pCancel, bool pAllowStriping)
        {
            // pAllowStriping is passed through, and the last argument is fixed at false.
            return new SkiaBitmapBuilder(pImageCache, LargeBitmapDiskCache.Instance, pTracker, pLID, pCancel, pAllowStriping, false);
        }

        public IRenderableBitmap CreateRenderableBitmap(PDFBitmap pdfBitmap)
        {
            // A null PDFBitmap yields null rather than a bitmap object.
            if (pdfBitmap == null) return null;
            return new PDFBitmapSk(pdfBitmap);
        }

        public BBRectangleF[] GetPathScans(PDFPath pPath)
        {
            // Always throws; callers that need scan rectangles must use a factory that supports
            // them, such as the GDI one.
            throw new NotSupportedException();
        }

        public IBBFont CreateFont(string pFontFamilyName, float pSize)
        {
            return new BBFontSk(pFontFamilyName, pSize);
        }

        /// <summary>
        /// The call returns at once with nothing collected, whereas the GDI factory forces a
        /// garbage collection here.
        /// </summary>
        public void CollectBitmapBytes()
        {
        }
    }
}
