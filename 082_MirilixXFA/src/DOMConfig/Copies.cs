/*
 * Reads a copies element's text as a copy count, defaulting to one.
 */
using Mirilix.XFA.DOMAbstractFactory;
using System.Globalization;

namespace Mirilix.XFA.DOMConfig
{
    // Declares <copies>
    [DOMXFAName("copies")]
    internal class Copies : ConfigurationElement
    {
        // Constructor
        public Copies(ConfigurationElement parent) : base(parent)
        {
        }

        // Constructor
        public Copies() : this(null)
        {
        }

        public new int Content
        {
            get
            {
                if (string.IsNullOrWhiteSpace(content))
                {
                    return 1;
                }

                int value = 1;
                // Missing, blank or unparsable text, such as "two" or a number beyond int range,
                // yields 1. "3" yields 3, and any parsed value, zero or negative included, is
                // returned unchanged.
                if (int.TryParse(content, NumberStyles.Integer, XFAUtil.NFI, out value))
                {
                    return value;
                }
                return 1;
            }
        }
    }
}
