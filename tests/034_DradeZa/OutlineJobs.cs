using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DradeZa;
using DradeZa.Dependencies;
using DradeZa.Outlines;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.Engine
{
    // A document's bookmarks and page labels as moving its pages reorders them.
    public class OutlineJobs : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "engine-" + Guid.NewGuid().ToString("N"));
        private readonly Documents m_oDocuments;

        public OutlineJobs()
        {
            WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            Directory.CreateDirectory(m_sDir);
            m_oDocuments = new Documents();
        }

        public void Dispose()
        {
            Directory.Delete(m_sDir, true);
        }

        /// <summary>
        /// Bookmarks B0..B3 go to pages 0..3. Moving pages 0 and 2 after page 1 orders the
        /// bookmarks B1, B0, B2, B3, and the chain ends after B3.
        /// </summary>
        [Fact]
        public void MovingPagesAroundABookmarkedPageKeepsEveryBookmarkOnceInPageOrder()
        {
            var objects = new List<string>
            {
                "<< /Type /Catalog /Pages 2 0 R /Outlines 7 0 R >>",
                "<< /Type /Pages /Kids [3 0 R 4 0 R 5 0 R 6 0 R] /Count 4 >>",
            };
            for (int i = 0; i < 4; i++)
                objects.Add("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] >>");
            objects.Add("<< /Type /Outlines /First 8 0 R /Last 11 0 R /Count 4 >>");
            for (int i = 0; i < 4; i++)
                objects.Add($"<< /Title (B{i}) /Parent 7 0 R" + (i > 0 ? $" /Prev {7 + i} 0 R" : "")
                    + (i < 3 ? $" /Next {9 + i} 0 R" : "") + $" /Dest [{3 + i} 0 R /Fit] >>");
            Document doc = m_oDocuments.Open(SamplePdf.Write(Path.Combine(m_sDir, "book.pdf"), objects.ToArray()),
                true, out Documents.DocumentOpenResultEnu result);
            Assert.Equal(Documents.DocumentOpenResultEnu.Success, result);

            Assert.True(doc.DocCatalog.Pages.Move(1, new List<int> { 0, 2 }, true));

            var titles = new List<string>();
            for (OutlineItem item = doc.DocCatalog.Outline.First; item != null && titles.Count < 10; item = item.Next)
                titles.Add(item.Title);
            Assert.Equal(new[] { "B1", "B0", "B2", "B3" }, titles);
        }

        /// <summary>
        /// Pages 0..2 are labelled 1, 2, 3 and page 3 is labelled I. Moving page 1 after page 3
        /// keeps the third page labelled 3.
        /// </summary>
        [Fact]
        public void MovingAPageOutOfTheMiddleOfALabelRangeKeepsTheLabelsOfThePagesAfterIt()
        {
            var objects = new List<string>
            {
                "<< /Type /Catalog /Pages 2 0 R /PageLabels << /Nums [0 << /S /D >> 3 << /S /R >>] >> >>",
                "<< /Type /Pages /Kids [3 0 R 4 0 R 5 0 R 6 0 R] /Count 4 >>",
            };
            for (int i = 0; i < 4; i++)
                objects.Add("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] >>");
            Document doc = m_oDocuments.Open(SamplePdf.Write(Path.Combine(m_sDir, "labels.pdf"), objects.ToArray()),
                true, out Documents.DocumentOpenResultEnu result);
            Assert.Equal(Documents.DocumentOpenResultEnu.Success, result);

            Assert.True(doc.DocCatalog.Pages.Move(3, new List<int> { 1 }, true));

            Assert.Equal(new[] { "1", "3", "I", "2" }, doc.Pages.Select(p => p.PageLabel(false)));
        }
    }
}
