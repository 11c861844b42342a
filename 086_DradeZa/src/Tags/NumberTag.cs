/*
 * Holds a tag's whole-number value, read from a PDF tag dictionary, set directly or parsed from
 * text, and written back to the PDF as an encoded text string. Parsing keeps only the digit
 * characters, so signs and separators are dropped rather than rejected.
 */
using System;
using System.Linq;

using Mirilix.Core.Logger;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Tags;

namespace DradeZa.Tags
{
    public class NumberTag : Tag
    {
        private int _value;

        public NumberTag(string name, int n = 0)
            : base(TagType.Number, name)
        {
            _value = n;
        }

        public NumberTag(TagId id, int value = 0) : base(id, TagType.Number)
        {
            _value = value;
        }

        public NumberTag(Document doc, Page page, PDFDictionary dict)
            : base(doc, page, dict)
        {
            // The Value entry must be a PDFString; text that is not a whole number, such as "12.5"
            // or "", leaves the value at 0.
            if (!Int32.TryParse((dict[KEY_VALUE] as PDFString).Value, out _value)) _value = 0;
        }

        public override string ToString()
        {
            return _value.ToString();
        }

        public int Value 
        {
            get { return _value; }
            set { _value = value; }
        }

        public override PDFObject PdfValue 
        { 
            // The number goes into the PDF as encoded text, not as a PDF numeric object.
            get { return new PDFTextString(_value.ToString()).Encode(); }
        }

        public override void CopyValue(Tag tag)
        {
            if (tag.Type != this.Type) throw new ArgumentException();

            NumberTag t = tag as NumberTag;
            this.Value = t.Value;
        }

        public override bool ParseValue(string value)
        {
            try
            {
                // Only digits survive, so "-12" becomes 12, "1,234" becomes 1234 and "a5b6"
                // becomes 56.
                var numChars = new String(value.ToCharArray().Where(c => Char.IsDigit(c)).ToArray());
                if (string.IsNullOrEmpty(numChars))
                    return false;

                int parsed;
                // A digit run too large for an int, such as "99999999999", fails here and leaves
                // the current value untouched.
                if (!Int32.TryParse(numChars, out parsed))
                    return false;
                _value = parsed;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public override Tag ShallowClone()
        {
            // The value is 0 here; Clone copies the real value in afterwards through CopyValue.
            return new NumberTag("", 0);
        }
    }
}
