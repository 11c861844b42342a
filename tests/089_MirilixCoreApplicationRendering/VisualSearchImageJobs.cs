using System;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using Mirilix.Core.Application.Rendering.VisualSearch.Image;
using Xunit;

namespace Mirilix.Tests.Rendering
{
    // The grey images visual search builds from the rendered template and page before matching.
    public class VisualSearchImageJobs
    {
        static ImageGrey White(int w, int h)
        {
            var img = new ImageGrey(w, h);
            img.Clear();
            return img;
        }

        [Fact]
        public void ARedMarkKeepsItsGreyLevelAndFallsInsideTheBandTakenFromTheTemplate()
        {
            // 2 x 1 pixels stored B, G, R, A: pure red, then white.
            var bitmap = new PDFBitmap(2, 1, PDFPixelFormat.Format32bppArgb, null,
                new byte[] { 0, 0, 255, 255, 255, 255, 255, 255 });

            // The template's grey image and the band the search manager takes around its most frequent level.
            var template = new ImageGrey(bitmap);
            Assert.Equal(76, template.GetPixel(0, 0)); // 255 * 0.30
            int max = new HistogramGrey(template, true).GetMaxIndex(0, 254);
            var page = new ImageGrey(bitmap, Math.Max(0, max - 10), Math.Min(254, max + 10));

            Assert.Equal(0, page.GetPixel(0, 0));
            Assert.Equal(ImageGrey.WHITE, page.GetPixel(1, 0));
        }

        [Fact]
        public void InkInACornerSpreadsToItsNeighboursOnDilation()
        {
            var img = White(3, 3);
            img.SetPixel(0, 0, 0);

            var dilated = img.Dilation();

            Assert.Equal(0, dilated.GetPixel(0, 0));
            Assert.Equal(0, dilated.GetPixel(1, 0));
            Assert.Equal(0, dilated.GetPixel(0, 1));
            Assert.Equal(255, dilated.GetPixel(1, 1));
        }

        [Fact]
        public void ScalingByTwoKeepsTheWholeLastColumn()
        {
            var img = White(2, 1);
            img.SetPixel(1, 0, 0);

            var scaled = img.ShearScale(2, 0);

            Assert.Equal(4, scaled.Width);
            Assert.Equal(255, scaled.GetPixel(1, 0));
            Assert.Equal(0, scaled.GetPixel(2, 0));
            Assert.Equal(0, scaled.GetPixel(3, 0));
        }
    }
}
