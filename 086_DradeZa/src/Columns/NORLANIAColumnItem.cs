/*
 * Wraps one column definition stored as a PDF dictionary and converts it to and from an XML
 * element and a flat string map. The static factories read the Subtype key or attribute and choose
 * the concrete subclass. A missing or unknown subtype falls back to the text column. FromData
 * builds a dictionary holding only the subtype, then lets SetData fill in the rest. Property
 * setters call Edit on the owning columns object before changing the dictionary, and the
 * DisplayOrder setter also asks it to re-sort its items.
 */
using Mirilix.Core.Localization;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;

namespace DradeZa.Columns
{
    /// <summary>
    /// Represents a single column item.
    /// </summary>
    public abstract class NORLANIAColumnItem
    {
        public const string SERIALIZATION_KEY = "UserDefined";
        /// <summary>
        /// Used only as the XML attribute that holds the real index; it is never written to the
        /// dictionary.
        /// </summary>
        private const string KEY_INDEX = "Index";
        public const string KEY_NAME = "Name";
        public const string KEY_DISPLAYORDER = "DisplayOrder";
        public const string KEY_SUBTYPE = "Subtype";
        public const string KEY_DEFAULT_VALUE = "DefaultValue";
        /// <summary>
        /// Written to the dictionary and to XML, but unlike Name, DisplayOrder and DefaultValue it
        /// is not carried by GetData or SetData.
        /// </summary>
        private const string KEY_DELETED = "Deleted";
        public const string KEY_TEXT = "Text";
        /// <summary>
        /// The factories match the Subtype value against these six names; any other name ends up as
        /// a text column.
        /// </summary>
        public const string KEY_CHECKMARK = "Checkmark";
        public const string KEY_CHOICE = "Choice";
        public const string KEY_DATE = "Date";
        public const string KEY_FORMULA = "Formula";
        public const string KEY_NUMBER = "Number";

        public enum NORLANIAColumnItemType
        {
            Text,
            Checkmark,
            Choice,
            Date,
            Formula,
            Number
        }

        /// <summary>
        /// Owning collection; setters call its Edit before every change, so it must be set before
        /// any property is assigned.
        /// </summary>
        protected NORLANIAColumns m_oColumns;
        internal PDFDictionary m_oDict;
        /// <summary>
        /// Index supplied by the caller or read from the XML Index attribute; it is kept only here,
        /// not in the dictionary.
        /// </summary>
        private int m_iRealIndex;

        /// <summary>
        /// The XML constructor reads this while base construction is still running, so an
        /// implementation must not depend on subclass fields.
        /// </summary>
        internal abstract string Subtype { get; }
        public abstract NORLANIAColumnItemType Type { get; }

        #region Object Instantiations
        /// <summary>
        /// The dictionary is kept by reference, not copied, so the item reads and writes the
        /// caller's dictionary directly.
        /// </summary>
        internal static NORLANIAColumnItem FromDictionary(NORLANIAColumns pColumns, PDFDictionary pDict, int pRealIndex)
        {
            if (pDict[KEY_SUBTYPE] is PDFName oType)
            {
                switch (oType.Value)
                {
                    case KEY_CHECKMARK:
                        return new NORLANIAColumnItemCheckmark(pColumns, pDict, pRealIndex);
                    case KEY_CHOICE:
                        return new NORLANIAColumnItemChoice(pColumns, pDict, pRealIndex);
                    case KEY_DATE:
                        return new NORLANIAColumnItemDate(pColumns, pDict, pRealIndex);
                    case KEY_FORMULA:
                        return new NORLANIAColumnItemFormula(pColumns, pDict, pRealIndex);
                    case KEY_NUMBER:
                        return new NORLANIAColumnItemNumber(pColumns, pDict, pRealIndex);
                    default:
                    case KEY_TEXT:
                        return new NORLANIAColumnItemText(pColumns, pDict, pRealIndex);
                }
            }
            // This can still be a legacy column (pre g13), so we just set it as a text column
            else
            {
                return new NORLANIAColumnItemText(pColumns, pDict, pRealIndex);
            }
        }

        /// <summary>
        /// Requires a Subtype entry, otherwise the indexer throws KeyNotFoundException. Only the
        /// subtype is placed in the new dictionary here; the virtual SetData applies the rest, so
        /// subclass overrides run as well.
        /// </summary>
        internal static NORLANIAColumnItem FromData(NORLANIAColumns pColumns, Dictionary<string, string> pData, int pRealIndex)
        {
            var oDict =  new PDFDictionary();
            var strSubtype = pData[KEY_SUBTYPE];
            oDict[KEY_SUBTYPE] = new PDFName(strSubtype);
            var pItem = FromDictionary(pColumns, oDict, pRealIndex);
            pItem.SetData(pData);
            return pItem;
        }

