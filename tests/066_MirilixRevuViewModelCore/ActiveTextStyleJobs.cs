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
using Mirilix.Types.Core.Enums;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.RevuViewModelCore
{
    // The application's active text style (RevuContextModel.ActiveTextStyleModel, what the text toolbars
    // bind to) over the selected text boxes of the open document.
    public class ActiveTextStyleJobs : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "style066-" + Guid.NewGuid().ToString("N"));
        private readonly Batches m_oBatches = new Batches();
        private Document m_oDoc;

        public ActiveTextStyleJobs()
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
        public void The_active_text_style_reads_the_selected_text_boxes_common_size()
        {
            var context = Open(12, 12, 10);
            var selection = (Selection)context.ActivePresentationContextModel;
            var boxes = selection.DocumentModel.Pages[0].Annotations.ToList();

            selection.ActiveAnnotations.Reset(boxes);
            Assert.Null(context.ActiveTextStyleModel.Size);

            selection.ActiveAnnotations.Reset(boxes.Take(2).ToList());
            Assert.Equal(12f, context.ActiveTextStyleModel.Size);
            Assert.Equal(false, context.ActiveTextStyleModel.IsBold);
            Assert.True(context.ActiveTextStyleModel.IsEditable);
        }

        [Fact]
        public void With_nothing_selected_a_size_reads_null_and_setting_one_opens_no_batch()
        {
            var context = Open(12, 12, 10);

            Assert.Null(context.ActiveTextStyleModel.Size);
            context.ActiveTextStyleModel.Size = 20;

            Assert.Empty(m_oBatches.Log);
            Assert.All(m_oDoc.Pages[0].Annotations.Cast<AnnotationMarkup>(), b => Assert.NotEqual(20f, b.RichText.DefaultFontSize));
        }

        private RevuContextModel Open(params int[] pSizes)
        {
            string path = SamplePdf.Write(Path.Combine(m_sDir, "text.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 300 200] /Annots [4 0 R 5 0 R 6 0 R] >>",
            }.Concat(pSizes.Select((size, i) => "<< /Type /Annot /Subtype /FreeText /Rect [" + (10 + 90 * i) + " 10 " + (90 + 90 * i)
                + " 60] /Contents (box) /DA (0 0 0 rg /Helv " + size + " Tf) >>")).ToArray());
            var documents = new Documents();
            var models = new PDFDocumentsCollection(documents);
            models.InitializeServices(m_oBatches, new RefreshViewDispatcher(m_oBatches));
            m_oDoc = documents.Open(path, true, out Documents.DocumentOpenResultEnu result);
            Assert.Equal(Documents.DocumentOpenResultEnu.Success, result);
            m_oDoc.Pages[0].Annotations.Load(false);
            IDocumentModel model = models.Find(m_oDoc);

            var context = new RevuContextModel(m_oBatches, models);
            context.ActivePresentationContextModel = new Selection(model);
            return context;
        }

        // The document view's selection as RevuContextModel reads it: the document and its active markups.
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
