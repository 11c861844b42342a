/*
 * Fills a combo box with page setup choices and applies the chosen one to a page setup data
 * object. The list opens with the native and custom entries, followed by application setups and
 * then global ones. When the plugin's IntersectedPageSetup is null, everything works on the active
 * document. Otherwise each selected file's page setup is initialised and merged through
 * IntersectedPageSetup.Intersect, and the merged result is stored back on the plugin. PageSetup
 * resolves its object from the plugin on every read, and DataUpdater follows it; HandleOnOk
 * records the final selection and HandleOnCancel restores the page setup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Mirilix.Plugin.Localization;


namespace SelviDex.GUI
{
    public partial class PageSetupBase : ATabin
    {
        #region CONSTANTS

        /// <summary>
        /// Keys read from the page setup data to restore a saved choice; LoadPageSetups looks up
        /// the stored name and file only when the USE_PAGE_SETUP value is 3.
        /// </summary>
        const string USE_PAGE_SETUP = "UsePageSetup";
        const string PAGE_SETUP_FILENAME = "PageSetupFileName";
        const string PAGE_SETUP_NAME = "PageSetupName";

        #endregion

        #region MEMBER VARIABLES

        private DataHashUpdater m_oDataUpdater = null;
        IPageSetupDataHash m_oPageSetup = null;
        #endregion
        
        #region PROPERTIES
        /// <summary>
        /// Starts at 2 for the native and custom entries and grows by one for each application
        /// setup visited in the loops of LoadPageSetups. With three such setups it ends at 5; the
        /// saved entry added separately afterwards is not counted.
        /// </summary>
        public int ImportPageSetupIndex { get; set; }

        /// <summary>
        /// Each read re-resolves the object through GetPageSetup, so a value stored by the setter
        /// is returned only while m_oPlugin is null; otherwise the plugin's intersected setup or
        /// the active document's setup replaces it.
        /// </summary>
        public IPageSetupDataHash PageSetup
        {
            get
            {
                GetPageSetup();
                return m_oPageSetup;
            }
            set
            {
                m_oPageSetup = value;
            }
        }
        /// <summary>
        /// Created on first use and rebuilt whenever the hash code of the current PageSetup differs
        /// from that of the updater's Data, so it follows whichever object PageSetup now resolves
        /// to.
        /// </summary>
        public DataHashUpdater DataUpdater
        {
            get
            {
                if (m_oDataUpdater == null)
                {
                    m_oDataUpdater = new DataHashUpdater(PageSetup);
                }
                if (PageSetup.GetHashCode() != m_oDataUpdater.Data.GetHashCode())
                {
                    m_oDataUpdater = new DataHashUpdater(PageSetup);
                }
                return m_oDataUpdater;
            }
            private set
            {
                m_oDataUpdater = value;
            }
        }
        #endregion
        public PageSetupBase()
        {
            ImportPageSetupIndex = 2;
        }

        #region METHODS

        public virtual void HandleOnOk(ComboBox pComboBox, Action pAction)
        {
            // The caller's action runs before the selection is written, so anything it stores is
            // in place first.
            pAction();

            if (pComboBox.SelectedIndex != -1)
            {
                var item = (PageSetupListItem)pComboBox.SelectedItem;
                PageSetup.CurrentPageSetupName = item.Name;
                PageSetup.CurrentPageSetupFileName = item.FileName;
            }
            else
            {
                // With nothing selected, the stored name and file name are cleared to empty
                // strings.
                PageSetup.CurrentPageSetupName = String.Empty;
                PageSetup.CurrentPageSetupFileName = String.Empty;
            }

            // The chosen setup is pushed to the active document by name only when working on a
            // single document; when files are intersected, nothing is applied here.
            if (m_oPlugin.IntersectedPageSetup == null && pComboBox.SelectedIndex != -1)
            {
                var nativeDoc = this.m_oPlugin.GetActiveDoc();
                nativeDoc.PageSetup.Update(nativeDoc, ((PageSetupListItem)pComboBox.SelectedItem).Name);
            }
        }

        public virtual void HandleOnCancel()
        {
            this.PageSetup.Restore();
        }

        /// <summary>
        /// True when any document in the list has a full name equal to pFileName, ignoring case.
        /// </summary>
        private static bool IsFileSelected(IList<ANativeDoc> pSelectedFiles, string pFileName) => pSelectedFiles.Any((ANativeDoc nativeDoc) => {
            if (String.Compare(nativeDoc.FullName, pFileName, true) == 0)
            {
                return true;
            }
            return false;
        });
        public bool GlobalIsWritable { get; set; }
        public virtual void LoadPageSetups(ComboBox pPageSetups, Button pManageButton)
        {
            // Any exception while filling the list is caught and discarded, so the box keeps
            // whatever entries were added before it.
            try
            {
                // Reset on every load because the list is rebuilt from scratch.
                ImportPageSetupIndex = 2;
                GlobalIsWritable = APageSetup.IsGlobalWritable(this.m_oPlugin.GlobalConversionSettings.AppName);
                // Manage is enabled only when global page setups can be written for the
                // application.
                pManageButton.Enabled = GlobalIsWritable;

                pPageSetups.Items.Clear();

                String NativePageSetupName = PageSetup.NativePageSetupName;
                // Native and custom always take indexes 0 and 1;
                // HandlePageSetupSelection(ComboBox) depends on this order.
                pPageSetups.Items.Add(new PageSetupListItem(pbPageSetupTypeEnu.pbNativePageSetup, NativePageSetupName, -1, false));
                pPageSetups.Items.Add(new PageSetupListItem(pbPageSetupTypeEnu.pbCustomPageSetup, "Custom", -1, false));

                if (m_oPlugin.IntersectedPageSetup == null)
                {
                    var nativeDoc = this.m_oPlugin.GetActiveDoc();
                    var appPageSetups = nativeDoc.GetApplicationPageSetups();
                    bool appPageSetupExistsForThisFile = false;

                    int iSetup = PageSetup.GetInt(USE_PAGE_SETUP);
                    foreach (var appPageSetup in appPageSetups)
                    {
                        ImportPageSetupIndex++;
                        pPageSetups.Items.Add(new PageSetupListItem(pbPageSetupTypeEnu.pbApplicationCustomPageSetup,
                            appPageSetup.PageSetupName, appPageSetup.PageSetupName, appPageSetup.Filename, -1, true));
                        // While the stored setting is 3, look for the stored name among this
                        // document's application setups. A stored file name that is empty, or
                        // equal to the document's full name ignoring case, counts as this
                        // document.
                        if (iSetup == 3 && appPageSetupExistsForThisFile == false)
                        {
                            string pageSetupFileName = PageSetup.GetString(PAGE_SETUP_FILENAME);
                            if (String.Compare(pageSetupFileName, nativeDoc.FullName, true) == 0 ||
                                String.IsNullOrEmpty(pageSetupFileName))
                            {
                                string pageSetupName = PageSetup.GetString(PAGE_SETUP_NAME);
                                if (appPageSetup.PageSetupName == pageSetupName)
                                    appPageSetupExistsForThisFile = true;
                            }
                        }
                    }
                    // The saved setup was not among the document's own, so it is added anyway to
                    // stay selectable. It gets the ImportedTag suffix when the stored file name
                    // differs from the document's, for example a setup saved from another file.
                    if ((iSetup == 3) && (!appPageSetupExistsForThisFile))
                    {
                        string pageSetupName = PageSetup.GetString(PAGE_SETUP_NAME);
                        string pageSetupFileName = PageSetup.GetString(PAGE_SETUP_FILENAME);
                        string nativeName = nativeDoc.FullName;

                        string importedTag = String.Empty;
                        if (String.Compare(pageSetupFileName, nativeName, true) != 0)
                        {
                            importedTag = " (" + this.ImportedTag + ")";
                        }
                        pPageSetups.Items.Add(new PageSetupListItem(ATabin.pbPageSetupTypeEnu.pbApplicationCustomPageSetup, pageSetupName,
                            pageSetupName + importedTag, pageSetupFileName, -1, true));
                    }
                }
                else
                {
                    // With intersected files, each entry of PageSetupInfo is listed and labelled
                    // with ApplicationName when its file is one of the selected files, and with
                    // ImportedTag otherwise.
                    foreach (PageSetupItem item in this.PageSetup.PageSetupInfo)
                    {
                        this.ImportPageSetupIndex++;
                        if (IsFileSelected(this.m_oPlugin.SelectedFiles, item.PageSetupFileName))
                        {
                            pPageSetups.Items.Add(new PageSetupListItem(ATabin.pbPageSetupTypeEnu.pbApplicationCustomPageSetup, item.PageSetup,
                                item.PageSetup + " (" + this.ApplicationName + ")", item.PageSetupFileName, -1, true));
                        }
                        else
                        {
                            pPageSetups.Items.Add(new PageSetupListItem(ATabin.pbPageSetupTypeEnu.pbApplicationCustomPageSetup, item.PageSetup,
                                item.PageSetup + " (" + this.ImportedTag + ")", item.PageSetupFileName, -1, true));
                        }
                    }
                }

                // Global setups are loaded from the active document in single-document mode, or
                // from the first selected file when files are intersected.
                APageSetup pageSetup = null;
                if (this.m_oPlugin.IntersectedPageSetup == null)
                {
                    pageSetup = this.m_oPlugin.GetActiveDoc().PageSetup;
                    pageSetup.LoadGlobalPageSetups(this.m_oPlugin.GetActiveDoc());
                }
                else if (this.m_oPlugin.SelectedFiles.Count > 0)
                {
                    pageSetup = this.m_oPlugin.SelectedFiles[0].PageSetup;
                    pageSetup.LoadGlobalPageSetups(this.m_oPlugin.SelectedFiles[0]);
                }

                string[] items = pageSetup.GlobalPageSetupNames;
                for (int i = 0; i < items.Length; i++)
                {
                    // Global entries carry their position as Index and are read-only when globals
                    // cannot be written, which makes ToString add the read-only suffix.
                    pPageSetups.Items.Add(new PageSetupListItem(ATabin.pbPageSetupTypeEnu.pbGlobalPageSetup, items[i], i, !this.GlobalIsWritable));
                }
            }
            catch (Exception) { }

        }

        public virtual void HandlePageSetupSelection(pbPageSetupTypeEnu pPageSetupType)
        {
            if (m_oPlugin.IntersectedPageSetup != null)
            {
                // Builds a fresh merge: the existing PageSetupInfo list carries over, and each
                // selected document is initialised with the chosen type and intersected in turn.
                IntersectedPageSetup oPageSetup = new IntersectedPageSetup();
                oPageSetup.PageSetupInfo = this.PageSetup.PageSetupInfo;

                foreach (var nativeDoc in m_oPlugin.SelectedFiles)
                {
                    nativeDoc.PageSetup.Initialize(nativeDoc, pPageSetupType);
                    oPageSetup.Intersect(nativeDoc.PageSetup);
                    // CurrentPageType keeps the first document's value while later documents agree
                    // ignoring case; any mismatch sets it to empty, and empty then never matches
                    // again. For example, "A4" then "a4" gives "A4", while "A4" then "Letter"
                    // gives "".
                    if (oPageSetup.CurrentPageType == null)
                    {
                        oPageSetup.CurrentPageType = nativeDoc.CurrentPageType;
                    }
                    else if (String.Compare(oPageSetup.CurrentPageType, nativeDoc.CurrentPageType, true) != 0)
                    {
                        oPageSetup.CurrentPageType = String.Empty;
                    }
                }
                this.PageSetup = oPageSetup;
                PageSetup.PageSetupInfo = oPageSetup.PageSetupInfo;
                // Storing the result on the plugin makes later PageSetup reads resolve to it.
                m_oPlugin.IntersectedPageSetup = oPageSetup;
            }
            else
            {
                var nativeDoc = this.m_oPlugin.GetActiveDoc();
                nativeDoc.PageSetup.Initialize(nativeDoc, pPageSetupType);
                this.PageSetup = nativeDoc.PageSetup;
            }
        }

        public virtual void HandleApplicationAndGlogalPageSetup(ComboBox pPageSetupBox)
        {
            PageSetupListItem item = pPageSetupBox.SelectedItem as PageSetupListItem;
            if (item != null)
            {
                // Tracks the last processed document; it stays null when no files are selected,
                // and the current page setup is then left unchanged.
                ANativeDoc nativeDoc = null;
                if (m_oPlugin.IntersectedPageSetup != null)
                {
                    IntersectedPageSetup oPageSetup = new IntersectedPageSetup();
                    // Captured before the loop so the list can be put on the new merged setup.
                    IList<PageSetupItem> pageSetupInfo = this.PageSetup.PageSetupInfo;
                    foreach (var doc in m_oPlugin.SelectedFiles)
                    {
                        nativeDoc = doc;
                        // Application entries are initialised from their file name and name; every
                        // other type is treated as a global setup looked up by name.
                        if (item.PageSetupType == pbPageSetupTypeEnu.pbApplicationCustomPageSetup)
                        {
                            nativeDoc.PageSetup.Initialize(nativeDoc, pbPageSetupTypeEnu.pbApplicationCustomPageSetup,
                                item.FileName, item.Name);
                        }
                        else
                        {
                            nativeDoc.PageSetup.InitalizeGlobal(nativeDoc, ((PageSetupListItem)pPageSetupBox.SelectedItem).Name);
                        }

                        oPageSetup.Intersect(nativeDoc.PageSetup);
                    }
                    if (nativeDoc != null)
                    {
                        oPageSetup.Intersect(nativeDoc.PageSetup);
                        this.PageSetup = oPageSetup;
                        oPageSetup.PageSetupInfo = pageSetupInfo;
                        m_oPlugin.IntersectedPageSetup = oPageSetup;
                    }
                }
                else
                {
                    nativeDoc = m_oPlugin.GetActiveDoc();
                    if (item.PageSetupType == pbPageSetupTypeEnu.pbApplicationCustomPageSetup)
                    {
                        nativeDoc.PageSetup.Initialize(nativeDoc, pbPageSetupTypeEnu.pbApplicationCustomPageSetup,
                            item.FileName, item.Name);
                    }
                    else
                    {
                        nativeDoc.PageSetup.InitalizeGlobal(nativeDoc, ((PageSetupListItem)pPageSetupBox.SelectedItem).Name);
                    }

                    this.PageSetup = nativeDoc.PageSetup;
                }
            }
        }

        public virtual void HandlePageSetupSelection(ComboBox pPageSetupBox, Action pAction)
        {
            // Indexes 0 and 1 are the native and custom entries added first by LoadPageSetups. Any
            // other index, including -1 when nothing is selected, goes to the application and
            // global handler, which does nothing without a selected item.
            switch (pPageSetupBox.SelectedIndex)
            {
                case 0:
                    HandlePageSetupSelection(pbPageSetupTypeEnu.pbNativePageSetup);
                    break;
                case 1:
                    HandlePageSetupSelection(pbPageSetupTypeEnu.pbCustomPageSetup);
                    break;
                default:
                    HandleApplicationAndGlogalPageSetup(pPageSetupBox);
                    break;
            }
            // The caller's action runs after the page setup has been switched.
            pAction();
        }
        
        private void GetPageSetup()
        {
            // Without a plugin the field is left as it is, so the value from the PageSetup setter
            // is kept.
            if (m_oPlugin == null)
            {
                return;
            }

            if (m_oPlugin.IntersectedPageSetup != null)
            {
                m_oPageSetup = m_oPlugin.IntersectedPageSetup;
            }
            else
            {
                var nativeDoc = m_oPlugin.GetActiveDoc();
                // Null when there is no active document.
                m_oPageSetup = nativeDoc != null ? nativeDoc.PageSetup : null;
            }
        }
        #endregion
    }

    /// <summary>
    /// Combo box entry for one page setup: Name identifies it, DisplayName is what the list shows,
    /// and FileName ties application setups to a document.
    /// </summary>
    public class PageSetupListItem : IComparable
    {
        private pbPageSetupTypeEnu m_ePageSetupType;
        private String m_sName;
        private int m_iIndex;
        private Boolean m_bReadOnly;
        private string m_sDisplayName;
        private string m_sFileName;

        /// <summary>
        /// For entries with no file: the display name is the name itself and the file name is
        /// empty.
        /// </summary>
        public PageSetupListItem(pbPageSetupTypeEnu pPageSetupTypeEnu, String pName, int pIndex, Boolean pReadOnly)
            : this(pPageSetupTypeEnu, pName, pName, String.Empty, pIndex, pReadOnly)
        {
        }

        public PageSetupListItem(pbPageSetupTypeEnu pPageSetupTypeEnu, String pName, string pDisplayName, string pFileName, int pIndex, Boolean pReadOnly)
        {
            m_ePageSetupType = pPageSetupTypeEnu;
            m_sName = pName;
            m_iIndex = pIndex;
            m_bReadOnly = pReadOnly;
            // Only the display text passes through Utilities.GetLocalizedKeyword; Name keeps the
            // raw value used for equality and for applying the setup.
            m_sDisplayName = Utilities.GetLocalizedKeyword(pDisplayName);
            m_sFileName = pFileName;
        }

        /// <summary>
        /// Two entries are equal when both are PageSetupListItem objects with the same Name,
        /// whatever their type, file or index. GetHashCode hashes the same Name, so hashing agrees
        /// with equality.
        /// </summary>
        public override bool Equals(object obj)
        {
            return (obj != null) ?
                obj is PageSetupListItem && ((PageSetupListItem)obj).m_sName == m_sName :
                base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return (m_sName != null) ? m_sName.GetHashCode() : 0;
        }

        public override string ToString()
        {
            string extra = String.Empty;

            // The read-only suffix is shown only for global setups; read-only application entries
            // get no suffix.
            if (m_bReadOnly && m_ePageSetupType == pbPageSetupTypeEnu.pbGlobalPageSetup)
            {
                extra = " " + CoreLoc.Translated.PageSetupMsgReadOnly;
            }

            return m_sDisplayName + extra;
        }
        #region PROPERTIES

        public pbPageSetupTypeEnu PageSetupType
        {
            get { return m_ePageSetupType; }
            set { m_ePageSetupType = value; }
        }

        public string Name
        {
            get { return m_sName; }
            set { m_sName = value; }
        }

        public string DisplayName
        {
            get { return m_sDisplayName; }
            set { m_sDisplayName = value; }
        }

        public string FileName
        {
            get { return m_sFileName; }
            set { m_sFileName = value; }
        }
 
        public int Index
        {
            get { return m_iIndex; }
            set { m_iIndex = value; }
        }

        #endregion

        #region IComparable Members

        /// <summary>
        /// Orders by Index only. The native, custom and application entries all use -1, so they
        /// sort before the global entries, which are numbered from 0.
        /// </summary>
        public int CompareTo(object obj)
        {
            var comparing = (PageSetupListItem)obj;
            return Index.CompareTo(comparing.Index);
        }

        #endregion
    }
}
