/*
 * Declares an XFDF document class that has only an empty default constructor.
 */
namespace DradeZa.XFDF
{
    class XFDFDocument
    {
        public XFDFDocument()
        {
        }
    }
}
