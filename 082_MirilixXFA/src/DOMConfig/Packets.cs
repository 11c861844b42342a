/*
 * Parses a packets element into PacketsContent values through its CSV enum base class, and
 * supplies one token rename.
 */
using Mirilix.XFA.DOMRoots;
using System.Collections.Generic;

namespace Mirilix.XFA.DOMConfig
{
    // PacketsType is an enumeration
    internal class Packets : DOMConfigCSVEnumContent<PacketsContent>
    {
        protected override Dictionary<string, string> ConversionMap
        {
            get
            {
                // A literal * cannot be an enum member name, so it is paired with star; a new
                // dictionary is built on every read.
                return new Dictionary<string, string> { { "*", "star" } };
            }
        }

        // Constructor
        public Packets() : base()
        {
        }
    }
}
