using System;
using Mirilix.Core.Localization;
using Mirilix.Windows.UI.WinForms.Controls.TreeListView.FilterLabels;
using Xunit;

namespace Mirilix.Tests.WindowsUI
{
    // The tree-list column filter shows each filter value as a label: a date as "today"/"past N days", text cut
    // to one short line, an empty value as the translated blank label.
    public class FilterLabelTests
    {
        [Fact]
        public void Filter_labels_read_dates_and_texts_as_the_header_shows_them()
        {
            var tr = CoreLoc.Translated;
            Assert.Equal(tr.StrToday, new FilterLabelDateRange(DateTime.Today.AddHours(3)).ToString());
            Assert.Equal(string.Format(tr.StrPastXDays, 3), new FilterLabelDateRange(DateTime.Today.AddDays(-3)).ToString());
            Assert.Equal(tr.FilterBlank, new FilterLabelDateRange(DateTime.MinValue).ToString());
            Assert.False(string.IsNullOrEmpty(tr.FilterBlank));

            Assert.Equal(tr.FilterBlank, new FilterLabelString(null).ToString());
            Assert.Equal("first line", new FilterLabelString("first line\r\nsecond").ToString());
            Assert.Equal("\tkept whole", new FilterLabelString("\tkept whole").ToString());   // a break at 0 cuts nothing
            Assert.Equal(new string('a', 34), new FilterLabelString(new string('a', 34)).ToString());
            Assert.Equal(new string('a', 32) + "...", new FilterLabelString(new string('a', 35)).ToString());
        }
    }
}
