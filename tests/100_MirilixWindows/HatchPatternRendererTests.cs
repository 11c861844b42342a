extern alias revu100;
using System.Drawing;
using Mirilix.Core.Graphics;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics.ColorSpace.Patterns.Hatch;
using revu100::Mirilix.Windows.Support.Annotations.ComboBoxItems;
using Xunit;

namespace Mirilix.Tests.Part100
{
    public class HatchPatternRendererTests
    {
        /// <summary>
        /// The hatch drop-down's preview tile: one cell of the pattern drawn in the text colour,
        /// with the cell's Y mirrored for the screen; the rest of the cell stays clear.
        /// </summary>
        [Fact]
        public void PreviewTileDrawsTheLineAcrossTheCellInTheForeColor()
        {
            Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            var pattern = new HatchPattern("Lines", null);
            pattern.AddLine(new BBPointF(0f, 0.25f), new BBPointF(1f, 0.25f));
            using (var renderer = new HatchPatternRenderer(pattern))
            using (var brush = renderer.BuildPreviewTextureBrush(Color.Red))
            {
                var tile = (Bitmap)brush.Image;
                int size = (int)pattern.HatchPoints;
                Assert.Equal(size, tile.Width);
                Assert.Equal(size, tile.Height);
                int lineRow = (int)(size * 0.75f);
                var onLine = tile.GetPixel(size / 2, lineRow);
                Assert.True(onLine.A > 0 && onLine.R > onLine.G);
                Assert.Equal(0, tile.GetPixel(size / 2, size / 4).A);
            }
        }
    }
}
