/*
 * Progress spinner component whose only bound path, the in-progress flag, is passed as the binding
 * path, with no edit path or tooltip.
 */
namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components;

public class ProgressSpinnerDynamicPropertiesToolbarComponent : BaseDynamicPropertiesToolbarComponent
{
    public ProgressSpinnerDynamicPropertiesToolbarComponent(object sourceObject, string isInProgress) :
        base(sourceObject, isInProgress, null, null)
    {
    }
}
