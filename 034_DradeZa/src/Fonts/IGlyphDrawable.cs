using System.Threading;
using Mirilix.Core.Graphics;
using Mirilix.Fonts;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.ColorSpace.Patterns;
using DradeZa.PDFGraphics.Rendering;

namespace DradeZa.Fonts
{
	/// <summary>
	/// A glyph that can draw itself and also fill in shapes.
	/// </summary>
	internal interface IGlyphDrawable : IGlyph
	{
		/// <summary>
		/// Called when a glyph should draw itself.
		/// </summary>
		void Draw(APDFGraphics pGraphics, float pTMOffset, BBMatrix pTextMatrix, int pMode, bool pDim, CancellationToken cancel, IImageCache imageCache = null);
		/// <summary>
		/// Callers should check CanDrawWithPattern before calling DrawWithPattern.
		/// </summary>
		bool CanDrawWithPattern();
		/// <summary>
		/// pDimValue sets how strongly a dimmed glyph is faded when pDim is true.
		/// </summary>
		void DrawWithPattern(IPathFiller pPattern, APDFGraphics g, CancellationToken cancel, BBMatrix pBaseMatrix, bool pDim, byte pDimValue, IImageCache imageCache = null);
	}
}
