using System;
using System.IO;
using DradeZa;
using DradeZa.Dependencies;
using DradeZa.Annotations;
using Mirilix.Core.Application;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.CoreApplication
{
    // The show-all-measurements toggle's choice (MeasurementTypeFactory): each measurement kind shows one
    // measurement or all of its measurements; an area polygon is told by its intent.
    public class MeasurementTypeFactoryTests : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "measuretype-" + Guid.NewGuid().ToString("N"));
        private readonly Page m_oPage;

        public MeasurementTypeFactoryTests()
        {
            WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            Directory.CreateDirectory(m_sDir);
            string path = SamplePdf.Write(Path.Combine(m_sDir, "measures.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 400 300] /Annots [4 0 R 5 0 R 6 0 R 7 0 R] >>",
                "<< /Type /Annot /Subtype /Polygon /IT /PolygonDimension /Measure << /Type /Measure /Subtype /RL >> /Rect [10 10 60 60] /Vertices [10 10 60 10 60 60] >>",
                "<< /Type /Annot /Subtype /Polygon /IT /PolygonVolume /Measure << /Type /Measure /Subtype /RL >> /Rect [100 10 160 60] /Vertices [100 10 160 10 160 60] >>",
                "<< /Type /Annot /Subtype /Polygon /IT /PolygonSketchToScale /Measure << /Type /Measure /Subtype /RL >> /Rect [200 10 260 60] /Vertices [200 10 260 10 260 60] >>",
                "<< /Type /Annot /Subtype /Square /Rect [10 100 60 150] >>",
            });
            Document doc = new Documents().Open(path, true, out Documents.DocumentOpenResultEnu result);
            Assert.Equal(Documents.DocumentOpenResultEnu.Success, result);
            m_oPage = doc.Pages[0];
            m_oPage.Annotations.Load(false, true);
        }

        public void Dispose()
        {
            Directory.Delete(m_sDir, true);
        }

        [Fact]
        public void An_area_and_a_volume_measurement_show_their_own_single_value_and_all_measurements()
        {
            var factory = new MeasurementTypeFactory();

            IMeasurementType area = factory.CreateMeasurementType(m_oPage.Annotations[0]);
            Assert.IsType<AreaMeasurementType>(area);
            Assert.Equal(129u, area.SingleMeasurementValue);
            Assert.Equal(255u, area.AllMeasurementsValue);

            IMeasurementType volume = factory.CreateMeasurementType(m_oPage.Annotations[1]);
            Assert.IsType<VolumeMeasurementType>(volume);
            Assert.Equal(132u, volume.SingleMeasurementValue);
        }

        [Fact]
        public void A_sketch_to_scale_polygon_and_a_plain_shape_have_no_measurement_type()
        {
            var factory = new MeasurementTypeFactory();

            Assert.IsType<AnnotationMeasureArea>(m_oPage.Annotations[2]);
            Assert.Null(factory.CreateMeasurementType(m_oPage.Annotations[2]));
            Assert.Null(factory.CreateMeasurementType(m_oPage.Annotations[3]));
        }
    }
}
