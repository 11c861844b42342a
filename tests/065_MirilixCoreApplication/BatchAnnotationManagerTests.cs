using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using Mirilix.Core.Application.Annotations;
using Mirilix.Core.Framework.Support.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.PDF.Core.DocumentModels;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.CoreApplication
{
    // The batch annotation manager (065's BatchAnnotationManagerBase, which 100's BatchAnnotationManager extends):
    // markup changes made between Begin and End are collected per document and reported once, when the
    // outermost End closes the batch's transaction; the document model is told the batch ended.
    public class BatchAnnotationManagerTests : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "batch-" + Guid.NewGuid().ToString("N"));
        private readonly Documents m_oDocuments = new Documents();
        private readonly PDFDocumentsCollection m_oModels;
        private readonly Document m_oDoc;

        public BatchAnnotationManagerTests()
        {
            WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            Directory.CreateDirectory(m_sDir);
            string path = SamplePdf.Write(Path.Combine(m_sDir, "batch.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] /Annots [4 0 R 5 0 R] >>",
                "<< /Type /Annot /Subtype /Square /Rect [100 20 180 80] /Contents (a box) /C [0 0 1] >>",
                "<< /Type /Annot /Subtype /Text /Rect [10 10 30 30] /Contents (a note) /Name /Comment >>",
            });
            m_oModels = new PDFDocumentsCollection(m_oDocuments);
            m_oDoc = m_oDocuments.Open(path, true, out Documents.DocumentOpenResultEnu result);
            Assert.Equal(Documents.DocumentOpenResultEnu.Success, result);
            m_oDoc.Pages[0].Annotations.Load(false);
        }

        public void Dispose()
        {
            Directory.Delete(m_sDir, true);
        }

        [Fact]
        public void Changes_in_a_nested_batch_are_reported_once_when_the_outer_batch_ends()
        {
            var manager = new BatchAnnotationManagerBase(m_oDocuments, m_oModels);
            var ends = new List<(List<AnnEventItem> Items, string Text, bool Cancelled)>();
            IDocumentModel ended = null;
            manager.OnEndBatch += (items, text, silent, cancelled, remote) => ends.Add((new List<AnnEventItem>(items), text, cancelled));
            manager.BatchEnded += (s, e) => ended = e.Document;
            Annotation square = m_oDoc.Pages[0].Annotations[0], note = m_oDoc.Pages[0].Annotations[1];

            manager.Begin(m_oDoc, "Edit Markups");
            manager.Begin(m_oDoc, "Inner");
            square.Contents = "checked";
            square.NotifyAnnotationChanged();
            square.NotifyAnnotationChanged();
            manager.End(m_oDoc);

            Assert.Empty(ends);
            Assert.True(manager.GetQueing(m_oDoc));
            note.NotifyAnnotationChanged();
            manager.End(m_oDoc);

            var end = Assert.Single(ends);
            Assert.False(end.Cancelled);
            Assert.Equal("Edit Markups", end.Text);
            Assert.Equal(new[] { square, note }, end.Items.Select(i => i.Annotation).ToArray());
            Assert.All(end.Items, i => Assert.Equal(AnnEventEnum.Update, i.ItemType));
            Assert.False(manager.AnyQueing);
            Assert.Same(m_oModels.Find(m_oDoc), ended);
            Assert.Equal("checked", square.Contents);
        }

        [Fact]
        public void A_cancelled_batch_reports_its_changes_as_cancelled_and_changes_outside_a_batch_are_not_collected()
        {
            var manager = new BatchAnnotationManagerBase(m_oDocuments, m_oModels);
            var ends = new List<(int Count, bool Cancelled)>();
            manager.OnEndBatch += (items, text, silent, cancelled, remote) => ends.Add((items.Count, cancelled));
            Annotation square = m_oDoc.Pages[0].Annotations[0];

            square.NotifyAnnotationChanged();
            manager.Begin(m_oDoc, "Edit Markups");
            square.NotifyAnnotationChanged();
            manager.Cancel(m_oDoc);

            Assert.Equal(new[] { (1, true) }, ends.ToArray());
            Assert.False(manager.GetQueing(m_oDoc));
        }
    }
}
