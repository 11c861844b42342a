using Mirilix.Core.Localization;
using Mirilix.Types.Core.Enums;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    public class LegendTableStyleDynamicPropertiesToolbarComponent : BaseDynamicPropertiesToolbarComponent
    {
        public LegendTableStyleDynamicPropertiesToolbarComponent(object sourceObject, string bindingPath, string canEditPath, string tooltipText)
            : base(sourceObject, bindingPath, canEditPath, tooltipText)
        {
            // Shading is labelled with the Horizontal text and Bars with the Vertical text, so the
            // labels do not match the enum names. The list order is the display order.
            DataSource = new DropDownItem<LegendTableStyle>[]
            {
                new DropDownItem<LegendTableStyle>(LegendTableStyle.Gridlines, CoreLoc.Translated.StrGridlines),
                new DropDownItem<LegendTableStyle>(LegendTableStyle.Shading, CoreLoc.Translated.StrDirectionHorizontal),
                new DropDownItem<LegendTableStyle>(LegendTableStyle.Outline, CoreLoc.Translated.StrOutline),
                new DropDownItem<LegendTableStyle>(LegendTableStyle.Bars, CoreLoc.Translated.StrDirectionVertical),
            };
        }

        public DropDownItem<LegendTableStyle>[] DataSource { get; }
    }
}
