namespace DradeZa.DocumentManagementSystems
{
    using Mirilix.Framework;
    using Mirilix.Framework.Dialogs;
    using Mirilix.Framework.Redline;
    using Mirilix.Framework.View;
    using DradeZa;
    using DradeZa.DocumentManagementSystems.DMSDialogs;
    using DradeZa.Util;
    using Mirilix.Properties;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Windows.Forms;

    /// <summary>
    /// Abastract class for all document management systems
    /// </summary>
    public abstract class ADMS
    {
        #region Commands

        /// <summary>
        /// Checkout, simple string with no ADMS prefix
        /// </summary>
        public const string CMD_FORCE_CHECKOUT = "/dmscheckout:";

        /// <summary>
        /// Readonly, simple string with no ADMS prefix
        /// </summary>
        public const string CMD_FORCE_READONLY = "/dmsreadonly:";

        /// <summary>
        /// Readonly Browser, simple string with no ADMS prefix
        /// </summary>
        public const string CMD_FORCE_READONLY_IE = "/dmsreadonlyie:";

        /// <summary>
        /// New
        /// </summary>
        public const string CMD_DMS_NEW = "/dmsnew:";
        #endregion

        /// <summary>
        /// projectwise
        /// </summary>
        public const string PREFIX_PROJECTWISE = "PW:";
        /// <summary>
        /// Sharepoint 2007
        /// </summary>
        public const string PREFIX_SHAREPOINT = "SP:";


        /// <summary>
        /// DMS Data Format
        /// </summary>
        public const string DATA_FORMAT_DMS_TYPE = "BB_DMSType";
        
        #region events

        /// <summary>
        /// State changed
        /// </summary>
        public static event HandlerADMS OnADMSStateUpdate;
        /// <summary>
        /// If logged out
        /// </summary>
        public static event HandlerADMSRetBool CanLogout ;

        #endregion


        /// <summary>
        /// ProjectWise is installed
        /// </summary>
        public static bool s_bHasProjectWiseInstalled = false;

        /// <summary>
        /// List of DMS
        /// </summary>
        private static List<ADMSItem> m_listDMSItem;
        /// <summary>
        /// Active DMS
        /// </summary>
        private static ADMSItem m_activeDMSItem = null;

