using System;
using System.Runtime.InteropServices;

namespace Mirilix.Hydra.Job.WindowHandler
{
    /// <summary>
    /// P/Invoke declarations for GDI device-context and bitmap calls.
    /// </summary>
    class gdi32
    {
        /// <summary>
        /// Raster operation for BitBlt that copies the source pixels straight to the destination.
        /// </summary>
        public const int SRCCOPY = 0x00CC0020; /* dest = source                   */

        /// <summary>
        /// Deletes the specified device context (DC).
        /// </summary>
        /// <param name="hDc">handle to a device context</param>
        /// <returns>If the function succeeds, the return value is nonzero. If the specified device context is not valid or is currently selected into a DC, the return value is zero.</returns>
        [DllImport("gdi32.dll", SetLastError = true)]
        public static extern IntPtr DeleteDC(IntPtr hDc);

        /// <summary>
        /// Deletes a logical pen, brush, font, bitmap, region, or palette, freeing all system resources associated with the object. After the object is deleted, the specified handle is no longer valid.
        /// </summary>
        /// <param name="hDc">A handle to a logical pen, brush, font, bitmap, region, or palette.</param>
        /// <returns>If the function succeeds, the return value is nonzero. If the specified handle is not valid or is currently selected into a DC, the return value is zero.</returns>
        [DllImport("gdi32.dll", SetLastError = true)]
        public static extern IntPtr DeleteObject(IntPtr hDc);

        /// <summary>
        /// Copies a rectangle of pixels from one device context to another. The source rectangle
        /// has the same width and height as the destination. With SetLastError,
        /// Marshal.GetLastWin32Error returns the failure code when false comes back.
        /// </summary>
        [DllImport("gdi32.dll", SetLastError = true)]
        public static extern bool BitBlt(
            IntPtr hdcDest, // handle to destination device context
            int xDest,       // x-coordinate of destination rectangle's upper-left corner
            int yDest,       // y-coordinate of destination rectangle's upper-left corner
            int wDest,      // width of destination rectangle
            int hDest,      // height of destination rectangle
            IntPtr hdcSource, // handle to source device context
            int xSrc,        // x-coordinate of source rectangle's upper-left corner
            int ySrc,        // y-coordinate of source rectangle's upper-left corner
            int RasterOp    // raster operation code
            );

        /// <summary>
        /// The CreateCompatibleBitmap function creates a bitmap compatible with the device that is associated with the specified device context.
        /// </summary>
        /// <param name="hdc">Handle to a device context.</param>
        /// <param name="nWidth">The bitmap width, in pixels.</param>
        /// <param name="nHeight">The bitmap height, in pixels.</param>
        /// <returns>If the function succeeds, the return value is the handle to a compatible bitmap (DDB).</returns>
        [DllImport("gdi32.dll", SetLastError = true)]
        public static extern IntPtr CreateCompatibleBitmap(IntPtr hdc, int nWidth, int nHeight);

        /// <summary>
        /// The CreateCompatibleDC function creates a memory device context (DC) compatible with the specified device.
        /// </summary>
        /// <param name="hdc">Handle to an existing device context. If this handle is NULL, the function creates a memory device context compatible with the application's current screen.</param>
        /// <returns>If the function succeeds, the return value is the handle to a memory device context.</returns>
        [DllImport("gdi32.dll", SetLastError = true)]
        public static extern IntPtr CreateCompatibleDC(IntPtr hdc);

        /// <summary>
        /// The SelectObject function selects an object into the specified device context (DC). The new object replaces the previous object of the same type.
        /// </summary>
        /// <param name="hdc">Handle to the device context.</param>
        /// <param name="bmp">Handle to the object to be selected.</param>
        /// <returns> If the selected object is not a region and the function succeeds, the return value is the handle of the object being replaced. If the selected object is a region and the function succeeds, the return value is one of the following values.</returns>
        [DllImport("gdi32.dll", SetLastError = true)]
        public static extern IntPtr SelectObject(IntPtr hdc, IntPtr bmp);

        /// <summary>
        /// The GetBoundsRect function returns the current accumulated bounding rectangle for the specified device context (DC).
        /// </summary>
        /// <param name="hdc">Handle to the device context.</param>
        /// <param name="Bounds">Pointer to the structure that is to receive the desired bounding rectangle.</param>
        /// <param name="f">Flags</param>
        /// <returns>Returns flags.</returns>
        [DllImport("gdi32.dll", SetLastError = true)]
        public static extern uint GetBoundsRect(
            IntPtr hdc,
            ref Mirilix.Core.Utilities.Interop.User32.RECT Bounds,
            GetBoundsRectFlag f
            );

        /// <summary>
        /// Flags passed to GetBoundsRect in its third argument. These are the only two values
        /// declared.
        /// </summary>
        public enum GetBoundsRectFlag : UInt32
        {
            /// <summary>
            /// Returns the accumulated rectangle and leaves it as it is.
            /// </summary>
            none = 0,
            /// <summary>
            /// Every bit is set, so this value includes any flag bit GetBoundsRect looks at.
            /// </summary>
            clear = 0xFFFFFFFF
        }
    }
}
