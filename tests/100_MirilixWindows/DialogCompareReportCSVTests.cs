extern alias revu100;
using System.Windows.Forms;
using DradeZa;
using DradeZa.Dependencies;
using revu100::Mirilix.Windows.Dialogs.CompareDocuments;
using Xunit;

namespace Mirilix.Tests.Part100
{
    public class DialogCompareReportCSVTests
    {
        private static CheckBox Box(Form pDialog, string pName)
        {
            return (CheckBox)pDialog.Controls.Find(pName, true)[0];
        }

        private static bool[] Stored()
        {
            return new[] { APreferences.Keg.CompareReportOpenFile, APreferences.Keg.CompareReportOverwrite, APreferences.Keg.CompareReportCreateHyperlinks, APreferences.Keg.CompareReportUseHeaders };
        }

        private static void Store(bool[] pValues)
        {
            APreferences.Keg.CompareReportOpenFile = pValues[0];
            APreferences.Keg.CompareReportOverwrite = pValues[1];
            APreferences.Keg.CompareReportCreateHyperlinks = pValues[2];
            APreferences.Keg.CompareReportUseHeaders = pValues[3];
        }

        private static bool[] Run(bool pXmlMode, DialogResult pButton, out bool[] pShownOnLoad)
        {
            bool[] shown = null;
            using (var dialog = new DialogCompareReportCSV(pXmlMode))
            {
                dialog.Shown += (s, e) =>
                {
                    shown = new[] { Box(dialog, "checkBoxOpenFileAfterCreation").Checked, Box(dialog, "checkBoxOverwriteFile").Checked, Box(dialog, "checkBoxIncludeHyperlinks").Checked, Box(dialog, "checkBoxIncludeColumnHeaders").Checked };
                    foreach (string name in new[] { "checkBoxOpenFileAfterCreation", "checkBoxOverwriteFile", "checkBoxIncludeHyperlinks", "checkBoxIncludeColumnHeaders" })
                        Box(dialog, name).Checked = !Box(dialog, name).Checked;
                    ((Button)dialog.Controls.Find(pButton == DialogResult.OK ? "buttonOK" : "buttonCancel", true)[0]).PerformClick();
                };
                Assert.Equal(pButton, dialog.ShowDialog());
            }
            pShownOnLoad = shown;
            return Stored();
        }

        /// <summary>
        /// The compare report's export options: the dialog shows the stored options when it opens and
        /// writes the user's choices back on OK; in XML mode the column-header option is left as stored.
        /// </summary>
        [Fact]
        public void OKStoresTheChosenOptionsAndXmlModeKeepsTheHeaderOption()
        {
            Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            bool[] before = Stored();
            try
            {
                bool[] shown;
                Store(new[] { true, false, true, false });
                Assert.Equal(new[] { false, true, false, true }, Run(false, DialogResult.OK, out shown));
                Assert.Equal(new[] { true, false, true, false }, shown);

                Store(new[] { true, false, true, false });
                Assert.Equal(new[] { false, true, false, false }, Run(true, DialogResult.OK, out shown));
            }
            finally
            {
                Store(before);
            }
        }

        /// <summary>
        /// Cancel leaves the stored options as they were.
        /// </summary>
        [Fact]
        public void CancelLeavesTheStoredOptions()
        {
            Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            bool[] before = Stored();
            try
            {
                bool[] shown;
                Store(new[] { true, false, true, false });
                Assert.Equal(new[] { true, false, true, false }, Run(false, DialogResult.Cancel, out shown));
            }
            finally
            {
                Store(before);
            }
        }
    }
}
