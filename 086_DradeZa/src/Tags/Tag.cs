/*
 * Base class for a named, typed tag value that can be written into a PDF document as a dictionary
 * and to and from XML. A tag is either custom, known by its field name and type, or a known TagId
 * whose name and type come from TagField. Subclasses supply text parsing, value copying, an empty
 * clone and the PDF form of the value; the base class writes the identifying keys around them. A
 * tag is linked to a document either by being read from a PDF dictionary or through AddToPdf,
 * which then fills the dictionary through Rebuild.
 */
using System;
using System.Xml.Linq;
using System.Xml;

using DradeZa.PDFTypes;
using Mirilix.Core.Logger;
using DradeZa.PDFTypes.Extended;

namespace DradeZa.Tags
{
    /// <summary>
    /// Value type for collection of tags. 
    /// </summary>
    public abstract class Tag
    {

        /// <summary>
        /// the PDFDictionary keys associated to each tag
        /// </summary>  
        #region Keys Static Members

        public static readonly string KEY_TYPE = "Type";
        /// <summary>
        /// KEY_TAG is both the PDF Type value of a tag dictionary and the XML element name.
        /// </summary>
        public static readonly string KEY_TAG = "Tag";
        public static readonly string KEY_NAME = "Name";
        public static readonly string KEY_ID = "ID";
        internal static readonly string KEY_TAGTYPE = "TagType";
        internal static readonly string KEY_VALUE = "Value";
        internal static readonly string KEY_DATEFORMAT = "DateFormat";
        #endregion

        /// <summary>
        /// tag member fields
        /// </summary>
        #region Member Fields
        private string _fieldName;
        /// <summary>
        /// For a custom tag this is always TagId.Custom and the field name identifies the tag.
        /// </summary>
        private TagId _id;
        private TagType _type;
        /// <summary>
        /// These stay null until the tag is read from a PDF dictionary or added with AddToPdf.
        /// </summary>
        protected Document _doc;
        protected Page _page;
        protected PDFDictionary _dict;
        #endregion

        /// <summary>
        /// constructors
        /// </summary>

        #region Constructors

        public Tag(TagType type, string fieldName)
        { // constructor for empty tag
            _id = TagId.Custom;
            _fieldName = fieldName;
            _type = type;

            _doc = null;
            _page = null;
            _dict = null;
        }

        public Tag(TagId id)
        { // constructor for empty tag
            // A known id takes its field name and type from TagField; an id with no TagField entry
            // throws ArgumentException.
            TagField field = TagField.Get(id); 
            if (field == null) throw new ArgumentException();

            _id = id;
            _fieldName = field.FieldName;
            _type = field.Type;

            _doc = null;
            _page = null;
            _dict = null;
        }

        public Tag(TagId id, TagType type) : this(id)
        {
            // Lets a subclass reject an id whose registered type is not its own, such as a TextTag
            // built from an id that TagField lists as a number.
            if (type != _type) throw new ArgumentException();
        }

        public Tag(Document doc, Page page, PDFDictionary tagDict)
        { // constructor for a pdf tag
            // Each entry is null when it is missing or not of the expected PDF type.
            PDFString name = tagDict.ContainsKey(KEY_NAME) ? tagDict[KEY_NAME] as PDFString : null;
            PDFName id = tagDict.ContainsKey(KEY_ID) ? tagDict[KEY_ID] as PDFName : null;
            PDFName type = tagDict.ContainsKey(KEY_TAGTYPE) ? tagDict[KEY_TAGTYPE] as PDFName : null;

            // An ID entry is looked up in TagField by its name; without one the tag is treated as
            // custom.
            _id = id != null ? TagField.Get(id.Value).ID : TagId.Custom;

            // A custom tag has nothing else to give its type, so a missing TagType entry throws.
            if (_id == TagId.Custom && type == null)
            {
                throw new ArgumentException();
            }

            if (_id == TagId.Custom)
            {
                // The name is null when the dictionary has no usable Name entry.
                _fieldName = name != null ? name.Value : null;
                _type = TagFactory.Get(type.Value).Type;
            }

            else
            {
                TagField field = TagField.Get(_id);
                _fieldName = field.FieldName;
                _type = field.Type;
            }

            // The dictionary is kept so that Rebuild later writes into the same object.
            _dict = tagDict;
            _doc = doc;
            _page = page;
        }
        #endregion

        public static bool AreEqual(Tag t1, Tag t2)
        {
            if (t1 == null && t2 == null) return true;
            if (t1 == null && t2 != null) return false;
            if (t1 != null && t2 == null) return false;

            // Only the text forms are compared, so tags of different types can be equal: a
            // NumberTag holding 5 and a TextTag holding "5" both give "5".
            return t1.ToString() == t2.ToString();
        }

