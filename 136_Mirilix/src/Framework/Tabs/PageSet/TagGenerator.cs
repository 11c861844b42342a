using System;
using DradeZa.Tags;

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
    }
}
