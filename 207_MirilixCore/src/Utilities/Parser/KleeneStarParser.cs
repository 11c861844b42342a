/*
 * Applies one parser over and over until it fails, collecting each output in a list.
 * ValidateOutput may reject the list, and an optional builder may transform it.
 */
using System;
using System.Collections.Generic;

namespace Mirilix.Core.Utilities.Parser
{
    public class KleeneStarParser : Parser
    {
        private Parser m_parser;
        private Func<List<object>, object> m_funcCreate;

        public KleeneStarParser(Parser parser, Func<List<object>,object> funcCreate = null)
        {
            m_parser = parser;
            m_funcCreate = funcCreate;
        }

        #region IParser Members

        public bool CanContinue
        {
            get { return true; }
        }

        /// <summary>
        /// Zero matches give an empty list, which the default validation accepts, so the parser
        /// succeeds without consuming anything. The inner parser must consume input on each
        /// success, or the loop never ends.
        /// </summary>
        public virtual bool Parse(ParseState toks, out object output)
        {
            var position = toks.Position;

            List<object> list = new List<object>();
            object result = null;

            while (m_parser.Parse(toks, out result))
            {
                list.Add(result);
            }

            if (ValidateOutput(list))
            {
                output = m_funcCreate != null ? m_funcCreate.Invoke(list) : list;
                return true;
            }

            // A rejected result rewinds to the starting position.
            toks.Position = position;
            output = null;
            return false;
        }

        public virtual bool ValidateOutput(List<object> results)
        {
            return true;
        }

        #endregion
    }
}
