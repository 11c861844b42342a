using Mirilix.Core.Application.Rendering.BB3D;
using Mirilix.Windows.View.Input;

namespace Mirilix.Windows.View.BB3D.BB3DInteractions
{
    /// <summary>
    /// Makes the interaction for a 3D view's current display state: the markup view gets its close
    /// button, a view out of focus goes back to perspective when the pointer re-enters it, and
    /// the other states take no 3D interaction (null).
    /// </summary>
    public static class BB3DInteractionFactory
    {
        public static ABB3DInteraction GenerateInteraction(VisibleSceneContext sceneContext, InputManager inputManager)
        {
            switch (sceneContext.GetActive3DStateEnum())
            {
                case BB3DState.MarkupView:
                    return new BB3DMarkupView(sceneContext, inputManager);
                case BB3DState.OutOfFocus:
                    return new BB3DTransformOnReenter(sceneContext, inputManager);
                default:
                    return null;
            }
        }
    }
}
