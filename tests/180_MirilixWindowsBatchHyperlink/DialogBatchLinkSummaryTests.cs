extern alias revu100;
using System.Linq;
using System.Windows.Forms;
using Mirilix.Framework.Support.Search;
using revu100::Mirilix.Windows.BatchHyperlink;
using Mirilix.Windows.Support.Search;
using Xunit;

namespace Mirilix.Tests.Part180
{
    public class DialogBatchLinkSummaryTests
    {
        private static BatchSearchSummary Summary()
        {
            var summary = new BatchSearchSummary(HyperlinkBehaviorEnum.OverwriteExisting);
            summary.AddOutbound(@"C:\plans\A-101.pdf");
            summary.AddOutbound(@"C:\plans\A-101.pdf");
            summary.AddOutbound(@"C:\plans\A-102.pdf");
            summary.AddInbound(@"C:\plans\A-102.pdf");
            summary.AddDeleted(@"C:\plans\A-102.pdf", 4);
            summary.Unsearchables.Add(@"C:\plans\scan.pdf (1)");
            return summary;
        }

        private static string Shown(Form pDialog, string pName)
        {
            return pDialog.Controls.Find(pName, true)[0].Text;
        }

        /// <summary>
        /// The batch link's last page, opened on the run's summary: it shows the links created
        /// (outbound only), deleted, the pages skipped and the files not opened, and Finish closes
        /// it with OK.
        /// </summary>
        [Fact]
        public void ShowsTheRunsCountsAndFinishClosesWithOK()
        {
            using (var dialog = new DialogBatchLinkSummary(Summary()))
            {
                string[] shown = null;
                dialog.Shown += (s, e) =>
                {
                    shown = new[] { "labelNumberHyperlinksCreated", "labelNumberHyperlinksDeleted", "labelNumberPagesSkipped", "labelNumberFilesUnopened" }.Select(n => Shown(dialog, n)).ToArray();
                    ((Button)dialog.Controls.Find("buttonFinishAndClose", true)[0]).PerformClick();
                };
                Assert.Equal(DialogResult.OK, dialog.ShowDialog());
                Assert.Equal(new[] { "3", "4", "1", "0" }, shown);
            }
        }

        /// <summary>
        /// Details opens the summary's report (RTF) in a text box: each file with its counts.
        /// </summary>
        [Fact]
        public void DetailsShowsTheReportOfEachFile()
        {
            using (var dialog = new DialogBatchLinkSummary(Summary()))
            {
                string report = null;
                var closer = new Timer { Interval = 100 };
                closer.Tick += (t, a) =>
                {
                    Form shownReport = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "DialogRichTextBox" && f.Visible);
                    if (shownReport != null)
                    {
                        closer.Stop();
                        report = shownReport.Controls.Find("richTextBox", true)[0].Text;
                        shownReport.Close();
                    }
                };
                dialog.Shown += (s, e) =>
                {
                    closer.Start();
                    ((Button)dialog.Controls.Find("buttonDetails", true)[0]).PerformClick();
                    dialog.Close();
                };
                dialog.ShowDialog();
                Assert.Contains(@"C:\plans\A-101.pdf", report);
                Assert.Contains(@"C:\plans\A-102.pdf", report);
                Assert.Contains(@"C:\plans\scan.pdf (1)", report);
            }
        }
    }
}
