/*
 * Inspects and exports the raw pixel buffer of a DrawImageTiny. The two IsSolidColor overloads
 * report whether every pixel matches the first one and return that color. CheckForValue reports
 * whether a given pixel value occurs anywhere, and the remaining members save the image through
 * its native bitmap, compute scan line offsets and hand out palette copies. Each scan reads
 * m_oData row by row at i * m_iStride and looks only at the m_iWidth pixels of a row, so stride
 * padding is never compared. Multi-byte pixels are stored blue first, then green, red and, for 32
 * bpp, alpha. In 1 bpp data the leftmost pixel is the highest bit of a byte, which is why a
 * partial last byte is masked from the top.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Imaging;
using System.IO;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphicsWin.GDI;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;

namespace DradeZa.PDFGraphicsWin.DrawImage
{
    public partial class DrawImageTiny : IRenderableBitmapGDI
    {
        #region Inner classes

        private enum ClipState
        {
            none,
            contains, 
            intersects,
            clipped
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Returns true with the shared color only when every pixel equals the first pixel exactly;
        /// pColor stays White on every false result. Rows are walked from the last to the first,
        /// and a pixel format not listed below falls through to false.
        /// </summary>
        public bool IsSolidColor(out BBColor pColor)
        {
            pColor = BBColor.White;
            int iBitmapWidth = m_iWidth;
            int iBitmapHeight = m_iHeight;
            int iRow = 0;
            int iPixel = 0;
            switch (m_ePDFPixelFormat)
            {
                case PDFPixelFormat.Format1bppIndexed:
                {
                    // iByteWidth rounds the width up to whole bytes and iBitRemains counts the
                    // pixels used in the last byte, e.g. a width of 13 gives 2 bytes with 5 used
                    // bits.
                    int iByteWidth = iBitmapWidth / 8 + ((iBitmapWidth % 8) != 0 ? 1 : 0);
                    int iBitRemains = iBitmapWidth % 8;
                    byte bVal = m_oData[0];
                    // A 1 bpp image can only pass if its first byte is all zeros or all ones; any
                    // mixed first byte ends at the return false after this switch.
                    switch (bVal)
                    {
                        // Just black or white
                        case 0x00:
                        case 0xff:
                        {
                            byte bBitMask = 0;
                            int iLastByteIndex = iByteWidth - 1;
                            // The mask covers the bits that matter in a partial last byte: for
                            // 0x00 it holds the top iBitRemains bits, for 0xff it holds the unused
                            // low bits. With iBitRemains = 3, (1 << 5) - 1 is 0x1F, so the 0x00
                            // mask is 0xE0 and the 0xff mask is 0x1F.
                            if (iBitRemains > 0)
                            {
                                switch (bVal)
                                {
                                    case 0x00:
                                        bBitMask = (byte) (0xff - ((1 << (8 - iBitRemains)) - 1));
                                        break;
                                    case 0xff:
                                        bBitMask = (byte) ((1 << (8 - iBitRemains)) - 1);
                                        break;
                                }
                            }
                            for (int i = iBitmapHeight - 1; i >= 0; --i)
                            {
                                iRow = i * m_iStride;
                                for (int j = 0; j < iByteWidth; j++)
                                {
                                    byte bFull = m_oData[j + iRow];
                                    // For the partial last byte only the used bits are tested:
                                    // with 0x00 they must all be clear, and with 0xff OR-ing in
                                    // the unused bits must give 0xff. The continue moves on to the
                                    // next byte of the enclosing loop, and a failed test reaches
                                    // return false.
                                    if (j == iLastByteIndex && iBitRemains > 0)
                                    {
                                        switch (bVal)
                                        {
                                            case 0x00:
                                                if ((bFull & bBitMask) == 0)
                                                    continue;
                                                break;
                                            case 0xff:
                                                if ((bFull | bBitMask) == 0xff)
                                                    continue;
                                                break;
                                        }
                                        return false;
                                    }
                                    if (bFull != bVal)
                                        return false;
                                }
                            }
                            // bVal & 0x01 turns 0x00 into palette index 0 and 0xff into palette
                            // index 1.
                            pColor = BBColor.FromArgb(m_oPaletteEntries[bVal & 0x01]);
                            return true;
                        }
                    }
                    return false;
                }
                case PDFPixelFormat.Format8bppIndexed:
                {
                    // Every pixel index must equal the first byte; the color is then looked up in
                    // the palette at that index.
                    byte bVal = m_oData[0];
                    for (int i = iBitmapHeight - 1; i >= 0; --i)
                    {
                        iRow = i * m_iStride;
                        for (int j = 0; j < iBitmapWidth; j++)
                        {
                            if (bVal != m_oData[j + iRow])
                                return false;
                        }
                    }
                    pColor = BBColor.FromArgb(m_oPaletteEntries[bVal]);
                    return true;
                }
                case PDFPixelFormat.Format24bppRgb:
                {
                    // Pixels are stored blue, green, red, so offset 2 of the first pixel is its
                    // red byte.
                    byte bRed = m_oData[0 + 2];
                    byte bGreen = m_oData[0 + 1];
                    byte bBlue = m_oData[0 + 0];
                    for (int i = iBitmapHeight - 1; i >= 0; --i)
                    {
                        iRow = i * m_iStride;
                        for (int j = 0; j < iBitmapWidth; ++j)
                        {
                            // iPixel is the row offset plus three bytes per pixel; because j stops
                            // at the width, padding bytes at the end of a row are skipped.
                            iPixel = iRow + j * 3;
                            if (bBlue != m_oData[iPixel + 0]
                                || bGreen != m_oData[iPixel + 1]
                                || bRed != m_oData[iPixel + 2])
                            {
                                return false;
                            }
                        }
                    }
                    pColor = BBColor.FromArgb(bRed, bGreen, bBlue);
                    return true;
                }
                case PDFPixelFormat.Format32bppArgb:
                {
                    // Any transparency in the first pixel rejects the image at once, and since
                    // every pixel must also match all four bytes, only fully opaque images pass;
                    // the returned color is built from red, green and blue only.
                    byte bCheck = m_oData[3];
                    if (bCheck != 0xff)
                        return false;

                    byte bRed = m_oData[0 + 2];
                    byte bGreen = m_oData[0 + 1];
                    byte bBlue = m_oData[0 + 0];
                    for (int i = iBitmapHeight - 1; i >= 0; --i)
                    {
                        iRow = i * m_iStride;
                        for (int j = 0; j < iBitmapWidth; ++j)
                        {
                            iPixel = iRow + j * 4;
                            if (bBlue != m_oData[iPixel + 0]
                                || bGreen != m_oData[iPixel + 1]
                                || bRed != m_oData[iPixel + 2]
                                || bCheck != m_oData[iPixel + 3])
                            {
                                return false;
                            }
                        }
                    }
                    pColor = BBColor.FromArgb(bRed, bGreen, bBlue);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// used to detect mostly-solid colours
        /// </summary>
        public bool IsSolidColor(out BBColor pColor, int pColorPlay, bool pSizeLimit)
        {
            // Tolerant variant: pColorPlay is the largest allowed per-channel difference from the
            // first pixel, and it applies only to 24 and 32 bpp data, while 1 and 8 bpp data are
            // still compared exactly. pColor stays White on every false result.
            pColor = BBColor.White;
            int iBitmapWidth = this.m_iWidth;
            int iBitmapHeight = this.m_iHeight;
            // With pSizeLimit set, images narrower or shorter than 8 pixels are never reported as
            // solid.
            if (pSizeLimit)
            {
                if (iBitmapWidth < 8 || iBitmapHeight < 8)
                {
                    return false;
                }
            }
            switch (this.m_ePDFPixelFormat)
            {
                case PDFPixelFormat.Format1bppIndexed:
                {
                    // Same masked 1 bpp test as the exact overload; pColorPlay has no effect on
                    // it.
                    int iByteWidth = iBitmapWidth / 8 + ((iBitmapWidth % 8) != 0 ? 1 : 0);
                    int iBitRemains = iBitmapWidth % 8;
                    byte bVal = this.m_oData[0];
                    switch (bVal)
                    {
                        // Just black or white
                        case 0x00:
                        case 0xff:
                        {
                            int iLastByteIndex = iByteWidth - 1;
                            byte bBitMask = 0;
                            if (iBitRemains > 0)
                            {
                                switch (bVal)
                                {
                                    case 0x00:
                                        bBitMask = (byte) (0xff - ((1 << (8 - iBitRemains)) - 1));
                                        break;
                                    case 0xff:
                                        bBitMask = (byte) ((1 << (8 - iBitRemains)) - 1);
                                        break;
                                }
                            }
                            int iRow;
                            for (int i = iBitmapHeight - 1; i >= 0; --i)
                            {
                                iRow = i * this.m_iStride;
                                for (int j = 0; j < iByteWidth; j++)
                                {
                                    byte bFull = this.m_oData[j + iRow];
                                    if (j == iLastByteIndex && iBitRemains > 0)
                                    {
                                        switch (bVal)
                                        {
                                            case 0x00:
                                                if ((bFull & bBitMask) == 0)
                                                    continue;
                                                break;
                                            case 0xff:
                                                if ((bFull | bBitMask) == 0xff)
                                                    continue;
                                                break;
                                        }
                                        return false;
                                    }
                                    if (bFull != bVal)
                                        return false;
                                }
                            }
                            pColor = BBColor.FromArgb(this.m_oPaletteEntries[bVal & 0x01]);
                            return true;
                        }
                    }
                    return false;
                }
                case PDFPixelFormat.Format8bppIndexed:
                {
                    byte bVal = this.m_oData[0];
                    int iRow;
                    for (int i = iBitmapHeight - 1; i >= 0; --i)
                    {
                        iRow = i * this.m_iStride;
                        for (int j = 0; j < iBitmapWidth; j++)
                        {
                            if (bVal != this.m_oData[j + iRow])
                                return false;
                        }
                    }
                    pColor = BBColor.FromArgb(this.m_oPaletteEntries[bVal]);
                    return true;
                }
                case PDFPixelFormat.Format24bppRgb:
                {
                    byte bRed = this.m_oData[0 + 2];
                    byte bGreen = this.m_oData[0 + 1];
                    byte bBlue = this.m_oData[0 + 0];
                    int iPixel;
                    int iRow;
                    for (int i = iBitmapHeight - 1; i >= 0; --i)
                    {
                        iRow = i * this.m_iStride;
                        for (int j = 0; j < iBitmapWidth; ++j)
                        {
                            iPixel = iRow + j * 3;
                            // A pixel fails when any channel differs from the first pixel by more
                            // than pColorPlay, e.g. with pColorPlay 4 and a first red of 200, reds
                            // from 196 to 204 pass and 205 fails. The reported color is the first
                            // pixel, not an average.
                            if (Math.Abs(bRed - this.m_oData[iPixel + 2]) > pColorPlay
                                || Math.Abs(bGreen - this.m_oData[iPixel + 1]) > pColorPlay
                                || Math.Abs(bBlue - this.m_oData[iPixel + 0]) > pColorPlay)
                            {
                                return false;
                            }
                        }
                    }
                    pColor = BBColor.FromArgb(bRed, bGreen, bBlue);
                    return true;
                }
                case PDFPixelFormat.Format32bppArgb:
                {
                    // Alpha is neither checked nor compared in this branch, unlike the exact
                    // overload, so translucent images can pass.
                    byte bRed = this.m_oData[0 + 2];
                    byte bGreen = this.m_oData[0 + 1];
                    byte bBlue = this.m_oData[0 + 0];
                    int iPixel;
                    int iRow;
                    for (int i = iBitmapHeight - 1; i >= 0; --i)
                    {
                        iRow = i * this.m_iStride;
                        for (int j = 0; j < iBitmapWidth; ++j)
                        {
                            iPixel = iRow + j * 4;
                            if (Math.Abs(bBlue - this.m_oData[iPixel]) > pColorPlay
                                || Math.Abs(bGreen - this.m_oData[iPixel + 1]) > pColorPlay
                                || Math.Abs(bRed - this.m_oData[iPixel + 2]) > pColorPlay)
                            {
                                return false;
                            }
                        }
                    }
                    pColor = BBColor.FromArgb(bRed, bGreen, bBlue);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Checks the raw byte data against the given value.
        /// </summary>
        /// <param name="pValue">value to be checked against</param>
        private bool CheckForValue(int pValue)
        {
            // Returns true as soon as some pixel holds pValue, and false when none does or the
            // format is not handled. For 24 bpp pValue is compared with red << 16 | green << 8 |
            // blue, and for 32 bpp alpha occupies the top byte as well.
            int iRow = 0;
            switch (this.m_ePDFPixelFormat)
            {
                case PDFPixelFormat.Format1bppIndexed:
                    int iByteWidth = (this.m_iWidth / 8) + ((this.m_iWidth % 8) != 0 ? 1 : 0); // 1bpp special consideration for width % 8 != 0
                    int iBitRemains = this.m_iWidth % 8;
                    // For 1 bpp the scan looks for bytes that differ from the opposite value:
                    // pValue 0x00 searches for any clear bit, and any other pValue searches for
                    // any set bit. Since each pixel is 0 or 1, differing from the opposite means
                    // holding the sought value.
                    pValue = pValue == 0x00 ? 0xff : 0x00;
                    
                    byte bBitMask = 0;
                    int iLastByteIndex = iByteWidth - 1;
                    if (iBitRemains > 0)
                    {
                        switch (pValue)
                        {
                            case 0x00:
                                bBitMask = (byte)(0xff - ((1 << (8 - iBitRemains)) - 1));
                                break;
                            case 0xff:
                                bBitMask = (byte)((1 << (8 - iBitRemains)) - 1);
                                break;
                        }
                    }
                    // A partial last byte is masked as in IsSolidColor, so unused low bits can
                    // never produce a match.
                    for (int i = this.m_iHeight - 1; i >= 0; --i)
                    {
                        iRow = i * this.m_iStride;
                        for (int j = 0; j < iByteWidth; j++)
                        {
                            if (j == iLastByteIndex && iBitRemains > 0)
                            {
                                switch (pValue)
                                {
                                    case 0x00:
                                        if ((this.m_oData[j + iRow] & bBitMask) == 0)
                                            continue;
                                        break;
                                    case 0xff:
                                        if ((this.m_oData[j + iRow] | bBitMask) == 0xff)
                                            continue;
                                        break;
                                }
                                return true;
                            }
                            if (this.m_oData[j + iRow] != pValue)
                                return true;
                        }
                    }
                    break;

                case PDFPixelFormat.Format8bppIndexed:
                    // Unlike the 1 bpp scan, the remaining formats walk rows from the top down,
                    // which only changes which match is found first, not the result.
                    for (int i = 0; i < this.m_iHeight; ++i)
                    {
                        iRow = i * this.m_iStride;
                        // This loop runs across the pixel width only, so padding bytes at the end
                        // of each row are not compared.
                        for (int j = 0; j < this.m_iWidth; ++j)
                        {
                            if (this.m_oData[iRow + j] == pValue)
                                return true;
                        }
                    }
                    break;

                case PDFPixelFormat.Format24bppRgb:
                    for (int i = 0; i < this.m_iHeight; ++i)
                    {
                        iRow = i * this.m_iStride;
                        for (int j = 0; j < this.m_iWidth; ++j)
                        {
                            if (((((this.m_oData[iRow + j * 3 + 2] << 8) |
                                this.m_oData[iRow + j * 3 + 1]) << 8) |
                                this.m_oData[iRow + j * 3]) == pValue)
                            {
                                return true;
                            }
                        }
                    }
                    break;

                case PDFPixelFormat.Format32bppArgb:
                    for (int i = 0; i < this.m_iHeight; ++i)
                    {
                        iRow = i * this.m_iStride;
                        for (int j = 0; j < this.m_iWidth; ++j)
                        {
                            // The packed value is a signed int, so a pixel with alpha 0xFF yields
                            // a negative number; pValue must be given in that signed form, e.g.
                            // opaque black is unchecked((int)0xFF000000), which is -16777216.
                            if (((((((this.m_oData[iRow + j * 4 + 3] << 8) |
                                this.m_oData[iRow + j * 4 + 2]) << 8) |
                                this.m_oData[iRow + j * 4 + 1]) << 8) |
                                this.m_oData[iRow + j * 4]) == pValue)
                            {
                                return true;
                            }
                        }
                    }
                    break;
            }
            return false;
        }

        #endregion

        #region Public Methods

        [SuppressMessage("Microsoft.Usage", "CA2202:Do not dispose objects multiple times")]
        public void Save(Stream pStream, PDFImageFormat pImageFormat)
        {
            // A temporary native bitmap is created for each call, written to pStream in
            // pImageFormat, and disposed when the using block ends.
            using (PDFBitmapGDI loBitmap = this.GetNativeBitmap())
            {
                loBitmap.Save(pStream, pImageFormat);
            }
        }

        /// <summary>
        /// Returns the byte offset of the given scan line in the bitmap data.
        /// </summary>
        public int GetScanLinePosition(int pLineIndex)
        {
            return m_iStride * pLineIndex;
        }

        public string PaletteEntriesAsString
        {
            get
            {
                return PDFBitmap.GetPaletteEntriesAsString(this.PaletteEntries);
            }
        }

        /// <summary>
        /// Always returns false for this image type.
        /// </summary>
        public bool IsStrideBroken()
        {
            return false;
        }

        protected internal enum MaskType
        {
            None,
            ColorMask,
            Simple,
            SMask,
            ManualMask, BasedOnOpacity // an image with its own alpha channel (built from a bitmap with alpha); the opacity-driven state the loops compare with
        }

        /// <summary>
        /// Hands out a copy of the shared 1 bpp or 8 bpp palette, so a caller can change entries
        /// without altering the static table; any other format has no palette and yields null.
        /// </summary>
        public static int[] BuildPaletteArray(PDFPixelFormat pFormat)
        {
            switch (pFormat)
            {
                case PDFPixelFormat.Format1bppIndexed:
                    return BMP1BIT_PALETTE_ENTRIES.Clone() as int[];

                case PDFPixelFormat.Format8bppIndexed:
                    return BMP8BIT_PALETTE_ENTRIES.Clone() as int[];

                default:
                    break;
            }
            return null;
        }

        #endregion
    }
}
