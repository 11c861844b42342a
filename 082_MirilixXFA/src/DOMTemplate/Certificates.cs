using Mirilix.XFA.Common;
using Mirilix.XFA.DOMAbstractFactory;

namespace Mirilix.XFA.DOMTemplate
{
    /// <summary>
    /// Container for a set of element which specify how a PDF package is encrypted or digitally signed. If the PDF package is being created these elements specify how to do the encryption and/or signing. If the PDF package is being read these elements specify constraints that must be met, or errors will be raised, when the encryption and/or signing is validated.
    /// <para>Element: certificates</para>
    /// </summary>
    [DOMXFAName("certificates")]
    class Certificates : TemplateElement
    {
        /// <summary>
        /// Enumerated value that contains a URL which indicates how to obtain the client program's credential server policy. This element is required if the URL element is present. Possible values are:
        /// <para>anyone: The client program must retrieve the credential server policy via HTTP.</para>
        /// <para>only: The client program must only use the local credential server policy.</para>
        /// <para>sameOrigin: The client program and the server program must belong to the same origin as defined via the urlPolicy element.</para>
        /// </summary>
        [XFAXMLProperty("credentialServerPolicy")]
        private CredentialServerPolicy credentialServerPolicy;

        /// <summary>
        /// Text value which indicates the URL of the user's credential server. This may be a relative URL.
        /// </summary>
        [XFAXMLProperty("url")]
        private CData url;

        /// <summary>
        /// Text value which specifies the URL of the program that invoked the current application program. This element must be supplied by the caller of the current program.
        /// </summary>
        [XFAXMLProperty("urlPolicy")]
        private CData urlPolicy;

        /// <summary>
        /// Certificates that may be used for encryption.
        /// </summary>
        [XFAXMLElement("encryption")]
        private Encryption encryption;

        /// <summary>
        /// Element which provides information about the Certificate Authority (CA) of the certificate being used.
        /// </summary>
        [XFAXMLElement("issuers")]
        private Issuers issuers;

        /// <summary>
        /// Specifies constraints on the key usage to be asserted in the certificate for it to qualify as sufficient credentials.
        /// </summary>
        [XFAXMLElement("keyUsage")]
        private KeyUsage keyUsage;

        /// <summary>
        /// An object identifier used to identify certificate policies. In the context of requesting credentials this may only be one.
        /// </summary>
        [XFAXMLElement("oids")]
        private Oids oids;

        /// <summary>
        /// This set of element provides additional information to filter the certificates on computers which expects the program consuming this template to present list of available certificates and to let the user of this program choose which certificate will be used or configure the computer's default certificate to be used.
        /// </summary>
        [XFAXMLElement("signing")]
        private Signing signing;

        /// <summary>
        /// This set of element provides additional generic information which the client program may use to filter the certificates on its computer.
        /// </summary>
        [XFAXMLElement("subjectDNs")]
        private SubjectDNs subjectDNs;

        /// <summary>
        /// All attributes and child elements stay null until they are mapped from XML.
        /// </summary>
        public Certificates(TemplateElement parent) : base(parent) { }
        public Certificates() : this(null) { }

        /// <summary>
        /// Null when the attribute is absent, even though the element docs make it required
        /// alongside url.
        /// </summary>
        public CredentialServerPolicy CredentialServerPolicy { get { return credentialServerPolicy; } }
        public CData Url { get { return url; } }
        public CData UrlPolicy { get { return urlPolicy; } }
        public Encryption Encryption { get { return encryption; } }
        public Issuers Issuers { get { return issuers; } }
        public KeyUsage KeyUsage { get { return keyUsage; } }
        public Oids Oids { get { return oids; } }
        /// <summary>
        /// Signing is mapped as a single child element, not as a collection.
        /// </summary>
        public Signing Signing { get { return signing; } }
        public SubjectDNs SubjectDNs { get { return subjectDNs; } }
    }
}
