/*
 * Reads a "suppressBanner" configuration element as a flag, where content "1" gives true and "0"
 * gives false.
 */
namespace Mirilix.XFA.DOMConfig
{
    using System;
    using Mirilix.XFA.Common;

    [DOMXFAName("suppressBanner")]
    internal class SuppressBanner : ConfigurationElement
    {
        public SuppressBanner(ConfigurationElement parent)
            : base(parent)
        {
        }

        public SuppressBanner()
            : this(null)
        {
        }

        public bool Content
        {
            get
            {
                // Content matching neither "0" nor "1", such as "true", falls through both checks
                // to a FormatException.
                if (this.content == (CData)"0")
                {
                    return false;
                }
                else if (this.content == (CData)"1")
                {
                    return true;
                }

                throw new FormatException();
            }
        }
    }
}
