/*
 * Converts the pixel data held in m_oData between four layouts: 1bpp indexed, 8bpp indexed, 24bpp
 * and 32bpp. It can convert one row into a caller's buffer, or convert the whole image in place.
 * It also produces grey-level, colour-scaled, monochrome, 8-bit-palette and
 * hue/luminosity/saturation-adjusted versions of the image. Whole-image paths first keep the
 * current data array, stride and palette, then call ConvertPixelFormatOverData, then refill
 * this.m_oData row by row from the kept copies. All methods share m_oData, m_iStride, m_iWidth,
 * m_iHeight, m_ePDFPixelFormat and m_oPaletteEntries. 1bpp bytes hold pixels most significant bit
 * first, and luminance weights treat byte 0 of a pixel as blue and byte 2 as red.
 */
using System;

using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.GraphicsPath;
using DradeZa.PDFGraphics.ColorSpace;
using Mirilix.JavaScript;
using Mirilix.Windows.PDF.PDFGraphicsWin.PDFOutput;
using Mirilix.Windows.PDF.PDFGraphicsWin.PDFRender;
using Mirilix.Fonts;

using SD = global::System.Drawing;
using SDD = global::System.Drawing.Drawing2D;

namespace Mirilix.Windows.PDF.PDFGraphicsWin.DrawImage
{
    public partial class DrawImageTiny : ADrawImage
    {
        #region ADrawImage virtual methods
		
