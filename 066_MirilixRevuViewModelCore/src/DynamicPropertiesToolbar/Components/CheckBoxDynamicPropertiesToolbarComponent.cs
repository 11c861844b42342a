/*
 * Describes a toolbar check box: the base fields hold the source object, binding path, edit path
 * and tooltip, and DisplayText holds the label text apart from the tooltip.
 */
namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    public class CheckBoxDynamicPropertiesToolbarComponent : BaseDynamicPropertiesToolbarComponent
    {
        public CheckBoxDynamicPropertiesToolbarComponent(object sourceObject,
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
