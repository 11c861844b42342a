/*
 * Wraps a System.Drawing bitmap as a render surface and native bitmap, maps the program's pixel
 * formats to GDI+ formats, and moves pixels in and out through lock and unlock. The constructors
 * do one of four things: let GDI+ allocate the pixels, wrap memory the caller provides, adopt an
 * existing Bitmap, or copy bytes into memory this instance owns. LockBits and UnlockBits share one
 * locked-data field, so locks cannot nest. LockBitsByteArr, ComputeChecksum and Flush each lock
 * and unlock internally. Dispose releases the bitmap before it frees any memory the bitmap was
 * built over.
 */
using System;
using Mirilix.Utilities.Cryptography;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.Cryptography;
using Mirilix.Core.Utilities.IO;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.Util;
using Mirilix;

namespace DradeZa.PDFGraphicsWin.GDI;

public class PDFBitmapGDI : INativeBitmap, IRenderSurface
{
    /// <summary>
    /// Null after Dispose; Width and Height then report 0, and Size reports BBSize.Empty.
    /// </summary>
    private System.Drawing.Bitmap m_oBitmap;
    /// <summary>
    /// Non-null only between a lock and UnlockBits; LockBits checks this field to refuse a second
    /// lock.
    /// </summary>
    private System.Drawing.Imaging.BitmapData m_oLockedBitmapData;
    private readonly PDFPixelFormat m_ePDFPixelFormat;
    /// <summary>
    /// Computed by PDFBitmap.StrideSize from the width and pixel format, not read from the GDI
    /// bitmap. LockBitsByteArr compares it with the stride that GDI+ reports.
    /// </summary>
    private readonly int m_iStride;

    public IPDFGraphicsFactory PDFGraphicsFactory => PDFGraphicsFactoryGDI.Instance;
    public int Width => m_oBitmap?.Width ?? 0;
    public int Height => m_oBitmap?.Height ?? 0;
    public BBSize Size => m_oBitmap?.Size.ToBB() ?? BBSize.Empty;
    public int Stride => m_iStride;
    public PDFPixelFormat PDFPixelFormat => m_ePDFPixelFormat;
    /// <summary>
    /// Only 32 bpp ARGB counts as transparent; an indexed palette that holds alpha entries does
    /// not.
    /// </summary>
    public bool HasTransparency => m_ePDFPixelFormat == PDFPixelFormat.Format32bppArgb;

    /// <summary>
    /// Converts each palette entry to a packed ARGB int at the same index.
    /// </summary>
    public static int[] PaletteToIntArray(ColorPalette pPalette)
    {
        var colors = pPalette.Entries;
        var ret = new int[colors.Length];

        for (var i = colors.Length - 1; i >= 0; --i)
            ret[i] = colors[i].ToArgb();

        return ret;
    }

    /// <summary>
    /// Copies only the overlapping prefix. For example, a 256-entry palette given 2 ints changes
    /// entries 0 and 1 and leaves the rest as they were. The same palette object is returned, and
    /// callers assign it back to Bitmap.Palette.
    /// </summary>
    public static ColorPalette PaletteFromIntArray(ColorPalette pBmpPalette, int[] pPalette)
    {
        var min = Math.Min(pBmpPalette.Entries.Length, pPalette.Length);
        for (var i = min - 1; i >= 0; --i)
            pBmpPalette.Entries[i] = System.Drawing.Color.FromArgb(pPalette[i]);

        return pBmpPalette;
    }

    /// <summary>
    /// When the decoded image is not a Bitmap, the cast yields null and the constructor fails on
    /// pBmp.PixelFormat.
    /// </summary>
    public static PDFBitmapGDI FromStream(System.IO.Stream pStream) =>
        new PDFBitmapGDI(System.Drawing.Image.FromStream(pStream) as System.Drawing.Bitmap);

    /// <summary>
    /// Set only when the byte-array constructor copies non-24 bpp data. It stays zero otherwise, so
    /// Dispose frees only memory this instance allocated.
    /// </summary>
    private nint m_oData = IntPtr.Zero;

    public PDFBitmapGDI(int pWidth,
                        int pHeight,
                        PDFPixelFormat pPixelFormat)
    {
        m_ePDFPixelFormat = pPixelFormat;
        m_iStride = PDFBitmap.StrideSize(pWidth, pPixelFormat);
        // GDI+ allocates and owns these pixels, so m_oData stays zero.
        m_oBitmap = new System.Drawing.Bitmap(pWidth, pHeight, ConvertFormat(pPixelFormat));
        m_oLockedBitmapData = null;
    }
    
