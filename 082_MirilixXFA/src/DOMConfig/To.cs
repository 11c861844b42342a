/*
 * Reads a "to" configuration element and turns its text into a ToContent value, falling back to
 * unknown when parsing fails.
 */
namespace Mirilix.XFA.DOMConfig
{
    using System;
    using Mirilix.XFA.Common;

    [DOMXFAName("to")]
    internal class To : ConfigurationElement
    {
        public To(ConfigurationElement parent)
            : base(parent)
        {
        }

        public To()
            : this(null)
        {
        }

        public ToContent Content
        {
            get
            {
                var result = ToContent.unknown;
                if (Enum.TryParse((string)this.content, out result))
                {
                    return result;
                }

                // A failed TryParse leaves result at the enum default, so unknown is returned
                // explicitly.
                return ToContent.unknown;
            }
        }
    }
}
