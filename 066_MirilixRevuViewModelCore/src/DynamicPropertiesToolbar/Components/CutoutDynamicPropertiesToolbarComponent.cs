/*
 * A toolbar component that exposes two commands, each of which switches the interaction manager to
 * a measurement cutout interaction. One command selects the polygon cutout and the other the
 * ellipse cutout. The interaction manager is also handed to the base as the source object.
 */
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Revu.Model.Core.ApplicationModel;
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels.Interactions;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    public class CutoutDynamicPropertiesToolbarComponent : BaseDynamicPropertiesToolbarComponent
    {
        public CutoutDynamicPropertiesToolbarComponent(IInteractionManager interactionManager, string canEditPath)
            : base(interactionManager, canEditPath: canEditPath)
        {
            // Both commands capture the constructor's interactionManager. Their can-execute check
            // is false when that manager was null, so neither command can run without one; the
            // check never changes after construction.
            PolygonCutoutCommand = new RelayCommand<object>(_ =>
            {
                interactionManager.SetCurrentInteraction(InteractionKeys.MeasurePolygonCutout);
            },
            _ => interactionManager != null);

            EllipseCutoutCommand = new RelayCommand<object>(_ =>
            {
                interactionManager.SetCurrentInteraction(InteractionKeys.MeasureEllipseCutout);
            },
           _ => interactionManager != null);
        }

        public IBBCommand PolygonCutoutCommand { get; }

        public IBBCommand EllipseCutoutCommand { get; }
    }
}
