/*
 * Supplies the Skia-backed rendering objects behind the IPDFGraphicsFactory interface: graphics
 * contexts, render surfaces, bitmaps, paths, bitmap builders and fonts. A single shared instance
 * is built lazily on the first read of Instance, and the private constructor stops callers from
 * creating others. Each create method forwards its arguments to the constructor of a Skia type. A
 * caller would typically get a surface from CreateRenderSurface or CreateRenderSurfaceGPU and then
 * pass it to CreatePDFGraphics to draw on it. The factory has no instance fields, so calls do not
 * affect one another through it.
 */
using System;
using System.Threading;
using Mirilix.Core.Graphics;
using DradeZa;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using Mirilix.Core.PDFGraphicsSkia.Types;
using OpenTK;
using OpenTK.Graphics;
using OpenTK.Platform;
using SkiaSharp;

namespace Mirilix.Core.PDFGraphicsSkia.Dependencies
{
    /// <summary>
    /// Implementation of <see cref="IPDFGraphicsFactory"/> that returns Skia objects
    /// </summary>
    public class PDFGraphicsFactorySkia : IPDFGraphicsFactory
    {
        /// <summary>
        /// Lazy&lt;T&gt; with only a factory delegate uses thread-safe initialization, so
        /// concurrent first reads of Instance still build exactly one factory.
        /// </summary>
        private static readonly Lazy<PDFGraphicsFactorySkia> GraphicsFactory = new Lazy<PDFGraphicsFactorySkia>(() => new PDFGraphicsFactorySkia());
        /// <summary>
        /// Returns an instance of the factory
        /// </summary>
        public static PDFGraphicsFactorySkia Instance { get { return GraphicsFactory.Value; } }

        private PDFGraphicsFactorySkia()
        {
        }
        #region Interface Methods

        /// <summary>
        /// Creates an APDFGraphics with a specified render surface.
        /// </summary>
        /// <param name="bitmap">The bitmap that will be drawn on when rendering.</param>
        /// <param name="pPDFGraphicType">Base type of the PDF graphic.</param>
        /// <param name="pBaseScale">Scale factor; not used by this implementation.</param>
        /// <returns>An instance of type APDFGraphics (or implementer of it)</returns>
        public virtual APDFGraphics CreatePDFGraphics(IRenderSurface bitmap, APDFGraphicsType pPDFGraphicType, float pBaseScale = 1f)
        {
            return new PDFGraphicsSkia(bitmap, pPDFGraphicType);
        }

        public APDFGraphics CreatePDFGraphics(APDFGraphics pBasePDFGraphics, bool pUsedTileGraphicsState, IRenderSurface bitmap, APDFGraphicsType pPDFGraphicType)
        {
            // How the base graphics and the tile-state flag are used is left entirely to the
            // PDFGraphicsSkia constructor.
            return new PDFGraphicsSkia(pBasePDFGraphics, pUsedTileGraphicsState, bitmap, pPDFGraphicType);
        }

        public APDFGraphics CreatePDFGraphicsExtended(IRenderSurface bitmap, APDFGraphicsType pPDFGraphicType, out GraphicsSizeFilter filter)
        {
            var pdfGraphicsSks = new PDFGraphicsSkiaSizeFiltered(bitmap, pPDFGraphicType);
            // The out value is read from the object just created, so the filter belongs to the
            // same graphics object that is returned.
            filter = pdfGraphicsSks.Filter;
            return pdfGraphicsSks;
        }

        public IRenderSurface CreateRenderSurface(int pWidth, int pHeight)
        {
            return new RenderSurfaceSk(pWidth, pHeight);
        }

        public IRenderSurface CreateRenderSurfaceGPU(int pWidth, int pHeight, IGraphicsContext pContext, IWindowInfo pWindowInfo, GRContext grContext)
        {
            // The OpenTK context, window info and Skia GRContext are passed to the surface
            // unchanged.
            return new RenderSurfaceSk(pWidth, pHeight, pContext, pWindowInfo, grContext);
        }

        public IRenderSurface CreateRenderSurface(int pWidth, int pHeight, int pStride, IntPtr pFixedDataPtr)
        {
            // The stride and pointer are handed on as given, so the surface works over
            // caller-supplied memory rather than allocating its own.
            return new RenderSurfaceSk(pWidth, pHeight, pStride, pFixedDataPtr);
        }

        public IRenderableBitmap CreateRenderableBitmapNoInterpolation(int pWidth, int pHeight, StripeBitsHandler pBitsWriter)
        {
            var newBmp = new PDFBitmapSk(pWidth, pHeight, SkiaPixelFormat.RGBA, false, false);
            // The bitmap goes through BuildNextStripeLockBits with the caller's writer before it
            // is returned, so that step finishes inside this call.
            newBmp.BuildNextStripeLockBits(pBitsWriter);
            return newBmp;
        }
        public IPDFGraphicsPath CreateGraphicsPath()
        {
            return new PDFGraphicsPathSk();
        }

        public IRenderableBitmapBuilder CreateRenderableBitmapBuilder(IImageCache pImageCache, ILargeImageTracker pTracker, ILargeImageDrawer pLID, CancellationToken pCancel, bool pAllowStriping)
        {
            // The large-bitmap cache is not a parameter. It is fetched from PDFFactory.Worker on
            // every call, and the final constructor argument is always false.
            return new SkiaBitmapBuilder(pImageCache, PDFFactory.Worker.GetLargeBitmapCache(), pTracker, pLID, pCancel, pAllowStriping, false);
        }

        public IRenderableBitmap CreateRenderableBitmap(PDFBitmap pdfBitmap)
        {
            // A null input returns null rather than throwing, so callers must check the result.
            if (pdfBitmap == null)
            {
                return null;
            }
            return new PDFBitmapSk(pdfBitmap);
        }

        public BBRectangleF[] GetPathScans(DradeZa.PDFGraphics.PathBuilder.PDFPath pPath)
        {
            throw new NotImplementedException();
        }

        public IBBFont CreateFont(string pFontFamilyName, float pSize)
        {
            return new BBFontSk(pFontFamilyName, pSize);
        }

        public void CollectBitmapBytes()
        {
        }
        #endregion
    }
}
