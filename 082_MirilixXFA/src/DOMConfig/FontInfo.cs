/*
 * Gathers font settings under a fontInfo element: three single sub-elements (embed, map and
 * subsetBelow) and three lists (alwaysEmbed, defaultTypeface and neverEmbed). Single sub-elements
 * sit in fields tagged XFAXMLElement, the lists sit in Children collections tagged XFAXMLChild,
 * and all of them are read-only from outside.
 */
using Mirilix.XFA.Common;
using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.DOMRoots;

namespace Mirilix.XFA.DOMConfig
{
    // Declares <fontInfo>
    internal class FontInfo : ConfigurationElement
    {
        [XFAXMLElement("embed")] private Embed embed;

        /// <summary>
        /// Map holds this element's equate and equateRange entries.
        /// </summary>
        [XFAXMLElement("map")] private Map map;

        [XFAXMLElement("subsetBelow")] private SubsetBelow subsetBelow;

        /// <summary>
        /// Each list is built at construction, so its getter returns an empty collection rather
        /// than null when the element has no such children; each AlwaysEmbed item carries one font
        /// name as its text.
        /// </summary>
        [XFAXMLChild("alwaysEmbed")] private Children<AlwaysEmbed> alwaysEmbeds = new Children<AlwaysEmbed>();

        [XFAXMLChild("defaultTypeface")] private Children<DefaultTypeface> defaultTypefaces = new Children<DefaultTypeface>();

        [XFAXMLChild("neverEmbed")] private Children<NeverEmbed> neverEmbeds = new Children<NeverEmbed>();

        public FontInfo(ConfigurationElement parent) : base(parent)
        {
        }

        // Constructor
        public FontInfo() : this(null)
        {
        }

        public Embed Embed
        {
            get => embed;
        }

        public Map Map
        {
            get => map;
        }

        public SubsetBelow SubsetBelow
        {
            get => subsetBelow;
        }

        public Children<AlwaysEmbed> AlwaysEmbeds
        {
            get => alwaysEmbeds;
        }

        public Children<DefaultTypeface> DefaultTypefaces
        {
            get => defaultTypefaces;
        }

        public Children<NeverEmbed> NeverEmbeds
        {
            get => neverEmbeds;
        }
    }
}
