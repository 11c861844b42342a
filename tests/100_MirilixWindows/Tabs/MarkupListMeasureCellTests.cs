using System.Drawing;
using Mirilix.Utilities.GUI.TreeListView;
using Mirilix.Framework.Tabs.Markup;
using Xunit;

namespace Mirilix.Tests.Part100
{
    public class MarkupListMeasureCellTests
    {
        /// <summary>
        /// A zero value shows blank; values that show alike still sort by one more digit.
        /// </summary>
        [Fact]
        public void ValuesShownAlikeSortByTheirNextDigitAndZeroShowsBlank()
        {
            var lower = new TLSubItemMeasure("ft", 1.231f, 2);
            var higher = new TLSubItemMeasure("ft", 1.234f, 2);

            Assert.Equal(lower.ToString(), higher.ToString());
            Assert.True(lower.CompareTo(higher) < 0);
            Assert.True(higher.CompareTo(lower) > 0);

            var zero = new TLSubItemMeasure("ft", 0f, 2);
            Assert.Equal(string.Empty, zero.ToString());
        }
    }
}
