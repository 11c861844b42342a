using System.Collections.Generic;

namespace Mirilix.Core.Utilities.Parser
{
    /// <summary>
    /// The first of its parsers that reads the input gives the output (a disjunction in the order
    /// given).
    /// </summary>
    public class OrParser : DisjunctionParser
    {
        public OrParser(params Parser[] parsers)
            : base(new List<Parser>(parsers))
        {
        }
    }
}
