using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using Mirilix.Redline.DockTabs.Markup.Summary;
using Mirilix.Utilities.GUI.TreeListView;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.Redline
{
    // The older main program's markup summary (040 Mirilix.Redline): the markup list (a TLView whose nodes carry
    // the document's markups, replies as child nodes) written to a CSV file, as its summary dialog (waiting) drives it.
    public class MarkupSummaryJobs : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "summary-" + Guid.NewGuid().ToString("N"));

        public MarkupSummaryJobs()
        {
            WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            Directory.CreateDirectory(m_sDir);
        }

        public void Dispose()
        {
            Directory.Delete(m_sDir, true);
        }

        private static TLNode Node(Annotation pAnnot, params string[] pCells)
        {
            TLNode node = new TLNode { Tag = pAnnot };
            foreach (string cell in pCells) node.AddSubItem(new TLSubItemTextbox(cell, false));
            return node;
        }

        [Fact]
        public void TheMarkupListIsWrittenToCsvWithRepliesUnderTheirParent()
        {
            // a square markup and a note that replies to it
            string pdf = SamplePdf.Write(Path.Combine(m_sDir, "markups.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] /Annots [4 0 R 5 0 R] >>",
                "<< /Type /Annot /Subtype /Square /Rect [100 20 180 80] /NM (SQ1) /Contents (first) >>",
                "<< /Type /Annot /Subtype /Text /Rect [10 10 30 30] /NM (RE1) /IRT 4 0 R /Contents (reply) >>",
            });
            Document doc = new Documents().Open(pdf, true, out Documents.DocumentOpenResultEnu result);
            Assert.Equal(Documents.DocumentOpenResultEnu.Success, result);
            Page page = doc.Pages[0];
            page.Annotations.Load(false, true);
            Annotation square = page.Annotations[0], reply = page.Annotations[1];

            TLView view = new TLView { GroupStyle = TLView.GroupStyleEnum.Auto };
            view.AddColumn(new TLColumn("Subject", 80, true, true));
            view.AddColumn(new TLColumn("Comments", 80, false, true));
            TLNode parent = Node(square, "Square", "say \"hi\"");
            parent.AddChild(Node(reply, "Note", "ok"));
            view.AddAutoNode(parent);

            string csv = Path.Combine(m_sDir, "summary.csv");
            CSVSummarizer summarizer = new CSVSummarizer(csv, new List<int> { 0 }) { ExcludeHiddenColumns = true };
            summarizer.Begin(view);
            summarizer.ProcessTree(view, null, view.AutoNodes);
            summarizer.End();

            // quoted fields, quotes doubled, CRLF rows; the hidden Comments column is left out; the reply names its parent
            Assert.Equal("\"ID\",\"Parent\",\"Subject\"\r\n\"SQ1\",\"\",\"Square\"\r\n\"RE1\",\"SQ1\",\"Note\"\r\n",
                Encoding.ASCII.GetString(File.ReadAllBytes(csv)));

            // with hidden columns kept, the cell text's quotes are doubled
            summarizer = new CSVSummarizer(csv, new List<int> { 0 }) { IncludeColumnHeaders = false };
            summarizer.Begin(view);
            summarizer.ProcessTree(view, null, new List<TLNode> { parent });
            summarizer.End();
            Assert.StartsWith("\"SQ1\",\"\",\"Square\",\"say \"\"hi\"\"\"\r\n", Encoding.ASCII.GetString(File.ReadAllBytes(csv)));
        }
    }
}
