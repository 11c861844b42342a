/*
 * Wraps one user-defined column's PDF dictionary and reads and writes its Name, Multiline,
 * DisplayOrder and Deleted entries through properties, with no field copies. Every setter first
 * calls SetModified on the owning BSIColumns, and changing DisplayOrder also asks the owner to
 * ReorderColumns. The owner must therefore already be in the state the constructor summaries
 * require. ToDictionary hands back the same dictionary the properties edit. GetRealIndex returns
 * the index fixed at construction, which display-order changes never touch.
 */
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography;
using DradeZa;
using DradeZa.PDFTypes;

namespace DradeZa
{
	public class BSIColumnItem
	{
        public const string SERIALIZATION_KEY = "UserDefined";  //This is saved as a custom column. Followed by the display order.. example "UserDefined0" "UserDefined1" etc.
		private BSIColumns m_Columns;
        private PDFDictionary m_Dictionary;
        private int m_RealIndex;
        /// <summary>
        /// The passed BSIColumns must has already been fired with a beginIncrement
        /// </summary>
        /// <param name="pColumns"></param>
        /// <param name="pDict"></param>
        /// <param name="pRealIndex"></param>
        internal BSIColumnItem(BSIColumns pColumns, PDFDictionary pDict, int pRealIndex)
        {
            m_Columns = pColumns;
            m_Dictionary = pDict;
            m_RealIndex = pRealIndex;
        }
        /// <summary>
        /// The passed BSIColumns must has already been fired with a beginIncrement
        /// </summary>
        /// <param name="pColumns"></param>
        /// <param name="pName"></param>
        /// <param name="pMultiline"></param>
        /// <param name="pDeleted"></param>
        /// <param name="pDisplayOrder"></param>
        internal BSIColumnItem(BSIColumns pColumns, string pName, bool pMultiline, bool pDeleted, int pDisplayOrder, int pRealIndex)
        {
            m_Columns = pColumns;
            m_Dictionary = new PDFDictionary();
            m_Dictionary.Set("Name", new PDFString(pName, PDFStringEncodeEnum.NONE));
            m_Dictionary.Set("Multiline", new PDFBool(pMultiline));
            m_Dictionary.Set("DisplayOrder", new PDFNumber(pDisplayOrder));
            // Deleted is written only when true, and an absent entry reads as false through the
            // Deleted getter.
            if (pDeleted)
            {
                m_Dictionary.Set("Deleted", new PDFBool(true));
            }
            m_RealIndex = pRealIndex;
        }
        internal PDFDictionary ToDictionary()
        {
            // Returns the live dictionary, not a copy, so later property changes show up in
            // whatever holds it.
            return m_Dictionary;
        }
        internal int GetRealIndex()
        {
            return m_RealIndex;
        }
        public string Name
        {
            get
            {
                PDFString name = m_Dictionary.Get("Name") as PDFString;
                if(name  != null)
                {
                    return name.GetString();
                }
                return null;
            }
            set
            {
                // A null name is ignored entirely: nothing is stored and the owner is not marked
                // modified.
                if (value != null)
                {
                    m_Columns.SetModified();
                    m_Dictionary.Set("Name", new PDFString(value, PDFStringEncodeEnum.NONE));
                }
            }
        }
        public int DisplayOrder
        {
            get
            {
                PDFNumber number = m_Dictionary.Get("DisplayOrder") as PDFNumber;
                if (number != null)
                {
                    return number.GetIntValue();
                }
                // Returns -1 when the entry is missing or is not a number, the same value a
                // deleted column gets.
                return -1;
            }
            set
            {
                // ReorderColumns runs after the new number is stored, so it sees this column's
                // updated order.
                m_Columns.SetModified();
                m_Dictionary.Set("DisplayOrder", new PDFNumber(value));
                m_Columns.ReorderColumns();
            }
        }
        public bool Multiline
        {
            get
            {
                PDFBool multiline = m_Dictionary.Get("Multiline") as PDFBool;
                // A missing or non-boolean entry counts as multiline, so columns default to true.
                return multiline == null || multiline.GetValue();
            }
            set
            {
                m_Columns.SetModified();
                m_Dictionary.Set("Multiline", new PDFBool(value));
            }
        }
        public bool Deleted
        {
            get
            {
                PDFBool deleted = m_Dictionary.Get("Deleted") as PDFBool;
                return deleted != null && deleted.GetValue();
            }
            internal set
            {
                m_Columns.SetModified();
                m_Dictionary.Set("Deleted", new PDFBool(value));
                // Deleting also sets DisplayOrder to -1 directly, without calling ReorderColumns.
                // Setting Deleted back to false leaves the order at -1 until DisplayOrder is set
                // again.
                if (value == true) {
                    m_Dictionary.Set("DisplayOrder", new PDFNumber(-1));
                }
            }
        }
        public string SerializationKey
        {
            get
            {
                // The key follows the current DisplayOrder, so it changes when the column moves.
                // Order 3 gives "UserDefined3", while a deleted column or one without an order
                // gives "UserDefined-1".
                return SERIALIZATION_KEY + DisplayOrder.ToString();
            }
        }
    }
}
