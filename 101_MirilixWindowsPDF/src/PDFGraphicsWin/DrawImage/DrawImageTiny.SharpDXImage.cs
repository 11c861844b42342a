/*
 * Turns a small image held as a raw byte buffer into a Direct2D bitmap and draws it.
 * GetSharpDXImage reads m_oData according to the pixel format (packed one-bit, palette index, RGB
 * or RGBA) and an orientation, and writes four-byte premultiplied pixels into a DataStream in the
 * order the output image needs, so flips and quarter turns happen during the copy. The
 * quarter-turn orientations give a bitmap whose width and height are swapped. Each orientation
 * whose name starts with Swap emits the pixels of one other orientation with the output rows
 * reversed: SwapRG and SwapBG of Normal, SwapBGPlus180Rot of Rot180, SwapBGPlus90RotR of
 * Plus90RotR, SwapRGPlus270RotL of Minus90RotL. Draw takes the orientation from m_oDrawPoints,
 * builds the bitmap, draws it and disposes it.
 */
using System;
using System.Drawing;

using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFTypes.Extended;
using DradeZa.PDFTypes.Functions;
using DradeZa.Util;
using Mirilix.Windows.PDF.PDFGraphicsWin.DX;

using SharpDX;
using SharpDX.Direct2D1;

using PDFPixelFormat = DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat;

namespace Mirilix.Windows.PDF.PDFGraphicsWin.DrawImage
{
    /// <summary>
    /// Converts m_oData into a device bitmap on every draw call; the dimensions, stride, pixel
    /// format, draw points and byte constants come from ADrawImage.
    /// </summary>
    public class DrawImageTiny : ADrawImage
    {
        /// <summary>
        /// Source pixels as rows of m_iStride bytes starting at offset m_iStride * row. Per pixel
        /// they hold one bit, one palette index byte, kRGBbytesPerPixel bytes, or
        /// kARGBbytesPerPixel bytes with alpha at offset 3, depending on m_ePDFPixelFormat.
        /// </summary>
        protected byte[] m_oData;

