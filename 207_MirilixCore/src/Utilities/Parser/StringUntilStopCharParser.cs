using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.Core.Utilities.Parser
{
    /*
     * StringUntilStopCharParser
     * Parses a string until it reaches one of a set of stop characters
    */ 

    public class StringUntilStopCharParser : StringWhileParser
    {
        public StringUntilStopCharParser(params Char[] chars) : base(CreateStopPredicate(chars))
        {

        }

        /// <summary>
        /// Duplicate stop characters collapse in the set. With no stop characters every character
        /// passes.
        /// </summary>
        private static Func<Char, bool> CreateStopPredicate(params Char[] chars)
        {
            HashSet<Char> stopSet = new HashSet<Char>();
            foreach (Char ch in chars)
            {
                stopSet.Add(ch);
            }

            // Parsing continues on any character not in the set.
            return ch => !stopSet.Contains(ch);
        }
    }
}
