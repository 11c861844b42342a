/*
 * Parses an XML-like markup string into an RDFDocument tree by recursive descent over tokens from
 * RDFTokenizer. The reader keeps one token of lookahead: each check inspects m_oLookahead and each
 * consume returns it while pulling the next token, so the constructor primes it before ParseDom
 * runs. ParseDom reads any leading <?...?> headers, then one main element through ParseRDFNode,
 * which recurses for nested elements, then any trailing <?...?> footers. Unexpected tokens and
 * mismatched closing tags raise RDFParserException.
 */
using System;
using System.Linq;
using Mirilix.Core.Utilities.Properties;

namespace Mirilix.Core.Utilities.RDF
{
    /// <summary>
    /// Read RDF xml format.
    /// </summary>
    public class RDFReader
    {
        //==================================================================
        // pre-condition:  
        // post-condition: assigns tokenizer its input string and gets
        //      the first token to be processed in the input string

        private RDFTokenizer m_oTokenizer;
        /// <summary>
        /// Token that the next check or consume looks at; it stays one token ahead of everything
        /// already consumed.
        /// </summary>
        private RDFTokenizer.RDFToken m_oLookahead;

        /// <summary>
        /// Reads in a RDF file and constructs a tokenizer with the file.
        /// </summary>
        /// <param name="data">RDF xml string content</param>
        public RDFReader(string data)
        {
            m_oTokenizer = new RDFTokenizer(data);
            // Primes the lookahead with the first token; the value returned here is the default
            // token held before, so it is discarded.
            GetNextToken();
        }

        //==================================================================
        // pre-condition: stores the next token from the tokenizer
        // post-condition: returns the stored token

        private RDFTokenizer.RDFToken GetNextToken()
        {
            // Hands back the old lookahead and advances, so callers receive the token they just
            // consumed; at end of input the tokenizer keeps producing eof, so advancing past the
            // end yields eof again.
            RDFTokenizer.RDFToken temp = m_oLookahead;
            m_oLookahead = m_oTokenizer.GetNextToken();

            return temp;
        }

        /// <summary>
        /// Skips at most one whitespace token, and only when the lookahead is not already the
        /// wanted type, so ParseCheck(whiteSpace) never skips. One token is enough because the
        /// tokenizer folds a whole whitespace run into a single token. The skip happens even when
        /// the check then fails.
        /// </summary>
        private bool ParseCheck(RDFTokenType type)
        {
            if (m_oLookahead.type != type && m_oLookahead.type == RDFTokenType.whiteSpace)
                GetNextToken();

            return m_oLookahead.type == type;
        }

        /// <summary>
        /// Same test without the whitespace skip, used where whitespace has to stay part of element
        /// text.
        /// </summary>
        private bool ParseCheckNoWSCheck(RDFTokenType type)
        {
            return m_oLookahead.type == type;
        }

        /// <summary>
        /// Consumes and returns the lookahead if it matches after the optional whitespace skip;
        /// otherwise throws with the expected and found types.
        /// </summary>
        private RDFTokenizer.RDFToken ParseExpect(RDFTokenType type)
        {
            if (!this.ParseCheck(type))
                throw new RDFParserException(type, m_oLookahead);

            return GetNextToken();
        }

        /// <summary>
        /// Discards tokens until one of the wanted type appears, then consumes and returns it.
        /// </summary>
        private RDFTokenizer.RDFToken ParseUntilExpect(RDFTokenType type)
        {
            while (!this.ParseCheck(type))
            {
                GetNextToken();
            }

            if (!this.ParseCheck(type))
                throw new RDFParserException(type, m_oLookahead);

            return GetNextToken();
        }

        //==================================================================
        // parse the rdf file into an RDF Document tree

