using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DradeZa;
using DradeZa.Dependencies;
using Mirilix.Redline.Dialogs.PagesManagement.HeaderFooter;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.Redline
{
    // The older main program's header/footer file data dialog (040 Mirilix.Redline.Dialogs.PagesManagement.HeaderFooter):
    // the user picks a document data item, sees its value for the open document, and OK hands back the item's key.
    public class FileDataSelectionJobs : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "filedata-" + Guid.NewGuid().ToString("N"));

        public FileDataSelectionJobs()
        {
            WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            Directory.CreateDirectory(m_sDir);
        }

        public void Dispose()
        {
            Directory.Delete(m_sDir, true);
        }

        private Document Open()
        {
            // one page labelled A-1; title and author in the document info
            string pdf = SamplePdf.Write(Path.Combine(m_sDir, "plan.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R /PageLabels << /Nums [0 << /S /D /P (A-) >>] >> >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] >>",
                "<< /Title (Level 1 Plan) /Author (J. Smith) >>",
            }, 0, " /Info 4 0 R");
            Document doc = new Documents().Open(pdf, true, out Documents.DocumentOpenResultEnu result);
            Assert.Equal(Documents.DocumentOpenResultEnu.Success, result);
            return doc;
        }

        private static T Find<T>(Control pDialog, string pName) where T : Control
        {
            return (T)pDialog.Controls.Find(pName, true).Single();
        }

        [Fact]
        public void ThePickedItemShowsItsValueAndOkHandsBackItsKey()
        {
            Document doc = Open();
            using (DialogFileDataSelection dialog = new DialogFileDataSelection())
            {
                ComboBox items = Find<ComboBox>(dialog, "comboBoxSelectItem");
                TextBox value = Find<TextBox>(dialog, "textBoxItemValue");
                Func<string, int> index = caption => items.Items.Cast<object>().Select(i => i.ToString()).ToList().IndexOf(caption);

                dialog.SetDocument(null, doc, 0);
                Assert.Equal("plan.pdf", value.Text);

                items.SelectedIndex = index("Author");
                Assert.Equal("J. Smith", value.Text);
                items.SelectedIndex = index("Page Label");
                Assert.Equal("A-1", value.Text);
                items.SelectedIndex = index("Subject");
                Assert.Equal("", value.Text);

                // shown as the program shows it: the user picks the title and presses OK
                string shownValue = null;
                dialog.Shown += (s, e) =>
                {
                    items.SelectedIndex = index("Title");
                    shownValue = value.Text;
                    Find<Button>(dialog, "buttonOK").PerformClick();
                };
                Assert.Equal(DialogResult.OK, dialog.ShowDialog());
                Assert.Equal("Level 1 Plan", shownValue);
                Assert.Equal("Title", dialog.SelectedItem);
            }
        }

        [Fact]
        public void APageLabelForAPageTheDocumentLacksShowsThePlaceholder()
        {
            Document doc = Open();
            using (DialogFileDataSelection dialog = new DialogFileDataSelection())
            {
                ComboBox items = Find<ComboBox>(dialog, "comboBoxSelectItem");
                dialog.SetDocument(null, doc, 3);
                items.SelectedIndex = 2;
                Assert.Equal("PageLabel", dialog.SelectedItem);
                Assert.Equal("PageLabel", Find<TextBox>(dialog, "textBoxItemValue").Text);
            }
        }
    }
}
