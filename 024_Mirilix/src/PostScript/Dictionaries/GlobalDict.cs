/*
 * A dictionary type that adds nothing to PSDictionary beyond a parameterless constructor.
 */
using Mirilix.PostScript.Support;
using Mirilix.PostScript.PSTypes;

namespace Mirilix.PostScript.Dictionaries
{
    internal class GlobalDict : PSDictionary
    {
        public GlobalDict()
            : base()
        {
        }
    }
}
