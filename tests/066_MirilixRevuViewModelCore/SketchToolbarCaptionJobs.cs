using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using DradeZa;
using DradeZa.Dependencies;
using Mirilix.Revu.Model.Core.ApplicationModel;
using Mirilix.Revu.Model.Core.Events;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Mirilix.Revu.Model.PDF.Core.DocumentModels;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Toolbars;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Types.Core.Enums;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.RevuViewModelCore
{
    // The properties toolbar of an opened sketch-to-scale rectangle (an area measurement): its caption flyout offers
    // the caption types the list has an option for, and ticking one shows it on the rectangle in one batch.
    public class SketchToolbarCaptionJobs : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "sketch066-" + Guid.NewGuid().ToString("N"));

        public SketchToolbarCaptionJobs()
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
        public void The_rectangle_sketch_toolbar_caption_flyout_shows_the_volume_on_the_rectangle()
        {
            string path = SamplePdf.Write(Path.Combine(m_sDir, "sketch.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] /Annots [4 0 R] >>",
                "<< /Type /Annot /Subtype /Polygon /Rect [5 5 90 50] /Vertices [10 10 82 10 82 40 10 40] /IT /RectangleSketchToScale"
                + " /Measure << /Type /Measure /Subtype /RL /R (1 in = 1 ft) /X [<< /Type /NumberFormat /U (ft) /C 0.0138889 /D 100 >>]"
                + " /D [<< /Type /NumberFormat /U (ft) /C 1 /D 100 >>] /A [<< /Type /NumberFormat /U (sq ft) /C 1 /D 100 >>] >> >>",
            });
            var documents = new Documents();
            var models = new PDFDocumentsCollection(documents);
            var batches = new Batches();
            models.InitializeServices(batches, new RefreshViewDispatcher(batches));
            Document doc = documents.Open(path, true, out Documents.DocumentOpenResultEnu result);
            Assert.Equal(Documents.DocumentOpenResultEnu.Success, result);
            doc.Pages[0].Annotations.Load(false);
            IDocumentModel model = models.Find(doc);
            var rectangle = Assert.IsAssignableFrom<IAnnotationSketchRectangleModel>(model.Pages[0].Annotations.Single());
            var totals = (IMeasurementTotalsViewModel)new Detached().GetTransparentProxy();

            var toolbar = new RectangleSketchAnnotationDynamicPropertiesToolbar(rectangle, model, batches, model, totals, false, true);
            var captions = toolbar.Components.OfType<CaptionFlyoutDynamicPropertiesToolbarComponent>().Single().CaptionDataSource;

            Assert.Equal(new[] { MeasurementTypesEnu.Diameter, MeasurementTypesEnu.Area, MeasurementTypesEnu.Volume, MeasurementTypesEnu.Slope },
                captions.CaptionOptions.Select(o => o.Key).ToArray());
            var volume = captions.CaptionOptions.Single(o => o.Key == MeasurementTypesEnu.Volume);
            Assert.False(volume.Selected);

            volume.Selected = true;

            Assert.True((rectangle.CaptionTypes & MeasurementTypesEnu.Volume) != 0);
            Assert.True(volume.Selected);
            Assert.Equal("begin", batches.Log.First());
            Assert.Equal("end", batches.Log.Last());
            captions.Dispose();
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
