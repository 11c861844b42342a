using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.Core.Utilities.Parser
{
    public class IdentifierParser : SequenceParser
    {
        /// <summary>
        /// A letter followed by any run of letters or digits; the inner run is joined first, then
        /// joined with the leading letter. Input starting with a digit, such as "9x", fails at the
        /// first parser.
        /// </summary>
        public IdentifierParser() : base(new List<Parser> { new AlphabeticCharParser(),
                                                            new KleeneStarParser(new AlphanumericCharParser(), 
                                                                                    chars => String.Concat(chars))},
                                          chars => String.Concat(chars))
        {
            //No constructor args, will use the AlphabeticCharParser for first letter and AlphanumericCharParser for later letters
        }
    }
}
