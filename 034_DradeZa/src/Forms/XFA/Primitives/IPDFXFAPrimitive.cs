/*
 * A drawable XFA element bound to its content node. Draw takes a rectangle, rotation, scales and
 * border and dim flags, and returns a bool.
 */
using Mirilix.Core.Graphics;
using Mirilix.Core.XFA.DOMLayout.Interfaces;
using DradeZa.PDFGraphics.Rendering;

namespace DradeZa.Forms.XFA.Primitives
{
	public interface IPDFXFAPrimitive
	{
		IXFAContent XFAContent { get; }

		bool Draw(
			APDFGraphics g,
			BBRectangleF pRectangle,
			int pRotation,
			float pScale,
			float pBaseScale,
			bool pPaintActiveBorder,
			bool pDim);

		void Rebuild();
	}
}
