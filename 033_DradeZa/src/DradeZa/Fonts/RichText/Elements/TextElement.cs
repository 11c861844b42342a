/*
 * Holds one run of characters in the rich-text tree as RTChar objects and takes every style and
 * font value from its parent element. Parse, Add, Remove and the split methods keep the first
 * character of a run marked BeginSection and the later ones Normal. When a character needs a
 * different font, or a range needs its own style, the run is cut and the pieces become new
 * SpanElement and TextElement siblings around this node, placed through the parent's InsertBefore
 * and InsertAfter. Saving, flat text and ToString all use the stored raw characters rather than
 * the masked display form.
 */
namespace DradeZa.Fonts.RichText.Elements
{
    using DradeZa.Annotations;
    using DradeZa.Fonts.Cache.FontItem;
    using DradeZa.Fonts.RichText;
    using DradeZa.Fonts.Type1.Standard14;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Text;
    using System.Xml;

    public class TextElement : AElement, IEnumerable<RTChar>, IEnumerable
    {
        /// <summary>
        /// Characters in display order; the methods here keep index 0 as the BeginSection character
        /// and all others Normal.
        /// </summary>
        private List<RTChar> _lstChars;

        /// <summary>
        /// Leaves the list unset; Parse is what creates it from the node's text.
        /// </summary>
        internal TextElement(PDFRichText pRichText, AElement pParent, XmlNode pNode) : base(pRichText, pParent, pNode)
        {
        }
        /// <summary>
        /// Starts an empty run, as the split methods do when they need a node to receive moved tail
        /// characters.
        /// </summary>
        internal TextElement(PDFRichText pRichTExt, AElement pParent) : base(pRichTExt, pParent)
        {
            this._lstChars = new List<RTChar>();
        }

        /// <summary>
        /// This and the other style members below only forward to m_oParent, so setting a style on
        /// a text node changes the enclosing element, not this run alone.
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
        /// A text node holds no font of its own, because FontItem comes from the parent, so there
        /// is nothing to swap here.
        /// </summary>
        internal override void CascadeFontEmbedUpdate(Dictionary<AFontItem, AFontItem> pFontHash, List<AFontItem> pUsedFonts)
        {
        }

        public override Color Color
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
        public override Annotation.JustificationEnu Justification
        {
            get { return m_oParent.Justification; }
            set { m_oParent.Justification = value; }
        }
        public override PDFRichText.VJustificationEnu VJustification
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
            get { return m_oParent.MarginSet; }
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
            get { return m_oParent.ForceBold; }
        }
        public override bool ForceItalic
        {
            get { return m_oParent.ForceItalic; }
        }

        public int Count
        {
            get { return _lstChars.Count; }
        }


        public RTChar this[int pIndex]
        {
            get { return _lstChars[pIndex]; }
        }

        public bool Contains(RTChar pChar)
        {
            return _lstChars.Contains(pChar);
        }

        /// <summary>
        /// Reads pNode.Value one character at a time, so "ab" becomes 'a' as BeginSection and 'b'
        /// as Normal; an empty value leaves an empty list.
        /// </summary>
        protected override void Parse(XmlNode pNode)
        {
            String strText = pNode.Value;
            this._lstChars = new List<RTChar>();
            for (int i = 0, j = strText.Length; i < j; i++)
            {
                char chrValue = strText[i];
                // Code 160 is the Unicode no-break space; it is stored as a plain space.
                if (chrValue == 160)
                {
                    chrValue = ' ';
                }
                RTChar.CharTypeEnu enumType = RTChar.CharTypeEnu.Normal;
                if (i == 0)
                {
                    enumType = RTChar.CharTypeEnu.BeginSection;
                }
                this._lstChars.Add(new RTChar(this, chrValue, enumType));
            }
        }

        /// <summary>
        /// A character not in this run is ignored. If the first of several characters is removed,
        /// the second is promoted to BeginSection before removal so the run still starts with one.
        /// </summary>
        internal void Remove(RTChar pChar)
        {
            int iCount = _lstChars.Count;
            int iIndex = _lstChars.IndexOf(pChar);
            if (iIndex < 0) { return; }
            if (iIndex == 0 && iCount > 1)
            {
                _lstChars[1].CharType = RTChar.CharTypeEnu.BeginSection;
            }
            _lstChars.RemoveAt(iIndex);
        }

