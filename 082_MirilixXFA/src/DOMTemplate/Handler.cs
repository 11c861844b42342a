using Mirilix.XFA.Common;
using Mirilix.XFA.DOMAbstractFactory;
using System;

namespace Mirilix.XFA.DOMTemplate
{
    /// <summary>
    /// Message handler read from a "handler" element. Its name comes from the element's text
    /// content rather than an attribute.
    /// </summary>
    [DOMXFAName("handler")]
    internal class Handler : TemplateElement
    {
        /// <summary>
        /// Specifies if the <see cref="Handler"/> element is optional, required or has the default value.
        /// </summary>
        [XFAXMLProperty("type")]
        OptionlRequired type;

        /// <summary>
        /// Transfer encoding attribute for the handler.
        /// </summary>
        [XFAXMLProperty("transferEncoding")]
        TransferEncoding transferEncoding;

        /// <param name="parent"></param>
        public Handler(TemplateElement parent) : base(parent)
        {

        }
        /// <summary>
        /// Default initialization for <see cref="DOMXFAName"/>
        /// </summary>
        public Handler() : this(null) { }
        
        /// <summary>
        /// Specifies if the <see cref="Handler"/> element is optional, required or has the default value.
        /// </summary>
        public OptionlRequired Type
        {
            get { return type; }
        }

        /// <summary>
        /// Transfer encoding as parsed from the XML attribute.
        /// </summary>
        public TransferEncoding TransferEncoding
        {
            get { return transferEncoding; }
        }
        /// <summary>
        /// Name of the message handler (CData content).
        /// </summary>
        public string Content
        {
            // The handler name is taken from the element body and cast to a string on each read.
            get
            {
                return (string)content;
            }
        }
    }
}