        /// <summary>
        /// Reads the Subtype attribute, and a missing attribute is treated the same as the text
        /// subtype.
        /// </summary>
        internal static NORLANIAColumnItem FromXElement(NORLANIAColumns pColumns, XElement pXel)
        {
            var oType = KEY_TEXT;
            var oAttrType = pXel.Attribute(KEY_SUBTYPE);

            if (oAttrType != null)
            {
                oType = oAttrType.Value;
            }

            switch (oType)
            {
                case KEY_CHECKMARK:
                    return new NORLANIAColumnItemCheckmark(pColumns, pXel);
                case KEY_CHOICE:
                    return new NORLANIAColumnItemChoice(pColumns, pXel);
                case KEY_DATE:
                    return new NORLANIAColumnItemDate(pColumns, pXel);
                case KEY_FORMULA:
                    return new NORLANIAColumnItemFormula(pColumns, pXel);
                case KEY_NUMBER:
                    return new NORLANIAColumnItemNumber(pColumns, pXel);
                default:
                case KEY_TEXT:         
                    return new NORLANIAColumnItemText(pColumns, pXel);
            }
        }

        #endregion
        #region Constructor

        internal NORLANIAColumnItem(NORLANIAColumns pColumns, PDFDictionary pDict, int pRealIndex)
        {
            m_oColumns = pColumns;
            m_oDict = pDict;
            m_iRealIndex = pRealIndex;
        }

        /// <summary>
        /// Index, Name, DisplayOrder and Deleted are required. A missing one gives a null reference
        /// when its Value is read, and an unreadable number or boolean makes Parse throw. Only
        /// DefaultValue is optional.
        /// </summary>
        internal NORLANIAColumnItem(NORLANIAColumns pColumns, XElement pXel)
        {
            m_oColumns = pColumns;
            m_oDict = new PDFDictionary();

            var iIndex = int.Parse(pXel.Attribute(KEY_INDEX).Value);
            var strName = pXel.Element(KEY_NAME).Value;
            var iDisplayOrder = int.Parse(pXel.Element(KEY_DISPLAYORDER).Value);
            var bDeleted = bool.Parse(pXel.Element(KEY_DELETED).Value);
            
            var oDefaultElem = pXel.Element(KEY_DEFAULT_VALUE);
            var strDefaultValue = oDefaultElem != null ? oDefaultElem.Value : string.Empty;

            m_oDict[KEY_SUBTYPE] = new PDFName(Subtype);
            m_oDict[KEY_NAME] = new PDFTextString(strName).Encode();
            m_oDict[KEY_DISPLAYORDER] = new PDFNumberInt(iDisplayOrder);
            
            // The default value may be null, for example in a new Number column
            if (!string.IsNullOrEmpty(strDefaultValue))
            {
                m_oDict[KEY_DEFAULT_VALUE] = new PDFTextString(strDefaultValue).Encode();
            }
            
            // Deleted is stored only when it is true, because the getter already reads a missing
            // key as false. DisplayOrder is taken from the XML unchanged here, even for a deleted
            // item.
            if (bDeleted)
                m_oDict[KEY_DELETED] = new PDFBool(true);

            m_iRealIndex = iIndex;
        }
        #endregion
        #region Other methods
        /// <summary>
        /// Saves the column item to xml.
        /// </summary>
        internal virtual void SaveToXml(XmlWriter pXmlTextWriter)
        {
            // Attributes must come first because XmlWriter cannot add attributes after element
            // content has been written. The caller must already have opened the element.
            pXmlTextWriter.WriteAttributeString(KEY_INDEX, m_iRealIndex.ToString());
            pXmlTextWriter.WriteAttributeString(KEY_SUBTYPE, Subtype);
            pXmlTextWriter.WriteElementString(KEY_NAME, Name);
            pXmlTextWriter.WriteElementString(KEY_DISPLAYORDER, DisplayOrder.ToString());

            // An empty default is left out, which matches the constructor reading a missing
            // element as empty.
            string strDefaultValue = DefaultValue;
            if (!string.IsNullOrEmpty(strDefaultValue))
                pXmlTextWriter.WriteElementString(KEY_DEFAULT_VALUE, strDefaultValue);

            pXmlTextWriter.WriteElementString(KEY_DELETED, Deleted.ToString());
        }

        /// <summary>
        /// Return data as a dictionary
        /// </summary>
        /// <returns>the data</returns>
        public Dictionary<string, string> GetData()
        {
            var oData = new Dictionary<string, string>();
            GetData(oData);
            return oData;
        }

