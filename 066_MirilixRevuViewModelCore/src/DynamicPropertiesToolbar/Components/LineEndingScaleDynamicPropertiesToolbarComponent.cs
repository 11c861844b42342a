/*
 * A line-ending scale dropdown component. It adds a fixed list of scale choices and a path for the
 * ending type to the base binding setup.
 */
using System.Collections.Generic;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    public class LineEndingScaleDynamicPropertiesToolbarComponent : BaseDynamicPropertiesToolbarComponent
    {
        /// <summary>
        /// Nine values from 0 to 4 in ascending order. The initializer runs before the base
        /// constructor, so each instance gets its own list.
        /// </summary>
        public List<double> ItemsSource { get; } = new List<double>(){ 0, 0.25, 0.5, 0.75, 1, 1.25, 1.5, 2, 4 };

        public LineEndingScaleDynamicPropertiesToolbarComponent(object sourceObject, string bindingPath, string canEditPath, string tooltipText, string endingTypePath)
            : base(sourceObject, bindingPath, canEditPath, tooltipText)
        {
            EndingTypePath = endingTypePath;
        }

        public string EndingTypePath { get; }
    }
}
