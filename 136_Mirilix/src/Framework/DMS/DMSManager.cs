using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using DradeZa;
using System.Windows.Forms;
using System.IO;
using System.ServiceModel;
using DradeZa.Util;
using Mirilix.Framework.Dialogs;
using Mirilix.Framework.DMS.DMSDialogs;
using Mirilix.Framework.DMS.SharePoint;
using Mirilix.Core.Utilities;
using DocumentOpenResultEnu = DradeZa.Documents.DocumentOpenResultEnu;
using System.Threading;
using System.Threading.Tasks;
using DradeZa.Dependencies;
using Mirilix.Windows.DMS;

namespace Mirilix.Framework.DMS
{ 
    //delegates
    public delegate void HandlerADMS(ADMS pDMS);
    /// <summary>
    /// Signature of the CanLogout event: a handler returns false to refuse the logout of the given
    /// DMS, and DoCanLogout passes that answer back.
    /// </summary>
    public delegate bool HandlerADMSRetBool(ADMS pDMS);
    /// <summary>
    /// Signature of the single-document events (release, before and after undo checkout, before
    /// check-in), each raised by its matching Do... method further down.
    /// </summary>
    public delegate void HandlerADMSDocument(ADMSDocument pDMSDocument);
    /// <summary>
    /// Signature of OnUpdatedLocalFile; the bool is the pUndoAction value that DoUpdatedLocalFile
    /// passes through unchanged.
    /// </summary>
    public delegate void HandlerADMSDocumentBool(ADMSDocument pDMSDocument, bool pUndoAction);
      
    /// <summary>
    /// Implements IWinDMSManager; the explicitly implemented members near the end adapt that
    /// interface's signatures to the public methods of this class.
    /// </summary>
    public class DMSManager : IWinDMSManager
    {
        /// <summary>
        /// Matches OpenDMSDocumentWithCancel so that the method can pass itself to the main-thread
        /// invoker; its out parameters come back through the slots of the object array given to
        /// Invoke.
        /// </summary>
        private delegate ADMSDocument HandlerOpenDMSDocumentWithCancel(string pFilePath, bool pHyperlink, bool pCheckDMSFile, bool pAllowAddNew, out DocumentOpenResultEnu pOpenResult, out bool pUserCancelled, bool pSkipFileCheck, bool pOpenOnBackgroundFileUpdateThread, int pFlags);
        /// <summary>
        /// Matches OpenMultipleDMSDocuments for the same main-thread marshalling; slots 1 and 2 of
        /// the parameter array carry the out values back.
        /// </summary>
        private delegate List<ADMSDocument> HandlerOpenMultipleDMSDocuments(List<string> pFilePaths, out List<string> pCleanFilePaths, out bool pUserCancelled, bool pCheckout, bool pCheckDMSFile, bool pAllowAddNew, bool pSkipFileCheck);


        #region "File Selection Command Line Arguments"
        /// <summary>
        /// Command prefixes that may start a path given to Open or OpenDMSDocumentWithCancel. Each
        /// includes its colon because the parser compares the text up to and including the first
        /// colon, so "/dmscheckout:SP:x" yields the command "/dmscheckout:" and the path "SP:x".
        /// </summary>
        public const string CMD_FORCE_CHECKOUT = "/dmscheckout:";
        /// <summary>
        /// Forces a read-only open and stops the config's ShouldCheckoutOnOpen from being
        /// consulted.
        /// </summary>
        public const string CMD_FORCE_READONLY = "/dmsreadonly:";
        /// <summary>
        /// Like CMD_FORCE_READONLY, but for SP: files it also lets the open methods ask the user
        /// whether to check the file out when DMSPromptForCheckoutFromIE is on.
        /// </summary>
        public const string CMD_FORCE_READONLY_IE = "/dmsreadonlyie:";
        public const string CMD_DMS_NEW = "/dmsnew:";
        #endregion

        public const string DATA_FORMAT_DMS_TYPE = "BB_DMSType";

        /// <summary>
        /// Written into DMS.Flags while CoreDocuments_OnDocUnactivatedClosed closes the DMS copy of
        /// a project document, then replaced by Int32.MaxValue.
        /// </summary>
        public const int NO_PROMPT_ON_CLOSE = 2147483645;
        public const int NO_DOWNLOAD_DIALOG = 2147483643;

        /// <summary>
        /// Factories keyed by their RegKey; a second factory registered under the same key replaces
        /// the first.
        /// </summary>
        private Dictionary<string, ADMSFactory> mDMSFactories;
        /// <summary>
        /// Backing field of ActiveDMSConfig; it stays null until Initialize finds at least one
        /// config or a caller assigns one, and SaveSettings stores its Index.
        /// </summary>
        private ADMSConfig mActive;
        /// <summary>
        /// Every config loaded or added. ADMSConfigs returns this list itself, so Add, Delete and
        /// outside callers all change this list directly.
        /// </summary>
        private List<ADMSConfig> mADMSItems;
        /// <summary>
        /// Created by Initialize from the "WinFiles" factory and kept outside mADMSItems, so the
        /// site lists and site matching never include it.
        /// </summary>
        private Framework.DMS.WinFile.DMSWinFilesConfig mWinFilesItem;
        /// <summary>
        /// Caller-supplied owner window; the owner overloads set it before their work and clear it
        /// in a finally block, so it is null outside those calls.
        /// </summary>
        private IWin32Window ParentWindow;
        /// <summary>
        /// Lazily parsed list of SharePoint sites to ignore; only the SharePointIgnoreSites getter
        /// creates it.
        /// </summary>
        private List<string> mSPSitesIgnored;
        /// <summary>
        /// Last login cancellation seen by OpenDMSDocumentWithCancel, which clears it before each
        /// open and copies DMS.CanceledLogin into it afterwards.
        /// </summary>
        private bool mCancelledLogin;
        /// <summary>
        /// When false, CoreDocuments_OnDocUnactivatedClosed does nothing; it starts true and is
        /// changed through CanDocUnactivatedClosed.
        /// </summary>
        private bool mValidateDoc;

        #region "Singleton"
        /// <summary>
        /// The one instance, created on the first call to Get.
        /// </summary>
        static DMSManager sManager;

        /// <summary>
        /// The private constructor leaves factories and configs empty, so after the first Get the
        /// caller still has to register factories and call Initialize.
        /// </summary>
        public static DMSManager Get()
        {
            if (sManager == null)
            {
                sManager = new DMSManager();
            }
            return sManager;
        }
        #endregion

        #region "Event Delegates"

        /// <summary>
        /// Raised by DoDMSStateUpdate.
        /// </summary>
        public event HandlerADMS OnDMSStateUpdate;
        /// <summary>
        /// With no subscriber DoCanLogout returns true. With several subscribers, invoking the
        /// multicast delegate yields only the last handler's return value.
        /// </summary>
        public event HandlerADMSRetBool CanLogout;
        /// <summary>
        /// Raised by DoDMSDocumentReleased, which, unlike the other document raisers, does not skip
        /// a null document.
        /// </summary>
        public event HandlerADMSDocument OnDMSDocumentReleased;
        public event HandlerADMSDocument OnBeforeUndoCheckout;
        public event HandlerADMSDocument OnAfterUndoCheckout; //for when a document is checked out, then its undo checked out again, all using the same local file.
        public event HandlerADMSDocument OnBeforeCheckIn;
        public event HandlerADMSDocumentBool OnUpdatedLocalFile; //usually for when user does not make any changes to checked out document, or if they undo all their changes

        /// <summary>
        /// Chooses the owner for dialogs. It returns ParentWindow when an owner overload set it;
        /// otherwise it starts at the core's window and climbs through visible modal forms to the
        /// one on top. It returns null when there is no core.
        /// </summary>
        public System.Windows.Forms.IWin32Window ParentForm
        {
            get
            {
                try
                {
                    // The caller-supplied owner wins over any lookup.
                    if (this.ParentWindow != null) return this.ParentWindow;

                    IWin32Window lParent;
                    if (Redline.Core != null)
                    {
                        lParent = Redline.Core.ParentWindow;

                        // Control.FromHandle returns null for a window that WinForms did not
                        // create, so the core's own window is then returned unchanged.
                        Control lControl = Control.FromHandle(Redline.Core.ParentWindow.Handle);
                        if (lControl != null)
                        {
                            Form lForm = lControl.FindForm();
                            // Each step moves to a visible modal form owned by the current one. If
                            // the main form owns modal dialog A and A owns modal dialog B, the
                            // loop visits the main form, then A, then B, and returns B once
                            // FindActiveForm finds nothing under B.
                            while (lForm != null && lForm.IsDisposed == false && lForm.IsHandleCreated == true && lForm.Visible == true)
                            {
                                lParent = lForm;
                                lForm = FindActiveForm(lForm);
                            }
                        }

                        return lParent;
                    }
                    else
                    {
                        return null;
                    }
                }
                catch (Exception)
                {
                    // Any failure during the walk falls back to the core's own window, or null
                    // without a core.
                    if (Redline.Core != null)
                    {
                        return Redline.Core.ParentWindow;
                    }
                    return null;
                }
            }
        }

        #endregion

        /// <summary>
        /// The second Initialize argument, CanDocUnactivatedClosed and the ParentForm lookup all
        /// depend on the defaults set here: checks on unactivated close are on and no owner window
        /// is set.
        /// </summary>
        private DMSManager()
        {
            mDMSFactories = new Dictionary<string, ADMSFactory>();
            mADMSItems = new List<ADMSConfig>();
            ParentWindow = null;

            mCancelledLogin = false;
            mValidateDoc = true;
        }

        /// <summary>
        /// Initialize finds factories by the registry key that each stored index names, so every
        /// factory has to be registered before Initialize or its stored configs are skipped.
        /// </summary>
        public void RegisterFactory(ADMSFactory pFactory)
        {
            mDMSFactories[pFactory.RegKey] = pFactory;
        }

        /// <summary>
        /// Returns a instance of the normal WinFiles config (only config that is not created on load)
        /// </summary>
        public Framework.DMS.WinFile.DMSWinFilesConfig DMSWinFileConfig
        {
            get { return mWinFilesItem; }
        }

        /// <summary>
        /// Returns the ADMSItem for the site the active file came from, if any.
        /// </summary>
        public ADMSConfig ActiveDMSConfig 
        {
            // The setter only swaps the reference; nothing is saved until SaveSettings, and any
            // value, including null, is accepted.
            get { return mActive; }
            set { mActive = value; }
        }

        public bool CancelledLogin
        {
            get
            {
                return mCancelledLogin;
            }
            set
            {
                mCancelledLogin = value;
            }
        }

        /// <summary>
        /// Set-only switch; false makes closing an unactivated project document leave its DMS copy
        /// alone.
        /// </summary>
        public bool CanDocUnactivatedClosed
        {
            set
            {
                mValidateDoc = value;
            }
        }

        /// <summary>
        /// Toolbar combo handler: the selected item becomes the active config and its full display
        /// name becomes the tooltip. Senders that are not a ToolStripComboBox are ignored.
        /// </summary>
        public void ActiveDMSChanged(object sender, EventArgs e)
        {
            ToolStripComboBox lCombo = sender as ToolStripComboBox;
            if (lCombo != null)
            {
                ActiveDMSConfig = lCombo.SelectedItem as ADMSConfig;
                if (mActive != null)
                {
                    lCombo.ToolTipText = mActive.DisplayNameFull;
                }

                if (Redline.Core != null)  //during autodetect, this won't have been called yet.
                { 
                    Redline.Core.RefreshDisplay(); //to make sure we filter to reflect the correct config.
                }
            }
        }

        /// <summary>
        /// Returns null when no factory is registered under pRegKey. The default index -1 and the
        /// false second argument differ from the call Initialize makes for stored configs.
        /// </summary>
        public ADMSConfig CreateNewDMSConfig(string pRegKey, int pIndex = -1)
        {
            ADMSFactory lFactory = null;
            if (mDMSFactories.TryGetValue(pRegKey, out lFactory))
            { 
                return lFactory.CreateDMSConfig(pIndex, false);
            }
            return null;
        }

        /// <summary>
        /// Returns null when no factory is registered under the key, so callers must check the
        /// result.
        /// </summary>
        public ADMSFactory GetDMSFactory(string pRegKey)
        {
            ADMSFactory lFactory = null;
            mDMSFactories.TryGetValue(pRegKey, out lFactory);
            return lFactory;
        }

        /// <summary>
        /// 16.0 (Amp 2162) Gets all DMS Factories, mostly used for Advanced Settings so that users can set priorities.
        /// </summary>
        public List<ADMSFactory> DMSFactories
        {
            // Builds a new list on each call, ordered by the factories' own comparison, so callers
            // may change it freely. GetDisplayFilePath and GetFileName try factories in this
            // order.
            get 
            {
                List<ADMSFactory> lDMSFactories = new List<ADMSFactory>(mDMSFactories.Values);
                lDMSFactories.Sort();
                return lDMSFactories;
            }
        }

        /// <summary>
        /// Picks the factory with the lowest positive Priority; zero and negative priorities mean
        /// no preference. With priorities 0, 3 and 1.5 the factory at 1.5 is returned. Returns null
        /// when none is positive, and on a tie the first one enumerated wins.
        /// </summary>
        public ADMSFactory PreferedDMSFactory
        {
            get
            {
                ADMSFactory lFactory = null;

                float lPriority = float.MaxValue;
                foreach (ADMSFactory lTempFactory in mDMSFactories.Values)
                {
                    if (lTempFactory.Priority > 0)
                    {
                        if (lTempFactory.Priority < lPriority)
                        {
                            lPriority = lTempFactory.Priority;
                            lFactory = lTempFactory;
                        }
                    }
                }
                return lFactory;
            }
        }
        /// <summary>
        /// 16.5 (Amp 5188) Initializes the current DMS systems
        /// </summary>
        public void Initialize()
        {
            // Clearing first lets a second call rebuild the list from preferences instead of
            // adding to it.
            mADMSItems.Clear();

            //always add one regular Win Files.
            mWinFilesItem = CreateNewDMSConfig("WinFiles") as Framework.DMS.WinFile.DMSWinFilesConfig;

            // Stored configs occupy indexes 0 to DMSItemCount - 1. The key name stored for each
            // index chooses the factory, and an index whose factory is not registered is skipped,
            // so the list can end up shorter than the stored count.
            int lCount = APreferences.Keg.DMSItemCount;
            for (int i = 0; i < lCount; i++)
            {
                ADMSConfig lItem = null;
                ADMSFactory lFactory = null;

                string lRegKey = ADMSConfig.GetDMSConfigNameForID(i);

                if (mDMSFactories.TryGetValue(lRegKey, out lFactory))
                {
                    lItem = lFactory.CreateDMSConfig(i, true);
                }

                // A config whose DMS fails to initialize is still kept; the error is only shown
                // through the core, and only when a core exists.
                if (lItem != null)
                {
                    try
                    {
                        if (lItem.DMS != null)
                        {
                            lItem.DMS.Initialize(lItem);
                        }
                    }
                    catch (Exception lEx)
                    {
                        if (Redline.Core != null)
                        {
                            Redline.Core.DoErrorMessage(lEx.Message);
                        }
                    }

                    mADMSItems.Add(lItem);
                }
            }

            // The stored active index is used only when it lies inside the list; otherwise the
            // first config is used. With 3 configs and a stored index of 5 the first config
            // becomes active. With no configs mActive keeps its old value.
            if (mADMSItems.Count > APreferences.Keg.DMSItemActiveIndex && APreferences.Keg.DMSItemActiveIndex > -1)
            {
                mActive = mADMSItems[APreferences.Keg.DMSItemActiveIndex];
            }
            else if (mADMSItems.Count > 0)
            {
                mActive = mADMSItems[0];
            }

            if (Redline.Core != null)
            {
                // Both context events go to the same handler, so after a switch or a close the
                // active config follows whatever document is then active.
                Redline.Core.Documents.OnDocClosed += CoreDocuments_OnDocClosed;
                Redline.Core.Documents.OnDocUnactivatedClosed += CoreDocuments_OnDocUnactivatedClosed;
                Redline.Core.OnDocumentContextSwitch += new Framework.View.HandlerDocumentContext(Core_OnDocumentContextSwitch);
                Redline.Core.OnDocumentContextClosed += new Framework.View.HandlerDocumentContext(Core_OnDocumentContextSwitch);
            }

        }

