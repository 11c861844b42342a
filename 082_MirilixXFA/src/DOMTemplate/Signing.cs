using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.DOMRoots;

namespace Mirilix.XFA.DOMTemplate
{
    /// <summary>
    /// Contains a set of certificate elements that identify certificates that may be used to sign some portion of the XFA.
    /// </summary>
    class Signing
    {
        /// <summary>
        /// Enumerated value that specifies whether or not a signing is required. Possible values are:
        /// <para>token: The certificates identified in certificate elements creates a list of certificates that must be available to the processing application if encryption is to occur. Ifthe known status in the signing driver is false, the server must be contacted to verify that the lit of certificates are available to the processing application. If none of the certificates are available to the requesting application, an error is raised.</para>
        /// <para>request: the processing application will present a list of certificates and let the user who is closing the form, or channel examining the signed representation, choose the certificate is to use.</para>
        /// <para>required: same as token.</para>
        /// </summary>
        [XFAXMLProperty("type")]
        private OptionlRequired type;

        /// <summary>
        /// A set of certificates that may be used to sign some portion of the XFA.
        /// </summary>
        [XFAXMLChild("certificate")]
        private Children<Certificate> certificates = new Children<Certificate>();

        /// <summary>
        /// The certificate list starts empty rather than null, so it can be enumerated before
        /// mapping.
        /// </summary>
        public Signing() { }

        /// <summary>
        /// Maps the type attribute; it is null when the attribute is absent.
        /// </summary>
        public OptionlRequired OptionlRequired { get { return type; } }
        public Children<Certificate> Certificates { get { return certificates; } }
    }
}
