using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Graphics;

namespace Mirilix.Framework.View
{
	public partial class DocumentCanvas : IDocumentCanvasCore
	{
		BBSize IDocumentCanvasCore.Size
		{
			get { return new BBSize(Width, Height); }
		}

		IDocumentContextCore IDocumentCanvasCore.DocumentContext
		{
			get { return DocumentContext; }
		}

		/// <summary>
		/// The visible part of the active page without the page offsets, as the annotation editors
		/// read it.
		/// </summary>
		public BBRectangleF GetPDFPageViewRectangleNoOffset()
		{
			return PDFPageViewRectangleNoOffset;
		}

		/// <summary>
		/// The visible part of the active page, in page coordinates.
		/// </summary>
		public BBRectangleF GetPDFPageViewRectangle()
		{
			return PDFPageViewRectangle;
		}

		void IDocumentCanvasCore.Repaint()
		{
			Invalidate();
		}
	}
}