        /// <summary>
        /// With no fallback font given, only the font cache can move the new character into another
        /// span.
        /// </summary>
        internal RTChar InsertBefore(RTChar pChar, char pNewChar)
        {
            return InsertBefore(pChar, pNewChar, null);
        }
        /// <summary>
        /// Returns null when pChar is not in this run. Otherwise the new character goes directly
        /// before pChar, either in this run or, when another font must draw it, in a new span split
        /// off at pChar.
        /// </summary>
        internal RTChar InsertBefore(RTChar pChar, char pNewChar, AFontItem pLastNonSymbolicFont)
        {
            int iIndex = _lstChars.IndexOf(pChar);
            if (iIndex < 0)
            {
                return null;
            }
            AFontItem oContainingFont = null;
            // Only when the parent font is symbolic and a fallback font is supplied: a code from
            // 0xF000 up to 0xF0FE stays in the symbol font, so 0xF041 is kept, while 'A' (0x41)
            // falls outside and is routed to pLastNonSymbolicFont.
            if ((pLastNonSymbolicFont != null) && m_oParent.FontItem.Symbol)
            {
                int iValue = (int)pNewChar;
                bool bInSymbolFontRange = iValue >= 0xF000 && iValue < 0xF0FF;
                if (!bInSymbolFontRange)
                {
                    oContainingFont = pLastNonSymbolicFont;
                }
            }

            var oFontCache = m_oPDFRichText.Annotation.Document.Documents.FontCache;
            // Short-circuit: if the fallback font was already chosen, TryFindBetterFont is not
            // called; otherwise its out value becomes the font for the new span when it returns
            // true.
            if (oContainingFont != null || oFontCache.TryFindBetterFont(m_oParent.FontItem, pNewChar, out oContainingFont))
            {
                // SplitSpan puts an empty span before this node when pChar is first, or after it
                // with pChar and the rest moved behind the span, so in both cases the new
                // character lands just before pChar.
                AElement oSpan = this.SplitSpan(pChar);
                oSpan.SetFontItem(oContainingFont, false);

                TextElement oTextNode = oSpan.Children[0] as TextElement;
                return oTextNode.Add(pNewChar);
            }

            // Inserting at the front hands BeginSection to the new character and demotes the old
            // first character to Normal.
            RTChar.CharTypeEnu enumType = RTChar.CharTypeEnu.Normal;
            if (iIndex == 0)
            {
                enumType = RTChar.CharTypeEnu.BeginSection;
                pChar.CharType = RTChar.CharTypeEnu.Normal;
            }
            RTChar oNewChar = new RTChar(this, pNewChar, enumType);
            this._lstChars.Insert(iIndex, oNewChar);
            return oNewChar;
        }

        public RTChar Add(char pChar)
        {
            return this.Add(pChar, null);
        }

        /// <summary>
        /// Appends pChar and returns its RTChar, which may belong to a different TextElement when
        /// another font is needed.
        /// </summary>
        public RTChar Add(char pChar, AFontItem pLastNonSymbolicFont)
        {
            int iCount = this._lstChars.Count;
            AFontItem oContainingFont = null;
            if ((pLastNonSymbolicFont != null) && m_oParent.FontItem.Symbol)
            {
                int iValue = (int)pChar;
                bool bInSymbolFontRange = iValue >= 0xF000 && iValue < 0xF0FF;
                if (!bInSymbolFontRange)
                {
                    oContainingFont = pLastNonSymbolicFont;
                }
            }

            var oFontCache = m_oPDFRichText.Annotation.Document.Documents.FontCache;
            if (oContainingFont != null || oFontCache.TryFindBetterFont(m_oParent.FontItem, pChar, out oContainingFont))
            {
                // An empty run has nothing to keep in the old font, so the parent's font is
                // replaced and the character is then appended here by the code below.
                if (iCount == 0)
                {
                    m_oParent.SetFontItem(oContainingFont, false);
                }
                else
                {
                    // A non-empty run keeps its font; the character goes into a new span with its
                    // own text node, inserted after this node, and its Add call applies the same
                    // font checks again.
                    SpanElement oSpan = new SpanElement(m_oPDFRichText, m_oParent);
                    oSpan.SetFontItem(oContainingFont, false);

                    TextElement oTextNode = oSpan.AddTextElement();

                    m_oParent.InsertAfter(this, oSpan);

                    return oTextNode.Add(pChar);
                }
            }

            // The first character of an empty run becomes BeginSection, so Add('a') then Add('b')
            // gives BeginSection then Normal.
            RTChar.CharTypeEnu enumType = RTChar.CharTypeEnu.Normal;
            if (iCount == 0)
            {
                enumType = RTChar.CharTypeEnu.BeginSection;
            }
            RTChar oNewChar = new RTChar(this, pChar, enumType);
            this._lstChars.Add(oNewChar);
            return oNewChar;
        }

