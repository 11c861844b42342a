/*
 * Reads a level element's text as an on/off flag.
 */
using System.Globalization;

namespace Mirilix.XFA.DOMConfig
{
    // Declares <level>
    internal class Level : ConfigurationElement
    {
        // Constructor
        public Level(ConfigurationElement parent) : base(parent)
        {
        }

        // Constructor
        public Level() : this(null)
        {
        }

        public new bool Content
        {
            get
            {
                if (content == "0")
                {
                    return false;
                }
                int value;
                // Any integer above zero gives true, as with "1" or "9". "0", "-1", null, words
                // and numbers beyond int range give false, and NumberStyles.Integer allows leading
                // or trailing spaces.
                if (int.TryParse(content, NumberStyles.Integer, XFAUtil.NFI, out value) && value > 0)
                {
                    return true;
                }
                return false;
            }
        }
    }

}
