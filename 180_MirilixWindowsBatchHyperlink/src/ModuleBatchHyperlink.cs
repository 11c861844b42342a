/*
 * Adds a batch hyperlink command to the application menu and keeps its user options between
 * sessions. Initialize registers the module with the preference manager, sets default option
 * values and installs a menu item. That item's drop-down is rebuilt each time it opens, with New,
 * Open, the current set when one is loaded, and up to five recent configuration files. A click
 * builds a BatchSearchController and walks it through a select-files dialog, a progress pass that
 * verifies link destinations, a manage-links dialog and a run pass with a summary, where a No
 * result goes back one step. LoadUserSettings and SaveUserSettings read and write the same element
 * names, and the controller is disposed when the click handler finishes.
 */
using Mirilix.Core.Localization.Properties;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.IO;
using DradeZa.APreferences;
using DradeZa.Util;
using Mirilix.Windows.DMS;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.Dock;
using Mirilix.Windows.Menu;
using Mirilix.Windows.Modules;
using Mirilix.Windows.Support.Search;
using Mirilix.Windows.Tabs;
using Mirilix.Windows.Tabs.PageSet;
using Mirilix.Windows.UI.WinForms.Controls;
using Mirilix.Windows.User;
using Mirilix.Windows.View.Input;
using Mirilix.Windows.View.Input.Get;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;

namespace Mirilix.Windows.BatchHyperlink
{
    /// <summary>
    /// Bit flags stored as their integer value under ScanMode. PageLabelOrFilename is 12, the sum
    /// of PageLabel 4 and Filename 8, so it carries both bits.
    /// </summary>
    [Flags]
    public enum AutoScanMode
    {
        PageRegion = 1,
        SetSettings = 2,
        PageLabel = 4,
        Filename = 8,
        PageLabelOrFilename = 12,
    };

    /// <summary>
    /// Saved as its integer value under FilterMode, so renumbering these members changes how
    /// settings already on disk are read back.
    /// </summary>
    public enum FilterMode
    {
        FirstFromStart = 0,
        FirstFromEnd = 1,
        NoFilter = 2,
    }

    /// <summary>
    /// Registered as the handler for the BatchHyperlinkSettings preference block. The public
    /// properties below are the option values that LoadUserSettings fills and SaveUserSettings
    /// writes.
    /// </summary>
    public class ModuleBatchHyperlink : AModule, Mirilix.Types.Core.Interfaces.IUserSettings
    {
        /// <summary>
        /// Assigned in Initialize, so Module returns null until Initialize has run.
        /// </summary>
        private static ModuleBatchHyperlink s_oModule;
        static ModuleBatchHyperlink() { }
        public static ModuleBatchHyperlink Module { get { return s_oModule; } }

        //XELement key constants
        private const string KEY_BATCHHYPERLINKSETTINGS = "BatchHyperlinkSettings";
        /// <summary>
        /// Element names shared by LoadUserSettings and SaveUserSettings; renaming one means values
        /// saved under the old name are no longer found.
        /// </summary>
        private const string KEY_BATCHHYPERLINKCONFIGS = "RecentBatchHyperlinkConfigs";
        private const string KEY_PATH = "Path";
        private const string KEY_SCANSETTINGS = "ScanSettings";
        private const string KEY_CASESENSITIVE = "CaseSensitive";
        private const string KEY_WHOLEWORDSONLY = "WholeWordsOnly";
        private const string KEY_HIGHLIGHTHYPERLINKS = "HighlightHyperlinks";
        private const string KEY_HIGHLIGHTCOLOR = "HighlightColor";
        private const string KEY_LINEWIDTH = "LineWidth";
        private const string KEY_BORDERSTYLE = "BorderStyle";
        private const string KEY_FLATTENHYPERLINKS = "FlattenHyperlinks";
        private const string KEY_HYPERLINKBEHAVIOR = "HyperlinkBehavior";
        private const string KEY_LINKOPTIONS = "LinkOptions";
        private const string KEY_FILTERMODE = "FilterMode";
        private const string KEY_FILTERCHAR = "FilterChar";
        private const string KEY_SCANMODE = "ScanMode";

