using System.IO;
using System.Linq;
using Mirilix.Framework.Support.Search;
using Xunit;

namespace Mirilix.Tests.Framework
{
    // 136's CSV reader read with another separator (the punch key import passes the culture's list separator):
    // rows split on that separator only, a quoted separator stays inside its field. The batch search's
    // actions: a page action's number and the order of the action rows.
    public class BatchSearchCsvReaderTests
    {
        [Fact]
        public void A_list_separator_splits_rows_and_a_quoted_one_stays_in_its_field()
        {
            string path = Path.GetTempFileName();
            try
            {
                File.WriteAllText(path, "A1;\"Door; steel\";3\nB2,x;Window;4\n");
                using (var reader = new BatchSearchData.CsvReader(path, ';'))
                {
                    var rows = reader.RowEnumerator.ToList();
                    Assert.Equal(new[] { "A1", "Door; steel", "3" }, rows[0]);
                    Assert.Equal(new[] { "B2,x", "Window", "4" }, rows[1]);
                    Assert.Equal(2, reader.RowIndex);
                }
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void A_page_action_starts_at_page_1()
        {
            string path = Path.GetTempFileName();
            try
            {
                var action = new BatchSearchAction("q", "page 0 in " + path);
                Assert.False(action.ParseAction(new BatchSearchLocation[0]));
                Assert.False(action.HasSkeleton);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void Rows_sorted_by_query_are_ordered_by_their_unique_flag_first()
        {
            var query = System.ComponentModel.TypeDescriptor.GetProperties(typeof(BatchSearchAction))["Query"];
            var comparer = new PropertyComparer<BatchSearchAction>(query, System.ComponentModel.ListSortDirection.Ascending);
            var b = new BatchSearchAction("b", null) { IsUnique = false };
            var a = new BatchSearchAction("a", null) { IsUnique = true };
            Assert.True(comparer.Compare(b, a) < 0);
        }
    }
}
