/*
 * Represents the cache element, whose only sub-element is templateCache, held in a private field
 * and handed out through a read-only getter.
 */
using Mirilix.XFA.Common;
using Mirilix.XFA.DOMAbstractFactory;

namespace Mirilix.XFA.DOMConfig
{
    // Declares <cache>
    [DOMXFAName("cache")]
    internal class Cache : ConfigurationElement
    {
        /// <summary>
        /// Stays at its default unless set from outside this class's own code.
        /// </summary>
        [XFAXMLElement("templateCache")] private TemplateCache templateCache;

        public Cache(ConfigurationElement parent) : base(parent)
        {
        }

        // Constructor
        public Cache() : this(null)
        {
        }

        public TemplateCache TemplateCache
        {
            get => templateCache;
        }
    }
}
