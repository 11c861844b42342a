/*
 * Composes a frame on GPU surfaces through Skia, copies the finished pixels into a GDI
 * device-independent bitmap, and blits them onto the window during a paint event. SetScreenSize
 * has to run before any drawing, because it creates the screen surface, the four offscreen
 * surfaces and the GDI bitmap that the other methods use; HasValidBuffers reports whether that has
 * happened. The foreground, queued callback drawings and the crosshair are composited onto
 * ScreenSurface, and BlitToScreen reads that surface back to the CPU. GDI handles and surfaces are
 * freed by Dispose and, failing that, by the finalizer.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.Interop;
using DradeZa.PDFGraphicsWin.Skia;
using OpenTK.Graphics.OpenGL;
using SkiaSharp;

namespace Mirilix.Windows.View
{
    public class GPUScreenDrawer : IScreenDrawer, IDisposable
    {
        #region Private Members
        private readonly GRContext _grContext;

        private SKSurface _actionSurface;
        private SKSurface _invertedSurface;
        private SKSurface _crosshairSurface;

        private GRBackendRenderTarget _renderTarget;
        /// <summary>
        /// False while the render target is the one passed to the constructor, which the caller
        /// owns. It becomes true after the first SetScreenSize, when this class creates its own
        /// target and must dispose it.
        /// </summary>
        private bool _ownsRenderTarget;
        private SKSurface _foregroundGpuSurface;
        #endregion

        public RenderSurfaceSk ScreenSurface { get; private set; }

        /// <summary>
        /// GDI memory device context, DIB section and the DIB's pixel memory, all created in
        /// SetScreenSize. BlitToScreen reads GPU pixels straight into _pixelData and blits the
        /// bitmap.
        /// </summary>
        private IntPtr _hdc;
        private IntPtr _hBitmap;
        private IntPtr _pixelData;
        /// <summary>
        /// When true, the next DrawForegroundSurface copies its argument into the cached GPU
        /// surface. While false, that call reuses the cached copy and ignores its argument.
        /// SetScreenSize sets it because the foreground surface has just been recreated.
        /// </summary>
        public bool FreshBuffer { get; set; }
        /// <summary>
        /// Drawing callbacks queued for the next DrawSupplementalSurfaces, which runs each one once
        /// and then empties the lists.
        /// </summary>
        public List<Action<SKSurface>> ActionActions { get; } = new List<Action<SKSurface>>();
        public List<Action<SKSurface>> InvertedActions { get; } = new List<Action<SKSurface>>();

        public GPUScreenDrawer(GRContext grContext, GRBackendRenderTarget renderTarget)
        {
            _grContext = grContext;
            _renderTarget = renderTarget;
        }

        /// <summary>
        /// Frees surfaces and GDI handles if Dispose was never called; the render target is
        /// released only by Dispose.
        /// </summary>
        ~GPUScreenDrawer()
        {
            CleanupNativeResources();
        }

        public void Dispose()
        {
            CleanupNativeResources();
            if (_ownsRenderTarget)
            {
                _renderTarget?.Dispose();
            }
            GC.SuppressFinalize(this); // Prevent finalization if Dispose is called.
        }

        public void DrawForegroundSurface(SKSurface foregroundSurface)
        {
            if (FreshBuffer)
            {
                _foregroundGpuSurface.Canvas.DrawSurface(foregroundSurface, 0, 0, SKPaints.White);
                FreshBuffer = false;
            }

            // The cached copy is composited on every call, so the screen gets the foreground even
            // when the source was not copied again.
            ScreenSurface.Surface.Canvas.DrawSurface(_foregroundGpuSurface, 0, 0, SKPaints.White);
        }

        public void BlitToScreen(PaintEventArgs e)
        {
            var surface = ScreenSurface.Surface;
            // Pending canvas commands are submitted here, and GL.Finish blocks until the GPU has
            // run them, so ReadPixels sees the whole frame.
            surface.Canvas.Flush();

            //GPU pathway requires a global flush command
            GL.Finish();
            // Reads the full screen as top-down BGRA rows into the DIB memory, which is the byte
            // order of a 32-bit BI_RGB DIB. Each row takes 4 bytes per pixel, for example 3200
            // bytes for an 800-pixel-wide target.
            surface.ReadPixels(new SKImageInfo(ScreenSurface.Width, ScreenSurface.Height, SKColorType.Bgra8888, SKAlphaType.Premul), _pixelData, 4 * _renderTarget.Width, 0, 0);

            var clipRect = e.ClipRectangle;
            var screenHdc = e.Graphics.GetHdc();
            var internalHdc = _hdc;
            // The DIB must be selected into the memory DC to serve as a BitBlt source. The
            // previous object is put back afterwards so the DIB can later be deleted.
            var prevObject = GDI32.SelectObject(internalHdc, _hBitmap);
            // Only the invalidated clip rectangle is copied, taken from the same coordinates in
            // the DIB.
            var error = GDI32.BitBlt(screenHdc, clipRect.X, clipRect.Y, clipRect.Width, clipRect.Height, internalHdc, clipRect.X, clipRect.Y, 0x00CC0020); //SRCCOPY
            GDI32.SelectObject(internalHdc, prevObject);
            e.Graphics.ReleaseHdc(screenHdc);
        }

        public void SetScreenSize(BBSize screenSize)
        {
            // Every size-dependent resource is rebuilt, so the old surfaces and GDI objects are
            // released first.
            CleanupNativeResources();
            var width = screenSize.Width;
            var height = screenSize.Height;

            var previousTarget = _renderTarget;
            // The new target reuses the old target's sample count, stencil bits and framebuffer
            // info, and changes only its size.
            _renderTarget = new GRBackendRenderTarget(width, height, _renderTarget.SampleCount,
                                            _renderTarget.StencilBits, _renderTarget.GetGlFramebufferInfo());
            // The constructor's target is not disposed here because the caller owns it; targets
            // created by this method are.
            if (_ownsRenderTarget)
            {
                previousTarget.Dispose();
            }
            _ownsRenderTarget = true;

            // BottomLeft matches the OpenGL framebuffer origin, so drawing is not flipped
            // vertically.
            ScreenSurface = new RenderSurfaceSk(
                                SKSurface.Create(_grContext, _renderTarget, GRSurfaceOrigin.BottomLeft, SKColorType.Rgba8888));

            // The four offscreen surfaces are screen-sized GPU surfaces that are composited onto
            // ScreenSurface.
            _foregroundGpuSurface = SKSurface.Create(_grContext, false, new SKImageInfo(width, height, SKColorType.Rgba8888));
            _actionSurface = SKSurface.Create(_grContext, false, new SKImageInfo(width, height, SKColorType.Rgba8888));
            _invertedSurface = SKSurface.Create(_grContext, false, new SKImageInfo(width, height, SKColorType.Rgba8888));
            _crosshairSurface = SKSurface.Create(_grContext, false, new SKImageInfo(width, height, SKColorType.Rgba8888));

            // A negative biHeight makes row 0 the top row, matching the order in which ReadPixels
            // writes; with a positive height the picture would appear upside down.
            GDI32.BITMAPINFO bitmapInfo = new GDI32.BITMAPINFO
            {
                bmiheader = new GDI32.BITMAPINFOHEADER
                {
                    biSize = System.Runtime.InteropServices.Marshal.SizeOf(typeof(GDI32.BITMAPINFOHEADER)),
                    biWidth = width,
                    biHeight = -height, //negative for top-down direction
                    biPlanes = 1,
                    biCompression = 0, //BI_RGB
                    biBitCount = 32
                }
            };

            _hdc = GDI32.CreateCompatibleDC(IntPtr.Zero);
            // CreateDIBSection returns the bitmap handle and, through _pixelData, a pointer to its
            // pixel memory. That pointer stays valid until DeleteObject frees the bitmap.
            _hBitmap = GDI32.CreateDIBSection(_hdc, ref bitmapInfo, 0, out _pixelData, IntPtr.Zero, 0);
            FreshBuffer = true;
        }

        public bool HasValidBuffers()
        {
            return ScreenSurface != null && _foregroundGpuSurface != null && _actionSurface != null && _invertedSurface != null && _crosshairSurface != null;
        }

        /// <summary>
        /// Runs the queued callbacks on their surfaces and composites each surface once. Nothing
        /// here clears those surfaces, so earlier drawings stay on them unless a callback clears
        /// them. An empty list skips both the callbacks and the compositing.
        /// </summary>
        public void DrawSupplementalSurfaces()
        {
            if (ActionActions.Count > 0)
            {
                foreach (var action in ActionActions)
                {
                    action(_actionSurface);
                }
                ActionActions.Clear();
                ScreenSurface.Surface.Canvas.DrawSurface(_actionSurface, 0, 0);
            }

            if (InvertedActions.Count > 0)
            {
                foreach (var action in InvertedActions)
                {
                    action(_invertedSurface);
                }
                InvertedActions.Clear();
                // Difference blending makes white content on the inverted surface invert the
                // screen beneath it, so those marks stay visible on any background.
                ScreenSurface.Surface.Canvas.DrawSurface(_invertedSurface, 0, 0, SKPaints.BlendDifference);
            }

            ScreenSurface.Surface.Canvas.Flush();
        }

        public void DrawCrosshair(BBPoint location)
        {
            // Cleared on each call, so only the newest crosshair position is shown.
            _crosshairSurface.Canvas.Clear();

            using (var path = new SKPath())
            {
                // Two 1-pixel bands: a vertical one at X across the full height and a horizontal
                // one at Y across the full width. For example, location (120, 40) gives rectangles
                // 120..121 by 0..height and 0..width by 40..41.
                path.AddRect(new SKRect(location.X, 0, location.X + 1, ScreenSurface.Height), SKPathDirection.Clockwise);
                _crosshairSurface.Canvas.DrawPath(path, SKPaints.SnapColor);
            }
            using (var path = new SKPath())
            {
                path.AddRect(new SKRect(0, location.Y, ScreenSurface.Width, location.Y + 1), SKPathDirection.Clockwise);
                _crosshairSurface.Canvas.DrawPath(path, SKPaints.SnapColor);
            }

            ScreenSurface.Surface.Canvas.DrawSurface(_crosshairSurface, 0, 0, SKPaints.BlendDifference);
            ScreenSurface.Surface.Canvas.Flush();
        }

        private void CleanupNativeResources()
        {
            ScreenSurface?.Dispose(); //render targets created on resize are released in SetScreenSize and Dispose

            _foregroundGpuSurface?.Dispose();
            _actionSurface?.Dispose();
            _invertedSurface?.Dispose();
            _crosshairSurface?.Dispose();

            // Handles are reset to zero after deletion, so a later call from a resize or from
            // Dispose does not free them again.
            if (_hBitmap != IntPtr.Zero)
            {
                GDI32.DeleteObject(_hBitmap);
                _hBitmap = IntPtr.Zero;
            }
            if (_hdc != IntPtr.Zero)
            {
                GDI32.DeleteDC(_hdc);
                _hdc = IntPtr.Zero;
            }
        }
    }
}
