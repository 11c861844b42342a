using System;
using System.Linq;

namespace Mirilix.Core.Utilities.Parser
{
    /*
     * StringWhileParser
     * Parses a string while it satisfies a predicate
    */ 

    public class StringWhileParser : KleeneStarParser
    {
        /// <summary>
        /// Repeats one character test and joins the matched characters into a single string.
        /// </summary>
        public StringWhileParser(Func<Char, bool> predicate) : base(new CharParser(predicate), objs => String.Concat(objs))
        {

        }
    }
}
