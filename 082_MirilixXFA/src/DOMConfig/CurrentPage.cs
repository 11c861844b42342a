/*
 * Reads a currentPage element's text as a non-negative page number, and returns 0 for missing or
 * bad text.
 */
using Mirilix.XFA.DOMAbstractFactory;
using System.Globalization;

namespace Mirilix.XFA.DOMConfig
{
    // Declares <currentPage>
    [DOMXFAName("currentPage")]
    internal class CurrentPage : ConfigurationElement
    {
        // Constructor
        public CurrentPage(ConfigurationElement parent) : base(parent)
        {
        }

        // Constructor
        public CurrentPage() : this(null)
        {
        }

        public new int Content
        {
            get
            {
                int defaultValue = 0;
                if (string.IsNullOrWhiteSpace(content))
                {
                    return defaultValue;
                }

                int value = defaultValue;
                // A parsed result is kept only when it is at least 0: "4" gives 4, "-1" parses but
                // fails the check and gives 0, and "abc" or an out-of-range number also gives 0.
                if (int.TryParse(content, NumberStyles.Integer, XFAUtil.NFI, out value) && value >= 0)
                {
                    return value;
                }
                return defaultValue;
            }
        }
    }
}
