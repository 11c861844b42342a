/*
 * Tries a list of alternative parsers in order and returns the first one that succeeds. The shared
 * ParseState position is rewound after each failure, so every alternative starts from the same
 * place. The winning result is checked by ValidateOutput and, if a create function was given,
 * mapped through it.
 */
using System;
using System.Collections.Generic;

namespace Mirilix.Core.Utilities.Parser
{
    public class DisjunctionParser : Parser
    {
        protected List<Parser> m_listParsers;
        protected Func<object, object> m_funcCreate;

        public bool CanContinue { get; set; } = false;

        public DisjunctionParser() { }

        public DisjunctionParser(List<Parser> listParsers, Func<object, object> funcCreate = null)
        {
            m_listParsers = listParsers;
            m_funcCreate = funcCreate;
        }

        public virtual bool Parse(ParseState toks, out object output)
        {
            int oldPos = toks.Position;
            // Reset on each call, it ends true if any alternative tried so far reported
            // CanContinue, including ones that failed.
            CanContinue = false;

            foreach (Parser parser in m_listParsers) {
                object result;
                bool isOk = parser.Parse(toks, out result);

                if (parser.CanContinue) CanContinue = true;

                if (isOk) {
                    // Only the first successful alternative is validated; if it is rejected the
                    // whole parse fails without trying later alternatives.
                    if (!ValidateOutput(result))
                    {
                        //Result failed validation, fail this parser
                        toks.Position = oldPos;
                        output = null;
                        return false;
                    }

                    if (m_funcCreate == null)
                    {
                        output = result;
                    }else
                    {
                        output = m_funcCreate(result);
                    }
                    return true;
                }
                else {
                    toks.Position = oldPos;
                }
            }

            output = null;
            return false;
        }

        public virtual bool ValidateOutput(object output)
        {
            return true;
        }
    }
}
