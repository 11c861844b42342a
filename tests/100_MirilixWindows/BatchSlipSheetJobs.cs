extern alias revu100;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DradeZa;
using DradeZa.Actions;
using DradeZa.Annotations;
using Mirilix.Tests.Framework;
using Mirilix.Types.Core.Enums;
using revu100::Mirilix.Windows.Dialogs.BatchMatch;
using revu100::Mirilix.Windows.Dialogs.PagesManagement;
using revu100::Mirilix.Windows.Dialogs.SlipSheet;
using Xunit;

namespace Mirilix.Tests.Part100
{
    // The batch slip sheet (Document.BatchSlipsheetPages, behind the licence check): step one's OK
    // matches the current and the revised files' pages in the manager, step two's OK replaces the
    // matched pages through the SlipSheetManager and saves the current files.
    [Collection("Redline.Core")]
    public class BatchSlipSheetJobs : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "t100-slipsheet-" + Guid.NewGuid().ToString("N"));
        private readonly SynchronizationContext m_oContext = SynchronizationContext.Current;
        private readonly RedlineContainer m_oHost;

        public BatchSlipSheetJobs()
        {
            m_oHost = RedlineContainer.Host;
            Directory.CreateDirectory(m_sDir);
        }

        public void Dispose()
        {
            SynchronizationContext.SetSynchronizationContext(m_oContext);
            m_oHost.Unload();
            Directory.Delete(m_sDir, true);
        }

        private const string Font = "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>";

        private static string Text(string pText)
        {
            string content = "BT /F1 24 Tf 50 150 Td (" + pText + ") Tj ET";
            return "<< /Length " + content.Length + " >>\nstream\n" + content + "\nendstream";
        }

        // The revised file's sheet A2 (NEW TWO) replaces the current set's page A2 through both steps,
        // markups copied; gives back the saved set.
        private Document ReplaceSheetA2(string pCurrent)
        {
            string revised = SamplePdf.Write(Path.Combine(m_sDir, "rev.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R /PageLabels << /Nums [0 << /P (A2) >>] >> >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 400 300] /Resources << /Font << /F1 4 0 R >> >> /Contents 5 0 R >>",
                Font,
                Text("NEW TWO"),
            });

            // The file lists open their files into temporary documents.
            var files = new Documents((DradeZa.Util.GlobalPDFRes)null);
            Document set = files.Open(pCurrent, true, out Documents.DocumentOpenResultEnu result);
            Assert.Equal(Documents.DocumentOpenResultEnu.Success, result);
            Document rev = files.Open(revised, true, out result);
            Assert.Equal(Documents.DocumentOpenResultEnu.Success, result);

            // As in the program's window, the progress loop pumps the calls the work hands to this thread.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            var manager = new BatchMatchManager(BatchOperationEnu.SlipSheet, null, null, null, false);
            manager.InitBatchMatchManager(new List<IPageRangeDocItem> { new PageRangeDocItemWPF(set, RangeGroups.Default) },
                new List<IPageRangeDocItem> { new PageRangeDocItemWPF(rev, RangeGroups.Default) }, BatchMatchTypeEnu.PageLabel);
            // Step one's OK matches the pages in the manager under its progress dialog.
            Assert.True((bool)Internals.Call(manager, "ManageProgress"));
            Assert.Equal(1, Assert.Single(manager.PageMatchList).CurrentRevPageItem.PageIndex);

            var stepTwo = new BatchSlipSheetStepTwoViewModel(manager, BatchMatchTypeEnu.PageLabel, false, null)
            {
                SlipSheetMode = BatchSlipSheetModeEnu.ReplaceCurrentRevisions,
                CopyMarkups = true,
                UnflattenBeforeCopy = false,
                FlattenAfterCopy = false,
            };
            // Step two's OK (OnOkExecute) first hands the pairs back through CommitPageChangesToManager,
            // whose checkout of the matched files reads the started program's Studio view model and
            // Revu.Application's comparison settings; what it runs after that is run here.
            Assert.True((bool)Internals.Call(stepTwo, "DerivedPrepareDMSDocs"));
            Assert.True((bool)Internals.Call(stepTwo, "DoBatchOperation"));

            Assert.True(manager.PageMatchList[0].ProcessSucceeded, manager.PageMatchList[0].ProcessFailErrorString);
            return new Documents().Open(pCurrent, true, out result);
        }

        /// <summary>
        /// The revised sheet labelled A2 replaces the current set's page A2 (a drawing without
        /// text), matched by page label, with its markups kept: the saved set's page A2 has the new
        /// sheet's content under the old markup; page A1 stays.
        /// </summary>
        [Fact]
        public void ARevisedSheetReplacesItsPageByLabelAndKeepsTheMarkups()
        {
            string current = SamplePdf.Write(Path.Combine(m_sDir, "set.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R /PageLabels << /Nums [0 << /P (A1) >> 1 << /P (A2) >>] >> >>",
                "<< /Type /Pages /Kids [3 0 R 4 0 R] /Count 2 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 400 300] /Resources << /Font << /F1 5 0 R >> >> /Contents 6 0 R >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 400 300] /Contents 7 0 R /Annots [8 0 R] >>",
                Font,
                Text("SHEET ONE"),
                "<< /Length 20 >>\nstream\n50 150 m 350 150 l S\nendstream",
                "<< /Type /Annot /Subtype /Square /Rect [40 140 220 180] /NM (check-1) /Contents (check the door) >>",
            });
            Document saved = ReplaceSheetA2(current);
            Assert.Equal(2, saved.Pages.Count);
            Assert.Equal(new[] { "A1", "A2" }, saved.Pages.Select(p => p.PageLabel(false)));
            string streams = SavedPdf.Streams(current);
            Assert.Contains("(SHEET ONE)", streams);
            Assert.Contains("(NEW TWO)", streams);
            Assert.DoesNotContain("350 150 l", streams);
            saved.Pages[1].Annotations.Load(false, true);
            Annotation markup = Assert.Single(saved.Pages[1].Annotations.Cast<Annotation>());
            Assert.Equal("check the door", markup.Contents);
        }

        /// <summary>
        /// A current set whose bookmarks A1 and A2 go to its pages A1 and A2: the revised sheet A2
        /// (the revised file's first page) replaces page A2, and the saved set's bookmark A1 still
        /// goes to page A1 while A2 goes to the new page A2.
        /// </summary>
        [Fact]
        public void ReplacingAPageRedirectsOnlyTheBookmarksOfThatPage()
        {
            string current = SamplePdf.Write(Path.Combine(m_sDir, "set.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R /Outlines 8 0 R /PageLabels << /Nums [0 << /P (A1) >> 1 << /P (A2) >>] >> >>",
                "<< /Type /Pages /Kids [3 0 R 4 0 R] /Count 2 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 400 300] /Resources << /Font << /F1 5 0 R >> >> /Contents 6 0 R >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 400 300] /Resources << /Font << /F1 5 0 R >> >> /Contents 7 0 R >>",
                Font,
                Text("SHEET ONE"),
                Text("OLD TWO"),
                "<< /Type /Outlines /First 9 0 R /Last 10 0 R /Count 2 >>",
                "<< /Title (A1) /Parent 8 0 R /Next 10 0 R /A << /S /GoTo /D [3 0 R /Fit] >> >>",
                "<< /Title (A2) /Parent 8 0 R /Prev 9 0 R /A << /S /GoTo /D [4 0 R /Fit] >> >>",
            });
            Document saved = ReplaceSheetA2(current);
            Assert.Equal("A1", saved.DocCatalog.Outline.First.Title);
            Assert.Equal(0, Assert.IsType<ActionGoTo>(saved.DocCatalog.Outline.First.Action).Destination.Page.Index);
            Assert.Equal("A2", saved.DocCatalog.Outline.Last.Title);
            Assert.Equal(1, Assert.IsType<ActionGoTo>(saved.DocCatalog.Outline.Last.Action).Destination.Page.Index);
        }
    }
}
