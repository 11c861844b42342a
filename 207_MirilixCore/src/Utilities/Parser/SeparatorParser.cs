/*
 * Each alternative consumes one character and outputs it as a one-character string, so "--" needs
 * two matches.
 */
using System.Collections.Generic;

namespace Mirilix.Core.Utilities.Parser
{
    public class SeparatorParser : DisjunctionParser
    {
        // accepts spaces and hyphens
        public SeparatorParser() : base(new List<Parser>
        {
            new CharParser(' '),
            new CharParser('-')
        })
        {}
    }
}
