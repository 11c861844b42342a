using System.Threading;
using Mirilix.Core.Graphics;
using Mirilix.Fonts;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.ColorSpace.Patterns;
using DradeZa.PDFGraphics.PathBuilder;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;

namespace DradeZa.Dependencies
{
    /// <summary>
    /// Class used to create an APDFGraphics
    /// </summary>
    public interface IPDFGraphicsFactory
    {
        /// <summary>
        /// Create's an APDFGraphics instance from PDFGraphicsTypes.
        /// </summary>
        /// <param name="bitmap">A <see cref="PDFGraphicsTypes.IRenderSurface"/> used as the surface for drawing</param>
        /// <param name="pPDFGraphicType">The drawing implementation class to create</param>
        /// <param name="pBaseScale">The <see cref="APDFGraphics.Scale"/> of the created APDFGraphics instance</param>
        APDFGraphics CreatePDFGraphics(IRenderSurface bitmap, APDFGraphicsType pPDFGraphicType, float pBaseScale = 1.0f);

        /// <summary>
        /// Creates an instance of an APDFGraphics object
        /// </summary>
        /// <param name="pBasePDFGraphics">The previous APDFGraphics to use as a cloning basis</param>
        /// <param name="pUsedTileGraphicsState">Specifies whether or not this is the first tile run</param>
        /// <param name="bitmap">A <see cref="PDFGraphicsTypes.IRenderSurface"/> used as the surface for drawing</param>
        /// <param name="pPDFGraphicType">The drawing implementation class to create</param>
        APDFGraphics CreatePDFGraphics(APDFGraphics pBasePDFGraphics, bool pUsedTileGraphicsState, IRenderSurface bitmap, APDFGraphicsType pPDFGraphicType);

        /// <summary>
        /// Create's an APDFGraphics instance from PDFGraphicsTypes and returns the associated filter.
        /// </summary>
        /// <param name="bitmap">A <see cref="PDFGraphicsTypes.IRenderSurface"/> used as the surface for drawing</param>
        /// <param name="pPDFGraphicType">The drawing implementation class to create</param>
        /// <param name="filter">Will be set to the filter assigned to the new APDFGraphics object</param>
        APDFGraphics CreatePDFGraphicsExtended(IRenderSurface bitmap, APDFGraphicsType pPDFGraphicType, out GraphicsSizeFilter filter);

        /// <summary>
        /// Create an <see cref="IRenderSurface"/> instance.
        /// </summary>
        /// <param name="pWidth">The width of the new surface.</param>
        /// <param name="pHeight">The height of the new surface</param>
        /// <returns>An <see cref="IRenderSurface"/> instance.</returns>
        IRenderSurface CreateRenderSurface(int pWidth, int pHeight);

        /// <summary>
        /// Create an <see cref="IRenderSurface"/> instance.
        /// </summary>
        /// <param name="pWidth">The width of the new surface.</param>
        /// <param name="pHeight">The height of the new surface</param>
        /// <param name="pStride">The scan-wise length of the data pointer in bytes</param>
        /// <param name="pFixedDataPtr">An unmanaged data pointer, referring to memory not managed by the underlying graphics API.</param>
        /// <returns>An <see cref="IRenderSurface"/> instance.</returns>
        IRenderSurface CreateRenderSurface(int pWidth, int pHeight, int pStride, nint pFixedDataPtr);
        
        /// <summary>
        /// Create a <see cref="IPDFGraphicsPath"/> instance.
        /// </summary>
        /// <returns>The instance.</returns>
        IPDFGraphicsPath CreateGraphicsPath();

        /// <summary>
        /// Create the scans for a path.
        /// </summary>
        /// <param name="pPath">The path to create scans for.</param>
        /// <returns>Array of path scans.</returns>
        BBRectangleF[] GetPathScans(PDFPath pPath);

        /// <summary>
        /// Create an <see cref="IRenderableBitmapBuilder"/> instance
        /// </summary>
        /// <param name="pImageCache">A <see cref="IImageCache"/> instance to use to cache the bitmaps.</param>
        /// <param name="pTracker">A <see cref="ILargeImageTracker"/> instance, used for large image drawing.</param>
        /// <param name="pLID">A <see cref="ILargeImageDrawer"/> instance, used for large image drawing.</param>
        /// <param name="pCancel">Allows the operation to be canceled, or will be default if no cancellation is needed.</param>
        /// <param name="pAllowStriping">Whether striping is allowed.</param>
        IRenderableBitmapBuilder CreateRenderableBitmapBuilder(IImageCache pImageCache, ILargeImageTracker pTracker, ILargeImageDrawer pLID, CancellationToken pCancel, bool pAllowStriping);

        /// <summary>
        /// Create an <see cref="IRenderableBitmap"/> instance based on the provided bitmap.
        /// </summary>
        /// <param name="pdfBitmap">The bitmap to base on.</param>
        /// <returns>The result.</returns>
        IRenderableBitmap CreateRenderableBitmap(PDFBitmap pdfBitmap);

        /// <summary>
        /// Create an <see cref="IRenderableBitmap"/> instance without interpolation.
        /// </summary>
        /// <param name="pWidth">Width of the bitmap.</param>
        /// <param name="pHeight">Height of the bitmap.</param>
        /// <param name="pBitsWriter">Handler for writing stripe bits based on the given cache type.</param>
        IRenderableBitmap CreateRenderableBitmapNoInterpolation(int pWidth, int pHeight, StripeBitsHandler pBitsWriter);

        /// <summary>
        /// Create an <see cref="IBBFont">IBBFont</see>.
        /// </summary>
        /// <param name="pFontFamilyName">The font family name.</param>
        /// <param name="pSize">The size of the font.</param>
        /// <returns>The font.</returns>
        IBBFont CreateFont(string pFontFamilyName, float pSize);

        /// <summary>
        /// Cleanup any resources that may have been tucked away in iffy places.
        /// </summary>
        void CollectBitmapBytes();
    }
}
