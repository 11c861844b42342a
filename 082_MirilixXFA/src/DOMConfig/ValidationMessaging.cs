/*
 * Reads a "validationMessaging" configuration element and turns its text into a
 * ValidationMessagingContent value, falling back to unknown when parsing fails.
 */
namespace Mirilix.XFA.DOMConfig
{
    using System;
    using Mirilix.XFA.Common;

    [DOMXFAName("validationMessaging")]
    internal class ValidationMessaging : ConfigurationElement
    {
        public ValidationMessaging(ConfigurationElement parent)
            : base(parent)
        {
        }

        public ValidationMessaging()
            : this(null)
        {
        }

        public ValidationMessagingContent Content
        {
            get
            {
                var result = ValidationMessagingContent.unknown;
                // Case-sensitive parse, so only text whose case matches an enum name succeeds.
                if (Enum.TryParse((string)this.content, out result))
                {
                    return result;
                }

                // A failed TryParse leaves result at the enum default, so unknown is returned
                // explicitly.
                return ValidationMessagingContent.unknown;
            }
        }
    }
}