		/// <summary>
		/// Converts a row of pixel data to the target PixelFormat.
        /// If a row buffer is provided, it must have enough size to accomodate the result.
		/// </summary>
		/// <param name="pRowData">if null, pixel data is created</param>
		public override byte[] ConvertPixelFormatRow(byte[] pRowData, PDFGraphicsTypes.PDFPixelFormat pPDFPixelFormat, int pRowIndex)
		{
            // Rows at or past the image height are not converted. The caller's buffer comes back
            // untouched, and that is null when no buffer was passed in.
            if (pRowIndex >= this.m_iHeight)
                return pRowData;

            // With no buffer supplied, one is allocated with the size APDFBitmap.StrideSize gives
            // for the image width in the target format. A supplied buffer is always written from
            // index 0 and must be at least that large.
            byte[] oBuffer = pRowData;
            if (oBuffer == null)
                oBuffer = new byte[APDFBitmap.StrideSize(this.m_iWidth, pPDFPixelFormat)];

            // iRetDataIndex is the write cursor into oBuffer. Every case starts it at 0, whichever
            // row is being read.
            int iRetDataIndex = 0;

            byte PixelByteValue;
            // iStrideStep is the offset of the requested row's first byte in m_oData. For example,
            // row 3 of a bitmap whose stride is 12 starts at byte 36.
            int iStrideStep = this.m_iStride * pRowIndex;

            // The outer switch picks the source layout and the inner switch the target layout. A
            // pair that is not listed falls through to the final return, which hands back the
            // buffer unwritten.
            switch (this.m_ePDFPixelFormat)
            {
                case PDFGraphicsTypes.PDFPixelFormat.Format1bppIndexed:
                    // Here iStride is the exclusive end of the bytes that carry real pixels: the
                    // width divided by eight, rounded up, past the row start. For width 10 that is
                    // 1 + 1 = 2 bytes.
                    int iStride = iStrideStep + (m_iWidth >> 3) + ((m_iWidth & 7) > 0 ? 1 : 0); // the conversion ingores the padding

                    // iRemainWidth counts the pixels still to emit. The bit loops stop inside the
                    // last byte instead of turning its padding bits into pixels.
                    int iRemainWidth = m_iWidth;
                    switch (pPDFPixelFormat) // target PixelFormat
                    {
                        // When source and target are both 1bpp, the whole source stride is copied,
                        // padding included, so the buffer needs m_iStride bytes.
                        case PDFGraphicsTypes.PDFPixelFormat.Format1bppIndexed:
                            for (iRetDataIndex = 0; iRetDataIndex < this.m_iStride; iRetDataIndex++)
                                oBuffer[iRetDataIndex] = m_oData[iStrideStep++];
                            return oBuffer;                        
                        case PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed:
                            // Each bit becomes one output byte holding palette index 0 or 1, read
                            // from the most significant bit down. With width 10, the first byte
                            // yields 8 pixels and the second yields only 2.
                            for (int i = iStrideStep; i < iStride; i++) // for each stride byte
                            {
                                PixelByteValue = m_oData[i];
                                for (int j = 0; iRemainWidth > 0 && j < 8; j++, iRemainWidth--)
                                {
                                    // Testing bit 7 and then shifting left walks the byte from its
                                    // highest bit to its lowest.
                                    oBuffer[iRetDataIndex++] = (byte)((PixelByteValue & 128) == 0 ? 0 : 1);
                                    PixelByteValue <<= 1;
                                }
                            }
                            return oBuffer;
                        case PDFGraphicsTypes.PDFPixelFormat.Format24bppRGB:
                            // Palette entries 0 and 1 are split from the low byte upward. A
                            // cleared bit writes entry 0's three bytes and a set bit writes entry
                            // 1's, so each pixel takes three bytes.
                            int iRGB0 = m_oPaletteEntries[0];
                            int iRGB1 = m_oPaletteEntries[1];
                            byte B0 = (byte)iRGB0;
                            byte G0 = (byte)(iRGB0 >> 8);
                            byte R0 = (byte)(iRGB0 >> 16);
                            byte B1 = (byte)iRGB1;
                            byte G1 = (byte)(iRGB1 >> 8);
                            byte R1 = (byte)(iRGB1 >> 16);

                            for (int i = iStrideStep; i < iStride; i++) // for each stride byte
                            {
                                PixelByteValue = m_oData[i];
                                for (int j = 0; iRemainWidth > 0 && j < 8; j++, iRemainWidth--)
                                {
                                    if ((PixelByteValue & 128) == 0)
                                    {
                                        oBuffer[iRetDataIndex++] = B0;
                                        oBuffer[iRetDataIndex++] = G0;
                                        oBuffer[iRetDataIndex++] = R0;
                                    }
                                    else
                                    {
                                        oBuffer[iRetDataIndex++] = B1;
                                        oBuffer[iRetDataIndex++] = G1;
                                        oBuffer[iRetDataIndex++] = R1;
                                    }
                                    PixelByteValue <<= 1;
                                }
                            }
                            return oBuffer;
                        case PDFGraphicsTypes.PDFPixelFormat.Format32bppARGB:
                            // This is the same expansion as the 24-bit case, but each entry also
                            // gives up its top byte, which is written as the pixel's fourth byte.
                            int iARGBa = m_oPaletteEntries[0];
                            int iARGBb = m_oPaletteEntries[1];
                            byte Ba = (byte)iARGBa;
                            // Each assignment shifts the local by 8 and stores it back, so the
                            // chain takes bits 8–15, then 16–23, then 24–31 of the entry.
                            byte Ga = (byte)(iARGBa = iARGBa >> 8);
                            byte Ra = (byte)(iARGBa = iARGBa >> 8);
                            byte Aa = (byte)(iARGBa = iARGBa >> 8);

                            byte Bb = (byte)iARGBb;
                            byte Gb = (byte)(iARGBb = iARGBb >> 8);
                            byte Rb = (byte)(iARGBb = iARGBb >> 8);
                            byte Ab = (byte)(iARGBb = iARGBb >> 8);

                            for (int i = iStrideStep; i < iStride; i++) // for each stride byte
                            {
                                PixelByteValue = m_oData[i];
                                for (int j = 0; iRemainWidth > 0 && j < 8; j++, iRemainWidth--)
                                {
                                    if ((PixelByteValue & 128) == 0)
                                    {
                                        oBuffer[iRetDataIndex++] = Ba;
                                        oBuffer[iRetDataIndex++] = Ga;
                                        oBuffer[iRetDataIndex++] = Ra;
                                        oBuffer[iRetDataIndex++] = Aa;
                                    }
                                    else
                                    {
                                        oBuffer[iRetDataIndex++] = Bb;
                                        oBuffer[iRetDataIndex++] = Gb;
                                        oBuffer[iRetDataIndex++] = Rb;
                                        oBuffer[iRetDataIndex++] = Ab;
                                    }
                                    PixelByteValue <<= 1;
                                }
                            }
                            return oBuffer;
                    }
                    break;
                case PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed: // 8 bpp are not exactly grayscale, but the palette is almost linear
                    {
                        // The source uses one byte per pixel, so the pixel bytes end width bytes
                        // after the row start.
                        iStride = iStrideStep + m_iWidth;
                        switch (pPDFPixelFormat) // target PixelFormat
                        {
                            case PDFGraphicsTypes.PDFPixelFormat.Format1bppIndexed:
                                // too low specifications to provide a proper conversion
                                return null;
                            // Only width bytes are copied, not the stride. Any buffer bytes beyond
                            // the width keep their previous values.
                            case PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed:
                                for (iRetDataIndex = 0; iRetDataIndex < this.m_iWidth; iRetDataIndex++)
                                    oBuffer[iRetDataIndex] = m_oData[iStrideStep++];
                                return oBuffer;                            
                            // Each index byte is looked up in m_oPaletteEntries, and the entry's
                            // three low bytes are written low byte first. The entry's top byte is
                            // dropped.
                            case PDFGraphicsTypes.PDFPixelFormat.Format24bppRGB:
                                for (int i = iStrideStep; i < iStride; i++)
                                {
                                    int iRGB3 = m_oPaletteEntries[m_oData[i]];
                                    oBuffer[iRetDataIndex++] = (byte)iRGB3;
                                    oBuffer[iRetDataIndex++] = (byte)(iRGB3 = iRGB3 >> 8);
                                    oBuffer[iRetDataIndex++] = (byte)(iRGB3 >> 8);
                                }
                                return oBuffer;
                            // This uses the same lookup, but all four bytes of the entry are
                            // written, so its top byte becomes the pixel's fourth byte.
                            case PDFGraphicsTypes.PDFPixelFormat.Format32bppARGB:
                                for (int i = iStrideStep; i < iStride; i++)
                                {
                                    int iARGB2 = m_oPaletteEntries[m_oData[i]];
                                    oBuffer[iRetDataIndex++] = (byte)iARGB2;
                                    oBuffer[iRetDataIndex++] = (byte)(iARGB2 = iARGB2 >> 8);
                                    oBuffer[iRetDataIndex++] = (byte)(iARGB2 = iARGB2 >> 8);
                                    oBuffer[iRetDataIndex++] = (byte)(iARGB2 >> 8);
                                }
                                return oBuffer;
                        }
                        break;
                    }
                case PDFGraphicsTypes.PDFPixelFormat.Format24bppRGB:
                    {
                        // The source uses three bytes per pixel, and iStride marks the end of the
                        // row's pixel bytes.
                        iStride = iStrideStep + m_iWidth * 3;
                        switch (pPDFPixelFormat) // target PixelFormat
                        {
                            case PDFGraphicsTypes.PDFPixelFormat.Format1bppIndexed:
                                // iTotR collects output bits. A pixel whose three bytes all exceed
                                // 230 adds a 1 in the low bit. The byte is then shifted left,
                                // unless eight pixels are complete, in which case it is stored and
                                // cleared. This leaves the first pixel in the highest bit.
                                byte iTotR = 0;
                                int iDataIndex;
                                for (iDataIndex = iStrideStep; iDataIndex < iStride;)
                                {
                                    byte R = m_oData[iDataIndex++];
                                    byte G = m_oData[iDataIndex++];
                                    byte B = m_oData[iDataIndex++];
                                    if (R > 230 && B > 230 && G > 230) // the theshold for white is 230
                                    {
                                        iTotR = (byte)(iTotR + 1);
                                    }

                                    // (iDataIndex - iStrideStep) / 3 is the number of pixels read
                                    // so far, so a byte is stored after pixels 8, 16, 24 and so
                                    // on.
                                    if (iDataIndex > iStrideStep && (((iDataIndex - iStrideStep) / 3) % 8) == 0)
                                    {
                                        oBuffer[iRetDataIndex++] = iTotR;
                                        iTotR = 0;
                                    }
                                    else
                                        iTotR = (byte)(iTotR << 1);
                                }
                                // A partial last byte was already shifted once after its final
                                // pixel, so shifting by 7 minus the leftover count moves the bits
                                // to the top. For width 3, the bits sit at positions 3, 2 and 1,
                                // and a shift by 4 puts them at 7, 6 and 5.
                                if (((iDataIndex - iStrideStep) / 3) % 8 != 0)
                                {
                                    iTotR = (byte)(iTotR << 7 - ((iDataIndex - iStrideStep) / 3 % 8));
                                    oBuffer[iRetDataIndex++] = iTotR;
                                }
                                return oBuffer;
                            case PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed:
                                // The two i++ inside the expression plus the loop's own i++
                                // advance three bytes per pixel. C# evaluates operands left to
                                // right, so byte 0 gets weight 0.11, byte 1 gets 0.59 and byte 2
                                // gets 0.3. Bytes 0, 0, 255 give 76.5, which the cast truncates to
                                // 76. The output bytes are grey levels, not lookups into an
                                // existing palette.
                                for (int i = iStrideStep; i < iStride; i++)
                                    oBuffer[iRetDataIndex++] = (byte)(0.11f * m_oData[i++] + 0.59f * m_oData[i++] + 0.3f * m_oData[i]);
                                return oBuffer;
                            case PDFGraphicsTypes.PDFPixelFormat.Format24bppRGB:
                                // Source and target share a layout, so one BlockCopy moves the
                                // full stride, padding included.
                                System.Buffer.BlockCopy(this.m_oData, iStrideStep, oBuffer, 0, (int)this.m_iStride);
                                return oBuffer;
                            case PDFGraphicsTypes.PDFPixelFormat.Format32bppARGB:                                
                                // Three bytes are copied per pixel, and 255 is written as each
                                // pixel's fourth byte.
                                for (int i = iStrideStep; i < iStride; )
                                {
                                    oBuffer[iRetDataIndex++] = m_oData[i++];
                                    oBuffer[iRetDataIndex++] = m_oData[i++];
                                    oBuffer[iRetDataIndex++] = m_oData[i++];
                                    oBuffer[iRetDataIndex++] = 255;
                                }
                                return oBuffer;
                        }
                        break;
                    }
                case PDFGraphicsTypes.PDFPixelFormat.Format32bppARGB:
                    {
                        // The source uses four bytes per pixel; the width shifted left by two
                        // gives the row's pixel byte count.
                        iStride = iStrideStep + (m_iWidth << 2);
                        switch (pPDFPixelFormat) // target PixelFormat
                        {
                            case PDFGraphicsTypes.PDFPixelFormat.Format1bppIndexed:
                                // too low specifications to provide a proper conversion
                                return null;
                            case PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed:
                                // The weighting matches the 24-bit case. The three i++ in the
                                // expression read bytes 0–2, and the extra i++ skips the fourth
                                // byte, which has no effect on the grey value.
                                for (int i = iStrideStep; i < iStride; )
                                {
                                    oBuffer[iRetDataIndex++] = (byte)(0.11f * m_oData[i++] + 0.59f * m_oData[i++] + 0.3f * m_oData[i++]);
                                    i++;
                                }
                                return oBuffer;                            
                            case PDFGraphicsTypes.PDFPixelFormat.Format24bppRGB:
                                // The first three bytes of every pixel are kept and the fourth is
                                // skipped, so the output row holds 3 × width bytes.
                                for (int i = iStrideStep; i < iStride; )
                                {
                                    oBuffer[iRetDataIndex++] = m_oData[i++];
                                    oBuffer[iRetDataIndex++] = m_oData[i++];
                                    oBuffer[iRetDataIndex++] = m_oData[i++];
                                    i++;
                                }
                                return oBuffer;                            
                            case PDFGraphicsTypes.PDFPixelFormat.Format32bppARGB:
                                // Source and target match, so the whole source stride is copied
                                // byte by byte.
                                for (iRetDataIndex = 0; iRetDataIndex < this.m_iStride; iRetDataIndex++)
                                    oBuffer[iRetDataIndex] = m_oData[iStrideStep++];
                                return oBuffer;
                        }
                        break;
                    }
            }
            // Reached only when a format lies outside the four handled layouts. The buffer is
            // returned as allocated or as passed in.
            return oBuffer;
		}