        /// <summary>
        /// Copies m_oData pixel by pixel into a stream in output order, so the returned bitmap
        /// already holds the requested flip or quarter turn. Each branch pairs an outer loop over
        /// output rows with an inner loop over output columns and reads the matching source pixel.
        /// The caller owns the returned bitmap and must dispose it.
        /// </summary>
        public Bitmap1 GetSharpDXImage(DeviceContext pGraphics, OrthogonalEnum pOrthogonal)
        {
            Bitmap1 sharpDXBmp = null;

            // Sized for the output pixels, not the source stride: m_iHeight * m_iWidth pixels of
            // kBytesPerPixel each, the same total whether or not the dimensions are swapped. Every
            // branch writes four bytes per pixel, either one int or four single bytes.
            using (var stream = new DataStream(m_iHeight * m_iWidth * kBytesPerPixel, true, true))
            {
                // Set by each quarter-turn traversal (SwapBGPlus90RotR, SwapRGPlus270RotL,
                // Plus90RotR, Minus90RotL) in every format, because those emit one source column
                // per output row and so need a bitmap that is m_iHeight wide and m_iWidth tall.
                bool inverseWidthAndHeight = false;
                // Fetched once before the format switch. Only the BinaryIndexed and ARGBIndexed
                // branches read it; RGB and RGBA build their colours from the data.
                int[] colors = GetPalettePremultiplied();
                // Starts the timing of the copy loop, ended with the same name once the stream is
                // full, so the two names must stay equal.
                PDFUtil.Report.TimerStart("ImageDraw.FillStream");
                // A format with no case here writes nothing, and the bitmap is still created from
                // the stream as allocated.
                switch (m_ePDFPixelFormat)
                {
                    // One bit per pixel, packed from the high bit down, so the leftmost pixel of
                    // each byte is its top bit. A row uses ceil(m_iWidth / 8) bytes, and any
                    // unused low bits of the last byte lie past m_iWidth.
                    case PDFPixelFormat.BinaryIndexed:
                        {
                            // A clear bit selects palette entry 0 and a set bit entry 1, so the
                            // palette must hold at least two entries.
                            int offColor = colors[0];
                            int onColor = colors[1];
                            int widthIndex = 0;
                            int lineMax;
                            int lineIndex;
                            int fullWidth;
                            int mask;
                            // First bit tested in a row's last byte, the lowest bit that holds a
                            // pixel. For example width 10 gives remainder 2, so the mask starts at
                            // bit 6; a width that is a multiple of 8 gives 1 << 0, bit 0.
                            int startMask = kLSB << ((kBitsPerByte - m_iWidth % kBitsPerByte) % kBitsPerByte);
                            // An orientation with no case falls to default and leaves the stream
                            // unwritten.
                            switch (pOrthogonal)
                            {
                                // Rows are read from the last to the first and each row from left
                                // to right, so the output is the source flipped top to bottom.
                                case OrthogonalEnum.SwapRG:
                                case OrthogonalEnum.SwapBG:
                                    {
                                        for (int i = m_iHeight - 1; i >= 0; i--)
                                        {
                                            widthIndex = 0;
                                            // Start of source row i; lineMax is the start of the
                                            // next row.
                                            lineIndex = m_iStride * i;
                                            lineMax = lineIndex + m_iStride;
                                            // Visits every byte of the stride, padding included;
                                            // once widthIndex reaches m_iWidth the inner while
                                            // writes nothing, so trailing bytes are read but emit
                                            // no pixels.
                                            for (int j = lineIndex; j < lineMax; j++)
                                            {//write the next byte

                                                byte pixel = m_oData[j];
                                                int index = 0;
                                                // Stops at whichever ends first, the eight bits of
                                                // the byte or the row's pixel count, so the last
                                                // byte of a row with width 10 yields only 2 pixels.
                                                while (widthIndex < m_iWidth && index < kBitsPerByte)
                                                {
                                                    // Writes the chosen palette value as one four-byte
                                                    // int, a whole output pixel.
                                                    stream.Write((pixel & kMSB) == 0 ? offColor : onColor);

                                                    index++;
                                                    widthIndex++;
                                                    // The compound shift truncates back to byte. That
                                                    // drops the bit just tested and moves the next pixel
                                                    // into the top position tested by kMSB.
                                                    pixel <<= 1;
                                                }
                                            }
                                        }
                                        break;
                                    }
                                // Output row r holds source column m_iWidth - 1 - r read from the
                                // bottom row up, so source columns run right to left and each
                                // becomes one output row of m_iHeight pixels.
                                case OrthogonalEnum.SwapBGPlus90RotR:
                                    {
                                        inverseWidthAndHeight = true;
                                        // Offset of the first byte of the last row; adding a byte
                                        // column and stepping back by m_iStride walks that column
                                        // upward.
                                        lineMax = (m_iHeight - 1) * m_iStride;
                                        // Index of the last byte holding pixels. For example width
                                        // 10 needs 1 + 1 = 2 bytes, giving index 1; width 16 needs
                                        // exactly 2, also giving index 1.
                                        fullWidth = m_iWidth / kBitsPerByte + ((m_iWidth % kBitsPerByte) > 0 ? 1 : 0) - 1;
                                        mask = startMask;
                                        // Walks byte columns from right to left. widthIndex is not
                                        // reset and counts source columns over the whole image,
                                        // which caps the total at m_iWidth.
                                        for (int j = fullWidth; j >= 0; j--)
                                        {
                                            // Bits are taken from low to high, which is right to
                                            // left in pixel order. For width 10 the first byte
                                            // column starts at bit 6, emitting pixel 9 and then
                                            // pixel 8 from bit 7; after the reset, byte 0 gives
                                            // pixels 7 down to 0.
                                            for (int i = mask; i < 256 && widthIndex < m_iWidth; i <<= 1, widthIndex++)
                                            {
                                                lineIndex = lineMax + j;

                                                // The walk ends after reading row 0, emitting one
                                                // pixel per source row, bottom to top.
                                                while (lineIndex >= 0)
                                                {
                                                    stream.Write((m_oData[lineIndex] & i) == 0 ? offColor : onColor);

                                                    lineIndex -= m_iStride;
                                                }
                                            }
                                            // Only the rightmost byte column can be partly filled;
                                            // every column to its left uses all eight bits from
                                            // bit 0.
                                            mask = kLSB;
                                        }
                                        break;
                                    }
                                // Rows are read last to first and each row right to left, so the
                                // output is the source turned through 180 degrees.
                                case OrthogonalEnum.SwapBGPlus180Rot:
                                    {
                                        // The number of bytes holding pixels, not the last index,
                                        // because lineMax here is one past the last used byte of
                                        // the row.
                                        fullWidth = m_iWidth / kBitsPerByte + ((m_iWidth % kBitsPerByte) > 0 ? 1 : 0);
                                        for (int i = m_iHeight - 1; i >= 0; i--)
                                        {
                                            widthIndex = 0;
                                            mask = startMask;
                                            lineIndex = m_iStride * i;
                                            lineMax = lineIndex + fullWidth;

                                            // Steps from the rightmost used byte back to the first
                                            // byte of the row, skipping padding bytes past the
                                            // pixels.
                                            for (int j = lineMax - 1; j >= lineIndex; j--)
                                            {
                                                byte pixel = m_oData[j];
                                                // Low bit first, so pixels inside each byte also
                                                // come out right to left; widthIndex stops the row
                                                // after m_iWidth pixels.
                                                for (int k = mask; k < 256 && widthIndex < m_iWidth; k <<= 1, widthIndex++)
                                                {
                                                    stream.Write((pixel & k) == 0 ? offColor : onColor);
                                                }
                                                // The partial mask applies only to the first byte
                                                // read in each row, which is the rightmost byte.
                                                // It is reset to bit 0 here and restored at the
                                                // start of each row.
                                                mask = kLSB;
                                            }
                                        }
                                        break;
                                    }
                                // Output row r holds source column m_iWidth - 1 - r read from the
                                // top row down, so source columns run right to left with
                                // dimensions swapped.
                                case OrthogonalEnum.SwapRGPlus270RotL:
                                    {
                                        inverseWidthAndHeight = true;
                                        // One past the last byte of the buffer; stepping a byte
                                        // column forward by m_iStride until this limit visits
                                        // every row top to bottom.
                                        lineMax = m_iHeight * m_iStride;
                                        fullWidth = m_iWidth / kBitsPerByte + ((m_iWidth % kBitsPerByte) > 0 ? 1 : 0) - 1;
                                        mask = startMask;
                                        for (int j = fullWidth; j >= 0; j--)
                                        {
                                            for (int i = mask; i < 256 && widthIndex < m_iWidth; i <<= 1, widthIndex++)
                                            {
                                                lineIndex = j;

                                                // Emits one pixel per source row for the current
                                                // bit, so each source column becomes an output row
                                                // of m_iHeight pixels.
                                                while (lineIndex < lineMax)
                                                {
                                                    stream.Write((m_oData[lineIndex] & i) == 0 ? offColor : onColor);

                                                    lineIndex += m_iStride;
                                                }
                                            }
                                            mask = kLSB;
                                        }
                                        break;
                                    }
                                // Straight copy: rows top to bottom, pixels left to right, high
                                // bit first within each byte.
                                case OrthogonalEnum.Normal:
                                    {
                                        for (int i = 0; i < m_iHeight; i++)
                                        {
                                            widthIndex = 0;
                                            lineIndex = m_iStride * i;
                                            lineMax = lineIndex + m_iStride;

                                            for (int j = lineIndex; j < lineMax; j++)
                                            {
                                                byte pixel = m_oData[j];
                                                int index = 0;
                                                while (widthIndex < m_iWidth && index < kBitsPerByte)
                                                {
                                                    stream.Write((pixel & kMSB) == 0 ? offColor : onColor);
                                                    index++;
                                                    widthIndex++;
                                                    // The explicit cast does the same truncation as the
                                                    // compound shift in the flip branch, keeping only
                                                    // the eight bits of the byte.
                                                    pixel = (byte)(pixel << 1);
                                                }
                                            }
                                        }
                                        break;
                                    }
                                // Output row r holds source column r read from the bottom row up,
                                // so columns run left to right and the bitmap is m_iHeight wide.
                                case OrthogonalEnum.Plus90RotR:
                                    {
                                        inverseWidthAndHeight = true;
                                        lineMax = (m_iHeight - 1) * m_iStride;
                                        fullWidth = 0;
                                        // fullWidth is reused here as the byte column index,
                                        // running over the whole stride; bytes past the pixels are
                                        // visited but emit nothing because widthIndex has reached
                                        // m_iWidth.
                                        while (fullWidth < m_iStride)
                                        {
                                            mask = kMSB;
                                            // Bits are taken from the high bit down, left to right
                                            // in pixel order; the shift ends the byte when mask
                                            // reaches zero.
                                            while (mask > 0 && widthIndex < m_iWidth)
                                            {
                                                lineIndex = lineMax + fullWidth;
                                                while (lineIndex >= 0)
                                                {
                                                    stream.Write((m_oData[lineIndex] & mask) == 0 ? offColor : onColor);

                                                    lineIndex -= m_iStride;
                                                }
                                                mask >>= 1;
                                                widthIndex++;
                                            }
                                            fullWidth++;
                                        }
                                        break;
                                    }
                                // Rows stay top to bottom while each row is read right to left, so
                                // the output is the source mirrored left to right.
                                case OrthogonalEnum.Rot180:
                                    {
                                        fullWidth = m_iWidth / kBitsPerByte + ((m_iWidth % kBitsPerByte) > 0 ? 1 : 0);
                                        // The partial starting mask applies to each row's
                                        // rightmost byte; it is reset to bit 0 inside the loop
                                        // and restored for every row.
                                        for (int i = 0; i < m_iHeight; i++)
                                        {
                                            widthIndex = 0;
                                            mask = startMask;
                                            lineIndex = m_iStride * i;
                                            lineMax = lineIndex + fullWidth;
                                            for (int j = lineMax - 1; j >= lineIndex; j--)
                                            {
                                                byte pixel = m_oData[j];
                                                for (int k = mask; k < 256 && widthIndex < m_iWidth; k <<= 1, widthIndex++)
                                                {
                                                    stream.Write((pixel & k) == 0 ? offColor : onColor);
                                                }
                                                mask = kLSB;
                                            }
                                        }
                                        break;
                                    }
                                // Output row r holds source column r read from the top row down,
                                // so output pixel (r, c) is source pixel (c, r) with the
                                // dimensions swapped.
                                case OrthogonalEnum.Minus90RotL:
                                    {
                                        inverseWidthAndHeight = true;
                                        lineMax = m_iHeight * m_iStride;
                                        fullWidth = 0;
                                        while (fullWidth < m_iStride)
                                        {
                                            mask = kMSB;
                                            while (mask > 0 && widthIndex < m_iWidth)
                                            {
                                                // Byte column fullWidth in row 0; adding m_iStride
                                                // reaches the same column in each following row
                                                // until lineMax.
                                                lineIndex = fullWidth;
                                                while (lineIndex < lineMax)
                                                {
                                                    stream.Write((m_oData[lineIndex] & mask) == 0 ? offColor : onColor);
                                                    lineIndex += m_iStride;
                                                }
                                                mask >>= 1;
                                                widthIndex++;
                                            }
                                            fullWidth++;
                                        }
                                        break;
                                    }
                                // Unlisted orientations write no pixels for this format.
                                default:
                                    break;
                            }
                            break;
                        }
                    // One palette index byte per pixel; each output pixel is the int palette entry
                    // for that byte.
                    case PDFPixelFormat.ARGBIndexed:
                        {
                            int lineMax;
                            int lineIndex;
                            switch (pOrthogonal)
                            {
                                // Rows from the last to the first, each row left to right: the
                                // source flipped top to bottom.
                                case OrthogonalEnum.SwapRG:
                                case OrthogonalEnum.SwapBG:
                                    {
                                        for (int i = m_iHeight - 1; i >= 0; i--)
                                        {
                                            lineIndex = m_iStride * i;
                                            // With one byte per pixel the row's pixels end
                                            // m_iWidth bytes in, so any stride padding is never
                                            // read.
                                            lineMax = lineIndex + m_iWidth;

                                            for (int j = lineIndex; j < lineMax; j++)
                                            {
                                                // The index byte selects the colour, so every index
                                                // present in m_oData must be below the palette
                                                // length or the lookup throws.
                                                stream.Write(colors[m_oData[j]]);
                                            }
                                        }
                                        break;
                                    }
                                // Output row r is source column m_iWidth - 1 - r read bottom to
                                // top, so columns run right to left.
                                case OrthogonalEnum.SwapBGPlus90RotR:
                                    {
                                        inverseWidthAndHeight = true;
                                        lineMax = (m_iHeight - 1) * m_iStride;

                                        // Each j is a source column; lineMax + j is that column in
                                        // the last row, and the walk steps up one row at a time
                                        // until the offset goes below zero.
                                        for (int j = m_iWidth - 1; j >= 0; j--)
                                        {
                                            lineIndex = lineMax + j;
                                            while (lineIndex >= 0)
                                            {
                                                stream.Write(colors[m_oData[lineIndex]]);

                                                lineIndex -= m_iStride;
                                            }
                                        }
                                        break;
                                    }
                                // Rows from last to first, each read from its last pixel back to
                                // its first: a 180 degree turn.
                                case OrthogonalEnum.SwapBGPlus180Rot:
                                    {
                                        for (int i = m_iHeight - 1; i >= 0; i--)
                                        {
                                            lineIndex = m_iStride * i;
                                            lineMax = lineIndex + m_iWidth;

                                            // Starts at offset lineIndex + m_iWidth - 1, the row's
                                            // rightmost pixel.
                                            for (int j = lineMax - 1; j >= lineIndex; j--)
                                            {
                                                stream.Write(colors[m_oData[j]]);
                                            }
                                        }
                                        break;
                                    }
                                // Output row r is source column m_iWidth - 1 - r read top to
                                // bottom, dimensions swapped.
                                case OrthogonalEnum.SwapRGPlus270RotL:
                                    {
                                        inverseWidthAndHeight = true;
                                        lineMax = m_iHeight * m_iStride;

                                        for (int j = m_iWidth - 1; j >= 0; j--)
                                        {
                                            lineIndex = j;
                                            while (lineIndex < lineMax)
                                            {
                                                stream.Write(colors[m_oData[lineIndex]]);

                                                lineIndex += m_iStride;
                                            }
                                        }
                                        break;
                                    }
                                // Straight copy of each row's first m_iWidth index bytes, top to
                                // bottom.
                                case OrthogonalEnum.Normal:
                                    {
                                        for (int i = 0; i < m_iHeight; i++)
                                        {
                                            lineIndex = m_iStride * i;
                                            lineMax = lineIndex + m_iWidth;
                                            for (int j = lineIndex; j < lineMax; j++)
                                            {
                                                stream.Write(colors[m_oData[j]]);
                                            }
                                        }
                                        break;
                                    }
                                // Output row r is source column r read bottom to top, dimensions
                                // swapped.
                                case OrthogonalEnum.Plus90RotR:
                                    {
                                        inverseWidthAndHeight = true;
                                        lineMax = (m_iHeight - 1) * m_iStride;

                                        for (int j = 0; j < m_iWidth; j++)
                                        {
                                            lineIndex = lineMax + j;
                                            while (lineIndex >= 0)
                                            {
                                                stream.Write(colors[m_oData[lineIndex]]);

                                                lineIndex -= m_iStride;
                                            }
                                        }
                                        break;
                                    }
                                // Rows top to bottom, each read right to left: a left-to-right
                                // mirror.
                                case OrthogonalEnum.Rot180:
                                    {
                                        for (int i = 0; i < m_iHeight; i++)
                                        {
                                            lineIndex = m_iStride * i;
                                            lineMax = lineIndex + m_iWidth;
                                            for (int j = lineMax - 1; j >= lineIndex; j--)
                                            {
                                                stream.Write(colors[m_oData[j]]);
                                            }
                                        }
                                        break;
                                    }
                                // Output row r is source column r read top to bottom, so output
                                // pixel (r, c) is source pixel (c, r).
                                case OrthogonalEnum.Minus90RotL:
                                    {
                                        inverseWidthAndHeight = true;
                                        lineMax = m_iHeight * m_iStride;

                                        for (int j = 0; j < m_iWidth; j++)
                                        {
                                            lineIndex = j;
                                            while (lineIndex < lineMax)
                                            {
                                                stream.Write(colors[m_oData[lineIndex]]);

                                                lineIndex += m_iStride;
                                            }
                                        }
                                        break;
                                    }
                                // Unlisted orientations write no pixels for this format.
                                default:
                                    break;
                            }
                            break;
                        }
                    // Colour pixels of kRGBbytesPerPixel bytes, of which the first three are read.
                    // Each becomes one opaque int without a palette.
                    case PDFPixelFormat.RGB:
                        {
                            int lineMax;
                            int lineIndex;
                            switch (pOrthogonal)
                            {
                                // Rows from the last to the first, pixels left to right: the
                                // source flipped top to bottom.
                                case OrthogonalEnum.SwapRG:
                                case OrthogonalEnum.SwapBG:
                                    {
                                        for (int i = m_iHeight - 1; i >= 0; i--)
                                        {
                                            lineIndex = m_iStride * i;
                                            // Byte offset just past the row's last pixel; j steps
                                            // one whole pixel at a time so the three channel reads
                                            // stay aligned.
                                            lineMax = lineIndex + m_iWidth * kRGBbytesPerPixel;
                                            for (int j = lineIndex; j < lineMax; j += kRGBbytesPerPixel)
                                            {
                                                // Written little-endian, this int lays down source
                                                // bytes 0, 1 and 2 in that order followed by an
                                                // alpha byte of 0xFF, the same byte layout the RGBA
                                                // branches write one byte at a time for opaque
                                                // pixels.
                                                stream.Write((int)(unchecked((int)0xFF000000)
                                                                   | ((m_oData[j + 2] << 8 //b
                                                                   | m_oData[j + 1]) << 8 //g
                                                                   | m_oData[j + 0]))); //r
                                            }
                                        }
                                        break;
                                    }
                                // Output row r is source column m_iWidth - 1 - r read bottom to
                                // top, so columns run right to left with dimensions swapped.
                                case OrthogonalEnum.SwapBGPlus90RotR:
                                    {
                                        inverseWidthAndHeight = true;
                                        lineMax = (m_iHeight - 1) * m_iStride;
                                        // j is the byte offset of a source column inside a row,
                                        // starting at the last pixel and stepping back one pixel
                                        // per output row.
                                        for (int j = (m_iWidth - 1) * kRGBbytesPerPixel; j >= 0; j -= kRGBbytesPerPixel)
                                        {
                                            lineIndex = lineMax + j;
                                            while (lineIndex >= 0)
                                            {
                                                stream.Write((int)(unchecked((int)0xFF000000)
                                                                   | ((m_oData[lineIndex + 2] << 8 //b
                                                                   | m_oData[lineIndex + 1]) << 8 //g
                                                                   | m_oData[lineIndex + 0]))); //r

                                                lineIndex -= m_iStride;
                                            }
                                        }
                                        break;
                                    }
                                // Rows from last to first, each read from its last pixel back: a
                                // 180 degree turn.
                                case OrthogonalEnum.SwapBGPlus180Rot:
                                    {
                                        for (int i = m_iHeight - 1; i >= 0; i--)
                                        {
                                            lineIndex = m_iStride * i;
                                            lineMax = lineIndex + m_iWidth * kRGBbytesPerPixel;
                                            // Starts one pixel before lineMax, at the first byte
                                            // of the row's rightmost pixel, and stops after the
                                            // pixel at lineIndex.
                                            for (int j = lineMax - kRGBbytesPerPixel; j >= lineIndex; j -= kRGBbytesPerPixel)
                                            {
                                                stream.Write((int)(unchecked((int)0xFF000000)
                                                                   | ((m_oData[j + 2] << 8 //b
                                                                   | m_oData[j + 1]) << 8 //g
                                                                   | m_oData[j + 0]))); //r
                                            }
                                        }
                                        break;
                                    }
                                // Output row r is source column m_iWidth - 1 - r read top to
                                // bottom, dimensions swapped.
                                case OrthogonalEnum.SwapRGPlus270RotL:
                                    {
                                        inverseWidthAndHeight = true;
                                        lineMax = m_iHeight * m_iStride;
                                        for (int j = (m_iWidth - 1) * kRGBbytesPerPixel; j >= 0; j -= kRGBbytesPerPixel)
                                        {
                                            lineIndex = j;
                                            while (lineIndex < lineMax)
                                            {
                                                stream.Write((int)(unchecked((int)0xFF000000)
                                                                   | ((m_oData[lineIndex + 2] << 8 //b
                                                                   | m_oData[lineIndex + 1]) << 8 //g
                                                                   | m_oData[lineIndex + 0]))); //r
                                                lineIndex += m_iStride;
                                            }
                                        }
                                        break;
                                    }
                                // Straight copy: rows top to bottom, pixels left to right, each
                                // packed with opaque alpha.
                                case OrthogonalEnum.Normal:
                                    {
                                        for (int i = 0; i < m_iHeight; i++)
                                        {
                                            lineIndex = m_iStride * i;
                                            lineMax = lineIndex + m_iWidth * kRGBbytesPerPixel;
                                            for (int j = lineIndex; j < lineMax; j += kRGBbytesPerPixel)
                                            {
                                                stream.Write((int)(unchecked((int)0xFF000000)
                                                                   | ((m_oData[j + 2] << 8 //b
                                                                   | m_oData[j + 1]) << 8 //g
                                                                   | m_oData[j + 0]))); //r
                                            }
                                        }
                                        break;
                                    }
                                // Output row r is source column r read bottom to top, dimensions
                                // swapped.
                                case OrthogonalEnum.Plus90RotR:
                                    {
                                        inverseWidthAndHeight = true;
                                        lineMax = (m_iHeight - 1) * m_iStride;
                                        // The bound is in bytes, m_iWidth pixels of
                                        // kRGBbytesPerPixel each, so j visits the first byte of
                                        // every pixel in a row.
                                        for (int j = 0; j < m_iWidth * kRGBbytesPerPixel; j += kRGBbytesPerPixel)
                                        {
                                            lineIndex = lineMax + j;
                                            while (lineIndex >= 0)
                                            {
                                                stream.Write((int)(unchecked((int)0xFF000000)
                                                                   | ((m_oData[lineIndex + 2] << 8 //b
                                                                   | m_oData[lineIndex + 1]) << 8 //g
                                                                   | m_oData[lineIndex + 0]))); //r
                                                lineIndex -= m_iStride;
                                            }
                                        }
                                        break;
                                    }
                                // Rows top to bottom, each read right to left: a left-to-right
                                // mirror.
                                case OrthogonalEnum.Rot180:
                                    {
                                        for (int i = 0; i < m_iHeight; i++)
                                        {
                                            lineIndex = m_iStride * i;
                                            lineMax = lineIndex + m_iWidth * kRGBbytesPerPixel;
                                            for (int j = lineMax - kRGBbytesPerPixel; j >= lineIndex; j -= kRGBbytesPerPixel)
                                            {
                                                stream.Write((int)(unchecked((int)0xFF000000)
                                                                   | ((m_oData[j + 2] << 8 //b
                                                                   | m_oData[j + 1]) << 8 //g
                                                                   | m_oData[j + 0]))); //r
                                            }
                                        }
                                        break;
                                    }
                                // Output row r is source column r read top to bottom, so output
                                // pixel (r, c) is source pixel (c, r).
                                case OrthogonalEnum.Minus90RotL:
                                    {
                                        inverseWidthAndHeight = true;
                                        lineMax = m_iHeight * m_iStride;
                                        for (int j = 0; j < m_iWidth * kRGBbytesPerPixel; j += kRGBbytesPerPixel)
                                        {
                                            lineIndex = j;
                                            while (lineIndex < lineMax)
                                            {
                                                stream.Write((int)(unchecked((int)0xFF000000)
                                                                   | ((m_oData[lineIndex + 2] << 8 //b
                                                                   | m_oData[lineIndex + 1]) << 8 //g
                                                                   | m_oData[lineIndex + 0]))); //r
                                                lineIndex += m_iStride;
                                            }
                                        }
                                        break;
                                    }
                                // Unlisted orientations write no pixels for this format.
                                default:
                                    break;
                            }
                            break;
                        }
                    // Colour pixels with alpha at byte offset 3. Each pixel is written
                    // premultiplied to match the bitmap's premultiplied alpha mode, with special
                    // cases for zero and opaque alpha.
                    case PDFPixelFormat.RGBA:
                        {
                            int lineMax;
                            int lineIndex;
                            switch (pOrthogonal)
                            {
                                // Rows from last to first, pixels left to right: the source
                                // flipped top to bottom.
                                case OrthogonalEnum.SwapRG:
                                case OrthogonalEnum.SwapBG:
                                    {
                                        for (int i = m_iHeight - 1; i >= 0; i--)
                                        {
                                            lineIndex = m_iStride * i;
                                            // Like the other RGBA branches, this flip stops at
                                            // m_iWidth pixels.
                                            lineMax = lineIndex + m_iWidth * kARGBbytesPerPixel;

                                            for (int j = lineIndex; j < lineMax; j += kARGBbytesPerPixel)
                                            {
                                                // The alpha byte decides how the three colour bytes
                                                // are written for this pixel.
                                                byte ratio = m_oData[j + 3];
                                                switch (ratio)
                                                {
                                                    // A zero int fills all four bytes, giving a
                                                    // transparent pixel with every channel zero, which
                                                    // is the premultiplied form of any colour at zero
                                                    // alpha.
                                                    case 0x00:
                                                        {
                                                            stream.Write(0);
                                                            break;
                                                        }
                                                    // For the opaque value the colour bytes are copied
                                                    // unchanged, so they skip the multiply and shift of
                                                    // the default case.
                                                    case kOpaqueAlpha://alpha is 0%, so no need to multiply by transparent
                                                        {
                                                            stream.WriteByte(m_oData[j + 0]);
                                                            stream.WriteByte(m_oData[j + 1]);
                                                            stream.WriteByte(m_oData[j + 2]);
                                                            stream.WriteByte(kOpaqueAlpha); //a
                                                            break;
                                                        }
                                                    // Premultiplies by multiplying each channel by alpha
                                                    // and shifting right by 8, a division by 256. For
                                                    // example alpha 128 and channel 200 give 25600 >> 8
                                                    // = 100.
                                                    default:
                                                        {
                                                            stream.WriteByte((byte)((ratio * m_oData[j + 0]) >> kBitsPerByte)); //r
                                                            stream.WriteByte((byte)((ratio * m_oData[j + 1]) >> kBitsPerByte)); //g
                                                            stream.WriteByte((byte)((ratio * m_oData[j + 2]) >> kBitsPerByte)); //b
                                                            stream.WriteByte(ratio); //a
                                                            break;
                                                        }
                                                }
                                            }
                                        }
                                        break;
                                    }
                                // Output row r is source column m_iWidth - 1 - r read bottom to
                                // top, dimensions swapped; the alpha handling matches the flip
                                // branch.
                                case OrthogonalEnum.SwapBGPlus90RotR:
                                    {
                                        inverseWidthAndHeight = true;
                                        lineMax = (m_iHeight - 1) * m_iStride;

                                        for (int j = (m_iWidth - 1) * kARGBbytesPerPixel; j >= 0; j -= kARGBbytesPerPixel)
                                        {
                                            lineIndex = lineMax + j;
                                            while (lineIndex >= 0)
                                            {
                                                byte ratio = m_oData[lineIndex + 3];
                                                switch (ratio)
                                                {
                                                    case 0x00:
                                                        {
                                                            stream.Write(0);
                                                            break;
                                                        }
                                                    case kOpaqueAlpha://alpha is 0%, so no need to multiply by transparent
                                                        {
                                                            stream.WriteByte(m_oData[lineIndex + 0]);
                                                            stream.WriteByte(m_oData[lineIndex + 1]);
                                                            stream.WriteByte(m_oData[lineIndex + 2]);
                                                            stream.WriteByte(kOpaqueAlpha); //a
                                                            break;
                                                        }
                                                    default:
                                                        {
                                                            stream.WriteByte((byte)((ratio * m_oData[lineIndex + 0]) >> kBitsPerByte)); //r
                                                            stream.WriteByte((byte)((ratio * m_oData[lineIndex + 1]) >> kBitsPerByte)); //g
                                                            stream.WriteByte((byte)((ratio * m_oData[lineIndex + 2]) >> kBitsPerByte)); //b
                                                            stream.WriteByte(ratio); //a
                                                            break;
                                                        }
                                                }

                                                lineIndex -= m_iStride;
                                            }
                                        }
                                        break;
                                    }
                                // Rows from last to first, each read from its last pixel back: a
                                // 180 degree turn with the same alpha handling.
                                case OrthogonalEnum.SwapBGPlus180Rot:
                                    {
                                        for (int i = m_iHeight - 1; i >= 0; i--)
                                        {
                                            lineIndex = m_iStride * i;
                                            lineMax = lineIndex + m_iWidth * kARGBbytesPerPixel;
                                            for (int j = lineMax - kARGBbytesPerPixel; j >= lineIndex; j -= kARGBbytesPerPixel)
                                            {
                                                byte ratio = m_oData[j + 3];
                                                switch (ratio)
                                                {
                                                    case 0x00:
                                                        {
                                                            stream.Write(0);
                                                            break;
                                                        }
                                                    case kOpaqueAlpha://alpha is 0%, so no need to multiply by transparent
                                                        {
                                                            stream.WriteByte(m_oData[j + 0]);
                                                            stream.WriteByte(m_oData[j + 1]);
                                                            stream.WriteByte(m_oData[j + 2]);
                                                            stream.WriteByte(kOpaqueAlpha); //a
                                                            break;
                                                        }
                                                    default:
                                                        {
                                                            stream.WriteByte((byte)((ratio * m_oData[j + 0]) >> kBitsPerByte)); //r
                                                            stream.WriteByte((byte)((ratio * m_oData[j + 1]) >> kBitsPerByte)); //g
                                                            stream.WriteByte((byte)((ratio * m_oData[j + 2]) >> kBitsPerByte)); //b
                                                            stream.WriteByte(ratio); //a
                                                            break;
                                                        }
                                                }
                                            }
                                        }
                                        break;
                                    }
                                // Output row r is source column m_iWidth - 1 - r read top to
                                // bottom, dimensions swapped.
                                case OrthogonalEnum.SwapRGPlus270RotL:
                                    {
                                        inverseWidthAndHeight = true;
                                        lineMax = m_iHeight * m_iStride;

                                        for (int j = (m_iWidth - 1) * kARGBbytesPerPixel; j >= 0; j -= kARGBbytesPerPixel)
                                        {
                                            lineIndex = j;
                                            while (lineIndex < lineMax)
                                            {
                                                byte ratio = m_oData[lineIndex + 3];
                                                switch (ratio)
                                                {
                                                    case 0x00:
                                                        {
                                                            stream.Write(0);
                                                            break;
                                                        }
                                                    case kOpaqueAlpha://alpha is 0%, so no need to multiply by transparent
                                                        {
                                                            stream.WriteByte(m_oData[lineIndex + 0]);
                                                            stream.WriteByte(m_oData[lineIndex + 1]);
                                                            stream.WriteByte(m_oData[lineIndex + 2]);
                                                            stream.WriteByte(kOpaqueAlpha); //a
                                                            break;
                                                        }
                                                    default:
                                                        {
                                                            stream.WriteByte((byte)((ratio * m_oData[lineIndex + 0]) >> kBitsPerByte)); //r
                                                            stream.WriteByte((byte)((ratio * m_oData[lineIndex + 1]) >> kBitsPerByte)); //g
                                                            stream.WriteByte((byte)((ratio * m_oData[lineIndex + 2]) >> kBitsPerByte)); //b
                                                            stream.WriteByte(ratio); //a
                                                            break;
                                                        }
                                                }

                                                lineIndex += m_iStride;
                                            }
                                        }
                                        break;
                                    }
                                // Straight copy: rows top to bottom, pixels left to right, each
                                // premultiplied.
                                case OrthogonalEnum.Normal:
                                    {
                                        for (int i = 0; i < m_iHeight; i++)
                                        {
                                            lineIndex = m_iStride * i;
                                            lineMax = lineIndex + m_iWidth * kARGBbytesPerPixel;

                                            for (int j = lineIndex; j < lineMax; j += kARGBbytesPerPixel)
                                            {
                                                byte ratio = m_oData[j + 3];
                                                switch (ratio)
                                                {
                                                    case 0x00:
                                                        {
                                                            stream.Write(0);
                                                            break;
                                                        }
                                                    case kOpaqueAlpha://alpha is 0%, so no need to multiply by transparent
                                                        {
                                                            stream.WriteByte(m_oData[j + 0]);
                                                            stream.WriteByte(m_oData[j + 1]);
                                                            stream.WriteByte(m_oData[j + 2]);
                                                            stream.WriteByte(kOpaqueAlpha); //a
                                                            break;
                                                        }
                                                    default:
                                                        {
                                                            stream.WriteByte((byte)((ratio * m_oData[j + 0]) >> kBitsPerByte)); //r
                                                            stream.WriteByte((byte)((ratio * m_oData[j + 1]) >> kBitsPerByte)); //g
                                                            stream.WriteByte((byte)((ratio * m_oData[j + 2]) >> kBitsPerByte)); //b
                                                            stream.WriteByte(ratio); //a
                                                            break;
                                                        }
                                                }
                                            }
                                        }
                                        break;
                                    }
                                // Output row r is source column r read bottom to top, dimensions
                                // swapped.
                                case OrthogonalEnum.Plus90RotR:
                                    {
                                        inverseWidthAndHeight = true;
                                        lineMax = (m_iHeight - 1) * m_iStride;
                                        for (int j = 0; j < m_iWidth * kARGBbytesPerPixel; j += kARGBbytesPerPixel)
                                        {
                                            lineIndex = lineMax + j;
                                            while (lineIndex >= 0)
                                            {
                                                byte ratio = m_oData[lineIndex + 3];
                                                switch (ratio)
                                                {
                                                    case 0x00:
                                                        {
                                                            stream.Write(0);
                                                            break;
                                                        }
                                                    case kOpaqueAlpha://alpha is 0%, so no need to multiply by transparent
                                                        {
                                                            stream.WriteByte(m_oData[lineIndex + 0]);
                                                            stream.WriteByte(m_oData[lineIndex + 1]);
                                                            stream.WriteByte(m_oData[lineIndex + 2]);
                                                            stream.WriteByte(kOpaqueAlpha); //a
                                                            break;
                                                        }
                                                    default:
                                                        {
                                                            stream.WriteByte((byte)((ratio * m_oData[lineIndex + 0]) >> kBitsPerByte)); //r
                                                            stream.WriteByte((byte)((ratio * m_oData[lineIndex + 1]) >> kBitsPerByte)); //g
                                                            stream.WriteByte((byte)((ratio * m_oData[lineIndex + 2]) >> kBitsPerByte)); //b
                                                            stream.WriteByte(ratio); //a
                                                            break;
                                                        }
                                                }

                                                lineIndex -= m_iStride;
                                            }
                                        }
                                        break;
                                    }
                                // Rows top to bottom, each read right to left: a left-to-right
                                // mirror.
                                case OrthogonalEnum.Rot180:
                                    {
                                        for (int i = 0; i < m_iHeight; i++)
                                        {
                                            lineIndex = m_iStride * i;
                                            lineMax = lineIndex + m_iWidth * kARGBbytesPerPixel;
                                            for (int j = lineMax - kARGBbytesPerPixel; j >= lineIndex; j -= kARGBbytesPerPixel)
                                            {
                                                byte ratio = m_oData[j + 3];
                                                switch (ratio)
                                                {
                                                    case 0x00:
                                                        {
                                                            stream.Write(0);
                                                            break;
                                                        }
                                                    case kOpaqueAlpha://alpha is 0%, so no need to multiply by transparent
                                                        {
                                                            stream.WriteByte(m_oData[j + 0]);
                                                            stream.WriteByte(m_oData[j + 1]);
                                                            stream.WriteByte(m_oData[j + 2]);
                                                            stream.WriteByte(kOpaqueAlpha); //a
                                                            break;
                                                        }
                                                    default:
                                                        {
                                                            stream.WriteByte((byte)((ratio * m_oData[j + 0]) >> kBitsPerByte)); //r
                                                            stream.WriteByte((byte)((ratio * m_oData[j + 1]) >> kBitsPerByte)); //g
                                                            stream.WriteByte((byte)((ratio * m_oData[j + 2]) >> kBitsPerByte)); //b
                                                            stream.WriteByte(ratio); //a
                                                            break;
                                                        }
                                                }
                                            }
                                        }
                                        break;
                                    }
                                // Output row r is source column r read top to bottom, so output
                                // pixel (r, c) is source pixel (c, r).
                                case OrthogonalEnum.Minus90RotL:
                                    {
                                        inverseWidthAndHeight = true;
                                        lineMax = m_iHeight * m_iStride;
                                        for (int j = 0; j < m_iWidth * kARGBbytesPerPixel; j += kARGBbytesPerPixel)
                                        {
                                            lineIndex = j;
                                            while (lineIndex < lineMax)
                                            {
                                                byte ratio = m_oData[lineIndex + 3];
                                                switch (ratio)
                                                {
                                                    case 0x00:
                                                        {
                                                            stream.Write(0);
                                                            break;
                                                        }
                                                    case kOpaqueAlpha://alpha is 0%, so no need to multiply by transparent
                                                        {
                                                            stream.WriteByte(m_oData[lineIndex + 0]);
                                                            stream.WriteByte(m_oData[lineIndex + 1]);
                                                            stream.WriteByte(m_oData[lineIndex + 2]);
                                                            stream.WriteByte(kOpaqueAlpha); //a
                                                            break;
                                                        }
                                                    default:
                                                        {
                                                            stream.WriteByte((byte)((ratio * m_oData[lineIndex + 0]) >> kBitsPerByte)); //r
                                                            stream.WriteByte((byte)((ratio * m_oData[lineIndex + 1]) >> kBitsPerByte)); //g
                                                            stream.WriteByte((byte)((ratio * m_oData[lineIndex + 2]) >> kBitsPerByte)); //b
                                                            stream.WriteByte(ratio); //a
                                                            break;
                                                        }
                                                }
                                                lineIndex += m_iStride;
                                            }
                                        }
                                        break;
                                    }
                                // Unlisted orientations write no pixels for this format.
                                default:
                                    break;
                            }
                            break;
                        }
                }
                // Rewinds the cursor left at the end of the written pixels, so the bitmap below
                // reads the pixel data from its first byte.
                stream.Position = 0;
                PDFUtil.Report.TimerEnd("ImageDraw.FillStream");
                // Four bytes per pixel in B, G, R, A order with premultiplied alpha. The RGBA
                // branch premultiplies to suit this, and palette entries are written as
                // GetPalettePremultiplied returns them.
                BitmapProperties1 bitmapProps = new BitmapProperties1(new PixelFormat(SharpDX.DXGI.Format.B8G8R8A8_UNorm, AlphaMode.Premultiplied));
                PDFUtil.Report.TimerStart("ImageDraw.NewBitMap");
                // The pitch must equal the output row length, which for quarter turns is m_iHeight
                // pixels, not m_iWidth.
                if (inverseWidthAndHeight)
                {
                    // For example a 10 by 4 source turned a quarter gives a bitmap 4 wide and 10
                    // tall with a pitch of 4 * kBytesPerPixel bytes.
                    sharpDXBmp = new Bitmap1(pGraphics, new SharpDX.Size2(m_iHeight, m_iWidth), stream, m_iHeight * kBytesPerPixel, bitmapProps);
                }
                else
                {
                    sharpDXBmp = new Bitmap1(pGraphics, new SharpDX.Size2(m_iWidth, m_iHeight), stream, m_iWidth * kBytesPerPixel, bitmapProps);
                }
                PDFUtil.Report.TimerEnd("ImageDraw.NewBitMap");
            }
            // Direct2D copies the pixels into the new bitmap, so the bitmap stays valid after the
            // using block disposes the stream.
            return sharpDXBmp;
        }

