using System;
using System.IO;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using DradeZa.Measurement;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.Engine
{
    // A measure dictionary made in an opened document, as the markup tools make one for a scale.
    public class MeasureJobs : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "engine-" + Guid.NewGuid().ToString("N"));
        private readonly Documents m_oDocuments;

        public MeasureJobs()
        {
            WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            Directory.CreateDirectory(m_sDir);
            m_oDocuments = new Documents();
        }

        public void Dispose()
        {
            Directory.Delete(m_sDir, true);
        }

        /// <summary>
        /// A new measure has no ratio, and so no target unit.
        /// </summary>
        [Fact]
        public void TheTargetUnitIsNullWithoutARatio()
        {
            Assert.Null(new Measure(OpenSample()).TargetDisplayUnit);
        }

        /// <summary>
        /// The ratio "1 in = 10 ft = 3 m" gives the unit of its first target, "ft", which ends
        /// that target.
        /// </summary>
        [Fact]
        public void AThreePartRatioGivesTheUnitThatEndsItsFirstTarget()
        {
            var measure = new Measure(OpenSample());

            measure.DisplayRatio = "1 in = 10 ft = 3 m";

            Assert.Equal("ft", measure.TargetDisplayUnit);
        }

        /// <summary>
        /// A measure read from a file without an angle format shows angles with as many places as
        /// its distances: 2 places give "12.35°".
        /// </summary>
        [Fact]
        public void AnAngleWithoutItsOwnFormatHasThePlacesOfTheDistance()
        {
            Document doc = m_oDocuments.Open(SamplePdf.Write(Path.Combine(m_sDir, "line.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] /Annots [4 0 R] >>",
                "<< /Type /Annot /Subtype /Line /L [10 10 90 10] /Rect [10 5 90 15] /P 3 0 R /Measure << /Type /Measure /Subtype /RL /R (1 in = 1 in)"
                    + " /X [<< /U (in) /C 1 /D 100 /F /D >>] /D [<< /U (in) /C 1 /D 100 /F /D >>] /A [<< /U (sq in) /C 1 /D 100 /F /D >>] >> >>",
            }), true, out Documents.DocumentOpenResultEnu _);
            doc.Pages[0].Annotations.Load(false);
            Measure measure = ((AnnotationMarkup)doc.Pages[0].Annotations[0]).Measure;

            Assert.Equal("12.35°", measure.FormatAngleScaled(12.345f));
        }

        private Document OpenSample()
        {
            Document doc = m_oDocuments.Open(SamplePdf.Write(Path.Combine(m_sDir, "sample.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] >>",
            }), true, out Documents.DocumentOpenResultEnu result);
            Assert.Equal(Documents.DocumentOpenResultEnu.Success, result);
            return doc;
        }
    }
}
