/*
 * Groups a blend-mode label and a blend-mode selector into one composite toolbar component; both
 * share the source object and the edit path.
 */
using System.Collections.Generic;
using Mirilix.Core.Localization;
using Mirilix.Revu.ViewModel.Core.Measurements.Captions;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    public class CompositeBlendModeDynamicPropertiesToolbarComponent : BaseCompositeDynamicPropertiesToolbarComponent
    {
        public CompositeBlendModeDynamicPropertiesToolbarComponent(object sourceObject, string canEditPath, string blendModePath) : base(sourceObject)
        {
            // The label gets CoreLoc.Translated and the name StrBlendModeColon rather than a
            // string that is already translated. It comes before the selector bound to
            // blendModePath in the list.
            this.Components = new List<BaseDynamicPropertiesToolbarComponent>()
            {
                new TextDynamicPropertiesToolbarComponent(CoreLoc.Translated, "StrBlendModeColon", canEditPath, sourceObject), 
                new BlendModeDynamicPropertiesToolbarComponent(sourceObject, blendModePath, canEditPath)
            };
        }

        public override IEnumerable<BaseDynamicPropertiesToolbarComponent> Components { get; }
    }
}
