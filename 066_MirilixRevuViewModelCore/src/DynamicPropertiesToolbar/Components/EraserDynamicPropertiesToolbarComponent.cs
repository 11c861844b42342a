/*
 * A parameterless eraser toolbar component that relies entirely on the base class defaults.
 */
namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    public class EraserDynamicPropertiesToolbarComponent : BaseDynamicPropertiesToolbarComponent
    {
        public EraserDynamicPropertiesToolbarComponent() { }
    }
}
