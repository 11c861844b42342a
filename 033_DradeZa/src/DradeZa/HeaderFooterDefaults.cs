/*
 * Holds the date format and page-number format strings used as header/footer defaults. The
 * parameterless constructor uses "MM/dd/yy" and "Page 1 of n". The three-argument constructor
 * appends "#", the start number and ">", so "Page 1 of n" with 5 becomes "Page 1 of n#5>".
 */
using DradeZa.PDFTypes;

namespace DradeZa
{
    public class HeaderFooterDefaults
    {
        private string dateFormat;

        private string pageNumFormat;

        public string DateFormat
        {
            get
            {
                return this.dateFormat;
            }
        }

        public string PageNumFormat
        {
            get
            {
                return this.pageNumFormat;
            }
        }

        public HeaderFooterDefaults()
        {
            this.dateFormat = "MM/dd/yy";
            this.pageNumFormat = "Page 1 of n";
        }

        public HeaderFooterDefaults(string pDateFormat, string pPageNumFormat, int pStartPageNumber)
        {
            this.dateFormat = pDateFormat;
            this.pageNumFormat = pPageNumFormat + "#" + pStartPageNumber.ToString() + ">";
        }
    }
}
