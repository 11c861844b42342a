extern alias revu100;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DradeZa;
using DradeZa.Dependencies;
using DradeZa.Util.Report;
using Mirilix.Core.Application.MarkupList;
using Mirilix.Windows;
using Mirilix.Windows.PDF.Dependencies;
using Mirilix.Windows.Utilities.Dependencies;
using revu100::Mirilix.Windows;
using revu100::Mirilix.Windows.Tabs.Markup.Summary;
using Xunit;

namespace Mirilix.Tests.Part100
{
    // The markups list's CSV summary (100's CSVSummarizer over 065's MarkupListDataModel): each sort group's
    // totals row, then its markups' rows, written to a file as the summary dialog drives it.
    public class MarkupSummaryCsvTests : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "t100-summary-" + Guid.NewGuid().ToString("N"));

        public MarkupSummaryCsvTests()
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

        private MarkupListDataModel LoadModel()
        {
            string path = SamplePdf.Write(Path.Combine(m_sDir, "markups.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] /Annots [4 0 R 5 0 R] >>",
                "<< /Type /Annot /Subtype /Square /Rect [10 10 60 40] /Subj (Panel) /T (Ann) /Contents (Check\r\nwiring) /C [1 0 0] >>",
                "<< /Type /Annot /Subtype /Square /Rect [80 10 120 40] /Subj (Panel) /T (Bob) /Contents (Fixed) /C [1 0 0] >>",
            });
            Document doc = new Documents().Open(path, true, out Documents.DocumentOpenResultEnu result);
            Assert.Equal(Documents.DocumentOpenResultEnu.Success, result);
            var model = new MarkupListDataModel();
            model.RebuildMarkupList(doc, null, false, true, true, false);
            return model;
        }

        private static void Summarize(ASummarizer summarizer, MarkupListDataModel model)
        {
            Assert.True(summarizer.Begin(model));
            foreach (MarkupListItem header in model.Items.Where(i => i.IsSortHeader).ToList())
                summarizer.ProcessTree(model, header, model.Items.Where(i => i.SortHeaderNode == header && i.Level == 1).ToList());
        }

        /// <summary>
        /// A sort group (two "Panel" squares) gives a totals row (its count and summed measurement),
        /// then one row per markup under the column headers; a line break in a comment becomes a
        /// space, the file starts with the UTF-8 preamble, and each markup row is one progress step.
        /// </summary>
        [Fact]
        public void GroupTotalsThenMarkupRowsAreWrittenUnderTheColumnHeaders()
        {
            MarkupListDataModel model = LoadModel();
            var tracker = new Tracker();
            var csv = new CSVSummarizer(tracker, Path.Combine(m_sDir, "summary.csv"), new List<int> { 0 }, new Messages());

            Summarize(csv, model);
            Assert.True(csv.End());

            byte[] bytes = File.ReadAllBytes(csv.FileName);
            Assert.Equal(new byte[] { 0xEF, 0xBB, 0xBF }, bytes.Take(3).ToArray());
            string[] lines = File.ReadAllLines(csv.FileName).Where(l => l.Length > 0).ToArray();
            string sep = Application.CurrentCulture.TextInfo.ListSeparator;
            Assert.Equal(4, lines.Length);
            Assert.StartsWith("Subject" + sep, lines[0]);
            Assert.StartsWith("Panel (2)" + sep, lines[1]);
            Assert.Contains("2 Count noun", lines[1]);
            Assert.Contains(sep + "Ann" + sep, lines[2]);
            Assert.Contains("Check  wiring", lines[2]);
            Assert.Contains(sep + "Bob" + sep, lines[3]);
            Assert.Equal(2, tracker.Steps);
        }

        /// <summary>
        /// The totals-only layout writes the group's row and none of its markups.
        /// </summary>
        [Fact]
        public void TotalsOnlyWritesNoMarkupRows()
        {
            MarkupListDataModel model = LoadModel();
            var tracker = new Tracker();
            var csv = new CSVSummarizer(tracker, Path.Combine(m_sDir, "totals.csv"), new List<int> { 0 }, new Messages()) { IncludeTotalsStyle = IncludeTotals.Totals };

            Summarize(csv, model);
            Assert.True(csv.End());

            string[] lines = File.ReadAllLines(csv.FileName).Where(l => l.Length > 0).ToArray();
            Assert.Equal(2, lines.Length);
            Assert.StartsWith("Panel (2)", lines[1]);
            Assert.Equal(0, tracker.Steps);
        }

        /// <summary>
        /// With ID columns asked for, the totals-only layout leaves them out of the header and of
        /// the totals rows alike, so each total stays under its own header.
        /// </summary>
        [Fact]
        public void TotalsOnlyWithIDColumnsKeepsTheTotalsUnderTheHeaders()
        {
            MarkupListDataModel model = LoadModel();
            var csv = new CSVSummarizer(new Tracker(), Path.Combine(m_sDir, "totals-ids.csv"), new List<int> { 0 }, new Messages()) { IncludeTotalsStyle = IncludeTotals.Totals, IncludeIDColumns = true };

            Summarize(csv, model);
            Assert.True(csv.End());

            string[] lines = File.ReadAllLines(csv.FileName).Where(l => l.Length > 0).ToArray();
            string sep = Application.CurrentCulture.TextInfo.ListSeparator;
            Assert.Equal(2, lines.Length);
            Assert.StartsWith("Subject" + sep, lines[0]);
            Assert.StartsWith("Panel (2)" + sep, lines[1]);
        }

        /// <summary>
        /// An existing file is not overwritten: the summary takes the next numbered name.
        /// </summary>
        [Fact]
        public void AnExistingFileGivesTheNextNumberedName()
        {
            File.WriteAllText(Path.Combine(m_sDir, "summary.csv"), "old");
            var csv = new CSVSummarizer(new Tracker(), Path.Combine(m_sDir, "summary.csv"), new List<int> { 0 }, new Messages());

            Summarize(csv, LoadModel());
            Assert.True(csv.End());

            Assert.Equal(Path.Combine(m_sDir, "summary2.csv"), csv.FileName);
            Assert.Equal("old", File.ReadAllText(Path.Combine(m_sDir, "summary.csv")));
        }

        /// <summary>
        /// A file that cannot be written fails the summary with the file-in-use message, naming the
        /// file without its folder.
        /// </summary>
        [Fact]
        public void AnUnwritableFileReportsTheFileInUse()
        {
            string blocked = Path.Combine(m_sDir, "blocked.csv");
            Directory.CreateDirectory(blocked);
            var messages = new Messages();
            var csv = new CSVSummarizer(new Tracker(), blocked, new List<int> { 0 }, messages) { UniqueFileName = false };

            Summarize(csv, LoadModel());

            Assert.False(csv.End());
            string error = Assert.Single(messages.Errors);
            Assert.Contains("blocked.csv", error);
            Assert.DoesNotContain(m_sDir, error);
        }

        private class Tracker : IReportTracker
        {
            public int Steps;
            public bool Canceled => false;
            public void UpdateProgress() { Steps++; }
            public void ResetProgress(float pFactor) { }
            public void SetProgressText(string pText) { }
        }

        private class Messages : IShowMessage
        {
            public readonly List<string> Errors = new List<string>();
            public void DoErrorMessage(string pMsg) { Errors.Add(pMsg); }
            public void DoErrorMessage(string pMsg, IWin32Window pParentWindow) { Errors.Add(pMsg); }
            public void DoErrorMessage(string pMsg, string pHelpURL) { Errors.Add(pMsg); }
            public void DoWarningMessage(string pMsg) { }
            public void DoWarningMessage(string pMsg, string pHelpURL) { }
            public void DoMessage(string pMsg) { }
        }
    }
}
