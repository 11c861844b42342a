using System;
using System.Collections.Generic;

namespace Mirilix.Core.Utilities.Parser
{
    /// <summary>
    /// Names what its parser reads; the callback, where given, picks the output from the parser's
    /// list of results (e.g. the text of a quoted string).
    /// </summary>
    public class NamedDataParser : Parser
    {
        private readonly Parser m_parser;
        private readonly Func<List<object>, object> m_funcCreate;

        public NamedDataParser(Parser parser, string name, Func<List<object>, object> funcCreate = null)
        {
            m_parser = parser;
            Name = name;
            m_funcCreate = funcCreate;
        }

        /// <summary>
        /// The name of the data read.
        /// </summary>
        public string Name { get; }

        public bool CanContinue => m_parser.CanContinue;

        public bool Parse(ParseState toks, out object output)
        {
            if (!m_parser.Parse(toks, out object result))
            {
                output = null;
                return false;
            }

            output = (m_funcCreate != null && result is List<object> results) ? m_funcCreate(results) : result;
            return true;
        }
    }
}
