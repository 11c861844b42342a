extern alias revu100;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DradeZa;
using DradeZa.Dependencies;
using Mirilix.Core.Graphics;
using Mirilix.Framework.Support.Units;
using Mirilix.Tests.Framework;
using Mirilix.Types.Core.Enums;
using Mirilix.Windows.PDF.Dependencies;
using Mirilix.Windows.Utilities.Dependencies;
using revu100::Mirilix.Windows.Dialogs.BatchSign;
using Xunit;

namespace Mirilix.Tests.Part100
{
    [Collection("Redline.Core")]
    public class BatchSignPageSizeExtractorTests : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "t100-signsizes-" + Guid.NewGuid().ToString("N"));

        /// <summary>The chosen pages of one document, as the batch sign file list gives them.</summary>
        private class ChosenPages : IPageRangeDocItem
        {
            public ChosenPages(Document pDoc, List<int> pPages) { Document = pDoc; Pages = pPages; }
            public Document Document { get; }
            public List<int> Pages { get; }
            public string OutputPath { get; set; }
            public string Directory { get; set; }
            public BBRectangleF WindowRect { get; set; }
            public bool PageReverse { get; set; }
            public int PreviewPageIndex { get; set; }
            public PageRangeFlags SelectedFlags { get; set; }
            public string CustomSelectedPagesText { get; set; }
            public string ShortFileName => Path.GetFileName(Document.FileName);
            public string FileName => Document.FileName;
            public string UniqueDocumentIdentifier => Document.FileName;
            public string FullyQualifiedDisplayName => Document.FileName;
            public List<int> CustomSelectedPages => Pages;
            public bool HasSelectedPages => Pages.Count > 0;
            public Page PreviewPage => Document.Pages[PreviewPageIndex];
            public object Clone() => new ChosenPages(Document, new List<int>(Pages));
            public void RefreshDisplay() { }
            public bool ReplaceDocument(Document pDoc, List<int> pPages, int pActivePage) => throw new NotSupportedException();
            public bool ReplaceDocument(Document pDoc) => throw new NotSupportedException();
            public string GetSubItemText(int pIndex) => throw new NotSupportedException();
            public string FullLabelFromPageRange(PageRangeFlags pFlags) => throw new NotSupportedException();
            public string GetFullTextForSelectedFlags() => throw new NotSupportedException();
            public DradeZa.HeaderFooter.PageRangeData GetPageRangeData() => throw new NotSupportedException();
            public string UpdateSelection(string pUserInput, bool pValidateCustom) => throw new NotSupportedException();
        }

        public BatchSignPageSizeExtractorTests()
        {
            WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            Factory.Create(new WinFactoryBase());
            System.IO.Directory.CreateDirectory(m_sDir);
        }

        public void Dispose()
        {
            System.IO.Directory.Delete(m_sDir, true);
        }

        private Document Open(string pName, params string[] pMediaBoxes)
        {
            var objects = new List<string>
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [" + string.Join(" ", pMediaBoxes.Select((b, i) => (i + 3) + " 0 R")) + "] /Count " + pMediaBoxes.Length + " >>",
            };
            objects.AddRange(pMediaBoxes.Select(b => "<< /Type /Page /Parent 2 0 R /MediaBox [" + b + "] >>"));
            string path = SamplePdf.Write(Path.Combine(m_sDir, pName), objects.ToArray());
            Document doc = new Documents().Open(path, true, out Documents.DocumentOpenResultEnu result);
            Assert.Equal(Documents.DocumentOpenResultEnu.Success, result);
            return doc;
        }

        /// <summary>
        /// The batch sign-and-seal wizard's page sizes: the chosen pages of all files are grouped by
        /// page size, one group per size; a size whose pages were all in a group before keeps that
        /// group's seal, signature and date positions.
        /// </summary>
        [Fact]
        public void ChosenPagesAreGroupedBySizeAndKeepTheirPositions()
        {
            Assert.NotNull(RedlineContainer.Host);
            Document first = Open("first.pdf", "0 0 612 792", "0 0 792 612", "0 0 612 792");
            Document second = Open("second.pdf", "0 0 612 792", "0 0 200 200");
            var state = new BatchSignStateModel();
            var units = new UnitsManager();
            state.PreviewItems.Add(new BatchSignPreviewItem(612f, 792f, new List<Page> { first.Pages[0], first.Pages[2] }, units) { SealPos = new BBPoint(30, 40) });
            state.PreviewItems.Add(new BatchSignPreviewItem(792f, 612f, new List<Page> { first.Pages[1], second.Pages[1] }, units) { SealPos = new BBPoint(5, 5) });

            var extractor = new BatchSignPageSizeExtractor(state, units);
            bool ok = extractor.ExtractPageSizes(new List<IPageRangeDocItem>
            {
                new ChosenPages(first, new List<int> { 0, 1, 2 }),
                new ChosenPages(second, new List<int> { 0 }),
            });

            Assert.True(ok);
            Assert.Equal(2, state.PreviewItems.Count);
            var letter = state.PreviewItems.Single(i => i.PageWidth == 612f && i.PageHeight == 792f);
            Assert.Equal(new[] { first.Pages[0], first.Pages[2], second.Pages[0] }, letter.Pages);
            Assert.Equal(new BBPoint(30, 40), letter.SealPos);
            var landscape = state.PreviewItems.Single(i => i.PageWidth == 792f);
            Assert.Equal(new[] { first.Pages[1] }, landscape.Pages);
            Assert.NotEqual(new BBPoint(5, 5), landscape.SealPos);
        }
    }
}
