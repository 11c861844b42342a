/*
 * Represents a neverEmbed element, which names a font by its text.
 */
using Mirilix.XFA.Common;

namespace Mirilix.XFA.DOMConfig
{
    // Declares <neverEmbed>
    [DOMXFAName("neverEmbed")]
    internal class NeverEmbed : ConfigurationElement
    {
        // Constructor
        public NeverEmbed(ConfigurationElement parent) : base(parent)
        {
        }

        // Constructor
        public NeverEmbed() : this(null)
        {
        }

        /// <summary>
        /// Returns the element text without trimming or parsing; FontInfo lists these items under
        /// NeverEmbeds.
        /// </summary>
        public string FontName  // Content type is CDATA
        {
            get => content;
        }
    }
}