        /// <summary>
        /// Builds an oriented bitmap for this draw and paints it onto pGraphics; the bitmap is
        /// disposed before returning, whether drawing succeeds or throws.
        /// </summary>
        public override void Draw(DeviceContext pGraphics, BBRectangle pBitmapRect)
        {
            // The orientation is used twice: to choose the copy order in GetSharpDXImage and to
            // choose the drawing path below.
            OrthogonalEnum orthogonal = (PDFRectangle.GetOrthogonalEnum(m_oDrawPoints));

            Bitmap1 sharpDXBmp = GetSharpDXImage(pGraphics, orthogonal);

            if (sharpDXBmp != null)
            {
                try
                {
                    switch ((orthogonal))
                    {
                        // Only SwapBG draws through a transform; every other value, SwapRG
                        // included, takes the bounding-rectangle path.
                        case OrthogonalEnum.SwapBG:
                            {
                                // Saved so the finally block can restore the context's transform
                                // for whatever is drawn next.
                                var backupMatrix = pGraphics.Transform;
                                try
                                {
                                    // The bitmap's natural rectangle; SwapBG does not swap
                                    // dimensions, so it is m_iWidth by m_iHeight.
                                    var nbBaseRectPoints = new BBRectangleF(0, 0, m_iWidth, m_iHeight);
                                    // Built from the natural rectangle and m_oDrawPoints; its six
                                    // elements feed the Direct2D transform below.
                                    var bbMatrix = new BBMatrix(nbBaseRectPoints, m_oDrawPoints);

                                    float[] values = bbMatrix.Elements;
                                    // Elements below 1e-5 in magnitude are forced to zero, so
                                    // rounding noise in the mapping leaves no tiny skew or offset
                                    // term in the transform.
                                    for (int i = 0; i < 6; i++)
                                        if (Math.Abs(values[i]) < 1e-05)
                                            values[i] = 0;
                                    Matrix3x2 transformMatrix = new Matrix3x2(values);

                                    // In SharpDX's row-vector convention this applies the image
                                    // mapping first and the existing transform after it.
                                    pGraphics.Transform = transformMatrix * backupMatrix;

                                    // With no destination rectangle the bitmap is drawn at its own
                                    // size from the origin, so its placement comes entirely from
                                    // the transform; nearest-neighbour sampling keeps pixel edges
                                    // hard when scaled.
                                    pGraphics.DrawBitmap(sharpDXBmp, 1, InterpolationMode.NearestNeighbor);
                                }
                                finally
                                {
                                    // Restores the saved transform even if drawing throws, so
                                    // later drawing on the shared context is not affected.
                                    pGraphics.Transform = backupMatrix;
                                }
                                break;
                            }
                        default:
                            {
                                // The axis-aligned rectangle enclosing the draw points; the pixel
                                // order from GetSharpDXImage supplies any flip or quarter turn,
                                // and this rectangle only scales and places the bitmap.
                                SharpDX.RectangleF oBoundingRect = SharpDXUtil.GetBoundingRect(m_oDrawPoints);
                                // Stretches the bitmap into the rectangle at full opacity with
                                // nearest-neighbour sampling and no source rectangle, so the whole
                                // bitmap is used.
                                pGraphics.DrawBitmap(sharpDXBmp, oBoundingRect, 1.0f, InterpolationMode.NearestNeighbor, null, null);
                                break;
                            }
                    }
                }
                finally
                {
                    // The bitmap is made for this one draw and is not cached, so it is released
                    // here in every case.
                    sharpDXBmp.Dispose();
                }
            }
        }

        public override void Draw(DeviceContext pGraphics, BBRectangle pBitmapRect, System.Drawing.Imaging.ImageAttributes ia)
        {
        }
    }
}
