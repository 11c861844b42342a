using Mirilix.XFA.Common;
using Mirilix.XFA.DOMAbstractFactory;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.XFA.DOMTemplate
{
    /// <summary>
    /// Signature filter settings, read from a "filter" element. Each child element field stays null
    /// when the XML omits it; only version has a default.
    /// </summary>
    [DOMXFAName("filter")]
    internal class Filter : TemplateElement
    {
        /// <summary>
        /// Indicates how revocation information should be added to a signature.
        /// </summary>
        [XFAXMLProperty("addRevocationInfo")]
        CData addRevocationInfo;

        /// <summary>
        /// Dom element. Used to specify PDF Signature Reference Dictionary information. 
        /// </summary>
        [XFAXMLElement("appearanceFilter")]
        AppearanceFilter appearanceFilter;

        /// <summary>
        /// Dom element. Used to filter the chains that should be included in the Document Security Store.
        /// </summary>
        [XFAXMLElement("certificates")]
        Certificates certificates;

        /// <summary>
        /// Dom element. Contains cryptographic algorithm OID's that can be used when generating the signature.
        /// </summary>
        [XFAXMLElement("digestMethods")]
        DigestMethods digestMethods;

        /// <summary>
        /// Dom element. Used to specify the Time Stamp signature handler.
        /// </summary>
        [XFAXMLElement("timeStamp")]
        TimeStamp timeStamp;

        /// <summary>
        /// Dom element. Used to specify Signing Reasons.
        /// </summary>
        [XFAXMLElement("reasons")]
        Reasons reasons;

        /// <summary>
        /// Dom element. Used to specify Modification Detection and Prevention properties.
        /// </summary>
        [XFAXMLElement("mdp")]
        Mdp mdp;

        /// <summary>
        /// Dom element. Locks the document, preventing any subsequent changes from being made.
        /// </summary>
        [XFAXMLElement("lockDocument")]
        LockDocument lockDocument;

        /// <summary>
        /// Dom element. Used to specify a message handler.
        /// </summary>
        [XFAXMLElement("handler")]
        Handler handler;

        /// <summary>
        /// Dom element. Contains cryptographic algorithm OID's that can be used when generating the signature.
        /// </summary>
        [XFAXMLElement("encryptionMethods")]
        EncryptionMethods encryptionMethods;

        /// <summary>
        /// Dom element. Contains the character encodings that can be used when generating a signature.
        /// </summary>
        [XFAXMLElement("encodings")]
        Encodings encodings;

        /// <summary>
        /// Allowable version of signing data format
        /// </summary>
        [XFAXMLProperty("version")]
        CData version = (CData) "0";

        /// <param name="parent"></param>
        public Filter(TemplateElement parent) : base(parent)
        {
        }

        /// <summary>
        /// Default initialization for <see cref="DOMXFAName"/>
        /// </summary>
        public Filter() : this(null) {}

        /// <summary>
        /// The value of this element indicates how revocation information should be added to a signature.
        /// </summary>
        public CData AddRevocationInfo
        {
            // Stays null when the form gives no addRevocationInfo attribute, because the field has
            // no initializer.
            get { return addRevocationInfo; }
        }

        /// <summary>
        /// Allowable version of signing data format
        /// </summary>
        public CData Version
        {
            // Returns "0" when the XML gives no version attribute, from the field initializer.
            get { return version; }
        }

        /// <summary>
        /// Used to specify PDF Signature Reference Dictionary information. 
        /// </summary>
        public AppearanceFilter AppearanceFilter
        {
            // Null when the filter has no appearanceFilter child, so callers must check before
            // use.
            get { return appearanceFilter; }
        }

        /// <summary>
        /// Used to filter the chains that should be included in the Document Security Store.
        /// </summary>
        public Certificates Certificates
        {
            // Null when no certificates child is present.
            get { return certificates; }
        }

        /// <summary>
        /// Contains cryptographic algorithm OID's that can be used when generating the signature.
        /// </summary>
        public DigestMethods DigestMethods
        {
            // Null when no digestMethods child is present.
            get { return digestMethods; }
        }

        /// <summary>
        /// Used to specify the Time Stamp signature handler.
        /// </summary>
        public TimeStamp TimeStamp
        {
            // Null when no timeStamp child is present.
            get { return timeStamp; }
        }

        /// <summary>
        /// Used to specify Signing Reasons.
        /// </summary>
        public Reasons Reasons
        {
            get { return reasons; }
        }

        /// <summary>
        /// Used to specify Modification Detection and Prevention properties.
        /// </summary>
        public Mdp Mdp
        {
            get { return mdp; }
        }

        /// <summary>
        /// Locks the document, preventing any subsequent changes from being made.
        /// </summary>
        public LockDocument LockDocument
        {
            // Null when no lockDocument child is present.
            get { return lockDocument; }
        }
    
        /// <summary>
        /// Used to specify a message handler.
        /// </summary>
        public Handler Handler
        {
            get { return handler; }
        }

        /// <summary>
        /// Contains cryptographic algorithm OID's that can be used when generating the signature.
        /// </summary>
        public EncryptionMethods EncryptionMethods
        {
            // Null when no encryptionMethods child is present.
            get { return encryptionMethods; }
        }

        /// <summary>
        /// Contains the character encodings that can be used when generating a signature.
        /// </summary>
        public Encodings Encodings
        {
            // Null when no encodings child is present.
            get { return encodings; }
        }
    }
}
