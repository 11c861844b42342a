using System;
using System.IO;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using Mirilix.Core.Graphics;
using Mirilix.Revu.Model.Core;
using Mirilix.Revu.Model.PDF.Core;
using Mirilix.Revu.Model.PDF.Core.Models;
using Mirilix.Revu.ViewModel.Core.Measurements;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.RevuViewModelCore
{
    // The measurement totals while a curved length is drawn: the interactor flattens the bezier and adds up
    // its segments in the page's scale (here 1 in = 1 ft, so 72 points read as 1 ft).
    public class SetMeasurementsJobs : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "setmeasure066-" + Guid.NewGuid().ToString("N"));

        public SetMeasurementsJobs()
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
        public void A_curved_length_is_the_scaled_length_of_its_flattened_curve()
        {
            string path = SamplePdf.Write(Path.Combine(m_sDir, "scale.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] /Annots [4 0 R] >>",
                "<< /Type /Annot /Subtype /Line /Rect [0 0 100 50] /L [10 10 82 10] /IT /LineDimension"
                + " /Measure << /Type /Measure /Subtype /RL /R (1 in = 1 ft) /X [<< /Type /NumberFormat /U (ft) /C 0.0138889 /D 100 >>]"
                + " /D [<< /Type /NumberFormat /U (ft) /C 1 /D 100 >>] /A [<< /Type /NumberFormat /U (sq ft) /C 1 /D 100 >>] >> >>",
            });
            Document doc = new Documents().Open(path, true, out Documents.DocumentOpenResultEnu result);
            Assert.Equal(Documents.DocumentOpenResultEnu.Success, result);
            doc.Pages[0].Annotations.Load(false);
            var measure = ((AnnotationLine)doc.Pages[0].Annotations[0]).Measure;
            var totals = new MeasurementTotalsModel();
            var interactor = new SetMeasurementsInteractor(totals, new PDFMeasurementUtility(new PDFMeasurementContext(measure)));

            interactor.SetLength(new BBPointF(0, 0), new BBPointF(24, 0), new BBPointF(48, 0), new BBPointF(72, 0));
            Assert.Equal(1.0f, totals.CurrentLength, 2);

            // A quarter circle of radius 72 pt (1 ft) as a bezier: about pi/2 ft, longer than its 1.41 ft chord.
            interactor.SetLength(new BBPointF(72, 0), new BBPointF(72, 39.76f), new BBPointF(39.76f, 72), new BBPointF(0, 72));
            Assert.Equal(Math.PI / 2, totals.CurrentLength, 2);
        }

        [Fact]
        public void Without_a_scale_the_length_is_left_as_it_was()
        {
            var totals = new MeasurementTotalsModel { CurrentLength = 5 };
            var interactor = new SetMeasurementsInteractor(totals, new PDFMeasurementUtility(null));

            interactor.SetLength(new BBPointF(0, 0), new BBPointF(24, 0), new BBPointF(48, 0), new BBPointF(72, 0));

            Assert.Equal(5f, totals.CurrentLength);
        }
    }
}
