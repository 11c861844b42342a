namespace DradeZa.Fonts
{
    #region Class Info Item

    /// <summary>
    /// Represents a single font's attributes for the font list
    /// </summary>
    public class FontInfoItem
    {
        /// <summary>
        /// Font name (e.g. Times New Roman - Bold)
        /// </summary>
        private string m_Name;
        
        /// <summary>
        /// True if the font program is embedded completely or partially in the
        /// PDF file
        /// </summary>
        private bool m_Embedded;
        
        /// <summary>
        /// True if only a subset of the font program is embedded in the PDF file
        /// </summary>
        private bool m_Subset;
        
        /// <summary>
        /// Font subset tag.
        /// </summary>
        private string m_SubsetPrefix;
        
        /// <summary>
        /// Default font type (e.g. Type1, TrueType, etc.)
        /// </summary>
        private string m_FontType;
        
        /// <summary>
        /// Font encoding 
        /// </summary>
        private string m_Encoding;
        
        /// <summary>
        /// Actual font
        /// </summary>
        private string m_ActualName;
        
        /// <summary>
        /// Actual font type
        /// </summary>
        private string m_ActualFontType;
        
        /// <summary>
        /// Constructor. It is internal. The item should only be created via
        /// the CustomFont class.
        /// </summary>
        internal FontInfoItem(string pName, bool pEmbedded, bool pSubset, string pSubsetPrefix,
                              string pFontType, string pEncoding, string pActualName,
                              string pActualFontType)
        {
            // Stores every value as given, with no checks, so null names or prefixes pass through
            // unchanged and must be handled by whoever reads them.
            m_Name = pName;
            m_Embedded = pEmbedded;
            m_Subset = pSubset;
            m_SubsetPrefix = pSubsetPrefix;
            m_FontType = pFontType;
            m_Encoding = pEncoding;
            // The actual name and type describe the font used in place of the named one, so they
            // may differ from the name and font type above.
            m_ActualName = pActualName;
            m_ActualFontType = pActualFontType;
        }
        
        /// <summary>
        /// Font name
        /// </summary>
        public string Name
        {
            get
            {
                // All properties are read-only, so an item cannot be changed once created; a
                // change of font state means building a new item.
                return m_Name;
            }
        }
        
        /// <summary>
        /// Embedded flag
        /// </summary>
        public bool Embedded
        {
            get
            {
                // Embedded is true for a partial embedding as well, so a subset font has both this
                // flag and Subset set.
                return m_Embedded;
            }
        }
        
        /// <summary>
        /// Subset flag
        /// </summary>
        public bool Subset
        {
            get
            {
                return m_Subset;
            }
        }
        
        /// <summary>
        /// Subset prefix
        /// </summary>
        public string SubsetPrefix
        {
            get
            {
                return m_SubsetPrefix;
            }
        }
        
        /// <summary>
        /// Font type
        /// </summary>
        public string FontType
        {
            get
            {
                return m_FontType;
            }
        }
        
        /// <summary>
        /// Encoding
        /// </summary>
        public string Encoding
        {
            get
            {
                return m_Encoding;
            }
        }
        
        /// <summary>
        /// Actual name
        /// </summary>
        public string ActualName
        {
            get
            {
                return m_ActualName;
            }
        }
        
        /// <summary>
        /// Actual type
        /// </summary>
        public string ActualFontType
        {
            get
            {
                return m_ActualFontType;
            }
        }
    }
    #endregion
}
