namespace Mirilix.Framework.Tabs.Markup
{
    using Mirilix.Utilities.GUI.TreeListView;

    /// <summary>
    /// This is a special textbox that reads pagenumbers
    /// </summary>
    public class TLSubItemPageBox : TLSubItemTextbox
    {
        #region Member Variables
        
        /// <summary>
        /// This index is used to sort by page order, while the label text may not sort in that
        /// order.
        /// </summary>
        private int m_iIndex;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pPageLabel">Label to be shown</param>
        /// <param name="pIndex">Page of the TOC</param>
        public TLSubItemPageBox(string pPageLabel, int pIndex)
            :
            base(pPageLabel, false)
        {
            m_iIndex = pIndex;
        }

        #endregion

        #region Methods 

        /// <summary>
        /// Compares this sub item with the specified one. Returns -1 if not same type
        /// </summary>
        public override int CompareTo(object obj)
        {
            // Rows are sorted by index, so labels such as "iv" and "1" follow document order.
            var oTLSSPageBox = obj as TLSubItemPageBox;
            if (oTLSSPageBox == null)
                return -1;
            else
                return m_iIndex.CompareTo(oTLSSPageBox.m_iIndex);
        }

        /// <summary>
        /// Clone
        /// </summary>
        public override ATLSubItem Clone()
        {
            // The label is carried across through the base text field and the index is copied
            // directly.
            return new TLSubItemPageBox(m_sText, m_iIndex)
            {
                m_oTLView = m_oTLView,
                m_oParent = null,
                m_oLocation = m_oLocation,
                m_iWidth = m_iWidth,
                m_bReadOnly = m_bReadOnly,
                m_oColumn = m_oColumn
            };
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets the page index of the TOC.
        /// </summary>
        public int PageIndex
        {
            get
            {
                return m_iIndex;
            }
        }
        #endregion

    }

}