        /// <summary>
        /// Returns true after converting the whole bitmap in place, and returns true at once, with
        /// no work, when the format already matches. Each converting branch first keeps references
        /// to the current m_oData and m_iStride, and to the palette when the source is indexed. It
        /// then calls ConvertPixelFormatOverData. The loops afterwards read the old pixels only
        /// through those kept references and write this.m_oData using this.m_iStride, so the
        /// references must be taken before that call. The last argument of that call is true only
        /// for 1bpp targets.
        /// </summary>
        public override bool ConvertPixelFormat(PDFGraphicsTypes.PDFPixelFormat pPDFPixelFormat)
        {
            if (pPDFPixelFormat == this.m_ePDFPixelFormat)
                return true;

            byte[] oSource;
            int iStride;
            int[] oPaletteEntriesOld;
            // o1Byte gathers packed bits when the target is 1bpp. When the source is 1bpp, it
            // holds the source byte being unpacked.
            byte o1Byte = 0;
            int i = 0;
            int iC;
            switch (pPDFPixelFormat)
            {
                case PDFGraphicsTypes.PDFPixelFormat.Format1bppIndexed:
                    {
                        switch (this.m_ePDFPixelFormat)
                        {
                            // Each old byte is a palette index. IsColorInRange, applied to the
                            // palette colour it points to, decides whether the output bit is 1.
                            case PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed:
                                oSource = this.m_oData;
                                iStride = this.m_iStride;
                                oPaletteEntriesOld = this.m_oPaletteEntries;
                                this.ConvertPixelFormatOverData(this.m_iWidth, this.m_iHeight, pPDFPixelFormat, true);

                                for (int y = this.m_iHeight - 1; y >= 0; y--)
                                {
                                    int ys = y * iStride;
                                    int yd = y * this.m_iStride;
                                    for (i = 0; i < iStride; i++)
                                    {
                                        // The old pixel is read through the kept oSource and
                                        // oPaletteEntriesOld, because this.m_oData now holds the
                                        // destination.
                                        if (IsColorInRange(oPaletteEntriesOld[oSource[i + ys]]))
                                            o1Byte++;
                                        // Bits are packed most significant first. After every
                                        // eighth pixel (i % 8 == 7) the byte is stored and the
                                        // destination advances; otherwise the byte shifts left to
                                        // make room.
                                        if (i % 8 == 7)
                                        {
                                            this.m_oData[yd++] = o1Byte;
                                            o1Byte = 0;
                                        }
                                        else
                                            o1Byte <<= 1;
                                    }
                                    // When a row ends mid-byte, the pending bits were shifted once
                                    // after the last pixel, so shifting by 7 minus the remainder
                                    // aligns them to the top. The byte is written at yd without
                                    // advancing because the row is finished.
                                    if (i % 8 != 0)
                                    {
                                        o1Byte <<= (7 - (i % 8));
                                        this.m_oData[yd] = o1Byte;
                                    }
                                }
                                return true;
                            case PDFGraphicsTypes.PDFPixelFormat.Format24bppRGB:
                                // oRGB and iRGB keep the old 24bpp buffer and stride for reading
                                // once the data has been replaced.
                                byte[] oRGB = this.m_oData;
                                int iRGB = this.m_iStride;
                                this.ConvertPixelFormatOverData(this.m_iWidth, this.m_iHeight, pPDFPixelFormat, true);

                                o1Byte = 0;
                                iC = 0;
                                for (int y = this.m_iHeight - 1; y >= 0; y--)
                                {
                                    int yo = y * iRGB;
                                    int yd = y * this.m_iStride;
                                    for (i = 0; i < this.m_iWidth; i++)
                                    {
                                        // iC points at the pixel's first byte. The nested test
                                        // reads the next bytes only while the earlier ones pass,
                                        // so a pixel counts as 1 only when all three bytes exceed
                                        // 230. iC is recomputed from i for every pixel.
                                        iC = i * 3 + yo;
                                        if (oRGB[iC++] > 230) // the theshold for white is 230
                                        {
                                            if (oRGB[iC++] > 230 && oRGB[iC] > 230)
                                            {
                                                o1Byte++;
                                            }
                                        }

                                        // The bits are packed the same way as in the 8bpp branch
                                        // above: a store after every eighth pixel, a left shift
                                        // otherwise.
                                        if (i % 8 == 7)
                                        {
                                            this.m_oData[yd++] = o1Byte;
                                            o1Byte = 0;
                                        }
                                        else
                                            o1Byte <<= 1;
                                    }
                                    // A leftover partial byte is aligned to the top and stored, as
                                    // in the 8bpp branch.
                                    if (i % 8 != 0)
                                    {
                                        o1Byte <<= (7 - (i % 8));
                                        this.m_oData[yd] = o1Byte;
                                    }
                                }
                                return true;
                            case PDFGraphicsTypes.PDFPixelFormat.Format32bppARGB:
                                byte[] oARGB = this.m_oData;
                                int iARGB = this.m_iStride;

                                this.ConvertPixelFormatOverData(this.m_iWidth, this.m_iHeight, pPDFPixelFormat, true);

                                o1Byte = 0;
                                int yt;
                                for (int y = this.m_iHeight - 1; y >= 0; y--)
                                {
                                    yt = y * iARGB;
                                    int yd = y * this.m_iStride;
                                    for (i = 0; i < this.m_iWidth; i++)
                                    {
                                        // This applies the same white test with a four-byte step.
                                        // The fourth byte of each pixel is not examined.
                                        iC = i * 4 + yt;
                                        if (oARGB[iC++] > 230) // the theshold for white is 230
                                        {
                                            if (oARGB[iC++] > 230 && oARGB[iC] > 230)
                                            {
                                                o1Byte++;
                                            }
                                        }

                                        if (i % 8 == 7)
                                        {
                                            this.m_oData[yd++] = o1Byte;
                                            o1Byte = 0;
                                        }
                                        else
                                            o1Byte <<= 1;
                                    }
                                    if (i % 8 != 0)
                                    {
                                        o1Byte <<= (7 - (i % 8));
                                        this.m_oData[yd] = o1Byte;
                                    }
                                }
                                return true;
                        }
                        break;
                    }
                case PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed:
                    {
                        switch (this.m_ePDFPixelFormat)
                        {
                            case PDFGraphicsTypes.PDFPixelFormat.Format1bppIndexed:
                                // Returns false and leaves data, palette and format unchanged.
                                return false; // Use 1bpp => 8bbp mono tofit the overall Quality.
                            case PDFGraphicsTypes.PDFPixelFormat.Format24bppRGB:
                                byte[] oRGB = this.m_oData;
                                int iRGB = this.m_iStride;
                                // Grey levels use the same weights as the row conversion: 0.11,
                                // 0.59 and 0.3 on bytes 0, 1 and 2.
                                this.ConvertPixelFormatOverData(this.m_iWidth, this.m_iHeight, pPDFPixelFormat, false);

                                for (int y = this.m_iHeight - 1; y >= 0; y--)
                                {
                                    int yo = y * iRGB;
                                    int yd = y * this.m_iStride;
                                    for (int x = 0; x < this.m_iWidth; x++)
                                        this.m_oData[yd + x] = (byte)(0.11f * oRGB[yo + x * 3] + 0.59f * oRGB[yo + x * 3 + 1] + 0.3f * oRGB[yo + x * 3 + 2]);
                                }
                                // The new bytes are grey levels rather than indices into the old
                                // palette, so a grey palette is built for them.
                                BuildGreyScalePalette();
                                return true;
                            case PDFGraphicsTypes.PDFPixelFormat.Format32bppARGB:
                                byte[] oARGB = this.m_oData;
                                int iARGB = this.m_iStride;
                                this.ConvertPixelFormatOverData(this.m_iWidth, this.m_iHeight, pPDFPixelFormat, false);

                                for (int y = this.m_iHeight - 1; y >= 0; y--)
                                {
                                    int yo = y * iARGB;
                                    int yd = y * this.m_iStride;
                                    // This is the same grey conversion as from 24bpp, with a
                                    // four-byte pixel step. The fourth byte of each pixel is
                                    // ignored.
                                    for (int x = 0; x < this.m_iWidth; x++)
                                        this.m_oData[yd + x] = (byte)(0.11f * oARGB[yo + x * 4] + 0.59f * oARGB[yo + x * 4 + 1] + 0.3f * oARGB[yo + x * 4 + 2]);
                                }
                                BuildGreyScalePalette();
                                return true;
                        }
                        break;
                    }
                case PDFGraphicsTypes.PDFPixelFormat.Format24bppRGB:
                    {
                        switch (this.m_ePDFPixelFormat)
                        {
                            case PDFGraphicsTypes.PDFPixelFormat.Format1bppIndexed:
                                // Palette entries 0 and 1 are split into their three low bytes
                                // before the data is replaced. A cleared bit then writes entry 0's
                                // bytes and a set bit writes entry 1's.
                                int iRGB0 = this.m_oPaletteEntries[0];
                                int iRGB1 = this.m_oPaletteEntries[1];

                                byte B0 = (byte)(iRGB0);
                                byte G0 = (byte)(iRGB0 >> 8);
                                byte R0 = (byte)(iRGB0 >> 16);

                                byte B1 = (byte)(iRGB1);
                                byte G1 = (byte)(iRGB1 >> 8);
                                byte R1 = (byte)(iRGB1 >> 16);

                                byte[] oSource1 = this.m_oData;
                                int iStride1 = this.m_iStride;
                                o1Byte = 0;
                                i = 0;
                                this.ConvertPixelFormatOverData(this.m_iWidth, this.m_iHeight, pPDFPixelFormat, false);

                                // i counts pixels across the row and is reset for each row. The
                                // outer loop visits every old stride byte, but once i reaches the
                                // width the inner loop writes nothing, so padding bits produce no
                                // pixels.
                                for (int height = this.m_iHeight - 1; height >= 0; height--)
                                {
                                    i = 0;
                                    int ys = height * iStride1;
                                    int yd = height * this.m_iStride;
                                    for (int width = 0; width < iStride1; width++)
                                    {
                                        o1Byte = oSource1[width + ys];
                                        // Bit 7 of each source byte is tested and the byte shifted
                                        // left, so pixels come out in most-significant-bit-first
                                        // order.
                                        for (int j = 0; i < this.m_iWidth && j < 8; j++, i++)
                                        {
                                            if ((o1Byte & 128) == 0)
                                            {
                                                this.m_oData[yd++] = B0;
                                                this.m_oData[yd++] = G0;
                                                this.m_oData[yd++] = R0;
                                            }
                                            else
                                            {
                                                this.m_oData[yd++] = B1;
                                                this.m_oData[yd++] = G1;
                                                this.m_oData[yd++] = R1;
                                            }
                                            o1Byte <<= 1;
                                        }
                                    }
                                }
                                return true;
                            // Each index is resolved through the kept palette and written as the
                            // entry's three low bytes. The entry's top byte is discarded.
                            case PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed:
                                int[] oPaletteEntries2 = this.m_oPaletteEntries;
                                byte[] oSource2 = this.m_oData;
                                int iStride2 = this.m_iStride;
                                this.ConvertPixelFormatOverData(this.m_iWidth, this.m_iHeight, pPDFPixelFormat, false);
                                for (int y = this.m_iHeight - 1; y >= 0; y--)
                                {
                                    int ys = y * iStride2;
                                    int yd = y * this.m_iStride;
                                    for (int x = 0; x < this.m_iWidth; x++)
                                    {
                                        int iRGB3 = oPaletteEntries2[oSource2[x + ys]];
                                        this.m_oData[yd++] = (byte)iRGB3;
                                        this.m_oData[yd++] = (byte)(iRGB3 = iRGB3 >> 8);
                                        this.m_oData[yd++] = (byte)(iRGB3 = iRGB3 >> 8);
                                    }
                                }
                                return true;
                            case PDFGraphicsTypes.PDFPixelFormat.Format32bppARGB:
                                // The first three bytes of each four-byte pixel are kept; the
                                // fourth is dropped.
                                int iARGB = this.m_iStride;
                                byte[] oARGB = this.m_oData;
                                this.ConvertPixelFormatOverData(this.m_iWidth, this.m_iHeight, pPDFPixelFormat, false);
                                for (int y = this.m_iHeight - 1; y >= 0; y--)
                                {
                                    int yo = y * iARGB;
                                    int yd = y * this.m_iStride;
                                    for (int x = 0; x < this.m_iWidth; x++)
                                    {
                                        int o = x * 4 + yo;
                                        this.m_oData[yd++] = oARGB[o++];
                                        this.m_oData[yd++] = oARGB[o++];
                                        this.m_oData[yd++] = oARGB[o++];
                                    }
                                }
                                return true;
                        }
                        break;
                    }
                case PDFGraphicsTypes.PDFPixelFormat.Format32bppARGB:
                    {
                        switch (this.m_ePDFPixelFormat)
                        {
                            // This follows the 24-bit expansion, but also takes each entry's top
                            // byte and writes it as the pixel's fourth byte.
                            case PDFGraphicsTypes.PDFPixelFormat.Format1bppIndexed:
                                int iARGB0 = this.m_oPaletteEntries[0];
                                int iARGB1 = this.m_oPaletteEntries[1];

                                byte B0 = (byte)(iARGB0);
                                byte G0 = (byte)(iARGB0 >> 8);
                                byte R0 = (byte)(iARGB0 >> 16);
                                byte A0 = (byte)(iARGB0 >> 24);

                                byte B1 = (byte)(iARGB1);
                                byte G1 = (byte)(iARGB1 >> 8);
                                byte R1 = (byte)(iARGB1 >> 16);
                                byte A1 = (byte)(iARGB1 >> 24);

                                byte[] oSource1 = this.m_oData;
                                int iStride1 = this.m_iStride;
                                int i1 = 0;
                                o1Byte = 0;
                                this.ConvertPixelFormatOverData(this.m_iWidth, this.m_iHeight, pPDFPixelFormat, false);
                                for (int height = this.m_iHeight - 1; height >= 0; height--)
                                {
                                    i1 = 0;
                                    int ys = height * iStride1;
                                    int yd = height * this.m_iStride;
                                    // The while loop works like the for loop in the 24-bit case: j
                                    // counts bits within the current byte and i1 counts pixels
                                    // within the row.
                                    for (int width = 0; width < iStride1; width++)
                                    {
                                        o1Byte = oSource1[width + ys];
                                        int j = 0;
                                        while (i1 < this.m_iWidth && j < 8)
                                        {
                                            if ((o1Byte & 128) == 0)
                                            {
                                                this.m_oData[yd++] = B0;
                                                this.m_oData[yd++] = G0;
                                                this.m_oData[yd++] = R0;
                                                this.m_oData[yd++] = A0;
                                            }
                                            else
                                            {
                                                this.m_oData[yd++] = B1;
                                                this.m_oData[yd++] = G1;
                                                this.m_oData[yd++] = R1;
                                                this.m_oData[yd++] = A1;
                                            }
                                            j++;
                                            i1++;
                                            o1Byte <<= 1;
                                        }
                                    }
                                }
                                return true;
                            // All four bytes of the palette entry are written, low byte first.
                            case PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed:
                                int[] oPaletteEntries2 = this.m_oPaletteEntries;
                                byte[] oSource2 = this.m_oData;
                                int iStride2 = this.m_iStride;
                                this.ConvertPixelFormatOverData(this.m_iWidth, this.m_iHeight, pPDFPixelFormat, false);

                                for (int y = this.m_iHeight - 1; y >= 0; y--)
                                {
                                    int ys = y * iStride2;
                                    int yd = y * this.m_iStride;
                                    for (int x = 0; x < this.m_iWidth; x++)
                                    {
                                        int iARGB3 = oPaletteEntries2[oSource2[x + ys]];
                                        this.m_oData[yd++] = (byte)iARGB3;
                                        this.m_oData[yd++] = (byte)(iARGB3 = iARGB3 >> 8);
                                        this.m_oData[yd++] = (byte)(iARGB3 = iARGB3 >> 8);
                                        this.m_oData[yd++] = (byte)(iARGB3 >> 8);
                                    }
                                }
                                return true;
                            // Three bytes are copied from each old pixel, and 255 is written as
                            // the new fourth byte.
                            case PDFGraphicsTypes.PDFPixelFormat.Format24bppRGB:
                                byte[] oRGB = this.m_oData;
                                int iRGB = this.m_iStride;
                                this.ConvertPixelFormatOverData(this.m_iWidth, this.m_iHeight, pPDFPixelFormat, false);

                                for (int y = this.m_iHeight - 1; y >= 0; y--)
                                {
                                    int yo = y * iRGB;
                                    int yd = y * this.m_iStride;
                                    for (int x = 0; x < this.m_iWidth; x++)
                                    {
                                        int o = x * 3 + yo;
                                        this.m_oData[yd++] = oRGB[o++];
                                        this.m_oData[yd++] = oRGB[o++];
                                        this.m_oData[yd++] = oRGB[o];
                                        this.m_oData[yd++] = 255;
                                    }
                                }
                                return true;
                        }
                        break;
                    }
            }
            // Reached only when either format lies outside the four handled layouts. No branch
            // that breaks here has called ConvertPixelFormatOverData, so the image is unchanged
            // when the exception is thrown.
            throw new ArgumentException("DrawImageTiny cannot lock bits on PixelFormat: " + pPDFPixelFormat);
        }

