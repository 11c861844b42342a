/*
 * Holds one mesh vertex together with the edge flag byte that came with it. ToString prints the
 * flag, a space, then the vertex.
 */
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes.Extended;

namespace DradeZa.PDFGraphics.ColorSpace.Patterns.Shading
{
    internal struct GouraudVertex
    {
        public byte EdgeFlag;
        public TriangleVertex Vertex;

        public override string ToString() => EdgeFlag.ToString() + " " + Vertex.ToString();
    }
}
