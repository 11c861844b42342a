namespace DradeZa.PDFGraphics.ColorSpace.Patterns.Shading
{

    internal class PatchPoint : ITriangulationVertex
    {
        public BBVector2 Position { get; set; }

        public TriangleVertex Vertex;

        public PatchPoint()
        {
        }
    }
}