        /// <summary>
        /// Parse RDF xml string into its XML structure.
        /// </summary>
        /// <returns>RDF document</returns>
        public RDFDocument ParseDom()
        {
            // The document keeps the full source string the tokenizer works on.
            RDFDocument node = new RDFDocument(m_oTokenizer.Data);

            // Each leading <? ... ?> construct becomes a header; the loop stops at the first
            // token, after one optional whitespace token, that is not "<?".
            while (this.ParseCheck(RDFTokenType.lessThanQuestion))
                node.AddRDFHeader(ParseProperty(node));

            // Exactly one main element is parsed; after it only "<?" constructs are read as
            // footers and anything else is left unread.
            node.RDFMain = ParseRDFNode(node);

            while (this.ParseCheck(RDFTokenType.lessThanQuestion))
                node.AddRDFFooter(ParseProperty(node));

            return node;
        }

        /// <summary>
        /// Parses "&lt;?name attr=value ..." into a node whose parent is the document. Each
        /// attribute needs '=' and a double-quoted, single-quoted or bare id value. Only a closing
        /// "?&gt;" sets QMark, which makes ToString write the node back as &lt;?...?&gt;; a plain
        /// '&gt;' is consumed without it, and if neither follows the node is returned with that
        /// token unread.
        /// </summary>
        private RDFNode ParseProperty(RDFNode parent)
        {
            // With the document as parent the node gets depth 0, since the document reports -1,
            // and ToString indents by depth; this constructor does not add the node to the
            // parent's children, so AddRDFHeader or AddRDFFooter does the linking.
            RDFNode node = new RDFNode(parent);

            this.ParseExpect(RDFTokenType.lessThanQuestion);
            node.SetName(this.ParseExpect(RDFTokenType.id));

            while (this.ParseCheck(RDFTokenType.id))
            {
                RDFTokenizer.RDFToken attribute = this.ParseExpect(RDFTokenType.id);
                this.ParseExpect(RDFTokenType.equals);
                RDFTokenizer.RDFToken value;
                if (this.ParseCheck(RDFTokenType.quoteDouble))
                    value = this.ParseExpect(RDFTokenType.quoteDouble);
                else if (this.ParseCheck(RDFTokenType.quoteSingle))
                    value = this.ParseExpect(RDFTokenType.quoteSingle);
                else
                    value = this.ParseExpect(RDFTokenType.id);
                
                node.AddAttribute(attribute, value);
            }

            if (this.ParseCheck(RDFTokenType.greaterThan))
            {
                this.ParseExpect(RDFTokenType.greaterThan);
            }
            else if (this.ParseCheck(RDFTokenType.greaterThanQuestion))
            {
                this.ParseExpect(RDFTokenType.greaterThanQuestion);
                node.QMark = true;
            }

            return node;
        }

