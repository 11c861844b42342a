using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
    /// <summary>
    /// Provides a base class to get the content of configuration elements as raw strings.
    /// </summary>
    class DOMConfigContentText : ConfigurationElement
    {
        public DOMConfigContentText(XElement pElem)
            : base(pElem)
        {
        }

        /// <summary>
        /// Virtual so that subclasses can reinterpret the raw text.
        /// </summary>
        public virtual string Content
        {
            get { return _content; }
        }
    }
}
