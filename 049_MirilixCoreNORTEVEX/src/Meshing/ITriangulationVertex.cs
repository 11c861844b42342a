/*
 * Exposes a 2D position, letting any vertex type feed triangulation.
 */
namespace Mirilix.Core.NORTEVEX.Meshing
{
    public interface ITriangulationVertex
    {
        BBVector2 Position { get; }
    }
}
