extern alias v8js;
using System;
using System.IO;
using DradeZa;
using DradeZa.Dependencies;
using DradeZa.JavaScript;
using Mirilix.Windows.Utilities.Dependencies;
using v8js::Mirilix.JavaScript;
using Xunit;

namespace Mirilix.Tests.Part086
{
    public class JSDocTests : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "jsdoc-" + Guid.NewGuid().ToString("N"));

        public JSDocTests()
        {
            WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            Directory.CreateDirectory(m_sDir);
        }

        public void Dispose()
        {
            Directory.Delete(m_sDir, true);
        }

        private JSDoc OpenTwoPages()
        {
            Document doc = new Documents().Open(SamplePdf.Write(Path.Combine(m_sDir, "two.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R 4 0 R] /Count 2 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] >>",
            }), true, out Documents.DocumentOpenResultEnu _);
            return new JSDoc(null, doc);
        }

        /// <summary>
        /// Resetting the form of a document that has none leaves it as it is.
        /// </summary>
        [Fact]
        public void ResetFormWithoutAFormDoesNothing()
        {
            JSDoc jsDoc = OpenTwoPages();

            jsDoc.resetForm();

            Assert.Null(jsDoc.Document.DocCatalog.AcroForm);
        }

        /// <summary>
        /// A document that has no form has no nth field name.
        /// </summary>
        [Fact]
        public void GetNthFieldNameWithoutAFormIsNull()
        {
            JSDoc jsDoc = OpenTwoPages();

            Assert.Null(jsDoc.getNthFieldName(0));
        }

        /// <summary>
        /// A page cannot be moved after a page past the last one.
        /// </summary>
        [Fact]
        public void MovePageAfterThePageCountIsABadIndex()
        {
            JSDoc jsDoc = OpenTwoPages();

            JSError error = Assert.Throws<JSError>(() => jsDoc.movePage(0, 2));

            Assert.Equal("BadIndexError", error.GetErrorName());
            Assert.Equal(2, jsDoc.Document.DocCatalog.Pages.Count);
        }

        /// <summary>
        /// New print parameters have no print flag set.
        /// </summary>
        [Fact]
        public void NewPrintParamsHaveNoFlags()
        {
            var printParams = new JSPrintParams(OpenTwoPages());

            Assert.Equal(0, printParams.flags);
        }
    }
}