    /// <summary>
    /// Wraps pPixelData without copying it. The memory must stay valid and unmoved until Dispose,
    /// which does not free it.
    /// </summary>
    public PDFBitmapGDI(int pWidth,
                        int pHeight,
                        int pStride,
                        PDFPixelFormat pPixelFormat,
                        nint pPixelData,
                        int[] pPaletteEntries = null)
    {
        m_ePDFPixelFormat = pPixelFormat;
        m_iStride = PDFBitmap.StrideSize(pWidth, pPixelFormat);
        m_oLockedBitmapData = null;

        m_oBitmap = new System.Drawing.Bitmap(pWidth, pHeight, pStride, ConvertFormat(pPixelFormat), pPixelData);

        // A palette is applied only to indexed formats; a null pPaletteEntries leaves the default
        // GDI+ palette in place.
        switch(m_ePDFPixelFormat)
        {
            case PDFPixelFormat.Format1bppIndexed:
            case PDFPixelFormat.Format8bppIndexed:
                if (pPaletteEntries != null)
                    m_oBitmap.Palette = PaletteFromIntArray(m_oBitmap.Palette,pPaletteEntries);
                break;
        }
    }

    /// <summary>
    /// Adopts pBmp, so Dispose disposes it. Any format other than 1 bpp, 8 bpp or 24 bpp is
    /// reported as 32 bpp ARGB.
    /// </summary>
    public PDFBitmapGDI(System.Drawing.Bitmap pBmp)
    {
        m_ePDFPixelFormat = ConvertFormat(pBmp.PixelFormat);
        m_iStride = PDFBitmap.StrideSize(pBmp.Width, m_ePDFPixelFormat);
        m_oLockedBitmapData = null;
        m_oBitmap = pBmp;
    }

    /// <summary>
    /// Passes through the byte-array constructor, so the pixels are copied rather than shared with
    /// pBmp.
    /// </summary>
    public PDFBitmapGDI(PDFBitmap pBmp) : this(pBmp.Width, pBmp.Height, pBmp.PDFPixelFormat,
        pBmp.GetBytes(), pBmp.PaletteEntries)
    {
    }

    /// <summary>
    /// Copies the bytes into unmanaged memory owned by this instance and freed in Dispose (a 24 bpp
    /// bitmap into its own memory); rows are read m_iStride apart, so pData needs at least Height *
    /// Stride bytes.
    /// </summary>
    public PDFBitmapGDI(int pWidth, int pHeight, PDFPixelFormat pPixelFormat, byte[] pData, int[] pPaletteEntries = null)
    {
        m_ePDFPixelFormat = pPixelFormat;
        m_iStride = PDFBitmap.StrideSize(pWidth, pPixelFormat);
        m_oLockedBitmapData = null;

        if (pPixelFormat == PDFPixelFormat.Format24bppRgb)
        {
            // libgdiplus reads and writes a 24 bpp bitmap over the caller's memory 4 bytes a pixel
            // when it draws it through a colour matrix or ends a writable lock, past the memory's
            // end, so this bitmap keeps the pixels in its own memory.
            m_oBitmap = new System.Drawing.Bitmap(pWidth, pHeight, PixelFormat.Format24bppRgb);
            BitmapData oData = m_oBitmap.LockBits(new System.Drawing.Rectangle(0, 0, pWidth, pHeight), ImageLockMode.WriteOnly, PixelFormat.Format24bppRgb);
            // Each row is copied from offset y * m_iStride in pData to the GDI row at the bitmap's
            // own stride, so the two layouts may space rows differently.
            for (int y = 0; y < pHeight; y++)
                Marshal.Copy(pData, y * m_iStride, oData.Scan0 + y * oData.Stride, m_iStride);
            m_oBitmap.UnlockBits(oData);
        }
        else
        {
            // The buffer is sized from pData.Length, not from Height * Stride, and GDI+ reads it
            // at m_iStride per row.
            m_oData = Marshal.AllocHGlobal(pData.Length);
            Marshal.Copy(pData, 0, m_oData, pData.Length);

            m_oBitmap = new System.Drawing.Bitmap(pWidth, pHeight, m_iStride, ConvertFormat(pPixelFormat), m_oData);
        }

        switch(m_ePDFPixelFormat)
        {
            case PDFPixelFormat.Format1bppIndexed:
            case PDFPixelFormat.Format8bppIndexed:
                if (pPaletteEntries != null)
                    m_oBitmap.Palette = PaletteFromIntArray(m_oBitmap.Palette,pPaletteEntries);
                break;
        }
    }

