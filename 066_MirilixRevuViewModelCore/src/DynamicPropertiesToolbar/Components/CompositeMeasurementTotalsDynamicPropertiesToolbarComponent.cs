/*
 * Builds a composite toolbar entry for measurement totals. It pairs a "StrTotalsColon" text label
 * with a flyout component that holds the supplied totals view model. Both children share the same
 * sourceObject and canEditPath.
 */
using System.Collections.Generic;
using Mirilix.Core.Localization;
using Mirilix.Revu.ViewModel.Core.Interfaces;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    public class CompositeMeasurementTotalsDynamicPropertiesToolbarComponent : BaseCompositeDynamicPropertiesToolbarComponent
    {
        public CompositeMeasurementTotalsDynamicPropertiesToolbarComponent(object sourceObject, string canEditPath, IMeasurementTotalsViewModel measureTotals)
           : base(sourceObject)
        {
            // Components.
            {
                // The two children are built once, in the constructor, and Components is get-only,
                // so the set cannot change afterwards.
                Components = new List<BaseDynamicPropertiesToolbarComponent>()
                {
                    new TextDynamicPropertiesToolbarComponent(CoreLoc.Translated, "StrTotalsColon",canEditPath,sourceObject),
                    new MeasurementTotalsFlyoutDynamicPropertiesToolbarComponent(sourceObject,canEditPath, measureTotals, CoreLoc.Translated.StrTotals),
                };
            }
        }

        public override IEnumerable<BaseDynamicPropertiesToolbarComponent> Components { get; }
    }
}
