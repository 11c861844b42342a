/*
 * A font-size toolbar component. It stores a rich-text flag, separate sources for edit state and
 * auto-size, and the auto-size path. It also takes its list of selectable sizes from a new
 * FontSizeDataSource.
 */
using System.Collections.Generic;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.DataSources;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    public class FontSizeDynamicToolbarComponent : BaseDynamicPropertiesToolbarComponent
    {
        public FontSizeDynamicToolbarComponent(object sourceObject, string bindingPath, string canEditPath, string tooltipText, 
            bool isRichText, string isAutoSizePath, object autoSizeSource, object canEditSource) 
            : base(sourceObject, bindingPath, canEditPath, tooltipText)
        {
            IsRichText = isRichText;
            CanEditSource = canEditSource;
            IsAutoSizePath = isAutoSizePath;
            AutoSizeSource = autoSizeSource;
            // Each component creates its own FontSizeDataSource and keeps only its ItemsSource
            // list. Whether that list is shared with other instances depends on
            // FontSizeDataSource.
            ItemsSource = new FontSizeDataSource().ItemsSource;
        }

        public List<float> ItemsSource { get; }
        public bool IsRichText { get; }
        public object CanEditSource { get; }
        public string IsAutoSizePath { get; }
        public object AutoSizeSource { get; }
    }
}
