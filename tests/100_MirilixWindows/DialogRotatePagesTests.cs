extern alias revu100;
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DradeZa;
using DradeZa.Dependencies;
using Mirilix.Windows.PDF.Dependencies;
using Mirilix.Windows.Utilities.Dependencies;
using revu100::Mirilix.Windows.Dialogs.PagesManagement;
using Xunit;

namespace Mirilix.Tests.Part100
{
    public class DialogRotatePagesTests : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "t100-rotate-" + Guid.NewGuid().ToString("N"));
        private readonly int m_iLastRotation;

        public DialogRotatePagesTests()
        {
            WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            Factory.Create(new WinFactoryBase());
            Directory.CreateDirectory(m_sDir);
            m_iLastRotation = APreferences.Keg.LastPageRotation;
        }

        public void Dispose()
        {
            APreferences.Keg.LastPageRotation = m_iLastRotation;
            Directory.Delete(m_sDir, true);
        }

        private Document OpenThreePages()
        {
            string path = SamplePdf.Write(Path.Combine(m_sDir, "pages.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R 4 0 R 5 0 R] /Count 3 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 300 100] >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 100 300] >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 300 100] >>",
            });
            Document doc = new Documents().Open(path, true, out Documents.DocumentOpenResultEnu result);
            Assert.Equal(Documents.DocumentOpenResultEnu.Success, result);
            return doc;
        }

        private static int[] Rotate(Document pDoc, int pDirection, int pOrientation, int pEvenOdd)
        {
            using (var dialog = new DialogRotatePages())
            {
                Assert.True(dialog.Init(pDoc, 0, null));
                dialog.Shown += (s, e) =>
                {
                    ((ComboBox)dialog.Controls.Find("comboBoxDirection", true)[0]).SelectedIndex = pDirection;
                    ((ComboBox)dialog.Controls.Find("comboBoxPageOrientation", true)[0]).SelectedIndex = pOrientation;
                    ((ComboBox)dialog.Controls.Find("comboBoxEvenOdd", true)[0]).SelectedIndex = pEvenOdd;
                    ((Button)dialog.Controls.Find("buttonOK", true)[0]).PerformClick();
                };
                Assert.Equal(DialogResult.OK, dialog.ShowDialog());
            }
            return Enumerable.Range(0, pDoc.DocCatalog.Pages.Count).Select(i => pDoc.DocCatalog.Pages[i].Rotate).ToArray();
        }

        /// <summary>
        /// The rotate-pages dialog on an open document: 180 degrees on the landscape pages turns
        /// those pages only and keeps 180 as the last rotation chosen.
        /// </summary>
        [Fact]
        public void OKRotatesTheLandscapePagesByTheChosenAngle()
        {
            Document doc = OpenThreePages();
            Assert.Equal(new[] { 180, 0, 180 }, Rotate(doc, 1, 0, 0));
            Assert.Equal(180, APreferences.Keg.LastPageRotation);
        }

        /// <summary>
        /// The even-pages filter counts pages from one: only the second page turns, here by 270.
        /// </summary>
        [Fact]
        public void EvenPagesAreTheSecondFourthAndSoOn()
        {
            Document doc = OpenThreePages();
            Assert.Equal(new[] { 0, 270, 0 }, Rotate(doc, 2, 2, 1));
        }
    }
}