        /// <summary>
        /// Moves an existing RTChar into this run by resetting its parent and type; it is not taken
        /// out of its old run's list, so callers such as the split methods drop it there with
        /// RemoveRange afterwards.
        /// </summary>
        public void Add(RTChar pChar)
        {
            RTChar.CharTypeEnu enumType = RTChar.CharTypeEnu.Normal;
            int iCount = _lstChars.Count;
            if (iCount == 0)
            {
                enumType = RTChar.CharTypeEnu.BeginSection;
            }
            pChar.Parent = this;
            pChar.CharType = enumType;
            this._lstChars.Add(pChar);
        }

        /// <summary>
        /// Cuts the run at pChar and returns a new empty span between the two parts. For "abcd"
        /// with pChar at 'c', this node keeps "ab", the span follows, and a new text node holding
        /// "cd" follows the span. When pChar is first, the span simply goes before this node and
        /// nothing moves.
        /// </summary>
        public SpanElement InsertSpanBefore(RTChar pChar)
        {
            int iIndex = this._lstChars.IndexOf(pChar);
            if (iIndex < 0)
            {
                return null;
            }
            SpanElement oSpan = new SpanElement(m_oPDFRichText, m_oParent);
            oSpan.AddTextElement();
            if (iIndex == 0)
            {
                m_oParent.InsertBefore(this, oSpan);
            }
            else
            {
                m_oParent.InsertAfter(this, oSpan);
                int iCount = _lstChars.Count;
                if (iIndex < iCount)
                {
                    TextElement oText = new TextElement(m_oPDFRichText, m_oParent);
                    for (int i2 = iIndex; i2 < iCount; i2++)
                    {
                        RTChar oChar = this._lstChars[i2];
                        oText.Add(oChar);
                    }
                    m_oParent.InsertAfter(oSpan, oText);
                }
                // Drops the moved tail from this run; the characters now belong to the new text
                // node.
                this._lstChars.RemoveRange(iIndex, iCount - iIndex);
                if (this._lstChars.Count > 0)
                {
                    // Re-marks the first remaining character as BeginSection so the trimmed run
                    // still starts with one.
                    this._lstChars[0].CharType = RTChar.CharTypeEnu.BeginSection;
                }

            }
            return oSpan;
        }

        /// <summary>
        /// Works like InsertSpanBefore but returns the span as an AElement and does not re-mark the
        /// remaining first character. Returns null when pPosition is not in this run.
        /// </summary>
        public AElement SplitSpan(RTChar pPosition)
        {
            int iIndex = this._lstChars.IndexOf(pPosition);
            if (iIndex < 0)
            {
                return null;
            }
            // At the start of the run there is nothing to move, so an empty span is placed before
            // this node.
            if (iIndex == 0)
            {
                SpanElement oSpan1 = new SpanElement(m_oPDFRichText, m_oParent);
                oSpan1.AddTextElement();
                m_oParent.InsertBefore(this, oSpan1);
                return oSpan1;
            }
            else
            {
                SpanElement oSpan2 = new SpanElement(m_oPDFRichText, m_oParent);
                oSpan2.AddTextElement();
                m_oParent.InsertAfter(this, oSpan2);
                int iCount = _lstChars.Count;
                if (iIndex < iCount)
                {
                    TextElement oText = new TextElement(m_oPDFRichText, m_oParent);
                    for (int i2 = iIndex; i2 < iCount; i2++)
                    {
                        RTChar oChar = this._lstChars[i2];
                        oText.Add(oChar);
                    }
                    m_oParent.InsertAfter(oSpan2, oText);
                    this._lstChars.RemoveRange(iIndex, iCount - iIndex);
                }
                return oSpan2;
            }
        }

