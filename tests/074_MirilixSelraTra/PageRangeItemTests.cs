extern alias selratra;
using System;
using System.Collections.Generic;
using System.IO;
using DradeZa;
using DradeZa.Dependencies;
using selratra::Mirilix.SelraTra;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;
using PageRangeEnum = selratra::Mirilix.SelraTra.PageRangeEnum;

namespace Mirilix.Tests.SelraTra
{
    // The file set's page range item (a row of the add-in's file-set dialogs) over a PDF the engine opens.
    public class PageRangeItemTests : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "selratra-" + Guid.NewGuid().ToString("N"));

        public PageRangeItemTests()
        {
            WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            Directory.CreateDirectory(m_sDir);
        }

        public void Dispose()
        {
            Directory.Delete(m_sDir, true);
        }

        private Document OpenThreePages()
        {
            string path = SamplePdf.Write(Path.Combine(m_sDir, "three.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R 4 0 R 5 0 R] /Count 3 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] >>",
            });
            Document doc = new Documents().Open(path, true, out Documents.DocumentOpenResultEnu result);
            Assert.Equal(Documents.DocumentOpenResultEnu.Success, result);
            return doc;
        }

        // The job: a document added to the file set takes all its pages; the user then types a range.
        [Fact]
        public void AddedDocumentTakesAllPagesThenTheTypedRange()
        {
            var item = new PageRangeLiteDocItem(OpenThreePages(), null, -1, false);
            Assert.Equal(PageRangeEnum.AllPages, item.PageRangeType);
            Assert.Equal(new List<int> { 0, 1, 2 }, item.Pages);

            item.SelectedPagesText = "2-3";
            item.PageRangeType = PageRangeEnum.SelectedPages;
            Assert.Equal(new List<int> { 1, 2 }, item.Pages);
        }

        // Rules: a range naming no page of the document falls back to the current page; start and end
        // pulled past each other drag the other along.
        [Fact]
        public void EmptyRangeAndCrossedEndsRules()
        {
            var item = new PageRangeLiteDocItem(OpenThreePages(), null, -1, false);
            item.SelectedPagesText = "9";
            item.PageRangeType = PageRangeEnum.SelectedPages;
            Assert.Equal(new List<int> { 0 }, item.Pages);

            item.StartPageSet(3, true);
            item.EndPageSet(2, true);
            Assert.Equal(2, item.StartPage);
            Assert.Equal(2, item.EndPage);
            item.EndPageSet(1, false);
            Assert.Equal(2, item.StartPage);
        }

        // The user views page 2 of all pages, then switches to the typed range "2-3": page 2 stays in view.
        [Fact]
        public void ChangingTheRangeTypeKeepsTheViewedPage()
        {
            var item = new PageRangeLiteDocItem(OpenThreePages(), null, -1, false);
            item.CurrentPageIndex = 1;
            item.SelectedPagesText = "2-3";
            item.PageRangeType = PageRangeEnum.SelectedPages;
            Assert.Equal(1, item.CurrentPage.Index);
        }

        // Viewing page 3 of the range "2-3", the user types a range naming no page: page 3 is kept.
        [Fact]
        public void EmptyRangeKeepsTheViewedPage()
        {
            var item = new PageRangeLiteDocItem(OpenThreePages(), null, -1, false);
            item.SelectedPagesText = "2-3";
            item.PageRangeType = PageRangeEnum.SelectedPages;
            item.CurrentPageIndex = 1;
            item.SelectedPagesText = "9";
            Assert.Equal(new List<int> { 2 }, item.Pages);
        }
    }
}
