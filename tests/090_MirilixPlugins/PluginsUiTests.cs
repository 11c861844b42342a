using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Core.Utilities.UI.Support;
using Mirilix.Plugins.Image;
using Mirilix.Plugins.UI;
using Mirilix.Plugins.UI.Themes;
using Mirilix.Plugins.UI.Utilities;
using SkiaSharp;
using SkiaSharp.Extended.Svg;
using Xunit;

namespace Mirilix.Tests.Plugins
{
    public class PluginsUiTests
    {
        // Vector images the way a plugin supplies them: by name, drawn from SVG text.
        class SvgByName : IImages<SKSvg>
        {
            public int Loads;
            public SKSvg GetImage(string name)
            {
                if (name != "red") return null;
                Loads++;
                var svg = new SKSvg();
                svg.Load(new MemoryStream(Encoding.UTF8.GetBytes(
                    "<svg xmlns='http://www.w3.org/2000/svg' width='16' height='16'><rect width='16' height='16' fill='#ff0000'/></svg>")));
                return svg;
            }
        }

        [Fact]
        public void SvgImagesAreDrawnAsBitmapsOfTheThemeSizeAndKept()
        {
            var source = new SvgByName();
            var images = new BitmapImages(source, new SKSizeI(32, 32));

            Bitmap bmp = images.GetImage("red");
            Assert.Equal(new Size(32, 32), bmp.Size);
            // the 16x16 drawing is stretched over the whole 32x32 bitmap
            Assert.Equal(Color.FromArgb(255, 255, 0, 0).ToArgb(), bmp.GetPixel(30, 30).ToArgb());
            Assert.Same(bmp, images.GetImage("red"));
            Assert.Equal(1, source.Loads);

            // an unknown name is no image and is not kept
            Assert.Null(images.GetImage("blue"));
            Assert.Throws<ArgumentNullException>(() => new BitmapImages(null, new SKSizeI(16, 16)));
            Assert.Throws<ArgumentOutOfRangeException>(() => new BitmapImages(source, SKSizeI.Empty));
        }

        [Fact]
        public void ThemedSvgResourcesAreLookedUpInThePluginsAssembly()
        {
            Assert.Equal("file_new__light.svg", ThemeIdentifier.ToLight("file_new_<theme>.svg"));
            Assert.Equal("file_new__dark.svg", ThemeIdentifier.ToDark("file_new_<theme>.svg"));

            // path separators become dots and the assembly name goes in front (090 is compiled into the
            // core now, Mirilix.Core.Utilities, whose own Properties/Resources.resources is such a resource)
            var loader = new EmbeddedResourceLoader(typeof(BBTheme).Assembly);
            using (var s = loader.GetStream("Properties\\Resources.resources"))
                Assert.NotNull(s);
            Assert.Null(loader.GetStream("no such image.svg"));

            var svgs = new LightSKSvgImages();
            Assert.Null(svgs.GetImage("no_such_<theme>.svg"));
            Assert.Null(svgs.GetImage(""));
        }

        [Fact]
        public void FileDialogFiltersAreReadFromTheCompositeFilter()
        {
            var filters = FileDialogFilter.Create("PDF Files|*.pdf|Images|*.png;*.jpg");
            Assert.Equal(2, filters.Length);
            Assert.Equal("PDF Files", filters[0].Name);
            Assert.Equal(new[] { ".pdf" }, filters[0].Extensions);
            Assert.Equal(new[] { ".png", ".jpg" }, filters[1].Extensions);

            Assert.Throws<ArgumentException>(() => FileDialogFilter.Create("PDF Files"));          // no pipe
            Assert.Throws<ArgumentException>(() => FileDialogFilter.Create("A|*.a|B"));           // pipes unpaired
            Assert.Throws<ArgumentException>(() => FileDialogFilter.Create("Text|txt"));          // no dot
        }

        [Fact]
        public void OkClosesTheWindowWithItsResult()
        {
            var vm = new WindowViewModel();
            BBDialogResult? asked = null;
            vm.RequestedClose += (s, e) => { asked = e.Result; vm.OnWindowClosed(); };

            vm.OnWindowOpened();
            Assert.True(vm.IsOpen);
            vm.OkCommand.Execute(null);
            Assert.Equal(BBDialogResult.OK, asked);
            Assert.Equal(BBDialogResult.OK, vm.Result);
            Assert.False(vm.IsOpen);
        }