    IRenderSurface IRenderSurface.Clone() => Clone();

    INativeBitmap INativeBitmap.Clone() => Clone();

    /// <summary>
    /// Bitmap.Clone copies the pixels in the same GDI format, and the copy is adopted through the
    /// Bitmap constructor, so the clone owns its pixels and shares no m_oData.
    /// </summary>
    public PDFBitmapGDI Clone() => new PDFBitmapGDI(m_oBitmap.Clone(new System.Drawing.Rectangle(0, 0, Width, Height), m_oBitmap.PixelFormat));

    /// <summary>
    /// The bitmap is disposed before m_oData is freed, because a bitmap built over that buffer
    /// still refers to it. Clearing both fields makes a second call do nothing here.
    /// </summary>
    public virtual void Dispose()
    {
        m_oBitmap?.Dispose();

        if (m_oData != IntPtr.Zero)
        {
            Marshal.FreeHGlobal(m_oData);
            m_oData = IntPtr.Zero;
        }

        m_oBitmap = null;
    }

    public System.Drawing.Bitmap Bitmap => m_oBitmap;

    public void SetResolution(float pHorizonalDPI, float pVerticalDPI)
    {
        m_oBitmap.SetResolution(pHorizonalDPI, pVerticalDPI);
    }

    public void FlipVertical()
    {
        // Rotating 180 degrees and then mirroring horizontally cancels the horizontal change,
        // which leaves only a top-to-bottom flip.
        m_oBitmap.RotateFlip(System.Drawing.RotateFlipType.Rotate180FlipX);
    }

    public float HorizontalResolution => m_oBitmap.HorizontalResolution;
    public float VerticalResolution => m_oBitmap.VerticalResolution;

