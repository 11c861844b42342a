extern alias revu100;
using System.Drawing;
using Mirilix.Core.Graphics;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics.ColorSpace.Patterns.Hatch;
using revu100::Mirilix.Windows.Dependencies;
using revu100::Mirilix.Windows.Support.Annotations.ComboBoxItems;
using Xunit;

namespace Mirilix.Tests.Part100
{
    public class WinFactoryRevuTests
    {
        /// <summary>
        /// The program's factory, installed as the engine's factory, hands out the program's hatch preview renderer
        /// for a pattern (the Windows factory base it extends has none), and that renderer draws the pattern's tile.
        /// </summary>
        [Fact]
        public void TheProgramFactoryHandsOutTheHatchPreviewRenderer()
        {
            Factory.Create(new WinFactoryRevu());
            WinPDFFactoryBase.Create(true);
            var pattern = new HatchPattern("Lines", null);
            pattern.AddLine(new BBPointF(0f, 0.25f), new BBPointF(1f, 0.25f));

            var renderer = Assert.IsType<HatchPatternRenderer>(Factory.Worker.CreateHatchPatternRenderer(pattern));
            using (renderer)
            using (var brush = renderer.BuildPreviewTextureBrush(Color.Red))
            {
                Assert.Equal((int)pattern.HatchPoints, brush.Image.Width);
            }
        }
    }
}
