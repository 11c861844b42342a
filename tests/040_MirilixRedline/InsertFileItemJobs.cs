using System.Collections.Generic;
using System.Linq;
using DradeZa;
using DradeZa.Dependencies;
using Mirilix.Redline.Dialogs.PagesManagement.InsertFiles;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.Redline
{
    // The older main program's insert files list (040 Mirilix.Redline.Dialogs.PagesManagement.InsertFiles):
    // each file to insert is an item with its page range, and the list sorts the items by the key picked.
    public class InsertFileItemJobs
    {
        [Fact]
        public void SortingByEndPagePutsTheRangeThatEndsFirstFirst()
        {
            WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            Document doc = new Documents().CreateNewDocument();
            var wide = new InsertFileItem(doc) { StartPage = 0, EndPage = 8 };   // pages 1-9
            var narrow = new InsertFileItem(doc) { StartPage = 1, EndPage = 2 }; // pages 2-3
            var items = new List<InsertFileItem> { wide, narrow };
            InsertFileItem.SortBy = InsertFileItem.SortByEnum.EndPage;
            try
            {
                items.Sort();
            }
            finally
            {
                InsertFileItem.SortBy = InsertFileItem.SortByEnum.Name;
            }
            Assert.Equal(new[] { 2, 8 }, items.Select(i => i.EndPage));
        }
    }
}
