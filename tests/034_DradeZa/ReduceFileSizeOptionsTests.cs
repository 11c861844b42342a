using DradeZa.PDFGraphics.Cleanse.ReduceFileSize;
using Xunit;

namespace Mirilix.Tests.Engine
{
    public class ReduceFileSizeOptionsTests
    {
        /// <summary>
        /// A preset is handed out as a copy: changing the options GetPreset returned leaves the
        /// preset itself as it was.
        /// </summary>
        [Fact]
        public void ChangingAPresetsOptionsLeavesThePresetAsItWas()
        {
            ReduceFileSizeOptions options = ReduceFileSizeOptions.GetPreset(0);
            int original = options.MaxFullColorDPI;

            options.MaxFullColorDPI = original + 100;

            Assert.Equal(original, ReduceFileSizeOptions.GetPreset(0).MaxFullColorDPI);
        }
    }
}
