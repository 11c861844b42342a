/*
 * Plain data holder pairing a source page and a rectangle (X1,Y1)-(X2,Y2) with a destination page
 * number and two title strings; the constructor copies each argument into its public field
 * unchanged.
 */
namespace Mirilix.Brewery
{
    class AnnotationHyperlinkInfo
    {
        public int SourcePage;
        public double X1, Y1, X2, Y2;
        public int DestPage;
        public string Title;
        public string SheetTitle;

        public AnnotationHyperlinkInfo(int pSourcePage, double pX1, double pY1, double pX2, double pY2, int pDestPage, string title, string sheetTitle)
        {
            this.SourcePage = pSourcePage;
            this.X1 = pX1;
            this.Y1 = pY1;
            this.X2 = pX2;
            this.Y2 = pY2;
            this.DestPage = pDestPage;
            this.Title = title;
            this.SheetTitle = sheetTitle;
        }
    }
}