        private RDFNode ParseRDFNode(RDFNode parent)
        {
            // The node's depth is its parent's plus one, giving three spaces of indent per level
            // in ToString; the caller adds it to a Children list.
            RDFNode node = new RDFNode(parent);

            // Whitespace before the tag, such as between sibling elements, is dropped.
            while (this.ParseCheck(RDFTokenType.whiteSpace))
                GetNextToken();

            this.ParseExpect(RDFTokenType.lessThan);
            node.SetName(this.ParseExpect(RDFTokenType.id));

            while (this.ParseCheck(RDFTokenType.id))
            {
                RDFTokenizer.RDFToken attribute = this.ParseExpect(RDFTokenType.id);

                if (this.ParseCheck(RDFTokenType.equals))
                {
                    this.ParseExpect(RDFTokenType.equals);

                    RDFTokenizer.RDFToken value;
                    // The value is a quoted token, quotes included, or a bare id; AddAttribute
                    // strips one pair of matching quotes.
                    if (this.ParseCheck(RDFTokenType.quoteDouble))
                        value = this.ParseExpect(RDFTokenType.quoteDouble);
                    else if (this.ParseCheck(RDFTokenType.quoteSingle))
                        value = this.ParseExpect(RDFTokenType.quoteSingle);
                    else
                        value = this.ParseExpect(RDFTokenType.id);

                    node.AddAttribute(attribute, value);
                }
                else if (node.Attributes.Count == 0)
                {
                    // Bare words without '=' are joined to the tag name with a space while no
                    // attribute has been stored, so "<!DOCTYPE html>" gets the name "!DOCTYPE
                    // html"; a bare word after a stored attribute is dropped.
                    node.AppendNameWSpace(attribute);
                }
            }

            // After '>' the element may have text, nested elements or both, and then has to close
            // with a matching "</name>".
            if (this.ParseCheck(RDFTokenType.greaterThan))
            {
                this.ParseExpect(RDFTokenType.greaterThan);

                // These checks skip one whitespace token, so whitespace right after '>' is not
                // part of the text: for "<a>  hi there </a>" the text is "hi there ", keeping
                // inner and trailing whitespace.
                if (!this.ParseCheck(RDFTokenType.lessThan) &&
                    !this.ParseCheck(RDFTokenType.lessThanSlash) &&
                    !this.ParseCheck(RDFTokenType.eof))
                {
                    // Text is taken as a raw slice of the source from the first token to the last
                    // one before "<" or "</", so whitespace and markup characters inside it are kept
                    // verbatim.
                    int startIndex = m_oLookahead.StartIndex;
                    int endIndex = m_oLookahead.EndIndex;
                    GetNextToken();
                    while (!this.ParseCheckNoWSCheck(RDFTokenType.lessThanSlash) &&
                        !this.ParseCheckNoWSCheck(RDFTokenType.lessThan) &&
                        !this.ParseCheckNoWSCheck(RDFTokenType.eof))
                    {
                        endIndex = GetNextToken().EndIndex;
                    }

                    // SetText decodes entity references such as "&amp;" in the slice before
                    // storing it.
                    node.SetText(m_oTokenizer.Data.Substring(startIndex, endIndex - startIndex));
                }

                // Only '<'-started elements may follow the text here; any other token makes the
                // nested ParseRDFNode throw, and reaching eof makes the "</" expectation below
                // throw.
                while (!this.ParseCheck(RDFTokenType.lessThanSlash) &&
                    !this.ParseCheck(RDFTokenType.eof))
                {
                    node.Children.Add(ParseRDFNode(node));
                }

                this.ParseExpect(RDFTokenType.lessThanSlash);
                RDFTokenizer.RDFToken closingTag = this.ParseExpect(RDFTokenType.id);
                // The closing name is rebuilt from space-separated ids so it can match names
                // joined by AppendNameWSpace.
                string sClosingTabConcat = closingTag.ToString();
                while (!this.ParseCheck(RDFTokenType.greaterThan) &&
                    !this.ParseCheck(RDFTokenType.eof))
                {
                    RDFTokenizer.RDFToken part = this.ParseExpect(RDFTokenType.id);
                    sClosingTabConcat = sClosingTabConcat + " " + part.ToString();
                }

                // The comparison is case-sensitive, unlike the case-insensitive path lookups on
                // RDFNode.
                if (node.Name != sClosingTabConcat)
                    throw new RDFParserException(String.Format(Resources.ErrStrMissMatchedTagsFound, closingTag.ToString(), node.Name));

                this.ParseExpect(RDFTokenType.greaterThan);
            }
            else
            {
                // Without '>' the tag has to end in "/>", giving an element with no text or
                // children; any other token throws.
                this.ParseExpect(RDFTokenType.greaterThanSlash);
            }

            return node;
        }
    }

    //==================================================================
    //==================================================================

    internal class RDFParserException : Exception
    {
        public RDFParserException(string msg) : base(msg)
        {

        }

        /// <summary>
        /// The message comes from a resource format string filled with the expected type and the
        /// type of the token found.
        /// </summary>
        public RDFParserException(RDFTokenType type, RDFTokenizer.RDFToken token)
            : base(String.Format(Resources.ErrStrExpectedTypeFound, type.ToString(), token.type))
        {
        }
    }

}
