using DradeZa.PDFGraphics;
using Xunit;

namespace Mirilix.Tests.Engine
{
    // The engine dims what it draws through DimParams; the layer preview's Dim50 moves every
    // channel halfway toward white and keeps alpha and each channel's place.
    public class DimParamsTests
    {
        [Fact]
        public void Dim50MovesEachChannelHalfwayToWhiteInPlaceAndKeepsAlpha()
        {
            var dim = new DimParams { DimType = DimType.Dim50 };

            // 0x80 alpha, red 0xFF, green 0x00, blue 0x65 packed as ARGB.
            Assert.Equal(unchecked((int)0x80FF7FB2), dim.GetColorARGB(unchecked((int)0x80FF0065)));
        }
    }
}
