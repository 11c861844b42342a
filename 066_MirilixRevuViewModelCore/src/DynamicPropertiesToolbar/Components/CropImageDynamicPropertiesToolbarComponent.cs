/*
 * A crop-image toolbar component with no source object, configured only by an edit path and the
 * localized StrCrop tooltip.
 */
using Mirilix.Core.Localization;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    public class CropImageDynamicPropertiesToolbarComponent : BaseDynamicPropertiesToolbarComponent
    {
        public CropImageDynamicPropertiesToolbarComponent(string canEditPath)
            : base(canEditPath: canEditPath, tooltipText: CoreLoc.Translated.StrCrop) { }
    }
}
