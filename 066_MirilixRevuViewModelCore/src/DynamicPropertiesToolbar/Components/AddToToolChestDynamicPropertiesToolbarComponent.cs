/*
 * Declares a toolbar component whose source object, binding path, edit path and tooltip are all
 * null.
 */
namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    public class AddToToolChestDynamicPropertiesToolbarComponent : BaseDynamicPropertiesToolbarComponent
    {
        public AddToToolChestDynamicPropertiesToolbarComponent() : base(null, null, null, null)
        {
            
        }
    }
}
