/*
 * Splits a markup string into tokens for RDFReader, one per GetNextToken call, moving a single
 * position forward through the string. Tokens hold no text of their own: each records its type,
 * the source string and a half-open range, and ToString slices the source on demand. Scanning
 * tries quoted strings, whitespace runs and the punctuation forms <, <?, </, >, ?>, =, / and />,
 * and otherwise reads an id running up to the next delimiter. At the end of input it returns eof,
 * and keeps returning it on later calls.
 */
using System;

namespace Mirilix.Core.Utilities.RDF
{
    //==================================================================
    //==================================================================

    internal enum RDFTokenType
    {
        /// <summary>
        /// Zero, so a default-constructed token has this type; GetNextToken never assigns it.
        /// </summary>
        none,
        lessThan,               // <
        greaterThan,            // >
        lessThanQuestion,       // <?
        greaterThanQuestion,    // ?>
        lessThanSlash,          // </
        greaterThanSlash,       // />
        /// <summary>
        /// A whole double-quoted string, both quotes included.
        /// </summary>
        quoteDouble,            // "
        quoteSingle,            // '
        /// <summary>
        /// A run of whitespace characters returned as one token.
        /// </summary>
        whiteSpace,
        /// <summary>
        /// Any run of characters up to a delimiter: names, bare attribute values and words of
        /// element text.
        /// </summary>
        id,
        equals,
        eof,
        /// <summary>
        /// A '/' that is not followed by '&gt;'.
        /// </summary>
        slash,                  // /
    }

    //==================================================================
    //==================================================================

    internal class RDFTokenizer
    {
        /// <summary>
        /// Describes a slice of the source string rather than holding the text itself.
        /// </summary>
        internal struct RDFToken
        {
            public RDFTokenType type;
            public string SourceString;
            public int StartIndex;
            public int EndIndex;

            /// <summary>
            /// Count of characters in the half-open range, e.g. StartIndex 4 and EndIndex 9 give
            /// Length 5.
            /// </summary>
            public int Length
            {
                get
                {
                    return EndIndex - StartIndex;
                }
            }

            /// <summary>
            /// Substring on a null SourceString throws, as it would for a default-constructed
            /// token.
            /// </summary>
            public override string ToString()
            {
                return SourceString.Substring(StartIndex, Length);
            }
        }

        //==================================================================
        //==================================================================

        private string m_sData;
        /// <summary>
        /// Index of the next unread character; across calls it only moves forward, because an
        /// unterminated quote resets it just to the start of the token being scanned.
        /// </summary>
        private int m_iCurrPosition;

        /// <summary>
        /// Private, so a tokenizer can only be made from an input string.
        /// </summary>
        private RDFTokenizer()
        {
        }

        /// <summary>
        /// The input is kept as given; a null string is accepted here, but the first GetNextToken
        /// then throws when it reads the length.
        /// </summary>
        internal RDFTokenizer(string input)
        {
            this.m_sData = input;
            this.m_iCurrPosition = 0;
        }

        //==================================================================
        // pre-condition:  consumes input 
        //    when needed returns tokens
        // 
        // post-condition: tokens are types as described by the enum RDFTokenTypes.

