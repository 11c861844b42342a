using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.Collections;
using Mirilix.Revu.Model.Core.ApplicationModel;
using Mirilix.Revu.Model.Core.Events;
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Mirilix.Revu.Model.PDF.Core.DocumentModels;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Toolbars;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.RevuViewModelCore
{
    // A rectangle selected in the active document: the toolbar factory gives it the rectangle toolbar, and the
    // line colour picker of that toolbar, used as the program's control factory binds it, changes the rectangle.
    public class ToolbarFactoryJobs : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "factory066-" + Guid.NewGuid().ToString("N"));

        public ToolbarFactoryJobs()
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
        public void The_factory_toolbar_of_a_selected_rectangle_changes_its_line_colour()
        {
            string path = SamplePdf.Write(Path.Combine(m_sDir, "rectangle.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] /Annots [4 0 R] >>",
                "<< /Type /Annot /Subtype /Square /Rect [10 10 90 50] /C [1 0 0] >>",
            });
            var documents = new Documents();
            var models = new PDFDocumentsCollection(documents);
            var batches = new Batches();
            models.InitializeServices(batches, new RefreshViewDispatcher(batches));
            Document doc = documents.Open(path, true, out Documents.DocumentOpenResultEnu result);
            Assert.Equal(Documents.DocumentOpenResultEnu.Success, result);
            doc.Pages[0].Annotations.Load(false);
            IDocumentModel model = models.Find(doc);
            var rectangle = model.Pages[0].Annotations.Single();
            var context = new RevuContextModel(batches, models);
            var view = new Selection(model);
            context.ActivePresentationContextModel = view;
            view.SyncActiveAnnotations(new List<IAnnotationModel> { rectangle });

            var factory = new DynamicPropertiesToolbarFactory(null, null, context, null, batches, null);
            var toolbar = Assert.IsType<SquareAnnotationDynamicPropertiesToolbar>(factory.Create(view.ActiveAnnotations.AnnotationsWithGroups));

            var picker = toolbar.Components.OfType<CompositeLineStyleDynamicPropertiesToolbarComponent>().Single()
                .Components.OfType<ColorPickerDynamicPropertiesToolbarComponent>().Single();
            var blue = BBColor.FromArgb(0, 0, 255);
            picker.TransactionManager.Begin("Line Color");
            picker.SourceObject.GetType().GetProperty(picker.BindingPath).SetValue(picker.SourceObject, blue);
            picker.TransactionManager.End();

            Assert.Equal(blue, ((IAnnotationSquareModel)rectangle).LineColor);
            Assert.Equal(blue, ((AnnotationSquare)doc.Pages[0].Annotations[0]).Color);
            Assert.Equal(new[] { "begin", "end" }, batches.Log);
        }

        // The document view the rectangle is selected in.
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
