/*
 * Defines the text and integer tag types. Each keeps its value in one field, writes it to the PDF
 * as an encoded text string under the Value key and reads it back from that entry. The number tag
 * turns input text into an integer by keeping only its digit characters.
 */
using System;
using System.Linq;
using System.Xml;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;

namespace DradeZa.Tags
{
    /// <summary>
    /// Any arbitrary text. 
    /// </summary>
    public class TextTag : Tag
    {
        private string _text;

        public TextTag(String name, String value = "") : base(TagType.Text, name)
        {
            _text = value;
        }

        /// <summary>
        /// When no value is given the text stays null, unlike the name constructor, whose default
        /// is empty.
        /// </summary>
        public TextTag(TagId id, String value = null) : base(id, TagType.Text)
        {
            if (value != null)
                _text = value;
        }

        public TextTag(Document doc, Page page, PDFDictionary dict) : base(doc, page, dict)
        {
            PDFTextString text = new PDFTextString(dict[KEY_VALUE] as PDFString);
            _text = text.Value;
        }

        public string Value { get { return _text; } set { _text = value; } }
        public override string ToString() { return _text; }

        public override PDFObject PdfValue { get { return new PDFTextString(_text).Encode(); } }
        public override void CopyValue(Tag tag)
        {
            if (tag.Type != Type) throw new ArgumentException();
            TextTag textTag = tag as TextTag;
            Value = textTag.Value;
        }

        /// <summary>
        /// Any text is accepted, null included.
        /// </summary>
        public override bool ParseValue(String value) { _text = value; return true; }
        public override void WriteValueAsXML(XmlWriter writer) { writer.WriteString(_text); }
        public override Tag ShallowClone() { return new TextTag("", ""); }
    }


    /// <summary>
    /// For holding int values
    /// </summary>
    public class NumberTag : Tag
    {
        private int _value;

        public NumberTag(String name, int n = 0) : base(TagType.Number, name)
        {
            _value = n;
        }

        public NumberTag(TagId id, int value = 0) : base(id, TagType.Number)
        {
            _value = value;
        }

        public NumberTag(Document doc, Page page, PDFDictionary dict) : base(doc, page, dict)
        {
            // A stored value that is not numeric or overflows becomes 0; a Value entry that is not
            // a PDF string throws, and NumberTagFactory turns that into null.
            if (!Int32.TryParse((dict[KEY_VALUE] as PDFString).Value, out _value))
                _value = 0;
        }

        public override string ToString() { return _value.ToString(); }

        public int Value { get { return _value; } set { _value = value; } }

        public override PDFObject PdfValue { get { return new PDFTextString(_value.ToString()).Encode(); } }
        
        public override void CopyValue(Tag tag)
        {
            if (tag.Type != Type) throw new ArgumentException();
            NumberTag numberTag = tag as NumberTag;
            Value = numberTag.Value;
        }

        public override bool ParseValue(string value)
        {
            try
            {
                // Every non-digit is dropped, so "$1,234" becomes "1234"; a null input throws here
                // and the catch returns false.
                string intString = new String((value.ToCharArray().Where(c => Char.IsDigit(c)).ToArray()));
                if (String.IsNullOrEmpty(intString))
                    return false;

                // A digit string beyond the int range makes TryParse fail and set the value to 0.
                return Int32.TryParse(intString, out _value);
            }
            catch (Exception)
            {
                return false;
            }
        }

        public override Tag ShallowClone() { return new NumberTag("", 0); }
    }
}