        internal RDFToken GetNextToken()
        {
            RDFToken lookahead;

            lookahead = new RDFToken();

            // Every token starts at the current position; the branch that recognises it fills in
            // EndIndex.
            lookahead.StartIndex = m_iCurrPosition;
            lookahead.SourceString = m_sData;

            // Base case, end of input.
            int end = this.m_sData.Length;
            // At the end of input no branch runs and the eof token below is returned.
            if (this.m_iCurrPosition != end)
            {
                // ------------------------------------------------------
                // Process quotes
                // ------------------------------------------------------
                if (this.m_sData[this.m_iCurrPosition] == '"')
                {
                    // Scans forward from the opening quote to the next '"'; there are no escapes,
                    // so the first matching quote ends the string.
                    int sentinel = 0;
                    do
                    {
                        sentinel = ++m_iCurrPosition;
                    } while (sentinel < end && this.m_sData[m_iCurrPosition] != '"');

                    // A closed string spans both quotes, e.g. "ab" at index 0 gives the range 0 to
                    // 4 and leaves the position at 4.
                    if (m_iCurrPosition < end && this.m_sData[m_iCurrPosition] == '"')
                    {
                        sentinel = ++m_iCurrPosition;
                        // Assign the ending index of the lookahead token.
                        lookahead.EndIndex = sentinel;
                        // Lookahead token is of type quote.
                        lookahead.type = RDFTokenType.quoteDouble;
                        return lookahead;
                    }
                    else
                    {
                        // Unterminated string: the position is restored, and since the later
                        // branches are else-ifs of this one, scanning falls through to the id
                        // block, which reads from the quote up to the next delimiter.
                        m_iCurrPosition = lookahead.StartIndex;
                    }
                }
                else if (this.m_sData[this.m_iCurrPosition] == '\'')
                {
                    // Same scan for single-quoted strings.
                    int sentinel = 0;
                    do
                    {
                        sentinel = ++m_iCurrPosition;
                    } while (sentinel < end && this.m_sData[m_iCurrPosition] != '\'');

                    if (m_iCurrPosition < end && this.m_sData[m_iCurrPosition] == '\'')
                    {
                        sentinel = ++m_iCurrPosition;
                        // Assign the ending index of the lookahead token.
                        lookahead.EndIndex = sentinel;
                        // Lookahead token is of type quote.
                        lookahead.type = RDFTokenType.quoteSingle;
                        return lookahead;
                    }
                    else
                    {
                        m_iCurrPosition = lookahead.StartIndex;
                    }
                }


                // ------------------------------------------------------
                // Process whitespace
                // ------------------------------------------------------
                else if (this.m_sData[this.m_iCurrPosition] == '\t' ||
                    this.m_sData[this.m_iCurrPosition] == '\n' ||
                    this.m_sData[this.m_iCurrPosition] == '\r' ||
                    this.m_sData[this.m_iCurrPosition] == ' ' ||
                    this.m_sData[this.m_iCurrPosition] == '\uFEFF')
                {
                    // The first character has to be one of the five listed, but the run continues
                    // while char.IsWhiteSpace holds, so " \t\r\n" becomes a single token.
                    int sentinel = 0;
                    do
                    {
                        sentinel = ++m_iCurrPosition;
                    } while (sentinel < end && char.IsWhiteSpace(this.m_sData[m_iCurrPosition]));

                    // Assign the ending index of the lookahead token.
                    lookahead.EndIndex = sentinel;
                    // Lookahead token is of type whitespace.
                    lookahead.type = RDFTokenType.whiteSpace;
                    return lookahead;
                }

                // ------------------------------------------------------
                // Assume RDF tag
                // ------------------------------------------------------
                else if (this.m_sData[this.m_iCurrPosition] == '<')
                {
                    // Looks at the next character to tell "<?" and "</" from a plain '<'; a '<'
                    // that is the last character is a plain lessThan.
                    if (m_iCurrPosition + 1 < end)
                    {
                        if (this.m_sData[this.m_iCurrPosition + 1] == '?')
                        {
                            // Both two-character forms move the position past the pair, so the
                            // name after them starts two characters on.
                            int sentinel = this.m_iCurrPosition + 2;
                            // Assign the ending index of the lookahead token.
                            lookahead.EndIndex = sentinel;
                            // Lookahead token is of type question mark.
                            lookahead.type = RDFTokenType.lessThanQuestion;
                            m_iCurrPosition = sentinel;
                            return lookahead;
                        }
                        else if (this.m_sData[this.m_iCurrPosition + 1] == '/')
                        {
                            int sentinel = this.m_iCurrPosition + 2;
                            // Assign the ending index of the lookahead token.
                            lookahead.EndIndex = sentinel;
                            // Lookahead token is of type less than slash.
                            lookahead.type = RDFTokenType.lessThanSlash;
                            m_iCurrPosition = sentinel;
                            return lookahead;
                        }
                        else
                        {
                            // Must be a simple less than.
                            int sentinel = ++m_iCurrPosition;
                            // Assign the ending index of the lookahead token.
                            lookahead.EndIndex = sentinel;
                            // Lookahead token is of type less than.
                            lookahead.type = RDFTokenType.lessThan;
                            m_iCurrPosition = sentinel;
                            return lookahead;
                        }
                    }
                    else
                    {
                        // Must be a simple less than.
                        int sentinel = ++m_iCurrPosition;
                        // Assign the ending index of the lookahead token.
                        lookahead.EndIndex = sentinel;
                        // Lookahead token is of type less than.
                        lookahead.type = RDFTokenType.lessThan;
                        m_iCurrPosition = sentinel;
                        return lookahead;
                    }
                }

                // ------------------------------------------------------
                // Assume RDF tag
                // ------------------------------------------------------
                else if (this.m_sData[this.m_iCurrPosition] == '>')
                {
                    // Must be a simple greater than.
                    lookahead.type = RDFTokenType.greaterThan;
                    // A '>' reached here is a one-character token; "?>" and "/>" are caught at
                    // their first character by the '?' and '/' branches.
                    lookahead.EndIndex = m_iCurrPosition + 1;
                    m_iCurrPosition++;
                    return lookahead;
                }

                // ------------------------------------------------------
                // Assume RDF tag
                // ------------------------------------------------------
                else if (this.m_sData[this.m_iCurrPosition] == '?')
                {
                    // '?' is a token only as part of "?>"; otherwise this branch returns nothing
                    // and the id block reads the '?' as the start of an id.
                    if (m_iCurrPosition + 1 < end)
                    {
                        if (this.m_sData[m_iCurrPosition + 1] == '>')
                        {
                            int sentinel = m_iCurrPosition + 2;
                            // Assign the ending index of the lookahead token.
                            lookahead.EndIndex = sentinel;
                            // Lookahead token is of type question mark GT
                            lookahead.type = RDFTokenType.greaterThanQuestion;
                            m_iCurrPosition = sentinel;
                            return lookahead;
                        }
                    }
                }

                // ------------------------------------------------------
                // Assume RDF tag
                // ------------------------------------------------------
                else if (this.m_sData[this.m_iCurrPosition] == '=')
                {
                    // Must be an equals.
                    lookahead.type = RDFTokenType.equals;
                    // '=' is always a one-character token separating an attribute name from its
                    // value.
                    lookahead.EndIndex = m_iCurrPosition + 1;
                    m_iCurrPosition++;
                    return lookahead;
                }

                // ------------------------------------------------------
                // Assume slash
                // ------------------------------------------------------
                else if (this.m_sData[this.m_iCurrPosition] == '/')
                {
                    // "/>" ends a self-closing element; a '/' on its own becomes slash.
                    if (m_iCurrPosition + 1 < end && this.m_sData[m_iCurrPosition + 1] == '>')
                    {
                        int sentinel = m_iCurrPosition + 2;
                        // Assign the ending index of the lookahead token.
                        lookahead.EndIndex = sentinel;
                        // Lookahead token is of type slash GT
                        lookahead.type = RDFTokenType.greaterThanSlash;
                        m_iCurrPosition = sentinel;
                        return lookahead;
                    }
                    else
                    {
                        int sentinel = m_iCurrPosition + 1;
                        // Assign the ending index of the lookahead token.
                        lookahead.EndIndex = sentinel;
                        // Lookahead token is of type slash.
                        lookahead.type = RDFTokenType.slash;
                        m_iCurrPosition = sentinel;
                        return lookahead;
                    }
                }

                // ------------------------------------------------------
                // Assume id
                // ------------------------------------------------------
                {
                    // Reached for any character no branch above returned for, including '?' not
                    // before '>' and an unterminated quote. It always takes at least one
                    // character, because every delimiter it stops at is handled by an earlier
                    // branch that returns. Quotes and '?' do not stop it, so "bar?>" yields the id
                    // "bar?" followed by '>'.
                    bool sentinel = true;
                    while (sentinel)
                    {
                        // Delimiters end the id without being consumed, so they start the next
                        // token.
                        switch (this.m_sData[this.m_iCurrPosition])
                        {
                            case '\t':
                            case '\n':
                            case '\r':
                            case '<':
                            case '=':
                            case '>':
                            case ' ':
                            case '/':
                                sentinel = false;
                                break;
                            default:
                                break;
                        }

                        if (sentinel)
                        {
                            ++m_iCurrPosition;

                            // Stops at the end of the string so the next switch never indexes past
                            // it.
                            if (m_iCurrPosition >= end)
                                sentinel = false;
                        }
                    }

                    // The range covers the characters from the start up to, but not including, the
                    // delimiter or the end.
                    lookahead.EndIndex = m_iCurrPosition;
                    lookahead.type = RDFTokenType.id;
                    return lookahead;
                }
            }

            // Assume end of input.
            lookahead.type = RDFTokenType.eof;
            // Start and end are both the string length, so the range is empty, and since the
            // position does not move every later call returns eof again.
            lookahead.EndIndex = m_iCurrPosition;
            return lookahead;
        }

        /// <summary>
        /// Gives the reader the untouched source, which it slices for element text and stores in
        /// the document.
        /// </summary>
        public string Data
        {
            get
            {
                return this.m_sData;
            }
        }
    }
}
