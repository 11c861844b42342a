/*
 * Groups the creation points for graphics contexts, render surfaces, paths, renderable bitmaps and
 * fonts behind one interface. A surface from CreateRenderSurface has the IRenderSurface type that
 * CreatePDFGraphics takes as its bitmap argument.
 */
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using System;
using System.Threading;
using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics.PathBuilder;
using DradeZa.PDFGraphics.ColorSpace.Patterns;
using DradeZa.PDFGraphics.Rendering.Adorners;

namespace DradeZa.Dependencies
{
	/// <summary>
	/// Any class that implements IPDFGraphicsFactory must must be
	/// ThreadSafe, in so far as CreatePDFGraphics must do no substantive modification of inputs or internal state of the Factory
	/// </summary>
	public interface IPDFGraphicsFactory
	{
		/// <summary>
		/// pBaseScale defaults to 1 when omitted.
		/// </summary>
		APDFGraphics CreatePDFGraphics(IRenderSurface bitmap, APDFGraphicsType pPDFGraphicType, float pBaseScale = 1);
		/// <summary>
		/// Builds from an existing APDFGraphics as its base, with a flag for whether tile graphics
		/// state is used.
		/// </summary>
		APDFGraphics CreatePDFGraphics(APDFGraphics pBasePDFGraphics, bool pUsedTileGraphicsState, IRenderSurface bitmap, APDFGraphicsType pPDFGraphicType);

		/// <summary>
		/// Returns a GraphicsSizeFilter through the out parameter as well as the graphics.
		/// </summary>
		APDFGraphics CreatePDFGraphicsExtended(IRenderSurface bitmap, APDFGraphicsType pPDFGraphicType, out GraphicsSizeFilter filter);

		IRenderSurface CreateRenderSurface(int pWidth, int pHeight);
		/// <summary>
		/// The caller supplies the stride and a pointer to the pixel memory instead of only a size.
		/// </summary>
		IRenderSurface CreateRenderSurface(int pWidth, int pHeight, int pStride, IntPtr pFixedDataPtr);

		IPDFGraphicsPath CreateGraphicsPath();
		BBRectangleF[] GetPathScans(PDFPath pPath);

		/// <summary>
		/// Takes the image cache, large-image tracker and drawer, a CancellationToken for stopping
		/// work, and a flag allowing striping.
		/// </summary>
		IRenderableBitmapBuilder CreateRenderableBitmapBuilder(IImageCache pImageCache, ILargeImageTracker pTracker, ILargeImageDrawer pLID, CancellationToken pCancel, bool pAllowStriping);
		IRenderableBitmap CreateRenderableBitmap(PDFBitmap pdfBitmap);

		IRenderableBitmap CreateRenderableBitmapNoInterpolation(int pWidth, int pHeight, StripeBitsHandler pBitsWriter);

		IBBFont CreateFont(string pFontFamilyName, float pSize);

		void CollectBitmapBytes();
	}
}
