using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.Interop;
using DradeZa.PDFGraphicsWin.Skia;
using Mirilix.Windows.UI.Themes;
using SkiaSharp;

namespace Mirilix.Windows.View
{
    public class BitBlitScreenDrawer : IScreenDrawer, IDisposable
    {
        public RenderSurfaceSk ScreenSurface { get; private set;}        
        private IntPtr _hdc;
        private IntPtr _hBitmap;

        /// <summary>
        /// Lets the class know whether the ScreenSurface has new pixels
        /// </summary>
        public bool FreshBuffer
        {
            get;
            set;
        }

        /// <summary>
        /// Frees the GDI handles if Dispose was never called.
        /// </summary>
        ~BitBlitScreenDrawer()
        {
            CleanupNativeResources();
        }

        public void Dispose()
        {
            CleanupNativeResources();
            GC.SuppressFinalize(this);
        }
        public void DrawForegroundSurface(SKSurface foregroundSurface) {
            ScreenSurface.Surface.Canvas.DrawSurface(foregroundSurface, 0, 0, SKPaints.White);
        }

        public void BlitToScreen(PaintEventArgs e)
        {
            // Until SetScreenSize has run, there is nothing to copy, so the view is filled with
            // the canvas colour instead.
            if (_hBitmap != IntPtr.Zero)
            {
                var targetHdc = e.Graphics.GetHdc();
                var srcHdc = _hdc;
                // The bitmap is selected into the memory DC only for the duration of the copy, and
                // the previous object is restored afterwards.
                var old = GDI32.SelectObject(srcHdc, _hBitmap);

                // The COPY flag inside of BitBlit is the fastest method of blitting to my knowledge. Quality can be higher using direct form drawing in .NET
                // however that is a pretty slow method of interop and would bring Revu to a crawl.
                GDI32.BitBlt(targetHdc, 0, 0, ScreenSurface.Width, ScreenSurface.Height, srcHdc, 0, 0, GDI32.TernaryRasterOperations.SRCCOPY);

                GDI32.SelectObject(srcHdc, old);
                // The HDC must be released before the Graphics object is used again.
                e.Graphics.ReleaseHdc(targetHdc);
            }
            else
            {
                e.Graphics.Clear(BBTheme.Theme.CanvasColor);
            }

        }

        /// <summary>
        /// Resizes the hidden surface to match the render size before we blit
        /// </summary>
        public void SetScreenSize(BBSize screenSize)
        {
            // Releases the previous surface before its bitmap, so the surface never outlives the
            // pixel memory it points into.
            CleanupNativeResources();

            GDI32.BITMAPINFO outBmpInfo;

            outBmpInfo = new GDI32.BITMAPINFO();
            outBmpInfo.bmiheader.biSize = Marshal.SizeOf(typeof(GDI32.BITMAPINFOHEADER));
            outBmpInfo.bmiheader.biWidth = screenSize.Width;
            // A negative height makes the DIB top-down, so row 0 is the top of the view, matching
            // Skia's row order; line 87 negates it back to a positive height.
            outBmpInfo.bmiheader.biHeight = -screenSize.Height;
            outBmpInfo.bmiheader.biPlanes = 1;
            outBmpInfo.bmiheader.biCompression = GDI32.BI_RGB;
            outBmpInfo.bmiheader.biBitCount = 32;

            _hdc = GDI32.CreateCompatibleDC(IntPtr.Zero);
            _hBitmap = GDI32.CreateDIBSection(_hdc, ref outBmpInfo, 0, out var pixelBufferPointer, IntPtr.Zero, 0);

            // The stride is 4 bytes per pixel with no padding, since 32-bit DIB rows are already
            // DWORD-aligned; a width of 800 gives 3200 bytes per row. The surface draws straight
            // into the DIB's pixel memory.
            ScreenSurface = new RenderSurfaceSk(outBmpInfo.bmiheader.biWidth, -outBmpInfo.bmiheader.biHeight, 4 * outBmpInfo.bmiheader.biWidth, pixelBufferPointer);
        }

        private void CleanupNativeResources()
        {
            ScreenSurface?.Dispose();

            if (_hBitmap != IntPtr.Zero) {
                GDI32.DeleteObject(_hBitmap);
                _hBitmap = IntPtr.Zero;
            }

            if (_hdc != IntPtr.Zero) {
                GDI32.DeleteDC(_hdc);
                _hdc = IntPtr.Zero;
            }
        }
    }
}
