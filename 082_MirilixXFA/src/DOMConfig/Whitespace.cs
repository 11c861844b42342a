/*
 * Reads a "whitespace" configuration element and turns its text into a WhitespaceContent value,
 * falling back to unknown when parsing fails.
 */
namespace Mirilix.XFA.DOMConfig
{
    using System;
    using Mirilix.XFA.Common;

    [DOMXFAName("whitespace")]
    internal class Whitespace : ConfigurationElement
    {
        public Whitespace(ConfigurationElement parent)
            : base(parent)
        {
        }

        public Whitespace()
            : this(null)
        {
        }

        /// <summary>
        /// Named TypedContent, unlike the Content properties of the sibling enum-backed elements.
        /// </summary>
        public WhitespaceContent TypedContent
        {
            get
            {
                var result = WhitespaceContent.unknown;
                if (Enum.TryParse((string)this.content, out result))
                {
                    return result;
                }

                // A failed TryParse leaves result at the enum default, so unknown is returned
                // explicitly.
                return WhitespaceContent.unknown;
            }
        }
    }
}
