using System.IO;
using System.Linq;
using Mirilix.Framework.Support.Search;
using Xunit;

namespace Mirilix.Tests.Framework
{
    // 136's CSV reader read with another separator (the punch key import passes the culture's list separator):
    // rows split on that separator only, a quoted separator stays inside its field.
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
    }
}
