using System;
using System.Collections.Generic;

namespace Mirilix.Core.Utilities.Parser
{
    /*
     * SequenceParser - TryParser
     * Runs a sequence of parsers in sequence to obtain an output
    */

    public class SequenceParser : Parser
    {
        protected List<Parser> m_listParsers;
        protected Func<List<object>, object> m_funcCreate;

        public bool CanContinue { get; set; } = false;

        /// <summary>
        /// The parsers run in order; a subclass's constructor adds them here.
        /// </summary>
        public List<Parser> Elements => m_listParsers ?? (m_listParsers = new List<Parser>());

        /// <summary>
        /// Makes the output from the children's results; without it the output is the results list.
        /// </summary>
        public Func<List<object>, object> ReturnObjectCallback
        {
            get => m_funcCreate;
            set => m_funcCreate = value;
        }

        /* This empty constructor is meant for implementations of child classes
         * to make more customized constructors and pass their own values to
         * this SequenceParser level. Without the constructor, since child classes'
         * constructors MUST call this base constructor, SequenceParser would be
         * fixed to one form.
        */ 
        public SequenceParser() { }

        /// <summary>
        /// m_listParsers must be set before Parse; the empty constructor leaves it null for
        /// subclasses to fill.
        /// </summary>
        public SequenceParser(List<Parser> listParsers, Func<List<object>, object> funcCreate = null)
        {
            m_listParsers = listParsers;
            m_funcCreate = funcCreate;
        }

        /// <summary>
        /// All-or-nothing: if any child fails, or validation rejects the results, the position
        /// returns to where this call began, so the caller sees no consumed input. An empty list
        /// succeeds without consuming anything.
        /// </summary>
        public virtual bool Parse(ParseState toks, out object output) {
            int oldPos = toks.Position;
            List<object> results = new List<object>();

            // Reset on each call and set when any child reports it, including the child that
            // failed, so it can be true after a failed parse.
            CanContinue = false;

            foreach (Parser parser in m_listParsers)
            {
                object result;
                bool isOk = parser.Parse(toks, out result);

                if (parser.CanContinue) CanContinue = true;

                if (isOk)
                {
                    //The parser succeeded
                    results.Add(result);
                }
                else
                {
                    //The parser did not succeed, rewind to the old position
                    toks.Position = oldPos;
                    output = null;
                    return false;
                }
            }

            if (!ValidateOutput(results))
            {
                toks.Position = oldPos;
                output = null;
                return false;
            }

            if (m_funcCreate != null)
            {
                output = m_funcCreate(results);
            }
            else
            {
                // Without a create function the output is the raw results list, in child order.
                output = results;
            }
            return true;
        }

        /// <summary>
        /// Override to reject a complete sequence; rejection rewinds like a child failure.
        /// </summary>
        public virtual bool ValidateOutput(List<object> results)
        {
            return true;
        }
    }
}
