/*
 * Maps user-defined column definitions between three forms: a backing PDF dictionary, a flat
 * string-to-string map and an XML element. The static factories read the subtype name from the
 * source and pick the matching subclass, falling back to text when the subtype is missing or not
 * recognised. Every instance keeps its persisted state in its dictionary, which the properties
 * read and write directly. Public setters call the owning column set's Edit before changing the
 * dictionary, and changing the display order also asks the owner to resort its items.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;

namespace DradeZa.Columns {
    /// <summary>
    /// Base class of a user-defined column
    /// </summary>
    public abstract class BSIColumnItem {
        #region Enumerations
        /// <summary>
        /// Type of custom column
        /// </summary>
        public enum BSIColumnItemType {
            /// <summary>
            /// The factories choose subclasses by subtype name, not by these numbers, and only six
            /// of these kinds have a subtype name they dispatch on.
            /// </summary>
            Text = 0,
            Checkmark = 1,
            Choice = 2,
            Date = 3,
            Formula = 4,
            Number = 5,
            STAMP = 6,
            NumericRollup = 7,
            ColumnList = 8,
            ComboBox = 9,
            Measure = 10,
            AutoSum = 11
        }
        #endregion
        #region Static Entities and Constructors
        /// <summary>
        /// Prefix for SerializationKey, which appends the display order, so order 3 yields
        /// "UserDefined3".
        /// </summary>
        public const string SERIALIZATION_KEY = "UserDefined";

        public const string KEY_NAME = "Name";
        private const string KEY_DELETED = "Deleted";
        public const string KEY_DISPLAYORDER = "DisplayOrder";
        /// <summary>
        /// Index is never stored in the dictionary; it appears only as the XML attribute that
        /// carries the real index.
        /// </summary>
        private const string KEY_INDEX = "Index";
        public const string KEY_SUBTYPE = "Subtype";
        public const string KEY_DEFAULT_VALUE = "DefaultValue";

        public const string KEY_TEXT = "Text";

        public const string KEY_CHECKMARK = "Checkmark";

        public const string KEY_CHOICE = "Choice";

        public const string KEY_DATE = "Date";

        public const string KEY_FORMULA = "Formula";

        public const string KEY_NUMBER = "Number";

        /// <summary>
        /// Chooses the subclass from the Subtype name and wraps this same dictionary instance, so
        /// later property writes change it in place.
        /// </summary>
        internal static BSIColumnItem FromDictionary(BSIColumns pColumns, PDFDictionary pDict, int pRealIndex) {
            // If the entry is missing or is not a PDF name, the cast yields null and the item
            // becomes a text column.
            var sub = pDict[KEY_SUBTYPE] as PDFName;
            if (sub != null) {
                switch (sub.Value) {
                    case KEY_CHECKMARK:
                        return new BSIColumnItemCheckmark(pColumns, pDict, pRealIndex);
                    case KEY_CHOICE:
                        return new BSIColumnItemChoice(pColumns, pDict, pRealIndex);
                    case KEY_DATE:
                        return new BSIColumnItemDate(pColumns, pDict, pRealIndex);
                    case KEY_FORMULA:
                        return new BSIColumnItemFormula(pColumns, pDict, pRealIndex);
                    case KEY_NUMBER:
                        return new BSIColumnItemNumber(pColumns, pDict, pRealIndex);
                    case KEY_TEXT:
                    // Subtype names not listed here also become text columns.
                    default:
                        return new BSIColumnItemText(pColumns, pDict, pRealIndex);
                }
            }
            return new BSIColumnItemText(pColumns, pDict, pRealIndex);
        }

        /// <summary>
        /// Builds a fresh dictionary holding only the subtype, lets FromDictionary pick the
        /// subclass, then fills in the rest from the map through the overridable SetData.
        /// </summary>
        internal static BSIColumnItem FromData(BSIColumns pColumns, Dictionary<string, string> pData, int pRealIndex) {
            PDFDictionary dict = new PDFDictionary();
            // The map must contain Subtype, or the Dictionary indexer throws KeyNotFoundException.
            var subtype = pData[KEY_SUBTYPE];
            dict[KEY_SUBTYPE] = new PDFName(subtype);
            BSIColumnItem bci = FromDictionary(pColumns, dict, pRealIndex);
            bci.SetData(pData);
            return bci;
        }

        /// <summary>
        /// Same dispatch as FromDictionary, but it reads the element's Subtype attribute and
        /// defaults to text when that attribute is absent.
        /// </summary>
        internal static BSIColumnItem FromXElement(BSIColumns pColumns, XElement pXel) {
            string subtype = KEY_TEXT;
            XAttribute xa = pXel.Attribute(KEY_SUBTYPE);
            if (xa != null) subtype = xa.Value;
            switch (subtype) {
                case KEY_CHECKMARK:
                    return new BSIColumnItemCheckmark(pColumns, pXel);
                case KEY_CHOICE:
                    return new BSIColumnItemChoice(pColumns, pXel);
                case KEY_DATE:
                    return new BSIColumnItemDate(pColumns, pXel);
                case KEY_FORMULA:
                    return new BSIColumnItemFormula(pColumns, pXel);
                case KEY_NUMBER:
                    return new BSIColumnItemNumber(pColumns, pXel);
                case KEY_TEXT:
                default:
                    return new BSIColumnItemText(pColumns, pXel);
            }
        }

        internal BSIColumnItem(BSIColumns pColumns, PDFDictionary pDict, int pRealIndex) {
            m_oColumns = pColumns;
            m_oDict = pDict;
            m_iRealIndex = pRealIndex;
        }

        /// <summary>
        /// Rebuilds the dictionary from an element shaped as SaveToXml writes it. The Index
        /// attribute and the Name, DisplayOrder and Deleted child elements are required: a missing
        /// one causes a NullReferenceException and an unparseable one a FormatException.
        /// DefaultValue is optional.
        /// </summary>
        internal BSIColumnItem(BSIColumns pColumns, XElement pXel) {
            m_oColumns = pColumns;
            m_oDict = new PDFDictionary();
            int idx = int.Parse(pXel.Attribute(KEY_INDEX).Value);
            string s1 = pXel.Element(KEY_NAME).Value;
            int smth = int.Parse(pXel.Element(KEY_DISPLAYORDER).Value);
            var del = bool.Parse(pXel.Element(KEY_DELETED).Value);
            var defVal = pXel.Element(KEY_DEFAULT_VALUE);
            string defValStr = defVal != null ? defVal.Value : string.Empty;
            // Subtype is read during base construction; this works because the override shown
            // returns a constant and uses no subclass fields.
            m_oDict[KEY_SUBTYPE] = new PDFName(Subtype);
            m_oDict[KEY_NAME] = new PDFTextString(s1).Encode();
            m_oDict[KEY_DISPLAYORDER] = new PDFNumberInt(smth);
            // An empty default and a false deleted flag are left out of the dictionary, and the
            // getters read them back as empty and false.
            if (!string.IsNullOrEmpty(defValStr)) {
                m_oDict[KEY_DEFAULT_VALUE] = new PDFTextString(defValStr).Encode();
            }
            if (del) {
                m_oDict[KEY_DELETED] = new PDFBool(true);
            }
            m_iRealIndex = idx;
        }

        /// <summary>
        /// Writes the attributes before any child element, as XmlWriter requires, so the caller
        /// must already have started the element. The output has the shape the XElement constructor
        /// parses.
        /// </summary>
        internal virtual void SaveToXml(XmlWriter pXmlTextWriter) {
            pXmlTextWriter.WriteAttributeString(KEY_INDEX, m_iRealIndex.ToString());
            pXmlTextWriter.WriteAttributeString(KEY_SUBTYPE, Subtype);
            pXmlTextWriter.WriteElementString(KEY_NAME, Name);
            pXmlTextWriter.WriteElementString(KEY_DISPLAYORDER, DisplayOrder.ToString());
            string defValStr = DefaultValue;
            if (!string.IsNullOrEmpty(defValStr)) {
                // one would normally want to include the default value for choices, but everything can really use defaults
                pXmlTextWriter.WriteElementString(KEY_DEFAULT_VALUE, defValStr);
            }
            // Always written, as "True" or "False", which bool.Parse accepts when the element is
            // read back.
            pXmlTextWriter.WriteElementString(KEY_DELETED, Deleted.ToString());
        }

        /// <summary>
        /// Gets a mapping rules for the actual column value
        /// </summary>
        /// <returns>Mapping metadatas</returns>
        public Dictionary<string, string> GetData() {
            // Subclasses add their own entries by overriding the protected overload.
            var data = new Dictionary<string, string>();
            GetData(data);
            return data;
        }

        /// <summary>
        /// Fill data dictionary with column properties
        /// </summary>
        /// <param name="pData"></param>
        protected virtual void GetData(Dictionary<string, string> pData) {
            // Add throws on a duplicate key, so an override must not add any of these keys again.
            pData.Add(BSIColumnItem.KEY_SUBTYPE, Subtype);
            pData.Add(BSIColumnItem.KEY_DISPLAYORDER, DisplayOrder.ToString());
            pData.Add(BSIColumnItem.KEY_NAME, Name);
            string def = DefaultValue;
            if (!string.IsNullOrEmpty(def)) {
                pData.Add(KEY_DEFAULT_VALUE, def);
            }
        }

        /// <summary>
        /// Only keys present in the map overwrite the dictionary. A missing Name or DisplayOrder
        /// keeps the old value, but a missing DefaultValue removes the stored one. Unlike the
        /// property setters, this calls neither Edit nor SortColumnItems.
        /// </summary>
        internal protected virtual void SetData(Dictionary<string, string> pData) {
            string tmp;
            // The value must parse as an int, or int.Parse throws.
            if (pData.TryGetValue(BSIColumnItem.KEY_DISPLAYORDER, out tmp)) {
                m_oDict[BSIColumnItem.KEY_DISPLAYORDER] = new PDFNumberInt(int.Parse(tmp));
            }
            if (pData.TryGetValue(BSIColumnItem.KEY_NAME, out tmp)) {
                m_oDict[BSIColumnItem.KEY_NAME] = new PDFTextString(tmp).Encode();
            }
            if (pData.TryGetValue(KEY_DEFAULT_VALUE, out tmp)) {
                m_oDict[KEY_DEFAULT_VALUE] = new PDFTextString(tmp).Encode();
            } else {
                m_oDict.Remove(KEY_DEFAULT_VALUE);
            }
        }
        #endregion
        #region Non-static Non-properties
        internal abstract string Subtype { get; }
        protected BSIColumns m_oColumns;
        /// <summary>
        /// Holds the item's persisted state; the properties have no separate backing fields.
        /// </summary>
        internal PDFDictionary m_oDict;
        /// <summary>
        /// Set only by the constructors, so unlike DisplayOrder it does not change when items are
        /// reordered or deleted.
        /// </summary>
        private int m_iRealIndex;
        #endregion
        #region Non-static Properties

        /// <summary>
        /// Gets type of column item
        /// </summary>
        public abstract BSIColumnItemType Type { get; }

        internal PDFDictionary Dict {
            get { return m_oDict; }
        }

        internal int RealIndex {
            get { return m_iRealIndex; }
        }

        /// <summary>
        /// Gets or sets column item name
        /// </summary>
        public string Name {
            get {
                // A missing name reads as null, whereas a missing default value reads as an empty
                // string.
                var name = m_oDict[KEY_NAME] as PDFString;
                if (name != null) return new PDFTextString(name).Value;
                return null;
            }
            set {
                // Null assignments are ignored and do not mark the columns as edited.
                if (value != null) {
                    m_oColumns.Edit();
                    m_oDict[KEY_NAME] = new PDFTextString(value).Encode();
                }
            }
        }

        /// <summary>
        /// Gets or sets displayOrder
        /// </summary>
        public int DisplayOrder {
            get {
                // -1 means no order is stored, which is the same value that deleting an item
                // writes.
                var disp = m_oDict[KEY_DISPLAYORDER] as PDFNumber;
                if (disp != null) return disp.ValueInt;
                else return -1;
            }
            set {
                m_oColumns.Edit();
                m_oDict[KEY_DISPLAYORDER] = new PDFNumberInt(value);
                // The resort follows the write so that the owner sorts using the new order.
                m_oColumns.SortColumnItems();
            }
        }

        /// <summary>
        /// Gets or sets a default value
        /// </summary>
        public string DefaultValue {
            get {
                var def = m_oDict[KEY_DEFAULT_VALUE] as PDFString;
                if (def != null) return new PDFTextString(def).Value;
                else return string.Empty;
            }
            set {
                if (value != null) {
                    m_oColumns.Edit();
                    m_oDict[KEY_DEFAULT_VALUE] = new PDFTextString(value).Encode();
                }
            }
        }

        /// <summary>
        /// Virtual so that subclasses can define their own test for having a default.
        /// </summary>
        public virtual bool HasDefaultValue {
            get { return !String.IsNullOrEmpty(DefaultValue); }
        }

        /// <summary>
        /// Gets or sets item deleted status
        /// </summary>
        public bool Deleted {
            get {
                // An absent entry counts as not deleted.
                var del = m_oDict[KEY_DELETED] as PDFBool;
                return del != null && del.Value;
            }
            internal set {
                m_oColumns.Edit();
                m_oDict[KEY_DELETED] = new PDFBool(value);
                // Deleting also sets the display order to -1 without calling SortColumnItems, and
                // undeleting leaves that -1 in place.
                if (value) { 
                    m_oDict[KEY_DISPLAYORDER] = new PDFNumberInt(-1);
                }
            }
        }

        /// <summary>
        /// Gets the minimal unique string for serialization/deserialization (SetProperties / GetProperties)
        /// </summary>
        public string SerializationKey {
            // The key follows DisplayOrder, so reordering changes it, and every deleted item gets
            // "UserDefined-1".
            get { return SERIALIZATION_KEY + DisplayOrder.ToString(); }
        }
        #endregion
    }

    /// <summary>
    /// Checkbox column
    /// </summary>
    public class BSIColumnItemCheckmark : BSIColumnItem {
        /// <summary>
        /// Each subclass provides both constructors the factories call, one for each source form.
        /// </summary>
        internal BSIColumnItemCheckmark(BSIColumns pColumns, PDFDictionary pDict, int pRealIndex)
            : base(pColumns, pDict, pRealIndex) {
        }

        internal BSIColumnItemCheckmark(BSIColumns pColumns, XElement pXel)
            : base(pColumns, pXel) {
        }

        /// <summary>
        /// This name is written to the dictionary and to XML and is matched by the factories when
        /// reading.
        /// </summary>
        internal override string Subtype {
            get { return BSIColumnItem.KEY_CHECKMARK; }
        }

        /// <summary>
        /// Gets type of column item
        /// </summary>
        public override BSIColumnItemType Type {
            get { return BSIColumnItemType.Checkmark; }
        }
    }
}
