namespace DradeZa.PDFGraphics.ColorSpace.Patterns.Shading
{
    using Core.BB3D;
    using Core.BB3D.Meshing;

    internal class PatchPoint : ITriangulationVertex
    {
        public BBVector2 Position { get; set; }

        public TriangleVertex Vertex;

        public PatchPoint()
        {
        }
    }
}
