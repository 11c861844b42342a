using System;
using System.IO;
using DradeZa;
using DradeZa.Dependencies;
using DradeZa.Measurement;
using Mirilix.Types.Core.Measurements;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.Engine
{
    // A scale put on a measure is read back as the tool chest reads a tool set's scale: its units and values as
    // text, the precision, and the units of its distance labels; a side of a ratio text reads as value and unit.
    public class MeasureParserJobs : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "measure034-" + Guid.NewGuid().ToString("N"));

        public MeasureParserJobs()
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
        public void A_scale_put_on_a_measure_is_read_back_with_its_units_and_values()
        {
            string path = SamplePdf.Write(Path.Combine(m_sDir, "plan.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 100] >>",
            });
            Document doc = new Documents().Open(path, true, out Documents.DocumentOpenResultEnu result);
            Assert.Equal(Documents.DocumentOpenResultEnu.Success, result);
            MeasureUnit inch = MeasureUnitHelper.DefaultBaseMeasureUnit;
            MeasureUnit target = MeasureUnitHelper.DefaultTargetMeasureUnit;
            var measure = new Measure(doc);
            Assert.True(Measure.PopulateMeasure(measure, MeasureParser.MeasureDefinitionFromScale(new Scale(1, inch, 10, target), MeasureUnitHelper.DefaultPrecisionFraction)));

            MeasureParser.ParseMeasure(measure, out MeasureUnit xBase, out MeasureUnit xTarget, out string xBaseValue, out string xTargetValue,
                out MeasureUnit yBase, out _, out _, out _, out APrecision precision, out MeasureUnit distance, out MeasureUnit angular, out _);

            Assert.Same(inch, xBase);
            Assert.Same(target, xTarget);
            Assert.Equal(1f, float.Parse(xBaseValue));
            Assert.Equal(10f, float.Parse(xTargetValue));
            Assert.Null(yBase);
            Assert.NotNull(precision);
            Assert.Same(target, distance);
            Assert.Null(angular);
        }

        [Fact]
        public void A_side_of_a_ratio_reads_as_a_value_and_a_unit_of_the_list()
        {
            Assert.True(MeasureParser.TryParseMeasureText(MeasureUnitHelper.BaseMeasureUnits, "1.5 " + MeasureUnitHelper.DefaultBaseMeasureUnit, out float value, out MeasureUnit unit));
            Assert.Equal(1.5f, value);
            Assert.Same(MeasureUnitHelper.DefaultBaseMeasureUnit, unit);
            Assert.False(MeasureParser.TryParseMeasureText(MeasureUnitHelper.BaseMeasureUnits, "1.5", out _, out _));
            Assert.False(MeasureParser.TryParseMeasureText(MeasureUnitHelper.BaseMeasureUnits, "1.5 parsecs", out _, out _));
        }
    }
}
