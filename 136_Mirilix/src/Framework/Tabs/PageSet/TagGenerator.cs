using System;
using System.Text.RegularExpressions;
using DradeZa.Tags;
using Mirilix.Framework.Tabs.PageSet;

namespace Mirilix.Windows.Tabs.PageSet
{
    /// <summary>
    /// A generator of page set tags: it derives the tag of one field (the destination) from the
    /// tag of another (the source). Its key names both, source first, as the sets and the
    /// preferences store it: "SheetNumber-from-Discipline" derives the discipline from the sheet
    /// number.
    /// </summary>
    public class TagGenerator
    {
        private const string KEY_SEPARATOR = "-from-";

        // The discipline designator: the letters the sheet number starts with.
        private static readonly Regex DISCIPLINE = new Regex(@"^\s*([A-Za-z]+)");

        // The sheet type designator: the first digit after the discipline designator and its separator.
        private static readonly Regex SHEET_TYPE = new Regex(@"^\s*[A-Za-z]*[\s._-]*(\d)");

        private TagGenerator(TagId pSource, TagId pDestination)
        {
            Source = pSource;
            Destination = pDestination;
        }

        public TagId Source { get; }

        public TagId Destination { get; }

        public string Key => GetKey(Source, Destination);

        public static string GetKey(TagId pSource, TagId pDestination)
        {
            return pSource.ToString() + KEY_SEPARATOR + pDestination.ToString();
        }

        /// <summary>
        /// The generator a key names, or null when the key does not name two known tag fields.
        /// </summary>
        public static TagGenerator Get(string pKey)
        {
            if (string.IsNullOrEmpty(pKey))
                return null;

            string[] parts = pKey.Split(new[] { KEY_SEPARATOR }, StringSplitOptions.None);
            if (parts.Length != 2)
                return null;

            TagId source, destination;
            if (!Enum.TryParse(parts[0], false, out source) || !Enum.IsDefined(typeof(TagId), source))
                return null;
            if (!Enum.TryParse(parts[1], false, out destination) || !Enum.IsDefined(typeof(TagId), destination))
                return null;

            return new TagGenerator(source, destination);
        }

        /// <summary>
        /// Derives the destination tag from the source tag's value and puts it on the item's edits
        /// (marked as edited). The sheet number gives, as the AIA standards lay it out, the
        /// discipline (its leading letters: "A" of "A-101"), the sheet type (the first digit after
        /// them: "1" of "A-101") and the revision number (the next revision of that sheet number in
        /// the set; a revision the item already holds is kept). A destination with no such rule,
        /// or a value that gives none, adds nothing.
        /// </summary>
        public void Generate(TagEdits pTagEdits, string pSourceValue, PageSetBEXFile pSet)
        {
            TagField field = TagField.Get(Destination);
            if (pTagEdits == null || field == null || string.IsNullOrWhiteSpace(pSourceValue))
                return;

            Tag tag = TagFactory.Get(field.Type).Create(Destination);
            switch (Destination)
            {
                case TagId.RevisionNumber:
                    if (pTagEdits.HasTag(Destination) || pSet == null || pSet.TagFieldMgr == null)
                        return;
                    int? revision = pSet.TagFieldMgr.RevisionNumberTable.GenerateSheetNumber(pSourceValue.Trim());
                    if (revision == null || !tag.ParseValue(revision.Value.ToString()))
                        return;
                    break;
                case TagId.Discipline:
                    Match discipline = DISCIPLINE.Match(pSourceValue);
                    if (!discipline.Success || !tag.ParseValue(discipline.Groups[1].Value.ToUpperInvariant()))
                        return;
                    break;
                case TagId.SheetType:
                    Match sheetType = SHEET_TYPE.Match(pSourceValue);
                    if (!sheetType.Success || !tag.ParseValue(sheetType.Groups[1].Value))
                        return;
                    break;
                default:
                    return;
            }

            Tag current = pTagEdits.GetTag(Destination);
            if (current == null)
                pTagEdits.AddTag(tag);
            else if (current.ToString() != tag.ToString())
                pTagEdits.ModifyTag(tag);
        }
    }
}
