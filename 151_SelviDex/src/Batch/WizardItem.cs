/*
 * Holds one batch entry: source and destination files, layout, page setup name and file, the page
 * setup name to display, and the setup type. The constructor puts pRealSetupName into
 * PageSetupToDisplay and pPageSetup into PageSetup.
 */
namespace SelviDex.Batch
{
	internal class WizardItem {

        public WizardItem(string pSourceFile, string pLayout, string pPageSetup, string pRealSetupName, string pPageSetupFile, pbPageSetupTypeEnu pPageSetupType, string pDest) {
            m_sSourceFile = pSourceFile;
            m_sDestFile = pDest;
            m_sLayout = pLayout;
            m_sPageSetup = pPageSetup;
            m_sPageSetupFile = pPageSetupFile;
            PageSetupToDisplay = pRealSetupName;
            PageSetupType = pPageSetupType;
        }

        private string m_sSourceFile;
        private string m_sDestFile;
        private string m_sLayout;
        private string m_sPageSetup;
        private string m_sPageSetupFile;

        public string SourceFile {
            get {return m_sSourceFile;}
            set { m_sSourceFile = value; }
        }
        public string DestFile {
            get {return m_sDestFile;}
            set { m_sDestFile = value; }
        }
        public string Layout {
            get {return m_sLayout;}
            set { m_sLayout = value; }
        }
        public string PageSetupFile {
            get {return m_sPageSetupFile;}
            set { m_sPageSetupFile = value; }
        }
        /// <summary>
        /// PageSetup has no setter, so the name given at construction stays fixed even when
        /// PageSetupToDisplay or PageSetupType change later.
        /// </summary>
        public string PageSetup {
            get {return m_sPageSetup;}
        }
        public string PageSetupToDisplay { get; set; }
        public pbPageSetupTypeEnu PageSetupType { get; set; }
    }
}
