using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using SkiaSharp;
using GDI32 = Mirilix.Core.Utilities.Interop.GDI32;

namespace Mirilix.Windows.View
{
    /// <summary>
    /// Draws marks over the canvas that are not markups yet, such as the pen's live stroke: each
    /// canvas keeps two layers of its client size, one drawn over the page and one whose white
    /// marks invert what lies under them (rubber bands). A draw action runs on its layer, which
    /// keeps what was drawn until an action clears it, and the canvas is repainted with both
    /// layers over the page.
    /// </summary>
    public static class DocumentCanvasScreenDrawing
    {
        // BitBlt's raster operation that combines the source and the screen with XOR (wingdi.h).
        private const int SRCINVERT = 0x00660046;

        private static readonly ConditionalWeakTable<DocumentCanvas, ScreenLayers> s_oLayers = new ConditionalWeakTable<DocumentCanvas, ScreenLayers>();

        /// <summary>
        /// Runs the draw action on the canvas's layer (the inverting one with invertColor) and
        /// repaints the canvas.
        /// </summary>
        public static void DrawToScreen(this DocumentCanvas pCanvas, Action<SKSurface> drawAction, bool invertColor = false)
        {
            s_oLayers.GetValue(pCanvas, c => new ScreenLayers(c)).Draw(drawAction, invertColor);
            pCanvas.Invalidate();
        }

        private sealed class ScreenLayers
        {
            private readonly DocumentCanvas m_oCanvas;
            private Bitmap m_oLayer;
            private Bitmap m_oInvertedLayer;

            public ScreenLayers(DocumentCanvas pCanvas)
            {
                m_oCanvas = pCanvas;
                m_oCanvas.PaintOverlay += OnPaintOverlay;
            }

            public void Draw(Action<SKSurface> pDrawAction, bool pInverted)
            {
                Size size = m_oCanvas.ClientSize;
                if (size.Width <= 0 || size.Height <= 0)
                    return;

                // A layer of another size than the canvas is made again, empty.
                Bitmap layer = pInverted ? m_oInvertedLayer : m_oLayer;
                if (layer == null || layer.Size != size)
                {
                    layer?.Dispose();
                    layer = new Bitmap(size.Width, size.Height, PixelFormat.Format32bppPArgb);
                    if (pInverted)
                        m_oInvertedLayer = layer;
                    else
                        m_oLayer = layer;
                }

                BitmapData data = layer.LockBits(new Rectangle(Point.Empty, size), ImageLockMode.ReadWrite, PixelFormat.Format32bppPArgb);
                try
                {
                    var info = new SKImageInfo(size.Width, size.Height, SKColorType.Bgra8888, SKAlphaType.Premul);
                    using (SKSurface surface = SKSurface.Create(info, data.Scan0, data.Stride))
                    {
                        pDrawAction(surface);
                        surface.Canvas.Flush();
                    }
                }
                finally
                {
                    layer.UnlockBits(data);
                }
            }

            private void OnPaintOverlay(object pSender, PaintEventArgs e)
            {
                if (m_oLayer != null)
                    e.Graphics.DrawImageUnscaled(m_oLayer, 0, 0);

                if (m_oInvertedLayer != null)
                {
                    // Blank pixels are black in the copy and leave the screen as it is; white
                    // marks invert it.
                    IntPtr hdc = e.Graphics.GetHdc();
                    IntPtr memDC = GDI32.CreateCompatibleDC(hdc);
                    IntPtr hBitmap = m_oInvertedLayer.GetHbitmap(Color.Black);
                    IntPtr oldBitmap = GDI32.SelectObject(memDC, hBitmap);
                    GDI32.BitBlt(hdc, 0, 0, m_oInvertedLayer.Width, m_oInvertedLayer.Height, memDC, 0, 0, SRCINVERT);
                    GDI32.SelectObject(memDC, oldBitmap);
                    GDI32.DeleteObject(hBitmap);
                    GDI32.DeleteDC(memDC);
                    e.Graphics.ReleaseHdc(hdc);
                }
            }
        }
    }
}
