using System;
using System.IO;
using System.Linq;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using DradeZa.Forms;
using Mirilix.Distillery;
using Mirilix.Windows.PDF.Dependencies;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;
using Documents = DradeZa.Documents;
using PDFVersion = Mirilix.DistilleryMS.PDFVersion;

namespace Mirilix.Tests.Part230
{
    // 230's PdfHelper, the post-processing the distillery documents run on the converted PDF
    // before it is saved: opened, changed and closed through the PDF engine.
    public class PdfPostProcessingTests : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "g17-post-" + Guid.NewGuid().ToString("N"));

        public PdfPostProcessingTests()
        {
            WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            Factory.Create(new WinFactoryBase());
            Directory.CreateDirectory(m_sDir);
        }

        public void Dispose()
        {
            Directory.Delete(m_sDir, true);
        }

        private string OnePagePdf(string name)
        {
            return SamplePdf.Write(Path.Combine(m_sDir, name), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 300 100] >>",
            });
        }

        // A signature field lands on the page named, its corners measured from the top; a page
        // out of range adds nothing. Close saves the document in full.
        [Fact]
        public void SignatureFieldIsAddedAndSavedWithTheDocument()
        {
            string pdf = OnePagePdf("sign.pdf");
            var helper = new PdfHelper(pdf);
            Assert.True(helper.Open());
            Assert.True(helper.AddDigSig(0, 10f, 10f, 110f, 40f, "Approval", "Sign here"));
            Assert.False(helper.AddDigSig(1, 10f, 10f, 110f, 40f, "Second", "Out of range"));
            helper.Close(PDFVersion.v1_5);

            var documents = new Documents();
            DradeZa.Document doc = documents.Open(pdf, true, out Documents.DocumentOpenResultEnu result);
            Assert.Equal(Documents.DocumentOpenResultEnu.Success, result);
            try
            {
                AcroForm form = doc.DocCatalog.AcroForm;
                form.EnsureFields();
                AcroFormField field = Assert.Single(form.Fields);
                Assert.IsType<AcroFormFieldSignature>(field);
                Assert.Equal("Approval", field.NameFull);
                DradeZa.Page page = doc.Pages[0];
                page.Annotations.Load(true, true);
                var widget = Assert.Single(page.Annotations.OfType<AnnotationWidget>());
                Assert.Equal(60f, widget.RectangleF.Y, 1);
                Assert.Equal(100f, widget.RectangleF.Width, 1);
            }
            finally { documents.Close(doc); }
        }
    }
}
