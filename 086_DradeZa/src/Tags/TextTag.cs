/*
 * Holds a tag's free-text value, read from a PDF text string, set directly or taken as-is from
 * XML, and written back to the PDF as an encoded text string. Any input text is accepted, so
 * parsing never fails.
 */
using System;
using Mirilix.Core.Logger;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Tags;

namespace DradeZa.Tags
{
    public class TextTag : Tag
    {
        private string _text;

        public TextTag(string name, string value = "")
            : base(TagType.Text, name)
        {
            _text = value;
        }

        public TextTag(TagId id, string value = null)
            : base(id, TagType.Text)
        {
            // With a null value, _text stays null, and ToString and WriteValueAsXML then work with
            // null.
            if (value != null)
                _text = value;
        }

        public TextTag(Document doc, Page page, PDFDictionary dict)
            : base(doc, page, dict)
        {
            // The Value entry is read as a PDFString and decoded through PDFTextString to get the
            // plain text.
            PDFTextString text = new PDFTextString(dict[KEY_VALUE] as DradeZa.PDFTypes.PDFString);
            _text = text.Value;
        }

        public string Value
        {
            get { return _text; }
            set { _text = value; }
        }

        public override string ToString()
        {
            return _text;
        }

        public override PDFObject PdfValue { get { return new PDFTextString(_text).Encode(); } }

        public override void CopyValue(Tag tag)
        {
            if (tag.Type != this.Type) throw new ArgumentException();

            TextTag t = tag as TextTag;
            this.Value = t.Value;
        }

        public override bool ParseValue(string value)
        {
            // Any string, null included, is stored unchanged and reported as parsed.
            this._text = value;
            return true;
        }

        public override void WriteValueAsXML(System.Xml.XmlWriter writer)
        {
            writer.WriteString(this._text);
        }

        public override Tag ShallowClone()
        {
            // The empty text is replaced by the source's text when Clone calls CopyValue.
            return new TextTag("", "");
        }
    }
}
