/*
 * Exception whose constructor copies the Filter, Version and Length of the given
 * DocSecurityManager into settable properties. Passing a null manager throws during construction.
 */
using System;
using DradeZa.Security;

namespace DradeZa
{
    public class PDFUnsupportedEncryptionException : Exception
    {
        public PDFUnsupportedEncryptionException(DocSecurityManager pSecurityManager, string pMessage) : base(pMessage)
        {
            Filter = pSecurityManager.Filter;
            SecurityManagerVersion = pSecurityManager.Version;
            SecurityManagerLength = pSecurityManager.Length;
        }

        public string Filter { get; set; }
        public int SecurityManagerVersion { get; set; }
        public int SecurityManagerLength { get; set; }
    }
}
