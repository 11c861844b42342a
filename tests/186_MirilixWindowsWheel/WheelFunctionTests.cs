using System;
using System.IO;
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

        /// <summary>
        /// Zoom: pressing the wheel fits the page of the active document. (Turning it zooms through
        /// the canvas, which holds no document under Mono: its draw buffer calls gdi32.)
        /// </summary>
        [Fact]
        public void PressingTheZoomWheelFitsThePage()
        {
            DocumentContext ctx = LoadActive();
            Assert.Same(ctx, Mirilix.Framework.Redline.Core.ActiveDocumentContext);
            ctx.SetScale(1f, ZoomFitEnu.Custom, false);

            var controller = new RadialController();
            var zoom = new ZoomWheelFunction(controller, false, BBPointF.Empty, BBRectangleF.Empty, 10);
            Assert.False(controller.UseAutomaticHapticFeedback);
            Assert.Equal(2, controller.RotationResolutionInDegrees);

            zoom.ButtonClicked(controller, null);
            Assert.Equal(ZoomFitEnu.Page, ctx.ScaleType);
            float fitted = ctx.Scale;
            ctx.SetScale(3f, ZoomFitEnu.Custom, false);
            ctx.DocumentCanvas.ZoomFit(ZoomFitEnu.Page, ctx, false);
            Assert.Equal(fitted, ctx.Scale, 3);
        }
    }
}