        /// <summary>
        /// Ignores the context it is given and reads the core's active document instead. Only a
        /// document with a DMS copy changes the active config, and the cast assumes that copy is an
        /// ADMSDocument.
        /// </summary>
        void Core_OnDocumentContextSwitch(Mirilix.Framework.View.DocumentContext pDocumentContext)
        {
            DradeZa.Document lDoc = Redline.Core.ActiveDocument;
            if (lDoc != null && lDoc.DMSDocument != null)
            {
                ActiveDMSConfig = (lDoc.DMSDocument as ADMSDocument).DMS.DMSConfig;
                Redline.Core.RefreshDisplay();
            }
        }

        public void SaveSettings()
        {
            // Writes 0 when there is no active config, so the next Initialize falls back to the
            // first stored config.
            APreferences.Keg.DMSItemActiveIndex = mActive != null ? mActive.Index : 0;
        }

        /// <summary>
        /// Clears timed-out local files for each config without prompting. The whole loop sits in
        /// one try, so a failure stops the configs after it but never stops the application from
        /// closing.
        /// </summary>
        public void Close()
        {
            try
            {
                foreach (ADMSConfig lADMSItem in ADMSConfigs)
                {
                    //15.0 (Amp 1279) Changed to avoid potential deadlocks
                    lADMSItem.DeleteTimedOutFilesWithoutUserPrompt();
                }
            }
            catch
            {
                //just in case something breaks (i.e. dependency locked, ensure that we don't keep the application from closing.
            }
        }

        /// <summary>
        /// Each factory that recognises the path shows an edit dialog prefilled with it, and a
        /// config confirmed with OK is added. pPath is passed by ref, so a factory may rewrite it
        /// for the factories after it. When several factories accept, the last confirmed config is
        /// returned; with none the result is null.
        /// </summary>
        public ADMSConfig AutodetectSite(string pPath = null)
        {
            ADMSConfig lItem = null;
            foreach (ADMSFactory lFactory in mDMSFactories.Values)
            {
                if (lFactory.AutodetectSite(ref pPath) == true)
                {
                    // The count of configs whose factory allows more than one instance becomes the
                    // slot passed to the dialog for the new config.
                    int lCount = ADMSConfigs.Where(lADMS => lADMS.DMSFactory.CanCreateMoreThanOne).Count();

                    using (DialogEditDMS lDialog = new DialogEditDMS())
                    {
                        lDialog.Add(lCount, lFactory, pPath);
                        if (lDialog.ShowDialog(ParentForm) == DialogResult.OK)
                        {
                            Add(lDialog.DMSItem);
                            lItem = lDialog.DMSItem;
                        }
                    }
                }
            }
            return lItem;
        }

        /// <summary>
        /// Only configs whose factory allows more than one instance are counted into DMSItemCount,
        /// the same count Initialize reads back.
        /// </summary>
        public void Add(ADMSConfig pADMSItem)
        {
            ADMSConfigs.Add(pADMSItem);
            APreferences.Keg.DMSItemCount = (ADMSConfigs.Where(lADMS => (lADMS.DMSFactory.CanCreateMoreThanOne == true))).Count();
        }

        /// <summary>
        /// The config logs out before it is removed. The remaining multi-instance configs are then
        /// counted and the first that many entries are renumbered from 0. Deleting the second of
        /// three leaves two entries renumbered 0 and 1, so stored indexes stay contiguous.
        /// </summary>
        public void Delete(ADMSConfig pADMSItem)
        {
            pADMSItem.Logout();
            ADMSConfigs.Remove(pADMSItem);

            int lCount = ADMSConfigs.Where(lADMS => lADMS.DMSFactory.CanCreateMoreThanOne == true).Count();

            APreferences.Keg.DMSItemCount = lCount;

            for (int i = 0; i < lCount; i++)
            {
                ADMSConfigs[i].Renumber(i);
            }
        }

        /// <summary>
        /// 15.5 (Amp 5009) Used when Settings is reset to force a logout
        /// </summary>
        public void ResetADMSItems()
        {
            foreach (ADMSConfig lItem in ADMSConfigs)
            {
                lItem.Refresh();
                lItem.Remove();
            }
        }

        /// <summary>
        /// Returns the live list, not a copy.
        /// </summary>
        public List<ADMSConfig> ADMSConfigs
        {
            get
            {
                return mADMSItems;
            }

        }

        /// <summary>
        /// This and the other filtered properties below build a new list on each call, so inserting
        /// into or sorting the result leaves mADMSItems untouched. Here only configs whose factory
        /// allows session add are kept.
        /// </summary>
        public List<ADMSConfig> ADMSConfigsNoProjects
        {
            get
            {
                List<ADMSConfig> lADMSNoProj = ADMSConfigs.Where(lADMSItem => lADMSItem.DMSFactory.AllowSessionAdd == true).ToList();
                return lADMSNoProj;                
            }
        }

        /// <summary>
        /// Drops toolbar-integration-only configs and configs whose factory does not allow session
        /// add.
        /// </summary>
        public List<ADMSConfig> ADMSConfigsFilteredNoProjects
        {
            get
            {
                List<ADMSConfig> lADMSNoProj = ADMSConfigs.Where(lADMSItem => lADMSItem.ToolbarIntegrationOnly == false && 
                                                                              lADMSItem.DMSFactory.AllowSessionAdd == true).ToList();
                return lADMSNoProj;
            }
        }

        /// <summary>
        /// Drops only the toolbar-integration-only configs; the dialog methods use this list to
        /// decide how many choices the user has.
        /// </summary>
        public List<ADMSConfig> ADMSConfigsFiltered
        {
            get
            {
                List<ADMSConfig> lADMS = ADMSConfigs.Where(lADMSItem => lADMSItem.ToolbarIntegrationOnly == false).ToList();
                return lADMS;
            }
        }

        /// <summary>
        /// Also drops configs whose DMS is working offline; SelectFolderDialog uses it when offline
        /// folders are not allowed.
        /// </summary>
        public List<ADMSConfig> ADMSConfigsFilteredNoWorkingOffline
        {
            get
            {
                List<ADMSConfig> lADMS = ADMSConfigs.Where(lADMSItem => lADMSItem.ToolbarIntegrationOnly == false &&
                                                                        lADMSItem.DMS.WorkingOffline == false).ToList();
                return lADMS;
            }
        }

        public List<ADMSConfig> ADMSConfigsSorted
        {
            get
            {
                // Sorted copy, ordered by the configs' own comparison.
                List<ADMSConfig> lDMSConfigSorted = new List<ADMSConfig>(mADMSItems);
                lDMSConfigSorted.Sort();
                return lDMSConfigSorted;
            }
        }

        public List<ADMSConfig> ADMSConfigsSortedReversed
        {
            get 
            {
                // Reversed sorted copy; GetSiteMatchWithCancel tries configs in this order and
                // stops at the first full match.
                List<ADMSConfig> lDMSConfigSorted = new List<ADMSConfig>(mADMSItems);
                lDMSConfigSorted.Sort();
                lDMSConfigSorted.Reverse();
                return lDMSConfigSorted;
            }
        }

        /// <summary>
        /// Tells the DMS copy of any closed document that it is closed.
        /// </summary>
        void CoreDocuments_OnDocClosed(Document pDoc, bool pClosedBeforeLoaded)
        {
            if (pDoc != null && pDoc.DMSDocument != null)
            {
                pDoc.DMSDocument.Closed();
            }
        }

        /// <summary>
        /// Only project documents recognised by StudioPathString are handled, and only while
        /// mValidateDoc is true.
        /// </summary>
        void CoreDocuments_OnDocUnactivatedClosed(Document pDoc, bool pClosedBeforeLoaded)
        {
            if (pDoc != null && pDoc.DMSDocument != null && mValidateDoc)
            {
                // Studio Session project file checking
                if (DMSManager.IsStudioProject(pDoc.FileName))
                {
                    ADMSConfig item = (pDoc.DMSDocument as ADMSDocument).DMS.DMSConfig;
                    // The flag value is set only for the Closed call; the finally block puts back
                    // Int32.MaxValue even if Closed throws.
                    item.DMS.Flags = NO_PROMPT_ON_CLOSE;
                    try
                    {
                        pDoc.DMSDocument.Closed();
                    }
                    finally
                    {
                        item.DMS.Flags = Int32.MaxValue;
                    }
                }
            }
        }

        #region "File Selection"

        /// <summary>
        /// 16.5 (Amp 3527) Through an overload pass an owner parent window to the DMSManager so that its events may be owned
        /// by the passed in parent - i.e Hiding the main window so that it's modality isn't in question
        /// </summary>
        public DialogResult OpenFilesDialog(IWin32Window pOwner, string pInitialDirectory, bool pReadOnly, bool pMultiSelect, bool pUseActive, bool pFilterProjects, DMSFileFilterType pDMSFileFilter, out List<ADMSDocument> pDMSDocumentList, string pCustomExtension = "") 
        {
            // The finally block clears ParentWindow even if the dialog throws, so later dialogs go
            // back to the normal owner lookup.
            try
            {
                ParentWindow = pOwner;
                return OpenFilesDialog(pInitialDirectory, pReadOnly, pMultiSelect, pUseActive, pFilterProjects, pDMSFileFilter, out pDMSDocumentList, pCustomExtension);
            }
            finally
            {
                ParentWindow = null;
            }
        }

        /// <summary>
        /// Returns OK or Cancel from whichever dialog ran, or Retry to tell the caller to show its
        /// plain file browser. The order is: the active site when pUseActive, then a site matched
        /// from pInitialDirectory, then a choice based on how many filtered configs exist.
        /// </summary>
        public DialogResult OpenFilesDialog(string pInitialDirectory, bool pReadOnly, bool pMultiSelect, bool pUseActive, bool pFilterProjects, DMSFileFilterType pDMSFileFilter, out List<ADMSDocument> pDMSDocumentList, string pCustomExtension = "")
        {
            pDMSDocumentList = null;

            ADMSConfig lNewActive = mActive;

            // A custom filter without an extension would match nothing, so it becomes the
            // all-files filter.
            if (pDMSFileFilter == DMSFileFilterType.Custom && String.IsNullOrEmpty(pCustomExtension) == true)
            {
                pDMSFileFilter = DMSFileFilterType.All;
            }

            DialogResult lResult;
            if (pUseActive == true && mActive != null)
            {
                // A site that does not check out on open always opens read-only, whatever the
                // caller asked for.
                if (mActive != null && mActive.CheckoutOnOpen == false)
                {
                    pReadOnly = true;
                }

                // The site's dialog can move to another site; that config comes back in lNewActive
                // and becomes active only on OK.
                lResult = mActive.DMS.OpenFilesDlg(pInitialDirectory, pReadOnly, pMultiSelect, pDMSFileFilter, out pDMSDocumentList, out lNewActive, pCustomExtension);
                if (lResult == DialogResult.OK)
                {
                    ActiveDMSConfig = lNewActive;
                }

                return lResult;
            }

            if (String.IsNullOrEmpty(pInitialDirectory) == false)
            {
                //so we use the old dialog box for SP.
                lNewActive = null;
                bool lDoNotUse;

                //if we match a site, we should use the old style dialog so that it's consistent
                if (this.GetSiteMatch(pInitialDirectory, out lNewActive, out lDoNotUse) == true)
                {
                    ActiveDMSConfig = lNewActive;

                    if (mActive != null && mActive.CheckoutOnOpen == false)
                    {
                        pReadOnly = true;
                    }

                    lResult = mActive.DMS.OpenFilesDlg(pInitialDirectory, pReadOnly, pMultiSelect, pDMSFileFilter, out pDMSDocumentList, out lNewActive, pCustomExtension);
                    if (lResult == DialogResult.OK)
                    {
                        ActiveDMSConfig = lNewActive;
                    }

                    return lResult;
                }
                // didn't match any site, and is a sharepoint path, so don't show any more dialogs.
                else if (IsSharePoint(pInitialDirectory) == true)
                {
                    return DialogResult.Cancel;
                }
            }

            //16.5 (Amp 5188) If Studio toolbar integration is on and the current path doesn't match any site, return Retry so that the browser opens normally. 
            if (APreferences.Keg.DMSToolbarIntegrationOnly == false || APreferences.Keg.StudioToolbarIntegrationOnly == false) // click from file -> open, or click open from main toolbar
            {
                // One extra dialog is counted for the site-selection list when that preference is
                // on. One config plus the preference gives 2, which goes to the default branch and
                // the selection list.
                int lNumDialogs = ADMSConfigsFiltered.Count;
                if (APreferences.Keg.DMSShowSelectionDialog == true)
                {
                    lNumDialogs += 1;
                }

                switch (lNumDialogs)
                {
                    case 0:
                        return DialogResult.Retry;
                    case 1: //16.5 (Amp 5188) This seems redundanat, but there may be an initial directory within the regular browser, so I'm passing the filter helpers down.
                        // With pFilterProjects the single config may be filtered out, leaving an
                        // empty list and Retry.
                        List<ADMSConfig> lListNoProject = pFilterProjects ? ADMSConfigsFilteredNoProjects : ADMSConfigsFiltered;
                        if (lListNoProject.Count > 0)
                        {
                            if (lListNoProject[0] != null && lListNoProject[0].CheckoutOnOpen == false)
                            {
                                pReadOnly = true;
                            }

                            lNewActive = lListNoProject[0];
                            lResult = lListNoProject[0].DMS.OpenFilesDlg(pInitialDirectory, pReadOnly, pMultiSelect, pDMSFileFilter, out pDMSDocumentList, out lNewActive, pCustomExtension);
                            if (lResult == DialogResult.OK)
                            {
                                ActiveDMSConfig = lNewActive;
                            }

                            return lResult;
                        }
                        return DialogResult.Retry;
                    default:
                        {
                            // When the selection preference is on, the shared-dialog test is
                            // skipped and the list is always shown.
                            bool lShowDialog = (APreferences.Keg.DMSShowSelectionDialog == true);
                            bool lSupportsSingleDialog = false;

                            if (lShowDialog == false)//just one possible dmsconfig, so just use it, unless we need the list-selection dialog.
                            {
                                // A single shared dialog is used only when every filtered config
                                // comes from the same factory as the active one and that factory
                                // supports it; with no active config the list-selection dialog is used.
                                if (ActiveDMSConfig != null && ActiveDMSConfig.DMSFactory.SupportSingleDialogForMultipleConfigs == true)
                                {
                                    lSupportsSingleDialog = true;
                                    foreach (ADMSConfig lDMSItem in ADMSConfigsFiltered)
                                    {
                                        lSupportsSingleDialog &= (lDMSItem.DMSFactory.SupportSingleDialogForMultipleConfigs == true && ((ActiveDMSConfig.DMSFactory.RegKey == lDMSItem.DMSFactory.RegKey)));
                                    }
                                }
                            }

                            // The shared dialog belongs to the active config, and it may come back
                            // with another config of the same factory.
                            if (lSupportsSingleDialog == true)
                            {
                                lNewActive = ActiveDMSConfig;

                                if (mActive != null && mActive.CheckoutOnOpen == false)
                                {
                                    pReadOnly = true;
                                }

                                lResult = ActiveDMSConfig.DMS.OpenFilesDlg(pInitialDirectory, pReadOnly, pMultiSelect, pDMSFileFilter, out pDMSDocumentList, out lNewActive, pCustomExtension);
                                if (lResult == DialogResult.OK)
                                {
                                    ActiveDMSConfig = lNewActive;
                                }

                                return lResult;
                            }

                            lNewActive = null;
                            // A Cancel or any other non-OK answer from the selection list goes
                            // back to the caller unchanged.
                            lResult = DialogSelectDMS.OpenFileSelect(ParentForm, true, pFilterProjects, out lNewActive);
                            if (lResult == DialogResult.OK)
                            {
                                ActiveDMSConfig = lNewActive;

                                if (mActive != null && mActive.CheckoutOnOpen == false)
                                {
                                    pReadOnly = true;
                                }

                                lResult = mActive.DMS.OpenFilesDlg(pInitialDirectory, pReadOnly, pMultiSelect, pDMSFileFilter, out pDMSDocumentList, out lNewActive, pCustomExtension);
                                if (lResult == DialogResult.OK)
                                {
                                    ActiveDMSConfig = lNewActive;
                                }

                                return lResult;
                            }
                            return lResult;
                        }
                }
            }
            return DialogResult.Retry;
        }

