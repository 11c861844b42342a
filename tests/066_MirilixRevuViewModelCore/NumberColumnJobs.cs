using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using DradeZa;
using DradeZa.Dependencies;
using Mirilix.Revu.Model.Core.ApplicationModel;
using Mirilix.Revu.Model.Core.CustomColumns;
using Mirilix.Revu.Model.Core.Events;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.PDF.Core.DocumentModels;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Revu.ViewModel.Core.MarkupColumns;
using Mirilix.Revu.ViewModel.Core.MarkupColumns.CustomColumns;
using Mirilix.Types.Core.Interfaces;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.RevuViewModelCore
{
    // The custom columns dialog: Add opens the add-column dialog, the user fills its number page (currency format,
    // three places, a default) and presses OK, and OK on the custom columns dialog puts the column into the document.
    [Collection("Default dialog service")]   // ViewModel's default dialog service is process-wide: each class here sets it
    public class NumberColumnJobs : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "number066-" + Guid.NewGuid().ToString("N"));

        public NumberColumnJobs()
        {
            WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            Directory.CreateDirectory(m_sDir);
        }

        public void Dispose()
        {
            ViewModel.SetDefaultDialogService(null);
            Directory.Delete(m_sDir, true);
        }

        [Fact]
        public void A_number_column_made_in_the_add_dialog_is_saved_to_the_document_with_its_format()
        {
            string path = SamplePdf.Write(Path.Combine(m_sDir, "costs.pdf"), new[]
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
            ViewModel.SetDefaultDialogService((IDialogService)new Dialogs().GetTransparentProxy());
            var columns = new ColumnListModel(new ColumnListItem2[0], new IColumnItem[0], model);
            var manage = new ManageCustomColumnsViewModel(columns, new ColumnFormulaTermData[0], model, null, batches, null);

            manage.AddCommand.Execute(null);
            manage.OkCommand.Execute(null);

            var stored = Assert.IsType<CustomColumnNumber>(model.CustomColumns.Single());
            Assert.Equal("Cost", stored.Name);
            Assert.Equal(ACustomColumnNumeric.NumberFormat.Currency, stored.Format);
            Assert.Equal(ACustomColumnNumeric.Currency.Euro, stored.SelectedCurrency);
            Assert.Equal(3, stored.Precision);
            Assert.True(stored.HasDefault);
            Assert.Equal(2.5f, stored.DefaultValue);
            Assert.Equal(1, doc.DocCatalog.BSIColumns.Count);
        }

        [Fact]
        public void Rebuilding_the_column_list_from_the_document_lists_each_custom_column_once()
        {
            string path = SamplePdf.Write(Path.Combine(m_sDir, "rebuild.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] >>",
            });
            var documents = new Documents();
            var models = new PDFDocumentsCollection(documents);
            var batches = new Batches();
            models.InitializeServices(batches, new RefreshViewDispatcher(batches));
            IDocumentModel model = models.Find(documents.Open(path, true, out Documents.DocumentOpenResultEnu result));
            ViewModel.SetDefaultDialogService((IDialogService)new Dialogs().GetTransparentProxy());
            var columns = new ColumnListModel(new ColumnListItem2[0], new IColumnItem[0], model);
            var manage = new ManageCustomColumnsViewModel(columns, new ColumnFormulaTermData[0], model, null, batches, null);
            manage.AddCommand.Execute(null);
            manage.OkCommand.Execute(null);

            columns.RebuildCustomColumnsFromSource();

            Assert.Equal(new[] { "Cost" }, columns.Where(c => !c.BuiltIn).Select(c => c.Text).ToArray());
        }

        // The dialog service: in the add-column dialog the user names the column, picks the number page, sets it and presses OK.
        private class Dialogs : RealProxy
        {
            public Dialogs() : base(typeof(IDialogService)) { }

            public override IMessage Invoke(IMessage pMessage)
            {
                var call = (IMethodCallMessage)pMessage;
                if (call.MethodName != "ShowModal")
                    throw new NotSupportedException(call.MethodName);
                var dialog = (AddModifyCustomColumnViewModel)call.Args[0];
                var page = dialog.TypeViewModels.OfType<CreateCustomColumnNumberViewModel>().Single();
                dialog.Name = "Cost";
                dialog.SelectedTypeViewModel = page;
                page.NumericViewModel.Format = ACustomColumnNumeric.NumberFormat.Currency;
                page.NumericViewModel.DecimalPlaces = 3;
                page.HasDefault = true;
                page.DefaultFieldVM.Value = 2.5f;
                dialog.OkCommand.Execute(null);
                return new ReturnMessage(dialog.Result, null, 0, call.LogicalCallContext, call);
            }
        }

        private class Batches : IBatchDataManager
        {
            private readonly HashSet<IDocumentModel> _open = new HashSet<IDocumentModel>();
            public event EventHandler<BatchEndedEventArgs> BatchEnded;
            public void Begin(IDocumentModel pDoc, string pTransactionText) { _open.Add(pDoc); }
            public void End(IDocumentModel pDoc) { _open.Remove(pDoc); BatchEnded?.Invoke(this, new BatchEndedEventArgs(pDoc)); }
            public void Cancel(IDocumentModel pDoc) { _open.Remove(pDoc); }
            public bool IsInBatch(IDocumentModel pDoc) => _open.Contains(pDoc);
            public void EndAndForceCanvasRefresh(IDocumentModel pDoc) => End(pDoc);
        }
    }
}