        /// <summary>
        /// Obtained at the end of Initialize and used by RunBatchLink, so a run depends on
        /// Initialize having completed.
        /// </summary>
        private IAnalytics _analytics;

        #region Custom Batch Hyperlink Module settings properties
        /// <summary>
        /// Ordered oldest first. AddRecentBatchConfig appends and caps the list at five, and the
        /// drop-down shows it in reverse so the newest entry is on top.
        /// </summary>
        public List<String> RecentBatchConfigs
        {
            get;
            set;
        }
        public Boolean CaseSensitive
        {
            get;
            set;
        }
        public Boolean WholeWordsOnly
        {
            get;
            set;
        }
        public Boolean HighlightHyperlinks
        {
            get;
            set;
        }
        /// <summary>
        /// Persisted as its 32-bit ARGB integer.
        /// </summary>
        public Color HighlightColor
        {
            get;
            set;
        }
        /// <summary>
        /// Persisted with the current culture's decimal format, which is why LoadUserSettings has a
        /// fallback parse.
        /// </summary>
        public decimal LineWidth
        {
            get;
            set;
        }
        /// <summary>
        /// Stored and reloaded as a plain integer with no range check.
        /// </summary>
        public int BorderStyle
        {
            get;
            set;
        }
        public Boolean FlattenHyperlinks
        {
            get;
            set;
        }
        public HyperlinkBehaviorEnum HyperlinkBehavior
        {
            get;
            set;
        }
        public AutoScanMode AutoScanMode
        {
            get;
            set;
        }
        public FilterMode FilterMode
        {
            get;
            set;
        }
        public char FilterCharacter
        {
            get;
            set;
        }
        #endregion

        #region BatchLink specific stuff
        /// <summary>
        /// Sets the static instance first so Module is available to anything Register or the menu
        /// handlers reach.
        /// </summary>
        public override void Initialize()
        {
            s_oModule = this;
            //Register.  NOTE THAT THIS MUST BE DONE BEFORE USING ANY SETTINGS.
            Redline.Core.PreferenceManager.Register(KEY_BATCHHYPERLINKSETTINGS, this, true);

            // Don't want to use the default settings...we'll use whatever was saved when the app
            // was closed the last time.
            this.RecentBatchConfigs = new List<string>();

            // also reset all the other search options

            this.AutoScanMode = AutoScanMode.Filename;
            // LoadUserSettings replaces each of these defaults only when the matching element is
            // present and parses.
            this.FilterMode = FilterMode.NoFilter;
            this.FilterCharacter = ' ';
            this.CaseSensitive = false;
            this.WholeWordsOnly = true;
            this.HighlightHyperlinks = false;
            this.HighlightColor = Color.Yellow;
            this.LineWidth = 1;
            this.BorderStyle = 0;
            this.FlattenHyperlinks = false;
            this.HyperlinkBehavior = HyperlinkBehaviorEnum.OpenInNewTab;

            // need to do 2 menus, because our menus have to be re-created everytime they are shown, which will lose the events
            // that previous versions of us could have attached
            var mnuItemBatch = new NorraReltripMenuItem(Resources.StrLink, "Hyperlink");
            // The drop-down is rebuilt by this handler on every open, so the placeholder child
            // added next is cleared the first time the menu opens.
            mnuItemBatch.DropDownOpening += new EventHandler(m_oToolStripMenuItem_DropDownOpening);
            // Gives the item a child so it opens as a drop-down, which is what raises
            // DropDownOpening.
            mnuItemBatch.DropDownItems.Add(Resources.StrNewBatchSearch);

            ToolStripMenuItem oDeprecatedMenuItemBatch = new ToolStripMenuItem(Resources.StrLink, Mirilix.Windows.Properties.Resources.hyperlink);
            oDeprecatedMenuItemBatch.DropDownOpening += new EventHandler(m_oToolStripMenuItem_DropDownOpening);
            oDeprecatedMenuItemBatch.DropDownItems.Add(Resources.StrNewBatchSearch);

            MenuManager mnuManager = Revu.Application.MenuManager;
            // Only mnuItemBatch is placed in the menu, under the batch hyperlink key.
            mnuManager.EmplaceMenu(MenuManager.BatchHyperlinkMenuKey, mnuItemBatch);

            _analytics = UtilitiesFactory.Worker.GetAnalytics();
        }