        #endregion

        #region "Folder Selection"

        /// <summary>
        /// ParentWindow holds pOwner only while the inner call runs.
        /// </summary>
        public DialogResult SelectFolderDialog(IWin32Window pOwner, ADMSFolder pInitialDMSFolder, bool pAllowWorkingOffline, string pTitle, out ADMSFolder pDMSFolder)
        {
            try
            {
                ParentWindow = pOwner;
                return SelectFolderDialog(pInitialDMSFolder, pAllowWorkingOffline, pTitle, out pDMSFolder);
            }
            finally
            {
                ParentWindow = null;
            }
        }

        /// <summary>
        /// Returns OK or Cancel from a site's folder dialog, Cancel when the initial folder matches
        /// no site, or Retry when no site applies or an exception was reported. A Cancel from a
        /// site dialog that started at the initial folder may reopen the choice at the selection
        /// level.
        /// </summary>
        public DialogResult SelectFolderDialog(ADMSFolder pInitialDMSFolder, bool pAllowWorkingOffline, string pTitle, out ADMSFolder pDMSFolder)
        {

            pDMSFolder = null;

            ADMSConfig lActive = null;
            ADMSConfig lNewActive = null;

            DialogResult lResult;
            bool lPartial;

            //16.5 (Amp 5119) If method is called with an invalid DMSFolder RE; network drive initial folder on closed VPN - start from the root, and try again
            //16.5 (Amp 5188) Also added check for initial folder in working offline missing on the sync path.
            bool lTriedFromRoot = false;

            // Any exception is reported and the method returns Retry.
            try
            {
                //try from base (all of one select method) if the system is working offline, and the current path is not in the sync root.
                if (pAllowWorkingOffline == false && pInitialDMSFolder != null && pInitialDMSFolder.DMS.WorkingOffline == true)
                {
                    pInitialDMSFolder = null;
                }

                // A folder that knows its DMS gives its config directly; a folder without one is
                // matched by its path, and no match ends the call with Cancel.
                if (pInitialDMSFolder != null)
                {
                    if (pInitialDMSFolder.DMS != null)
                    {
                        lActive = pInitialDMSFolder.DMS.DMSConfig;
                    }
                    else if (this.GetSiteMatch(pInitialDMSFolder.Path, out lActive, out lPartial) == false)  //can't find a site match, to return Cancel isn't wanted
                    {
                        return DialogResult.Cancel;
                    }
                }

                // Offline sites are offered only when the caller allows them.
                List<ADMSConfig> lTempADMS = pAllowWorkingOffline ? ADMSConfigsFiltered : ADMSConfigsFilteredNoWorkingOffline;
                bool lSupportsSingleDialog = false;

                if (lActive == null) //didn't match a known site, so we need a Select dialog to ask which one to use.
                {
                    // The selection list counts as an extra dialog unless its preference is off
                    // and an initial folder was given. With no initial folder, one config gives 2
                    // and goes to the default branch, which still uses that config's dialog when
                    // its factory matches the active one and supports a shared dialog.
                    int lNumDialogs = lTempADMS.Count + ((APreferences.Keg.DMSShowSelectionDialog == false && pInitialDMSFolder != null) ? 0 : 1);
                    switch (lNumDialogs)
                    {
                        case 0:
                            return DialogResult.Retry;
                        case 1:
                            if (lTempADMS.Count > 0)
                            {
                                lActive = lTempADMS[0];
                            }
                            else
                            {
                                return DialogResult.Retry;
                            }
                            break;
                        default:
                            {
                                // Same shared-dialog test as in OpenFilesDialog, with the
                                // preference checked inline: the test passes only when every
                                // candidate config comes from the active config's factory and that
                                // factory supports it.
                                if (APreferences.Keg.DMSShowSelectionDialog == false && ActiveDMSConfig != null && ActiveDMSConfig.DMSFactory.SupportSingleDialogForMultipleConfigs == true)
                                {
                                    lSupportsSingleDialog = true;
                                    foreach (ADMSConfig lDMSItem in lTempADMS)
                                    {
                                        lSupportsSingleDialog &= (lDMSItem.DMSFactory.SupportSingleDialogForMultipleConfigs == true && ((ActiveDMSConfig.DMSFactory.RegKey == lDMSItem.DMSFactory.RegKey)));
                                    }
                                }

                                if (lSupportsSingleDialog == true)
                                {
                                    lActive = ActiveDMSConfig;
                                }
                                else
                                {
                                    // Marks that the user has already chosen from the list, so a
                                    // later Cancel is not turned into another round.
                                    lTriedFromRoot = true; //From a session location, need a "select location" list to figure out which session to browse.
                                    lResult = DialogSelectDMS.FolderSelect(ParentForm, pAllowWorkingOffline, out lActive);
                                    if (lResult == DialogResult.OK)
                                    {
                                        ActiveDMSConfig = lActive;
                                    }
                                    else
                                    {
                                        return lResult;
                                    }
                                }
                            }
                            break;
                    }
                }

                if (lActive != null) //should be the matched site
                {
                    // Made active before the dialog so the site's dialog works against the same
                    // config the manager reports.
                    ActiveDMSConfig = lActive; //so it's shared with the manager.
                    lResult = lActive.DMS.SelectFolderDlg(pInitialDMSFolder, pTitle, out pDMSFolder, out lNewActive);
                    if (lResult == DialogResult.OK)
                    {
                        ActiveDMSConfig = lNewActive;
                    }

                    //if from multiple select dialog, bring it back up.
                    if (lResult == DialogResult.Cancel && lSupportsSingleDialog == false && pInitialDMSFolder != null && lTriedFromRoot == false)
                    {
                        if (lTempADMS.Count == 1)
                        {
                            return DialogResult.Retry;
                        }

                        return SelectFolderDialog(null, pAllowWorkingOffline, pTitle, out pDMSFolder);

                    }
                    return lResult;
                }
            }
            catch (Exception lEx)
            {
                PDFUtil.Report.Err(lEx);
            }

            return DialogResult.Retry;
        }
        #endregion

        #region "Save As"

        /// <summary>
        /// ParentWindow holds pOwner only while the inner call runs.
        /// </summary>
        public DialogResult SaveAsDialog(IWin32Window pOwner, Document pDocument, string pFileName, bool pPromptOverwrite, bool pUseDocumentNameForOverwrite, bool pUseActive, DMSFileFilterType pDMSFilter, out ADMSDocument pDMSDocument)
        {
            try
            {
                ParentWindow = pOwner;
                return SaveAsDialog(pDocument, pFileName, pPromptOverwrite, pUseDocumentNameForOverwrite, pUseActive, pDMSFilter, out pDMSDocument);
            }
            finally
            {
                ParentWindow = null;
            }
        }

        /// <summary>
        /// Tries these in order: a document whose DefaultSavePath is an SP: path, the active site
        /// when pUseActive, then a choice based on how many filtered configs exist. Returns the
        /// dialog result, or Retry for the caller's plain Save As.
        /// </summary>
        public DialogResult SaveAsDialog(Document pDocument, string pFileName, bool pPromptOverwrite, bool pUseDocumentNameForOverwrite, bool pUseActive, DMSFileFilterType pDMSFileFilter, out ADMSDocument pDMSDocument)
        {
            pDMSDocument = null;

            DialogResult lResult;

            // A custom filter needs an extension: no name or no extension gives All, ".pdf" in any
            // case gives PDF, and any other extension stays Custom.
            if (pDMSFileFilter == DMSFileFilterType.Custom)
            {
                if (String.IsNullOrEmpty(pFileName) == true || String.IsNullOrEmpty(System.IO.Path.GetExtension(pFileName)) == true)
                {
                    pDMSFileFilter = DMSFileFilterType.All;
                }
                else if(System.IO.Path.GetExtension(pFileName).ToLower() == ".pdf")
                {
                    pDMSFileFilter = DMSFileFilterType.PDF;
                }
            }

            //16.5 (Amp 3527) Save as locally to the sharepoint path instead.
            if (pDocument != null && String.IsNullOrEmpty(pDocument.DefaultSavePath) == false && IsSharePoint(pDocument.DefaultSavePath) == true)
            {
                // Drops the three-character "SP:" prefix to get the site URL and folder.
                string lUsePath = pDocument.DefaultSavePath.Substring(3);

                string lUsePathLower = lUsePath.ToLower();

                ADMSConfig lMatchItem = null;
                foreach (ADMSConfig lADMSItem in mADMSItems)
                {
                    if (lUsePathLower.StartsWith(lADMSItem.Site.ToLower()))
                    {
                        if (lMatchItem == null || lMatchItem.Site.Length < lADMSItem.Site.Length)
                        {
                            lMatchItem = lADMSItem;
                        }
                    }
                }

                if (lMatchItem != null)
                {
                    try
                    {
                        //check the URL is still valid.
                        DMSSharePointFolder folder = new DMSSharePointFolder(lMatchItem.DMS, pDocument.DefaultSavePath);
                        folder.GetDMSFolders();
                    }
                    catch
                    {
                        //its broken, attempt to re-add it.
                        bool lCancelled, lConnectFail;
                        DMSSharePoint.AddNewDMSSharePoint(pDocument.DefaultSavePath, true, false, out lMatchItem, out lCancelled, out lConnectFail);
                    }

                }
                //16.5 (Amp 5188) Added in match site check for cases where a SP folder might not be browsable, or something dumb, allows us to use local values for the site name and library
                if (lMatchItem == null)
                {
                    bool lDoNotUse;
                    this.GetSiteMatch(pDocument.DefaultSavePath, out lMatchItem, out lDoNotUse, true, true);
                }

                //if no config, just use standard Save As dialog
                if (lMatchItem == null)
                {
                    Redline.Core.DoErrorMessage(Properties.Resources.ErrStrSharePointMustSaveLocally);
                    return DialogResult.Retry;
                }

                string lUsePathTruncated = String.Format("{0}/{1}",lUsePath.Substring(lMatchItem.Site.Length),pFileName);

                //setup sharepoint dms.
                ActiveDMSConfig = lMatchItem;

                // Overwrite prompts and pUseActive are all off for this save.
                lResult = ActiveDMSConfig.DMS.SaveAsDlg(pDocument, lUsePathTruncated, false, false, false, pDMSFileFilter, out pDMSDocument, out lMatchItem);

                if (lResult == DialogResult.OK)
                {
                    ActiveDMSConfig = lMatchItem; //make it official.
                    pDocument.DefaultSavePath = null; //clear it, otherwise might get cached and used later.
                }

                return lResult;
            }

            if (pUseActive == true && mActive != null)
            {
                // The starting value is replaced by the out argument; only an OK result makes that
                // config active.
                ADMSConfig lNewActive = ActiveDMSConfig;
                lResult = mActive.DMS.SaveAsDlg(pDocument, pFileName, pPromptOverwrite, pUseDocumentNameForOverwrite, pUseActive, pDMSFileFilter, out pDMSDocument, out lNewActive);
                if (lResult == DialogResult.OK)
                {
                    ActiveDMSConfig = lNewActive;
                }

                return lResult;
            }

            //16.5 (Amp 3131) Let users integrate the DMS within the main toolbar
            //fyi - if dms manager is directly tasked to save the document, skip the pane selection - i.e when performing autodetect sites
            //16.5 (Amp 5188) If Studio toolbar integration is on and the current path doesn't match any site, skip the selection dialog so that the browser dialog opens normally.
            if ((pDocument != null && pDocument.DMSDocument != null) || (APreferences.Keg.DMSToolbarIntegrationOnly == false || APreferences.Keg.StudioToolbarIntegrationOnly == false))
            {
                List<ADMSConfig> lTempADMS = ADMSConfigsFiltered;

                //Make sure document DMSconfig is at least there as an option, in case the user made the site before openning the file.
                if ((pDocument != null && pDocument.DMSDocument != null) && !lTempADMS.Contains((pDocument.DMSDocument as ADMSDocument).DMS.DMSConfig))
                {
                    lTempADMS.Insert(0, (pDocument.DMSDocument as ADMSDocument).DMS.DMSConfig);
                    lTempADMS.Sort();
                }

                int lCount = lTempADMS.Count;
                // The selection list adds one choice only for documents without a DMS copy, and
                // only when one toolbar-integration-only preference is off. A null document never
                // adds it.
                if (APreferences.Keg.DMSShowSelectionDialog == true)
                {
                    //16.0 (Amp 4775) Do not count the session add to Studio Session documents
                    if (APreferences.Keg.DMSToolbarIntegrationOnly == false || APreferences.Keg.StudioToolbarIntegrationOnly == false)
                    {
                        if (pDocument != null && pDocument.DMSDocument == null)// do not allow users to save within session types
                        {
                            lCount++;
                        }
                    }
                }

                switch (lCount)
                {
                    case 0:
                        return DialogResult.Retry;
                    case 1:
                        if (lTempADMS.Count > 0)
                        {
                            // lLocalADMS starts as the only config and is replaced by whatever
                            // config the dialog ends on.
                            ADMSConfig lLocalADMS = lTempADMS[0];
                            lResult = lTempADMS[0].DMS.SaveAsDlg(pDocument, pFileName, pPromptOverwrite, pUseDocumentNameForOverwrite, false, pDMSFileFilter, out pDMSDocument, out lLocalADMS);
                            if (lResult == DialogResult.OK)
                            {
                                ActiveDMSConfig = lLocalADMS;
                            }
                            return lResult;
                        }
                        return DialogResult.Retry;
                    default:
                        {
                            bool lShowDialog = (APreferences.Keg.DMSShowSelectionDialog == true);
                            bool lSupportsSingleDialog = false;
                            if (lShowDialog == false)//just one possible dmsconfig, so just use it, unless we need the list-selection dialog.
                            {
                                if (ActiveDMSConfig != null && ActiveDMSConfig.DMSFactory.SupportSingleDialogForMultipleConfigs == true)
                                {
                                    lSupportsSingleDialog = true;
                                    foreach (ADMSConfig lDMSItem in lTempADMS)
                                    {
                                        lSupportsSingleDialog &= (lDMSItem.DMSFactory.SupportSingleDialogForMultipleConfigs == true && ((ActiveDMSConfig.DMSFactory.RegKey == lDMSItem.DMSFactory.RegKey)));
                                    }
                                }
                            }

                            if (lSupportsSingleDialog == true)
                            {
                                ADMSConfig lLocalADMS = ActiveDMSConfig;
                                lResult = ActiveDMSConfig.DMS.SaveAsDlg(pDocument, pFileName, pPromptOverwrite, pUseDocumentNameForOverwrite, false, pDMSFileFilter, out pDMSDocument, out lLocalADMS);
                                if (lResult == DialogResult.OK)
                                {
                                    ActiveDMSConfig = lLocalADMS;
                                }
                                return lResult;
                            }


                            //query when there is more than one option.
                            ADMSConfig lNewActive = null;
                            // A document with a DMS copy first gets its own site's dialog. Retry
                            // and OK end the method there; any other answer, such as Cancel, falls
                            // through to the selection list.
                            if (pDocument != null && pDocument.DMSDocument != null)
                            {
                                lNewActive = (pDocument.DMSDocument as ADMSDocument).DMS.DMSConfig;
                                ActiveDMSConfig = lNewActive;
                                lResult = mActive.DMS.SaveAsDlg(pDocument, pFileName, pPromptOverwrite, pUseDocumentNameForOverwrite, false, pDMSFileFilter, out pDMSDocument, out lNewActive);
                                switch (lResult)
                                {
                                    case DialogResult.Retry:
                                        return lResult;
                                    case DialogResult.OK:
                                        ActiveDMSConfig = lNewActive;
                                        return lResult;
                                }
                            }

                            lResult = DialogSelectDMS.SaveAsSelect(ParentForm, true, out lNewActive);
                            if (lResult == DialogResult.OK)
                            {
                                ActiveDMSConfig = lNewActive;
                                lResult = mActive.DMS.SaveAsDlg(pDocument, pFileName, pPromptOverwrite, pUseDocumentNameForOverwrite, false, pDMSFileFilter, out pDMSDocument, out lNewActive);
                                if (lResult == DialogResult.OK)
                                {
                                    ActiveDMSConfig = lNewActive;
                                }

                                return lResult;
                            }
                            return lResult;
                        }
                }
            }

            return DialogResult.Retry;
        }
        #endregion

