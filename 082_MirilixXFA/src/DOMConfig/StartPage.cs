/*
 * Exposes the text of a "startPage" configuration element as an integer page value.
 */
namespace Mirilix.XFA.DOMConfig
{
    using System;
    using System.Globalization;
    using Mirilix.XFA.Common;

    [DOMXFAName("startPage")]
    internal class StartPage : ConfigurationElement
    {
        public StartPage(ConfigurationElement parent)
            : base(parent)
        {
        }

        public StartPage()
            : this(null)
        {
        }

        public int Content
        {
            get
            {
                var result = 0;
                // NumberStyles.Integer allows surrounding whitespace and a leading sign, so " -2 "
                // yields -2; text such as "abc" or a number beyond int range fails.
                if (int.TryParse((string)this.content, NumberStyles.Integer, XFAUtil.NFI, out result))
                {
                    return result;
                }

                // Unlike the enum-backed elements, unparsable content throws rather than returning
                // a default.
                throw new FormatException();
            }
        }
    }
}
