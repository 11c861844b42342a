using Mirilix.Core.NORTEVEX;

namespace Mirilix.Core.NORTEVEX.Meshing
{
    /// <summary>
    /// Represents an object that can be used to debug triangulation
    /// </summary>
    public interface ITriangulatorDebugDrawer
    {
        /// <summary>
        /// Draws the current state of the triangulation
        /// </summary>
        void RenderCurrentState(DelaunayTriangulator triangulator);
    }
}