        /// <summary>
        /// Initialization
        /// </summary>
        static ADMS()
        {
            m_listDMSItem = new List<ADMSItem>();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public ADMS()
        {
            DMSState = ADMSState.start;
            m_oDMSItem = null;
        }

        /// <summary>
        /// Login to DMS
        /// </summary>
        /// <returns></returns>
        public abstract bool Login();

        /// <summary>
        /// Uninitialize stuff
        /// </summary>
        public abstract void Uninitialize();

        /// <summary>
        /// Source path of the DMS
        /// </summary>
        public abstract string SourcePath { get; }

        /// <summary>
        /// Shows the open files dialog of the DMS
        /// </summary>
        /// <param name="pInitialDirectory">Directory initially shown in dialog.</param>
        /// <param name="pReadOnly">Open read only.</param>
        /// <param name="pMultiSelect">If we are on multiselect mode.</param>
        /// <param name="pDMSFileFilter">DMS filter to filter results.</param>
        /// <param name="pDMSDocumentList">The selected documents.</param>
        /// <returns>Result of dialog.</returns>
        protected abstract DialogResult OpenFilesDlg(string pInitialDirectory, bool pReadOnly, bool pMultiSelect, DMSFileFilterType pDMSFileFilter, out List<ADMSDocument> pDMSDocumentList);

        /// <summary>
        /// Shows the save as dialog of the DMS
        /// </summary>
        /// <param name="pDocument">The document to save.</param>
        /// <param name="pFileName">The name of the document.</param>
        /// <param name="pPromptOverwrite">If the dialog should check if name is already used.</param>
        /// <param name="pUseDocumentNameForOverwrite">If the name of the document should be used</param>
        /// <param name="pDMSDocument">The document from DMS</param>
        /// <returns>Result of dialog.</returns>
        protected abstract DialogResult SaveAsDlg(Document pDocument, string pFileName, bool pPromptOverwrite, bool pUseDocumentNameForOverwrite, out ADMSDocument pDMSDocument);

        /// <summary>
        /// Open a file from the DMS
        /// </summary>
        /// <param name="pFilePath">Path of the file.</param>
        /// <param name="pCheckOut">Check out the file.</param>
        /// <param name="dore">Result of the open.</param>
        /// <returns>Opened document</returns>
        protected abstract Document OpenFile(string pFilePath, bool pCheckOut, out Documents.DocumentOpenResultEnu dore);

        /// <summary>
        /// Open a file from the DMS as DMS document
        /// </summary>
        /// <param name="pFilePath">Path of the file.</param>
        /// <param name="pCheckOut">Check out the file.</param>
        /// <returns>Opened DMS document</returns>
        protected abstract ADMSDocument OpenFileDMSDocument(string pFilePath, bool pCheckOut);

        /// <summary>
        /// Get the DMS document of a file path, if it is one
        /// </summary>
        /// <param name="pFilePath">Path of the file.</param>
        /// <returns>DMS document or null</returns>
        protected abstract ADMSDocument IsDMSDocument(string pFilePath);

        /// <summary>
        /// Check out a file from the DMS
        /// </summary>
        /// <param name="pDMSFilePath">Path of the file.</param>
        /// <param name="pSharePointReadonlyFlag">SharePoint read only flag.</param>
        /// <returns>Checked out DMS document</returns>
        protected abstract ADMSDocument CheckOut(string pDMSFilePath, bool pSharePointReadonlyFlag = true);

        /// <summary>
        /// Initialize the DMS with its item
        /// </summary>
        /// <param name="pDMSItem">DMS Item</param>
        public virtual void Initialize(ADMSItem pDMSItem)
        {
            m_oDMSItem = pDMSItem;
        }

        /// <summary>
        /// Open a non pdf file
        /// </summary>
        /// <param name="pFilePath">Path of the file.</param>
        /// <param name="pCheckout">Check out the file.</param>
        protected virtual void OpenNonPDFFile(string pFilePath, bool pCheckout)
        {
        }

        /// <summary>
        /// Download a template
        /// </summary>
        /// <param name="pFilePath">Path of the template.</param>
        /// <returns>Local path of the downloaded template</returns>
        protected virtual string DownloadTemplate(string pFilePath)
        {
            return string.Empty;
        }

        #region Events ADMS

        /// <summary>
        /// Active DMS changed
        /// </summary>
        /// <param name="sender">Object that is sender</param>
        /// <param name="e">Arguments for event</param>
        public static void ActiveDMSChanged(object sender, EventArgs e)
        {
            ToolStripComboBox tscb = sender as ToolStripComboBox;
            if (tscb != null)
            {
                // A selection that is not an ADMSItem sets the active site to null.
                ActiveDMSItem = tscb.SelectedItem as ADMSItem;
                if(ActiveDMSItem != null)
                    tscb.ToolTipText = ActiveDMSItem.ToStringFull();
                Redline.Core.RefreshDisplay();
            }
        }
        #endregion

        /// <summary>
        /// After logout allow ADMS to clean up
        /// </summary>
        /// <returns>True</returns>
        protected abstract bool LogoutInternal();


        /// <summary>
        /// DMS Item
        /// </summary>
        protected ADMSItem m_oDMSItem;

        /// <summary>
        /// ADMS Item
        /// </summary>
        public ADMSItem DMSItem
        {
            get { return m_oDMSItem; }
        }

        /// <summary>
        /// State of DMS
        /// </summary>
        private ADMSState m_eState;
        /// <summary>
        /// Get DMS State
        /// </summary>
        public ADMSState DMSState
        {
            get
            {
                return m_eState;
            }
            set
            {
                m_eState = value;

                // The item is refreshed before observers are told about the change. The display is
                // not redrawn while the app is closing.
                if (m_oDMSItem != null)
                    m_oDMSItem.Refresh();

                if (Redline.Core.Closing == false)
                    Redline.Core.RefreshDisplay();
                
                // Notify observers that something has changed
                if (OnADMSStateUpdate != null)
                    OnADMSStateUpdate(this);
            }
        }

        /// <summary>
        /// Logout, not same indication as Login
        /// </summary>
        /// <returns></returns>
        public bool Logout()
        {
            bool bCanLogout = true;
            // Any single subscriber can block the logout. If more than one subscriber is attached,
            // only the last one's answer counts.
            if (CanLogout != null) // null if no subscribers   
                        bCanLogout = CanLogout(this);

            // LogoutInternal runs only when logout is allowed.
            return bCanLogout && LogoutInternal();
        }

        #region ADMS Methods and Properties

        /// <summary>
        /// Initialize DMS
        /// </summary>
        static public void Initialize()
        {
            // Note: Do not invoke Login here.  Otherwise, login dialogs will appear before the window is visible.

            // initialize DMS and add menu items
            m_listDMSItem.Clear();
            int nDMSItemCount = PreferenceKeg.DMSItemCount;
            for (int i = 0; i < nDMSItemCount; i++)
            {
                ADMSItem oDMSItem = new ADMSItem(i, ADMSItem.DMSType.None, true);
                try
                {
                    if (oDMSItem.DMS != null)
                        oDMSItem.DMS.Initialize(oDMSItem);

                    switch (oDMSItem.DMSTypeValue)
                    {
                        case ADMSItem.DMSType.ProjectWiseV8i: 
                        case ADMSItem.DMSType.ProjectWiseV8XM:
                            s_bHasProjectWiseInstalled = true;
                            break;
                       
                        default:
                            break;
                    }
                }
                catch (Exception e)
                {
                    Redline.Core.DoErrorMessage(e.Message);
                }
                m_listDMSItem.Add(oDMSItem);
            }

            //grab the most recently active DMS that was used
            if (m_listDMSItem.Count > PreferenceKeg.DMSItemActiveIndex && PreferenceKeg.DMSItemActiveIndex > -1)
            {
                // Restore the site the user last had active, but only when the saved index is
                // still inside the list; a stale or negative index falls back to the first site,
                // and an empty list leaves the active site null.
                m_activeDMSItem = m_listDMSItem[PreferenceKeg.DMSItemActiveIndex];
            }
            else if (m_listDMSItem.Count > 0)
            {
                m_activeDMSItem = m_listDMSItem[0];
            }

            Redline.Core.Documents.OnDocClosed += new Mirilix.Framework.Redline.HandlerDocumentBool(Documents_OnDocClosed);
            Redline.Core.OnDocumentContextSwitch += new Mirilix.Framework.Redline.HandlerDocumentContext(Core_OnDocumentContextSwitch);
            Redline.Core.OnDocumentContextClosed += new Mirilix.Framework.Redline.HandlerDocumentContext(Core_OnDocumentContextSwitch);
        }
        
        static void Core_OnDocumentContextSwitch(DocumentContext a)
        {
            Document d = Redline.Core.ActiveDocument;
            if (d != null && d.DMSDocument != null)
            {
                // The active site follows the active document. Non-DMS documents leave it as it
                // is.
                m_activeDMSItem = d.DMSDocument.DMS.DMSItem;
                Redline.Core.RefreshDisplay();
            }
        }

        /// <summary>
        /// Save settings
        /// </summary>
        static public void SaveSettings()
        {
            // With no active site, index 0 is saved.
            PreferenceKeg.DMSItemActiveIndex = m_activeDMSItem != null ? m_activeDMSItem.DMSItemIndex : 0;
        }

        /// <summary>
        /// Close ADMS
        /// </summary>
        static public void Close()
        {
            try
            {
                // Errors while closing are swallowed, so a single failing site cannot stop the app
                // from shutting down.
                foreach (ADMSItem oDMSItem in ADMSItems)
                    oDMSItem.Close();
            }
            catch
            {

            }
        }

        /// <summary>
        /// Filters path for detect projectwise by removing the "PW:" at the beginning
        /// </summary>
        /// <param name="pPath">The path to be filtered</param>
        /// <returns>DMS Item that was added, can be null</returns>
        public static ADMSItem CheckForProjectWise(string pPath = null)
        {
            ADMSItem oNewDMSItem = null;

            // if projectwise is not installed, ask user to configure it.
            if (string.IsNullOrEmpty(pPath) == false || s_bHasProjectWiseInstalled == false && PreferenceKeg.DMSAutoDetectProjectWise == true)
            {
                // The ProjectWise question is only asked when a ProjectWise client type is
                // present.
                if (DMSProjectWise.DMSTypeExists().Count > 0) //this is sloppy, but added for optimization so DMS object only created once
                {
                    // ask to configure DMS
                    DialogQuestion oDialogQuestion = new DialogQuestion();
                    oDialogQuestion.SetupQuestion(Resources.StrDetectedProjectWise, Resources.StrDetectedProjectWiseClientInstalled, DialogQuestion.DialogQuestionEnum.Yes_No);

                    // When a path is given, the question is skipped and the edit dialog opens
                    // straight away.
                    if (string.IsNullOrEmpty(pPath) == false || oDialogQuestion.ShowDialog(Redline.Core.ParentControl) == DialogResult.Yes)
                    {
                        // Strip "PW:" and anything from the first '\\' on, leaving just the
                        // datasource. "PW:ds\doc" becomes "ds".
                        if (string.IsNullOrEmpty(pPath) == false && pPath.ToUpper().StartsWith(ADMS.PREFIX_PROJECTWISE)) // remove any extra information from projectwise path
                        {
                            int nIndex = pPath.IndexOf("\\");
                            if (nIndex < 0)
                                pPath = pPath.Substring(3);
                            else
                                pPath = pPath.Substring(3, nIndex - 3);
                        }

                        // Auto detected, so show dialog
                        DialogEditDMS oDialogEditDMS = new DialogEditDMS();
                        oDialogEditDMS.Add(ADMSItemsFiltered.Count, pPath);
                        if (oDialogEditDMS.ShowDialog(Redline.Core.ParentControl) == DialogResult.OK)
                        {
                            Add(oDialogEditDMS.ADMSItem);
                            oNewDMSItem = oDialogEditDMS.ADMSItem;
                        }
                    }

                    // turn off auto detect project wise, even if they do not want to use an extra DMS
                    if (string.IsNullOrEmpty(pPath))
                        PreferenceKeg.DMSAutoDetectProjectWise = false;
                }
            }
            return oNewDMSItem;
        }

        /// <summary>
        /// Add function ADMS
        /// </summary>
        /// <param name="pADMSItem">Item to add</param>
        static public void Add(ADMSItem pADMSItem)
        {
            ADMSItems.Add(pADMSItem);
            // Studio projects are not saved as configured sites, so they are left out of the
            // stored count.
            PreferenceKeg.DMSItemCount = ADMSItems.Where(x => (x.DMSTypeValue != ADMSItem.DMSType.StudioProject)).Count();
        }

        /// <summary>
        /// Delete DMS Item, DMSItem must be in list
        /// </summary>
        /// <param name="pADMSItem">Item to delete</param>
        static public void Delete(ADMSItem pADMSItem)
        {
            // Logout runs first, so the site is still in the list while it cleans up.
            pADMSItem.Logout();
            ADMSItems.Remove(pADMSItem);
            int nCount = ADMSItems.Where(x => (x.DMSTypeValue != ADMSItem.DMSType.StudioProject)).Count();
            PreferenceKeg.DMSItemCount = nCount;

            // After a removal, the saved sites are renumbered 0..n-1. This assumes the non-studio
            // items come before any studio projects in the list.
            for (int i = 0; i < nCount; i++)
            {
                ADMSItems[i].DMSItemIndex = i;
            }
        }

        /// <summary>
        /// Resets all settings options relating to any DMS.
        /// </summary>
        public static void ResetADMSItems()
        {
            foreach (ADMSItem item in ADMSItems)
            {
                item.Refresh();
                item.Remove();
            }
        }

        #endregion

        #region Managing multiple DMS access

        /// <summary>
        /// Get all ADMS Items
        /// </summary>
        public static List<ADMSItem> ADMSItems
        {
            get { return m_listDMSItem; }
        }

        /// <summary>
        /// Get filtered ADMSItems
        /// </summary>
        public static List<ADMSItem> ADMSItemsFiltered
        {
            get { return ADMSItems.Where(x => (x.ToolbarIntegrationOnly == false)).ToList(); }
        }

        /// <summary>
        /// Active ADMS
        /// </summary>
        public static ADMSItem ActiveDMSItem
        {
            get { return m_activeDMSItem; }
            set { m_activeDMSItem = value; }
        }
        #endregion

        #region document open, new, save
        /// <summary>
        /// On Document Close
        /// </summary>
        /// <param name="a">a</param>
        /// <param name="b">b</param>
        private static void Documents_OnDocClosed(Document a, bool b)
        {
            if (a != null && a.DMSDocument != null)
                a.DMSDocument.Closed();
        }

        /// <summary>
        /// Handles the Open command for Dms.
        /// </summary>
        /// <param name="pInitialDirectory">Directory initially shown in dialog.</param>
        /// <param name="pReadOnly">Is dialog for knowing if read only.</param>   
        /// <param name="pMultiSelect">If we are on multiselect mode.</param>
        /// <param name="pUseActive">If we are using an active dialog, that has already ran before.</param>
        /// <param name="pDMSFileFilter">DMS filter to filter results.</param>
        /// <param name="pDMSDocumentList">The select documents from the dialog.</param>
        /// <returns>returns result of dialog.</returns>
        static public DialogResult OpenFilesDialog(string pInitialDirectory, bool pReadOnly, bool pMultiSelect, bool pUseActive, DMSFileFilterType pDMSFileFilter, out List<ADMSDocument> pDMSDocumentList)
        {
            pDMSDocumentList = null;
            DialogResult eRes;

            // The active site is used directly when asked for. If that site does not check out on
            // open, the open is forced to read only.
            if (pUseActive && m_activeDMSItem != null)
            {
                if (m_activeDMSItem != null && m_activeDMSItem.CheckoutOnOpen == false)
                    pReadOnly = true;

                if (m_activeDMSItem.DMSTypeValue == ADMSItem.DMSType.SharePoint2007)
                {
                    ADMSItem dmsItem = m_activeDMSItem;
                    eRes = DMSSharePoint.DMSStaticOpenFilesDlg(dmsItem == null ? null : dmsItem.DMS as DMSSharePoint, pInitialDirectory, pReadOnly, pMultiSelect, pDMSFileFilter, out pDMSDocumentList, out dmsItem);
                    if (eRes == DialogResult.OK)
                        m_activeDMSItem = dmsItem;

                    return eRes;
                }
                else
                    return m_activeDMSItem.DMS.OpenFilesDlg(pInitialDirectory, pReadOnly, pMultiSelect, pDMSFileFilter, out pDMSDocumentList);
            }
            else if (string.IsNullOrEmpty(pInitialDirectory) == false)
            {
                ADMSItem oMatch = null;
                bool bPartial;
                if (GetSiteMatch(pInitialDirectory, out oMatch, out bPartial))
                {
                    m_activeDMSItem = oMatch;

                    if (m_activeDMSItem != null && m_activeDMSItem.CheckoutOnOpen == false)
                        pReadOnly = true;

                    // SharePoint goes through the static dialog, which may switch to a different
                    // site; the active site is only updated when the dialog returns OK.
                    if (oMatch.DMSTypeValue == ADMSItem.DMSType.SharePoint2007)
                    {
                        ADMSItem dmsItem = oMatch;
                        eRes = DMSSharePoint.DMSStaticOpenFilesDlg(dmsItem == null ? null : dmsItem.DMS as DMSSharePoint, pInitialDirectory, pReadOnly, pMultiSelect, pDMSFileFilter, out pDMSDocumentList, out dmsItem);
                        if (eRes == DialogResult.OK)
                            m_activeDMSItem = dmsItem;

                        return eRes;
                    }
                    else
                        return m_activeDMSItem.DMS.OpenFilesDlg(pInitialDirectory, pReadOnly, pMultiSelect, pDMSFileFilter, out pDMSDocumentList);
                }
                else if (IsSharePoint(pInitialDirectory))
                {
                    // do not open select DMS dialog if it should be SharePoint, let SharePoint loop
                    return DialogResult.Cancel;
                }
            }

            if (PreferenceKeg.DMSToolbarIntegrationOnly == false)
            {
                int nCount = ADMSItemsFiltered.Count;
                // The selection dialog counts as one extra choice, so with a single site and the
                // dialog turned on, nCount is 2 and the user is asked to choose.
                if (PreferenceKeg.DMSShowSelectionDialog)
                    nCount++;

                switch (nCount)
                {
                    case 0:
                        // Retry tells the caller that no DMS handled the request.
                        return DialogResult.Retry;

                    case 1:
                        if (ADMSItemsFiltered.Count > 0)
                        {
                            if(ADMSItemsFiltered[0] != null && ADMSItemsFiltered[0].CheckoutOnOpen == false)
                                pReadOnly = true;

                            if (ADMSItemsFiltered[0].DMSTypeValue == ADMSItem.DMSType.SharePoint2007)
                            {
                                ADMSItem dmsItem = ADMSItemsFiltered[0];
                                eRes = DMSSharePoint.DMSStaticOpenFilesDlg(dmsItem == null ? null : dmsItem.DMS as DMSSharePoint, pInitialDirectory, pReadOnly, pMultiSelect, pDMSFileFilter, out pDMSDocumentList, out dmsItem);
                                if (eRes == DialogResult.OK)
                                    m_activeDMSItem = dmsItem;

                                return eRes;
                            }
                            else
                                return ADMSItemsFiltered[0].DMS.OpenFilesDlg(pInitialDirectory, pReadOnly, pMultiSelect, pDMSFileFilter, out pDMSDocumentList);
                        }
                        return DialogResult.Retry;

                    default:
                        bool bAllAreSharePoint = false;
                        if (PreferenceKeg.DMSShowSelectionDialog == false)
                        {
                            // are all sharePoint only option is active, need to add all onto the string
                            bAllAreSharePoint = true;
                            foreach (ADMSItem item in ADMSItemsFiltered)
                            {
                                bAllAreSharePoint &= item.DMSTypeValue == ADMSItem.DMSType.SharePoint2007;
                            }

                            //if all ADMS items are sharepoint maybe the Active option is something non sharepoint
                            bAllAreSharePoint &= ActiveDMSItem != null && ActiveDMSItem.DMSTypeValue == ADMSItem.DMSType.SharePoint2007;
                        }
                       

                        if (bAllAreSharePoint)
                        {
                            ADMSItem dmsItem = ActiveDMSItem;
                            if (m_activeDMSItem != null && m_activeDMSItem.CheckoutOnOpen == false)
                                pReadOnly = true;
                            eRes = DMSSharePoint.DMSStaticOpenFilesDlg(dmsItem == null ? null : dmsItem.DMS as DMSSharePoint, pInitialDirectory, pReadOnly, pMultiSelect, pDMSFileFilter, out pDMSDocumentList, out dmsItem);
                            if (eRes == DialogResult.OK)
                                m_activeDMSItem = dmsItem;

                            return eRes;
                        }
                        else
                        {
                            ADMSItem oSelectedItem;
                            eRes = DialogSelectDMS.OpenFileSelect(Redline.Core.ParentControl, out oSelectedItem);
                            if (eRes == DialogResult.OK)
                            {
                                m_activeDMSItem = oSelectedItem;

                                if (m_activeDMSItem != null && m_activeDMSItem.CheckoutOnOpen == false)
                                    pReadOnly = true;

                                if (oSelectedItem.DMSTypeValue == ADMSItem.DMSType.SharePoint2007)
                                {
                                    ADMSItem dmsItem = oSelectedItem;
                                    eRes = DMSSharePoint.DMSStaticOpenFilesDlg(dmsItem == null ? null : dmsItem.DMS as DMSSharePoint, pInitialDirectory, pReadOnly, pMultiSelect, pDMSFileFilter, out pDMSDocumentList, out dmsItem);
                                    if (eRes == DialogResult.OK)
                                        m_activeDMSItem = dmsItem;

                                    return eRes;
                                }
                                else
                                    return m_activeDMSItem.DMS.OpenFilesDlg(pInitialDirectory, pReadOnly, pMultiSelect, pDMSFileFilter, out pDMSDocumentList);
                            }
                            return eRes;
                        }
                 }
            }

            return DialogResult.Retry;
        }

        /// <summary>
        /// Handles the Save As command for Dms.
        /// </summary>
        /// <param name="pDocument">The document that is saved in save as dialog</param>
        /// <param name="pFileName">The name of the document.</param>
        /// <param name="pPromptOverwrite">If the dialog should check if name is already used.</param>
        /// <param name="pUseDocumentNameForOverwrite">If the name of the document should be used</param>
        /// <param name="pUseActive">If we are using an active dialog, that has already ran before.</param>
        /// <param name="pDMSDocument">The document from DMS</param>
        /// <returns>returns result of dialog.</returns>
        static public DialogResult SaveAsDialog(Document pDocument, string pFileName, bool pPromptOverwrite, bool pUseDocumentNameForOverwrite, bool pUseActive, out ADMSDocument pDMSDocument)
        {
            pDMSDocument = null;
            DialogResult eRes;

            if (pDocument != null && string.IsNullOrEmpty(pDocument.DefaultSavePath) == false && IsSharePoint(pDocument.DefaultSavePath))
            {
                // Substring(3) drops the three-character "SP:" prefix, which IsSharePoint has just
                // confirmed.
                string sPath = pDocument.DefaultSavePath.Substring(3);
                string sLowerPath = sPath.ToLower();
                ADMSItem selectedSite = null;
                foreach (ADMSItem item in m_listDMSItem)
                {
                    if (sLowerPath.StartsWith(item.Site.ToLower()))
                    {
                        if (selectedSite == null || selectedSite.Site.Length < item.Site.Length)
                            selectedSite = item;
                    }
                }

                if (selectedSite == null)
                {
                    bool bIgnoreOne;
                    // If no configured site is a prefix of the path, fall back to a site match
                    // that may add the site, skipping the file check.
                    GetSiteMatch(pDocument.DefaultSavePath, out selectedSite, out bIgnoreOne, true, true); // try to see if this site could fit the path if the project is gone.
                }

                if (selectedSite == null)
                {
                    //Hopefully this does not happen, need to know where the wanted site is at, and add in there
                    // above reason should never happen due to the checks before
                    Redline.Core.DoErrorMessage(Resources.ErrStrSharePointMustSaveLocally);
                    return DialogResult.Retry;
                }
                else
                {
                    string strFileName = string.Format("{0}/{1}", sPath.Substring(selectedSite.Site.Length), pFileName);

                    m_activeDMSItem = selectedSite;
                    eRes = DMSSharePoint.DMSStaticSaveAsDlg(selectedSite.DMS as DMSSharePoint, pDocument, strFileName, false, false, out pDMSDocument, out selectedSite, false);
                    if (eRes == DialogResult.OK)
                    {
                        m_activeDMSItem = selectedSite;
                        // Clear the default save path after a successful save, so the next save
                        // does not take this branch again.
                        pDocument.DefaultSavePath = null;
                    }
                    return eRes;
                }
            }

            if (pUseActive && m_activeDMSItem != null)
            {
                if (m_activeDMSItem.DMSTypeValue == ADMSItem.DMSType.SharePoint2007)
                {
                    ADMSItem dmsItem = m_activeDMSItem;
                    eRes = DMSSharePoint.DMSStaticSaveAsDlg(dmsItem == null ? null : dmsItem.DMS as DMSSharePoint, pDocument, pFileName, pPromptOverwrite, pUseDocumentNameForOverwrite, out pDMSDocument, out dmsItem, false);
                    if (eRes == DialogResult.OK)
                        m_activeDMSItem = dmsItem;

                    return eRes;
                }
                else
                    return m_activeDMSItem.DMS.SaveAsDlg(pDocument, pFileName, pPromptOverwrite, pUseDocumentNameForOverwrite, out pDMSDocument);
            }
            else
            {
                if (PreferenceKeg.DMSToolbarIntegrationOnly == false)
                {
                    int nCount = ADMSItemsFiltered.Count;
                    if (PreferenceKeg.DMSShowSelectionDialog)
                        nCount++;

                    switch (nCount)
                    {
                        case 0:
                            return DialogResult.Retry;

                        case 1:
                            if (ADMSItemsFiltered.Count > 0)
                            {
                                if (ADMSItemsFiltered[0].DMSTypeValue == ADMSItem.DMSType.SharePoint2007)
                                {
                                    ADMSItem dmsItem = ADMSItemsFiltered[0];
                                    eRes = DMSSharePoint.DMSStaticSaveAsDlg(dmsItem == null ? null : dmsItem.DMS as DMSSharePoint, pDocument, pFileName, pPromptOverwrite, pUseDocumentNameForOverwrite, out pDMSDocument, out dmsItem, false);
                                    if (eRes == DialogResult.OK)
                                        m_activeDMSItem = dmsItem;

                                    return eRes;
                                }
                                else
                                    return ADMSItemsFiltered[0].DMS.SaveAsDlg(pDocument, pFileName, pPromptOverwrite, pUseDocumentNameForOverwrite, out pDMSDocument);
                            }
                            return DialogResult.Retry;

                        default:
                            bool bAllAreSharePoint = false;
                            // A document that already belongs to a studio project skips the
                            // all-SharePoint shortcut and goes to the selection dialog.
                            if (PreferenceKeg.DMSShowSelectionDialog == false && (pDocument == null || pDocument.DMSDocument == null || pDocument.DMSDocument.DMS.DMSItem.DMSTypeValue != ADMSItem.DMSType.StudioProject)) // checks if the current document is a Studio Session document.
                            {
                                // are all sharePoint only option is active, need to add all onto the string
                                bAllAreSharePoint = true;
                                foreach (ADMSItem item in ADMSItemsFiltered)
                                {
                                    bAllAreSharePoint &= item.DMSTypeValue == ADMSItem.DMSType.SharePoint2007;
                                }

                                //if all ADMS items are sharepoint maybe the Active option is something non sharepoint
                                bAllAreSharePoint &= ActiveDMSItem != null && ActiveDMSItem.DMSTypeValue == ADMSItem.DMSType.SharePoint2007;
                            }

                            if (bAllAreSharePoint)
                            {
                                ADMSItem dmsItem = ActiveDMSItem;
                                eRes = DMSSharePoint.DMSStaticSaveAsDlg(dmsItem == null ? null : dmsItem.DMS as DMSSharePoint, pDocument, pFileName, pPromptOverwrite, pUseDocumentNameForOverwrite, out pDMSDocument, out dmsItem, false);
                                if (eRes == DialogResult.OK)
                                    m_activeDMSItem = dmsItem;

                                return eRes;
                            }
                            else
                            {
                                ADMSItem oSelectedItem;
                                eRes = DialogSelectDMS.SaveAsSelect(Redline.Core.ParentControl, out oSelectedItem);
                                if (eRes == DialogResult.OK)
                                {
                                    m_activeDMSItem = oSelectedItem;
                                    if (oSelectedItem.DMSTypeValue == ADMSItem.DMSType.SharePoint2007)
                                    {
                                        ADMSItem dmsItem = oSelectedItem;
                                        eRes = DMSSharePoint.DMSStaticSaveAsDlg(dmsItem == null ? null : dmsItem.DMS as DMSSharePoint, pDocument, pFileName, pPromptOverwrite, pUseDocumentNameForOverwrite, out pDMSDocument, out dmsItem, false);
                                        if (eRes == DialogResult.OK)
                                            m_activeDMSItem = dmsItem;

                                        return eRes;
                                    }
                                    else
                                        return m_activeDMSItem.DMS.SaveAsDlg(pDocument, pFileName, pPromptOverwrite, pUseDocumentNameForOverwrite, out pDMSDocument);
                                }
                                return eRes;
                            }
                    }
                }
                return DialogResult.Retry;
            }
        }

        /// <summary>
        /// Open a document if SharePoint
        /// </summary>
        /// <param name="pFilePath">The path of the file that should be a SharePoint path.</param>
        /// <param name="pIsHyperlink">Document is hyperlink: uses the setting for SharePoint hyperlink opening</param>
        /// <param name="pDMSDocument">If the document was opened the DMS Document.</param>
        /// <param name="pUserCancelled">If sharepoint was the file, but the user wanted to cancel the check in/out process.</param>
        /// <returns>Returns true if it was SharePoint document, else opens the document and returns false.</returns>
        public static bool OpenDMSIfSharePoint(string pFilePath, bool pIsHyperlink, out ADMSDocument pDMSDocument, out bool pUserCancelled)
        {
            pDMSDocument = null;
            pUserCancelled = false;

            try
            {
                ADMSItem oMatch;
                string sTrueUriPath;
                // The path is changed to its true URI form before the open. A user cancel comes
                // back through pUserCancelled.
                if (IsDMSDocumentPath(pFilePath, pIsHyperlink, false, out sTrueUriPath, out oMatch, out pUserCancelled)) // Check if the file path given is an actual DMS document and get's the TrueUriPath angle brackets (< , >) for a valid SharePoint path.
                {
                    pDMSDocument = oMatch.DMS.OpenFileDMSDocument(sTrueUriPath, oMatch.GetCheckoutOnOpen(pIsHyperlink));
                    if (pDMSDocument != null)
                    {
                        m_activeDMSItem = oMatch;
                        // A document opened in the background is made the active one.
                        if (pDMSDocument.Document != null && pDMSDocument.Document.Documents.IsInactive(pDMSDocument.Document))
                            pDMSDocument.Document.Documents.ActivateNewDocument(pDMSDocument.Document, false);
                        return true;
                    }
                }

                return false;
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
                return false;
            }
        }

        /// <summary>
        /// Open a document if SharePoint
        /// </summary>
        /// <param name="pFilePath">The path of the file that should be a SharePoint path.</param>
        /// <param name="pIsHyperlink">Document is hyperlink: uses the setting for SharePoint hyperlink opening</param>
        /// <param name="pDoc">If the document was opened the Document.</param>
        /// <param name="pRes">Result of the operation</param>
        /// <param name="pUserCancelled">If sharepoint was the file, but the user wanted to cancel the check in/out process.</param>
        /// <returns>Returns true if it was SharePoint document, else opens the document and returns false.</returns>
        public static bool OpenIfSharePoint(string pFilePath, bool pIsHyperlink, out Document pDoc, out Documents.DocumentOpenResultEnu pRes, out bool pUserCancelled)
        {
            pDoc = null;
            pRes = Documents.DocumentOpenResultEnu.FileNotFound;
            pUserCancelled = false;

            try
            {
                ADMSItem oMatch;
                string sTrueUriPath;
                if (IsDMSDocumentPath(pFilePath, pIsHyperlink, false, out sTrueUriPath, out oMatch, out pUserCancelled)) // Check if the file path given is an actual DMS document and get's the TrueUriPath angle brackets (< , >) for a valid SharePoint path.
                {
                    pDoc = oMatch.DMS.OpenFile(sTrueUriPath, oMatch.GetCheckoutOnOpen(pIsHyperlink), out pRes);
                    if (pDoc != null)
                    {
                        m_activeDMSItem = oMatch;
                        if (pDoc != null && pDoc.Documents.IsInactive(pDoc))
                            pDoc.Documents.ActivateNewDocument(pDoc, false);

                        return true;
                    }
                }

                return false;
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
                return false;
            }
        }

        /// <summary>
        /// Save document, if it was opened from SharePoint. Returns true if file was ADMS, else returns false and saves like a normal file.
        /// </summary>
        /// <param name="pFilePath">File path to save to.</param>
        /// <param name="pDoc">Document to save.</param>
        /// <param name="pPromptOverwrite">Prompt when overwriting.</param>
        /// <param name="pUseDocumentNameForOverwrite">Use name that this was opened as.</param>
        /// <param name="pSpDoc">Resulting document.</param>
        /// <returns>True if ADMS, else not ADMS and saved with normal application.</returns>
        public static bool SaveIfSharePoint(string pFilePath, Document pDoc, bool pPromptOverwrite, bool pUseDocumentNameForOverwrite, out ADMSDocument pSpDoc)
        {
            pSpDoc = null;
            try
            {
                ADMSItem oMatch;
                string sTrueUriPath;
                bool bUserCanceled;
                // The cast assumes the matched site is SharePoint, and IsDMSDocumentPath only
                // reports a match for SharePoint sites.
                if (IsDMSDocumentPath(pFilePath, false, true, out sTrueUriPath, out oMatch, out bUserCanceled) // Check if the file path given is an actual DMS document and get's the TrueUriPath angle brackets (< , >) for a valid SharePoint path.
                    && DMSSharePoint.DMSStaticSaveAsDlg((DMSSharePoint)oMatch.DMS, pDoc, sTrueUriPath, pPromptOverwrite, pUseDocumentNameForOverwrite, out pSpDoc, out oMatch, true) == DialogResult.OK)
                {
                    m_activeDMSItem = oMatch;
                    return true;
                }

                return false;
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
                return false;
            }
        }

        /// <summary>
        /// Method to detect if the given path is a DMS document.
        /// </summary>
        /// <param name="pFilePath">File path of document.</param>
        /// <param name="pIsHyperlink">Is the document a hyperlink.</param>
        /// <param name="pIsSaveAs">Check to see if this is for a save as.</param>
        /// <param name="pNewFilePath">The new file path the document.</param>
        /// <param name="pMatchItem">Matched item.</param>
        /// <param name="pUserCancelled">Did the user cancel any dialogs.</param>
        /// <returns>True is file path for a valid DMS document, false otherwise.</returns>
        private static bool IsDMSDocumentPath(string pFilePath, bool pIsHyperlink, bool pIsSaveAs, out string pNewFilePath, out ADMSItem pMatchItem, out bool pUserCancelled)
        {
            pNewFilePath = string.Empty;
            pMatchItem = null;
            pUserCancelled = false;

            // Path does not exist, test for sharepoint
            try
            {
                // This is the quick way to check for Sharepoint, but fails in some complicated systems. Safer then try-catch
                if (PreferenceKeg.DMSAdvancedTestIfSharePointPath)
                {
                    // With advanced testing on, an access-control read that succeeds means the
                    // path is not SharePoint, and the method returns false. A failure falls
                    // through to the URI tests below.
                    if (pIsSaveAs)
                    {
                        var directory = Path.GetDirectoryName(pFilePath);
                        var accessControl = System.IO.Directory.GetAccessControl(directory);
                        // if access denied exception is not thrown, it is not sharepoint
                    }
                    else
                    {
                        var accessControl = File.GetAccessControl(pFilePath);
                        // if access denied exception is not thrown, it is not sharepoint
                    }

                    return false;
                }
            }
            catch (InvalidOperationException)
            {
                // don't need anything done, this catch is for the time that a COM object disconnects before the GetAccessControl is fully done.
            }
            catch
            {
                // if access denied, file path is a valid share point path
                // other exceptions generate invalid path name or file doesn't exist
            }

            // repeat for https
            bool bTryHttps = true;
            bool bHasDavWWWRoot;
            bool bAddedDavWWWRoot;

            // The first pass uses http and the second uses https. The second pass only runs if
            // adding the site asked for an https retry and the user did not cancel.
            for (int i = 0; i < 2; i++)
            {
                pNewFilePath = CovertPathToURIPath(WebUtil.GetUNCPath(pFilePath), (i == 1), out bHasDavWWWRoot, out bAddedDavWWWRoot);

                // shouldn't happen if starts with http, unless it has something screwy with the drive
                if (pNewFilePath.ToUpper().Contains("@SSL"))
                    pNewFilePath = pNewFilePath.Replace("@SSL", "").Replace("@ssl", "").Replace("HTTP:", "HTTPS:").Replace("http:", "https:");

                // Only DavWWWRoot paths or file:/http:/https: URIs can be SharePoint; anything
                // else stops the test at once.
                if (bHasDavWWWRoot == false && bAddedDavWWWRoot == false
                    && pNewFilePath.ToLower().StartsWith("file:") == false 
                    && pNewFilePath.ToLower().StartsWith("http:") == false && pNewFilePath.ToLower().StartsWith("https:") == false) // File and Http always works correctly
                {
                    // test is not needed, not a DavWWWRoot path and not a file or http path
                    return false;
                }

                bool bIsPartialMatch;
                if (GetSiteMatch(pNewFilePath, out pMatchItem, out bIsPartialMatch) && pMatchItem != null && pMatchItem.DMSTypeValue == ADMSItem.DMSType.SharePoint2007)
                {
                    // This check is case-sensitive, so ".PDF" is not caught here. Such a name
                    // still passes the next check only if it has no dot at all.
                    if (pNewFilePath.EndsWith(".pdf"))
                        return true;

                    try
                    {
                        string strFileName = Path.GetFileName(pNewFilePath.Trim('/'));
                        // A name with no extension is taken as a folder or extensionless item on
                        // the matched site and counted as a match.
                        if (strFileName.IndexOf(".") == -1)
                            return true;
                    }
                    catch
                    {
                        // incase GetFileName fails, continue
                    }
                }


                // else not a match, try actually adding it

                if (DMSSharePoint.AddNewDMSSharePoint(pNewFilePath, pIsSaveAs, true, out pMatchItem, out pUserCancelled, out bTryHttps))
                    return true;

                // do not add, do not test https path
                if (pUserCancelled || bTryHttps == false)
                    return false;
                //otherwise try again with https
            }

            return false;
        }

        /// <summary>
        /// Converts a local path to its uri version, also checks if its the drive letter of a mapped network drive
        /// </summary>
        /// <param name="pLocalPath">File path of document.</param>
        /// <param name="bTryHttps">Try https instead of http.</param>
        /// <param name="bHasDavWWWRoot">If the given file path has DAVWWWRoot in it, or has originially.</param>
        /// <param name="bAddedDavWWWRoot">If the given file path has DAVWWWRoot in it</param>
        /// <returns></returns>
        private static string CovertPathToURIPath(string pLocalPath, bool bTryHttps, out bool bHasDavWWWRoot, out bool bAddedDavWWWRoot)
        {
            bHasDavWWWRoot = false;
            bAddedDavWWWRoot = false;

            // the file path can use the actual URL
            if (pLocalPath.IndexOf("DavWWWRoot") > -1)
            {
                // believed to be necessary for certain SharePoint URLs
                bHasDavWWWRoot = true;
                pLocalPath = "http:" + pLocalPath;
                pLocalPath = pLocalPath.Replace("\\", "/");
                pLocalPath = pLocalPath.Replace("DavWWWRoot/", "");
                if (bTryHttps)
                    pLocalPath = pLocalPath.Replace("http:", "https:");
            }
            else
            {
                // the file path might be a mapped network drive, need to use that mapping
                // How to test it is a mapped network drive correctly, this part will just check for basic removeable, fixed types.
                if (PreferenceKeg.DMSAdvancedTestIfSharePointPath)
                {
                    try
                    {
                        string pLowerLocalPath = pLocalPath.ToLower();
                        if (pLowerLocalPath.StartsWith("file:") == false && pLowerLocalPath.StartsWith("http:") == false && pLowerLocalPath.StartsWith("https:") == false)
                        {
                            DirectoryInfo info = new DirectoryInfo(Path.GetDirectoryName(pLocalPath));
                            // Only drives that are not fixed or removable (network or unlisted)
                            // are treated as web paths. "\\" becomes "/" and the scheme is put in
                            // front.
                            if (isDriveLetterForRemovableOrFixedDrive(info) == false)
                            {
                                bAddedDavWWWRoot = true;
                                pLocalPath = "http:" + pLocalPath;
                                pLocalPath = pLocalPath.Replace("\\", "/");
                                if (bTryHttps)
                                    pLocalPath = pLocalPath.Replace("http:", "https:");
                            }
                        }
                    }
                    catch (Exception error)
                    {
                        PDFUtil.Report.Err(error);
                    }
                }
            }
            return pLocalPath;
        }

        /// <summary>
        /// Checks if the drive letter is for fixed or removable drive
        /// </summary>
        /// <param name="pDirInfo">directory to test</param>
        /// <returns>If drive letter of: TRUE : is removable or fixed drive type, FALSE : if otherwise</returns>
        private static bool isDriveLetterForRemovableOrFixedDrive(DirectoryInfo pDirInfo)
        {
            DriveInfo[] drives = DriveInfo.GetDrives();
            foreach (DriveInfo drive in drives)
            {
                // The comparison ignores case, so "c:\" matches the drive "C:\". A root that is
                // not among the listed drives counts as not fixed, which gives false.
                if (String.Compare(pDirInfo.Root.FullName, drive.Name, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    if (drive.DriveType == DriveType.Network)
                    {
                        return false;
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Creates a new ADMSDocument from the given DMS path to the location.
        /// </summary>
        /// <param name="pTemplate">The document path of the template that will be used.</param>
        /// <param name="pDefaultLocation">The default save path of the document.</param>
        public static void New(string pTemplate, string pDefaultLocation)
        {
            try
            {
                ADMSItem oMatch = null;
                bool bPartialMatch;
                if (IsADMS(pTemplate) && GetSiteMatch(pTemplate, out oMatch, out bPartialMatch, true, true))
                {
                    // Substring(3) strips the three-character DMS prefix before the download. An
                    // empty result means no download, and then no document is created.
                    string sDownloadedTemplatePath = oMatch.DMS.DownloadTemplate(pTemplate.Substring(3));
                    if (string.IsNullOrEmpty(sDownloadedTemplatePath) == false) // only create document, if template downloaded
                    {
                        bool bUseTemplateOk = false;
                        Document oNewDoc = null;

                        Documents templateDocs = new Documents();
                        Documents.DocumentOpenResultEnu res;
                        Document oTemplateDoc = templateDocs.Open(sDownloadedTemplatePath, out res);
                        if (res == Documents.DocumentOpenResultEnu.Success)
                        {
                            try
                            {

                                // A template with security cannot be copied, so the open stops.
                                // The finally block below still closes the template.
                                if (oTemplateDoc.HasSecurity)
                                {
                                    Redline.Core.DoErrorMessage(Resources.ErrStrCannotCreateNewDocumentFromSecuredPDFTemplate);
                                    return;
                                }
                                
                                oNewDoc = Redline.Core.Documents.CreateNewDocument();
                                // Every template page is copied in one transaction at index 0, and
                                // the transaction is always ended. The new document is shown only
                                // if the copy finished; otherwise it is closed.
                                oNewDoc.TransactionStart("*", DocTransRebuildEnum.doc);

                                try
                                {
                                    List<int> listPages = new List<int>();
                                    for (int i = 0; i < oTemplateDoc.DocCatalog.Pages.Count; i++)
                                        listPages.Add(i);

                                    oNewDoc.DocCatalog.PageInsert(0, oTemplateDoc, listPages, false, false, false, true, false, -1);
                                    bUseTemplateOk = true;
                                }
                                finally
                                {
                                    oNewDoc.TransactionEnd();
                                }
                            }
                            finally
                            {
                                // Template documents are kept in a separate collection so they can
                                // be closed without touching the user's open documents.
                                templateDocs.CloseAll(false, false);
                            }
                        }

                        if (oNewDoc != null)
                        {
                            if (bUseTemplateOk)
                            {
                                oNewDoc.DefaultSavePath = pDefaultLocation;
                                Redline.Core.Documents.ActivateNewDocument(oNewDoc);
                            }
                            else
                                Redline.Core.Documents.Close(oNewDoc, false);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
            }
        }
        
        /// <summary>
        /// Opens a document given a file path
        /// </summary>
        /// <param name="pFilePath">full path to the document.</param>
        /// <param name="pHyperlink">is the document a hyperlink.</param>
        /// <param name="pCheckDMSFile">check to see if file comes from a document.</param>
        /// <param name="pOpenResult">result of the document open operation.</param>
        /// <returns>returns what the result is for the open.</returns>
        public static Document Open(string pFilePath, bool pHyperlink, bool pCheckDMSFile, out Documents.DocumentOpenResultEnu pOpenResult)
        {
            pOpenResult = Documents.DocumentOpenResultEnu.FileNotFound;
            try
            {
                bool bReadOnlyForce = false;
                bool bCheckoutForce = false;
                bool bCheckoutBrowserReadOnly = false;

                // Command prefixes such as "/dmscheckout:" come before the path. Requiring index >
                // 1 means a bare "/:" is not treated as a command. An unknown prefix is still cut
                // off from the path but sets no flags.
                if (pFilePath.StartsWith("/"))
                {
                    int index = pFilePath.IndexOf(':');
                    if (index > 1)
                    {
                        string sPrefix = pFilePath.Substring(0, index + 1);
                        pFilePath = pFilePath.Substring(index + 1);
                        switch (sPrefix)
                        {
                            case CMD_FORCE_CHECKOUT:
                                // A forced checkout also sets bReadOnlyForce, so the site's own
                                // checkout-on-open setting is not read and does not override the
                                // command.
                                bReadOnlyForce = true;
                                bCheckoutForce = true;
                                break;

                            case CMD_FORCE_READONLY:
                                bReadOnlyForce = true;
                                bCheckoutForce = false;
                                break;

                            case CMD_FORCE_READONLY_IE:
                                bReadOnlyForce = true;
                                bCheckoutForce = false;
                                bCheckoutBrowserReadOnly = true;
                                break;
                        }
                    }
                }

                Document oDoc = null;
                ADMSItem oMatch = null;

                // A document that is already open is activated and returned as it is, with no
                // checkout and no prompt.
                oDoc = Redline.Core.Documents[pFilePath];
                if (oDoc != null)
                {
                    if (oDoc != Redline.Core.ActiveDocument)
                        Redline.Core.ActivateDocument(oDoc);
                    return oDoc;
                }

                if (IsADMS(pFilePath))
                {
                    pOpenResult = Documents.DocumentOpenResultEnu.FileNotFound;
                    bool bPartialMatch;
                    if (GetSiteMatch(pFilePath, out oMatch, out bPartialMatch, true))
                    {
                       
                        if (IsSharePoint(pFilePath) && IsSharePointVersionHistory(pFilePath))
                        {
                            DMSSharePoint spDMS = oMatch.DMS as DMSSharePoint;
                            if (spDMS != null)
                                oDoc = spDMS.OpenVersionHistory(pFilePath.Substring(PREFIX_SHAREPOINT.Length), "_");
                        }
                        else
                        {

                            // if not forced, fetch normal value
                            if (bReadOnlyForce == false)
                                bCheckoutForce = oMatch.GetCheckoutOnOpen(pHyperlink);

                            // prompt to fix read only opening if sharepoint file in IE
                            if (bCheckoutBrowserReadOnly == true
                                && bCheckoutForce == false
                                && PreferenceKeg.DMSPromptForCheckoutFromIE
                                && IsSharePoint(pFilePath))
                            {

                                // The prompt appears only for browser-opened SharePoint files that
                                // this user has not already checked out. Cancel stops the open and
                                // returns null; No keeps it read only.
                                string sTrueUriPath = pFilePath.Replace(PREFIX_SHAREPOINT, "");
                                bool bIsCheckedOutByUser = ((DMSSharePoint)oMatch.DMS).DMSStaticIsCheckedOutBySelf(sTrueUriPath, false, false);
                                if (bIsCheckedOutByUser == false)
                                {

                                    DialogResult resCheckout = new DradeZa.DocumentManagementSystems.DMSDialogs.DialogSharePointPromptForBrowserCheckout() { strDocumentName = System.IO.Path.GetFileName(sTrueUriPath), Site = oMatch.Site }.ShowDialog(Redline.Core.ParentControl);
                                    if (resCheckout == DialogResult.Yes)
                                        bCheckoutForce = true;
                                    else if (resCheckout == DialogResult.Cancel)
                                        return null;

                                    // else for No, use normal process, leave doc readOnly
                                }
                            }

                            oDoc = oMatch.DMS.OpenFile(pFilePath, bCheckoutForce, out pOpenResult);
                        }
                    }
                    else
                    {
                        // test to see if it is a sharepoint path and uses the https
                        if (oDoc == null)
                            return null;

                        if (bReadOnlyForce == false && GetSiteMatch(oDoc.DMSDocument.RemoteFilePath, out oMatch, out bPartialMatch, true))
                            bCheckoutForce = oMatch.GetCheckoutOnOpen(pHyperlink);

                        // prompt to fix read only opening if sharepoint file in IE
                        if (bCheckoutBrowserReadOnly == true
                            && bCheckoutForce == false
                            && PreferenceKeg.DMSPromptForCheckoutFromIE
                            && (oDoc.DMSDocument is DMSSharePointDocument))
                        {

                            bool bIsCheckedOutByUser = ((DMSSharePoint)oDoc.DMSDocument.DMS).DMSStaticCheckoutInfo(oDoc.DMSDocument as DMSSharePointDocument);
                            if (bIsCheckedOutByUser == false)
                            {

                                DialogResult resCheckout = new DradeZa.DocumentManagementSystems.DMSDialogs.DialogSharePointPromptForBrowserCheckout() { strDocumentName = System.IO.Path.GetFileName(oDoc.DMSDocument.RemoteFileName), Site = oDoc.DMSDocument.DMS.DMSItem.Site }.ShowDialog(Redline.Core.ParentControl);
                                if (resCheckout == DialogResult.Yes)
                                    bCheckoutForce = true;
                                else if (resCheckout == DialogResult.Cancel)
                                    return null;

                                // else for No, use normal process, leave doc readOnly
                            }
                        }

                        if (bCheckoutForce == true)
                        {
                            oDoc.DMSDocument.CheckOut();
                        }
                        Redline.Core.ActivateDocument(oDoc);
                    }
                }
                else
                {
                    // Might need to open file as a regular PDF document if this is not a valid document.
                    ADMSDocument oDMSDoc = null;
                    // Each filtered site is asked in turn whether the local file is one of its
                    // documents. The first site that claims it wins.
                    if (pCheckDMSFile) //check whether SharePoint Document
                    {
                        // only test dms documents the user wants
                        foreach (ADMSItem item in ADMSItemsFiltered)
                        {

                            if ((oDMSDoc = item.DMS.IsDMSDocument(pFilePath)) != null)
                                break;
                        }
                    }

                    if (oDMSDoc == null || oDMSDoc.Document == null)
                    {
                        bool bUserCanceled = false;
                        // Unless SharePoint testing is turned off or the file opened as
                        // SharePoint, it is opened as an ordinary file. A user cancel during the
                        // SharePoint check opens nothing.
                        if (PreferenceKeg.DMSTestIfSharePointPath == false || OpenIfSharePoint(pFilePath, pHyperlink, out oDoc, out pOpenResult, out bUserCanceled) == false)
                        {
                            if (bUserCanceled)
                                oDoc = null;
                            else
                                oDoc = Redline.Core.Documents.Open(pFilePath, false, out pOpenResult, false, oDMSDoc);
                        }

                        try
                        {
                            string dir = Path.GetDirectoryName(pFilePath);
                            // Remember the folder for the next open dialog. Invalid paths that
                            // throw are ignored.
                            if (Directory.Exists(dir))
                                PreferenceKeg.InitialOpenDirectory = dir;
                        }
                        catch
                        {
                        }
                    }
                }
                return oDoc;
            }
            catch (OperationCanceledException e) //If user cancels a stream of operations through progress bar.
            {
                // A cancel from the progress bar is passed on to the caller instead of being
                // reported as an error.
                throw e;
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
                return null;
            }

        }

        /// <summary>
        /// Opens a document given a file path
        /// </summary>
        /// <param name="pFilePath">full path to the document.</param>
        /// <param name="pHyperlink">is the document a hyperlink.</param>
        /// <param name="pCheckDMSFile">check to see if file comes from a document.</param>
        /// <param name="pOpenResult">result of the document open operation.</param>
        /// <returns>Whatever the new ADMSDocument is</returns>
        public static ADMSDocument OpenDMSDocument(string pFilePath, bool pHyperlink, bool pCheckDMSFile, out Documents.DocumentOpenResultEnu pOpenResult)
        {
            // Document work has to run on the UI thread. The out result is returned through slot 3
            // of the argument array after Invoke.
            if (Redline.Core.ParentControl.InvokeRequired)
            {
                object[] oArgs = { pFilePath, pHyperlink, pCheckDMSFile, null };
                ADMSDocument opened = Redline.Core.ParentControl.Invoke(new HandleerOpenDMSDocument(OpenDMSDocument), oArgs) as ADMSDocument;
                pOpenResult = (Documents.DocumentOpenResultEnu)oArgs[3];
                return opened;
            }

            bool bReadOnlyForce = false;
            bool bCheckoutForce = false;
            bool bCheckoutBrowserReadOnly = false;
            if (pFilePath.StartsWith("/"))
            {
                int index = pFilePath.IndexOf(':');
                if (index > 1)
                {
                    string sPrefix = pFilePath.Substring(0, index + 1);
                    pFilePath = pFilePath.Substring(index + 1);
                    switch (sPrefix)
                    {
                        case CMD_FORCE_CHECKOUT:
                            bReadOnlyForce = true;
                            bCheckoutForce = true;
                            break;

                        case CMD_FORCE_READONLY:
                            bReadOnlyForce = true;
                            bCheckoutForce = false;
                            break;

                        case CMD_FORCE_READONLY_IE:
                            bReadOnlyForce = true;
                            bCheckoutForce = false;
                            bCheckoutBrowserReadOnly = true;
                            break;
                    }
                }
            }

            ADMSDocument oDMSDoc = null;
            pOpenResult = Documents.DocumentOpenResultEnu.FileNotFound;
            ADMSItem oMatch = null;

            if (IsADMS(pFilePath))
            {
                pOpenResult = Documents.DocumentOpenResultEnu.FileNotFound;
                Document oDoc = Redline.Core.Documents[pFilePath];
                if (oDoc == null)
                {
                    bool bPartialMatch;
                    if (GetSiteMatch(pFilePath, out oMatch, out bPartialMatch, true))
                    {
                        // if not forced, fetch normal value
                        if (bReadOnlyForce == false)
                            bCheckoutForce = oMatch.GetCheckoutOnOpen(pHyperlink);

                        if (IsSharePoint(pFilePath) && IsSharePointVersionHistory(pFilePath))
                        {
                            DMSSharePoint spDMS = oMatch.DMS as DMSSharePoint;
                            if (spDMS != null)
                            {
                                oDoc = spDMS.OpenVersionHistory(pFilePath.Substring(PREFIX_SHAREPOINT.Length), "_");
                                // This assumes OpenVersionHistory returned a document; a null
                                // return would throw here.
                                oDMSDoc = oDoc.DMSDocument;
                            }
                        }
                        else
                        {
                            // prompt to fix read only opening if sharepoint file in IE
                            if (bCheckoutBrowserReadOnly == true
                                && bCheckoutForce == false
                                && PreferenceKeg.DMSPromptForCheckoutFromIE
                                && IsSharePoint(pFilePath))
                            {

                                string sTrueUriPath = pFilePath.Replace(PREFIX_SHAREPOINT, "");
                                bool bIsCheckedOutByUser = ((DMSSharePoint)oMatch.DMS).DMSStaticIsCheckedOutBySelf(sTrueUriPath, false, false);
                                if (bIsCheckedOutByUser == false)
                                {

                                    DialogResult resCheckout = new DradeZa.DocumentManagementSystems.DMSDialogs.DialogSharePointPromptForBrowserCheckout() { strDocumentName = System.IO.Path.GetFileName(sTrueUriPath), Site = oMatch.Site }.ShowDialog(Redline.Core.ParentControl);
                                    if (resCheckout == DialogResult.Yes)
                                        bCheckoutForce = true;
                                    else if (resCheckout == DialogResult.Cancel)
                                        return null;

                                    // else for No, use normal process, leave doc readOnly
                                }
                            }
                            
                            oDMSDoc = oMatch.DMS.OpenFileDMSDocument(pFilePath, bCheckoutForce);
                        }
                    }
                }
                else
                {
                    // test to see if it is a sharepoint path and uses the https
                    bool bPartialMatch;
                    if (bReadOnlyForce == false && GetSiteMatch(oDoc.DMSDocument.RemoteFilePath, out oMatch, out bPartialMatch, true))
                        bCheckoutForce = oMatch.GetCheckoutOnOpen(pHyperlink);


                    // prompt to fix read only opening if sharepoint file in IE
                    if (bCheckoutBrowserReadOnly == true
                        && bCheckoutForce == false
                        && PreferenceKeg.DMSPromptForCheckoutFromIE
                        && (oDoc.DMSDocument is DMSSharePointDocument))
                    {

                        bool bIsCheckedOutByUser = ((DMSSharePoint)oDoc.DMSDocument.DMS).DMSStaticCheckoutInfo(oDoc.DMSDocument as DMSSharePointDocument);
                        if (bIsCheckedOutByUser == false)
                        {

                            DialogResult resCheckout = new DradeZa.DocumentManagementSystems.DMSDialogs.DialogSharePointPromptForBrowserCheckout() { strDocumentName = System.IO.Path.GetFileName(oDoc.DMSDocument.RemoteFileName), Site = oDoc.DMSDocument.DMS.DMSItem.Site }.ShowDialog(Redline.Core.ParentControl);
                            if (resCheckout == DialogResult.Yes)
                                bCheckoutForce = true;
                            else if (resCheckout == DialogResult.Cancel)
                                return null;

                            // else for No, use normal process, leave doc readOnly
                        }
                    }


                    if (bCheckoutForce)
                    {
                        oDoc.DMSDocument.CheckOut();
                    }
                    oDMSDoc = oDoc.DMSDocument;
                }

            }
            else
            {
                // Might need to open file as a regular PDF document if this is not a valid document.
                oDMSDoc = null;
                if (pCheckDMSFile) //check whether SharePoint Document
                {
                    foreach (ADMSItem item in ADMSItemsFiltered)
                    {
                        if ((oDMSDoc = item.DMS.IsDMSDocument(pFilePath)) != null)
                            break;
                    }
                }

                if (oDMSDoc == null || oDMSDoc.Document == null)
                {
                    bool bUserCanceled = false;
                    if (PreferenceKeg.DMSTestIfSharePointPath == false || OpenDMSIfSharePoint(pFilePath, pHyperlink, out oDMSDoc, out bUserCanceled) == false)
                    {
                        if (bUserCanceled)
                            oDMSDoc = null;
                    }

                    try
                    {
                        string strDir = Path.GetDirectoryName(pFilePath);
                        if (Directory.Exists(strDir))
                            PreferenceKeg.InitialOpenDirectory = strDir;
                    }
                    catch
                    {
                    }
                }
            }

            if (oDMSDoc != null)
                pOpenResult = Documents.DocumentOpenResultEnu.Success;

            return oDMSDoc;
        }


        /// <summary>
        /// Open a non pdf file given a path
        /// </summary>
        /// <param name="pFilePath">full path to the non-pdf file.</param>
        /// <param name="pHyperLink">is the file a hyperlink.</param>
        public static void OpenNonPDF(string pFilePath, bool pHyperLink)
        {
            ADMSItem oMatch = null;
            bool bPartialMatch;
            if (GetSiteMatch(pFilePath, out oMatch, out bPartialMatch))
            {
                // if not forced, fetch normal value
                bool bCheckoutForce = oMatch.GetCheckoutOnOpen(pHyperLink);

                oMatch.DMS.OpenNonPDFFile(pFilePath, bCheckoutForce);
            }
        }

        /// <summary>
        /// Checkout a file from an ADMS type but do not open as a Redline Session document.
        /// </summary>
        /// <param name="pDMSFilePath">The path of the file to be checked out.</param>
        /// <returns>The DMS information related to the checked out file.</returns>
        public static ADMSDocument CheckOutToSession(string pDMSFilePath)
        {
            ADMSItem oMatch = null;
            bool bPartialMatch;
            if (GetSiteMatch(pDMSFilePath, out oMatch, out bPartialMatch))
            {
                ADMSDocument oNewDocument = oMatch.DMS.CheckOut(pDMSFilePath, false);
                if (oNewDocument != null)
                {
                    return oNewDocument;
                }
            }

            // There is no null return here: a path that matches no site, or a checkout that fails,
            // throws.
            throw new InvalidOperationException(string.Format("Failed to checkout {0}", pDMSFilePath));
        }

        /// <summary>
        /// Checkout a file from an ADMS type
        /// </summary>
        /// <param name="pDMSFilePath">The path of the file to checkout.</param>
        /// <param name="pLocalFilePath">The path of the checked out document.</param>
        /// <returns>If the checkout was cancelled or finished for a ADMS document, false if not a ADMS document.</returns>
        public static bool CheckOut(string pDMSFilePath, out string pLocalFilePath)
        {
            pLocalFilePath = null;
            ADMSDocument oDMSDoc = null;
            if (IsADMS(pDMSFilePath))
            {
                Document oDoc = Redline.Core.Documents[pDMSFilePath];
                if (oDoc == null)
                {
                    ADMSItem oMatch = null;
                    bool bPartialMatch;
                    if (GetSiteMatch(pDMSFilePath, out oMatch, out bPartialMatch))
                    {
                        oDMSDoc = oMatch.DMS.IsDMSDocument(pDMSFilePath);

                        // An already known DMS document is reused; only unknown ones are checked
                        // out through the site.
                        if (oDMSDoc == null)
                            oDMSDoc = oMatch.DMS.CheckOut(pDMSFilePath);
                    }
                }
                else
                {
                    oDMSDoc = oDoc.DMSDocument;
                }
            }
            else
            {
                foreach (ADMSItem item in ADMSItemsFiltered)
                {
                    if ((oDMSDoc = item.DMS.IsDMSDocument(pDMSFilePath)) != null)
                        break;
                }
            }

            if ( oDMSDoc != null )
            {
                // CheckOut is called even on a document that was already open, and the caller then
                // gets its local file name.
                oDMSDoc.CheckOut();
                pLocalFilePath = oDMSDoc.LocalFileName;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Orders the sites by their name length, shortest first
        /// </summary>
        /// <param name="pSites">Sites to order</param>
        /// <returns>Ordered sites</returns>
        private static IEnumerable<string> OrderBySiteLength(IEnumerable<string> pSites)
        {
            // OrderBy is stable, so sites of equal length stay in their list order.
            return pSites.OrderBy(plk => plk.Length);
        }

        /// <summary>
        /// Get Sites that match pPath
        /// </summary>
        /// <param name="pPath">Path to match</param>
        /// <param name="pMatchItem">The closest match given the path</param>
        /// <param name="pPartial">If the location was only a partial match</param>
        /// <param name="pTryAdd">If you should try to detect sharepoint exists, and add in the site to look through</param>
        /// <param name="pSkipFileCheck">Passed on when adding a new SharePoint site</param>
        /// <returns>If a match was found or not</returns>
        public static bool GetSiteMatch(string pPath, out ADMSItem pMatchItem, out bool pPartial, bool pTryAdd = false, bool pSkipFileCheck = false)
        {
            pPartial = false;
            pMatchItem = null;
            try
            {
                int nCloseMatch = -1;
                int nPartialMatch = -1;
                ADMSItem oCloseMatch = null;
                ADMSItem oPartialMatch = null;

                // Studio project paths never go through site matching. They map to the first
                // StudioProject item, and the result is false when no such item exists.
                if (StudioPathString.Validate(pPath))
                {
                    pMatchItem = ADMSItems.Find(x => x.DMSTypeValue == ADMSItem.DMSType.StudioProject);
                    return pMatchItem != null;
                }


                //we must loop over all DMS sites and try the ones with the 
                //longest path lengths first. If we dont do this then 
                //we might accidentally match with a longer site when a shorter one is listed first
                if (IsSharePoint(pPath))
                {
                    var dmsItemsOrderedBySiteLength = new List<ADMSItem>();
                    List<string> sites = new List<string>();
                    foreach (var item in ADMSItemsFiltered)
                        sites.Add(item.Site);

                    foreach (var site in OrderBySiteLength(sites)) //order the sites by their name length
                    {
                        foreach(var item in ADMSItemsFiltered)
                        {
                            if (item.Site == site)
                            {
                                // OrderBySiteLength gives shortest first, so inserting each item
                                // at the front reverses the order into longest first. Only the
                                // first item with a given site string is taken, so a duplicate
                                // site appears once.
                                dmsItemsOrderedBySiteLength.Insert(0, item);
                                break;
                            }
                        }
                    } 

                    foreach (ADMSItem item in dmsItemsOrderedBySiteLength)
                    {
                        int nPartial = -1;
                        int nMatch = item.GetMatchStrength(pPath, out nPartial);
                        // A match strength of -2 stops the whole search at once and reports no
                        // match, even if a later site would have matched.
                        if (nMatch == -2)
                            return false;

                        if (nMatch > nCloseMatch)
                        {
                            oCloseMatch = item;
                            nCloseMatch = nMatch;
                            // In the SharePoint branch the first full match wins and ends the
                            // loop; since items are longest first, that is the most specific site.
                            break;
                        }
                        else if (nPartial > nPartialMatch)
                        {
                            oPartialMatch = item;
                            nPartialMatch = nPartial;
                        }
                    }
                }
                else //use this approach when matching with projectWise and StudioSession incas they are denoted.
                {
                    // Outside SharePoint every filtered site is scored; the highest full match and
                    // the highest partial match are kept separately, and a full match always wins
                    // over a partial one.
                    foreach (ADMSItem item in ADMSItemsFiltered)
                    {
                        int nPartial = -1;
                        int nMatch = item.GetMatchStrength(pPath, out nPartial);
                        if (nMatch > nCloseMatch)
                        {
                            oCloseMatch = item;
                            nCloseMatch = nMatch;
                        }
                        if (nPartial > nPartialMatch)
                        {
                            oPartialMatch = item;
                            nPartialMatch = nPartial;
                        }
                    }
                }
    

                if (oCloseMatch != null)
                {
                    pMatchItem = oCloseMatch;
                    return true;
                }
                else if (oPartialMatch != null)
                {
                    pPartial = true;
                    pMatchItem = oPartialMatch;
                    return true;
                }
                else
                {
                    // Paths of three characters or fewer cannot hold a prefix and at least one
                    // character after it, so they are not offered for adding.
                    if (pPath != null && pPath.Length > 3)
                    {
                        
                        // With no match, an "SP:" path offers to add a new SharePoint site. This
                        // happens whatever pTryAdd says; pTryAdd only gates the ProjectWise case
                        // below.
                        if (pPath.Substring(0, 3).ToUpper() == ADMS.PREFIX_SHAREPOINT)
                        {
                            // either add now, or ignore site in future
                            bool bUserCanceled, bTryHttps;
                            return DMSSharePoint.AddNewDMSSharePoint(pPath, pSkipFileCheck, false, out pMatchItem, out bUserCanceled, out bTryHttps);
                        }
                        if (pPath.Substring(0, 3).ToUpper() == ADMS.PREFIX_PROJECTWISE)
                        {
                            if (pTryAdd)
                            {
                                pMatchItem = ADMS.CheckForProjectWise(pPath);
                                return pMatchItem != null;
                            }
                        }

                    }

                }
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
            }

            return false;
        }


        /// <summary>
        /// Formats the path to include the correct DMS site
        /// </summary>
        /// <param name="sPath">The path to check within the DMS</param>
        /// <returns>A formatted string of the passed in path</returns>
        internal static string FormatPath(string sPath)
        {
            ADMSItem oMatch;
            bool bPartialMatch;
            if (GetSiteMatch(sPath, out oMatch, out bPartialMatch))
            {
                if (bPartialMatch)
                {
                    // For a partial match, the site part of the path is replaced with the full
                    // configured site name. If no '\\' follows after index 4, the relative part is
                    // empty.
                    string sHeader = sPath.Substring(0, 3);
                    int nIndex = sPath.IndexOf('\\', 4);
                    string sRelative = nIndex < 0 ? string.Empty : sPath.Substring(nIndex);

                    return sHeader + oMatch.Site + sRelative;
                }
                else
                    return sPath;
            }

            return null;
        }

        /// <summary>
        /// Check if file path is an ADMS path, based locally projectwise path and webdav (sharepoint)
        /// </summary>
        /// <param name="pFilePath">File path to test</param>
        /// <returns>Returns true if the given file path is for PW or Sharepoint, otherwise false</returns>
        public static bool IsADMS(string pFilePath)
        {
            // A path of exactly three characters, such as "SP:", is not counted as a DMS path,
            // since nothing follows the prefix.
            if (pFilePath != null && pFilePath.Length > 3)
            {
                switch (pFilePath.Substring(0, 3).ToUpper())
                {
                    case ADMS.PREFIX_SHAREPOINT:
                        return true;

                    case ADMS.PREFIX_PROJECTWISE:
                        return true;

                    default:
                        break;
                }
            }

            if (string.IsNullOrEmpty(pFilePath) == false && StudioPathString.Validate(pFilePath))
                return true;

            return false;
        }


        /// <summary>
        /// Return URI local path
        /// </summary>
        /// <param name="pFilePath">File path or DMS path of a document</param>
        /// <returns>Local URI</returns>
        public static string GetURI(string pFilePath)
        {
            if (pFilePath != null && pFilePath.Length > 3)
            {
                switch (pFilePath.Substring(0, 3).ToUpper())
                {
                    case ADMS.PREFIX_PROJECTWISE:
                    {
                        // PW won't load up reference files for URI as URI, only PW:
                        pFilePath = pFilePath.Substring(3);

                        int nIndex = pFilePath.IndexOf('\\');
                        if (nIndex > -1)
                        {
                            string sPath = pFilePath.Substring(0, nIndex);
                            string sFileName = pFilePath.Substring(nIndex + 1);

                            // remove file type since it could be proxy check out
                            int nExtensionIndex = sFileName.LastIndexOf('.');
                            if (nExtensionIndex > -1)
                            {
                                string sExtension = sFileName.Substring(nExtensionIndex + 1);

                                if (sExtension.Contains(','))
                                    sFileName = sFileName.Substring(0, nExtensionIndex);
                            }

                            // For "PW:ds\file.pdf" the result is "pw:\\ds\Documents\file.pdf".
                            return Path.Combine(Path.Combine(ADMS.PREFIX_PROJECTWISE.ToLower() + "\\\\" + sPath, "Documents"), sFileName);
                        }
                        break;
                    }
                    case ADMS.PREFIX_SHAREPOINT:
                        return pFilePath.Substring(3);

                    default:
                        break;
                }
                
            }
            return pFilePath;
        }

        /// <summary>
        /// Check if the filename is a Studio Project (NOT A ADMS)
        /// </summary>
        /// <param name="pFileName">file path</param>
        /// <returns>If document is a studio project</returns>
        public static bool IsStudioProject(string pFileName)
        {
            return StudioPathString.Validate(pFileName) == true;
        }

        /// <summary>
        /// Check if the filename is a ProjectWise Document
        /// </summary>
        /// <param name="pFileName">file path</param>
        /// <returns>If document is a ProjectWise document</returns>
        public static bool IsProjectWise(string pFileName)
        {
            return (pFileName != null && pFileName.ToUpper().StartsWith(ADMS.PREFIX_PROJECTWISE));
        }

        /// <summary>
        /// Check if the filename is a Share Point Document
        /// </summary>
        /// <param name="pFileName">file path</param>
        /// <returns>If document is a SharePoint document</returns>
        public static bool IsSharePoint(string pFileName)
        {
            return (pFileName != null && pFileName.ToUpper().StartsWith(ADMS.PREFIX_SHAREPOINT));
        }

        /// <summary>
        /// Check if the filename is a Share Point Document that is valid as a version history
        /// </summary>
        /// <param name="pFileName">file path</param>
        /// <returns>If document is a SharePoint version history</returns>
        public static bool IsSharePointVersionHistory(string pFileName)
        {
            return (pFileName.ToLower().Contains("_vti_history"));
        }

        /// <summary>
        /// Tests if the new site has the same name as another one already in the system.
        /// </summary>
        /// <param name="pNewSite">The new site to match against.</param>
        /// <param name="pDMSItem">The one we are testing for, not to be matched against (sometimes cant set to -1)</param>
        /// <returns>True if the site exists, false otherwise.</returns>
        public static bool SiteNameExits(string pNewSite, ADMSItem pDMSItem)
        {
            pNewSite = pNewSite.ToLower();
            foreach (ADMSItem dmsItem in ADMSItemsFiltered)
            {
                if (dmsItem != pDMSItem // do not match self
                    && dmsItem.Site.ToLower() == pNewSite)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Tests if the new alias exists in a SharePoint site specifically.
        /// </summary>
        /// <param name="pNewSiteAlias">The new site alias to match against.</param>
        /// <param name="pDMSItem">The one we are testing for, not to be matched against (sometimes cant set to -1)</param>
        /// <returns>True if the site alias exists, false otherwise.</returns>
        public static bool SiteAliasExists(string pNewSiteAlias, ADMSItem pDMSItem)
        {
            pNewSiteAlias = pNewSiteAlias.ToLower();
            foreach (ADMSItem dmsItem in ADMSItemsFiltered)
            {
                if (dmsItem != pDMSItem // do not match self
                    && dmsItem.SiteAlias.ToLower() == pNewSiteAlias)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Tests if the new site has the same name as another one already in the system that has the same document library
        /// </summary>
        /// <param name="pNewSite">The new site to match against.</param>
        /// <param name="pNewDocLib">The new doc library to match against.</param>
        /// <param name="pDMSItem">The one we are testing for, not to be matched against (sometimes cant set to -1)</param>
        /// <returns>True if the site name and doc library exist, false otherwise.</returns>
        public static bool SiteAndDocLibNamesExist(string pNewSite, string pNewDocLib, ADMSItem pDMSItem)
        {
            pNewSite = pNewSite.ToLower();
            pNewDocLib = pNewDocLib.ToLower();
            foreach (ADMSItem dmsItem in ADMSItemsFiltered)
            {
                if (dmsItem != pDMSItem // do not match self
                    && dmsItem.Site.ToLower() == pNewSite
                    && dmsItem.DocumentLibrary.ToLower() == pNewDocLib)
                    return true;
            }
            return false;
        }


        /// <summary>
        /// Get the simple Probably PW file path
        /// </summary>
        /// <param name="pFilePath">file path to get siplified</param>
        /// <returns>file path as PW: [unique id number]\[file name]</returns>
        public static string GetSimpleFilePath(string pFilePath)
        {
            if (pFilePath != null && pFilePath.StartsWith(PREFIX_PROJECTWISE))
            {
                // Non-PDF ProjectWise paths lose everything after the last dot, so "PW:ds\a.dwg"
                // becomes "PW:ds\a".
                if (Path.GetExtension(pFilePath).ToLower() != ".pdf")
                {
                    int fileNameIndex = pFilePath.LastIndexOf('.');
                    if (fileNameIndex > -1)
                        pFilePath = pFilePath.Substring(0, fileNameIndex);
                }
            }

            return pFilePath;
        }

        #region SharePoint Ignore Site Management

        /// <summary>
        /// Returns list of SharePoints URLs that should be ignored
        /// </summary>
        public static List<string> SharePointIgnoreSites
        {
            get
            {
                if (m_listSharePointIgnoreSite == null)
                {
                    m_listSharePointIgnoreSite = new List<string>();
                    string strList = PreferenceKeg.DMSSharePointIgnoreSites;
                    if (string.IsNullOrEmpty(strList) == false)
                    {
                        // The preference holds the sites as one string joined with '|'. An empty
                        // preference gives an empty list.
                        if (strList.Contains("|"))
                        {
                            char[] c = { '|' };
                            string[] tmps = strList.Split(c);
                            foreach (string s in tmps)
                            {
                                m_listSharePointIgnoreSite.Add(s);
                            }
                        }
                        else
                            m_listSharePointIgnoreSite.Add(strList);
                    }
                }
                return m_listSharePointIgnoreSite;
            }
        }

        /// <summary>
        /// Sets the Ignore list
        /// </summary>
        /// <param name="pSiteToAdd"></param>
        public static void UpdateSharePointIgnoreSites(string pSiteToAdd)
        {
            // This uses the field directly, so SharePointIgnoreSites must have been read once
            // first, or the field is still null.
            if (string.IsNullOrEmpty(pSiteToAdd) == false)
                m_listSharePointIgnoreSite.Add(pSiteToAdd);

            if (m_listSharePointIgnoreSite.Count == 0) // saves having site ignore
            {
                // An empty list is saved as "" so the preference is cleared.
                PreferenceKeg.DMSSharePointIgnoreSites = "";
                return;
            }

            bool bNotFirst = false;
            StringBuilder sb = new StringBuilder();
            foreach (string s in m_listSharePointIgnoreSite)
            {
                if (bNotFirst)
                    sb.Append("|");
                sb.Append(s);
                bNotFirst = true;
            }

            PreferenceKeg.DMSSharePointIgnoreSites = sb.ToString();
        }

        /// <summary>
        /// List of sites to ignore being prompted for
        /// </summary>
        private static List<string> m_listSharePointIgnoreSite = null;

        #endregion

        /// <summary>
        /// Delegate for opening DMS Document
        /// </summary>
        /// <param name="pFilePath">File path</param>
        /// <param name="pCheckout">Checkout the file</param>
        /// <param name="pCheckDMSFile">Check if file is a DMS File</param>
        /// <param name="pOpenResult">Open results</param>
        /// <returns>DMS Document</returns>
        private delegate ADMSDocument HandleerOpenDMSDocument(string pFilePath, bool pCheckout, bool pCheckDMSFile, out Documents.DocumentOpenResultEnu pOpenResult);

        #endregion
    }
}
