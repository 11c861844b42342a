/*
 * Reads a "severity" configuration element and turns its text into a SeverityContent value,
 * falling back to unknown when parsing fails.
 */
namespace Mirilix.XFA.DOMConfig
{
    using System;
    using Mirilix.XFA.Common;

    [DOMXFAName("severity")]
    internal class Severity : ConfigurationElement
    {
        public Severity(ConfigurationElement parent)
            : base(parent)
        {
        }

        public Severity()
            : this(null)
        {
        }

        public SeverityContent Content
        {
            get
            {
                var result = SeverityContent.unknown;
                // Case-sensitive parse, so only text whose case matches an enum name succeeds.
                if (Enum.TryParse((string)this.content, out result))
                {
                    return result;
                }

                // A failed TryParse leaves result at the enum default, so unknown is returned
                // explicitly.
                return SeverityContent.unknown;
            }
        }
    }
}
