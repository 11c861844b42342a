/*
 * Defines the common base of typed tags: a field name, an id that is either a registered field or
 * custom, a value type, and optionally the PDF document, page and dictionary the tag lives in. A
 * tag is built from a name, from a registered id looked up through TagField, or from a tag
 * dictionary read from a PDF. Subclasses supply the value through ParseValue, CopyValue,
 * ShallowClone and PdfValue, which Clone, Rebuild and the XML methods call. AddToPdf sets the
 * document and dictionary before Rebuild writes into them.
 */
using System;
using System.Xml;
using System.Xml.Linq;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;

namespace DradeZa.Tags
{
    public abstract class Tag
    {
        /// <summary>
        /// Key names used in the tag dictionary; KEY_TAG is also the value of its Type entry and
        /// the XML element name.
        /// </summary>
        public static readonly string KEY_TYPE = "Type";
        public static readonly string KEY_TAG = "Tag";
        public static readonly string KEY_NAME = "Name";
        public static readonly string KEY_ID = "ID";

        internal static readonly string KEY_TAGTYPE = "TagType";
        internal static readonly string KEY_VALUE = "Value";

        private string _fieldName;
        private TagId _id;
        private TagType _type;
        protected Document _doc;
        protected Page _page;
        protected PDFDictionary _dict;


        public abstract Boolean ParseValue(String value);
        public abstract void CopyValue(Tag tag);
        public abstract Tag ShallowClone();

        public abstract PDFObject PdfValue { get; }

        /// <summary>
        /// Builds a custom tag not yet tied to any PDF, storing the name as given.
        /// </summary>
        public Tag(TagType type, String fieldName)
        {
            _id = TagId.Custom;
            _fieldName = fieldName;
            _type = type;
            _doc = null;
            _page = null;
            _dict = null;
        }

        public Tag(TagId id)
        {
            // The name and type come from the registered field, so an unknown id throws.
            var field = TagField.Get(id);
            if (field == null)
            {
                throw new ArgumentException();
            }
            
            _id = id;
            _fieldName = field.FieldName;
            _type = field.Type;
            _doc = null;
            _page = null;
            _dict = null;
        }

        public Tag(TagId id, TagType type) : this(id)
        {
            // Stops a subclass from being built with an id whose registered field has a different
            // type.
            if (type != _type)
                throw new ArgumentException();
        }

        public Tag(Document doc, Page page, PDFDictionary tagDict)
        {
            // parse the id
            PDFString fieldName = tagDict.ContainsKey(KEY_NAME) ? tagDict[KEY_NAME] as PDFString : null;
            PDFName tagID = tagDict.ContainsKey(KEY_ID) ? tagDict[KEY_ID] as PDFName : null;
            PDFName tagType = tagDict.ContainsKey(KEY_TAGTYPE) ? tagDict[KEY_TAGTYPE] as PDFName : null;

            // An ID entry resolves to its registered field's id; a dictionary without one gives 0.
            _id = (TagId) (tagID == null ? 0 : TagField.Get(tagID.Value).ID);
            
            // neither an id nor a type
            if (_id == 0 && tagType == null)
            {
                throw new ArgumentException();
            }

            // id is 0, therefore tag is custom
            if (_id == 0)
            {
                _fieldName = (fieldName != null) ? fieldName.Value : null;

                // The type name is resolved through the factory registry, so a name with no
                // registered factory throws here.
                _type = TagFactory.Get(tagType.Value).Type;
            }
            else
            {
                var field = TagField.Get(_id);
                _fieldName = field.FieldName;
                _type = field.Type;
            }

            _dict = tagDict;
            _doc = doc;
            _page = page;
        }

        // Returns whether two tags are equal.
        public static bool AreEqual(Tag t1, Tag t2)
        {
            if (t1 == null && t2 == null)
                return true;
            if (t1 == null && t2 != null)
                return false;
            if (t1 != null && t2 == null)
                return false;

            // Only the value texts are compared, so a text tag holding "5" equals a number tag
            // holding 5, and two date tags on the same day are equal whatever their times.
            return (t1.ToString() == t2.ToString());
        }

        public Document Document { get { return _doc; } }
        
        public PDFDictionary PdfDictionary { get { return _dict; } }

        public Page Page { get { return _page; } }


        /// <summary>
        /// Creates a clone of the tag to AVOID changing the original from the tag bucket
        /// </summary>
        public Tag Clone()
        {         
            // ShallowClone gives a blank tag of the same subclass; the base fields are set next,
            // and CopyValue then takes the value, which needs the types to match.
            Tag tag = ShallowClone();
            tag._fieldName = _fieldName;
            tag._id = _id;
            tag._type = _type;
            tag._doc = _doc;
            tag._page = _page;
            tag._dict = _dict;
            tag.CopyValue(this);
            return tag;
        }

        public bool IsCustom { get { return _id == TagId.Custom; } }

        public string FieldName { get { return _fieldName; } }

        public TagType Type { get { return _type; } }

        /// <summary>
        /// Custom tags are keyed by field name, registered ones by the id's enum name.
        /// </summary>
        public string Key { get { return (_id == TagId.Custom) ? _fieldName : _id.ToString(); } }
        
        public void WriteToXML(XmlWriter writer)
        {
            writer.WriteStartElement(KEY_TAG);
            // Custom tags carry name and type so they can be rebuilt; registered tags need only
            // the id.
            if (IsCustom)
            {
                writer.WriteStartAttribute(KEY_NAME);
                writer.WriteValue(FieldName);
                writer.WriteEndAttribute();
                writer.WriteStartAttribute(KEY_TYPE);
                writer.WriteValue(Type.ToString());
                writer.WriteEndAttribute();
            }
            else
            {
                writer.WriteStartAttribute(KEY_ID);
                writer.WriteValue(ID.ToString());
                writer.WriteEndAttribute();
            }

            this.WriteValueAsXML(writer);

            writer.WriteEndElement();
        }

        internal void AddToPdf(Document doc, Page page, PDFDictionary dict = null)
        {
            _doc = doc;
            _page = page;
            // Without a given dictionary a fresh one is made; it is added to the document before
            // Rebuild passes its xref root to Edit.
            _dict = dict == null ? new PDFDictionary() : dict;

            _doc.Add(_dict);
            Rebuild();
        }

        protected void Rebuild()
        {
            // Writes every entry again on each call, so it serves a fresh dictionary and one whose
            // value has changed.
            _doc.Edit(_dict.PDFXRefPtrRoot);
            _dict[KEY_TYPE] = new PDFName(KEY_TAG);
            if (_id == TagId.Custom)
                _dict[KEY_NAME] = new PDFTextString(_fieldName).Encode();
            else
                _dict[KEY_ID] = new PDFName(ID.ToString());
            _dict[KEY_TAGTYPE] = new PDFName(Type.ToString());
            _dict[KEY_VALUE] = PdfValue;
        }

        public TagId ID { get { return _id; } }
        public PDFXRefPtr PDFXRefPtr { get { return _dict.PDFXRefPtr; } }
        public virtual void WriteValueAsXML(XmlWriter writer) { writer.WriteString(this.ToString()); }

        public static TagType GetTagType(string strType)
        {
            TagType type;
            // Names that are not members of TagType give TagType.Unknown.
            return !Enum.TryParse(strType, out type) ? TagType.Unknown : type;
        }

        public virtual void ReadFromXml(XElement pXel)
        {
            String val = pXel.Value;
            // The success flag is dropped, so text that fails to parse leaves whatever the
            // subclass keeps on failure.
            ParseValue(val);
        }
    }
}
