using System.Globalization;
using System.IO;
using System.Threading;
using DradeZa.PDFGraphics.ColorSpace.Patterns.Hatch;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.Engine
{
    public class PATFileTests
    {
        /// <summary>
        /// A hatch file's numbers are read with a decimal point whatever the current culture: under
        /// de-DE a line offset of .125 still gives a pattern rectangle .125 high.
        /// </summary>
        [Fact]
        public void AHatchFilesNumbersAreReadWithADecimalPointUnderAGermanCulture()
        {
            WinUtilitiesFactory.Create(true);
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".pat");
            File.WriteAllText(path, "*T,t\n0, 0,0, 0,.125\n");
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            try
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                PATFile pattern = Assert.Single(PATFile.Load(path));

                Assert.Equal(0.125f, pattern.FindPatternRectangle("T").Height);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
                File.Delete(path);
            }
        }
    }
}
