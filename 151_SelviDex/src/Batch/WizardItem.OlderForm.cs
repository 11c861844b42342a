namespace SelviDex.Batch
{
    /// <summary>
    /// class to hold drawings and pagesetup combination.
    /// </summary>
    internal class WizardItem
    {
        /// <summary>
        /// Holds one source file, layout and page setup combination for the batch. Every value
        /// except PageSetup can be changed after construction.
        /// </summary>
        private string m_sSourceFile;
        private string m_sDestFile;
        private string m_sLayout;
        private string m_sPageSetup;
        private string m_sPageSetupFile;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pSourceFile">source file</param>
        /// <param name="pLayout">drawing layout</param>
        /// <param name="pPageSetup">PS to use as a combo item. (not displayable)</param>
        /// <param name="pRealSetupName">page setup name to display</param>
        /// <param name="pPageSetupFile">ps file name either native or PackageCustom.xml</param>
        /// <param name="pPageSetupType">Page setup type enum. (Native/Global/Custom)</param>
        /// <param name="pDest">destination PDF file</param> 
        public WizardItem(string pSourceFile, string pLayout, string pPageSetup, string pRealSetupName, 
            string pPageSetupFile, pbPageSetupTypeEnu pPageSetupType, string pDest)
        {
            m_sSourceFile = pSourceFile;
            m_sDestFile = pDest;
            m_sLayout = pLayout;
            // pPageSetup is the key used as a combo item and is not shown to the user. The name
            // shown to the user comes from pRealSetupName.
            m_sPageSetup = pPageSetup;
            m_sPageSetupFile = pPageSetupFile;
            this.PageSetupToDisplay = pRealSetupName;
            this.PageSetupType = pPageSetupType;

        }

        public string SourceFile
        {
            get { return m_sSourceFile; }
            set { m_sSourceFile = value; }
        }

        public string DestFile
        {
            get { return m_sDestFile; }
            set { m_sDestFile = value; }
        }

        public string Layout
        {
            get { return m_sLayout; }
            set { m_sLayout = value; }
        }

        public string PageSetupFile
        {
            get { return m_sPageSetupFile;  }
            set { m_sPageSetupFile = value; }
        }

        /// <summary>
        /// This is read-only, so the combo key stays fixed for the item's life while the display
        /// name and type can change.
        /// </summary>
        public string PageSetup
        {
            get { return m_sPageSetup; }
        }

        public string PageSetupToDisplay { get; set; }

        public pbPageSetupTypeEnu PageSetupType { get; set; }
    }
}