        /// <summary>
        /// Moves an existing path to the end instead of duplicating it, and drops the oldest entry
        /// at five. For example, adding c to [a,b,c,d,e] gives [a,b,d,e,c], and adding f to
        /// [a,b,c,d,e] gives [b,c,d,e,f]. Matching uses exact, case-sensitive string equality.
        /// </summary>
        public void AddRecentBatchConfig(String pFilename)
        {
            if (RecentBatchConfigs.Contains(pFilename))
                RecentBatchConfigs.Remove(pFilename);
            if (RecentBatchConfigs.Count >= 5)
                RecentBatchConfigs.RemoveAt(0);
            RecentBatchConfigs.Add(pFilename);
        }

        /// <summary>
        /// Walks from the end so RemoveAt does not shift entries that have not yet been checked.
        /// </summary>
        private void CheckRecentBatchConfigList()
        {
            for (int i = RecentBatchConfigs.Count - 1; i >= 0; i--)
            {
                AFileSource oFSrcCurConfig = UtilitiesFactory.Worker.CreateFileSourceFactory().Create(RecentBatchConfigs[i], false);
                if (!oFSrcCurConfig.FileExists())
                    RecentBatchConfigs.RemoveAt(i);
            }
        }

        /// <summary>
        /// Rebuilds the whole drop-down each time it opens, so the recent list and the Current Set
        /// entry reflect the state at that moment.
        /// </summary>
        void m_oToolStripMenuItem_DropDownOpening(object sender, EventArgs e)
        {
            ToolStripMenuItem oMenu = sender as ToolStripMenuItem;

            // Subscribed on every open; DropDown_Closing removes the handler once the drop-down
            // really closes, so handlers do not pile up.
            oMenu.DropDown.Closing += DropDown_Closing;

            //clear dropdown items first, then add the new & open items
            oMenu.DropDownItems.Clear();

            ToolStripMenuItem oMenuItem = null;
            oMenuItem = new NorraReltripMenuItem(Resources.strNew);
            oMenuItem.Click += m_oToolStripItemClick;
            oMenu.DropDownItems.Add(oMenuItem);
            oMenuItem = new NorraReltripMenuItem(Resources.StrOpen);
            oMenuItem.Click += m_oToolStripItemClick;
            oMenu.DropDownItems.Add(oMenuItem);


            // The Current Set entry is offered only when the Sets dock tab is loaded and has a
            // page set file.
            PageSetBEXFile oCurrentPageSetBEXFile = null;
            if (Redline.Core.DockTabLookup.IsLoaded("Sets"))
            {
                var oDockTab = Redline.Core.DockTabLookup["Sets"] as DockTabPageSet;
                oCurrentPageSetBEXFile = oDockTab.PageSetBEXFile;
            }
            if (oCurrentPageSetBEXFile != null)
            {
                oMenu.DropDownItems.Add(new NorraReltripSeparator());
                oMenuItem = new NorraReltripMenuItem(Resources.StrCurrentSet);
                oMenuItem.Click += m_oToolStripItemClick;
                oMenu.DropDownItems.Add(oMenuItem);
            }

            // Drops configurations whose files no longer exist before listing them, so the list
            // never shows a dead entry.
            CheckRecentBatchConfigList();
            if (RecentBatchConfigs.Count > 0)
                oMenu.DropDownItems.Add(new NorraReltripSeparator());
            // Reverse order puts the most recently added file first.
            for (int i = RecentBatchConfigs.Count - 1; i >= 0; i--)
            {
                string sRecentFile = RecentBatchConfigs[i];
                string sFilename = System.IO.Path.GetFileNameWithoutExtension(sRecentFile);

                // Each recent entry has a Delete button. The full path is kept in ToolTipText, and
                // both the delete handler and the click handler identify the file by it.
                var oMenuItemDynamic = new NorraReltripMenuItemWithButton("Delete", false);
                oMenuItemDynamic.Text = sFilename;
                oMenuItemDynamic.ToolTipText = sRecentFile; 
                oMenuItemDynamic.OnButtonClicked = this.m_oCloseClicked;

                oMenuItemDynamic.MouseDown += new MouseEventHandler(tsmib_MouseDown);
                oMenuItemDynamic.Click += m_oToolStripItemClick;
                oMenu.DropDownItems.Add(oMenuItemDynamic);
            }
        }

