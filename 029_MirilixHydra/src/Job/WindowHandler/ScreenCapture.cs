using System;
using System.Drawing;
using Mirilix.Core.Utilities.Interop;
using GDI32 = Mirilix.Hydra.Job.WindowHandler.gdi32;

namespace Mirilix.Hydra.Job.WindowHandler
{
    public class ScreenCapture
    {
        public const int SRCCOPY = 0x00CC0020;
        public static Bitmap Window(IntPtr wndHWND, int x, int y, int width, int height)
        {
            IntPtr hdc_source = User32.GetDC(wndHWND);
            IntPtr hdc_dest = GDI32.CreateCompatibleDC(hdc_source);

            IntPtr hBitmap = GDI32.CreateCompatibleBitmap(hdc_source, width, height);
            if (hBitmap == IntPtr.Zero)
            {
                User32.ReleaseDC(wndHWND, hdc_source);
                GDI32.DeleteDC(hdc_dest);
                return null;
            }

            IntPtr hBitmapOld = GDI32.SelectObject(hdc_dest, hBitmap);
            GDI32.BitBlt(hdc_dest, 0, 0, width, height, hdc_source, x, y, SRCCOPY);
            GDI32.SelectObject(hdc_dest, hBitmapOld);

            Bitmap bmp = Image.FromHbitmap(hBitmap);
            User32.ReleaseDC(wndHWND, hdc_source);
            GDI32.DeleteDC(hdc_dest);
            GDI32.DeleteObject(hBitmap);

            return bmp;
        }

        public static Bitmap GetImage(IntPtr hwnd)
        {
            User32.RECT rect;

            Window win = new Window("", hwnd);
            rect = win.Info.rcWindow;
            IntPtr hdesktop = User32.GetDesktopWindow();

            return Window(hdesktop, rect.Left, rect.Top, rect.Right - rect.Left, rect.Bottom - rect.Top);
        }

        public static Bitmap GetDesktopImage()
        {
            IntPtr hBitmap = IntPtr.Zero;
            Bitmap bmp = null;

            User32.SIZE size;
            IntPtr hDC = User32.GetDC(User32.GetDesktopWindow());
            IntPtr hMemDC = GDI32.CreateCompatibleDC(hDC);

            size.cx = User32.GetSystemMetrics(User32.SystemMetric.SM_CXSCREEN);
            size.cy = User32.GetSystemMetrics(User32.SystemMetric.SM_CYSCREEN);

            hBitmap = GDI32.CreateCompatibleBitmap(hDC, size.cx, size.cy);

            if (hBitmap != IntPtr.Zero)
            {
                IntPtr hOld = GDI32.SelectObject(hMemDC, hBitmap);
                GDI32.BitBlt(hMemDC, 0, 0, size.cx, size.cy, hDC, 0, 0, SRCCOPY);
                GDI32.SelectObject(hMemDC, hOld);
                GDI32.DeleteDC(hMemDC);
                User32.ReleaseDC(User32.GetDesktopWindow(), hDC);
                bmp = Image.FromHbitmap(hBitmap);
                GDI32.DeleteObject(hBitmap);

                return bmp;
            }
            return null;
        }
    }
}
