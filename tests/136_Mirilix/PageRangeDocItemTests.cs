using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using DradeZa;
using DradeZa.Dependencies;
using Mirilix.Framework.Dialogs.PagesManagement;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.Framework
{
    // The page range text of the page dialogs (136 PageRangeDocItem.ParsePageRangestoList): page numbers,
    // ranges and page labels typed by the user, turned into zero-based page indexes of the document.
    public class PageRangeDocItemTests : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "t136-pagerange-" + Guid.NewGuid().ToString("N"));

        public PageRangeDocItemTests()
        {
            WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            Directory.CreateDirectory(m_sDir);
        }

        public void Dispose()
        {
            Directory.Delete(m_sDir, true);
        }

        [Fact]
        public void ALabelWithParenthesesGivesItsPage()
        {
            // two pages labelled 1 and A(1)
            string pdf = SamplePdf.Write(Path.Combine(m_sDir, "labels.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R /PageLabels << /Nums [0 << /S /D >> 1 << /P (A\\(1\\)) >>] >> >>",
                "<< /Type /Pages /Kids [3 0 R 4 0 R] /Count 2 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] >>",
            });
            Document doc = new Documents().Open(pdf, true, out Documents.DocumentOpenResultEnu result);
            Assert.Equal(Documents.DocumentOpenResultEnu.Success, result);
            Assert.Equal("A(1)", doc.Pages[1].PageLabel(false));

            List<int> pages = null;
            Assert.True(Task.Run(() => pages = PageRangeDocItem.ParsePageRangestoList(doc, "A(1)")).Wait(TimeSpan.FromSeconds(10)), "the parse did not end");
            Assert.Equal(new[] { 1 }, pages);
        }
    }
}