        /// <summary>
        /// Converts the image to 8bpp indexed grey levels with a grey palette. An image that
        /// base.IsGrayScale already reports as grey is left alone and returns true. A 1bpp image
        /// returns false and stays as it is.
        /// </summary>
        public override bool ConvertToGrayscale()
        {
            if (base.IsGrayScale())
                return true;

            byte[] oSource = this.m_oData;
            int[] oPaletteEntriesOld = this.m_oPaletteEntries;
            int iStride = this.m_iStride;

            int i = 0;
            switch (this.m_ePDFPixelFormat)
            {
                case PDFGraphicsTypes.PDFPixelFormat.Format1bppIndexed:
                    return false;
                // Even an 8bpp source goes through ConvertPixelFormatOverData. The old indices and
                // palette are then read only through oSource and oPaletteEntriesOld, taken above.
                case PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed:
                    this.ConvertPixelFormatOverData(this.m_iWidth, this.m_iHeight, PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed, false);

                    for (int y = this.m_iHeight - 1; y >= 0; y--)
                    {
                        int ys = y * iStride;
                        int yl = y * this.m_iStride;
                        i = 0;
                        for (; i < this.m_iWidth; i++)
                        {
                            int iRGB = oPaletteEntriesOld[oSource[ys + i]];
                            // Here the weights apply to the palette colour: 0.3 on bits 16–23,
                            // 0.59 on bits 8–15 and 0.11 on the low byte, matching the byte-based
                            // paths. A palette entry of 0x0000FF00 gives 0.59 × 255 = 150.45,
                            // stored as 150.
                            this.m_oData[yl + i] = (byte)(0.3f * (byte)(iRGB >> 16) + 0.59f * (byte)(iRGB >> 8) + 0.11f * (byte)(iRGB));
                        }
                    }
                    BuildGreyScalePalette();
                    return true;
                case PDFGraphicsTypes.PDFPixelFormat.Format24bppRGB:
                    this.ConvertPixelFormatOverData(this.m_iWidth, this.m_iHeight, PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed, false);

                    for (int y = this.m_iHeight - 1; y >= 0; y--)
                    {
                        int ys = y * iStride;
                        int yl = y * this.m_iStride;
                        i = 0;
                        for (; i < this.m_iWidth; i++)
                        {
                            // Byte 0 of each three-byte pixel gets weight 0.11, byte 1 gets 0.59
                            // and byte 2 gets 0.3, as in the row conversion.
                            this.m_oData[yl + i] = (byte)(0.11f * oSource[ys + i * 3] + 0.59f * oSource[ys + i * 3 + 1] + 0.3f * oSource[ys + i * 3 + 2]);
                        }
                    }
                    BuildGreyScalePalette();
                    return true;
                case PDFGraphicsTypes.PDFPixelFormat.Format32bppARGB:
                    this.ConvertPixelFormatOverData(this.m_iWidth, this.m_iHeight, PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed, false);

                    for (int y = this.m_iHeight - 1; y >= 0; y--)
                    {
                        int ys = y * iStride;
                        int yl = y * this.m_iStride;
                        i = 0;
                        for (; i < this.m_iWidth; i++)
                        {
                            // This is the same weighting with a four-byte step. The fourth byte
                            // does not affect the grey level.
                            this.m_oData[yl + i] = (byte)(0.11f * oSource[ys + i * 4] + 0.59f * oSource[ys + i * 4 + 1] + 0.3f * oSource[ys + i * 4 + 2]);
                        }
                    }
                    BuildGreyScalePalette();
                    return true;
            }
            // Formats outside the four handled ones are passed to the base class.
            return base.ConvertToGrayscale();
        }

