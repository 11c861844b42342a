/*
 * Builds a WPF element for a toolbar component; CleanUpControl takes object, so any built element
 * can be passed back.
 */
using System.Windows;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components;

namespace Mirilix.Windows.DynamicPropertiesToolbar
{
    public interface IDynamicPropertiesToolbarControlFactory
    {
        UIElement BuildControl(BaseDynamicPropertiesToolbarComponent component);
        void CleanUpControl(object control);
    }
}
