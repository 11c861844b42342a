/*
 * A highlight toolbar component that only forwards its source, binding path and edit path to the
 * base, together with the localized StrHighlight tooltip.
 */
using Mirilix.Core.Localization;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    public class HighlightDynamicPropertiesToolbarComponent : BaseDynamicPropertiesToolbarComponent
    {
        public HighlightDynamicPropertiesToolbarComponent(object sourceObject, string bindingPath, string canEditPath)
            : base(sourceObject, bindingPath, canEditPath, tooltipText: CoreLoc.Translated.StrHighlight){ }
    }
}
