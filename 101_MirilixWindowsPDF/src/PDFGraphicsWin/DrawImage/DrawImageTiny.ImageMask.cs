/*
 * Implements the image-mask, palette, saving, drawing and flipping operations of DrawImageTiny
 * over a raw pixel buffer m_oData, laid out by m_ePDFPixelFormat, m_iWidth, m_iHeight and
 * m_iStride, with an optional ARGB palette m_oPaletteEntries for the indexed formats. Mask
 * operations either rewrite the entries of a two-entry palette or set the alpha byte of BGRA
 * pixels to 0, and they record the outcome in m_eTransparencyFlags. PaletteEntriesTryBuild and
 * TryParseGrayScale can replace the buffer and palette with an indexed or grey-scale layout. Draw
 * and Save wrap the pinned buffer as an IPDFBitmap, flipped first by GetFlippedData when drawing,
 * and dispose it before the pin is released.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFGraphics.ColorSpace;
using DradeZa;
using Mirilix.Windows.PDF.PDFGraphicsWin.GDI;
using DradeZa.Dependencies;


namespace Mirilix.Windows.PDF.PDFGraphicsWin.DrawImage
{
    public partial class DrawImageTiny : ADrawImage
    {
        /// <summary>
        /// Extracts the alpha channel of a BGRA image into a new grey-scale Tiny image of the same
        /// size, one byte per pixel, so each mask byte holds the pixel's alpha value as its index;
        /// returns null for any other format or when m_eTransparencyFlags is None.
        /// </summary>
        public override IPDFBitmap GetSMask()
        {
            //--------------------------------------------------
            if (m_ePDFPixelFormat != PDFPixelFormat.BGRA)
                return null;
            if (m_eTransparencyFlags == MaskType.None)
                return null;
            //--------------------------------------------------
            DrawImageTiny oSMask = CreateNew(null, null, m_iWidth, m_iHeight, PDFPixelFormat.Tiny, false, false) as DrawImageTiny;
            oSMask.BuildGreyScalePalette();
            //--------------------------------------------------
            Byte[] pMaskData = oSMask.m_oData;
            int iMaskStride = oSMask.Stride;

            for (int row = m_iHeight - 1; row >= 0; row--)
            {
                int iMaskIndex = (row * iMaskStride);
                // The source offset starts at byte 3 of the row, the alpha byte of the first BGRA
                // pixel, and stepping col by 4 then lands on each pixel's alpha. Example: with
                // m_iStride 40, col 8 reads byte row*40+11, the alpha of pixel 2, and writes it to
                // mask byte 2 of that row.
                int iMaskBitmapIndex = (row * m_iStride) + 3;

                for (int col = 0; col < m_iStride; col += 4)
                {
                    pMaskData[iMaskIndex++] = m_oData[col + iMaskBitmapIndex];
                }
            }

            return oSMask;
        }

        /// <summary>
        /// Has an empty body here; SetImageMaskColor and SetLayerMaskColor call it just before they
        /// rewrite palette entries.
        /// </summary>
        internal override void ResetAliasPalette()
        {
        }

        /// <summary>
        /// Marks an image with a two-entry palette as a colour mask and stores pFirstObjDrawn in
        /// jr, which SetImageMaskColor reads when it chooses the second entry; images with any
        /// other palette are left untouched.
        /// </summary>
        public override void InitalizeImageMask(bool pFirstObjDrawn)
        {
            if (m_oPaletteEntries != null && m_oPaletteEntries.Length == 2)
            {
                m_eTransparencyFlags = MaskType.ColorMask;
                jr = pFirstObjDrawn;
            }
        }

        /// <summary>
        /// For a two-entry palette, sets entry 0 to the fill colour and entry 1 to either 0xffffff,
        /// which as ARGB has alpha 0, or BBColor.White. The rewrite is skipped only when entry 0
        /// already equals the fill, entry 1 is already 0xffffff and the call is not for printing.
        /// </summary>
        public override void SetImageMaskColor(BBColor pFillColor , bool pPrinting)
        {
            int iColor = pFillColor.ToArgb();

            if (m_oPaletteEntries != null && m_oPaletteEntries.Length == 2)
            {
                if (m_oPaletteEntries[0] != iColor ||
                    m_oPaletteEntries[1] != 0xffffff ||
                    pPrinting)
                {
                    ResetAliasPalette();

                    m_oPaletteEntries[0] = iColor;

                    // Entry 1 stays alpha-0 white only when jr is false and the call is either not
                    // for printing or print flag 1 is set. Example: with jr false and pPrinting
                    // false the entry is 0xffffff, so pixels of index 1 draw transparent; with
                    // pPrinting true and flag 1 not set it becomes BBColor.White's ARGB instead.
                    m_oPaletteEntries[1] =  !jr && (!pPrinting || IsPrintFlagSet(1)) ?
                                            0xffffff :
                                            BBColor.White.ToArgb();

                    // A ColorMask flag set by InitalizeImageMask is kept; any other flag becomes
                    // Simple once the palette has been rewritten.
                    if (m_eTransparencyFlags != MaskType.ColorMask)
                        m_eTransparencyFlags = MaskType.Simple;
                }
            }
        }

       

        /// <summary>
        /// For a two-entry palette, makes entry 0 0xffffffff (opaque white in ARGB) and entry 1
        /// 0xffffff (white with alpha 0), and does nothing when both already hold those values; the
        /// unchecked cast is needed because 0xffffffff is outside int's range and becomes -1.
        /// </summary>
        public override void SetLayerMaskColor()
        {
            if (m_oPaletteEntries != null && m_oPaletteEntries.Length == 2)
            {
                if ((m_oPaletteEntries[0] != unchecked((int)0xffffffff)) ||
                    (m_oPaletteEntries[1] != 0xffffff))
                {
                    ResetAliasPalette();

                    m_oPaletteEntries[0] = unchecked((int)0xffffffff);
                    m_oPaletteEntries[1] = 0xffffff;

                    if (m_eTransparencyFlags != MaskType.ColorMask)
                        m_eTransparencyFlags = MaskType.Simple;
                }
            }
        }

        /// <summary>
        /// Writes both entries of a two-entry palette directly from the two colours and sets the
        /// transparency flag to None, whereas SetImageMaskColor leaves the flag at Simple or
        /// ColorMask.
        /// </summary>
        public void InitalizeImageMaskDropColor(BBColor pFillColor, BBColor pTransColor)
        {
            if (m_oPaletteEntries.Length == 2)
            {
                m_oPaletteEntries[0] = pFillColor.ToArgb();
                m_oPaletteEntries[1] = pTransColor.ToArgb();

                m_eTransparencyFlags = MaskType.None;
            }
        }

        /// <summary>
        /// Makes every pixel or palette entry whose colour is in pTransparentColors transparent,
        /// and sets the flag to Simple when at least one matched; formats other than BGR, BGRA,
        /// BW_ImageMask and Tiny are left as they are and keep their flag.
        /// </summary>
        public override void ApplyMaskColors(HashSet<int> pTransparentColors)
        {
            bool bSuccess = false; 
            switch (m_ePDFPixelFormat)
            {
                case PDFPixelFormat.BGR:
                case PDFPixelFormat.BGRA:

                    // BGR has no alpha byte that could be cleared, so it is first converted to
                    // BGRA, after which the shared loop below addresses 4 bytes per pixel.
                    if (m_ePDFPixelFormat == PDFPixelFormat.BGR)
                        ConvertPixelFormat(PDFPixelFormat.BGRA);

                    int iRowIndex = 0;
                    int iIndex = 0;
                    int iRgba = 0;

                    for (int row = m_iHeight - 1; row >= 0; row--)
                    {
                        iRowIndex = row * m_iStride;

                        for (int col = 0; col < m_iWidth; col++)
                        {
                            iIndex = iRowIndex + (col * 4);
                            // The lookup key is built by AColorSpace.BuildArgb from the red, green
                            // and blue bytes at offsets 2, 1 and 0; the pixel's own alpha is not
                            // passed, so pTransparentColors must hold values in the form that
                            // BuildArgb produces.
                            iRgba = AColorSpace.BuildArgb(m_oData[iIndex + 2], m_oData[iIndex + 1], m_oData[iIndex]);

                            if (pTransparentColors.Contains(iRgba))
                            {
                                m_oData[iIndex + 3] = 0;
                                bSuccess = true;
                            }
                        }
                    }

                    break;
                case PDFPixelFormat.BW_ImageMask:
                case PDFPixelFormat.Tiny:

                    // For the indexed formats the pixel indices stay as they are, and each palette
                    // entry that matches as a full ARGB value becomes 0xffffff, whose alpha is 0.
                    for (int i = m_oPaletteEntries.Length - 1; i >= 0; i--)
                    {
                        if (pTransparentColors.Contains(m_oPaletteEntries[i]))
                        {
                            m_oPaletteEntries[i] = 0xffffff;
                            bSuccess = true;
                        }
                    }

                    break;
            }

            if (bSuccess )
                m_eTransparencyFlags = MaskType.Simple;
        }

        /// <summary>
        /// Applies a mask image: on the resampling and same-size paths, mask pixels whose palette
        /// entry equals pColor keep this image's pixels and all others become transparent. Either
        /// this image is resampled into a copy of a taller mask, or the mask is sampled onto this
        /// image, and the flag ends at SMask; the 1x1 path returns right after CopyData.
        /// </summary>
        public override void ApplyImageMask(IPDFBitmap maskPDFBitmap, BBColor pColor)
        {
            // Marker written into the mask palette entries that equal the fill colour; its blue
            // byte is 0xfc rather than 0xff, which is what the per-pixel tests below use to tell
            // it apart from the 0xffffff entries.
            int iUniqueColor = unchecked((int)0xfffcfcfc);
            int iFillColor = pColor.ToArgb();
            int[] pMaskPalette = maskPDFBitmap.PaletteEntries;
            // The mask's palette array is rewritten in place below, so a copy is kept and assigned
            // back through PaletteEntries before each return.
            int[] pMaskPaletteOrigional = (int[])pMaskPalette.Clone();

            //
            // Build palette with fill color and unique mask color and convert anything elese to 0xffffff
            //
            for (int i = pMaskPalette.Length - 1; i >= 0; i--)
            {
                if (pMaskPalette[i] == iFillColor)
                    pMaskPalette[i] = iUniqueColor;
                else
                    pMaskPalette[i] = 0xffffff;
            }

            // When this is a 1x1 image and the mask is a full Tiny image, no per-pixel work is
            // done: the mask palette is recoloured so that marker entries become 0xffffff (alpha
            // 0) and every other entry takes this image's single colour, and then the mask is
            // handed to CopyData with MaskType.Simple.
            if (this is DrawImageTiny1x1 && maskPDFBitmap is DrawImageTiny && !(maskPDFBitmap is DrawImageTiny1x1))
            {
                //
                // This is a special case optimization the 1x1 to resize drastically faster
                //

                int iColor = (this as DrawImageTiny1x1).Color();

                for (int i = pMaskPalette.Length - 1; i >= 0; i--)
                {
                    if (pMaskPalette[i] == iUniqueColor)
                        pMaskPalette[i] = 0xffffff;
                    else
                        pMaskPalette[i] = iColor;
                }

                CopyData(maskPDFBitmap as ADrawImage, MaskType.Simple, false, false);

                //Need to reset the mask bitmap's palette
                maskPDFBitmap.PaletteEntries = pMaskPaletteOrigional;

                return;
            }

            bool bResizeReq = true;
            int height = m_iHeight;
            int width = m_iWidth;
            int maskHeight = maskPDFBitmap.Height;
            int maskWidth = maskPDFBitmap.Width;
            float fltHeightRatio = (float)maskHeight / (float)height;
            float fltWidthRatio = (float)maskWidth / (float)width;

            // Only a mask taller than this image takes the upscaling path, and width alone never
            // triggers it. Example: an image of 100 rows with a mask of 400 rows gives a ratio of
            // 4.0 and resizes, while a 400-row mask on a 400-row image gives 1.0 and does not.
            bResizeReq = fltHeightRatio > 1.0f;

            if (bResizeReq)
            {
                // Writes go to a clone of the mask taken as BGRA bytes, and that clone, at the
                // mask's size, is passed to CopyData with MaskType.SMask at the end.
                ADrawImage oMaskADrawImage = maskPDFBitmap.Clone() as ADrawImage;
                Byte[] pMaskData = oMaskADrawImage.LockBitsByteArr(PDFPixelFormat.BGRA);
                DrawImageRow oDrawImageRow = new DrawImageRow(this, PDFPixelFormat.BGR);
                Byte[] pRow = null;
                int iMaskIndex = 0;

                // The ratios are inverted so that mask coordinates map back into this smaller
                // image, and the nearest source pixel is picked by truncation. Example: an image
                // of 100 rows with a 400-row mask gives 0.25, so mask row 250 samples this image's
                // row 62.
                fltHeightRatio = (float)height / (float)maskHeight;
                fltWidthRatio = (float)width / (float)maskWidth;

                for (int row = 0; row < maskHeight; row++)
                {
                    pRow = oDrawImageRow.GetRow((int)(row * fltHeightRatio));
                    iMaskIndex = oMaskADrawImage.Stride * row;

                    for (int col = 0; col < maskWidth; col++)
                    {
                        int iIndex;
                        int iIndexPalette;

                        //
                        // Col is num pixels need total bytes.
                        // Need to do to get the index which is a total byte offset.
                        //
                        iIndex = (col * 4) + iMaskIndex;
                        iIndexPalette = (int)(col * fltWidthRatio);

                        // A blue byte of 0xff marks a mask pixel whose entry was set to 0xffffff
                        // above, so its alpha is set to 0; any other pixel, the fill-colour marker
                        // included, is overwritten with this image's sampled BGR pixel and made
                        // fully opaque.
                        if (pMaskData[iIndex] == 0xff)
                        {
                            pMaskData[iIndex + 3] = 0;
                        }
                        else
                        {
                            // The source row is BGR, so the sampled column is scaled by 3 to a
                            // byte offset; iIndex walks the 4-byte BGRA destination and stops on
                            // its alpha byte.
                            iIndexPalette *= 3;
                            pMaskData[iIndex++] = pRow[iIndexPalette++];
                            pMaskData[iIndex++] = pRow[iIndexPalette++];
                            pMaskData[iIndex++] = pRow[iIndexPalette];
                            pMaskData[iIndex] = 0xff;
                        }
                    }
                }

                CopyData(oMaskADrawImage, MaskType.SMask, false, true);
            }
            else if (maskHeight == height && maskWidth == width)
            {
                // Same size: there is no resampling, and each pixel of this image is tested
                // against the mask pixel at the same position and gets alpha 0 where the mask's
                // blue byte is 0xff.
                int iThisRowIndex = 0;

                //Need item per pixel vs item per byte.
                ConvertPixelFormat(PDFPixelFormat.BGRA);

                DrawImageRow oDrawImageRow = new DrawImageRow(maskPDFBitmap as ADrawImage, PDFPixelFormat.BGRA);
                Byte[] pRow = null;
                // This is the number of pixel bytes per row without padding; col runs over them in
                // steps of 4, so pRow[col] is the mask pixel's blue byte and col+3 is this pixel's
                // alpha byte.
                int iRawStride = m_iWidth * 4;

                for (int row = 0; row < height; row++)
                {
                    iThisRowIndex = row * m_iStride;
                    pRow = oDrawImageRow.GetRow(row);

                    for (int col = 0; col < iRawStride; col += 4)
                    {
                        if (pRow[col] == 0xff)
                            m_oData[iThisRowIndex + col + 3] = 0;
                    }
                }
            }
            else
            {
                // The mask is no taller than this image but differs in size, so each pixel of this
                // image samples the mask at its truncated, scaled position. Example: a 200x200
                // image with a 100-wide, 50-tall mask gives a height ratio of 0.25 and a width
                // ratio of 0.5, so column 120 of row 150 reads mask row 37, column 60.
                int iRowIndex = 0;
                //Need item per pixel vs item per byte.
                ConvertPixelFormat(PDFPixelFormat.BGRA);

                DrawImageRow oDrawImageRow = new DrawImageRow(maskPDFBitmap as ADrawImage, PDFPixelFormat.BGRA);
                Byte[] pRow = null;

                for (int row = 0; row < height; row++)
                {
                    iRowIndex = row * m_iStride;
                    pRow = oDrawImageRow.GetRow((int)(row * fltHeightRatio));

                    for (int col = 0; col < width; col++)
                    {
                        if (pRow[(int)(col * fltWidthRatio) * 4] == 0xff)
                            m_oData[iRowIndex + col * 4 + 3] = 0;
                    }
                }
            }

            // Set on every path that reaches this point: the upscaling path, the same-size path
            // and the sampling path.
            m_eTransparencyFlags = MaskType.SMask;

            //Need to reset the mask bitmap's palette
            maskPDFBitmap.PaletteEntries = pMaskPaletteOrigional;
        }

        /// <summary>
        /// Returns the current palette as it is, with no rebuilding or resetting; the result is
        /// null when the image has no palette.
        /// </summary>
        public override int[] PaletteEntriesReset()
        {
            return m_oPaletteEntries;
        }

        /// <summary>
        /// The getter and setter pass the array reference itself, so changes to the returned array
        /// change this image's palette directly; when the mask is a DrawImageTiny, ApplyImageMask's
        /// in-place rewrite and later restore both go through this property.
        /// </summary>
        public override int[] PaletteEntries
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

        /// <summary>
        /// Converts a BGR or BGRA image with at most 255 distinct colours into a Tiny image holding
        /// one palette index per pixel, and returns the new palette. An existing palette is
        /// returned unchanged, and null is returned with the image unchanged when there are more
        /// than 255 colours or the format is neither BGR nor BGRA.
        /// </summary>
        public override int[] PaletteEntriesTryBuild()
        {
            if (m_oPaletteEntries != null)
                return m_oPaletteEntries;

            HashSet<int> oHashSetOfColors = new HashSet<int>();

            int iWidth = m_iWidth;
            int iHeight = m_iHeight;


            switch(m_ePDFPixelFormat)
            {	
            case PDFPixelFormat.BGR:
                
                    // iWidth becomes the row's byte count here and keeps that value for the
                    // conversion loop in the second switch below.
                    iWidth *= 3;
                    for (int row=0; row<iHeight; row++)
                    {
                        int iRowStart = row * m_iStride;
                        for (int col=0; col<iWidth; col+=3 )
                        {
                            // Packs the pixel as ARGB with alpha forced to 0xff; because << binds
                            // tighter than |, the shifts give red<<16 | green<<8 | blue.
                            int iColor = unchecked((int)0xff000000) | ((m_oData[iRowStart + col + 2 ] )  << 8  | (m_oData[iRowStart + col + 1]))  << 8 | (m_oData[iRowStart +  col ] );
                            if(!oHashSetOfColors.Contains(iColor))
                            {
                                oHashSetOfColors.Add(iColor);
                                // Stops as soon as a 256th distinct colour appears, before any
                                // pixel data has been changed.
                                if (oHashSetOfColors.Count > 255)
                                    return null;
                            }
                        }
                    }
                    break;

                case PDFPixelFormat.BGRA :
                    iWidth *= 4;
                    for (int row=0; row<iHeight; row++)
                    {
                        int iRowStart = row * m_iStride;
                        for (int col=0; col<iWidth; col+=4 )
                        {
                           // The packing is the same, but the pixel's own alpha byte goes into the
                           // top 8 bits, so colours that differ only in alpha get separate palette
                           // entries.
                           int iColor = (((m_oData[iRowStart + col + 3 ] )  << 8  | (m_oData[iRowStart + col + 2 ] ) )  << 8 | (m_oData[iRowStart + col + 1]))  << 8 | (m_oData[iRowStart +  col ] );
                           if(!oHashSetOfColors.Contains(iColor))
                           {
                               oHashSetOfColors.Add(iColor);
                               if (oHashSetOfColors.Count > 255)
                                   return null;
                           }
                       }
                    }
                   break;
            }


            Int32 iNumOfColors = oHashSetOfColors.Count;
            List<int> oListOfColors = new List<int>(oHashSetOfColors);
            // Sort followed by Reverse gives descending signed order, which fixes each colour's
            // index. Example: opaque white 0xFFFFFFFF is -1, which is larger than opaque black
            // 0xFF000000, so white gets index 0; in BGRA, colours with alpha below 0x80 are
            // positive and come before every opaque colour.
            oListOfColors.Sort();
            oListOfColors.Reverse();

            // build dictionary to map the colors to their palette index
            Dictionary<int, Byte> oColorsToIndex = new Dictionary<int, byte>();
            for (int i = 0; i < iNumOfColors; ++i)
                oColorsToIndex.Add(oListOfColors[i], (byte)i);

            // The old buffer and stride are kept in locals because, after SetNewPDFPixelFormat,
            // writes go through m_oData and m_iStride in the Tiny layout while pixels are still
            // read from the old buffer.
            Byte[] pOriginalData = this.m_oData;
            int iOriginalStride = m_iStride;

            switch (m_ePDFPixelFormat)
            {
                case PDFPixelFormat.BGR:
                    {
                        // create new bitmap
                        SetNewPDFPixelFormat(m_iWidth, m_iHeight, PDFPixelFormat.Tiny, false);
                        for (int row = 0; row < iHeight; row++)
                        {
                            int iRowStart = row * iOriginalStride;
                            int iRowStartNew = row * m_iStride;
                            for (int col = 0; col < iWidth; col += 3)
                            {
                                int iColor = unchecked((int)0xff000000) | ((pOriginalData[iRowStart + col + 2]) << 8 | (pOriginalData[iRowStart + col + 1])) << 8 | (pOriginalData[iRowStart + col]);
                                // Each pixel's packed colour is always found in the dictionary,
                                // because the counting pass built the keys with the same packing.
                                m_oData[iRowStartNew++] = oColorsToIndex[iColor];
                            }
                        }

                        // The palette always has at least two entries; with a single colour, entry
                        // 1 is left at 0, which is transparent black in ARGB.
                        m_oPaletteEntries = new int[iNumOfColors <= 2 ? 2 : iNumOfColors];
                        for (int i = 0; i < iNumOfColors; ++i)
                            m_oPaletteEntries[i] = oListOfColors[i];
                        return m_oPaletteEntries;
                    }
                case PDFPixelFormat.BGRA:
                    {
                        // create new bitmap
                        SetNewPDFPixelFormat(m_iWidth, m_iHeight, PDFPixelFormat.Tiny, false);
                        for (int row = 0; row < iHeight; row++)
                        {
                            int iRowStart = row * iOriginalStride;
                            int iRowStartNew = row * m_iStride;
                            for (int col = 0; col < iWidth; col += 4)
                            {
                                int iColor = (((pOriginalData[iRowStart + col + 3]) << 8 | (pOriginalData[iRowStart + col + 2])) << 8 | (pOriginalData[iRowStart + col + 1])) << 8 | (pOriginalData[iRowStart + col]);
                                m_oData[iRowStartNew++] = oColorsToIndex[iColor];
                            }
                        }
                        m_oPaletteEntries = new int[iNumOfColors <= 2 ? 2 : iNumOfColors];
                        for (int i = 0; i < iNumOfColors; ++i)
                            m_oPaletteEntries[i] = oListOfColors[i];
                        return m_oPaletteEntries;
                    }
            }
            // Reached only for formats other than BGR and BGRA, which the counting pass did not
            // scan.
            return null;
        }

        /// <summary>
        /// Wraps the buffer and palette in a new bitmap from Factory.Worker; BW_ImageMask, Tiny and
        /// BGR are passed through, and every other format is reported as BGRA.
        /// </summary>
        public override IPDFBitmap GetPDFBitmap()
        {
            PDFPixelFormat ePDFPixelFormat = PDFPixelFormat.BGRA;
            switch (m_ePDFPixelFormat)
            {
                case PDFPixelFormat.BW_ImageMask:
                    ePDFPixelFormat = PDFPixelFormat.BW_ImageMask;
                    break;
                case PDFPixelFormat.Tiny:
                    ePDFPixelFormat = PDFPixelFormat.Tiny;
                    break;
                case PDFPixelFormat.BGR:
                    ePDFPixelFormat = PDFPixelFormat.BGR;
                    break;
            }

            return Factory.Worker.CreatePDFBitmap(m_iWidth, m_iHeight, ePDFPixelFormat, m_oData, m_oPaletteEntries);
        }

        /// <summary>
        /// Builds the bitmap over memory supplied by the caller, using this image's stride and
        /// format; Save and Draw call it inside a fixed block and dispose the result before the pin
        /// is released.
        /// </summary>
        public override IPDFBitmap GetPDFBitmap(IntPtr pFixedDataPtr)
        {
            IPDFBitmap oPDFBitmap = Factory.Worker.CreatePDFBitmap(m_iWidth, m_iHeight, m_iStride, m_ePDFPixelFormat, pFixedDataPtr, m_oPaletteEntries);            
            return oPDFBitmap;
        }

        /// <summary>
        /// Turns an indexed image into a grey-scale one when every opaque palette entry is close to
        /// grey: each pixel index is replaced by its entry's blue byte, and then a grey palette is
        /// built. Returns false with nothing changed when there is no palette or when an opaque
        /// entry is not grey.
        /// </summary>
        public override bool TryParseGrayScale()
        {
            if (m_oPaletteEntries == null)
            {
                return false;
            }
            else
            {
                bool bIsGray = true;
                int a, r, g, b;
                int lastI = -1;
                int distance;

                // first we need to check if the palette is gray
                // and whether its entries are in ascending order
                for (int i = 0; i < m_oPaletteEntries.Length; ++i)
                {
                    int pixel = m_oPaletteEntries[i];
                    b = pixel & 0xff;
                    g = (pixel >> 8) & 0xff;
                    r = (pixel >> 16) & 0xff;
                    a = (pixel >> 24) & 0xff;

                    // The grey test compares blue with green and with red. Example: 0xFF808182
                    // gives blue 130, green 129 and red 128, so the distance is 1+2=3 and the
                    // entry passes, while 0xFF808284 gives 2+4=6 and fails; entries with alpha
                    // below 255 are not tested.
                    distance = Math.Abs(b - g) + Math.Abs(r - b);
                    // Opaque entries must be close to real gray.
                    if (a == 255 && distance > 5)
                    {
                        return false;
                    }

                    // Any entry whose blue byte is not strictly greater than the previous one
                    // marks the palette as not ascending.
                    if (lastI >= b)
                    {
                        bIsGray = false;
                    }

                    lastI = b;
                }

                // if the palette itself is already gray scale
                // there's no need to iterate over the whole image.
                if (m_oPaletteEntries.Length == 256)
                {
                    if (bIsGray == true)
                    {
                        return true;
                    }
                }

                // Treats the first m_iWidth bytes of each row as palette indices and overwrites
                // each with its entry's blue byte, which then serves as the index into the grey
                // palette built next.
                int index = 0;
                for (int row = 0; row < m_iHeight; row++)
                {
                    index = row * m_iStride;

                    for (int col = 0; col < m_iWidth; col++)
                    {
                        m_oData[index + col] = (byte)(m_oPaletteEntries[m_oData[index + col]] & 0xff);
                    }
                }
                BuildGreyScalePalette();
                return true;
            }
        }

        /// <summary>
        /// A .TDL2 name, compared without regard to case, gets a deflate-compressed dump of this
        /// image; any other name is written as PNG through a bitmap over the pinned buffer.
        /// </summary>
        public virtual void Save(string pFileName)
        {
            if (Path.GetExtension(pFileName).ToUpper() == ".TDL2")
            {
                // With FileMode.CreateNew this throws when the file already exists, so an existing
                // file is never overwritten.
                FileStream oOutFileStream = new FileStream(pFileName, FileMode.CreateNew, FileAccess.Write, FileShare.None);
                DeflateStream oDeflateStream = new DeflateStream(oOutFileStream, CompressionMode.Compress);
                try
                {
					// The header is five 4-byte values in the machine's byte order: height, width,
					// stride, pixel format and palette length (0 when there is no palette). The
					// palette entries follow at 4 bytes each, and then the raw buffer with its row
					// padding.
					oDeflateStream.Write(BitConverter.GetBytes(m_iHeight), 0, 4);
					oDeflateStream.Write(BitConverter.GetBytes(m_iWidth), 0, 4);
					oDeflateStream.Write(BitConverter.GetBytes(m_iStride), 0, 4);
					oDeflateStream.Write(BitConverter.GetBytes((UInt32)m_ePDFPixelFormat), 0, 4);

                    if(m_oPaletteEntries == null)
                    {
                        oDeflateStream.Write(BitConverter.GetBytes(0), 0, 4);
                    }
                    else
                    {
                    oDeflateStream.Write(BitConverter.GetBytes(m_oPaletteEntries.Length), 0, 4);
                        Byte[] pPaletteData = new Byte[m_oPaletteEntries.Length * 4];
                    Buffer.BlockCopy(m_oPaletteEntries, 0, pPaletteData, 0, pPaletteData.Length);
                    oDeflateStream.Write(pPaletteData, 0, pPaletteData.Length);
                    }
				
					if (m_oData != null)
                    {
						oDeflateStream.Write(m_oData, 0, m_oData.Length);
                    }
                
                    oDeflateStream.Flush();
                }
                finally
                {
					// Closing the deflate stream also closes the file stream beneath it, because
					// it was created without leaveOpen.
					oDeflateStream.Close();
                }
            }
            else
            {				
                unsafe
                {
                    // The buffer is pinned so that the bitmap from GetPDFBitmap(IntPtr) can point
                    // at it, and the bitmap is disposed inside the fixed block, before the pin
                    // ends.
                    fixed (byte* ptr = m_oData)
                    {
                        IPDFBitmap pPDFBitmap = GetPDFBitmap(new IntPtr(ptr));
                        try
                        {
                            pPDFBitmap.Save(pFileName, PDFImageFormat.PNG);
                        }
                        finally
                        {
                            pPDFBitmap.Dispose();
                        }
                    }
                }
            }
        }

        public override void Draw(Graphics pGraphics, BBRectangle pBitmapRect)
        {
            Draw(pGraphics, pBitmapRect, null);        
        }

        /// <summary>
        /// Draws through the graphics object's current transform. It first checks how the transform
        /// maps m_oDrawPoints to learn whether the result is mirrored, and rearranges the pixel
        /// data to match. It then draws in device coordinates with an identity transform and
        /// afterwards restores the caller's transform.
        /// </summary>
        public override void Draw(Graphics pGraphics, BBRectangle pBitmapRect, ImageAttributes ia)
        {
            bool bVerticalFlip = false;
            bool bHorizontalFlip = false;
            
            Matrix m = pGraphics.Transform;            

            BBMatrix oBBMatrix = m.ToBB();
            
            BBPointF[] pDrawPoints = (BBPointF[])m_oDrawPoints.Clone();

            //Just to see if we are flipping
            oBBMatrix.TransformPoints(pDrawPoints);

            // The image is mirrored horizontally when point 0 lands to the right of point 1, and
            // vertically when it lands below point 2.
            bHorizontalFlip = (pDrawPoints[0].X > pDrawPoints[1].X);
            bVerticalFlip = (pDrawPoints[0].Y > pDrawPoints[2].Y);            

            // The vertical flag is passed inverted: rows are reversed when the transform does not
            // flip vertically and kept in stored order when it does, while GetDrawPoints receives
            // the flags as detected.
            Byte[] pFixedData = GetFlippedData(!bVerticalFlip, bHorizontalFlip);
            BBPointF[] pDrawPointsLocal = GetDrawPoints(bVerticalFlip, bHorizontalFlip, this is DrawImageNormal2);
            unsafe
            {
                fixed (byte* pFixedDataPtr = (Byte[])(pFixedData))
                {                    
                    IPDFBitmap pPDFBitmap = GetPDFBitmap(new IntPtr(pFixedDataPtr));
                    try
                    {
                        // With the transform reset, the points already mapped by oBBMatrix are in
                        // device space, so the bitmap is not transformed a second time; the source
                        // rectangle covers the whole image.
                        pGraphics.Transform = new Matrix();
                        oBBMatrix.TransformPoints(pDrawPointsLocal);
                        RectangleF rec = new Rectangle(0, 0, m_iWidth, m_iHeight);
                        // GDI+ DrawImage with a point array takes the destination's upper-left,
                        // upper-right and lower-left corners, so the image is drawn into that
                        // parallelogram.
                        PointF[] pDrawPointF = pDrawPointsLocal.ToGDI();

                        PDFBitmapGDI pPDFBitmapGDI = pPDFBitmap as PDFBitmapGDI;

                        if (ia != null)
                            pGraphics.DrawImage(pPDFBitmapGDI.Bitmap, pDrawPointF, rec, GraphicsUnit.Pixel, ia);
                        else
                            pGraphics.DrawImage(pPDFBitmapGDI.Bitmap, pDrawPointF, rec, GraphicsUnit.Pixel);
                    }
                    finally
                    {
                        // Restores the caller's transform even when drawing throws, then disposes
                        // the bitmap while its buffer is still pinned.
                        pGraphics.Transform = m;
                        pPDFBitmap.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Returns m_oData itself, not a copy, when no flip is requested, and null when there is no
        /// data. Otherwise it returns a new buffer of the same length with rows mirrored left to
        /// right, reversed top to bottom, or both.
        /// </summary>
        internal Byte[] GetFlippedData(bool bVerticalFlip, bool bHorizontalFlip)
        {
            if (!bVerticalFlip && !bHorizontalFlip)
                return m_oData;

            if (m_oData != null)
            {
                Byte[] pFixedData = new Byte[m_oData.Length];
                int iIndex, iNewIndex;
                int iNewPreIndex = 0;
                if (bHorizontalFlip)
                {
                    switch (m_ePDFPixelFormat)
                    {
                        case PDFPixelFormat.BW_ImageMask:
                            Byte[] rotateLookup;
                            int iStride;

                            //Lookup table for inverting the bits
                            rotateLookup = new Byte[16]
                            {0b0, 0b1000, 0b100, 0b1100, 0b10, 0b1010, 0b110, 0b1110,
                            0b1, 0b1001, 0b101, 0b1101, 0b11, 0b1011, 0b111, 0b1111
                            };
                            Byte oldBits, newBits;
                            int remainder = m_iWidth % 8;
                            // remainderBits carries across rows without being cleared; it is ORed
                            // only into a row's first written byte, in its low 8-remainder bits,
                            // which are that row's padding.
                            Byte remainderBits = 0, newRemainderBits;

                            // Here iStride is the index of the last byte in a row that holds
                            // pixels, not m_iStride. Example: width 20 gives 2 (bytes 0 to 2), and
                            // width 16 gives 1 (bytes 0 and 1).
                            iStride = (m_iWidth / 8) - (m_iWidth % 8 == 0 ? 1 : 0);

                            for (int row = 0; row < m_iHeight; row++)
                            {
                                iIndex = row * m_iStride;
                                // The destination starts at that last byte of the target row and
                                // moves left while source bytes are read from the start, so source
                                // byte 0 ends up last.
                                iNewIndex = (bVerticalFlip ? (m_iHeight - row - 1) * m_iStride : iIndex) + iStride;
                                iNewPreIndex = 0;

                                for (; iNewPreIndex <= iStride; iNewPreIndex++)
                                {
                                    oldBits = m_oData[iIndex + iNewPreIndex];
                                    // Flip the bits.
                                    // Since the upper 4 bits and lower 4 bits are in reverse order,
                                    // we use the LUT above to reverse the bits
                                    // and move to one side and move the 4 bits to the other
                                    // to get the reversed bits 
                                    newBits = (Byte)(
                                        (rotateLookup[oldBits & 0xf] << 4)
                                        | 
                                        rotateLookup[oldBits >> 4]);
                                    // When the width is not a multiple of 8, the last source byte
                                    // holds only remainder pixels, so each reversed byte is
                                    // shifted up by 8-remainder and its leftover bits are carried
                                    // into the next destination byte to the left. Example: with
                                    // width 20 and remainder 4, reversed byte 0 fills the top 4
                                    // bits of destination byte 2, and its high nibble goes into
                                    // the low 4 bits of byte 1.
                                    switch (remainder)
                                    {
                                        case 0:
                                            // If it isa multiple of 8
                                            // then it aligns with the byte-boundary
                                            // so no need to shift over.
                                            pFixedData[iNewIndex - iNewPreIndex] = newBits;
                                            break;
                                        case 1:
                                            newRemainderBits = (Byte)(newBits >> 1);
                                            pFixedData[iNewIndex - iNewPreIndex] = (Byte)(remainderBits | (newBits << 7));
                                            remainderBits = (Byte)(newRemainderBits);
                                            break;

                                        case 2:
                                            newRemainderBits = (Byte)(newBits >> 2);
                                            pFixedData[iNewIndex - iNewPreIndex] = (Byte)(remainderBits | (newBits << 6));
                                            remainderBits = (Byte)(newRemainderBits);
                                            break;
                                        case 3:
                                            newRemainderBits = (Byte)(newBits >> 3);
                                            pFixedData[iNewIndex - iNewPreIndex] = (Byte)(remainderBits | (newBits << 5));
                                            remainderBits = (Byte)(newRemainderBits);
                                            break;
                                        case 4:
                                            newRemainderBits = (Byte)(newBits >> 4);
                                            pFixedData[iNewIndex - iNewPreIndex] = (Byte)(remainderBits | (newBits << 4));
                                            remainderBits = (Byte)(newRemainderBits);
                                            break;
                                        case 5:
                                            newRemainderBits = (Byte)(newBits >> 5);
                                            pFixedData[iNewIndex - iNewPreIndex] = (Byte)(remainderBits | (newBits << 3));
                                            remainderBits = (Byte)(newRemainderBits);
                                            break;
                                        case 6:
                                            newRemainderBits = (Byte)(newBits >> 6);
                                            pFixedData[iNewIndex - iNewPreIndex] = (Byte)(remainderBits | (newBits << 2));
                                            remainderBits = (Byte)(newRemainderBits);
                                            break;
                                        case 7:
                                            newRemainderBits = (Byte)(newBits >> 7);
                                            pFixedData[iNewIndex - iNewPreIndex] = (Byte)(remainderBits | (newBits << 1));
                                            remainderBits = (Byte)(newRemainderBits);
                                            break;                                       
                                    }
                                }
                            }
                            break;
                        case PDFPixelFormat.Tiny:
                            int iDataWidth = m_iWidth;
                            for (int row = 0; row < m_iHeight; row++)
                            {
                                iIndex = row * m_iStride;
                                // With one byte per pixel, byte col of the source row goes to byte
                                // width-1-col of the target row, and padding bytes past the width
                                // stay zero.
                                iNewIndex = (bVerticalFlip ? (m_iHeight - row - 1) * m_iStride : iIndex) + iDataWidth - 1;
                                for (int col = 0; col < iDataWidth; col++)
                                {
                                    pFixedData[iNewIndex - col] = m_oData[iIndex + col];
                                }
                            }
                            break;
                        case PDFPixelFormat.BGR:

                            int iRawStride = m_iWidth * 3;

                            for (int row = 0; row < m_iHeight; row++)
                            {
                                iIndex = row * m_iStride;
                                // Pixels move as 3-byte groups, so the byte order within each
                                // pixel is kept. Example: width 10 gives 30 bytes and a target
                                // start of byte 27, so source pixel 0 at bytes 0 to 2 lands at
                                // bytes 27 to 29.
                                iNewIndex = (bVerticalFlip ? (m_iHeight - row - 1) * m_iStride : iIndex) + iRawStride - 3;
                                for (int col = 0; col < iRawStride; col += 3)
                                {
                                    pFixedData[iNewIndex - col] = m_oData[iIndex + col];
                                    pFixedData[iNewIndex - col + 1] = m_oData[iIndex + col + 1];
                                    pFixedData[iNewIndex - col + 2] = m_oData[iIndex + col + 2];
                                }
                            }

                            break;
                        case PDFPixelFormat.BGRA:

                            // Same as BGR but with 4-byte groups, so the alpha byte stays with its
                            // pixel.
                            iRawStride = m_iWidth * 4;

                            for (int row = 0; row < m_iHeight; row++)
                            {
                                iIndex = row * m_iStride;
                                iNewIndex = (bVerticalFlip ? (m_iHeight - row - 1) * m_iStride : iIndex) + iRawStride - 4;
                                for (int col = 0; col < iRawStride; col += 4)
                                {
                                    pFixedData[iNewIndex - col] = m_oData[iIndex + col];
                                    pFixedData[iNewIndex - col + 1] = m_oData[iIndex + col + 1];
                                    pFixedData[iNewIndex - col + 2] = m_oData[iIndex + col + 2];
                                    pFixedData[iNewIndex - col + 3] = m_oData[iIndex + col + 3];
                                }
                            }

                            break;
                    }
                }
                else if (bVerticalFlip)
                {
                    // Vertical flip only: whole rows, padding included, are copied in reverse
                    // order.
                    for (int row = 0; row < m_iHeight; row++)
                    {
                        iIndex = row * m_iStride;
                        iNewIndex = (m_iHeight - row - 1) * m_iStride;

                        for (int col = 0; col < m_iStride; col++)
                        {
                            pFixedData[iNewIndex + col] = m_oData[iIndex + col];
                        }
                    }
                }

                return pFixedData;
            }//If Null

            return null;
        }
    }
}
