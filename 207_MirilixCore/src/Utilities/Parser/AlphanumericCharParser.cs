using System;

namespace Mirilix.Core.Utilities.Parser
{
    public class AlphanumericCharParser : CharParser
    {
        /// <summary>
        /// Accepts Unicode letters and decimal digits from any script, not only ASCII.
        /// </summary>
        public AlphanumericCharParser() : base(ch => Char.IsLetterOrDigit(ch))
        {
            //No constructor args, will just use Char.IsLetterOrDigit
        }
    }
}
