/*
 * Holds an image as one byte array (m_oData) of rows, each m_iStride bytes long and padded to a
 * multiple of four, in one of four pixel formats (1, 8, 24 or 32 bits per pixel). The 1 and 8 bit
 * formats read their colours from an ARGB int palette, and multi-byte pixels are stored blue,
 * green, red, then alpha. Format changes (ConvertPixelFormat, ConvertToGrayscale,
 * ConvertToColorScale, PaletteEntriesTryBuild) keep the old buffer, stride and palette in locals,
 * call SetSize to allocate a fresh zeroed buffer, and then fill it from the old one. Mask methods
 * rewrite the palette or the alpha bytes and record the result in m_eTransparencyFlags. Clones and
 * CopyData can leave two instances sharing one buffer, so in-place pixel writes show in both until
 * one of them is reallocated.
 */
#region Using

using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO.Compression;
using System.Linq;
using System.Runtime.InteropServices;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.Cryptography;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics.ColorSpace;
using DradeZa.PDFGraphics.PathBuilder;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;
using ICSharpCode.SharpZipLib.Zip.Compression;

#endregion

namespace DradeZa.PDFGraphics.Rendering
{
    /// <summary>
    /// The buffer length is expected to be m_iStride times m_iHeight, with m_iStride taken from
    /// StrideSize for the current format. Methods index rows as row times m_iStride and do not
    /// re-check this, so width, height, stride, format and buffer must be changed together, as
    /// SetSize and CopyData do.
    /// </summary>
    public class PDFBitmap : IDisposable
    {
        #region Public Delegates


        /// <summary>
        /// Receives a pixel's column, its row and its colour as a 32-bit ARGB int. Returning false
        /// makes ProcessPixels stop at once, without visiting the remaining pixels.
        /// </summary>
        public delegate bool ProcessPixel(int x, int y, int value);

        #endregion

        #region Protected Members

        /// <summary>
        /// Width and height are in pixels. The stride is in bytes and includes the row padding.
        /// </summary>
        protected int m_iWidth;
        protected int m_iHeight;
        /// <summary>
        /// Bytes per row after rounding up to a multiple of four. For example, 10 pixels at 24bpp
        /// use 30 bytes, and the stride is 32.
        /// </summary>
        protected int m_iStride;
        protected PDFPixelFormat m_ePDFPixelFormat;
        /// <summary>
        /// Records which kind of transparency the pixels carry. The constructors, the mask methods
        /// and ApplySMask set it, and IsImageMaskColor and GetSMask read it.
        /// </summary>
        protected MaskType m_eTransparencyFlags;
        /// <summary>
        /// A channel byte counts as white only when it is strictly greater than this value, so 231
        /// through 255 pass. Used when thresholding to 1bpp and by IsCloseToWhite.
        /// </summary>
        private const int WHITE_CUTOFF = 230;
        /// <summary>
        /// ARGB colours indexed by pixel value for the 1bpp and 8bpp formats. It is null for 24bpp
        /// and 32bpp after SetSize. Other instances can hold the same array after CopyData without
        /// a full copy or after the palette setter.
        /// </summary>
        protected int[] m_oPaletteEntries;
        /// <summary>
        /// Pixel rows, each m_iStride bytes long. Multi-byte pixels are stored as blue, green, red
        /// and, for 32bpp, alpha. In 1bpp rows the leftmost pixel sits in the highest bit of each
        /// byte.
        /// </summary>
        protected byte[] m_oData;
        /// <summary>
        /// Stored by InitalizeImageMask. Read by SetImageMaskColor to choose between a transparent
        /// and an opaque white second palette entry.
        /// </summary>
        private bool m_bFirstObjDrawn;
        #endregion

        #region Constructors

        /// <summary>
        /// Create a new PDF bitmap
        /// </summary>
        /// <param name="pWidth">width is pixels</param>
        /// <param name="pHeight">height is pixels</param>
        /// <param name="pPixelFormat">The pixel format (1 bit per pixel, 8 bit per pixel, 24 bit per pixel, or 32 bit per pixel)</param>
        public PDFBitmap(int pWidth, int pHeight, PDFPixelFormat pPixelFormat)
        {
            // These assignments are repeated by SetSize below, which also allocates the buffer and
            // palette.
            m_iWidth = pWidth;
            m_iHeight = pHeight;
            m_ePDFPixelFormat = pPixelFormat;
            m_iStride = StrideSize(pWidth, pPixelFormat);
            // A new 32bpp bitmap starts flagged as SMask because it carries its own alpha byte.
            // Every other format starts with no transparency.
            m_eTransparencyFlags = pPixelFormat == PDFPixelFormat.Format32bppArgb
                ? MaskType.SMask
                : MaskType.None;
            
            // Passing true gives the bitmap a fresh zeroed buffer of stride times height bytes. It
            // also gets a default palette: opaque black and white for 1bpp, or 256 zero entries
            // for 8bpp.
            SetSize(pWidth, pHeight, pPixelFormat, true);
        }

