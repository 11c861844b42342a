/*
 * Exception whose message is always the resource string ErrLiceseKeysNotFound.
 */
using DradeZa.Properties;

namespace DradeZa
{
    public class PDFLicenseNotFoundException : System.Exception
    {
        public PDFLicenseNotFoundException()
            : base(Resources.ErrLiceseKeysNotFound)
        {
        }
    }
}
