/*
 * Pairs the wrapped parser with NullParser, so a missing part yields null output.
 */
using System.Collections.Generic;

namespace Mirilix.Core.Utilities.Parser
{
    public class OptionalParser : DisjunctionParser
    {
        public OptionalParser(Parser parser)
            : base(new List<Parser> {parser, new NullParser()})
        {}
    }
}
