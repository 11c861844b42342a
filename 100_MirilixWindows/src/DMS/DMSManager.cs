/*
 * Coordinates the application's documents with all registered document-management connections.
 * Factories are registered by key, then Initialize builds configs from the stored preference
 * slots, picks the active one and hooks document events. The open, save-as and folder dialog
 * methods send each request to one of these: the active config, a lone config, one shared dialog
 * for configs of the same factory, or a site picker; a DMS dialog that returns OK makes its
 * reported config active. Paths with an SP: or PW: prefix, or accepted by StudioPathString, are
 * tied to a config through GetSiteMatchWithCancel, which can also create a connection. The open
 * methods strip command prefixes, reuse documents that are already open and move to the main
 * thread when needed, sharing the config list, the active config and a temporary owner window read
 * by ParentForm.
 */
using System;
using System.Collections.Generic;
using DradeZa;
using Mirilix.Framework.DMS;
using Mirilix.Framework.DMS.DMSDialogs;
using System.Windows.Forms;
using System.Threading.Tasks;
using Mirilix.Core.Utilities.GUI;
using System.IO;
using DradeZa.Util;
using System.Windows;
using Mirilix.Windows.DMS.WinFile;
using Mirilix.Windows.DMS.SharePoint;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.View.Input;
using DradeZa.Dependencies;
using System.Linq;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities;
using Mirilix.Core.Application.ViewModels.Studio.Utils;
using System.Text.RegularExpressions;
using System.Threading;
using Mirilix.Core.Application;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Framework;
using Mirilix.Core.Framework.Extensions;
using Mirilix.Core.Utilities.Interfaces;
using Mirilix.Core.Localization;

namespace Mirilix.Windows.DMS
{
    using Redline = Mirilix.Framework.Redline;
    using DMSDialogs = Mirilix.Framework.DMS.DMSDialogs;
    using Dependencies = Mirilix.Core.Utilities.Dependencies;
    using BBDialogResult = Mirilix.Core.Utilities.GUI.BBDialogResult;
    using StudioPathString = Mirilix.Core.Application.ViewModels.Studio.Utils.StudioPathString;

    /// <summary>
    /// Implements both manager interfaces on one lazily created instance; callers normally reach it
    /// through Get, and the private constructor keeps code outside the class from making another.
    /// </summary>
    public class DMSManager : IWinDMSManager, IDMSManager
    {
        // Instance
        private static DMSManager s_oDMSManager = null;

        // Constants
        public const string CMD_FORCE_CHECKOUT = "/dmscheckout:";
        /// <summary>
        /// Command prefixes that Open and OpenDMSDocumentWithCancel strip from the front of a path,
        /// together with CMD_FORCE_CHECKOUT above; each ends in a colon because the parser cuts at
        /// the first colon and compares the text up to and including it.
        /// </summary>
        public const string CMD_FORCE_READONLY = "/dmsreadonly:";
        public const string CMD_FORCE_READONLY_IE = "/dmsreadonlyie:";
        public const string CMD_DMS_NEW = "/dmsnew:";

        public const string DATA_FORMAT_DMS_TYPE = "BB_DMSType";

        /// <summary>
        /// Written to a config's DMS.Flags only while an unactivated project document is being
        /// closed in Documents_OnDocUnactivatedClosed; the flags are set back to int.MaxValue
        /// afterwards.
        /// </summary>
        public const int NO_PROMPT_ON_CLOSE = 2147483645;
        public const int NO_DOWNLOAD_DIALOG = 2147483643;

        // Events
        public event HandlerADMS OnDMSStateUpdate;
        /// <summary>
        /// Raised only through the Do* helpers near the end of the class, which check for a
        /// subscriber first; CanLogout is asked through DoCanLogout, which answers true when nobody
        /// is attached.
        /// </summary>
        public event HandlerADMSRetBool CanLogout;
        public event HandlerADMSDocument OnDMSDocumentReleased;
        public event HandlerADMSDocument OnBeforeUndoCheckout;
        public event HandlerADMSDocument OnAfterUndoCheckout;
        public event HandlerADMSDocument OnBeforeCheckIn;
        public event HandlerADMSDocumentBool OnUpdatedLocalFile;

        // Membership
        private Dictionary<string, ADMSFactory> m_oDMSFactories = new Dictionary<string, ADMSFactory>();
        /// <summary>
        /// The config that dialogs try first. Initialize sets it, a document context switch to a
        /// DMS document replaces it, and so does every DMS dialog that returns OK with a result
        /// config; SaveSettings persists its ActiveIndex.
        /// </summary>
        private ADMSConfig m_oActiveDMSConfig = null;
        /// <summary>
        /// Every config known to the manager, in the order Initialize or Add put them there;
        /// ADMSConfigs exposes this same list, while the filtered and sorted properties return
        /// copies.
        /// </summary>
        private List<ADMSConfig> m_oDMSConfigList = new List<ADMSConfig>();
        private DMSWinFilesConfig m_oDMSWinFileConfig = null;
        /// <summary>
        /// Owner window supplied by the overloads that take an IWin32Window; it is set just before
        /// the inner call and cleared to null in a finally block, and ParentForm returns it ahead
        /// of any window search.
        /// </summary>
        private System.Windows.Forms.IWin32Window m_oParentFormOverride = null;
        /// <summary>
        /// Null until SharePointIgnoreSites is first read, which fills it from the preference
        /// string.
        /// </summary>
        private List<string> m_oSharePointIgnoreSites = null;
        /// <summary>
        /// Copied from the DMS after each OpenFileDMSDocument call in OpenDMSDocumentWithCancel,
        /// and also settable through CancelledLogin.
        /// </summary>
        private bool m_bCanceledLogin = false;
        /// <summary>
        /// Gate for Documents_OnDocUnactivatedClosed; while it is false, unactivated closes of
        /// project documents are not passed on to the DMS document.
        /// </summary>
        private bool m_bCanDocUnactivatedClosed = true;
        /// <summary>
        /// The core document collection handed in by Get; lookups for files already open, new
        /// documents and close notifications all go through it.
        /// </summary>
        private readonly Documents _revuDocuments;
        private readonly InputManager _inputManager;
        private readonly IMainThreadInvoker _mainThreadInvoker;

        #region Functions

        /// <summary>
        /// Creates the instance on the first call from Redline.Core's documents, input manager and
        /// invoker, with Redline.Core itself as the message sink, so Redline.Core must exist before
        /// the first call; later calls return the same object.
        /// </summary>
        public static DMSManager Get()
        {
            if (s_oDMSManager == null)
            {
                s_oDMSManager = new DMSManager(Redline.Core.Documents, Redline.Core.InputManager, Redline.Core.GetInvoker(), Redline.Core);
            }

            return s_oDMSManager;
        }

        public IShowMessage MessageManager { get; }

        /// <summary>
        /// Looked up from UtilitiesFactory on every access rather than stored.
        /// </summary>
        private Mirilix.Core.Utilities.Interfaces.IAnalytics Analytics => UtilitiesFactory.Worker.GetAnalytics();

        /// <summary>
        /// Only Get calls this; the message sink it passes becomes MessageManager, which reports
        /// initialization failures and save errors.
        /// </summary>
        private DMSManager(Documents pDocuments, InputManager pInputManager, IMainThreadInvoker pMainThreadInvoker, IShowMessage messageManager)
        {
            _revuDocuments = pDocuments;
            _inputManager = pInputManager;
            _mainThreadInvoker = pMainThreadInvoker;
            MessageManager = messageManager;
        }

        /// <summary>
        /// Indexes the factory by its RegKey, so a second factory with the same key replaces the
        /// first. Factories must be registered before Initialize, because Initialize looks up each
        /// stored key in this dictionary and skips keys that have no factory.
        /// </summary>
        public void RegisterFactory(ADMSFactory pFactory)
        {
            m_oDMSFactories[pFactory.RegKey] = pFactory;
        }

        public DMSWinFilesConfig DMSWinFileConfig
        {
            get { return m_oDMSWinFileConfig; }
        }

        /// <summary>
        /// Read only by GetSiteMatchWithCancel, where it picks the label of the analytics event
        /// sent after a connection is created.
        /// </summary>
        public bool IsFileSelectedFromBrowserOrExplorer { get; set; }

        /// <summary>
        /// Setting it has no side effects: nothing is raised and nothing is stored until
        /// SaveSettings runs.
        /// </summary>
        public ADMSConfig ActiveDMSConfig
        {
            get { return m_oActiveDMSConfig; }
            set
            {
                m_oActiveDMSConfig = value;
            }
        }

        public bool CancelledLogin
        {
            get { return m_bCanceledLogin; }
            set { m_bCanceledLogin = value; }
        }
        /// <summary>
        /// Write-only switch read by Documents_OnDocUnactivatedClosed.
        /// </summary>
        public bool CanDocUnactivatedClosed
        {
            set { m_bCanDocUnactivatedClosed = value; }
        }

        /// <summary>
        /// Returns null when no factory is registered under pRegKey. The factory receives false as
        /// its second argument here, while Initialize passes true for configs loaded from
        /// preferences.
        /// </summary>
        public ADMSConfig CreateNewDMSConfig(string pRegKey, int pIndex = -1)
        {
            ADMSFactory oFactory = null;
            if (m_oDMSFactories.TryGetValue(pRegKey, out oFactory))
            {
                return oFactory.CreateDMSConfig(pIndex, false);
            }

            return null;
        }


        public ADMSFactory GetDMSFactory(string pRegKey)
        {
            ADMSFactory oFactory = null;
            m_oDMSFactories.TryGetValue(pRegKey, out oFactory);
            return oFactory;
        }

        /// <summary>
        /// Builds a new sorted copy on every read with the factories' default comparison, so
        /// changing the returned list does not change the registered set.
        /// </summary>
        public List<ADMSFactory> DMSFactories
        {
            get
            {
                var list = new List<ADMSFactory>(m_oDMSFactories.Values);
                list.Sort();
                return list;
            }
        }

        /// <summary>
        /// Picks the factory with the smallest positive Priority; factories with zero or negative
        /// priority are never chosen, and the result is null if none qualify.
        /// </summary>
        public ADMSFactory PreferedDMSFactory
        {
            get
            {
                ADMSFactory oPreferedFactory = null;
                float iMinPriority = float.MaxValue;
                foreach (ADMSFactory oFactory in m_oDMSFactories.Values)
                {
                    // For priorities 0, 2 and 1.5 the loop skips 0, takes 2, then replaces it with
                    // 1.5 because it is smaller. With equal priorities the first one met in
                    // dictionary order is kept, because the test is strictly less than.
                    if (oFactory.Priority > 0 && oFactory.Priority < iMinPriority)
                    {
                        iMinPriority = oFactory.Priority;
                        oPreferedFactory = oFactory;
                    }
                }
                return oPreferedFactory;
            }
        }

        /// <summary>
        /// Rebuilds the config list from preferences, with one slot for each index below
        /// DMSItemCount, and each slot is turned into a config by the factory whose key is stored
        /// for it. It then selects the active config and hooks document events, so it must run
        /// after all RegisterFactory calls and before the dialogs are used.
        /// </summary>
        public void Initialize()
        {
            // Clearing first lets Initialize run again without duplicating configs; the WinFiles
            // config is created apart and is not added to this list here.
            m_oDMSConfigList.Clear();

            // Null when no factory is registered under WinFiles, or when the factory returns a
            // config of another type, because of the as cast.
            m_oDMSWinFileConfig = CreateNewDMSConfig("WinFiles") as DMSWinFilesConfig;

            // Initialize DMS items.
            int iDMSCount = APreferences.Keg.DMSItemCount;
            // The slot number is passed to the factory as the config index, so a config created
            // from slot 3 keeps index 3 even if earlier slots produced no config.
            for (int iDMSVersionItem = 0; iDMSVersionItem < iDMSCount; iDMSVersionItem++)
            {
                ADMSConfig oItem = null;
                ADMSFactory oFactory = null;
                string sRegKey = ADMSConfig.GetRegKey(iDMSVersionItem);
                // A slot whose stored key matches no registered factory, apart from the fallback
                // below, produces no config and is skipped without notice.
                if (m_oDMSFactories.TryGetValue(sRegKey, out oFactory))
                {
                    // Create item using DMS factory.
                    oItem = oFactory.CreateDMSConfig(iDMSVersionItem, true);
                }
                // Direct Connect configs may not always have a registry key to determine which factory they came from
                else if (sRegKey == "ProjectWise v10" && oFactory == null)
                {
                    // When the stored key is the first literal and no factory is registered under
                    // it, the factory registered under the second literal key builds the config
                    // instead.
                    if (m_oDMSFactories.TryGetValue("ProjectWise 2023", out oFactory))
                    {
                        oItem = oFactory.CreateDMSConfig(iDMSVersionItem, true);
                    }
                }

                if (oItem != null)
                {
                    // A failure while the connection initializes is shown to the user but does not
                    // stop loading; the config is still added so it can be edited or removed
                    // later.
                    try
                    {
                        if (oItem.DMS != null)
                        {
                            oItem.DMS.Initialize(oItem);
                        }
                    }
                    catch (Exception pException)
                    {
                        MessageManager.DoErrorMessage(pException.Message);
                    }

                    // Add item to list.
                    m_oDMSConfigList.Add(oItem);
                }
            }

            // Uses the stored active index when it points inside the list, otherwise the first
            // config. For example, with an index of 3 and only two configs loaded, the first
            // config becomes active; with an empty list the active config keeps its previous
            // value.
            if ((m_oDMSConfigList.Count > APreferences.Keg.DMSItemActiveIndex) && (APreferences.Keg.DMSItemActiveIndex > -1))
            {
                m_oActiveDMSConfig = m_oDMSConfigList[APreferences.Keg.DMSItemActiveIndex];
            }
            else if (m_oDMSConfigList.Count > 0)
            {
                m_oActiveDMSConfig = m_oDMSConfigList[0];
            }

            // Handlers are attached only here and only when Redline.Core exists, so document close
            // and context events reach the manager only after Initialize has run.
            if (Redline.Core != null)
            {
                _revuDocuments.OnDocClosed += Documents_OnDocClosed;
                _revuDocuments.OnDocUnactivatedClosed += Documents_OnDocUnactivatedClosed;

                Redline.Core.OnDocumentContextSwitch += OnDocumentContextSwitch;
                Redline.Core.OnDocumentContextClosed += OnDocumentContextSwitch;
            }
        }

        /// <summary>
        /// Follows the user's focus: when the new context holds a DMS document, that document's
        /// config becomes active. Context-closed events also arrive here, and documents marked
        /// IsClosing are ignored so they do not become the source of the active config.
        /// </summary>
        private void OnDocumentContextSwitch(IDocumentContextCore pDocumentContext)
        {
            if (pDocumentContext?.Document?.DMSDocument is ADMSDocument &&
                !pDocumentContext.Document.IsClosing)
            {
                m_oActiveDMSConfig =
                    (pDocumentContext.Document.DMSDocument as ADMSDocument).DMS.DMSConfig;
            }
        }

