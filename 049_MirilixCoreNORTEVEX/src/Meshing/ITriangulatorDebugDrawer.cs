/*
 * Callback that receives a DelaunayTriangulator to render its current state.
 */
namespace Mirilix.Core.NORTEVEX.Meshing
{
    public interface ITriangulatorDebugDrawer
    {
        void RenderCurrentState(DelaunayTriangulator triangulator);
    }
}
