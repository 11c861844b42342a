using System;
using System.Xml.Linq;

namespace Mirilix.Core.XFA.DOMConfig
{
    /// <summary>
    /// Gets the element that contains settings for the compression of PDF content.
    /// </summary>
    class Compress : ConfigurationElement
    {
        public override string className
        {
            get { return "compress"; }
        }

        /// <summary>
        /// Holds the enum's default value when the scope attribute is missing or cannot be parsed.
        /// </summary>
        private Scope scope;
        public Scope Scope
        {
            get { return scope; }
        }

        public Compress(XElement pElem)
            :base(pElem)
        {
            XAttribute att = null;
            if ((att = pElem.Attribute("scope")) != null)
            {
                // A failed parse resets scope to the default value rather than throwing.
                Enum.TryParse(att.Value, out scope);
            }
        }
    }
}
