/*
 * Base for a search hit tied to a Page. Subclasses report bounds, match start and length, and the
 * display string, and share helpers that build a page-label prefix and turn extracted characters
 * into text.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Text;

namespace DradeZa.Fonts.TextData.SearchResult
{
	public abstract class APDFSearchResult
	{
		protected Page m_oPage;

		internal APDFSearchResult(Page pPage)
		{
			this.m_oPage = pPage;
		}

		public abstract RectangleF GetBounds();

		public Page Page
		{
			get
			{
				return this.m_oPage;
			}
		}

		protected string PagePrefix
		{
			get
			{
				StringBuilder builderA = new StringBuilder();
				builderA.Append("(p.");
				builderA.Append(this.m_oPage.PageLabel(true));
				builderA.Append(") ");
				return builderA.ToString();
			}
		}

		public abstract int MatchStart { get; }
		public abstract int MatchLength { get; }
		public abstract string ResultString { get; }

		/// <summary>
		/// Appends each char's Unicode text, dropping code units below a space, and returns how
		/// many chars it added. EOLBefore sets pSkippedEOL once text exists, which puts one space
		/// before the next char, even in a later call. EOLAfter cancels that, and a char flagged
		/// EOLBefore with Space adds no text.
		/// </summary>
		protected int AppendChars(StringBuilder pSb, List<PDFTextChar> pChars, ref bool pSkippedEOL)
		{
			int num = 0;
			if (pChars != null)
			{
				foreach (PDFTextChar charA in pChars)
				{
					if (pSkippedEOL)
					{
						pSb.Append(' ');
						num++;
						pSkippedEOL = false;
					}
					bool isEOLBefore = (charA.SpecialType & PdfTextCharSpecialType.EOLBefore) == PdfTextCharSpecialType.EOLBefore;
					bool isSpecialFlag = false;
					if (isEOLBefore && 0 != (charA.SpecialType & PdfTextCharSpecialType.Space))
					{
						isSpecialFlag = true;
					}
					else
					{
						string unticode = charA.Unicode;
						foreach (char charB in unticode)
						{
							if (charB >= ' ')
							{
								pSb.Append(charB);
								num++;
							}
						}
						if ((charA.SpecialType & PdfTextCharSpecialType.EOLAfter) == PdfTextCharSpecialType.EOLAfter)
						{
							isEOLBefore = false;
						}
					}
					if (!isSpecialFlag && pSb.Length > 0)
					{
						if (isEOLBefore)
						{
							pSkippedEOL = true;
						}
					}
				}
			}
			return num;
		}
	}
}
