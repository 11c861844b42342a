/*
 * Reads a signed integer of up to five digits with an optional trailing apostrophe; "12'" and "12"
 * both yield 12.
 */
using System.Collections.Generic;

namespace Mirilix.Core.Utilities.Parser
{
    public class IntegerFeetParser : SequenceParser
    {
        public IntegerFeetParser() : 
            base(new List<Parser>
            {
                 new IntegerParser(5),
                 new OptionalParser(new CharParser('\'')), // optional
            }, list => list[0])
        {}
    }
}
