using System;
using System.Collections.Generic;
using System.Text;

namespace Mirilix.IFC
{
    public class IFCEntity
    {
        #region properties
        /// <summary>
        /// Setting this does not re-tokenize; EntityTokens keeps the old tree until Tokenize runs
        /// again.
        /// </summary>
        public string EntityBuffer
        {
            get { return m_sEntityBuffer; }
            set { m_sEntityBuffer = value; }
        }
        /// <summary>
        /// Top-level tokens of the last Tokenize call: for a typical entity, the text before the
        /// first '(' followed by one list token that holds the arguments as its children.
        /// </summary>
        public List<IFCEntityToken> EntityTokens
        {
            get { return m_oEntityTokens; }
        }
        #endregion

        /// <summary>
        /// True between an opening and a closing single quote; while set, delimiters are copied
        /// into the token text instead of splitting it.
        /// </summary>
        protected bool m_bParsingString = false;
        protected bool m_bParsingComment = false;
        /// <summary>
        /// When true, a token whose trimmed text is exactly "*" is dropped at ',', ')' and ';', so
        /// it leaves no entry among the parent's children.
        /// </summary>
        protected bool m_bRemoveStarEntity = true;
        /// <summary>
        /// Non-whitespace characters appended since the last Reset, the delimiter included, so a
        /// value of 1 means only the delimiter was seen.
        /// </summary>
        protected int m_iCharacterCount = 0;
        protected string m_sEntityBuffer = string.Empty;
        protected List<IFCEntityToken> m_oEntityTokens = new List<IFCEntityToken>();
        /// <summary>
        /// Text collected for the pending token; the delimiter that ends it is appended too and cut
        /// off again when the token is built.
        /// </summary>
        protected StringBuilder m_sbTokenBuffer = new StringBuilder();

        #region methods
        public IFCEntity(string entityBuffer)
        {
            m_sEntityBuffer = entityBuffer;
            m_oEntityTokens = new List<IFCEntityToken>();
        }
        #endregion

