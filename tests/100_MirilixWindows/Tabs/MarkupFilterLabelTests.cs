extern alias revu100;
using System.Drawing;
using Mirilix.Core.Application;
using Mirilix.Core.Application.MarkupList.Filter;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Utilities.GUI.TreeListView;
using Mirilix.Windows.UI.WinForms.Controls.TreeListView.FilterLabels;
using revu100::Mirilix.Windows.Tabs.TLViewFilterHelpers;
using Xunit;

namespace Mirilix.Tests.Part100
{
    public class MarkupFilterLabelTests
    {
        /// <summary>
        /// The markup list's column header shows its simple filter one label per value: a colour
        /// filter one swatch per colour, a measurement filter each value's text, a zero value as
        /// the "blank" word.
        /// </summary>
        [Fact]
        public void AColumnFilterShowsOneLabelPerValue()
        {
            var colors = new MarkupFilter(BBColor.FromArgb(255, 0, 0));
            colors.AndConditions[0].AddCondition(new FilterCondition(MarkupFilterTestEnum.Equals, BBColor.FromArgb(0, 0, 255)));
            IFilterLabel[] swatches = FilterLabelFactory.CreateLabels(new TLColumn("Color", "Color", 100, true, true), colors);
            Assert.Equal(2, swatches.Length);
            Assert.All(swatches, l => Assert.IsType<FilterLabelColor>(l));
            Assert.Equal(Color.FromArgb(255, 0, 0).ToString(), swatches[0].ToString());
            Assert.Equal(Color.FromArgb(0, 0, 255).ToString(), swatches[1].ToString());

            var lengths = new MarkupFilter(new DecimalValue(0f, 2));
            lengths.AndConditions[0].AddCondition(new FilterCondition(MarkupFilterTestEnum.Equals, new DecimalValue(2.5f, 2)));
            IFilterLabel[] texts = FilterLabelFactory.CreateLabels(new TLColumn("Length", "Length", 100, true, true), lengths);
            Assert.Equal(new[] { CoreLoc.Translated.FilterBlank, "2.50" }, new[] { texts[0].ToString(), texts[1].ToString() });
        }

        /// <summary>
        /// No filter gives no labels at all; a filter of more than one AND group is not shown as values.
        /// </summary>
        [Fact]
        public void OnlyASimpleFilterIsShownAsValues()
        {
            var column = new TLColumn("Subject", "Subject", 100, true, true);
            Assert.Null(FilterLabelFactory.CreateLabels(column, null));

            var filter = new MarkupFilter("Cloud");
            filter.AddCondition(new FilterAndCondition(MarkupFilterTestEnum.Equals, "Arrow"));
            Assert.Empty(FilterLabelFactory.CreateLabels(column, filter));
        }
    }
}
