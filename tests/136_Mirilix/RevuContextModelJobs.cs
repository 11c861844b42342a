using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using DradeZa;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.Collections;
using Mirilix.Framework.View;
using Mirilix.Revu.Model.Core.ApplicationModel;
using Mirilix.Revu.Model.Core.Events;
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Xunit;

namespace Mirilix.Tests.Framework
{
    using PageLayoutEnum = Mirilix.Types.Core.Enums.PageLayoutEnum;
    using Redline = Mirilix.Framework.Redline;
    using ZoomFitEnu = Mirilix.Revu.Model.Core.Interfaces.ApplicationModels.ZoomFitEnu;

    // The application context of the document models (Redline.Core.RevuContextModel), as the framework builds it
    // over its documents: the models' batches run through the framework's batch manager, and the measure tools'
    // choices follow the active document.
    [Collection("Redline.Core")]
    public class RevuContextModelJobs : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "t136-context-" + Guid.NewGuid().ToString("N"));
        private readonly RedlineContainer m_oHost;

        public RevuContextModelJobs()
        {
            m_oHost = RedlineContainer.Host;
            Directory.CreateDirectory(m_sDir);
        }

        public void Dispose()
        {
            Redline.Core.RevuContextModel.ActivePresentationContextModel = null;
            m_oHost.Unload();
            Directory.Delete(m_sDir, true);
        }

        private string WriteSample()
        {
            return SamplePdf.Write(Path.Combine(m_sDir, "sample.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] >>",
            });
        }

        // The standard security handler, revision 2, no user password, owner password "owner",
        // permissions -60: printing only, no comments (O and U worked out for this /ID).
        private string WritePrintOnlySample()
        {
            return SamplePdf.Write(Path.Combine(m_sDir, "print-only.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] >>",
                "<< /Filter /Standard /V 1 /R 2 /O <c92422687facee686e373f10b5c7d04738053152f7e2ee30e11c69ec442576ab>"
                    + " /U <d04d75ded1b60fd2626ecced38a8586b0a8a5822ad9a516f5b94cd6541bcfaab> /P -60 >>",
            }, 0, " /Encrypt 4 0 R /ID [<0123456789abcdef0123456789abcdef> <0123456789abcdef0123456789abcdef>]");
        }

        [Fact]
        public void A_batch_on_an_opened_documents_model_runs_through_the_framework_batch_manager()
        {
            DocumentContext ctx = m_oHost.Load(WriteSample());
            RevuContextModel context = Redline.Core.RevuContextModel;
            IDocumentModel model = context.Documents.FindKey(ctx.Document.Key);
            Assert.NotNull(model);

            IBatchDataManager batches = Redline.Core.BatchAnnotationManager;
            var ended = new List<IDocumentModel>();
            EventHandler<BatchEndedEventArgs> onEnded = (s, e) => ended.Add(e.Document);
            batches.BatchEnded += onEnded;
            try
            {
                batches.Begin(model, "edit");
                Assert.True(batches.IsInBatch(model));
                Assert.True(Redline.Core.BatchAnnotationManager.GetQueing(ctx.Document));
                batches.Begin(model, "inner");
                batches.End(model);
                Assert.Empty(ended);

                batches.End(model);
                Assert.False(batches.IsInBatch(model));
                Assert.Equal(new[] { model }, ended);
            }
            finally
            {
                batches.BatchEnded -= onEnded;
            }
        }

        [Fact]
        public void A_measurement_makes_a_markup_only_when_asked_and_on_an_active_document_that_takes_comments()
        {
            DocumentContext ctx = m_oHost.Load(WriteSample());
            RevuContextModel context = Redline.Core.RevuContextModel;
            var creation = (MeasurementCreationContextModel)context.MeasurementCreationContextModel;
            bool wanted = creation.UserWantsAnnotation;
            try
            {
                creation.UserWantsAnnotation = true;
                Assert.False(creation.MakeAnnotation);

                var changed = new List<string>();
                PropertyChangedEventHandler onChanged = (s, e) => changed.Add(e.PropertyName);
                creation.PropertyChanged += onChanged;
                context.ActivePresentationContextModel = new Presentation(context.Documents.FindKey(ctx.Document.Key));
                creation.PropertyChanged -= onChanged;

                Assert.Contains("MakeAnnotation", changed);
                Assert.True(creation.AllowMakeAnnotation);
                Assert.True(creation.MakeAnnotation);
                creation.UserWantsAnnotation = false;
                Assert.False(creation.MakeAnnotation);

                creation.UserWantsAnnotation = true;
                DocumentContext locked = m_oHost.Load(WritePrintOnlySample());
                context.ActivePresentationContextModel = new Presentation(context.Documents.FindKey(locked.Document.Key));
                Assert.False(creation.AllowMakeAnnotation);
                Assert.False(creation.MakeAnnotation);
            }
            finally
            {
                creation.UserWantsAnnotation = wanted;
            }
        }

        // The active document view as the context reads it: only its document.
        private class Presentation : IDocumentContextModel
        {
            public Presentation(IDocumentModel pDocument) { DocumentModel = pDocument; }
            public event PropertyChangedEventHandler PropertyChanged { add { } remove { } }
            public IDocumentModel DocumentModel { get; }
            public IActiveAnnotationsCollection ActiveAnnotations { get; set; } = new ActiveAnnotationsCollection();
            public int ContextId => 1;
            public IPageModel ActivePageModel => DocumentModel.Pages[0];
            public int ActivePageIndex => 0;
            public RangeObservableCollection<int> SelectedPageIndexes { get; } = new RangeObservableCollection<int>();
            public ZoomFitEnu ScaleType { get; set; }
            public PageLayoutEnum PageLayout { get; set; }
            public float Scale { get; set; }
            public BBPointF Offset { get; set; }
            public IAnnotationModel PrimaryActiveAnnotation { get; set; }
            public void SetActivePageIndex(int newIndex, BBSizeF viewSize, BBSizeF newSize, out bool offsetChanged) { throw new NotSupportedException(); }
            public void SetPagePosition(int index, BBPointF offset) { throw new NotSupportedException(); }
            public void SetOffsetAndScale(BBPointF offset, float scale, ZoomFitEnu scaleType) { throw new NotSupportedException(); }
            public void SyncActiveAnnotations(List<IAnnotationModel> pActiveAnnotations) { ActiveAnnotations.Reset(pActiveAnnotations); }
            public void Dispose() { }
        }
    }
}
