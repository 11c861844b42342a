using System;
using System.IO;
using System.Windows.Forms;
using DradeZa;
using Mirilix.Core.Graphics;
using Mirilix.Framework.View;
using Mirilix.Tests.Framework;
using Mirilix.Windows.Wheel;
using Windows.UI.Input;
using Xunit;

namespace Mirilix.Tests.Part186
{
    // The wheel functions as the wheel manager makes them when a menu choice is picked: each takes
    // the device's turns and presses for the framework's active document.
    [Collection("Redline.Core")]
    public class WheelFunctionTests : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "t186-wheel-" + Guid.NewGuid().ToString("N"));
        private readonly RedlineContainer m_oHost;

        public WheelFunctionTests()
        {
            m_oHost = RedlineContainer.Host;
            Directory.CreateDirectory(m_sDir);
        }

        public void Dispose()
        {
            m_oHost.Unload();
            Directory.Delete(m_sDir, true);
        }

        private DocumentContext LoadActive()
        {
            DocumentContext ctx = m_oHost.Load(SamplePdf.Write(Path.Combine(m_sDir, "sheet.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 400 300] >>",
            }));
            m_oHost.Activate(ctx);
            return ctx;
        }

        private static RadialControllerRotationChangedEventArgs Turn(double pDegrees)
        {
            return new RadialControllerRotationChangedEventArgs(pDegrees, null);
        }

        /// <summary>
        /// Zoom: each detent zooms the active document one step (the mouse wheel's sensitivity
        /// preference sets the step) in or out; pressing the wheel fits the page.
        /// </summary>
        [Fact]
        public void TurningTheZoomWheelZoomsTheActiveDocumentOneStepAndPressingFitsThePage()
        {
            DocumentContext ctx = LoadActive();
            Assert.Same(ctx, Mirilix.Framework.Redline.Core.ActiveDocumentContext);
            ctx.SetScale(1f, ZoomFitEnu.Custom, false);

            var controller = new RadialController();
            var zoom = new ZoomWheelFunction(controller, false, BBPointF.Empty, BBRectangleF.Empty, 10);
            Assert.False(controller.UseAutomaticHapticFeedback);
            Assert.Equal(2, controller.RotationResolutionInDegrees);

            float step = 1f + APreferences.Keg.MouseWheelSensitivity / 10.0f * 0.5f;
            zoom.RotationChanged(controller, Turn(2));
            Assert.Equal(APreferences.Keg.MouseWheelInvert ? 1f / step : step, ctx.Scale, 3);
            zoom.RotationChanged(controller, Turn(-2));
            Assert.Equal(1f, ctx.Scale, 3);
            Assert.Equal(ZoomFitEnu.Custom, ctx.ScaleType);

            zoom.ButtonClicked(controller, null);
            Assert.Equal(ZoomFitEnu.Page, ctx.ScaleType);
            float fitted = ctx.Scale;
            ctx.SetScale(3f, ZoomFitEnu.Custom, false);
            ctx.DocumentCanvas.ZoomFit(ZoomFitEnu.Page, ctx, false);
            Assert.Equal(fitted, ctx.Scale, 3);
        }

        /// <summary>
        /// Off the screen the wheel zooms about the mouse pointer: the document point under it
        /// stays there. Zooming out stops at the smallest scale (1/16) however far the wheel turns.
        /// </summary>
        [Fact]
        public void ZoomingKeepsThePointUnderThePointerAndStopsAtASixteenth()
        {
            DocumentContext ctx = LoadActive();
            var controller = new RadialController();
            var zoom = new ZoomWheelFunction(controller, false, BBPointF.Empty, BBRectangleF.Empty, 10);
            bool invert = APreferences.Keg.MouseWheelInvert;
            ctx.SetScale(0.07f, ZoomFitEnu.Custom, false);

            for (int i = 0; i < 5; i++)
                zoom.RotationChanged(controller, Turn(invert ? 2 : -2));
            Assert.Equal(0.0625f, ctx.Scale, 4);

            var pointer = ctx.DocumentView.DocumentCanvas.PointToClient(Cursor.Position);
            BBPointF before = ctx.Offset;
            float x = pointer.X - before.X;
            float y = pointer.Y - before.Y;
            zoom.RotationChanged(controller, Turn(invert ? -2 : 2));
            float factor = ctx.Scale / 0.0625f;
            Assert.True(factor > 1f);
            Assert.Equal(pointer.X - x * factor, ctx.Offset.X, 2);
            Assert.Equal(pointer.Y - y * factor, ctx.Offset.Y, 2);
        }
    }
}
