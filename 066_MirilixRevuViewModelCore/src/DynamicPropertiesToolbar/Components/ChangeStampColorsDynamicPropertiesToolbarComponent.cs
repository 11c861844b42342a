/*
 * Describes the stamp color control: a source object and an edit path with no binding path, and
 * the localized color-processing string as its tooltip.
 */
using Mirilix.Core.Localization;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    public class ChangeStampColorsDynamicPropertiesToolbarComponent : BaseDynamicPropertiesToolbarComponent
    {
        public ChangeStampColorsDynamicPropertiesToolbarComponent(object sourceObject, string canEditPath) : base(sourceObject, null, canEditPath, CoreLoc.Translated.StrColorProcessing)
        {
        }
    }
}
