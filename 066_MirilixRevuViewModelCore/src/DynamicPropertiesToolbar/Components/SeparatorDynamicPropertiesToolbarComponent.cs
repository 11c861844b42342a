/*
 * Separator component with no source object, binding path, edit path or tooltip.
 */
namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components;

public class SeparatorDynamicPropertiesToolbarComponent : BaseDynamicPropertiesToolbarComponent
{
    public SeparatorDynamicPropertiesToolbarComponent() : base(null, null, null, null)
    {
    }
}
