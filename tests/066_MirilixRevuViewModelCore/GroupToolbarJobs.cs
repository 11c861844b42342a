using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using Mirilix.Revu.Model.Core.ApplicationModel;
using Mirilix.Revu.Model.Core.Events;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations.Definitions;
using Mirilix.Revu.Model.PDF.Core.DocumentModels;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.MultiSelect;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Toolbars;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.RevuViewModelCore
{
    // The properties toolbar of a selected group of markups: its shared highlight and caption controls edit every
    // markup of the group at once, in one undo step.
    public class GroupToolbarJobs : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "group066-" + Guid.NewGuid().ToString("N"));

        public GroupToolbarJobs()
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
        public void The_group_toolbar_highlight_control_highlights_every_markup_of_the_group()
        {
            string path = SamplePdf.Write(Path.Combine(m_sDir, "group.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] /Annots [4 0 R 5 0 R] >>",
                "<< /Type /Annot /Subtype /Square /Rect [10 10 60 50] /C [1 0 0] /NM (parent) >>",
                "<< /Type /Annot /Subtype /Circle /Rect [80 10 130 50] /C [0 0 1] /NM (child) /IRT 4 0 R /RT /Group >>",
            });
            var documents = new Documents();
            var models = new PDFDocumentsCollection(documents);
            var batches = new Batches();
            models.InitializeServices(batches, new RefreshViewDispatcher(batches));
            Document doc = documents.Open(path, true, out Documents.DocumentOpenResultEnu result);
            Assert.Equal(Documents.DocumentOpenResultEnu.Success, result);
            doc.Pages[0].Annotations.Load(false);
            IDocumentModel model = models.Find(doc);
            var parent = model.Pages[0].Annotations.OfType<IAnnotationMarkupModel>().Single(m => m.IsGroupParent);
            IAnnotationGroupModel group = parent.GroupParent;
            Assert.Equal(2, group.ChildrenLeafNodesMarkupOnly.Count);
            var totals = (IMeasurementTotalsViewModel)new Detached().GetTransparentProxy();

            var toolbar = new GroupAnnotationDynamicPropertiesToolbar(group, null, model, batches, model, totals, false, true);
            var highlight = toolbar.Components.OfType<HighlightDynamicPropertiesToolbarComponent>().Single();
            var shared = Assert.IsType<HighlightableViewModel>(highlight.SourceObject);
            Assert.False(shared.Highlight);

            shared.Highlight = true;

            Assert.All(group.ChildrenLeafNodesMarkupOnly, m => Assert.True(((IHighlightable)m).Highlight));
            Assert.Equal("begin", batches.Log.First());
            Assert.Equal("end", batches.Log.Last());
            Assert.Equal(batches.Log.Count(x => x == "begin"), batches.Log.Count(x => x == "end"));
            toolbar.Dispose();
        }

        [Fact]
        public void The_group_toolbar_caption_toggle_shows_every_measurement_caption()
        {
            const string measure = " /Measure << /Type /Measure /Subtype /RL /R (1 in = 1 ft) /X [<< /Type /NumberFormat /U (ft) /C 0.0138889 /D 100 >>]"
                + " /D [<< /Type /NumberFormat /U (ft) /C 1 /D 100 >>] /A [<< /Type /NumberFormat /U (sq ft) /C 1 /D 100 >>] >> >>";
            string path = SamplePdf.Write(Path.Combine(m_sDir, "perimeters.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] /Annots [4 0 R 5 0 R] >>",
                "<< /Type /Annot /Subtype /PolyLine /Rect [5 5 90 50] /Vertices [10 10 82 10 82 40] /IT /PolyLineDimension /NM (first)" + measure,
                "<< /Type /Annot /Subtype /PolyLine /Rect [100 5 190 50] /Vertices [110 10 182 10 182 40] /IT /PolyLineDimension /NM (second) /IRT 4 0 R /RT /Group" + measure,
            });
            var documents = new Documents();
            var models = new PDFDocumentsCollection(documents);
            var batches = new Batches();
            models.InitializeServices(batches, new RefreshViewDispatcher(batches));
            Document doc = documents.Open(path, true, out Documents.DocumentOpenResultEnu result);
            Assert.Equal(Documents.DocumentOpenResultEnu.Success, result);
            doc.Pages[0].Annotations.Load(false);
            IDocumentModel model = models.Find(doc);
            IAnnotationGroupModel group = model.Pages[0].Annotations.OfType<IAnnotationMarkupModel>().Single(m => m.IsGroupParent).GroupParent;
            var totals = (IMeasurementTotalsViewModel)new Detached().GetTransparentProxy();

            var toolbar = new GroupAnnotationDynamicPropertiesToolbar(group, null, model, batches, model, totals, false, true);
            var caption = toolbar.Components.OfType<CaptionFlyoutDynamicPropertiesToolbarComponent>().Single();
            var shared = Assert.IsType<CaptionableViewModel>(caption.SourceObject);
            Assert.Same(shared.CaptionOptionsDataSource, caption.CaptionDataSource);
            Assert.False(shared.ShowCaption);

            caption.SourceObject.GetType().GetProperty(caption.ShowCaptionPath).SetValue(caption.SourceObject, (bool?)true);

            Assert.All(group.ChildrenLeafNodesMarkupOnly, m => Assert.True(((ICaptionable)m).ShowCaption));
            Assert.Equal("begin", batches.Log.First());
            Assert.Equal("end", batches.Log.Last());
            toolbar.Dispose();
        }

        // The measurement totals panel shown on its own (not inside the toolbar).
        private class Detached : RealProxy
        {
            public Detached() : base(typeof(IMeasurementTotalsViewModel)) { }

            public override IMessage Invoke(IMessage pMessage)
            {
                var call = (IMethodCallMessage)pMessage;
                return new ReturnMessage(call.MethodName == "get_IsDetached" ? (object)true : null, null, 0, call.LogicalCallContext, call);
            }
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
