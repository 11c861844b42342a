using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DradeZa;
using DradeZa.Dependencies;
using Mirilix.Revu.Model.Core.ApplicationModel;
using Mirilix.Revu.Model.Core.CustomColumns;
using Mirilix.Revu.Model.Core.Events;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.PDF.Core.DocumentModels;
using Mirilix.Revu.ViewModel.Core.MarkupColumns.CustomColumns;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.RevuViewModelCore
{
    // The custom column dialog's checkmark page: the column it makes, added to a document's custom columns,
    // reaches the engine's column catalog with its default, in one batch, and reads back the same.
    public class CheckmarkColumnJobs : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "column066-" + Guid.NewGuid().ToString("N"));

        public CheckmarkColumnJobs()
        {
            WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            Directory.CreateDirectory(m_sDir);
        }

        public void Dispose()
        {
            Directory.Delete(m_sDir, true);
        }

        [Fact]
        public void A_checkmark_column_made_on_the_dialog_page_is_added_to_the_document()
        {
            string path = SamplePdf.Write(Path.Combine(m_sDir, "columns.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] >>",
            });
            var documents = new Documents();
            var models = new PDFDocumentsCollection(documents);
            var batches = new Batches();
            models.InitializeServices(batches, new RefreshViewDispatcher(batches));
            Document doc = documents.Open(path, true, out Documents.DocumentOpenResultEnu result);
            Assert.Equal(Documents.DocumentOpenResultEnu.Success, result);
            IDocumentModel model = models.Find(doc);

            var page = new CreateCustomColumnCheckmarkViewModel();
            Assert.Equal(CustomColumnCheckmark.CheckmarkValue.Checked, page.DefaultValue);
            page.DefaultValue = CustomColumnCheckmark.CheckmarkValue.Unchecked;
            var column = page.CreateCustomColumn("Done", 0, ColumnLoadStatus.Added);

            ((PDFCustomColumnsCollection)model.CustomColumns).UpdateColumns(batches, new List<ICustomColumn> { column }, new List<ICustomColumn>());

            Assert.Equal(new[] { "begin", "end" }, batches.Log);
            var stored = Assert.IsType<CustomColumnCheckmark>(model.CustomColumns.Single());
            Assert.Equal("Done", stored.Name);
            Assert.Equal(CustomColumnCheckmark.CheckmarkValue.Unchecked, stored.DefaultValue);
            Assert.Equal(1, doc.DocCatalog.BSIColumns.Count);
        }

        private class Batches : IBatchDataManager
        {
            public readonly List<string> Log = new List<string>();
            private readonly HashSet<IDocumentModel> _open = new HashSet<IDocumentModel>();
            public event EventHandler<BatchEndedEventArgs> BatchEnded;
            public void Begin(IDocumentModel pDoc, string pTransactionText) { Log.Add("begin"); _open.Add(pDoc); }
            public void End(IDocumentModel pDoc) { Log.Add("end"); _open.Remove(pDoc); BatchEnded?.Invoke(this, new BatchEndedEventArgs(pDoc)); }
            public void Cancel(IDocumentModel pDoc) { Log.Add("cancel"); _open.Remove(pDoc); }
            public bool IsInBatch(IDocumentModel pDoc) => _open.Contains(pDoc);
            public void EndAndForceCanvasRefresh(IDocumentModel pDoc) => End(pDoc);
        }
    }
}
