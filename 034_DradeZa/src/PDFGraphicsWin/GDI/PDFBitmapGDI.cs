/*
 * Adapts a System.Drawing bitmap to the renderer's INativeBitmap and IRenderSurface interfaces,
 * keeping a PDF pixel format and a stride computed by PDFBitmap.StrideSize beside it. The
 * constructors work in one of four ways: GDI allocates the pixels, the bitmap wraps caller memory,
 * it adopts an existing Bitmap, or it copies a byte array into unmanaged memory that this object
 * frees in Dispose. Pixel access goes through LockBits and UnlockBits, which allow one lock at a
 * time. LockBitsByteArr copies the locked rows into a managed array and always unlocks, and
 * ComputeChecksum hashes that array. Palette helpers convert between GDI palettes and ARGB
 * integers for the indexed formats.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using DradeZa.PDFGraphics.Rendering;
using Mirilix.Core.Graphics;

using System.Diagnostics;
using Mirilix.Core.SharedUtilities.IO;
using Mirilix.Core.Utilities.Cryptography;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.Dependencies;
using DradeZa.Util;

using Color = System.Drawing.Color;
using ColorPalette = System.Drawing.Imaging.ColorPalette;
using ImageFormat = System.Drawing.Imaging.ImageFormat;
using Point = System.Drawing.Point;
using Rectangle = System.Drawing.Rectangle;
using PixelFormat = System.Drawing.Imaging.PixelFormat;

namespace DradeZa.PDFGraphicsWin.GDI
{
    public class PDFBitmapGDI : INativeBitmap, IRenderSurface
    {
        private System.Drawing.Bitmap m_oBitmap;
        /// <summary>
        /// Non-null only between LockBits and UnlockBits; LockBits uses it to refuse a second lock.
        /// </summary>
        private System.Drawing.Imaging.BitmapData m_oLockedBitmapData;
        private PDFPixelFormat m_ePDFPixelFormat;
        /// <summary>
        /// Computed from width and format by PDFBitmap.StrideSize rather than read from GDI, which
        /// is why LockBitsByteArr compares it with the stride GDI reports when locked.
        /// </summary>
        private int m_iStride;

        public IPDFGraphicsFactory PDFGraphicsFactory => PDFGraphicsFactoryGDI.Instance;

        /// <summary>
        /// Width, Height and Size report zero or empty once Dispose has cleared the bitmap.
        /// </summary>
        public int Width => m_oBitmap?.Width ?? 0;

        public int Height => m_oBitmap?.Height ?? 0;

        public BBSize Size => m_oBitmap?.Size.ToBB() ?? BBSize.Empty;

        public int Stride
        {
            get { return m_iStride; }
        }

        public PDFPixelFormat PDFPixelFormat
        {
            get { return m_ePDFPixelFormat; }
        }

        /// <summary>
        /// Whether this bitmap may have transparency.
        /// 
        /// other formats might have transparency, but calling code does not assume they do
        /// </summary>
        public bool HasTransparency => PDFPixelFormat == PDFPixelFormat.Format32bppArgb;

        #region Conversions

        /// <summary>
        /// Converts each entry to its packed ARGB integer in the same index order; the loop runs
        /// downward but fills the matching positions.
        /// </summary>
        public static int[] PaletteToIntArray(ColorPalette pPalette)
        {
            var paletteEntries = pPalette.Entries;
            var oReturn = new int[paletteEntries.Length];
            for (var i = paletteEntries.Length - 1; i >= 0; i--)
            {
                oReturn[i] = paletteEntries[i].ToArgb();
            }
            return oReturn;
        }

        /// <summary>
        /// Overwrites only the first min(palette entries, values) slots of the given palette; e.g.
        /// a 256-entry palette given 2 values keeps entries 2 to 255. Image.Palette hands out a
        /// copy, so callers must assign the returned palette back to Bitmap.Palette, as the
        /// constructors do.
        /// </summary>
        public static ColorPalette PaletteFromIntArray(ColorPalette pBmpPalette, int[] pPalette)
        {
            for (var i = Math.Min(pBmpPalette.Entries.Length, pPalette.Length) - 1; i >= 0; i--)
            {
                pBmpPalette.Entries[i] = Color.FromArgb(pPalette[i]);
            }
            return pBmpPalette;
        }

        /// <summary>
        /// Decodes the stream with GDI and adopts the result, whose own pixel format decides the
        /// PDF format through ConvertFormat.
        /// </summary>
        public static PDFBitmapGDI FromStream(Stream pStream)
        {
            return new PDFBitmapGDI(System.Drawing.Image.FromStream(pStream) as System.Drawing.Bitmap);
        }

        #endregion

        /// <summary>
        /// Unmanaged pixel buffer owned by this object, set only by the byte-array constructor and
        /// freed in Dispose; zero means GDI or a caller owns the pixels.
        /// </summary>
        private IntPtr m_oData = IntPtr.Zero;

        /// <summary>
        /// GDI allocates and owns the pixel memory here; the bitmap starts unlocked.
        /// </summary>
        public PDFBitmapGDI(int pWidth, int pHeight, PDFPixelFormat pPixelFormat)
        {
            m_ePDFPixelFormat = pPixelFormat;
            m_iStride = PDFBitmap.StrideSize(pWidth, pPixelFormat);
            m_oBitmap = new System.Drawing.Bitmap(pWidth, pHeight, ConvertFormat(pPixelFormat));
            m_oLockedBitmapData = null;
        }

        /// <summary>
        /// Wraps pixel memory owned by the caller, which must stay valid and unmoved for the
        /// bitmap's whole lifetime. GDI lays rows out with pStride, while the Stride property
        /// reports the value computed from width and format.
        /// </summary>
        public PDFBitmapGDI(int pWidth, int pHeight, int pStride, PDFPixelFormat pPixelFormat, IntPtr pPixelData, int[] pPaletteEntries = null)
        {
            m_ePDFPixelFormat = pPixelFormat;
            m_iStride = PDFBitmap.StrideSize(pWidth, pPixelFormat);
            m_oLockedBitmapData = null;
            m_oBitmap = new System.Drawing.Bitmap(pWidth, pHeight, pStride, ConvertFormat(pPixelFormat), pPixelData);
            // Only the indexed formats carry a palette; with null entries GDI's default palette
            // stays in place.
            switch (m_ePDFPixelFormat)
            {
                case PDFPixelFormat.Format1bppIndexed:
                case PDFPixelFormat.Format8bppIndexed:
                    if (pPaletteEntries != null)
                        m_oBitmap.Palette = PaletteFromIntArray(m_oBitmap.Palette, pPaletteEntries);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Adopts the given bitmap without copying it, so Dispose will dispose it. GDI formats not
        /// listed in ConvertFormat are tracked as 32bpp ARGB, although the bitmap itself keeps its
        /// own format.
        /// </summary>
        public PDFBitmapGDI(System.Drawing.Bitmap pBmp)
        {
            m_ePDFPixelFormat = ConvertFormat(pBmp.PixelFormat);
            m_iStride = PDFBitmap.StrideSize(pBmp.Width, m_ePDFPixelFormat);
            m_oLockedBitmapData = null;
            m_oBitmap = pBmp;
        }

        /// <summary>
        /// Goes through the byte-array constructor, which copies the bytes into its own unmanaged
        /// buffer, so the result never shares pixel memory with pBmp.
        /// </summary>
        public PDFBitmapGDI(PDFBitmap pBmp) : this(pBmp.Width, pBmp.Height,
                                                    pBmp.PDFPixelFormat, pBmp.GetBytes(), pBmp.PaletteEntries)
        {
        }

        /// <summary>
        /// Expects pData to hold Height rows laid out with the computed stride. The bytes are
        /// copied into unmanaged memory this object owns, so the bitmap does not depend on the
        /// managed array staying pinned or alive.
        /// </summary>
        public PDFBitmapGDI(int pWidth, int pHeight, PDFPixelFormat pPixelFormat, byte[] pData, int[] pPaletteEntries = null)
        {
            m_ePDFPixelFormat = pPixelFormat;
            m_iStride = PDFBitmap.StrideSize(pWidth, pPixelFormat);
            m_oLockedBitmapData = null;

            m_oData = Marshal.AllocHGlobal(pData.Length);
            Marshal.Copy(pData, 0, m_oData, pData.Length);

            m_oBitmap = new System.Drawing.Bitmap(pWidth, pHeight, m_iStride, ConvertFormat(pPixelFormat), m_oData);
            switch (m_ePDFPixelFormat)
            {
                case PDFPixelFormat.Format1bppIndexed:
                case PDFPixelFormat.Format8bppIndexed:
                    if (pPaletteEntries != null)
                        m_oBitmap.Palette = PaletteFromIntArray(m_oBitmap.Palette, pPaletteEntries);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Both interface Clone methods return the same independent copy made by the public Clone.
        /// </summary>
        IRenderSurface IRenderSurface.Clone() => Clone();

        INativeBitmap INativeBitmap.Clone() => Clone();
        
		/// <summary>
		/// The copy goes through the adopting constructor, so it owns no unmanaged buffer even when
		/// this instance does, and it can be disposed independently.
		/// </summary>
		public PDFBitmapGDI Clone()
        {
            // Clones in the bitmap's own pixel format, which produces a separate image with its own
            // pixel data.
            return new PDFBitmapGDI(m_oBitmap.Clone(new System.Drawing.Rectangle(0, 0, Width, Height), m_oBitmap.PixelFormat));
        }

        /// <summary>
        /// Disposes the GDI bitmap before freeing m_oData because the bitmap may point into that
        /// buffer. Both references are cleared, so a second call does nothing more.
        /// </summary>
        public virtual void Dispose()
        {
            if (m_oBitmap != null)
            {
                m_oBitmap.Dispose();
            }
            if (m_oData != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(m_oData);
                m_oData = IntPtr.Zero;
            }
            m_oBitmap = null;
        }

        public System.Drawing.Bitmap Bitmap
        {
            get { return m_oBitmap; }
        }

        public void SetResolution(float pHorizonalDPI, float pVerticalDPI)
        {
            m_oBitmap.SetResolution(pHorizonalDPI, pVerticalDPI);
        }


        /// <summary>
        /// Rotating 180 degrees and then mirroring horizontally amounts to a pure top-to-bottom
        /// flip.
        /// </summary>
        public void FlipVertical()
        {
            m_oBitmap.RotateFlip(
                System.Drawing.RotateFlipType.Rotate180FlipX
            );
        }

        public float HorizontalResolution => m_oBitmap.HorizontalResolution;
        public float VerticalResolution => m_oBitmap.VerticalResolution;

        /// <summary>
        /// Maps GDI formats to PDF formats; any format not listed, such as 16bpp or 32bpp RGB, is
        /// reported as 32bpp ARGB.
        /// </summary>
        private static PDFPixelFormat ConvertFormat(PixelFormat pPixelFormat)
        {
            switch (pPixelFormat)
            {
                case PixelFormat.Format1bppIndexed:
                    return PDFPixelFormat.Format1bppIndexed;
                case PixelFormat.Format8bppIndexed:
                    return PDFPixelFormat.Format8bppIndexed;
                case PixelFormat.Format24bppRgb:
                    return PDFPixelFormat.Format24bppRgb;
                case PixelFormat.Format32bppArgb:
                default:
                    return PDFPixelFormat.Format32bppArgb;
            }
        }

        /// <summary>
        /// Reverse mapping used when creating and locking bitmaps; PDF formats not listed become
        /// 32bpp ARGB.
        /// </summary>
        private static PixelFormat ConvertFormat(PDFPixelFormat pPixelFormat)
        {
            switch (pPixelFormat)
            {
                case PDFPixelFormat.Format1bppIndexed:
                    return PixelFormat.Format1bppIndexed;
                case PDFPixelFormat.Format8bppIndexed:
                    return PixelFormat.Format8bppIndexed;
                case PDFPixelFormat.Format24bppRgb:
                    return PixelFormat.Format24bppRgb;
                default:
                    return PixelFormat.Format32bppArgb;
            }
        }

        /// <summary>
        /// Unknown image formats trip the assertion in debug builds and are saved as BMP either
        /// way; the same mapping is repeated in the two overloads below.
        /// </summary>
        public void Save(Stream pStream, PDFImageFormat pImageFormat)
        {
            var eImgFormat = ImageFormat.Bmp;

            switch (pImageFormat)
            {
                case PDFImageFormat.Bmp:
                    eImgFormat = ImageFormat.Bmp;
                    break;
                case PDFImageFormat.Gif:
                    eImgFormat = ImageFormat.Gif;
                    break;
                case PDFImageFormat.Jpeg:
                    eImgFormat = ImageFormat.Jpeg;
                    break;
                case PDFImageFormat.Png:
                    eImgFormat = ImageFormat.Png;
                    break;
                case PDFImageFormat.Tiff:
                    eImgFormat = ImageFormat.Tiff;
                    break;
                default:
                    Debug.Assert(false);
                    eImgFormat = ImageFormat.Bmp;
                    break;
            }

            m_oBitmap.Save(pStream, eImgFormat);
        }

        /// <summary>
        /// Opens the target in Create mode with write access and no sharing, and closes it when the
        /// save finishes or throws.
        /// </summary>
        public void Save(IFileSource pFileSource, PDFImageFormat pImageFormat)
        {
            var eImgFormat = ImageFormat.Bmp;

            switch (pImageFormat)
            {
                case PDFImageFormat.Bmp:
                    eImgFormat = ImageFormat.Bmp;
                    break;
                case PDFImageFormat.Gif:
                    eImgFormat = ImageFormat.Gif;
                    break;
                case PDFImageFormat.Jpeg:
                    eImgFormat = ImageFormat.Jpeg;
                    break;
                case PDFImageFormat.Png:
                    eImgFormat = ImageFormat.Png;
                    break;
                case PDFImageFormat.Tiff:
                    eImgFormat = ImageFormat.Tiff;
                    break;
                default:
                    Debug.Assert(false);
                    eImgFormat = ImageFormat.Bmp;
                    break;
            }

            using (var oStream = pFileSource.OpenFile(BBFileMode.Create, BBFileAccess.Write, BBFileShare.None))
            {
                m_oBitmap.Save(oStream, eImgFormat);
            }
        }

        /// <summary>
        /// Uses the same format mapping, with GDI opening and writing the path itself.
        /// </summary>
        public void Save(string pFilename, PDFImageFormat pImageFormat)
        {
            var eImgFormat = ImageFormat.Bmp;

            switch (pImageFormat)
            {
                case PDFImageFormat.Bmp:
                    eImgFormat = ImageFormat.Bmp;
                    break;
                case PDFImageFormat.Gif:
                    eImgFormat = ImageFormat.Gif;
                    break;
                case PDFImageFormat.Jpeg:
                    eImgFormat = ImageFormat.Jpeg;
                    break;
                case PDFImageFormat.Png:
                    eImgFormat = ImageFormat.Png;
                    break;
                case PDFImageFormat.Tiff:
                    eImgFormat = ImageFormat.Tiff;
                    break;
                default:
                    Debug.Assert(false);
                    eImgFormat = ImageFormat.Bmp;
                    break;
            }

            m_oBitmap.Save(pFilename, eImgFormat);
        }

        /// <summary>
        /// Locks the whole image for reading and writing in the tracked PDF format, so GDI converts
        /// when the bitmap's real format differs. The returned first-row address is valid only
        /// until UnlockBits.
        /// </summary>
        public IntPtr LockBits()
        {
            if (m_oLockedBitmapData != null)
            {
                throw new InvalidOperationException("PDFImageGDI is already locked!");
            }
            m_oLockedBitmapData = m_oBitmap.LockBits(new Rectangle(0, 0, Width, Height), System.Drawing.Imaging.ImageLockMode.ReadWrite, ConvertFormat(m_ePDFPixelFormat));
            return m_oLockedBitmapData.Scan0;
        }

        /// <summary>
        /// Does nothing when not locked, so it can be called unconditionally, as the finally block
        /// in LockBitsByteArr does.
        /// </summary>
        public void UnlockBits()
        {
            if (m_oLockedBitmapData != null)
            {
                m_oBitmap.UnlockBits(m_oLockedBitmapData);
            }

            m_oLockedBitmapData = null;
        }
        
#pragma warning disable 1591
        /// <summary>
        /// Returns a new array of Height × Stride bytes built with the computed stride, and unlocks
        /// even if copying throws. E.g. 3 rows with a computed stride of 12 give a 36-byte array.
        /// </summary>
        [Obsolete]
        public byte[] LockBitsByteArr()
        {
            try
            {
                var ptr = LockBits();

                //This is like the ToByteArray() function, but it also takes into account the scanline stride.
                var bytes = Height * Stride;
                var reval = new byte[bytes];

                // Rows stored top-down exactly Stride bytes apart need only one copy. Rows lying a
                // different distance apart, or bottom-up with a negative stride, are copied one at
                // a time.
                if (this.m_oLockedBitmapData.Stride == Stride)
                {
                    Marshal.Copy(ptr, reval, 0, bytes);
                }
                else
                {
                    for (var i = 0; i < Height; i++)
                    {
                        // Each row writes Stride bytes at offset Stride × i while the source
                        // pointer moves by GDI's own stride; with a computed 12 and a GDI stride
                        // of -12, row 1 is read from 12 bytes below row 0.
                        Marshal.Copy(ptr, reval, Stride * i, Stride);
                        ptr += this.m_oLockedBitmapData.Stride;
                    }
                }

                return reval;
            }
            finally
            {
                UnlockBits();
            }
        }

        /// <summary>
        /// Does nothing; LockBitsByteArr has already unlocked before it returns.
        /// </summary>
        [Obsolete]
        public void UnlockBitsByteArr()
        {
        }
#pragma warning restore 1591

        /// <summary>
        /// Creates and disposes a Graphics and a brush on each call, filling in the bitmap's pixel
        /// coordinates.
        /// </summary>
        public void FillRectangle(BBColor pColor, BBRectangle pRectangle)
        {
            using (var oGraphics = System.Drawing.Graphics.FromImage(m_oBitmap))
            using (var oBrush = new System.Drawing.SolidBrush(pColor.ToGDIColor()))
            {
                oGraphics.FillRectangle(oBrush, pRectangle.ToGDI());
            }
        }

        /// <summary>
        /// Returns the Base64 form of the MD5 digest of the Height × Stride bytes from
        /// LockBitsByteArr, padding bytes within each row included.
        /// </summary>
        public string ComputeChecksum()
        {
            try
            {
                return Convert.ToBase64String(BBMD5.ComputeHash(LockBitsByteArr()));
            }
            finally
            {
                UnlockBitsByteArr();
            }
        }

        public PDFBitmap GetPDFBitmap()
        {
            return this.ToPDFBitmap();
        }
    }
}