        public Document Document
        {
            get { return _doc; }
            set { _doc = value; }
        }

        public PDFDictionary PdfDictionary
        {
            get { return _dict; }
        }

        public Page Page
        {
            get { return _page; }
        }
        /// <summary>
        /// makes a deep copy
        /// </summary>
        /// <returns></returns>
        public Tag Clone()
        {
            // ShallowClone returns a new instance of the same subclass; the base fields are then
            // copied over its defaults.
            Tag tag = ShallowClone();
            tag._fieldName = _fieldName;
            tag._id = _id;
            tag._type = _type;

            tag._doc = _doc;
            tag._page = _page;
            tag._dict = _dict;

            tag.CopyValue(this); // do this last or it will copy over our other data

            return tag;
        }

        public bool IsCustom
        {
            get { return _id == TagId.Custom; }
        }

        public string FieldName
        {
            get { return _fieldName; }
        }

        public TagType Type
        {
            get { return _type; }
        }

        public string Key
        {
            get
            {
                // Custom tags are keyed by field name, known tags by the enum name of their id.
                if (_id == TagId.Custom)
                {
                    return this._fieldName;
                }
                return this._id.ToString();
            }
        }

        public void WriteToXML(XmlWriter writer)
        {

            writer.WriteStartElement(KEY_TAG);

            // A known tag writes only its ID, since the name and type can be recovered from
            // TagField when the XML is read back.
            if (this.IsCustom)
            {
                writer.WriteStartAttribute(KEY_NAME);
                writer.WriteValue(this.FieldName);
                writer.WriteEndAttribute();

                writer.WriteStartAttribute(KEY_TYPE);
                writer.WriteValue(this.Type.ToString());
                writer.WriteEndAttribute();
            }
            else
            {
                writer.WriteStartAttribute(KEY_ID);
                writer.WriteValue(this.ID.ToString());
                writer.WriteEndAttribute();
            }

            // This runs right after the identifying attributes, so an override can still add
            // attributes before it writes the element text.
            this.WriteValueAsXML(writer);

            writer.WriteEndElement();
        }

        internal void AddToPdf(Document doc, Page page, PDFDictionary dict = null)
        {
            _doc = doc;
            _page = page;

            // Without a given dictionary a new one is made; it is added to the document before
            // Rebuild edits it through its xref pointer.
            _dict = dict == null ? new PDFDictionary() : dict;
            _doc.Add(_dict);

            this.Rebuild();
        }

        /// <summary>
        /// Needs _doc and _dict to be set, by AddToPdf or the PDF constructor, before it is called.
        /// </summary>
        protected void Rebuild()
        {
            _doc.Edit(_dict.PDFXRefPtrRoot);
            
            _dict[KEY_TYPE] = new PDFName(KEY_TAG, false);

            if (_id == TagId.Custom)
                _dict[KEY_NAME] = new PDFTextString(_fieldName).Encode();
            else
                _dict[KEY_ID] = new PDFName(ID.ToString(), false);

            _dict[KEY_TAGTYPE] = new PDFName(Type.ToString(), false);
            // The Value entry comes from the subclass's PdfValue, so it always matches the current
            // value at the time of the rebuild.
            _dict[KEY_VALUE] = PdfValue;
        }

        public TagId ID { get { return _id; } }

        /// <summary>
        /// Only usable once the tag has a dictionary; before that _dict is null.
        /// </summary>
        public PDFXRefPtr PDFXRefPtr { get { return _dict.PDFXRefPtr; } }

        public virtual void WriteValueAsXML(XmlWriter writer)
        {
            writer.WriteString(this.ToString());
        }

        public static TagType GetTagType(string strType)
        {
            TagType type;
            // The match is case-sensitive, so "text" does not match a member named Text and gives
            // TagType.Unknown.
            if (!Enum.TryParse(strType, out type))
                return TagType.Unknown;

            return type;
        }

        public virtual void ReadFromXml(XElement pXel)
        {
            // The element's full text content is parsed; whether ParseValue succeeds is ignored,
            // so on failure the value stays as it was.
            string content = pXel.Value;
            ParseValue(content);
        }

        /// <summary>
        /// Returns false when the text cannot be turned into a value of this tag's type.
        /// </summary>
        public abstract bool ParseValue(string value);

        /// <summary>
        /// Implementations throw ArgumentException when the other tag has a different type.
        /// </summary>
        public abstract void CopyValue(Tag tag);

        public abstract Tag ShallowClone();

        public abstract PDFObject PdfValue { get; }

    }
}
