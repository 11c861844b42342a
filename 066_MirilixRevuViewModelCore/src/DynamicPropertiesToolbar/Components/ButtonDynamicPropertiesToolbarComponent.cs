/*
 * Describes a toolbar button: alongside the base source object, binding path, edit path and
 * tooltip it stores a separate DisplayText, so the visible caption and the tooltip can differ.
 */
namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    public class ButtonDynamicPropertiesToolbarComponent : BaseDynamicPropertiesToolbarComponent
    {
        public ButtonDynamicPropertiesToolbarComponent(object sourceObject,
                                                       string bindingPath,
                                                       string canEditPath,
                                                       string tooltipText,
                                                       string displayText) : base(sourceObject, bindingPath, canEditPath, tooltipText)
        {
            DisplayText = displayText;
        }

        public string DisplayText { get; }
    }
}
