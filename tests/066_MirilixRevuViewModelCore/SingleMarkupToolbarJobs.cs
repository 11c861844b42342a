using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using Mirilix.Core.Graphics;
using Mirilix.Revu.Model.Core.ApplicationModel;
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
    // The properties toolbar of one selected ellipse: its fill colour picker, used as the program's control factory
    // binds it (begin an edit on the component's transaction manager, write the bound path, end the edit), changes
    // the ellipse in the opened document.
    public class SingleMarkupToolbarJobs : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "toolbar066-" + Guid.NewGuid().ToString("N"));

        public SingleMarkupToolbarJobs()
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
        public void The_ellipse_toolbar_fill_picker_changes_the_ellipse_fill_colour()
        {
            string path = SamplePdf.Write(Path.Combine(m_sDir, "ellipse.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] /Annots [4 0 R] >>",
                "<< /Type /Annot /Subtype /Circle /Rect [20 20 120 80] /C [0 0 1] /IC [1 0 0] >>",
            });
            var documents = new Documents();
            var models = new PDFDocumentsCollection(documents);
            var batches = new Batches();
            models.InitializeServices(batches, new RefreshViewDispatcher(batches));
            Document doc = documents.Open(path, true, out Documents.DocumentOpenResultEnu result);
            Assert.Equal(Documents.DocumentOpenResultEnu.Success, result);
            doc.Pages[0].Annotations.Load(false);
            IDocumentModel model = models.Find(doc);
            var ellipse = Assert.IsAssignableFrom<IAnnotationCircleModel>(model.Pages[0].Annotations.Single());

            var toolbar = new CircleAnnotationDynamicPropertiesToolbar(ellipse, model, model.TransactionManager, false, true);
            var picker = toolbar.Components.OfType<CompositeFillStyleDynamicPropertiesToolbarComponent>().Single()
                .Components.OfType<ColorPickerDynamicPropertiesToolbarComponent>().Single();
            Assert.True(picker.AllowTransparent);      // a fill may be cleared

            var green = BBColor.FromArgb(0, 128, 0);
            picker.TransactionManager.Begin("Fill Color");
            picker.SourceObject.GetType().GetProperty(picker.BindingPath).SetValue(picker.SourceObject, green);
            picker.TransactionManager.End();

            Assert.Equal(green, ellipse.FillColor);
            Assert.Equal(green, ((AnnotationCircle)doc.Pages[0].Annotations[0]).InteriorColor);
            Assert.Equal(new[] { "begin", "end" }, batches.Log);   // one undo step for the markup edit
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
