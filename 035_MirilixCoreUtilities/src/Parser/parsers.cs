/*
 * Builds parsers that consume a ParseState. The string parsers put a character predicate into a
 * CharParser, wrap it in a KleeneStarParser and join the collected outputs with string.Concat.
 * SequenceParser runs a list of parsers in order and collects each output. IdentifierParser is a
 * sequence of a letter parser and a letter-or-digit star parser, with both outputs joined into one
 * string. A sequence that fails puts the ParseState back where it started.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.Core.Utilities.Parser
{
    public class StringWhileParser : KleeneStarParser
    {
        public StringWhileParser(Func<char, bool> predicate)
            : base(new CharParser(predicate), objs => string.Concat(objs))
        {
        }
    }

    public class StringUntilStopCharParser : StringWhileParser
    {
        public StringUntilStopCharParser(params char[] chars)
            : base(CreateStopPredicate(chars))
        {
        }

        /// <summary>
        /// The predicate accepts any character that is not in the stop set, so the string parser
        /// reads up to the first stop character; duplicate stop characters collapse in the set.
        /// </summary>
        private static Func<char, bool> CreateStopPredicate(params char[] chars)
        {
            var stopSet = new HashSet<char>();

            foreach (var ch in chars)
            {
                stopSet.Add(ch);
            }
            return (ch) => !stopSet.Contains(ch);
        }
    }

    public class IdentifierParser : SequenceParser
    {
        public IdentifierParser()
            : base(new List<Parser> { new AlphabeticCharParser(), new KleeneStarParser(new AlphanumericCharParser(), (chars) => string.Concat(chars)) }, (chars) => string.Concat(chars))
        {
        }
    }

    public class AlphanumericCharParser : CharParser
    {
        public AlphanumericCharParser() : base(new Func<char, bool>(char.IsLetterOrDigit))
        {
        }
    }

    public class SequenceParser : Parser
    {
        protected List<Parser> m_listParsers;
        protected Func<List<object>, object> m_funcCreate;
        public bool CanContinue { get; set; }

        public SequenceParser()
        {
        }

        public SequenceParser(List<Parser> listParsers, Func<List<object>, object> funcCreate = null)
        {
            m_listParsers = listParsers;
            m_funcCreate = funcCreate;
        }

        public virtual bool Parse(ParseState toks, out object output)
        {
            var savePosn = toks.Position;
            var results = new List<object>();
            // CanContinue is reset on each call and set if any child reports CanContinue,
            // including the child whose failure ends the loop.
            CanContinue = false;

            foreach (var parser in m_listParsers)
            {
                object output1;

                var success = parser.Parse(toks, out output1);

                if (parser.CanContinue)
                    CanContinue = true;

                if (success)
                {
                    results.Add(output1);
                }
                else
                {
                    // Rewinding to the saved start undoes what the earlier children consumed, so a
                    // failed sequence leaves the state as it found it.
                    toks.Position = savePosn;

                    output = null;
                    return false;
                }
            }

            // Subclasses can reject a full match by overriding ValidateOutput; the rewind mirrors
            // the failure path above.
            if (!ValidateOutput(results))
            {
                toks.Position = savePosn;

                output = null;

                return false;
            }

            if (m_funcCreate != null)
                output = m_funcCreate(results);
            else
                output = results;

            return true;
        }

        public virtual bool ValidateOutput(List<object> results)
        {
            return true;
        }
    }
}
