/*
 * Converts an image's raw pixel buffer between 1bpp indexed, 8bpp indexed, 24bpp and 32bpp
 * layouts, reduces colour images to grey or interpolated indexed scales, adjusts hue, luminosity
 * and saturation, and builds or applies transparency masks. The converters share one pattern: they
 * keep the current buffer and stride in locals, call BuildData for the target format, then walk
 * rows from the last to the first, reading the old layout and writing the new one through m_oData
 * and m_iStride. Masking works on the two-entry palette of 1bpp images and on the alpha byte of
 * 32bppArgb pixels. The outcome is recorded in m_eTransparencyFlags, which GetSMask checks before
 * extracting alpha. ApplyMaskColors and ApplyImageMask call ConvertPixelFormat first so that they
 * have an alpha byte to write in place.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using DradeZa.ColorSpace;
using DradeZa.PDFGraphics.ColorSpace;
using DradeZa.PDFGraphics.CMapEncodings;
using DradeZa.Streams;
using DradeZa.Streams.MemoryStreams;
using Mirilix.Primatives;
using Mirilix.Primatives.Data.Page;
using DradeZa.AnnotationHandlers;
using DradeZa.PDFGraphics.DradeZaGraphics;
using DradeZa.PDFGraphics.DrawImage;
using DradeZa.PDFGraphics.Jbig2EncodeDecode;
using Mirilix.Utilities;
using Mirilix.Utilities.Redline;
using DradeZa.PDFGraphics.RenderingCore;

namespace DradeZa.PDFGraphics.DrawImage
{
    public partial class DrawImageTiny : ADrawImage {

        /// <summary>
        /// Convert the image data to a new pixel format
        /// </summary>
        public override bool ConvertPixelFormat(PixelFormat pPixelFormat)
        {
            //---------------------------------------------------//
            //--- returns true if format did not need to change
            //---------------------------------------------------//
            if (pPixelFormat == m_ePixelFormat)
            {
                // Equal formats need no rebuild, so the buffer is left untouched and the call
                // still reports success.
                return true;
            }

            // The outer switch picks the target format and each inner switch picks the current
            // one. Any pair without a case breaks out to the ArgumentException at the end; for
            // example, a Format32bppRgb target always throws, while 1bpp to 8bpp returns false
            // instead.
            switch (pPixelFormat)
            {
                // 1bpp output packs eight pixels per byte, most significant bit first, and a set
                // bit means the source pixel was judged white.
                case PixelFormat.Format1bppIndexed:
                    switch (m_ePixelFormat)
                    {
                        case PixelFormat.Format8bppIndexed:
                            {
                                // The old buffer and stride are kept in locals before BuildData,
                                // because the loop below writes through m_oData and m_iStride in
                                // the new layout while its reads still need the 8bpp layout.
                                Byte[] data = m_oData;
                                int stride = m_iStride;

                                // The palette maps each 8bpp index to a packed colour, and
                                // IfWhiteReturnTrue then classifies that colour.
                                int[] entryLine = m_oPaletteEntries;

                                //Build a new Data store
                                BuildData(m_iWidth, m_iHeight, pPixelFormat, true);

                                // The bit accumulator is zeroed once here; after that, each
                                // completed byte resets it.
                                Byte pixelArray = 0;
                                // Rows are processed from the last to the first. Each row's read
                                // offset uses the old stride and its write offset uses the new
                                // one.
                                for (int line = m_iHeight - 1; line >= 0; line--)
                                {
                                    int iStart = line * stride; //write line
                                    int iendredStart = line * m_iStride;

                                    int x = 0;
                                    // This loop walks every byte of the old row up to its stride,
                                    // one 8bpp pixel per byte, rather than stopping at m_iWidth.
                                    for (; x < stride; x++)
                                    {
                                        // A white pixel adds 1 to the low bit, and the shift below
                                        // moves it up, so the first pixel of each group of eight
                                        // ends in bit 7.
                                        if (IfWhiteReturnTrue(entryLine[data[x + iStart]]))
                                        {
                                            pixelArray++;
                                        }

                                        // After the eighth pixel of a group (x = 7, 15, ...) the
                                        // byte is complete and is stored without a further shift.
                                        // Example: with only pixel 0 white, the 1 is shifted seven
                                        // times and 0x80 is written.
                                        if (x % 8 == 7)
                                        {
                                            m_oData[iendredStart++] = pixelArray;
                                            pixelArray = 0;
                                        }
                                        else
                                        {
                                            pixelArray <<= 1;
                                        }
                                    }
                                    // A row whose length is not a multiple of eight leaves a
                                    // partial byte. It was already shifted once after its last
                                    // pixel, so 7 - x % 8 more shifts align it to the top.
                                    // Example: with 10 pixels and only pixel 9 white, the
                                    // accumulator holds 2 after the loop and is shifted by 5 to
                                    // 0x40, which is the bit for pixel 9.
                                    if (x % 8 != 0)
                                    {
                                        pixelArray <<= (7 - x % 8);
                                        m_oData[iendredStart] = pixelArray;
                                    }
                                }
                                return true;
                            }
                        // 24bpp to 1bpp uses a fixed brightness threshold on the pixel bytes
                        // instead of a palette lookup.
                        case PixelFormat.Format24bppRgb:
                            {
                                //---------------------------------------------------//
                                //--- Convert 24 bit RGB to 1bit with boolean logic
                                //--- 
                                //--- Things to note, DataStride in this case may 
                                //--- not be the image stride because the stride is 
                                //--- build to a div by 4, if DateStride != Stride
                                //--- theres two different areas in descructive
                                //--- read write on that aren't covered by BuildData()
                                //---------------------------------------------------//
                                Byte[] data = m_oData;
                                int stride = m_iStride;

                                //Build a new Data store
                                BuildData(m_iWidth, m_iHeight, pPixelFormat, true);

                                //Variables used throughout code
                                Byte pixelArray = 0;
                                // These variables live outside the loops. x must survive the inner
                                // loop so the tail test after it knows how many pixels are in the
                                // last byte, and width holds the channel byte currently being
                                // tested.
                                int x = 0;
                                int width = 0;
                                int count = 0;

                                for (int line = m_iHeight - 1; line >= 0; line--)
                                {
                                    // iStart steps through the old 24bpp rows and iendredStart
                                    // through the new packed rows, each using its own stride.
                                    int iStart = line * stride; //write line
                                    int iendredStart = line * m_iStride;

                                    for (x = 0; x < m_iWidth; x++)
                                    {
                                        // Each pixel occupies three bytes, so pixel x starts at x
                                        // * 3 past the row's old offset, and count then advances
                                        // one byte per channel.
                                        count = (x * 3) + iStart;

                                        //red
                                        width = data[count++];
                                        // A pixel is white only when each of its three bytes
                                        // exceeds 230. The checks short-circuit, so a dark first
                                        // byte skips the rest. Example: (240, 231, 229) fails on
                                        // the third byte and stays a 0 bit.
                                        if (width > 230)
                                        {
                                            //green
                                            width = data[count++];
                                            if (width > 230)
                                            {
                                                //blue
                                                width = data[count];
                                                if (width > 230)
                                                    pixelArray++;
                                            }
                                        }

                                        // Packing matches the 8bpp case: every eighth pixel
                                        // completes a byte, and any other pixel shifts the
                                        // accumulator left to make room.
                                        if (x % 8 == 7)
                                        {
                                            m_oData[iendredStart++] = pixelArray;
                                            pixelArray = 0;
                                        }
                                        else
                                        {
                                            pixelArray <<= 1;
                                        }
                                    }

                                    // The partial last byte of the row is aligned to the top bits,
                                    // exactly as in the 8bpp branch above.
                                    if (x % 8 != 0)
                                    {
                                        pixelArray <<= (7 - x % 8);
                                        m_oData[iendredStart] = pixelArray;
                                    }
                                }
                                return true;
                            }
                        // Both 32bpp variants are thresholded like 24bpp, stepping four bytes per
                        // pixel and reading only the first three.
                        case PixelFormat.Format32bppRgb:
                        case PixelFormat.Format32bppArgb:
                            {
                                //---------------------------------------------------//
                                //--- Convert 32 bit RGBA to 1bit with boolean logic
                                //--- 
                                //--- Things to note, DataStride in this case may 
                                //--- not be the image stride because the stride is 
                                //--- build to a div by 4, if DateStride != Stride
                                //--- theres two different areas in descructive
                                //--- read write on that aren't covered by BuildData()
                                //---------------------------------------------------//
                                Byte[] data = m_oData;
                                int stride = m_iStride;

                                //Build a new Data store
                                BuildData(m_iWidth, m_iHeight, pPixelFormat, true);

                                //Variables used throughout code
                                Byte pixelArray = 0;
                                int x = 0;
                                int width = 0;
                                int count = 0;

                                for (int line = m_iHeight - 1; line >= 0; line--)
                                {
                                    int iStart = line * stride; //write line
                                    int endStart = line * m_iStride; //write line

                                    for (x = 0; x < m_iWidth; x++)
                                    {
                                        // Byte 3 of each pixel is never read, so transparency has
                                        // no effect on the black-and-white result.
                                        count = (x * 4) + iStart;

                                        //red
                                        width = data[count++];
                                        if (width > 230)
                                        {
                                            //green
                                            width = data[count++];
                                            if (width > 230)
                                            {
                                                //blue
                                                width = data[count];
                                                if (width > 230)
                                                    pixelArray++;
                                            }
                                        }

                                        // Bytes are completed every eighth pixel, and the tail
                                        // after the loop handles widths that are not a multiple of
                                        // eight.
                                        if (x % 8 == 7)
                                        {
                                            m_oData[endStart++] = pixelArray;
                                            pixelArray = 0;
                                        }
                                        else
                                        {
                                            pixelArray <<= 1;
                                        }

                                    }

                                    if (x % 8 != 0)
                                    {
                                        pixelArray <<= (7 - x % 8);
                                        m_oData[endStart] = pixelArray;
                                    }
                                }
                                return true;
                            }
                    }
                    break;
                // 8bpp output is a grey level per pixel, paired with a grey palette from
                // BuildGreyScalePalette once the loop is done.
                case PixelFormat.Format8bppIndexed:
                    switch (m_ePixelFormat)
                    {
                        case PixelFormat.Format1bppIndexed:
                            //There are no logic that can provide a clean transition into 8 bit pixel from 1 bit pixels
                            return false;
                        case PixelFormat.Format24bppRgb:
                            {
                                //---------------------------------------------------//
                                //--- Convert 24 bit RGB to 8bit Grayscale indexed
                                //--- 
                                //--- Things to note, DataStride in this case may 
                                //--- not be the image stride because the stride is 
                                //--- build to a div by 4, if DateStride != Stride
                                //--- theres two different areas in descructive
                                //--- read write on that aren't covered by BuildData()
                                //---------------------------------------------------//
                                Byte[] data = m_oData;
                                int stride = m_iStride;

                                //Build a new Data store
                                BuildData(m_iWidth, m_iHeight, pPixelFormat, false);

                                //Variables used throughout code
                                for (int line = m_iHeight - 1; line >= 0; line--)
                                {
                                    int iStart = line * stride; //write line
                                    int iendredStart = line * m_iStride;

                                    for (int x = 0; x < m_iWidth; x++)
                                    {
                                        // Byte 0 is weighted 0.11, byte 1 0.59 and byte 2 0.30,
                                        // and the cast truncates the float sum. Example: bytes
                                        // (100, 100, 100) give 11 + 59 + 30 = 100, while (0, 0,
                                        // 200) give 60.
                                        m_oData[iendredStart + x] =
                                             (Byte)(0.11f * data[iStart + x * 3] +     //Blue
                                                    0.59f * data[iStart + x * 3 + 1] + //Green
                                                    0.30f * data[iStart + x * 3 + 2]); //Red 
                                    }
                                }
                                // The palette is rebuilt after the loop so that the new values are
                                // read as grey levels rather than through the old palette.
                                BuildGreyScalePalette();
                                return true;
                            }
                        case PixelFormat.Format32bppRgb:
                        case PixelFormat.Format32bppArgb:
                            {
                                //---------------------------------------------------//
                                //--- Convert 32 bit RGBA to 8bit Grayscale indexed
                                //--- 
                                //--- Things to note, DataStride in this case may 
                                //--- not be the image stride because the stride is 
                                //--- build to a div by 4, if DateStride != Stride
                                //--- theres two different areas in descructive
                                //--- read write on that aren't covered by BuildData()
                                //---------------------------------------------------//
                                Byte[] data = m_oData;
                                int stride = m_iStride;

                                //Build a new Data store
                                BuildData(m_iWidth, m_iHeight, pPixelFormat, false);

                                //Variables used throughout code
                                for (int line = m_iHeight - 1; line >= 0; line--)
                                {
                                    int iStart = line * stride; //write line
                                    int iendredStart = line * m_iStride;

                                    for (int x = 0; x < m_iWidth; x++)
                                    {
                                        // The weighting is the same as in the 24bpp case, with a
                                        // four-byte step; the byte at offset 3 takes no part.
                                        m_oData[iendredStart + x] =
                                             (Byte)(0.11f * data[iStart + x * 4] +     //Blue
                                                    0.59f * data[iStart + x * 4 + 1] + //Green
                                                    0.30f * data[iStart + x * 4 + 2]); //Red 
                                    }

                                }
                                BuildGreyScalePalette();
                                return true;
                            }
                    }
                    break;
                // 24bpp output expands indexed pixels through their palette and copies the first
                // three bytes of 32bpp pixels.
                case PixelFormat.Format24bppRgb:
                    switch (m_ePixelFormat)
                    {
                        case PixelFormat.Format1bppIndexed:
                            {
                                //---------------------------------------------------//
                                //--- Convert 1bit to 24bit with boolean logic
                                //--- 
                                //--- Things to note, the indexed palette is tested
                                //--- at 2, this is very quick and does not need to BuildData
                                //---------------------------------------------------//
                                int entries1 = m_oPaletteEntries[0];
                                // Only palette entries 0 and 1 are used. Each is split into its
                                // low, second and third bytes, which are written in that order as
                                // the three bytes of an output pixel.
                                int entries2 = m_oPaletteEntries[1];
                                Byte r1 = (Byte)(entries1);
                                Byte g1 = (Byte)(entries1 >> 8);
                                Byte b1 = (Byte)(entries1 >> 16);
                                Byte r2 = (Byte)(entries2);
                                Byte g2 = (Byte)(entries2 >> 8);
                                Byte b2 = (Byte)(entries2 >> 16);

                                Byte[] data = m_oData;
                                int stride = m_iStride;
                                int width = 0;

                                //Build a new Data store
                                BuildData(m_iWidth, m_iHeight, pPixelFormat, false);

                                Byte pixelArray;
                                for (int line = m_iHeight - 1; line >= 0; line--)
                                {
                                    // width counts output pixels across the row and is reset for
                                    // each row, so output stops at m_iWidth even when the last
                                    // source byte carries extra bits.
                                    width = 0; //write Width
                                    int iStart = line * stride; //write line
                                    int iendredStart = line * m_iStride;

                                    int x = 0;
                                    for (; x < stride; x++)
                                    {
                                        pixelArray = data[x + iStart];
                                        // Each source byte supplies up to eight pixels, tested at
                                        // bit 7 and then shifted left. A clear bit selects entry 0
                                        // and a set bit selects entry 1.
                                        for (int kk = 0; width < m_iWidth && kk < 8; kk++, width++)
                                        {
                                            if ((pixelArray & 0x80) == 0)
                                            {
                                                m_oData[iendredStart++] = r1;
                                                m_oData[iendredStart++] = g1;
                                                m_oData[iendredStart++] = b1;
                                            }
                                            else
                                            {
                                                m_oData[iendredStart++] = r2;
                                                m_oData[iendredStart++] = g2;
                                                m_oData[iendredStart++] = b2;
                                            }
                                            pixelArray <<= 1;
                                        }
                                    }
                                }
                                return true;
                            }
                        case PixelFormat.Format8bppIndexed:
                            {
                                //---------------------------------------------------//
                                //--- Convert 8bit indexed to 24bit since when indexed
                                //--- the 3 colors are the same.
                                //--- To build the new image pixel bytes were added
                                //--- but remember to handle the stride that are div
                                //--- by 4 but the 24bit wont be div by 4
                                //---
                                //--- Inside of the loops, there is no specail check
                                //--- with either stride or data store stride, it
                                //--- takes care of itself
                                //---------------------------------------------------//
                                int[] entryLine = m_oPaletteEntries;
                                Byte[] data = m_oData;
                                int stride = m_iStride;
                                int entries = 0;

                                //Build a new Data store
                                BuildData(m_iWidth, m_iHeight, pPixelFormat, false);


                                for (int line = m_iHeight - 1; line >= 0; line--)
                                {
                                    // Each 8bpp source pixel is one byte, and each output pixel
                                    // takes three bytes written in sequence from iendredStart.
                                    int iStart = line * stride; //write line
                                    int iendredStart = line * m_iStride;

                                    for (int x = 0; x < m_iWidth; x++)
                                    {
                                        entries = entryLine[data[x + iStart]];
                                        m_oData[iendredStart++] = (Byte)(entries); //red
                                        // The compound shift on this line changes entries itself,
                                        // so the next line shifts only eight more bits and reads
                                        // bits 16 to 23. Example: entry 0x00332211 writes 0x11,
                                        // 0x22 and 0x33.
                                        m_oData[iendredStart++] = (Byte)(entries >>= 8);            //green
                                        m_oData[iendredStart++] = (Byte)(entries >> 8);             //blue
                                    }
                                }
                                return true;
                            }
                        // The fourth byte of each 32bpp pixel is dropped, and the first three are
                        // copied in their existing order.
                        case PixelFormat.Format32bppRgb:
                        case PixelFormat.Format32bppArgb:
                            {
                                //---------------------------------------------------//
                                //--- Convert 32bpp to 24bpp
                                //--- 
                                //--- Just copying the 32bpp ignoring the alpha.
                                //--- Format24bppRgb build to div by 3 so the stride has
                                //--- to make the proper transition.
                                //---------------------------------------------------//
                                Byte[] data = m_oData;
                                int stride = m_iStride;
                                
                                //Build a new Data store
                                BuildData(m_iWidth, m_iHeight, pPixelFormat, false);
                                
                                for (int line = m_iHeight - 1; line >= 0; line--)
                                {
                                    int iStart = line * stride; //write line
                                    int iendredStart = line * m_iStride;

                                    for (int x = 0; x < m_iWidth; x++)
                                    {
                                        // tSt indexes the old four-byte pixel, while iendredStart
                                        // advances three bytes per pixel in the new row.
                                        int tSt = x * 4 + iStart;
                                        m_oData[iendredStart++] = data[tSt++];
                                        m_oData[iendredStart++] = data[tSt++];
                                        m_oData[iendredStart++] = data[tSt];
                                    }
                                }
                                return true;
                            }
                    }
                    break;
                // Only Format32bppArgb is a 32bpp target here; a request for Format32bppRgb finds
                // no case and throws.
                case PixelFormat.Format32bppArgb:
                    switch (m_ePixelFormat)
                    {
                        case PixelFormat.Format1bppIndexed:
                            {
                                //---------------------------------------------------//
                                //--- Convert 1bpp image to 32bpp
                                //---------------------------------------------------//
                                int entries1 = m_oPaletteEntries[0];
                                // This works like the 24bpp expansion, except that the top byte of
                                // each of the two palette entries becomes the fourth output byte,
                                // so the palette decides each pixel's alpha.
                                int entries2 = m_oPaletteEntries[1];
                                Byte r1 = (Byte)(entries1);
                                Byte g1 = (Byte)(entries1 >> 8);
                                Byte b1 = (Byte)(entries1 >> 16);
                                Byte a1 = (Byte)(entries1 >> 24);
                                Byte r2 = (Byte)(entries2);
                                Byte g2 = (Byte)(entries2 >> 8);
                                Byte b2 = (Byte)(entries2 >> 16);
                                Byte a2 = (Byte)(entries2 >> 24);

                                Byte[] data = m_oData;
                                int stride = m_iStride;
                                int width = 0;

                                //Build a new Data store
                                BuildData(m_iWidth, m_iHeight, pPixelFormat, false);

                                Byte pixArray;
                                for (int line = m_iHeight - 1; line >= 0; line--)
                                {
                                    width = 0; //write Width
                                    int iStart = line * stride; //write line
                                    int iendredStart = line * m_iStride;

                                    int x = 0;
                                    for (; x < stride; x++)
                                    {
                                        pixArray = data[x + iStart];
                                        // The width counter stops output at m_iWidth, so spare
                                        // bits in the last source byte of a row produce no pixels.
                                        for (int kk = 0; width < m_iWidth && kk < 8; kk++, width++)
                                        {
                                            if ((pixArray & 0x80) == 0)
                                            {
                                                m_oData[iendredStart++] = r1;
                                                m_oData[iendredStart++] = g1;
                                                m_oData[iendredStart++] = b1;
                                                m_oData[iendredStart++] = a1;
                                            }
                                            else
                                            {
                                                m_oData[iendredStart++] = r2;
                                                m_oData[iendredStart++] = g2;
                                                m_oData[iendredStart++] = b2;
                                                m_oData[iendredStart++] = a2;
                                            }
                                            pixArray <<= 1;
                                        }
                                    }
                                }
                                return true;
                            }
                        case PixelFormat.Format8bppIndexed:
                            {
                                //---------------------------------------------------//
                                //--- Convert 8bpp image to 32bpp
                                //---------------------------------------------------//

                                int[] entryLine = m_oPaletteEntries;
                                Byte[] data = m_oData;
                                int stride = m_iStride;
                                int entries = 0;

                                //Build a new Data store
                                BuildData(m_iWidth, m_iHeight, pPixelFormat, false);


                                for (int line = m_iHeight - 1; line >= 0; line--)
                                {
                                    int iStart = line * stride; //write line
                                    int iendredStart = line * m_iStride;

                                    for (int x = 0; x < m_iWidth; x++)
                                    {
                                        // The entry is shifted eight bits after each write, so
                                        // bytes 0 to 3 of the pixel receive bits 0-7, 8-15, 16-23
                                        // and 24-31 of the palette entry; the last of these is the
                                        // alpha.
                                        entries = entryLine[data[x + iStart]];
                                        m_oData[iendredStart++] = (Byte)(entries); //red
                                        entries >>= 8;
                                        m_oData[iendredStart++] = (Byte)(entries);
                                        entries >>= 8;
                                        m_oData[iendredStart++] = (Byte)(entries);
                                        entries >>= 8;
                                        m_oData[iendredStart++] = (Byte)(entries); //alpha
                                    }
                                }
                                return true;
                            }
                        case PixelFormat.Format24bppRgb:
                            {
                                //---------------------------------------------------//
                                //--- Convert 24bpp RGB image to 32bpp
                                //--- Copy the rgb byte and add alpha at 255
                                //---------------------------------------------------//
                                Byte[] data = m_oData;
                                int stride = m_iStride;

                                //Build a new Data store
                                BuildData(m_iWidth, m_iHeight, pPixelFormat, false);

                                for (int line = m_iHeight - 1; line >= 0; line--)
                                {
                                    int iStart = line * stride; //write line
                                    int iendredStart = line * m_iStride;

                                    for (int x = 0; x < m_iWidth; x++)
                                    {
                                        // tSt reads three bytes of the old pixel, and iendredStart
                                        // advances four bytes in the new row.
                                        int tSt = x * 3 + iStart;
                                        m_oData[iendredStart++] = data[tSt++];
                                        m_oData[iendredStart++] = data[tSt++];
                                        m_oData[iendredStart++] = data[tSt];
                                        // A fixed 255 in byte 3 makes every converted pixel fully
                                        // opaque, so later alpha edits start from an opaque image.
                                        m_oData[iendredStart++] = 255;
                                    }
                                }
                                return true;
                            }
                    }
                    break;

            }
            // This is reached whenever the target format, or the current format for that target,
            // has no case above. For example, a 24bpp target from a Format32bppPArgb image throws
            // here.
            throw new ArgumentException("DrawImageTiny cannot lock bits on PixelFormat: " + pPixelFormat);
        }

        /// <summary>
        /// Convert From any form to Grayscale
        /// </summary>
        public override bool ConvertToGrayscale()
        {

            // Images that IfIndexedGrayOrMask accepts are left as they are and reported as
            // converted.
            if (IfIndexedGrayOrMask()) { return true;}

            //---------------------------------------------------//
            //--- Convert any image to gray scale with a weighted
            //--- sum of the color channels (0.11, 0.59, 0.30).
            //--- The result is indexed, so it is written out
            //--- in the stride of the new data store.
            //--- 1bpp images cannot be converted.
            //---------------------------------------------------//
            Byte[] data = m_oData;
            // The old palette is captured before BuildData because the 8bpp case must look up the
            // original colours while it writes the new grey values.
            int[] entries = m_oPaletteEntries;
            int stride = m_iStride;
            int iPlay = 0;
            switch (m_ePixelFormat)
            {
                case PixelFormat.Format1bppIndexed:
                    // 1bpp returns false without touching the data, which tells the caller nothing
                    // changed.
                    return false;
                case PixelFormat.Format8bppIndexed:
                    {
                        // The 8bpp case also rebuilds an 8bpp store, so reads come from the saved
                        // buffer and stride while writes go through the new ones.
                        BuildData(m_iWidth, m_iHeight,PixelFormat.Format8bppIndexed, false);
                        for (int line = m_iHeight - 1; line >= 0; line--)
                        {
                            int iStart = line * stride; //Read in strides
                            int iendredStart = line * m_iStride; //write in strides
                            for (iPlay = 0; iPlay < m_iWidth; iPlay++)
                            {
                                // The palette entry is weighted with its bits 16 to 23 at 0.30 and
                                // its low byte at 0.11. This matches the weighting of in-memory
                                // bytes 0 and 2 used for 24bpp and 32bpp below.
                                int entry = entries[data[iStart + iPlay]];
                                // Example: entry 0x00C86432 gives 0.30 * 200 + 0.59 * 100 + 0.11 *
                                // 50 = 60 + 59 + 5.5, which the cast truncates to 124.
                                m_oData[iendredStart + iPlay] = //Write in stride
                                    (Byte)(0.30f * (Byte)(entry >> 16) +
                                           0.59f * (Byte)(entry >> 8) +
                                           0.11f * (Byte)(entry));
                            }
                        }
                        //Remove all the entries of the palette and change them to a linear scale
                        BuildGreyScalePalette();
                        return true;
                    }
                case PixelFormat.Format24bppRgb:
                    {
                        // 24bpp and 32bpp inputs use the same weights as ConvertPixelFormat, so
                        // both paths produce the same grey value for the same pixel.
                        BuildData(m_iWidth, m_iHeight,PixelFormat.Format8bppIndexed, false);
                        for (int line = m_iHeight - 1; line >= 0; line--)
                        {
                            int iStart = line * stride; //Read in strides
                            int iendredStart = line * m_iStride; //write in strides
                            for (iPlay = 0; iPlay < m_iWidth; iPlay++)
                            {
                                m_oData[iendredStart + iPlay] =
                                    (Byte)(0.11f * data[iStart + iPlay * 3] +
                                           0.59f * data[iStart + iPlay * 3 + 1] +
                                           0.30f * data[iStart + iPlay * 3 + 2]);
                            }
                        }
                        //Remove all the entries of the palette and change them to a linear scale
                        BuildGreyScalePalette();
                        return true;
                    }
                case PixelFormat.Format32bppRgb:
                case PixelFormat.Format32bppArgb:
                    {
                        BuildData(m_iWidth, m_iHeight, PixelFormat.Format8bppIndexed, false);
                        for (int line = m_iHeight - 1; line >= 0; line--)
                        {
                            int iStart = line * stride; //Read in strides
                            int iendredStart = line * m_iStride; //write in strides
                            for (iPlay = 0; iPlay < m_iWidth; iPlay++)
                            {
                                m_oData[iendredStart + iPlay] =
                                    (Byte)(0.11f * data[iStart + iPlay * 4] +
                                           0.59f * data[iStart + iPlay * 4 + 1] +
                                           0.30f * data[iStart + iPlay * 4 + 2]);
                            }
                        }
                        //Remove all the entries of the palette and change them to a linear scale
                        BuildGreyScalePalette();
                        return true;
                    }
                default:
                    // Formats not listed here fall back to the base class conversion.
                    return base.ConvertToGrayscale();
            }
        }

        /// <summary>
        /// Convert the image to an indexed color scale built from the color interpolation
        /// </summary>
        public override bool ConvertToColorScale(ColorInterpolation pColorInterpolation)
        {
                // Images that are already grey or masks keep their pixel values and only receive
                // the interpolated palette.
                if(IfIndexedGrayOrMask())
                {
                    Build8BitScalePalette(pColorInterpolation);
                    return true;
                }

                Byte[] data = m_oData;
                int[] entries = m_oPaletteEntries;
                int stride = m_iStride;
                int iPlay = 0;
                switch (m_ePixelFormat)
                {
                    case PixelFormat.Format1bppIndexed:
                        // 1bpp data stays packed, and only its palette is replaced with one built
                        // from the interpolation.
                        Build1BitScalePalette(pColorInterpolation);
                        return true;
                    case PixelFormat.Format8bppIndexed:
                        {
                            BuildData(m_iWidth, m_iHeight, PixelFormat.Format8bppIndexed, false);
                            for (int line = m_iHeight - 1; line >= 0; line--)
                            {
                                int iStart = line * stride; //Read in strides
                                int iendredStart = line * m_iStride; //write in strides
                                for (iPlay = 0; iPlay < m_iWidth; iPlay++)
                                {
                                    // Colour is first reduced to a grey level with the same
                                    // weights as ConvertToGrayscale. That level is stored as the
                                    // pixel's 8bpp index into the palette built below.
                                    int entry = entries[data[iStart + iPlay]];
                                    m_oData[iendredStart + iPlay] = //Write in stride
                                        (Byte)(0.30f * (Byte)(entry >> 16) +
                                               0.59f * (Byte)(entry >> 8) +
                                               0.11f * (Byte)(entry));
                                }
                            }
                            //Remove all the entries of the palette and change them to a linear scale
                            Build8BitScalePalette(pColorInterpolation);
                            return true;
                        }
                    case PixelFormat.Format24bppRgb:
                        {
                            // The 24bpp and 32bpp cases compute the same grey levels as
                            // ConvertToGrayscale; only the palette built afterwards differs.
                            BuildData(m_iWidth, m_iHeight, PixelFormat.Format8bppIndexed, false);
                            for (int line = m_iHeight - 1; line >= 0; line--)
                            {
                                int iStart = line * stride; //Read in strides
                                int iendredStart = line * m_iStride; //write in strides
                                for (iPlay = 0; iPlay < m_iWidth; iPlay++)
                                {
                                    m_oData[iendredStart + iPlay] =
                                        (Byte)(0.11f * data[iStart + iPlay * 3] +
                                               0.59f * data[iStart + iPlay * 3 + 1] +
                                               0.30f * data[iStart + iPlay * 3 + 2]);
                                }
                            }
                            //Remove all the entries of the palette and change them to a linear scale
                            Build8BitScalePalette(pColorInterpolation);
                            return true;
                        }
                    case PixelFormat.Format32bppRgb:
                    case PixelFormat.Format32bppArgb:
                        {
                            BuildData(m_iWidth, m_iHeight, PixelFormat.Format8bppIndexed, false);
                            for (int line = m_iHeight - 1; line >= 0; line--)
                            {
                                int iStart = line * stride; //Read in strides
                                int iendredStart = line * m_iStride; //write in strides
                                for (iPlay = 0; iPlay < m_iWidth; iPlay++)
                                {
                                    m_oData[iendredStart + iPlay] =
                                        (Byte)(0.11f * data[iStart + iPlay * 4] +
                                               0.59f * data[iStart + iPlay * 4 + 1] +
                                               0.30f * data[iStart + iPlay * 4 + 2]);
                                }
                            }
                            //Remove all the entries of the palette and change them to a linear scale
                            Build8BitScalePalette(pColorInterpolation);
                            return true;
                        }
                    default:
                        // Other formats are passed to the base grayscale conversion, so this
                        // method gives them no interpolated palette.
                        return base.ConvertToGrayscale();
                }
        }

        /// <summary>
        /// Convert the image to black and white values with an error diffusion algorithm
        /// </summary>
        public override bool ConvertToMonochrome()
        {
            // All the work is delegated to ImageErrorDiffusion, which is given this image, and its
            // result is returned unchanged.
            ImageErrorDiffusion imageDither = new ImageErrorDiffusion(this);
            return imageDither.Monochrome();
        }

        /// <summary>
        /// Convert the image to 8 bit color.  If a palette can be built directly it is used,
        /// otherwise an error diffusion algorithm is applied
        /// </summary>
        public override bool ConvertTo8BitColor()
        {
            // A non-null result from PaletteEntriesTryBuild means a palette was built directly, so
            // dithering is skipped.
            if (PaletteEntriesTryBuild() != null)
            {
                return true;
            }
            ImageErrorDiffusion imageDither = new ImageErrorDiffusion(this);
            return imageDither.Build8BitDither();
        }

        /// <summary>
        /// Change the palette to create a new look.  Pixel data is adjusted
        /// only if it is Format32bppArgb or Format24bppRgb.  These
        /// are the only supprted colors for this sort off
        /// </summary>
        public override bool AdjustHueLuminositySaturation(float pHue, float pLuminosity, float pSaturation)
        {
            Mirilix.Utilities.Redline.ColorHLS colors;
            switch (m_ePixelFormat)
            {
                case PixelFormat.Format1bppIndexed:
                case PixelFormat.Format8bppIndexed:
                    // Indexed images change only their palette, so every pixel that uses an entry
                    // changes with it. A null palette is skipped, and true is still returned.
                    if (m_oPaletteEntries != null)
                    {
                        for (int iLook = 0; iLook < m_oPaletteEntries.Length; iLook++)
                        {
                            colors = new Utilities.Redline.ColorHLS(m_oPaletteEntries[iLook]);
                            colors.Adjust(pHue, pLuminosity, pSaturation);
                            // The adjusted colour is stored back as a full ARGB integer, alpha
                            // included.
                            m_oPaletteEntries[iLook] = ((Color)colors).ToArgb();
                        }
                    }
                    return true;
                // Format32bppRgb has no case here and reaches the default, which returns false.
                case PixelFormat.Format24bppRgb:
                    int count;
                    int iWrite;
                    int iPixel;
                    for (int iline = m_iHeight - 1; iline >= 0; iline--)
                    {

                        iWrite = iline * m_iStride;
                        for (int iWidth = 0; iWidth < m_iWidth; iWidth++)
                        {
                            count = iWidth * 3 + iWrite;
                            // Bytes are passed to ColorHLS in the order 2, 1, 0, and the result is
                            // written back low byte first, so each channel returns to the byte it
                            // came from.
                            colors = new ColorHLS(m_oData[count + 2], m_oData[count + 1], m_oData[count]);
                            colors.Adjust(pHue, pLuminosity, pSaturation);

                            //Get a new color and write it out in the correct order
                            iPixel = ((Color)colors).ToArgb();
                            // The compound shift on the next line changes iPixel, so the line
                            // after it shifts only eight more bits and takes bits 16 to 23.
                            m_oData[count] = (Byte)iPixel;
                            m_oData[count + 1] = (Byte)(iPixel >>= 8);
                            m_oData[count + 2] = (Byte)(iPixel >> 8);
                        }
                    }
                    return true;
                case PixelFormat.Format32bppArgb:
                    int iCount;
                    int iiWrite;
                    int iiiPixel;
                    for (int iline = m_iHeight - 1; iline >= 0; iline--)
                    {

                        iiWrite = iline * m_iStride;
                        for (int iWidth = 0; iWidth < m_iWidth; iWidth++)
                        {
                            iCount = iWidth * 4 + iiWrite;
                            // This is the same as the 24bpp case with a four-byte step; byte 3,
                            // the alpha, keeps its old value.
                            colors = new ColorHLS(m_oData[iCount + 2], m_oData[iCount + 1], m_oData[iCount]);
                            colors.Adjust(pHue, pLuminosity, pSaturation);

                            //Get a new color and write it out in the correct order
                            iiiPixel = ((Color)colors).ToArgb();
                            m_oData[iCount] = (Byte)iiiPixel;
                            m_oData[iCount + 1] = (Byte)(iiiPixel >>= 8);
                            m_oData[iCount + 2] = (Byte)(iiiPixel >> 8);
                        }
                    }
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Alpha Channel built on 'PixelFormat.Format32bppArgb'
        /// </summary>
        /// <returns></returns>
        public ADrawImage GetSMask()
        {
            // Only a 32bppArgb image with a transparency flag set yields a mask; every other image
            // yields null.
            if (m_ePixelFormat != PixelFormat.Format32bppArgb){return null;}
            if (m_eTransparencyFlags == MaskType.None) {return null;}

            // The mask is a new 8bpp image of the same size with a grey palette, so each alpha
            // value becomes a grey level.
            var maskImage = AbstractNew(null, null, m_iWidth, m_iHeight, false, PixelFormat.Format8bppIndexed, false) as DrawImageTiny;
            maskImage.BuildGreyScalePalette();
            var maskData = maskImage.m_oData;
            var maskStride = maskImage.Stride;
            for (int y = m_iHeight - 1; y >= 0; y--)
            {
                var iMw = y * maskStride;
                // sIndex points at byte 3 of the row's first pixel, which is that pixel's alpha.
                var sIndex = y * m_iStride + 3;
                // x steps four bytes through the source row up to its stride, and the alpha byte
                // at each step goes to the next mask byte.
                for (int x = 0; x < m_iStride; x += 4)
                {
                    maskData[iMw++] = m_oData[x + sIndex];
                }
            }

            return maskImage;
        }

        /// <summary>
        /// This method does nothing for this image type, but the mask colour setters below still
        /// call it before they rewrite palette entries.
        /// </summary>
        internal override void ResetAliasPalette()
        {
        }

        /// <summary>
        /// Initialize the image for an image mask.  Set a transparency flag and verify a palette exists.
        /// </summary>
        public override void InitalizeImageMask(bool pFirstObjDrawn)
        {
            // Only a two-entry palette is treated as a mask; with any other palette, the flags and
            // fwi are left unchanged.
            if (m_oPaletteEntries != null && m_oPaletteEntries.Length == 2)
            {
                m_eTransparencyFlags = MaskType.ColorMask;
                // fwi records pFirstObjDrawn, and SetImageMaskColor reads it to choose the colour
                // of entry 1.
                fwi = pFirstObjDrawn;
            }
        }

        public override void SetImageMaskColor(Color pFillColor, bool pPrinting)
        {
            int iFillARGB = pFillColor.ToArgb();
            if (m_oPaletteEntries != null && m_oPaletteEntries.Length == 2)
            {
                // The palette is rewritten when entry 0 is not the fill colour, when entry 1 is
                // not 16777215, or when printing. A repeated screen call with the same colour
                // therefore does nothing.
                if (m_oPaletteEntries[0] != iFillARGB
                    || m_oPaletteEntries[1] != 16777215
                    || pPrinting)
                {
                    ResetAliasPalette();
                    m_oPaletteEntries[0] = iFillARGB;
                    // 16777215 is 0x00FFFFFF, which is white with zero alpha, while
                    // Color.White.ToArgb() is opaque white. Entry 1 becomes the transparent white
                    // unless fwi is set or, when printing, IsPrintedWhite returns false for
                    // FILLCOLOURASWHITE.
                    m_oPaletteEntries[1] = (!fwi && (!pPrinting || IsPrintedWhite((PageObject.FILLCOLOURASWHITE))))
                                            ? 16777215
                                            : Color.White.ToArgb();

                    if (m_eTransparencyFlags != MaskType.ColorMask)
                    {
                        // if we are overriding the color mash, then this is a
                        // simple transparency mask
                        m_eTransparencyFlags = MaskType.Simple;
                    }
                }
            }
        }

        public override void SetLayerMaskColor()
        {
            if (m_oPaletteEntries != null && m_oPaletteEntries.Length == 2)
            {
                // Entry 0 is set to -1, which is opaque white, and entry 1 to transparent white.
                // The check skips the work when both entries already match.
                if (m_oPaletteEntries[0] != -1
                    || m_oPaletteEntries[1] != 16777215)
                {
                    ResetAliasPalette();
                    m_oPaletteEntries[0] = -1;
                    m_oPaletteEntries[1] = 16777215;

                    if (m_eTransparencyFlags != MaskType.ColorMask)
                    {
                        // if we are overriding the color mash, then this is a
                        // simple transparency mask
                        m_eTransparencyFlags = MaskType.Simple;
                    }
                }
            }
        }

        public void InitalizeImageMaskDropColor(Color pFillColor, Color pTransColor)
        {

            // Length is read directly here, so a non-null palette is required, and only a
            // two-entry palette is changed.
            if (m_oPaletteEntries.Length == 2)
            {
                m_oPaletteEntries[0] = pFillColor.ToArgb();
                m_oPaletteEntries[1] = pTransColor.ToArgb();
                // The flags are cleared to None here, unlike the other mask setters, which leave
                // or set ColorMask or Simple.
                m_eTransparencyFlags = MaskType.None;
            }

        }


        public override void ApplyMaskColors(HashSet<int> pTransparentColors)
        {
            // valueSet becomes true only when a pixel or palette entry matched, and only then is
            // the image marked Simple.
            bool valueSet = false;
            // Formats not listed, such as Format32bppRgb, leave both the image and its flags
            // unchanged.
            switch (m_ePixelFormat)
            {
                case PixelFormat.Format24bppRgb:
                case PixelFormat.Format32bppArgb:

                    if (m_ePixelFormat == PixelFormat.Format24bppRgb)
                    {
                        // 24bpp pixels have no alpha byte, so the image is converted to 32bppArgb
                        // first; this conversion happens even if no colour ends up matching.
                        ConvertPixelFormat(PixelFormat.Format32bppArgb);
                    }

                    int iOne = 0;
                    int iTwo = 0;
                    int iThree = 0;
                    for (int line = m_iHeight - 1; line >= 0; line--)
                    {
                        iOne = line * m_iStride;

                        for (int iWidth = 0; iWidth < m_iWidth; iWidth++)
                        {
                            iTwo = iOne + iWidth * 4;
                            // The key is built from bytes 2, 1 and 0 and must exactly equal a
                            // value in pTransparentColors. A match sets byte 3, the alpha, to
                            // zero.
                            iThree = AColorSpace.BuildArgb(m_oData[iTwo + 2],
                                                           m_oData[iTwo + 1],
                                                           m_oData[iTwo]);

                            if (pTransparentColors.Contains(iThree))
                            {
                                m_oData[iTwo + 3] = 0;
                                valueSet = true;
                            }
                        }
                    }
                    break;
                case PixelFormat.Format1bppIndexed:
                case PixelFormat.Format8bppIndexed:
                    // Indexed formats keep their pixels and replace any matching palette entry
                    // with 16777215, which is white with zero alpha.
                    for (int i = m_oPaletteEntries.Length - 1; i >= 0; i--)
                    {
                        if (pTransparentColors.Contains(m_oPaletteEntries[i]))
                        {
                            m_oPaletteEntries[i] = 16777215;
                            valueSet = true;
                        }
                    }
                    break;

            }
            if (valueSet)
            {
                m_eTransparencyFlags = MaskType.Simple;
            }
        }

        /// <summary>
        /// Apply a clip mask to an existing image when filling.  Inner MaskType.Simple converts the existing
        /// image into an alpha channel based on a mask
        /// </summary>
        public override void ApplyImageMask(ADrawImage maskDrawImage, Color pColor)
        {

            // magic is a marker placed in the palette entries that equal the fill colour, so those
            // entries can be told apart from the rest after the rewrite.
            int magic = -197380;
            int fill = pColor.ToArgb();
            // When the mask is a DrawImageTiny, PaletteEntriesGet returns its live array, so the
            // rewrite below changes the mask itself. dataEntries keeps a copy that is put back
            // before the method returns.
            int[] entries = maskDrawImage.PaletteEntriesGet();
            int[] dataEntries = (int[])entries.Clone();
            int i;
            // Entries equal to the fill colour become the marker, and every other entry becomes
            // 16777215, white with zero alpha.
            for (i = entries.Length - 1; i >= 0; i--)
            {
                if (entries[i] == fill)
                {
                    entries[i] = magic;
                }
                else
                {
                    entries[i] = 16777215;
                }
            }

            // A 1x1 fill image applied through a larger DrawImageTiny mask takes the shortcut
            // below instead of the scaling paths.
            if (this is DrawImageTiny1x1 && maskDrawImage is DrawImageTiny && !(maskDrawImage is DrawImageTiny1x1))
            {
                // The fill image is a 1x1 and the mask being applied
                // has more than 1 pixel, so the clipped palette is
                // filled with the single pixel and the mask data is copied.
                var dwi = this as DrawImageTiny1x1;
                // x holds the value GetFillPixelRBGA returns for the single pixel of this image.
                int x = dwi.GetFillPixelRBGA();

                // The two groups are swapped: marker entries turn transparent white, and every
                // other entry takes the single pixel value x.
                for (i = entries.Length - 1; i >= 0; i--)
                {
                    if (entries[i] == magic)
                    {
                        entries[i] = 16777215;
                    }
                    else
                    {
                        entries[i] = x;
                    }
                }
                // CopyData is called with the mask and MaskType.Simple while the rewritten palette
                // is still in place; only after that is the original palette restored on the mask.
                CopyData(maskDrawImage, MaskType.Simple, false, false);
                maskDrawImage.PaletteEntriesSet(dataEntries);
                return;
            }

            //-------------------------------------------------------------
            // Scale the mask
            //-------------------------------------------------------------
            bool bScaleMask = true;
            // Sizes are read before any conversion, and the scale factors compare the mask to this
            // image.
            int imageHeight = m_iHeight;
            int imageWidth = m_iWidth;
            int maskHeight = maskDrawImage.Height;
            int maskWidth = maskDrawImage.Width;

            // Only the height factor decides whether the mask is treated as the higher resolution.
            // Example: a 400-row mask on a 100-row image gives 4, which is above 1.
            float scaleH = (float)maskHeight / (float)imageHeight;
            float scaleW = (float)maskWidth / (float)imageWidth;

            bScaleMask = (scaleH > 1f);

            if (bScaleMask)
            {
                //---------------------------------------------------------
                // Mask has a higher resolution than the image so we want
                // to scale the image and copy it into the mask
                //---------------------------------------------------------

                var maskCopy = maskDrawImage.Clone() as ADrawImage;
                // The clone is locked as 32bppArgb and edited in place, so the caller's mask is
                // changed only through its palette.
                var maskLock = maskCopy.LockBits(PixelFormat.Format32bppArgb);
                // Image rows are read as 24bpp, three bytes per pixel, whatever this image's own
                // format is.
                var rowReader = new DrawImageRow(this, PixelFormat.Format24bppRgb);
                Byte[] imageRow = null;

                // The factors are inverted to map mask coordinates to image coordinates. Example:
                // with 100 image rows and 400 mask rows, mask row 250 reads image row (int)(250 *
                // 0.25) = 62.
                scaleH = (float)imageHeight / (float)maskHeight;
                scaleW = (float)imageWidth / (float)maskWidth;

                int lineWriteFormat = 0;
                for (int y = 0; y < maskHeight; y++)
                {
                    imageRow = rowReader.GetRow((int)(y * scaleH));
                    // The write offset of each mask row comes from the locked copy's stride.
                    lineWriteFormat = (int)(maskCopy.Stride * y);
                    for (int x = 0; x < maskWidth; x++)
                    {
                        int sampleindex = x * 4 + lineWriteFormat;
                        // A first byte of 255 makes the pixel fully transparent. Any other pixel
                        // takes the colour of the image pixel at the scaled position, with alpha
                        // 255. Entries set to 16777215 above have 0xFF in their low byte.
                        if (maskLock[sampleindex] == 255)
                        {
                            maskLock[sampleindex + 3] = 0; //mask alpha
                        }
                        else
                        {
                            // The scaled column is multiplied by 3 because the image row was read
                            // as 24bpp.
                            int iSampleIndexTwo = ((int)(x * scaleW)) * 3;
                            maskLock[sampleindex++] = imageRow[iSampleIndexTwo++]; //blue
                            maskLock[sampleindex++] = imageRow[iSampleIndexTwo++]; //green
                            maskLock[sampleindex++] = imageRow[iSampleIndexTwo];   //red
                            maskLock[sampleindex] = 255;   //alpha
                        }
                    }
                }
                // The edited copy is taken over with MaskType.SMask, replacing this image's own
                // data.
                CopyData(maskCopy, MaskType.SMask, false, true);
            }
            else if (maskHeight == imageHeight && maskWidth == imageWidth)
            {
                //-----------------------------------------
                // Masks are the exact same SIZE
                //-----------------------------------------

                int iStart = 0;
                // Equal sizes need no scaling. This image is converted to 32bppArgb so it has an
                // alpha byte, and each mask row is read as 32bppArgb at the same row index.
                ConvertPixelFormat(PixelFormat.Format32bppArgb);
                int fOne;
                DrawImageRow rowReader = new DrawImageRow(maskDrawImage, PixelFormat.Format32bppArgb);
                Byte[] imageRow = null;
                // fOne is the byte length of a row's pixels, so xn steps one four-byte pixel at a
                // time and serves as an offset in both rows.
                fOne = imageWidth * 4;
                for (int yn = 0; yn < imageHeight; yn++)
                {
                    iStart = yn * m_iStride;
                    imageRow = rowReader.GetRow(yn);

                    for (int xn = 0; xn < fOne; xn += 4)
                    {
                        // Where the mask's first byte is 255, the image pixel's alpha is set to
                        // zero; other pixels keep the alpha they already had.
                        if (imageRow[xn] == 255)
                        {
                            m_oData[iStart + xn + 3] = 0; //mask alpha
                        }
                    }
                }
            }
            else
            {
                //-----------------------------------------
                // Mask is the smaller than the image
                //-----------------------------------------

                int iStart = 0;
                // This branch covers every remaining size case, scaling image coordinates into the
                // mask with the original factors. Example: a 100-wide mask on a 200-wide image
                // gives 0.5, so image column 7 reads mask column (int)3.5 = 3.
                ConvertPixelFormat(PixelFormat.Format32bppArgb);
                DrawImageRow rowReader = new DrawImageRow(maskDrawImage, PixelFormat.Format32bppArgb);
                Byte[] imageRow = null;
                for (int yn = 0; yn < imageHeight; yn++)
                {
                    iStart = yn * m_iStride;
                    // Rows are sampled the same way; with a factor of 0.5, image rows 6 and 7 both
                    // read mask row 3.
                    imageRow = rowReader.GetRow((int)(yn * scaleH));

                    for (int xn = 0; xn < imageWidth; xn++)
                    {
                        // The mask column is multiplied by 4 because the mask row was read as
                        // 32bppArgb, and the image pixel at xn * 4 gets alpha zero on a match.
                        if (imageRow[((int)(xn * scaleW)) * 4] == 255)
                        {
                            m_oData[iStart + xn * 4 + 3] = 0;
                        }
                    }
                }
            }
            // Every path that reaches this point marks the image as SMask and restores the mask's
            // original palette; the 1x1 shortcut returned earlier.
            m_eTransparencyFlags = MaskType.SMask;
            maskDrawImage.PaletteEntriesSet(dataEntries);
        }

        public override int Width
        {
            get { return m_iWidth; }
        }
        public override int Height
        {
            get { return m_iHeight; }
        }
        public override int Stride
        {
            get { return m_iStride; }
        }

        public override int[] PaletteEntriesReset()
        {
            // Returns the current array as it is, the same array PaletteEntriesGet returns.
            return m_oPaletteEntries;
        }
        public override int[] PaletteEntriesGet()
        {
            // The live array is returned rather than a copy, so a caller that edits it changes
            // this image's palette.
            return m_oPaletteEntries;
        }
        public override void PaletteEntriesSet(int[] pColorsEntries)
        {
            // The caller's array is stored by reference, so later changes to it show up in this
            // image.
            m_oPaletteEntries = pColorsEntries;
        }
    }
}
