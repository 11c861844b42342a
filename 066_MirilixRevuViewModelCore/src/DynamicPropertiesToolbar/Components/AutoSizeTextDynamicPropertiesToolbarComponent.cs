/*
 * Describes the auto-size text toggle: the base fields hold the source object, the binding and
 * edit paths, and the localized auto-size-text tooltip.
 */
using Mirilix.Core.Localization;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    public class AutoSizeTextDynamicPropertiesToolbarComponent : BaseDynamicPropertiesToolbarComponent
    {
        public AutoSizeTextDynamicPropertiesToolbarComponent(object sourceObject, string bindingPath, string canEditPath)
            : base(sourceObject, bindingPath, canEditPath, CoreLoc.Translated.StrAutosizeText)
        {
        }
    }
}