        /// <summary>
        /// Adds some data about this column to the given dictionary.
        /// </summary>
        protected virtual void GetData(Dictionary<string, string> pData)
        {
            // Add throws on a duplicate key, so the dictionary passed in must not already hold
            // these keys. Deleted and the real index are not included.
            pData.Add(KEY_SUBTYPE, Subtype);
            pData.Add(KEY_DISPLAYORDER, DisplayOrder.ToString());
            pData.Add(KEY_NAME, Name);

            string strDefaultValue = DefaultValue;
            if (!string.IsNullOrEmpty(strDefaultValue))
                pData.Add(KEY_DEFAULT_VALUE, strDefaultValue);
        }

        /// <summary>
        /// Sets the data of this column, which can be used to update the column item externally.
        /// </summary>
        internal protected virtual void SetData(Dictionary<string, string> pData)
        {
            // An absent display order or name leaves the stored value unchanged, but an absent
            // default value removes the stored one. Unlike the property setters, this neither
            // calls Edit nor re-sorts. A malformed display order makes int.Parse throw.
            string strDisplayOrder;
            if (pData.TryGetValue(KEY_DISPLAYORDER, out strDisplayOrder))
                m_oDict[KEY_DISPLAYORDER] = new PDFNumberInt(int.Parse(strDisplayOrder));

            string strName;
            if (pData.TryGetValue(KEY_NAME, out strName))
                m_oDict[KEY_NAME] = new PDFTextString(strName).Encode();

            string strDefaultValue;
            if (pData.TryGetValue(KEY_DEFAULT_VALUE, out strDefaultValue))
                m_oDict[KEY_DEFAULT_VALUE] = new PDFTextString(strDefaultValue).Encode();
            else
                m_oDict.Remove(KEY_DEFAULT_VALUE);
        }
        #endregion
        #region Properties

        internal PDFDictionary Dict
        {
            get { return m_oDict; }
        }

        internal int RealIndex
        {
            get { return m_iRealIndex; }
        }

        public string Name
        {
            get
            {
                // Returns null when the entry is missing or is not a PDF string.
                if (m_oDict[KEY_NAME] is PDFString oStr)
                {
                    return new PDFTextString(oStr).Value;
                }

                return null;
            }
            set
            {
                // A null value is ignored, so a name cannot be cleared through this setter.
                if (value == null) return;
                m_oColumns.Edit();
                m_oDict[KEY_NAME] = new PDFTextString(value).Encode();
            }
        }

        public int DisplayOrder
        {
            get
            {
                if (m_oDict[KEY_DISPLAYORDER] is PDFNumber oNum)
                {
                    return oNum.ValueInt;
                }
                // -1 is also the value the Deleted setter stores, so a deleted item and a missing
                // entry read the same.
                return -1;
            }
            set
            {
                m_oColumns.Edit();
                m_oDict[KEY_DISPLAYORDER] = new PDFNumberInt(value);
                // The sort runs after the new value is stored, so the collection orders by the
                // updated number.
                m_oColumns.SortColumnItems();
            }
        }

        public string DefaultValue
        {
            get
            {
                if (m_oDict[KEY_DEFAULT_VALUE] is PDFString oStr)
                {
                    return new PDFTextString(oStr).Value;
                }
                // Returns empty rather than null, so HasDefaultValue is false both when there is
                // no entry and when the entry holds an empty string.
                return string.Empty;
            }
            set
            {
                if (value == null) return;
                m_oColumns.Edit();
                m_oDict[KEY_DEFAULT_VALUE] = new PDFTextString(value).Encode();
            }
        }

        /// <summary>
        /// If there is no default value, false is returned.
        /// </summary>
        public virtual bool HasDefaultValue
        {
            get { return !string.IsNullOrEmpty(DefaultValue);}
        }

        public bool Deleted
        {
            get
            {
                var oBool = m_oDict[KEY_DELETED] as PDFBool;
                return oBool != null && oBool.Value;
            }
            internal set
            {
                m_oColumns.Edit();
                // Deleting forces the display order to -1 without re-sorting. Setting the value
                // back to false leaves the display order as it is.
                m_oDict[KEY_DELETED] = new PDFBool(value);
                if (value)
                    m_oDict[KEY_DISPLAYORDER] = new PDFNumberInt(-1);                
            }
        }

        /// <summary>
        /// Gets the key used to store and read the value of this column item.
        /// </summary>
        public string SerializationKey
        {
            // Follows the display order. For example, order 2 gives "UserDefined2" and a deleted
            // item gives "UserDefined-1", so the key changes whenever the order changes.
            get { return SERIALIZATION_KEY + DisplayOrder.ToString(); }
        }

        #endregion
    }
}
