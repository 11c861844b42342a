using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using Mirilix.Revu.Model.Core.ApplicationModel;
using Mirilix.Revu.Model.Core.Events;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Mirilix.Revu.Model.PDF.Core.DocumentModels;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.MultiSelect;
using Mirilix.Types.Core.Measurements;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.RevuViewModelCore
{
    // The units control of a selected length measurement's properties toolbar: a unit chosen through its
    // MeasureUnitsViewModel reaches the measurement's scale in the opened document, as one batch.
    public class MeasureUnitsToolbarJobs : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "units066-" + Guid.NewGuid().ToString("N"));

        public MeasureUnitsToolbarJobs()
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
        public void A_unit_chosen_for_a_length_measurement_reaches_its_scale()
        {
            string path = SamplePdf.Write(Path.Combine(m_sDir, "length.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] /Annots [4 0 R] >>",
                "<< /Type /Annot /Subtype /Line /Rect [0 0 100 50] /L [10 10 82 10] /IT /LineDimension"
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
            var length = Assert.IsAssignableFrom<IAnnotationMeasureLengthModel>(model.Pages[0].Annotations.Single());
            var before = ((Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Units.ILengthMeasurable)length).LengthUnit;

            // Built as the length toolbar builds its units control: the measurement as a one-element selection.
            var units = new MeasureUnitsViewModel(new[] { length }, batches, model, length);
            Assert.Equal(before, units.LengthUnit);

            var chosen = MeasureUnitHelper.TargetMeasureUnits.First(u => !Equals(u, before));
            units.LengthUnit = chosen;

            Assert.Equal(chosen, length.LengthUnit);
            Assert.Equal(chosen, units.LengthUnit);
            var line = (AnnotationLine)doc.Pages[0].Annotations[0];
            Assert.Equal(chosen, MeasureUnitHelper.FindMatchingUnit(line.Measure.GetCulturallyInvariantDistanceUnit(), MeasureUnitHelper.TargetMeasureUnits));
            Assert.Equal("begin", batches.Log.First());
            Assert.Equal("end", batches.Log.Last());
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
