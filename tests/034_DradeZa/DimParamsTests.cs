using System.Drawing;
using System.Drawing.Imaging;
using System.Reflection;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFGraphicsWin;
using DradeZa.PDFGraphicsWin.DrawImage;
using Mirilix.Core.Graphics;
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

        [Fact]
        public void InvertedTurnsOpaqueRedIntoOpaqueCyan()
        {
            var dim = new DimParams { DimType = DimType.Inverted };

            Assert.Equal(unchecked((int)0xFF00FFFF), dim.GetColorARGB(unchecked((int)0xFFFF0000)));
        }

        // A half-transparent colour drawn at half opacity gets a quarter alpha (0x80 of 0x80 is
        // 0x40) and keeps its RGB bytes.
        [Fact]
        public void HalfOpacityHalvesTheAlphaOfAHalfTransparentColour()
        {
            MethodInfo process = typeof(APDFGraphics).GetMethod("ProcessColorAlphaGray", BindingFlags.Static | BindingFlags.NonPublic);

            Assert.Equal(0x40FF0065, (int)process.Invoke(null, new object[] { unchecked((int)0x80FF0065), 128, DimParams.None }));
        }

        // The GDI graphics that prints dims an image through a colour matrix. A black RGB image
        // (24 bpp, drawn from a copy of its bytes) comes out mid grey over its whole box; before,
        // libgdiplus ran the matrix over the copy 4 bytes a pixel, wrote past its end and drew nothing.
        [Fact]
        public void ADimmedRgbImageIsDrawnHalfwayToWhite()
        {
            var image = new DrawImageTiny(37, 9, PDFPixelFormat.Format24bppRgb);
            image.ResetPoints(new[] { new BBPointF(0, 0), new BBPointF(37, 0), new BBPointF(0, 9) });
            using (var page = new Bitmap(40, 12, PixelFormat.Format32bppArgb))
            {
                using (var graphics = new PDFGraphicsGDI(Graphics.FromImage(page), APDFGraphicsType.Normal))
                {
                    graphics.DrawImage(image, new DimParams { DimType = DimType.Dim50 });
                }
                Assert.Equal(Color.FromArgb(255, 127, 127, 127), page.GetPixel(1, 1));
                Assert.Equal(Color.FromArgb(255, 127, 127, 127), page.GetPixel(35, 7));
            }
        }
    }
}
