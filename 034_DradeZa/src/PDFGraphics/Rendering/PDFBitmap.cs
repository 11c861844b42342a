/*
 * Holds one raster image as a single byte array of rows, each padded to a four-byte stride, in one
 * of four pixel formats (1, 8, 24 or 32 bits per pixel), with an optional ARGB palette for the
 * indexed formats. Nearly every method switches on the pixel format. Format changes first save the
 * old array, stride and palette, then call SetSize to allocate a fresh zeroed buffer, then refill
 * it from the saved copy, so an array fetched earlier through GetBytes goes stale. A MaskType flag
 * records what kind of transparency the mask methods have applied. Shallow clones share the pixel
 * array, so writes made in place through one are seen by the other. The rendering helpers pin the
 * array and hand its address to surfaces made by an injected factory, and accept only 32bpp data.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics.ColorSpace;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;

namespace DradeZa.PDFGraphics.Rendering
{
    /// <summary>
    /// IDisposable here only drops the references to the pixel and palette arrays. The finalizer
    /// does the same, so nothing unmanaged is released.
    /// </summary>
    public class PDFBitmap : IDisposable
    {
        /// <summary>
        /// Callback for ProcessPixels. It receives the pixel's coordinates and its colour packed as
        /// an ARGB int. Returning false stops the walk at once.
        /// </summary>
        public delegate bool ProcessPixel(int x, int y, int value);

        /// <summary>
        /// Chooses which coordinates SetPixels writes. x runs across the width and y over the rows.
        /// </summary>
        public delegate bool PixelPredicate(int x, int y);

        #region Properties

        /// <summary>
        /// None means no transparency. ColorMask is set by InitalizeImageMask on two-entry
        /// palettes. Simple follows colour keys and palette recolouring. SMask marks per-pixel
        /// alpha from ApplySMask, ApplyImageMask or a fresh 32bpp bitmap.
        /// </summary>
        protected enum MaskType { None, ColorMask, Simple, SMask }; // Do not add anything in between these values.

        /// <summary>
        /// A channel counts as white only when strictly above 230, so a value of exactly 230 is
        /// treated as dark. The bitonal conversions and IsCloseToWhite all test against this.
        /// </summary>
        private const int WHITE_CUTOFF = 230;

        /// <summary>
        /// Pixel width of the image. Rows can hold more bytes than this implies, because of stride
        /// padding.
        /// </summary>
        protected int m_iWidth;
        /// <summary>
        /// Number of rows. Row r starts at byte r * m_iStride of m_oData.
        /// </summary>
        protected int m_iHeight;
        /// <summary>
        /// Example: width 5 at 24bpp needs 15 bytes and is padded to 16. Width 5 at 1bpp needs 1
        /// byte and is padded to 4.
        /// </summary>
        protected int m_iStride; // The stride is the width of a single row of pixels (a scan line), rounded up to a four-byte boundary.

        /// <summary>
        /// Format, stride, data and palette must change together. SetSize and CopyData always
        /// update them as a set.
        /// </summary>
        protected PDFGraphicsTypes.PDFPixelFormat m_ePDFPixelFormat;
        /// <summary>
        /// Conversions between formats never touch this flag. Only the constructors, CopyData and
        /// the mask methods assign it.
        /// </summary>
        protected MaskType m_eTransparencyFlags;

        /// <summary>
        /// Assigned only by InitalizeImageMask. When true, SetImageMaskColor gives palette entry 1
        /// opaque white instead of transparent white.
        /// </summary>
        bool m_bFirstObjDrawn = false;

        /// <summary>
        /// Each entry is an ARGB int with alpha in the top byte. SetSize leaves it null for
        /// 24/32bpp, two entries for 1bpp and 256 for 8bpp. The PaletteEntries setter and
        /// constructors can store an array of any length.
        /// </summary>
        protected int[] m_oPaletteEntries;
        /// <summary>
        /// The rows are stored back to back, starting with row 0 at offset 0. The array may be
        /// shared with shallow clones and is handed out directly by GetBytes.
        /// </summary>
        protected byte[] m_oData;

        #endregion

        #region Constructors

        /// <summary>
        /// The geometry fields set here are set again by SetSize below. SetSize also allocates the
        /// zeroed pixel buffer and the default palette.
        /// </summary>
        public PDFBitmap(int pWidth, int pHeight, PDFGraphicsTypes.PDFPixelFormat pPixelFormat)
        {
            m_iWidth = pWidth;
            m_iHeight = pHeight;
            m_ePDFPixelFormat = pPixelFormat;
            m_iStride = StrideSize(pWidth, pPixelFormat);
            // Only 32bpp bitmaps start flagged SMask, since only they carry an alpha byte per
            // pixel.
            m_eTransparencyFlags = pPixelFormat == PDFGraphicsTypes.PDFPixelFormat.Format32bppArgb
                  ? MaskType.SMask
                  : MaskType.None;


            // Passing true gives 1bpp the black/white palette and 8bpp 256 zero entries
            // (transparent black). The pixel array starts all zeros, which means index 0 or fully
            // transparent black, depending on format.
            SetSize(pWidth, pHeight, pPixelFormat, true);
        }

        /// <summary>
        /// Creates an instance of the PDFBitmap.
        /// </summary>
        /// <param name="pWidth">width of the image</param>
        /// <param name="pHeight">height of the image</param>
        /// <param name="pPixelFormat">pixel format for the image</param>
        /// <param name="pPalette">palette for indexed colorspaces. Should be null otherwise.</param>
        /// <param name="pData">pixel data for the image. Should be in the same format as the specified pixel format.</param>
        public PDFBitmap(int pWidth, int pHeight, PDFGraphicsTypes.PDFPixelFormat pPixelFormat, int[] pPalette, byte[] pData)
            : this(pWidth, pHeight, pPixelFormat)
        {
            // An empty palette array is stored as null, so later palette checks treat it as
            // absent.
            m_oPaletteEntries = (null == pPalette || pPalette.Length == 0) ? null : pPalette;
            // The caller's array is kept by reference and replaces the zeroed buffer the chained
            // constructor just allocated. Its length is not compared with stride times height, so
            // it must already use the padded row layout.
            m_oData = pData;
        }

        /// <summary>
        /// Deep clone another <see cref="PDFBitmap"/>
        /// </summary>
        public PDFBitmap(PDFBitmap pSource, bool pFullClone)
            : this(pSource.Width, pSource.Height, pSource.PDFPixelFormat)
        {
            // The chained constructor only knows the 32bpp SMask default. Copying the source's
            // flag keeps the ColorMask and Simple states as well.
            m_eTransparencyFlags = pSource.m_eTransparencyFlags;
            // Palettes are copied only for indexed formats. A 24/32bpp clone keeps the null
            // palette from SetSize even when the source carried one.
            switch (m_ePDFPixelFormat)
            {
                case PDFGraphicsTypes.PDFPixelFormat.Format1bppIndexed:
                    // The source palette must be non-null here. Clone is called on it directly, so
                    // a null palette throws NullReferenceException.
                    m_oPaletteEntries = pSource.m_oPaletteEntries.Clone() as int[];
                    break;
                case PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed:
                    m_oPaletteEntries = pSource.m_oPaletteEntries.Clone() as int[];
                    break;
            }

            //We don't clone the data by default
            if (pFullClone)
            {
                // A full clone gets its own array of the same length, padding included, so later
                // edits stay separate.
                m_oData = new byte[pSource.m_oData.Length];
                pSource.m_oData.CopyTo(m_oData, 0);
            }
            else
            {
                // Shallow clone: both bitmaps now write through the same array, which is what
                // EqualsData compares.
                m_oData = pSource.m_oData;
            }
        }

        /// <summary>
        /// Dispose only assigns nulls, so running it again here after an explicit call has no
        /// further effect.
        /// </summary>
        ~PDFBitmap()
        {
            Dispose();
        }

        #endregion

        #region Size Management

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
            get
            {
                return new BBSize(m_iWidth, m_iHeight);
            }
        }

        /// <summary>
        /// Bytes per row, including padding. Step between rows with this value, never width times
        /// bytes per pixel.
        /// </summary>
        public int Stride
        {
            get
            {
                return m_iStride;
            }
        }

        public PDFGraphicsTypes.PDFPixelFormat PDFPixelFormat
        {
            get
            {
                return m_ePDFPixelFormat;
            }
        }

        /// <summary>
        /// Afterwards any method that reads pixels or the palette throws. A shallow clone keeps its
        /// own reference to the shared array, so its data stays usable.
        /// </summary>
        public void Dispose()
        {
            m_oData = null;
            m_oPaletteEntries = null;
        }

        public bool IsDisposable { get; set; }

        /// <summary>
        /// Shares the pixel array with this bitmap. Use Clone(true) when the copy will be edited
        /// separately.
        /// </summary>
        public PDFBitmap Clone()
        {
            return new PDFBitmap(this, false);
        }

        public PDFBitmap Clone(bool pFullClone)
        {
            return new PDFBitmap(this, pFullClone);
        }

        /// <summary>
        /// Resets geometry and replaces the pixel array, and usually the palette. Conversion code
        /// must capture m_oData, m_iStride and the palette before calling this, because afterwards
        /// only the new zeroed buffer is reachable through the fields.
        /// </summary>
        internal void SetSize(int pWidth, int pHeight, PDFGraphicsTypes.PDFPixelFormat pPDFPixelFormat, Boolean pNewPalette)
        {
            m_ePDFPixelFormat = pPDFPixelFormat;
            m_iWidth = pWidth;
            m_iHeight = pHeight;
            m_iStride = StrideSize(pWidth, pPDFPixelFormat);

            // With pNewPalette false every format, indexed ones included, ends with a null
            // palette. The 8bpp conversions therefore build a palette after filling the data.
            if (pNewPalette)
            {
                switch (pPDFPixelFormat)
                {
                    case PDFGraphicsTypes.PDFPixelFormat.Format1bppIndexed:
                        // Index 0 is opaque black and index 1 opaque white. This is the exact pair
                        // IsBlackAndWhite checks for.
                        m_oPaletteEntries = new int[] { unchecked((int)0xFF000000), unchecked((int)0xFFffffff) };
                        break;
                    case PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed:
                        // 256 zero entries, which are transparent black, until a caller fills
                        // them.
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

            // On OutOfMemoryException a full collection runs and the allocation is tried once
            // more. A second failure propagates to the caller.
            try
            {
                // Example: width 10 at 24bpp gives stride 32, so height 4 allocates 128 bytes.
                m_oData = new byte[m_iStride * pHeight];
            }
            catch (OutOfMemoryException)
            {
                //Collect and try again
                GC.Collect();
                m_oData = new byte[m_iStride * pHeight];
            }
        }

        /// <summary>
        /// Bytes per row for a format, rounded up to a multiple of four. Width 13 at 1bpp: 13/8 =
        /// 1, plus 1 for the remainder, gives 2, padded to 4. Width 3 at 24bpp: 9 padded to 12.
        /// Width 7 at 8bpp: 7 padded to 8.
        /// </summary>
        public static int StrideSize(int pWidth, PDFGraphicsTypes.PDFPixelFormat pPixelFormat)
        {
            int lStride = 0;
            switch (pPixelFormat)
            {
                case PDFGraphicsTypes.PDFPixelFormat.Format1bppIndexed:
                    lStride = pWidth / 8;
                    if (pWidth % 8 > 0) { lStride++; }
                    break;
                // One byte per pixel, so only the padding step below changes the value.
                case PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed:
                    lStride = pWidth;
                    break;
                case PDFGraphicsTypes.PDFPixelFormat.Format24bppRgb:
                // Any format value outside the four named ones falls to this default and is sized
                // as three bytes per pixel.
                default:
                    lStride = pWidth * 3;
                    break;
                case PDFGraphicsTypes.PDFPixelFormat.Format32bppArgb:
                    // Four bytes per pixel is already a multiple of four, so the padding switch
                    // never changes this result.
                    lStride = pWidth << 2;
                    break;
            }
            // Adds 4 minus the remainder when the remainder is nonzero. For example, 30 bytes
            // (remainder 2) becomes 32.
            switch (lStride % 4)
            {
                case 1:
                    lStride += 3;
                    break;
                case 2:
                    lStride += 2;
                    break;
                case 3:
                    lStride++;
                    break;
            }
            return lStride;
        }

        #endregion

        #region Data Access/Modification

        /// <summary>
        /// Two bitmaps whose arrays hold equal bytes but are separate objects compare false here.
        /// Use EqualsBytes to compare content.
        /// </summary>
        public Boolean EqualsData(PDFBitmap pOther)
        {
            //We only check reference equality because
            //every clone carries a reference to the original data.
            return m_oData == pOther.m_oData;
        }

        /// <summary>
        /// Checks by element equality rather than reference equality
        /// </summary>
        /// <param name="pOther"></param>
        /// <returns></returns>
        public Boolean EqualsBytes(PDFBitmap pOther)
        {
            // Compares the whole arrays element by element, padding bytes included. Format, size
            // and palette are not compared, so bitmaps with identical buffers compare equal
            // whatever their palettes.
            return m_oData.SequenceEqual(pOther.m_oData);
        }

        /// <summary>
        /// Makes this bitmap take over another's pixels, geometry and palette, with the mask flag
        /// given by the caller. With pFullCopy false, this bitmap shares the source's pixel array
        /// and palette array.
        /// </summary>
        protected void CopyData(PDFBitmap pSourceBitmap, MaskType pMaskType, bool pFullCopy, bool pDisposeSource)
        {
            if (pFullCopy)
            {
                m_oData = new byte[pSourceBitmap.m_oData.Length];
                pSourceBitmap.m_oData.CopyTo(m_oData, 0);
            }
            else
            {
                // Calls GetBytes in the source's own format, so no conversion runs. The source's
                // live array comes back and is shared.
                m_oData = pSourceBitmap.GetBytes();
            }

            m_eTransparencyFlags = pMaskType;
            m_ePDFPixelFormat = pSourceBitmap.PDFPixelFormat;
            m_iHeight = pSourceBitmap.m_iHeight;
            m_iWidth = pSourceBitmap.m_iWidth;
            m_iStride = pSourceBitmap.m_iStride;
            // Shared palette reference at this point. The full-copy branch below swaps in a
            // private copy.
            m_oPaletteEntries = pSourceBitmap.m_oPaletteEntries;

            if (pFullCopy && m_oPaletteEntries != null)
            {
                m_oPaletteEntries = m_oPaletteEntries.Clone() as int[];
            }

            // Dispose only nulls the source's own fields. This bitmap keeps its references, so
            // shared data survives.
            if (pDisposeSource) pSourceBitmap.Dispose();
        }

        /// <summary>
        /// Returns the live array, not a copy. Writes through it change this bitmap directly.
        /// </summary>
        public byte[] GetBytes()
        {
            return GetBytes(m_ePDFPixelFormat);
        }

        /// <summary>
        /// Converts the whole bitmap in place when a different format is asked for, so the bitmap
        /// stays in that format afterwards. Arrays fetched earlier become stale, because the
        /// conversion allocates a new one. If ConvertPixelFormat returns false (1bpp to 8bpp), the
        /// untouched old array comes back.
        /// </summary>
        public byte[] GetBytes(PDFGraphicsTypes.PDFPixelFormat pPDFPixelFormat)
        {
            if (pPDFPixelFormat != m_ePDFPixelFormat)
            {
                ConvertPixelFormat(pPDFPixelFormat);
            }

            return m_oData;
        }

        /// <summary>
        /// Visits every pixel, packs it as an ARGB int and passes it to the callback. The walk
        /// stops as soon as the callback returns false.
        /// </summary>
        public void ProcessPixels(ProcessPixel pProcessor)
        {
            // Bail early if we don't have someone who's interested in the data.
            if (pProcessor == null)
            {
                return;
            }

            int lRowStart = 0;
            switch (m_ePDFPixelFormat)
            {
                // The 1bpp case visits rows from the last up to the first, while the other formats
                // go from row 0 down. Within a byte the highest bit is the leftmost pixel.
                case PDFGraphicsTypes.PDFPixelFormat.Format1bppIndexed:
                    {
                        // Needs at least two palette entries. A clear bit maps to entry 0 and a
                        // set bit to entry 1.
                        int lPal0Color = m_oPaletteEntries[0];
                        int lPal1Color = m_oPaletteEntries[1];
                        for (int lRow = m_iHeight - 1; lRow >= 0; lRow--)
                        {
                            int lX = 0;
                            lRowStart = lRow * m_iStride;

                            // Go through all the stride of the image, 8 pixels at a time, based on chars.
                            for (int lXChar = 0; lXChar < m_iStride; lXChar++)
                            {
                                // lX counts pixels already emitted in this row, so padding bits
                                // past the width are skipped while lXChar still walks the padded
                                // stride. The x passed on is lXChar*8 plus the bit number, so byte
                                // 2, bit 3 reports x = 19.
                                byte lCharData = m_oData[lXChar + lRowStart];

                                // Finally, go through all the bits in the current byte.
                                for (int lCurrentBit = 0; lX < m_iWidth && lCurrentBit < 8; lCurrentBit++)
                                {
                                    if (!pProcessor(lXChar * 8 + lCurrentBit, lRow, ((lCharData & 0x80) == 0) ? lPal0Color : lPal1Color))
                                    {
                                        return;
                                    }

                                    lX++;
                                    // Shifting left brings the next pixel's bit into the 0x80
                                    // position tested above.
                                    lCharData <<= 1;
                                }
                            }
                        }
                    }
                    break;

                case PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed:
                    for (int lRow = 0; lRow < m_iHeight; lRow++)
                    {
                        lRowStart = lRow * m_iStride;
                        for (int lXChar = 0; lXChar < m_iWidth; lXChar++)
                        {
                            byte lCharData = m_oData[lRowStart + lXChar];
                            // Each byte is a palette index. An index at or beyond the palette
                            // length throws.
                            int lColor = m_oPaletteEntries[lCharData];

                            if (!pProcessor(lXChar, lRow, lColor))
                            {
                                return;
                            }
                        }
                    }
                    break;

                case PDFGraphicsTypes.PDFPixelFormat.Format24bppRgb:
                    for (int lRow = 0; lRow < m_iHeight; lRow++)
                    {
                        lRowStart = lRow * m_iStride;
                        for (int lXChar = 0; lXChar < m_iWidth; lXChar++)
                        {
                            byte lRed = m_oData[lRowStart + lXChar * 3 + 0];
                            byte lGreen = m_oData[lRowStart + lXChar * 3 + 1];
                            byte lBlue = m_oData[lRowStart + lXChar * 3 + 2];

                            // Byte 0 goes to bits 0–7, byte 1 to bits 8–15 and byte 2 to bits
                            // 16–23, with alpha forced to 0xFF. This matches the palette's ARGB
                            // layout. For example, bytes 10, 20, 30 give 0xFF1E140A.
                            int lColor = unchecked((int)0xFF000000) | lBlue << 16 | lGreen << 8 | lRed;

                            if (!pProcessor(lXChar, lRow, lColor))
                            {
                                return;
                            }
                        }
                    }
                    break;

                case PDFGraphicsTypes.PDFPixelFormat.Format32bppArgb:
                    for (int lRow = 0; lRow < m_iHeight; lRow++)
                    {
                        lRowStart = lRow * m_iStride;
                        for (int lXChar = 0; lXChar < m_iWidth; lXChar++)
                        {
                            byte lRed = m_oData[lRowStart + lXChar * 4 + 0];
                            byte lGreen = m_oData[lRowStart + lXChar * 4 + 1];
                            byte lBlue = m_oData[lRowStart + lXChar * 4 + 2];
                            byte lAlpha = m_oData[lRowStart + lXChar * 4 + 3];

                            // Same packing, with the fourth byte as the top byte, so a fully
                            // transparent pixel yields a value whose top byte is zero.
                            int lColor = lAlpha << 24 | lBlue << 16 | lGreen << 8 | lRed;

                            if (!pProcessor(lXChar, lRow, lColor))
                            {
                                return;
                            }
                        }
                    }
                    break;

            }
        }

        /// <summary>
        /// Computes if the color is close to white, or will look white to most users.
        /// </summary>
        /// <param name="pColor">The ARGB color</param>
        /// <returns></returns>
        private bool IsCloseToWhite(int pColor)
        {
            // First grab blue, since we'll need it no matter what.
            int lChannelValue = (pColor & 0xFF);
            // Tests bits 0–7, 8–15 and 16–23 in turn and returns false at the first one at or
            // below 230. The alpha byte is never looked at. So 0xFFE7E7E7 (231 in each channel)
            // passes, and 0xFFFFFFE6 fails on the first test.
            if (lChannelValue <= WHITE_CUTOFF)
            {
                return false;
            }

            // If the blue was high enough, advance to the next pixel then grad green.
            lChannelValue = ((pColor >> 8) & 0xFF);
            if (lChannelValue <= WHITE_CUTOFF)
            {
                return false;
            }

            // If the green was high enough, advance to the next pixel then grad red.
            lChannelValue = ((pColor >> 8 >> 8) & 0xFF);
            if (lChannelValue <= WHITE_CUTOFF)
            {
                return false;
            }

            // If the red and blue were high enough, 
            return true;
        }

        /// <summary>
        /// Builds one row of this bitmap in another format without changing the bitmap. The output
        /// goes into pRowData when given, or into a new buffer of the target stride. A row index at
        /// or past the height returns pRowData as passed, which may be null. For 8bpp or 32bpp
        /// sources, asking for 1bpp returns null.
        /// </summary>
        public byte[] ConvertPixelFormatRow(byte[] pRowData, PDFGraphicsTypes.PDFPixelFormat pPDFPixelFormat, int pRowIndex)
        {
            if (pRowIndex >= m_iHeight)
            {
                //Bail, something is weird
                return pRowData;
            }
            byte[] lRow = pRowData;
            if (lRow == null)
            {
                // A supplied buffer must be at least as long as the bytes the chosen branch
                // writes. Some branches write the full source stride. A reused buffer is not
                // cleared first.
                lRow = new byte[PDFBitmap.StrideSize(m_iWidth, pPDFPixelFormat)];
            }

            int lNewRowIndex = 0;
            // Byte offset of the requested row inside m_oData.
            int lNewPixelIndex = m_iStride * pRowIndex;
            switch (m_ePDFPixelFormat)
            {
                #region 1 Bit Indexed Images
                case PDFGraphicsTypes.PDFPixelFormat.Format1bppIndexed:
                    {
                        // End of the row's meaningful bytes: width/8 rounded up, ignoring padding.
                        // For example, width 13 spans 2 bytes.
                        int lDataEnd = lNewPixelIndex + (m_iWidth >> 3) + ((m_iWidth & 0x7) > 0 ? 1 : 0);
                        // Pixel countdown shared across bytes, so the padding bits of the last
                        // byte produce no output.
                        int lWidthCopy = m_iWidth;

                        switch (pPDFPixelFormat)
                        {
                            case PDFGraphicsTypes.PDFPixelFormat.Format1bppIndexed:
                                {
                                    // Copies the whole padded source stride, so the target buffer
                                    // needs m_iStride bytes.
                                    for (lNewRowIndex = 0; lNewRowIndex < m_iStride; lNewRowIndex++)
                                    {
                                        lRow[lNewRowIndex] = m_oData[lNewPixelIndex++];
                                    }
                                    return lRow;
                                }
                            case PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed:
                                {
                                    for (int i = lNewPixelIndex; i < lDataEnd; i++)
                                    {
                                        byte lValue = m_oData[i];
                                        for (int LitBit = 0; lWidthCopy > 0 && LitBit < 8; LitBit++, lWidthCopy--)
                                        {
                                            // Emits the raw palette index, 0 or 1, per pixel
                                            // rather than a colour. The 1bpp palette is needed to
                                            // read these values.
                                            lRow[lNewRowIndex++] = (byte)(((lValue & 0x80) != 0) ? 1 : 0);
                                            lValue <<= 1;
                                        }
                                    }
                                    return lRow;
                                }
                            case PDFGraphicsTypes.PDFPixelFormat.Format24bppRgb:
                                {
                                    // Each palette int is split into its three low bytes, least
                                    // significant first. That is the order the 24bpp branches
                                    // store pixels in.
                                    int lOldRenderingValueOff = m_oPaletteEntries[0];
                                    int lOldRenderingValueOn = m_oPaletteEntries[1];
                                    byte lRed1 = (byte)((lOldRenderingValueOff));
                                    byte lGreen1 = (byte)((lOldRenderingValueOff) >> 8);
                                    byte lBlue1 = (byte)((lOldRenderingValueOff) >> 16);
                                    byte lRed2 = (byte)((lOldRenderingValueOn));
                                    byte lGreen2 = (byte)((lOldRenderingValueOn) >> 8);
                                    byte lBlue2 = (byte)((lOldRenderingValueOn) >> 16);

                                    for (int i = lNewPixelIndex; i < lDataEnd; i++)
                                    {
                                        byte lValue = m_oData[i];
                                        for (int LitBit = 0; lWidthCopy > 0 && LitBit < 8; LitBit++, lWidthCopy--)
                                        {
                                            if ((lValue & 0x80) == 0)
                                            {
                                                lRow[lNewRowIndex++] = lRed1;
                                                lRow[lNewRowIndex++] = lGreen1;
                                                lRow[lNewRowIndex++] = lBlue1;
                                            }
                                            else
                                            {
                                                lRow[lNewRowIndex++] = lRed2;
                                                lRow[lNewRowIndex++] = lGreen2;
                                                lRow[lNewRowIndex++] = lBlue2;
                                            }

                                            lValue <<= 1;
                                        }
                                    }
                                    return lRow;
                                }
                            case PDFGraphicsTypes.PDFPixelFormat.Format32bppArgb:
                                {
                                    // Both entries are split into four bytes, least significant
                                    // first, and written in that order. Each output pixel
                                    // therefore holds its palette int's bytes from low to high.
                                    int lOldRenderingValue = m_oPaletteEntries[0];
                                    int lOldRenderingValue2 = m_oPaletteEntries[1];
                                    byte lOldBlue = (byte)(lOldRenderingValue);
                                    // The compound shifts change the local itself, so the
                                    // successive casts take bits 8–15, then 16–23, then 24–31.
                                    byte lByte1 = (byte)(lOldRenderingValue >>= 8);
                                    byte lByte2 = (byte)(lOldRenderingValue >>= 8);
                                    byte lByte3 = (byte)(lOldRenderingValue >> 8);

                                    byte lNewRed2 = (byte)lOldRenderingValue2;
                                    byte lNewGreen2 = (byte)(lOldRenderingValue2 >>= 8);
                                    byte lNewBlue2 = (byte)(lOldRenderingValue2 >>= 8);
                                    byte lNewAlpha2 = (byte)(lOldRenderingValue2 >> 8);

                                    for (int i = lNewPixelIndex; i < lDataEnd; i++)
                                    {
                                        byte lValue = m_oData[i];
                                        for (int LitBit = 0; lWidthCopy > 0 && LitBit < 8; LitBit++, lWidthCopy--)
                                        {
                                            if ((lValue & 0x80) == 0)
                                            {
                                                lRow[lNewRowIndex++] = lOldBlue;
                                                lRow[lNewRowIndex++] = lByte1;
                                                lRow[lNewRowIndex++] = lByte2;
                                                lRow[lNewRowIndex++] = lByte3;
                                            }
                                            else
                                            {
                                                lRow[lNewRowIndex++] = lNewRed2;
                                                lRow[lNewRowIndex++] = lNewGreen2;
                                                lRow[lNewRowIndex++] = lNewBlue2;
                                                lRow[lNewRowIndex++] = lNewAlpha2;
                                            }

                                            lValue <<= 1;
                                        }
                                    }
                                    return lRow;
                                }
                        }
                        // Reached for a target format outside the four. The row buffer is returned
                        // untouched at the end.
                        break;
                    }
                #endregion
                #region 8 Bit Indexed Images
                case PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed:
                    {
                        // One byte per pixel, so the row's data ends width bytes after its start.
                        int lDataEnd = lNewPixelIndex + m_iWidth;

                        switch (pPDFPixelFormat)
                        {
                            case PDFGraphicsTypes.PDFPixelFormat.Format1bppIndexed:
                                {
                                    // There is no per-row reduction from 8bpp to one bit. The
                                    // caller receives null and must handle it.
                                    return null;
                                }
                            case PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed:
                                {
                                    for (lNewRowIndex = 0; lNewRowIndex < m_iWidth; lNewRowIndex++)
                                    {
                                        lRow[lNewRowIndex] = m_oData[lNewPixelIndex++];
                                    }
                                    return lRow;
                                }
                            case PDFGraphicsTypes.PDFPixelFormat.Format24bppRgb:
                                {
                                    for (int i = lNewPixelIndex; i < lDataEnd; i++)
                                    {
                                        // Looks up the palette entry for the index and writes its
                                        // low three bytes, least significant first, dropping
                                        // alpha.
                                        int lOldRenderingValue = m_oPaletteEntries[m_oData[i]];
                                        lRow[lNewRowIndex++] = (byte)lOldRenderingValue;
                                        lRow[lNewRowIndex++] = (byte)(lOldRenderingValue >> 8);
                                        lRow[lNewRowIndex++] = (byte)(lOldRenderingValue >> 16);
                                    }
                                    // These cases break out instead of returning. They reach the
                                    // final return with the filled buffer.
                                    break;
                                }
                            case PDFGraphicsTypes.PDFPixelFormat.Format32bppArgb:
                                {
                                    for (int i = lNewPixelIndex; i < lDataEnd; i++)
                                    {
                                        int lOldRenderingValue = m_oPaletteEntries[m_oData[i]];
                                        lRow[lNewRowIndex++] = (byte)lOldRenderingValue;
                                        lRow[lNewRowIndex++] = (byte)(lOldRenderingValue >> 8);
                                        lRow[lNewRowIndex++] = (byte)(lOldRenderingValue >> 16);
                                        // The fourth byte written is the entry's alpha, so
                                        // transparent palette entries stay transparent in the row.
                                        lRow[lNewRowIndex++] = (byte)(lOldRenderingValue >> 24);
                                    }
                                    break;
                                }
                        }
                        break;
                    }
                #endregion
                #region 24 Bit Indexed Images
                case PDFGraphicsTypes.PDFPixelFormat.Format24bppRgb:
                    {
                        int lDataEnd = lNewPixelIndex + (m_iWidth * 3);

                        switch (pPDFPixelFormat)
                        {
                            case PDFGraphicsTypes.PDFPixelFormat.Format1bppIndexed:
                                {
                                    // Builds each output byte one pixel at a time. A pixel whose
                                    // three bytes are all above 230 adds a 1 bit and any other
                                    // pixel adds a 0, so white maps to index 1 of the default
                                    // black/white palette.
                                    byte lNextBit = 0;
                                    int i = lNewPixelIndex;
                                    while (i < lDataEnd)
                                    {
                                        byte lRed = m_oData[i++];
                                        byte lGreen = m_oData[i++];
                                        byte lBlue = m_oData[i++];

                                        if (lRed > WHITE_CUTOFF && lBlue > WHITE_CUTOFF && lGreen > WHITE_CUTOFF)
                                        {
                                            lNextBit++;
                                        }

                                        // i has already moved past the pixel, so (i − start)/3
                                        // counts the pixels done. Every eighth pixel stores the
                                        // byte unshifted, which leaves the group's first pixel in
                                        // bit 7. For example, a white pixel followed by seven dark
                                        // ones stores 0x80.
                                        if (i > lNewPixelIndex && (((i - lNewPixelIndex) / 3) % 8) == 0)
                                        {
                                            lRow[lNewRowIndex++] = lNextBit;
                                            lNextBit = 0;
                                        }
                                        else
                                        {
                                            lNextBit <<= 1;
                                        }
                                    }
                                    // Left-aligns a partial last byte. With 13 pixels, 5 are
                                    // pending after the last store and already sit in bits 5 to 1.
                                    // A further shift by 7 − 5 = 2 moves the first one to bit 7.
                                    if ((((i - lNewPixelIndex) / 3) % 8) != 0)
                                    {
                                        lNextBit <<= 7 - (((i - lNewPixelIndex) / 3) % 8);
                                        lRow[lNewRowIndex] = lNextBit;
                                    }

                                    return lRow;
                                }
                            case PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed:
                                {
                                    int i = lNewPixelIndex;
                                    while (i < lDataEnd)
                                    {
                                        // Weights 0.11, 0.59 and 0.3 apply to bytes 0, 1 and 2 of
                                        // each pixel. C# evaluates operands left to right, so the
                                        // three i++ read consecutive bytes. Bytes 0, 0, 255 give
                                        // 76.5, which truncates to 76.
                                        lRow[lNewRowIndex++] = (byte)(0.11f * m_oData[i++] + 0.59f * m_oData[i++] + 0.3f * m_oData[i++]);
                                    }
                                    return lRow;
                                }
                            case PDFGraphicsTypes.PDFPixelFormat.Format24bppRgb:
                                {
                                    // Copies the full padded stride, so pRowData must be at least
                                    // m_iStride long.
                                    Buffer.BlockCopy(m_oData, lNewPixelIndex, lRow, 0, m_iStride);
                                    return lRow;
                                }
                            case PDFGraphicsTypes.PDFPixelFormat.Format32bppArgb:
                                {
                                    int i = lNewPixelIndex;
                                    while (i < lDataEnd)
                                    {
                                        lRow[lNewRowIndex++] = m_oData[i++];
                                        lRow[lNewRowIndex++] = m_oData[i++];
                                        lRow[lNewRowIndex++] = m_oData[i++];
                                        // The three colour bytes keep their order, and an opaque
                                        // alpha byte follows them.
                                        lRow[lNewRowIndex++] = 0xff;
                                    }
                                    return lRow;
                                }
                        }
                        break;
                    }
                #endregion
                #region 32 Bit Indexed Images
                case PDFGraphicsTypes.PDFPixelFormat.Format32bppArgb:
                    {
                        int lDataEnd = lNewPixelIndex + (m_iWidth << 2);

                        switch (pPDFPixelFormat)
                        {
                            case PDFGraphicsTypes.PDFPixelFormat.Format1bppIndexed:
                                {
                                    return null;
                                }
                            case PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed:
                                {
                                    // The header's i++ plus the three i++ in the body advance four
                                    // bytes per pixel, skipping the alpha byte. The grey value
                                    // uses the same weights on bytes 0–2.
                                    for (int i = lNewPixelIndex; i < lDataEnd; i++)
                                    {
                                        lRow[lNewRowIndex++] = (byte)(0.11f * m_oData[i++] + 0.59f * m_oData[i++] + 0.3f * m_oData[i++]);
                                    }
                                    return lRow;
                                }
                            case PDFGraphicsTypes.PDFPixelFormat.Format24bppRgb:
                                {
                                    // Same four-byte stepping. Three bytes are copied per pixel
                                    // and alpha is dropped.
                                    for (int i = lNewPixelIndex; i < lDataEnd; i++)
                                    {
                                        lRow[lNewRowIndex++] = m_oData[i++];
                                        lRow[lNewRowIndex++] = m_oData[i++];
                                        lRow[lNewRowIndex++] = m_oData[i++];
                                    }
                                    return lRow;
                                }
                            case PDFGraphicsTypes.PDFPixelFormat.Format32bppArgb:
                                {
                                    // Copies the whole padded stride, which for 32bpp is exactly
                                    // width × 4.
                                    for (lNewRowIndex = 0; lNewRowIndex < m_iStride; lNewRowIndex++)
                                    {
                                        lRow[lNewRowIndex] = m_oData[lNewPixelIndex++];
                                    }
                                    return lRow;
                                }
                        }
                        break;
                    }
                    #endregion
            }
            // Reached for a source format outside the four or an unmatched target. The buffer
            // comes back as passed or freshly allocated.
            return lRow;
        }

        /// <summary>
        /// Rewrites the whole bitmap into another format and returns true when it did. Each branch
        /// saves the old array and stride (and the palette when needed), calls SetSize, then fills
        /// the new buffer from the saved copy, scanning rows from the bottom up. 1bpp to 8bpp
        /// returns false and leaves the bitmap as it was. Any other unhandled pair throws
        /// ArgumentException. The mask flag is never changed here.
        /// </summary>
        public bool ConvertPixelFormat(PDFGraphicsTypes.PDFPixelFormat pPDFPixelFormat)
        {
            //Nothing to do here
            if (pPDFPixelFormat == m_ePDFPixelFormat) { return true; }

            switch (pPDFPixelFormat)
            {
                #region Convert To 1 Bit Format
                case PDFGraphicsTypes.PDFPixelFormat.Format1bppIndexed:
                    {
                        switch (m_ePDFPixelFormat)
                        {
                            case PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed:
                                {
                                    //Save the old Data
                                    var lOldData = m_oData;
                                    // The old stride is kept because row offsets into the saved
                                    // data differ from the new 1bpp stride.
                                    var lOldStride = m_iStride;
                                    var lOldPaletteEntries = m_oPaletteEntries;
                                    //Set the Size
                                    SetSize(m_iWidth, m_iHeight, pPDFPixelFormat, true);
                                    //Use the data!
                                    byte lNextBit = 0;
                                    // Declared outside the loop so the tail check after each row
                                    // can read how many columns were packed.
                                    int x = 0;
                                    for (int lScanLineY = m_iHeight - 1; lScanLineY >= 0; lScanLineY--)
                                    {
                                        int lOldStartOfRowIndex = lScanLineY * lOldStride;
                                        int lStartOfRowIndex = lScanLineY * m_iStride;
                                        // Walks the old 8bpp padded stride byte by byte, so
                                        // padding bytes at the row end are also tested and packed.
                                        // With width 5 and stride 8, x runs 0 to 7, writes one
                                        // full byte and ends at 8.
                                        for (x = 0; x < lOldStride; x++)
                                        {
                                            // The palette colour, not the index, decides the bit:
                                            // near-white gives 1, which the fresh black/white
                                            // palette maps to white.
                                            if (IsCloseToWhite(lOldPaletteEntries[lOldData[x + lOldStartOfRowIndex]]))
                                            {
                                                lNextBit++;
                                            }

                                            // x % 8 == 7 stores after the eighth pixel of each
                                            // group, so the group's first pixel ends in bit 7.
                                            if (x % 8 == 7)
                                            {
                                                m_oData[lStartOfRowIndex++] = lNextBit;
                                                lNextBit = 0;
                                            }
                                            else
                                            {
                                                lNextBit <<= 1;
                                            }
                                        }
                                        // Left-aligns a partial final byte. With x = 10, the two
                                        // pending pixels sit in bits 2 and 1, and a shift by 5
                                        // moves them to bits 7 and 6.
                                        if (x % 8 != 0)
                                        {
                                            lNextBit <<= 7 - (x % 8);
                                            m_oData[lStartOfRowIndex] = lNextBit;
                                        }
                                    }

                                    return true;
                                }
                            case PDFGraphicsTypes.PDFPixelFormat.Format24bppRgb:
                                {
                                    var lOldData = m_oData;
                                    var lOldStride = m_iStride;
                                    //Set the Size
                                    SetSize(m_iWidth, m_iHeight, pPDFPixelFormat, true);
                                    byte lNextBit = 0;
                                    int x = 0;
                                    int xOffset = 0;
                                    for (int lScanLineY = m_iHeight - 1; lScanLineY >= 0; lScanLineY--)
                                    {
                                        int lOldStartOfRowIndex = lScanLineY * lOldStride;
                                        int lStartOfRowIndex = lScanLineY * m_iStride;
                                        xOffset = 0;
                                        // Unlike the 8bpp branch, this loop runs over real pixels
                                        // only, so stride padding is never packed.
                                        for (x = 0; x < m_iWidth; x++)
                                        {
                                            //Calc the Offset based on the width
                                            xOffset = x * 3 + lOldStartOfRowIndex;
                                            // Tests byte 0 first. Only when it exceeds 230 are
                                            // bytes 1 and 2 read, and all three must exceed 230 to
                                            // add a 1 bit.
                                            if (lOldData[(xOffset++)] > WHITE_CUTOFF)
                                            {
                                                if (lOldData[(xOffset++)] > WHITE_CUTOFF
                                                && lOldData[(xOffset)] > WHITE_CUTOFF)
                                                {
                                                    lNextBit++;
                                                }
                                            }
                                            //Write
                                            if (x % 8 == 7)
                                            {
                                                m_oData[lStartOfRowIndex++] = lNextBit;
                                                lNextBit = 0;
                                            }
                                            else
                                            {
                                                lNextBit <<= 1;
                                            }
                                        }
                                        if (x % 8 != 0)
                                        {
                                            lNextBit <<= 7 - (x % 8);
                                            m_oData[lStartOfRowIndex] = lNextBit;
                                        }

                                    }

                                    return true;
                                }
                            case PDFGraphicsTypes.PDFPixelFormat.Format32bppArgb:
                                {
                                    var lOldData = m_oData;
                                    var lOldStride = m_iStride;
                                    //Set the Size
                                    SetSize(m_iWidth, m_iHeight, pPDFPixelFormat, true);

                                    byte lNextBit = 0;
                                    int x = 0;
                                    int xOffset = 0;
                                    // Same packing as the 24bpp branch with four-byte pixels. The
                                    // alpha byte is not consulted, so a transparent near-white
                                    // pixel still becomes white.
                                    for (int lScanLine = m_iHeight - 1; lScanLine >= 0; lScanLine--)
                                    {
                                        int lOldStartOfRowIndex = lScanLine * lOldStride;
                                        int lStartOfRowIndex = lScanLine * m_iStride;
                                        xOffset = 0;
                                        for (x = 0; x < m_iWidth; x++)
                                        {
                                            //Calc the Offset based on the width
                                            xOffset = x * 4 + lOldStartOfRowIndex;

                                            //Write
                                            if (lOldData[xOffset++] > WHITE_CUTOFF)
                                            {
                                                if (lOldData[xOffset++] > WHITE_CUTOFF
                                                    && lOldData[xOffset] > WHITE_CUTOFF)
                                                {
                                                    lNextBit++;
                                                }
                                            }
                                            if (x % 8 == 7)
                                            {
                                                m_oData[lStartOfRowIndex++] = lNextBit;
                                                lNextBit = 0;
                                            }
                                            else
                                            {
                                                lNextBit <<= 1;
                                            }
                                        }
                                        if (x % 8 != 0)
                                        {
                                            lNextBit <<= 7 - (x % 8);
                                            m_oData[lStartOfRowIndex] = lNextBit;
                                        }

                                    }
                                    return true;
                                }
                        }
                        break;
                    }
                #endregion
                #region Convert To 8 Bit Format
                case PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed:
                    {
                        switch (m_ePDFPixelFormat)
                        {
                            case PDFGraphicsTypes.PDFPixelFormat.Format1bppIndexed:
                                {
                                    // There is no path from 1bpp to 8bpp. The bitmap keeps its
                                    // format, and GetBytes then hands back the 1bpp data.
                                    return false;
                                }
                            case PDFGraphicsTypes.PDFPixelFormat.Format24bppRgb:
                                {
                                    var lOldData = m_oData;
                                    var lOldStride = m_iStride;
                                    //Set the Size
                                    SetSize(m_iWidth, m_iHeight, pPDFPixelFormat, false);
                                    int xOffset = 0;
                                    for (int lScanLine = m_iHeight - 1; lScanLine >= 0; lScanLine--)
                                    {
                                        int lOldStartOfRowIndex = lScanLine * lOldStride;
                                        int lStartOfRowIndex = lScanLine * m_iStride;
                                        xOffset = 0;
                                        for (int x = 0; x < m_iWidth; x++)
                                        {
                                            //Calc the Offset based on the width
                                            xOffset = lOldStartOfRowIndex + x * 3;
                                            // Grey = 0.11·byte0 + 0.59·byte1 + 0.3·byte2,
                                            // truncated. SetSize ran with pNewPalette false, so
                                            // the palette stays null until the call below.
                                            m_oData[lStartOfRowIndex + x] = (byte)(0.11f * lOldData[xOffset++] + 0.59f * lOldData[xOffset++] + 0.3f * lOldData[xOffset]);
                                        }
                                    }
                                    // Installs entry i = grey level i. Without it the 8bpp bitmap
                                    // would have no palette to interpret these bytes.
                                    BuildGreyScalePalette();
                                    return true;
                                }
                            case PDFGraphicsTypes.PDFPixelFormat.Format32bppArgb:
                                {
                                    var lOldData = m_oData;
                                    var lOldStride = m_iStride;
                                    //Set the Size
                                    SetSize(m_iWidth, m_iHeight, pPDFPixelFormat, false);

                                    int xOffset = 0;
                                    for (int lScanLine = m_iHeight - 1; lScanLine >= 0; lScanLine--)
                                    {
                                        int lOldStartOfRowIndex = lScanLine * lOldStride;
                                        int lStartOfRowIndex = lScanLine * m_iStride;
                                        xOffset = 0;
                                        for (int x = 0; x < m_iWidth; x++)
                                        {
                                            //Calc the Offset based on the width.
                                            xOffset = lOldStartOfRowIndex + x * 4;
                                            // Reads through fixed offsets instead of increments.
                                            // The weights are the same and the alpha byte is
                                            // ignored.
                                            m_oData[lStartOfRowIndex + x] = (byte)(0.11f * lOldData[xOffset] + 0.59f * lOldData[xOffset + 1] + 0.3f * lOldData[xOffset + 2]);
                                        }
                                    }

                                    BuildGreyScalePalette();
                                    return true;
                                }
                        }
                        break;
                    }
                #endregion
                #region Convert To 24 Bit Format
                case PDFGraphicsTypes.PDFPixelFormat.Format24bppRgb:
                    {
                        switch (m_ePDFPixelFormat)
                        {
                            case PDFGraphicsTypes.PDFPixelFormat.Format1bppIndexed:
                                {

                                    // Both palette colours are read before SetSize discards the
                                    // palette.
                                    int lOldRenderingValueOff = m_oPaletteEntries[0];
                                    int lOldRenderingValueOn = m_oPaletteEntries[1];
                                    byte lRed1 = (byte)((lOldRenderingValueOff));
                                    byte lGreen1 = (byte)((lOldRenderingValueOff) >> 8);
                                    byte lBlue1 = (byte)((lOldRenderingValueOff) >> 16);
                                    byte lRed2 = (byte)((lOldRenderingValueOn));
                                    byte lGreen2 = (byte)((lOldRenderingValueOn) >> 8);
                                    byte lBlue2 = (byte)((lOldRenderingValueOn) >> 16);

                                    var lOldData = m_oData;
                                    var lOldStride = m_iStride;
                                    //Set the Size
                                    SetSize(m_iWidth, m_iHeight, pPDFPixelFormat, false);

                                    int x = 0;
                                    for (int lScanLine = m_iHeight - 1; lScanLine >= 0; lScanLine--)
                                    {
                                        x = 0;
                                        int lOldStartOfRowIndex = lScanLine * lOldStride;
                                        int lStartOfRowIndex = lScanLine * m_iStride;
                                        // Walks the old padded stride byte by byte while x counts
                                        // real pixels. The inner condition stops at the width, so
                                        // padding bits produce nothing.
                                        for (int xOld = 0; xOld < lOldStride; xOld++)
                                        {
                                            byte value = lOldData[xOld + lOldStartOfRowIndex];

                                            for (int bit = 0; x < m_iWidth && bit < 8; bit++, x++)
                                            {
                                                if ((value & 0x80) == 0)
                                                {
                                                    m_oData[lStartOfRowIndex++] = lRed1;
                                                    m_oData[lStartOfRowIndex++] = lGreen1;
                                                    m_oData[lStartOfRowIndex++] = lBlue1;
                                                }
                                                else
                                                {
                                                    m_oData[lStartOfRowIndex++] = lRed2;
                                                    m_oData[lStartOfRowIndex++] = lGreen2;
                                                    m_oData[lStartOfRowIndex++] = lBlue2;
                                                }
                                                value <<= 1;
                                            }
                                        }
                                    }

                                    return true;
                                }
                            case PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed:
                                {
                                    var lOldPaletteEntries = m_oPaletteEntries;
                                    var lOldData = m_oData;
                                    var lOldStride = m_iStride;

                                    //Set the Size
                                    SetSize(m_iWidth, m_iHeight, pPDFPixelFormat, false);
                                    for (int lScanLine = m_iHeight - 1; lScanLine >= 0; lScanLine--)
                                    {
                                        int lOldStartOfRowIndex = lScanLine * lOldStride;
                                        int lStartOfRowIndex = lScanLine * m_iStride;
                                        for (int x = 0; x < m_iWidth; x++)
                                        {
                                            // Expands each 8bpp index through the saved palette.
                                            // Only the entry's low three bytes are written, so its
                                            // alpha is lost.
                                            int iColor = lOldPaletteEntries[lOldData[x + lOldStartOfRowIndex]];
                                            m_oData[lStartOfRowIndex++] = (byte)iColor;
                                            // iColor >>= 8 shifts the local in place, so each cast
                                            // takes the next higher byte.
                                            m_oData[lStartOfRowIndex++] = (byte)(iColor >>= 8);
                                            m_oData[lStartOfRowIndex++] = (byte)(iColor >>= 8);
                                        }
                                    }

                                    return true;
                                }
                            case PDFGraphicsTypes.PDFPixelFormat.Format32bppArgb:
                                {
                                    var lOldData = m_oData;
                                    var lOldStride = m_iStride;
                                    //Set the Size
                                    SetSize(m_iWidth, m_iHeight, pPDFPixelFormat, false);

                                    int lOldIndex = 0;
                                    for (int lScanLine = m_iHeight - 1; lScanLine >= 0; lScanLine--)
                                    {
                                        int lOldStartOfRowIndex = lScanLine * lOldStride;
                                        int lStartOfRowIndex = lScanLine * m_iStride;
                                        for (int x = 0; x < m_iWidth; x++)
                                        {
                                            // Each four-byte pixel becomes three bytes in the same
                                            // order, with alpha dropped.
                                            lOldIndex = x * 4 + lOldStartOfRowIndex;
                                            m_oData[lStartOfRowIndex++] = lOldData[lOldIndex++]; //Blue
                                            m_oData[lStartOfRowIndex++] = lOldData[lOldIndex++]; //Green
                                            m_oData[lStartOfRowIndex++] = lOldData[lOldIndex];   //Red
                                        }
                                    }

                                    return true;
                                }
                        }
                        break;
                    }
                #endregion
                #region Convert To 32 Bit Format
                case PDFGraphicsTypes.PDFPixelFormat.Format32bppArgb:
                    {
                        switch (m_ePDFPixelFormat)
                        {
                            case PDFGraphicsTypes.PDFPixelFormat.Format1bppIndexed:
                                {
                                    //Do the Old Format Aquisition
                                    int lOldRenderingValue = m_oPaletteEntries[0];
                                    // Both entries are split low byte first. Writing the four
                                    // bytes in that order makes each pixel equal its palette int,
                                    // least significant byte first, with alpha last.
                                    int lOldRenderingValue2 = m_oPaletteEntries[1];
                                    byte lOldBlue = (byte)(lOldRenderingValue);
                                    byte lByte1 = (byte)(lOldRenderingValue >>= 8);
                                    byte lByte2 = (byte)(lOldRenderingValue >>= 8);
                                    byte lByte3 = (byte)(lOldRenderingValue >>= 8);

                                    byte lNewBlue2 = (byte)(lOldRenderingValue2);
                                    byte lNewGreen2 = (byte)(lOldRenderingValue2 >>= 8);
                                    byte lNewRed2 = (byte)(lOldRenderingValue2 >>= 8);
                                    byte lNewAplha2 = (byte)(lOldRenderingValue2 >>= 8);

                                    //Store these in memory temporarily
                                    var lOldData = m_oData;
                                    var lOldStride = m_iStride;

                                    //Then set the values as usual.
                                    SetSize(m_iWidth, m_iHeight, pPDFPixelFormat, false);

                                    int lOldDataOffset = 0;

                                    int x = 0;
                                    for (int lScanLine = m_iHeight - 1; lScanLine >= 0; lScanLine--)
                                    {
                                        x = 0;
                                        int lOldStartOfRowIndex = lScanLine * lOldStride;
                                        int lStartOfRowIndex = lScanLine * m_iStride;
                                        lOldDataOffset = 0;
                                        // Same padded-stride walk as the 24-bit expansion, writing
                                        // four bytes per pixel.
                                        for (int xOld = 0; xOld < lOldStride; xOld++)
                                        {
                                            lOldDataOffset = xOld + lOldStartOfRowIndex;
                                            byte value = lOldData[lOldDataOffset];
                                            for (int bit = 0; x < m_iWidth && bit < 8; bit++, x++)
                                            {
                                                if ((value & 0x80) == 0)
                                                {
                                                    m_oData[lStartOfRowIndex++] = lOldBlue;
                                                    m_oData[lStartOfRowIndex++] = lByte1;
                                                    m_oData[lStartOfRowIndex++] = lByte2;
                                                    m_oData[lStartOfRowIndex++] = lByte3;
                                                }
                                                else
                                                {
                                                    m_oData[lStartOfRowIndex++] = lNewBlue2;
                                                    m_oData[lStartOfRowIndex++] = lNewGreen2;
                                                    m_oData[lStartOfRowIndex++] = lNewRed2;
                                                    m_oData[lStartOfRowIndex++] = lNewAplha2;
                                                }
                                                value <<= 1;
                                            }
                                        }
                                    }

                                    return true;
                                }
                            case PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed:
                                {
                                    //Store these in memory temporarily
                                    var lOldPaletteEntries = m_oPaletteEntries;
                                    var lOldData = m_oData;
                                    var lOldStride = m_iStride;

                                    //Then set the values as usual.
                                    SetSize(m_iWidth, m_iHeight, pPDFPixelFormat, false);

                                    for (int lScanLine = m_iHeight - 1; lScanLine >= 0; lScanLine--)
                                    {
                                        int lOldStartOfRowIndex = lScanLine * lOldStride;
                                        int lStartOfRowIndex = lScanLine * m_iStride;

                                        for (int x = 0; x < m_iWidth; x++)
                                        {
                                            // The palette entry's alpha is kept. Entries that
                                            // ApplyMaskColors made transparent therefore stay
                                            // transparent in the 32bpp result.
                                            int iColor = lOldPaletteEntries[lOldData[x + lOldStartOfRowIndex]];
                                            m_oData[lStartOfRowIndex++] = (byte)iColor;
                                            m_oData[lStartOfRowIndex++] = (byte)(iColor >>= 8);
                                            m_oData[lStartOfRowIndex++] = (byte)(iColor >>= 8);
                                            m_oData[lStartOfRowIndex++] = (byte)(iColor >>= 8);
                                        }
                                    }

                                    return true;
                                }
                            case PDFGraphicsTypes.PDFPixelFormat.Format24bppRgb:
                                {
                                    var lOldData = m_oData;
                                    var lOldStride = m_iStride;
                                    //Set the Size
                                    SetSize(m_iWidth, m_iHeight, pPDFPixelFormat, false);

                                    int lOldIndex = 0;
                                    for (int lScanLine = m_iHeight - 1; lScanLine >= 0; lScanLine--)
                                    {
                                        int lOldStartOfRowIndex = lScanLine * lOldStride;
                                        int lStartOfRowIndex = lScanLine * m_iStride;
                                        for (int x = 0; x < m_iWidth; x++)
                                        {
                                            lOldIndex = x * 3 + lOldStartOfRowIndex;
                                            m_oData[lStartOfRowIndex++] = lOldData[lOldIndex++];  //Blue
                                            m_oData[lStartOfRowIndex++] = lOldData[lOldIndex++];  //Green
                                            m_oData[lStartOfRowIndex++] = lOldData[lOldIndex];    //Red
                                            // Every converted pixel becomes opaque. The mask flag
                                            // is left as it was.
                                            m_oData[lStartOfRowIndex++] = 0xFF;  //Alpha
                                        }
                                    }

                                    return true;
                                }
                        }
                        break;
                    }
                    #endregion
            }

            // Reached when the target is none of the four formats, or the source format has no
            // branch for it.
            throw new ArgumentException("DrawImageTiny cannot lock bits on PixelFormat: " + pPDFPixelFormat.ToString());
        }

        public bool ConvertToGrayscale()
        {
            // An 8bpp bitmap whose palette already passes IsGrayScale is left untouched and
            // reported as done.
            if (this.IsGrayScale())
            {
                return true;
            }

            // The old array, palette and stride are captured before SetSize replaces them, so the
            // loops below read the old pixels while writing the new ones.
            var lData = m_oData;
            var lPaletteEntries = m_oPaletteEntries;
            var lStride = m_iStride;
            int lLocation = 0;

            switch (m_ePDFPixelFormat)
            {
                case PDFGraphicsTypes.PDFPixelFormat.Format1bppIndexed:
                    {
                        return false;
                    }
                case PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed:
                    {
                        // The format is the same, but SetSize still allocates a new zeroed buffer
                        // and drops the palette. This is why lPaletteEntries was saved.
                        SetSize(m_iWidth, m_iHeight, PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed, false);

                        for (int y = m_iHeight - 1; y >= 0; y--)
                        {
                            int lOldStep = y * lStride;
                            int lNewStep = y * m_iStride;
                            lLocation = 0;
                            for (; lLocation < m_iWidth; lLocation++)
                            {
                                // The grey level comes from the entry's colour, not the index. For
                                // example, entry 0xFF0000FF gives 0.11·255 = 28.05, stored as 28.
                                int lColor = lPaletteEntries[lData[lOldStep + lLocation]];
                                byte lRed = (byte)(lColor >> 16);
                                byte lGreen = (byte)(lColor >> 8);
                                byte lBlue = (byte)lColor;

                                // Here bits 16–23 of the entry take weight 0.3 and bits 0–7
                                // weight 0.11.
                                m_oData[lNewStep + lLocation] = (byte)(0.3f * lRed + 0.59f * lGreen + 0.11f * lBlue);
                            }
                        }

                        // Replaces whatever palette existed so index i shows grey level i,
                        // matching the bytes just written.
                        BuildGreyScalePalette();
                        return true;
                    }
                case PDFGraphicsTypes.PDFPixelFormat.Format24bppRgb:
                    {
                        // Output is 8bpp, so the new stride is the padded width while lStride
                        // keeps the old three-byte stride.
                        SetSize(m_iWidth, m_iHeight, PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed, false);
                        int lOldIndex = 0;

                        for (int y = m_iHeight - 1; y >= 0; y--)
                        {
                            int lOldStep = y * lStride;
                            int lNewStep = y * m_iStride;
                            lLocation = 0;
                            for (; lLocation < m_iWidth; lLocation++)
                            {
                                lOldIndex = lOldStep + lLocation * 3;

                                m_oData[lNewStep + lLocation] = (byte)(0.11f * lData[lOldIndex++] + 0.59f * lData[lOldIndex++] + 0.3f * lData[lOldIndex]);
                            }
                        }

                        BuildGreyScalePalette();
                        return true;
                    }
                case PDFGraphicsTypes.PDFPixelFormat.Format32bppArgb:
                    {
                        // Four-byte pixels are read with the same weights on bytes 0–2. Alpha is
                        // ignored.
                        SetSize(m_iWidth, m_iHeight, PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed, false);
                        int lOldIndex = 0;

                        for (int y = m_iHeight - 1; y >= 0; y--)
                        {
                            int lOldStep = y * lStride;
                            int lNewStep = y * m_iStride;
                            lLocation = 0;
                            for (; lLocation < m_iWidth; lLocation++)
                            {
                                lOldIndex = lOldStep + lLocation * 4;

                                m_oData[lNewStep + lLocation] = (byte)(0.11f * lData[lOldIndex++] + 0.59f * lData[lOldIndex++] + 0.3f * lData[lOldIndex]);
                            }
                        }

                        BuildGreyScalePalette();
                        return true;
                    }
            }

            // Unknown formats leave the bitmap as it was.
            return false;
        }

        /// <summary>
        /// Like ConvertToGrayscale it reduces the image to 8bpp luminance, but then fills the
        /// palette from pColorInterpolation, so each grey level shows an interpolated colour. A
        /// bitmap that already passes IsGrayScale only has its palette rebuilt.
        /// </summary>
        public bool ConvertToColorScale(ColorInterpolation pColorInterpolation)
        {

            if (this.IsGrayScale())
            {
                Build8BitScalePalette(pColorInterpolation);
                return true;
            }

            var lData = m_oData;
            var lPaletteEntries = m_oPaletteEntries;
            var lStride = m_iStride;
            int lLocation = 0;

            switch (m_ePDFPixelFormat)
            {
                case PDFGraphicsTypes.PDFPixelFormat.Format1bppIndexed:
                    {
                        // The 1bpp bits are kept as they are. Only the two palette entries change.
                        Build1BitScalePalette(pColorInterpolation);
                        return true;
                    }
                case PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed:
                    {
                        // Same re-indexing as the 8bpp case of ConvertToGrayscale. Red is weighted
                        // 0.3, green 0.59 and blue 0.11.
                        SetSize(m_iWidth, m_iHeight, PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed, false);

                        for (int y = m_iHeight - 1; y >= 0; y--)
                        {
                            int lOldStep = y * lStride;
                            int lNewStep = y * m_iStride;
                            lLocation = 0;
                            for (; lLocation < m_iWidth; lLocation++)
                            {
                                int lColor = lPaletteEntries[lData[lOldStep + lLocation]];
                                byte lRed = (byte)(lColor >> 16);
                                byte lGreen = (byte)(lColor >> 8);
                                byte lBlue = (byte)lColor;

                                m_oData[lNewStep + lLocation] = (byte)(0.3f * lRed + 0.59f * lGreen + 0.11f * lBlue);
                            }
                        }

                        Build8BitScalePalette(pColorInterpolation);
                        return true;
                    }
                case PDFGraphicsTypes.PDFPixelFormat.Format24bppRgb:
                    {
                        // The weights and byte order match the 24bpp grey conversions. Only the
                        // palette built afterwards differs.
                        SetSize(m_iWidth, m_iHeight, PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed, false);
                        int lOldIndex = 0;

                        for (int y = m_iHeight - 1; y >= 0; y--)
                        {
                            int lOldStep = y * lStride;
                            int lNewStep = y * m_iStride;
                            lLocation = 0;
                            for (; lLocation < m_iWidth; lLocation++)
                            {
                                lOldIndex = lOldStep + lLocation * 3;

                                m_oData[lNewStep + lLocation] = (byte)(0.11f * lData[lOldIndex++] + 0.59f * lData[lOldIndex++] + 0.3f * lData[lOldIndex]);
                            }
                        }

                        Build8BitScalePalette(pColorInterpolation);
                        return true;
                    }
                case PDFGraphicsTypes.PDFPixelFormat.Format32bppArgb:
                    {
                        SetSize(m_iWidth, m_iHeight, PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed, false);
                        int lOldIndex = 0;

                        for (int y = m_iHeight - 1; y >= 0; y--)
                        {
                            int lOldStep = y * lStride;
                            int lNewStep = y * m_iStride;
                            lLocation = 0;
                            for (; lLocation < m_iWidth; lLocation++)
                            {
                                lOldIndex = lOldStep + lLocation * 4;

                                m_oData[lNewStep + lLocation] = (byte)(0.11f * lData[lOldIndex++] + 0.59f * lData[lOldIndex++] + 0.3f * lData[lOldIndex]);
                            }
                        }

                        Build8BitScalePalette(pColorInterpolation);
                        return true;
                    }
            }

            return false;
        }

        public bool ConvertToMonochrome()
        {
            // The result comes from an ImageErrorDiffusion built on this bitmap.
            var lErrorDiffusion = new ImageErrorDiffusion(this);
            return lErrorDiffusion.ConvertToMonochrome();
        }

        /// <summary>
        /// First tries an exact palette. PaletteEntriesTryBuild converts 24/32bpp data with at most
        /// 255 distinct colours to 8bpp in place. Any bitmap whose palette is already non-null
        /// returns true at once, whatever its format. Error diffusion runs only when more colours
        /// exist.
        /// </summary>
        public bool ConvertTo8BitColor()
        {
            //Locate all the colors in this photo
            if (null != PaletteEntriesTryBuild())
            {
                return true;
            }

            //Do error diffusion.
            var lErrorDiffusion = new ImageErrorDiffusion(this);
            return lErrorDiffusion.ConvertTo8BitColor();
        }

        /// <summary>
        /// For indexed formats only the palette is adjusted, so every pixel using an entry changes
        /// together. For 24/32bpp each pixel is rewritten. Returns false only for an unknown
        /// format.
        /// </summary>
        public Boolean AdjustHueLuminositySaturation(float pHue, float pLuminosity, float pSaturation)
        {

            ColorHLS lColorHLS;
            int lByte = 0;

            switch (m_ePDFPixelFormat)
            {
                case PDFGraphicsTypes.PDFPixelFormat.Format1bppIndexed:
                case PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed:

                    // A null palette on an indexed bitmap is skipped and still reported as
                    // success.
                    if (m_oPaletteEntries != null)
                    {
                        for (int i = 0; i < m_oPaletteEntries.Length; i++)
                        {
                            // Each entry is replaced by the adjusted colour's ARGB value from
                            // BBColor.ToArgb.
                            lColorHLS = new ColorHLS(m_oPaletteEntries[i]);
                            lColorHLS.Adjust(pHue, pLuminosity, pSaturation);

                            m_oPaletteEntries[i] = ((BBColor)lColorHLS).ToArgb();
                        }
                    }

                    return true;

                case PDFGraphicsTypes.PDFPixelFormat.Format24bppRgb:

                    for (int imageY = m_iHeight - 1; imageY >= 0; imageY--) // We read the graphic image from bottom to top...
                    {
                        int iRowOffSet = imageY * m_iStride;

                        for (int imageX = 0; imageX < m_iWidth; imageX++)
                        {
                            int pixelOffset = imageX * 3 + iRowOffSet;

                            // ColorHLS receives byte 2, byte 1 and byte 0 in that order. The
                            // result's low three bytes are then written back low byte first, so
                            // the byte layout is preserved.
                            lColorHLS = new ColorHLS((int)m_oData[pixelOffset + 2], (int)m_oData[pixelOffset + 1], (int)m_oData[pixelOffset]);

                            lColorHLS.Adjust(pHue, pLuminosity, pSaturation);

                            lByte = ((BBColor)lColorHLS).ToArgb();

                            m_oData[pixelOffset] = (byte)(lByte);
                            // The compound shift advances through the result's bytes for the next
                            // two positions.
                            m_oData[pixelOffset + 1] = (byte)(lByte >>= 8);
                            m_oData[pixelOffset + 2] = (byte)(lByte >>= 8);
                        }
                    }

                    return true;

                case PDFGraphicsTypes.PDFPixelFormat.Format32bppArgb: // Lets ignore the alpha channel.

                    for (int imageY = m_iHeight - 1; imageY >= 0; imageY--) // We read the graphic image from bottom to top...
                    {
                        int iRowOffSet = imageY * m_iStride;

                        for (int imageX = 0; imageX < m_iWidth; imageX++)
                        {
                            int pixelOffset = imageX * 4 + iRowOffSet;

                            // Same per-pixel rewrite with four-byte pixels. The alpha byte at
                            // offset 3 is never written.
                            lColorHLS = new ColorHLS((int)m_oData[pixelOffset + 2], (int)m_oData[pixelOffset + 1], (int)m_oData[pixelOffset]);

                            lColorHLS.Adjust(pHue, pLuminosity, pSaturation);

                            lByte = ((BBColor)lColorHLS).ToArgb();

                            m_oData[pixelOffset] = (byte)(lByte);
                            m_oData[pixelOffset + 1] = (byte)(lByte >>= 8);
                            m_oData[pixelOffset + 2] = (byte)(lByte >>= 8);
                        }
                    }

                    return true;
            }

            return false;
        }

        public int GetScanLinePosition(int pLineIndex)
        {
            return m_iStride * pLineIndex;
        }

        public bool Interpolate
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Pins m_oData while the callback runs so the surface can work on its address directly.
        /// The surface is disposed and the pin released when action returns, so neither may be kept
        /// past the callback. Only 32bpp data is accepted.
        /// </summary>
        public void AsRenderSurface(Dependencies.IPDFGraphicsFactory pdfGraphicsFactory, Action<IRenderSurface> action)
        {
            if (m_ePDFPixelFormat != PDFGraphicsTypes.PDFPixelFormat.Format32bppArgb)
            {
                throw new NotSupportedException();
            }

            unsafe
            {
                // fixed stops the garbage collector from moving the array while native code holds
                // the pointer. The pointer is invalid once the block ends.
                fixed (byte* ptr = m_oData)
                {
                    using (var surface = pdfGraphicsFactory.CreateRenderSurface(m_iWidth, m_iHeight, m_iStride, new IntPtr(ptr)))
                    {
                        action(surface);
                    }
                }
            }

        }

        /// <summary>
        /// Pins the array and creates a surface like AsRenderSurface, then wraps a graphics object
        /// around it. Both are disposed in reverse order before the pin ends.
        /// </summary>
        public void AsPDFGraphics(Dependencies.IPDFGraphicsFactory pdfGraphicsFactory, Action<APDFGraphics> action, APDFGraphicsType type = APDFGraphicsType.Normal, float baseScale = 1)
        {
            if (m_ePDFPixelFormat != PDFGraphicsTypes.PDFPixelFormat.Format32bppArgb)
            {
                throw new NotSupportedException();
            }

            unsafe
            {
                fixed (byte* ptr = m_oData)
                {
                    using (var surface = pdfGraphicsFactory.CreateRenderSurface(m_iWidth, m_iHeight, m_iStride, new IntPtr(ptr)))
                    {
                        // Drawing through this graphics writes straight into m_oData, since the
                        // surface points at the pinned array.
                        using (var graphics = APDFGraphics.FromImage(surface, type, baseScale))
                        {
                            action(graphics);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Unlike the two methods above, the caller supplies the pointer. The caller must keep
        /// m_oData pinned for as long as the returned surface is used.
        /// </summary>
        public IRenderSurface GetRenderSurface(Dependencies.IPDFGraphicsFactory pdfGraphicsFactory, IntPtr pFixedDataPtr)
        {
            if (m_ePDFPixelFormat != PDFGraphicsTypes.PDFPixelFormat.Format32bppArgb)
            {
                throw new NotSupportedException();
            }
            return pdfGraphicsFactory.CreateRenderSurface(m_iWidth, m_iHeight, m_iStride, pFixedDataPtr);
        }

        internal void ResetAliasPalette()
        {
        }

        #endregion

        #region ImageMask

        public Boolean IsImageMaskColor
        {
            get
            {
                return m_eTransparencyFlags == MaskType.ColorMask;
            }
        }

        /// <summary>
        /// Copies the alpha byte of every 32bpp pixel into a new 8bpp bitmap with a linear grey
        /// palette, so alpha 255 shows as white. Returns null for other formats or when the flag is
        /// None.
        /// </summary>
        public PDFBitmap GetSMask()
        {
            if (m_ePDFPixelFormat != PDFGraphicsTypes.PDFPixelFormat.Format32bppArgb) { return null; } // We're looking for alpha.
            if (m_eTransparencyFlags == MaskType.None) { return null; } // We don't have any alpha at all?! Fail, that doesn't seem right...

            // We'll need a cool new byte array...
            PDFBitmap lMaskBitmap = new PDFBitmap(m_iWidth, m_iHeight, PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed);
            // The new bitmap's constructor gave it 256 zero entries. This call replaces them so
            // index i shows grey level i.
            lMaskBitmap.BuildGreyScalePalette(); // Build the new shades of grey

            byte[] tDataNew = lMaskBitmap.m_oData;
            Int32 tStrideNew = lMaskBitmap.Stride;

            for (int lY = m_iHeight - 1; lY >= 0; lY--) // y-values first
            {
                int lLocationNew = lY * tStrideNew;
                // Offset 3 inside each four-byte pixel is the byte ProcessPixels packs into the
                // top (alpha) bits.
                int lLocationOld = lY * m_iStride + 3; // Start searching at 3, since we're searching for alpha.
                // A 32bpp stride is exactly width × 4, so stepping by four visits each pixel once.
                // For width 5, i takes the values 0, 4, 8, 12, 16.
                for (int i = 0; i < m_iStride; i += 4) // We only want the alpha
                {
                    tDataNew[lLocationNew++] = m_oData[i + lLocationOld];
                }
            }

            return lMaskBitmap; // Now we have a beautiful shiny grey mask...
        }

        /// <summary>
        /// Combines this image's colour with a soft mask into a new 32bpp bitmap as large as the
        /// larger of the two in each dimension. Both inputs are read as 24bpp rows through
        /// BitmapRow. Each output pixel takes its alpha from the mask row's byte at the sampled
        /// column. The result is flagged SMask; this bitmap and the mask are left unchanged.
        /// </summary>
        public PDFBitmap ApplySMask(PDFBitmap sMaskImage, BBColor matteColor)
		{
            var imageHeight = Height;
            var imageWidth = Width;
            var sMaskHeight = sMaskImage.Height;
            var sMaskWidth = sMaskImage.Width;
            // The output size is the larger dimension of the two inputs, so the smaller input is
            // stretched by index scaling.
            var maxHeight = imageHeight > sMaskHeight ? imageHeight : sMaskHeight;
			var maxWidth = imageWidth > sMaskWidth ? imageWidth : sMaskWidth;
			var resultant = new PDFBitmap(maxWidth, maxHeight, PDFGraphicsTypes.PDFPixelFormat.Format32bppArgb);
			var bitmapRow = new BitmapRow(this, PDFGraphicsTypes.PDFPixelFormat.Format24bppRgb);
			var sMaskRow = new BitmapRow(sMaskImage, PDFGraphicsTypes.PDFPixelFormat.Format24bppRgb);

            // Each ratio is at most 1 and equals 1 for whichever input sets that dimension.
            float maxToImageRatio = (float)imageHeight / (float)maxHeight;
            float maxToImageRatioWidth = (float)imageWidth / (float)maxWidth;
            float maxToSMaskRatio = (float)sMaskHeight / (float)maxHeight;
            float maxToSMaskRatioWidth = (float)sMaskWidth / (float)maxWidth;

            byte[] tDataNew = resultant.GetBytes();

            float xScale = 1;
            float xScaleMask = 1;
            float yScale = 1;
            float yScaleMask = 1;

            // The image sets both dimensions, so only mask coordinates are scaled down.
            if (maxToImageRatio == 1 && maxToImageRatioWidth == 1) // We're at the high-res image. The mask is too small...
            {
                yScaleMask = maxToSMaskRatio;
                xScaleMask = maxToSMaskRatioWidth;
            }
            else if (maxToSMaskRatio == 1 && maxToSMaskRatioWidth == 1) // We're at the high-res alpha. The image is too small.
            {
                // The mask sets both dimensions. The height ratio is stored in xScale and the
                // width ratio in yScale, and the loops use xScale for rows and yScale for columns.
                xScale = maxToImageRatio;
                yScale = maxToImageRatioWidth;
            }
            else if (imageHeight != sMaskHeight && imageWidth != sMaskWidth) // Eek... weird. Both.
            {
                // Here the sizes differ in both dimensions and each input is larger in one, so
                // both get scale factors, paired the same way as above.
                xScale = maxToImageRatio;
                yScaleMask = maxToSMaskRatio;
                yScale = maxToImageRatioWidth;
                xScaleMask = maxToSMaskRatioWidth;
            }

            for (int y = 0; y < maxHeight; y++)
            {
                var resultantRow = resultant.Stride * y;
                // Scales the output row down to a source row. With image height 50 and output
                // height 100, y = 37 reads image row (int)(37 × 0.5) = 18.
                var sr = bitmapRow.GetRow((int)(y * xScale));
                var maskRow = sMaskRow.GetRow((int)(y * yScaleMask));

                for (int x = 0; x < maxWidth; x++)
                {
                    // The scaled column is multiplied by three because BitmapRow delivers 24bpp
                    // rows.
                    var x3 = (int)(x * yScale) * 3;
                    var x4 = (int)(x * xScaleMask) * 3;

                    // With a white matte, or an alpha of zero, the colour is copied unchanged. The
                    // zero-alpha case also keeps the division below from seeing a zero divisor.
                    if (matteColor == BBColor.White || maskRow[x4] == 0)
                    {
                        tDataNew[resultantRow++] = sr[x3++];
                        tDataNew[resultantRow++] = sr[x3++];
                        tDataNew[resultantRow++] = sr[x3];
                        // The mask row's byte at that column becomes alpha. For a mask with a grey
                        // palette, all three bytes hold the same level.
                        tDataNew[resultantRow++] = maskRow[x4];
                    }
                    else
                    {
                        byte alpha = maskRow[x4];
                        // Removes the matte: c' = (c − m)·255/alpha + m, using integer division.
                        // For example, byte 150, matte 100 and alpha 128 give 12750/128 = 99, plus
                        // 100, which is 199.
                        int r = (sr[x3++] - matteColor.B)* 255 / alpha  + matteColor.B;
                        int g = (sr[x3++] - matteColor.G) * 255 / alpha + matteColor.G;
                        int b = (sr[x3] - matteColor.R)* 255 / alpha  + matteColor.R;
                        // Clamped because the matte formula can leave 0–255 when alpha is small.
                        tDataNew[resultantRow++] = (byte)BBMath.Clamp(r, 0, 255);
                        tDataNew[resultantRow++] = (byte)BBMath.Clamp(g, 0, 255);
                        tDataNew[resultantRow++] = (byte)BBMath.Clamp(b, 0, 255);
                        tDataNew[resultantRow++] = alpha;
                    }
                }
            }

            // Only the output bitmap is flagged. This bitmap keeps its own flag.
            resultant.m_eTransparencyFlags = MaskType.SMask;

            return resultant;
        }

        /// <summary>
        /// Marks a bitmap with a two-entry palette as a ColorMask and records pFirstObjDrawn for
        /// SetImageMaskColor. Bitmaps with any other palette length are left unchanged.
        /// </summary>
        public void InitalizeImageMask(Boolean pFirstObjDrawn)
        {
            if (m_oPaletteEntries != null && m_oPaletteEntries.Length == 2)
            {
                m_eTransparencyFlags = MaskType.ColorMask;
                m_bFirstObjDrawn = pFirstObjDrawn;
            }
        }

        /// <summary>
        /// Recolours a two-entry palette so clear bits paint the fill colour and set bits paint
        /// either transparent white (0x00ffffff) or opaque white. Nothing happens when the palette
        /// already holds the fill/transparent pair, unless printing.
        /// </summary>
        public void SetImageMaskColor(BBColor pFillColor, Boolean pPrinting)
        {
            Int32 lFillColor = pFillColor.ToArgb();
            if (m_oPaletteEntries != null && m_oPaletteEntries.Length == 2)
            {
                if ((m_oPaletteEntries[0] != lFillColor ||
                    m_oPaletteEntries[1] != 0x00ffffff) || pPrinting) // Initialize or Recalc
                {
                    ResetAliasPalette();
                    //Yes. Lets set the colours and make it light
                    m_oPaletteEntries[0] = lFillColor;
                    // Entry 1 stays transparent only when no first object was drawn and, if
                    // printing, CheckForValue(1) is true. For 1bpp data that means some pixel
                    // inside the width has its bit set. Otherwise entry 1 becomes opaque white.
                    m_oPaletteEntries[1] = (!m_bFirstObjDrawn && (!pPrinting || CheckForValue(1))) ? 0x00ffffff : BBColor.White.ToArgb();

                    // An existing ColorMask flag is kept. Any other flag becomes Simple.
                    if (m_eTransparencyFlags != MaskType.ColorMask)
                    {
                        m_eTransparencyFlags = MaskType.Simple;
                    }
                }
            }
        }

        /// <summary>
        /// Sets entry 0 to opaque white and entry 1 to transparent white, so clear bits paint white
        /// and set bits vanish. Only two-entry palettes are touched, and only when they are not
        /// already that pair.
        /// </summary>
        public void SetLayerMaskColor()
        {
            if (m_oPaletteEntries != null && m_oPaletteEntries.Length == 2)
            {
                if (m_oPaletteEntries[0] != unchecked((int)0xffffffff) || m_oPaletteEntries[1] != 0x00ffffff) // Initialize or Recalc
                {
                    ResetAliasPalette();
                    m_oPaletteEntries[0] = unchecked((int)0xffffffff);
                    m_oPaletteEntries[1] = unchecked((int)0x00ffffff);;

                    if (m_eTransparencyFlags != MaskType.ColorMask)
                    {
                        m_eTransparencyFlags = MaskType.Simple;
                    }
                }
            }
        }

        /// <summary>
        /// Sets Simple unconditionally, even when the flag was None or SMask.
        /// </summary>
        public void ColorMaskHasBeenApplied()
        {
            m_eTransparencyFlags = MaskType.Simple;
        }

        /// <summary>
        /// Matching uses exact int equality with the colour's ToArgb value, alpha included.
        /// </summary>
        public void ApplyMaskColor(BBColor pTransparentColor)
        {
            HashSet<int> lColors = new HashSet<int>();
            lColors.Add(pTransparentColor.ToArgb());
            ApplyMaskColors(lColors);
        }

        /// <summary>
        /// Makes colour-keyed pixels transparent. 1, 24 and 32bpp data is handled in 32bpp, and
        /// matching pixels get alpha 0. 8bpp data keeps its indices while matching palette entries
        /// become transparent white. The flag becomes Simple only if something matched.
        /// </summary>
        public void ApplyMaskColors(HashSet<int> pTransparentColors)
        {
            bool bModified = false;

            switch (m_ePDFPixelFormat)
            {
                case PDFGraphicsTypes.PDFPixelFormat.Format1bppIndexed:
                case PDFGraphicsTypes.PDFPixelFormat.Format24bppRgb:
                case PDFGraphicsTypes.PDFPixelFormat.Format32bppArgb:
                    {
                        // 1bpp and 24bpp data is widened to 32bpp first, so the bitmap stays in
                        // 32-bit layout even when nothing matches.
                        if (m_ePDFPixelFormat != PDFGraphicsTypes.PDFPixelFormat.Format32bppArgb)
                        {
                            // 1- and 24-bit data is widened to 32 bits first, so the bitmap leaves in
                            // 32-bit layout even when nothing matches.
                            ConvertPixelFormat(PDFGraphicsTypes.PDFPixelFormat.Format32bppArgb);
                        }

                        int lPositionStep = 0;
                        int lLocationModded = 0;

                        for (int y = m_iHeight - 1; y >= 0; y--)
                        {
                            lPositionStep = y * m_iStride;

                            for (int x = 0; x < m_iWidth; x++)
                            {
                                lLocationModded = lPositionStep + x * 4;
                                // BuildArgb receives byte 2, byte 1 and byte 0 in that order. A
                                // hit requires the set to hold exactly the int it returns.
                                int lValueColor = AColorSpace.BuildArgb(m_oData[lLocationModded + 2], m_oData[lLocationModded + 1], m_oData[lLocationModded]);

                                if (pTransparentColors.Contains(lValueColor))
                                {
                                    // Only the alpha byte is cleared. The colour bytes stay, so
                                    // the pixel's colour is still readable.
                                    m_oData[lLocationModded + 3] = 0x00;
                                    bModified = true;
                                }
                            }
                        }
                        break;
                    }
                case PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed:
                    // Checks every palette entry, including ones no pixel uses. The palette must
                    // be non-null here.
                    for (int i = m_oPaletteEntries.Length - 1; i >= 0; i--)
                    {
                        if (pTransparentColors.Contains(m_oPaletteEntries[i]))
                        {
                            m_oPaletteEntries[i] = unchecked((int)0x00ffffff);
                            bModified = true;
                        }
                    }
                    break;
            }

            if (bModified)
            {
                m_eTransparencyFlags = MaskType.Simple;
            }
        }

        /// <summary>
        /// Punches pixels out of this image using a two-colour mask bitmap. The mask's palette is
        /// rewritten in place so that entries equal to pColor become 0xFFfcfcfc and all others
        /// transparent white, then restored at the end. There are three cases: a mask taller than
        /// this image; a mask of the same size; any other size, where the mask is sampled with
        /// scaling. The result is always flagged SMask.
        /// </summary>
        public void ApplyImageMask(PDFBitmap maskPDFBitmap, BBColor pColor)
        {
            // First, take care of the fill color.
            Int32 lFillColor = pColor.ToArgb();
            // This is the mask's live palette array, so the loop below edits the mask itself until
            // the restore at the end. The mask must have a non-null palette.
            Int32[] lPalette = maskPDFBitmap.PaletteEntries;
            // A separate array holding the original entries. The setter swaps it back in at the
            // end.
            Int32[] lOldPalette = (Int32[])lPalette.Clone();

            for (Int32 i = lPalette.Length - 1; i >= 0; i--)
            {
                if (lPalette[i] == lFillColor)
                {
                    // 0xFFfcfcfc has low byte 0xFC, unlike the 0xFF of transparent white. The
                    // tests below tell fill pixels from the rest by checking for 0xFF.
                    lPalette[i] = unchecked((Int32)0xFFfcfcfc);
                }
                else
                {
                    lPalette[i] = unchecked((Int32)0x00ffffff);
                }
            }

            // Now, see if we have any resizing to do.
            Int32 lPageHeight = m_iHeight;
            Int32 lPageWidth = m_iWidth;
            Int32 lMaskHeight = maskPDFBitmap.Height;
            Int32 lMaskWidth = maskPDFBitmap.Width;
            float lPageMaskScaleH = (float)lMaskHeight / (float)lPageHeight;
            float lPageMaskScaleW = (float)lMaskWidth / (float)lPageWidth;
            // A mask taller than this image replaces this bitmap's contents with a mask-sized
            // 32bpp image. Fill pixels take colours sampled from this image, and all other pixels
            // become transparent.
            if (lPageMaskScaleH > 1)
            {
                // Just get rid of the image mask, we need to make it bigger.
                PDFBitmap resizedMaskPDFBitmap = maskPDFBitmap.Clone();
                // The clone shares the mask's pixels but converting it allocates its own buffer,
                // so the mask's pixels are left alone. The clone's palette copy already carries
                // the rewritten entries.
                byte[] resizedMaskBytes = resizedMaskPDFBitmap.GetBytes(PDFGraphicsTypes.PDFPixelFormat.Format32bppArgb);

                BitmapRow lRow = new BitmapRow(this, PDFGraphicsTypes.PDFPixelFormat.Format24bppRgb);
                byte[] lMaskRow = null;
                // The ratios are inverted here to page/mask (below 1) so mask coordinates can be
                // scaled down onto this image.
                lPageMaskScaleH = (float)lPageHeight / (float)lMaskHeight;
                lPageMaskScaleW = (float)lPageWidth / (float)lMaskWidth;

                Int32 currentPosition = 0;

                for (Int32 y = 0; y < lMaskHeight; y++)
                {
                    // Samples this image's row for the mask row. For example, with page height 50
                    // and mask height 100, mask row 60 reads page row 30.
                    lMaskRow = lRow.GetRow((int)(y * lPageMaskScaleH));
                    currentPosition = resizedMaskPDFBitmap.Stride * y;

                    for (Int32 x = 0; x < lMaskWidth; x++)
                    {
                        Int32 lCurrentLocation = x * 4 + currentPosition;

                        // A byte 0 of 0xFF marks a non-fill mask pixel, which is made transparent.
                        if (resizedMaskBytes[lCurrentLocation] == 0xFF)
                        {
                            resizedMaskBytes[lCurrentLocation + 3] = 0x00;
                        }
                        else
                        {
                            // Fill pixels copy the sampled image colour. Source offsets step by
                            // three because the BitmapRow rows are 24bpp.
                            Int32 lRowLocation = (int)(x * lPageMaskScaleW) * 3;
                            resizedMaskBytes[lCurrentLocation++] = lMaskRow[lRowLocation++];
                            resizedMaskBytes[lCurrentLocation++] = lMaskRow[lRowLocation++];
                            resizedMaskBytes[lCurrentLocation++] = lMaskRow[lRowLocation++];
                            resizedMaskBytes[lCurrentLocation] = 0xFF;
                        }
                    }
                }

                // This bitmap takes the clone's array, mask dimensions, stride and palette. The
                // clone is disposed, which only drops its own references.
                CopyData(resizedMaskPDFBitmap, MaskType.SMask, false, true);
            }
            else if (lMaskHeight == lPageHeight && lMaskWidth == lPageWidth)
            {
                // Only set the mask on the page image itself, if it's the same size as the page.
                int lLocation = 0;

                // This bitmap becomes 32bpp so that the byte offsets below match the mask rows,
                // which BitmapRow also converts to 32bpp.
                ConvertPixelFormat(PDFGraphicsTypes.PDFPixelFormat.Format32bppArgb);
                BitmapRow lRow = new BitmapRow(maskPDFBitmap, PDFGraphicsTypes.PDFPixelFormat.Format32bppArgb);
                byte[] lMaskRow = null;
                // Both rows use four bytes per pixel at the same width, so one byte offset x
                // addresses the same pixel in each.
                Int32 lMaskByteWidth = lPageWidth * 4;

                for (Int32 y = 0; y < lPageHeight; y++)
                {
                    lLocation = y * m_iStride;
                    lMaskRow = lRow.GetRow(y);

                    for (Int32 x = 0; x < lMaskByteWidth; x += 4) // 32 bits per pixel
                    {
                        // Non-fill mask pixels clear this bitmap's alpha. Fill pixels leave this
                        // pixel exactly as it was.
                        if (lMaskRow[x] == 0xFF)
                        {
                            m_oData[lLocation + x + 3] = 0x00;
                        }
                    }
                }
            }
            else
            {
                int lLocation = 0;
                // We need to scale the page itself, pixel-by-pixel.
                ConvertPixelFormat(PDFGraphicsTypes.PDFPixelFormat.Format32bppArgb);
                BitmapRow lRow = new BitmapRow(maskPDFBitmap, PDFGraphicsTypes.PDFPixelFormat.Format32bppArgb);
                byte[] lMaskRow = null;

                for (Int32 y = 0; y < lPageHeight; y++)
                {
                    lLocation = y * m_iStride;
                    // The mask is no taller than this image, so the height ratio is at most 1. The
                    // width ratio may exceed 1 when the mask is wider.
                    lMaskRow = lRow.GetRow((int)(y * lPageMaskScaleH));

                    for (Int32 x = 0; x < lPageWidth; x++)
                    {
                        // The column is scaled and multiplied by four because the mask rows are
                        // 32bpp. The same 0xFF test clears alpha here.
                        if (lMaskRow[((int)(x * lPageMaskScaleW)) * 4] == 0xFF)
                        {
                            m_oData[lLocation + x * 4 + 3] = 0x00;
                        }
                    }
                }
            }

            m_eTransparencyFlags = MaskType.SMask;
            // Puts the saved copy back through the setter. The mask ends up holding the copy
            // array, not its original one.
            maskPDFBitmap.PaletteEntries = lOldPalette;
        }

        #endregion

        #region GrayScale and BitonalScale Image Palettes

        /// <summary>
        /// Decides whether the palette is grey. If it is but not strictly increasing over 256
        /// entries, each pixel is rewritten to its entry's low byte and the linear grey palette is
        /// installed. Returns false with no palette, or when any opaque entry's channels differ by
        /// more than 5 in total.
        /// </summary>
        public bool TryParseGrayScale()
        {
            // to test if is not grayscale, make sure the palette exists, else not gray
            if (null == m_oPaletteEntries)
            {
                return false;
            }

            //Setup to search and maniplulate the palette
            int lPrevBlue = -1;
            int lLength = m_oPaletteEntries.Length;
            int lRed;
            int lGreen;
            int lBlue;
            int lAlpha;
            int lDiffRedBlue;

            // Start by checking the Palette for a non gray quality to look for (like hsu for color) 
            // or to look for maniplation that will result in non linear grayscale
            // if its anything stored in the Palette that isn't grayscale to begin with, we use the data array and remap
            // the palette to be extreamly linear like grayscale.
            var lAllLinear = lLength == 256 ? true : false;
            foreach (int lPaletteValue in m_oPaletteEntries)
            {
                lBlue = lPaletteValue & 0xFF;
                lGreen = ((lPaletteValue >> 8) & 0xFF);
                lRed = ((lPaletteValue >> 16) & 0xFF);
                lAlpha = ((lPaletteValue >> 24) & 0xFF);
                // Sum of two channel gaps. For example, 0xFF808488 gives |136 − 132| + |128 − 136|
                // = 12, which rejects the palette.
                lDiffRedBlue = Math.Abs(lBlue - lGreen) + Math.Abs(lRed - lBlue);

                // Only fully opaque entries are tested for colour. Translucent entries never cause
                // a false result.
                if (lAlpha == 0xFF && lDiffRedBlue > 5)
                {
                    return false;
                }

                // Any entry whose low byte is not strictly above the previous one's breaks
                // linearity. For example, 0, 1, 1 fails at the third entry.
                if (lPrevBlue >= lBlue)
                { lAllLinear = false; }

                lPrevBlue = lBlue;
            }

            // A 256-entry palette with strictly increasing low bytes is accepted without touching
            // the data.
            if (lAllLinear)
            {
                return true;
            }

            lPrevBlue = 0;

            // if any other image attribute was cruddy, the image will undergo an overly simple grayscale interpretation 
            // using the values in the palette's red directly as a data value
            for (int y = 0; y < m_iHeight; y++)
            {
                lPrevBlue = y * m_iStride;
                for (int x = 0; x < m_iWidth; x++)
                {
                    // Each pixel is treated as one byte per column and replaced by the low byte of
                    // its entry. For example, an index whose entry is 0xFF404040 becomes 0x40,
                    // which the rebuilt grey palette shows at the same level.
                    m_oData[lPrevBlue + x] = (byte)(m_oPaletteEntries[m_oData[lPrevBlue + x]] & 0xFF);
                }
            }

            BuildGreyScalePalette();
            return true;
        }

        public Boolean IsGrayScale()
        {
            return IsGrayScale(m_ePDFPixelFormat, PaletteEntries);
        }

        /// <summary>
        /// True only for 8bpp with exactly 256 entries whose three low bytes are equal and strictly
        /// increase. 256 strictly increasing values within 0–255 can only be 0, 1, …, 255, so true
        /// means entry i has grey level i. Alpha is not checked.
        /// </summary>
        public static Boolean IsGrayScale(PDFGraphicsTypes.PDFPixelFormat pPixelFormat, Int32[] pPaletteEntries)
        {
            if (pPixelFormat != PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed)
            {
                return false;
            }

            Int32[] lPalette = pPaletteEntries;

            //Don't continue if we don't have a Palette.
            if (null == lPalette || lPalette.Length != 256) { return false; }

            //Setup to search the palette
            int lPrevBlue = -1;
            int lLength = lPalette.Length;
            int lBlue, lGreen, lRed;

            for (int i = 0; i < lLength; i++)
            {
                lRed = (byte)lPalette[i];
                lGreen = (byte)(lPalette[i] >> 8);
                lBlue = (byte)(lPalette[i] >> 16);

                // lPrevBlue holds the previous entry's level, starting at −1, so entry 0 may be
                // level 0.
                if (lRed != lGreen || lGreen != lBlue || lRed <= lPrevBlue)
                {
                    return false;
                }

                lPrevBlue = lRed;
            }

            return true;
        }

        public Boolean IsBlackAndWhite()
        {
            return IsBlackAndWhite(m_ePDFPixelFormat, PaletteEntries);
        }

        /// <summary>
        /// True only for 1bpp with exactly opaque black at index 0 and opaque white at index 1, the
        /// palette SetSize installs.
        /// </summary>
        public static Boolean IsBlackAndWhite(PDFGraphicsTypes.PDFPixelFormat pPixelFormat, Int32[] pPaletteEntries)
        {
            if (pPixelFormat != PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.Format1bppIndexed)
            {
                return false;
            }

            Int32[] lPalette = pPaletteEntries;

            //Don't continue if we don't have a Palette.
            if (null == lPalette || lPalette.Length != 2) { return false; }

            return lPalette[0] == unchecked((int)0xff000000) && lPalette[1] == unchecked((int)0xffffffff);
        }

        public void BuildGreyScalePalette()
        {
            // A palette of 256 or more entries is reused and its first 256 are overwritten. Any
            // extra entries beyond that stay as they were.
            if (m_oPaletteEntries == null || m_oPaletteEntries.Length < 256)
            {
                m_oPaletteEntries = new int[256];
            }

            //Build the greyscale palette
            for (int i = 0; i < 256; i++)
            {
                unchecked
                {
                    // Entry i is opaque with all three channels equal to i. For example, i = 128
                    // gives 0xFF808080.
                    m_oPaletteEntries[i] = (int)0xff000000 | (i << 16 | i << 8 | i); //Alpha, Red, Green, Blue
                }
            }
        }

        /// <summary>
        /// When the two entries differ they become the interpolation's start and end colours. When
        /// they are equal, the image shows one colour, and both entries become the start colour
        /// (dark) or the end colour (light).
        /// </summary>
        public void Build1BitScalePalette(ColorInterpolation pColorInterpolation)
        {
            if (m_oPaletteEntries == null || m_oPaletteEntries.Length != 2)
            {
                m_oPaletteEntries = new int[2];
            }

            // A freshly allocated pair is 0 and 0, which counts as equal and takes the brightness
            // path.
            if (m_oPaletteEntries[0] != m_oPaletteEntries[1])
            {
                m_oPaletteEntries[0] = pColorInterpolation.StartColor;
                m_oPaletteEntries[1] = pColorInterpolation.EndColor;
            }
            else
            {
                // Bytes 0, 1 and 2 of the entry, lowest first. The compound shift changes lOld in
                // place.
                int lOld = m_oPaletteEntries[0];
                byte lRed = (byte)(lOld);
                byte lGreen = (byte)(lOld >>= 8);
                byte lBlue = (byte)(lOld >>= 8);

                //We check to see if the color is white.
                if (Math.Min((lBlue * 77 + lGreen * 151 + lRed * 28 + 128 /* round instead of floor */) >> 8, 255) < 128)
                {
                    // Weights are 77 on byte 2, 151 on byte 1 and 28 on byte 0. They sum to 256,
                    // so the shift by 8 yields 0–255. For example, 0xFF808080 gives (128·256 +
                    // 128) >> 8 = 128, which is not below 128 and picks the end colour.
                    m_oPaletteEntries[0] = pColorInterpolation.StartColor;
                    m_oPaletteEntries[1] = pColorInterpolation.StartColor;
                }
                else
                {
                    m_oPaletteEntries[0] = pColorInterpolation.EndColor;
                    m_oPaletteEntries[1] = pColorInterpolation.EndColor;
                }
            }
        }

        /// <summary>
        /// Splits the index as 3-3-2 bits: bits 5–7 give red and bits 2–4 give green, in steps of
        /// 36 with 252 raised to 255; bits 0–1 give blue in steps of 85.
        /// </summary>
        public void Build8BitScalePalette()
        {
            if (m_oPaletteEntries == null || m_oPaletteEntries.Length < 256)
            {
                m_oPaletteEntries = new int[256];
            }

            //Build the 8-bit color palette
            int lBlue;
            int lGreen;
            int lRed;
            for (int i = 0; i < 256; i++)
            {
                // Two bits give 0, 85, 170 or 255. For example, index 0x25 gives blue 85, green 36
                // and red 36.
                lBlue = (i & 3) * 85;
                lGreen = ((i >> 2) & 7) * 36;
                // 7 × 36 = 252, so the top level is raised to 255 so that full intensity is
                // reachable.
                if (lGreen > 250) lGreen = 255;
                lRed = ((i >> 5) & 7) * 36;
                if (lRed > 250) lRed = 255;
                //Alpha, Red, Green, Blue
                m_oPaletteEntries[i] = unchecked((int)0xff000000 | (lRed << 16 | lGreen << 8 | lBlue));
            }
        }

        public void Build8BitScalePalette(ColorInterpolation pColorInterpolation)
        {
            if (m_oPaletteEntries == null || m_oPaletteEntries.Length < 256)
            {
                m_oPaletteEntries = new int[256];
            }

            for (int i = 0; i <= 255; i++)
            {
                // Grey level i maps to whatever colour the interpolation returns for (i, i, i).
                m_oPaletteEntries[i] = pColorInterpolation.Interpolate((byte)i, (byte)i, (byte)i);
            }
        }

        /// <summary>
        /// Both accessors pass the live array with no copy. ApplyImageMask relies on this to edit a
        /// mask's palette in place.
        /// </summary>
        public int[] PaletteEntries
        {
            get
            {
                return m_oPaletteEntries;
            }
            set
            {
                m_oPaletteEntries = value;
            }
        }

        public int[] PaletteEntriesReset()
        {
            return m_oPaletteEntries;
        }

        /// <summary>
        /// Converts a 24/32bpp bitmap to 8bpp with an exact palette when it holds at most 255
        /// distinct colours, and returns that palette. At 256 colours it returns null with the
        /// bitmap unchanged. Any non-null palette is returned as it is, whatever the format.
        /// </summary>
        public int[] PaletteEntriesTryBuild()
        {
            if (m_oPaletteEntries != null)
            {
                return m_oPaletteEntries;
            }

            // Collects distinct packed colours. The first pass only counts them and touches no
            // pixel data.
            HashSet<int> lUsedukng = new HashSet<int>();
            int lHowManyBytesWeNeedToCheck = m_iWidth;
            int lHowManyScanlines = m_iHeight;

            switch (m_ePDFPixelFormat)
            {
                case PDFGraphicsTypes.PDFPixelFormat.Format24bppRgb:

                    lHowManyBytesWeNeedToCheck *= 3;

                    for (int lOurScanline = 0; lOurScanline < lHowManyScanlines; lOurScanline++)
                    {
                        var lRowStartIndex = lOurScanline * m_iStride;

                        for (var lBytesChecked = 0; lBytesChecked < lHowManyBytesWeNeedToCheck; lBytesChecked += 3)
                        {
                            // Packs byte 2 into bits 16–23, byte 1 into 8–15 and byte 0 into 0–7,
                            // with opaque alpha. This is the same layout ProcessPixels produces.
                            int lFoundColorValue = unchecked((int)0xff000000) | ((m_oData[lRowStartIndex + lBytesChecked + 2] << 8 | m_oData[lRowStartIndex + lBytesChecked + 1]) << 8 | m_oData[lRowStartIndex + lBytesChecked]);
                            if (!lUsedukng.Contains(lFoundColorValue))
                            {
                                lUsedukng.Add(lFoundColorValue);
                                // Bails out at the 256th distinct colour, before any data is
                                // rewritten.
                                if (lUsedukng.Count > 255)
                                {
                                    return null;
                                }
                            }
                        }
                    }


                    break;


                case PDFGraphicsTypes.PDFPixelFormat.Format32bppArgb:
                    lHowManyBytesWeNeedToCheck *= 4;

                    for (int lOurScanline = 0; lOurScanline < lHowManyScanlines; lOurScanline++)
                    {
                        var lRowStartIndex = lOurScanline * m_iStride;

                        for (int lBytesChecked = 0; lBytesChecked < lHowManyBytesWeNeedToCheck; lBytesChecked += 4)
                        {
                            // Includes the alpha byte, so the same colour at two alpha levels
                            // counts as two colours.
                            int lFoundColorValue = (((m_oData[lRowStartIndex + lBytesChecked + 3] << 8 | m_oData[lRowStartIndex + lBytesChecked + 2]) << 8) | m_oData[lRowStartIndex + lBytesChecked + 1]) << 8 | m_oData[lRowStartIndex + lBytesChecked];
                            if (!lUsedukng.Contains(lFoundColorValue))
                            {
                                lUsedukng.Add(lFoundColorValue);
                                if (lUsedukng.Count > 255)
                                {
                                    return null;
                                }
                            }
                        }
                    }

                    break;
            }

            var lColorThing = lUsedukng.Count;
            //Sort the colors in the palette.
            List<int> lColors = new List<int>(lUsedukng);
            // Sorted by signed value, then reversed to descending. Opaque colours are negative
            // ints, so opaque white (−1) lands at index 0. For 32bpp, partly transparent colours
            // with alpha below 0x80 are positive and come first.
            lColors.Sort();
            lColors.Reverse();
            // Maps each colour to its palette index for the rewrite below.
            Dictionary<int, byte> lDictionary = new Dictionary<int, byte>();
            for (int i = 0; i < lColorThing; i++)
            {
                lDictionary.Add(lColors[i], (byte)i);
            }

            var lData = m_oData;
            var lStride = m_iStride;

            switch (m_ePDFPixelFormat)
            {
                case PDFGraphicsTypes.PDFPixelFormat.Format24bppRgb:
                    // SetSize drops the palette and allocates the 8bpp buffer. lData and lStride
                    // still address the old pixels.
                    SetSize(m_iWidth, m_iHeight, PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed, false);

                    for (int y = 0; y < lHowManyScanlines; y++)
                    {
                        int lOldStep = y * lStride;
                        int lNewStep = y * m_iStride;
                        for (int x = 0; x < lHowManyBytesWeNeedToCheck; x += 3)
                        {
                            int iColor = unchecked((int)0xff000000) | ((lData[lOldStep + x + 2] << 8 | lData[lOldStep + x + 1]) << 8) | lData[lOldStep + x];
                            // lNewStep moves one byte per pixel from the row's start in the new
                            // buffer.
                            m_oData[lNewStep++] = lDictionary[iColor];
                        }
                    }
                    // At least two entries are allocated. A one-colour image gets a second entry
                    // left at 0, and an image with no pixels gets two zero entries.
                    m_oPaletteEntries = new int[lColorThing <= 2 ? 2 : lColorThing];
                    for (int i = 0; i < lColorThing; i++)
                    {
                        m_oPaletteEntries[i] = lColors[i];
                    }

                    return m_oPaletteEntries;

                case PDFGraphicsTypes.PDFPixelFormat.Format32bppArgb:
                    SetSize(m_iWidth, m_iHeight, PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed, false);
                    for (int y = 0; y < lHowManyScanlines; y++)
                    {
                        int lOldStep = y * lStride;
                        int lNewStep = y * m_iStride;
                        for (int x = 0; x < lHowManyBytesWeNeedToCheck; x += 4)
                        {
                            int iColor = (((lData[lOldStep + x + 3] << 8 | lData[lOldStep + x + 2]) << 8) | lData[lOldStep + x + 1]) << 8 | lData[lOldStep + x];
                            m_oData[lNewStep++] = lDictionary[iColor];
                        }
                    }
                    m_oPaletteEntries = new int[lColorThing <= 2 ? 2 : lColorThing];
                    for (int i = 0; i < lColorThing; i++)
                    {
                        m_oPaletteEntries[i] = lColors[i];
                    }

                    return m_oPaletteEntries;
            }

            return null;
        }

        public string PaletteEntriesAsString
        {
            get
            {
                return GetPaletteEntriesAsString(this.PaletteEntries);
            }
        }

        /// <summary>
        /// Writes each entry as its bits 16–23, 8–15 and 0–7 in hex, with alpha dropped, inside
        /// angle brackets. For example, {0xFF000000, 0xFFFFFFFF} gives &lt;000000FFFFFF&gt;. A null
        /// palette gives an empty string.
        /// </summary>
        public static string GetPaletteEntriesAsString(Int32[] pPaletteEntries)
        {
            if (pPaletteEntries == null)
            {
                return "";
            }

            Byte[] lPaletteInAByteArray = new Byte[(pPaletteEntries.Length) * 3];

            int lAddPaletteIndex = 0;
            foreach (int iColor in pPaletteEntries)
            {
                lPaletteInAByteArray[lAddPaletteIndex++] = (Byte)(iColor >> 16);
                lPaletteInAByteArray[lAddPaletteIndex++] = (Byte)(iColor >> 8);
                lPaletteInAByteArray[lAddPaletteIndex++] = (Byte)iColor;
            }

            // BitConverter.ToString separates bytes with dashes, and the Replace removes them.
            var lPaletteString = BitConverter.ToString(lPaletteInAByteArray);
            return "<" + lPaletteString.Replace("-", string.Empty) + ">";
        }

        #endregion

        /// <summary>
        /// Fills the whole bitmap with the same format-specific handling and error reporting as
        /// FillRectangle.
        /// </summary>
        public void Clear(BBColor pColor)
        {
            this.FillRectangle(pColor, new BBRectangle(0, 0, this.Width, this.Height));
        }

        /// <summary>
        /// Each scan rectangle from the factory is rounded to whole pixels and filled in turn.
        /// </summary>
        public void FillPath(BBColor pColor, PDF.PDFGraphics.PathBuilder.PDFPath pPath, Dependencies.IPDFGraphicsFactory pdfGraphicsFactory)
        {
            foreach (var lRect in pdfGraphicsFactory.GetPathScans(pPath))
            {
                this.FillRectangle(pColor, BBRectangle.Round(lRect));
            }
        }

        /// <summary>
        /// Clips the rectangle to the bitmap, then writes the colour into every covered pixel for
        /// the current format. Any exception is reported through PDFUtil.Report.Err and swallowed,
        /// which can leave a partial fill.
        /// </summary>
        public void FillRectangle(BBColor pColor, BBRectangle pRectangle)
        {
            try
            {
                // Clipping keeps right at least left. For example, left −5 and right 20 on width
                // 10 become 0 and 10. A rectangle starting past the width ends with right below
                // left and fills nothing.
                int lRenderBoundaryLeft = Math.Max(pRectangle.Left, 0);
                int lRenderBoundaryRight = Math.Min(Math.Max(lRenderBoundaryLeft, pRectangle.Right), m_iWidth);
                int lRenderBoundaryTop = Math.Max(pRectangle.Top, 0);
                int lRenderBoundaryBottom = Math.Min(Math.Max(lRenderBoundaryTop, pRectangle.Bottom), m_iHeight);

                switch (m_ePDFPixelFormat)
                {
                    #region 1-Bit Bitmaps
                    case PDFGraphicsTypes.PDFPixelFormat.Format1bppIndexed:
                        {
                            // 1bpp cannot hold the colour itself. It is snapped to whichever
                            // palette entry is closer in grey, giving an all-zero or all-one byte
                            // pattern.
                            byte lFillGrayscale = DeviceGray.ToGrayScale(pColor);
                            byte lPaletteGrayscale1 = DeviceGray.ToGrayScale(m_oPaletteEntries[0]);
                            byte lPaletteGrayscale2 = DeviceGray.ToGrayScale(m_oPaletteEntries[1]);

                            // Ties go to entry 1, since only a strictly closer entry 0 yields 0.
                            lFillGrayscale = (byte)(Math.Abs(lPaletteGrayscale1 - lFillGrayscale) < Math.Abs(lPaletteGrayscale2 - lFillGrayscale) ? 0 : 255);

                            // Number of pixels of the left edge byte that fall inside the fill.
                            // For example, left = 3 gives 5, covering pixels 3–7. Left is then
                            // turned into a byte index.
                            int lBeginningBit = 8 - (lRenderBoundaryLeft % 8);
                            int lEndingBit = lRenderBoundaryRight % 8;
                            lRenderBoundaryLeft = lRenderBoundaryLeft / 8;
                            lRenderBoundaryRight = lRenderBoundaryRight / 8;
                            // When left is byte-aligned there is no partial edge. The byte index
                            // is decremented so the middle loop, which starts at left + 1,
                            // includes that byte. For example, left 8 gives index 0, and the loop
                            // starts at byte 1.
                            if (lBeginningBit == 8)
                            {
                                lBeginningBit = 0;
                                lRenderBoundaryLeft--;
                            }

                            byte lBeginningBitByte = 0;
                            byte lEndingBitByte = 0;
                            switch (lBeginningBit)
                            {
                                case 1:
                                    // With a nonzero fill, the mask ORs in the low bits of the
                                    // edge byte. With a zero fill, the AND uses the complement to
                                    // clear those same bits.
                                    lBeginningBitByte = (byte)(lFillGrayscale > 0 ? 0x01 : 0xFE);
                                    break;
                                case 2:
                                    lBeginningBitByte = (byte)(lFillGrayscale > 0 ? 0x03 : 0xFC);
                                    break;
                                case 3:
                                    lBeginningBitByte = (byte)(lFillGrayscale > 0 ? 0x07 : 0xF8);
                                    break;
                                case 4:
                                    lBeginningBitByte = (byte)(lFillGrayscale > 0 ? 0x0F : 0xF0);
                                    break;
                                case 5:
                                    lBeginningBitByte = (byte)(lFillGrayscale > 0 ? 0x1F : 0xE0);
                                    break;
                                case 6:
                                    lBeginningBitByte = (byte)(lFillGrayscale > 0 ? 0x3F : 0xC0);
                                    break;
                                case 7:
                                    lBeginningBitByte = (byte)(lFillGrayscale > 0 ? 0x7F : 0x80);
                                    break;
                            }

                            switch (lEndingBit)
                            {
                                case 1:
                                    // Right edge masks cover the high bits. For example, right =
                                    // 13 gives 5 bits, so 0xF8 covers pixels 8–12 of byte 1.
                                    lEndingBitByte = (byte)(lFillGrayscale > 0 ? 0x80 : 0x7F);
                                    break;
                                case 2:
                                    lEndingBitByte = (byte)(lFillGrayscale > 0 ? 0xC0 : 0x3F);
                                    break;
                                case 3:
                                    lEndingBitByte = (byte)(lFillGrayscale > 0 ? 0xE0 : 0x1F);
                                    break;
                                case 4:
                                    lEndingBitByte = (byte)(lFillGrayscale > 0 ? 0xF0 : 0x0F);
                                    break;
                                case 5:
                                    lEndingBitByte = (byte)(lFillGrayscale > 0 ? 0xF8 : 0x07);
                                    break;
                                case 6:
                                    lEndingBitByte = (byte)(lFillGrayscale > 0 ? 0xFC : 0x03);
                                    break;
                                case 7:
                                    lEndingBitByte = (byte)(lFillGrayscale > 0 ? 0xFE : 0x01);
                                    break;
                            }

                            for (int lRowIndex = lRenderBoundaryTop; lRowIndex < lRenderBoundaryBottom; lRowIndex++)
                            {
                                int lRowStart = lRowIndex * m_iStride;
                                int lRowIndexLeft = lRenderBoundaryLeft + lRowStart;
                                int lRowIndexRight = lRowStart + lRenderBoundaryRight;
                                // Edge bytes are blended with the masks so pixels outside the
                                // rectangle keep their values.
                                if (lBeginningBit > 0 && lRenderBoundaryLeft >= 0)
                                {
                                    // We need to do edge calculation.
                                    if (lFillGrayscale > 0)
                                    {
                                        m_oData[lRowIndexLeft] |= lBeginningBitByte;
                                    }
                                    else
                                    {
                                        m_oData[lRowIndexLeft] &= lBeginningBitByte;
                                    }

                                }

                                if (lEndingBit > 0 && lRenderBoundaryRight < m_iWidth)
                                {
                                    // We need to do edge calculation.
                                    if (lFillGrayscale > 0)
                                    {
                                        m_oData[lRowIndexRight] |= lEndingBitByte;
                                    }
                                    else
                                    {
                                        m_oData[lRowIndexRight] &= lEndingBitByte;
                                    }
                                }

                                // Whole bytes strictly between the two edge bytes are set to 0x00
                                // or 0xFF. For left 3 and right 13 (bytes 0 and 1) none are.
                                for (int lRowIndexLocation = lRowIndexLeft + 1; lRowIndexLocation < lRowIndexRight; lRowIndexLocation++)
                                {
                                    m_oData[lRowIndexLocation] = lFillGrayscale;
                                }

                            }

                            break;
                        }
                    #endregion

                    #region 8-Bit Bitmaps
                    case PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed:
                        {
                            // The first palette entry exactly equal to the colour's ARGB value
                            // supplies the index written below.
                            int lPaletteEntry = pColor.ToArgb();
                            int lPaletteIndex = -1;
                            for (lPaletteIndex = 0; lPaletteIndex < m_oPaletteEntries.Length; lPaletteIndex++)
                            {
                                if (m_oPaletteEntries[lPaletteIndex] == lPaletteEntry)
                                {
                                    break;
                                }
                            }

                            byte lPaletteIndexByte = (byte)lPaletteIndex;
                            for (int lRowIndex = lRenderBoundaryTop; lRowIndex < lRenderBoundaryBottom; lRowIndex++)
                            {
                                int lRowIndexLimit = lRowIndex * m_iStride;
                                int lRowIndexRight = lRowIndexLimit + lRenderBoundaryRight;
                                int lRowIndexLeft = lRenderBoundaryLeft + lRowIndexLimit;
                                while (lRowIndexLeft < lRowIndexRight)
                                {
                                    m_oData[lRowIndexLeft++] = lPaletteIndexByte;
                                }
                            }

                            break;
                        }
                    #endregion

                    #region 24-Bit Bitmaps
                    case PDFGraphicsTypes.PDFPixelFormat.Format24bppRgb:
                        {
                            // Pixel bounds become byte offsets (×3). Bytes are written blue,
                            // green, red, the layout GetPixel reads.
                            lRenderBoundaryLeft *= 3;
                            lRenderBoundaryRight *= 3;
                            byte lRed = pColor.R;
                            byte lGreen = pColor.G;
                            byte lBlue = pColor.B;
                            for (int lRowIndex = lRenderBoundaryTop; lRowIndex < lRenderBoundaryBottom; lRowIndex++)
                            {
                                int lRowIndexLimit = lRowIndex * m_iStride;
                                int lRowIndexRight = lRowIndexLimit + lRenderBoundaryRight;
                                int lRowIndexLeft = lRenderBoundaryLeft + lRowIndexLimit;
                                while (lRowIndexLeft < lRowIndexRight)
                                {
                                    m_oData[lRowIndexLeft++] = lBlue;
                                    m_oData[lRowIndexLeft++] = lGreen;
                                    m_oData[lRowIndexLeft++] = lRed;
                                }
                            }
                            break;
                        }
                    #endregion

                    #region 32-Bit Bitmaps
                    case PDFGraphicsTypes.PDFPixelFormat.Format32bppArgb:
                        {
                            // Pixel bounds become byte offsets (×4). Alpha is written as the
                            // fourth byte of each pixel.
                            lRenderBoundaryLeft *= 4;
                            lRenderBoundaryRight *= 4;
                            byte lRed = pColor.R;
                            byte lGreen = pColor.G;
                            byte lBlue = pColor.B;
                            byte lAlpha = pColor.A;
                            for (int lRowIndex = lRenderBoundaryTop; lRowIndex < lRenderBoundaryBottom; lRowIndex++)
                            {
                                int lRowIndexLimit = lRowIndex * m_iStride;
                                int lRowIndexRight = lRowIndexLimit + lRenderBoundaryRight;
                                int lRowIndexLeft = lRenderBoundaryLeft + lRowIndexLimit;
                                while (lRowIndexLeft < lRowIndexRight)
                                {
                                    m_oData[lRowIndexLeft++] = lBlue;
                                    m_oData[lRowIndexLeft++] = lGreen;
                                    m_oData[lRowIndexLeft++] = lRed;
                                    m_oData[lRowIndexLeft++] = lAlpha;
                                }
                            }
                            break;
                        }
                    #endregion
                }
            }
            catch(Exception e)
            {
                // A failure anywhere above ends here, and the method returns normally.
                PDFUtil.Report.Err(e);
            }
        }

        /// <summary>
        /// Creates a bitmap with the rectangle's full size in the same format and copies the
        /// clipped part into its top-left. The copied rows start at the new bitmap's row 0 even
        /// when the rectangle's top was clipped, and uncovered parts stay zero. Returns null on any
        /// exception or an unknown format.
        /// </summary>
        public PDFBitmap CopyRectangle(BBRectangle pRectangle)
        {
            try
            {
                int lRenderBoundaryLeft = Math.Max(pRectangle.Left, 0);
                int lRenderBoundaryRight = Math.Min(Math.Max(lRenderBoundaryLeft, pRectangle.Right), m_iWidth);
                int lRenderBoundaryTop = Math.Max(pRectangle.Top, 0);
                int lRenderBoundaryBottom = Math.Min(Math.Max(lRenderBoundaryTop, pRectangle.Bottom), m_iHeight);

                switch (m_ePDFPixelFormat)
                {
                    #region 1-Bit Bitmaps

                    case PDFGraphicsTypes.PDFPixelFormat.Format1bppIndexed:
                        {
                            // The new bitmap is sized from pRectangle itself, not the clipped
                            // bounds.
                            PDFBitmap lBitmap = new PDFBitmap(pRectangle.Width, pRectangle.Height, m_ePDFPixelFormat);
                            byte[] lNewData = lBitmap.GetBytes();
                            int lNewStride = lBitmap.Stride;
                            int lRowIndexOfNewData = 0;

                            // Bit offset of the first pixel within its byte. When it is nonzero,
                            // each source byte is shifted left by it and the next byte's top bits
                            // are ORed in. For example, left = 3 makes new byte = (src[k] << 3) |
                            // (src[k + 1] >> 5).
                            int lBeginningBit = lRenderBoundaryLeft % 8;
                            lRenderBoundaryLeft = (lRenderBoundaryLeft / 8) + ((lBeginningBit > 0) ? 1 : 0);
                            lRenderBoundaryRight = lRenderBoundaryRight / 8;
                            int lEndingBitCalc = 8 - lBeginningBit;

                            for (int y = lRenderBoundaryTop; y < lRenderBoundaryBottom; y++)
                            {
                                int lRowStart = y * m_iStride;
                                int lLeft = lRenderBoundaryLeft + lRowStart;
                                int lRight = lRenderBoundaryRight + lRowStart;
                                int lRowIndexOfNewDataTimesStride = lNewStride * lRowIndexOfNewData++;
                                int x = lLeft;
                                if (lBeginningBit > 0)
                                {
                                    if (lRenderBoundaryLeft > 0)
                                    {
                                        // Seeds the first output byte with the tail pixels of the
                                        // partial source byte before the loop.
                                        lNewData[lRowIndexOfNewDataTimesStride] = (byte)(m_oData[lLeft - 1] << lBeginningBit);
                                    }
                                    while (x < lRight)
                                    {
                                        // The top bits of the current source byte complete the
                                        // output byte, and its remaining bits start the next
                                        // output byte.
                                        lNewData[lRowIndexOfNewDataTimesStride] |= (byte)(m_oData[x] >> lEndingBitCalc);
                                        lNewData[lRowIndexOfNewDataTimesStride += 1] = (byte)(m_oData[x++] << lBeginningBit);
                                    }

                                    // The bounds checks on both arrays keep the last realignment
                                    // step from reading or writing past an array's end.
                                    if ((lRowIndexOfNewDataTimesStride + 1) < lNewData.Length)
                                    {
                                        if ((x + 1) < m_oData.Length)
                                        {
                                            lNewData[lRowIndexOfNewDataTimesStride] |= (byte)(m_oData[x] >> lEndingBitCalc);
                                            lNewData[lRowIndexOfNewDataTimesStride += 1] = (byte)(m_oData[x++] << lBeginningBit);
                                            lNewData[lRowIndexOfNewDataTimesStride] |= (byte)(m_oData[x] >> lEndingBitCalc);
                                        }
                                    }
                                }
                                else
                                {
                                    // Byte-aligned rows are copied byte for byte.
                                    for (; x < lRight; x++)
                                    {
                                        lNewData[lRowIndexOfNewDataTimesStride++] = m_oData[x];
                                    }

                                    if (lRowIndexOfNewDataTimesStride < lNewData.Length)
                                    {
                                        if (x < m_oData.Length)
                                        {
                                            // The byte holding the last partial pixels is ORed in
                                            // whole.
                                            lNewData[lRowIndexOfNewDataTimesStride] |= m_oData[x];
                                        }
                                    }
                                }
                                
                            }

                            // The palette is copied so that recolouring the piece leaves the
                            // source alone. This needs a non-null palette.
                            lBitmap.PaletteEntries = (Int32[])m_oPaletteEntries.Clone();

                            return lBitmap;
                        }

                    #endregion

                    #region 8-Bit Bitmaps
                    case PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed:
                        {
                            PDFBitmap lBitmap = new PDFBitmap(pRectangle.Width, pRectangle.Height, m_ePDFPixelFormat);
                            byte[] lNewData = lBitmap.GetBytes();
                            int lNewStride = lBitmap.Stride;
                            int lRowIndexOfNewData = 0;
                            int lRowIndex = 0;
                            lBitmap.PaletteEntries = (int[])m_oPaletteEntries.Clone();

                            // For 8bpp the clipped pixel width equals the byte count to copy per
                            // row.
                            int lCopyRegionEnd = lRenderBoundaryRight - lRenderBoundaryLeft;
                            for (int y = lRenderBoundaryTop; y < lRenderBoundaryBottom; y++)
                            {
                                lRowIndex = y * m_iStride;
                                int lNewRowStart = lNewStride * lRowIndexOfNewData++;
                                // Source rows are stride-addressed, and destination rows are
                                // placed at the new bitmap's stride.
                                Buffer.BlockCopy(m_oData, lRenderBoundaryLeft + lRowIndex, lNewData, lNewRowStart, lCopyRegionEnd);
                            }
                            return lBitmap;
                        }
                    #endregion

                    #region 24-Bit Bitmaps
                    case PDFGraphicsTypes.PDFPixelFormat.Format24bppRgb:
                        {
                            PDFBitmap lBitmap = new PDFBitmap(pRectangle.Width, pRectangle.Height, m_ePDFPixelFormat);
                            byte[] lNewData = lBitmap.GetBytes();
                            int lNewStride = lBitmap.Stride;
                            int lRowIndexOfNewData = 0;
                            int lRowIndex = 0;


                            lRenderBoundaryLeft *= 3;
                            lRenderBoundaryRight *= 3;

                            // Byte count per row after the ×3 scaling. For example, pixels 2–6
                            // span bytes 6–18, which is 12 bytes.
                            int lCopyRegionEnd = lRenderBoundaryRight - lRenderBoundaryLeft;
                            for (int y = lRenderBoundaryTop; y < lRenderBoundaryBottom; y++)
                            {
                                lRowIndex = y * m_iStride;
                                int lNewRowStart = lNewStride * lRowIndexOfNewData++;
                                Buffer.BlockCopy(m_oData, lRenderBoundaryLeft + lRowIndex, lNewData, lNewRowStart, lCopyRegionEnd);
                            }

                            return lBitmap;
                        }
                    #endregion

                    #region 32-Bit Bitmaps
                    case PDFGraphicsTypes.PDFPixelFormat.Format32bppArgb:
                        {
                            PDFBitmap lBitmap = new PDFBitmap(pRectangle.Width, pRectangle.Height, m_ePDFPixelFormat);
                            byte[] lNewData = lBitmap.GetBytes();
                            int lNewStride = lBitmap.Stride;
                            int lRowIndexOfNewData = 0;
                            int lRowIndex = 0;

                            // Same per-row block copy, with offsets scaled by four bytes per
                            // pixel.
                            lRenderBoundaryLeft *= 4;
                            lRenderBoundaryRight *= 4;

                            int lCopyRegionEnd = lRenderBoundaryRight - lRenderBoundaryLeft;
                            for (int y = lRenderBoundaryTop; y < lRenderBoundaryBottom; y++)
                            {
                                lRowIndex = y * m_iStride;
                                int lNewRowStart = lNewStride * lRowIndexOfNewData++;
                                Buffer.BlockCopy(m_oData, lRenderBoundaryLeft + lRowIndex, lNewData, lNewRowStart, lCopyRegionEnd);
                            }


                            return lBitmap;
                        }
                        #endregion
                }
            }
            catch (Exception e)
            {
                // Errors are reported, and the caller receives null instead of a partial bitmap.
                PDFUtil.Report.Err(e);
                return null;
            }
            // Reached only for a format outside the four.
            return null;
        }

        /// <summary>
        /// Hash of the whole array, padding included, from BBMD5.ComputeHash, as Base64. Format and
        /// palette do not contribute, so equal bytes with different palettes hash alike.
        /// </summary>
        public String ComputeChecksum()
        {
            return Convert.ToBase64String(Mirilix.Core.Utilities.Cryptography.BBMD5.ComputeHash(m_oData));
        }

        /// <summary>
        /// Returns whether or not the PDFBitmap is a solid color, the color will also
        /// be returned via the out parameter pColor.
        /// </summary>
        /// <param name="pColor">BBColor if the PDFBitmap is solid, otherwise BBColor.White</param>
        /// <returns></returns>
        public Boolean IsSolidColor(out BBColor pColor)
        {
            // pColor stays white unless the check succeeds.
            pColor = BBColor.White;
            var lWidth = m_iWidth;
            var lHeight = m_iHeight;
            int iRowStart = 0, lLocation = 0;

            switch (m_ePDFPixelFormat)
            {
                #region 1-Bit Bitmaps
                case PDFGraphicsTypes.PDFPixelFormat.Format1bppIndexed:
                    {
                        int lBytesToCheck = m_iWidth / 8 + ((m_iWidth % 8) != 0 ? 1 : 0);
                        int lExtraBits = m_iWidth % 8;
                        // Only a first byte of 0x00 or 0xFF can begin a solid 1bpp image. Any
                        // other first byte returns false.
                        byte lFirstByteOfData = m_oData[0];
                        switch (lFirstByteOfData)
                        {
                            //Determine if we're on white or black.
                            case 0x00:
                            case 0xFF:
                                {
                                    byte lExtraBitMask = 0x00;
                                    int lLastByteToCheck = lBytesToCheck - 1;

                                    if (lExtraBits > 0)
                                    {
                                        switch (lFirstByteOfData)
                                        {
                                            case 0x00:
                                                // Mask over the real pixels of the last byte. Width
                                                // 13 leaves 5 pixels there: for 0x00 the mask is
                                                // 0xFF − 0x07 = 0xF8, which must AND to zero. For
                                                // 0xFF the mask is 0x07, which is ORed in so only
                                                // the real bits need to be set.
                                                lExtraBitMask = (byte)(0xFF - ((1 << (8 - lExtraBits)) - 1));
                                                break;
                                            case 0xFF:
                                                lExtraBitMask = (byte)((1 << (8 - lExtraBits)) - 1);
                                                break;
                                        }
                                    }

                                    for (int lRowIndex = lHeight - 1; lRowIndex >= 0; lRowIndex--)
                                    {
                                        // We read the graphic image from bottom-left to top-right.
                                        lLocation = lRowIndex * m_iStride;

                                        for (int lByteChecker = 0; lByteChecker < lBytesToCheck; lByteChecker++)
                                        {
                                            byte lData = m_oData[lByteChecker + lLocation];
                                            if (lByteChecker == lLastByteToCheck && lExtraBits > 0)
                                            {
                                                switch (lFirstByteOfData)
                                                {
                                                    case 0x00:
                                                        if ((lData & lExtraBitMask) == 0)
                                                        {
                                                            // continue skips the full-byte comparison below for
                                                            // the last byte, so its padding bits may hold
                                                            // anything.
                                                            continue;
                                                        }
                                                        else
                                                        {
                                                            return false;
                                                        }
                                                    case 0xFF:
                                                        if ((lData | lExtraBitMask) == 0xFF)
                                                        {
                                                            continue;
                                                        }
                                                        else
                                                        {
                                                            return false;
                                                        }
                                                }
                                            }
                                            if (lData != lFirstByteOfData)
                                            {
                                                return false;
                                            }
                                        }
                                    }
                                    // lFirstByteOfData & 1 is 0 for 0x00 and 1 for 0xFF, selecting
                                    // the palette entry every pixel uses.
                                    pColor = BBColor.FromArgb(m_oPaletteEntries[lFirstByteOfData & 1]);
                                    return true;
                                }
                        }
                        return false;
                    }
                #endregion
                #region 8-Bit Bitmaps
                case PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed:
                    {
                        // Indices are compared, not colours, so two indices with the same palette
                        // colour count as different.
                        byte lFirstByteOfData = m_oData[0];
                        for (int lRowIndex = lHeight - 1; lRowIndex >= 0; lRowIndex--)
                        {
                            // We read the graphic image from bottom-left to top-right.
                            iRowStart = lRowIndex * m_iStride;

                            for (int lColumnIndex = 0; lColumnIndex < lWidth; lColumnIndex++)
                            {
                                if (lFirstByteOfData != m_oData[lColumnIndex + iRowStart])
                                {
                                    return false;
                                }
                            }
                        }


                        pColor = BBColor.FromArgb(m_oPaletteEntries[lFirstByteOfData]);
                        return true;
                    }
                #endregion
                #region 24-Bit Bitmaps
                case PDFGraphicsTypes.PDFPixelFormat.Format24bppRgb:
                    {
                        // The first pixel's bytes are the reference. Byte 2 is read as red and
                        // byte 0 as blue, matching GetPixel.
                        byte lRed = m_oData[2];
                        byte lGreen = m_oData[1];
                        byte lBlue = m_oData[0];

                        for (int lRowIndex = lHeight - 1; lRowIndex >= 0; lRowIndex--)
                        {
                            iRowStart = lRowIndex * m_iStride;

                            for (int lColumnIndex = 0; lColumnIndex < lWidth; lColumnIndex++)
                            {
                                lLocation = (iRowStart + lColumnIndex * 3);

                                if ((lBlue != m_oData[lLocation])
                                    || (lGreen != m_oData[lLocation + 1])
                                    || (lRed != m_oData[lLocation + 2]))
                                {
                                    return false;
                                }
                            }
                        }

                        pColor = BBColor.FromArgb(lRed, lGreen, lBlue);
                        return true;
                    }
                #endregion
                #region 32-Bit Bitmaps
                case PDFGraphicsTypes.PDFPixelFormat.Format32bppArgb:
                    {
                        // The first pixel must be fully opaque, and each pixel is checked for
                        // opacity in the loop too.
                        if (m_oData[3] != 0xFF) // We can't have any transparency for this test...
                        {
                            return false;
                        }

                        byte lRed = m_oData[2];
                        byte lGreen = m_oData[1];
                        byte lBlue = m_oData[0];

                        for (int lRowIndex = lHeight - 1; lRowIndex >= 0; lRowIndex--)
                        {
                            iRowStart = lRowIndex * m_iStride;

                            for (int lColumnIndex = 0; lColumnIndex < lWidth; lColumnIndex++)
                            {
                                lLocation = (iRowStart + (lColumnIndex << 2));

                                if ( (lBlue != m_oData[lLocation]) 
                                    || (lGreen != m_oData[lLocation + 1]) 
                                    || (lRed != m_oData[lLocation + 2])
                                    || (m_oData[lLocation + 3] != 0xFF))
                                {
                                    return false;
                                }
                            }
                        }

                        pColor = BBColor.FromArgb(lRed, lGreen, lBlue);
                        return true;
                    }
                #endregion
            }

            return false;
        }

        /// <summary>
        /// Returns whether or not the PDFBitmap is a solid color, the color will also
        /// be returned via the out parameter pColor.
        /// </summary>
        /// <param name="pColor">BBColor if the PDFBitmap is solid, otherwise BBColor.White</param>
        /// <returns></returns>
        public Boolean IsSolidColor(out BBColor pColor, Int32 pColorPlay, Boolean pSizeLimit)
        {
            // Tolerant variant. For 24/32bpp each channel may differ from the first pixel by up to
            // pColorPlay, so with pColorPlay 3 a first blue of 100 accepts 103 but not 104. 1bpp
            // and 8bpp compare exactly, and alpha is not checked.
            pColor = BBColor.White;
            var lWidth = m_iWidth;
            var lHeight = m_iHeight;
            if (pSizeLimit)
            {
                // With pSizeLimit, bitmaps narrower or shorter than 8 pixels never count as solid.
                if (lWidth < 8 || lHeight < 8) { return false; }
            }

            int lRowStart = 0, lLocation = 0;

            switch (m_ePDFPixelFormat)
            {
                // Formats outside the four are never solid.
                default:
                    return false;

                #region 1-Bit Bitmaps
                case PDFGraphicsTypes.PDFPixelFormat.Format1bppIndexed:
                    {
                        int lBytesToCheck = m_iWidth / 8 + ((m_iWidth % 8) != 0 ? 1 : 0);
                        int lExtraBits = m_iWidth % 8;
                        byte lFirstByteOfData = m_oData[0];
                        switch (lFirstByteOfData)
                        {
                            //Determine if we're on white or black.
                            case 0x00:
                            case 0xFF:
                                {
                                    int lLastByteToCheck = lBytesToCheck - 1;
                                    byte lExtraBitMask = 0x00;

                                    if (lExtraBits > 0)
                                    {
                                        switch (lFirstByteOfData)
                                        {
                                            case 0x00:
                                                lExtraBitMask = (byte)(0xFF - ((1 << (8 - lExtraBits)) - 1));
                                                break;
                                            case 0xFF:
                                                lExtraBitMask = (byte)((1 << (8 - lExtraBits)) - 1);
                                                break;
                                        }
                                    }

                                    for (int lRowIndex = lHeight - 1; lRowIndex >= 0; lRowIndex--)
                                    {
                                        // We read the graphic image from bottom-left to top-right.
                                        lLocation = lRowIndex * m_iStride;

                                        for (int lByteChecker = 0; lByteChecker < lBytesToCheck; lByteChecker++)
                                        {
                                            byte lData = m_oData[lByteChecker + lLocation];
                                            if (lByteChecker == lLastByteToCheck && lExtraBits > 0)
                                            {
                                                switch (lFirstByteOfData)
                                                {
                                                    case 0x00:
                                                        if ((lData & lExtraBitMask) == 0)
                                                        {
                                                            continue;
                                                        }
                                                        else
                                                        {
                                                            return false;
                                                        }
                                                    case 0xFF:
                                                        if ((lData | lExtraBitMask) == 0xFF)
                                                        {
                                                            continue;
                                                        }
                                                        else
                                                        {
                                                            return false;
                                                        }
                                                }
                                            }
                                            if (lData != lFirstByteOfData)
                                            {
                                                return false;
                                            }
                                        }
                                    }
                                    pColor = BBColor.FromArgb(m_oPaletteEntries[lFirstByteOfData & 1]);
                                    return true;
                                }
                        }
                        return false;
                    }
                #endregion
                #region 8-Bit Bitmaps
                case PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed:
                    {
                        byte lFirstByteOfData = m_oData[0];
                        for (int lRowIndex = lHeight - 1; lRowIndex >= 0; lRowIndex--)
                        {
                            // We read the graphic image from bottom-left to top-right.
                            lRowStart = lRowIndex * m_iStride;

                            for (int lColumnIndex = 0; lColumnIndex < lWidth; lColumnIndex++)
                            {
                                if (lFirstByteOfData != m_oData[lColumnIndex + lRowStart])
                                {
                                    return false;
                                }
                            }
                        }

                        pColor = BBColor.FromArgb(m_oPaletteEntries[lFirstByteOfData]);
                        return true;
                    }
                #endregion
                #region 24-Bit Bitmaps
                case PDFGraphicsTypes.PDFPixelFormat.Format24bppRgb:
                    {
                        byte lRed = m_oData[2];
                        byte lGreen = m_oData[1];
                        byte lBlue = m_oData[0];

                        for (int lRowIndex = lHeight - 1; lRowIndex >= 0; lRowIndex--)
                        {
                            lRowStart = lRowIndex * m_iStride;

                            for (int lColumnIndex = 0; lColumnIndex < lWidth; lColumnIndex++)
                            {
                                lLocation = (lRowStart + lColumnIndex * 3);

                                // Math.Abs on byte differences works in int, so the comparison
                                // cannot wrap.
                                if ((Math.Abs(lBlue - m_oData[lLocation]) > pColorPlay)
                                    || (Math.Abs(lGreen - m_oData[lLocation + 1]) > pColorPlay)
                                    || (Math.Abs(lRed - m_oData[lLocation + 2]) > pColorPlay))
                                {
                                    return false;
                                }
                            }
                        }

                        pColor = BBColor.FromArgb(lRed, lGreen, lBlue);
                        return true;
                    }
                #endregion
                #region 32-Bit Bitmaps
                case PDFGraphicsTypes.PDFPixelFormat.Format32bppArgb:
                    {
                        // Unlike the exact overload, transparency is not tested here.
                        byte lRed = m_oData[2];
                        byte lGreen = m_oData[1];
                        byte lBlue = m_oData[0];

                        for (int lRowIndex = lHeight - 1; lRowIndex >= 0; lRowIndex--)
                        {
                            lRowStart = lRowIndex * m_iStride;

                            for (int lColumnIndex = 0; lColumnIndex < lWidth; lColumnIndex++)
                            {
                                lLocation = (lRowStart + (lColumnIndex << 2));

                                if ((Math.Abs(lBlue - m_oData[lLocation]) > pColorPlay)
                                    || (Math.Abs(lGreen - m_oData[lLocation + 1]) > pColorPlay)
                                    || (Math.Abs(lRed - m_oData[lLocation + 2]) > pColorPlay))
                                {
                                    return false;
                                }
                            }
                        }

                        pColor = BBColor.FromArgb(lRed, lGreen, lBlue);
                        return true;
                    }
                    #endregion
            }
        }

        /// <summary>
        /// Just check to see if its image mask from this 1-bit table. If something gets through we're going to assume we're not image masking.
        /// </summary>
        public Boolean CheckImageMaskForTransparency()
        {
            // Large images are not checked in full.
            if (m_iWidth * m_iHeight > 1024)
            {
                // More than 1024 pixels return true without reading data. For example, 33 × 32 =
                // 1056.
                return true;
            }

            // For small 1bpp data the result is false only when every byte, padding included, is
            // zero. Other formats return true.
            if (m_ePDFPixelFormat == PDFGraphicsTypes.PDFPixelFormat.Format1bppIndexed)
            {
                foreach (var lValue in m_oData)
                {
                    if (lValue != 0)
                    {
                        return true;
                    }
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// For 1bpp the argument selects a colour to look for: 0 means some pixel inside the width
        /// has a clear bit, and any other value means some pixel has a set bit. For 8bpp it looks
        /// for that index. For 24/32bpp it looks for that packed value.
        /// </summary>
        private Boolean CheckForValue(int pValue)
        {
            int iRowStart = 0;


            switch (m_ePDFPixelFormat)
            {
                #region 1-Bit Bitmaps
                case PDFGraphicsTypes.PDFPixelFormat.Format1bppIndexed:
                    {
                        // Bytes that carry real pixels. Width 13 uses 2, and the 5 pixels of the
                        // last one are tested through the mask below.
                        int lBytesToCheck = m_iWidth / 8 + ((m_iWidth % 8) != 0 ? 1 : 0);
                        int lExtraBits = m_iWidth % 8;

                        //If we're looking for blackness.
                        if (pValue == 0)
                        {
                            // The value is inverted to the uniform pattern to test against.
                            // Finding a byte that breaks the pattern means the sought bit is
                            // present.
                            pValue = 0xFF;
                        }
                        else
                        {
                            pValue = 0;
                        }

                        byte lExtraBitMask = 0x00;
                        int lLastByteToCheck = lBytesToCheck - 1;

                        if (lExtraBits > 0)
                        {
                            switch (pValue)
                            {
                                case 0x00:
                                    lExtraBitMask = (byte)(0xFF - ((1 << (8 - lExtraBits)) - 1));
                                    break;
                                case 0xFF:
                                    lExtraBitMask = (byte)((1 << (8 - lExtraBits)) - 1);
                                    break;
                            }
                        }

                        for (int lRowIndex = m_iHeight - 1; lRowIndex >= 0; lRowIndex--)
                        {
                            iRowStart = lRowIndex * m_iStride; // We read the graphic image from bottom-left to top-right.

                            for (int lByteChecker = 0; lByteChecker < lBytesToCheck; lByteChecker++)
                            {
                                if (lByteChecker == lLastByteToCheck && lExtraBits > 0)
                                {
                                    switch (pValue)
                                    {
                                        case 0x00:
                                            if ((m_oData[lByteChecker + iRowStart] & lExtraBitMask) == 0)
                                            {
                                                continue;
                                            }
                                            else
                                            {
                                                return true;
                                            }
                                        case 0xFF:
                                            if ((m_oData[lByteChecker + iRowStart] | lExtraBitMask) == 0xFF)
                                            {
                                                continue;
                                            }
                                            else
                                            {
                                                return true;
                                            }
                                    }
                                }
                                // Any full byte that differs from the uniform pattern contains at
                                // least one pixel of the sought value.
                                if (m_oData[lByteChecker + iRowStart] != pValue)
                                {
                                    return true;
                                }
                            }
                        }

                        break;
                    }
                #endregion
                #region 8-Bit Bitmaps
                case PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed:
                    {

                        for (int lRowIndex = 0; lRowIndex < m_iHeight; lRowIndex++)
                        {
                            iRowStart = lRowIndex * m_iStride;

                            // Scans the padded stride, so padding bytes can also match the index.
                            for (int lColumnIndex = 0; lColumnIndex < m_iStride; lColumnIndex++)
                            {
                                if (m_oData[lColumnIndex + iRowStart] == pValue)
                                {
                                    return true;
                                }
                            }
                        }
                        break;
                    }
                #endregion
                #region 24-Bit Bitmaps
                case PDFGraphicsTypes.PDFPixelFormat.Format24bppRgb:
                    {
                        for (int lRowIndex = 0; lRowIndex < m_iHeight; lRowIndex++)
                        {
                            iRowStart = lRowIndex * m_iStride;

                            for (int lColumnIndex = 0; lColumnIndex < m_iWidth; lColumnIndex++)
                            {
                                // Packed without alpha, so only values below 0x01000000 can ever
                                // match.
                                if (((m_oData[iRowStart + lColumnIndex * 3 + 2] << 8 | m_oData[iRowStart + lColumnIndex * 3 + 1]) << 8 | m_oData[iRowStart + lColumnIndex * 3]) == pValue)
                                {
                                    return true;
                                }
                            }
                        }

                        break;
                    }
                #endregion
                #region 32-Bit Bitmaps
                case PDFGraphicsTypes.PDFPixelFormat.Format32bppArgb:
                    {
                        for (int lRowIndex = 0; lRowIndex < m_iHeight; lRowIndex++)
                        {
                            iRowStart = lRowIndex * m_iStride;

                            for (int lColumnIndex = 0; lColumnIndex < m_iWidth; lColumnIndex++)
                            {
                                // Packs all four bytes, so the match must include the alpha byte
                                // in the top bits.
                                if ((((m_oData[iRowStart + lColumnIndex * 4 + 3] << 8 | m_oData[iRowStart + lColumnIndex * 4 + 2]) << 8 | m_oData[iRowStart + lColumnIndex * 4 + 1]) << 8 | m_oData[iRowStart + lColumnIndex * 4]) == pValue)
                                {
                                    return true;
                                }
                            }
                        }

                        break;
                    }
                    #endregion
            }


            return false;
        }

        /// <summary>
        /// Draws this bitmap scaled onto a new pWidth × pHeight surface from the factory, reads it
        /// back as a new bitmap and returns it. This bitmap is not changed.
        /// </summary>
        public PDFBitmap DownSample(Dependencies.IPDFGraphicsFactory pdfGraphicsFactory, int pWidth, int pHeight)
        {
            var bmp = pdfGraphicsFactory.CreateRenderableBitmap(this);
            var surface = pdfGraphicsFactory.CreateRenderSurface(pWidth, pHeight);
            var graphics = pdfGraphicsFactory.CreatePDFGraphics(surface, APDFGraphicsType.Normal, 1);
            graphics.DrawImage(bmp, new BBRectangleF(0, 0, pWidth, pHeight), null, null, PixelSnapMode.Grow);

            // The pixels are read back from the surface before the graphics object is disposed.
            var pdfBitmap = surface.GetPDFBitmap();

            graphics.Dispose();

            return pdfBitmap;
        }

        /// <summary>
        /// Flip data vertically. This is irreversible.
        /// </summary>
        public void FlipVertical()
        {
            // Slow copy
            var oldData = new byte[m_oData.Length];
            // Row i is copied to row height − 1 − i in a new array. For example, with height 4,
            // row 0 swaps with row 3 and row 1 with row 2.
            for (var i = m_iHeight - 1; i >= 0; i--)
            {
                Array.Copy(m_oData, i * m_iStride, oldData, (m_iHeight - 1 - i)* m_iStride, m_iStride);
            }
            // The bitmap now points at the new array. Shallow clones that shared the old one keep
            // the unflipped pixels.
            m_oData = oldData;
        }

        /// <summary>
        /// Visits pixels row by row and writes the raw value where the predicate holds. The byte
        /// SetPixel accepts only indexed formats and throws NotSupportedException for 24/32bpp at
        /// the first match.
        /// </summary>
        public void SetPixels(PixelPredicate predicate, byte value)
        {
            for (int y = 0; y < this.Height; y++)
            {
                for (int x = 0; x < this.Width; x++)
                {
                    if (predicate(x, y))
                        this.SetPixel(x, y, value);
                }
            }
        }

        /// <summary>
        /// Colour variant: the colour SetPixel accepts only 24/32bpp and throws
        /// NotSupportedException for indexed formats at the first match.
        /// </summary>
        public void SetPixels(PixelPredicate predicate, BBColor color)
        {
            for (int y = 0; y < this.Height; y++)
            {
                for (int x = 0; x < this.Width; x++)
                {
                    if (predicate(x, y))
                        this.SetPixel(x, y, color);
                }
            }
        }

        /// <summary>
        /// Decodes one pixel into a BBColor. The offset is y × stride plus the pixel's byte
        /// position, with no range check on x or y.
        /// </summary>
        public BBColor GetPixel(int x, int y)
        {
            switch (PDFPixelFormat)
            {
                case PDFGraphicsTypes.PDFPixelFormat.Format32bppArgb:
                    {
                        // Bytes are blue, green, red, alpha in that order, matching how
                        // FillRectangle and SetPixel write them.
                        var offset = y * this.Stride + x * 4;
                        byte blue = m_oData[offset + 0];
                        byte green = m_oData[offset + 1];
                        byte red = m_oData[offset + 2];
                        byte alpha = m_oData[offset + 3];
                        return BBColor.FromArgb(alpha, red, green, blue);
                    }
                case PDFGraphicsTypes.PDFPixelFormat.Format24bppRgb:
                    {
                        var offset = y * this.Stride + x * 3;
                        byte blue = m_oData[offset + 0];
                        byte green = m_oData[offset + 1];
                        byte red = m_oData[offset + 2];
                        return BBColor.FromArgb(red, green, blue);
                    }
                case PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed:
                    {
                        var offset = y * this.Stride + x;
                        byte index = m_oData[offset];
                        // The stored byte is a palette index, so the colour depends on the current
                        // palette.
                        var value = m_oPaletteEntries[index];
                        return BBColor.FromArgb(value);
                    }
                case PDFGraphicsTypes.PDFPixelFormat.Format1bppIndexed:
                    {
                        var offset = y * this.Stride + x / 8;
                        // The leftmost pixel is the top bit. For example, x = 10 reads byte 1, bit
                        // 5 (mask 0x20).
                        var bit = 7 - x % 8;
                        bool pixel = (m_oData[offset] & (1 << bit)) > 0;
                        return pixel ? BBColor.FromArgb(m_oPaletteEntries[1]) : BBColor.FromArgb(m_oPaletteEntries[0]);
                    }
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// For 8bpp the value is stored as a palette index. For 1bpp any nonzero value sets the
        /// pixel's bit and zero clears it.
        /// </summary>
        private void SetPixel(int x, int y, byte value)
        {
            switch (PDFPixelFormat)
            {
                case PDFGraphicsTypes.PDFPixelFormat.Format32bppArgb:
                case PDFGraphicsTypes.PDFPixelFormat.Format24bppRgb:
                    throw new NotSupportedException();
                case PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed:
                    {
                        var offset = y * this.Stride + x;
                        m_oData[offset] = value;
                        break; 
                    }
                case PDFGraphicsTypes.PDFPixelFormat.Format1bppIndexed:
                    {
                        var offset = y * this.Stride + x / 8;
                        var bit = 7 - x % 8;
                        // The other bits of the byte are preserved by the OR or AND with a
                        // single-bit mask.
                        if (value > 0)
                            m_oData[offset] |= (byte)(1 << bit);
                        else
                            m_oData[offset] &= (byte)~(1 << bit);
                        break;
                    }
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }


        /// <summary>
        /// Writes blue, green, red and, for 32bpp, alpha, the order GetPixel reads back.
        /// </summary>
        private void SetPixel(int x, int y, BBColor color)
        {
            switch (PDFPixelFormat)
            {
                case PDFGraphicsTypes.PDFPixelFormat.Format32bppArgb:
                    {
                        var offset = y * this.Stride + x * 4;
                        m_oData[offset + 0] = color.B;
                        m_oData[offset + 1] = color.G;
                        m_oData[offset + 2] = color.R;
                        m_oData[offset + 3] = color.A;
                        break;
                    }
                case PDFGraphicsTypes.PDFPixelFormat.Format24bppRgb:
                    {
                        var offset = y * this.Stride + x * 3;
                        m_oData[offset + 0] = color.B;
                        m_oData[offset + 1] = color.G;
                        m_oData[offset + 2] = color.R;
                        break;
                    }
                case PDFGraphicsTypes.PDFPixelFormat.Format1bppIndexed:
                case PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed:
                    throw new NotSupportedException();
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

    }
}
