/*
 * A line-style toolbar component. It adds a path to the line-style options and fixed cloud-size
 * limits to the base binding setup.
 */
namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    public class LineStyleDynamicPropertiesToolbarComponent : BaseDynamicPropertiesToolbarComponent
    {
        public LineStyleDynamicPropertiesToolbarComponent(object sourceObject, string bindingPath, string canEditPath, 
            string tooltipText, string lineStyleOptionsPath) 
            : base(sourceObject, bindingPath, canEditPath, tooltipText)
        {
            LineStyleOptionsPath = lineStyleOptionsPath;
        }

        public string LineStyleOptionsPath { get; }
        /// <summary>
        /// Both limits are constants, 0 and 12, returned on each read, and no constructor argument
        /// can change them.
        /// </summary>
        public float MinimumCloudSize => 0;
        public float MaximumCloudSize => 12;
    }
}