        /// <summary>
        /// Gives pFirstChar through pLastChar their own span and returns it, or null if either
        /// character is missing.
        /// </summary>
        public AElement SplitSpan(RTChar pFirstChar, RTChar pLastChar)
        {
            int iFirstIndex = this._lstChars.IndexOf(pFirstChar);
            int iLastIndex = this._lstChars.IndexOf(pLastChar);
            if (iFirstIndex < 0 || iLastIndex < 0)
            {
                return null;
            }
            SpanElement oSpan = null;
            TextElement oText = null;
            // The whole run is selected. If the parent has other children, this node is moved into
            // a new span placed where it stood; if it is the only child, the existing parent is
            // already a span of exactly this text and is returned unchanged.
            if (iFirstIndex == 0 && iLastIndex == (this._lstChars.Count - 1))
            {
                if (m_oParent.Children.Count > 1)
                {
                    oSpan = new SpanElement(m_oPDFRichText, m_oParent);
                    m_oParent.InsertAfter(this, oSpan);
                    m_oParent.Children.Remove(this);
                    // After the node is detached from the old parent, m_oParent points at the new
                    // span, so every style read through this node now comes from that span.
                    m_oParent = oSpan;
                    m_oParent.InsertInnerXML(this);
                }
                return m_oParent;
            }
            else
            {
                // Partial selection: for "abcdef" with 'b' to 'd', the new span holds "bcd", a new
                // text node after it holds "ef", and this node keeps "a". When the range starts at
                // index 0, this node is left empty in front of the span.
                oSpan = new SpanElement(m_oPDFRichText, m_oParent);
                oText = oSpan.AddTextElement();

                for (int i = iFirstIndex; i <= iLastIndex; i++)
                {
                    RTChar oChar = this._lstChars[i];
                    oText.Add(oChar);
                }

                m_oParent.InsertAfter(this, oSpan);
                int iCount = _lstChars.Count;
                if (iLastIndex < (iCount - 1))
                {
                    TextElement oTextN = new TextElement(m_oPDFRichText, m_oParent);
                    for (int i = (iLastIndex + 1); i < iCount; i++)
                    {
                        RTChar oChar = this._lstChars[i];
                        oTextN.Add(oChar);
                    }
                    m_oParent.InsertAfter(oSpan, oTextN);
                }
                // Removes everything from the first selected character to the end, both the span's
                // part and the tail, since Add only copied them.
                this._lstChars.RemoveRange(iFirstIndex, iCount - iFirstIndex);
                if (this._lstChars.Count > 0)
                {
                    this._lstChars[0].CharType = RTChar.CharTypeEnu.BeginSection;
                }
                return oSpan;
            }
        }

        /// <summary>
        /// Builds the text from RawChar, so password masking and single-line '\r' substitution do
        /// not reach saved XML or flat text.
        /// </summary>
        private String GetString()
        {
            StringBuilder oTemp = new StringBuilder();
            foreach (RTChar oChar in this._lstChars)
            {
                // Characters whose value is 0 are skipped.
                if (oChar.RawChar > 0)
                {
                    oTemp.Append(oChar.RawChar);
                }

            }

            return oTemp.ToString();
        }

        public override String ToString()
        {
            return this.GetString();
        }

        protected override void ParseStyles(XmlNode pNode) { }

        internal override void GetFlatText(StringBuilder pStringBuilder)
        {
            pStringBuilder.Append(this.GetString());
        }

        /// <summary>
        /// Adds the RTChar objects themselves, so changes to their type or value through pText show
        /// up in this run.
        /// </summary>
        internal override void BuildText(List<RTChar> pText)
        {
            pText.AddRange(this._lstChars);
        }

        /// <summary>
        /// Writes the raw text as XML text content; XmlWriter.WriteValue escapes markup characters.
        /// </summary>
        internal override void SaveXML(XmlWriter pWriter)
        {
            pWriter.WriteValue(this.GetString());
        }

        /// <summary>
        /// An empty run reports no text, which lets container elements such as ItalicElement skip
        /// writing themselves.
        /// </summary>
        protected override bool HasText
        {
            get { return this._lstChars.Count > 0; }
        }

        /// <summary>
        /// Reads by index and rechecks Count at each step, so changing the list during a loop does
        /// not throw as a List enumerator would, though items may be skipped or seen twice.
        /// </summary>
        public IEnumerator<RTChar> GetEnumerator()
        {
            for (int i = 0; i < _lstChars.Count; i++)
            {
                yield return _lstChars[i];
            }
            yield break;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            for (int i = 0; i < _lstChars.Count; i++)
            {
                yield return _lstChars[i];
            }
            yield break;
        }
    }
}
