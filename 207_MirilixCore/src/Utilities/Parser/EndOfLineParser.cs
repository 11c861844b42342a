/*
 * Succeeds only once the input is used up, consuming nothing and outputting null, so it can
 * require that nothing follows.
 */
namespace Mirilix.Core.Utilities.Parser
{
    public class EndOfLineParser : Parser
    {
        #region IParser members

        public bool CanContinue
        {
            get { return false; }
        }

        public EndOfLineParser()
        {}

        public bool Parse(ParseState state, out object output)
        {
            output = null;
            return state.IsComplete;
        }
        #endregion
    }
}
