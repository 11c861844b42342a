using System.Linq;
using System.Windows.Forms;
using DradeZa;
using Mirilix.Framework.Dialogs;
using Mirilix.Redline.Dialogs.PagesManagement;
using Mirilix.Tests.Framework;
using Xunit;

namespace Mirilix.Tests.Redline
{
    using Redline = Mirilix.Framework.Redline;

    // The older program's compare report options (040 Mirilix.Redline.Dialogs.PagesManagement): the dialog
    // opens on the report settings it is given, and OK stores the settings the user leaves in it in the
    // preferences; a title that cannot be a file name is refused while the report is saved automatically.
    [Collection("Redline.Core")]
    public class CompareReportPDFJobs
    {
        private static T Find<T>(Control pDialog, string pName) where T : Control
        {
            return (T)pDialog.Controls.Find(pName, true).Single();
        }

        private static DialogCompareReportPDF Open(bool pAutoSave, string pTitle)
        {
            // A4 (index 4), landscape, hyperlinks, no time stamp, date stamp, overwrite
            return new DialogCompareReportPDF(Redline.Core, 4, true, true, false, true, pAutoSave, true, pTitle);
        }

        [Fact]
        public void OkStoresTheReportSettingsLeftInTheDialog()
        {
            Assert.NotNull(RedlineContainer.Host);
            APreferences keg = APreferences.Keg;
            int size = keg.CompareReportPageSize;
            bool landscape = keg.CompareReportOrientation, dates = keg.CompareReportCreateDatestamps, times = keg.CompareReportCreateTimestamps;
            string title = keg.CompareReportTitle;
            try
            {
                using (DialogCompareReportPDF dialog = Open(true, "Compare"))
                {
                    Assert.Equal("A4", Find<ComboBox>(dialog, "comboBoxPageSize").Text);
                    Assert.True(Find<RadioButton>(dialog, "radioButtonLandscape").Checked);
                    Assert.True(Find<CheckBox>(dialog, "checkBoxOverwriteOldBatchReport").Enabled);

                    dialog.Shown += (s, e) =>
                    {
                        Find<ComboBox>(dialog, "comboBoxPageSize").SelectedIndex = 5;
                        Find<RadioButton>(dialog, "radioButtonPortrait").Checked = true;
                        Find<CheckBox>(dialog, "checkBoxTimeStamp").Checked = true;
                        Find<CheckBox>(dialog, "checkBoxDateStamp").Checked = false;
                        Find<TextBox>(dialog, "textBoxTitle").Text = "Level 1 revisions";
                        Find<Button>(dialog, "buttonOK").PerformClick();
                    };
                    Assert.Equal(DialogResult.OK, dialog.ShowDialog());
                }
                Assert.Equal(5, keg.CompareReportPageSize);
                Assert.False(keg.CompareReportOrientation);
                Assert.True(keg.CompareReportCreateTimestamps);
                Assert.False(keg.CompareReportCreateDatestamps);
                Assert.Equal("Level 1 revisions", keg.CompareReportTitle);
            }
            finally
            {
                keg.CompareReportPageSize = size;
                keg.CompareReportOrientation = landscape;
                keg.CompareReportCreateDatestamps = dates;
                keg.CompareReportCreateTimestamps = times;
                keg.CompareReportTitle = title;
            }
        }

        /// <summary>
        /// With the report saved automatically, a title holding a character no file name may hold is
        /// refused with a message and the dialog stays open; without saving, the same title is taken.
        /// </summary>
        [Fact]
        public void ATitleThatCannotBeAFileNameIsRefusedOnlyWhenTheReportIsSaved()
        {
            Assert.NotNull(RedlineContainer.Host);
            APreferences keg = APreferences.Keg;
            string title = keg.CompareReportTitle;
            bool autoSave = keg.CompareReportAutoSave;
            try
            {
                keg.CompareReportTitle = "before";
                using (DialogCompareReportPDF dialog = Open(true, "Level 1/2"))
                {
                    bool messageShown = false, stayedOpen = false;
                    dialog.Shown += (s, e) =>
                    {
                        Timer closer = new Timer { Interval = 100 };
                        int ticks = 0;
                        closer.Tick += (t, a) =>
                        {
                            DialogMessage message = Application.OpenForms.OfType<DialogMessage>().LastOrDefault(m => m.Visible);
                            if (message == null && ++ticks < 50)
                                return;
                            closer.Stop();
                            messageShown = message != null;
                            message?.Close();
                        };
                        closer.Start();
                        Find<Button>(dialog, "buttonOK").PerformClick();
                        stayedOpen = dialog.DialogResult == DialogResult.None;
                        Find<Button>(dialog, "buttonCancel").PerformClick();
                    };
                    Assert.Equal(DialogResult.Cancel, dialog.ShowDialog());
                    Assert.True(messageShown);
                    Assert.True(stayedOpen);
                }
                Assert.Equal("before", keg.CompareReportTitle);

                using (DialogCompareReportPDF dialog = Open(false, "Level 1/2"))
                {
                    dialog.Shown += (s, e) => Find<Button>(dialog, "buttonOK").PerformClick();
                    Assert.Equal(DialogResult.OK, dialog.ShowDialog());
                }
                Assert.Equal("Level 1/2", keg.CompareReportTitle);
            }
            finally
            {
                keg.CompareReportTitle = title;
                keg.CompareReportAutoSave = autoSave;
            }
        }
    }
}
