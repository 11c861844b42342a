using System.Collections.Generic;
using DradeZa;
using DradeZa.Dependencies;
using Mirilix.Framework.Dialogs.PagesManagement;
using Mirilix.Framework.Dialogs.PagesManagement.InsertFiles;
using Mirilix.Redline.Dialogs.PagesManagement;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.Redline
{
    // The older program's insert pages (040 Mirilix.Redline.Dialogs.PagesManagement.DialogInsertPages):
    // the pages of each file are inserted into the document, and the answer says whether to keep the change.
    public class InsertPagesJobs
    {
        [Fact]
        public void InsertingAPageTheSourceDoesNotHaveFails()
        {
            WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            Documents documents = new Documents();
            Document doc = documents.CreateNewDocument();
            var files = new List<InsertFileData> { new InsertFileData(documents.CreateNewDocument(), PageRangeEnum.Custom, 5) };

            Assert.False(DialogInsertPages.ApplyInsertPages(doc, 0, files, null, false, false, false, false, false, false, -1, 0, null));
        }
    }
}