        /// <summary>
        /// Records whether the press landed on the Delete button, so the drop-down can be kept open
        /// for the button's click.
        /// </summary>
        private void tsmib_MouseDown(object sender, MouseEventArgs e)
        {
            var oMenuItemDynamic = (NorraReltripMenuItemWithButton)sender;

            // Set m_bCloseMouseDown when the X close button is pressed
            if (oMenuItemDynamic.ButtonRectangle.Contains(e.Location))
                m_bCloseMouseDown = true;
            else
                m_bCloseMouseDown = false;
        }

        void DropDown_Closing(object sender, ToolStripDropDownClosingEventArgs e)
        {
            // A press on the Delete button cancels the close, so the menu stays open and the item
            // is not disposed before m_oCloseClicked runs.
            if(m_bCloseMouseDown)
            {
                // Hold off calling Dispose on the ToolStripItem
                e.Cancel = true;
                return;
            }

            // Remove the closing event handler when the drop down isn't being used. We don't want to
            // keep holding a reference to the drop down since it prevents garbage collection and causes
            // the next l;ine to crash.
            ToolStripDropDownMenu ownedDropDown = (ToolStripDropDownMenu)sender;
            // Unsubscribes through the owner item's drop-down, which is the same object the
            // handler was attached to on opening.
            ToolStripMenuItem oOwnerItem = ownedDropDown.OwnerItem as ToolStripMenuItem;
            oOwnerItem.DropDown.Closing -= DropDown_Closing;
        }

        /// <summary>
        /// Removes the first path from the end that matches the item's tooltip, then disables the
        /// item instead of rebuilding the menu. The flag is reset so the next close goes through.
        /// </summary>
        void m_oCloseClicked(object sender, EventArgs e)
        {

            NorraReltripMenuItemWithButton oMenu = (NorraReltripMenuItemWithButton)sender;
            var oMenuItem = oMenu.OwnerItem as ToolStripMenuItem;
            //find and remove the value from the list.
            for (int i = RecentBatchConfigs.Count - 1; i >= 0; i--)
            {
                if (RecentBatchConfigs[i].Equals(oMenu.ToolTipText))
                {
                    RecentBatchConfigs.RemoveAt(i);
                    oMenu.Disable();
                    break;
                }
            }
            m_bCloseMouseDown = false;
        }

        /// <summary>
        /// Set by tsmib_MouseDown, read by DropDown_Closing and cleared by m_oCloseClicked.
        /// </summary>
        private bool m_bCloseMouseDown = false;

