/*
 * Reads a "presence" configuration element and turns its text into a PresenceContent value,
 * falling back to unknown when parsing fails.
 */
namespace Mirilix.XFA.DOMConfig
{
    using System;
    using Mirilix.XFA.Common;

    [DOMXFAName("presence")]
    internal class Presence : ConfigurationElement
    {
        public Presence(ConfigurationElement parent)
            : base(parent)
        {
        }

        public Presence()
            : this(null)
        {
        }

        public PresenceContent Content
        {
            get
            {
                var result = PresenceContent.unknown;
                // Case-sensitive parse, so only text whose case matches an enum name succeeds.
                if (Enum.TryParse((string)this.content, out result))
                {
                    return result;
                }

                // A failed TryParse leaves result at the enum default, so unknown is returned
                // explicitly.
                return PresenceContent.unknown;
            }
        }
    }
}