        /// <summary>
        /// Stores the active config's ActiveIndex, or 0 when there is no active config, so in that
        /// case the next Initialize selects the first config.
        /// </summary>
        public void SaveSettings()
        {
            APreferences.Keg.DMSItemActiveIndex = (m_oActiveDMSConfig != null ? m_oActiveDMSConfig.ActiveIndex : 0);
        }

        /// <summary>
        /// Uninitializes the configs one after another, awaiting each. The try covers the whole
        /// loop, so the first exception ends it and is discarded without reaching the caller.
        /// </summary>
        public async Task Close()
        {
            try
            {
                foreach (var oDMSConfig in ADMSConfigs)
                {
                    await oDMSConfig.Uninitialize();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Offers every registered factory the path; each factory that recognizes it opens the edit
        /// dialog prefilled with that factory and the path, which the factory may have rewritten
        /// through ref. Each accepted dialog adds a config, and the method returns the last one
        /// accepted, or null if none was.
        /// </summary>
        public ADMSConfig AutodetectSite(string pPath = null)
        {
            ADMSConfig oNewConfig = null;
            foreach (ADMSFactory oFactory in m_oDMSFactories.Values)
            {
                // Check if config can be autodetected
                if (oFactory.AutodetectSite(ref pPath))
                {
                    // Load Connect Dialog & set it to the right config
                    int iIndex = ADMSConfigs.Where(p => (p.DMSFactory.CanCreateMoreThanOne)).Count();
                    // The new config's index is the number of existing configs whose factory can
                    // create more than one, the same count that Add and Delete store as
                    // DMSItemCount.
                    DialogEditDMSViewModel dialog = new DialogEditDMSViewModel(this.MessageManager, s_oDMSManager, false);
                    dialog.Add(iIndex, oFactory, pPath);

                    if (dialog.DialogService.ShowModal(dialog) == BBDialogResult.OK)
                    {
                        Add(dialog.DMSItem);
                        oNewConfig = dialog.DMSItem;
                    }
                }
            }
            return oNewConfig;
        }

        /// <summary>
        /// Appends the config, then stores as DMSItemCount only the number of configs whose factory
        /// can create more than one; configs of single-instance factories are not counted in that
        /// preference.
        /// </summary>
        public void Add(ADMSConfig pADMSItem)
        {
            ADMSConfigs.Add(pADMSItem);
            APreferences.Keg.DMSItemCount = ADMSConfigs.Where(p => (p.DMSFactory.CanCreateMoreThanOne)).Count();
        }

        /// <summary>
        /// Logs the config out before removing it, then recounts configs of multi-instance
        /// factories and renumbers that many list entries by position, so the stored slots stay
        /// contiguous from 0. For example, deleting the second of three such configs leaves two,
        /// renumbered 0 and 1.
        /// </summary>
        public async Task Delete(ADMSConfig pADMSItem)
        {
            await pADMSItem.Logout();
            ADMSConfigs.Remove(pADMSItem);
            int iCount = ADMSConfigs.Where(p => (p.DMSFactory.CanCreateMoreThanOne)).Count();
            APreferences.Keg.DMSItemCount = iCount;
            for (int iIndex = 0; iIndex < iCount; iIndex++)
            {
                ADMSConfigs[iIndex].Renumber(iIndex);
            }
        }

        /// <summary>
        /// Calls Refresh before Remove on each config; this method itself does not change the list.
        /// </summary>
        public void ResetADMSItems()
        {
            foreach (ADMSConfig oDMSConfig in ADMSConfigs)
            {
                oDMSConfig.Refresh();
                oDMSConfig.Remove();
            }
        }

        /// <summary>
        /// Returns the live list, so callers that add or remove through it change the manager's
        /// state directly, as Add and Delete do.
        /// </summary>
        public List<ADMSConfig> ADMSConfigs
        {
            get { return m_oDMSConfigList; }
        }

        /// <summary>
        /// This property and the filtered ones below build a new list on every read, so inserting
        /// into or sorting the result, as SaveAsDialog does, leaves the manager's list untouched.
        /// </summary>
        public List<ADMSConfig> ADMSConfigsNoProjects
        {
            get
            {
                return ADMSConfigs.Where(p => p.DMSFactory.AllowSessionAdd).ToList();
            }
        }

        public List<ADMSConfig> ADMSConfigsFilteredNoProjects
        {
            get
            {
                return ADMSConfigs.Where(p => (!p.ToolbarIntegrationOnly) && p.DMSFactory.AllowSessionAdd).ToList();
            }
        }

        public List<ADMSConfig> ADMSConfigsFiltered
        {
            get
            {
                return ADMSConfigs.Where(p => (!p.ToolbarIntegrationOnly)).ToList();
            }
        }

        /// <summary>
        /// Reads DMS.WorkingOffline on each config that is not toolbar-only, so each of those
        /// configs needs a DMS object when this is read.
        /// </summary>
        public List<ADMSConfig> ADMSConfigsFilteredNoWorkingOffline
        {
            get
            {
                return ADMSConfigs.Where(p => (!p.ToolbarIntegrationOnly && !p.DMS.WorkingOffline)).ToList();
            }
        }

        /// <summary>
        /// Sorts a copy with the default comparer, which requires ADMSConfig to be comparable; the
        /// stored order does not change.
        /// </summary>
        public List<ADMSConfig> ADMSConfigsSorted
        {
            get
            {
                var list = new List<ADMSConfig>(m_oDMSConfigList);
                list.Sort();
                return list;
            }
        }

        /// <summary>
        /// The reverse of ADMSConfigsSorted; GetSiteMatchWithCancel walks configs in this order, so
        /// a config that sorts later is tried first.
        /// </summary>
        public List<ADMSConfig> ADMSConfigsSortedReversed
        {
            get
            {
                var list = new List<ADMSConfig>(m_oDMSConfigList);
                list.Sort();
                list.Reverse();
                return list;
            }
        }

        /// <summary>
        /// Lets the DMS document react when its core document closes; documents with no DMS
        /// document are ignored.
        /// </summary>
        private void Documents_OnDocClosed(Document pDocument, bool pExiting)
        {
            if (pDocument != null)
            {
                if (pDocument.DMSDocument != null)
                {
                    pDocument.DMSDocument.Closed();
                }
            }
        }

        /// <summary>
        /// Handles documents that close without ever being activated. Only project paths accepted
        /// by StudioPathString are passed on, and only while CanDocUnactivatedClosed has not been
        /// set to false.
        /// </summary>
        private void Documents_OnDocUnactivatedClosed(Document pDocument, bool pExiting)
        {
            if (pDocument != null)
            {
                if (pDocument.DMSDocument != null)
                {
                    if (m_bCanDocUnactivatedClosed && IsStudioProject(pDocument.FileName))
                    {
                        var oAdmsConfig = (pDocument.DMSDocument as ADMSDocument).DMS.DMSConfig;
                        // The flags stay switched for the duration of the close and are reset in
                        // the finally block even if closing throws, so later work on the same DMS
                        // sees int.MaxValue again rather than the close-time value.
                        oAdmsConfig.DMS.Flags = NO_PROMPT_ON_CLOSE;
                        try
                        {
                            // The DMS document is closed first and then told through Closed, the
                            // same call that a normal close sends.
                            var admsDoc = (pDocument.DMSDocument as ADMSDocument);
                            if (admsDoc != null)
                            {
                                admsDoc.CloseDMSDocument();
                            }

                            pDocument.DMSDocument.Closed();
                        }
                        finally
                        {
                            oAdmsConfig.DMS.Flags = int.MaxValue;
                        }
                    }
                }
            }
        }
        #region OpenFile

        /// <summary>
        /// Sets the owner window only for the duration of the inner call; ParentForm returns it to
        /// any dialog shown meanwhile.
        /// </summary>
        public DialogResult OpenFilesDialog(System.Windows.Forms.IWin32Window pOwner, string pInitialDirectory, bool pReadOnly, bool pMultiSelect, bool pUseActive, bool pFilterProjects, DMSFileFilterType pDMSFileFilter, out List<ADMSDocument> pDMSDocumentList, string pCustomExtension = "")
        {
            try
            {
                m_oParentFormOverride = pOwner;
                return OpenFilesDialog(pInitialDirectory, pReadOnly, pMultiSelect, pUseActive, pFilterProjects, pDMSFileFilter, out pDMSDocumentList, pCustomExtension);
            }
            finally
            {
                m_oParentFormOverride = null;
            }
        }

        /// <summary>
        /// Chooses which config shows the open dialog and returns its result. Retry tells the
        /// caller that no config could take the request, and Cancel that the user or the path
        /// stopped it. On every path, a config without CheckoutOnOpen forces read-only.
        /// </summary>
        public DialogResult OpenFilesDialog(string pInitialDirectory, bool pReadOnly, bool pMultiSelect, bool pUseActive, bool pFilterProjects, DMSFileFilterType pDMSFileFilter, out List<ADMSDocument> pDMSDocumentList, string pCustomExtension = "", bool pIsBatchOpen = false)
        {
            pDMSDocumentList = null;
            ADMSConfig oResult = m_oActiveDMSConfig;

            // A custom filter needs an extension, so without one it falls back to showing all
            // files.
            if (pDMSFileFilter == DMSFileFilterType.Custom && string.IsNullOrEmpty(pCustomExtension))
            {
                pDMSFileFilter = DMSFileFilterType.All;
            }

            DialogResult oReturn;

            // With pUseActive the active config handles the request at once, skipping every
            // selection step below.
            if (pUseActive && m_oActiveDMSConfig != null)
            {
                if (m_oActiveDMSConfig != null && !m_oActiveDMSConfig.CheckoutOnOpen)
                {
                    pReadOnly = true;
                }

                oReturn = m_oActiveDMSConfig.DMS.OpenFilesDlg(pInitialDirectory, pReadOnly, pMultiSelect, pDMSFileFilter, out pDMSDocumentList, out oResult, pCustomExtension, pIsBatchOpen);
                if (oReturn == DialogResult.OK)
                {
                    ActiveDMSConfig = oResult;
                }

                return oReturn;
            }

            // With an initial directory and the selection dialog turned off, the directory decides
            // the config. When GetSiteMatch finds none, an SP: directory ends with Cancel, while
            // other paths go on to the count-based choice below.
            if (!string.IsNullOrEmpty(pInitialDirectory) && APreferences.Keg.DMSShowSelectionDialog == false)
            {
                // try to find a matching enabled site
                oResult = null;
                bool Temp;
                if (GetSiteMatch(pInitialDirectory, out oResult, out Temp, false, false))
                {
                    ActiveDMSConfig = oResult;

                    if (m_oActiveDMSConfig != null)
                    {
                        if (!m_oActiveDMSConfig.CheckoutOnOpen)
                        {
                            pReadOnly = true;
                        }

                        oReturn = m_oActiveDMSConfig.DMS.OpenFilesDlg(pInitialDirectory, pReadOnly, pMultiSelect, pDMSFileFilter, out pDMSDocumentList, out oResult, pCustomExtension, pIsBatchOpen);
                        if (oReturn == DialogResult.OK)
                        {
                            ActiveDMSConfig = oResult;
                        }
                        return oReturn;
                    }
                }
                else if (IsSharePoint(pInitialDirectory))
                {
                    return DialogResult.Cancel;
                }
            }

            // The count-based choice runs unless both toolbar-integration preferences are set; if
            // both are set, the method ends with Retry.
            if ((APreferences.Keg.DMSToolbarIntegrationOnly == false || APreferences.Keg.StudioToolbarIntegrationOnly == false))
            {
                int iMatchCount = ADMSConfigsFiltered.Count;
                if (APreferences.Keg.DMSShowSelectionDialog)
                {
                    // Turning on the selection preference adds one to the count, which moves a
                    // single config into the default branch and so shows the site picker. For
                    // example, one config plus the preference gives 2, and because the preference
                    // also turns off the same-factory shortcut, DialogSelectDMS opens.
                    iMatchCount++;
                }

                switch (iMatchCount)
                {
                    case 0: //no matches, show the load/manage dialog
                        return DialogResult.Retry;
                    case 1://if there's only one DMS match, move right to opening the open dialog
                        {
                            // The count came from ADMSConfigsFiltered, but with pFilterProjects
                            // the candidates come from the narrower list, which can be empty and
                            // then gives Retry.
                            var oConfigs = pFilterProjects ? ADMSConfigsFilteredNoProjects : ADMSConfigsFiltered;
                            if (oConfigs.Count > 0)
                            {
                                if (oConfigs[0] != null && !oConfigs[0].CheckoutOnOpen)
                                {
                                    pReadOnly = true;
                                }
                                oResult = oConfigs[0];
                                oReturn = oConfigs[0].DMS.OpenFilesDlg(pInitialDirectory, pReadOnly, pMultiSelect, pDMSFileFilter, out pDMSDocumentList, out oResult, pCustomExtension, pIsBatchOpen);
                                if (oReturn == DialogResult.OK)
                                {
                                    ActiveDMSConfig = oResult;
                                }
                                return oReturn;
                            }
                            return DialogResult.Retry;
                        }

                    default:  //more than 1 match, show the new filtered select dialog    
                        {
                            // The same-factory shortcut applies only with the selection preference
                            // off and when the active config's factory supports one dialog for
                            // several configs.
                            bool bIgnoreSelectSiteIfSameFactory = APreferences.Keg.DMSShowSelectionDialog == false;
                            bool bSameFactory = false;
                            if (bIgnoreSelectSiteIfSameFactory && ActiveDMSConfig.DMSFactory.SupportSingleDialogForMultipleConfigs)
                            {
                                bSameFactory = true;
                                // check if configs are from the same factory
                                foreach (ADMSConfig oItem in ADMSConfigsFiltered)
                                {
                                    // The flag stays true only if every filtered config also
                                    // supports a shared dialog and has the same factory key as the
                                    // active config. For example, two configs of key A and one of
                                    // key B give false, so the picker is shown.
                                    bSameFactory = bSameFactory && oItem.DMSFactory.SupportSingleDialogForMultipleConfigs && ActiveDMSConfig.DMSFactory.RegKey == oItem.DMSFactory.RegKey;
                                }
                            }

                            if (bSameFactory)
                            {
                                // Only goe with one Dialog if we know, opnly DMS configs of the same type are in the list, and they'll handle it
                                oResult = ActiveDMSConfig;
                                if (m_oActiveDMSConfig != null && !m_oActiveDMSConfig.CheckoutOnOpen)
                                {
                                    pReadOnly = true;
                                }
                                oReturn = ActiveDMSConfig.DMS.OpenFilesDlg(pInitialDirectory, pReadOnly, pMultiSelect, pDMSFileFilter, out pDMSDocumentList, out oResult, pCustomExtension, pIsBatchOpen);
                                if (oReturn == DialogResult.OK)
                                {
                                    ActiveDMSConfig = oResult;
                                }
                                return oReturn;
                            }
                            else
                            {
                                oResult = null;
                                // The picker returns the chosen config; on OK it becomes active
                                // and opens its own dialog, and any other result is returned
                                // unchanged.
                                oReturn = DMSDialogs.DialogSelectDMS.OpenFileSelect(ParentForm, true, pFilterProjects, out oResult);
                                if (oReturn == DialogResult.OK)
                                {
                                    ActiveDMSConfig = oResult;
                                    if (m_oActiveDMSConfig != null && !m_oActiveDMSConfig.CheckoutOnOpen)
                                    {
                                        pReadOnly = true;
                                    }
                                    oReturn = m_oActiveDMSConfig.DMS.OpenFilesDlg(pInitialDirectory, pReadOnly, pMultiSelect, pDMSFileFilter, out pDMSDocumentList, out oResult, pCustomExtension, pIsBatchOpen);
                                    if (oReturn == DialogResult.OK)
                                    {
                                        ActiveDMSConfig = oResult;
                                    }

                                    return oReturn;
                                }
                                else
                                {
                                    return oReturn;
                                }
                            }
                        }

                }
            }
            return DialogResult.Retry;
        }

        #region Folder

        /// <summary>
        /// Single-folder variant with an owner window: runs the shared logic without multi-select
        /// and returns the first folder chosen, or null when there is none, along with the dialog
        /// result.
        /// </summary>
        public DialogResult SelectFolderDialog(System.Windows.Forms.IWin32Window pOwner, ADMSFolder pInitialDMSFolder, bool pAllowWorkingOffline, string pTitle, out ADMSFolder pDMSFolder)
        {
            DialogResult oDialogResult = DialogResult.Cancel;
            try
            {
                m_oParentFormOverride = pOwner;
                List<ADMSFolder> listFolders;
                oDialogResult = SelectFoldersDialogInternal(pInitialDMSFolder, pAllowWorkingOffline, pTitle, out listFolders, false);

                if (listFolders == null || listFolders.Count == 0)
                {
                    pDMSFolder = null;
                }
                else
                {
                    pDMSFolder = listFolders[0];
                }
            }
            finally
            {
                m_oParentFormOverride = null;
            }
            return oDialogResult;
        }

        /// <summary>
        /// Same as the owner overload, but the owner is whatever ParentForm finds, including an
        /// override already set by an outer call.
        /// </summary>
        public DialogResult SelectFolderDialog(ADMSFolder pInitialDMSFolder, bool pAllowWorkingOffline, string pTitle, out ADMSFolder pDMSFolder)
        {
            List<ADMSFolder> listFolders;
            DialogResult oDialogResult = SelectFoldersDialogInternal(pInitialDMSFolder, pAllowWorkingOffline, pTitle, out listFolders, false);

            if (listFolders == null || listFolders.Count == 0)
            {
                pDMSFolder = null;
            }
            else
            {
                pDMSFolder = listFolders[0];
            }
            return oDialogResult;
        }

        /// <summary>
        /// Multi-select variant; the owner override is cleared in finally even when the dialog
        /// throws.
        /// </summary>
        public DialogResult SelectFoldersDialog(System.Windows.Forms.IWin32Window pOwner, ADMSFolder pInitialDMSFolder, bool pAllowWorkingOffline, string pTitle, out List<ADMSFolder> pDMSFolderList)
        {
            try
            {
                m_oParentFormOverride = pOwner;
                return SelectFoldersDialogInternal(pInitialDMSFolder, pAllowWorkingOffline, pTitle, out pDMSFolderList, true);
            }
            finally
            {
                m_oParentFormOverride = null;
            }

        }

        public DialogResult SelectFoldersDialog(ADMSFolder pInitialDMSFolder, bool pAllowWorkingOffline, string pTitle, out List<ADMSFolder> pDMSFolderList)
        {
            return SelectFoldersDialogInternal(pInitialDMSFolder, pAllowWorkingOffline, pTitle, out pDMSFolderList, true);
        }

        /// <summary>
        /// Shared folder-selection logic. It takes the config from the initial folder, or else
        /// picks one by count, by the same-factory rule or through the picker, and then shows that
        /// config's folder dialog. A cancelled dialog that started from an initial folder is run
        /// again once with no initial folder so the user can pick another site. Exceptions are
        /// reported and become Retry.
        /// </summary>
        private DialogResult SelectFoldersDialogInternal(ADMSFolder pInitialDMSFolder, bool pAllowWorkingOffline, string pTitle, out List<ADMSFolder> pDMSFolderList, bool pAllowMultiSelect)
        {
            pDMSFolderList = new List<ADMSFolder>();

            ADMSConfig oConfig = null;
            DialogResult oReturn;

            bool bEmptySelectSiteFolder = false;

            try
            {
                // An offline folder is dropped when offline use is not allowed, so selection goes
                // on as if no folder had been given.
                if (!pAllowWorkingOffline && pInitialDMSFolder != null && pInitialDMSFolder.DMS.WorkingOffline == true)
                {
                    pInitialDMSFolder = null;
                }

                if (pInitialDMSFolder != null)
                {
                    if (pInitialDMSFolder.DMS != null)
                    {
                        // match by dms of folder
                        oConfig = pInitialDMSFolder.DMS.DMSConfig;
                    }
                    else
                    {
                        // else match by path as fallback
                        bool bTemp;
                        // A folder without a DMS is matched by its path; when no config matches,
                        // the request ends with Cancel rather than falling back to selection.
                        if (!GetSiteMatch(pInitialDMSFolder.Path, out oConfig, out bTemp))
                        {
                            return DialogResult.Cancel;
                        }
                    }
                }

                List<ADMSConfig> aConfigList = pAllowWorkingOffline ? ADMSConfigsFiltered : ADMSConfigsFilteredNoWorkingOffline;
                bool bSameFactory = false;

                if (oConfig == null)
                {
                    // One is added when the selection preference is on or no initial folder was
                    // given. For example, a single config with no initial folder gives 2 and goes
                    // to the default branch, where the picker appears unless the same-factory
                    // shortcut applies.
                    switch (aConfigList.Count + (
                                    APreferences.Keg.DMSShowSelectionDialog || pInitialDMSFolder == null ? 1 : 0))
                    {
                        case 0: //no matches, show the load/manage dialog
                            return DialogResult.Retry;

                        case 1://if there's only one DMS match, move right to opening the folder dialog
                            if (aConfigList.Count > 0)
                            {
                                oConfig = aConfigList[0];
                            }
                            else
                            {
                                return DialogResult.Retry;
                            }
                            break;

                        default:  //more than 1 match, show the new filtered select dialog    
                            bool bIgnoreSelectSiteIfSameFactory = APreferences.Keg.DMSShowSelectionDialog == false;
                            if (bIgnoreSelectSiteIfSameFactory && ActiveDMSConfig.DMSFactory.SupportSingleDialogForMultipleConfigs)
                            {
                                bSameFactory = true;
                                // check if configs are from the same factory
                                foreach (ADMSConfig oItem in aConfigList)
                                {
                                    bSameFactory = bSameFactory && oItem.DMSFactory.SupportSingleDialogForMultipleConfigs && ActiveDMSConfig.DMSFactory.RegKey == oItem.DMSFactory.RegKey;
                                }
                            }

                            if (bSameFactory)
                            {
                                // Only goe with one Dialog if we know, opnly DMS configs of the same type are in the list, and they'll handle it
                                oConfig = ActiveDMSConfig;
                            }
                            else
                            {
                                // Marks that the user has already seen the site picker, so a later
                                // cancel in the folder dialog does not bring the picker up again.
                                bEmptySelectSiteFolder = true;
                                oReturn = DMSDialogs.DialogSelectDMS.FolderSelect(ParentForm, pAllowWorkingOffline, out oConfig);

                                if (oReturn == DialogResult.OK)
                                {
                                    ActiveDMSConfig = oConfig;
                                }
                                else
                                {
                                    return oReturn;
                                }
                            }
                            break;
                    }
                }

                // The config becomes active before its dialog opens, and again as the config the
                // dialog reports when it returns OK.
                if (oConfig != null)
                {
                    // select the new active DMS based on the selected config
                    ActiveDMSConfig = oConfig;

                    // The single-select DMS dialog returns one folder, which is put in the list so
                    // both modes return through pDMSFolderList.
                    if (pAllowMultiSelect)
                    {
                        oReturn = oConfig.DMS.SelectFoldersDlg(pInitialDMSFolder, pTitle, out pDMSFolderList, out oConfig);
                    }
                    else
                    {
                        ADMSFolder oFolder;
                        oReturn = oConfig.DMS.SelectFolderDlg(pInitialDMSFolder, pTitle, out oFolder, out oConfig);
                        if (oFolder != null)
                        {
                            pDMSFolderList.Add(oFolder);
                        }
                    }

                    if (oReturn == DialogResult.OK)
                    {
                        ActiveDMSConfig = oConfig;
                    }

                    // A cancel is retried only when the folder dialog was reached straight from an
                    // initial folder, that is, neither through the picker nor through the
                    // same-factory shortcut.
                    if (oReturn == DialogResult.Cancel && bSameFactory == false && pInitialDMSFolder != null && bEmptySelectSiteFolder == false)
                    {
                        // With only one candidate config there is nothing else to offer, so Retry
                        // is returned instead of opening the dialog again.
                        if (aConfigList.Count == 1)
                        {
                            // when there is one DMS do not show DMS selection since it was canceled. 
                            return DialogResult.Retry;
                        }
                        else
                        {
                            // The nested call passes no initial folder, so it cannot reach this
                            // branch again and the retry happens at most once; the multi-select
                            // form replaces pDMSFolderList with the nested result.
                            if (pAllowMultiSelect)
                            {
                                oReturn = SelectFoldersDialog(null, pAllowWorkingOffline, pTitle, out pDMSFolderList);
                            }
                            else
                            {
                                ADMSFolder oFolder;
                                oReturn = SelectFolderDialog(null, pAllowWorkingOffline, pTitle, out oFolder);
                                if (oFolder != null)
                                {
                                    pDMSFolderList.Add(oFolder);
                                }
                            }
                        }
                    }

                    return oReturn;
                }
            }
            catch (Exception pException)
            {
                PDFUtil.Report.Err(pException);
            }
            return DialogResult.Retry;
        }

        #endregion Folder

        /// <summary>
        /// Sets the owner window only while the inner save-as logic runs and clears it in finally.
        /// </summary>
        public DialogResult SaveAsDialog(System.Windows.Forms.IWin32Window pOwner, IDMSSaveable pDocument, string pFileName, bool pPromptOverwrite, bool pUseDocumentNameForOverwrite, bool pUseActive, DMSFileFilterType pDMSFilter, out ADMSDocument pDMSDocument, string pCustomExtension = "")
        {
            try
            {
                m_oParentFormOverride = pOwner;
                return SaveAsDialog(pDocument, pFileName, pPromptOverwrite, pUseDocumentNameForOverwrite, pUseActive, pDMSFilter, out pDMSDocument, pCustomExtension);
            }
            finally
            {
                m_oParentFormOverride = null;
            }
        }


        /// <summary>
        /// Chooses the config that shows the save-as dialog. A document whose DefaultSavePath is an
        /// SP: path is saved there through the longest matching site. Otherwise the checks go in
        /// this order: the active config, a lone config, a shared same-factory dialog, the
        /// document's own DMS, then the picker. Retry means no config could take the request.
        /// </summary>
        public DialogResult SaveAsDialog(IDMSSaveable pDocument, string pFileName, bool pPromptOverwrite, bool pUseDocumentNameForOverwrite, bool pUseActive, DMSFileFilterType pDMSFileFilter, out ADMSDocument pDMSDocument, string pCustomExtension = "")
        {
            pDMSDocument = null;

            // For a custom filter, a file name without an extension falls back to all files, and a
            // .pdf extension in any letter case switches to the PDF filter.
            if (pDMSFileFilter == DMSFileFilterType.Custom)
            {
                if (string.IsNullOrEmpty(pFileName) || String.IsNullOrEmpty(Path.GetExtension(pFileName)))
                {
                    pDMSFileFilter = DMSFileFilterType.All;
                }

                if (!string.IsNullOrEmpty(pFileName) && Path.GetExtension(pFileName).ToLower() == ".pdf")
                {
                    pDMSFileFilter = DMSFileFilterType.PDF;
                }
            }

            DialogResult oReturn;
            if (pDocument != null && !string.IsNullOrEmpty(pDocument.DefaultSavePath) && IsSharePoint(pDocument.DefaultSavePath))
            {
                // Revit interator saving to SharePoint.

                string sValidPath = pDocument.DefaultSavePath.Substring(3);
                var sValidPathLower = sValidPath.ToLower();
                ADMSConfig oMatch = null;
                foreach (ADMSConfig item in m_oDMSConfigList)
                {
                    if (sValidPathLower.StartsWith(item.Site.ToLower()))
                    {
                        //its possible more than one site will be valid, choose the one with most characters matching
                        if (oMatch == null || oMatch.Site.Length < item.Site.Length)
                        {
                            oMatch = item;
                        }
                    }
                }

                if (oMatch != null)
                {
                    // Listing the folders at the saved location tests whether the matched
                    // connection reaches it; if that throws, AddNewDMSSharePoint is called for the
                    // full path and its out config replaces oMatch, which may leave it null.
                    try
                    {
                        //If a user is mapped directly to a folder within the document library, the sPath will fail.  Not sure why,
                        //but this indicates it isn't a valid connection
                        var test = new DMSSharePointFolder(oMatch.DMS, pDocument.DefaultSavePath).GetDMSFolders();
                    }
                    catch
                    {
                        DMSSharePoint.AddNewDMSSharePoint(pDocument.DefaultSavePath, true, false, out oMatch, out _, out _, this, false);
                    }
                }

                // When no site prefix matched or the replacement gave nothing, a normal site match
                // is tried with adding allowed and file checks skipped; if that also finds
                // nothing, the user is told to save locally and Retry is returned.
                if (oMatch == null)
                {
                    bool temp;
                    GetSiteMatch(pDocument.DefaultSavePath, out oMatch, out temp, true, true);
                }


                if (oMatch == null)
                {
                    MessageManager.DoErrorMessage(CoreLoc.Translated.ErrStrSharePointMustSaveLocally);
                    return DialogResult.Retry;
                }

                string sSavePath = String.Format("{0}/{1}", sValidPath.Substring(oMatch.Site.Length), pFileName);
                ActiveDMSConfig = oMatch;
                oReturn = ActiveDMSConfig.DMS.SaveAsDlg(pDocument, sSavePath, false, false, false, pDMSFileFilter, out pDMSDocument, out oMatch, pCustomExtension);

                if (oReturn == DialogResult.OK)
                {
                    ActiveDMSConfig = oMatch;
                    // Clearing DefaultSavePath after a successful save means later saves of this
                    // document take the normal branch instead of this one.
                    pDocument.DefaultSavePath = null;
                }
                return oReturn;
            }
            else // normal save
            {
                // With pUseActive the active config shows its dialog directly and gets pUseActive
                // as passed; the later branches pass false instead.
                if (pUseActive && m_oActiveDMSConfig != null)
                {
                    ADMSConfig oResult = m_oActiveDMSConfig;

                    oReturn = m_oActiveDMSConfig.DMS.SaveAsDlg(pDocument, pFileName, pPromptOverwrite, pUseDocumentNameForOverwrite, pUseActive, pDMSFileFilter, out pDMSDocument, out oResult, pCustomExtension);
                    if (oReturn == DialogResult.OK)
                    {
                        ActiveDMSConfig = oResult;
                    }

                    return oReturn;
                }

                // Selection runs when the document is already in a DMS, or when at least one
                // toolbar-integration preference is off; otherwise the method ends with Retry.
                if ((pDocument != null && pDocument.DMSDocument != null) || (APreferences.Keg.DMSToolbarIntegrationOnly == false || APreferences.Keg.StudioToolbarIntegrationOnly == false))
                {
                    List<ADMSConfig> aConfigsFiltered = ADMSConfigsFiltered;
                    // The document's own config is added to the copied candidate list even if it
                    // is toolbar-only, and the copy is sorted again, so that config can be offered
                    // and counted.
                    if (pDocument != null && pDocument.DMSDocument != null && !aConfigsFiltered.Contains(((ADMSDocument)pDocument.DMSDocument).DMS.DMSConfig))
                    {
                        aConfigsFiltered.Insert(0, ((ADMSDocument)pDocument.DMSDocument).DMS.DMSConfig);
                        aConfigsFiltered.Sort();
                    }

                    int iMatchCount = aConfigsFiltered.Count;
                    // The extra count forces the picker, as in OpenFilesDialog. It is added only
                    // for a document not yet in a DMS, while the selection preference is on and a
                    // toolbar preference is off. For example, a new document with one configured
                    // site gives 2.
                    if (APreferences.Keg.DMSShowSelectionDialog)
                    {
                        if (APreferences.Keg.DMSToolbarIntegrationOnly == false || APreferences.Keg.StudioToolbarIntegrationOnly == false)
                        {
                            if (pDocument != null && pDocument.DMSDocument == null)
                            {
                                iMatchCount++;
                            }
                        }
                    }

                    switch (iMatchCount)
                    {
                        case 0: //no matches, show the load/manage dialog
                            return DialogResult.Retry;


                        case 1://if there's only one DMS match, move right to opening the save dialog
                            {
                                if (aConfigsFiltered.Count > 0)
                                {
                                    ADMSConfig oResult = aConfigsFiltered[0];

                                    oReturn = aConfigsFiltered[0].DMS.SaveAsDlg(pDocument, pFileName, pPromptOverwrite, pUseDocumentNameForOverwrite, false, pDMSFileFilter, out pDMSDocument, out oResult, pCustomExtension);
                                    if (oReturn == DialogResult.OK)
                                    {
                                        ActiveDMSConfig = oResult;
                                    }

                                    return oReturn;
                                }
                                return DialogResult.Retry;
                            }

                        default:  //more than 1 match, show the new filtered select dialog    
                            {
                                // Same shortcut rule as in OpenFilesDialog, checked against the
                                // copied list, which may include the document's own config.
                                bool bIgnoreSelectSiteIfSameFactory = APreferences.Keg.DMSShowSelectionDialog == false;
                                bool bSameFactory = false;
                                if (bIgnoreSelectSiteIfSameFactory && ActiveDMSConfig.DMSFactory.SupportSingleDialogForMultipleConfigs)
                                {
                                    bSameFactory = true;
                                    // check if configs are from the same factory
                                    foreach (ADMSConfig oItem in aConfigsFiltered)
                                    {
                                        bSameFactory = bSameFactory && oItem.DMSFactory.SupportSingleDialogForMultipleConfigs && ActiveDMSConfig.DMSFactory.RegKey == oItem.DMSFactory.RegKey;
                                    }
                                }

                                if (bSameFactory)
                                {
                                    // Only goe with one Dialog if we know, opnly DMS configs of the same type are in the list, and they'll handle it

                                    ADMSConfig oResult = ActiveDMSConfig;

                                    oReturn = ActiveDMSConfig.DMS.SaveAsDlg(pDocument, pFileName, pPromptOverwrite, pUseDocumentNameForOverwrite, false, pDMSFileFilter, out pDMSDocument, out oResult, pCustomExtension);
                                    if (oReturn == DialogResult.OK)
                                    {
                                        ActiveDMSConfig = oResult;
                                    }

                                    return oReturn;
                                }
                                else
                                {
                                    ADMSConfig oDMS = null;
                                    // A document already in a DMS is first offered to its own DMS.
                                    // OK or Retry from that dialog ends the method; any other
                                    // result, such as Cancel, falls through to the site picker so
                                    // the user can save somewhere else.
                                    if (pDocument != null && pDocument.DMSDocument != null)
                                    {
                                        var docDMS = ((ADMSDocument)pDocument.DMSDocument).DMS;
                                        if (docDMS != null)
                                        {
                                            oDMS = docDMS.DMSConfig;
                                            ActiveDMSConfig = oDMS;
                                            oReturn = m_oActiveDMSConfig.DMS.SaveAsDlg(pDocument, pFileName, pPromptOverwrite, pUseDocumentNameForOverwrite, false, pDMSFileFilter, out pDMSDocument, out oDMS, pCustomExtension);
                                            switch (oReturn)
                                            {
                                                case DialogResult.Retry:
                                                    return oReturn;

                                                case DialogResult.OK:
                                                    ActiveDMSConfig = oDMS;
                                                    return oReturn;
                                            }
                                        }

                                    }

                                    //otherwise ask where to save to
                                    oReturn = DMSDialogs.DialogSelectDMS.SaveAsSelect(ParentForm, true, out oDMS);

                                    // On OK from the picker the chosen config becomes active and
                                    // shows its own dialog; otherwise the picker's result is
                                    // returned as it is.
                                    if (oReturn == DialogResult.OK)
                                    {
                                        ActiveDMSConfig = oDMS;
                                        oReturn = m_oActiveDMSConfig.DMS.SaveAsDlg(pDocument, pFileName, pPromptOverwrite, pUseDocumentNameForOverwrite, false, pDMSFileFilter, out pDMSDocument, out oDMS, pCustomExtension);
                                        if (oReturn == DialogResult.OK)
                                        {
                                            ActiveDMSConfig = oDMS;
                                        }
                                        return oReturn;
                                    }
                                    else
                                    {
                                        return oReturn;
                                    }
                                }
                            }
                    }
                }
            }

            return DialogResult.Retry;
        }
        #endregion

        /// <summary>
        /// Resolves pFilePath through DMSSharePoint.WebDavPathIsSharePoint and, when the path names
        /// a file on a connection, opens or activates it. Returns true only when a document was
        /// found or opened; failures are reported and give false.
        /// </summary>
        public bool OpenIfSharePoint(string pFilePath, bool pIsHyperlink, out Document pDoc, out Documents.DocumentOpenResultEnu pRes, out bool pUserCancelled, bool pAllowAddNew)
        {
            pDoc = null;
            // The -1 cast means no open has run yet; pRes keeps it when the document was already
            // open or nothing was opened.
            pRes = (Documents.DocumentOpenResultEnu)(-1);
            pUserCancelled = false;

            try
            {
                ADMSConfig Config;
                string FileName;

                if (DMSSharePoint.WebDavPathIsSharePoint(pFilePath, pIsHyperlink, false, out FileName, out Config, out pUserCancelled, pAllowAddNew, this))
                {
                    // A document that is already open, active or not, is activated and reused
                    // instead of being opened a second time.
                    pDoc = _revuDocuments.GetActiveAndInactiveDocument(FileName);
                    if (pDoc != null)
                    {
                        ActivateDocument(pDoc);
                        return true;
                    }
                    else
                    {
                        // Checkout follows the config's rule for a hyperlink or a normal open, and
                        // the config becomes active only when a document comes back.
                        pDoc = Config.DMS.OpenFile(FileName, Config.GetCheckOutOnOpen(pIsHyperlink), out pRes);
                        if (pDoc != null)
                        {
                            ActiveDMSConfig = Config;
                            if (pDoc != null && pDoc.Documents.IsInactive(pDoc))
                            {
                                pDoc.Documents.ActivateNewDocument(pDoc);
                            }

                            var documentTypePrefix = pIsHyperlink ? "HyperlinkOpenedDocument" : "UserOpenedDocument";

                            Analytics.EventTrack(Dependencies.AnalyticsCategory.DMS, "Opened", documentTypePrefix);

                            return true;
                        }
                    }
                }

                return false;
            }
            catch (Exception pException)
            {
                PDFUtil.Report.Err(pException);
                return false;
            }
        }

        /// <summary>
        /// Same resolution as OpenIfSharePoint, but returns the DMS document; a result whose
        /// Document is null still counts as success and leaves loading to the caller.
        /// </summary>
        public bool OpenDMSIfSharePoint(string pFilePath, bool pIsHyperlink, out ADMSDocument pDMSDocument, out bool pUserCancelled, bool pAllowAddNew)
        {
            pDMSDocument = null;
            pUserCancelled = false;

            try
            {
                ADMSConfig Config;
                string FileName;

                if (DMSSharePoint.WebDavPathIsSharePoint(pFilePath, pIsHyperlink, false, out FileName, out Config, out pUserCancelled, pAllowAddNew, this))
                {
                    pDMSDocument = Config.DMS.OpenFileDMSDocument(FileName, Config.GetCheckOutOnOpen(pIsHyperlink));
                    if (pDMSDocument != null)
                    {
                        ActiveDMSConfig = Config;
                        if (pDMSDocument.Document != null && pDMSDocument.Document.Documents.IsInactive(pDMSDocument.Document))
                        {
                            pDMSDocument.Document.Documents.ActivateNewDocument(pDMSDocument.Document);
                        }

                        return true;
                    }
                }

                return false;
            }
            catch (Exception pException)
            {
                PDFUtil.Report.Err(pException);
                return false;
            }
        }
        #region SaveAs

        /// <summary>
        /// Saves pDoc to an SP: location reached through a WebDAV path, always with the PDF filter.
        /// The cancel flag from the resolve step is not passed on, so the caller sees only true for
        /// a completed save or false otherwise.
        /// </summary>
        public bool SaveIfSharePoint(string pFilePath, Document pDoc, bool pPromptOverwrite, bool pUseDocumentNameForOverwrite, out ADMSDocument pSpDoc)
        {
            pSpDoc = null;

            try
            {
                ADMSConfig oDMSConfig;
                string sFileName;
                bool bUserCancelled;

                if (
                    DMSSharePoint.WebDavPathIsSharePoint(pFilePath, false, true, out sFileName, out oDMSConfig,
                        out bUserCancelled, true, this))
                {
                    // On OK, the config reported by the save dialog replaces the one the resolver
                    // found and becomes active.
                    if (DMSSharePoint.SaveAsDlgStatic((DMSSharePoint)oDMSConfig.DMS, pDoc, sFileName, pPromptOverwrite,
                            pUseDocumentNameForOverwrite, DMSFileFilterType.PDF,
                            out pSpDoc, out oDMSConfig, true, _inputManager, this) == DialogResult.OK)
                    {
                        ActiveDMSConfig = oDMSConfig;
                        return true;
                    }
                }

                return false;
            }

            catch (Exception pException)
            {
                PDFUtil.Report.Err(pException);
                return false;
            }
        }


        /// <summary>
        /// Creates a new untitled document from a template stored in a DMS. The template is
        /// downloaded and opened in a separate Documents collection, and its pages are copied into
        /// a new core document, which is shown only if the copy succeeded. Templates with no DMS
        /// prefix or no matching config are ignored.
        /// </summary>
        public void New(string pTemplate, string pDefaultLocation)
        {
            try
            {
                ADMSConfig oConfig = null;
                if (IsADMS(pTemplate))
                {
                    bool bTemp;
                    if (GetSiteMatch(pTemplate, out oConfig, out bTemp, true, true))
                    {
                        // The three-character prefix is removed before the path goes to
                        // DownloadTemplate; a null or empty local name stops the method.
                        string sTempFileName = oConfig.DMS.DownloadTemplate(pTemplate.Substring(3));
                        if (!string.IsNullOrEmpty(sTempFileName))
                        {
                            bool bChanged = false;
                            Document pDoc = null;
                            // A private Documents collection keeps the template out of the user's
                            // document list; CloseAll in the finally block closes it on every way
                            // out of the try, including the early return for a secured template.
                            Documents pDocs = new Documents();
                            Documents.DocumentOpenResultEnu oRes;
                            Document oDoc = pDocs.Open(sTempFileName, out oRes);
                            if (oRes == Documents.DocumentOpenResultEnu.Success)
                            {
                                try
                                {
                                    // A template with security stops here with an error; pDoc is
                                    // still null, so no empty document is left behind.
                                    if (oDoc.HasSecurity)
                                    {
                                        MessageManager.DoErrorMessage(CoreLoc.Translated.ErrStrCannotCreateNewDocumentFromSecuredPDFTemplate);
                                        return;
                                    }

                                    pDoc = _revuDocuments.CreateNewDocument();
                                    // All page inserts run inside one transaction, and
                                    // TransactionEnd sits in a finally block so the transaction is
                                    // closed even if inserting throws.
                                    pDoc.TransactionStart("*", DocTransRebuildEnum.PAGECHANGED);
                                    try
                                    {
                                        var pIntList = new List<int>();
                                        // Builds the index list from 0 to page count minus 1, so
                                        // every template page is copied. For a three-page template
                                        // the list is 0, 1, 2, inserted at position 0.
                                        for (int i = 0; i < oDoc.DocCatalog.Pages.Count; i++)
                                        {
                                            pIntList.Add(i);
                                        }
                                        pDoc.DocCatalog.Pages.Insert(0, oDoc, pIntList, false, false, false, true);

                                        bChanged = true;

                                    }
                                    finally
                                    {
                                        pDoc.TransactionEnd();
                                    }
                                }
                                catch (Exception pException)
                                {
                                    PDFUtil.Report.Err(pException);
                                }
                                finally
                                {
                                    pDocs.CloseAll();
                                }
                            }

                            // bChanged is set only after the insert returns, so a failed copy
                            // closes the new document instead of showing it.
                            if (pDoc != null)
                            {
                                if (bChanged)
                                {
                                    // DefaultSavePath remembers where the new document should go;
                                    // when it is an SP: path, SaveAsDialog later saves straight to
                                    // that location.
                                    pDoc.DefaultSavePath = pDefaultLocation;
                                    _revuDocuments.ActivateNewDocument(pDoc);
                                }
                                else
                                {
                                    _revuDocuments.Close(pDoc);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception pException)
            {
                PDFUtil.Report.Err(pException);
            }
        }
        #endregion

        /// <summary>
        /// Brings an existing document to the front. A document with no document context first gets
        /// one through ActivateNewDocument, and the active-document switch is skipped when it is
        /// already active.
        /// </summary>
        private void ActivateDocument(Document pDocument)
        {
            if (pDocument != null)
            {
                DocumentContext oDocContext = Redline.Core.FindDocumentContext(pDocument);
                if (oDocContext == null)
                {
                    pDocument.Documents.ActivateNewDocument(pDocument);
                }

                if (pDocument != Redline.Core.ActiveDocument)
                {
                    ((IActiveDataOLD)Redline.Core).ActivateDocument(pDocument);
                }
            }
        }

        #region Paths

        public static string DMSStringDecodeHex(string pInput)
        {
            Regex namespacedKey = new Regex(@"^(\/[A-Za-z]+:)?studio:\/\/");
            if (namespacedKey.Match(pInput).Success)
            {
                return pInput;
            }

            return pInput.StringDecodeHex();
        }
        /// <summary>
        /// PDFNetDotNet.dll is calling this with documents that are not checked out, that are displayed as hyperlinks in file system.
        ///   Sequence of events:  DMSDocumentHandler.ProjectProcessIntent -> PDFDocument.IntentNotification -> DMSManager.Open(bHyperlink = true)
        ///     if you are checked out of document, it will open the document, if you are not checked out, then it shows a pdf stream in the file system.
        /// </summary>
        public Document Open(string pFilePath, bool pHyperlink, bool pCheckDMSFile, out Documents.DocumentOpenResultEnu pOpenResult,
            Documents pOverrideDocuments = null, bool pOpenOverridePrompt = false,
            bool pReuseCoreDocuments = true,
            bool pActivateDocument = true, CancellationToken pCancellationToken = default(CancellationToken))
        {
            // Keeps the -1 cast unless a DMS open or a document open actually runs; a reused open
            // document comes back with this value still set.
            pOpenResult = (Documents.DocumentOpenResultEnu)(-1);
            var filePath = DMSStringDecodeHex(pFilePath);

            bool bCheckout = false;
            bool bReadOnly = false;
            bool bReadOnlyIE = false;
            // A leading slash with a colon after index 1 is read as a command prefix and removed.
            // For example, /dmsreadonly:SP:x has its first colon at index 12, which gives the
            // prefix /dmsreadonly: and the path SP:x. Any other prefix, CMD_DMS_NEW included, is
            // removed without setting a flag.
            if (filePath.StartsWith("/"))
            {
                int iPrefix = filePath.IndexOf(':');
                if (iPrefix > 1)
                {
                    string sPrefix = filePath.Substring(0, iPrefix + 1);
                    filePath = filePath.Substring(iPrefix + 1);
                    switch (sPrefix)
                    {
                        case CMD_FORCE_CHECKOUT:
                            // bReadOnly here means a prefix fixed the open mode, so the config's
                            // checkout rule is not applied later; the force-checkout prefix sets
                            // it too, together with bCheckout.
                            bReadOnly = true;
                            bCheckout = true;
                            break;

                        case CMD_FORCE_READONLY:
                            bReadOnly = true;
                            bCheckout = false;
                            break;

                        case CMD_FORCE_READONLY_IE:
                            bReadOnly = true;
                            bCheckout = false;
                            bReadOnlyIE = true;
                            break;
                    }
                }
            }

            try
            {
                Document oDocument = null;
                ADMSConfig localConfigFile = null;
                // When reuse is on, a document that is already open wins over a fresh open. With
                // Ctrl held it is returned without being activated; otherwise an SP: file given
                // with the force-checkout prefix is checked out before activation.
                if (pReuseCoreDocuments)
                {
                    oDocument = _revuDocuments.GetActiveAndInactiveDocument(filePath);
                    if (oDocument != null)
                    {
                        // Ctrl prevents doc switch
                        if (!_inputManager.CTRLDown)
                        {
                            if (IsSharePoint(filePath) && bCheckout)
                            {
                                oDocument.DMSDocument.CheckOut(false);
                            }

                            ActivateDocument(oDocument);
                        }


                        return oDocument;

                    }
                    else if (filePath != pFilePath)
                    {
                        //filePath already saves as "/dmsreadonly:"; if hyperlink, this already checks above match
                        oDocument = _revuDocuments.GetActiveAndInactiveDocument(pFilePath);
                        // filePath differs from the raw argument when decoding or prefix removal
                        // changed it, so the raw form is looked up too before anything is opened.
                        if (oDocument != null)
                        {
                            ActivateDocument(oDocument);
                            return oDocument;
                        }
                    }
                }

                // Documents found in the override collection are returned without activation,
                // since they are not in the core document list.
                if (pOverrideDocuments != null)
                {
                    oDocument = pOverrideDocuments.GetActiveAndInactiveDocument(filePath);
                    if (oDocument != null)
                    {
                        return oDocument;
                    }
                    else if (filePath != pFilePath)
                    {
                        oDocument = pOverrideDocuments.GetActiveAndInactiveDocument(pFilePath);
                        if (oDocument != null)
                        {
                            return oDocument;
                        }
                    }
                }

                // Paths with a DMS prefix, and studio paths, open through their config; all other
                // paths go on to the local-file handling below.
                if (IsADMS(filePath))
                {
                    try
                    {
                        // PreserveInputFlags stays set for the whole DMS open and is cleared in
                        // finally on every way out, including the early return when the checkout
                        // prompt is cancelled.
                        _inputManager.PreserveInputFlags = true;
                        pOpenResult = (Documents.DocumentOpenResultEnu)(-1);
                        bool bTemp;
                        // pTryAdd is true, so an unmatched SP: or PW: path may create a new
                        // connection here. When no config results, the method returns null without
                        // trying the local-file handling below.
                        if (GetSiteMatch(filePath, out localConfigFile, out bTemp, true))
                        {
                            //
                            //Redirect vti_history file(s) to OpenFile to view the old document
                            //
                            if (IsSharePoint(filePath) && IsSharePointVersionHistory(filePath))
                            {
                                var dmsSharePoint = localConfigFile.DMS as DMSSharePoint;
                                if (dmsSharePoint != null)
                                {
                                    // Version-history paths are shown through ViewOldVersion with
                                    // the SP: prefix removed, instead of being opened for editing.
                                    oDocument = dmsSharePoint.ViewOldVersion(filePath.Substring("SP:".Length), "_");
                                }
                            }
                            else
                            {

                                if (!bReadOnly)
                                {
                                    bCheckout = localConfigFile.GetCheckOutOnOpen(pHyperlink);
                                }

                                // The browser-checkout prompt appears only for the readonly-IE
                                // prefix, when checkout is not already chosen, the preference is
                                // on and the SP: file is not checked out. Yes checks the file out,
                                // Cancel ends the open with null, and any other answer opens it
                                // read-only.
                                if (bReadOnlyIE && !bCheckout && APreferences.Keg.DMSPromptForCheckoutFromIE && IsSharePoint(filePath))
                                {
                                    //check out option is not enabled & prompt for checkout setting is enabled
                                    var spfile = filePath.Replace("SP:", "");
                                    DMSSharePoint dmsSharePoint = (DMSSharePoint)localConfigFile.DMS;
                                    if (!dmsSharePoint.IsCheckedOut(spfile))
                                    {
                                        if (APreferences.Keg.DMSPromptForCheckoutFromIE)
                                        {
                                            var drResult = DialogResult.None;
                                            // The dialog is shown through the main-thread invoker
                                            // because this method may run on another thread; the
                                            // closure stores the answer in drResult.
                                            _mainThreadInvoker.Invoke(() =>
                                            {
                                                var md = new DMSDialogs.DialogSharePointPromptForBrowserCheckout();
                                                md.FileName = Path.GetFileName(spfile);
                                                md.SiteName = localConfigFile.Site;
                                                drResult = md.ShowDialog(ParentForm);
                                            });

                                            if (drResult == DialogResult.Yes)
                                            {
                                                bCheckout = true;
                                            }
                                            else if (drResult == DialogResult.Cancel)
                                            {
                                                return null;
                                            }
                                        }
                                    }
                                }

                                if (IsSharePoint(filePath))
                                {
                                    var documentTypePrefix = pHyperlink ? "HyperlinkOpenedDocument" : "UserOpenedDocument";

                                    Analytics.EventTrack(Dependencies.AnalyticsCategory.DMS, "Opened", documentTypePrefix);
                                }

                                // The config opens the file itself, into the override collection
                                // when one was given; with Ctrl held the result is not activated.
                                oDocument = localConfigFile.DMS.OpenFile(filePath, bCheckout, out pOpenResult, pOverrideDocuments, pActivateDocument);
                                if (oDocument != null && !_inputManager.CTRLDown)
                                {
                                    ActivateDocument(oDocument);
                                }
                            }
                        }

                        return oDocument;
                    }
                    finally
                    {
                        _inputManager.PreserveInputFlags = false;
                    }

                }

                ADMSDocument oLocalFile = null;
                // With pCheckDMSFile, the first config in list order that recognizes the local
                // path supplies its DMS document.
                if (pCheckDMSFile)
                {
                    // get one that's checked out if possible,
                    // otherwise if checked in will return a match
                    // it NEEDS to be last in the list to ensure
                    // checked out instances
                    foreach (ADMSConfig item in ADMSConfigs)
                    {
                        oLocalFile = item.DMS.OpenAsDMSDocument(filePath);
                        if (oLocalFile != null)
                        {
                            break;
                        }
                    }
                }

                if (oLocalFile == null || oLocalFile.Document == null)
                {
                    bool bUserCancelled = false;
                    // The DMS-path test runs only when its preference is on and no override
                    // collection was given; when it opens the file, oDocument already holds the
                    // result and the fallbacks below are skipped.
                    if (!APreferences.Keg.DMSTestIfSharePointPath || pOverrideDocuments != null || !OpenIfSharePoint(filePath, pHyperlink, out oDocument, out pOpenResult, out bUserCancelled, true))
                    {
                        // A cancel reported by that test leads to a null result instead of opening
                        // the path as an ordinary file.
                        if (bUserCancelled)
                        {
                            oDocument = null;
                        }
                        // Changes in OpenIfSharePoint() fixed open for hyperlink, however it break other 3D open scenario:
                        // Open 3D from Projecs module, try to Save as, no dialog for Save As of Layout and Views shows up.
                        // Therefore split which function to call per THREFOUR-7348, until we find the root cause. 
                        else if (pOverrideDocuments != null)
                        {
                            // With an override collection, the DMS-document variant is tried so
                            // the file opens into that collection. A DMS document with no loaded
                            // document has its local file opened there; otherwise its existing
                            // document is returned as a success.
                            if (APreferences.Keg.DMSTestIfSharePointPath && oLocalFile == null && OpenDMSIfSharePoint(filePath, pHyperlink, out oLocalFile, out bUserCancelled, true))
                            {
                                if (bUserCancelled)
                                {
                                    oDocument = null;
                                }

                                if (oLocalFile != null)
                                {
                                    if (oLocalFile.Document == null)
                                    {
                                        oDocument = pOverrideDocuments.Open(oLocalFile.LocalFileName, false, out pOpenResult, pOpenOverridePrompt, oLocalFile, null, pCancellationToken);
                                    }
                                    else
                                    {
                                        oDocument = oLocalFile.Document;
                                        pOpenResult = Documents.DocumentOpenResultEnu.Success;
                                    }
                                }
                            }
                            else
                            {
                                // Plain fallback into the override collection: it opens the raw
                                // argument rather than the decoded path and passes along any DMS
                                // document found earlier.
                                var oRes = pOverrideDocuments;
                                oDocument = oRes.Open(pFilePath, false, out pOpenResult, pOpenOverridePrompt, oLocalFile, null, pCancellationToken);
                            }
                        }
                        else
                        {
                            // Default fallback: opens the raw argument in the core collection and
                            // records it as a user open; oLocalFile may be a DMS document whose
                            // Document is null.
                            Analytics.EventTrack(Dependencies.AnalyticsCategory.DMS, "Opened", "UserOpenedDocument");

                            var oRes = _revuDocuments;
                            oDocument = oRes.Open(pFilePath, false, out pOpenResult, pOpenOverridePrompt, oLocalFile, null, pCancellationToken);
                        }
                    }
                    // track last directory opened
                    try
                    {
                        // Remembers the folder of the raw argument as the next initial open
                        // directory, except for the application's temp folder and the internet
                        // cache; a folder that does not exist, or any exception, leaves the
                        // preference unchanged.
                        string sDir = Path.GetDirectoryName(pFilePath);
                        bool isTempFile = sDir.StartsWith(_revuDocuments.TempPath, StringComparison.CurrentCultureIgnoreCase);
                        bool isWebFile = sDir.StartsWith(Environment.GetFolderPath(Environment.SpecialFolder.InternetCache), StringComparison.CurrentCultureIgnoreCase);
                        if (Directory.Exists(sDir) && !isTempFile && !isWebFile)
                        {
                            APreferences.Keg.InitialOpenDirectory = sDir;
                        }
                    }
                    catch { }
                }

                // The DMS lookup may have found a document that is already loaded while nothing
                // new was opened; in that case the loaded document is the result.
                if (oDocument == null && oLocalFile != null && oLocalFile.Document != null)
                {
                    // referenced document found ;)
                    oDocument = oLocalFile.Document;
                }

                return oDocument;
            }
            catch (OperationCanceledException)
            {
                // Cancellation, file-format and MIP processing errors go to the caller; every
                // other exception is reported and gives a null result.
                throw;
            }
            catch (PDFFileFormateException)
            {
                throw;
            }
            catch (MIP.MipProcessingException)
            {
                throw;
            }
            catch (Exception pException)
            {
                PDFUtil.Report.Err(pException);
            }

            return null;
        }

        #region OpenDMSDocument

        /// <summary>
        /// Convenience overload that discards the cancel flag.
        /// </summary>
        public ADMSDocument OpenDMSDocument(string pFilePath, bool pHyperlink, bool pCheckDMSFile, bool pAllowAddNew, out Documents.DocumentOpenResultEnu pOpenResult, bool pSkipFileCheck = false, bool pOpenOnBackgroundFileUpdateThread = false, int pFlags = int.MaxValue)
        {
            bool bUserCancelled;
            return OpenDMSDocumentWithCancel(pFilePath, pHyperlink, pCheckDMSFile, pAllowAddNew, out pOpenResult, out bUserCancelled, pSkipFileCheck, pOpenOnBackgroundFileUpdateThread, pFlags);
        }


        /// <summary>
        /// Signature used to move OpenDMSDocumentWithCancel onto the main thread through the
        /// invoker; the out parameters come back through the argument array.
        /// </summary>
        private delegate ADMSDocument HandlerOpenDMSDocumentWithCancel(string pFilePath, bool pHyperlink, bool pCheckDMSFile, bool pAllowAddNew, out Documents.DocumentOpenResultEnu pOpenResult, out bool pUserCancelled, bool pSkipFileCheck, bool pOpenOnBackgroundFileUpdateThread, int pFlags = int.MaxValue);

        /// <summary>
        /// Opens a path as a DMS document, which need not be loaded into the core collection. It
        /// moves to the main thread unless told to stay on the background update thread, strips
        /// command prefixes as Open does, then either resolves a DMS path through site matching or
        /// searches local copies. pUserCancelled reports a cancelled login or checkout prompt, and
        /// pOpenResult is Success only when a DMS document is returned.
        /// </summary>
        public ADMSDocument OpenDMSDocumentWithCancel(string pFilePath, bool pHyperlink, bool pCheckDMSFile,
            bool pAllowAddNew, out Documents.DocumentOpenResultEnu pOpenResult, out bool pUserCancelled,
            bool pSkipFileCheck = false, bool pOpenOnBackgroundFileUpdateThread = false,
            int pFlags = int.MaxValue)
        {
            pFilePath = DMSStringDecodeHex(pFilePath);
            pUserCancelled = false;

            // See if main thread invoke is required
            if (!pOpenOnBackgroundFileUpdateThread && _mainThreadInvoker.InvokeRequired)
            {
                // The array order follows the delegate's parameters. Slots 4 and 5 match the two
                // out parameters and are read back after the call, which relies on the invoker
                // writing out values into the array as dynamic delegate invocation does.
                var arguments = new object[]
                {
                    pFilePath,
                    pHyperlink,
                    pCheckDMSFile,
                    pAllowAddNew,
                    null,
                    pUserCancelled,
                    pSkipFileCheck,
                    pOpenOnBackgroundFileUpdateThread,
                    pFlags
                };
                var dmsDocument = _mainThreadInvoker.Invoke(new HandlerOpenDMSDocumentWithCancel(OpenDMSDocumentWithCancel), arguments) as ADMSDocument;
                pOpenResult = (Documents.DocumentOpenResultEnu)arguments[4];
                pUserCancelled = (bool)arguments[5];
                return dmsDocument;
            }

            bool bCheckout = false;
            bool bReadOnly = false;
            bool bReadOnlyIE = false;


            // Same parsing as in Open: the first colon after index 1 ends the prefix, and only the
            // three command constants set flags.
            if (pFilePath.StartsWith("/"))
            {
                int iPrefix = pFilePath.IndexOf(':');
                if (iPrefix > 1)
                {
                    string sPrefix = pFilePath.Substring(0, iPrefix + 1);
                    pFilePath = pFilePath.Substring(iPrefix + 1);
                    switch (sPrefix)
                    {
                        case CMD_FORCE_CHECKOUT:
                            bReadOnly = true;
                            bCheckout = true;
                            break;

                        case CMD_FORCE_READONLY:
                            bReadOnly = true;
                            bCheckout = false;
                            break;

                        case CMD_FORCE_READONLY_IE:
                            bReadOnly = true;
                            bCheckout = false;
                            bReadOnlyIE = true;
                            break;
                    }
                }
            }
            ADMSDocument oDMSDoc = null;
            pOpenResult = (Documents.DocumentOpenResultEnu)(-1);

            ADMSConfig localConfigFile = null;
            // DMS paths take the site-match route; all other paths are treated as local files that
            // a config may already track.
            if (IsADMS(pFilePath))
            {
                pOpenResult = (Documents.DocumentOpenResultEnu)(-1);
                // A document already open in the core collection is reused instead of opened
                // again: its checkout rule is read again from its remote path, and it is checked
                // out if needed.
                Document oDoc = _revuDocuments.GetActiveAndInactiveDocument(pFilePath);
                if (oDoc == null)
                {
                    bool bTemp;
                    // Site matching may add a connection, and pSkipFileCheck is passed to each
                    // config's match; a cancel during matching comes back through pUserCancelled.
                    if (GetSiteMatchWithCancel(pFilePath, out localConfigFile, out bTemp, out pUserCancelled, true, pSkipFileCheck))
                    {
                        if (!bReadOnly)
                        {
                            bCheckout = localConfigFile.GetCheckOutOnOpen(pHyperlink);
                        }

                        // In the case of SharePoint version history files, return the result of the ViewOldVersion function to get the 2-column document view.
                        if (IsSharePoint(pFilePath) && IsSharePointVersionHistory(pFilePath))
                        {
                            // For version-history files, the two-column view from ViewOldVersion
                            // supplies the document, and its DMS document is returned.
                            var dmsSharePoint = localConfigFile.DMS as DMSSharePoint;
                            if (dmsSharePoint != null)
                            {
                                oDoc = dmsSharePoint.ViewOldVersion(pFilePath.Substring("SP:".Length), "_");
                                oDMSDoc = oDoc.DMSDocument as ADMSDocument;
                            }
                        }
                        else
                        {
                            // Same browser-checkout prompt as in Open, but shown directly with
                            // ParentForm, because this point is reached on the main thread unless
                            // the background flag was given.
                            if (bReadOnlyIE && !bCheckout && APreferences.Keg.DMSPromptForCheckoutFromIE && IsSharePoint(pFilePath))
                            {
                                //check out option is not enabled & prompt for checkout setting is enabled
                                var spfile = pFilePath.Replace("SP:", "");
                                if (!((DMSSharePoint)localConfigFile.DMS).IsCheckedOut(spfile))
                                {
                                    var md = new DMSDialogs.DialogSharePointPromptForBrowserCheckout();
                                    md.FileName = Path.GetFileName(spfile);
                                    md.SiteName = localConfigFile.Site;
                                    DialogResult drResult = (md.ShowDialog(ParentForm));
                                    if (drResult == DialogResult.Yes)
                                    {
                                        bCheckout = true;
                                    }
                                    else if (drResult == DialogResult.Cancel)
                                    {
                                        return null;
                                    }
                                }
                            }

                            // Downloads are silent on the background thread or when bit 2 of
                            // pFlags is clear; with the default int.MaxValue the bit is set, so
                            // foreground opens are not silent. The finally block puts both
                            // settings back even if opening throws.
                            localConfigFile.DMS.ShouldDownloadFilesSilently = pOpenOnBackgroundFileUpdateThread || !IsBitSet(pFlags, 2);
                            localConfigFile.DMS.Flags = pFlags;
                            // The cancel state is reset before the open and copied from the DMS
                            // afterwards, so it reflects only this call.
                            m_bCanceledLogin = false;
                            try
                            {
                                oDMSDoc = localConfigFile.DMS.OpenFileDMSDocument(pFilePath, bCheckout);
                            }
                            finally
                            {
                                localConfigFile.DMS.ShouldDownloadFilesSilently = false;
                                localConfigFile.DMS.Flags = int.MaxValue;
                                m_bCanceledLogin = localConfigFile.DMS.CanceledLogin;
                                pUserCancelled = m_bCanceledLogin;
                            }
                        }
                    }
                }
                else
                {
                    // did we find it? Update settings if we did                           
                    if (!bReadOnly)
                    {
                        bool bTemp;
                        // For a document that is already open, the checkout rule comes from
                        // matching its remote path; when no config matches, bCheckout stays false
                        // unless a prefix set it.
                        if (GetSiteMatch(oDoc.DMSDocument.RemoteFilePath, out localConfigFile, out bTemp, true))
                        {
                            bCheckout = localConfigFile.GetCheckOutOnOpen(pHyperlink);
                        }
                    }

                    // The prompt here applies only to DMSSharePointDocument documents that are not
                    // checked out; Cancel also sets pUserCancelled before returning null.
                    if (bReadOnlyIE && !bCheckout && APreferences.Keg.DMSPromptForCheckoutFromIE && oDoc.DMSDocument is DMSSharePointDocument && !((DMSSharePoint)((ADMSDocument)oDoc.DMSDocument).DMS).IsCheckedOut((DMSSharePointDocument)oDoc.DMSDocument))
                    {
                        //check out option is not enabled & prompt for checkout setting is enabled
                        var md = new DMSDialogs.DialogSharePointPromptForBrowserCheckout();
                        md.FileName = Path.GetFileName(oDoc.DMSDocument.RemoteFileName);
                        md.SiteName = ((ADMSDocument)oDoc.DMSDocument).DMS.DMSConfig.Site;
                        DialogResult drResult = (md.ShowDialog(ParentForm));
                        if (drResult == DialogResult.Yes)
                        {
                            bCheckout = true;
                        }
                        else if (drResult == DialogResult.Cancel)
                        {
                            pUserCancelled = true;
                            return null;
                        }
                    }

                    // Checkout runs on the existing DMS document, and that same DMS document is
                    // then returned.
                    if (bCheckout)
                    {
                        oDoc.DMSDocument.CheckOut(false);
                    }

                    oDMSDoc = (ADMSDocument)oDoc.DMSDocument;
                }
            }
            else
            {
                oDMSDoc = null;
                // Local paths are checked against the filtered configs only, unlike Open, which
                // searches all of them; the first config that recognizes the path wins.
                if (pCheckDMSFile)
                {
                    // get one that's checked out if possible,
                    // otherwise if checked in will return a match
                    // it NEEDS to be last in the list to ensure
                    // checked out instances
                    foreach (ADMSConfig item in ADMSConfigsFiltered)
                    {
                        oDMSDoc = item.DMS.OpenAsDMSDocument(pFilePath);
                        if (oDMSDoc != null)
                        {
                            break;
                        }
                    }
                }

                if (oDMSDoc == null || oDMSDoc.Document == null)
                {
                    // The DMS-path test runs only when its preference is on, and pAllowAddNew is
                    // passed through to it; a cancel it reports leaves oDMSDoc null.
                    if (!APreferences.Keg.DMSTestIfSharePointPath || !OpenDMSIfSharePoint(pFilePath, pHyperlink, out oDMSDoc, out pUserCancelled, pAllowAddNew))
                    {
                        if (pUserCancelled)
                        {
                            oDMSDoc = null;
                        }
                    }
                    // track last directory opened
                    try
                    {
                        // Stores the folder as the next initial open directory when it exists; any
                        // exception is ignored.
                        string sDir = Path.GetDirectoryName(pFilePath);
                        if (Directory.Exists(sDir))
                        {
                            APreferences.Keg.InitialOpenDirectory = sDir;
                        }
                    }
                    catch { }
                }
            }

            if (oDMSDoc != null)
            {
                pOpenResult = Documents.DocumentOpenResultEnu.Success;
            }

            return oDMSDoc;
        }

        private delegate List<ADMSDocument> HandlerOpenMultipleDMSDocuments(List<string> pFilePaths, out List<string> pCleanFilePaths, out bool pUserCancelled, bool pCheckout, bool pCheckDMSFile, bool pAllowAddNew, bool pSkipFileCheck);

        /// <summary>
        /// Opens several paths as one batch per config. Each path is cleaned, matched to a config
        /// once per directory and grouped by config, and each group goes to that config's
        /// OpenFileDMSMultipleDocuments. pCleanFilePaths lists the paths in input order, cleaned
        /// when matched and unchanged when not, and a cancel at any point returns null.
        /// </summary>
        public List<ADMSDocument> OpenMultipleDMSDocuments(List<string> pFilePaths, out List<string> pCleanFilePaths, out bool pUserCancelled, bool pHyperlink, bool pCheckDMSFile, bool pAllowAddNew, bool pSkipFileCheck = false)
        {
            pCleanFilePaths = new List<string>();
            pUserCancelled = false;

            // See if Invoke is required

            if (_mainThreadInvoker.InvokeRequired)
            {
                // The argument slots follow the delegate; slots 1 and 2 hold the out list and the
                // cancel flag and are read back after the main-thread call.
                var arguments = new object[]
                {
                    pFilePaths, pCleanFilePaths, pUserCancelled, pHyperlink, pCheckDMSFile, pAllowAddNew, pSkipFileCheck
                };
                var dmsDocuments = _mainThreadInvoker.Invoke(new HandlerOpenMultipleDMSDocuments(OpenMultipleDMSDocuments), arguments) as List<ADMSDocument>;
                pCleanFilePaths = arguments[1] as List<string>;
                pUserCancelled = (bool)arguments[2];
                return dmsDocuments;
            }

            // oDMSFileMap maps each cleaned path to its config, and oDMSDirectoryMap keeps the
            // config found for each directory so later files there skip site matching. For
            // example, SP:s/lib/a.pdf and SP:s/lib/b.pdf need only one match, for SP:s/lib.
            Dictionary<string, ADMSConfig> oDMSFileMap = new Dictionary<string, ADMSConfig>();
            Dictionary<string, ADMSConfig> oDMSDirectoryMap = new Dictionary<string, ADMSConfig>();
            foreach (string t in pFilePaths)
            {
                // we should still clean the paths on all session configs (for existing)
                // and we should check all non-session configs (for SharePoint's open url)
                string sCleanPath = CleanPath(t);
                string sDirectory = GetDirectory(sCleanPath);

                // Cleaned paths must be distinct, because Dictionary.Add throws on a repeated key.
                if (sDirectory != null && oDMSDirectoryMap.ContainsKey(sDirectory))
                {
                    oDMSFileMap.Add(sCleanPath, oDMSDirectoryMap[sDirectory]);
                    pCleanFilePaths.Add(sCleanPath);
                    continue;
                }

                ADMSConfig Config;
                bool Temp;
                // Matching passes pTryAdd as false and pSkipFileCheck as true; an unmatched path
                // is kept in its original, uncleaned form and is not opened by this method.
                if (GetSiteMatchWithCancel(sCleanPath, out Config, out Temp, out pUserCancelled, false, true))
                {
                    // sanatize path
                    oDMSFileMap.Add(sCleanPath, Config);
                    oDMSDirectoryMap.Add(sDirectory, Config);
                    pCleanFilePaths.Add(sCleanPath);
                }
                else
                {
                    // not specific to anything, push to deafault configs
                    pCleanFilePaths.Add(t);
                }

                // A cancel during matching stops the whole batch at once, even if earlier paths
                // matched.
                if (pUserCancelled) return null;
            }

            // Turns the file map around into one list of paths per config, so each config gets a
            // single batch.
            Dictionary<ADMSConfig, List<string>> oALLDMSFileMap = new Dictionary<ADMSConfig, List<string>>();
            foreach (string sSetKeyitem in oDMSFileMap.Keys)
            {
                var setConfigItem = oDMSFileMap[sSetKeyitem];
                if (!oALLDMSFileMap.ContainsKey(setConfigItem))
                    oALLDMSFileMap.Add(setConfigItem, new List<string>());

                oALLDMSFileMap[setConfigItem].Add(sSetKeyitem);
            }

            // A cancel from any config's batch means the configs after it are not asked.
            foreach (ADMSConfig adms in oALLDMSFileMap.Keys)
            {                
                adms.DMS.OpenFileDMSMultipleDocuments(oALLDMSFileMap[adms], out pUserCancelled);
                if (pUserCancelled) return null;
            }

            //this function was supposed to return list of documents it opened.
            //however the way current code calls this function, it never assigns to any return value..

            return null;
        }

        /// <summary>
        /// Clean up a path.
        /// If the file is in an enabled path, will remove all SP prefixes and replace the beginning server path with the site URL
        /// If the file is not on an enabled path, it will leave the path as a fast file.
        /// </summary>
        /// <param name="pFilePath"></param>
        /// <returns></returns>
        private string CleanPath(string pFilePath)
        {

            // Only non-DMS paths that are not local are rewritten, and only while the advanced
            // test preference is on; file:, http: and https: paths stay as given.
            var file = UtilitiesFactory.Worker.CreateFileSourceFactory().Create(pFilePath);
            if (!IsADMS(pFilePath) && APreferences.Keg.DMSAdvancedTestIfSharePointPath && file.IsPathLocal() == false)
            {
                var pathLower = pFilePath.ToLower();
                if (pathLower.StartsWith("file:") || pathLower.StartsWith("http:") || pathLower.StartsWith("https:"))
                {
                    return pFilePath;
                }
                // Generate DMS Path Register
                bool bConvert, bIsNetWorkPath;
                // The path is turned into its UNC form, then into a URL, and gets SP: in front so
                // IsADMS later treats it as a DMS path.
                pFilePath = "SP:" + ConvertUNCPathToUrl(pFilePath.GetUNCPath(), false, out bIsNetWorkPath, out bConvert);
            }
            return pFilePath;
        }

        /// <param name="pOriginalPath"></param>
        /// <param name="pSSL"></param>
        /// <param name="pContainedWebDav"></param>
        /// <param name="pNetworkPath"></param>
        /// <returns></returns>
        internal static string ConvertUNCPathToUrl(string pOriginalPath, bool pSSL, out bool pContainedWebDav, out bool pNetworkPath)
        {
            // Turns a WebDAV UNC path into an http or https URL and, with the advanced preference
            // on, does the same for a path on a non-local drive. Paths that fit neither rule, and
            // paths where the drive check throws, come back unchanged.
            pContainedWebDav = false;
            pNetworkPath = false;
            if (pOriginalPath.IndexOf("DavWWWRoot") > -1)
            {
                pContainedWebDav = true;
                const string HTTP = "http:";
                pOriginalPath = HTTP + pOriginalPath;
                pOriginalPath = pOriginalPath.Replace("\\", "/");
                pOriginalPath = pOriginalPath.Replace("DavWWWRoot/", "");
                if (pSSL)
                {
                    pOriginalPath = pOriginalPath.Replace(HTTP, "https:");
                }
            }

            else
            {
                if (APreferences.Keg.DMSAdvancedTestIfSharePointPath)
                {
                    try
                    {
                        var pathLower = pOriginalPath.ToLower();
                        if (pathLower.StartsWith("file:") || pathLower.StartsWith("http:") || pathLower.StartsWith("https:"))
                        {
                            return pOriginalPath;
                        }

                        // The drive check uses the path's directory; a directory whose root is not
                        // a listed drive, such as a UNC share, counts as non-local and is
                        // converted like a network drive.
                        var localPath = IsLocal(new DirectoryInfo(Path.GetDirectoryName(pOriginalPath)));
                        if (!localPath)
                        {
                            pNetworkPath = true;
                            const string HTTP = "http:";
                            pOriginalPath = HTTP + pOriginalPath;
                            pOriginalPath = pOriginalPath.Replace("\\", "/");
                            if (pSSL)
                            {
                                pOriginalPath = pOriginalPath.Replace(HTTP, "https:");
                            }

                        }
                    }
                    catch (Exception pException)
                    {
                        PDFUtil.Report.Err(pException);
                    }
                }
            }

            return pOriginalPath;
        }

        /// <summary>
        /// Finds the drive whose name equals the directory root, ignoring case, and reports it as
        /// local unless it is a network drive; a root that matches no drive gives false.
        /// </summary>
        private static bool IsLocal(DirectoryInfo pDirInfo)
        {
            foreach (DriveInfo item in DriveInfo.GetDrives())
            {
                if(string.Compare(pDirInfo.Root.FullName, item.Name, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    if (item.DriveType == DriveType.Network)
                    {
                        return false;
                    }
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns everything before the last forward or back slash, or null for an empty name or a
        /// name with no slash. For example, SP:s/lib\a.pdf gives SP:s/lib.
        /// </summary>
        public string GetDirectory(string pFilename)
        {
            if (string.IsNullOrEmpty(pFilename))
                return null;
            
            // find the directory name, this is up to the last slash forward or back slash in the pFilename
            int lastIndexOfSlash = pFilename.LastIndexOfAny(new char[] { '/', '\\' });
            if (lastIndexOfSlash == -1)
                return null;
            else
                return pFilename.Substring(0, lastIndexOfSlash);
        }

        /// <summary>
        /// Asks each config's DMS to drop its cached file information.
        /// </summary>
        public void ClearMultipleDMSDocInformationCache()
        {
            foreach (ADMSConfig config in ADMSConfigs)
            {
                config.DMS.ClearFileInformationCache();
            }
        }

        /// <summary>
        /// Applies the flag to every registered factory, including any that has no config.
        /// </summary>
        public void SetListCachingFlag(bool bEnable)
        {
            foreach (ADMSFactory oFactory in m_oDMSFactories.Values)
            {
                oFactory.CacheListsFlag = bEnable;
            }
        }
        #endregion
        #region Other Stuff

        /// <summary>
        /// Opens a non-PDF file through the matching config, using that config's checkout rule for
        /// hyperlink or normal opens; an unmatched path is ignored without notice.
        /// </summary>
        public void OpenNonPDF(string pFilePath, bool pHyperLink)
        {
            ADMSConfig Config = null;
            bool Temp;
            if (GetSiteMatch(pFilePath, out Config, out Temp))
            {
                Config.DMS.OpenNonPDFFile(pFilePath, Config.GetCheckOutOnOpen(pHyperLink));
            }
        }

        /// <summary>
        /// Checks the file out without loading it and returns the DMS document as the session's
        /// source; throws InvalidOperationException when no config matches or the checkout returns
        /// nothing.
        /// </summary>
        public IDocumentSource CheckOutToSession(string pDMSFilePath)
        {
            ADMSConfig oConfig = null;
            bool Temp;
            if (GetSiteMatch(pDMSFilePath, out oConfig, out Temp))
            {
                var oDMSDoc = oConfig.DMS.CheckOut(pDMSFilePath, false);
                if (oDMSDoc != null)
                {
                    return oDMSDoc;
                }
            }

            throw new InvalidOperationException(string.Format("Failed to checkout {0}", pDMSFilePath));
        }

        /// <summary>
        /// Checks out a file and returns the path of its local copy. A DMS path uses the open
        /// document's DMS document, else a DMS document the config already knows, else a fresh
        /// checkout; a local path is searched among the filtered configs. Returns false with a null
        /// path when nothing was found.
        /// </summary>
        public bool CheckOut(string pDMSFilePath, out string pLocalFilePath)
        {
            pLocalFilePath = null;
            ADMSDocument admsDocument = null;

            // its better to get active and inactive doc and check document path
            if (IsADMS(pDMSFilePath))
            {
                Document document = _revuDocuments.GetActiveAndInactiveDocument(pDMSFilePath);
                if (document == null)
                {
                    ADMSConfig oConfig = null;
                    bool Temp;
                    if (GetSiteMatch(pDMSFilePath, out oConfig, out Temp))
                    {
                        admsDocument = oConfig.DMS.FindDMSDocument(pDMSFilePath);
                        if (admsDocument == null)
                        {
                            // A document obtained here is still checked out again below with
                            // CheckOut(false), because every path ends in that call.
                            admsDocument = oConfig.DMS.CheckOut(pDMSFilePath, true);
                        }
                    }
                }
                else
                {
                    admsDocument = document.DMSDocument as ADMSDocument;
                }

            }
            else
            {
                foreach (ADMSConfig item in ADMSConfigsFiltered)
                {
                    admsDocument = item.DMS.FindDMSDocument(pDMSFilePath);
                    if (admsDocument != null)
                    {
                        break;
                    }
                }
            }

            if (admsDocument != null)
            {
                admsDocument.CheckOut(false);
                pLocalFilePath = admsDocument.LocalFileName;
                return true;
            }

            return false;
        }

        #endregion

        #region Site Match

        /// <summary>
        /// Same as GetSiteMatchWithCancel, with the cancel flag discarded.
        /// </summary>
        public bool GetSiteMatch(string pPath, out ADMSConfig pMatchItem, out bool pPartial, bool pTryAdd = false, bool pSkipFileCheck = false)
        {
            bool bCancel;
            return GetSiteMatchWithCancel(pPath, out pMatchItem, out pPartial, out bCancel, pTryAdd, pSkipFileCheck);
        }

        /// <summary>
        /// Finds the config that owns pPath by trying configs in reverse sort order. A full match
        /// is returned; failing that, the config with the widest server match is returned with
        /// pPartial true. With no match at all, an SP: path leads to a new connection attempt and a
        /// PW: path to autodetection when pTryAdd is set. Exceptions are reported and give false.
        /// </summary>
        public bool GetSiteMatchWithCancel(string pPath, out ADMSConfig pMatchItem, out bool pPartial, out bool pUserCancelled, bool pTryAdd = false, bool pSkipFileCheck = false)
        {
            pUserCancelled = false;
            pPartial = false;
            pMatchItem = null;

            try
            {
                // switch path
                int iMaxMatchCharCount = -1;
                int iMaxSiteMatchCharCount = -1;
                ADMSConfig oMatchItem = null;
                ADMSConfig oMatchSiteItem = null;
                foreach (ADMSConfig item in ADMSConfigsSortedReversed)
                {
                    int MatchedSeverWidth = -1;

                    int MatchCharCount = item.GetSiteMatch(pPath, pSkipFileCheck, out MatchedSeverWidth);
                    // A return of -2 from a config means the user cancelled during matching, which
                    // ends the whole search with pUserCancelled set.
                    if (MatchCharCount == -2)
                    {
                        pUserCancelled = true;
                        return false;
                    }
                    else if (MatchCharCount > iMaxMatchCharCount)
                    {
                        // Because iMaxMatchCharCount starts at -1, the first config that returns 0
                        // or more is taken and the loop stops, so configs later in this order are
                        // not tried.
                        oMatchItem = item;
                        iMaxMatchCharCount = MatchCharCount;
                        break;
                    }
                    else if (MatchedSeverWidth > iMaxSiteMatchCharCount)
                    {
                        // A config whose count is negative may still report how much of the server
                        // part matched, and the widest such width is kept as the partial
                        // candidate. For example, widths 10 and 18 keep the config that gave 18.
                        oMatchSiteItem = item;
                        iMaxSiteMatchCharCount = MatchedSeverWidth;
                    }
                }

                if (oMatchItem != null)
                {
                    pMatchItem = oMatchItem;
                    return true;
                }
                else if (oMatchSiteItem != null)
                {
                    pPartial = true;
                    pMatchItem = oMatchSiteItem;
                    return true;
                }
                else
                {
                    // An unmatched SP: path always tries to add a connection, whatever pTryAdd
                    // says, and sends an analytics event when that succeeds; its cancel flag is
                    // passed out.
                    if (IsSharePoint(pPath))
                    {
                        bool isNewlyAdded;
                        bool result = DMSSharePoint.AddNewDMSSharePoint(pPath, pSkipFileCheck, false, out pMatchItem,
                            out pUserCancelled, out isNewlyAdded, this, false);

                        if (result)
                        {
                            var documentTypePrefix = IsFileSelectedFromBrowserOrExplorer ? "Browser" : "FileOpenedInRevu";
                            Analytics.EventTrack(Dependencies.AnalyticsCategory.DMS, "CreateConnection", documentTypePrefix);
                        }

                        return result;
                    }
                    else if (IsProjectWise(pPath) && pTryAdd)
                    {
                        // A PW: path is autodetected only when the caller allows adding, and
                        // autodetection may show the edit dialog.
                        pMatchItem = AutodetectSite(pPath);
                        return pMatchItem != null;
                    }
                }
            }
            catch (Exception pException)
            {
                PDFUtil.Report.Err(pException);
            }

            return false;
        }

        //is there really not a better way to do this?!
        internal string GetSiteMatchFileName(string pFileName)
        {
            bool Temp;
            ADMSConfig oConfig;
            // Returns null when nothing matches and the name unchanged for a full match. For a
            // partial match the server part is replaced by the config's Site: the first three
            // characters stay as the prefix, and everything from the first backslash at index 4 or
            // later stays as the rest. For example, SP:host\lib\a.pdf becomes SP: plus Site plus
            // \lib\a.pdf.
            if (GetSiteMatch(pFileName, out oConfig, out Temp))
            {
                if (Temp)
                {
                    string sPrefix = pFileName.Substring(0, 3);
                    int iCloseSlash = pFileName.IndexOf('\\', 4);
                    string sPath = pFileName.Substring(iCloseSlash);
                    return sPrefix + oConfig.Site + sPath;
                }
                else
                {
                    return pFileName;
                }

            }
            return null;
        }

        #endregion

        #region Static

        #region Path Static

        /// <summary>
        /// Checks to see if filepath begins with connection prefix.
        /// </summary>
        /// <param name="pFilePath"></param>
        /// <returns></returns>
        public bool IsADMS(string pFilePath)
        {
            // Names longer than three characters that start with SP: or PW:, in any letter case,
            // are DMS paths; everything else, including a bare SP:, is left to
            // StudioPathString.Validate.
            if (pFilePath != null && pFilePath.Length > 3)
            {
                switch (pFilePath.Substring(0, 3).ToUpper())
                {
                    case "SP:":
                        return true;

                    case "PW:":
                        return true;
                }
            }

            return !string.IsNullOrEmpty(pFilePath) && StudioPathString.Validate(pFilePath);
        }

        /// <summary>
        /// Passes the path to the factory whose Prefix equals the first three characters in upper
        /// case; names of three characters or fewer, or with no such factory, come back unchanged.
        /// </summary>
        public string SanitizeString(string pFilePath)
        {
            if (pFilePath == null || pFilePath.Length <= 3)
                return pFilePath;

            string pathPrefix = pFilePath.Substring(0, 3).ToUpper();

            // DMSFactories builds a sorted copy on each call, so the first factory in that order
            // with this prefix wins.
            ADMSFactory factory = DMSFactories.FirstOrDefault(a => a.Prefix == pathPrefix);
            if (factory == null)
                return pFilePath;

            return factory.GetUri(pFilePath);
        }

        /// <summary>
        /// Static shortcut through Get, so it creates the manager if it does not exist yet.
        /// </summary>
        public static string GetURI(string pFilePath)
        {
            return Get().SanitizeString(pFilePath);
        }

        public static bool IsStudioProject(string pFileName)
        {
            return StudioPathString.Validate(pFileName);
        }

        /// <summary>
        /// Both prefix tests ignore case and give false for null; IsSharePointVersionHistory below
        /// needs a non-null name.
        /// </summary>
        public static bool IsProjectWise(string pFileName)
        {
            return (pFileName != null) && pFileName.StartsWith("PW:", StringComparison.OrdinalIgnoreCase);
        }

        public static bool IsSharePoint(string pFileName)
        {
            return (pFileName != null) && pFileName.StartsWith("SP:", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Looks for the _vti_history segment anywhere in the lower-cased name.
        /// </summary>
        public static bool IsSharePointVersionHistory(string pFileName)
        {
            return pFileName.ToLower().Contains("_vti_history");
        }
        #endregion

        #region Compare

        /// <summary>
        /// compares site name with all site names. Will normalize for case-sensitivity (pURI string gets formatted for fitlering at the DMSFactory level first)
        /// if user is same as server root name, warning message will be shown... user feature decision vs THR-21564
        /// </summary>
        /// <param name="pDMSFactory"></param>
        /// <param name="pNewSite"></param>
        /// <param name="pDMSItem"></param>
        /// <returns></returns>
        public bool SiteNameExits(ADMSFactory pDMSFactory, string pNewSite, ADMSConfig pDMSItem)
        {
            // The new name is first normalized by the factory and then compared, ignoring case,
            // with the Site of every config.
            pNewSite = pDMSFactory.CleanSiteName(pNewSite);

            foreach (var dmsitem in ADMSConfigs)
            {
                if (dmsitem != pDMSItem)                    //we ignore the item that we tried to edit... would be silly to block that, ie. no change...
                {
                    if (dmsitem.Site.Equals(pNewSite, StringComparison.OrdinalIgnoreCase))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Compares lower-cased aliases; a config with a null alias never matches.
        /// </summary>
        public bool SiteAliasExists(string pNewSiteAlias, ADMSConfig pDMSItem)
        {
            pNewSiteAlias = pNewSiteAlias.ToLower();

            foreach (var dmsitem in ADMSConfigs)
            {
                if (dmsitem != pDMSItem)
                {
                    if (dmsitem.SiteAlias?.ToLower() == pNewSiteAlias)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// A conflict needs both the site and the document library to match, so the same site with
        /// a different library is allowed.
        /// </summary>
        public bool SiteAndDocLibNamesExist(string pNewSite, string pNewDocLib, ADMSConfig pDMSItem)
        {
            //turn it into lowercase because samples will have mixed cases which is missing match
            pNewSite = pNewSite.ToLower();
            pNewDocLib = pNewDocLib.ToLower();

            foreach (var dmsitem in ADMSConfigs)
            {
                if (dmsitem != pDMSItem)                    //we ignore the item that we tried to edit... would be silly to block that, ie. no change...
                {
                    if (dmsitem.Site.ToLower() == pNewSite && dmsitem.DocumentLibrary.ToLower() == pNewDocLib)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        #endregion

        #region GetURIPath

        /// <summary>
        /// Asks each factory in sorted order for a display form and returns the first non-null
        /// answer, or the path itself if none answers.
        /// </summary>
        public string GetDisplayFilePath(string pFilePath)
        {
            string sDisplayPath = null;
            foreach (ADMSFactory oADMSFactory in DMSFactories)
            {
                if ((sDisplayPath = oADMSFactory.GetDisplayFilePath(pFilePath)) != null)
                {
                    return sDisplayPath;
                }
            }

            return pFilePath;
        }

        /// <summary>
        /// Same first-answer rule; when no factory claims the path, the last segment from
        /// Path.GetFileName is returned.
        /// </summary>
        public string GetFileName(string pFilePath)
        {
            string sFileName = null;
          
            foreach (ADMSFactory oADMSFactory in DMSFactories)
            {
                if ((sFileName = oADMSFactory.GetFileName(pFilePath)) != null)
                {
                    return sFileName;
                }
            }

            return System.IO.Path.GetFileName(pFilePath);
        }
        
        #endregion

        /// <summary>
        /// Builds the list once from the pipe-separated preference and then returns that same list,
        /// which UpdateSharePointIgnoreSites extends. Empty segments are kept, so a||b gives a, an
        /// empty entry, and b.
        /// </summary>
        public List<string> SharePointIgnoreSites
        {
            get
            {
                // lazy initialization
                if (m_oSharePointIgnoreSites == null)
                {
                    m_oSharePointIgnoreSites = new List<string>();

                    var preferenceSites = APreferences.Keg.DMSSharePointIgnoreSites;
                    if (!string.IsNullOrEmpty(preferenceSites))
                    {
                        if (preferenceSites.Contains("|"))
                        {
                            foreach (string item in preferenceSites.Split('|'))
                            {
                                m_oSharePointIgnoreSites.Add(item);
                            }
                        }
                        else
                        {
                            m_oSharePointIgnoreSites.Add(preferenceSites);
                        }
                    }
                }

                return m_oSharePointIgnoreSites;
            }
        }

        /// <summary>
        /// Adds a non-empty site and writes the whole list back as a pipe-separated preference.
        /// Duplicates are not filtered out, and a null or empty argument only rewrites the stored
        /// value.
        /// </summary>
        public void UpdateSharePointIgnoreSites(string pSiteToAdd)
        {
            if (!string.IsNullOrEmpty(pSiteToAdd))
            {
                SharePointIgnoreSites.Add(pSiteToAdd);
            }

            if (SharePointIgnoreSites.Count == 0)
            {
                APreferences.Keg.DMSSharePointIgnoreSites = "";
            }
            else
            {
                APreferences.Keg.DMSSharePointIgnoreSites = string.Join("|", m_oSharePointIgnoreSites);
            }
        }

        /// <summary>
        /// The token is read after the modal dialog closes, whichever button closed it.
        /// </summary>
        public DMSCheckInToken PromptForCheckInToken(int pFileCount)
        {
            var md = new DMSDialogs.DialogGetCheckInToken(pFileCount);
            md.ShowDialog(ParentForm);
            return md.GetToken();
        }

        public DMSCheckInToken PromptForCheckInToken(string pTitle, string pMessage, int pFileCount)
        {
            var md = new DMSDialogs.DialogGetCheckInToken(pFileCount);
            md.SetMessage(pTitle, pMessage);
            md.ShowDialog(ParentForm);
            return md.GetToken();
        }

        /// <summary>
        /// Searches the core documents for one whose local file name equals pLocalFilePath,
        /// ignoring case, and returns its DMS document, which is null for a document outside any
        /// DMS.
        /// </summary>
        internal ADMSDocument FindDMSDocument(string pLocalFilePath)
        {
            if (pLocalFilePath == null)
                return null;

            pLocalFilePath = pLocalFilePath.ToLower();

            foreach (var doc in _revuDocuments)
            {
                if (doc.LocalFileName.ToLower() == pLocalFilePath)
                    return doc.DMSDocument as ADMSDocument;
            }
            return null;
        }

        internal void DoDMSStateUpdate(ADMS pDMS)
        {
            if (OnDMSStateUpdate != null)
            {
                OnDMSStateUpdate(pDMS);
            }
        }

        /// <summary>
        /// With several CanLogout subscribers the delegate call returns only the last handler's
        /// answer, as for any multicast delegate; with none, logout is allowed.
        /// </summary>
        internal bool DoCanLogout(ADMS pDMS)
        {
            bool bReturn = true;
            if (CanLogout != null)
            {
                bReturn = bReturn && CanLogout(pDMS);
            }

            return bReturn;
        }

        public void DoDMSDocumentReleased(ADMSDocument admsDocument)
        {
            if (OnDMSDocumentReleased != null)
            {
                OnDMSDocumentReleased(admsDocument);
            }
        }

        /// <summary>
        /// Creates a folder object only for a full site match; partial matches and empty paths give
        /// null.
        /// </summary>
        public ADMSFolder CreateDMSFolder(string pPath, bool pCreateOnServer)
        {
            ADMSConfig config;
            bool temp;
            if (!string.IsNullOrEmpty(pPath) && GetSiteMatch(pPath, out config, out temp, false, true) && !temp)
            {
                return config.DMS.CreateFolder(pPath, pCreateOnServer);
            }

            return null;
        }

        /// <summary>
        /// Returns the first owned form that is not disposed, has a handle, is visible and is shown
        /// modally, or null; ParentForm uses it to walk down a chain of modal dialogs.
        /// </summary>
        private System.Windows.Forms.Form GetModelChild(System.Windows.Forms.Form pForm)
        {
            var forms = pForm.OwnedForms;
            if (forms == null || forms.Length == 0)
                return null;

            foreach (System.Windows.Forms.Form ownedForm in forms)
            {
                if (ownedForm != null && !ownedForm.IsDisposed && ownedForm.IsHandleCreated && ownedForm.Visible && ownedForm.Modal)
                {
                    return ownedForm;
                }
            }

            return null;
        }

        /// <summary>
        /// Owner for dialogs: the override if one is set, otherwise the topmost visible modal form
        /// reached from the main window. For example, a main form that owns modal dialog A, which
        /// owns modal dialog B, gives B. Any exception, including a missing main window, returns
        /// the main window value.
        /// </summary>
        public System.Windows.Forms.IWin32Window ParentForm
        {
            get
            {
                System.Windows.Forms.IWin32Window oWindow = Redline.Core?.ParentWindow;
                try
                {
                    if (m_oParentFormOverride != null)
                    {
                        return m_oParentFormOverride;
                    }

                    var pParent = oWindow;

                    System.Windows.Forms.Control control = System.Windows.Forms.Control.FromHandle(pParent.Handle);
                    if (control != null)
                    {
                        // The loop stops at the first form that is disposed, has no handle or is
                        // hidden, and keeps the last form that passed.
                        for (System.Windows.Forms.Form oForm = control.FindForm(); oForm != null && !oForm.IsDisposed && oForm.IsHandleCreated && oForm.Visible; oForm = GetModelChild(oForm))
                        {
                            pParent = oForm;
                        }
                    }

                    return pParent;
                }
                catch (Exception)
                {
                    return oWindow;
                }
            }
        }

        #endregion
        /// <summary>
        /// This raiser and the ones after it do nothing for a null document or when nobody has
        /// subscribed.
        /// </summary>
        public void DoUpdatedLocalFile(ADMSDocument pDMSDocument, bool pUndoAction)
        {
            if (OnUpdatedLocalFile != null && pDMSDocument != null)
            {
                OnUpdatedLocalFile(pDMSDocument, pUndoAction);
            }
        }

        public void DoBeforeCheckIn(ADMSDocument pDMSDocument)
        {
            if (OnBeforeCheckIn != null && pDMSDocument != null)
            {
                OnBeforeCheckIn(pDMSDocument);
            }
        }

        public void DoBeforeUndoCheckout(ADMSDocument pDMSDocument)
        {
            if (OnBeforeUndoCheckout != null && pDMSDocument != null)
            {
                OnBeforeUndoCheckout(pDMSDocument);
            }
        }

        public void DoAfterUndoCheckout(ADMSDocument pDMSDocument)
        {
            if (OnAfterUndoCheckout != null && pDMSDocument != null)
            {
                OnAfterUndoCheckout(pDMSDocument);
            }
        }

        #region GUID mapping to folder names.

        /// <summary>
        /// Checks the basename of the given filename and determines if it's a GUID subfolder name.
        /// Raw database row and file names look like D%7b10D8AD9B-98AB-4586-8B6E-E8177F912612%7d or encoded
        /// as D{10D8AD9B-98AB-4586-8B6E-E8177F912612}.pdf.
        /// A regex would be faster, but these path names can easily be localized so this way is more robust.
        /// </summary>
        /// <remarks>Test file names to catch regression: D%7b5098D958-6BFB-4454-A76D-82E5BCBBD50F%7d.pdf and D{5098D958-6BFB-4454-A76D-82E5BCBBD50F}.pdf</remarks>
        /// <param name="pFileName">File name, encoded or not.</param>
        /// <param name="pGuidString">If return value is true, the 36-character GUID content of the given filename basename string.</param>
        /// <returns>True if the file name is a GUID filename.</returns>
        public bool IsGUIDBaseFileName(string pFileName, out string pGuidString)
        {
            pGuidString = null;
            // Strips a D%7b...%7d or D{...} wrapper from the base name and returns what lies
            // inside; the checks apply to the whole base name, extension included. For example, a
            // base name of 4 + 36 + 3 characters gives the 36 middle characters, because
            // Substring(4, length - 7) drops four at the front and three at the end.
            string basename = System.IO.Path.GetFileName(pFileName);

            // 38 char DMS-encoded GUID file name.
            if (basename.StartsWith("D%7b") && basename.EndsWith("%7d"))
            {
                pGuidString = basename.Substring(4, basename.Length - 7);
                return true;
            }

            // 37 char Revu file system file name.
            if (basename.StartsWith("D{") && basename.EndsWith("}"))
            {
                // The brace form drops two characters at the front and one at the end, through
                // Substring(2, length - 3).
                pGuidString = basename.Substring(2, basename.Length - 3);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Rule of file system naming for GUID databases (Studio) : 
        ///
        /// File System Path <basefolder><database>/<seriesfolder>/<persistantdefinitionfolder>/           is the "Project" Path         "P{01D30D35-F458-49B9-8098-973231DE32E9}"
        /// File System Path <basefolder><database>/<seriesfolder>/D{15B93226-E3CD-4908-A752-DCBB2D4F752E} is the definition path       "D{15B93226-E3CD-4908-A752-DCBB2D4F752E}"
        /// File System path <basefolder><database>/<seriesfolder>/D{15B93226-E3CD-4908-A752-DCBB2D4F752E}/01-01.pdf                      "01-01.pdf"
        /// </summary>
        /// <param name="pFileName">Local file system path.</param>
        /// <param name="pGuidString">If not null, GUID string of persistent definition folder name.</param>
        /// <returns></returns>
        internal bool IsGUIDBaseProjectName(string pFileName, out string pGuidString)
        {
            pGuidString = null;
            string basename = System.IO.Path.GetFileName(pFileName);

            // 37 char Revu file system file name.
            if (basename.StartsWith("P{") && basename.EndsWith("}"))
            {
                // Project folders use P{...}; the inner text is taken out the same way as in the
                // brace form above.
                pGuidString = basename.Substring(2, basename.Length - 3);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Expands a series of GUID path entries. If the entry cannot de expanded into a native DMS path string for display
        /// then the internal original path entry is returned unchanged.
        /// </summary>
        /// <param name="pPath"></param>
        /// <returns></returns>
        public string FormatURIPath(string pPath)
        {
            ADMSConfig pConfig;
            bool pIsPartial;
            // Only full site matches are formatted by the DMS; partial or missing matches give the
            // path back unchanged.
            if (!string.IsNullOrEmpty(pPath) && GetSiteMatch(pPath, out pConfig, out pIsPartial, false, true) && !pIsPartial)
            {
                return pConfig.DMS.FormatURIPath(pPath);
            }

            return pPath;
        }

        /// <summary>
        /// Adapter that lets any save callback be passed where an IDMSSaveable is expected, for
        /// example to SaveAsDialog.
        /// </summary>
        public class Saveable : IDMSSaveable
        {
            /// <summary>
            /// The callback that receives the temporary file path in SaveAsTempFile.
            /// </summary>
            private readonly Action<string> _saveToPath;

            /// <summary>
            /// Always null, so SaveAsDialog treats the object as a document that is not yet in any
            /// DMS.
            /// </summary>
            public IDocumentSource DMSDocument { get { return null; } }
            public string LocalFileName { get; set; }
            public string FullFileName { get; set; }
            public string DefaultSavePath { get; set; }
            public string BaseFileName { get; set; }
            public bool IsNew { get; set; }

            public Saveable(Action<string> SaveToPath, string fileName)
            {
                _saveToPath = SaveToPath;
                IsNew = true;
                BaseFileName = fileName;
                // All names start as the given file name, so an SP: name used as DefaultSavePath
                // sends SaveAsDialog down its direct-save branch.
                DefaultSavePath = fileName;
                FullFileName = fileName;
                LocalFileName = fileName;
            }

            /// <summary>
            /// Ignores the save type, writes through the callback and always reports success.
            /// </summary>
            public bool SaveAsTempFile(string pTmpFileName, Document.SaveTypeEnum pSaveType)
            {

                _saveToPath(pTmpFileName);
                return true;
            }
        }


        #endregion

        #endregion

        #endregion

        /// <summary>
        /// Tests a single bit by position. For example, IsBitSet(4, 2) is true because 4 &amp; (1
        /// &lt;&lt; 2) is 4, and IsBitSet(3, 2) is false because 3 &amp; 4 is 0.
        /// </summary>
        private bool IsBitSet(int i, int pos)
        {
            return (i & (1 << pos)) != 0;
        }

    }
}
