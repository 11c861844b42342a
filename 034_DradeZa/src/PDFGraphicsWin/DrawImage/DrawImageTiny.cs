/*
 * Holds a raster image as a flat buffer of pixel rows plus an optional ARGB palette, and builds
 * instances from TDL2 deflate files, GDI+ bitmaps, PDFBitmap objects or blank dimensions. The
 * factory methods choose between this class, DrawImageTiny1x1 and DrawImageNormal2 based on size,
 * pixel format and an interpolation flag. SetSize keeps width, height, format, stride, palette and
 * buffer in step, and Load runs it before copying rows out of locked GDI+ bitmap memory. Clones
 * and CopyData can share one buffer between instances, so writes through one are seen by the
 * other. Helpers build greyscale, two-colour and 3-3-2 palettes, premultiply palette alpha and
 * hash the pixel bytes.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Drawing;
using System.IO.Compression;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using Mirilix.Core.Graphics;
using Mirilix.Core.SharedUtilities.IO;
using Mirilix.Core.Utilities.Cryptography;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics.ColorSpace;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;


namespace DradeZa.PDFGraphicsWin.DrawImage
{
    public partial class DrawImageTiny : IRenderableBitmapGDI
    {
        /// <summary>
        /// Per-channel threshold for IsCloseToWhite: each of the three low bytes must be strictly
        /// above this for a colour to count as near white.
        /// </summary>
        private const int WHITE_CUTOFF = 230;

        /// <summary>
        /// Default GDI+ palettes for 1 bpp and 8 bpp bitmaps, filled once by the static
        /// constructor. SetSize clones them so no image edits the shared arrays.
        /// </summary>
        protected static int[] BMP1BIT_PALETTE_ENTRIES;
        protected static int[] BMP8BIT_PALETTE_ENTRIES;

        /// <summary>
        /// Pixel rows are m_iStride bytes apart in m_oData, which holds m_iStride * m_iHeight
        /// bytes.
        /// </summary>
        protected int m_iWidth;
        protected int m_iHeight;
        protected int m_iStride;
        protected PDFPixelFormat m_ePDFPixelFormat;
        protected MaskType m_eTransparencyFlags;
        protected BitmapPosition m_oPosition;
        /// <summary>
        /// ARGB palette for indexed formats. It is null for direct-colour formats and after
        /// Dispose.
        /// </summary>
        protected int[] m_oPaletteEntries;
        protected byte[] m_oData;
        private bool m_bFirstObjDrawn;

        public IPDFGraphicsFactory PDFGraphicsFactory { get; private set; }

        /// <summary>
        /// Creates throwaway 1x1 indexed bitmaps only to capture the default palettes GDI+ assigns
        /// to those formats.
        /// </summary>
        static DrawImageTiny()
        {
            using (var bmp = new Bitmap(1, 1, PixelFormat.Format1bppIndexed))
            {
                BMP1BIT_PALETTE_ENTRIES = PaletteToIntArray(bmp.Palette);
            }

            using (var bmp = new Bitmap(1, 1, PixelFormat.Format8bppIndexed))
            {
                BMP8BIT_PALETTE_ENTRIES = PaletteToIntArray(bmp.Palette);
            }
        }

        /// <summary>
        /// Converts each palette Color to its packed ARGB int at the same index. The loop runs
        /// backward, but the result does not depend on the order.
        /// </summary>
        public static int[] PaletteToIntArray(ColorPalette pPalette)
        {
            Color[] oClrPaletteEntries = pPalette.Entries;
            int[] aiPaletteEntries = new int[oClrPaletteEntries.Length];

            for (int i = oClrPaletteEntries.Length - 1; i >= 0; --i)
            {
                aiPaletteEntries[i] = oClrPaletteEntries[i].ToArgb();
            }

            return aiPaletteEntries;
        }

        /// <summary>
        /// A .TDL2 extension, checked case-insensitively, means a deflate-compressed raw dump. Its
        /// header holds five Int32 values (height, width, stride, pixel format, palette size),
        /// followed by the palette Int32s and then the pixel bytes. Any other extension is decoded
        /// by GDI+ and converted through FromBitmap.
        /// </summary>
        public static DrawImageTiny FromFile(IFileSource pFileSource, bool pInterpolate)
        {
            DrawImageTiny img = null;

            if (Path.GetExtension(pFileSource.FilePath).ToUpper() == ".TDL2")
            {
                DeflateStream dfStream =
                    new DeflateStream(pFileSource.OpenFile(BBFileMode.Open, BBFileAccess.Read, BBFileShare.Read),
                        CompressionMode.Decompress);
                BinaryReader br = new BinaryReader(dfStream);
                try
                {
                    int iHeight = br.ReadInt32();
                    int iWidth = br.ReadInt32();
                    int iStride = br.ReadInt32();
                    PDFPixelFormat ePDFPixelFormat = (PDFPixelFormat)br.ReadInt32();
                    int iPaletteSize = br.ReadInt32();

                    // Rejects negative fields, a stride too short for the width and format, and
                    // buffers over int.MaxValue bytes. The product is formed in long so it cannot
                    // wrap first: height 70000 with stride 40000 gives 2.8 billion and is
                    // rejected.
                    if (iHeight < 0 || iWidth < 0 || iStride < 0 || iPaletteSize < 0 ||
                        iStride < PDFBitmap.StrideSize(iWidth, ePDFPixelFormat) ||
                        (long)iHeight * iStride > int.MaxValue)
                    {
                        throw new InvalidDataException("Invalid image header.");
                    }

                    // Capacity is capped at 256 so a large palette count in the header cannot
                    // force a huge allocation up front. The list still grows as entries are read.
                    List<int> oPaletteEntries = new List<int>(Math.Min(iPaletteSize, 256));

                    for (int i = 0; i < iPaletteSize; ++i)
                    {
                        oPaletteEntries.Add(br.ReadInt32());
                    }

                    int[] aiPaletteEntries = oPaletteEntries.ToArray();

                    // Cannot overflow here because the header check bounded this product. The
                    // buffer is sized from the stored stride, not from one recomputed from the
                    // width.
                    int iDataLength = iHeight * iStride;
                    byte[] aiData = new byte[iDataLength];
                    int piBytesRead = 0;

                    // DeflateStream.Read may return fewer bytes than asked, so reading repeats
                    // until the buffer is full. If the stream ends early, the loop stops and the
                    // bytes not yet filled stay zero.
                    while (piBytesRead < iDataLength)
                    {
                        int iRead = dfStream.Read(aiData, piBytesRead, iDataLength - piBytesRead);

                        if (iRead <= 0)
                        {
                            break;
                        }

                        piBytesRead += iRead;
                    }

                    // The file's stride is not passed on. The new instance recomputes its stride
                    // from the width and format.
                    img = new DrawImageNormal2(iWidth, iHeight, ePDFPixelFormat, aiPaletteEntries, aiData);
                }
                finally
                {
                    // Closing the deflate stream also closes the file stream it wraps. The finally
                    // block makes this happen even when the header check throws.
                    dfStream.Close();
                }
            }
            else
            {
                using (Stream oFileStream = pFileSource.OpenFile(BBFileMode.Open, BBFileAccess.Read, BBFileShare.Read))
                using (System.Drawing.Bitmap oImage = System.Drawing.Image.FromStream(oFileStream, false, false) as System.Drawing.Bitmap)
                {
                    img = DrawImageTiny.FromBitmap(oImage, pInterpolate);
                }
            }

            return img;
        }

        /// <summary>
        /// pIsJpeg comes only from a case-insensitive .jpg or .jpeg extension, not from the file's
        /// contents. pDPI is the bitmap's horizontal resolution, and the vertical value is ignored.
        /// </summary>
        public static DrawImageTiny FromFile(string pFileName, bool pInterpolate, out bool pIsJpeg, out float pDPI)
        {
            DrawImageTiny img = null;
            string strExtenstion = Path.GetExtension(pFileName);

            if (String.Compare(strExtenstion, ".jpg", true) == 0 || String.Compare(strExtenstion, ".jpeg", true) == 0)
            {
                pIsJpeg = true;
            }
            else
            {
                pIsJpeg = false;
            }

            using (FileStream oFileStream = new FileStream(pFileName, FileMode.Open, FileAccess.Read, FileShare.Read))
            using (System.Drawing.Image oImage = System.Drawing.Image.FromStream(oFileStream, false, false) as System.Drawing.Bitmap)
            {
                pDPI = ((System.Drawing.Bitmap)oImage).HorizontalResolution;

                img = FromBitmap(((System.Drawing.Bitmap)oImage), pInterpolate);
            }

            return img;
        }

        public static DrawImageTiny FromPDFBitmap(PDFBitmap pdfBitmap)
        {
            byte[] imageData = pdfBitmap.GetBytes();
            DrawImageTiny result = new DrawImageNormal2(
                pdfBitmap.Width, pdfBitmap.Height,
                pdfBitmap.PDFPixelFormat, pdfBitmap.PaletteEntries,
                imageData);

            return result;
        }

        /// <summary>
        /// With interpolation the image is built as DrawImageNormal2. Without it, the whole bitmap
        /// is copied into a DrawImageTiny.
        /// </summary>
        public static DrawImageTiny FromBitmap(System.Drawing.Bitmap pBitmap, bool pInterpolate)
        {
            return pInterpolate ? DrawImageNormal2.FromBitmap(pBitmap) : FromBitmap(pBitmap);
        }

        /// <summary>
        /// Only non-interpolated images narrower or shorter than 8 pixels, in one of the four
        /// listed formats, get a tiny type: exactly 1x1 gives DrawImageTiny1x1, while for example
        /// 3x20 gives DrawImageTiny. Every other case, including a 3x20 image in any other format,
        /// falls through to DrawImageNormal2.
        /// </summary>
        public static DrawImageTiny CreateNew(int pWidth, int pHeight, PDFPixelFormat pPDFPixelFormat, bool pInterpolate)
        {
            if (!pInterpolate && (pWidth < 8 || pHeight < 8))
            {
                switch (pPDFPixelFormat)
                {
                    case PDFPixelFormat.Format32bppArgb:
                    case PDFPixelFormat.Format24bppRgb:
                    case PDFPixelFormat.Format8bppIndexed:
                    case PDFPixelFormat.Format1bppIndexed:
                        return pWidth == 1 && pHeight == 1 ?
                            new DrawImageTiny1x1(pPDFPixelFormat) :
                            new DrawImageTiny(pWidth, pHeight, pPDFPixelFormat);
                }
            }

            DrawImageTiny retval = null;

            if (retval == null)
            {
                retval = new DrawImageNormal2(pWidth, pHeight, pPDFPixelFormat);
            }

            return retval;
        }

        /// <summary>
        /// Builds a blank image. SetSize allocates a zero-filled buffer and, for indexed formats, a
        /// copy of the default GDI+ palette.
        /// </summary>
        public DrawImageTiny(int pWidth, int pHeight, PDFPixelFormat pPDFPixelFormat)
        {
            PDFGraphicsFactory = PDFGraphicsFactoryGDI.Instance;

            m_oPosition = new BitmapPosition();
            m_eTransparencyFlags = MaskType.None;

            m_iWidth = pWidth;
            m_iHeight = pHeight;
            m_ePDFPixelFormat = pPDFPixelFormat;
            m_iStride = PDFBitmap.StrideSize(pWidth, pPDFPixelFormat);

            SetSize(pWidth, pHeight, pPDFPixelFormat, true);
        }

        /// <summary>
        /// Wraps the caller's arrays without copying, so later changes to pData show in this image.
        /// An empty palette array is stored as null, so code can treat null as "no palette".
        /// </summary>
        public DrawImageTiny(int pWidth, int pHeight, PDFPixelFormat pPDFPixelFormat, int[] pPalette, byte[] pData)
        {
            PDFGraphicsFactory = PDFGraphicsFactoryGDI.Instance;

            m_oPosition = new BitmapPosition();
            m_eTransparencyFlags = MaskType.None;

            m_iWidth = pWidth;
            m_iHeight = pHeight;
            m_ePDFPixelFormat = pPDFPixelFormat;
            m_iStride = PDFBitmap.StrideSize(pWidth, pPDFPixelFormat);
            m_oPaletteEntries = pPalette == null || pPalette.Length == 0 ? null : pPalette;
            m_oData = pData;
        }

        public static DrawImageTiny FromBitmap(System.Drawing.Bitmap pBitmap)
        {
            return new DrawImageTiny(pBitmap);
        }

        /// <summary>
        /// The 1x1 24 bpp values are only placeholders. Load calls SetSize with the bitmap's real
        /// size and format.
        /// </summary>
        protected DrawImageTiny(System.Drawing.Bitmap pBitmap)
        {
            PDFGraphicsFactory = PDFGraphicsFactoryGDI.Instance;

            m_oPosition = new BitmapPosition();
            m_eTransparencyFlags = MaskType.None;

            m_iWidth = 1;
            m_iHeight = 1;
            m_ePDFPixelFormat = PDFPixelFormat.Format24bppRgb;
            m_iStride = PDFBitmap.StrideSize(m_iWidth, m_ePDFPixelFormat);

            Load(pBitmap);
        }

        /// <summary>
        /// A shallow clone shares the source's pixel buffer, and a full clone copies it. Either way
        /// the palette is cloned for the two indexed formats and left null for others, and the
        /// clone gets a new, empty BitmapPosition instead of the source's.
        /// </summary>
        public DrawImageTiny(DrawImageTiny pDitSource, bool pFullClone)
        {
            PDFGraphicsFactory = pDitSource.PDFGraphicsFactory;

            m_oPosition = new BitmapPosition();
            m_eTransparencyFlags = pDitSource.m_eTransparencyFlags;
            m_iWidth = pDitSource.Width;
            m_iHeight = pDitSource.Height;
            m_ePDFPixelFormat = pDitSource.PDFPixelFormat;
            m_iStride = PDFBitmap.StrideSize(m_iWidth, m_ePDFPixelFormat);

            switch (m_ePDFPixelFormat)
            {
                case PDFPixelFormat.Format1bppIndexed:
                    m_oPaletteEntries = pDitSource.m_oPaletteEntries?.Clone() as int[];
                    break;
                case PDFPixelFormat.Format8bppIndexed:
                    m_oPaletteEntries = pDitSource.m_oPaletteEntries?.Clone() as int[];
                    break;
                default:
                    break;
            }

            if (pFullClone)
            {
                // Throws if the source buffer is null, for example after the source was disposed.
                m_oData = new byte[pDitSource.m_oData.Length];
                pDitSource.m_oData.CopyTo(m_oData, 0);
            }
            else
            {
                m_oData = pDitSource.m_oData;
            }
        }

        /// <summary>
        /// The finalizer only drops references through Dispose. It has no unmanaged handles to
        /// release.
        /// </summary>
        ~DrawImageTiny()
        {
            Dispose();
        }

        IRenderableBitmap IRenderableBitmap.Clone()
        {
            return Clone();
        }

        public virtual DrawImageTiny Clone()
        {
            return new DrawImageTiny(this, false);
        }

        public virtual DrawImageTiny Clone(bool pFullClone)
        {
            return new DrawImageTiny(this, pFullClone);
        }

        /// <summary>
        /// Releases the buffer, palette and position points by dropping references. An instance
        /// sharing the same buffer keeps its own reference and remains usable.
        /// </summary>
        public virtual void Dispose()
        {
            m_oData = null;
            m_oPosition?.ResetPoints(null);
            m_oPaletteEntries = null;
        }

        /// <summary>
        /// Compares buffer references, not contents. It is true for a shallow clone or CopyData
        /// without full copy, and false for a full clone even when the bytes are identical.
        /// </summary>
        public bool EqualsData(DrawImageTiny pDrawImage)
        {
            return pDrawImage != null ? m_oData == pDrawImage.m_oData : false;
        }

        /// <summary>
        /// Takes the source's size, format, stride and palette. With pFullCopy, the bytes and
        /// palette are duplicated. Otherwise this image holds the array returned by the source's
        /// LockBitsByteArr, and disposing the source afterwards only clears the source's fields.
        /// </summary>
        protected void CopyData(DrawImageTiny pSourceDrawImage, MaskType pMaskType, bool pFullCopy, bool pDisposeSource)
        {
            DrawImageTiny oSource = pSourceDrawImage;

            if (pFullCopy)
            {
                m_oData = new byte[oSource.m_oData.Length];
                oSource.m_oData.CopyTo(m_oData, 0);
            }
            else
            {
                m_oData = oSource.LockBitsByteArr();
            }

            m_eTransparencyFlags = pMaskType;
            m_ePDFPixelFormat = oSource.PDFPixelFormat;
            m_iHeight = oSource.m_iHeight;
            m_iWidth = oSource.m_iWidth;
            m_iStride = oSource.m_iStride;
            m_oPaletteEntries = oSource.m_oPaletteEntries;

            if (pFullCopy && m_oPaletteEntries != null)
            {
                m_oPaletteEntries = m_oPaletteEntries.Clone() as int[];
            }

            if (pDisposeSource)
            {
                pSourceDrawImage.Dispose();
            }
        }

        /// <summary>
        /// Resets dimensions and stride, picks the palette and allocates a new zero-filled buffer
        /// of stride * height bytes, discarding any previous pixels. With pNewPalette, 1 bpp and 8
        /// bpp get a default palette copy and other formats get null. Without it the palette is
        /// always null, so callers that need one must set it afterwards.
        /// </summary>
        internal void SetSize(int pWidth, int pHeight, PDFPixelFormat pPDFPixelFormat, bool pNewPalette)
        {
            m_ePDFPixelFormat = pPDFPixelFormat;
            m_iWidth = pWidth;
            m_iHeight = pHeight;
            m_iStride = PDFBitmap.StrideSize(pWidth, pPDFPixelFormat);

            if (pNewPalette)
            {
                switch (pPDFPixelFormat)
                {
                    case PDFPixelFormat.Format1bppIndexed:
                        m_oPaletteEntries = BMP1BIT_PALETTE_ENTRIES.Clone() as int[];
                        break;
                    case PDFPixelFormat.Format8bppIndexed:
                        m_oPaletteEntries = BMP8BIT_PALETTE_ENTRIES.Clone() as int[];
                        break;
                    default:
                        m_oPaletteEntries = null;
                        break;
                }
            }
            else
            {
                m_oPaletteEntries = null;
            }

            // On OutOfMemoryException, a full garbage collection runs and the allocation is tried
            // once more. A second failure propagates to the caller.
            try
            {
                m_oData = new byte[m_iStride * pHeight];
            }
            catch (OutOfMemoryException)
            {
                GC.Collect();

                m_oData = new byte[m_iStride * pHeight];
            }
        }

        /// <summary>
        /// Maps the GDI+ pixel format onto a supported PDF format, locks the whole bitmap in that
        /// format and copies rows into the buffer SetSize has just allocated. UnlockBits runs in
        /// the finally block on every path, including the early return for 4 bpp.
        /// </summary>
        unsafe private void Load(System.Drawing.Bitmap pBitmap)
        {
            System.Drawing.Size oSize = pBitmap.Size;
            System.Drawing.Imaging.BitmapData oBitmapData = null;
            try
            {
                switch (pBitmap.PixelFormat)
                {
                    // Premultiplied 32 bpp is locked as plain 32 bpp ARGB, so GDI+ hands over
                    // non-premultiplied values.
                    case System.Drawing.Imaging.PixelFormat.Format32bppPArgb:
                    case System.Drawing.Imaging.PixelFormat.Format32bppArgb:
                        SetSize(oSize.Width, oSize.Height, PDFPixelFormat.Format32bppArgb, false);

                        oBitmapData = pBitmap.LockBits(new System.Drawing.Rectangle(System.Drawing.Point.Empty, oSize), System.Drawing.Imaging.ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                        
                        break;
                    // Any format not listed, such as 16 bpp or 48 bpp, is locked as 24 bpp RGB and
                    // converted by GDI+ during LockBits.
                    default:
                    case System.Drawing.Imaging.PixelFormat.Format24bppRgb:
                    {
                        SetSize(oSize.Width, oSize.Height, PDFPixelFormat.Format24bppRgb, false);

                        oBitmapData = pBitmap.LockBits(new System.Drawing.Rectangle(System.Drawing.Point.Empty, oSize), System.Drawing.Imaging.ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format24bppRgb);

                        break;
                    }
                    case System.Drawing.Imaging.PixelFormat.Format1bppIndexed:
                        SetSize(oSize.Width, oSize.Height, PDFPixelFormat.Format1bppIndexed, false);

                        m_oPaletteEntries = PaletteToIntArray(pBitmap.Palette);

                        oBitmapData = pBitmap.LockBits(new System.Drawing.Rectangle(System.Drawing.Point.Empty, oSize), System.Drawing.Imaging.ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format1bppIndexed);
                        break;
                    case System.Drawing.Imaging.PixelFormat.Format8bppIndexed:
                        SetSize(oSize.Width, oSize.Height, PDFPixelFormat.Format8bppIndexed, false);

                        m_oPaletteEntries = PaletteToIntArray(pBitmap.Palette);

                        oBitmapData = pBitmap.LockBits(new System.Drawing.Rectangle(System.Drawing.Point.Empty, oSize), System.Drawing.Imaging.ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format8bppIndexed);

                        break;
                    // 4 bpp is widened to 8 bpp indexed with one palette index per byte. (width +
                    // 1) / 2 source bytes are read per row, and each yields two indices, high
                    // nibble first. For example, the byte 0x3A becomes 3 then 10.
                    case System.Drawing.Imaging.PixelFormat.Format4bppIndexed:
                    {
                        SetSize(oSize.Width, oSize.Height, PDFPixelFormat.Format8bppIndexed, false);

                        m_oPaletteEntries = PaletteToIntArray(pBitmap.Palette);

                        oBitmapData = pBitmap.LockBits(new System.Drawing.Rectangle(System.Drawing.Point.Empty, oSize), System.Drawing.Imaging.ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format4bppIndexed);

                        int iBitmapDataStride = oBitmapData.Stride;
                        int iBitmapDataStrideSize = Math.Abs(oBitmapData.Stride);
                        int iHeight4Bit = m_iHeight - 1;
                        iBitmapDataStrideSize = (m_iWidth + 1) / 2;

                        for (int i = iHeight4Bit; i >= 0; --i)
                        {
                            // Scan0 plus row times signed stride finds the row for both top-down
                            // and bottom-up bitmaps, since a bottom-up bitmap has a negative
                            // stride.
                            byte* pbtrRowSource = (byte*)(void*)oBitmapData.Scan0 + i * iBitmapDataStride;
                            int iTargetIndex = m_iStride * i;

                            for (int j = 0; j < iBitmapDataStrideSize; j++)
                            {
                                byte byCurrent = pbtrRowSource[j];
                                m_oData[iTargetIndex++] = (byte)(byCurrent >> 4);
                                m_oData[iTargetIndex++] = (byte)(byCurrent & 0x0F);
                            }
                        }

                        // The transparency flag comes from the bitmap's HasAlpha or HasTranslucent
                        // image flags, not from scanning pixel values.
                        m_eTransparencyFlags = (pBitmap.Flags & (int)(ImageFlags.HasAlpha | ImageFlags.HasTranslucent)) > 0 ? MaskType.UseAlpha : MaskType.None;

                        return;
                    }
                }
                
                m_eTransparencyFlags = (pBitmap.Flags & (int)(ImageFlags.HasAlpha | ImageFlags.HasTranslucent)) > 0 ? MaskType.UseAlpha : MaskType.None;

                // Each row copy takes the smaller of the source and target row widths, so neither
                // buffer is overrun when GDI+ padding differs from StrideSize. A negative source
                // stride again steps rows upward in memory.
                int iStride = oBitmapData.Stride;
                int iStrideSize = Math.Abs(iStride) < m_iStride ? Math.Abs(iStride) : m_iStride;

                for (int i = m_iHeight - 1; i >= 0; --i)
                {
                    byte* pbtrRowSource = ((byte*)(void*)oBitmapData.Scan0) + i * iStride;
                    int iTargetIndex = m_iStride * i;
                    System.Runtime.InteropServices.Marshal.Copy(new IntPtr(pbtrRowSource), m_oData, iTargetIndex, iStrideSize);
                }
            }
            finally
            {
                if (oBitmapData != null)
                {
                    pBitmap.UnlockBits(oBitmapData);
                }
            }
        }

        /// <summary>
        /// Builds a 256-entry opaque grey ramp: entry 128 becomes 0xFF808080. An existing palette
        /// of 256 or more entries is reused, and entries past 255 are left as they were.
        /// </summary>
        public void BuildGreyScalePalette()
        {
            if (m_oPaletteEntries == null || m_oPaletteEntries.Length < 256)
            {
                m_oPaletteEntries = new int[256];
            }

            for (int i = 0; i < 256; i++)
            {
                m_oPaletteEntries[i] = 0xFF << 24 | i << 16 | i << 8 | i;
            }
        }

        /// <summary>
        /// If the two entries differ, they become the interpolation's start and end colours. If
        /// they match, for example both zero after a new allocation, the rounded 77/151/28 luma of
        /// entry 0 chooses both. Luma 128 or more picks EndColor, and lower picks StartColor, so
        /// black (luma 0) gives StartColor twice.
        /// </summary>
        public void Build1BitScalePalette(ColorInterpolation pColorInterpolation)
        {
            if (m_oPaletteEntries == null || m_oPaletteEntries.Length != 2)
            {
                m_oPaletteEntries = new int[2];
            }

            if (m_oPaletteEntries[0] != m_oPaletteEntries[1])
            {
                m_oPaletteEntries[0] = pColorInterpolation.StartColor;
                m_oPaletteEntries[1] = pColorInterpolation.EndColor;

                return;
            }

            int iPaletteEntry = m_oPaletteEntries[0];
            byte btBlue = (byte)(iPaletteEntry);
            iPaletteEntry >>= 8;
            byte btGreen = (byte)(iPaletteEntry);
            iPaletteEntry >>= 8;
            byte btRed = (byte)(iPaletteEntry);
            // The weights sum to 256, and the 128 added before the shift rounds to nearest. White
            // gives (255 * 256 + 128) >> 8 = 255.
            int iIntensity = ((btRed * 77 + btGreen * 151 + btBlue * 28 + 128) >> 8);

            if (Math.Min(iIntensity, 255) >= 128)
            {
                m_oPaletteEntries[0] = pColorInterpolation.EndColor;
                m_oPaletteEntries[1] = pColorInterpolation.EndColor;
            }
            else
            {
                m_oPaletteEntries[0] = pColorInterpolation.StartColor;
                m_oPaletteEntries[1] = pColorInterpolation.StartColor;
            }
        }

        /// <summary>
        /// Builds a 3-3-2 palette from the index bits. Bits 0-1 times 85 go into the lowest byte,
        /// bits 2-4 times 36 into the second byte, and bits 5-7 times 36 into the third byte. 7 *
        /// 36 = 252 is raised to 255 so full intensity is reachable, and index 255 gives
        /// 0xFFFFFFFF.
        /// </summary>
        public void Build8BitScalePalette()
        {
            if (m_oPaletteEntries == null || m_oPaletteEntries.Length < 256)
            {
                m_oPaletteEntries = new int[256];
            }

            int iBlue;
            int iRed;

            for (int i = 0; i < 256; i++)
            {
                int iGreen = (i & 3) * 85;
                iBlue = ((i & 28) >> 2) * 36;
                if (iBlue > 250) iBlue = 255;
                iRed = ((i & 224) >> 5) * 36;
                if (iRed > 250) iRed = 255;

                m_oPaletteEntries[i] = unchecked((int)0xFF000000) | iRed << 16 | iBlue << 8 | iGreen;
            }
        }

        /// <summary>
        /// Entry i is the interpolation's result for the grey input (i, i, i), giving a 256-step
        /// ramp between the interpolation's colours.
        /// </summary>
        public void Build8BitScalePalette(ColorInterpolation pColorInterpolation)
        {
            if (m_oPaletteEntries == null || m_oPaletteEntries.Length < 256)
            {
                m_oPaletteEntries = new int[256];
            }

            for (int i = 0; i <= 255; i++)
            {
                m_oPaletteEntries[i] = pColorInterpolation.Interpolate((byte)i, (byte)i, (byte)i);
            }
        }

        /// <summary>
        /// Returns a new array and leaves the stored palette unchanged. Opaque entries are copied
        /// as they are. For the rest, each channel is multiplied by alpha and shifted right by 8,
        /// so 0x80FF0000 becomes 0x807F0000 (255 * 128 &gt;&gt; 8 = 127), and alpha 0 zeroes all
        /// channels.
        /// </summary>
        public int[] GetPalettePremultiplied()
        {
            if (m_oPaletteEntries == null)
            {
                return null;
            }

            int[] retval = new int[m_oPaletteEntries.Length];

            byte btAlpha, btRed, btGreen, btBlue;
            for (int i = 0; i < m_oPaletteEntries.Length; i++)
            {
                if ((btAlpha = (byte)(m_oPaletteEntries[i] >> 24)) != 255)
                {
                    btBlue = (byte)(((m_oPaletteEntries[i] & 0x000000FF) * btAlpha) >> 8);
                    btGreen = (byte)(((m_oPaletteEntries[i] & 0x0000FF00) * btAlpha) >> 16);
                    btRed = (byte)(((m_oPaletteEntries[i] & 0x00FF0000) * btAlpha) >> 24);
                    retval[i] = btAlpha << 24 | btRed << 16 | btGreen << 8 | btBlue;
                }
                else
                {
                    retval[i] = m_oPaletteEntries[i];
                }
            }

            return retval;
        }

        /// <summary>
        /// Hashes only the pixel bytes, so images with equal buffers but different palettes, sizes
        /// or formats give the same Base64 string.
        /// </summary>
        public string ComputeChecksum()
        {
            return Convert.ToBase64String(BBMD5.ComputeHash(m_oData));
        }

        public int Width => m_iWidth;

        public int Height => m_iHeight;

        public BBSize Size => new BBSize(m_iWidth, m_iHeight);

        /// <summary>
        /// Counts the padded stride of every row, not width times bytes per pixel.
        /// </summary>
        public long GetByteSize()
        {
            return this.m_iStride * this.m_iHeight;
        }

        public int Stride => m_iStride;

        public PDFPixelFormat PDFPixelFormat => m_ePDFPixelFormat;

        public BitmapPosition Position => m_oPosition;

        public bool IsDisposable { get; set; }

        /// <summary>
        /// Always false. This type reports no interpolation regardless of how it was created.
        /// </summary>
        public bool Interpolate => false;

        internal MaskType TransparencyFlags => m_eTransparencyFlags;

        /// <summary>
        /// Pins the managed buffer only while the handler runs, so the pointer must not be kept
        /// after the handler returns. The whole image is passed as one stripe of m_iHeight rows.
        /// </summary>
        public unsafe void BuildNextStripeLockBits(StripeBitsHandler pHandler)
        {
            fixed (byte* pObject = m_oData)
            {
                pHandler(new IntPtr(pObject), m_iStride, m_iHeight);
            }
        }

        public byte[] LockBitsByteArr()
        {
            return LockBitsByteArr(m_ePDFPixelFormat);
        }

        /// <summary>
        /// Returns the internal buffer itself, not a copy. When a different format is requested,
        /// ConvertPixelFormat is called with it first and whatever m_oData then holds is returned.
        /// </summary>
        public byte[] LockBitsByteArr(PDFPixelFormat pPDFPixelFormat)
        {
            if (pPDFPixelFormat == m_ePDFPixelFormat)
            {
                return m_oData;
            }

            ConvertPixelFormat(pPDFPixelFormat);

            return m_oData;
        }

        /// <summary>
        /// Has nothing to release, because LockBitsByteArr hands out the managed array without
        /// pinning it.
        /// </summary>
        public void UnlockBitsByteArr()
        {
        }

        /// <summary>
        /// Reads the three low bytes of the packed colour, ignoring the top (alpha) byte, and
        /// requires each to exceed WHITE_CUTOFF. 0xFFE8E8E8 passes (232 &gt; 230), and 0xFFE6E6E6
        /// fails (230 is not above 230).
        /// </summary>
        private bool IsCloseToWhite(int pColor)
        {
            return (pColor & 0xFF) > WHITE_CUTOFF && ((pColor = (pColor >> 8)) & 0xFF) > WHITE_CUTOFF && ((pColor >> 8) & 0xFF) > WHITE_CUTOFF;
        }
    }
}
