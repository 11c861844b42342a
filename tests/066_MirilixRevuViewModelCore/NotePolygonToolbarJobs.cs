using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using Mirilix.Revu.Model.Core.ApplicationModel;
using Mirilix.Revu.Model.Core.Enums.Annotations;
using Mirilix.Revu.Model.Core.Events;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Mirilix.Revu.Model.PDF.Core.DocumentModels;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Toolbars;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.RevuViewModelCore
{
    // The properties toolbars of one selected note and one selected polygon: their controls, bound to the opened
    // markup and enabled by its IsEditable, change the markup in one undo step.
    public class NotePolygonToolbarJobs : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "notepoly066-" + Guid.NewGuid().ToString("N"));
        private readonly Batches _batches = new Batches();

        public NotePolygonToolbarJobs()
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
        public void The_note_toolbar_icon_picker_changes_the_note_icon()
        {
            Document doc = Open("note.pdf", "<< /Type /Annot /Subtype /Text /Rect [10 10 30 30] /Name /Comment /C [1 1 0] >>", out IDocumentModel model);
            var note = Assert.IsAssignableFrom<IAnnotationNoteModel>(model.Pages[0].Annotations.Single());
            Assert.Equal(NoteIconEnum.Comment, note.Icon);

            var toolbar = new NoteAnnotationDynamicPropertiesToolbar(note, model, model.TransactionManager, false, true);
            var icon = toolbar.Components.OfType<NoteIconDynamicPropertiesToolbarComponent>().Single();
            Assert.Same(note, icon.SourceObject);
            Assert.Equal(nameof(BaseAnnotationDynamicPropertiesToolbarComponent.IsEditable), icon.CanEditPath);
            Assert.True((bool)note.GetType().GetProperty(icon.CanEditPath).GetValue(note));

            icon.SourceObject.GetType().GetProperty(icon.BindingPath).SetValue(icon.SourceObject, NoteIconEnum.Key);

            Assert.Equal(NoteIconEnum.Key, note.Icon);
            Assert.Equal("Key", ((AnnotationText)doc.Pages[0].Annotations[0]).Name);
            Assert.Equal(new[] { "begin", "end" }, _batches.Log);
        }

        [Fact]
        public void The_polygon_toolbar_line_weight_changes_the_polygon_border()
        {
            Document doc = Open("polygon.pdf", "<< /Type /Annot /Subtype /Polygon /Rect [10 10 90 90] /Vertices [10 10 90 10 50 90] /C [0 0 1] /BS << /W 1 >> >>", out IDocumentModel model);
            var polygon = Assert.IsAssignableFrom<IAnnotationPolygonModel>(model.Pages[0].Annotations.Single());

            var toolbar = new PolygonAnnotationDynamicPropertiesToolbar(polygon, model, model.TransactionManager, false, true);
            var weight = toolbar.Components.OfType<CompositeLineStyleDynamicPropertiesToolbarComponent>().Single()
                .Components.OfType<LineThicknessDynamicProperitesToolbarComponent>().Single();
            Assert.True((bool)polygon.GetType().GetProperty(weight.CanEditPath).GetValue(polygon));

            weight.TransactionManager.Begin("Line Weight");
            weight.SourceObject.GetType().GetProperty(weight.BindingPath).SetValue(weight.SourceObject, 4f);
            weight.TransactionManager.End();

            Assert.Equal(4f, polygon.LineWeight);
            Assert.Equal(4f, ((AnnotationPolygon)doc.Pages[0].Annotations[0]).BorderWidth);
            Assert.Equal(new[] { "begin", "end" }, _batches.Log);
        }

        private Document Open(string name, string annotation, out IDocumentModel model)
        {
            string path = SamplePdf.Write(Path.Combine(m_sDir, name), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] /Annots [4 0 R] >>",
                annotation,
            });
            var documents = new Documents();
            var models = new PDFDocumentsCollection(documents);
            models.InitializeServices(_batches, new RefreshViewDispatcher(_batches));
            Document doc = documents.Open(path, true, out Documents.DocumentOpenResultEnu result);
            Assert.Equal(Documents.DocumentOpenResultEnu.Success, result);
            doc.Pages[0].Annotations.Load(false);
            model = models.Find(doc);
            return doc;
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
