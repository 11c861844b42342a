/*
 * A plain value type holding two coordinate pairs, (X1, Y1) and (X2, Y2), as public floats that
 * default to zero.
 */
using Mirilix.Core;
using Mirilix.Core.Graphics;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes;

namespace DradeZa.PDFGraphics.PathBuilder
{
    public struct PDFPathStruct
    {
        public float X1;
        public float Y1;
        public float X2;
        public float Y2;
    }
}
