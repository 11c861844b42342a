using Mirilix.Core.NORTEVEX;

namespace Mirilix.Core.NORTEVEX.Meshing.ParameterizedLoops
{
    /// <summary>
    /// Represents a class used to debug paramterized loop calculations
    /// </summary>
    public interface ILoopSetDebugDrawer
    {
        /// <summary>
        /// Draws a loop set and the current loop that it working on
        /// </summary>
        void RenderCurrentState(ParameterizedLoopSet loopSet, ParameterizedLoop currentLoop);
    }
}
