/*
 * Maps tag type names to factories that build tags from a name, a registered id, free text or a
 * PDF tag dictionary. A static registry holds one factory per type, and two lookup dictionaries,
 * one keyed by type name and one by type, are built from it on first use. FromPDF reads the
 * TagType entry of a dictionary, picks the factory by that name and lets it build the tag. It gets
 * null when no factory matches or when the chosen factory's construction throws. The date and
 * number factories here each pair with one tag class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DradeZa.PDFTypes;
using DradeZa.Properties;
using DradeZa.PDFTypes.Extended;

namespace DradeZa.Tags
{
    public abstract class TagFactory
    {
        private string _prettyName;
        private TagType _type;

        /// <summary>
        /// The enum name of the type, for example "Date", which is what Get(string) and the TagType
        /// entry of PDF dictionaries are matched against.
        /// </summary>
        public string Key { get { return _type.ToString(); } }

        public TagType Type { get { return _type; } }

        public abstract Tag Create(String field);
        public abstract Tag Create(TagId id);
        



        public Tag CreateByKey(string key, string input)
        {
            // A key naming a registered field gives a registered tag; any other key gives a custom
            // tag with that name.
            Tag tag = GetDefaultTagByKey(key);
            // The result is not checked; for date and number tags a failed parse leaves the
            // constructor's default of the current time or 0.
            tag.ParseValue(input);

            return tag;
        }

        public Tag GetDefaultTagByKey(string key)
        {
            var field = TagField.Get(key);
            if (field != null)
                return Create(field.ID);
            else
                return Create(key);
        }

        public string PrettyTypeName { get { return _prettyName; } }

        public TagFactory(string name, TagType type)
        {
            _prettyName = name;
            _type = type;
        }

        internal abstract Tag Create(Document doc, Page page, PDFDictionary tagDict);

        // Return whether sample text would be valid for this tag type.  Some types could need
        // to override this method to do the test for real.
        public virtual bool IsValid(string sampleText)
        {
            // Parses into a throwaway custom tag; for number tags "abc12" counts as valid because
            // only its digits are kept.
            return this.Create("").ParseValue(sampleText);
        }

        //********************************** STATIC SECTION ********************************
        
        // static registry of all known tag factories.
        private static List<TagFactory> _registry = new List<TagFactory>
                                                        {
                                                            new TextTagFactory(),
                                                            new DateTagFactory(),
                                                            new NumberTagFactory()
                                                        };

        public static List<TagFactory> All { get { return _registry; } }

        public static List<string> AllTypeNames { get { return All.Select(factory => factory.PrettyTypeName).ToList(); } }

        public static List<TagType> AllTypes { get { return All.Select(f => f.Type).ToList(); } }

        /// <summary>
        /// Returns all of the types and a type for custom tags as well
        /// </summary>
        public static List<TagType> AllTypesAndUnknown
        {
            // Unknown comes last, after the registered types in registry order.
            get { return All.Select(f => f.Type).Concat(new List<TagType> { TagType.Unknown }).ToList(); }
        }


        /// <summary>
        /// Built from the registry on the first Get; two factories with one key or type would make
        /// ToDictionary throw there.
        /// </summary>
        private static Dictionary<string, TagFactory> _dictKeyToTagFactory = null;
        private static Dictionary<TagType, TagFactory> _dictTypeToTagFactory = null;

        /// <summary>
        /// Get the correct factory for the given key (as tag type)
        /// </summary>
        public static TagFactory Get(String key)
        {
            if (_dictKeyToTagFactory == null)
                _dictKeyToTagFactory = _registry.ToDictionary(t => t.Key, t => t);

            // Unknown keys give null rather than throwing.
            return !_dictKeyToTagFactory.ContainsKey(key) ? null : _dictKeyToTagFactory[key];
        }
        
        public static TagFactory Get(TagType type)
        {
            if (_dictTypeToTagFactory == null)
                _dictTypeToTagFactory = _registry.ToDictionary(t => t.Type, t => t); 

            return !_dictTypeToTagFactory.ContainsKey(type) ? null : _dictTypeToTagFactory[type];
        }

        // Instantiate a tag from dictionary inside a PDF file.
        public static Tag FromPDF(Document doc, Page page, PDFDictionary tagDict)
        {
            PDFName typeName = tagDict[Tag.KEY_TAGTYPE] as PDFName;
            TagFactory factory = Get(typeName.Value);

            return factory == null ? null : factory.Create(doc, page, tagDict);
        }
    }

    //********************************** DATE **********************************
    public class DateTagFactory : TagFactory
    {
        public DateTagFactory() : base(Resources.StrDate, TagType.Date) {}

        public override Tag Create(String field)
        {
            var tag = new DateTag(field);
            return tag;
        }

        internal override Tag Create(Document doc, Page page, PDFDictionary tagDict)
        {
            try
            {
                // Any exception from the constructor becomes null, which FromPDF passes on.
                return new DateTag(doc, page, tagDict);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public override Tag Create(TagId id)
        {
            return new DateTag(id);
        }
    }


    //********************************** NUMBER **********************************
    public class NumberTagFactory : TagFactory
    {
        public NumberTagFactory() : base(Resources.StrNumber, TagType.Number) {}

        public override Tag Create(String field)
        {
            NumberTag tag = new NumberTag(field);
            return tag;
        }

        internal override Tag Create(Document doc, Page page, PDFDictionary tagDict)
        {
            try
            {
                // As for dates, a throwing constructor gives null.
                return new NumberTag(doc, page, tagDict);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public override Tag Create(TagId id)
        {
            return new NumberTag(id);
        }
    }
}
