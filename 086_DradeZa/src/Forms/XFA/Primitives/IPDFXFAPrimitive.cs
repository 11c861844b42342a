using Mirilix.Core.Graphics;
using Mirilix.Core.XFA.DOMLayout.Interfaces;
using DradeZa.PDFGraphics.Rendering;

namespace DradeZa.Forms.XFA.Primitives
{
    /// <summary>
    /// A drawable XFA element with no value of its own, built by the factory from a draw or a
    /// subform.
    /// </summary>
    public interface IPDFXFAPrimitive
    {
        IXFAContent XFAContent { get; }

        /// <summary>
        /// Draw this primitive.
        /// </summary>
        /// <param name="g">Graphics interface</param>
        /// <param name="pRectangle">bounding rectangle obtained based on draw properties</param>
        /// <param name="pRotation">rotation of graphics context</param>
        /// <param name="pScale">scale - current scale of mag factor/screen resolution</param>
        /// <param name="pBaseScale">basescale - original scale for context</param>
        /// <param name="pPaintActiveBorder">should this border be explicitly red becuase it is in focus</param>
        /// <param name="pDim">should do dimming</param>
        /// <returns>true if primitive drawn, false if no primitive drawn</returns>
        bool Draw(APDFGraphics g, BBRectangleF pRectangle, int pRotation, float pScale, float pBaseScale, bool pPaintActiveBorder, bool pDim);

        /// <summary>
        /// Takes no arguments, so a rebuild works only from this primitive's existing state.
        /// </summary>
        void Rebuild();
    }
}
