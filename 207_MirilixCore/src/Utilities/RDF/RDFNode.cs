using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Mirilix.Core.Utilities.RDF
{
    /// <summary>
    /// RDFStorageNode represents a node within the RDF.
    /// </summary>
    public class RDFNode
    {
        /// <summary>
        /// Parent node of current node.
        /// </summary>
        protected RDFNode                       m_oParent;

        /// <summary>
        /// Specify question mark in RDF tag.
        /// </summary>
        protected bool                          m_bQMark;
        /// <summary>
        /// Name of current node.
        /// </summary>
        protected string                        m_sName;
        /// <summary>
        /// Text body of current node.
        /// </summary>
        protected string                        m_sText;
        /// <summary>
        /// Attributes of current node.
        /// </summary>
        protected Dictionary<string, string>    m_oAttributes;
        /// <summary>
        /// Child nodes.
        /// </summary>
        protected List<RDFNode>                 m_oChildren;

        /// <summary>
        /// Must pass in parent node so that when this node is created it gets linked automatically to the parent
        /// </summary>
        /// <param name="parent">Parent node of this node.</param>
        public RDFNode(RDFNode parent)
        {
            // Linking to the parent is left to the caller here, unlike the other public
            // constructor; ParseRDFNode adds the node to Children itself after it returns.
            m_oParent = parent;
            m_oChildren = new List<RDFNode>();
            m_oAttributes = new Dictionary<string, string>();
        }

        /// <summary>
        /// Protected constructor should only be used internally.
        /// </summary>
        protected RDFNode()
        {
            m_oChildren = new List<RDFNode>();
            m_oAttributes = new Dictionary<string, string>();
        }

        /// <summary>
        /// Initialize RDFNode.
        /// </summary>
        /// <param name="pParent">Parent node of this node.</param>
        /// <param name="pName">Name of this node.</param>
        /// <param name="pText">Text body of this node.</param>
        /// <param name="pAttributePairs">Attributes of this node. Note: Pair up strings to indicate key value pairs.</param>
        public RDFNode(RDFNode pParent, string pName, string pText, params string[] pAttributePairs)
            : this(pParent, false, pName, pText, pAttributePairs)
        {
        }

        /// <summary>
        /// Initialize RDFNode.
        /// </summary>
        /// <param name="pParent">Parent node of this node.</param>
        /// <param name="pQMark">Specify whether to include a question mark in the RDF tag</param>
        /// <param name="pNodeName">Name of this node.</param>
        /// <param name="pText">Text body of this node</param>
        /// <param name="pAttributePairs">Attributes of this node. Note: Pair up strings to indicate key value pairs.</param>
        public RDFNode(RDFNode pParent, bool pQMark, string pNodeName, string pText, params string[] pAttributePairs)
        {
            m_oParent = pParent;
            m_sName = pNodeName;
            m_sText = pText;
            m_bQMark = pQMark;
            m_oChildren = new List<RDFNode>();
            m_oAttributes = new Dictionary<string, string>();

            if (pAttributePairs != null)
            {
                // Pairs are read as key then value; an odd trailing key with no value is ignored.
                // A repeated key overwrites the earlier value rather than throwing.
                for (int i = 0; i + 1 < pAttributePairs.Length; i += 2)
                {
                    m_oAttributes[pAttributePairs[i]] = pAttributePairs[i + 1];
                }
            }

            // Self-registration in the parent's child list happens only through this constructor,
            // so building a node with a parent is enough to place it in the tree.
            if (m_oParent != null)
                m_oParent.m_oChildren.Add(this);
        }

        /// <summary>
        /// Returns the live dictionary, so callers can add or change attributes and the change
        /// shows up in ToString output.
        /// </summary>
        public Dictionary<string, string> Attributes
        {
            get
            {
                return m_oAttributes;
            }
        }

        /// <summary>
        /// Output XML format into string to use for children node.
        /// </summary>
        public override string ToString()
        {
            // Depth drives indentation at three spaces per level; under an RDFDocument the main
            // node has depth 0 because the document reports -1.
            int indent = GetDepth();
            StringBuilder sb = new StringBuilder();

            // Build XML string for current child node.
            sb.Append(' ', indent * 3);
            sb.Append('<');
            if (m_bQMark)
                sb.Append('?');

            sb.Append(m_sName);

            // Attribute values are written as stored, without Encode, so a value holding a double
            // quote produces broken output.
            foreach (string attr in m_oAttributes.Keys)
            {
                sb.Append(' ');
                sb.Append(attr);
                sb.Append("=\"");
                sb.Append(m_oAttributes[attr]);
                sb.Append('"');
            }
            // Question-mark nodes always close inline as "?>" and never write their text or
            // children.
            if (m_bQMark)
            {
                sb.Append("?>\n");
            }
            else if (m_sText != null)
            {
                sb.Append('>');
                sb.Append(Encode(m_sText));
                sb.Append("</");
                sb.Append(m_sName);
                sb.Append(">\n");
            }
            else if (m_oChildren.Count > 0)
            {
                sb.Append(">\n");
                foreach (var child in m_oChildren)
                {
                    sb.Append(child.ToString());
                }
                sb.Append(' ', indent * 3);
                sb.Append("</");
                sb.Append(m_sName);
                sb.Append(">\n");
            }
            else
            {
                // A node with no text and no children is written self-closing, e.g. "<a/>".
                sb.Append("/>\n");
            }

            // Pull XML from current child node.
            return sb.ToString();
        }

        /// <summary>
        /// Check the text for characters that require encoding, and encode 
        /// these if necessary. Otherwise if no encoding is required return 
        /// the same object.
        /// </summary>
        /// <param name="pText">The text to be tested and possibly encoded.</param>
        /// <returns>The encoded string or pText if encoding id not required.</returns>
        private string Encode(string pText)
        {
            bool bEncode = false;
            if (!String.IsNullOrEmpty(pText))
            {
                foreach (char c in pText)
                {
                    switch (c)
                    {
                        case '<':
                        case '>':
                        case '"':
                        case '&':
                            bEncode = true;
                            break;
                        default:
                            // Control characters below space and characters above 128 are also
                            // escaped, as hex numeric references.
                            bEncode |= (c < ' ' || c > 128);
                            break;
                    }
                }

                if (bEncode)
                {
                    StringBuilder sb = new StringBuilder();
                    for (int i = 0; i < pText.Length; i++)
                    {
                        char c = pText[i];
                        switch (c)
                        {
                            case '<':
                                sb.Append("&lt;");
                                break;
                            case '>':
                                sb.Append("&gt;");
                                break;
                            case '&':
                                sb.Append("&amp;");
                                break;
                            case '"':
                                sb.Append("&quot;");
                                break;
                            default:
                                if (char.IsHighSurrogate(c) && i + 1 < pText.Length && char.IsLowSurrogate(pText[i + 1]))
                                {
                                    sb.Append(String.Format("&#x{0:x};", char.ConvertToUtf32(c, pText[i + 1])));
                                    i++;
                                }
                                else if (c < ' ' || c > 128)
                                {
                                    sb.Append("&#x");
                                    // Lowercase hex without padding, e.g. a tab (9) becomes
                                    // "&#x9;" and 'é' (233) becomes "&#xe9;".
                                    sb.Append(String.Format("{0:x}", (int)c));
                                    sb.Append(';');
                                }
                                else
                                {
                                    sb.Append(c);
                                }
                                break;
                        }
                    }

                    return sb.ToString();
                }
            }

            // Returns this.Text, not pText; the two are the same only because ToString is the sole
            // caller and passes m_sText.
            return this.Text;
        }

        /// <summary>
        /// Check the text for characters that may need to be decoded, and
        /// decode them if found. Otherwise if no decoding is required
        /// returns the original string.
        /// </summary>
        /// <param name="pText">The text to check and possibly decode.</param>
        /// <returns>The decoded string.</returns>
        private string Decode(string pText)
        {
            // Text without an ampersand is returned untouched, which avoids allocating for the
            // common case.
            if (!String.IsNullOrEmpty(pText) && pText.IndexOf('&') > -1)
            {
                StringBuilder sb = new StringBuilder();
                StringBuilder sbEnc = new StringBuilder();
                bool bStart = false;
                foreach (char c in pText)
                {
                    switch (c)
                    {
                        case '&':
                            // A new '&' flushes whatever was buffered since the last entity start,
                            // so a stray '&' without a following ';' is kept with its trailing text.
                            if (bStart)
                                sb.Append('&');
                            sb.Append(sbEnc.ToString());
                            sbEnc.Length = 0;
                            bStart = true;
                            break;
                        case ';':
                            if (bStart)
                            {
                                string t = sbEnc.ToString();
                                switch (t)
                                {
                                    case "lt":
                                        sb.Append('<');
                                        break;
                                    case "gt":
                                        sb.Append('>');
                                        break;
                                    case "amp":
                                        sb.Append('&');
                                        break;
                                    case "quot":
                                        sb.Append('"');
                                        break;
                                    case "apos":
                                        sb.Append('\'');
                                        break;
                                    default:
                                        // Unrecognised named entities are dropped from the output
                                        // entirely.
                                        if (!String.IsNullOrEmpty(t) && t.Length > 1)
                                        {
                                            int val = 0;
                                            if (t.Length > 2 && (t.StartsWith("#x") || t.StartsWith("#X")))
                                            {
                                                string hex = t.Substring(2);
                                                // Convert.ToInt32 throws on hex that is not valid,
                                                // so a malformed reference aborts decoding.
                                                val = Convert.ToInt32(hex, 16);
                                            }
                                            else if (t[0] == '#')
                                                Int32.TryParse(t.Substring(1), out val);
                                            // A decoded value of zero is skipped rather than
                                            // appended as a NUL character.
                                            if (val > 0xFFFF)
                                                sb.Append(char.ConvertFromUtf32(val));
                                            else if (val > 0)
                                                sb.Append((char)val);
                                        }
                                        break;
                                }
                                bStart = false;
                            }
                            else
                            {
                                // A ';' outside an entity is plain text: it joins the buffered
                                // run, which is flushed immediately.
                                sbEnc.Append(c);
                                sb.Append(sbEnc.ToString());
                            }
                            sbEnc.Length = 0;
                            break;
                        default:
                            sbEnc.Append(c);
                            break;
                    }
                }

                // Flushes the text after the last entity; an unterminated reference such as "a&b"
                // keeps its '&'.
                if (bStart)
                    sb.Append('&');
                sb.Append(sbEnc.ToString());
                return sb.ToString();
            }

            return pText;
        }

        /// <summary>
        /// Figure out depth of current node.
        /// </summary>
        protected virtual int GetDepth()
        {
            // Recursion walks to the root, so depth costs one call per ancestor.
            if (m_oParent == null)
                return 0;

            return m_oParent.GetDepth() + 1;
        }

        /// <summary>
        /// Property for child node.
        /// </summary>
        public List<RDFNode> Children
        {
            get
            {
                return m_oChildren;
            }
        }

        /// <summary>
        /// Property to give back the name of this node.
        /// </summary>
        public string Name
        {
            get
            {
                return m_sName;
            }
        }

        /// <summary>
        /// Property gives back the body of this node.
        /// </summary>
        public string Text
        {
            get
            {
                return m_sText;
            }
        }

        /// <summary>
        /// Set Name of this node.
        /// </summary>
        /// <param name="token">Node name</param>
        internal void SetName(RDFTokenizer.RDFToken token)
        {
            m_sName = token.ToString();
        }

        /// <summary>
        /// Set Text of this node.
        /// </summary>
        /// <param name="pText">Node text body</param>
        public void SetText(string pText)
        {
            // Text is stored decoded so that ToString can re-encode it; setting already-decoded
            // text with a literal '&' will be decoded a second time.
            m_sText = Decode(pText);
        }

        /// <summary>
        /// Add attribute into attribute hash.
        /// </summary>
        /// <param name="key">Attribute key</param>
        /// <param name="value">Attribute value</param>
        internal void AddAttribute(RDFTokenizer.RDFToken key, RDFTokenizer.RDFToken value)
        {
            string valueStr = value.ToString();
            // Only matching surrounding quotes are stripped, so "'abc\"" keeps both of its quote
            // characters.
            if (!String.IsNullOrEmpty(valueStr) && valueStr.Length >= 2)
            {
                if (valueStr[0] == '"' && valueStr[valueStr.Length - 1] == '"' ||
                    valueStr[0] == '\'' && valueStr[valueStr.Length - 1] == '\'')
                {
                    valueStr = valueStr.Substring(1, valueStr.Length - 2);
                }
            }

            m_oAttributes[key.ToString()] = valueStr;
        }

        /// <summary>
        /// Get list of child node.
        /// </summary>
        /// <param name="pPath">Slash-delimited path (i.e. RDF/Section/Content)</param>
        /// <returns>List of child node.</returns>
        public List<RDFNode> GetChildren(string pPath)
        {
            if (!String.IsNullOrEmpty(pPath))
            {
                string[] pathParts = pPath.Split('/');
                // Path segments are matched case-insensitively against this node's name first, so
                // paths must start with the name of the node they are called on.
                if (pathParts.Length > 1 && String.Compare(pathParts[0], m_sName, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    // Strip the path at this level and move down 1 level.
                    string nextPath = pPath.Substring(pathParts[0].Length + 1);
                    List<RDFNode> nextNodes = new List<RDFNode>();

                    foreach (var child in Children)
                    {
                        nextNodes.AddRange(child.GetChildren(nextPath));
                    }

                    return nextNodes;
                }
                else if (pathParts.Length == 1 && String.Compare(pathParts[0], this.Name, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    // We've reached the path, return the current children.
                    return Children;
                }
            }

            // No match or an empty path yields an empty list, never null.
            return new List<RDFNode>();
        }

        /// <summary>
        /// Get list of node.
        /// </summary>
        /// <param name="pPath">Slash-delimited path (i.e. RDF/Section/Content)</param>
        /// <returns>List of child node.</returns>
        public List<RDFNode> GetNodes(string pPath)
        {
            List<RDFNode> pathNodes = new List<RDFNode>();

            if (!String.IsNullOrEmpty(pPath))
            {
                string[] pathParts = pPath.Split('/');
                // All matching branches are searched, so nodes sharing a name at any level all
                // contribute to the result.
                if (pathParts.Length > 1 && String.Compare(pathParts[0], this.Name, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    // Strip the path at this level and move down 1 level.
                    string nextPath = pPath.Substring(pathParts[0].Length + 1);
                    foreach (var child in Children)
                    {
                        pathNodes.AddRange(child.GetNodes(nextPath));
                    }
                    return pathNodes;
                }
                else if (pathParts.Length == 1 && String.Compare(pathParts[0], this.Name, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    // We've reached the path, return the current node or nodes along this path.
                    pathNodes.Add(this);
                }
            }

            return pathNodes;
        }

        /// <summary>
        /// Get first node with requested path or RDFNode with text stored as an attribute.
        /// </summary>
        /// <param name="pPath">Slash-delimited path (i.e. RDF/Section/Content)</param>
        /// <returns>First node with with requested path or RDFNode with text stored as an attribute.</returns>
        public RDFNode GetFirstNodeOrAttrib(string pPath)
        {
            if (!String.IsNullOrEmpty(pPath))
            {
                string[] pathParts = pPath.Split('/');
                if (pathParts.Length > 1 && String.Compare(pathParts[0], this.Name, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    // Strip the path at this level and move down 1 level.
                    string nextPath = pPath.Substring(pathParts[0].Length + 1);
                    foreach (var child in Children)
                    {
                        RDFNode node = child.GetFirstNodeOrAttrib(nextPath);
                        if (node != null)
                            return node;
                    }

                    // No paths matched, try to retrieve path as attribute.
                    if (pathParts.Length == 2 && m_oAttributes.ContainsKey(pathParts[1]))
                    {
                        // The synthetic node is created with this as its parent but is not added
                        // to Children, so repeated lookups leave the tree unchanged.
                        RDFNode attrib = new RDFNode(this);
                        attrib.SetText(m_oAttributes[pathParts[1]]);
                        return attrib;
                    }
                }
                else if (pathParts.Length == 1 && String.Compare(pathParts[0], this.Name, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    // We've reached the path, return the current node.
                    return this;
                }
            }

            // Null, not an empty node, signals that neither a node nor an attribute matched.
            return null;
        }

        /// <summary>
        /// Property to check if this RDF node has a question mark tag.
        /// </summary>
        public bool QMark
        {
            get
            {
                return m_bQMark;
            }
            set
            {
                m_bQMark = value;
            }
        }

        /// <summary>
        /// Append the provided name with a trailing space. This is used for QMark RDF nodes where there
        /// are no attributes to parse, just sets of names i.e. <!DOCTYPE html>
        /// </summary>
        /// <param name="pAppendName"></param>
        internal void AppendNameWSpace(RDFTokenizer.RDFToken pAppendName)
        {
            // Joins bare words into the name, e.g. "<!DOCTYPE html>" gives the name "!DOCTYPE
            // html"; the closing-tag check in the reader compares against this joined name.
            m_sName += " " + pAppendName.ToString();
        }


    }
}