        #region "Open External"

        /// <summary>
        /// Opens a path that DMSSharePoint.WebDavPathIsSharePoint recognises. It returns true when
        /// a document is already open or has just been opened, and false for any other path, for a
        /// failed open, or after reporting an exception. pRes stays at (DocumentOpenResultEnu)(-1)
        /// unless OpenFile runs.
        /// </summary>
        public bool OpenIfSharePoint(string pFilePath, bool pIsHyperlink, out Document pDoc, out DocumentOpenResultEnu pRes, out bool pUserCancelled, bool pAllowAddNew)
        {
            pDoc = null;
            pRes = (DocumentOpenResultEnu)(-1);
            pUserCancelled = false;

            try
            {
                ADMSConfig lMatchConfig;
                string lWebDavPath;

                // Resolves the WebDAV path and its site config; with pAllowAddNew the user may be
                // asked to add the site, and a refusal comes back in pUserCancelled.
                if (DMSSharePoint.WebDavPathIsSharePoint(pFilePath, pIsHyperlink, false, out lWebDavPath, out lMatchConfig, out pUserCancelled, pAllowAddNew) == true)
                {
                    //15.0 (Amp 3864) Try to see if it's already open
                    pDoc = Redline.Core.Documents.GetActiveAndInactiveDocument(lWebDavPath);
                    if (pDoc != null)
                    {
                        InternalActivateDocument(pDoc);
                        return true;
                    }

                    //14.0 Check to see if we're opening for check-out.
                    bool lCheckout = lMatchConfig.ShouldCheckoutOnOpen(pIsHyperlink);

                    pDoc = lMatchConfig.DMS.OpenFile(lWebDavPath, lCheckout, out pRes, null);
                    if (pDoc != null)
                    {
                        //To ensure the correct site and the dms's background update thread are used for check in/out (Amp1127)
                        ActiveDMSConfig = lMatchConfig;
                        
                        //15.0 (Amp 3864) Make the document active if they're replacing an inactive document.
                        if (pDoc != null && pDoc.Documents.IsInactive(pDoc) == true)
                        {
                            pDoc.Documents.ActivateNewDocument(pDoc);
                        }

                        return true;
                    }
                }
                return false;

            }
            catch (Exception lEx)
            {
                PDFUtil.Report.Err(lEx);
                return false;
            }
        }

        /// <summary>
        /// Like OpenIfSharePoint but returns the DMS document and does not look for an already-open
        /// copy first.
        /// </summary>
        public bool OpenDMSIfSharePoint(string pFilePath, bool pIsHyperlink, out ADMSDocument pDMSDocument, out bool pUserCancelled, bool pAllowAddNew)
        {
            pDMSDocument = null;
            pUserCancelled = false;

            try
            {
                ADMSConfig lMatchConfig;
                string lWebDavPath;

                if (DMSSharePoint.WebDavPathIsSharePoint(pFilePath, pIsHyperlink, false, out lWebDavPath, out lMatchConfig, out pUserCancelled, pAllowAddNew) == true)
                {
                    //14.0 Check to see if we're opening for check-out.
                    bool lCheckout = lMatchConfig.ShouldCheckoutOnOpen(pIsHyperlink);

                    pDMSDocument = lMatchConfig.DMS.OpenFileDMSDocument(lWebDavPath, lCheckout);
                    if (pDMSDocument != null)
                    {
                        ActiveDMSConfig = lMatchConfig;

                        if (pDMSDocument.Document != null && pDMSDocument.Document.Documents.IsInactive(pDMSDocument.Document) == true)
                        {
                            pDMSDocument.Document.Documents.ActivateNewDocument(pDMSDocument.Document);
                        }

                        return true;
                    }
                }
                return false;
            }
            catch (Exception lEx)
            {
                PDFUtil.Report.Err(lEx);
                return false;
            }
        }

        /// <summary>
        /// Saves to a recognised WebDAV path through the SharePoint Save As with the PDF filter,
        /// and makes the site active on OK. Returns false for other paths, on any non-OK result, or
        /// after reporting an exception; the cancel flag is not passed out.
        /// </summary>
        public bool SaveIfSharePoint(string pFilePath, Document pDoc, bool pPromptOverwrite, bool pUseDocumentNameForOverwrite, out ADMSDocument pSpDoc)
        {
            pSpDoc = null;
            try
            {
                ADMSConfig lMatchConfig;
                string lWebDavPath;
                bool lUserCancelled;
                if (DMSSharePoint.WebDavPathIsSharePoint(pFilePath, false, true, out lWebDavPath, out lMatchConfig, out lUserCancelled, true) == true)
                {
                    if (DMSSharePoint.SaveAsDlg((DMSSharePoint)lMatchConfig.DMS, pDoc, lWebDavPath, pPromptOverwrite, pUseDocumentNameForOverwrite, DMSFileFilterType.PDF, out pSpDoc, out lMatchConfig, true) == DialogResult.OK)
                    {
                        ActiveDMSConfig = lMatchConfig;
                        return true;
                    }
                }
                return false;
            }
            catch (Exception lEx)
            {
                PDFUtil.Report.Err(lEx);
                return false;
            }
        }

        /// <summary>
        /// Creates a new document from a DMS template: it downloads a local copy, opens it in a
        /// separate Documents collection, copies all pages into a new core document inside one
        /// transaction, and closes the separate collection. Other template paths and any failure
        /// leave no new document; failures are reported.
        /// </summary>
        public void New(string pTemplate, string pDefaultLocation)
        {
            try
            {
                //Get the active DMS for template
                ADMSConfig lADMS = null;
                bool lPartial;
                // Only DMS paths that match a site, or that the site matching can add, are
                // handled; anything else does nothing.
                if (this.IsADMS(pTemplate) == true &&
                    this.GetSiteMatch(pTemplate, out lADMS, out lPartial, true, true) == true)
                {
                    //15.5 (Amp 4034) download the file if it's from SharePoint to resolve issues where the file being copied was too large
                    string localTempLatePath = lADMS.DMS.DownloadTemplate(pTemplate.Substring(3));
                    
                    // An empty local path means the download produced nothing, so no document is
                    // created.
                    if (!String.IsNullOrEmpty(localTempLatePath))
                    {
                        bool lGoodBegun = false;
                        Document lNewDoc = null;
                        // A separate Documents collection keeps the template out of the core's
                        // document list, and the finally block below closes everything it opened.
                        Documents lDocs = new Documents();
                        DocumentOpenResultEnu lOpenDocResult = default(DocumentOpenResultEnu);

                        Document lTempDoc = lDocs.Open(localTempLatePath, out lOpenDocResult);

                        if (lOpenDocResult == DradeZa.Documents.DocumentOpenResultEnu.Success)
                        {
                            try
                            {
                                //15.0 (Amp 3828) The PDF should not have security at this point because of the
                                // previous open, but check the template doc just in case.
                                if (lTempDoc.HasSecurity == true)
                                {
                                    Redline.Core.DoErrorMessage(Properties.Resources.ErrStrCannotCreateNewDocumentFromSecuredPDFTemplate);
                                    return;
                                }

                                //Create document for template.
                                lNewDoc = Redline.Core.Documents.CreateNewDocument();

                                // Page copying runs inside one transaction, which is always ended
                                // even if Insert throws.
                                lNewDoc.TransactionStart("*", DocTransRebuildEnum.doc, null);

                                try
                                {
                                    List<int> lPageList = new List<int>();
                                    // Lists every page index from 0 to Count - 1, so the whole
                                    // template is copied; a template with no pages gives an empty
                                    // list.
                                    for (int i = 0; i < lTempDoc.DocCatalog.Pages.Count; ++i)
                                    {
                                        lPageList.Add(i);
                                    }

                                    lNewDoc.DocCatalog.Pages.Insert(0, lTempDoc, lPageList, false, false, false, true, false, -1);

                                    // Set only after Insert returns, so a failed copy leaves it
                                    // false and the new document is closed below.
                                    lGoodBegun = true;

                                }
                                finally
                                {
                                    lNewDoc.TransactionEnd();
                                }
                            }
                            catch (Exception lEx)
                            {
                                PDFUtil.Report.Err(lEx);
                            }
                            finally
                            {
                                lDocs.CloseAll(false, false);
                            }

                          }
                        

                        if (lNewDoc != null)
                        {
                            if (lGoodBegun == true)
                            {
                                lNewDoc.DefaultSavePath = pDefaultLocation; //16.0 (Amp 4725) ensures user is prompted for location on Save under these circumstances.
                                Redline.Core.Documents.ActivateNewDocument(lNewDoc);
                            }
                            else
                            {
                                Redline.Core.Documents.Close(lNewDoc, false);
                            }
                         }
                    }
                }
            }
            catch (Exception lEx)
            {
                PDFUtil.Report.Err(lEx);
            }
        }

        /// <summary>
        /// A document without a view context is first activated as a new document; then it becomes
        /// the core's active document if it is not already.
        /// </summary>
        private void InternalActivateDocument(Document pDoc)
        {
            if (pDoc != null)
            {
                Mirilix.Framework.View.DocumentContext lContext = Redline.Core.FindDocumentContext(pDoc);
                if (lContext == null)
                {
                    pDoc.Documents.ActivateNewDocument(pDoc);
                }

                if (pDoc != Redline.Core.ActiveDocument)
                {
                    Redline.Core.ActivateDocument(pDoc);
                }
            }
        }

        public static string DMSStringDecodeHex(string pInput)
        {
            Regex lRegex = new Regex("^(\\/[A-Za-z]+:)?studio:\\/\\/");
            Match lMatch = lRegex.Match(pInput);

            if (lMatch.Success)
            {
                return(pInput);
            }
            else
            {
                return PDFUtil.StringDecodeHex(pInput);
            }
        }

