/*
 * Decodes a JBIG2 halftone region by turning a grid of gray values into patterns taken from a
 * referenced pattern dictionary. After the base region header, it reads its own flags, grid size,
 * grid origin and spacing. It then decodes one generic-region bitmap per bit plane, rebuilds each
 * cell's gray value, and draws the pattern with that index at the cell's position into a region
 * bitmap prefilled with the default pixel. CommitImage then hands the region on to the page.
 */
using System;
using DradeZa.PDFTypes.Filters.JBIG2.Decoders.Region;
using DradeZa.Drawing;
using DradeZa.Util;

namespace DradeZa.PDFTypes.Filters.JBIG2.Segments
{
	/// <summary>
	/// A halftone region segment.
	/// </summary>
    internal class SegmentRegionHalftone : SegmentRegion
    {
        public SegmentRegionHalftone(FilterJBIG2 pFilterJBIG2, JBIG2Stream pJBIG2Stream, SegmentHeader pSegmentHeader, bool pImmediate)
            : base(pFilterJBIG2, pJBIG2Stream, pSegmentHeader, pImmediate)
        { }

        protected override void DecodeData()
        {
			// The patterns come from the first referred-to segment, which has to be a pattern
			// dictionary.
			SegmentPatternDictionary oShortTermReference = m_oFilterJBIG2.ᐁ(m_oSegmentHeader.ReferredTo[0]) as SegmentPatternDictionary;
            oShortTermReference.ᐂ();

            base.DecodeData();

            byte bitField = m_oJBIG2Stream.ReadByte();

            bool bMMR = (bitField & 0x01) == 0x01;
            int iTemplate = (bitField >> 1) & 0x03;
            bool bSkipRegionEnabled = (bitField >> 3 & 0x01) == 0x01;

            // Bits 4-6 give the operator for drawing patterns into this region, and values 5-7
            // fall back to OR. The operator that puts the region on the page is the separate
            // m_eCombOp read by the base.
            int iCombOp = (bitField >> 4) & 0x07;
            Bimage.CombinationOperatorEnu eCombOp;
            switch (iCombOp)
            {
                case 0x00: eCombOp = Bimage.CombinationOperatorEnu.OR;
                    break;
                case 0x01: eCombOp = Bimage.CombinationOperatorEnu.AND;
                    break;
                case 0x02: eCombOp = Bimage.CombinationOperatorEnu.XOR;
                    break;
                case 0x03: eCombOp = Bimage.CombinationOperatorEnu.XNOR;
                    break;
                case 0x04: eCombOp = Bimage.CombinationOperatorEnu.REPLACE;
                    break;
                default:
                    eCombOp = Bimage.CombinationOperatorEnu.OR;
                    break;
            }

            int iDefaultPixelValue = (bitField >> 7) & 0x01;
            int iHalftoneGridWidth = m_oJBIG2Stream.ReadInt32();
            int iHalftoneGridHeight = m_oJBIG2Stream.ReadInt32();
            int iHalftoneGridHorizontalPosition = m_oJBIG2Stream.ReadInt32();
            int iHalftoneGridVerticalPosition = m_oJBIG2Stream.ReadInt32();

            ushort iHalftoneRegionHorizontalSpacing = (ushort)m_oJBIG2Stream.ReadInt16();
            ushort iHalftoneRegionVerticalSpacing = (ushort)m_oJBIG2Stream.ReadInt16();

            if (!bMMR)
            {
                m_oFilterJBIG2.DecoderArithmetic.ᐃ();
                m_oFilterJBIG2.DecoderArithmetic.InitDec();
            }

            m_oImage = new Bimage(m_iWidth, m_iHeight);
            if (iDefaultPixelValue != 0)
            {
                m_oImage.Clear(iDefaultPixelValue);
            }

            if (bSkipRegionEnabled)
            {
                PDFUtil.Report.MsgSilent("JBIG2", "Halftone Region Enable Skip");
            }

            // There is one bit plane per bit of the largest pattern index. Five patterns give
            // ceil(log2 5) = 3 planes, while a single pattern gives 0 planes, so every gray value
            // is 0.
            int iBitsPerPixel = (int)Math.Ceiling(Math.Log(oShortTermReference.NumPatterns, 2.0));
            DecoderGenericRegion oDecoderGenericRegion = new DecoderGenericRegion(m_oFilterJBIG2);
            Bimage[] aoPlaneBuffer = new Bimage[iBitsPerPixel];

            int iSignedValue = 0;
            if (iTemplate <= 1)
            {
                iSignedValue = 3;
            }
            if (iTemplate >= 2)
            {
                iSignedValue = 2;
            }

            // Planes are decoded most significant first. XORing each lower plane with the already
            // converted plane above turns the Gray-coded planes into plain binary bits.
            if (iBitsPerPixel > 0)
            aoPlaneBuffer[iBitsPerPixel - 1] = oDecoderGenericRegion.Decode(bMMR, iHalftoneGridWidth, iHalftoneGridHeight, iTemplate, false, false, iSignedValue, -1, -3, -1, 2, -2, -2, -2);
            for (int iPlane = iBitsPerPixel - 2; iPlane >= 0; iPlane--)
            {
                aoPlaneBuffer[iPlane] = oDecoderGenericRegion.Decode(bMMR, iHalftoneGridWidth, iHalftoneGridHeight, iTemplate, false, false, iSignedValue, -1, -3, -1, 2, -2, -2, -2);
                aoPlaneBuffer[iPlane].XOR(aoPlaneBuffer[iPlane + 1]);	// Page 137, step 3.c.iii
            }

            int[,] aiGrayScale = new int[iHalftoneGridWidth, iHalftoneGridHeight];
            for (int iY = 0; iY < iHalftoneGridHeight; iY++)
            {
                for (int iX = 0; iX < iHalftoneGridWidth; iX++)
                {
                    int iValue = 0;
                    for (int iJ = 0; iJ < iBitsPerPixel; iJ++)
                    {
                        // Plane j supplies bit j, so bits 1, 0, 1 in planes 2, 1, 0 give the gray
                        // value 5.
                        iValue += aoPlaneBuffer[iJ].GetPixel(iX, iY) * (1 << iJ);
                    }

                    aiGrayScale[iX, iY] = iValue;
                }
            }

            for (int m = 0; m < iHalftoneGridHeight; m++)
            {
                for (int n = 0; n < iHalftoneGridWidth; n++)
                {
                    // Grid origin and spacing are in 1/256 pixel, so the shift drops the fraction.
                    // With origin (0,0), horizontal spacing 1024 and vertical spacing 0, cell n=2,
                    // m=1 lands at x = 2048 >> 8 = 8 and y = 1024 >> 8 = 4.
                    int iRegionX = (iHalftoneGridHorizontalPosition + (m * iHalftoneRegionVerticalSpacing) + (n * iHalftoneRegionHorizontalSpacing)) >> 8;
                    int iRegionY = (iHalftoneGridVerticalPosition + (m * iHalftoneRegionHorizontalSpacing) - (n * iHalftoneRegionVerticalSpacing)) >> 8;
                    int iPatternIndex = aiGrayScale[n, m];
                    // Three planes can encode values up to 7 when only 5 patterns exist, so any
                    // out-of-range value uses the last pattern.
                    if (iPatternIndex >= oShortTermReference.Patterns.Length)
                    {
                        iPatternIndex = oShortTermReference.Patterns.Length - 1;
                    }
                    m_oImage.DrawBimage(oShortTermReference.Patterns[iPatternIndex], iRegionX, iRegionY, eCombOp);
                }
            }

            CommitImage();
        }
    }
}
