/*
 * Models a "template" configuration element with five nested elements (base, relevant, startPage,
 * xsl and uri), each stored in a private field and returned unchanged by a read-only property.
 */
namespace Mirilix.XFA.DOMConfig
{
    using Mirilix.XFA.Common;
    using Mirilix.XFA.DOMAbstractFactory;

    [DOMXFAName("template")]
    internal class Template : ConfigurationElement
    {
        /// <summary>
        /// Named _base because base is a C# keyword.
        /// </summary>
        [XFAXMLElement("base")]
        private Base _base;

        [XFAXMLElement("relevant")]
        private Relevant relevant;

        /// <summary>
        /// Reading StartPage.Content throws FormatException on non-integer text, so callers should
        /// expect that.
        /// </summary>
        [XFAXMLElement("startPage")]
        private StartPage startPage;
        
        [XFAXMLElement("xsl")]
        private Xsl xsl;

        /// <summary>
        /// Uri resolves to the Uri element class of this namespace, not System.Uri.
        /// </summary>
        [XFAXMLElement("uri")]
        private Uri uri;

        public Template(ConfigurationElement parent)
            : base(parent)
        {
        }

        public Template()
            : this(null)
        {
        }

        public Base Base
        {
            get
            {
                return this._base;
            }
        }
        
        public Relevant Relevant
        {
            get
            {
                return this.relevant;
            }
        }

        public StartPage StartPage
        {
            get
            {
                return this.startPage;
            }
        }

        public Xsl Xsl
        {
            get
            {
                return this.xsl;
            }
        }

        public Uri Uri
        {
            get
            {
                return this.uri;
            }
        }
    }
}
