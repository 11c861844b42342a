using Mirilix.Windows.PDF.Search.Image;
using Xunit;

namespace Mirilix.Tests.WindowsPDF
{
    /// <summary>The grey-image work that visual search does on a rendered page before matching.</summary>
    public class VisualSearchImageTests
    {
        static ImageGrey White(int w, int h)
        {
            var img = new ImageGrey(w, h);
            img.Clear();
            return img;
        }

        [Fact]
        public void DilationSpreadsInkAndTheHistogramFindsIt()
        {
            var img = White(5, 4);
            img.SetPixel(2, 1, 0);

            var dilated = img.Dilation();

            // plus-shaped spread, diagonals untouched
            Assert.Equal(0, dilated.GetPixel(2, 1));
            Assert.Equal(0, dilated.GetPixel(1, 1));
            Assert.Equal(0, dilated.GetPixel(3, 1));
            Assert.Equal(0, dilated.GetPixel(2, 0));
            Assert.Equal(0, dilated.GetPixel(2, 2));
            Assert.Equal(255, dilated.GetPixel(1, 0));
            Assert.Equal(255, dilated.GetPixel(4, 3));

            var hist = new HistogramGrey(dilated);
            Assert.Equal(20, hist.PixelCount);
            Assert.Equal(5, hist.HistogramValues[0]);
            Assert.Equal(15, hist.HistogramValues[255]);
            // the default range takes in the white background (level 255)
            Assert.Equal(255, hist.GetMaxIndex());
        }

        [Fact]
        public void DownsampleAveragesBlocksAndRotateTurnsClockwise()
        {
            var img = White(3, 2);
            img.SetPixel(0, 1, 0);
            img.SetPixel(1, 1, 0);
            img.SetPixel(2, 0, 10);
            img.SetPixel(2, 1, 20);

            var small = img.Downsample();
            Assert.Equal(2, small.Width);
            Assert.Equal(1, small.Height);
            Assert.Equal(127, small.GetPixel(0, 0)); // (255 + 255 + 0 + 0) / 4
            Assert.Equal(15, small.GetPixel(1, 0));  // odd last column: (10 + 20) / 2

            var turned = img.Rotate90();
            Assert.Equal(2, turned.Width);
            Assert.Equal(3, turned.Height);
            Assert.Equal(10, turned.GetPixel(1, 2));
            Assert.Equal(20, turned.GetPixel(0, 2));
        }
    }
}
