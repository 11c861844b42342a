/*
 * Builds the list of glyph names, indexed by character code, that a Type 3 font uses to find its
 * character procedures. Build runs once from the constructor and fills the list from the font's
 * Encoding entry. A predefined encoding name gives 256 names, and a dictionary gives its base
 * encoding overlaid with its Differences. The glyph dictionary starts empty and serves Type3Font
 * as a per-encoding cache of glyphs keyed by name, and Dispose releases both.
 */
using System.Collections.Generic;
using System.Text;
using Mirilix.Fonts;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using Mirilix.PostScript.PSTypes;
using Mirilix.PostScript.Support;

namespace DradeZa.Fonts.Type3
{
	internal class Type3Encoding : AEncoding
	{
		private List<string> m_oEncoding;

		private Dictionary<string, IGlyph> m_oGlyphHash;

		public Type3Encoding(Document pDoc, PDFFont pPDFFont) : base(pDoc, pPDFFont)
		{
			this.m_oEncoding = new List<string>();
			this.m_oGlyphHash = new Dictionary<string, IGlyph>();
			this.Build();
		}

		public List<string> Encodings
		{
			get
			{
				return this.m_oEncoding;
			}
		}

		public Dictionary<string, IGlyph> GlyphHash
		{
			get
			{
				return this.m_oGlyphHash;
			}
		}

		public override void Dispose()
		{
			this.m_oEncoding = null;
			this.m_oGlyphHash = null;
		}

		private void Build()
		{
			if (this.m_oPDFFont.Encoding is PDFName)
			{
				PDFName pDFName = this.m_oPDFFont.Encoding as PDFName;
				string text = AEncoding.NormalizeEncoding(pDFName.Value);
				// An unrecognized name, or an Encoding that is neither a name nor a dictionary,
				// leaves the list empty. Every code then falls outside it, and Type3Font returns
				// its placeholder glyph.
				if (text != null)
				{
					if (!(text == ENCODING_STANDARD))
					{
						if (!(text == ENCODING_WIN_ANSI))
						{
							if (text == ENCODING_MAC_ROMAN)
							{
								for (int i = 0; i < 256; i++)
								{
									this.m_oEncoding.Add(CharCatalog.GetMacCharName((byte)i));
								}
							}
							else if (text == ENCODING_PDF_DOC)
							{
								for (int j = 0; j < 256; j++)
								{
									this.m_oEncoding.Add(CharCatalog.GetPdfCharName((byte)j));
								}
							}
						}
						else
						{
							for (int k = 0; k < 256; k++)
							{
								this.m_oEncoding.Add(CharCatalog.GetWinCharName((byte)k));
							}
						}
					}
					else
					{
						for (int l = 0; l < 256; l++)
						{
							this.m_oEncoding.Add(CharCatalog.GetStdCharName((byte)l));
						}
					}
				}
			}
			else if (this.m_oPDFFont.Encoding is PDFDictionary)
			{
				PDFDictionary pDFDictionary = this.m_oPDFFont.Encoding as PDFDictionary;
				PDFName pDFName2 = pDFDictionary["BaseEncoding"] as PDFName;
				PDFArray pDFArray = this.m_oDoc.Resolve(pDFDictionary["Differences"]) as PDFArray;
				// Without a BaseEncoding the names come from the standard encoding, whether or not
				// the font is embedded or symbolic.
				if (pDFName2 == null)
				{
					for (int m = 0; m < 256; m++)
					{
						this.m_oEncoding.Add(CharCatalog.GetStdCharName((byte)m));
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
									for (int n = 0; n < 256; n++)
									{
										this.m_oEncoding.Add(CharCatalog.GetMacCharName((byte)n));
									}
								}
								else if (text2 == ENCODING_PDF_DOC)
								{
									for (int num = 0; num < 256; num++)
									{
										this.m_oEncoding.Add(CharCatalog.GetPdfCharName((byte)num));
									}
								}
							}
							else
							{
								for (int num2 = 0; num2 < 256; num2++)
								{
									this.m_oEncoding.Add(CharCatalog.GetWinCharName((byte)num2));
								}
							}
						}
						else
						{
							for (int num3 = 0; num3 < 256; num3++)
							{
								this.m_oEncoding.Add(CharCatalog.GetStdCharName((byte)num3));
							}
						}
					}
				}
				// A number in Differences sets the current code, and each name that follows
				// replaces the entry at that code before the code advances. For [65 /A /B], codes
				// 65 and 66 become A and B. Codes outside the list are skipped, so nothing applies
				// when the list is empty.
				if (pDFArray != null)
				{
					int num4 = 0;
					for (int num5 = 0; num5 < pDFArray.Length; num5++)
					{
						PDFObject pDFObject = pDFArray[num5];
						if (pDFObject is PDFNumber)
						{
							num4 = (pDFObject as PDFNumber).ValueInt;
						}
						else if (pDFObject is PDFName)
						{
							if (num4 >= 0 && num4 < this.m_oEncoding.Count)
							{
								this.m_oEncoding[num4] = (pDFObject as PDFName).Value;
							}
							num4++;
						}
					}
				}
			}
		}
	}
}
