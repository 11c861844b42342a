/*
 * Switches the scene back to perspective state whenever the mouse enters the 3D control that
 * displays this interaction's own scene context; entering any other control does nothing.
 */
using System.Windows.Forms;
using Mirilix.Core.Application.Rendering.BB3D;
using Mirilix.Windows.View.Input;

namespace Mirilix.Windows.View.BB3D.BB3DInteractions
{
    public class BB3DTransformOnReenter : ABB3DInteraction
    {
        public BB3DTransformOnReenter(VisibleSceneContext displayContext, InputManager inputManager)
            : base(displayContext, inputManager)
        {
        }

        public override void OnMouseEnter(Control pControl)
        {
            if (pControl is BB3DControl && ((BB3DControl)pControl).SceneDisplayContext == _displayContext)
            {
                _displayContext.Transition3DState(BB3DState.PERSPECTIVE);
            }
        }
    }
}
