/*
 * Callback that renders a ParameterizedLoopSet together with a separately passed current loop.
 */
namespace Mirilix.Core.NORTEVEX.Meshing.ParameterizedLoops
{
    public interface ILoopSetDebugDrawer
    {
        void RenderCurrentState(ParameterizedLoopSet loopSet, ParameterizedLoop currentLoop);
    }
}
