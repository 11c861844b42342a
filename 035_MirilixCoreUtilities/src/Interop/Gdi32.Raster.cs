using System;
using System.Runtime.InteropServices;

// Raster-operation codes and the uncompressed-bitmap constant (values from wingdi.h).
namespace Mirilix.Core.Utilities.Interop
{
    public static partial class GDI32
    {
        /// <summary>Uncompressed RGB for BITMAPINFOHEADER.biCompression.</summary>
        public const int BI_RGB = 0;

        /// <summary>Raster-operation codes for BitBlt.</summary>
        public enum TernaryRasterOperations : uint
        {
            /// <summary>Copies the source rectangle directly to the destination.</summary>
            SRCCOPY = 0x00CC0020
        }

        /// <summary>
        /// The same export as the int overload, with a typed raster operation.
        /// </summary>
        [DllImport(GDI32_DLL)]
        public static extern bool BitBlt(IntPtr hdcDest, int nXDest, int nYDest, int nWidth, int nHeight,
            IntPtr hdcSrc, int nXSrc, int nYSrc, TernaryRasterOperations dwRop);
    }
}
