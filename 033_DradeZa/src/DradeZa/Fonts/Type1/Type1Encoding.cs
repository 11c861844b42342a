/*
 * Builds the 256-entry array that maps character codes to glyph names for a Type 1 font, starting
 * from the encoding built into the font program. The PDF font dictionary's Encoding entry can
 * replace or change that array. The constructor passes the font's own array to FixEncoding as the
 * fallback, so the built-in encoding is kept when Encoding is absent or cannot be interpreted. The
 * width and glyph dictionaries start empty, are exposed as caches keyed by character code, and are
 * dropped on Dispose.
 */
using System.Collections.Generic;
using System.Text;
using Mirilix.Fonts;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;
using Mirilix.Fonts.Type1;
using Mirilix.PostScript.PSTypes;
using Mirilix.PostScript.Support;

namespace DradeZa.Fonts.Type1
{
	internal class Type1Encoding : AEncoding, IType1Encoding, IEncoding
	{
		private Type1Font m_oType1Font;

		private PSArray m_oEncoding;

		protected Dictionary<int, float> m_oWidthHash;

		protected Dictionary<int, IGlyph> m_oGlyphHash;

		public Type1Encoding(Document pDoc, PDFFont pPDFFont, Type1Font pType1Font) : base(pDoc, pPDFFont)
		{
			this.m_oType1Font = pType1Font;
			this.m_oEncoding = this.m_oType1Font.Encodings;
			this.m_oWidthHash = new Dictionary<int, float>();
			this.m_oGlyphHash = new Dictionary<int, IGlyph>();
			// The font's own encoding, read just above, is the default that FixEncoding returns
			// whenever it cannot build a replacement.
			this.m_oEncoding = Type1Encoding.FixEncoding(this.m_oDoc, pPDFFont.Encoding, this.m_oEncoding, pPDFFont.Embedded, pPDFFont.SymbolicFlag);
		}

		public PSArray Encodings
		{
			get
			{
				return this.m_oEncoding;
			}
		}

		public Dictionary<int, float> WidthHash
		{
			get
			{
				return this.m_oWidthHash;
			}
		}

		public Dictionary<int, IGlyph> GlyphHash
		{
			get
			{
				return this.m_oGlyphHash;
			}
		}

		public override void Dispose()
		{
			this.m_oWidthHash = null;
			this.m_oGlyphHash = null;
		}

