using Mirilix.XFA.Common;
using Mirilix.XFA.DOMAbstractFactory;
using System;

namespace Mirilix.XFA.DOMTemplate
{
    /// <summary>
    /// Document lock setting. The type is read from the element's type attribute, while the lock
    /// value comes from the element's text content.
    /// </summary>
    [DOMXFAName("lockDocument")]
    internal class LockDocument : TemplateElement
    {
        /// <summary>
        /// Specifies if the lockDocument element is optional or required.
        /// </summary>
        [XFAXMLProperty("type")]
        OptionlRequired type;

        /// <param name="parent"></param>
        public LockDocument(TemplateElement parent) : base(parent)
        {

        }
        /// <summary>
        /// Default initialization for <see cref="DOMXFAName"/>
        /// </summary>
        public LockDocument() : this(null) { }


        /// <summary>
        /// Specifies if the lockDocument element is optional or required.
        /// </summary>
        public OptionlRequired Type
        {
            // Returns the parsed "type" value.
            get
            {
                return type;
            }
        }

        /// <summary>
        /// The content of the lockDocument element (CData content).
        /// </summary>
        public string Content
        {
            // The element body is cast to a string on each read.
            get
            {
                return (string)content;
            }
        }
    }
}
