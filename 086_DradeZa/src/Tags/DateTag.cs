using System;

using Mirilix.Core.Logger;
using System.Xml.Linq;
using DradeZa.PDFTypes.Extended;
using DradeZa.PDFTypes;
using System.Globalization;

namespace DradeZa.Tags
{
    public class DateTag : Tag
    {
        private string _dateFormat;
        private DateTime _date;
        private string DateFormat
        {
            get
            {
                // A locale in the document info wins over a format imported earlier; when there is
                // no document info, the imported format comes next, then the current culture.
                string dateFormat = null;
                // If PDF is available, check for a specified locale
                if (_doc?.DocumentInfo != null)
                {
                    var locale = _doc.DocumentInfo.GetInfo(DocumentInfo.DocumentInfoStandardEnu.Locale);
                    if (!string.IsNullOrWhiteSpace(locale))
                        return CultureInfo.GetCultureInfo(locale).DateTimeFormat.ShortDatePattern;
                }
                // for imported tags, the format from the source document will be used
                else if (_dateFormat != null)
                {
                    dateFormat = _dateFormat;
                }

                // fallback to the current thread (user's regional settings)
                return dateFormat ?? CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
            }
        }

        public DateTag(string name) : base(TagType.Date, name)
        {
            // New date tags start at the current local time.
            _date = DateTime.Now;
        }

        public DateTag(TagId id) : base(id, TagType.Date)
        {
            _date = DateTime.Now;
        }

        public DateTag(Document doc, Page page, PDFDictionary dict) : base(doc, page, dict)
        {
            PDFDate pDate = new PDFDate(dict[Tag.KEY_VALUE] as PDFString);
            _date = pDate.DateTime;
        }
        /// <summary>
        /// kind of a hackish way of doing this, but since we can't guarantee the document is
        /// opened before we parse the tag list, it's not a bad idea
        /// </summary>
        /// <param name="d"></param>
        public void SetDocument(Document d)
        {
            this.Document = d;
        }

        public override string ToString()
        {
            return _date.ToString(this.DateFormat);
        }

        public DateTime Value
        {
            get { return _date; }
            set { _date = value; }
        }

        public override PDFObject PdfValue { 
            get {
                PDFDate pDate = new PDFDate(_date);
                return pDate.DateString;
            }
        }

        public override void CopyValue(Tag tag)
        {
            if (tag.Type != Type) throw new ArgumentException();

            DateTag t = tag as DateTag;
            Value = t.Value;
        }

        public override bool ParseValue(string value)
        {
            // try to parse the value
            try
            {
                // modify the current culture info to match that of the document,
                // ensuring that the parsed date is formatted the same way as the
                // markup literal
                var culture = new DateTimeFormatInfo { ShortDatePattern = this.DateFormat };

                // Only the short date pattern is replaced; other parse rules come from the
                // invariant settings of a new DateTimeFormatInfo.
                _date = DateTime.Parse(value, culture);
                // The pattern used for parsing is remembered, so later output keeps the same
                // format once the document is gone.
                _dateFormat = this.DateFormat;

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public override void ReadFromXml(XElement pXel)
        {
            // The format attribute must be read before ParseValue, which parses with it.
            var dateFormatAttr = pXel.Attribute(KEY_DATEFORMAT);
            if (dateFormatAttr != null)
            {
                _dateFormat = dateFormatAttr.Value;
            }

            string content = pXel.Value;
            ParseValue(content);
        }

        public override void WriteValueAsXML(System.Xml.XmlWriter writer)
        {
            writer.WriteAttributeString(KEY_DATEFORMAT, this.DateFormat);
            base.WriteValueAsXML(writer);
        }

        public override Tag ShallowClone()
        {
            // The clone keeps the format worked out now, so it prints the same way without a
            // document.
            return new DateTag("") { _dateFormat = DateFormat };
        }
    }
}
