extern alias revu100;
using DradeZa.Fonts.TextData.SearchResult;
using Mirilix.Utilities.GUI.TreeListView;
using revu100::Mirilix.Windows.Tabs.Search;
using Xunit;

namespace Mirilix.Tests.Part100
{
    public class SearchResultRowTests
    {
        /// <summary>
        /// A row of the search tab reads as its result's text (what the list copies and sorts by),
        /// starts unchecked as the tab adds it, is checked for the tab's actions by a toggle, and
        /// its copy stands for the same result in the same state; rows of other results differ.
        /// </summary>
        [Fact]
        public void ARowReadsAsItsResultAndIsCheckedForTheActions()
        {
            var result = new PDFSearchResultGeneric(null, "(p.1) ", "Door schedule A-101", "schedule", false);
            var other = new PDFSearchResultGeneric(null, "(p.2) ", "Window schedule A-102", "schedule", false);
            var row = new TLSubItemSearchResult(false, result);

            Assert.Equal("(p.1) Door schedule A-101", row.ToString());
            Assert.Same(result, row.SearchResult);
            Assert.False(row.Checked);

            row.Toggle();
            Assert.True(row.Checked);

            ATLSubItem copy = row.Clone();
            var copied = Assert.IsType<TLSubItemSearchResult>(copy);
            Assert.Same(result, copied.SearchResult);
            Assert.True(copied.Checked);
            Assert.Equal(row, copied);
            Assert.NotEqual(row, new TLSubItemSearchResult(true, other));
        }
    }
}
