/*
 * Carries the settings for drawing page views onto a render surface, such as background, clip
 * rectangle, scale and drawing flags, and reports whether drawing succeeded and finished all page
 * content.
 */
namespace Mirilix.Core.Application.Rendering
{
	using System.Collections.Generic;
	using Mirilix.Core.Graphics;
	using DradeZa.Dependencies;
	using DradeZa.PDFGraphics.Rendering;
	using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
   
	public class CanvasRenderRequest : CancellableRenderRequest
	{
		#region Variables

		public BBColor BackgroundColor;

		public bool SweetenWithFullImage;

		public IRenderSurface Surface;

		public APDFGraphics Graphics;

		public List<PageView> PageViews;

		public BBRectangle ScreenClipRect;

		public bool DrawViewports;
		public bool DrawSpaces;

		public float BaseScale;

		public int ProgressID;
	   
		public bool Dim;

		
		#endregion

		/// <summary>
		/// Prefers the factory of Graphics and falls back to that of Surface, yielding null when
		/// both are null.
		/// </summary>
		public IPDFGraphicsFactory PDFGraphicsFactory =>
			Graphics?.PDFGraphicsFactory ?? Surface?.PDFGraphicsFactory;
	}

	public class CanvasRenderResult
	{
		public bool Success = false;
		public bool AllPageContentDrawn = false;
	}
}
