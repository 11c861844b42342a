/*
 * Submit automation element whose settings come from XML: target, textEncoding, format, xdpContent
 * and embedPDF properties, one optional encrypt element, and repeated encryptData and signData
 * children gathered into lists that start empty. Every value is exposed read-only except
 * submitFormat, which is also a public field.
 */
using Mirilix.XFA.DOMAbstractFactory;

namespace Mirilix.XFA.DOMTemplate
{
    [Mirilix.XFA.Common.DOMXFAName("submit")]
    internal class Submit : Mirilix.XFA.DOMTemplate.Automation
    {
        public Submit() : base((Container)null)
        { }

        [Mirilix.XFA.DOMAbstractFactory.XFAXMLProperty("embedPDF")]
        private EmbedPDF embedPDF;
        public EmbedPDF EmbedPDF
        {
            get { return embedPDF; }
        }

        [XFAXMLProperty("target")]
        private Mirilix.XFA.Common.CData target;
        public Mirilix.XFA.Common.CData Target
        {
            get { return target; }
        }

        [XFAXMLProperty("textEncoding")]
        private Mirilix.XFA.Common.CData textEncoding;
        public Mirilix.XFA.Common.CData TextEncoding
        {
            get { return textEncoding; }
        }

        [XFAXMLProperty("xdpContent")]
        private Mirilix.XFA.Common.CData xdpContent;
        public Mirilix.XFA.Common.CData XDPContent 
        { 
            get { return xdpContent; } 
        }

        /// <summary>
        /// This is a public field, unlike its siblings, so it can be assigned directly as well as
        /// read through SubmitFormat.
        /// </summary>
        [XFAXMLProperty("format")]
        public SubmitFormat submitFormat;
        public SubmitFormat SubmitFormat
        {
            get { return submitFormat; }
        }

        [XFAXMLElement("encrypt")]
        private Encrypt encrypt;
        public Encrypt Encrypt
        {
            get { return encrypt; }
        }

        /// <summary>
        /// Each encryptData or signData child goes into its own list; both lists are created at
        /// construction and are not reassigned in this class.
        /// </summary>
        [XFAXMLChild("encryptData")]
        private  Mirilix.XFA.DOMRoots.Children<EncryptData> encryptDatas = new DOMRoots.Children<EncryptData>();
        public  Mirilix.XFA.DOMRoots.Children<EncryptData> EncryptDatas
        {
            get { return encryptDatas; }
        }

        [Mirilix.XFA.DOMAbstractFactory.XFAXMLChild("signData")]
        private Mirilix.XFA.DOMRoots.Children<SignData> signDatas = new DOMRoots.Children<SignData>();
        public Mirilix.XFA.DOMRoots.Children<SignData> SignDatas
        {
            get { return signDatas; }
        }
    }
}
