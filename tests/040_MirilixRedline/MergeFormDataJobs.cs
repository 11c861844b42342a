using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using DradeZa;
using DradeZa.Forms;
using Mirilix.Redline.Dialogs;
using Mirilix.Tests.Framework;
using Xunit;

namespace Mirilix.Tests.Part040
{
    using Redline = Mirilix.Framework.Redline;

    // The merge form data dialog (040's, over its batch document list).
    [Collection("Redline.Core")]
    public class MergeFormDataJobs : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "t040-mergeform-" + Guid.NewGuid().ToString("N"));

        public MergeFormDataJobs()
        {
            Assert.NotNull(RedlineContainer.Host);
            Directory.CreateDirectory(m_sDir);
        }

        public void Dispose()
        {
            Directory.Delete(m_sDir, true);
        }

        private string Form(string pName, string pValue, string pField = "Name")
        {
            return SamplePdf.Write(Path.Combine(m_sDir, pName), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R /AcroForm << /Fields [4 0 R] >> >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] /Annots [4 0 R] >>",
                "<< /Type /Annot /Subtype /Widget /FT /Tx /T (" + pField + ") /V (" + pValue + ") /Rect [10 50 150 70] /P 3 0 R /F 4 >>",
            });
        }

        /// <summary>
        /// Files added to the batch list enable the export, and the export behind its licence
        /// check writes one CSV row of field values for each listed form.
        /// </summary>
        [Fact]
        public void TheListedFormsAreMergedIntoOneCsvFile()
        {
            string csv = Path.Combine(m_sDir, "report.csv");
            using (var dialog = new DialogMergeFormData())
            {
                dialog.Init(Redline.Core);
                var ok = dialog.Controls.OfType<Button>().First(b => b.DialogResult == DialogResult.OK);
                Assert.False(ok.Enabled);

                // What the Add Files button does with the files chosen.
                var addFiles = typeof(DialogBatchDocumentBase).GetMethod("AddFiles", BindingFlags.NonPublic | BindingFlags.Instance);
                Assert.True((bool)addFiles.Invoke(dialog, new object[] { new[] { Form("a.pdf", "Ada"), Form("b.pdf", "Bob") } }));
                typeof(DialogMergeFormData).GetMethod("RefreshDisplay", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(dialog, null);
                Assert.True(ok.Enabled);

                // The export the button runs once the licence check passes.
                var data = new FormData();
                foreach (var item in dialog.GetSelectedItems())
                {
                    data.AddDocument(item.Document);
                }
                Assert.True(data.Export(Redline.Core.Documents, csv));
            }

            string[] lines = File.ReadAllLines(csv);
            Assert.Equal(3, lines.Length);
            Assert.Contains("Name", lines[0]);
            Assert.StartsWith("a.pdf", lines[1]);
            Assert.Contains("Ada", lines[1]);
            Assert.StartsWith("b.pdf", lines[2]);
            Assert.Contains("Bob", lines[2]);
        }

        /// <summary>
        /// Forms merged into an XML file keep a field whose name is not an XML name, as a
        /// &lt;field&gt; element holding the name in xfdf:original.
        /// </summary>
        [Fact]
        public void AFieldNameThatIsNoXmlNameIsMergedIntoXmlAsTheOriginalName()
        {
            string xml = Path.Combine(m_sDir, "report.xml");
            using (var dialog = new DialogMergeFormData())
            {
                dialog.Init(Redline.Core);
                var addFiles = typeof(DialogBatchDocumentBase).GetMethod("AddFiles", BindingFlags.NonPublic | BindingFlags.Instance);
                Assert.True((bool)addFiles.Invoke(dialog, new object[] { new[] { Form("a.pdf", "Ada", "Item[0]") } }));

                var data = new FormData();
                foreach (var item in dialog.GetSelectedItems())
                {
                    data.AddDocument(item.Document);
                }
                Assert.True(data.Export(Redline.Core.Documents, xml));
            }

            XElement field = Assert.Single(XDocument.Load(xml).Descendants("field"));
            Assert.Equal("Item[0]", (string)field.Attribute(XName.Get("original", "http://ns.adobe.com/xfdf-transition/")));
            Assert.Equal("Ada", field.Value);
        }
    }
}
