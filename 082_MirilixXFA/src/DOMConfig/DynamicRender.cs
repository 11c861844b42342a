/*
 * Turns a dynamicRender element's text into a DynamicRenderContent value, and gives unknown for
 * text that matches no member.
 */
using System;

namespace Mirilix.XFA.DOMConfig
{
    // Declares <dynamicRender>
    internal class DynamicRender : ConfigurationElement
    {
        // Constructor
        public DynamicRender(ConfigurationElement parent) : base(parent)
        {
        }

        // Constructor
        public DynamicRender() : this(null)
        {
        }

        public new DynamicRenderContent Content
        {
            get
            {
                DynamicRenderContent value = DynamicRenderContent.unknown;
                // The match on member names is case-sensitive; null or empty text fails to parse,
                // so an element with no text also reports unknown.
                if (System.Enum.TryParse<DynamicRenderContent>(content, out value))
                {
                    return value;
                }
                return DynamicRenderContent.unknown;
            }
        }
    }
}
