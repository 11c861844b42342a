using System.Xml.Linq;
using Mirilix.Core.XFA.DOMAbstractFactory;

namespace Mirilix.Core.XFA.DOMConfig
{
    /// <summary>
    ///  string="field", required 
    ///  [OPTIONAL]<br></br>
    /// - "field", "page", "pageArea", "pageSet"<br></br>
    /// - Specifies the container for the UI element HTML in a page.<br></br> 
    /// - "field" specifies the explicit HTML element container, such as div.<br></br>
    /// - "page" instructs Designer to apply the UI within the existing pages.
    /// </summary>
    internal class GroupParent : ConfigurationElement
    {
        /// <summary>
        /// The content is plain text, so any of field, page, pageArea or pageSet, or any other
        /// string, passes through as is.
        /// </summary>
        public override string className => "groupParent";

        /// <summary>
        /// The constructor only forwards to the base class; the content is not validated.
        /// </summary>
        public GroupParent(XElement pElem) : base(pElem) { }

        /// <summary>
        /// Gets the parent value.
        /// [OPTIONAL]
        /// - "field", "page", "pageArea", "pageSet"
        /// - Specifies the container for the UI element HTML in a page.
        /// - "field" specifies the explicit HTML element container, such as div.
        /// "page" instructs Designer to apply the UI within the existing pages.
        /// </summary>
        public string Content => this._content;
    }
}