        /// <summary>
        /// Clears the pending text and the string, comment and character-count state; the token
        /// tree and m_bRemoveStarEntity are left alone.
        /// </summary>
        protected void Reset()
        {
            m_sbTokenBuffer = new StringBuilder();
            m_bParsingString = false;
            m_bParsingComment = false;
            m_iCharacterCount = 0;
        }
        /// <summary>
        /// Returns true only for a non-empty buffer whose trimmed text is exactly "*"; null and
        /// empty give false.
        /// </summary>
        protected bool IsStar(string buffer)
        {
            if (String.IsNullOrEmpty(buffer))
            {
                return false;
            }
            if (buffer.Trim() == "*")
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Rebuilds EntityTokens from EntityBuffer; a null or empty buffer leaves an empty list.
        /// Trace for "#5=IFCZONE('a',$);": '(' emits "#5=IFCZONE" at top level and opens a list;
        /// ',' emits "'a'" as its child; ')' emits "$" as a second child and returns to top level;
        /// ';' has nothing pending and ends the scan.
        /// </summary>
        public void Tokenize()
        {
            // Current list token that new tokens are attached to; null means the top level.
            IFCEntityToken parent = null;
            m_oEntityTokens = new List<IFCEntityToken>();
            
            if (String.IsNullOrEmpty(m_sEntityBuffer))
            {
                return;
            }

            Reset();

            // Last delimiter handled; the '!' start value matters only in that it is not ')'.
            char prevChar = '!';
            int currChar = -1;
            int nextChar = -1;
            int index = 0;
            // Loop invariant: at the top of each pass currChar is the character at index, and -1
            // marks the end of the buffer.
            currChar = m_sEntityBuffer[index];
            int strLen = m_sEntityBuffer.Length;
            
            while (currChar >= 0)
            {
                char ch = (char)currChar;
                // index now points at the lookahead character, which is read into nextChar, or
                // nextChar is set to -1 past the end.
                index++;
                if (index < strLen)
                {
                    nextChar = m_sEntityBuffer[index];
                }
                else
                {
                    nextChar = -1;
                }
                char nextch = (char)nextChar;

                // Carriage returns are always dropped, but a line feed only when no text is
                // pending, so a line break inside a token keeps its line feed.
                if (ch == '\r' || (ch == '\n' && m_sbTokenBuffer.Length == 0))
                {
                    currChar = nextChar;
                    nextChar = -1;
                    continue;
                }
                if (ch == '/' && nextch == '*' && !m_bParsingComment && !m_bParsingString)
                {
                    m_bParsingComment = true;
                    index++;
                    if (index < strLen)
                    {
                        currChar = m_sEntityBuffer[index];
                    }
                    else
                    {
                        currChar = -1;
                    }
                    nextChar = -1;
                    continue;
                }
                else if (ch == '*' && nextch == '/' && m_bParsingComment)
                {
                    m_bParsingComment = false;
                    index++;
                    if (index < strLen)
                    {
                        currChar = m_sEntityBuffer[index];
                    }
                    else
                    {
                        currChar = -1;
                    }
                    nextChar = -1;
                    continue;
                }

                // Text inside a comment is no part of any token.
                if (m_bParsingComment)
                {
                    currChar = nextChar;
                    nextChar = -1;
                    continue;
                }
                // The character is kept even when it is a delimiter; the token texts below are cut
                // with Length - 1 to drop it again.
                m_sbTokenBuffer.Append(ch);
                if (ch != ' ' && ch != '\r' && ch != '\n' && ch != '\t')
                {
                    m_iCharacterCount++;
                }
                if (ch == '\'' && !m_bParsingComment)
                {
                    // The quote itself stays in the token text, so a string argument keeps its
                    // quotes, as in "'a'".
                    m_bParsingString = !m_bParsingString;
                    currChar = nextChar;
                    nextChar = -1;
                    continue;
                }
                else if (m_bParsingString || m_bParsingComment)
                {
                    // Inside a string no character ends a token.
                    currChar = nextChar;
                    nextChar = -1;
                    continue;
                }
                string tokenBuffer = string.Empty;
                IFCEntityToken token = null;
                switch (ch)
                {
                    case '(':
                        // More than one counted character means real text precedes the '('; for a
                        // bare "(" nothing is emitted and only the list is opened.
                        if (m_iCharacterCount > 1)
                        {
                            tokenBuffer = m_sbTokenBuffer.ToString(0, (m_sbTokenBuffer.Length - 1));
                            token = new IFCEntityToken(tokenBuffer);
                            token.Parent = parent;
                            if (parent == null)
                            {
                                EntityTokens.Add(token);
                            }
                            else
                            {
                                parent.Children.Add(token);
                            }
                        }
                        // Every '(' opens a list token with an empty buffer that becomes the
                        // parent, so nested parentheses give nested Children.
                        token = new IFCEntityTokenList("");
                        token.Parent = parent;
                        if (parent == null)
                        {
                            EntityTokens.Add(token);
                        }
                        else
                        {
                            parent.Children.Add(token);
                        }
                        parent = token;
                        Reset();
                        prevChar = ch;
                        break;
                    case ',':
                        if (prevChar == ')' && m_iCharacterCount <= 1)
                        {
                            // A comma follows a closing parathenses (without any characters appendded) so probably it is an old token and can be ignored.
                            // For example: ((#104=IFCPROPERTYSINGLEVALUE('5',$,IFC.LABEL('UA'),$)),(#108=IFCPROPERTYSINGLEVALUE('6',$,IFC.LABEL('Y 1'),$)));
                        }
                        else
                        {
                            // Outside the case above even an empty buffer becomes a token, so
                            // "(,x)" gives an empty first child, which IsOptional reports as
                            // optional.
                            tokenBuffer = m_sbTokenBuffer.ToString(0, (m_sbTokenBuffer.Length - 1));
                            if (!m_bRemoveStarEntity || (m_bRemoveStarEntity && !IsStar(tokenBuffer)))
                            {
                                token = new IFCEntityToken(tokenBuffer);
                                token.Parent = parent;
                                if (parent == null)
                                {
                                    EntityTokens.Add(token);
                                }
                                else
                                {
                                    parent.Children.Add(token);
                                }
                            }
                        }
                        Reset();
                        prevChar = ch;
                        break;
                    case ')':
                        // A ')' right after another ')' or a '(' has a count of 1 and emits
                        // nothing, but it still moves up one level.
                        if (m_iCharacterCount > 1)
                        {
                            tokenBuffer = m_sbTokenBuffer.ToString(0, (m_sbTokenBuffer.Length - 1));
                            if (!m_bRemoveStarEntity || (m_bRemoveStarEntity && !IsStar(tokenBuffer)))
                            {
                                token = new IFCEntityToken(tokenBuffer);
                                token.Parent = parent;
                                if (parent == null)
                                {
                                    EntityTokens.Add(token);
                                }
                                else
                                {
                                    parent.Children.Add(token);
                                }
                            }
                        }
                        // At top level parent stays null, so an unmatched ')' does not fail.
                        if (parent != null)
                        {
                            parent = parent.Parent;
                        }
                        Reset();
                        prevChar = ch;
                        break;
                    case ';':
                        if (m_iCharacterCount > 1)
                        {
                            // Text pending before ';' is emitted at the current level.
                            tokenBuffer = m_sbTokenBuffer.ToString(0, (m_sbTokenBuffer.Length - 1));
                            if (!m_bRemoveStarEntity || (m_bRemoveStarEntity && !IsStar(tokenBuffer)))
                            {

                                token = new IFCEntityToken(tokenBuffer);
                                token.Parent = parent;
                                if (parent == null)
                                {
                                    EntityTokens.Add(token);
                                }
                                else
                                {
                                    parent.Children.Add(token);
                                }
                            }
                        }
                        Reset();
                        prevChar = ch;
                        break;
                }
                // Only the first ';' outside a string or comment ends the scan; any later text in
                // the buffer is ignored.
                if (ch == ';')
                {
                    return;
                }

                currChar = nextChar;
                nextChar = -1;
            }
        }
    }
}