        /// <summary>
        /// Create a new PDF bitmap with an already allocated array
        /// 
        /// !!! Warning: the PDFBitmap assumes ownership of the array and will release it at destruction !!!
        /// </summary>
        /// <param name="pWidth">width is pixels</param>
        /// <param name="pHeight">height is pixels</param>
        /// <param name="pPixelFormat">The pixel format (1 bit per pixel, 8 bit per pixel, 24 bit per pixel, or 32 bit per pixel)</param>
        /// <param name="pPalette"> The palette entires for 1 and 8 bit images (1 bit images should have two entries) (not used for other pPixelFormat)</param>
        /// <param name="pData">The byte array that contains the data for the bitmap</param>
        public PDFBitmap(int pWidth, int pHeight, PDFPixelFormat pPixelFormat, int[] pPalette, byte[] pData) : this(pWidth, pHeight, pPixelFormat)
        {
            // A null or zero-length palette leaves the field null. A non-empty one replaces the
            // default palette that the chained constructor made.
            m_oPaletteEntries = pPalette == null || pPalette.Length == 0 ? null : pPalette;
            // Replaces the buffer allocated by the chained constructor without checking its
            // length. The caller must supply at least StrideSize(width, format) times height
            // bytes, in this class's padded row layout.
            m_oData = pData;
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="pSource">The source PDF bitmap</param>
        /// <param name="pFullClone"> True to copy all of the data, false to copy the array pointer only (use copy on write)</param>
        public PDFBitmap(PDFBitmap pSource, bool pFullClone) : this(pSource.Width, pSource.Height, pSource.PDFPixelFormat)
        {
            // The chained constructor has already allocated a fresh buffer and default palette of
            // the source's size and format. Both are replaced below.
            m_eTransparencyFlags = pSource.m_eTransparencyFlags;

            // Only the indexed formats copy a palette, and they clone it even for a shallow copy.
            // Palette edits on either bitmap therefore never reach the other. For indexed formats
            // the source palette must not be null, because Clone is called on it.
            switch (m_ePDFPixelFormat)
            {
                case PDFPixelFormat.Format1bppIndexed:
                    m_oPaletteEntries = pSource.m_oPaletteEntries.Clone() as int[];
                    break;
                case PDFPixelFormat.Format8bppIndexed:
                    m_oPaletteEntries = pSource.m_oPaletteEntries.Clone() as int[];
                    break;
            }

            // A full clone gets its own array, so later writes to either bitmap stay separate. The
            // copy includes the padding bytes.
            if (pFullClone)
            {
                m_oData = new byte[pSource.m_oData.Length];
                pSource.m_oData.CopyTo(m_oData, 0);
            }
            else
            {
                // The shallow copy shares the source's array. In-place writes such as
                // FillRectangle, SetPixel or ApplyMaskColors show in both bitmaps. A conversion
                // that goes through SetSize gives only the converting bitmap a new array.
                m_oData = pSource.m_oData;
            }
        }

        #endregion

        #region Destructor

        /// <summary>
        /// Runs Dispose from the finalizer. Dispose only drops the two references, so the finalizer
        /// touches no other object.
        /// </summary>
        ~PDFBitmap()
        {
            Dispose();
        }

        #endregion

        #region Public Points
        public int Width
        {
            get
            {
                return m_iWidth;
            }
        }

        public int Height
        {
            get
            {
                return m_iHeight;
            }
        }

        public BBSize Size
        {
            get { return new BBSize(m_iWidth, m_iHeight); }
        }

        public int Stride
        {
            get
            {
                return m_iStride;
            }
        }

        public PDFPixelFormat PDFPixelFormat
        {
            get
            {
                return m_ePDFPixelFormat;
            }
        }

        /// <summary>
        /// Only clears the buffer and palette references, and other sharers keep their arrays.
        /// After this, any method here that reads pixels or the palette throws
        /// NullReferenceException.
        /// </summary>
        public void Dispose()
        {
            m_oData = null;
            m_oPaletteEntries = null;
        }

        public bool IsDisposable { get; set; }

        /// <summary>
        /// Returns a clone of this bitmap, effectively copying the image
        /// </summary>
        public PDFBitmap Clone()
        {
            // The parameterless overload shares the pixel buffer with the new bitmap (a shallow
            // copy), while the palette is cloned. Call Clone(true) when the copy will be written
            // in place.
            return new PDFBitmap(this, false);
        }

        /// <summary>
        /// Returns a clone of this bitmap, effectively copying the image
        /// </summary>
        /// <param name="pFullClone">True to copy all of the data, false to copy the array pointer only (use copy on write)</param>
        public PDFBitmap Clone(bool pFullClone)
        {
            return new PDFBitmap(this, pFullClone);
        }

        /// <summary>
        /// Sets the image size to that specified and the pixel format to the appropriate palette
        /// </summary>
        /// <param name="pWidth">The new image width</param>
        /// <param name="pHeight">The new image height</param>
        /// <param name="pPDFPixelFormat"> The new image pixel format</param>
        /// <param name="pNewPalette"> true to add a palette suitable for the pixel format (does not apply to 24bppRgb) </param>
        internal void SetSize(int pWidth, int pHeight, PDFPixelFormat pPDFPixelFormat, bool pNewPalette)
        {
            // Sets format, size and stride, then replaces m_oData with a new zero-filled array.
            // Callers that still need the old pixels must copy m_oData, m_iStride and
            // m_oPaletteEntries into locals first, as the converters in this class do.
            m_ePDFPixelFormat = pPDFPixelFormat;
            m_iWidth = pWidth;
            m_iHeight = pHeight;
            m_iStride = StrideSize(pWidth, pPDFPixelFormat);
            // With pNewPalette false the palette is always set to null. Converters pass false when
            // they build their own palette afterwards or when the target format has none.
            if (pNewPalette)
            {
                switch (pPDFPixelFormat)
                {
                    case PDFPixelFormat.Format1bppIndexed:
                        // Index 0 is opaque black and index 1 is opaque white. This is the exact
                        // pair that IsBlackAndWhite checks for, and 1bpp thresholding maps
                        // near-white pixels to bit 1.
                        m_oPaletteEntries = new int[2] {unchecked((int) 0xFF000000), unchecked((int) 0xFFFFFFFF)};
                        break;
                    case PDFPixelFormat.Format8bppIndexed:
                        // All 256 entries start as zero, which is transparent black in ARGB, until
                        // one of the Build...Palette methods fills them.
                        m_oPaletteEntries = new int[256];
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

            // On OutOfMemoryException the code forces a full garbage collection and retries the
            // allocation once. A second failure propagates to the caller, and by then the format,
            // size and stride fields already describe the new layout.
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
        /// Returns the bytes needed for one row, rounded up to a multiple of four. For example,
        /// width 10 at 1bpp gives 10/8 = 1 plus one partial byte, so 2, padded to 4. Width 5 at
        /// 24bpp gives 15, padded to 16. Formats not listed are treated as three bytes per pixel.
        /// </summary>
        public static int StrideSize(int pWidth, PDFPixelFormat pPixelFormat)
        {
            int stride = 0;

            switch (pPixelFormat)
            {
                case PDFPixelFormat.Format1bppIndexed:
                    stride = pWidth/8;

                    if (pWidth%8 > 0)
                    {
                        ++stride;
                    }

                    break;
                case PDFPixelFormat.Format8bppIndexed:
                    stride = pWidth;
                    break;
                case PDFPixelFormat.Format24bppRgb:
                    stride = pWidth*3;
                    break;
                case PDFPixelFormat.Format32bppArgb:
                    stride = pWidth << 2;
                    break;
                default:
                    stride = pWidth*3;
                    break;
            }

            // Pads the byte count up to the next multiple of four. A remainder of 1 adds 3, 2 adds
            // 2 and 3 adds 1, while 32bpp rows are already aligned.
            switch (stride%4)
            {
                case 1:
                    stride += 3;
                    break;
                case 2:
                    stride += 2;
                    break;
                case 3:
                    ++stride;
                    break;
            }

            return stride;
        }

        /// <summary>
        /// Returns true if the references point to the same image
        /// </summary>
        /// <param name="pOther">The Other Bitmpa to compare to</param>
        public bool EqualsData(PDFBitmap pOther)
        {
            // Reference comparison: true only when both bitmaps hold the same array object, as
            // after Clone() or Clone(false). Equal contents in separate arrays give false.
            return m_oData == pOther.m_oData;
        }

        public bool EqualsBytes(PDFBitmap pOther)
        {
            // Compares every byte, padding included, and any length difference gives false.
            // Format, size and palette are not compared, so bitmaps with different palettes can
            // still match.
            return m_oData.SequenceEqual<byte>(pOther.m_oData);
        }

        /// <summary>
        /// Copies the data from the pSourceBitmap and references the existing data if fullCopy is false
        /// Sets up the remaining member variables based on those of the source bitmap.
        /// </summary>
        /// <param name="pSourceBitmap">The source bitmap to copy data from</param>
        /// <param name="pMaskType">Mask Type</param>
        /// <param name="pFullCopy">Whether or not to do a deep copy</param>
        /// <param name="pDisposeSource">Whether or not to dispose the source once the copy is finished</param>
        protected void CopyData(PDFBitmap pSourceBitmap, MaskType pMaskType, bool pFullCopy, bool pDisposeSource)
        {
            // Do a copy on write. Mark what we are about to overwrite as copy on write, but keep it in memory
            // in case the object wants to continue to reference it.
            if (pFullCopy)
            {
                // A full copy duplicates the source's entire buffer. The source keeps its own
                // array, so later changes to either stay separate.
                m_oData = new byte[pSourceBitmap.m_oData.Length];
                pSourceBitmap.m_oData.CopyTo(m_oData, 0);
            }
            else
            {
                // GetBytes with the source's own format returns the source's live array, so both
                // bitmaps now share it.
                m_oData = pSourceBitmap.GetBytes();
            }

            // Now reset all of the other member variables
            m_eTransparencyFlags = pMaskType;
            // The layout fields are copied after the buffer, so width, height, stride and format
            // match the buffer now held.
            m_ePDFPixelFormat = pSourceBitmap.PDFPixelFormat;
            m_iHeight = pSourceBitmap.m_iHeight;
            m_iWidth = pSourceBitmap.m_iWidth;
            m_iStride = pSourceBitmap.m_iStride;
            // Without a full copy the palette array is shared too, and palette edits here show in
            // the source. A full copy clones it when present.
            m_oPaletteEntries = pSourceBitmap.m_oPaletteEntries;
            if(pFullCopy && m_oPaletteEntries!=null)
                m_oPaletteEntries = m_oPaletteEntries.Clone() as int[];

            // Disposing the source only clears its references. The buffer stays alive because this
            // bitmap still refers to it.
            if (pDisposeSource)
            {
                pSourceBitmap.Dispose();
            }
        }

        /// <summary>
        /// Gets a byte array of the current format type
        /// </summary>
        public byte[] GetBytes()
        {
            return GetBytes(m_ePDFPixelFormat);
        }


        /// <summary>
        /// Gets a byte array of the passed format type
        /// </summary>
        public byte[] GetBytes(PDFPixelFormat pPDFPixelFormat)
        {
            // Returns the live buffer, not a copy, so writes into the returned array change this
            // bitmap.
            if (pPDFPixelFormat == m_ePDFPixelFormat)
            {
                return m_oData;
            }
            else
            {
                // A different format converts this bitmap in place: format, stride, palette and
                // buffer all change before the new buffer is returned. If ConvertPixelFormat
                // returns false (1bpp to 8bpp), the old buffer comes back in the old format. An
                // unsupported target makes it throw ArgumentException.
                ConvertPixelFormat(pPDFPixelFormat);
                return m_oData;
            }
        }

        /// <summary>
        /// Allow the application to parse a raw bitmep one pixel at a time and change colors of the bitmap as appropriate
        /// </summary>
        /// <param name="pProcessor"></param>
        public void ProcessPixels(ProcessPixel pProcessor)
        {
            // A null callback does nothing.
            if (pProcessor == null)
                return;

            int iByte = 0;
            switch (m_ePDFPixelFormat)
            {
                // For 1bpp, rows are visited from the last to the first, while the other formats
                // go from first to last. Callers that stop early see different pixels depending on
                // the format.
                case PDFPixelFormat.Format1bppIndexed:
                    int iPaletteZero = m_oPaletteEntries[0];
                    int iPaletteOne = m_oPaletteEntries[1];
                    // Each byte yields up to eight pixels, highest bit first. The colour passed on
                    // is palette entry 0 or 1 depending on that bit.
                    for (int iLine = m_iHeight - 1; iLine >= 0; iLine--)
                    {
                        // Counts pixels across the whole row so that padding bits are never
                        // reported. For width 10 with a stride of 4, byte 0 yields 8 pixels, byte
                        // 1 yields 2, and bytes 2 and 3 yield none.
                        int iMaxWidth = 0;
                        iByte = iLine * m_iStride;
                        for (int i = 0; i < m_iStride; i++)
                        {
                            byte bPixels = m_oData[i + iByte];
                            int iMaxPixelWidth = 0;
                            while (iMaxWidth < m_iWidth && iMaxPixelWidth < 8)
                            {
                                if (pProcessor.Invoke(i * 8 + iMaxPixelWidth, iLine,
                                    (bPixels & 0x80) == 0 ? iPaletteZero : iPaletteOne) == false)
                                    return;

                                ++iMaxPixelWidth;
                                ++iMaxWidth;
                                // Shifting left brings the next pixel's bit into the 0x80 position
                                // tested above.
                                bPixels <<= 1;
                            }
                        }
                    }

                    break;
                case PDFPixelFormat.Format8bppIndexed:
                    for (int iLine = 0; iLine < m_iHeight; iLine++)
                    {
                        iByte = iLine * m_iStride;
                        for (int i = 0; i < m_iWidth; i++)
                        {
                            byte bPixels = m_oData[iByte + i];
                            // The pixel byte is an index into the palette, so the palette must
                            // have more entries than the largest index used.
                            int iPaletteEntry = m_oPaletteEntries[bPixels];

                            if (pProcessor.Invoke(i, iLine, iPaletteEntry) == false)
                                return;
                        }
                    }

                    break;
                case PDFPixelFormat.Format24bppRgb:
                    for (int iLine = 0; iLine < m_iHeight; iLine++)
                    {
                        iByte = iLine*m_iStride;
                        for (int i = 0; i < m_iWidth; i++)
                        {
                            byte blue = m_oData[iByte + i*3];
                            byte green = m_oData[iByte + i*3 + 1];
                            byte red = m_oData[iByte + i*3 + 2];
                            // Builds an opaque ARGB value from the stored blue, green and red
                            // bytes. A stored B=10, G=20, R=30 gives 0xFF1E140A.
                            int pixel = unchecked((int) 0xFF000000) | red << 16 | green << 8 | blue;
                            if (pProcessor.Invoke(i, iLine, pixel) == false)
                                return;
                        }
                    }
                    break;
                case PDFPixelFormat.Format32bppArgb:
                    for (int iLine = 0; iLine < m_iHeight; iLine++)
                    {
                        iByte = iLine*m_iStride;
                        for (int i = 0; i < m_iWidth; i++)
                        {
                            byte blue = m_oData[iByte + i*4];
                            byte green = m_oData[iByte + i*4 + 1];
                            byte red = m_oData[iByte + i*4 + 2];
                            // Unlike the 24bpp case, the stored alpha byte becomes the top byte
                            // instead of a fixed 0xFF.
                            int pixel = m_oData[iByte + i*4 + 3] << 24 | red << 16 | green << 8 | blue;
                            if (pProcessor.Invoke(i, iLine, pixel) == false)
                                return;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Test the color to see if it would be white in the image rendering
        /// </summary>
        /// <param name="pColor">The color to Test (as R G B A colors)</param>
        /// <returns>Returns true if the color and the white cutoff will render as white</returns>
        private bool IsCloseToWhite(int pColor)
        {
            // Tests the low byte, then shifts right by 8 twice to test the next two bytes. All
            // three must exceed WHITE_CUTOFF, and the top byte is ignored. Example: 0xFFE8F0FA
            // passes, since 0xFA=250, 0xF0=240 and 0xE8=232 all exceed 230.
            if ((pColor & 0xFF) > WHITE_CUTOFF)
            {
                if (((pColor = pColor >> 8) & 0xFF) > WHITE_CUTOFF)
                {
                    if (((pColor = pColor >> 8) & 0xFF) > WHITE_CUTOFF)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Converts a single row into pPDFPixelFormat without changing the bitmap. Results go into
        /// pRowData when given, otherwise into a new array one target stride long. A row index at
        /// or beyond the height returns pRowData untouched, which is null if none was passed.
        /// </summary>
        public byte[] ConvertPixelFormatRow(byte[] pRowData, PDFPixelFormat pPDFPixelFormat, int pRowIndex)
        {
            if (pRowIndex >= m_iHeight)
                return pRowData;

            byte[] rowData = pRowData;
            // A caller-supplied array must be at least one target row long. Bytes that a
            // conversion does not write keep their earlier contents, so reusing one array across
            // rows leaves old data in any bytes not overwritten.
            if (rowData == null)
                rowData = new byte[StrideSize(m_iWidth, pPDFPixelFormat)];

            int i = 0;
            byte stride;
            // j is the offset of the requested row's first byte in the source buffer.
            int j = m_iStride * pRowIndex;
            int k;
            switch (m_ePDFPixelFormat)
            {
                #region 1-Bit Per Pixel formats

                case PDFPixelFormat.Format1bppIndexed:
                    // k marks the end of the bytes holding real pixels, which is ceil(width/8)
                    // past the row start. Width 10 gives j + 2, so the two padding bytes of a
                    // 4-byte stride are not read.
                    k = j + (m_iWidth >> 3) + ((m_iWidth & 7) > 0 ? 1 : 0);
                    // Counts the pixels still to emit, so the inner loops stop at the width inside
                    // the last partial byte.
                    int iCopyWidth = m_iWidth;

                    switch (pPDFPixelFormat)
                    {
                        #region 1bpp to 1bpp

                        case PDFPixelFormat.Format1bppIndexed:
                            // Copies the whole source stride, padding included.
                            for (i = 0; i < m_iStride; i++)
                            {
                                rowData[i] = m_oData[j++];
                            }

                            break;

                        #endregion

                        #region 1bpp to 8bpp

                        case PDFPixelFormat.Format8bppIndexed:
                            // The total number of bytes in the row
                            for (int k2 = j; k2 < k; k2++)
                            {
                                stride = m_oData[k2];

                                // Process each bit in the output row
                                for (int h = 0; iCopyWidth > 0 && h < 8; h++, iCopyWidth--)
                                {
                                    // Add the output palette index based on the bit
                                    rowData[i++] = (byte) ((stride & 0x80) != 0 ? 1 : 0);
                                    stride <<= 1;
                                }
                            }

                            break;

                        #endregion

                        #region 1bpp to 24bpp

                        case PDFPixelFormat.Format24bppRgb:
                            {
                                int iPaletteZero = m_oPaletteEntries[0];
                                int iPaletteOne = m_oPaletteEntries[1];

                                byte bZeroBlue = (byte)iPaletteZero;
                                byte bZeroGreen = (byte)(iPaletteZero >> 8);
                                byte bZeroRed = (byte)(iPaletteZero >> 16);
                                byte bOneRed = (byte)iPaletteOne;
                                byte bOneGreen = (byte)(iPaletteOne >> 8);
                                byte bOneBlue = (byte)(iPaletteOne >> 16);

                                // Each source byte yields up to eight pixels, highest bit first.
                                // Each pixel writes three bytes taken from the palette entry for
                                // its bit, so i advances by three per pixel.
                                for (int k2 = j; k2 < k; k2++)
                                {
                                    stride = m_oData[k2];
                                    for (int h = 0; iCopyWidth > 0 && h < 8; h++, iCopyWidth--)
                                    {
                                        if ((stride & 0x80) == 0)
                                        {
                                            rowData[i++] = bZeroBlue;
                                            rowData[i++] = bZeroGreen;
                                            rowData[i++] = bZeroRed;
                                        }
                                        else
                                        {
                                            rowData[i++] = bOneRed;
                                            rowData[i++] = bOneGreen;
                                            rowData[i++] = bOneBlue;
                                        }

                                        stride <<= 1;
                                    }
                                }

                                break;
                            }

                        #endregion

                        #region 1bpp to 32bpp

                        case PDFPixelFormat.Format32bppArgb:
                            {
                                int iPaletteZero = m_oPaletteEntries[0];
                                int iPaletteOne = m_oPaletteEntries[1];

                                byte bZeroBlue = (byte)iPaletteZero;
                                // Peels the entry apart one byte at a time by repeated 8-bit
                                // shifts, so four bytes are written per pixel for the 32bpp row.
                                int step = iPaletteZero >> 8;
                                byte bZeroGreen = (byte)(step);
                                step = step >> 8;
                                byte bZeroRed = (byte)(step);
                                byte bZeroAlpha = (byte)(step >> 8);

                                byte bOneRed = (byte)iPaletteOne;
                                byte bOneGreen = (byte)(iPaletteOne >>= 8);
                                byte bOneBlue = (byte)(iPaletteOne >>= 8);
                                byte bOneAlpha = (byte)(iPaletteOne >> 8);

                                // Same bit walk as the 24bpp case, but four bytes per pixel
                                // including the alpha byte taken from the palette entry.
                                for (int k2 = j; k2 < k; k2++)
                                {
                                    stride = m_oData[k2];
                                    for (int h = 0; iCopyWidth > 0 && h < 8; h++, iCopyWidth--)
                                    {
                                        if ((stride & 0x80) == 0)
                                        {
                                            rowData[i++] = bZeroBlue;
                                            rowData[i++] = bZeroGreen;
                                            rowData[i++] = bZeroRed;
                                            rowData[i++] = bZeroAlpha;
                                        }
                                        else
                                        {
                                            rowData[i++] = bOneRed;
                                            rowData[i++] = bOneGreen;
                                            rowData[i++] = bOneBlue;
                                            rowData[i++] = bOneAlpha;
                                        }

                                        stride <<= 1;
                                    }
                                }

                                break;
                            }

                            #endregion
                    }
                    break;

                #endregion

                #region 8 Bits Per Pixel formats

                case PDFPixelFormat.Format8bppIndexed:
                    // For 8bpp the used part of the row is exactly width bytes, one index per
                    // pixel.
                    k = j + m_iWidth;
                    switch (pPDFPixelFormat)
                    {
                        #region 8bpp to 1bpp

                        case PDFPixelFormat.Format1bppIndexed:
                            // Packing is only done when the palette has exactly two entries, so
                            // the source bytes are expected to be 0 or 1. Any other palette size
                            // returns null.
                            if (m_oPaletteEntries.Length == 2)
                            {
                                // Full output bytes are counted from the source stride. For 8bpp
                                // that stride is the width rounded up to a multiple of four.
                                int arrayWriteMaxWidth = m_iStride/8;
                                for (i = 0; i < arrayWriteMaxWidth; i++)
                                {
                                    // C# evaluates operands left to right, so the first of the
                                    // eight source bytes ends up in the highest bit. For example,
                                    // the indices 1,0,0,0,0,0,0,1 pack to 0x81.
                                    rowData[i] =
                                        (byte)
                                        (((((((m_oData[j++] << 1 | m_oData[j++]) << 1 | m_oData[j++]) << 1 |
                                             m_oData[j++])
                                            << 1 | m_oData[j++]) << 1 | m_oData[j++]) << 1 | m_oData[j++]) << 1 |
                                         m_oData[j++]);
                                }
                                // Leftover source bytes go into one final byte from the top down,
                                // and the unused low bits stay zero. Three leftovers 1,1,0 give
                                // 0xC0.
                                int iRemainingPixels = m_iStride%8;
                                if (iRemainingPixels > 0)
                                {
                                    int iBits = 0;
                                    for (int h = 0; h < 8; h++)
                                    {
                                        iBits = iBits << 1 | (h < iRemainingPixels ? m_oData[j++] : 0);
                                    }
                                    rowData[i] = (byte) iBits;
                                }

                                return rowData;
                            }
                            else
                            {
                                return null;
                            }
                        #endregion

                        #region 8bpp to 8bpp
                        // Copies width bytes and leaves the rest of the output row as it was.
                        case PDFPixelFormat.Format8bppIndexed:
                            for (i = 0; i < m_iWidth; i++)
                            {
                                rowData[i] = m_oData[j++];
                            }

                            break;
                        #endregion

                        #region 8bpp to 24bpp

                        case PDFPixelFormat.Format24bppRgb:
                            int step;
                            for (int k2 = j; k2 < k; k2++)
                            {
                                // Each index is looked up in the palette and the entry's three low
                                // bytes are written low byte first. Because the low byte of an
                                // ARGB int is blue, this matches the buffer's blue-green-red
                                // order.
                                step = m_oPaletteEntries[m_oData[k2]];
                                rowData[i++] = (byte) step;
                                step = step >> 8;
                                rowData[i++] = (byte) (step);
                                step = step >> 8;
                                rowData[i++] = (byte) (step);
                            }
                            break;

                            #endregion

                        #region 8bpp to 32bpp

                        case PDFPixelFormat.Format32bppArgb:
                            int step1;
                            for (int k2 = j; k2 < k; k2++)
                            {
                                // Same as the 24bpp case, but the fourth byte (the entry's alpha)
                                // is written too.
                                step1 = m_oPaletteEntries[m_oData[k2]];
                                rowData[i++] = (byte) step1;
                                step1 = step1 >> 8;
                                rowData[i++] = (byte) (step1);
                                step1 = step1 >> 8;
                                rowData[i++] = (byte) (step1);
                                step1 = step1 >> 8;
                                rowData[i++] = (byte) (step1);
                            }
                            break;

                            #endregion
                    }
                    break;

                #endregion

                #region 24 Bits Per Pixel formats

                case PDFPixelFormat.Format24bppRgb:
                    // The used part of a 24bpp row is three bytes per pixel, width times 3.
                    k = j + m_iWidth*3;

                    switch (pPDFPixelFormat)
                    {
                        #region 24bpp to 1bpp

                        // A pixel becomes bit 1 only when all three of its bytes exceed
                        // WHITE_CUTOFF; anything darker becomes 0.
                        case PDFPixelFormat.Format1bppIndexed:
                            {
                                byte bits = 0x00;
                                int iSourceIndex;
                                for (iSourceIndex = j; iSourceIndex < k; /*no incriment*/)
                                {
                                    // Get the first RGB pixel
                                    byte redOne = m_oData[iSourceIndex++];
                                    byte greenOne = m_oData[iSourceIndex++];
                                    byte blueOne = m_oData[iSourceIndex++];
                                    if (redOne > WHITE_CUTOFF)
                                    {
                                        if (blueOne > WHITE_CUTOFF)
                                        {
                                            if (greenOne > WHITE_CUTOFF)
                                            {
                                                ++bits;
                                            }
                                        }
                                    }

                                    // The byte is stored after every eighth pixel. Otherwise the
                                    // collected bits move up one place to make room for the next
                                    // pixel, which puts the first pixel of each group in the
                                    // highest bit.
                                    if (iSourceIndex > j && ((iSourceIndex - j)/3)%8 == 0)
                                    {
                                        rowData[i++] = bits;
                                        bits = 0;
                                    }
                                    else
                                    {
                                        bits <<= 1;
                                    }
                                }

                                // A trailing partial byte has already been shifted once after its
                                // last pixel. Shifting by 7 minus the count lines it up at the
                                // top. For width 10: after pixel 10 the bits are p9<<2 | p10<<1,
                                // and shifting by 5 gives p9<<7 | p10<<6.
                                if (((iSourceIndex - j)/3)%8 != 0)// finish byte
                                {
                                    bits <<= 7 - ((iSourceIndex - j)/3)%8;
                                    rowData[i++] = bits;
                                }
                                return rowData;
                            }

                            #endregion
                        #region 24bpp to 8bpp
                        case PDFPixelFormat.Format8bppIndexed:
                            {
                                for (int iSourceIndex = j; iSourceIndex < k; /*no incriment*/)
                                {
                                    // Weights the three bytes 0.11, 0.59 and 0.3. In the
                                    // blue-green-red layout this is 0.11 B + 0.59 G + 0.3 R, and
                                    // the result is truncated. Pure green (0,255,0) gives 150.45,
                                    // stored as 150. The pre-increments read offsets +0, +1 and
                                    // +2, and the increment after the expression moves on to the
                                    // next pixel.
                                    rowData[i++] =
                                        (byte)
                                        (0.11f*m_oData[iSourceIndex] + 0.59f*m_oData[++iSourceIndex] +
                                         0.3f*m_oData[++iSourceIndex]);
                                    iSourceIndex++;
                                }

                                return rowData;
                            }
                        #endregion

                        #region 24bpp to 24bpp
                        case PDFPixelFormat.Format24bppRgb:
                            // Same format: the whole source stride is copied in one block.
                            Buffer.BlockCopy(m_oData, j, rowData, 0, m_iStride);
                            return rowData;
                        #endregion

                        #region 24bpp to 32bpp

                        case PDFPixelFormat.Format32bppArgb:
                            {
                                for (int iSourceIndex = j; iSourceIndex < k; /* for now incriment is in here */)
                                {
                                    rowData[i++] = m_oData[iSourceIndex++];
                                    rowData[i++] = m_oData[iSourceIndex++];
                                    rowData[i++] = m_oData[iSourceIndex++];
                                    // The output has no alpha source, so every pixel becomes fully
                                    // opaque.
                                    rowData[i++] = 0xFF;
                                }

                                return rowData;
                            }
                        #endregion
                    }
                    break;
                #endregion

                #region 32 Bits Per Pixel formats

                case PDFPixelFormat.Format32bppArgb:
                    // The used part of a 32bpp row is four bytes per pixel. This is also the full
                    // stride, since it is already a multiple of four.
                    k = j + (m_iWidth << 2);
                    switch (pPDFPixelFormat)
                    {
                        #region 32bpp to 1bpp

                        case PDFPixelFormat.Format1bppIndexed:
                            // There is no row conversion from 32bpp to 1bpp, so the caller gets
                            // null.
                            return null;
                        #endregion
                        #region 32bpp to 8 bpp
                        case PDFPixelFormat.Format8bppIndexed:
                            {
                                for (int iSourceIndex = j; iSourceIndex < k; /*no incriment*/)
                                {
                                    // Same weights as the 24bpp case over the first three bytes.
                                    // The increment after the expression skips the alpha byte.
                                    rowData[i++] =
                                        (byte)
                                        (0.11f*m_oData[iSourceIndex++] + 0.59f*m_oData[iSourceIndex++] +
                                         0.3f*m_oData[iSourceIndex++]);
                                    iSourceIndex++;
                                }

                                return rowData;
                            }
                        #endregion
                        #region 32bpp to 24bpp
                        case PDFPixelFormat.Format24bppRgb:
                            {
                                // The body advances three bytes and the loop header adds the
                                // fourth, so the alpha byte of each pixel is dropped.
                                for (int iSourceIndex = j; iSourceIndex < k; iSourceIndex++)
                                {
                                    rowData[i++] = m_oData[iSourceIndex++];
                                    rowData[i++] = m_oData[iSourceIndex++];
                                    rowData[i++] = m_oData[iSourceIndex++];
                                }
                            }

                            return rowData;
                        #endregion
                        #region 32bpp to 32bpp
                        case PDFPixelFormat.Format32bppArgb:
                            // Same format: copies the full stride, padding and alpha included.
                            for (i = 0; i < m_iStride; i++)
                            {
                                rowData[i] = m_oData[j++];
                            }

                            return rowData;
                            #endregion
                    }
                    break;

                #endregion
            }

            // Reached only by format pairs that break out of the switch. The row array is returned
            // with whatever those cases wrote.
            return rowData;
        }

        /// <summary>
        /// Attempts to Convert the pixel format of the image
        /// </summary>
        /// <param name="pPDFPixelFormat">The desired pixel format</param>
        /// <returns>True if the conversion was successful.</returns>
        public bool ConvertPixelFormat(PDFPixelFormat pPDFPixelFormat)
        {
            // Converts the whole bitmap in place and returns true. An unchanged format returns at
            // once. 1bpp to 8bpp returns false and leaves the bitmap as it was. A target format
            // outside the four handled ones throws ArgumentException.
            if (pPDFPixelFormat == m_ePDFPixelFormat)
                return true;

            switch (pPDFPixelFormat)
            {
                case PDFPixelFormat.Format1bppIndexed:
                    switch (m_ePDFPixelFormat)
                    {
                            #region 8bpp to 1bpp

                        case PDFPixelFormat.Format8bppIndexed:
                            {
                                // The old buffer, stride and palette are kept in locals because
                                // SetSize replaces all three. Passing true installs the
                                // black-and-white palette the packed bits will use.
                                byte[] byDataPointer = m_oData;
                                int iOriginalStride = m_iStride;
                                int[] iPalletteCopy = m_oPaletteEntries;
                                SetSize(m_iWidth, m_iHeight, pPDFPixelFormat, true);


                                byte pixelByte = 0x00;
                                int iCopyWidth = 0;
                                for (int height = m_iHeight - 1; height >= 0; height--)
                                {
                                    int iSourceStride = height*iOriginalStride;
                                    int iDestinationStride = height*m_iStride;
                                    // The inner loop walks the source stride, which for 8bpp is
                                    // the width rounded up to a multiple of four.
                                    for (iCopyWidth = 0; iCopyWidth < iOriginalStride; iCopyWidth++)
                                    {
                                        // Each index is looked up in the old palette. Near-white
                                        // colours become bit 1, which selects the opaque white
                                        // entry of the new palette; everything else becomes bit 0,
                                        // black.
                                        if (IsCloseToWhite(iPalletteCopy[byDataPointer[iCopyWidth + iSourceStride]]))
                                        {
                                            ++pixelByte;
                                        }
                                        // The byte is written after every eighth column and moves
                                        // iDestinationStride forward. The other columns shift the
                                        // collected bits up one place.
                                        if (iCopyWidth%8 == 7)
                                        {
                                            m_oData[iDestinationStride++] = pixelByte;
                                            pixelByte = 0x0;
                                        }
                                        else
                                        {
                                            pixelByte <<= 1;
                                        }
                                    }
                                    // The loop variable ends equal to the loop bound, so a
                                    // remainder means a trailing partial byte. It is aligned to
                                    // the top bits the same way as in the row converter before
                                    // being stored.
                                    if (iCopyWidth%8 != 0)// finish byte
                                    {
                                        pixelByte <<= 7 - iCopyWidth%8;
                                        m_oData[iDestinationStride] = pixelByte;
                                    }
                                }
                                return true;
                            }

                            #endregion

                            #region 24bpp to 1bpp

                        // Threshold conversion from 24bpp: a pixel becomes 1 only when its three
                        // bytes all exceed WHITE_CUTOFF.
                        case PDFPixelFormat.Format24bppRgb:
                            {
                                byte[] byDataPointer = m_oData;
                                int iOriginalStride = m_iStride;
                                SetSize(m_iWidth, m_iHeight, pPDFPixelFormat, true);

                                byte pixelByte = 0x00;
                                int iCopyWidth = 0;
                                int iColorPixelWidth = 0;
                                for (int height = m_iHeight - 1; height >= 0; height--)
                                {
                                    int iSourceStride = height*iOriginalStride;
                                    int iDestinationStride = height*m_iStride;
                                    for (iCopyWidth = 0; iCopyWidth < m_iWidth; iCopyWidth++)
                                    {
                                        // Offset of the pixel's first byte in the old buffer. The
                                        // post-increments below step through its three bytes, and
                                        // a later byte is read only when the earlier one passed.
                                        iColorPixelWidth = iCopyWidth*3 + iSourceStride;
                                        if (byDataPointer[iColorPixelWidth++] > WHITE_CUTOFF)
                                        {
                                            if (byDataPointer[iColorPixelWidth++] > WHITE_CUTOFF)
                                            {
                                                if (byDataPointer[iColorPixelWidth] > WHITE_CUTOFF)
                                                {
                                                    ++pixelByte;
                                                }
                                            }
                                        }

                                        if (iCopyWidth%8 == 7)
                                        {
                                            m_oData[iDestinationStride++] = pixelByte;
                                            pixelByte = 0x0;
                                        }
                                        else
                                        {
                                            pixelByte <<= 1;
                                        }
                                    }
                                    if (iCopyWidth%8 != 0)// finish byte
                                    {
                                        pixelByte <<= 7 - iCopyWidth%8;
                                        m_oData[iDestinationStride] = pixelByte;
                                    }
                                }
                                return true;
                            }

                            #endregion

                            #region 32bpp to 1bpp

                        // Same thresholding as 24bpp with a four-byte step. The alpha byte is not
                        // consulted, so fully transparent light pixels also become white.
                        case PDFPixelFormat.Format32bppArgb:
                            {
                                byte[] byDataPointer = m_oData;
                                int iOriginalStride = m_iStride;
                                SetSize(m_iWidth, m_iHeight, pPDFPixelFormat, true);

                                byte pixelByte = 0x00;
                                int iCopyWidth = 0;
                                int iColorPixelWidth = 0;
                                for (int height = m_iHeight - 1; height >= 0; height--)
                                {
                                    int iSourceStride = height*iOriginalStride;
                                    int iDestinationStride = height*m_iStride;
                                    for (iCopyWidth = 0; iCopyWidth < m_iWidth; iCopyWidth++)
                                    {
                                        iColorPixelWidth = iCopyWidth*4 + iSourceStride;
                                        if (byDataPointer[iColorPixelWidth++] > WHITE_CUTOFF)
                                        {
                                            if (byDataPointer[iColorPixelWidth++] > WHITE_CUTOFF)
                                            {
                                                if (byDataPointer[iColorPixelWidth] > WHITE_CUTOFF)
                                                {
                                                    ++pixelByte;
                                                }
                                            }
                                        }

                                        if (iCopyWidth%8 == 7)
                                        {
                                            m_oData[iDestinationStride++] = pixelByte;
                                            pixelByte = 0x0;
                                        }
                                        else
                                        {
                                            pixelByte <<= 1;
                                        }
                                    }
                                    if (iCopyWidth%8 != 0)// finish byte
                                    {
                                        pixelByte <<= 7 - iCopyWidth%8;
                                        m_oData[iDestinationStride] = pixelByte;
                                    }
                                }
                                return true;
                            }

                            #endregion
                    }
                    break;

                case PDFPixelFormat.Format8bppIndexed:
                    switch (m_ePDFPixelFormat)
                    {
                        case PDFPixelFormat.Format1bppIndexed:
                            // 1bpp to 8bpp has no conversion here. The bitmap is left unchanged
                            // and false is returned.
                            return false;
                            #region 24bpp to 8 bpp

                        case PDFPixelFormat.Format24bppRgb:
                            {
                                byte[] byDataPointer = m_oData;
                                int iOriginalStride = m_iStride;
                                // Passing false leaves the palette null until
                                // BuildGreyScalePalette below. Each output byte is then a gray
                                // level, 0.11 B + 0.59 G + 0.3 R truncated.
                                SetSize(m_iWidth, m_iHeight, pPDFPixelFormat, false);


                                int iCopyWidth = 0;
                                for (int height = m_iHeight - 1; height >= 0; height--)
                                {
                                    int iSourceStride = height*iOriginalStride;
                                    int iDestinationStride = height*m_iStride;
                                    for (iCopyWidth = 0; iCopyWidth < m_iWidth; iCopyWidth++)
                                    {
                                        m_oData[iDestinationStride + iCopyWidth] =
                                            (byte)
                                            (0.11f*byDataPointer[iSourceStride + iCopyWidth*3] +
                                             0.59f*byDataPointer[iSourceStride + iCopyWidth*3 + 1] +
                                             0.3f*byDataPointer[iSourceStride + iCopyWidth*3 + 2]);
                                    }
                                }
                            }

                            // Builds the 256-level gray palette, so every index shows the gray of
                            // the same value. For example, index 150 becomes 0xFF969696.
                            BuildGreyScalePalette();
                            return true;

                            #endregion

                            #region 32bpp to 8 bpp

                        case PDFPixelFormat.Format32bppArgb:
                            {
                                byte[] byDataPointer = m_oData;
                                int iOriginalStride = m_iStride;
                                // Same as the 24bpp case with a four-byte step. The alpha is
                                // dropped, so transparency is lost.
                                SetSize(m_iWidth, m_iHeight, pPDFPixelFormat, false);

                                int iCopyWidth = 0;
                                for (int height = m_iHeight - 1; height >= 0; height--)
                                {
                                    int iSourceStride = height*iOriginalStride;
                                    int iDestinationStride = height*m_iStride;
                                    for (iCopyWidth = 0; iCopyWidth < m_iWidth; iCopyWidth++)
                                    {
                                        m_oData[iDestinationStride + iCopyWidth] =
                                            (byte)
                                            (0.11f*byDataPointer[iSourceStride + iCopyWidth*4] +
                                             0.59f*byDataPointer[iSourceStride + iCopyWidth*4 + 1] +
                                             0.3f*byDataPointer[iSourceStride + iCopyWidth*4 + 2]);
                                    }
                                }
                            }


                            BuildGreyScalePalette();
                            return true;

                            #endregion
                    }
                    break;

                case PDFPixelFormat.Format24bppRgb:
                    switch (m_ePDFPixelFormat)
                    {
                        #region 1bpp to 24bpp

                        case PDFPixelFormat.Format1bppIndexed:
                            {
                                // The palette entries are read before SetSize, because SetSize
                                // with false sets the palette to null.
                                int iPaletteZero = m_oPaletteEntries[0];
                                int iPaletteOne = m_oPaletteEntries[1];

                                byte bZeroRed = (byte)iPaletteZero;
                                byte bZeroGreen = (byte)(iPaletteZero >> 8);
                                byte bZeroBlue = (byte)(iPaletteZero >> 16);
                                byte bOneRed = (byte)iPaletteOne;
                                byte bOneGreen = (byte)(iPaletteOne >> 8);
                                byte bOneBlue = (byte)(iPaletteOne >> 16);

                                byte[] byDataPointer = m_oData;
                                int iOriginalStride = m_iStride;
                                int iResult = 0;

                                SetSize(m_iWidth, m_iHeight, pPDFPixelFormat, false);

                                for (int height = m_iHeight - 1; height >= 0; height--)
                                {
                                    iResult = 0;
                                    int iSourceStride = height*iOriginalStride;
                                    int iDestinationStride = height*m_iStride;
                                    // Walks every source byte of the row. iResult counts pixels
                                    // and stops at the width, so padding bits produce no output.
                                    for (int iCopyStride = 0; iCopyStride < iOriginalStride; iCopyStride++)
                                    {
                                        byte bitField = byDataPointer[iCopyStride + iSourceStride];

                                        for (int pixel = 0; iResult < m_iWidth && pixel < 8; pixel++, iResult++)
                                        {
                                            if ((bitField & 0x80) == 0)
                                            {
                                                m_oData[iDestinationStride++] = bZeroRed;
                                                m_oData[iDestinationStride++] = bZeroGreen;
                                                m_oData[iDestinationStride++] = bZeroBlue;
                                            }
                                            else
                                            {
                                                m_oData[iDestinationStride++] = bOneRed;
                                                m_oData[iDestinationStride++] = bOneGreen;
                                                m_oData[iDestinationStride++] = bOneBlue;
                                            }

                                            bitField <<= 1;
                                        }
                                    }
                                }

                                return true;
                            }

                            #endregion

                            #region 8bpp to 24bpp

                        case PDFPixelFormat.Format8bppIndexed:
                            {
                                // The palette reference is kept in a local because SetSize clears
                                // the field. The old buffer is kept for the same reason.
                                int[] byDataPointer = m_oPaletteEntries;
                                byte[] bySourcePointer = m_oData;
                                int iOriginalStride = m_iStride;
                                SetSize(m_iWidth, m_iHeight, pPDFPixelFormat, false);

                                for (int height = m_iHeight - 1; height >= 0; height--)
                                {
                                    int iSourceStride = height*iOriginalStride;
                                    int iDestinationStride = height*m_iStride;
                                    for (int iCopyWidth = 0; iCopyWidth < m_iWidth; iCopyWidth++)
                                    {
                                        // Each index is resolved through the old palette, and the
                                        // entry's three low bytes are written low first as blue,
                                        // green, red. A zero entry in the default 8bpp palette
                                        // therefore gives black.
                                        int step =
                                            byDataPointer[bySourcePointer[iCopyWidth + iSourceStride]];
                                        m_oData[iDestinationStride++] = (byte) step;
                                        step >>= 8;
                                        m_oData[iDestinationStride++] = (byte) (step);
                                        step >>= 8;
                                        m_oData[iDestinationStride++] = (byte) (step);
                                    }
                                }

                                return true;
                            }

                            #endregion

                            #region 32bpp to 24bpp

                        case PDFPixelFormat.Format32bppArgb:
                            {
                                byte[] byDataPointer = m_oData;
                                int iOriginalStride = m_iStride;
                                SetSize(m_iWidth, m_iHeight, pPDFPixelFormat, false);
                                int byDataPointerIndex;
                                for (int height = m_iHeight - 1; height >= 0; height--)
                                {
                                    int iSourceStride = height*iOriginalStride;
                                    int iDestinationStride = height*m_iStride;
                                    for (int iCopyWidth = 0; iCopyWidth < m_iWidth; iCopyWidth++)
                                    {
                                        // Copies the first three bytes of each 4-byte pixel and
                                        // discards the alpha byte.
                                        byDataPointerIndex = iCopyWidth*4 + iSourceStride;
                                        m_oData[iDestinationStride++] = byDataPointer[byDataPointerIndex++];
                                        m_oData[iDestinationStride++] = byDataPointer[byDataPointerIndex++];
                                        m_oData[iDestinationStride++] = byDataPointer[byDataPointerIndex];
                                    }
                                }
                                return true;
                            }

                            #endregion
                    }
                    break;

                case PDFPixelFormat.Format32bppArgb:
                    switch (m_ePDFPixelFormat)
                    {
                            #region 1bpp to 32bpp

                        case PDFPixelFormat.Format1bppIndexed:
                            {
                                // As with 24bpp, the palette is read before SetSize clears it, and
                                // each entry is split into four bytes by successive shifts.
                                int iPaletteZero = m_oPaletteEntries[0];
                                int iPaletteOne = m_oPaletteEntries[1];

                                byte bZeroBlue = (byte)iPaletteZero;
                                int step = iPaletteZero >> 8;
                                byte bZeroGreen = (byte)(step);
                                step = step >> 8;
                                byte bZeroRed = (byte)(step);
                                byte bZeroAlpha = (byte)(step >> 8);

                                byte bOneRed = (byte)iPaletteOne;
                                byte bOneGreen = (byte)(iPaletteOne >>= 8);
                                byte bOneBlue = (byte)(iPaletteOne >>= 8);
                                byte bOneAlpha = (byte)(iPaletteOne >> 8);

                                byte[] byDataPointer = m_oData;
                                int iOriginalStride = m_iStride;
                                int iResult = 0;

                                SetSize(m_iWidth, m_iHeight, pPDFPixelFormat, false);


                                for (int height = m_iHeight - 1; height >= 0; height--)
                                {
                                    iResult = 0;
                                    int iSourceStride = height*iOriginalStride;
                                    int iDestinationStride = height*m_iStride;
                                    for (int iCopyStride = 0; iCopyStride < iOriginalStride; iCopyStride++)
                                    {
                                        byte bitField = byDataPointer[iCopyStride + iSourceStride];

                                        // The bits are walked high first, and iResult stops the
                                        // row at the width so padding bits produce nothing. Each
                                        // pixel writes four bytes.
                                        for (int pixel = 0; iResult < m_iWidth && pixel < 8; pixel++, iResult++)
                                        {
                                            if ((bitField & 0x80) == 0)
                                            {
                                                m_oData[iDestinationStride++] = bZeroBlue;
                                                m_oData[iDestinationStride++] = bZeroGreen;
                                                m_oData[iDestinationStride++] = bZeroRed;
                                                m_oData[iDestinationStride++] = bZeroAlpha;
                                            }
                                            else
                                            {
                                                m_oData[iDestinationStride++] = bOneRed;
                                                m_oData[iDestinationStride++] = bOneGreen;
                                                m_oData[iDestinationStride++] = bOneBlue;
                                                m_oData[iDestinationStride++] = bOneAlpha;
                                            }


                                            bitField <<= 1;
                                        }
                                    }
                                }

                                return true;
                            }

                            #endregion

                            #region 8bpp to 32bpp

                        case PDFPixelFormat.Format8bppIndexed:
                            {
                                // Each index resolves through the saved palette to all four bytes
                                // of the entry, alpha included. Transparent entries stay
                                // transparent.
                                int[] byDataPointer = m_oPaletteEntries;
                                byte[] bySourcePointer = m_oData;
                                int iOriginalStride = m_iStride;
                                SetSize(m_iWidth, m_iHeight, pPDFPixelFormat, false);

                                for (int height = m_iHeight - 1; height >= 0; height--)
                                {
                                    int iSourceStride = height*iOriginalStride;
                                    int iDestinationStride = height*m_iStride;
                                    for (int iCopyWidth = 0; iCopyWidth < m_iWidth; iCopyWidth++)
                                    {
                                        int step =
                                            byDataPointer[bySourcePointer[iCopyWidth + iSourceStride]];
                                        m_oData[iDestinationStride++] = (byte) step;
                                        m_oData[iDestinationStride++] = (byte) (step = step >> 8);
                                        m_oData[iDestinationStride++] = (byte) (step = step >> 8);
                                        m_oData[iDestinationStride++] = (byte) (step >> 8);
                                    }
                                }

                                return true;
                            }

                            #endregion

                            #region 24bpp to 32

                        case PDFPixelFormat.Format24bppRgb:
                            {
                                byte[] byDataPointer = m_oData;
                                int iOriginalStride = m_iStride;
                                SetSize(m_iWidth, m_iHeight, pPDFPixelFormat, false);
                                int byDataPointerIndex;
                                for (int height = m_iHeight - 1; height >= 0; height--)
                                {
                                    int iSourceStride = height*iOriginalStride;
                                    int iDestinationStride = height*m_iStride;
                                    for (int iCopyWidth = 0; iCopyWidth < m_iWidth; iCopyWidth++)
                                    {
                                        // The three colour bytes are copied and the new alpha byte
                                        // is set to 0xFF, so every pixel is opaque.
                                        byDataPointerIndex = iCopyWidth*3 + iSourceStride;
                                        m_oData[iDestinationStride++] = byDataPointer[byDataPointerIndex++];
                                        m_oData[iDestinationStride++] = byDataPointer[byDataPointerIndex++];
                                        m_oData[iDestinationStride++] = byDataPointer[byDataPointerIndex];
                                        m_oData[iDestinationStride++] = 0xFF;
                                    }
                                }
                                return true;
                            }

                            #endregion
                    }
                    break;
            }

            // Reached when the target is not one of the four formats or when a source and target
            // pair has no case above.
            throw new ArgumentException("DrawImageTiny cannot lock bits on PixelFormat: " + pPDFPixelFormat);
        }

        /// <summary>
        /// Attempt to convert the pixel format to gray scale
        /// </summary>
        /// <returns>false if it is not possible to convert the rgb data to gray</returns>
        public bool ConvertToGrayscale()
        {
            // A bitmap already in the exact gray form that IsGrayScale checks is left alone and
            // reported as converted.
            if (this.IsGrayScale())
                return true;

            // Saved before SetSize, which replaces the buffer, clears the palette and changes the
            // stride.
            byte[] byDataPointer = m_oData;
            int[] iPalletteCopy = m_oPaletteEntries;
            int iOriginalStride = m_iStride;

            int iCopyWidth = 0;
            switch (m_ePDFPixelFormat)
            {
                case PDFPixelFormat.Format1bppIndexed:
                    // Can't convert 1bpp rgb image to grayscale.
                    return false;
                case PDFPixelFormat.Format8bppIndexed:
                    // Even with an unchanged format, SetSize gives a fresh buffer so the old
                    // indices can still be read from the saved array.
                    SetSize(m_iWidth, m_iHeight, PDFPixelFormat.Format8bppIndexed, false);

                    for (int height = m_iHeight - 1; height >= 0; height--)
                    {
                        int iSourceStride = height*iOriginalStride;
                        int iDestinationStride = height*m_iStride;
                        for (iCopyWidth = 0; iCopyWidth < m_iWidth; iCopyWidth++)
                        {
                            // Unlike the direct 24bpp path, the palette colour is unpacked by bit
                            // position: bits 16-23 are weighted 0.3, bits 8-15 weighted 0.59 and
                            // the low byte 0.11. Opaque blue 0xFF0000FF becomes 0.11 times 255,
                            // stored as 28.
                            int step = iPalletteCopy[byDataPointer[iSourceStride + iCopyWidth]];
                            m_oData[iDestinationStride + iCopyWidth] = (byte) (0.3f*(byte) (step >> 16) +
                                                                               0.59f*(byte) (step >> 8) +
                                                                               0.11f*(byte) (step));
                        }
                    }

                    // The new indices are gray levels, so the gray palette makes each index
                    // display as that level.
                    BuildGreyScalePalette();
                    return true;

                case PDFPixelFormat.Format24bppRgb:
                    // From 24bpp the bitmap becomes 8bpp gray, weighting byte +0 by 0.11, +1 by
                    // 0.59 and +2 by 0.3, truncated.
                    SetSize(m_iWidth, m_iHeight, PDFPixelFormat.Format8bppIndexed, false);

                    for (int height = m_iHeight - 1; height >= 0; height--)
                    {
                        int iSourceStride = height*iOriginalStride;
                        int iDestinationStride = height*m_iStride;
                        for (iCopyWidth = 0; iCopyWidth < m_iWidth; iCopyWidth++)
                        {
                            m_oData[iDestinationStride + iCopyWidth] = (byte) (0.11f*
                                                                               byDataPointer[
                                                                                   iSourceStride + iCopyWidth*3] +
                                                                               0.59f*
                                                                               byDataPointer[
                                                                                   iSourceStride + iCopyWidth*3 + 1] +
                                                                               0.3f*
                                                                               byDataPointer[
                                                                                   iSourceStride + iCopyWidth*3 + 2]);
                        }
                    }

                    BuildGreyScalePalette();
                    return true;

                case PDFPixelFormat.Format32bppArgb:
                    // Same as 24bpp with a four-byte step. The alpha byte is not read, so the
                    // result is fully opaque gray.
                    SetSize(m_iWidth, m_iHeight, PDFPixelFormat.Format8bppIndexed, false);

                    for (int height = m_iHeight - 1; height >= 0; height--)
                    {
                        int iSourceStride = height*iOriginalStride;
                        int iDestinationStride = height*m_iStride;
                        for (iCopyWidth = 0; iCopyWidth < m_iWidth; iCopyWidth++)
                        {
                            m_oData[iDestinationStride + iCopyWidth] = (byte) (0.11f*
                                                                               byDataPointer[
                                                                                   iSourceStride + iCopyWidth*4] +
                                                                               0.59f*
                                                                               byDataPointer[
                                                                                   iSourceStride + iCopyWidth*4 + 1] +
                                                                               0.3f*
                                                                               byDataPointer[
                                                                                   iSourceStride + iCopyWidth*4 + 2]);
                        }
                    }

                    BuildGreyScalePalette();
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Attempt to convert the pixel format to a custom color scale
        /// </summary>
        /// <param name="pColorInterpolation">The custom color scale to display</param>
        /// <returns>false if it is not possible to convert the rgb data to gray</returns>
        public bool ConvertToColorScale(ColorInterpolation pColorInterpolation)
        {
            #region Fast Color Scaling (Grayscale Bitmap)
            // A bitmap in the IsGrayScale form already holds gray levels as indices. Only its
            // palette is replaced, and each level g then shows Interpolate(g, g, g).
            if (this.IsGrayScale())
            {
                Build8BitScalePalette(pColorInterpolation);
                return true;
            }
            #endregion

            byte[] byDataPointer = m_oData;
            int[] iPalletteCopy = m_oPaletteEntries;
            int iOriginalStride = m_iStride;

            int iCopyWidth = 0;
            switch (m_ePDFPixelFormat)
            {
                case PDFPixelFormat.Format1bppIndexed:
                    #region Fast Color Scaling (1 Bit Per Pixel / Monochrome)
                    // 1bpp pixels are left as they are. Only the two palette entries are replaced
                    // from the interpolation, as Build1BitScalePalette decides.
                    Build1BitScalePalette(pColorInterpolation);
                    return true;
                #endregion
                case PDFPixelFormat.Format8bppIndexed:
                    SetSize(m_iWidth, m_iHeight, PDFPixelFormat.Format8bppIndexed, false);

                    for (int height = m_iHeight - 1; height >= 0; height--)
                    {
                        int iSourceStride = height * iOriginalStride;
                        int iDestinationStride = height * m_iStride;
                        for (iCopyWidth = 0; iCopyWidth < m_iWidth; iCopyWidth++)
                        {
                            // As in ConvertToGrayscale: the old palette colour is reduced to a
                            // gray level, which then selects the interpolated colour from the new
                            // palette.
                            int step = iPalletteCopy[byDataPointer[iSourceStride + iCopyWidth]];
                            m_oData[iDestinationStride + iCopyWidth] = (byte)(0.3f * (byte)(step >> 16) +
                                                                               0.59f * (byte)(step >> 8) +
                                                                               0.11f * (byte)(step));
                        }
                    }

                    Build8BitScalePalette(pColorInterpolation);
                    return true;

                case PDFPixelFormat.Format24bppRgb:
                    // Colour pixels are reduced to gray levels as in ConvertToGrayscale. Then the
                    // 256 interpolated colours are installed in place of the gray palette.
                    SetSize(m_iWidth, m_iHeight, PDFPixelFormat.Format8bppIndexed, false);

                    for (int height = m_iHeight - 1; height >= 0; height--)
                    {
                        int iSourceStride = height * iOriginalStride;
                        int iDestinationStride = height * m_iStride;
                        for (iCopyWidth = 0; iCopyWidth < m_iWidth; iCopyWidth++)
                        {
                            m_oData[iDestinationStride + iCopyWidth] = (byte)(0.11f *
                                                                               byDataPointer[
                                                                                   iSourceStride + iCopyWidth * 3] +
                                                                               0.59f *
                                                                               byDataPointer[
                                                                                   iSourceStride + iCopyWidth * 3 + 1] +
                                                                               0.3f *
                                                                               byDataPointer[
                                                                                   iSourceStride + iCopyWidth * 3 + 2]);
                        }
                    }

                    Build8BitScalePalette(pColorInterpolation);
                    return true;

                case PDFPixelFormat.Format32bppArgb:
                    // The alpha byte is not read, so any transparency in the source is dropped.
                    SetSize(m_iWidth, m_iHeight, PDFPixelFormat.Format8bppIndexed, false);

                    for (int height = m_iHeight - 1; height >= 0; height--)
                    {
                        int iSourceStride = height * iOriginalStride;
                        int iDestinationStride = height * m_iStride;
                        for (iCopyWidth = 0; iCopyWidth < m_iWidth; iCopyWidth++)
                        {
                            m_oData[iDestinationStride + iCopyWidth] = (byte)(0.11f *
                                                                               byDataPointer[
                                                                                   iSourceStride + iCopyWidth * 4] +
                                                                               0.59f *
                                                                               byDataPointer[
                                                                                   iSourceStride + iCopyWidth * 4 + 1] +
                                                                               0.3f *
                                                                               byDataPointer[
                                                                                   iSourceStride + iCopyWidth * 4 + 2]);
                        }
                    }

                    Build8BitScalePalette(pColorInterpolation);
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Set the current image to monochrome (1 BPP) by ignoring the alpha channel
        /// and converting the color to gray scale before turning on and off their red pixels
        /// based on if they are close to, or above a specified threshhold.
        /// </summary>
        /// <returns></returns>
        public bool ConvertToMonochrome()
        {
            // The work is done by ImageErrorDiffusion, which is constructed over this bitmap. Its
            // result is returned unchanged.
            ImageErrorDiffusion iEventDiffusion = new ImageErrorDiffusion(this);
            return iEventDiffusion.ConvertToMonochrome();
        }

        /// <summary>
        /// Remove unsed palette entries, and try to map to 8 bit colors before trying error
        /// diffusion conversion to 8 bit color
        /// </summary>
        /// <returns></returns>
        public bool ConvertTo8BitColor()
        {
            // PaletteEntriesTryBuild returns the existing palette when there is one, so any bitmap
            // that already has a palette returns true without changes. A 24 or 32bpp bitmap with
            // fewer than 256 distinct colours is re-indexed to 8bpp there. Only a null result
            // falls through to error diffusion.
            if (PaletteEntriesTryBuild() != null)
                return true;

            ImageErrorDiffusion iEventDiffusion = new ImageErrorDiffusion(this);
            return iEventDiffusion.ConvertTo8BitColor();
        }

        /// <summary>
        /// Adjust all colors within the current film by the specified hue, luminosity, and saturation
        /// The bitmap must be 1 bpp, 8 bpp, 24 bpp, or 32 bpp or the operation will fail
        /// </summary>
        /// <param name="pHue"></param>
        /// <param name="pLuminosity"></param>
        /// <param name="pSaturation"></param>
        /// <returns></returns>
        public bool AdjustHueLuminositySaturation(float pHue, float pLuminosity, float pSaturation)
        {
            ColorHLS iColorHLS;
            int iColor = 0;
            switch (m_ePDFPixelFormat)
            {
                case PDFPixelFormat.Format1bppIndexed:
                case PDFPixelFormat.Format8bppIndexed:
                    // Indexed formats adjust the palette entries only. Pixel indices stay as they
                    // are, so the cost depends on the palette size rather than the image size. A
                    // null palette is skipped and still reports success.
                    if (m_oPaletteEntries != null)
                    {
                        for (int i = 0; i < m_oPaletteEntries.Length; i++)
                        {
                            iColorHLS = new ColorHLS(m_oPaletteEntries[i]);
                            iColorHLS.Adjust(pHue, pLuminosity, pSaturation);
                            m_oPaletteEntries[i] = ((BBColor)iColorHLS).ToArgb();
                        }
                    }


                    return true;
                case PDFPixelFormat.Format24bppRgb:
                    for (int iByteArrayHeight = m_iHeight - 1; iByteArrayHeight >= 0; iByteArrayHeight--)
                    {
                        int iByteArrayWidth = iByteArrayHeight*m_iStride;
                        for (int iArrayWidth = 0; iArrayWidth < m_iWidth; iArrayWidth++)
                        {
                            int iIndex = iArrayWidth*3 + iByteArrayWidth;
                            // The colour is built from the bytes at +2, +1 and +0, which are red,
                            // green and blue in this class's byte order.
                            iColorHLS = new ColorHLS(
                                m_oData[iIndex + 2],
                                m_oData[iIndex + 1],
                                m_oData[iIndex]);
                            iColorHLS.Adjust(pHue, pLuminosity, pSaturation);
                            // The adjusted ARGB int is written back low byte first into +0, +1 and
                            // +2. The second write shifts iColor in place, so the third reads bits
                            // 16-23.
                            iColor = ((BBColor)iColorHLS).ToArgb();
                            m_oData[iIndex] = (byte) iColor;
                            m_oData[iIndex + 1] = (byte) (iColor >>= 8);
                            m_oData[iIndex + 2] = (byte) (iColor >> 8);
                        }
                    }
                    return true;
                case PDFPixelFormat.Format32bppArgb:
                    for (int iByteArrayHeight = m_iHeight - 1; iByteArrayHeight >= 0; iByteArrayHeight--)
                    {
                        int iByteArrayWidth = iByteArrayHeight*m_iStride;
                        for (int iArrayWidth = 0; iArrayWidth < m_iWidth; iArrayWidth++)
                        {
                            int iIndex = iArrayWidth*4 + iByteArrayWidth;
                            // Same per-pixel adjustment for 32bpp. The alpha byte at +3 is never
                            // written, so transparency is kept.
                            iColorHLS = new ColorHLS(
                                m_oData[iIndex + 2],
                                m_oData[iIndex + 1],
                                m_oData[iIndex]);
                            iColorHLS.Adjust(pHue, pLuminosity, pSaturation);
                            iColor = ((BBColor)iColorHLS).ToArgb();
                            m_oData[iIndex] = (byte) iColor;
                            m_oData[iIndex + 1] = (byte) (iColor >>= 8);
                            m_oData[iIndex + 2] = (byte) (iColor >> 8);
                        }
                    }
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Calculate the position (number of bytes) of a scanline given the index
        /// </summary>
        /// <param name="pLineIndex">The line index for which to find the position (number of bytes from the begining)</param>
        /// <returns>The number of bytes from the begining of the scanlines of this bitmap</returns>
        public int GetScanLinePosition(int pLineIndex)
        {
            // Gives the byte offset where a row starts, for example row 3 with stride 12 starts at
            // 36. The index is not range-checked.
            return m_iStride*pLineIndex;
        }

        public bool Interpolate => false;

        public unsafe void AsRenderSurface(IPDFGraphicsFactory pdfGraphicsFactory, Action<IRenderSurface> action)
        {
            // Only the 32bpp layout is handed to render surfaces. Other formats must be converted
            // with ConvertPixelFormat first.
            if (m_ePDFPixelFormat != PDFPixelFormat.Format32bppArgb)
            {
                throw new NotSupportedException();
            }

            // Pinning keeps the garbage collector from moving the array while the native pointer
            // is in use. The surface is disposed at the end of the fixed block, so the action must
            // not keep it past its return.
            fixed (byte* pData = m_oData)
            {
                using var surface = pdfGraphicsFactory.CreateRenderSurface(m_iWidth, m_iHeight, m_iStride, new IntPtr(pData));

                action.Invoke(surface);
            }
        }

        public unsafe void AsPDFGraphics(IPDFGraphicsFactory pdfGraphicsFactory, Action<APDFGraphics> action,
            APDFGraphicsType type = APDFGraphicsType.Normal, float baseScale = 1.0f)
        {
            if (m_ePDFPixelFormat != PDFPixelFormat.Format32bppArgb)
            {
                throw new NotSupportedException();
            }

            fixed (byte* pData = m_oData)
            {
                // With two using declarations, the graphics object is disposed before the surface
                // it draws on, and both before the pin is released.
                using var surface = pdfGraphicsFactory.CreateRenderSurface(m_iWidth, m_iHeight, m_iStride, new IntPtr(pData));

                using var graphics = APDFGraphics.FromImage(surface, type, baseScale);

                action.Invoke(graphics);
            }
        }

        public IRenderSurface GetRenderSurface(IPDFGraphicsFactory pdfGraphicsFactory, IntPtr pFixedDataPtr)
        {
            if (m_ePDFPixelFormat != PDFPixelFormat.Format32bppArgb)
            {
                throw new NotSupportedException();
            }

            // The pointer is passed through as given. The caller must keep the buffer pinned and
            // alive for as long as the returned surface is used.
            return pdfGraphicsFactory.CreateRenderSurface(m_iWidth, m_iHeight, m_iStride, pFixedDataPtr);
        }
        #endregion

        #region Private Helpers
        /// <summary>
        /// Only used for 1 and 8 bpp pixel formats
        /// </summary>
        internal void ResetAliasPalette()
        {
        }

        /// <summary>
        /// True only after InitalizeImageMask has flagged a two-entry palette as a colour mask, and
        /// until another method changes the flag.
        /// </summary>
        public bool IsImageMaskColor => m_eTransparencyFlags == MaskType.ColorMask;

        public PDFBitmap GetSMask()
        {
            if (m_ePDFPixelFormat != PDFPixelFormat.Format32bppArgb)
                return null; //do not support other formats

            if (m_eTransparencyFlags == MaskType.None)
                return null; // no mask

            // The mask is a new 8bpp bitmap whose indices are alpha values. The gray palette makes
            // alpha 0 show black and 255 show white.
            PDFBitmap retVal = new PDFBitmap(m_iWidth, m_iHeight, PDFPixelFormat.Format8bppIndexed);
            retVal.BuildGreyScalePalette();

            // Manual Copy is faster. Just need alpha channel;
            byte[] desData = retVal.m_oData;
            int desStride = retVal.Stride;
            for (int height = m_iHeight - 1; height >= 0; height--)
            {
                int desStrideBase = height * desStride;
                // The +3 moves the source offset onto the alpha byte of the first pixel in the
                // row.
                int srcStrideBase = height * m_iStride + 3;
                // The loop steps over the 32bpp stride four bytes at a time. That stride is
                // exactly width times 4, so width alpha bytes land in the narrower 8bpp row. Width
                // 5 copies five alphas into a row of stride 8.
                for (int width = 0; width < m_iStride; width += 4)
                {
                    desData[desStrideBase++] = m_oData[width + srcStrideBase];
                }
            }
            return retVal;
        }

        /// <summary>
        /// Currently uses only one channel of the mask, not specification compliant
        /// </summary>
        public PDFBitmap ApplySMask(
            PDFBitmap sMaskImage, BBColor matteColor)
        {
            int desHeight = Height;
            int desWidth = Width;
            int srcHeight = sMaskImage.Height;
            int srcWidth = sMaskImage.Width;
            // The output takes the larger height and the larger width of this image and the mask,
            // so neither source is scaled down.
            int chosenHeight = desHeight > srcHeight ? desHeight : srcHeight;
            int chosenWidth = desWidth > srcWidth ? desWidth : srcWidth;

            PDFBitmap newImage = new PDFBitmap(chosenWidth, chosenHeight, PDFPixelFormat.Format32bppArgb);

            // Manual Copy is faster;
            BitmapRow baseBitmapPointer = new BitmapRow(this, PDFPixelFormat.Format24bppRgb);
            // Both sources are read as Format24bppRgb rows, so the offsets below step three bytes
            // per pixel.
            BitmapRow sMaskImagePointer = new BitmapRow(sMaskImage, PDFPixelFormat.Format24bppRgb);

            // Grab our scalers for our for loop
            float desCalX = (float) desHeight / (float) chosenHeight;
            float desCalY = (float) desWidth / (float) chosenWidth;
            float maskCalX = (float) srcHeight / (float) chosenHeight;
            float maskCalY = (float) srcWidth / (float) chosenWidth;

            // We want to copy in the pointer to data instead, our types have changed
            byte[] desData = newImage.GetBytes();

            float desX = 1.0f;
            float desY = 1.0f;
            float maskX = 1.0f;
            float maskY = 1.0f;
            // A source with the same size as the output reads its pixels one to one, and only the
            // smaller one is scaled. When each source is smaller in one dimension both are scaled.
            // For example, an image 100 wide and 50 high with a mask 50 wide and 100 high gives a
            // 100 by 100 output, with row factor 0.5 for the image and column factor 0.5 for the
            // mask.
            if (desCalX == 1 && desCalY == 1)
            {
                maskX = maskCalX;
                maskY = maskCalY;
            }
            else if (maskCalX == 1 && maskCalY == 1)
            {
                desX = desCalX;
                desY = desCalY;
            }
            else if (desHeight != srcHeight && desWidth != srcWidth)
            {
                // if we will hit this snippet is the two bimaps are the same size, but not proportionally
                desX = desCalX;
                maskX = maskCalX;
                desY = desCalY;
                maskY = maskCalY;
            }
                
            for (int height = 0; height < chosenHeight; height++)
            {
                int streamOffset = newImage.Stride * height;
                // Source rows are picked by truncating the output row times the factor. With an
                // image 50 high in a 100-high output, output row 7 reads image row 3.
                byte[] image = baseBitmapPointer.GetRow((int) (height * desX));
                byte[] mask = sMaskImagePointer.GetRow((int) (height * maskX));
                for (int width = 0; width < chosenWidth; width++)
                {
                    int destOffset = (int) (width * desY) * 3;
                    int maskOffset = (int) (width*maskY)*3;
                    // When the matte is white or the mask byte is zero, the three image bytes are
                    // copied unchanged, and the mask row's first byte becomes the alpha.
                    if (matteColor == BBColor.White || mask[maskOffset] == 0)
                    {
                        // No Matte Color Test is Faster;
                        desData[streamOffset++] = image[destOffset++]; // Blue
                        desData[streamOffset++] = image[destOffset++]; // Green
                        desData[streamOffset++] = image[destOffset]; // Red
                        desData[streamOffset++] = mask[maskOffset]; // Alpha
                    }
                    else
                    {
                        byte alpha = mask[maskOffset];
                        // Otherwise each channel is computed as (c - m) * 255 / alpha + m and
                        // clamped to 0..255. Image byte 0 is paired with the matte's B, byte 1
                        // with G and byte 2 with R. Alpha cannot be zero here, because zero took
                        // the branch above. For example, c=100, m=50 and alpha=128 give 12750/128
                        // = 99, plus 50 = 149.
                        int red = ((image[destOffset++] - matteColor.B)*255)/alpha + matteColor.B;
                        int green = ((image[destOffset++] - matteColor.G)*255)/alpha + matteColor.G;
                        int blue = ((image[destOffset] - matteColor.R)*255)/alpha + matteColor.R;

                        desData[streamOffset++] = (byte) BBMath.Clamp(red, 0, 255);
                        desData[streamOffset++] = (byte) BBMath.Clamp(green, 0, 255);
                        desData[streamOffset++] = (byte) BBMath.Clamp(blue, 0, 255);
                        desData[streamOffset++] = alpha;
                    }
                }
            }

            // Only the new bitmap is flagged. This bitmap and the mask are left as they were.
            newImage.m_eTransparencyFlags = MaskType.SMask;
            return newImage;
        }

        public void InitalizeImageMask(bool pFirstObjDrawn)
        {
            // Only bitmaps with a two-entry palette become colour masks. Any other bitmap is left
            // untouched, and the flag passed in is not stored.
            if (m_oPaletteEntries != null && m_oPaletteEntries.Length == 2)
            {
                m_eTransparencyFlags = MaskType.ColorMask;
                m_bFirstObjDrawn = pFirstObjDrawn;
            }
        }

        /// <summary>
        /// Set for color mask - one bit went you set the bitmap color as the backgroundColor.
        /// It can be anything but it will always be a single color... ie DrawColor.   
        /// Get the palate... Find the color that is not transparent and check to see if this 
        /// is the first update or object draw, if it is then the first palette entry (primary)
        /// is set to DrawColor and the second is set to white.  If it is not the first, then we 
        /// want to reverse the color. This way if you draw with only a red ink for instance and then
        /// you go to print, if the first draw was with a red ink the first palette entry is red and second is 
        /// white. But if  you are printing with black ink the the first palett entry is black. 
        /// If the first draw is black, then first palatte is black to white as usual
        /// </summary>
        public void SetImageMaskColor(BBColor pFillColor, bool pPrinting)
        {
            int iFillColor = pFillColor.ToArgb();

            // The palette is rewritten when it has two entries and either entry 0 differs from the
            // fill colour or entry 1 is not the zero-alpha white used elsewhere in this class for
            // transparent entries. When printing, it is rewritten regardless.
            if ((m_oPaletteEntries != null) && (m_oPaletteEntries.Length == 2) &&
                 ((m_oPaletteEntries[0] != iFillColor) || (m_oPaletteEntries[1] != unchecked((int) 0x00FFFFFF)) || pPrinting))
            {
                ResetAliasPalette();
                m_oPaletteEntries[0] = iFillColor;
                // Entry 1 stays transparent when no first-object flag was stored and either this
                // is not printing or CheckForValue(1) finds a set bit. Otherwise it becomes opaque
                // white. For example, when InitalizeImageMask stored true, entry 1 is always
                // opaque white.
                m_oPaletteEntries[1] = ((!m_bFirstObjDrawn && (!pPrinting || CheckForValue(1))) ?
                    unchecked((int)0x00FFFFFF) : BBColor.White.ToArgb());
                // we can't change the transparency if we already know we have a color mask
                if (m_eTransparencyFlags != MaskType.ColorMask)
                {
                    // Setting Transparency Flag this way assumes the fillColor is not fully transparent.
                    //      This is safe because you can't draw an annotation if it's alpha is set to zero this way, if
                    //      you do it in acopy pdf, document load will fail due to validation.
                    m_eTransparencyFlags = MaskType.Simple; // Simple Mask Transparency. 
                }
            }
        }
        public void SetLayerMaskColor()
        {
            // Applies only to two-entry palettes that are not already opaque white followed by
            // transparent white, so calling it repeatedly changes nothing after the first time.
            if ((m_oPaletteEntries != null) && (m_oPaletteEntries.Length == 2) &&
                ((m_oPaletteEntries[0] != unchecked((int) 0xFFFFFFFF)) ||
                    (m_oPaletteEntries[1] != unchecked((int) 0x00FFFFFF))))
            {
                ResetAliasPalette();
                m_oPaletteEntries[0] = unchecked((int) 0xFFFFFFFF);
                m_oPaletteEntries[1] = unchecked((int) 0x00FFFFFF);
                // An existing ColorMask flag is kept. Any other flag becomes Simple, since index 1
                // is now transparent.
                if (m_eTransparencyFlags != MaskType.ColorMask)
                {
                    m_eTransparencyFlags = MaskType.Simple; // Simple Mask Transparency. 
                }
            }
        }
        /// <summary>
        /// In a layer, a bitmap is not
        /// a color mask.  So we need to 
        /// know to reset whenever a color
        /// mask is drawn in a layer.
        /// </summary>
        public void ColorMaskHasBeenApplied()
        {
            // Sets Simple unconditionally, replacing any ColorMask or SMask flag.
            m_eTransparencyFlags = MaskType.Simple;
        }

        /// <summary>
        /// Make any of the colors that you pass into pTransparentColors transparent
        /// </summary>
        /// <param name="pTransparentColor">The rgb colors to make transparent</param>
        public void ApplyMaskColor(BBColor pTransparentColor)
        {
            // The single colour is turned into a set by ToArgb, so alpha is part of the value that
            // has to match.
            HashSet<int> transparentColorsArgb = new HashSet<int>();
            transparentColorsArgb.Add(pTransparentColor.ToArgb());

            ApplyMaskColors(transparentColorsArgb);
        }

        /// <summary>
        /// Make any of the colors that you pass into pTransparentColors transparent
        /// </summary>
        /// <param name="pTransparentColors">The rgb colors to make transparent</param>
        public void ApplyMaskColors(HashSet<int> pTransparentColors)
        {
            bool bMadeTransparency = false;

            switch (m_ePDFPixelFormat)
            {
                case PDFPixelFormat.Format24bppRgb:
                case PDFPixelFormat.Format32bppArgb:
                    // A 24bpp bitmap is first converted in place to 32bpp, so it has an alpha byte
                    // to clear. The bitmap stays 32bpp even when no colour matches.
                    if (m_ePDFPixelFormat == PDFPixelFormat.Format24bppRgb)
                        ConvertPixelFormat(PDFPixelFormat.Format32bppArgb);

                    int iByteArrayWidth = 0;
                    int iByteIndex = 0;
                    int iPixel = 0;

                    for (int iByteArrayHeight = m_iHeight - 1; iByteArrayHeight >= 0; iByteArrayHeight--)
                    {
                        iByteArrayWidth = iByteArrayHeight*m_iStride;
                        for (int iArrayWidth = 0; iArrayWidth < m_iWidth; iArrayWidth++)
                        {
                            iByteIndex = iByteArrayWidth + (iArrayWidth << 2);
                            // Each pixel's colour is built from its bytes at +2, +1 and +0, and
                            // then looked up in the set. A match clears only the alpha byte, so
                            // the colour bytes stay as they were.
                            iPixel = AColorSpace.BuildArgb(
                                m_oData[iByteIndex + 2],
                                m_oData[iByteIndex + 1],
                                m_oData[iByteIndex]);

                            if (pTransparentColors.Contains(iPixel))
                            {
                                m_oData[(iByteIndex + 3)] = 0;
                                bMadeTransparency = true;
                            }
                        }
                    }
                    break;

                // For indexed formats the matching palette entries, compared on the full ARGB
                // value, become the zero-alpha white. Pixel data is not touched, so every pixel
                // using such an entry becomes transparent. The palette must not be null.
                case PDFPixelFormat.Format1bppIndexed:
                case PDFPixelFormat.Format8bppIndexed:
                    // Make any of the entries that match the rgb exact values transparent
                    for (int i = m_oPaletteEntries.Length - 1; i >= 0; i--)
                    {
                        if (pTransparentColors.Contains(m_oPaletteEntries[i]))
                        {
                            m_oPaletteEntries[i] = 0x00FFFFFF;
                            bMadeTransparency = true;
                        }
                    }
                    break;
            }


            // as opposed to a color/stencil mask or an smask, this
            // simply makes pixels in the image transparent when they
            // match one of the provided mask colors.
            if (bMadeTransparency)
                m_eTransparencyFlags = MaskType.Simple;
        }

        /// <summary>
        /// Apply the passed in bitmap as a color mask
        /// 
        /// except if either width or height are different, at which point the short
        /// dimension pixels will be scaled to the full resolution.
        /// </summary>
        /// <param name="maskPDFBitmap"></param>
        /// <param name="pColor"></param>
        public void ApplyImageMask(PDFBitmap maskPDFBitmap, BBColor pColor)
        {
            // Entries of the mask's live palette that equal pColor are replaced by this fixed
            // value, and all others by the zero-alpha white. The low byte of the fixed value is
            // not 0xFF, so after conversion to 32bpp a mask pixel's first byte is 0xFF exactly
            // when its entry did not match pColor. The loops below make those pixels transparent.
            int iTransparentColor = unchecked((int) 0xFFFCFCFC);
            int iImageMask = pColor.ToArgb();
            int[] saveAlternateColors = maskPDFBitmap.PaletteEntries;
            // A clone of the palette is taken before the rewrite and assigned back at the end. The
            // mask ends up holding the clone, not its original array.
            int[] iAlternateColors = (int[]) saveAlternateColors.Clone();

            for (int i = saveAlternateColors.Length - 1; i >= 0; i--)
            {
                if (saveAlternateColors[i] == iImageMask)
                {
                    saveAlternateColors[i] = iTransparentColor;
                }
                else
                {
                    saveAlternateColors[i] = unchecked((int) 0x00FFFFFF);
                }
            }

            // the two bitmaps may be different resolutions, so make sure
            // to map the bitmap on even if one is inappropriate.
            int height = m_iHeight;
            int width = m_iWidth;
            int maskHeight = maskPDFBitmap.Height;
            int maskWidth = maskPDFBitmap.Width;
            float heightScalarNecessary = (float) maskHeight/height;
            float widthScalarNecessary = (float) maskWidth/width;

            // A mask taller than this image is handled at the mask's resolution, and this bitmap
            // ends up with the mask's size. For example, an image 100 high with a mask 200 high
            // gives a factor of 0.5, so mask row 150 reads image row 75.
            if (heightScalarNecessary > 1.0) // image mask is bigger, scale it down
            {
                PDFBitmap cloneMask = maskPDFBitmap.Clone();
                // The clone shares the mask's buffer, but converting it to 32bpp gives the clone a
                // new buffer, so the mask's own pixels are not changed.
                byte[] maskData = cloneMask.GetBytes(PDFPixelFormat.Format32bppArgb); // source

                BitmapRow iImagePointer = new BitmapRow(this, PDFPixelFormat.Format24bppRgb);
                byte[] imageData = null;

                // calculate scalars
                heightScalarNecessary = (float) height/maskHeight;
                widthScalarNecessary = (float) width/maskWidth;

                // copy image pixel colors where mask has transparency
                int maskRowOffset = 0;
                for (int iMaskHeight = 0; iMaskHeight < maskHeight; iMaskHeight++)
                {
                    int iCopyIndex;
                    imageData = iImagePointer.GetRow((int) (iMaskHeight*heightScalarNecessary));
                    maskRowOffset = cloneMask.Stride*iMaskHeight;

                    for (int iMaskWidth = 0; iMaskWidth < maskWidth; iMaskWidth++)
                    {
                        iCopyIndex = iMaskWidth*4 + maskRowOffset;
                        // A mask pixel whose first byte is 0xFF only has its alpha cleared. Any
                        // other mask pixel takes the colour of the image pixel at the scaled
                        // position and gets full alpha.
                        if (maskData[iCopyIndex] == 0xFF)
                        {
                            maskData[iCopyIndex + 3] = 0x00; // if image mask is white, it becomes transparent
                            continue;
                        }
                        int scaledWidth = (int) (iMaskWidth*widthScalarNecessary)*3;
                        maskData[iCopyIndex++] = imageData[scaledWidth++]; // blue
                        maskData[iCopyIndex++] = imageData[scaledWidth++]; // green
                        maskData[iCopyIndex++] = imageData[scaledWidth]; // red
                        maskData[iCopyIndex] = 0xFF; // mask
                    }
                }
                // This bitmap takes over the clone's buffer, size, stride and palette, and the
                // clone is then disposed. Its buffer stays alive through this reference.
                CopyData(cloneMask, MaskType.SMask, false, true);
            }
            else if ((maskHeight == height) && (maskWidth == width))
            {
                int iRow = 0;
                // With equal sizes this bitmap is converted to 32bpp in place, and only the alpha
                // of pixels under a mask byte of 0xFF is cleared.
                ConvertPixelFormat(PDFPixelFormat.Format32bppArgb);

                BitmapRow iMaskPointer = new BitmapRow(maskPDFBitmap, PDFPixelFormat.Format32bppArgb);
                byte[] maskData = null;

                int scaledWidth = width*4;

                for (int iHeight = 0; iHeight < height; iHeight++)
                {
                    iRow = iHeight*m_iStride;
                    maskData = iMaskPointer.GetRow(iHeight);

                    // The loop steps four bytes at a time over width times 4. iWidth is therefore
                    // a byte offset shared by the mask row and this row.
                    for (int iWidth = 0; iWidth < scaledWidth; iWidth += 4)
                    {
                        if (maskData[iWidth] == 0xFF)
                        {
                            // make the transparency channel zero if the image mask is white
                            // zero transparency means full transparency
                            m_oData[iRow + iWidth + 3] = 0x00;
                        }
                    }
                }
            }
            else // image mask is smaller, scale it up
            {
                int iRow = 0;
                ConvertPixelFormat(PDFPixelFormat.Format32bppArgb);

                BitmapRow iMaskPointer = new BitmapRow(maskPDFBitmap, PDFPixelFormat.Format32bppArgb);
                byte[] maskData = null;

                for (int iHeight = 0; iHeight < height; iHeight++)
                {
                    iRow = iHeight*m_iStride;
                    // Each image pixel samples the mask at the truncated scaled row and column.
                    // For example, with an image 200 high and a mask 100 high, image row 51 reads
                    // mask row 25.
                    maskData = iMaskPointer.GetRow((int) (iHeight*heightScalarNecessary));

                    for (int iWidth = 0; iWidth < width; iWidth++)
                    {
                        if (maskData[(int) (iWidth*widthScalarNecessary)*4] == 0xFF)
                        {
                            // make the transparency channel zero if the image mask is white
                            // zero transparency means full transparency
                            m_oData[iRow + iWidth*4 + 3] = 0x00;
                        }
                    }
                }
            }

            // All three branches flag the result as SMask, since transparency now sits in the
            // alpha bytes.
            m_eTransparencyFlags = MaskType.SMask;
            maskPDFBitmap.PaletteEntries = iAlternateColors; // reset alternateColors
        }

        public bool TryParseGrayScale()
        {
            // Without a palette there is nothing to examine, so the result is false.
            if (m_oPaletteEntries == null)
            {
                return false;
            }

            bool bIsValidGrayScale = true;
            int iBlue, iGreen, iRed;
            int iLastColor = -1, iAlpha;
            int iGrayScaleTolerance;

            foreach (int pixel in m_oPaletteEntries)
            {
                iRed = pixel & 0xFF;
                iGreen = (pixel >> 8) & 0xFF;
                iBlue = (pixel >> 16) & 0xFF;
                iAlpha = (pixel >> 24) & 0xFF;

                // Adds the difference between the low byte and the middle byte to the difference
                // between the high byte and the low byte. Any opaque entry whose sum exceeds 5
                // ends the check with false. Entries that are not fully opaque skip this test.
                iGrayScaleTolerance = System.Math.Abs(iRed - iGreen) + System.Math.Abs(iBlue - iRed);

                // if this is not fully transparent and on our graph paper it will show a deviation from neutral color- be conventional
                if (iAlpha == 0xff && iGrayScaleTolerance > 5)
                    return false;

                // Also tracks whether the low bytes rise strictly from entry to entry. Only a
                // strictly rising palette of exactly 256 entries is accepted without changes.
                if (iLastColor >= iRed)
                {
                    bIsValidGrayScale = false;
                }
                iLastColor = iRed;
            }

            if ((m_oPaletteEntries.Length == 256) && bIsValidGrayScale)
                return true;

            // Build Gray scale based on what is there. This is a weird case.. e.g. only 3 colors 
            // in an image, but it's a form field image, etc.

            byte[] imageData = m_oData;
            int imageStride = m_iStride;

            int iImageLineIndex = 0;
            for (int iRowIndex = 0; iRowIndex < m_iHeight; iRowIndex++)
            {
                iImageLineIndex = iRowIndex*imageStride;

                for (int x = 0; x < m_iWidth; x++)
                {
                    imageData[iImageLineIndex + x] = (byte) (m_oPaletteEntries[imageData[iImageLineIndex + x]] & 0xFF);
                }
            }

            BuildGreyScalePalette();
            return true;
        }

        /// <summary>
        /// Returns true if this bitmap is an 8 bit gray scale image
        /// </summary>
        /// <returns></returns>
        public bool IsGrayScale()
        {
            return IsGrayScale(m_ePDFPixelFormat, PaletteEntries);
        }

        /// <summary>
        /// Returns true if the pixel format and palette describe an 8 bit gray scale image
        /// </summary>
        /// <returns></returns>
        public static bool IsGrayScale(PDFPixelFormat pPixelFormat, int[] pPaletteEntries)
        {
            // Requires 8bpp and exactly 256 entries, each with three equal low bytes strictly
            // increasing from one entry to the next. Since 256 strictly increasing values must fit
            // in 0..255, entry i must be gray level i. Alpha is not checked.
            if (pPixelFormat != PDFPixelFormat.Format8bppIndexed)
                return false;

            int[] palette = pPaletteEntries;
            if (palette == null || palette.Length != 256)
                return false;

            int iLastColor = -1;
            int iB, iG, iR;
            foreach (int iColor in palette)
            {
                iR = (byte)iColor;
                iG = (byte)(iColor >> 8);
                iB = (byte)(iColor >> 16);

                if ((iR != iG) ||  (iG != iB) || (iR <= iLastColor))
                    return false;

                iLastColor = iR;
            }

            return true;
        }

        /// <summary>
        /// Returns true if this bitmap is a 1 bit black and white image
        /// </summary>
        /// <returns></returns>
        public bool IsBlackAndWhite()
        {
            return IsBlackAndWhite(m_ePDFPixelFormat, PaletteEntries);
        }

        /// <summary>
        /// Returns true if the pixel format and palette describe a 1 bit black and white image
        /// </summary>
        /// <returns></returns>
        public static bool IsBlackAndWhite(PDFPixelFormat pPixelFormat, int[] pPaletteEntries)
        {
            // Requires 1bpp and exactly the pair opaque black then opaque white, the default
            // SetSize palette. The reversed order gives false.
            if (pPixelFormat != PDFPixelFormat.Format1bppIndexed)
                return false;

            int[] palette = pPaletteEntries;
            return palette != null &&
                   palette.Length == 2 &&
                   (palette[0] == unchecked((int) 0xFF000000) && palette[1] == unchecked((int) 0xFFFFFFFF));
        }

        /// <summary>
        /// Build an gray scale 8 bit palette for this bitmap
        /// </summary>
        public void BuildGreyScalePalette()
        {
            // An existing array of 256 or more entries is reused. Any entries past 255 keep their
            // old values.
            if (m_oPaletteEntries == null || m_oPaletteEntries.Length < 256)
            {
                m_oPaletteEntries = new int[256];
            }

            for (int i = 0; i < 256; i++)
            {
                // Builds 0xFF then i three times. For i = 0x80: 0xFF80, then 0xFF8080, then
                // 0xFF808080, which is opaque gray.
                m_oPaletteEntries[i] = ((0x00FF00 | i) << 8 | i) << 8 | i;
            }
        }

        /// <summary>
        /// Build a 1-bit scale palette from the Color Interpolation Palette
        /// </summary>
        public void Build1BitScalePalette(ColorInterpolation pColorInterpolation)
        {
            // A palette that does not have two entries is replaced by the interpolation's start
            // and end colours.
            if (m_oPaletteEntries == null || m_oPaletteEntries.Length != 2)
            {
                m_oPaletteEntries = new int[2];
                m_oPaletteEntries[0] = pColorInterpolation.StartColor;
                m_oPaletteEntries[1] = pColorInterpolation.EndColor;
            }

            // Two different entries are replaced by start and end colours. Two equal entries mean
            // one colour for the whole image, and it is matched to the nearer end below.
            if (m_oPaletteEntries[0] != m_oPaletteEntries[1])
            {
                m_oPaletteEntries[0] = pColorInterpolation.StartColor;
                m_oPaletteEntries[1] = pColorInterpolation.EndColor;
                return;
            }

            int iColor = m_oPaletteEntries[0];
            byte iR = (byte)iColor;
            byte iG = (byte)(iColor >> 8);
            byte iB = (byte)(iColor >> 16);
            
            // Computes a brightness: bits 16-23 weighted 77, bits 8-15 weighted 151 and the low
            // byte 28. The weights sum to 256, so the shift by 8 gives a 0..255 value. Opaque
            // black gives 0, below 128, so both entries become StartColor. Opaque white gives 255,
            // so both become EndColor.
            if (Math.Min(((iB * 77) + (iG * 151) + (iR * 28) + 128) >> 8, 255) < 128)
            {
                m_oPaletteEntries[0] = pColorInterpolation.StartColor;
                m_oPaletteEntries[1] = pColorInterpolation.StartColor;
            }
            else
            {
                m_oPaletteEntries[0] = pColorInterpolation.EndColor;
                m_oPaletteEntries[1] = pColorInterpolation.EndColor;
            }
        }

        /// <summary>
        /// Build an 8-bit RGB color palette for this bitmap
        /// </summary>
        public void Build8BitScalePalette()
        {
            // Same reuse rule as BuildGreyScalePalette: an array of at least 256 entries is kept
            // and overwritten.
            if (m_oPaletteEntries == null || m_oPaletteEntries.Length < 256)
            {
                m_oPaletteEntries = new int[256];
            }

            int r, g, b;
            for (int i = 0; i < 256; i++)
            {
                // The index is split into blue in bits 0-1 (steps of 85: 0, 85, 170, 255), green
                // in bits 2-4 and red in bits 5-7 (steps of 36). The top green and red step, 252,
                // is raised to 255. For example, index 0xFF is opaque white, and index 0x25 gives
                // red 36, green 36, blue 85.
                b = (i & 3)*85;
                g = ((i >> 2) & 7)*36;
                if (g > 250)
                    g = 255;
                r = ((i >> 5) & 7)*36;
                if (r > 250)
                    r = 255;
                m_oPaletteEntries[i] = unchecked((int) 0xFF000000) | r << 16 | g << 8 | b;
            }
        }

        /// <summary>
        /// Build an 8-bit scale palette for this bitmap based on the custom color interpolation
        /// </summary>
        public void Build8BitScalePalette(ColorInterpolation pColorInterpolation)
        {
            if (m_oPaletteEntries == null || m_oPaletteEntries.Length < 256)
            {
                m_oPaletteEntries = new int[256];
            }

            // Entry i is the interpolation of gray level i. Indices that hold gray levels then
            // show the interpolated colour.
            for (int i = 0; i <= byte.MaxValue; ++i)
            {
                m_oPaletteEntries[i] = pColorInterpolation.Interpolate((byte)i, (byte)i, (byte)i);
            }
        }
        #endregion

        #region Palette management functions
        /// <summary>
        /// Get or sets the palette entries
        /// </summary>
        public int[] PaletteEntries
        {
            get
            {
                return m_oPaletteEntries;
            }
            set
            {
                // Replaces the reference without checking the length against the pixel format.
                // Callers share the array they pass in.
                m_oPaletteEntries = value;
            }
        }

        /// <summary>
        /// Reset the alternate colors back to the original
        /// </summary>
        /// <returns></returns>
        public int[] PaletteEntriesReset()
        {
            // Returns the current palette reference without changing anything.
            return m_oPaletteEntries;
        }

        /// <summary>
        /// Builds a palette, checking to make sure existing ones are full
        /// </summary>
        /// <returns>Returns the palette, or null if it would need to build a palette of more than 256 colors.</returns>
        public int[] PaletteEntriesTryBuild()
        {
            // Any existing palette is returned as it is, so 1bpp and 8bpp bitmaps and already
            // re-indexed bitmaps are never rebuilt here.
            if (m_oPaletteEntries != null)
                return m_oPaletteEntries;

            HashSet<int> colorMap = new HashSet<int>();
            int iWidth = m_iWidth;
            int iHeight = m_iHeight;
            int iIndex, iColor;

            switch (m_ePDFPixelFormat)
            {
                case PDFPixelFormat.Format24bppRgb:
                    // Turns the pixel width into the byte count of the used part of a row, so the
                    // inner loop steps three bytes per pixel.
                    iWidth *= 3;
                    for (int iHeightOffset = 0; iHeightOffset < iHeight; iHeightOffset++)
                    {
                        iIndex = iHeightOffset * m_iStride;
                        for (int iWidthOffset = 0; iWidthOffset < iWidth; iWidthOffset += 3)
                        {
                            // Each colour is forced opaque, with red from byte +2 at bits 16-23
                            // and blue from byte +0 at the bottom.
                            iColor = unchecked((int)0xFF000000) | (m_oData[iIndex + iWidthOffset + 2] << 8 | m_oData[iIndex + iWidthOffset + 1]) << 8 | m_oData[iIndex + iWidthOffset];
                            if (!colorMap.Contains(iColor))
                            {
                                colorMap.Add(iColor);
                                // Gives up with null as soon as a 256th distinct colour appears,
                                // so a rebuilt palette has at most 255 entries. The bitmap is left
                                // unchanged.
                                if (colorMap.Count > 255)
                                    return null;
                            }
                        }
                    }
                    break;
                case PDFPixelFormat.Format32bppArgb:
                    iWidth *= 4;
                    for (int iHeightOffset = 0; iHeightOffset < iHeight; iHeightOffset++)
                    {
                        iIndex = iHeightOffset * m_iStride;
                        for (int iWidthOffset = 0; iWidthOffset < iWidth; iWidthOffset += 4)
                        {
                            // In 32bpp the stored alpha becomes the top byte, so colours differing
                            // only in alpha count as separate entries.
                            iColor = ((m_oData[iIndex + iWidthOffset + 3] << 8 | m_oData[iIndex + iWidthOffset + 2]) << 8 | m_oData[iIndex + iWidthOffset + 1]) << 8 | m_oData[iIndex + iWidthOffset];
                            if (!colorMap.Contains(iColor))
                            {
                                colorMap.Add(iColor);
                                if (colorMap.Count > 255)
                                    return null;
                            }
                        }
                    }
                    break;
            }

            int iColorMapCount = colorMap.Count;
            List<int> iPalletteCopy = new List<int>(colorMap);
            // Sorted in descending order as signed ints. Opaque colours are negative, so
            // transparent colours come first, and among opaque ones white (-1) comes first and
            // black (int.MinValue) last. A black and white image gets palette [white, black].
            iPalletteCopy.Sort();
            iPalletteCopy.Reverse();

            // Maps each colour to its position in the sorted list, which becomes its new pixel
            // index.
            var result = new Dictionary<int, byte>();
            for (int i = 0; i < iColorMapCount; i++)
            {
                result.Add(iPalletteCopy[i], (byte)i);
            }

            byte[] byDataPointer = m_oData;
            int iOriginalStride = m_iStride;

            switch (m_ePDFPixelFormat)
            {
                case PDFPixelFormat.Format24bppRgb:
                    // Converts to 8bpp in place and replaces each pixel with the index of its
                    // colour. The saved old buffer and stride are read, while iWidth and iHeight
                    // still hold the old byte width and row count.
                    SetSize(m_iWidth, m_iHeight, PDFPixelFormat.Format8bppIndexed, false);

                    for (int iHeightOffset = 0; iHeightOffset < iHeight; iHeightOffset++)
                    {
                        iIndex = iHeightOffset * iOriginalStride;
                        int iDestinationStride = iHeightOffset * m_iStride;
                        for (int iWidthOffset = 0; iWidthOffset < iWidth; iWidthOffset += 3)
                        {
                            iColor = unchecked((int)0xFF000000) | (byDataPointer[iIndex + iWidthOffset + 2] << 8 | byDataPointer[iIndex + iWidthOffset + 1]) << 8 | byDataPointer[iIndex + iWidthOffset];
                            m_oData[iDestinationStride++] = result[iColor];
                        }
                    }
                    // The palette has at least two entries. A single-colour image gets its colour
                    // at index 0 and a zero entry at index 1. Formats without a case here, such as
                    // 1bpp or 8bpp with no palette, return null.
                    m_oPaletteEntries = new int[iColorMapCount <= 2 ? 2 : iColorMapCount];
                    for (int i = 0; i < iColorMapCount; i++)
                    {
                        m_oPaletteEntries[i] = iPalletteCopy[i];
                    }
                    return m_oPaletteEntries;
                case PDFPixelFormat.Format32bppArgb:
                    SetSize(m_iWidth, m_iHeight, PDFPixelFormat.Format8bppIndexed, false);

                    for (int iHeightOffset = 0; iHeightOffset < iHeight; iHeightOffset++)
                    {
                        iIndex = iHeightOffset * iOriginalStride;
                        int iDestinationStride = iHeightOffset * m_iStride;
                        for (int iWidthOffset = 0; iWidthOffset < iWidth; iWidthOffset += 4)
                        {
                            iColor = ((byDataPointer[iIndex + iWidthOffset + 3] << 8 | byDataPointer[iIndex + iWidthOffset + 2]) << 8 | byDataPointer[iIndex + iWidthOffset + 1]) << 8 | byDataPointer[iIndex + iWidthOffset];
                            m_oData[iDestinationStride++] = result[iColor];
                        }
                    }
                    m_oPaletteEntries = new int[iColorMapCount <= 2 ? 2 : iColorMapCount];
                    for (int i = 0; i < iColorMapCount; i++)
                    {
                        m_oPaletteEntries[i] = iPalletteCopy[i];
                    }
                    return m_oPaletteEntries;
                default:
                    return null;
            }
        }

        public string PaletteEntriesAsString => GetPaletteEntriesAsString(PaletteEntries);

        public static string GetPaletteEntriesAsString(int[] pPaletteEntries)
        {
            // A null palette gives an empty string.
            if (pPaletteEntries == null)
            {
                return "";
            }

            int[] entires = pPaletteEntries;
            byte[] iBytes = new byte[entires.Length * 3];
            int iIndex = 0;
            foreach (int color in entires)
            {
                // Each entry contributes bits 16-23, 8-15 and 0-7, in that order, and its alpha is
                // dropped. BitConverter writes upper-case hex pairs separated by dashes, which are
                // removed before the angle brackets are added. For example, [0xFF000000,
                // 0xFFFFFFFF] gives "<000000FFFFFF>".
                iBytes[iIndex++] = (byte)(color >> 16);
                iBytes[iIndex++] = (byte)(color >> 8);
                iBytes[iIndex++] = (byte)color;
            }

            string stringFormat = BitConverter.ToString(iBytes);
            return "<" + stringFormat.Replace("-", string.Empty) + ">";
        }
        #endregion

        #region Operations
        public void Clear(BBColor pColor)
        {
            // Fills the full bounds. Indexed formats go through FillRectangle's palette matching,
            // so the colour drawn can be the nearest palette entry.
            FillRectangle(pColor, new BBRectangle(0, 0, Width, Height));
        }

        public void FillPath(BBColor pColor, PDFPath pPath, IPDFGraphicsFactory pdfGraphicsFactory)
        {
            // The factory turns the path into scan rectangles. Each one is rounded to whole pixels
            // and filled separately, so clipping and palette matching happen per rectangle.
            var scans = pdfGraphicsFactory.GetPathScans(pPath);

            foreach (var rect in scans)
            {
                FillRectangle(pColor, BBRectangle.Round(rect));
            }
        }
        public void FillRectangle(BBColor pColor, BBRectangle pRectangle)
        {
            try
            {
                // The rectangle is clamped: left and top to at least 0, right and bottom to
                // between the start edge and the bitmap size. An inverted or off-bitmap rectangle
                // fills nothing.
                int iLeft = Math.Max(pRectangle.Left, 0);
                int iRight = Math.Min(Math.Max(iLeft, pRectangle.Right), m_iWidth);
                int iTop = Math.Max(pRectangle.Top, 0);
                int iBottom = Math.Min(Math.Max(iTop, pRectangle.Bottom), m_iHeight);

                int iIndex;
                switch (m_ePDFPixelFormat)
                {
                   case PDFPixelFormat.Format1bppIndexed:
                        // For 1bpp, the fill colour and both palette entries are reduced to gray.
                        // The fill takes bit 0 only when entry 0 is strictly closer, so ties go to
                        // bit 1, written as 0x00 or 0xFF.
                        byte iFillColor = DeviceGray.ToGrayScale(pColor);
                        byte iPaletteZero = DeviceGray.ToGrayScale(m_oPaletteEntries[0]);
                        byte iPaletteOne = DeviceGray.ToGrayScale(m_oPaletteEntries[1]);

                        // Use the palette color that is closest to the fill color
                        iFillColor = (byte)(Math.Abs(iPaletteZero - iFillColor) < Math.Abs(iPaletteOne - iFillColor) ? 0x00 : 0xFF);

                       

                        // iRemainderStart counts the pixels to fill in the first partial byte, and
                        // iRemainderEnd the pixels in the last partial byte. For left 3 and right
                        // 13: start 5, end 5, left byte 0, right byte 1. The set masks become 0x1F
                        // for pixels 3-7 and 0xF8 for pixels 8-12.
                        int iRemainderStart = 8 - (iLeft % 8);
                        int iRemainderEnd = iRight % 8;

                        iLeft /= 8;
                        iRight /= 8;

                        // When left is byte-aligned there is no partial first byte. iLeft steps
                        // back one so that the whole-byte loop, which starts at iLeft + 1, begins
                        // on the original byte. For example, left 8 gives byte index 0, and
                        // filling starts at byte 1.
                        if (iRemainderStart == 8)
                        {
                            iRemainderStart = 0;
                            --iLeft;
                        }

                        byte iRemainderStartMask = 0x00;
                        byte iRemainderEndMask = 0x00;
                        // When setting pixels, the start mask has the low bits of the first byte
                        // set. When clearing, it holds the inverse, so AND keeps the pixels left
                        // of the rectangle.
                        switch (iRemainderStart)
                        {
                            case 1:
                                iRemainderStartMask = (byte)(iFillColor > 0 ? 0x01 : 0xFE);
                                break;
                            case 2:
                                iRemainderStartMask = (byte)(iFillColor > 0 ? 0x03 : 0xFC);
                                break;
                            case 3:
                                iRemainderStartMask = (byte)(iFillColor > 0 ? 0x07 : 0xF8);
                                break;
                            case 4:
                                iRemainderStartMask = (byte)(iFillColor > 0 ? 0x0F : 0xF0);
                                break;
                            case 5:
                                iRemainderStartMask = (byte)(iFillColor > 0 ? 0x1F : 0xE0);
                                break;
                            case 6:
                                iRemainderStartMask = (byte)(iFillColor > 0 ? 0x3F : 0xC0);
                                break;
                            case 7:
                                iRemainderStartMask = (byte)(iFillColor > 0 ? 0x7F : 0x80);
                                break;
                        }

                        // When setting, the end mask has the high bits of the last byte set. When
                        // clearing, it holds the inverse.
                        switch (iRemainderEnd)
                        {
                            case 1:
                                iRemainderEndMask = (byte)(iFillColor > 0 ? 0x80 : 0x7F);
                                break;
                            case 2:
                                iRemainderEndMask = (byte)(iFillColor > 0 ? 0xC0 : 0x3F);
                                break;
                            case 3:
                                iRemainderEndMask = (byte)(iFillColor > 0 ? 0xE0 : 0x1F);
                                break;
                            case 4:
                                iRemainderEndMask = (byte)(iFillColor > 0 ? 0xF0 : 0x0F);
                                break;
                            case 5:
                                iRemainderEndMask = (byte)(iFillColor > 0 ? 0xF8 : 0x07);
                                break;
                            case 6:
                                iRemainderEndMask = (byte)(iFillColor > 0 ? 0xFC : 0x03);
                                break;
                            case 7:
                                iRemainderEndMask = (byte)(iFillColor > 0 ? 0xFE : 0x01);
                                break;
                        }

                        // Both edges in one byte: the masks are combined and written once.
                        if (iRemainderStart > 0 && iRemainderEnd > 0 && iLeft == iRight)
                        {
                            // Combines the two masks for a rectangle that sits inside one byte.
                            // For left 2 and right 5, 0x3F AND 0xF8 gives 0x38, pixels 2 to 4.
                            // When clearing, 0xC0 OR 0x07 gives 0xC7, which clears the same three
                            // bits. iRemainderEnd is then zeroed so the byte is written only once.
                            iRemainderStartMask = (byte)(iFillColor > 0 ? iRemainderStartMask & iRemainderEndMask : iRemainderStartMask | iRemainderEndMask);
                            iRemainderEnd = 0;
                        }

                        for (int y = iTop; y < iBottom; y++)
                        {
                            int offset = y*m_iStride;
                            var iLeftIndex = iLeft + offset;
                            var iRightIndex = offset + iRight;

                            if ((iRemainderStart > 0) && (iLeft >= 0))
                            {
                                if (iFillColor > 0)
                                {
                                    m_oData[iLeftIndex] |= iRemainderStartMask;
                                }
                                else
                                {
                                    m_oData[iLeftIndex] &= iRemainderStartMask;
                                }
                            }

                            if ((iRemainderEnd > 0) && (iRight < m_iWidth))
                            {
                                if (iFillColor > 0)
                                {
                                    m_oData[iRightIndex] |= iRemainderEndMask;
                                }
                                else
                                {
                                    m_oData[iRightIndex] &= iRemainderEndMask;
                                }
                            }

                            // Whole bytes strictly between the two edge bytes are written with
                            // 0x00 or 0xFF.
                            iIndex = iLeftIndex + 1;
                            while (iIndex < iRightIndex)
                            {
                                m_oData[iIndex++] = iFillColor;
                            }
                        }
                        break;

                    case PDFPixelFormat.Format8bppIndexed:

                        // Uses the first palette entry whose ARGB value equals the fill color
                        // exactly. Alpha is part of the match. Without an exact match the entry
                        // nearest in RGB is used.
                        int iColor = pColor.ToArgb();
                        int iPallettIndex = -1;
                        for (iPallettIndex = 0; iPallettIndex < m_oPaletteEntries.Length; iPallettIndex++)
                        {
                            if (m_oPaletteEntries[iPallettIndex] == iColor)
                            {
                                break;
                            }
                        }

                        if (iPallettIndex == m_oPaletteEntries.Length)
                        {
                            // When no entry matches exactly, the entry with the smallest squared
                            // RGB distance is chosen, and a tie keeps the lower index. Alpha plays
                            // no part in this fallback.
                            int iBestDistance = int.MaxValue;
                            iPallettIndex = 0;
                            for (int i = 0; i < m_oPaletteEntries.Length; i++)
                            {
                                BBColor oEntry = BBColor.FromArgb(m_oPaletteEntries[i]);
                                int iDR = oEntry.R - pColor.R;
                                int iDG = oEntry.G - pColor.G;
                                int iDB = oEntry.B - pColor.B;
                                int iDistance = iDR * iDR + iDG * iDG + iDB * iDB;
                                if (iDistance < iBestDistance)
                                {
                                    iBestDistance = iDistance;
                                    iPallettIndex = i;
                                }
                            }
                        }

                        // Each row gets the chosen index from the left column up to, but not
                        // including, the right column.
                        byte bPallettIndex = (byte)iPallettIndex;
                        for (int iLine = iTop; iLine < iBottom; iLine++)
                        {
                            int iDataIndex = iLine * m_iStride;
                            int iRightIndex = iDataIndex + iRight;
                            iIndex = iLeft + iDataIndex;
                            while (iIndex < iRightIndex)
                            {
                                m_oData[iIndex++] = bPallettIndex;
                            }
                        }

                        break;

                    case PDFPixelFormat.Format24bppRgb:
                        // Pixel bounds become byte offsets, three per pixel. Each pixel is written
                        // blue, green, red to match the buffer layout.
                        iLeft *= 3;
                        iRight *= 3;

                        byte bR = pColor.R;
                        byte bG = pColor.G;
                        byte bB = pColor.B;

                        for (int iLine = iTop; iLine < iBottom; iLine++)
                        {
                            int iDataIndex = iLine*m_iStride;
                            int iRightIndex = iDataIndex + iRight;
                            iIndex = iLeft + iDataIndex;
                            while (iIndex < iRightIndex)
                            {
                                m_oData[iIndex++] = bB;
                                m_oData[iIndex++] = bG;
                                m_oData[iIndex++] = bR;
                            }
                        }
                        break;

                    case PDFPixelFormat.Format32bppArgb:
                        // Four bytes per pixel. The colour's alpha is written too, so this
                        // overwrites transparency instead of blending.
                        iLeft *= 4;
                        iRight *= 4;

                        bR = pColor.R;
                        bG = pColor.G;
                        bB = pColor.B;
                        byte bA = pColor.A;

                        for (int iLine = iTop; iLine < iBottom; iLine++)
                        {
                            int iDataIndex = iLine * m_iStride;
                            int iRightIndex = iDataIndex + iRight;
                            iIndex = iLeft + iDataIndex;
                            while (iIndex < iRightIndex)
                            {
                                m_oData[iIndex++] = bB;
                                m_oData[iIndex++] = bG;
                                m_oData[iIndex++] = bR;
                                m_oData[iIndex++] = bA;
                            }
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                // Any exception is reported through PDFUtil.Report.Err and swallowed. Rows filled
                // before the failure stay filled.
                PDFUtil.Report.Err(ex);
            }
        }
        public PDFBitmap CopyRectangle(BBRectangle pRectangle)
        {
            try
            {
                int iLeft = Math.Max(pRectangle.Left, 0);
                int iRight = Math.Min(Math.Max(iLeft, pRectangle.Right), m_iWidth);
                int iTop = Math.Max(pRectangle.Top, 0);
                int iBottom = Math.Min(Math.Max(iTop, pRectangle.Bottom), m_iHeight);

                // The new bitmap is sized from the rectangle as given, while the copy uses the
                // clamped bounds. Output rows and columns start at 0, and any part of the
                // rectangle outside this bitmap stays zero.
                PDFBitmap retVal = new PDFBitmap(pRectangle.Width, pRectangle.Height, m_ePDFPixelFormat);
                byte[] retValData = retVal.GetBytes();
                int retValStride = retVal.Stride;

                int iCopyIndex;
                int iDestinationIndex;
                int ipDestinationStride = 0;
                int iDestinationRow = 0;
                int iSize;
                switch (m_ePDFPixelFormat)
                {
                    case PDFPixelFormat.Format1bppIndexed:
                        // A left edge that is not a multiple of 8 is rounded up to the next byte.
                        // Each output byte is then built from two neighbouring source bytes, one
                        // shifted up by iRemainderStart and the next shifted down by
                        // iRemainderEnd.
                        int iRemainderStart = iLeft % 8;
                        iLeft = (iLeft / 8) + ((iRemainderStart > 0) ? 1 : 0);
                        iRight = iRight / 8;

                        int iRemainderEnd = 8 - iRemainderStart;

                        for (int y = iTop; y < iBottom; y++)
                        {
                            iCopyIndex = y * m_iStride;
                            iDestinationIndex = iLeft + iCopyIndex;
                            int iRightIndex = iRight + iCopyIndex;
                            ipDestinationStride = retValStride * iDestinationRow++;

                            // if the copy starts on a non-byte aligned value, write the 
                            // immediate left pixels from before, then start reading aligned.
                            if (iRemainderStart > 0)
                            {
                                if (iLeft > 0)
                                {
                                    // Seeds the first output byte from the byte before the rounded
                                    // left edge. For left 3, (src[0] << 3) puts pixels 3 to 7 in
                                    // the top five bits, and (src[1] >> 5) later adds pixels 8 to
                                    // 10 below them.
                                    retValData[ipDestinationStride] = (byte)(m_oData[iDestinationIndex - 1] << iRemainderStart);
                                }

                                int iBitCopy;
                                for (iBitCopy = iDestinationIndex; iBitCopy < iRightIndex; iBitCopy++)
                                {
                                    retValData[ipDestinationStride] |= (byte)(m_oData[iBitCopy] >> iRemainderEnd);
                                    retValData[++ipDestinationStride] = (byte)(m_oData[iBitCopy] << iRemainderStart);
                                }

                                // if for some reason there's another byte to
                                // the right of the one we just wrote to
                                if (ipDestinationStride + 1 < retValData.Length)
                                {
                                    if (iBitCopy + 1 < m_oData.Length)
                                    {
                                        retValData[ipDestinationStride] |= (byte)(m_oData[iBitCopy] >> iRemainderEnd);
                                        retValData[++ipDestinationStride] = (byte)(m_oData[iBitCopy++] << iRemainderStart);
                                        retValData[ipDestinationStride] |= (byte)(m_oData[iBitCopy] >> iRemainderEnd);
                                    }
                                }
                            }
                            else
                            {
                                int iRowIndex;
                                // With an aligned left edge, whole source bytes are copied
                                // straight into the destination row.
                                for (iRowIndex = iDestinationIndex; iRowIndex < iRightIndex; iRowIndex++)
                                {
                                    retValData[ipDestinationStride++] = m_oData[iRowIndex];
                                }

                                if (ipDestinationStride < retValData.Length)
                                {
                                    if (iRowIndex < m_oData.Length)
                                    {
                                        retValData[ipDestinationStride] |= m_oData[iRowIndex];
                                    }
                                }
                            }
                        }

                        // The copy gets its own palette array, so palette edits on either bitmap
                        // stay separate.
                        retVal.PaletteEntries = (int[]) m_oPaletteEntries.Clone();
                        return retVal;

                    case PDFPixelFormat.Format8bppIndexed:
                        // For 8bpp the pixel bounds are already byte offsets, and only the palette
                        // needs copying.
                        retVal.PaletteEntries = (int[]) m_oPaletteEntries.Clone();
                        break;

                    case PDFPixelFormat.Format24bppRgb:
                        iLeft *= 3;
                        iRight *= 3;
                        break;

                    case PDFPixelFormat.Format32bppArgb:
                        iLeft *= 4;
                        iRight *= 4;
                        break;
                }

                // iSize is the number of bytes copied per row for 8, 24 and 32bpp, taken from the
                // clamped bounds.
                iSize = iRight - iLeft;

                // drop all of our width bytes into the buffer. done!
                for (int y = iTop; y < iBottom; y++)
                {
                    iCopyIndex = y * m_iStride;
                    ipDestinationStride = retValStride * iDestinationRow++;
                    // Each clamped source row lands at the start of the next output row.
                    System.Buffer.BlockCopy(m_oData, iLeft + iCopyIndex, retValData, ipDestinationStride, iSize);
                }

                return retVal;
            }
            catch (Exception e)
            {
                // On failure the error is reported and null is returned instead of a partial
                // bitmap.
                PDFUtil.Report.Err(e);
            }

            return null;
        }

        public string ComputeChecksum()
        {
            // Hashes the whole buffer, padding included, and returns it as Base64. Format, size
            // and palette are not part of the input, so bitmaps with identical bytes but different
            // palettes give the same checksum.
            return Convert.ToBase64String(Mirilix.Utilities.Cryptography.BBMD5.ComputeHash(m_oData));
        }

        /// <summary>
        /// Pass in the pixel index (individual color) to find out if 
        /// the usage of this color spans the entire image
        /// </summary>
        /// <param name="pColor"></param>
        /// <returns></returns>
        public bool IsSolidColor(out BBColor pColor)
        {
            // pColor is white unless a solid colour is found.
            pColor = BBColor.White;
            int width = m_iWidth;
            int height = m_iHeight;
            int stride = 0;
            int iIndex = 0;

            switch (m_ePDFPixelFormat)
            {
                case PDFPixelFormat.Format1bppIndexed:

                    int iwidthStrideLength = (width / 8) + ((width % 8) != 0 ? 1 : 0);
                    int iRemainder = (width % 8);

                    // For 1bpp the first byte must be all zeros or all ones, otherwise the result
                    // is false at once. It sets which value every other byte must have.
                    byte compareByte = m_oData[0];
                    switch (compareByte)
                    {
                        case 0x00:
                        case 0xFF:
                            byte iBitmaskRemainder = 0x00;
                            int index = iwidthStrideLength - 1;
                            // The mask covers the unused low bits of the last used byte. Only the
                            // high bits holding real pixels are tested. For width 10 the mask is
                            // 0xC0 for zeros and 0x3F for ones.
                            if (iRemainder > 0)
                            {
                                switch (compareByte)
                                {
                                    case 0x00:
                                        iBitmaskRemainder = (byte) (0xFF - ((1 << (8 - iRemainder)) - 1));
                                        break;
                                    case 0xFF:
                                        iBitmaskRemainder = (byte) ((1 << (8 - iRemainder)) - 1);
                                        break;
                                }
                            }

                            for (int iHeight = height - 1; iHeight >= 0; iHeight--)
                            {
                                stride = iHeight*m_iStride;
                                for (int iWidth = 0; iWidth < iwidthStrideLength; iWidth++)
                                {
                                    iIndex = iWidth + stride;
                                    if (iWidth == index && iRemainder > 0)
                                    {
                                        switch (compareByte)
                                        {
                                            case 0x00:
                                                if ((m_oData[iIndex] & iBitmaskRemainder) == 0)
                                                    continue;
                                                return false;
                                            case 0xFF:
                                                if ((m_oData[iIndex] | iBitmaskRemainder) == 0xFF)
                                                    continue;
                                                return false;
                                        }
                                        continue;
                                    }

                                    // Full bytes must equal the first byte exactly. Padding bytes
                                    // after the used width are never read.
                                    if (m_oData[iIndex] != compareByte)
                                        return false;
                                }
                            }

                            // A zero byte picks palette entry 0, and an all-ones byte picks entry
                            // 1.
                            pColor = BBColor.FromArgb(m_oPaletteEntries[compareByte&0x01]);
                            return true;
                    }

                    return false;

                case PDFPixelFormat.Format8bppIndexed:

                    // For 8bpp every pixel must hold the same index as the first pixel, and the
                    // colour is read from the palette.
                    compareByte = m_oData[0];
                    for (int iHeight = height - 1; iHeight >= 0; iHeight--)
                    {
                        stride = iHeight*m_iStride;
                        for (int iWidth = 0; iWidth < width; iWidth++)
                        {
                            if (compareByte != m_oData[iWidth + stride])
                                return false;
                        }
                    }

                    pColor = BBColor.FromArgb(m_oPaletteEntries[compareByte]);
                    return true;

                case PDFPixelFormat.Format24bppRgb:
                    byte red = m_oData[2];
                    byte green = m_oData[1];
                    byte blue = m_oData[0];

                    for (int iHeight = height - 1; iHeight >= 0; iHeight--)
                    {
                        stride = iHeight*m_iStride;
                        for (int iWidth = 0; iWidth < width; iWidth++)
                        {
                            iIndex = stride + iWidth*3;
                            if (blue != m_oData[iIndex]
                                || green != m_oData[iIndex + 1]
                                || red != m_oData[iIndex + 2])
                                return false;
                        }
                    }

                    // For 24bpp every pixel must match the first pixel's three bytes, and the
                    // colour returned is opaque.
                    pColor = BBColor.FromArgb(red, green, blue);
                    return true;

                case PDFPixelFormat.Format32bppArgb:
                    // For 32bpp the first pixel and every other pixel must be fully opaque as well
                    // as the same colour.
                    if (m_oData[3] != 0xFF)
                        return false;

                    red = m_oData[2];
                    green = m_oData[1];
                    blue = m_oData[0];

                    for (int iHeight = height - 1; iHeight >= 0; iHeight--)
                    {
                        stride = iHeight*m_iStride;
                        for (int iWidth = 0; iWidth < width; iWidth++)
                        {
                            iIndex = stride + iWidth*4;
                            if (blue != m_oData[iIndex]
                                || green != m_oData[iIndex + 1]
                                || red != m_oData[iIndex + 2]
                                || m_oData[iIndex + 3] != 0xFF)
                                return false;
                        }
                    }

                    pColor = BBColor.FromArgb(red, green, blue);
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Pass in the pixel index (individual color) to find out if 
        /// the usage of this color spans the entire image
        /// </summary>
        /// <param name="pColor"></param>
        /// <remarks>
        /// Can only play in RGB Colorspace
        /// DeviceGray to RGB Conversion isn't proper luma cordination (perceptual grayscale)!
        /// It's (gray * 3) / 3
        /// </remarks>
        /// <returns></returns>
        public bool IsSolidColor(out BBColor pColor, int pColorPlay, bool pSizeLimit)
        {
            pColor = BBColor.White;
            int width = m_iWidth;
            int height = m_iHeight;
            int stride = 0;
            int iIndex = 0;

            if (pSizeLimit)
            {
                // With pSizeLimit set, images narrower or shorter than 8 pixels are rejected
                // before any pixel is read.
                if (width < 8 || height < 8)
                    return false;
            }

            switch (m_ePDFPixelFormat)
            {
                default:
                    return false;

                case PDFPixelFormat.Format1bppIndexed:

                    int iwidthStrideLength = width / 8 + (width % 8 != 0 ? 1 : 0);
                    int iRemainder = width % 8;

                    byte compareByte = m_oData[0];
                    switch (compareByte)
                    {
                        case 0x00:
                        case 0xFF:
                            int index = iwidthStrideLength - 1;
                            byte iBitmaskRemainder = 0x00;
                            if (iRemainder > 0)
                            {
                                switch (compareByte)
                                {
                                    case 0x00:
                                        iBitmaskRemainder = (byte)(0xFF - ((1 << (8 - iRemainder)) - 1));
                                        break;
                                    case 0xFF:
                                        iBitmaskRemainder = (byte)((1 << (8 - iRemainder)) - 1);
                                        break;
                                }
                            }

                            for (int iHeight = height - 1; iHeight >= 0; iHeight--)
                            {
                                stride = iHeight * m_iStride;
                                for (int iWidth = 0; iWidth < iwidthStrideLength; iWidth++)
                                {
                                    iIndex = iWidth + stride;
                                    if (iWidth == index && iRemainder > 0)
                                    {
                                        switch (compareByte)
                                        {
                                            case 0x00:
                                                if ((m_oData[iIndex] & iBitmaskRemainder) == 0)
                                                    continue;
                                                return false;
                                            case 0xFF:
                                                if ((m_oData[iIndex] | iBitmaskRemainder) == 0xFF)
                                                    continue;
                                                return false;
                                        }
                                        continue;
                                    }

                                    if (m_oData[iIndex] != compareByte)
                                        return false;
                                }
                            }

                            pColor = BBColor.FromArgb(m_oPaletteEntries[compareByte & 0x01]);
                            return true;
                    }

                    return false;

                case PDFPixelFormat.Format8bppIndexed:

                    compareByte = m_oData[0];
                    for (int iHeight = height - 1; iHeight >= 0; iHeight--)
                    {
                        stride = iHeight * m_iStride;
                        for (int iWidth = 0; iWidth < width; iWidth++)
                        {
                            if (compareByte != m_oData[iWidth + stride])
                                return false;
                        }
                    }

                    pColor = BBColor.FromArgb(m_oPaletteEntries[compareByte]);
                    return true;

                case PDFPixelFormat.Format24bppRgb:
                    byte red = m_oData[2];
                    byte green = m_oData[1];
                    byte blue = m_oData[0];

                    for (int iHeight = height - 1; iHeight >= 0; iHeight--)
                    {
                        stride = iHeight * m_iStride;
                        for (int iWidth = 0; iWidth < width; iWidth++)
                        {
                            iIndex = stride + iWidth * 3;
                            // Each channel may differ from the first pixel's by up to pColorPlay.
                            // For example, with play 3 and a first blue of 100, values 97 through
                            // 103 pass. Two other pixels can therefore differ from each other by
                            // up to twice the play.
                            if (System.Math.Abs(blue - m_oData[iIndex]) > pColorPlay
                                || System.Math.Abs(green - m_oData[iIndex + 1]) > pColorPlay
                                || System.Math.Abs(red - m_oData[iIndex + 2]) > pColorPlay)
                                return false;
                        }
                    }

                    pColor = BBColor.FromArgb(red, green, blue);
                    return true;

                case PDFPixelFormat.Format32bppArgb:
                    red = m_oData[2];
                    green = m_oData[1];
                    blue = m_oData[0];

                    for (int iHeight = height - 1; iHeight >= 0; iHeight--)
                    {
                        stride = iHeight * m_iStride;
                        for (int iWidth = 0; iWidth < width; iWidth++)
                        {
                            iIndex = stride + iWidth * 4;
                            // Unlike the exact overload, alpha is not compared here, so
                            // transparent pixels count by their colour bytes alone.
                            if (System.Math.Abs(blue - m_oData[iIndex]) > pColorPlay
                                || System.Math.Abs(green - m_oData[iIndex + 1]) > pColorPlay
                                || System.Math.Abs(red - m_oData[iIndex + 2]) > pColorPlay)
                                return false;
                        }
                    }

                    pColor = BBColor.FromArgb(red, green, blue);
                    return true;
            }
        }

        public bool CheckImageMaskForTransparency()
        {
            // We have already chosen to make this image transparent,
            // no need to check further.
            if ((m_iWidth * m_iHeight) > 1024)
                return true;

            if (m_ePDFPixelFormat == PDFPixelFormat.Format1bppIndexed)
            {
                // A small 1bpp image counts as transparent when any byte, padding included, is
                // nonzero. An all-zero buffer returns false, and other formats return true.
                foreach (byte b in m_oData)
                {
                    if (b != 0)
                        return true;
                }

                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks the bitmap to see if it has any data at the particular color
        /// As it is checking, it could save that value for future checks.
        /// </summary>
        /// <param name="pValue">The value to search for.  Normally, pixel values
        /// are either a 0 or 1, so constantly re-computing is not needed.</param>
        /// <returns>True if the bitmap has the value, false otherwise.</returns>
        private bool CheckForValue(int pValue)
        {
            int iIndex = 0;
            switch (m_ePDFPixelFormat)
            {
                case PDFPixelFormat.Format1bppIndexed:
                    // How much we need for a row
                    // and how much spare we have.
                    int iwidthStrideLength = (m_iWidth / 8) + ((m_iWidth % 8) != 0 ? 1 : 0);
                    int iRemainder = (m_iWidth % 8);

                    // We want to search for the opposite value when
                    // checking for remainder bits.
                    if (pValue == 0)
                        pValue = 0xFF;
                    else
                        pValue = 0x00;

                    byte iBitmaskRemainder = 0x00;
                    int index = iwidthStrideLength - 1;
                    if (iRemainder > 0)
                    {
                        switch (pValue)
                        {
                            case 0x00:
                                // The mask will be:
                                // 11110000 for just 4 remainder,
                                iBitmaskRemainder = (byte)(0xFF - ((1 << (8 - iRemainder)) - 1));
                                break;
                            case 0xFF:
                                // The mask will be:
                                // 00001111 for just 4 remainder
                                iBitmaskRemainder = (byte)((1 << (8 - iRemainder)) - 1);
                                break;
                        }
                    }

                    for (int iHeight = m_iHeight - 1; iHeight >= 0; iHeight--)
                    {
                        iIndex = iHeight * m_iStride;
                        for (int iWidth = 0; iWidth < iwidthStrideLength; iWidth++)
                        {
                            // The last used byte only checks its pixel bits through the mask, so
                            // padding bits in it cannot produce a match.
                            if (iWidth == index && iRemainder > 0)
                            {
                                switch (pValue)
                                {
                                    case 0x00:
                                        if ((m_oData[iWidth + iIndex] & iBitmaskRemainder) == 0)
                                            continue;
                                        return true;
                                    case 0xFF:
                                        if ((m_oData[iWidth + iIndex] | iBitmaskRemainder) == 0xFF)
                                            continue;
                                        return true;
                                }
                                continue;
                            }

                            if (m_oData[iWidth + iIndex] != pValue)
                                return true;
                        }
                    }
                    break;

                case PDFPixelFormat.Format8bppIndexed:
                    for (int iHeight = 0; iHeight < m_iHeight; iHeight++)
                    {
                        iIndex = iHeight * m_iStride;
                        for (int iWidth = 0; iWidth < m_iWidth; iWidth++)
                        {
                            // For 8bpp the value is compared with the palette index, not a colour.
                            if (m_oData[iIndex + iWidth] == pValue)
                            {
                                return true;
                            }
                        }
                    }
                    break;

                case PDFPixelFormat.Format24bppRgb:
                    for (int iHeight = 0; iHeight < m_iHeight; iHeight++)
                    {
                        iIndex = iHeight * m_iStride;
                        for (int iWidth = 0; iWidth < m_iWidth; iWidth++)
                        {
                            // For 24bpp the value is compared with a 24-bit int holding byte +2 at
                            // bits 16-23 and byte +0 at the bottom, with no alpha. An ARGB value
                            // with a nonzero alpha byte never matches.
                            if (((m_oData[iIndex + iWidth * 3 + 2] << 8 | m_oData[iIndex + iWidth * 3 + 1]) << 8 | m_oData[iIndex + iWidth * 3]) == pValue)
                            {
                                return true;
                            }
                        }
                    }
                    break;

                case PDFPixelFormat.Format32bppArgb:
                    for (int iHeight = 0; iHeight < m_iHeight; iHeight++)
                    {
                        iIndex = iHeight * m_iStride;
                        for (int iWidth = 0; iWidth < m_iWidth; iWidth++)
                        {
                            // For 32bpp the comparison includes the alpha byte at the top, so
                            // pValue must be a full ARGB int.
                            if ((((m_oData[iIndex + iWidth * 4 + 3] << 8 | m_oData[iIndex + iWidth * 4 + 2]) << 8 | m_oData[iIndex + iWidth * 4 + 1]) << 8 | m_oData[iIndex + iWidth * 4]) == pValue)
                            {
                                return true;
                            }
                        }
                    }
                    break;
            }

            return false;
        }

        /// <summary>
        /// Downsampling the bitmap to the provided width/height
        /// </summary>
        /// <param name="pdfGraphicsFactory"></param>
        /// <param name="pWidth"></param>
        /// <param name="pHeight"></param>
        /// <returns></returns>
        public PDFBitmap DownSample(IPDFGraphicsFactory pdfGraphicsFactory, int pWidth, int pHeight)
        {
            // The factory draws this bitmap stretched to a pWidth by pHeight rectangle on a new
            // surface, and the surface's contents are returned as a new bitmap. This bitmap is not
            // changed.
            var imageData = pdfGraphicsFactory.CreateRenderableBitmap(this);
            var surface = pdfGraphicsFactory.CreateRenderSurface(pWidth, pHeight);

            using (var graphics = pdfGraphicsFactory.CreatePDFGraphics(surface, APDFGraphicsType.Normal))
            {
                graphics.DrawImage(imageData, new BBRectangleF(0, 0, pWidth, pHeight), null, null, PixelSnapMode.Grow);
                // GetPDFBitmap is called before the graphics object is disposed by the using
                // block. The surface is not disposed in this method.
                return surface.GetPDFBitmap();
            }
        }

        /// <summary>
        /// Flip the image (upside down)
        /// </summary>
        public void FlipVertical()
        {
            // Row i moves to row height - 1 - i in a new array, padding included. Other bitmaps
            // that shared the old buffer keep the unflipped rows.
            byte[] bReturn = new byte[m_oData.Length];
            for (int i = m_iHeight - 1; i >= 0; i--)
            {
                Array.Copy(m_oData, i*m_iStride, bReturn, (m_iHeight - 1 - i)*m_iStride, m_iStride);
            }

            m_oData = bReturn;
        }

        /// <summary>
        /// Returns true for each pixel position that SetPixels should change.
        /// </summary>
        public delegate bool PixelPredicate(int x, int y);

        /// <summary>
        /// Sets pixels on the bitmap if they fall within the predicate.
        /// Currently does not support setting 32 bit or 24 bit colors.
        /// </summary>
        /// <param name="predicate">The predicate to determine which pixels to set</param>
        /// <param name="value">The value to be set as the pixel</param>
        public void SetPixels(PixelPredicate predicate, byte value)
        {
            // Visits pixels row by row. For 24bpp and 32bpp the first selected pixel throws
            // NotSupportedException before anything is written.
            for (int y = 0; y < Height; y++)
            {
                for (int x = 0; x < Width; x++)
                {
                    if(predicate(x, y))
                        SetPixel(x, y, value);
                }
            }
        }

        /// <summary>
        /// Sets pixels on the bitmap if they fall within the predicate
        /// </summary>
        /// <param name="predicate">The predicate to determine which pixels to set</param>
        /// <param name="color">The color to be set for the pixel</param>
        public void SetPixels(PixelPredicate predicate, BBColor color)
        {
            // For 1bpp and 8bpp the first selected pixel throws NotSupportedException, so nothing
            // is changed.
            for (int y = 0; y < Height; y++)
            {
                for (int x = 0; x < Width; x++)
                {
                    if (predicate(x, y))
                        SetPixel(x, y, color);
                }
            }
        }

        /// <summary>
        /// Gets the pixel at the provided index and returns the color.
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public BBColor GetPixel(int x, int y)
        {
            switch (PDFPixelFormat)
            {
                case PDFPixelFormat.Format32bppArgb:
                    // The four bytes are read as blue, green, red, alpha. x and y are not
                    // range-checked beyond the array's own bounds.
                    var index = y * Stride + x * 4;
                    var b = m_oData[index];
                    var g = m_oData[index + 1];
                    var r = m_oData[index + 2];
                    var alpha = m_oData[index + 3];
                    return BBColor.FromArgb(alpha, r, g, b);
                case PDFPixelFormat.Format24bppRgb:
                    index = y * Stride + x * 3;
                    b = m_oData[index];
                    g = m_oData[index + 1];
                    r = m_oData[index + 2];
                    return BBColor.FromArgb(r, g, b);
                case PDFPixelFormat.Format8bppIndexed:
                    index = y * Stride + x;
                    byte v = m_oData[index];
                    return BBColor.FromArgb(m_oPaletteEntries[v]);
                case PDFPixelFormat.Format1bppIndexed:
                    // The pixel's bit is 7 minus x mod 8, so the leftmost pixel is the highest
                    // bit. For example, x = 10 reads byte 1 of the row, mask 0x20.
                    index = y * Stride + x / 8;
                    var b1 = 7 - (x % 8);
                    return (m_oData[index] & (1 << b1)) > 0 
                        ? BBColor.FromArgb(m_oPaletteEntries[1]) 
                        : BBColor.FromArgb(m_oPaletteEntries[0]);
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Sets a pixel value in a bitmap. Currently doesn't support 24 or 32 bit bitmaps because
        /// we have no mass don't color pixels
        /// </summary>
        /// <param name="x">The X index to set on the bitmap</param>
        /// <param name="y">The Y index to set on the bitmap</param>
        /// <param name="value">The value to set (e.g. appropriate palette color)</param>
        /// <exception cref="ArgumentOutOfRangeException">On unsupported bitmap format</exception>
        /// <exception cref="NotSupportedException">When trying to set an RGB or ARGB color</exception>
        private void SetPixel(int x, int y, byte value)
        {
            switch (PDFPixelFormat)
            {
                case PDFPixelFormat.Format24bppRgb:
                case PDFPixelFormat.Format32bppArgb:
                    throw new NotSupportedException();
                case PDFPixelFormat.Format8bppIndexed:
                    var index = y * Stride + x;
                    // For 8bpp the value is written as a palette index.
                    m_oData[index] = value;
                    break;
                case PDFPixelFormat.Format1bppIndexed:
                    index = y * Stride + x / 8;
                    var b1 = 7 - (x % 8);
                    // For 1bpp any nonzero value sets the pixel's bit, and zero clears it.
                    if (value > 0)
                    {
                        m_oData[index] = (byte)(m_oData[index] | (1 << (b1)));
                    }
                    else
                    {
                        m_oData[index] = (byte)(m_oData[index] & ~(1 << (b1)));
                    }
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Sets a pixel value in a bitmap. Only supports 24 and 32 bit coloring
        /// </summary>
        /// <param name="x">The X index to set on the bitmap</param>
        /// <param name="y">The Y index to set on the bitmap</param>
        /// <param name="color">The color index to set on the bitmap</param>
        /// <exception cref="ArgumentOutOfRangeException">On unsupported bitmap format</exception>
        /// <exception cref="NotSupportedException">When trying to set an indexed bitmap</exception>
        private void SetPixel(int x, int y, BBColor color)
        {
            switch (PDFPixelFormat)
            {
                case PDFPixelFormat.Format32bppArgb:
                    var index = y * Stride + x * 4;
                    // Written in the buffer's blue, green, red, alpha order. The 24bpp case drops
                    // the colour's alpha.
                    m_oData[index + 0] = color.B;
                    m_oData[index + 1] = color.G;
                    m_oData[index + 2] = color.R;
                    m_oData[index + 3] = color.A;
                    break;
                case PDFPixelFormat.Format24bppRgb:
                    index = y * Stride + x * 3;
                    m_oData[index + 0] = color.B;
                    m_oData[index + 1] = color.G;
                    m_oData[index + 2] = color.R;
                    break;
                case PDFPixelFormat.Format1bppIndexed:
                case PDFPixelFormat.Format8bppIndexed:
                    throw new NotSupportedException();
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        #endregion
        #region Protected Enums

        /// <summary>
        /// None is the start for non-32bpp bitmaps. ColorMask comes only from InitalizeImageMask.
        /// Simple comes from the palette and colour-key methods. SMask is set for new 32bpp bitmaps
        /// and by ApplySMask and ApplyImageMask.
        /// </summary>
        protected enum MaskType
        {
            None,
            ColorMask,
            Simple,
            SMask
        }

        #endregion
    }

}
