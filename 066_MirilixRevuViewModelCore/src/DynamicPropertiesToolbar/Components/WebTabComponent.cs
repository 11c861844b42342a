/*
 * Web tab component that keeps only its source object, with no paths or tooltip.
 */
namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components
{
	public class WebTabComponent : BaseDynamicPropertiesToolbarComponent
	{
	    public WebTabComponent(object sourceObject) : base(sourceObject, null, null, null)
	    {
	    }
	}
}