		/// <summary>
		/// Turns a PDF Encoding value into a glyph-name array. A name selects one of four
		/// predefined encodings, and any other name is reported and the default is returned. A
		/// dictionary starts from its BaseEncoding, then applies its Differences. Without a
		/// BaseEncoding it starts from the default for embedded or symbolic fonts, and from
		/// StandardEncoding otherwise.
		/// </summary>
		internal static PSArray FixEncoding(Document pDoc, PDFObject pPDFEncoding, PSArray pDefaultEncoding, bool pEmbedded, bool pSymbolicFlag)
		{
			if (pPDFEncoding == null)
			{
				return pDefaultEncoding;
			}
			if (pPDFEncoding is PDFName)
			{
				PDFName pDFName = pPDFEncoding as PDFName;
				string text = AEncoding.NormalizeEncoding(pDFName.Value);
				if (text != null)
				{
					if (!(text == ENCODING_STANDARD))
					{
						if (!(text == ENCODING_WIN_ANSI))
						{
							if (text == ENCODING_MAC_ROMAN)
							{
								PSArray pSArray = new PSArray(256);
								for (int i = 0; i < 256; i++)
								{
									pSArray.Add(new PSName(CharCatalog.GetMacCharName((byte)i)));
								}
								return pSArray;
							}
							if (text == ENCODING_PDF_DOC)
							{
								PSArray pSArray2 = new PSArray(256);
								for (int j = 0; j < 256; j++)
								{
									pSArray2.Add(new PSName(CharCatalog.GetPdfCharName((byte)j)));
								}
								return pSArray2;
							}
						}
						else
						{
							PSArray pSArray3 = new PSArray(256);
							for (int k = 0; k < 256; k++)
							{
								pSArray3.Add(new PSName(CharCatalog.GetWinCharName((byte)k)));
							}
							return pSArray3;
						}
					}
					else
					{
						PSArray association = Mirilix.PostScript.Support.Encodings.StandardEncoding.Clone() as PSArray;
						return association;
					}
				}
				PDFUtil.Report.Msg("Type1Font", "Unexpected Encoding: " + pDFName.Value);
			}
			else if (pPDFEncoding is PDFDictionary)
			{
				PDFDictionary pDFDictionary = pPDFEncoding as PDFDictionary;
				PDFName pDFName2 = pDFDictionary["BaseEncoding"] as PDFName;
				PDFArray pDFArray = pDoc.Resolve(pDFDictionary["Differences"]) as PDFArray;
				PSArray pSArray4 = null;
				if (pDFName2 == null)
				{
					if (pEmbedded)
					{
						// Differences are written into the array that Clone returns, not into
						// pDefaultEncoding or StandardEncoding directly.
						pSArray4 = (PSArray)pDefaultEncoding.Clone();
					}
					else if (pSymbolicFlag)
					{
						pSArray4 = (PSArray)pDefaultEncoding.Clone();
					}
					else
					{
						pSArray4 = (Mirilix.PostScript.Support.Encodings.StandardEncoding.Clone() as PSArray);
					}
				}
				else
				{
					string text2 = AEncoding.NormalizeEncoding(pDFName2.Value);
					if (text2 != null)
					{
						if (!(text2 == ENCODING_STANDARD))
						{
							if (!(text2 == ENCODING_WIN_ANSI))
							{
								if (text2 == ENCODING_MAC_ROMAN)
								{
									pSArray4 = new PSArray(256);
									for (int l = 0; l < 256; l++)
									{
										pSArray4.Add(new PSName(CharCatalog.GetMacCharName((byte)l)));
									}
								}
								else if (text2 == ENCODING_PDF_DOC)
								{
									pSArray4 = new PSArray(256);
									for (int m = 0; m < 256; m++)
									{
										pSArray4.Add(new PSName(CharCatalog.GetPdfCharName((byte)m)));
									}
								}
							}
							else
							{
								pSArray4 = new PSArray(256);
								for (int n = 0; n < 256; n++)
								{
									pSArray4.Add(new PSName(CharCatalog.GetWinCharName((byte)n)));
								}
							}
						}
						else
						{
							pSArray4 = (Mirilix.PostScript.Support.Encodings.StandardEncoding.Clone() as PSArray);
						}
					}
				}
				// In Differences, a number sets the current code, and each name that follows is
				// stored at that code before the code advances by one. For [32 /space /exclam 65
				// /A], codes 32, 33 and 65 become space, exclam and A. A name reached at code 256
				// or above ends the loop, and a negative code is skipped but still advanced.
				if (pDFArray != null && pSArray4 != null)
				{
					int num = 0;
					for (int num2 = 0; num2 < pDFArray.Length; num2++)
					{
						PDFObject pDFObject = pDFArray[num2];
						if (pDFObject is PDFNumber)
						{
							num = (pDFObject as PDFNumber).ValueInt;
						}
						else if (pDFObject is PDFName)
						{
							if (num >= 256)
							{
								break;
							}
							if (num >= 0)
							{
								pSArray4[num] = new PSName((pDFObject as PDFName).Value, false);
							}
							num++;
						}
					}
				}
				// pSArray4 is null only when BaseEncoding names an unrecognized encoding. In that
				// case the default is returned unchanged, its Differences are not applied, and no
				// report is made.
				if (pSArray4 != null)
				{
					return pSArray4;
				}
			}
			return pDefaultEncoding;
		}
	}
}
