/*
 * A single-method contract for filling a path onto an APDFGraphics, given a base matrix, a dim
 * flag with its byte value, and a cancellation token.
 */
using System.Threading;
using Mirilix.Core;
using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;

namespace DradeZa.PDFGraphics.ColorSpace.Patterns
{
    public interface IPathFiller
    {
        void FillPath(APDFGraphics g, BBMatrix pBaseMatrix, IPDFGraphicsPath pGraphicsPath, bool pDim, byte pDimValue, CancellationToken cancel);
    }
}
