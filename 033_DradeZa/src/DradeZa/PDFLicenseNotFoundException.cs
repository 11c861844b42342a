/*
 * Exception whose message comes from the resource string for missing license keys.
 */
using System;

namespace DradeZa
{
    public class PDFLicenseNotFoundException : Exception
    {
        public PDFLicenseNotFoundException() : base(Mirilix.Properties.Resources.ErrLiceseKeysNotFound)
        {
        }
    }
}
