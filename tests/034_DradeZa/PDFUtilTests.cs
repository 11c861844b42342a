using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using DradeZa;
using DradeZa.Dependencies;
using DradeZa.Util;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.Engine
{
    // The engine's shared helpers: numbers written into PDF content and page ranges typed by the user.
    public class PDFUtilTests : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "engine-" + Guid.NewGuid().ToString("N"));

        public PDFUtilTests()
        {
            WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            Directory.CreateDirectory(m_sDir);
        }

        public void Dispose()
        {
            Directory.Delete(m_sDir, true);
        }

        // A large negative number is written as digits, as a large positive one is: PDF has no exponent form.
        [Fact]
        public void ALargeNegativeNumberIsWrittenWithoutAnExponent()
        {
            Assert.Equal("-12345678", PDFUtil.PDFNumtoStr(-12345678f));
        }

        // A page label with parentheses names its page.
        [Fact]
        public void APageLabelWithParenthesesGivesItsPage()
        {
            Document doc = new Documents().Open(SamplePdf.Write(Path.Combine(m_sDir, "labels.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R /PageLabels << /Nums [0 << /S /D >> 1 << /P (A\\(1\\)) >>] >> >>",
                "<< /Type /Pages /Kids [3 0 R 4 0 R] /Count 2 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] >>",
            }), true, out Documents.DocumentOpenResultEnu result);
            Assert.Equal(Documents.DocumentOpenResultEnu.Success, result);
            List<int> pages = null;

            Assert.True(Task.Run(() => pages = PDFUtil.ParsePageRangestoList(doc, "A(1)")).Wait(TimeSpan.FromSeconds(10)));
            Assert.Equal(new List<int> { 1 }, pages);
        }

        // A range between two labels written with parentheses gives the pages from one to the other.
        [Fact]
        public void ARangeOfLabelsInParenthesesGivesTheirPages()
        {
            Document doc = new Documents().Open(SamplePdf.Write(Path.Combine(m_sDir, "labels.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R /PageLabels << /Nums [0 << /P (\\(a\\)) >> 1 << /P (\\(b\\)) >>] >> >>",
                "<< /Type /Pages /Kids [3 0 R 4 0 R] /Count 2 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] >>",
            }), true, out Documents.DocumentOpenResultEnu result);
            Assert.Equal(Documents.DocumentOpenResultEnu.Success, result);
            List<int> pages = null;

            Assert.True(Task.Run(() => pages = PDFUtil.ParsePageRangestoList(doc, "(a)-(b)")).Wait(TimeSpan.FromSeconds(10)));
            Assert.Equal(new List<int> { 0, 1 }, pages);
        }
    }
}
