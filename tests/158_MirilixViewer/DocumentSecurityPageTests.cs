using System;
using System.IO;
using System.Windows.Forms;
using DradeZa;
using DradeZa.Dependencies;
using Mirilix.Viewer;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.Part158
{
    // The viewer's document security page: a PDF opened through the engine is shown on the page,
    // which reads the document's permissions into its value labels when it loads.
    public class DocumentSecurityPageTests : IDisposable
    {
        private static readonly string[] s_aValues =
        {
            "labelChangeTheDocumentValue", "labelCommentingValue", "labelContentCopyingAndExtractionValue",
            "labelContentExtractionForAccessibilityValue", "labelCreationOfTemplatePagesValue",
            "labelDocumentAssemblyValue", "labelFillingOfFormFieldsValue", "labelSigningValue", "labelPrintingValue",
        };

        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "viewer158-" + Guid.NewGuid().ToString("N"));

        public DocumentSecurityPageTests()
        {
            WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            Directory.CreateDirectory(m_sDir);
        }

        public void Dispose()
        {
            Directory.Delete(m_sDir, true);
        }

        private Document Open(string[] pObjects, string pTrailer = "")
        {
            string path = SamplePdf.Write(Path.Combine(m_sDir, "doc.pdf"), pObjects, 0, pTrailer);
            Document doc = new Documents().Open(path, true, out Documents.DocumentOpenResultEnu result);
            Assert.Equal(Documents.DocumentOpenResultEnu.Success, result);
            return doc;
        }

        private static string Value(Control pPage, string pName)
        {
            return pPage.Controls.Find(pName, true)[0].Text;
        }

        [Fact]
        public void An_open_unsecured_PDF_shows_every_permission_allowed()
        {
            Document doc = Open(new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] >>",
            });

            using (Form form = new Form())
            using (DocumentPropertiesSecurity page = new DocumentPropertiesSecurity())
            {
                page.Document = doc;
                form.Controls.Add(page);
                form.Show();
                Application.DoEvents();

                Assert.Equal(-1, doc.SecurityLevel);
                foreach (string name in s_aValues)
                    Assert.Equal("Allowed", Value(page, name));

                page.Document = null;
                page.ShowSecurity();
                foreach (string name in s_aValues)
                    Assert.Equal("Not allowed", Value(page, name));
            }
        }

        // The standard security handler, revision 2, no user password, owner password "owner",
        // permissions -60: printing only (PDF 32000-1, 7.6.3; O and U worked out for this /ID).
        [Fact]
        public void A_PDF_secured_for_printing_only_shows_printing_allowed_and_the_rest_restricted()
        {
            Document doc = Open(new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] >>",
                "<< /Filter /Standard /V 1 /R 2 /O <c92422687facee686e373f10b5c7d04738053152f7e2ee30e11c69ec442576ab>"
                    + " /U <d04d75ded1b60fd2626ecced38a8586b0a8a5822ad9a516f5b94cd6541bcfaab> /P -60 >>",
            }, " /Encrypt 4 0 R /ID [<0123456789abcdef0123456789abcdef> <0123456789abcdef0123456789abcdef>]");

            using (DocumentPropertiesSecurity page = new DocumentPropertiesSecurity())
            {
                page.Document = doc;
                page.ShowSecurity();

                Assert.True(doc.SecurityEnabled);
                Assert.Equal("Allowed", Value(page, "labelPrintingValue"));
                foreach (string name in s_aValues)
                    if (name != "labelPrintingValue")
                        Assert.Equal("Not allowed", Value(page, name));
            }
        }
    }
}
