using System;
using System.IO;
using DradeZa;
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
