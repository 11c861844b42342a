extern alias revu100;
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using DradeZa;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using Mirilix.Core.Graphics;
using Mirilix.Framework.View;
using Mirilix.Framework.View.Input;
using Mirilix.Tests.Framework;
using revu100::Mirilix.Windows.View.Input.Measurement;
using Xunit;

namespace Mirilix.Tests.Part100
{
    using Redline = Mirilix.Framework.Redline;

    // The arc length tool (Revu registers it as "MeasureArc") on the canvas of an open document.
    [Collection("Redline.Core")]
    public class MeasureArcJobs : IDisposable
    {
        private const string KEY = "MeasureArc";

        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "t100-measurearc-" + Guid.NewGuid().ToString("N"));
        private static readonly FieldInfo s_oCanvasContext = typeof(DocumentCanvas).GetField("mDocumentContext", BindingFlags.NonPublic | BindingFlags.Instance);

        private readonly RedlineContainer m_oHost;

        public MeasureArcJobs()
        {
            m_oHost = RedlineContainer.Host;
            Directory.CreateDirectory(m_sDir);
        }

        public void Dispose()
        {
            InputManager im = Redline.Core.InputManager;
            if (!im.IsDefaultInteractionMode)
            {
                im.SetDefaultInteraction(false);
            }
            s_oCanvasContext.SetValue(Redline.Core.ActiveDocumentCanvas, null);
            m_oHost.Unload();
            Directory.Delete(m_sDir, true);
        }

        // The blue pixels the tool paints below the row y, on a white 400 x 300 bitmap.
        private int BluePixelsBelow(DocumentCanvas pCanvas, AInteraction pTool, int y)
        {
            string png = Path.Combine(m_sDir, Guid.NewGuid().ToString("N") + ".png");
            using (IPDFBitmap bitmap = Factory.Worker.CreatePDFBitmap(400, 300, PDFPixelFormat.Format24bppRgb, 1f))
            {
                bitmap.Clear(BBColor.White);
                using (APDFGraphics g = Factory.Worker.CreatePDFGraphics(bitmap, APDFGraphicsType.Normal))
                {
                    pTool.Paint(pCanvas, g);
                }
                bitmap.Save(png, PDFImageFormat.Png);
            }
            int count = 0;
            using (var saved = new Bitmap(png))
            {
                for (int py = y; py < saved.Height; py++)
                    for (int px = 0; px < saved.Width; px++)
                    {
                        Color c = saved.GetPixel(px, py);
                        if (c.B > 150 && c.R < 100 && c.G < 100)
                            count++;
                    }
            }
            return count;
        }

        /// <summary>
        /// Two clicks and a move to a third point on a circle give the circle through the three
        /// points: before the move only the points' crosses are drawn, after it the circle's lower
        /// half, below the three points, is drawn too.
        /// </summary>
        [Fact]
        public void ThreePointsOnACircleDrawTheCircleThroughThem()
        {
            DocumentContext ctx = m_oHost.Load(SamplePdf.Write(Path.Combine(m_sDir, "page.pdf"), new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 400 300] >>",
            }));
            m_oHost.Activate(ctx);
            DocumentCanvas canvas = Redline.Core.ActiveDocumentCanvas;
            // The view hands the canvas its context on Windows (its draw buffer does not start under
            // Mono): the canvas maps screen points through the loaded context's active page.
            s_oCanvasContext.SetValue(canvas, ctx);
            InputManager im = Redline.Core.InputManager;
            if (!im.ContainsInteraction(KEY))
            {
                im.RegisterInteraction(KEY, pKey => new MeasureArc(pKey));
            }
            im.SetCurrentInteraction(KEY);
            var tool = Assert.IsType<MeasureArc>(im.CurrentInteraction);

            // Screen points on the circle of centre (150, 150) and radius 50.
            tool.MouseDownLeft(new MouseEventArgs(MouseButtons.Left, 1, 100, 150, 0), null);
            tool.MouseDownLeft(new MouseEventArgs(MouseButtons.Left, 1, 150, 100, 0), null);
            Assert.Equal(0, BluePixelsBelow(canvas, tool, 160));

            tool.MouseMove(canvas, new MouseEventArgs(MouseButtons.None, 0, 200, 150, 0), null);
            Assert.True(BluePixelsBelow(canvas, tool, 160) > 20);
        }
    }
}