        /// <summary>
        /// Dispatches on the clicked item's caption. New, Open and Current Set are matched against
        /// resource strings, and any other caption is treated as a recent file whose path is in the
        /// tooltip.
        /// </summary>
        void m_oToolStripItemClick(object sender, EventArgs e)
        {
            // Ignored while an IGetPDF interaction is active.
            if (Redline.Core.InputManager.CurrentInteraction is IGetPDF)
                return;

            ToolStripMenuItem item = (ToolStripMenuItem)sender;
            // Closes the menu before any modal dialog opens.
            item.HideDropDown();
            item.GetCurrentParent().Hide();

            BatchSearchController oController = null;

            try
            {
                if (item.Text == Resources.strNew)
                {
                    oController = new BatchSearchController();
                    ShowSelectFiles(oController);
                }
                else if (item.Text == Resources.StrOpen)
                {
                    List<ADMSDocument> files = null;
                    // OK returns the chosen documents. Retry falls back to the standard file
                    // dialog below, and any other result is treated as cancel.
                    var result = Redline.Core.DMSManager.OpenFilesDialog(Keg.InitialOpenDirectory, true, false, false, false, DMSFileFilterType.SaxXML, ref files);
                    switch (result)
                    {
                        case DialogResult.OK:
                            // Only the first selected file is used.
                            string sFilename = files.First().LocalFileName;

                            oController = new BatchSearchController();
                            // The file must end in .xml, compared without regard to case, and load
                            // successfully. Otherwise an error is shown and the user is sent to
                            // file selection with the fresh controller.
                            if (sFilename.EndsWith(".xml", StringComparison.OrdinalIgnoreCase) && oController.LoadData(sFilename))
                            {
                                // A canceled verification returns here, and the finally block
                                // still refreshes and disposes the controller.
                                if (!DoUpdateSkeletons(oController, true))
                                    return;
                                ShowManageLinks(oController, true);
                            }
                            else //couldn't load
                            {
                                Redline.Core.DoErrorMessage(Resources.StrErrorLoadingBatchLinkConfig);
                                ShowSelectFiles(oController);
                            }
                            break;
                        case DialogResult.Retry:
                            OpenFileDialog ofd = new OpenFileDialog();
                            ofd.CheckFileExists = true;
                            ofd.Filter = Resources.StrFilterXML;

                            // A canceled dialog or an empty file name ends the command without
                            // creating a controller.
                            if (ofd.ShowDialog(Redline.Core.ParentWindow) != DialogResult.OK || (ofd.FileName == string.Empty))
                                return;
                            oController = new BatchSearchController();
                            // No extension check on this path; only the dialog filter limits the
                            // choice.
                            if (oController.LoadData(ofd.FileName))
                            {
                                if (!DoUpdateSkeletons(oController, true))
                                    return;
                                ShowManageLinks(oController, true);
                            }
                            else //couldn't load
                            {
                                Redline.Core.DoErrorMessage(Resources.StrErrorLoadingBatchLinkConfig);
                                ShowSelectFiles(oController);
                            }
                            break;
                        default:
                            break; // cancel
                    }
                }
                else if (item.Text == Resources.StrCurrentSet)
                {
                    // Builds the controller straight from the loaded page set and skips the
                    // verification pass. The list is not sorted to show errors first.
                    var oDockTab = Redline.Core.DockTabLookup["Sets"] as DockTabPageSet;
                    var oCurrentPageSetBEXFile = oDockTab.PageSetBEXFile;
                    oController = new BatchSearchController(oCurrentPageSetBEXFile);
                    ShowManageLinks(oController, false);
                }
                else //recent
                {
                    oController = new BatchSearchController();
                    // If the recent file fails to load, nothing is shown and no error is reported.
                    if (oController.LoadData(item.ToolTipText))
                    {
                        if (!DoUpdateSkeletons(oController, true))
                            return;
                        ShowManageLinks(oController, true);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from the dialogs, loading or running is reported by its message,
                // and the finally block still runs.
                PDFUtil.Report.Err(ex.Message);
            }
            finally
            {
                if (oController != null)
                {
                    // Refreshes the view only if the controller changed the active document, then
                    // releases the controller in every outcome.
                    if (oController.ActiveDocModified)
                        Redline.Core.RefreshDocument();
                    oController.Dispose(); //done with things
                }
            }
        }

        /// <summary>
        /// OK runs the batch, No goes back to file selection, and any other result ends the flow.
        /// ShowManageLinks and ShowSelectFiles call each other, so each back-and-forth step nests
        /// one call deeper.
        /// </summary>
        private void ShowManageLinks(BatchSearchController pController, bool pSortToShowErrors = false)
        {
            var oDlg = new DialogBatchSearch(pController, pSortToShowErrors);
            var oResult = oDlg.ShowDialogWithRetry(Redline.Core.ParentWindow);
            switch (oResult)
            {
                case DialogResult.OK://Run
                    RunBatchLink(pController);
                    break;
                case DialogResult.No://previous
                    ShowSelectFiles(pController);
                    break;
            }
        }

        /// <summary>
        /// Any result other than OK ends the flow without running.
        /// </summary>
        private void ShowSelectFiles(BatchSearchController pController)
        {
            var oDlg = new DialogBatchLinkSelectFiles(pController);
            var oResult = oDlg.ShowDialog(Redline.Core.ParentWindow);
            if (oResult == DialogResult.OK)
            {
                bool bOk = true;
                // Verification runs again only when the file selection changed.
                if (pController.SearchListChagned)
                {
                    // We need to cache our search actions in case we need to restore them after mucking about.
                    pController.Data.CacheSearchActions();
                    // ResetSearchActionsCache receives true only after a canceled verification,
                    // which per the comment above is the case where the cached actions are needed
                    // back.
                    bOk = DoUpdateSkeletons(pController, false);
                    pController.Data.ResetSearchActionsCache(!bOk);
                }
                // After a canceled verification the user is returned to file selection instead of
                // the link list.
                if (bOk)
                    ShowManageLinks(pController, true);
                else
                    ShowSelectFiles(pController);
            }
        }

        private void RunBatchLink(BatchSearchController pController)
        {
            // Progress runs from 0 to 100. The controller's DoRun does the work and
            // OnProgressCancel handles the cancel request.
            var oProgress = new DialogProgressViewModel (
                Resources.StrBatchLink,
                true,
                0, 100);
            oProgress.Message = Resources.StrCreatingHyperlinks;
            oProgress.OnProgressProcess += pController.DoRun;
            oProgress.OnProgressCancel += pController.OnProgressCancel;
            oProgress.RunProgressTask(false);

            // The summary is read right after RunProgressTask returns, so the counts come from the
            // run that just ended.
            BatchSearchSummary oSummary = pController.GetSummary();
            DialogBatchLinkSummary oDlg = new DialogBatchLinkSummary(oSummary);

            DialogResult oResult = oDlg.ShowDialog(Redline.Core.ParentWindow);
            // No reopens the link list without error sorting. Running again from there nests
            // another RunBatchLink call.
            if(oResult==System.Windows.Forms.DialogResult.No)
            {
                //Show list again
                ShowManageLinks(pController);
            }

            // Tracked once per RunBatchLink call, after the summary dialog and any reopened list,
            // with the created count taken from this run's summary.
            _analytics.EventTrack(AnalyticsCategory.Interface, "BatchLink");
            _analytics.EventTrackNum(AnalyticsCategory.Interface, "BatchLinksCreated", oSummary.CreatedCount);
        }

        /// <summary>
        /// Uses explicit progress bar to update skeletons for every doc in controller
        /// Assumes everything in controller is valid
        /// </summary>
        /// <param name="pController">batch search controller</param>
        /// <returns>success</returns>
        internal static bool DoUpdateSkeletons(BatchSearchController pController, bool pAddExistingLocations)
        {
            // For a freshly loaded configuration, every stored location is reported as newly added
            // so that all of its links go through verification.
            if (pAddExistingLocations)
                pController.OnSearchLocationsAdded(pController.Data.SearchLocations);

            return UpdateSkeletonsWithProgress(pController, Redline.Core.ParentWindow);
        }

        /// <summary>
        /// With no search actions, only the changed-location record is cleared and the result is
        /// true. Otherwise the result is false exactly when the user canceled the verification
        /// progress.
        /// </summary>
        internal static bool UpdateSkeletonsWithProgress(BatchSearchController pController, System.Windows.Forms.IWin32Window pParent)
        {
            if (pController.Data.SearchActions.Any())
            {
                var oProgress = new DialogProgressViewModel
                   (Resources.StrVerifyingLinkDestinations, true, 0, 100);
                oProgress.OnProgressProcess += pController.VerifySearchActions;
                oProgress.OnProgressCancel += pController.OnProgressCancel;
                oProgress.RunProgressTask(false);
                return !pController.WasCanceled;
            }
            else
            {
                pController.ClearChangedLocations();
                return true;
            }
        }
        #endregion

        #region AModule
        /// <summary>
        /// The module is available only when BestCode equals the Pro or Complete edition value.
        /// </summary>
        public override bool Validate()
        {
            return Redline.Core.BestCode == (int)Redline.Core.Edition.Pro ||
                Redline.Core.BestCode == (int)Redline.Core.Edition.Complete;
        }

        public override string Name
        {
            get
            {
                return "BatchHyperlink";
            }
        }

        /// <summary>
        /// Nothing is registered here; the module's only entry point is the menu item installed in
        /// Initialize.
        /// </summary>
        public override void RegisterFeatures(FeatureManager pFeatureManager)
        {
        }

        public override void RegisterDockTabs(DockTabs dockTabs)
        {
        }

        public override void RegisterInteractions(InputManager pInputManager)
        {
        }

        public override void RefreshDisplay()
        {
        }
        #endregion

        #region IUserSettings
        /// <summary>
        /// The recent list is rebuilt from scratch, keeping only paths whose files still exist.
        /// This runs outside the try block, so a bad option value cannot lose it.
        /// </summary>
        public void LoadUserSettings(XElement pXel)
        {
            #region Recent configs
            RecentBatchConfigs = new List<string>();
            IEnumerable<XElement> oBArrayCfgs = pXel.Elements(KEY_BATCHHYPERLINKCONFIGS).Elements(KEY_PATH);
            if (oBArrayCfgs != null)
                foreach (var curConfig in oBArrayCfgs)
                {
                    AFileSource oFSrcCurConfig = UtilitiesFactory.Worker.CreateFileSourceFactory().Create(curConfig.Value, false);
                    if (oFSrcCurConfig.FileExists())
                        RecentBatchConfigs.Add(curConfig.Value);
                }
            #endregion

            // The first value that fails to parse stops all later reads and is reported silently.
            // For example, a FilterMode of "abc" throws in int.Parse, so FilterCharacter, ScanMode
            // and all link options keep their current values.
            try
            {
                #region Scanning settings

                XElement oSearchSettings = pXel.Element(KEY_SCANSETTINGS);

                if(oSearchSettings != null) // will be null when loading defaults
                {

                    XElement oSettingsElement = oSearchSettings.Element(KEY_FILTERMODE);
                    if (oSettingsElement != null)
                        this.FilterMode = (FilterMode)(int.Parse(oSettingsElement.Value));

                    oSettingsElement = oSearchSettings.Element(KEY_FILTERCHAR);
                    // Takes only the first character; an empty element leaves the current value in
                    // place.
                    if (oSettingsElement != null && oSettingsElement.Value.Length > 0)
                        this.FilterCharacter = oSettingsElement.Value[0];

                    oSettingsElement = oSearchSettings.Element(KEY_SCANMODE);
                    if (oSettingsElement != null)
                        this.AutoScanMode = (AutoScanMode)(int.Parse(oSettingsElement.Value));
                }

                #endregion

                #region Link options

                XElement oLinkOptions = pXel.Element(KEY_LINKOPTIONS);

                if(oLinkOptions != null) // will be null when loading defaults
                {

                    XElement oSettingsElement = oLinkOptions.Element(KEY_CASESENSITIVE);
                    // Boolean.Parse accepts the "True" and "False" text that SaveUserSettings
                    // writes with bool.ToString.
                    if (oSettingsElement != null)
                        this.CaseSensitive = Boolean.Parse(oSettingsElement.Value);

                    oSettingsElement = oLinkOptions.Element(KEY_WHOLEWORDSONLY);
                    if (oSettingsElement != null)
                        this.WholeWordsOnly = Boolean.Parse(oSettingsElement.Value);

                    oSettingsElement = oLinkOptions.Element(KEY_HYPERLINKBEHAVIOR);
                    if (oSettingsElement != null)
                        this.HyperlinkBehavior = (HyperlinkBehaviorEnum)(int.Parse(oSettingsElement.Value));

                    oSettingsElement = oLinkOptions.Element(KEY_HIGHLIGHTHYPERLINKS);
                    if (oSettingsElement != null)
                        this.HighlightHyperlinks = Boolean.Parse(oSettingsElement.Value);

                    oSettingsElement = oLinkOptions.Element(KEY_HIGHLIGHTCOLOR);
                    // Reads the signed ARGB integer written by ToArgb. The default Yellow, for
                    // example, is stored as -256, which is 0xFFFFFF00.
                    if (oSettingsElement != null)
                        this.HighlightColor = System.Drawing.Color.FromArgb(int.Parse(oSettingsElement.Value));

                    oSettingsElement = oLinkOptions.Element(KEY_LINEWIDTH);
                    // Saved with the current culture; a value saved under a culture whose decimal
                    // separator is the other of comma and dot is read as well.
                    decimal dLineWidth;
                    // For example, "1.5" read under a comma culture fails the Float parse, because
                    // a dot is not allowed there, then parses as 1.5 invariantly. "1,5" read under
                    // a dot culture fails, becomes "1.5" and gives 1.5. If both parses fail, the
                    // exception goes to the catch below.
                    if (oSettingsElement != null)
                        this.LineWidth = decimal.TryParse(oSettingsElement.Value, NumberStyles.Float, CultureInfo.CurrentCulture, out dLineWidth)
                            ? dLineWidth
                            : decimal.Parse(oSettingsElement.Value.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture);

                    oSettingsElement = oLinkOptions.Element(KEY_BORDERSTYLE);
                    if (oSettingsElement != null)
                        this.BorderStyle = int.Parse(oSettingsElement.Value);

                    oSettingsElement = oLinkOptions.Element(KEY_FLATTENHYPERLINKS);
                    if (oSettingsElement != null)
                        this.FlattenHyperlinks = Boolean.Parse(oSettingsElement.Value);
                }
                #endregion
            }
            catch (Exception )
            {
                // Parse failures are logged without a message box, and the options not yet read
                // keep their previous values.
                PDFUtil.Report.MsgSilent("error parsing batch link module settings");
            }
        }

        /// <summary>
        /// Writes the same element names that LoadUserSettings reads. Enums and the color are
        /// stored as integers, and booleans and the decimal as their ToString text.
        /// </summary>
        public void SaveUserSettings(XmlWriter pXmlTextWriter)
        {
            //Save RECENT list before prefs such that it loads first

            pXmlTextWriter.WriteStartElement(KEY_BATCHHYPERLINKCONFIGS);
            foreach (string file in RecentBatchConfigs)
            {
                pXmlTextWriter.WriteStartElement(KEY_PATH);
                // Paths are written as CDATA, so characters such as ampersands need no escaping.
                pXmlTextWriter.WriteCData(file);
                pXmlTextWriter.WriteEndElement();
            }
            pXmlTextWriter.WriteEndElement();

            // Scanning settings

            pXmlTextWriter.WriteStartElement(KEY_SCANSETTINGS);
            // Enums are stored as integers to match the int.Parse casts on load.
            pXmlTextWriter.WriteElementString(KEY_SCANMODE, ((int)this.AutoScanMode).ToString());
            pXmlTextWriter.WriteElementString(KEY_FILTERMODE, ((int)this.FilterMode).ToString());
            pXmlTextWriter.WriteStartElement(KEY_FILTERCHAR);
            // The filter character is wrapped in CDATA, and on load only its first character is
            // taken.
            pXmlTextWriter.WriteCData(FilterCharacter.ToString());
            pXmlTextWriter.WriteEndElement();
            pXmlTextWriter.WriteEndElement();

            // Link options
            pXmlTextWriter.WriteStartElement(KEY_LINKOPTIONS);
            // bool.ToString yields "True" or "False", which Boolean.Parse reads back.
            pXmlTextWriter.WriteElementString(KEY_CASESENSITIVE, CaseSensitive.ToString());
            pXmlTextWriter.WriteElementString(KEY_WHOLEWORDSONLY, WholeWordsOnly.ToString());
            pXmlTextWriter.WriteElementString(KEY_HYPERLINKBEHAVIOR, ((int)HyperlinkBehavior).ToString());

            pXmlTextWriter.WriteElementString(KEY_HIGHLIGHTHYPERLINKS, HighlightHyperlinks.ToString());
            pXmlTextWriter.WriteElementString(KEY_HIGHLIGHTCOLOR, HighlightColor.ToArgb().ToString());
            // Uses the current culture, so the decimal separator depends on the machine that saved
            // it; the load fallback handles either comma or dot.
            pXmlTextWriter.WriteElementString(KEY_LINEWIDTH, LineWidth.ToString());
            pXmlTextWriter.WriteElementString(KEY_BORDERSTYLE, BorderStyle.ToString());
            pXmlTextWriter.WriteElementString(KEY_FLATTENHYPERLINKS, FlattenHyperlinks.ToString());

            pXmlTextWriter.WriteEndElement();
        }
        #endregion
    }
}
