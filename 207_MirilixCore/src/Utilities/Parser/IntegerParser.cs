/*
 * Reads an optional minus sign and up to maxDigits digits. A present sign negates the value, so
 * "-42" yields -42.
 */
using System.Collections.Generic;

namespace Mirilix.Core.Utilities.Parser
{
    public class IntegerParser : SequenceParser
    {
        public IntegerParser(int maxDigits)
            : base(new List<Parser> { new OptionalParser(new CharParser('-')), new PositiveIntegerParser(maxDigits, false) },
            list => ((list[0] != null) ? -((int)list[1]) : list[1]))
        {}
    }
}
