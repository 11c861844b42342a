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
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.MultiSelect;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Toolbars;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Types.Core.Measurements;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.RevuViewModelCore
{
    // The properties toolbar of one selected perimeter measurement: it offers the units control (a perimeter
    // has a length unit), and a unit chosen there reaches the measurement in one batch.
    public class PerimeterToolbarJobs : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "perimeter066-" + Guid.NewGuid().ToString("N"));

        public PerimeterToolbarJobs()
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
        public void The_perimeter_toolbar_units_control_sets_the_perimeter_unit()
        {
            string path = SamplePdf.Write(Path.Combine(m_sDir, "perimeter.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] /Annots [4 0 R] >>",
                "<< /Type /Annot /Subtype /PolyLine /Rect [5 5 90 50] /Vertices [10 10 82 10 82 40] /IT /PolyLineDimension"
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
            var perimeter = Assert.IsAssignableFrom<IAnnotationMeasurePerimeterModel>(model.Pages[0].Annotations.Single());
            var totals = (IMeasurementTotalsViewModel)new Detached().GetTransparentProxy();

            var toolbar = new PerimeterMeasurementAnnotationDynamicPropertiesToolbar(perimeter, model, batches, model, totals, false, true);
            var units = (MeasureUnitsViewModel)toolbar.Components.OfType<MeasureUnitsDynamicPropertiesToolbarComponent>().Single().SourceObject;

            var chosen = MeasureUnitHelper.TargetMeasureUnits.First(u => !Equals(u, perimeter.LengthUnit));
            units.LengthUnit = chosen;

            Assert.Equal(chosen, perimeter.LengthUnit);
            Assert.Equal("begin", batches.Log.First());
            Assert.Equal("end", batches.Log.Last());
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
