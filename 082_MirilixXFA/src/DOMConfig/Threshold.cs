/*
 * Reads a "threshold" configuration element and turns its text into a ThresholdContent value,
 * falling back to unknown when parsing fails.
 */
namespace Mirilix.XFA.DOMConfig
{
    using System;
    using Mirilix.XFA.Common;

    [DOMXFAName("threshold")]
    internal class Threshold : ConfigurationElement
    {
        public Threshold(ConfigurationElement parent)
            : base(parent)
        {
        }

        public Threshold()
            : this(null)
        {
        }

        public ThresholdContent Content
        {
            get
            {
                var result = ThresholdContent.unknown;
                // Case-sensitive parse, so only text whose case matches an enum name succeeds.
                if (Enum.TryParse((string)this.content, out result))
                {
                    return result;
                }

                // A failed TryParse leaves result at the enum default, so unknown is returned
                // explicitly.
                return ThresholdContent.unknown;
            }
        }
    }
}
