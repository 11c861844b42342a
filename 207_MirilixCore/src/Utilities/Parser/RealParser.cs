/*
 * Reads an optional minus sign followed by a positive real, and negates the float when the sign
 * was read, so "-3.5" gives -3.5.
 */
using System.Collections.Generic;

namespace Mirilix.Core.Utilities.Parser
{
    public class RealParser : SequenceParser
    {
        public RealParser(int maxDigits, int maxDecDigits)
            : base(new List<Parser>
            {
                new OptionalParser(new CharParser('-')),
                new PositiveRealParser(maxDigits, maxDecDigits)
            },
            list => 
            {
                // The cast holds because PositiveRealParser outputs a float.
                var result = (float)list[1];       
                result = (list[0] != null) ? -result : result; 
                return result;    
            })
        {}
    }
}
