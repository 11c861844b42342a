/*
 * A leaf of the rich-text tree that holds a run of RTChar items and has no styles of its own.
 * Every formatting property reads from the parent element, and every setter writes to the parent.
 * Edits keep the first character typed BeginSection and the rest Normal. The split methods cut the
 * run at a character. They insert new SpanElement siblings through the parent's InsertBefore and
 * InsertAfter, and they move trailing characters into new TextElements placed after the span.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;

using Mirilix.Core.Graphics;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.Fonts.Type1.Standard14;
using Mirilix.Types.Core.Enums;


namespace DradeZa.Fonts.RichText.Elements
{
    /// <summary>
    /// Shows the character count and the text in the debugger.
    /// </summary>
    [DebuggerDisplay("TextElement[{m_oText.Count}]: {this.ToString()}")]
    public class TextElement : AElement , IEnumerable<RTChar>
    {
        /// <summary>
        /// Characters in order. The methods here keep index 0 as BeginSection and every later entry
        /// as Normal.
        /// </summary>
        private List<RTChar> m_oText;

        /// <summary>
        /// The base receives no XML element. The characters come from the string instead.
        /// </summary>
        internal TextElement(PDFRichText pRichText, AElement pParent, string pText) : base(pRichText, pParent, null)
        {
            Parse(pText);
        }

        /// <summary>
        /// Starts with an empty list. The string constructor creates its list inside Parse instead.
        /// </summary>
        internal TextElement(PDFRichText pRichTExt, AElement pParent) : base(pRichTExt, pParent)
        {
            m_oText = new List<RTChar>();
        }

        /// <summary>
        /// Setting any delegated property changes the parent, so every sibling text element under
        /// that parent sees the change too.
        /// </summary>
        public override float FontSize
        {
            get { return m_oParent.FontSize; }
        }

        public override AFontItem FontItem
        {
            get { return m_oParent.FontItem; }
        }

        public override void SetFontItem(AFontItem pFontItem)
        {
            m_oParent.SetFontItem(pFontItem);
        }

        public override void SetFontItem(AFontItem pFontItem, bool pUseStoredFontItems)
        {
            m_oParent.SetFontItem(pFontItem, pUseStoredFontItems);
        }

        /// <summary>
        /// Each character swaps its own font reference through the given map. pUsedFonts is not
        /// touched here.
        /// </summary>
        internal override void CascadeFontEmbedUpdate(Dictionary<AFontItem, AFontItem> pFontHash , List<AFontItem> pUsedFonts)
        {
            foreach (var pChar in m_oText)
                pChar.CascadeFontEmbedUpdate(pFontHash);
        }

        public override BBColor Color
        {
            get { return m_oParent.Color; }
            set { m_oParent.Color = value; }
        }

        public override bool Underline
        {
            get { return m_oParent.Underline; }
            set { m_oParent.Underline = value; }
        }

        public override bool LineThrough
        {
            get { return m_oParent.LineThrough; }
            set { m_oParent.LineThrough = value; }
        }

        public override float TextRise
        {
            get { return m_oParent.TextRise; }
        }

        public override bool Subscript
        {
            get { return m_oParent.Subscript; }
            set { m_oParent.Subscript = value; }
        }

        public override bool Superscript
        {
            get { return m_oParent.Superscript; }
            set { m_oParent.Superscript = value; }
        }

        public override HorizontalAlignmentEnum Justification
        {
            get { return m_oParent.Justification; }
            set { m_oParent.Justification = value; }
        }

        public override VerticalAlignmentEnum VJustification
        {
            get { return m_oParent.VJustification; }
            set { m_oParent.VJustification = value; }
        }

        public override float Margin
        {
            get { return m_oParent.Margin; }
            set { m_oParent.Margin = value; }
        }

        public override bool MarginSet
        {
            get
            {
                return m_oParent.MarginSet;
            }
        }

        public override float MarginLeft
        {
            get { return m_oParent.MarginLeft; }
            set { m_oParent.MarginLeft = value; }
        }

        public override float MarginRight
        {
            get { return m_oParent.MarginRight; }
            set { m_oParent.MarginRight = value; }
        }

        public override float MarginTop
        {
            get { return m_oParent.MarginTop; }
            set { m_oParent.MarginTop = value; }
        }

        public override float MarginBottom
        {
            get { return m_oParent.MarginBottom; }
            set { m_oParent.MarginBottom = value; }
        }

        public override float TextIndent
        {
            get { return m_oParent.TextIndent; }
            set { m_oParent.TextIndent = value; }
        }

        public override float TabIndent
        {
            get { return m_oParent.TabIndent; }
        }

        public override float LineHeight
        {
            get { return m_oParent.LineHeight; }
            set { m_oParent.LineHeight = value; }
        }

        internal override float LineHeightAbsolute
        {
            get { return m_oParent.LineHeightAbsolute; }
        }

        public override Standard14.FontStyleEnu FontStyle
        {
            get { return m_oParent.FontStyle; }
            set { m_oParent.FontStyle = value; }
        }

        public override string FontFamily
        {
            get { return m_oParent.FontFamily; }
        }

        public override bool ForceBold
        {
            get
            {
                return m_oParent.ForceBold;
            }
        }

        public override bool ForceItalic
        {
            get
            {
                return m_oParent.ForceItalic;
            }
        }

        public int Count
        {
            get { return m_oText.Count; }
        }

        public RTChar this[int pIndex]
        {
            get
            {
                return m_oText[pIndex];
            }
        }

        public bool Contains(RTChar pChar)
        {
            return m_oText.Contains(pChar);
        }

        /// <summary>
        /// Builds a fresh list with only the first character marked BeginSection. For example, "ab"
        /// gives a as BeginSection and b as Normal, and an empty string gives an empty list.
        /// </summary>
        private void Parse(string pText)
        {
            m_oText = new List<RTChar>();
            var len = pText.Length;
            for (int i = 0; i < len; i++)
            {
                var c = pText[i];
                // non breaking space is replaced by regular space
                if (c == 160)
                    c = ' ';
                var type = RTChar.CharTypeEnu.Normal;
                if (i == 0)
                    type = RTChar.CharTypeEnu.BeginSection;
                m_oText.Add(new RTChar(this, c, type));
            }
        }

        /// <summary>
        /// Left empty because a text element's content comes from a string, not from XML.
        /// </summary>
        protected override void Parse(XElement pElement)
        {
        }

        /// <summary>
        /// If the first of several characters is removed, the second is promoted to BeginSection
        /// beforehand so the run keeps its section start. A character that is not in the list is
        /// ignored. Removing the only character leaves the list empty.
        /// </summary>
        internal void Delete(RTChar pTarget)
        {
            var count = m_oText.Count;
            var index = m_oText.IndexOf(pTarget);
            if (index < 0)
                return;
            
            if (index == 0 && count > 1)
                m_oText[1].CharType = RTChar.CharTypeEnu.BeginSection;
            m_oText.RemoveAt(index);
        }

        internal RTChar Insert(RTChar pTarget, char pChar)
        {
            return Insert(pTarget, pChar, null);
        }

        /// <summary>
        /// Inserts the new character before pTarget and returns null when pTarget is not in this
        /// run. When pTarget was first, the new character takes over BeginSection and pTarget
        /// becomes Normal.
        /// </summary>
        internal RTChar Insert(RTChar pTarget, char pChar, AFontItem pLastNonSymbolicFont)
        {
            var index = m_oText.IndexOf(pTarget);

            if (index < 0)
                return null;

            var type = RTChar.CharTypeEnu.Normal;
            if (index == 0)
            {
                type = RTChar.CharTypeEnu.BeginSection; 
                pTarget.CharType = RTChar.CharTypeEnu.Normal;
            }
            var newItem = new RTChar(this, pChar, type);
            m_oText.Insert(index, newItem);

            return newItem;
        }

        public RTChar Add(char pChar)
        {
            return Add(pChar, null);
        }

        /// <summary>
        /// Appends the character, marking it BeginSection only when the list was empty.
        /// </summary>
        public RTChar Add(char pChar, AFontItem pLastNonSymbolicFont)
        {
            var count = m_oText.Count;
            var type = RTChar.CharTypeEnu.Normal;
            if (count == 0)
                type = RTChar.CharTypeEnu.BeginSection;

            var item = new RTChar(this, pChar, type);
            m_oText.Add(item);

            return item;
        }

        /// <summary>
        /// Re-parents an existing character and resets its type for its new position. It does not
        /// remove the character from its old run, so the split methods remove the moved range from
        /// the source list afterwards.
        /// </summary>
        public void Add(RTChar pChar)
        {
            var type = RTChar.CharTypeEnu.Normal;
            if (m_oText.Count == 0)
                type = RTChar.CharTypeEnu.BeginSection;

            pChar.Parent = this;
            pChar.CharType = type;
            m_oText.Add(pChar);
        }

        /// <summary>
        /// Leaves one BeginSection space rather than an empty list, so the run still has a first
        /// character.
        /// </summary>
        public override void Clear()
        {
            m_oText.Clear();
            var item = new RTChar(this, ' ', RTChar.CharTypeEnu.BeginSection);
            m_oText.Add(item);
        }

        /// <summary>
        /// pChar only has to belong to this run. The new span always goes right after this whole
        /// element, wherever pChar sits.
        /// </summary>
        public SpanElement InsertSpanAfter(RTChar pChar)
        {
            var index = m_oText.IndexOf(pChar);

            if (index < 0)
                return null;

            var span = new SpanElement(m_oPDFRichText, m_oParent);
            span.AddTextElement();
            m_oParent.InsertAfter(this, span);

            return span;
        }

        /// <summary>
        /// Places a span just before pChar. At index 0 the span goes before this element. Otherwise
        /// this element keeps the characters before pChar, the span follows it, and a new text
        /// element takes the rest. For example, "hello" split at index 2 gives "he", the span, then
        /// "llo".
        /// </summary>
        public SpanElement InsertSpanBefore(RTChar pChar)
        {
            var index = m_oText.IndexOf(pChar);

            if (index < 0)
                return null;

            var span = new SpanElement(m_oPDFRichText, m_oParent);
            span.AddTextElement();
            if (index == 0)
                m_oParent.InsertBefore(this, span);
            else
            {
                m_oParent.InsertAfter(this, span);
                
                var count = m_oText.Count;

                if (index < count)
                {
                    var text = new TextElement(m_oPDFRichText, m_oParent);

                    for (var i = index; i < count; i++)
                    {
                        var item = m_oText[i];
                        text.Add(item);
                    }

                    m_oParent.InsertAfter(span, text);
                }

                // The moved characters are removed only after the new element has taken them,
                // because Add does not detach them from this list.
                m_oText.RemoveRange(index, count - index);

                if (m_oText.Count > 0)
                    m_oText[0].CharType = RTChar.CharTypeEnu.BeginSection;
            }

            return span;
        }

        /// <summary>
        /// Works like InsertSpanBefore and returns the new span. After a split this element still
        /// starts at index 0, so its BeginSection mark is unchanged.
        /// </summary>
        public AElement SplitSpan(RTChar pPosition)
        {
            var index = m_oText.IndexOf(pPosition);

            if (index < 0)
                return null;

            SpanElement span;

            if (index == 0) // before our text element
            {
                span = new SpanElement(m_oPDFRichText, m_oParent);
                span.AddTextElement();
                m_oParent.InsertBefore(this, span);

                return span;
            }

            // after our text element
            span = new SpanElement(m_oPDFRichText, m_oParent);
            span.AddTextElement();
            m_oParent.InsertAfter(this, span);
                
            var count = m_oText.Count;

            if (index < count)
            {
                var text = new TextElement(m_oPDFRichText, m_oParent);

                for (var i = index; i < count; i++)
                {
                    var item = m_oText[i];
                    text.Add(item);
                }

                m_oParent.InsertAfter(span, text);
                m_oText.RemoveRange(index, count - index);
            }

            return span;

        }

        /// <summary>
        /// Moves the characters from pFirstChar through pLastChar into a new span placed after this
        /// element, and returns that span. Characters after pLastChar go to a new text element
        /// placed after the span. Returns null if either character is not in this run.
        /// </summary>
        public AElement SplitSpan(RTChar pFirstChar, RTChar pLastChar)
        {
            var firstIndex = m_oText.IndexOf(pFirstChar);
            var lastIndex = m_oText.IndexOf(pLastChar);

            if ((firstIndex < 0) || (lastIndex < 0))
                return null;

            SpanElement centerSpan = null;
            TextElement centerText = null;

            // When the range is the whole run and the parent has other children, this element is
            // wrapped in a new span that takes its place. m_oParent is reassigned, so the
            // delegated properties then read from the new span. If this is the parent's only
            // child, the parent itself is returned.
            if ((firstIndex == 0) && (lastIndex == m_oText.Count - 1))
            {
                // all chars should go to new span
                if (m_oParent.Children.Count > 1)
                {
                    centerSpan = new SpanElement(m_oPDFRichText, m_oParent);
                    m_oParent.InsertAfter(this, centerSpan);

                    m_oParent.Children.Remove(this);
                    m_oParent = centerSpan;
                    m_oParent.Add(this);
                }

                return m_oParent;
            }

            centerSpan = new SpanElement(m_oPDFRichText, m_oParent);
            centerText = centerSpan.AddTextElement();
            for (var i = firstIndex; i <= lastIndex; i++)
            {
                var item = m_oText[i];
                centerText.Add(item);
            }
            m_oParent.InsertAfter(this, centerSpan);
            var count = m_oText.Count;
            if (lastIndex < count - 1)
            {
                var rightText = new TextElement(m_oPDFRichText, m_oParent);

                for (var i = lastIndex + 1; i < count; i++)
                {
                    var item = m_oText[i];
                    rightText.Add(item);
                }

                m_oParent.InsertAfter(centerSpan, rightText);
            }
            // Removes both the center and the right part. For example, "abcdef" with c and d
            // selected leaves "ab", then the span "cd", then "ef". A range starting at index 0
            // leaves this element with no characters.
            m_oText.RemoveRange(firstIndex, count - firstIndex);
            if (m_oText.Count > 0)
                m_oText[0].CharType = RTChar.CharTypeEnu.BeginSection;

            return centerSpan;
        }

        /// <summary>
        /// Characters whose raw value is zero are left out of the text.
        /// </summary>
        private string ConvertRTCharToString()
        {
            var builder = new StringBuilder();

            foreach (var pChar in m_oText)
            {
                if (pChar.CharRaw > 0)
                    builder.Append(pChar.CharRaw);
            }
            return builder.ToString();
        }

        public override string ToString()
        {
            return ConvertRTCharToString();
        }

        protected override void ParseStyles(XElement pNode)
        {
        }

        /// <summary>
        /// Adds each non-zero raw character to the set. The family, style and weight arguments do
        /// not filter anything here.
        /// </summary>
        internal override void BuildUsedCharactersByFont(HashSet<char> pCharSet, string pFamily, string pStyle, string pWeight)
        {
            foreach (var pChar in m_oText)
            {
                if ((pChar.CharRaw > 0) && (!pCharSet.Contains(pChar.CharRaw)))
                    pCharSet.Add(pChar.CharRaw);
            }
        }

        internal override void GetFlatText(StringBuilder pStringBuilder)
        {
            pStringBuilder.Append(ConvertRTCharToString());
        }

        internal override void BuildText(List<RTChar> pText)
        {
            foreach (var item in m_oText)
                pText.Add(item);
        }

        internal override void SaveXML(XmlWriter pWriter)
        {
            var text = ConvertRTCharToString();

            var sb = new StringBuilder(text.Length);

            var richTExt = RichText.SupportRichText;

            foreach (var ch in text)
            {
                if (richTExt && ch == '\r')
                    continue;

                if (XmlConvert.IsXmlChar(ch))
                    sb.Append(ch);
            }

            if (sb.Length > 0)
                pWriter.WriteString(sb.ToString());
        }

        /// <summary>
        /// A run holding only "\r" is not empty but has no text, so the bold, italic and span
        /// writers skip it.
        /// </summary>
        internal override bool IsEmpty
        {
            get { return !m_oText.Any(); }
        }

        internal override bool HasText
        {
            get
            {
                return m_oText.Any(c => c.Char != '\r');
            }
        }

        /// <summary>
        /// The index-based loop re-reads Count on each step, so changing the list during
        /// enumeration does not throw as List's own enumerator would.
        /// </summary>
        public IEnumerator<RTChar> GetEnumerator()
        {
            for (var i = 0; i < m_oText.Count; i++)
                yield return m_oText[i];

        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            for (var i = 0; i < m_oText.Count; i++)
                yield return m_oText[i];
        }

        internal char GetLastChar()
        {
            // Returns '\0' for an empty run instead of throwing.
            return Count == 0 ? '\0' : m_oText[Count - 1].Char;
        }

        /// <summary>
        /// Null when the run is empty, as LastRTChar is too.
        /// </summary>
        public override RTChar FirstRTChar
        {
            get
            {
                if (m_oText.Count == 0)
                    return null;

                return m_oText[0];
            }
        }
        public override RTChar LastRTChar
        {
            get
            {
                if (m_oText.Count == 0)
                    return null;

                return m_oText.Last();
            }
        }


    }
}
