using System.Text.RegularExpressions;
using DradeZa.Tags;

namespace Mirilix.Windows.Dialogs.Tags
{
    /// <summary>
    /// Reads the value of a tag field out of the text of a page region, for the fields whose values
    /// have a known form: the sheet number ("A-101", "FP2.01"), the revision number (its digits)
    /// and the dates. The region's text may hold a label beside the value ("SHEET NO. A-101",
    /// "DATE: 03/14/2024"): the first part of the text in the field's form that the field's tag
    /// takes is its value.
    /// </summary>
    public class TagExtractor
    {
        private static readonly Regex SHEET_NUMBER = new Regex(@"\b[A-Z]{1,3}[-.\s]?\d{1,4}(?:[.-]\d{1,3})*[A-Z]?\b");
        private static readonly Regex NUMBER = new Regex(@"\d+");
        private static readonly Regex DATE = new Regex(@"\b\d{1,2}[/.-]\d{1,2}[/.-]\d{2,4}\b|\b\d{4}-\d{1,2}-\d{1,2}\b|\b[A-Za-z]{3,9}\.? \d{1,2},? \d{4}\b");

        // A letter O or l that OCR reads beside a digit, where a 0 or a 1 stands.
        private static readonly Regex OCR_ZERO = new Regex(@"(?<=\d)[Oo]|[Oo](?=\d)");
        private static readonly Regex OCR_ONE = new Regex(@"(?<=\d)[lI|]|[l|](?=\d)");

        private readonly TagId _id;
        private readonly Regex _form;

        private TagExtractor(TagId id, Regex form)
        {
            _id = id;
            _form = form;
        }

        /// <summary>
        /// The extractor of the field, or null when the field's values have no known form.
        /// </summary>
        public static TagExtractor Get(TagId id)
        {
            switch (id)
            {
                case TagId.SheetNumber:
                    return new TagExtractor(id, SHEET_NUMBER);
                case TagId.RevisionNumber:
                    return new TagExtractor(id, NUMBER);
                case TagId.DrawingDate:
                case TagId.IssueDate:
                case TagId.RevisionDate:
                    return new TagExtractor(id, DATE);
                default:
                    return null;
            }
        }

        /// <summary>
        /// The field's tag of the first part of the text in the field's form, or null when none
        /// is. Text read by OCR has the letters O and l beside digits taken as 0 and 1 first.
        /// </summary>
        public Tag Extract(string text, bool isFromOCR)
        {
            if (string.IsNullOrEmpty(text))
                return null;

            if (isFromOCR)
                text = OCR_ONE.Replace(OCR_ZERO.Replace(text, "0"), "1");

            foreach (Match match in _form.Matches(text))
            {
                Tag tag = TagFactory.Get(TagField.Get(_id).Type).Create(_id);
                if (tag.ParseValue(match.Value))
                    return tag;
            }
            return null;
        }
    }
}
