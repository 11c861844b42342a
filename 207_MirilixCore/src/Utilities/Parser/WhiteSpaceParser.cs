/*
 * Consumes a run of whitespace, possibly empty, and always outputs null.
 */
namespace Mirilix.Core.Utilities.Parser
{
    public class WhiteSpaceParser : KleeneStarParser
    {
        public WhiteSpaceParser()
            : base(new CharParser(char.IsWhiteSpace), list => null)
        {}
    }
}