        /// <summary>
        /// Reduces the image to one grey level per pixel and gives it a palette built by
        /// Build8BitScalePalette from pColorInterpolation. An image already reported as grey keeps
        /// its data and only gets the new palette.
        /// </summary>
        public override bool ConvertToColorScale(ColorInterpolation pColorInterpolation)
        {
            if (base.IsGrayScale())
            {
                Build8BitScalePalette(pColorInterpolation);
                return true;
            }

            byte[] oSource = this.m_oData;
            int[] oPaletteEntriesOld = this.m_oPaletteEntries;
            int iStride = this.m_iStride;

            int i = 0;
            switch (this.m_ePDFPixelFormat)
            {
                case PDFGraphicsTypes.PDFPixelFormat.Format1bppIndexed:
                    // 1bpp data keeps its bits; only the palette is rebuilt, with
                    // Build1BitScalePalette.
                    Build1BitScalePalette(pColorInterpolation);
                    return true;
                case PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed:
                    // This is the same grey remapping as ConvertToGrayscale. Only the palette
                    // built afterwards differs.
                    this.ConvertPixelFormatOverData(this.m_iWidth, this.m_iHeight, PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed, false);

                    for (int y = this.m_iHeight - 1; y >= 0; y--)
                    {
                        int ys = y * iStride;
                        int yl = y * this.m_iStride;
                        i = 0;
                        for (; i < this.m_iWidth; i++)
                        {
                            int iRGB = oPaletteEntriesOld[oSource[ys + i]];
                            this.m_oData[yl + i] = (byte)(0.3f * (byte)(iRGB >> 16) + 0.59f * (byte)(iRGB >> 8) + 0.11f * (byte)(iRGB));
                        }
                    }
                    // The grey levels become indices into the palette that Build8BitScalePalette
                    // builds from pColorInterpolation.
                    Build8BitScalePalette(pColorInterpolation);
                    return true;
                case PDFGraphicsTypes.PDFPixelFormat.Format24bppRGB:
                    this.ConvertPixelFormatOverData(this.m_iWidth, this.m_iHeight, PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed, false);

                    for (int y = this.m_iHeight - 1; y >= 0; y--)
                    {
                        int ys = y * iStride;
                        int yl = y * this.m_iStride;
                        i = 0;
                        for (; i < this.m_iWidth; i++)
                        {
                            this.m_oData[yl + i] = (byte)(0.11f * oSource[ys + i * 3] + 0.59f * oSource[ys + i * 3 + 1] + 0.3f * oSource[ys + i * 3 + 2]);
                        }
                    }
                    Build8BitScalePalette(pColorInterpolation);
                    return true;
                case PDFGraphicsTypes.PDFPixelFormat.Format32bppARGB:
                    this.ConvertPixelFormatOverData(this.m_iWidth, this.m_iHeight, PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed, false);

                    for (int y = this.m_iHeight - 1; y >= 0; y--)
                    {
                        int ys = y * iStride;
                        int yl = y * this.m_iStride;
                        i = 0;
                        for (; i < this.m_iWidth; i++)
                        {
                            this.m_oData[yl + i] = (byte)(0.11f * oSource[ys + i * 4] + 0.59f * oSource[ys + i * 4 + 1] + 0.3f * oSource[ys + i * 4 + 2]);
                        }
                    }
                    Build8BitScalePalette(pColorInterpolation);
                    return true;
            }
            return base.ConvertToGrayscale();
        }

