/*
 * Represents a compress element with one scope attribute, read through the Scope getter.
 */
using Mirilix.XFA.Common;
using Mirilix.XFA.DOMAbstractFactory;

namespace Mirilix.XFA.DOMConfig
{
    // Declares <compress>
    internal class Compress : ConfigurationElement
    {
        /// <summary>
        /// Tagged with the attribute name scope; no code in this class assigns it.
        /// </summary>
        [XFAXMLProperty("scope")] private Scope scope;

        public Compress(ConfigurationElement parent) : base(parent)
        {
        }

        // Constructor
        public Compress() : this(null)
        {
        }

        public Scope Scope
        {
            get => scope;
        }
    }
}
