/*
 * A CharParser whose predicate accepts only characters for which char.IsLetter is true.
 */
namespace Mirilix.Core.Utilities.Parser
{
    using System;

    public class AlphabeticCharParser : CharParser
    {
        public AlphabeticCharParser() : base(new Func<char, bool>(char.IsLetter))
        {
        }
    }
}
