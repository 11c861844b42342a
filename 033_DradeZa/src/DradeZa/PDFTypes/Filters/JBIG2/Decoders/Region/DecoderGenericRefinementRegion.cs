/*
 * Decodes a refinement bitmap of pWidth by pHeight pixels one pixel at a time with the shared
 * arithmetic decoder. Each pixel's context is built from already-decoded pixels of the new bitmap
 * (Template1) and from pixels of a reference bitmap offset by pGRReferenceDX and pGRReferenceDY
 * (Template2). Rows run top to bottom and columns left to right, so the template can only rely on
 * pixels of the new bitmap that come earlier in that order. When pTPGron is 1, a flag decoded at
 * the start of each row toggles a mode that copies pixels straight from the reference when their 3
 * by 3 neighbourhood there is uniform.
 */
using System;
using System.Text;
using DradeZa.Util;
using System.Drawing;
using DradeZa.PDFTypes.Filters.JBIG2.Decoders.Arithmetic;

namespace DradeZa.PDFTypes.Filters.JBIG2.Decoders.Region
{
    /// <summary>
    /// Generic Refinement Region
    /// </summary>
    internal class DecoderGenericRefinementRegion
    {
        #region private fields

        /// <summary>
        /// Arithmetic decoder supplied by the caller and used for every pixel and every per-row
        /// flag.
        /// </summary>
        private DecoderArithmetic vDecoderArithmetic;
        #endregion

        public DecoderGenericRefinementRegion(DecoderArithmetic pDecoderArithmetic)
        {
            vDecoderArithmetic = pDecoderArithmetic;
        }

