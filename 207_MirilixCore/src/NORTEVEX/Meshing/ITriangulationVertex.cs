namespace Mirilix.Core.NORTEVEX.Meshing
{
    /// <summary>
    /// Represents a Triangulation vertex
    /// </summary>
    public interface ITriangulationVertex
    {
        /// <summary>
        /// The position of the vertex to triangulate
        /// </summary>
        BBVector2 Position
        {
            // Only the position is needed for triangulation.
            get;
        }
    }
}