        /// <summary>
        /// Returns an open document or null. It looks for a copy already open under the cleaned or
        /// the raw path, then asks pOverrideDocuments, then opens through the matched DMS site.
        /// Other paths open as local files, through a known DMS document or an SP: probe.
        /// Cancellation and PDF format exceptions propagate; other exceptions are reported and give
        /// null.
        /// </summary>
        public Document Open(string pFilePath, bool pHyperlink, bool pCheckDMSFile, out DocumentOpenResultEnu pOpenResult, Documents pOverrideDocuments = null, bool pOpenOverridePrompt = false)
        {
            pOpenResult = (DocumentOpenResultEnu)(-1);

            string lFilePath = DMSStringDecodeHex(pFilePath);

            #region "File Selection Command Lines" - execution is /dmscheckout:path/filename.pdf, and /dmsreadonly:path/filename.pdf, and /dmsreadonlyie:path/filename.pdf, retain original code behavior if no cli, otherwise ignore the config settings.

            // lContinueCheckOut means a command decided checkout, so the config's
            // ShouldCheckoutOnOpen is not asked.
            bool lCheckoutParam = false;
            bool lContinueCheckOut = false;
            bool lForceReadonlyInternetExplorer = false;

            // The text up to the first colon is taken as a command only when that colon sits after
            // index 1. For "/dmsreadonly:SP:x" the command is "/dmsreadonly:" and the path "SP:x".
            // An unknown "/word:" prefix is still removed but leaves the defaults.
            if (lFilePath.StartsWith("/"))
            {
                int lParamSplit = lFilePath.IndexOf(':');
                if (lParamSplit > 1) //this is just incase it's later changed to an absolute path
                {
                    string lCmd = lFilePath.Substring(0, lParamSplit + 1);
                    lFilePath = lFilePath.Substring(lParamSplit + 1);

                    switch (lCmd)
                    {
                        case CMD_FORCE_CHECKOUT:
                            lCheckoutParam = true;
                            lContinueCheckOut = true;
                            break;
                        case CMD_FORCE_READONLY:
                            lContinueCheckOut = true;
                            lCheckoutParam = false;
                            break;
                        case CMD_FORCE_READONLY_IE:
                            lContinueCheckOut = true;
                            lCheckoutParam = false;
                            lForceReadonlyInternetExplorer = true;
                            break;
                    }
                }


            }
            #endregion

            try
            {
                Document lDoc = null;
                ADMSConfig lMatchConfig = null;
                bool lPartial;

                //First check to see if it's already open.
                lDoc = Redline.Core.Documents.GetActiveAndInactiveDocument(lFilePath);
                if (lDoc != null)
                {
                    InternalActivateDocument(lDoc);
                    return lDoc;
                }

                if (lFilePath != pFilePath)
                {
                    lDoc = Redline.Core.Documents.GetActiveAndInactiveDocument(pFilePath);
                    if (lDoc != null)
                    {
                        InternalActivateDocument(lDoc);
                        return lDoc;
                    }
                }

                // 16.0 (Amp 5560) If PDF is part of a client the client can try to override the opening of the document.
                // When attempting to open the document both the PDF path and the clean PDF path are used.
                if (pOverrideDocuments != null )
                {
                    lDoc = pOverrideDocuments.GetActiveAndInactiveDocument(lFilePath);
                    if (lDoc != null)
                    {
                        return lDoc;
                    }

                    if (lFilePath != pFilePath)
                    {
                        lDoc = pOverrideDocuments.GetActiveAndInactiveDocument(pFilePath);
                        if (lDoc != null)
                        {
                            return lDoc;
                        }
                    }
                }

                //We aren't currently open, run through DMS types
                if (IsADMS(lFilePath) == true)
                {
                    pOpenResult = (DocumentOpenResultEnu)(-1);

                    // pTryAdd lets PW: paths go through site autodetection; SP: paths can add a
                    // site in either case.
                    if (GetSiteMatch(lFilePath, out lMatchConfig, out lPartial, true) == true)
                    {
                        // A version-history path opens the earlier version; "SP:" is cut off
                        // before the call.
                        if (IsSharePoint(lFilePath) && IsSharePointVersionHistory(lFilePath))
                        {
                            DMSSharePoint lSPDMS = lMatchConfig.DMS as DMSSharePoint;
                            if (lSPDMS != null)
                            {
                                lDoc = lSPDMS.GetPreviousFileVersion(lFilePath.Substring("SP:".Length), "_");
                            }
                        }
                        else
                        {
                            //Overrides for read-only on checkout via IE

                            #region "File Selection Command Lines"
                            if (lContinueCheckOut == false)
                            {
                                lCheckoutParam = lMatchConfig.ShouldCheckoutOnOpen(pHyperlink);
                            }

                            // Prompts only for a /dmsreadonlyie: open of an SP: file that is not
                            // being checked out, while DMSPromptForCheckoutFromIE is on, and only
                            // when the file does not pass the read-only check. Yes forces
                            // checkout, Cancel aborts with null, and any other answer keeps the
                            // read-only open.
                            if (lForceReadonlyInternetExplorer && !lCheckoutParam && APreferences.Keg.DMSPromptForCheckoutFromIE && IsSharePoint(lFilePath))  //Special Check for SharePoint and IE Read-Only
                            {
                                string sharePointFile = lFilePath.Replace("SP:", "");
                                bool okToSkip = ((DMSSharePoint)lMatchConfig.DMS).FileIsReadOnlyAndNotCheckedOutIE(sharePointFile);

                                if (okToSkip == false)
                                {
                                    DialogSharePointPromptForBrowserCheckout dg = new DialogSharePointPromptForBrowserCheckout();
                                    dg.m_sFilename = Path.GetFileName(sharePointFile);
                                    dg.m_sSiteName = lMatchConfig.Site;

                                    DialogResult dgR = dg.ShowDialog(ParentForm);

                                    if (dgR == DialogResult.Yes) //Force Check-Out
                                    {
                                        lCheckoutParam = true;
                                    }
                                    else if (dgR == DialogResult.Cancel) //Cancel open
                                    {
                                        return null;
                                    }
                                }
                            }
                            #endregion

                            // The override collection, which may be null, is handed to the DMS so
                            // that it can open into it.
                            lDoc = lMatchConfig.DMS.OpenFile(lFilePath, lCheckoutParam, out pOpenResult, pOverrideDocuments);
                            if (lDoc != null)
                            {
                                InternalActivateDocument(lDoc);
                            }
                        }
                    }
                    else 
                    {
                        #region "File Selection Command Lines"
                        if (lContinueCheckOut == false)
                        {
                            if (lDoc != null && GetSiteMatch(lDoc.DMSDocument.RemoteFilePath, out lMatchConfig, out lPartial, true) == true)
                            {
                                lCheckoutParam = lMatchConfig.ShouldCheckoutOnOpen(pHyperlink);
                            }
                        }

                        if (lDoc == null)
                        {
                            return null;
                        }

                        DMSSharePointDocument lDMSSP = lDoc.DMSDocument as DMSSharePointDocument;

                        if (lForceReadonlyInternetExplorer && !lCheckoutParam && APreferences.Keg.DMSPromptForCheckoutFromIE  && lDMSSP != null)  //Special Check for SharePoint and IE Read-Only
                        {
                            bool okToSkip = (lDMSSP.DMS as DMSSharePoint).FileIsReadOnlyAndNotCheckedOutIE(lDMSSP);

                            if (okToSkip == false)
                            {
                                DialogSharePointPromptForBrowserCheckout dg = new DialogSharePointPromptForBrowserCheckout();
                                dg.m_sFilename = Path.GetFileName(lDMSSP.RemoteFileName);
                                dg.m_sSiteName = (lDoc.DMSDocument as ADMSDocument).DMS.DMSConfig.Site;

                                DialogResult dgR = dg.ShowDialog(ParentForm);

                                if (dgR == DialogResult.Yes) //Force Check-Out
                                {
                                    lCheckoutParam = true;
                                }
                                else if (dgR == DialogResult.Cancel) //Cancel open
                                {
                                    return null;
                                }
                            }
                        }
                        #endregion

                        if (lCheckoutParam == true)
                        {
                            lDoc.DMSDocument.CheckOut();
                        }

                        Redline.Core.ActivateDocument(lDoc);
                    }
                }
                else
                {
                    //if we don't find a DMS match still try to check for the actual file from the config, 
                    //this helps fix cases where the user signs off then tries to open the file again.
                    ADMSDocument lDMSDoc = null;
                    // With pCheckDMSFile each loaded config, in list order, is asked whether it
                    // knows the local path, and the first DMS document returned wins.
                    if (pCheckDMSFile == true)
                    {
                        foreach (ADMSConfig lADMSItem in ADMSConfigs)
                        {
                            if ((lDMSDoc = lADMSItem.DMS.OpenAsDMSDocument(lFilePath)) != null) break;
                        }
                    }

                    if (lDMSDoc == null || lDMSDoc.Document == null)
                    {
                        //16.5 (Amp 3170) Added check to see if we should attempt to open it as an SP file, even if the site is not a match.
                        bool lUserCancelled = false;

                        // The SP: probe runs only when DMSTestIfSharePointPath is on and no
                        // override collection was given; a successful probe leaves lDoc set and
                        // skips this block.
                        if (APreferences.Keg.DMSTestIfSharePointPath == false || pOverrideDocuments != null || OpenIfSharePoint(lFilePath, pHyperlink, out lDoc, out pOpenResult, out lUserCancelled, true) == false)
                        {

                            //16.0 (Amp 4775) Do not allow command line args to open the cached file.
                            //This occurs when an SP file has not been found, usually due to a comparison into an open file - ideally this should be legacy handled, in case the main file is renamed in Studio.
                            if (lUserCancelled == true)
                            {
                                lDoc = null;
                            }
                            else
                            {
                                //16.0 (Amp 5560) If client application specifies/wants to override the open documents, use it's open documents object.
                                if (pOverrideDocuments != null)
                                {
                                    if (APreferences.Keg.DMSTestIfSharePointPath == true && lDMSDoc == null &&
                                        OpenDMSIfSharePoint(lFilePath, pHyperlink, out lDMSDoc, out lUserCancelled, true) == true) //If it's an SP file that has not been opened before, sanctify the DMS Document, otherwise it won't even exist
                                    {
                                        if (lUserCancelled == true)
                                        {
                                            lDoc = null;
                                        }

                                        if (lDMSDoc != null)
                                        {
                                            // A DMS document with no loaded document is opened
                                            // from its local copy; a loaded one is reused and
                                            // reported as Success.
                                            if (lDMSDoc.Document == null) //Not Previously Open
                                            {
                                                lDoc = pOverrideDocuments.Open(lDMSDoc.LocalFileName, false, ref pOpenResult, pOpenOverridePrompt, lDMSDoc);
                                            }
                                            else
                                            {
                                                lDoc = lDMSDoc.Document;
                                                pOpenResult = DocumentOpenResultEnu.Success;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        lDoc = pOverrideDocuments.Open(pFilePath, false, ref pOpenResult, pOpenOverridePrompt, lDMSDoc);
                                    }
                                }
                                else
                                {
                                    lDoc = Redline.Core.Documents.Open(pFilePath, false, ref pOpenResult, pOpenOverridePrompt, lDMSDoc);
                                }
                            }
                            
                        }

                        // Remembers the file's folder as the next initial open folder, except for
                        // the core's temp folder or the internet cache. Failures, such as a path
                        // with no folder part, are ignored.
                        try
                        {
                            //Set the last direction if needed.
                            string lInitDir = Path.GetDirectoryName(pFilePath);
                            bool lTempFolder = lInitDir.StartsWith(Redline.Core.Documents.TempPath, StringComparison.CurrentCultureIgnoreCase);
                            bool lInternetCacheFolder = lInitDir.StartsWith(System.Environment.GetFolderPath(Environment.SpecialFolder.InternetCache), StringComparison.CurrentCultureIgnoreCase);

                            if (Directory.Exists(lInitDir) == true && lTempFolder == false & lInternetCacheFolder == false)
                            {
                                APreferences.Keg.InitialOpenDirectory = lInitDir;
                            }
                        }
                        catch
                        {
                            //it'll be null, never mind.
                        }
                    }
                }

                return lDoc;
            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (DradeZa.PDFFileFormateException)
            {
                throw;
            }
            catch (Exception lEx)
            {
                PDFUtil.Report.Err(lEx);
                return null;
            }
        }

        /// <summary>
        /// Same as OpenDMSDocumentWithCancel, but the cancel flag is thrown away.
        /// </summary>
        public ADMSDocument OpenDMSDocument(string pFilePath, bool pHyperlink, bool pCheckDMSFile, bool pAllowAddNew, out DocumentOpenResultEnu pOpenResult, bool pSkipFileCheck = false, bool pOpenOnBackgroundFileUpdateThread = false, int pFlags = Int32.MaxValue)
        {
            bool lUserCancelled;
            return OpenDMSDocumentWithCancel(pFilePath, pHyperlink, pCheckDMSFile, pAllowAddNew, out pOpenResult, out lUserCancelled, pSkipFileCheck, pOpenOnBackgroundFileUpdateThread, pFlags);
          
        }

        /// <summary>
        /// Returns the DMS document for a path, or null. Unless pOpenOnBackgroundFileUpdateThread
        /// is set, the call first moves to the main thread. It parses the same command prefixes as
        /// Open and reuses an already-open document. pOpenResult is Success whenever a DMS document
        /// is returned.
        /// </summary>
        public ADMSDocument OpenDMSDocumentWithCancel(string pFilePath, bool pHyperlink, bool pCheckDMSFile, bool pAllowAddNew, out DocumentOpenResultEnu pOpenResult, out bool pUserCancelled, bool pSkipFileCheck = false, bool pOpenOnBackgroundFileUpdateThread = false, int pFlags = Int32.MaxValue)
        { 
            pFilePath = DMSStringDecodeHex(pFilePath);

            pUserCancelled = false;
            // Calls from other threads are sent through the main-thread invoker. Slots 4 and 5 of
            // the array receive the out values, which is why they are read back after Invoke.
            if (pOpenOnBackgroundFileUpdateThread == false)
            {
                IMainThreadInvoker lInvoker = Redline.Core.GetInvoker();
                if (lInvoker.InvokeRequired)
                {
                    object[] lParams = new object[] { pFilePath, pHyperlink, pCheckDMSFile, pAllowAddNew, null, pUserCancelled, pSkipFileCheck, pOpenOnBackgroundFileUpdateThread, pFlags };
                    ADMSDocument lRetVal = lInvoker.Invoke(new HandlerOpenDMSDocumentWithCancel(OpenDMSDocumentWithCancel), lParams) as ADMSDocument;
                    pOpenResult = (DocumentOpenResultEnu)lParams[4];
                    pUserCancelled = (bool)lParams[5];
                    return lRetVal;
                }
            }

            #region "File Selection Command Lines"

            bool lCheckoutParam = false;
            bool lContinueCheckOut = false;
            bool lForceReadonlyInternetExplorer = false;

            if (pFilePath.StartsWith("/"))
            {
                int lParamSplit = pFilePath.IndexOf(':');
                if (lParamSplit > 1) //this is just incase it's later changed to an absolute path
                {
                    string lCmd = pFilePath.Substring(0, lParamSplit + 1);
                    pFilePath = pFilePath.Substring(lParamSplit + 1);

                    switch (lCmd)
                    {
                        case CMD_FORCE_CHECKOUT:
                            lCheckoutParam = true;
                            lContinueCheckOut = true;
                            break;
                        case CMD_FORCE_READONLY:
                            lContinueCheckOut = true;
                            lCheckoutParam = false;
                            break;
                        case CMD_FORCE_READONLY_IE:
                            lContinueCheckOut = true;
                            lCheckoutParam = false;
                            lForceReadonlyInternetExplorer = true;
                            break;
                    }
                }
            }
            #endregion

            ADMSDocument lDMSDoc = null;
            pOpenResult = (DocumentOpenResultEnu)(-1);
            ADMSConfig lMatchConfig = null;
            //Are we checking the DMS?
            if (IsADMS(pFilePath) == true)
            {
                //We aren't currently open, run through DMS types
                pOpenResult = (DocumentOpenResultEnu)(-1);

                // An open document takes the branch further down; only a path not yet open goes
                // through site matching.
                Document lDoc = Redline.Core.Documents.GetActiveAndInactiveDocument(pFilePath);

                if (lDoc == null)
                {
                    bool lPartial;
                    // A cancel during site matching leaves pUserCancelled true, and the method
                    // then returns null.
                    if (GetSiteMatchWithCancel(pFilePath, out lMatchConfig, out lPartial, out pUserCancelled, true, pSkipFileCheck) == true)
                    {
                        //Overrides for read-only on checkout flag, if it's prefered to open readonly based upon some other secondary path
                        if (lContinueCheckOut == false)
                        {
                            lCheckoutParam = lMatchConfig.ShouldCheckoutOnOpen(pHyperlink);
                        }

                        if (IsSharePoint(pFilePath) && IsSharePointVersionHistory(pFilePath))
                        {
                            DMSSharePoint lSPDMS = lMatchConfig.DMS as DMSSharePoint;
                            if(lSPDMS != null)
                            {
                                lDoc = lSPDMS.GetPreviousFileVersion(pFilePath.Substring("SP:".Length), "_");
                                lDMSDoc = lDoc.DMSDocument as ADMSDocument;
                            }
                            
                        }
                        else
                        {

                            #region "File Selection Command Lines" - When launching from browser IE, and the checkout CLI has not been specified, check the read only status first and see if the user prefers to checkout
                            if (lForceReadonlyInternetExplorer && !lCheckoutParam && APreferences.Keg.DMSPromptForCheckoutFromIE && IsSharePoint(pFilePath))  //Special Check for SharePoint and IE Read-Only
                            {
                                string sharePointFile = pFilePath.Replace("SP:", "");
                                bool okToSkip = ((DMSSharePoint)lMatchConfig.DMS).FileIsReadOnlyAndNotCheckedOutIE(sharePointFile);

                                if (okToSkip == false)
                                {
                                    DialogSharePointPromptForBrowserCheckout dg = new DialogSharePointPromptForBrowserCheckout();
                                    dg.m_sFilename = Path.GetFileName(sharePointFile);
                                    dg.m_sSiteName = lMatchConfig.Site;

                                    DialogResult dgR = dg.ShowDialog(ParentForm);

                                    if (dgR == DialogResult.Yes) //Force Check-Out
                                    {
                                        lCheckoutParam = true;
                                    }
                                    else if (dgR == DialogResult.Cancel) //Cancel open
                                    {
                                        return null;
                                    }
                                }
                            }
                            #endregion

                            // Downloads run silently on the background thread or when bit 2 of
                            // pFlags is clear. The default Int32.MaxValue has bit 2 (value 4) set,
                            // so a foreground call with default flags shows the download dialog.
                            lMatchConfig.DMS.ShouldDownloadFilesSilently = pOpenOnBackgroundFileUpdateThread || !FlagIsOn(pFlags, 2);
                            lMatchConfig.DMS.Flags = pFlags;
                            // Cleared first so a cancellation from an earlier open is not reported
                            // for this one.
                            mCancelledLogin = false;
                            try
                            {
                                lDMSDoc = lMatchConfig.DMS.OpenFileDMSDocument(pFilePath, lCheckoutParam);
                            }
                            finally
                            {
                                // The silent and flag settings are put back and the cancel state
                                // is captured even if the open throws.
                                lMatchConfig.DMS.ShouldDownloadFilesSilently = false;
                                lMatchConfig.DMS.Flags = Int32.MaxValue;
                                mCancelledLogin = lMatchConfig.DMS.CanceledLogin;
                                pUserCancelled = mCancelledLogin;
                            }
                        }
                    }
                }
                else
                {
                    bool lPartial;
                    // For an already-open document the checkout decision comes from the config
                    // matched by its remote path, unless a command already decided.
                    if (lContinueCheckOut == false)
                    {
                        if (GetSiteMatch(lDoc.DMSDocument.RemoteFilePath, out lMatchConfig, out lPartial, true) == true)
                        {
                            lCheckoutParam = lMatchConfig.ShouldCheckoutOnOpen(pHyperlink);
                        }
                    }

                    #region "File Selection Command Lines" - When launching from browser IE, and the checkout CLI has not been specified, check the read only status first and see if the user prefers to checkout

                    if (lForceReadonlyInternetExplorer && !lCheckoutParam && APreferences.Keg.DMSPromptForCheckoutFromIE && lDoc.DMSDocument is DMSSharePointDocument)  //Special Check for SharePoint and IE Read-Only
                    {
                        bool okToSkip = (((ADMSDocument)lDoc.DMSDocument).DMS as DMSSharePoint).FileIsReadOnlyAndNotCheckedOutIE(lDoc.DMSDocument as DMSSharePointDocument);

                        if (okToSkip == false)
                        {
                            DialogSharePointPromptForBrowserCheckout dg = new DialogSharePointPromptForBrowserCheckout();
                            dg.m_sFilename = Path.GetFileName(lDoc.DMSDocument.RemoteFileName);
                            dg.m_sSiteName = (((ADMSDocument)lDoc.DMSDocument).DMS as DMSSharePoint).DMSConfig.Site;

                            DialogResult dgR = dg.ShowDialog(ParentForm);

                            if (dgR == DialogResult.Yes) //Force Check-Out
                            {
                                lCheckoutParam = true;
                            }
                            else if (dgR == DialogResult.Cancel) //Cancel open
                            {
                                // Cancelling the prompt is reported to the caller as a user
                                // cancellation.
                                pUserCancelled = true;
                                return null;
                            }
                        }
                    }
                    #endregion

                    if (lCheckoutParam)
                    {
                        lDoc.DMSDocument.CheckOut();
                    }
                    lDMSDoc = lDoc.DMSDocument as ADMSDocument;
                }
            }
            else
            {
                //if we don't find a DMS match still try to check for the actual file from the config, 
                //this helps fix cases where the user signs off then tries to open the file again.
                lDMSDoc = null;
                if (pCheckDMSFile == true)
                {
                    // Unlike Open, only the filtered configs are asked whether they know a local
                    // path.
                    foreach (ADMSConfig lADMSItem in ADMSConfigsFiltered)
                    {
                        if ((lDMSDoc = lADMSItem.DMS.OpenAsDMSDocument(pFilePath)) != null) break;
                    }
                }

                if (lDMSDoc == null || lDMSDoc.Document == null)
                {
                    //16.5 (Amp 3170) Added check to see if we should attempt to open it as an SP file, even if the site is not a match.
                    if (APreferences.Keg.DMSTestIfSharePointPath == false || OpenDMSIfSharePoint(pFilePath, pHyperlink, out lDMSDoc, out pUserCancelled, pAllowAddNew) == false)
                    {
                        if (pUserCancelled == true)
                        {
                            lDMSDoc = null;
                        }
                    }


                    try
                    {
                        //Set the last direction if needed.
                        string lInitDir = Path.GetDirectoryName(pFilePath);
                        if (Directory.Exists(lInitDir))
                        {
                            APreferences.Keg.InitialOpenDirectory = lInitDir;
                        }
                    }
                    catch
                    {
                        //it'll be null, never mind.
                    }
                }
            }
            // Success covers a reused open document as well as a newly opened one.
            if (lDMSDoc != null)
            {
                pOpenResult = DocumentOpenResultEnu.Success;
            }

            return lDMSDoc;
        }

        /// <summary>
        /// Checks sites for several files first, then opens them in one batch per site. Calls are
        /// moved to the main thread, each file's path is resolved through a per-directory cache,
        /// files are grouped by config, and each config opens its group. pCleanFilePaths lists each
        /// path in input order, either converted or unchanged, and a cancellation at any point
        /// returns null straight away.
        /// </summary>
        public List<ADMSDocument> OpenMultipleDMSDocuments(List<string> pFilePaths, out List<string> pCleanFilePaths, out bool pUserCancelled, bool pHyperlink, bool pCheckDMSFile, bool pAllowAddNew, bool pSkipFileCheck = false)
        {
            pCleanFilePaths = new List<string>();
            pUserCancelled = false;

            if (Redline.Core.GetInvoker().InvokeRequired)
            {
                object[] lParams = new object[] { pFilePaths, pCleanFilePaths, pUserCancelled, pHyperlink, pCheckDMSFile, pAllowAddNew, pSkipFileCheck };
                List<ADMSDocument> lRetVal = Redline.Core.GetInvoker().Invoke(new HandlerOpenMultipleDMSDocuments(OpenMultipleDMSDocuments), lParams) as List<ADMSDocument>;
                pCleanFilePaths = lParams[1] as List<string>;
                pUserCancelled = (bool)lParams[2];
                return lRetVal;
            }

            //16.5 (Amp 5188) This feature was implemented because certain sites would be pinged excessively, prompting for logins when there was more than some subfolders in a path folder.
            //When opening multiple files, we should validate the site first, and cache items known to exist.  When the individual file is attempted to be opened later, this should pass. 
            Dictionary<string, ADMSConfig> lValidatedFilesToConfig = new Dictionary<string, ADMSConfig>();
            // Only the first file in each directory pays for site matching. For a/1.pdf, a/2.pdf
            // and b/3.pdf, matching runs twice.
            Dictionary<string, ADMSConfig> lThisSessionDirToConfig = new Dictionary<string, ADMSConfig>(); //A quick path to ADMSConfig matching, once we are able to find it the first time. Sadly, it's still very slow.

            foreach (string lFilePath in pFilePaths) //We need want/need partial results, given how many sites might need to be escalated, and how long that takes.
            {
                string lNewFilePath = this.ConvertSharePointCountryCode(lFilePath);
                string lNewFileDir = GetDirectory(lNewFilePath);
                if (lThisSessionDirToConfig.ContainsKey(lNewFileDir)) //Faster than calling the sluggish URI Validation
                {
                    // Dictionary.Add throws ArgumentException when the same converted path appears
                    // twice in the input.
                    lValidatedFilesToConfig.Add(lNewFilePath, lThisSessionDirToConfig[lNewFileDir]);
                    pCleanFilePaths.Add(lNewFilePath);
                }
                else
                {
                    ADMSConfig lConfig;
                    bool lDoNotUse;
                    // Matching here never adds sites through autodetection and skips the file
                    // check; the per-file open does that work later.
                    if (GetSiteMatchWithCancel(lNewFilePath, out lConfig, out lDoNotUse, out pUserCancelled, false, true) == true)
                    {
                        lValidatedFilesToConfig.Add(lNewFilePath, lConfig);
                        lThisSessionDirToConfig.Add(lNewFileDir, lConfig);
                        pCleanFilePaths.Add(lNewFilePath);
                    }
                    else
                    {
                        // A file with no site keeps its incoming path and is left out of the batch
                        // opens below.
                        pCleanFilePaths.Add(lFilePath); //if the site could not be determined, just continue to pass along the incoming filepath.
                    }
                    if (pUserCancelled == true)
                    {
                        return null;
                    }
                }
            }

            // Groups files by config reference, so each DMS gets one OpenFileDMSMultipleDocuments
            // call.
            Dictionary<ADMSConfig, List<string>> lConfigToFilesCountDictionary = new Dictionary<ADMSConfig, List<string>>();
            foreach (string lFileName in lValidatedFilesToConfig.Keys)
            {
                ADMSConfig lCurrentADMS = lValidatedFilesToConfig[lFileName];
                if (lConfigToFilesCountDictionary.ContainsKey(lCurrentADMS) == false)
                {
                    lConfigToFilesCountDictionary.Add(lCurrentADMS, new List<string>());
                }
                lConfigToFilesCountDictionary[lCurrentADMS].Add(lFileName);
            }

            foreach (ADMSConfig lADMSConfig in lConfigToFilesCountDictionary.Keys)
            {
                lADMSConfig.DMS.OpenFileDMSMultipleDocuments(lConfigToFilesCountDictionary[lADMSConfig], out pUserCancelled);
                if (pUserCancelled == true)
                {
                    return null;
                }
            }

            return null;
        }

        /// <summary>
        /// With DMSAdvancedTestIfSharePointPath on, a path that is not a DMS path and not local
        /// becomes an "SP:" path. Paths starting with file:, http: or https: are returned
        /// unchanged; any other path is turned into its UNC form and converted without https.
        /// </summary>
        private string ConvertSharePointCountryCode(string pFilePath) //Should Be Temproary
        {
            if (IsADMS(pFilePath) == false && APreferences.Keg.DMSAdvancedTestIfSharePointPath && !Mirilix.Utilities.BBFileAccess.IsLocal(pFilePath))
            {
                //If the file path doesn't exist then it might be a UNC path.
                string lPathUpper = pFilePath.ToLower();
                if (lPathUpper.StartsWith("file:") || lPathUpper.StartsWith("http:") || lPathUpper.StartsWith("https:"))
                {
                    return pFilePath;
                }
                else
                {
                    bool lIsLocalPath;
                    bool lIncludeReverseWebdavWWWRootCache;
                    pFilePath = "SP:" + ConvertSharePointCountryCode(Mirilix.Utilities.WebUtilInfo.GetUNCPath(pFilePath), false, out lIsLocalPath, out lIncludeReverseWebdavWWWRootCache);
                    return pFilePath;
                }
            }
            return pFilePath;
        }

        /// <summary>
        /// Turns a WebDAV path into a URL. A path containing "DavWWWRoot" is always converted and
        /// marked local; otherwise a path is converted only with DMSAdvancedTestIfSharePointPath on
        /// and when its root is not a local drive, and pIncludeReverseWebdavWWWRootCache is then
        /// set. With pSecure the scheme becomes https.
        /// </summary>
        public static string ConvertSharePointCountryCode(string pPath, bool pSecure, out bool pIsLocalPath, out bool pIncludeReverseWebdavWWWRootCache)
        {
            pIsLocalPath = false;
            pIncludeReverseWebdavWWWRootCache = false;

            if (pPath.IndexOf(@"DavWWWRoot") > -1)
            {
                pIsLocalPath = true;
                pPath = "http:" + pPath;
                pPath = pPath.Replace("\\", "/");
                pPath = pPath.Replace("DavWWWRoot/", "");
                if (pSecure)
                {
                    pPath = pPath.Replace("http:", "https:");
                }
            }
            else if (APreferences.Keg.DMSAdvancedTestIfSharePointPath) //this actually will switch '\\bad\file.pdf' to a SP path which does not exist - Excessive Ping
            {
                try
                {

                    string lLowerPath = pPath.ToLower();
                    if (lLowerPath.StartsWith("file:") || lLowerPath.StartsWith("http:") || lLowerPath.StartsWith("https:"))
                    {
                        //15.5x (Amp 4427) return the secundum path otherwise if the site can't be found, the filepath doesn't exist
                        return pPath;
                    }
                    else
                    {
                        DirectoryInfo di = new DirectoryInfo(Path.GetDirectoryName(pPath));
                        if (CheckNetworkDriveOrFile(di) == false)
                        {
                            pIncludeReverseWebdavWWWRootCache = true;
                            pPath = "http:" + pPath;
                            pPath = pPath.Replace("\\", "/");
                            if (pSecure)
                            {
                                pPath = pPath.Replace("http:", "https:");
                            }
                        }
                    }
                }
                catch (Exception lEx)
                {
                    PDFUtil.Report.Err(lEx);
                }
            }
            return pPath;
        }

        /// <summary>
        /// True only when the folder's root equals the root of a drive that is not a network drive,
        /// ignoring case. A network drive or a root that matches no drive, as with UNC paths, gives
        /// false.
        /// </summary>
        private static bool CheckNetworkDriveOrFile(DirectoryInfo di)
        {
            //Get the root directory and the drive object associated with it.
            DriveInfo[] lAllDrives = DriveInfo.GetDrives();

            foreach (DriveInfo lTempDrive in lAllDrives)
            {
                if (String.Compare(di.Root.FullName, lTempDrive.Name, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    if (lTempDrive.DriveType == DriveType.Network)
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public string GetDirectory(string pFilename)
        {
            if (string.IsNullOrEmpty(pFilename) == true)
            {
                return null;
            }
            int lEnd = pFilename.LastIndexOfAny(new char[] { '/', '\\' });
            if (lEnd == -1)
            {
                return null;
            }
            return pFilename.Substring(0, lEnd);
        }

        /// <summary>
        /// Asks each config's DMS to drop its cached file information.
        /// </summary>
        public void ClearMultipleDMSDocInformationCache()
        {
            foreach (ADMSConfig lADMSItem in ADMSConfigs)
            {
                lADMSItem.DMS.ClearFileInformationCache();
            }
        }

        /// <summary>
        /// Sets the list-caching flag on every registered factory.
        /// </summary>
        public void SetListCachingFlag(bool bEnable)
        {
            foreach (ADMSFactory pTempFactory in mDMSFactories.Values)
            {
                pTempFactory.CacheListsFlag = bEnable;
            }
        }

        /// <summary>
        /// Opens a non-PDF file through the matched site, using that site's checkout-on-open rule;
        /// without a match nothing happens.
        /// </summary>
        public void OpenNonPDF(string pFilePath, bool pHyperLink)
        {
            ADMSConfig lMatchConfig;
            bool lPartial;
            if (GetSiteMatch(pFilePath, out lMatchConfig, out lPartial) == true)
            {
                lMatchConfig.DMS.OpenNonPDFFile(pFilePath, lMatchConfig.ShouldCheckoutOnOpen(pHyperLink));
            }
        }

        /// <summary>
        /// Throws InvalidOperationException when no site matches or the site's checkout returns
        /// null, so callers never receive null.
        /// </summary>
        public ADMSDocument CheckOutToSession(string pDMSFilePath)
        {
            ADMSConfig lMatchConfig;
            bool lPartial;
            if (GetSiteMatch(pDMSFilePath, out lMatchConfig, out lPartial) == true)
            {
                ADMSDocument lDMSDocument = lMatchConfig.DMS.CheckOut(pDMSFilePath, false);
                if (lDMSDocument != null)
                {
                    return lDMSDocument;
                }
            }

            throw new InvalidOperationException(String.Format("Failed to checkout {0}", pDMSFilePath));
        }

        /// <summary>
        /// Returns true with the local file name after checking the document out. The document is
        /// taken from an open copy, from a copy the matched site already knows, or from a new
        /// checkout through the site; a local path is looked up among the filtered configs. Returns
        /// false when no DMS document is found.
        /// </summary>
        public bool CheckOut(string pDMSFilePath, out string pLocalFilePath)
        {
            pLocalFilePath = null;

            ADMSDocument lDMSDoc = null;
            if (IsADMS(pDMSFilePath) == true)
            {
                //We aren't currently open, run through DMS types
                Document lDoc = Redline.Core.Documents.GetActiveAndInactiveDocument(pDMSFilePath);

                if (lDoc == null)
                {
                    ADMSConfig lMatchConfig;
                    bool lPartial;
                    if (GetSiteMatch(pDMSFilePath, out lMatchConfig, out lPartial) == true)
                    {
                        // A copy the site already knows is reused, so it is not checked out from
                        // the server a second time.
                        lDMSDoc = lMatchConfig.DMS.FindDMSDocument(pDMSFilePath);
                        if (lDMSDoc == null)
                        {
                            lDMSDoc = lMatchConfig.DMS.CheckOut(pDMSFilePath, true);
                        }
                    }
                }
                else
                {
                    lDMSDoc = lDoc.DMSDocument as ADMSDocument;
                }
            }
            else
            {
                //if we don't find a DMS match still try to check for the actual file from the config, 
                //this helps fix cases where the user signs off then tries to open the file again.
                lDMSDoc = null;
                foreach (ADMSConfig lADMSItem in ADMSConfigsFiltered)
                {
                    if ((lDMSDoc = lADMSItem.DMS.FindDMSDocument(pDMSFilePath)) != null) break;
                }
            }

            if (lDMSDoc != null)
            {
                lDMSDoc.CheckOut();

                pLocalFilePath = lDMSDoc.LocalFileName;
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Same as GetSiteMatchWithCancel, but the cancel flag is thrown away.
        /// </summary>
        public bool GetSiteMatch(string pPath, out ADMSConfig pMatchItem, out bool pPartial, bool pTryAdd = false, bool pSkipFileCheck = false)
        {
            bool userCancelled;
            return GetSiteMatchWithCancel(pPath, out pMatchItem, out pPartial, out userCancelled, pTryAdd, pSkipFileCheck);
        }

        /// <summary>
        /// Configs are tried in reversed sort order. A result of -2 from a config means the user
        /// cancelled, and a result above -1 is a full match that stops the search at once.
        /// Otherwise the config with the highest folder score becomes the partial match. Without
        /// either, an SP: path may add a new site and a PW: path with pTryAdd goes to
        /// AutodetectSite. Exceptions are reported and give false.
        /// </summary>
        public bool GetSiteMatchWithCancel(string pPath, out ADMSConfig pMatchItem, out bool pPartial, out bool pUserCancelled, bool pTryAdd = false, bool pSkipFileCheck = false)
        {
            pUserCancelled = false;
            pPartial = false;
            pMatchItem = null;

            try
            {
                int lMatch = -1;
                int lPartialMatch = -1;

                ADMSConfig lMatchItem = null;
                ADMSConfig lPartialMatchItem = null;
                foreach (ADMSConfig lADMSItem in ADMSConfigsSortedReversed)
                {
                    int lFolderMatch = -1;
                    int lReturnVal = lADMSItem.GetSiteMatch(pPath, pSkipFileCheck, out lFolderMatch);

                    if (lReturnVal == -2)
                    {
                        pUserCancelled = true;
                        return false;
                    }

                    if (lReturnVal > lMatch)
                    {
                        lMatchItem = lADMSItem;
                        lMatch = lReturnVal;

                        //early out.
                        break;
                    }
                    else
                    {
                        if (lFolderMatch > lPartialMatch)
                        {
                            lPartialMatchItem = lADMSItem;
                            lPartialMatch = lFolderMatch;
                        }
                    }
                }
                if (lMatchItem != null)
                {
                    pMatchItem = lMatchItem;
                    return true;
                }

                if (lPartialMatchItem != null)
                {
                    pPartial = true;
                    pMatchItem = lPartialMatchItem;
                    return true;
                }

                if (IsSharePoint(pPath) == true)
                {
                    bool lConnectFail;
                    bool lRet = Framework.DMS.SharePoint.DMSSharePoint.AddNewDMSSharePoint(pPath, pSkipFileCheck, false, out pMatchItem, out pUserCancelled, out lConnectFail);
                    return lRet;
                }

                if (IsProjectWise(pPath) == true)
                {
                    if(pTryAdd == true)
                    {
                        pMatchItem = AutodetectSite(pPath);
                        return (pMatchItem != null);
                    }
                }
            }
            catch (Exception lEx)
            {
                PDFUtil.Report.Err(lEx);
            }


            return false;
        }

        /// <summary>
        /// Returns null when no site matches and the path unchanged on a full match; only a partial
        /// match is rebuilt.
        /// </summary>
        public string GetSiteMatchFileName(string pFilePath)
        {
            bool lPartial;
            ADMSConfig lMatchitem;

            if (GetSiteMatch(pFilePath, out lMatchitem, out lPartial))
            {
                if (lPartial)
                {
                    // Rebuilds a partial match as the three-character prefix, then the matched
                    // site, then the path from the first backslash at or after index 4. For
                    // "SP:host\lib\a.pdf" this gives "SP:" + Site + "\lib\a.pdf". With no such
                    // backslash the path part is empty.
                    string lHTTPPath = pFilePath.Substring(0, 3);
                    int lFolder = pFilePath.IndexOf('\\', 4);
                    string lFolderPath = lFolder < 0 ? string.Empty : pFilePath.Substring(lFolder);
                    return lHTTPPath + lMatchitem.Site + lFolderPath;
                }
                else
                {
                    return pFilePath;
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// A path longer than three characters starting with "SP:" or "PW:" in any case counts as a
        /// DMS path. Anything else non-empty goes to StudioPathString.Validate, so "SP:" alone, at
        /// exactly three characters, is judged by that test.
        /// </summary>
        public bool IsADMS(string pFilePath)
        {
            if (pFilePath != null && pFilePath.Length > 3)
            {
                string lHeader = pFilePath.Substring(0, 3).ToUpper();

                switch (lHeader)
                {
                    case "SP:":
                        return true;
                    case "PW:":
                        return true;
                }
            }

            //Studio Connected
            return string.IsNullOrEmpty(pFilePath) ? false : StudioPathString.Validate(pFilePath);
            
        }

        /// <summary>
        /// Strips the prefix and rebuilds the path; text that does not start with a recognised
        /// prefix is returned unchanged.
        /// </summary>
        public static string GetURI(string pFilePath)
        {
            if (pFilePath != null && pFilePath.Length > 3)
            {
                string lHeader = pFilePath.Substring(0, 3).ToUpper();

                switch (lHeader)
                {
                    case "PW:":
                        //Remove Header
                        pFilePath = pFilePath.Substring(3);
                        //This is if we do it locally:
                        //change "\\pw\siteId\siteAlias\documentid" to "\pw\siteAlias" and retrieve the document id and return that
                        if (pFilePath.StartsWith(@"\\") || pFilePath.StartsWith("//"))
                        {
                            pFilePath = pFilePath.Substring(2);
                        }
                        else if (pFilePath.StartsWith(@"\") || pFilePath.StartsWith("/"))
                        {
                            pFilePath = pFilePath.Substring(1);
                        }

                        int lFirstFolder = pFilePath.IndexOf(@"\");
                        if (lFirstFolder > -1)
                        {
                            string lSiteID = pFilePath.Substring(0, lFirstFolder);
                            string lPath = pFilePath.Substring(lFirstFolder + 1);

                            //remove extension if necessary
                            int lextPos = lPath.LastIndexOf('.');

                            if (lextPos > -1)
                            {

                                string Extension = lPath.Substring(lextPos + 1);
                                // Only an extension containing a comma is cut off at the last dot,
                                // so "doc.pdf,3" becomes "doc" while "doc.pdf" stays as it is.
                                if (Extension.Contains(','))
                                {
                                    lPath = lPath.Substring(0, lextPos);
                                }
                            }

                            //add back document since studio could be a grandchild
                            string slash = "PW:".ToLower() + @"\\" + lSiteID;
                            if (!lPath.StartsWith( "Documents", StringComparison.OrdinalIgnoreCase))
                            {
                                slash = Path.Combine(slash, "Documents");
                            }

                            return Path.Combine(slash, lPath);
                        }
                        else
                        {
                            //This is in case we do it serverside: 
                            //change "\\pw\siteId\siteAlias\documentid" to "\pw\documentid" and retrieve the document id and return that
                            return pFilePath;
                        }
                    case "SP:":
                        // For SP: paths only the three-character prefix is dropped.
                        return pFilePath.Substring(3);
                }
            }

            return pFilePath;
        }

        public static bool IsStudioProject(string pFileName)
        {
            return StudioPathString.Validate(pFileName);
        }

        /// <summary>
        /// Case-insensitive prefix test; null gives false.
        /// </summary>
        public static bool IsProjectWise(string pFileName)
        {
            if (pFileName != null)
            {
                return pFileName.StartsWith("PW:", StringComparison.OrdinalIgnoreCase);
            }

            return false;
        }

        public static bool IsSharePoint (string pFileName)
        {
            if (pFileName != null)
            {
                return pFileName.StartsWith("SP:", StringComparison.OrdinalIgnoreCase);
            }

            return false;
         }

        /// <summary>
        /// Case-insensitive search for "_vti_history"; the name must not be null, because ToLower
        /// is called on it.
        /// </summary>
        public static bool IsSharePointVersionHistory(string pFileName)
        {
            return(pFileName.ToLower().Contains("_vti_history"));
        }

        /// <summary>
        /// Whether the path names a file of a GUID database site, whose files are kept under
        /// their definition's GUID (D{GUID}, or D%7bGUID%7d encoded) and are downloaded and
        /// converted before they open. pGuid takes the GUID text of the base name.
        /// </summary>
        public bool SiteNeedsXLConversion(string pFilePath, out string pGuid)
        {
            // Same test as TryGetDocumentGuid and IsGUIDBaseFileName; all three pass the path to
            // ExtractPathFromProject.
            return ExtractPathFromProject(pFilePath, out pGuid);
        }

        /// <summary>
        /// True when the file name is a document GUID name, either URL-encoded as
        /// D%7b10D8AD9B-98AB-4586-8B6E-E8177F912612%7d or as D{10D8AD9B-98AB-4586-8B6E-E8177F912612};
        /// pGuid then gets the 36 characters of the GUID.
        /// </summary>
        public bool TryGetDocumentGuid(string pFileName, out string pGuid)
        {
            return ExtractPathFromProject(pFileName, out pGuid);
        }

        /// <summary>
        /// The candidate is first cleaned by the factory and then compared with every site,
        /// ignoring case. pDMSItem, the config being edited, is skipped so it does not clash with
        /// itself.
        /// </summary>
        public bool SiteNameExits(ADMSFactory pDMSFactory, string pNewSite, ADMSConfig pDMSItem)
        {
            pNewSite = pDMSFactory.CleanSiteName(pNewSite);

            foreach (ADMSConfig lItem in ADMSConfigs)
            {
                if (lItem != pDMSItem && lItem.Site.Equals(pNewSite, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Compares lower-cased aliases across all configs except pDMSItem.
        /// </summary>
        public bool SiteAliasExists(string pNewSiteAlias, ADMSConfig pDMSItem)
        {
            pNewSiteAlias = pNewSiteAlias.ToLower();

            foreach (ADMSConfig lItem in ADMSConfigs)
            {
                if (lItem != pDMSItem && lItem.SiteAlias.ToLower() == pNewSiteAlias)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// True only when one other config has both the same site and the same document library,
        /// ignoring case.
        /// </summary>
        public bool SiteAndDocLibNamesExist(string pNewSite, string pNewDocLib, ADMSConfig pDMSItem)
        {
            pNewSite = pNewSite.ToLower();
            pNewDocLib = pNewDocLib.ToLower();

            foreach (ADMSConfig lItem in ADMSConfigs)
            {
                if (lItem != pDMSItem && lItem.Site.ToLower() == pNewSite && lItem.DocumentLibrary.ToLower() == pNewDocLib)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The first factory, in DMSFactories order, that returns a non-null display path wins;
        /// otherwise the path is shown as it is.
        /// </summary>
        public string GetDisplayFilePath(string pFilePath)
        {
            string lDisplay = null;
            foreach (ADMSFactory lFactory in DMSFactories)
            {
                if ((lDisplay = lFactory.GetDisplayFilePath(pFilePath)) != null)
                {
                    return lDisplay;
                }
            }
            return pFilePath;
        }

        /// <summary>
        /// Asks the factories in the same order and falls back to Path.GetFileName.
        /// </summary>
        public string GetFileName(string pFilePath)
        {
            string lDisplay = null;
            foreach (ADMSFactory lFactory in DMSFactories)
            {
                if ((lDisplay = lFactory.GetFileName(pFilePath)) != null)
                {
                    return lDisplay;
                }
            }
            return Path.GetFileName(pFilePath);
        }

        public List<string> SharePointIgnoreSites
        {
            get 
            {
                // Parsed once from the preference and kept; later changes to the stored preference
                // are not read again. "a|b" gives two entries, and "a||b" gives an empty middle
                // entry.
                if(mSPSitesIgnored == null)
                {
                    mSPSitesIgnored = new List<string>();
                    //15.0 (Amp 1376) Legacy DMS field - Remove after some time
                    string lSiteList = APreferences.Keg.DMSSharePointIgnoreSites;

                    if(String.IsNullOrEmpty(lSiteList) == false)
                    { 
                        if (lSiteList.Contains("|"))
                        {
                            Char[] lCharArray = new Char[1] { '|' };
                            string[] lSplit = lSiteList.Split(lCharArray);

                            foreach (string lSiteToAdd in lSplit)
                            {
                                mSPSitesIgnored.Add(lSiteToAdd);
                            }
                        }
                        else
                        {
                          mSPSitesIgnored.Add(lSiteList);
                        }
                    }
                }
               
                return mSPSitesIgnored;
            }
        }

        /// <summary>
        /// 15.0 (Amp 4096) Part of the Studio's ignore this site process
        /// </summary>
        public void UpdateSharePointIgnoreSites(string pSiteToAdd)
        {

            if(String.IsNullOrEmpty(pSiteToAdd) == false)
                mSPSitesIgnored.Add(pSiteToAdd);

            if(mSPSitesIgnored.Count == 0)
            {
                APreferences.Keg.DMSSharePointIgnoreSites = "";
                return;
            }
            else
            {

                bool lDelimiter = false;
                StringBuilder lBuilder = new StringBuilder();

                foreach (string lSiteIgnored in mSPSitesIgnored)
                {
                    if (lDelimiter == true)
                    {
                        lBuilder.Append("|");
                    }
                    lBuilder.Append(lSiteIgnored);
                    lDelimiter = true;
                }

                APreferences.Keg.DMSSharePointIgnoreSites = lBuilder.ToString();
            }
        }

        #endregion

        #region DMSCheckInToken

        /// <summary>
        /// Returns the token from the check-in dialog, or null when the user does not press OK.
        /// </summary>
        public DMSCheckInToken PromptForCheckInToken(int pFileCount)
        {
            DialogGetCheckInToken dlg = new DialogGetCheckInToken(pFileCount);
            
            //15.0 (Amp 4572) Avoid wrong dialog being passed as the topmost parent, causing the dialog to be hidden
            if(dlg.ShowDialog(ParentForm)== DialogResult.OK)
            {
                return dlg.GetToken();
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Same as the overload above, with a custom title and message shown in the dialog.
        /// </summary>
        public DMSCheckInToken PromptForCheckInToken(string pTitle, string pMessage, int pFileCount)
        {
            DialogGetCheckInToken dlg = new DialogGetCheckInToken(pFileCount);
            dlg.SetMessage(pTitle, pMessage);
            if (dlg.ShowDialog(ParentForm) == DialogResult.OK)
            {
                return dlg.GetToken();
            }
            else
            {
                return null;
            }
        }

        #endregion

        /// <summary>
        /// Compares the lower-cased path with each core document's local file name, and returns the
        /// first match's DMS copy, or null without a match or without a core.
        /// </summary>
        public ADMSDocument FindADMSDocument(string pDocPath)
        {
	        if (pDocPath == null)
	        {
		        return null;
	        }
	        pDocPath = pDocPath.ToLower();
	        if (Redline.Core != null)
	        {
		        foreach (Document lDoc in Redline.Core.Documents)
		        {
			        if (lDoc.LocalFileName.ToLower() == pDocPath)
			        {
				        return lDoc.DMSDocument as ADMSDocument;
			        }
		        }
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
        /// True when no handler is attached; otherwise the value returned by the handler list
        /// decides.
        /// </summary>
        internal bool DoCanLogout(ADMS pDMS)
        {
            bool lReturnVal = true;
            if (CanLogout != null)
            {
                lReturnVal = lReturnVal && CanLogout(pDMS);
            }
            return lReturnVal;
        }

        public void DoDMSDocumentReleased(ADMSDocument admsDocument)
        {
            if (OnDMSDocumentReleased != null)
            {
                OnDMSDocumentReleased(admsDocument);
            }
        }

        /// <summary>
        /// 15.0 (Amp 3912) Allow the creation of folders not available on the server - used for when the server is read-only, or when a preset conflict folder is being used. Also, to prevent
        /// the required intermediate smarter caching folders from being created on the server.
        /// </summary>
        public ADMSFolder CreateDMSFolder(string pPath, bool pCreateOnServer)
        {
            ADMSConfig lMatchConfig;
            bool lPartial;

            if (String.IsNullOrEmpty(pPath) == false && GetSiteMatch(pPath, out lMatchConfig, out lPartial, false, true) == true && lPartial == false)
            {
                return lMatchConfig.DMS.CreateFolder(pPath, pCreateOnServer);
            }
            return null;
        }

        /// <summary>
        /// Returns the first owned form that is visible, modal, has a handle and is not disposed;
        /// null ends the climb in ParentForm.
        /// </summary>
        private Form FindActiveForm(Form pInputForm)
        {
            Form[] lForms = pInputForm.OwnedForms;
            if (lForms != null && lForms.Length > 0)
            {
                foreach (Form lForm in lForms)
                {
                    if (lForm != null && lForm.IsDisposed == false && lForm.IsHandleCreated == true && lForm.Visible == true && lForm.Modal == true)
                    {
                        return lForm;
                    }
                }
            }
            return null;
        }


        /// <summary>
        /// This and the three raisers below skip the event when there is no handler or the document
        /// is null.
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

        #region Project Path Detection

        /// <summary>
        /// True when the file name is D{...} or D%7b...%7d, and the text between the markers comes
        /// out. "D%7bABC%7d" (10 characters) gives Substring(4, 3) = "ABC", and "D{ABC}" gives
        /// Substring(2, 3) = "ABC". The markers must end the name, so a name with an extension
        /// after them gives false.
        /// </summary>
        internal bool ExtractPathFromProject(string pPath, out string nProjectPath)
        {
            nProjectPath = null;

            string lFileName = Path.GetFileName(pPath);

            if (lFileName.StartsWith("D%7b") && lFileName.EndsWith("%7d"))
            {
                //If the project is huge it may trim the control statements, it will look strange but this works.
                nProjectPath = lFileName.Substring(4, lFileName.Length - 7);
                return true;
            }
            else if (lFileName.StartsWith("D{") && lFileName.EndsWith("}"))
            {
                nProjectPath = lFileName.Substring(2, lFileName.Length - 3);
                return true;
            }
            else
            {
                return false;
            }
        }

        #endregion

        #region Formatting Helpers

        /// <summary>
        /// Only a full site match is formatted by its DMS; any other path is returned unchanged.
        /// </summary>
        public string FormatURIPath(string pPath)
        {
            ADMSConfig lMatchConfig;
            bool lPartial;
            if (String.IsNullOrEmpty(pPath) == false && GetSiteMatch(pPath, out lMatchConfig, out lPartial, false, true) == true && lPartial == false)
            {
                return lMatchConfig.DMS.FormatURIPath(pPath);
            }
            else
            {
                return pPath;
            }
        }

        #endregion

        #region Document-store contract of the main program

        public bool IsFileSelectedFromBrowserOrExplorer { get; set; }

        /// <summary>
        /// The core itself serves as the message sink.
        /// </summary>
        public Mirilix.Windows.IShowMessage MessageManager
        {
            get { return Redline.Core; }
        }

        /// <summary>
        /// Runs the delete synchronously and returns a task that has already completed.
        /// </summary>
        Task IWinDMSManager.Delete(ADMSConfig pADMSItem)
        {
            Delete(pADMSItem);
            return Task.FromResult(true);
        }

        IDocumentSource IWinDMSManager.CheckOutToSession(string pDMSFilePath)
        {
            return CheckOutToSession(pDMSFilePath);
        }

        /// <summary>
        /// Adapter from the interface signature to the public Open.
        /// </summary>
        Document IWinDMSManager.Open(string pFilePath, bool pHyperlink, bool pCheckDMSFile, out DocumentOpenResultEnu pOpenResult, Documents pOverrideDocuments, bool pOpenOverridePrompt, bool pReuseCoreDocuments, bool pActivateDocument, CancellationToken pCancellationToken)
        {
            return Open(pFilePath, pHyperlink, pCheckDMSFile, out pOpenResult, pOverrideDocuments, pOpenOverridePrompt);
        }

        DialogResult IWinDMSManager.OpenFilesDialog(string pInitialDirectory, bool pReadOnly, bool pMultiSelect, bool pUseActive, bool pFilterProjects, DMSFileFilterType pDMSFileFilter, out List<ADMSDocument> pDMSDocumentList, string pCustomExtension, bool pIsBatchOpen)
        {
            return OpenFilesDialog(pInitialDirectory, pReadOnly, pMultiSelect, pUseActive, pFilterProjects, pDMSFileFilter, out pDMSDocumentList, pCustomExtension);
        }

        DialogResult IWinDMSManager.SaveAsDialog(IWin32Window pOwner, IDMSSaveable pDocument, string pFileName, bool pPromptOverwrite, bool pUseDocumentNameForOverwrite, bool pUseActive, DMSFileFilterType pDMSFilter, out ADMSDocument pDMSDocument, string pCustomExtension)
        {
            // The source is cast with as, so an IDMSSaveable that is not a Document arrives as
            // null and skips the document-specific branches of SaveAsDialog.
            return SaveAsDialog(pOwner, pDocument as Document, pFileName, pPromptOverwrite, pUseDocumentNameForOverwrite, pUseActive, pDMSFilter, out pDMSDocument);
        }

        DialogResult IWinDMSManager.SaveAsDialog(IDMSSaveable pDocument, string pFileName, bool pPromptOverwrite, bool pUseDocumentNameForOverwrite, bool pUseActive, DMSFileFilterType pDMSFileFilter, out ADMSDocument pDMSDocument, string pCustomExtension)
        {
            return SaveAsDialog(pDocument as Document, pFileName, pPromptOverwrite, pUseDocumentNameForOverwrite, pUseActive, pDMSFileFilter, out pDMSDocument);
        }

        /// <summary>
        /// ParentWindow holds pOwner only while the inner call runs.
        /// </summary>
        public DialogResult SelectFoldersDialog(IWin32Window pOwner, ADMSFolder pInitialDMSFolder, bool pAllowWorkingOffline, string pTitle, out List<ADMSFolder> pDMSFolderList)
        {
            try
            {
                ParentWindow = pOwner;
                return SelectFoldersDialog(pInitialDMSFolder, pAllowWorkingOffline, pTitle, out pDMSFolderList);
            }
            finally
            {
                ParentWindow = null;
            }
        }

        /// <summary>
        /// The sites' folder dialogs pick one folder each, so the list holds the folder chosen, or
        /// is empty when none was.
        /// </summary>
        public DialogResult SelectFoldersDialog(ADMSFolder pInitialDMSFolder, bool pAllowWorkingOffline, string pTitle, out List<ADMSFolder> pDMSFolderList)
        {
            pDMSFolderList = new List<ADMSFolder>();

            ADMSFolder lDMSFolder;
            DialogResult lResult = SelectFolderDialog(pInitialDMSFolder, pAllowWorkingOffline, pTitle, out lDMSFolder);
            // The result is returned even when no folder came back, so callers should read the
            // dialog result and not only the list.
            if (lDMSFolder != null)
            {
                pDMSFolderList.Add(lDMSFolder);
            }

            return lResult;
        }

        /// <summary>
        /// Checks the basename of the given filename and determines if it's a GUID subfolder name.
        /// Raw database row and file names look like D%7b10D8AD9B-98AB-4586-8B6E-E8177F912612%7d or encoded
        /// as D{10D8AD9B-98AB-4586-8B6E-E8177F912612}.pdf.
        /// </summary>
        public bool IsGUIDBaseFileName(string pFileName, out string pGuidString)
        {
            return ExtractPathFromProject(pFileName, out pGuidString);
        }

        #endregion

        #region Session Caching

        /// <summary>
        /// Tests one bit: bit 2 is the value 4, so flags 7 give true and flags 3 give false.
        /// </summary>
        private bool FlagIsOn(int pFlags, int pBitPos)
        {
            //test if the bit at BitPos is on in Flags.
            return ((pFlags & (1 << pBitPos)) != 0);
        }

        #endregion

        /// <summary>
        /// A save source that is no DMS document: every name starts as the given file name, and
        /// saving hands the path to the supplied action (e.g. a summary written as a CSV file).
        /// </summary>
        public class Saveable : IDMSSaveable
        {
            /// <summary>
            /// Called with the temporary path that SaveAsTempFile receives.
            /// </summary>
            private readonly Action<string> _saveToPath;

            public IDocumentSource DMSDocument { get { return null; } }
            public string LocalFileName { get; set; }
            public string FullFileName { get; set; }
            public string DefaultSavePath { get; set; }
            public string BaseFileName { get; set; }
            public bool IsNew { get; set; }

            /// <summary>
            /// Every name starts as the given file name, and IsNew is true so the save path treats
            /// the source as never saved.
            /// </summary>
            public Saveable(Action<string> SaveToPath, string fileName)
            {
                _saveToPath = SaveToPath;
                IsNew = true;
                BaseFileName = fileName;
                DefaultSavePath = fileName;
                FullFileName = fileName;
                LocalFileName = fileName;
            }

            /// <summary>
            /// Returns true whatever the action does; an exception thrown by the action reaches the
            /// caller.
            /// </summary>
            public bool SaveAsTempFile(string pTmpFileName, Document.SaveTypeEnum pSaveType)
            {
                _saveToPath(pTmpFileName);
                return true;
            }
        }
    }
}