        [Fact]
        public async System.Threading.Tasks.Task AnAsyncCloseEndsWithWhatTheViewDid()
        {
            // the view refuses to close: the task ends false
            var vm = new WindowViewModel();
            vm.RequestedClose += (s, e) => vm.OnWindowClosing(new CancelEventArgs(true));
            var refused = vm.RequestCloseAsync(BBDialogResult.Cancel);
            Assert.True(refused.IsCompleted);
            Assert.False(await refused);

            // the view closes: the task ends true (the refusing handlers were removed)
            var vm2 = new WindowViewModel();
            vm2.RequestedClose += (s, e) => { vm2.OnWindowClosing(new CancelEventArgs(false)); vm2.OnWindowClosed(); };
            var closed = vm2.RequestCloseAsync(BBDialogResult.Yes);
            Assert.True(await closed);
            Assert.Equal(BBDialogResult.Yes, vm2.Result);
        }

        [Fact]
        public void TheThemeDefaultsToLightAndTellsOfAChange()
        {
            Assert.IsType<LightTheme>(BBTheme.Theme);
            Assert.Equal(Color.FromArgb(240, 240, 230), BBTheme.Theme.UIBackgroundColor);
            Assert.NotNull(BBTheme.Theme.Images.CheckMark);

            int changes = 0;
            EventHandler h = (s, e) => changes++;
            BBTheme.ThemeChanged += h;
            try
            {
                var other = new LightTheme();
                BBTheme.Theme = other;
                BBTheme.Theme = other;      // same theme: no event
                Assert.Same(other, BBTheme.Theme);
                BBTheme.Theme = null;       // back to the default
                Assert.IsType<LightTheme>(BBTheme.Theme);
                Assert.Equal(2, changes);
            }
            finally { BBTheme.ThemeChanged -= h; }
        }

        [Fact]
        public void CollapseButtonsPointRightWhenCollapsedAndDownWhenOpen()
        {
            Func<Action<Graphics>, Bitmap> draw = paint =>
            {
                var b = new Bitmap(30, 30);
                using (var g = Graphics.FromImage(b)) { g.Clear(Color.White); paint(g); }
                return b;
            };
            Func<Bitmap, int, int, bool> ink = (b, x, y) => b.GetPixel(x, y).R < 128;

            // a chevron with its tip at (15,15): legs go left for Right, up for Down
            var right = draw(g => ExtendedGraphics.DrawTriangleArrow(g, Color.Black, TriangleDirectionEnu.Right, new Point(15, 15), 8));
            Assert.True(ink(right, 11, 11) && ink(right, 11, 19));
            Assert.False(ink(right, 19, 11));
            var down = draw(g => ExtendedGraphics.DrawTriangleArrow(g, Color.Black, TriangleDirectionEnu.Down, new Point(15, 15), 8));
            Assert.True(ink(down, 11, 11) && ink(down, 19, 11));
            Assert.False(ink(down, 11, 19));

            // square mode: collapsed shows a plus (vertical stroke), open a minus
            var plus = draw(g => ExtendedGraphics.DrawSquare(g, Color.Black, SquareCollapseStateEnu.Closed, new Point(3, 3), 24, false));
            var minus = draw(g => ExtendedGraphics.DrawSquare(g, Color.Black, SquareCollapseStateEnu.Opened, new Point(3, 3), 24, false));
            Assert.True(ink(plus, 15, 12) && ink(plus, 12, 15));
            Assert.False(ink(minus, 15, 12));
            Assert.True(ink(minus, 12, 15));
        }

        [Fact]
        public void ABreadcrumbShowsEachPartOfThePath()
        {
            using (var crumbs = new Mirilix.Plugins.UI.WinForms.Breadcrumb.BreadcrumbControl { Width = 400 })
            {
                crumbs.Path = "C:\\Users\\me\\";
                Assert.Equal("C:\\Users\\me\\", crumbs.Path);
                using (var bmp = new Bitmap(crumbs.Width, crumbs.Height))
                {
                    crumbs.DrawToBitmap(bmp, new Rectangle(0, 0, bmp.Width, bmp.Height));
                    // text is drawn in the first part of the bar, nothing at its far end
                    Func<int, int, int> dark = (x0, x1) => { int n = 0; for (int x = x0; x < x1; x++) for (int y = 0; y < bmp.Height; y++) if (bmp.GetPixel(x, y).GetBrightness() < 0.5f) n++; return n; };
                    Assert.True(dark(0, 150) > 0);
                    Assert.Equal(0, dark(300, 400));
                }
            }
        }
    }
}
