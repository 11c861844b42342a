/*
 * Holds a date value for a tag; it is written as text with the fixed MM/dd/yyyy pattern in the
 * invariant culture, and read from and written to the PDF as a date string under the Value key.
 */
using System;
using System.Globalization;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;

namespace DradeZa.Tags
{
    /// <summary>
    /// For handling date values
    /// </summary>
    public class DateTag : Tag
    {
        private DateTime _date;
        /// <summary>
        /// Used only by ToString; the time of day is dropped, so two values on the same day print
        /// alike.
        /// </summary>
        private string _strFormat = "MM/dd/yyyy";

        public DateTag(string name) : base(TagType.Date, name)
        {
            // New tags start at the current local time until ParseValue or Value replaces it.
            _date = DateTime.Now;
        }

        public DateTag(TagId id) : base(id, TagType.Date)
        {
            _date = DateTime.Now;
        }

        public DateTag(Document doc, Page page, PDFDictionary dict) : base(doc, page, dict)
        {
            // Any exception thrown while decoding is caught by DateTagFactory, which then returns
            // null instead of a tag.
            PDFDate pdfDate = new PDFDate(dict[KEY_VALUE] as PDFString);
            _date = pdfDate.DateTime;
        }

        public override string ToString() { return _date.ToString(_strFormat, CultureInfo.InvariantCulture); }

        public DateTime Value { get { return _date; } set { _date = value; } }

        public override PDFObject PdfValue
        {
            get
            {
                var pdfDate = new PDFDate(_date);
                return pdfDate.DateString;
            }
        }
        
        public override void CopyValue(Tag tag)
        {
            // Tags whose Type differs are rejected before the cast.
            if (tag.Type != Type) throw new ArgumentException();
            DateTag dateTag = tag as DateTag;
            Value = dateTag.Value;
        }

        public override bool ParseValue(string value)
        {
            try
            {
                // Uses the invariant culture, matching ToString, so the same text parses alike on
                // every machine. On failure the old date is kept.
                _date = Convert.ToDateTime(value, CultureInfo.InvariantCulture);
                return true;
            }
            catch (Exception) { return false; }
        }

        /// <summary>
        /// Returns a blank custom tag; Tag.Clone then fills in the base fields and copies the date.
        /// </summary>
        public override Tag ShallowClone() { return new DateTag(""); }
    }
}
