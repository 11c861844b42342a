using DradeZa.Dependencies;
using Mirilix.Core.Graphics;
using Mirilix.Windows.PDF.Dependencies;
using Xunit;

namespace Mirilix.Tests.WindowsPDF
{
    /// <summary>The engine's services reached through the Windows factory the program installs at its start.</summary>
    public class WinFactoryJobs
    {
        [Fact]
        public void TheEngineHitTestsARingThroughTheWindowsFactory()
        {
            Factory.Create(new WinFactoryBase());

            using (IHitTester ring = Factory.Worker.GetHitTestFactory().CreateEllipseWithHoleHitTester(
                new BBRectangleF(0, 0, 100, 100), new BBRectangleF(25, 25, 50, 50), new BBMatrix()))
            {
                Assert.True(ring.HitTest(new BBPointF(10, 50)));
                Assert.False(ring.HitTest(new BBPointF(50, 50)));
                Assert.False(ring.HitTest(new BBPointF(150, 50)));
            }
        }
    }
}