        /// <summary>
        /// Method to decode a Generic Refinement Region
        /// </summary>
        /// <param name="pWidth"></param>
        /// <param name="pHeight"></param>
        /// <param name="pGRTemplate"></param>
        /// <param name="pGRReference"></param>
        /// <param name="pGRReferenceDX"></param>
        /// <param name="pGRReferenceDY"></param>
        /// <param name="pTPGron"></param>
        /// <param name="pGRAtx1"></param>
        /// <param name="pGRAty1"></param>
        /// <param name="pGRAtx2"></param>
        /// <param name="pGRAty2"></param>
        /// <returns></returns>
        public Bimage Decode(int pWidth, int pHeight, int pGRTemplate, Bimage pGRReference, int pGRReferenceDX, int pGRReferenceDY, int pTPGron,
            int pGRAtx1, int pGRAty1, int pGRAtx2, int pGRAty2)
        {
            // The template is chosen by pGRTemplate, with the two adaptive pixel offsets passed in
            // as points.
            BTemplate vBTemplate = new BTemplate(pGRTemplate, true, new Point[] { new Point(pGRAtx1, pGRAty1), new Point(pGRAtx2, pGRAty2) });
            if (pTPGron == 1)
                PDFUtil.Report.MsgSilent("JBIG2", "Generic Refinement Decoder Typical Prediction");

            Bimage vBitmap = new Bimage(pWidth, pHeight);
            // Context arrays are requested under the key "GR" with 8192 entries, the range that
            // context values tg index into.
            byte[] vILookup = vDecoderArithmetic.GetILookup2("GR", 8192);
            byte[] vMpsLookup = vDecoderArithmetic.GetMpsLookup2("GR", 8192);

            // Typical-prediction state starts off for every call and is changed only by the
            // per-row flag.
            int ltp = 0; // LTP = 0

            int vTmpl1Cnt = vBTemplate.Template1.Length;
            int vTmpl2Cnt = vBTemplate.Template2.Length;

            for (int j = 0; j < pHeight; j++)
            {
                // Decode TPGR
                if (pTPGron == 1)
                {
                    // The row flag uses a fixed context: 0x0100 for template 0, 0x0040 for
                    // template 1, and 0 for any other template value.
                    int vTpgrCtx = 0;
                    switch (pGRTemplate)
                    {
                        case 0:
                            vTpgrCtx = 0x0100;  //  256
                            break;
                        case 1:
                            vTpgrCtx = 0x0040;  //   64
                            break;
                    }

                    bool b = vDecoderArithmetic.DecodeFixedSize(vILookup, vMpsLookup, vTpgrCtx);
                    int h = b ? 1 : 0;
                    // XOR makes each decoded 1 toggle the mode, so it stays on across rows until
                    // another 1 turns it off.
                    ltp ^= h;
                }

                for (int i = 0; i < pWidth; i++)
                {
                    int tg = 0;
                    // After the first column, each template range reads only the pixel at X2 + i
                    // and combines it with vRange.Value.
                    if (i > 0)
                    {
                        //From Current Buffer  (self referencing)
                        for (int a = 0; a < vTmpl1Cnt; a++)
                        {
                            BTemplate.BTemplateLine vLine = vBTemplate.Template1[a];

                            int vRangeCnt = vLine.RangeCount;

                            for (int b = 0; b < vRangeCnt; b++)
                            {
                                BTemplate.BTemplateRange vRange = vLine.Ranges[b];
                                int x = vRange.X2 + i;
                                int y = vLine.Y + j;
                                // treat pixel outside bitmap as '0'
                                int pix = 0;
                                // Positions outside the new bitmap, above, below or beside it,
                                // contribute 0.
                                if (x >= 0 && x < pWidth && y >= 0 && y < pHeight)
                                    pix = vBitmap.GetPixel(x, y);

                                int shiftIt = (vRange.Value << 1) | pix;
                                tg = tg | vRange.Contexts(shiftIt);
                            }
                        }
                        //////////////////////////////////////////////
                        ////  From Ref Buffer
                        ///////////////////////////////////////////////
                        for (int a = 0; a < vTmpl2Cnt; a++)
                        {
                            BTemplate.BTemplateLine vLine = vBTemplate.Template2[a];
                            int vRangeCnt = vLine.RangeCount;
                            for (int b = 0; b < vRangeCnt; b++)
                            {
                                BTemplate.BTemplateRange vRange = vLine.Ranges[b];
                                // The reference is read at the current position minus the offsets;
                                // with DX = 2, column i = 5 maps to reference column X2 + 3.
                                int x = vRange.X2 + i - pGRReferenceDX;
                                int y = vLine.Y + j - pGRReferenceDY;
                                // treat pixel outside reference bitmap as '0'
                                int pix = 0;
                                // Positions outside the reference bitmap contribute 0.
                                if (x >= 0 && x < pGRReference.Width && y >= 0 && y < pGRReference.Height)
                                    pix = pGRReference.GetPixel(x, y);

                                int shiftIt = (vRange.Value << 1) | pix;
                                tg = tg | vRange.Contexts(shiftIt);
                            }
                        }
                    }
                    else // first column
                    {
                        // In column 0, the whole span X1..X2 of each range is read to build its
                        // bits from scratch, instead of a single pixel.
                        for (int a = 0; a < vTmpl1Cnt; a++)
                        {
                            BTemplate.BTemplateLine vLine = vBTemplate.Template1[a];
                            int vRangeCnt = vLine.RangeCount;
                            for (int b = 0; b < vRangeCnt; b++)
                            {
                                BTemplate.BTemplateRange vRange = vLine.Ranges[b];
                                // Contexts is called with 0 before the span is gathered, and its
                                // result is ORed into tg like the others.
                                tg = tg | vRange.Contexts(0);
                                int y = vLine.Y + j;
                                int shiftIt = 0;
                                if (y >= 0 && y < vBitmap.Height)
                                {
                                    for (int x = vRange.X1; x <= vRange.X2; x++)
                                    {
                                        int pix = 0;
                                        if (x >= 0 && x < vBitmap.Width)
                                            pix = vBitmap.GetPixel(x, y);

                                        // Pixels are packed left to right, most significant first;
                                        // for a span of 3 with pixels 1, 0, 1 the value is 5.
                                        shiftIt = (shiftIt << 1) | pix;
                                    }
                                }
                                tg = tg | vRange.Contexts(shiftIt);
                            }
                        }
                        ///////////////////////////////
                        for (int a = 0; a < vTmpl2Cnt; a++)
                        {
                            BTemplate.BTemplateLine vLine = vBTemplate.Template2[a];
                            int vRangeCnt = vLine.RangeCount;
                            for (int b = 0; b < vRangeCnt; b++)
                            {
                                BTemplate.BTemplateRange vRange = vLine.Ranges[b];
                                tg = tg | vRange.Contexts(0);
                                int y = vLine.Y + j - pGRReferenceDY;
                                int shiftIt = 0;
                                if (y >= 0 && y < pGRReference.Height)
                                {
                                    // Both ends of the span are shifted by DX so the span lines up
                                    // with the reference bitmap.
                                    for (int x = vRange.X1 - pGRReferenceDX; x <= (vRange.X2 - pGRReferenceDX); x++)
                                    {
                                        int pix = 0;
                                        if (x >= 0 && x < pGRReference.Width)
                                            pix = pGRReference.GetPixel(x, y);

                                        shiftIt = (shiftIt << 1) | pix;
                                    }
                                }
                                tg = tg | vRange.Contexts(shiftIt);
                            }
                        }
                    }
                    bool pix1 = false;
                    // In prediction mode the 3 by 3 block of reference pixels centred on the
                    // aligned position is packed into 9 bits, row by row.
                    if (ltp == 1)
                    {
                        int line_px = 0;
                        int y;
                        int x;
                        int p;
                        for (y = j - pGRReferenceDY - 1; y < (j - pGRReferenceDY + 2); y++)
                        {
                            for (x = i - pGRReferenceDX - 1; x < (i - pGRReferenceDX + 2); x++)
                            {
                                p = pGRReference.GetPixelSafe(x, y);
                                line_px = (line_px << 1) | p;
                            }
                        }

                        // All nine pixels 0 give 0 and all nine 1 give 0x1FF (511); only a mixed
                        // block is decoded with context tg.
                        if (line_px == 0)
                            pix1 = false;
                        else if (line_px == 0x1FF)
                            pix1 = true;
                        else
                            pix1 = vDecoderArithmetic.DecodeFixedSize(vILookup, vMpsLookup, tg);
                    }
                    else // ltp is false
                    {
                        pix1 = vDecoderArithmetic.DecodeFixedSize(vILookup, vMpsLookup, tg);
                    }
                    // Only pixels decoded as 1 are written; pixels decoded as 0 are not set.
                    if (pix1)// sbpixel == 1
                        vBitmap.SetPixel(i, j, 1);
                }
            }
            return vBitmap;
        }
    }
}
