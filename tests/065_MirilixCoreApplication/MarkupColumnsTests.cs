using System.Collections.Specialized;
using Mirilix.Core.Application.MarkupList;
using Xunit;

namespace Mirilix.Tests.CoreApplication
{
    // The markup list's column set (065): columns are found by key, a column set under a key replaces the one
    // with that key or is added, and hiding all columns hides each and tells the list to redraw.
    public class MarkupColumnsTests
    {
        [Fact]
        public void Column_set_under_a_key_replaces_that_column_or_is_added_and_hide_all_hides_every_column()
        {
            var columns = new MarkupColumnCollection();
            var subject = new MarkupListColumnDefinition("Subject", MarkupListColumnType.Text, "Subject") { Visible = true };
            var area = new MarkupListColumnDefinition("Area", MarkupListColumnType.Measure, "Area") { Visible = true };
            columns.Add(subject);
            columns.Add(area);
            Assert.False(new MarkupListColumnDefinition("Date", MarkupListColumnType.Date, "Date").Visible); // a new column starts hidden
            Assert.Equal(MarkupListColumnDefinition.DefaultWidth, area.Width);

            Assert.Same(area, columns["Area"]);
            Assert.Null(columns["Depth"]);
            Assert.True(columns.ContainsKey("Subject"));
            Assert.False(columns.ContainsKey("subject"));                  // keys are matched exactly

            var areaInFeet = new MarkupListColumnDefinition("Area (sf)", MarkupListColumnType.Measure, "Area");
            columns["Area"] = areaInFeet;                                   // same key: replaced in place
            Assert.Equal(2, columns.Count);
            Assert.Same(areaInFeet, columns[1]);
            Assert.False(columns.Contains(area));

            var depth = new MarkupListColumnDefinition("Depth", MarkupListColumnType.Number, "Depth");
            columns["Depth"] = depth;                                       // new key: added at the end
            Assert.Equal(3, columns.Count);
            Assert.Same(depth, columns[2]);

            int changes = 0;
            columns.CollectionChanged += (s, e) => changes++;
            columns.HideAll();
            Assert.All(columns, c => Assert.False(c.Visible));
            Assert.Equal(1, changes);
        }
    }
}
