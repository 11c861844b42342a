using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Threading.Tasks;
using DradeZa;
using DradeZa.Dependencies;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.Collections;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Revu.Model.Core.ApplicationModel;
using Mirilix.Revu.Model.Core.Events;
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Mirilix.Revu.Model.PDF.Core.DocumentModels;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Revu.ViewModel.Core.Measurements;
using Mirilix.Types.Core.Enums;
using Mirilix.Types.Core.Measurements;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.RevuViewModelCore
{
    // Drawing a viewport on a page: the scale dialog is shown for the new viewport, and when the user names it
    // and presses OK the viewport stands on the page with the scale chosen there.
    [Collection("Default dialog service")]   // ViewModel's default dialog service is process-wide: each class here sets it
    public class CreateViewportJobs : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "viewport066-" + Guid.NewGuid().ToString("N"));

        public CreateViewportJobs()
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
        public async Task A_viewport_confirmed_in_the_scale_dialog_is_created_on_the_page()
        {
            string path = SamplePdf.Write(Path.Combine(m_sDir, "plan.pdf"), new[]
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
            var context = new RevuContextModel(batches, models);
            var selection = new Selection(model);
            context.ActivePresentationContextModel = selection;
            var dialogs = new Dialogs();
            ViewModel.SetDefaultDialogService((IDialogService)dialogs.GetTransparentProxy());

            bool created = await new CreateViewportViewModel(null).Create(new BBRectangleF(10, 10, 80, 50), model.Pages[0], selection, context);

            Assert.True(created);
            var shown = Assert.IsType<ScaleNotSetViewModel>(dialogs.Shown.Single());
            var viewport = Assert.Single(model.Pages[0].Viewports);
            Assert.Equal("Plan A", viewport.Name);
            Assert.Equal(shown.SelectedScale, viewport.XScale);
        }

        // The dialog service: the user types a name into the scale dialog and presses OK.
        private class Dialogs : RealProxy
        {
            public readonly List<object> Shown = new List<object>();

            public Dialogs() : base(typeof(IDialogService)) { }

            public override IMessage Invoke(IMessage pMessage)
            {
                var call = (IMethodCallMessage)pMessage;
                if (call.MethodName != "ShowModalAsync")
                    throw new NotSupportedException(call.MethodName);
                var scaleDialog = (ScaleNotSetViewModel)call.Args[0];
                Shown.Add(scaleDialog);
                scaleDialog.Name = "Plan A";
                return new ReturnMessage(Task.FromResult(Mirilix.Core.Utilities.GUI.BBDialogResult.OK), null, 0, call.LogicalCallContext, call);
            }
        }

        // The document view the viewport is drawn in.
        private class Selection : IDocumentContextModel
        {
            public Selection(IDocumentModel pDocument) { DocumentModel = pDocument; }
            public event PropertyChangedEventHandler PropertyChanged { add { } remove { } }
            public IDocumentModel DocumentModel { get; }
            public IActiveAnnotationsCollection ActiveAnnotations { get; set; } = new ActiveAnnotationsCollection();
            public int ContextId => 1;
            public IPageModel ActivePageModel => DocumentModel.Pages[0];
            public int ActivePageIndex => 0;
            public RangeObservableCollection<int> SelectedPageIndexes { get; } = new RangeObservableCollection<int>();
            public ZoomFitEnu ScaleType { get; set; }
            public Mirilix.Types.Core.Enums.PageLayoutEnum PageLayout { get; set; }
            public float Scale { get; set; }
            public BBPointF Offset { get; set; }
            public IAnnotationModel PrimaryActiveAnnotation { get; set; }
            public void SetActivePageIndex(int newIndex, BBSizeF viewSize, BBSizeF newSize, out bool offsetChanged) { throw new NotSupportedException(); }
            public void SetPagePosition(int index, BBPointF offset) { throw new NotSupportedException(); }
            public void SetOffsetAndScale(BBPointF offset, float scale, ZoomFitEnu scaleType) { throw new NotSupportedException(); }
            public void SyncActiveAnnotations(List<IAnnotationModel> pActiveAnnotations) { ActiveAnnotations.Reset(pActiveAnnotations); }
            public void Dispose() { }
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
