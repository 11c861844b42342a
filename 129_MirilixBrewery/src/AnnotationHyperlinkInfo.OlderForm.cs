/*
 * Holds one hyperlink record as public fields: a source page, two coordinate pairs, a destination
 * page, a title and a sheet title.
 */
using System;
namespace Mirilix.Brewery
{

	/// <summary>
	/// Summary description for AnnotationHyperlinkInfo.
	/// </summary>
	internal class AnnotationHyperlinkInfo
	{
		/// <summary>
		/// Each argument is stored unchanged, with no range or null checks.
		/// </summary>
		public AnnotationHyperlinkInfo(int pSourcePage, double pX1, double pY1, double pX2, double pY2, int pDestPage, String title, String sheetTitle)
		{
            SourcePage = pSourcePage;
            X1 = pX1;
            Y1 = pY1;
            X2 = pX2;
            Y2 = pY2;
            DestPage = pDestPage;
            Title = title;
            SheetTitle = sheetTitle;
		}

        public int SourcePage;
        public double X1, Y1, X2, Y2;
        public int DestPage;
        public String Title;
        public String SheetTitle;
	}
}
