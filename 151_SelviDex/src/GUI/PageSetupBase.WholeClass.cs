/*
 * Fills a page setup combo box and applies the user's choice in one of two modes: when the plugin
 * holds an intersected page setup it acts on every selected file and merges their settings,
 * otherwise it acts on the active document. LoadPageSetups builds the list in a fixed order
 * (native, custom, application setups, an optional imported entry, then global setups).
 * HandlePageSetupSelection relies on that order, sending index 0 and 1 to a type switch and every
 * other index to name-based loading. The PageSetup getter re-reads the plugin on each call, so the
 * plugin's mode decides which object every method works on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Mirilix.Plugin.Localization;

namespace SelviDex.GUI
{
    public class PageSetupBase : ATabin
    {
        /// <summary>
        /// Keys read from PageSetup through GetInt and GetString to find the previously used page
        /// setup.
        /// </summary>
        private const string USE_PAGE_SETUP = "UsePageSetup";

        private const string PAGE_SETUP_FILENAME = "PageSetupFileName";
        private const string PAGE_SETUP_NAME = "PageSetupName";

        /// <summary>
        /// Combo index where an imported page setup entry lands; it starts after the two fixed
        /// entries and grows by one per application page setup listed.
        /// </summary>
        public int ImportPageSetupIndex { get; set; }

        public PageSetupBase()
        {
            ImportPageSetupIndex = 2;
        }

        /// <summary>
        /// Set by LoadPageSetups; decides whether the manage button is enabled and whether global
        /// entries show the read-only marker.
        /// </summary>
        public bool GlobalIsWritable { get; set; }

        private IPageSetupDataHash m_oPageSetup;

        /// <summary>
        /// The getter calls GetPageSetup first, so a value given to the setter is kept only while
        /// there is no plugin; otherwise the plugin's intersected setup or the active document's
        /// setup replaces it.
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

        private DataHashUpdater m_oDataUpdater;

        /// <summary>
        /// Built lazily around PageSetup and rebuilt whenever PageSetup's hash code differs from
        /// the wrapped data's, so swapping in another page setup object gets a new updater when the
        /// hash codes differ.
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
            private set { m_oDataUpdater = value; }
        }

        /// <summary>
        /// The base implementations return empty text, so labels built from them read as the name
        /// followed by an empty pair of parentheses unless a subclass overrides these.
        /// </summary>
        public virtual string ApplicationName
        {
            get { return String.Empty; }
        }

        public virtual string ImportedTag
        {
            get { return String.Empty; }
        }

        /// <summary>
        /// Runs pAction before storing the choice, then records the selected item's Name and
        /// FileName in PageSetup, or empty strings when nothing is selected; only in
        /// single-document mode is the active document's page setup also updated by the selected
        /// name.
        /// </summary>
        public virtual void HandleOnOk(ComboBox pComboBox, Action pAction)
        {
            pAction();

            if (pComboBox.SelectedIndex != -1)
            {
                PageSetupListItem oItem = (PageSetupListItem)pComboBox.SelectedItem;

                PageSetup.CurrentPageSetupName = oItem.Name;
                PageSetup.CurrentPageSetupFileName = oItem.FileName;
            }
            else
            {
                PageSetup.CurrentPageSetupName = String.Empty;
                PageSetup.CurrentPageSetupFileName = String.Empty; 
            }

            if (m_oPlugin.IntersectedPageSetup == null && pComboBox.SelectedIndex != -1)
            {
                ANativeDoc oActiveDoc = m_oPlugin.GetActiveDoc();
                oActiveDoc.PageSetup.Update(oActiveDoc, ((PageSetupListItem)pComboBox.SelectedItem).Name);
            }
        }

        /// <summary>
        /// Undo is left entirely to Restore on whichever object the PageSetup getter currently
        /// returns.
        /// </summary>
        public virtual void HandleOnCancel()
        {
            PageSetup.Restore();
        }

        /// <summary>
        /// Compares full paths ignoring case; true when any selected document matches, false for an
        /// empty list.
        /// </summary>
        private static bool IsFileSelected(IList<ANativeDoc> pSelectedFiles, string pFileName)
        {
            return pSelectedFiles.Any(nativeDoc =>
                {
                    if (String.Compare(nativeDoc.FullName, pFileName, true) == 0)
                    {
                        return true;
                    }

                    return false;
                });
        }

        /// <summary>
        /// Any exception ends the fill early and is discarded; entries added before it remain in
        /// the combo box.
        /// </summary>
        public virtual void LoadPageSetups(ComboBox pPageSetups, Button pManageButton)
        {
            try
            {
                // Reset on every load so repeated calls don't keep counting up from the previous
                // total.
                ImportPageSetupIndex = 2; 

                GlobalIsWritable = APageSetup.IsGlobalWritable(m_oPlugin.GlobalConversionSettings.AppName);
                pManageButton.Enabled = GlobalIsWritable;

                pPageSetups.Items.Clear();

                String sNativeInternalPageSetupName = PageSetup.NativePageSetupName;

                // Indices 0 and 1 must stay native and custom because
                // HandlePageSetupSelection(ComboBox, Action) switches on those positions.
                pPageSetups.Items.Add(new PageSetupListItem(pbPageSetupTypeEnu.pbNativePageSetup, sNativeInternalPageSetupName, -1, false));
                pPageSetups.Items.Add(new PageSetupListItem(pbPageSetupTypeEnu.pbCustomPageSetup, "Custom", -1, false));

                APageSetup oPageSetup;

                if (m_oPlugin.IntersectedPageSetup == null)
                {
                    ANativeDoc oActiveDoc = m_oPlugin.GetActiveDoc();

                    List<ApplicationPageSetup> oPageSetups = oActiveDoc.GetApplicationPageSetups();

                    bool bGotFound = false; 

                    // The stored UsePageSetup value; only the value 3 triggers the search for the
                    // previously used application page setup and the imported entry below.
                    int bPageSetupIndex = PageSetup.GetInt(USE_PAGE_SETUP); 

                    foreach (ApplicationPageSetup oPageSetupName in oPageSetups)
                    {
                        // Example: with three application page setups they take indices 2 to 4 and
                        // the counter ends at 5, the index the imported entry receives below.
                        ImportPageSetupIndex++;

                        pPageSetups.Items.Add(new PageSetupListItem(pbPageSetupTypeEnu.pbApplicationCustomPageSetup, oPageSetupName.PageSetupName, oPageSetupName.PageSetupName, oPageSetupName.Filename, -1, true));

                        if (!bGotFound && bPageSetupIndex == 3)
                        {
                            // A stored entry counts as found only if its file is the active
                            // document (ignoring case) or no file is stored, and its name matches
                            // exactly, case included.
                            if(String.Compare(PageSetup.GetString(PAGE_SETUP_FILENAME), oActiveDoc.FullName, true) == 0 ||
                                String.IsNullOrEmpty(PageSetup.GetString(PAGE_SETUP_FILENAME)))
                            {
                                if (oPageSetupName.PageSetupName == PageSetup.GetString(PAGE_SETUP_NAME))
                                {
                                    bGotFound = true; 
                                }
                            }
                        }
                    }

                    // add the imported page setup when not in the current application user page setups
                    if (bPageSetupIndex == 3 && bGotFound == false)
                    {
                        // The stored setup is added back so the previous choice stays selectable;
                        // the ImportedTag suffix is appended only when it came from a file other
                        // than the active document.
                        string sPageSetupName = PageSetup.GetString(PAGE_SETUP_NAME);
                        string sPageSetupFileName = PageSetup.GetString(PAGE_SETUP_FILENAME);
                        string sActiveDocFullName = oActiveDoc.FullName;
                        String sApplicationName = String.Empty;

                        if (String.Compare(sPageSetupFileName, sActiveDocFullName, true) != 0)
                        {
                            sApplicationName = " (" + ImportedTag + ")";
                        }

                        pPageSetups.Items.Add(new PageSetupListItem(pbPageSetupTypeEnu.pbApplicationCustomPageSetup, sPageSetupName,sPageSetupName + sApplicationName,  sPageSetupFileName, -1, true));
                    }

                }
                else
                {
                    // In multi-file mode the entries come from PageSetupInfo instead, labelled
                    // with ApplicationName when their file is one of the selected files and with
                    // ImportedTag otherwise.
                    foreach (PageSetupItem oPageSetupInfo in PageSetup.PageSetupInfo)
                    {
                        ImportPageSetupIndex++;

                        if (IsFileSelected(m_oPlugin.SelectedFiles, oPageSetupInfo.PageSetupFileName))
                        {
                            pPageSetups.Items.Add(new PageSetupListItem(pbPageSetupTypeEnu.pbApplicationCustomPageSetup,
                                                                        oPageSetupInfo.PageSetup, oPageSetupInfo.PageSetup + " (" +
                                                                        ApplicationName + ")",
                                                                        oPageSetupInfo.PageSetupFileName, -1, true));
                        }
                        else
                        {
                            pPageSetups.Items.Add(new PageSetupListItem(pbPageSetupTypeEnu.pbApplicationCustomPageSetup,
                                                               oPageSetupInfo.PageSetup, oPageSetupInfo.PageSetup + " (" +
                                                               ImportedTag + ")",
                                                               oPageSetupInfo.PageSetupFileName, -1, true));
                        }
                    }
                }

                oPageSetup = null;

                // Global setup names are loaded from the active document in single-document mode,
                // or from the first selected file in multi-file mode.
                if (m_oPlugin.IntersectedPageSetup == null)
                {
                    oPageSetup = m_oPlugin.GetActiveDoc().PageSetup;

                    oPageSetup.LoadGlobalPageSetups(m_oPlugin.GetActiveDoc());
                }
                else
                {
                    if (m_oPlugin.SelectedFiles.Count > 0)
                    {
                        oPageSetup = m_oPlugin.SelectedFiles[0].PageSetup;

                        oPageSetup.LoadGlobalPageSetups(m_oPlugin.SelectedFiles[0]);
                    }
                }

                String[] aPageSetup = oPageSetup.GlobalPageSetupNames;
                for (int iPageSetup = 0; iPageSetup < aPageSetup.Length; iPageSetup++)
                {
                    // Each global entry keeps its position in the names array as Index and is
                    // marked read-only when globals are not writable.
                    pPageSetups.Items.Add(new PageSetupListItem(pbPageSetupTypeEnu.pbGlobalPageSetup, aPageSetup[iPageSetup], iPageSetup, GlobalIsWritable == false));
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// In multi-file mode every selected file is initialised with the type and folded into a
        /// new intersected setup, which then becomes both this class's and the plugin's current
        /// setup.
        /// </summary>
        public virtual void HandlePageSetupSelection(pbPageSetupTypeEnu pPageSetupType)
        {
            if (m_oPlugin.IntersectedPageSetup != null)
            {
                IntersectedPageSetup oIntersectedPageSetup = new IntersectedPageSetup();

                // The new object starts with the current entry list so the entries LoadPageSetups
                // builds from PageSetupInfo stay available.
                oIntersectedPageSetup.PageSetupInfo = PageSetup.PageSetupInfo;

                foreach (ANativeDoc selectedfile in m_oPlugin.SelectedFiles)
                {
                    selectedfile.PageSetup.Initialize(selectedfile, pPageSetupType);

                    oIntersectedPageSetup.Intersect(selectedfile.PageSetup);

                    // Files agreeing on CurrentPageType keep it and any difference clears it.
                    // Example: types "A" then "a" leave "A" since the compare ignores case; "A"
                    // then "B" leave an empty string, which later files cannot restore.
                    if (oIntersectedPageSetup.CurrentPageType == null)
                    {
                        oIntersectedPageSetup.CurrentPageType = selectedfile.CurrentPageType;
                    }
                    else
                    {
                        if (string.Compare(oIntersectedPageSetup.CurrentPageType, selectedfile.CurrentPageType, true) != 0)
                        {
                            oIntersectedPageSetup.CurrentPageType = string.Empty;
                        }
                    }
                }

                PageSetup = oIntersectedPageSetup;
                PageSetup.PageSetupInfo = oIntersectedPageSetup.PageSetupInfo;

                m_oPlugin.IntersectedPageSetup = oIntersectedPageSetup;
            }
            else
            {
                // Single-document mode only initialises the active document's setup; the getter
                // returns that same object afterwards.
                ANativeDoc oActiveDoc = m_oPlugin.GetActiveDoc();

                oActiveDoc.PageSetup.Initialize(oActiveDoc, pPageSetupType);

                PageSetup = oActiveDoc.PageSetup;
            }
        }

        /// <summary>
        /// Loads a named application or global setup; application entries also pass their FileName
        /// so a setup from another file can be loaded, while global ones are found by name alone.
        /// </summary>
        public virtual void HandleApplicationAndGlogalPageSetup(ComboBox pPageSetupBox)
        {
            PageSetupListItem oPageSetupListItem = pPageSetupBox.SelectedItem as PageSetupListItem;
            if (oPageSetupListItem != null)
            {
                ANativeDoc oActiveDoc = null;

                if (m_oPlugin.IntersectedPageSetup != null)
                {
                    IntersectedPageSetup oIntersectedPageSetup = new IntersectedPageSetup();

                    // Captured before the files are reinitialised and put back on the new
                    // intersected setup, which would otherwise start without the list.
                    IList<PageSetupItem> pageSetupInfo = PageSetup.PageSetupInfo;

                    foreach (ANativeDoc selectedfile in m_oPlugin.SelectedFiles)
                    {
                        oActiveDoc = selectedfile;

                        if (oPageSetupListItem.PageSetupType == pbPageSetupTypeEnu.pbApplicationCustomPageSetup)
                        {
                            oActiveDoc.PageSetup.Initialize(oActiveDoc,
                                                            pbPageSetupTypeEnu.pbApplicationCustomPageSetup,
                                                            oPageSetupListItem.FileName, oPageSetupListItem.Name);
                        }
                        else
                        {
                            oActiveDoc.PageSetup.InitalizeGlobal(oActiveDoc,
                                                                 ((PageSetupListItem)pPageSetupBox.SelectedItem).Name);
                        }

                        oIntersectedPageSetup.Intersect(oActiveDoc.PageSetup);
                    }

                    // oActiveDoc stays null when no files are selected, and then the current setup
                    // is left unchanged.
                    if (oActiveDoc != null)
                    {
                        oIntersectedPageSetup.Intersect(oActiveDoc.PageSetup);

                        PageSetup = oIntersectedPageSetup;
                        oIntersectedPageSetup.PageSetupInfo = pageSetupInfo;

                        m_oPlugin.IntersectedPageSetup = oIntersectedPageSetup;
                    }
                }
                else
                {
                    oActiveDoc = m_oPlugin.GetActiveDoc();

                    if (oPageSetupListItem.PageSetupType == pbPageSetupTypeEnu.pbApplicationCustomPageSetup)
                    {
                        oActiveDoc.PageSetup.Initialize(oActiveDoc, pbPageSetupTypeEnu.pbApplicationCustomPageSetup,
                                                        oPageSetupListItem.FileName, oPageSetupListItem.Name);
                    }
                    else
                    {
                        oActiveDoc.PageSetup.InitalizeGlobal(oActiveDoc,
                                                             ((PageSetupListItem)pPageSetupBox.SelectedItem).Name);
                    }

                    PageSetup = oActiveDoc.PageSetup;
                }
            }
        }

        /// <summary>
        /// Routes by position: 0 native, 1 custom, anything else, including -1 for no selection, to
        /// name-based loading, which does nothing when SelectedItem is null. pAction runs only
        /// after the setup has been switched.
        /// </summary>
        public virtual void HandlePageSetupSelection(ComboBox pPageSetupBox, Action pAction)
        {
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

            pAction();
        }

        /// <summary>
        /// Resolution order: with no plugin the stored value stays, an intersected setup wins next,
        /// otherwise the active document's setup, or null when there is no active document.
        /// </summary>
        private void GetPageSetup()
        {
            if (m_oPlugin == null)
            {
                return; 
            }

            if (m_oPlugin.IntersectedPageSetup != null)
            {
                m_oPageSetup = m_oPlugin.IntersectedPageSetup;
                return; 
            }

            

            ANativeDoc oActiveDoc = m_oPlugin.GetActiveDoc();

            m_oPageSetup = oActiveDoc != null ? oActiveDoc.PageSetup : null;
        }

    }
}
