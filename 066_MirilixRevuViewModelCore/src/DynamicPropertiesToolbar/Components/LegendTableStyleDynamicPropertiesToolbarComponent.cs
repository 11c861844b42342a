/*
 * Offers a fixed drop-down of four legend table styles for one bound value, while the source,
 * binding path, edit flag and tooltip go straight to the base.
 */
using Mirilix.Core.Localization;
using Mirilix.Types.Core.Enums;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    public class LegendTableStyleDynamicPropertiesToolbarComponent : BaseDynamicPropertiesToolbarComponent
    {
        public LegendTableStyleDynamicPropertiesToolbarComponent(object sourceObject, string bindingPath, string canEditPath, string tooltipText)
            : base(sourceObject, bindingPath, canEditPath, tooltipText)
        {
            // Horizontal (shading) and Vertical (bars) are labelled with the direction texts. The
            // list order is the display order.
            DataSource = new DropDownItem<LegendTableStyle>[]
            {
                new DropDownItem<LegendTableStyle>(LegendTableStyle.Gridlines, CoreLoc.Translated.StrGridlines),
                new DropDownItem<LegendTableStyle>(LegendTableStyle.Horizontal, CoreLoc.Translated.StrDirectionHorizontal),
                new DropDownItem<LegendTableStyle>(LegendTableStyle.Outline, CoreLoc.Translated.StrOutline),
                new DropDownItem<LegendTableStyle>(LegendTableStyle.Vertical, CoreLoc.Translated.StrDirectionVertical),
            };
        }

        /// <summary>
        /// Built once per instance and never replaced; any LegendTableStyle value not in this array
        /// has no entry in the drop-down.
        /// </summary>
        public DropDownItem<LegendTableStyle>[] DataSource { get; }
    }
}
