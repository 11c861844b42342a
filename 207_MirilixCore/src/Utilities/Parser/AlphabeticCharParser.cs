using System;

namespace Mirilix.Core.Utilities.Parser
{
    public class AlphabeticCharParser : CharParser
    {
        /// <summary>
        /// Char.IsLetter accepts any Unicode letter, not only ASCII A to Z.
        /// </summary>
        public AlphabeticCharParser() : base(ch => Char.IsLetter(ch))
        {
            //No constructor args, will just use Char.IsLetter
        }
    }
}
