/*
 * A measurement-units toolbar component, shown with the localized StrUnits tooltip. It also offers
 * a dropdown list of slope types.
 */
using System.Collections.Generic;
using Mirilix.Core.Localization;
using Mirilix.Types.Core.Enums;
using Mirilix.Revu.ViewModel.Core.Measurements;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    public class MeasureUnitsDynamicPropertiesToolbarComponent : BaseDynamicPropertiesToolbarComponent
    {
        public MeasureUnitsDynamicPropertiesToolbarComponent(object sourceObject, string canEditPath)
            : base(sourceObject, canEditPath: canEditPath, tooltipText: CoreLoc.Translated.StrUnits)
        {
            // The list comes from the factory once per instance, at construction, and is never
            // refreshed.
            SlopeTypesDataSource = SlopeTypeDropDownItemFactory.CreateDropDownList();
        }

        public IEnumerable<DropDownItem<SlopeTypeEnum>> SlopeTypesDataSource { get; }
    }
}
