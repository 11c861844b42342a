/*
 * Decodes a refinement region bitmap pixel by pixel, top row first, left to right, using the
 * arithmetic decoder passed in at construction. Each pixel's context index is built from two pixel
 * templates: one over pixels of the bitmap being built and one over the reference bitmap shifted
 * by the given offsets. With typical prediction on, a bit decoded at each row toggles a flag.
 * While that flag is set, a pixel whose 3 by 3 reference block is uniform takes the block's value
 * without decoding.
 */
using Mirilix.Core.Graphics;

using DradeZa.PDFTypes.Filters.JBIG2.Decoders.Arithmetic;

namespace DradeZa.PDFTypes.Filters.JBIG2.Decoders.Region
{
	/// <summary>
	/// A generic refinement region decoder.
	/// </summary>
	class DecoderGenericRefinementRegion
	{
		//Constants.
		//Reused context indicies.
		private const int GRTEMPLATE_0_REUSED = 256;
		/// <summary>
		/// GRTEMPLATE_0_REUSED and this value are the fixed context indices used to decode the
		/// per-row typical prediction bit for template 0 and template 1.
		/// </summary>
		private const int GRTEMPLATE_1_REUSED = 64;

		//AC Coding contexts.
		private const string CX_GR = "GR";

		//Classes.
		private DecoderArithmetic m_oDecoderArithmetic;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="pDecoderArithmetic"></param>
		public DecoderGenericRefinementRegion(DecoderArithmetic pDecoderArithmetic)
		{
			m_oDecoderArithmetic = pDecoderArithmetic;
		}

