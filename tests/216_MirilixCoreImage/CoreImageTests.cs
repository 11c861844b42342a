using System.Collections.Generic;
using System.IO;
using System.Text;
using Mirilix.Core.Image;
using SkiaSharp;
using SkiaSharp.Extended.Svg;
using Xunit;

namespace Mirilix.Tests.CoreImage
{
    /// <summary>
    /// Light-theme icons whose files are given here, because the part's SVG files are not in the repository.
    /// </summary>
    internal sealed class GivenLightImages : LightSKSvgImages
    {
        public readonly Dictionary<string, string> Files = new Dictionary<string, string>();
        public readonly List<string> Loads = new List<string>();

        protected override SKSvg LoadImage(string name)
        {
            Loads.Add(name);
            if (!Files.TryGetValue(name, out var text))
            {
                return base.LoadImage(name);
            }
            var svg = new SKSvg();
            svg.Load(new MemoryStream(Encoding.UTF8.GetBytes(text)));
            return svg;
        }
    }

    public class CoreImageTests
    {
        private const string RedSquare =
            "<svg xmlns='http://www.w3.org/2000/svg' width='4' height='4' viewBox='0 0 4 4'>" +
            "<rect x='0' y='0' width='2' height='4' fill='#ff0000'/></svg>";

        [Fact]
        public void ThemedIconIsLoadedOnceAndRenderedAtTheAskedSize()
        {
            var images = new GivenLightImages();
            images.Files["Resources/Misc/add_light.svg"] = RedSquare;

            var raster = new RasterImages(images, new SKSize(16, 8));
            using (var bitmap = raster.GetImage(MiscImages.Add))
            {
                Assert.Equal(16, bitmap.Width);
                Assert.Equal(8, bitmap.Height);
                // The left half of the drawing is red; the rest stays transparent.
                Assert.Equal(SKColors.Red, bitmap.GetPixel(3, 4));
                Assert.Equal(0, bitmap.GetPixel(12, 4).Alpha);
            }

            using (var image = images.GetImage(MiscImages.Add).ToSKImage(new SKSizeI(10, 6)))
            {
                Assert.Equal(10, image.Width);
                Assert.Equal(6, image.Height);
            }

            // The vector form was cached under its themed name: one load for three requests.
            Assert.Equal(new[] { "Resources/Misc/add_light.svg" }, images.Loads);
        }

        [Fact]
        public void MissingIconsGiveNullAndAreAskedForAgain()
        {
            var images = new GivenLightImages();
            Assert.Null(images.GetImage(MiscImages.GreenCheckmark));
            Assert.Null(images.GetImage(MiscImages.GreenCheckmark));
            Assert.Null(images.GetImage(""));
            Assert.Equal(2, images.Loads.Count);

            Assert.Null(new RasterImages(images, new SKSize(4, 4)).GetImage(TabImages.Search));
            Assert.Null(new DarkSKSvgImages().GetImage(MiscImages.Add));
            Assert.Throws<System.ArgumentOutOfRangeException>(() => new RasterImages(images, SKSize.Empty));
            Assert.Equal("Resources/Tab/x_dark.svg", ThemeIdentifier.ToDark("Resources/Tab/x<theme>.svg"));
        }
    }
}
