using System;
using System.IO;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using DradeZa.Fonts.TextData.SearchResult;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.Engine
{
    public class PDFAnnotationResultTests : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "engine-" + Guid.NewGuid().ToString("N"));

        public PDFAnnotationResultTests()
        {
            WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            Directory.CreateDirectory(m_sDir);
        }

        public void Dispose()
        {
            Directory.Delete(m_sDir, true);
        }

        /// <summary>
        /// A search for "1" in a note on page 1 matches the note's text, not the page number in
        /// the "(p.1) " prefix of the result.
        /// </summary>
        [Fact]
        public void TheMatchIsSearchedAfterThePagePrefix()
        {
            Document doc = new Documents().Open(SamplePdf.Write(Path.Combine(m_sDir, "note.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] /Annots [4 0 R] >>",
                "<< /Type /Annot /Subtype /Text /Rect [10 10 30 30] /Subj (Note) /Contents (item 1) >>",
            }), true, out Documents.DocumentOpenResultEnu _);
            Page page = doc.Pages[0];
            page.Annotations.Load(false, true);

            var result = new PDFAnnotationResult(page, (AnnotationMarkup)page.Annotations[0], "1", false);

            Assert.Equal("(p.1) (Note) item 1", result.ResultString);
            Assert.Equal(18, result.MatchStart);
        }
    }
}