        /// <summary>
        /// Builds an ImageErrorDiffusion over this image and returns the result of its 1-bit
        /// conversion. The dithering and the success rule live in that class.
        /// </summary>
        public override bool ConvertToMonochrome()
        {
            ImageErrorDiffusion oImageErrorDiffusion = new ImageErrorDiffusion(this);
            return oImageErrorDiffusion.Convert1Bit();
        }

        /// <summary>
        /// A non-null result from PaletteEntriesTryBuild ends the conversion successfully. Only
        /// when it returns null does the Convert8Bit error diffusion run.
        /// </summary>
        public override bool ConvertTo8BitColor()
        {
            if (PaletteEntriesTryBuild() != null)
                return true; // palette built => no dithering required

            ImageErrorDiffusion oImageErrorDiffusion = new ImageErrorDiffusion(this);
            return oImageErrorDiffusion.Convert8Bit();
        }

        /// <summary>
        /// Adjust the Color of the image
        /// </summary>
        public override bool AdjustHueLuminositySaturation(float pHue, float pLuminosity, float pSaturation)
        {
            // Indexed images are adjusted through their palette alone, leaving the pixel bytes
            // untouched, and a null palette still returns true with no change. The 24bpp and 32bpp
            // cases rewrite every pixel. Any other format returns false.
            switch (this.m_ePDFPixelFormat)
            {
                case PDFGraphicsTypes.PDFPixelFormat.Format1bppIndexed:
                case PDFGraphicsTypes.PDFPixelFormat.Format8bppIndexed:
                    if (this.m_oPaletteEntries != null)
                    {
                        for (int i = 0; i < this.m_oPaletteEntries.Length; i++)
                        {
                            // Each palette entry goes through ColorHLS, is adjusted, is cast to
                            // System.Drawing.Color, and is stored back as its ToArgb integer.
                            Mirilix.Utilities.Redline.ColorHLS oHLS = new Mirilix.Utilities.Redline.ColorHLS(this.m_oPaletteEntries[i]);
                            oHLS.Adjust(pHue, pLuminosity, pSaturation);
                            this.m_oPaletteEntries[i] = ((System.Drawing.Color)oHLS).ToArgb();
                        }
                    }
                    return true;
                case PDFGraphicsTypes.PDFPixelFormat.Format24bppRGB:
                    for (int iImageY = this.m_iHeight - 1; iImageY >= 0; iImageY--)
                    {
                        int iiy = iImageY * this.m_iStride;
                        int iARGB = 0;
                        for (int iImageX = 0; iImageX < this.m_iWidth; iImageX++)
                        {
                            int iixstride = iImageX * 3 + iiy;
                            // ColorHLS receives bytes 2, 1 and 0, in that order. ToArgb puts blue
                            // in the low byte and red in bits 16–23, so writing low byte first
                            // puts blue into byte 0 and red into byte 2.
                            Mirilix.Utilities.Redline.ColorHLS oHLS = new Mirilix.Utilities.Redline.ColorHLS(this.m_oData[iixstride + 2], this.m_oData[iixstride + 1], this.m_oData[iixstride]);
                            oHLS.Adjust(pHue, pLuminosity, pSaturation);
                            iARGB = ((System.Drawing.Color)oHLS).ToArgb();
                            this.m_oData[iixstride] = (byte)iARGB;
                            this.m_oData[iixstride + 1] = (byte)(iARGB = iARGB >> 8);
                            this.m_oData[iixstride + 2] = (byte)(iARGB >> 8);
                        }
                    }
                    return true;
                case PDFGraphicsTypes.PDFPixelFormat.Format32bppARGB:
                    for (int iImageY = this.m_iHeight - 1; iImageY >= 0; iImageY--)
                    {
                        int iiy = iImageY * this.m_iStride;
                        int iARGB = 0;
                        for (int iImageX = 0; iImageX < this.m_iWidth; iImageX++)
                        {
                            // This applies the same per-pixel adjustment with a four-byte step.
                            // Byte 3 is neither read nor written, so it keeps its value.
                            int iixstride = iImageX * 4 + iiy;
                            Mirilix.Utilities.Redline.ColorHLS oHLS = new Mirilix.Utilities.Redline.ColorHLS(this.m_oData[iixstride + 2], this.m_oData[iixstride + 1], this.m_oData[iixstride]);
                            oHLS.Adjust(pHue, pLuminosity, pSaturation);
                            iARGB = ((System.Drawing.Color)oHLS).ToArgb();
                            this.m_oData[iixstride] = (byte)iARGB;
                            this.m_oData[iixstride + 1] = (byte)(iARGB = iARGB >> 8);
                            this.m_oData[iixstride + 2] = (byte)(iARGB >> 8);
                        }
                    }
                    return true;
            }
            // Formats outside the four handled ones return false with no change.
            return false;
        }
        #endregion
    }
}
