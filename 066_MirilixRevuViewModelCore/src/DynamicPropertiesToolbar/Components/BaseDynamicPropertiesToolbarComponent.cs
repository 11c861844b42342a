namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    /// <summary>
    /// Describes one toolbar control for a data template: what it binds to, what decides whether it
    /// can be edited, and its tooltip.
    /// </summary>
    public class BaseDynamicPropertiesToolbarComponent
    {
        public BaseDynamicPropertiesToolbarComponent(object sourceObject = null, string bindingPath = null, string canEditPath = null, string tooltipText = null)
        {
            BindingPath = bindingPath;
            SourceObject = sourceObject;
            ToolTipText = tooltipText;
            CanEditPath = canEditPath;
        }


        /// <summary>
        /// Name of the property on the source object that decides whether the control is enabled.
        /// </summary>
        public string CanEditPath { get; }
        /// <summary>
        /// Name of the property on the sourceObject the data template will bind to.
        /// </summary>
        public string BindingPath { get; }

        /// <summary>
        /// The object providing data to the data template.
        /// </summary>
        public object SourceObject { get; }

        /// <summary>
        /// Provides the text that will be visible in a tool tip for this component.
        /// </summary>
        public string ToolTipText { get; }
    }
}