		/// <summary>
		/// Decodes the refinement region.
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
		public Bimage Decode(int pWidth, int pHeight, int pGRTemplate, Bimage pGRReference, int pGRReferenceDX, int pGRReferenceDY, int pTPGron, int pGRAtx1, int pGRAty1, int pGRAtx2, int pGRAty2)
		{
			// Template1 lines are read from the new bitmap and Template2 lines from the reference
			// bitmap, each with the two adaptive points passed in.
			BTemplate oTemplate = new BTemplate(pGRTemplate, true, new BBPoint[] { new BBPoint(pGRAtx1, pGRAty1), new BBPoint(pGRAtx2, pGRAty2) });

			if (pTPGron == 1)
			{
				// Only reports that typical prediction is in use; the per-row handling happens
				// inside the loop below.
				DradeZa.Util.PDFUtil.Report.MsgSilent("JBIG2", "Generic Refinement Decoder Typical Prediction");
			}
			
			Bimage oRegionBitmap = new Bimage(pWidth, pHeight);
			// Both context arrays are fetched once under the "GR" name with size 8192, and every
			// pixel decode and every row bit shares them.
			byte[] cx_gr_ilookup2 = m_oDecoderArithmetic.GetILookup2(CX_GR, 8192);
			byte[] cx_gr_mpslookup2 = m_oDecoderArithmetic.GetMpsLookup2(CX_GR, 8192);

			// ltp carries over from row to row: each row bit of 1 flips it, so prediction stays on
			// or off until another 1 arrives.
			int ltp = 0;
			int template1Length = oTemplate.Template1.Length;
			int template2Length = oTemplate.Template2.Length;
			for (int i = 0; i < pHeight; i++)
			{
				if (pTPGron == 1)
				{
					int index = 0;
					// Template numbers other than 0 and 1 leave the context index at 0.
					switch (pGRTemplate)
					{
						case 0:
							index = GRTEMPLATE_0_REUSED;
							break;
						case 1:
							index = GRTEMPLATE_1_REUSED;
							break;
					}

					bool codeIndex = m_oDecoderArithmetic.DecodeFixedSize(cx_gr_ilookup2, cx_gr_mpslookup2, index);
					int codeIndexInt = codeIndex ? 1 : 0;
					ltp ^= codeIndexInt;
				}

				for (int j = 0; j < pWidth; j++)
				{
					int codeIndex = 0;

					// From the second column on, each range is updated by a slide: the pixel at X2
					// plus the column is shifted in as the newest bit, and pixels outside the
					// bitmap count as 0.
					if (j > 0)
					{
						for (int k = 0; k < template1Length; k++)
						{
							BTemplate.BTemplateLine line = oTemplate.Template1[k];
							for (int rc = 0; rc < line.RangeCount; rc++)
							{
								BTemplate.BTemplateRange range = line.Ranges[rc];
								int x = range.X2 + j;
								int y = line.Y + i;
								
								int p = 0;
								if (x >= 0 && x < pWidth && y >= 0 && y < pHeight)
								{
									p = oRegionBitmap.GetPixel(x, y);
								}

								int index = range.Value << 1 | p;

								codeIndex |= range.SetValue(index);
							}
						}

						for (int k = 0; k < template2Length; k++)
						{
							BTemplate.BTemplateLine line = oTemplate.Template2[k];
							for (int rc = 0; rc < line.RangeCount; rc++)
							{
								BTemplate.BTemplateRange range = line.Ranges[rc];
								// Reference coordinates are the output position minus DX and DY;
								// for example, with DX 2, column 5 samples reference column X2 +
								// 3.
								int x = range.X2 + (j - pGRReferenceDX);
								int y = line.Y + (i - pGRReferenceDY);
								
								int p = 0;
								if (x >= 0 && x < pGRReference.Width && y >= 0 && y < pGRReference.Height)
								{
									p = pGRReference.GetPixel(x, y);
								}

								int index = range.Value << 1 | p;
								codeIndex |= range.SetValue(index);
							}
						}
					}
					else
					{
						// At column 0 there is no earlier value to slide, so each range is reset
						// and its whole window from X1 to X2 is read left to right, first pixel as
						// the most significant bit. Pixels outside the bitmap count as 0, and a
						// row outside the bitmap leaves the value at 0.
						for (int k = 0; k < template1Length; k++)
						{
							//template_1
							BTemplate.BTemplateLine line = oTemplate.Template1[k];
							for (int rc = 0; rc < line.RangeCount; rc++)
							{
								BTemplate.BTemplateRange range = line.Ranges[rc];
								codeIndex |= range.SetValue(0);

								int yl = line.Y + i;
								int value = 0;

								if (yl >= 0 && yl < oRegionBitmap.Height)
								{
									for (int l = range.X1; l <= range.X2; l++)
									{
										int p = 0;
										if (l >= 0 && l < oRegionBitmap.Width)
										{
											p = oRegionBitmap.GetPixel(l, yl);
										}

										value = (value << 1) | p;
									}
								}

								codeIndex |= range.SetValue(value);
							}
						}

						for (int k = 0; k < template2Length; k++)
						{
							//template_2
							BTemplate.BTemplateLine line = oTemplate.Template2[k];
							for (int rc = 0; rc < line.RangeCount; rc++)
							{
								BTemplate.BTemplateRange range = line.Ranges[rc];
								codeIndex |= range.SetValue(0);

								int yl = line.Y + (i - pGRReferenceDY);
								int value = 0;

								if (yl >= 0 && yl < pGRReference.Height)
								{
									// The window is shifted by DX here and the row by DY above,
									// the same offsets the sliding path uses for later columns.
									for (int l = range.X1 - pGRReferenceDX; l <= range.X2 - pGRReferenceDX; l++)
									{
										int p = 0;
										if (l >= 0 && l < pGRReference.Width)
										{
											p = pGRReference.GetPixel(l, yl);
										}

										value = (value << 1) | p;
									}
								}

								codeIndex |= range.SetValue(value);
							}
						}
					}

					bool pix = false;
					if (ltp == 1)
					{
						// Packs the 9 reference pixels of the 3 by 3 block centred on (j - DX, i -
						// DY) into b, top-left first. All clear gives 0 and all set gives 511
						// (nine 1 bits); only these two cases skip the decoder.
						int b = 0;
						for (int k = i - pGRReferenceDY - 1; k < i - pGRReferenceDY + 2; k++)
						{
							for (int l = j - pGRReferenceDX - 1; l < j - pGRReferenceDX + 2; l++)
							{
								int p = pGRReference.GetPixelSafe(l, k);
								b = b << 1 | p;
							}
						}
						if (b == 0)
						{
							pix = false;
						}
						else if (b == 511)
						{
							pix = true;
						}
						else
						{
							pix = m_oDecoderArithmetic.DecodeFixedSize(cx_gr_ilookup2, cx_gr_mpslookup2, codeIndex);
						}
					}
					else
					{
						pix = m_oDecoderArithmetic.DecodeFixedSize(cx_gr_ilookup2, cx_gr_mpslookup2, codeIndex);
					}

					// Only 1 results are written; a 0 result leaves the pixel as the new bitmap
					// already had it.
					if (pix)
					{
						oRegionBitmap.SetPixel(j, i, 1);
					}
				}
			}

			return oRegionBitmap;
		}
	}
}
