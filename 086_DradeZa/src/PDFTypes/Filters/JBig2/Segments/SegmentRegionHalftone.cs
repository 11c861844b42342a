using System;
using DradeZa.PDFTypes.Filters.JBIG2.Decoders.Region;

namespace DradeZa.PDFTypes.Filters.JBIG2.Segments
{
	/// <summary>	
	/// 7.4.5 Halftone region segment syntax
	/// </summary>
	internal class SegmentRegionHalftone : SegmentRegion
	{
		public SegmentRegionHalftone ( FilterJBIG2 pFilterJBIG2, JBIG2Stream pJBIG2Stream, SegmentHeader pSegmentHeader, bool pImmediate) 
			: base(pFilterJBIG2, pJBIG2Stream, pSegmentHeader, pImmediate)
		{
		}

		protected override void DecodeData()
		{
			// The pattern dictionary is the first referred to segment by this segment.
			SegmentPatternDictionary lSegmentPatternDictionary = m_oFilterJBIG2.GetSegment( m_oSegmentHeader.ReferredTo[0]) as SegmentPatternDictionary;
	
			// decode it
			lSegmentPatternDictionary.Decode();

			base.DecodeData();

			// 7.4.5.1.1.1 Flags

			byte flags = m_oJBIG2Stream.ReadByte();
			bool codingTemplateIsMmr = ( flags & 0x1) == 0x1;
			int codingTemplate = flags >> 1 & 0x3;
			bool enableSkip = ( flags >> 3 & 0x1) == 0x1; 

			// 7.4.5.1.1.2 Combination operator used to draw the patterns.
			Bimage.CombinationOperatorEnu combOp;
			switch (flags >> 4 & 0x7)
			{
				case 0:
				default:
					combOp = Bimage.CombinationOperatorEnu.OR;
					break;

				case 1:
					combOp = Bimage.CombinationOperatorEnu.AND;
					break;

				case 2:
					combOp = Bimage.CombinationOperatorEnu.XOR;
					break;
						
				case 3:
					combOp = Bimage.CombinationOperatorEnu.XNOR;
					break;
						
				case 4:
					combOp = Bimage.CombinationOperatorEnu.REPLACE;
					break;
			}

			int enableDefaultPixel = flags >> 7 & 0x1;

			// 7.4.5.1.2 Grid position and sizes
			int Hgridw = m_oJBIG2Stream.ReadInt32();
			int Hgridh = m_oJBIG2Stream.ReadInt32();
			int Hgridx = m_oJBIG2Stream.ReadInt32();
			int Hgridy = m_oJBIG2Stream.ReadInt32();

			// 7.4.5.1.3 Grid Vector (Differential Spatial Resolution Refinement)
			ushort Hrregionx = (ushort)m_oJBIG2Stream.ReadInt16();
			ushort Hrregiony = (ushort)m_oJBIG2Stream.ReadInt16();

			// 6.2.5.7 #3c
			if (!codingTemplateIsMmr)
			{
				m_oFilterJBIG2.DecoderArithmetic.ClearAll();
				m_oFilterJBIG2.DecoderArithmetic.InitDec();
			}

			// 6.6.5 Decoding the Halftone Region
			m_oRegionBitmap = new Bimage( m_iWidth, m_iHeight);

			// We don't have a default pixel?
			if (enableDefaultPixel != 0)
			{
				m_oRegionBitmap.Clear( enableDefaultPixel);
			}

			if (enableSkip)
			{
				DradeZa.Util.PDFUtil.Report.MsgSilent( "JBIG2", "Halftone Region Enable Skip");
			}

			// number of bits needed to represent the number pattern values.
			int bitsPerValue = (int)Math.Ceiling( Math.Log( lSegmentPatternDictionary.NumPatterns , 2));

			DecoderGenericRegion grayScaleDecoder = new DecoderGenericRegion( m_oFilterJBIG2); 

			Bimage[] grayScaleValues = new Bimage[ bitsPerValue];

			// Prepare to issue table 31 for the atx bits
			int[] atx = new int[] {0, -3, 2, -2};
			if (codingTemplate <= 1) 
			{
				atx[0] = 3;
			}

			if (codingTemplate >= 2) 
			{
				atx[0] = 2;
			}
			
			// 6.6.5.2 Gray-scale image decoding procedure
			//  This decoded using the bits like GFF
			if (bitsPerValue > 0)
			grayScaleValues[bitsPerValue - 1] = grayScaleDecoder.Decode(codingTemplateIsMmr, 
				Hgridw, Hgridh, 
				codingTemplate, false, 
				false, 
				atx[0], -1, 
				atx[1], -1, 
				atx[2], -2, 
				atx[3], -2);


			// Now progress up the planes parsing the bits.
			// Recurse down to the least significant bit for each row. (Gray Codes)
			for (int plane = bitsPerValue -2; plane >= 0; plane--)
			{
				// decode an encoded entire plane.
				grayScaleValues[ plane] = grayScaleDecoder.Decode(codingTemplateIsMmr, 
					Hgridw, Hgridh, codingTemplate, false, false, atx[0], -1, atx[1], -1, atx[2], -2, atx[3], -2);

				grayScaleValues[plane].XOR( grayScaleValues[ plane + 1]);
			}

			// Clear all pixel values to zero.
			int[,] grayScaleValuesDecoded = new int[ Hgridw,  Hgridh];

			// 6.6.5.2 #4
			// Now consider each bit.  
			for (int mg = 0; mg < Hgridh; mg++)
			{
				for (int ng = 0; ng < Hgridw; ng++)
				{
					int j = 0;
					for (int i = 0; i < bitsPerValue; i++)
					{
						j += grayScaleValues[i].GetPixel( ng, mg) * (1 << i);
					}

					// Gray-scale values beyond the dictionary map to the last pattern.
					if (j >= lSegmentPatternDictionary.NumPatterns)
					{
						j = lSegmentPatternDictionary.NumPatterns - 1;
					}

					grayScaleValuesDecoded[ng, mg] = j;
				}
			}

			// 6.6.5.3 #6
			//  Now issue Table 32 for the refinement (Obsolete)
			for (int mg = 0; mg < Hgridh; mg++)
			{
				for (int ng = 0; ng < Hgridw; ng++)
				{
					// 6.6.5.4
					int x = (Hgridx + (mg * Hrregiony) + (ng * Hrregionx));
					int y = (Hgridy + (mg * Hrregionx) - (ng * Hrregiony));

					// 6.6.5.6
					m_oRegionBitmap.DrawBimage( 							
						// Essentially draw a tile.
						lSegmentPatternDictionary.Pattern[ grayScaleValuesDecoded[ng, mg]],
						x >> 8, y >> 8,
						combOp);
				}
			}

			CommitImage();
		}
	}
}
