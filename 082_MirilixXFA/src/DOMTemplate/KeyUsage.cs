/*
 * Models the XFA keyUsage element: nine certificate key-usage attributes plus a type attribute
 * that marks the constraint as optional or required. Each is bound by XFAXMLProperty to a private
 * field and exposed read-only. The flags are kept as raw CData text with no initializer. Unlike
 * the string-typed content elsewhere, the getters hand back the CData without converting it.
 */
using Mirilix.XFA.Common;
using Mirilix.XFA.DOMAbstractFactory;
using System;

namespace Mirilix.XFA.DOMTemplate
{
    [DOMXFAName("keyUsage")]
    internal class KeyUsage : TemplateElement
    {
        /// <summary>
        /// Each flag field holds the attribute's text as given; nothing here parses it into a
        /// boolean, so the caller must interpret it.
        /// </summary>
        [XFAXMLProperty("crlSign")]
        CData crlSign;

        [XFAXMLProperty("dataEncipherment")]
        CData dataEncipherment;

        [XFAXMLProperty("decipherOnly")]
        CData decipherOnly;

        [XFAXMLProperty("digitalSignature")]
        CData digitalSignature;

        [XFAXMLProperty("encipherOnly")]
        CData encipherOnly;

        [XFAXMLProperty("keyAgreement")]
        CData keyAgreement;

        [XFAXMLProperty("keyCertSign")]
        CData keyCertSign;

        [XFAXMLProperty("keyEncipherment")]
        CData keyEncipherment;

        [XFAXMLProperty("nonRepudiation")]
        CData nonRepudiation;

        /// <summary>
        /// Specifies if the keyUsage element is optional or required.
        /// </summary>
        [XFAXMLProperty("type")]
        OptionlRequired type;

        /// <param name="parent"></param>
        public KeyUsage(TemplateElement parent) : base(parent)
        {
        }

        /// <summary>
        /// Default initialization for <see cref="DOMXFAName"/>
        /// </summary>
        public KeyUsage() : this(null) { }

        /// <summary>
        /// Like the eight getters after it, this returns the stored CData directly, so an attribute
        /// that was not bound yields the field's default value.
        /// </summary>
        public CData CrlSign
        {
            get { return crlSign; }
        }

        public CData DataEncipherment
        {
            get { return dataEncipherment; }
        }

        public CData DecipherOnly
        {
            get { return decipherOnly; }
        }

        public CData DigitalSignature
        {
            get { return digitalSignature; }
        }

        public CData EncipherOnly
        {
            get { return encipherOnly; }
        }

        public CData KeyAgreement
        {
            get { return keyAgreement; }
        }

        public CData KeyCertSign
        {
            get { return keyCertSign; }
        }

        public CData KeyEncipherment
        {
            get { return keyEncipherment; }
        }

        public CData NonRepudiation
        {
            get { return nonRepudiation; }
        }

        /// <summary>
        /// Specifies if the keyUsage element is optional or required.
        /// </summary>
        public OptionlRequired Type
        {
            get { return type; }
        }
    }
}