    /// <summary>
    /// Maps GDI+ formats to program formats. Only these three formats map one to one; every other
    /// GDI+ format falls to 32 bpp ARGB.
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
            default:
                return PDFPixelFormat.Format32bppArgb;
        }
    }

    /// <summary>
    /// The reverse mapping, so a round trip returns the same value only for the four named program
    /// formats.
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
	/// Encodes through GDI+ into the given stream; unknown formats are written as BMP.
	/// </summary>
	public void Save(System.IO.Stream pStream, PDFImageFormat pImageFormat)
	{
		switch (pImageFormat)
		{
		case PDFImageFormat.Bmp:
			m_oBitmap.Save(pStream, ImageFormat.Bmp);
			break;
		case PDFImageFormat.Gif:
			m_oBitmap.Save(pStream, ImageFormat.Gif);
			break;
		case PDFImageFormat.Jpeg:
			m_oBitmap.Save(pStream, ImageFormat.Jpeg);
			break;
		case PDFImageFormat.Png:
			m_oBitmap.Save(pStream, ImageFormat.Png);
			break;
		case PDFImageFormat.Tiff:
			m_oBitmap.Save(pStream, ImageFormat.Tiff);
			break;
		default:
			m_oBitmap.Save(pStream, ImageFormat.Bmp);
			break;
		}
	}

	/// <summary>
	/// Opens the file with exclusive write access for the save; unknown formats fall back to
	/// BMP.
	/// </summary>
	public void Save(IFileSource pFileSource, PDFImageFormat pImageFormat)
	{
		using (var fileStream = pFileSource.OpenFile(BBFileMode.OpenOrCreate, BBFileAccess.Write, BBFileShare.None))
		{
			// OpenOrCreate keeps an existing file's bytes, so the file is truncated first to stop
			// a shorter image leaving old data at its end.
			fileStream.SetLength(0);
			Save(fileStream, pImageFormat);
		}
	}

    /// <summary>
    /// Uses the same format mapping as the stream overload, with BMP as the fallback.
    /// </summary>
    public void Save(string pFilename, PDFImageFormat pImageFormat)
    {
        switch (pImageFormat)
        {
            case PDFImageFormat.Bmp:
                m_oBitmap.Save(pFilename, ImageFormat.Bmp);
                break;
            case PDFImageFormat.Gif:
                m_oBitmap.Save(pFilename, ImageFormat.Gif);
                break;
            case PDFImageFormat.Jpeg:
                m_oBitmap.Save(pFilename, ImageFormat.Jpeg);
                break;
            case PDFImageFormat.Png:
                m_oBitmap.Save(pFilename, ImageFormat.Png);
                break;
            case PDFImageFormat.Tiff:
                m_oBitmap.Save(pFilename, ImageFormat.Tiff);
                break;
            default:
                m_oBitmap.Save(pFilename, ImageFormat.Bmp);
                break;
        }
    }

    /// <summary>
    /// The public lock is read-write and returns Scan0; the caller must call UnlockBits before any
    /// other lock, including the ones inside LockBitsByteArr and Flush.
    /// </summary>
    public nint LockBits() => LockBits(ImageLockMode.ReadWrite);

    private nint LockBits(ImageLockMode pMode)
    {
        if (m_oLockedBitmapData != null)
            throw new InvalidOperationException("PDFImageGDI is already locked!");

        // Always locks the whole bitmap in the GDI format derived from m_ePDFPixelFormat.
        m_oLockedBitmapData = m_oBitmap.LockBits(
            new System.Drawing.Rectangle(0, 0, Width, Height),
            pMode,
            ConvertFormat(m_ePDFPixelFormat));

        return m_oLockedBitmapData.Scan0;
    }

    /// <summary>
    /// Without an active lock this only clears the field, so extra calls are harmless.
    /// </summary>
    public void UnlockBits()
    {
        if (m_oLockedBitmapData != null)
            m_oBitmap.UnlockBits(m_oLockedBitmapData);

        m_oLockedBitmapData = null;
    }

    public byte[] LockBitsByteArr()
    {
        try
        {
            // Read only: the bytes are only copied out, and a writable lock of a 24 bpp bitmap
            // over a caller's memory is written back past the memory's end by libgdiplus.
            var ptr     = LockBits(ImageLockMode.ReadOnly);
            // The array is sized from the computed stride, so its layout does not depend on how
            // GDI+ pads rows in memory.
            var arrSize = Height * Stride;
            var arr     = new byte[arrSize];

            // When both strides match, the rows are contiguous in the same layout and one block
            // copy is enough.
            if (m_oLockedBitmapData.Stride == Stride)
            {
                Marshal.Copy(ptr, arr, 0, arrSize);
            }
            else
            {
                // Rows lie a different distance apart, or bottom-up with a negative stride; walking
                // the pointer row by row still fills the array top-down.
                for (var y = 0; y < Height; y++)
                {
                    // Copies exactly Stride bytes of each row into its slot in the array.
                    Marshal.Copy(ptr, arr, Stride * y, Stride);
                    ptr += m_oLockedBitmapData.Stride;
                }
            }
            return arr;
        }
        finally
        {
            // Runs even if a copy throws, so a failed read does not leave the bitmap locked.
            UnlockBits();
        }
    }

    /// <summary>
    /// Has nothing to release, because LockBitsByteArr has already unlocked the bitmap before it
    /// returns its copy.
    /// </summary>
    public void UnlockBitsByteArr()
    {
    }

    public void FillRectangle(BBColor pColor, BBRectangle pRectangle)
    {
        // Creates and disposes a Graphics object on every call, so nothing holds the bitmap
        // between fills.
        using (var g = System.Drawing.Graphics.FromImage(m_oBitmap))
        using (var brush = new System.Drawing.SolidBrush(pColor.ToGDIColor()))
            g.FillRectangle(brush, pRectangle.ToGDI());
    }
    
    public string ComputeChecksum()
    {
        try
        {
            // Hashes all Height * Stride bytes of the copy, including any row padding, and returns
            // the hash as Base64 text.
            return Convert.ToBase64String(BBMD5.ComputeHash(LockBitsByteArr()));
        }
        finally
        {
            UnlockBitsByteArr();
        }
    }

    public PDFBitmap GetPDFBitmap() => this.ToPDFBitmap();

    /// <summary>
    /// Locks and unlocks the bitmap: libgdiplus draws a 32 bpp ARGB bitmap into a premultiplied
    /// copy of its pixels and writes them back to the bitmap's memory only when it is locked.
    /// </summary>
    public void Flush()
    {
        // A read-only lock is enough here, since only the lock and unlock themselves are needed.
        LockBits(ImageLockMode.ReadOnly);
        UnlockBits();
    }
}
