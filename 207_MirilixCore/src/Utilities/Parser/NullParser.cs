/*
 * Always succeeds without consuming input and outputs null. OptionalParser lists it after the
 * wrapped parser as the empty alternative.
 */
using System;

namespace Mirilix.Core.Utilities.Parser
{
    public class NullParser : Parser
    {
        #region IParser Members

        public bool CanContinue
        {
            get { return false; }
        }

        public NullParser()
        {}

        public bool Parse(ParseState toks, out Object result)
        {
            result = null;
            return true;
        }

        #endregion
    }
}
