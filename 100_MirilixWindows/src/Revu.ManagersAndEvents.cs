/*
 * Part of the main window class: it exposes the form's feature managers, keeps the toolbars, menus
 * and views up to date, and handles events raised by documents, input, preferences and page sets.
 * Document switches, saves and openings flow through the handlers near the end, which reset the
 * current interaction, clear annotation focus and rebuild the Revert menu from the active
 * document's revisions. Work that may run off the UI thread is sent back through the invoker
 * returned by GetInvoker: asynchronously for the Revert menu, synchronously for the locked-file
 * question. Pen plug-in resets, startup web tabs, the recent-files load and batch matching of page
 * sets each follow a fixed order of checks that the comments below trace.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Mirilix.Core.Application.Rendering.RenderServices;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Extensions;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Core.Utilities.Redline;
using Mirilix.FeatureFlags.Core;
using Mirilix.MIP;
using DradeZa;
using static DradeZa.APreferences;
using DradeZa.OptionalContent;
using DradeZa.Security;
using DradeZa.Util;
using Mirilix.Revu.Model.Core.Enums;
using Mirilix.Types.Core.Interfaces;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.Dialogs.BatchMatch;
using Mirilix.Windows.Dialogs.CompareDocuments;
using Mirilix.Windows.Dialogs.DocumentSecurity;
using Mirilix.Windows.Dialogs.Layers;
using Mirilix.Windows.Menu;
using Mirilix.Windows.Profiles;
using Mirilix.Windows.Recents;
using Mirilix.Windows.Support;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Windows.Support.Preferences;
using Mirilix.Windows.Tabs;
using Mirilix.Windows.Tabs.PropertyPanels.Hatch;
using Mirilix.Windows.Tabs.PropertyPanels.Line;
using Mirilix.Windows.Tools;
using Mirilix.Windows.UI.WinForms.Controls;
using Mirilix.Windows.View;
using Mirilix.Windows.View.DocumentTab.PDFTab;
using Mirilix.Windows.View.DocumentTab.WebTab;
using Mirilix.Windows.View.Input.Add;
using Mirilix.Windows.View.Input.Edit;
using Mirilix.Windows.View.MarkupButtons.PhotoPreview;
using Mirilix.Windows.Workflows;
using Mirilix.Framework.Dialogs;
using Mirilix.Framework.Support.Preferences;
using Mirilix.Framework.View.MarkupButtons.PhotoPreview;
using Mirilix.Redline;
using BBDialogResult = Mirilix.Core.Utilities.GUI.BBDialogResult;
using IPhotoPreviewModelFactory = Mirilix.Windows.View.MarkupButtons.PhotoPreview.IPhotoPreviewModelFactory;
using Mirilix.Redline.Support.Defaults;
using Mirilix.Redline.Support.Templates;
using DockTabProperties = Mirilix.Redline.DockTabs.DockTabProperties;

namespace Mirilix.Windows
{
    using Redline = Mirilix.Framework.Redline;
    using PreferenceManager = Mirilix.Windows.Support.Preferences.PreferenceManager;

    public partial class Revu : Redline, IUserSettings, IParentForm, IPhotoPreviewModelFactory
    {
        #region Toolbar Managers

        /// <summary>
        /// Each accessor returns its backing field as it stands, so callers get whatever instance
        /// the form created for that feature.
        /// </summary>
        public MenuManager MenuManager => m_oMenuManager;
        internal AnnotationToolbarManager AnnotationToolbarManager => m_oAnnotationToolbarManager;
        internal RecentFileManager RecentFileManager => m_oRecentFileManager;

        internal ComparisonSettingsManager ComparisonSettingsManager => _comparisonSettingsManager;

        public LegendWizard LegendWizard => m_oLegendWizzrd;

        public DefaultsManager DefaultsManager => m_oDefaultsManager;
        internal ClipboardManager ClipboardManager => m_oClipboardManager;
        internal TemplateManager TemplateManager => m_oTemplateManager;
        internal HatchSetManager HatchSetManager => m_oHatchSetManager;
        internal LineSetManager LineSetManager => m_oLineSetManager;

        public AnnotationPropertyManager AnnotationPropertyManager => m_oAnnotationPropertyManager;
        internal AnnotationStateManager AnnotationStateManager => m_oAnnotationStateManager;
        internal DocSecurityPolicyManager DocSecurityPolicyManager => m_oDocSecurityPolicyManager;
        internal BarManager BarManager => m_oBarManager;
        public EulaManager EulaManager => m_oEulaManager;
        internal Dialogs.Redaction.RedactionManager RedactionManager => _redactionManager;
        internal Dialogs.OCR.OCRManager OCRManager => _ocrManager;
        internal Dialogs.BatchHyperlink.BatchHyperlinkManager BatchHyperlinkManager => _batchHyperlinkManager;
        internal Dialogs.AcroForms.eXtreme.AcroformsManager AcroformsManager => _acroformsManager;
        internal Dialogs.Script.ScriptManager ScriptManager => _scriptManager;
        internal Dialogs.Bookmarks.eXtreme.BookmarksManager BookmarksManager => _bookmarksManager;
        internal Dialogs.BatchSlipsheet.BatchSlipsheetManager BatchSlipsheetManager => _batchSlipsheetManager;
        public IWheelManager WheelManager => m_oWheelManager;
        public RenderService RenderService => _renderService;

        public ProtectedDocuments ProtectedDocuments => m_oProtectedDocuments;

        /// <summary>
        ///     Returns a list of currently active Extreme features by name.
        /// </summary>
        public HashSet<string> GetActiveExtremeFeatures()
        {
            // Each manager field that is set adds its feature name; the HashSet keeps every name
            // at most once. For example, with only the OCR and acroforms managers present, the
            // result is {OCR, ACROFORMS, FORMS}, because an acroforms manager adds two names.
            var lExtremeFeatures = new HashSet<string>();
            if (_redactionManager != null)
            {
                lExtremeFeatures.Add(REDACTION);
            }

            if (_ocrManager != null)
            {
                lExtremeFeatures.Add(Revu.OCR);
            }

            if (_batchHyperlinkManager != null)
            {
                lExtremeFeatures.Add(BATCH_HYPERLINK);
            }

            if (_acroformsManager != null)
            {
                lExtremeFeatures.Add(ACROFORMS);
            }

            if (_acroformsManager != null)
            {
                lExtremeFeatures.Add(FORMS);
            }

            if (_scriptManager != null)
            {
                lExtremeFeatures.Add(SCRIPT);
            }

            if (_bookmarksManager != null)
            {
                lExtremeFeatures.Add(BOOKMARKS_MANAGER);
            }

            if (_batchSlipsheetManager != null)
            {
                lExtremeFeatures.Add(BATCH_SLIPSHEET);
            }

            return lExtremeFeatures;
        }

        #endregion //Toolbar Managers

        internal static void DebugKeyValue(string pKey, string pValue)
        {
        }

        internal static int DebugCounter(string pKey)
        {
            return 0;
        }

        internal static void DebugConsole(string pDebug)
        {
        }

        internal static bool DebugToggle()
        {
            return false;
        }

        public void LookupWord(string pWord)
        {
            try
            {
                // Null or empty words are ignored, so no web tab opens for an empty selection.
                if (string.IsNullOrEmpty(pWord))
                {
                    return;
                }

                // The word is appended as is to the localized link, so "beam" opens the link
                // followed by "beam" in a web tab of the active workspace.
                var lUrl = CoreLoc.Translated.StrWikipediaLink + pWord;
                ActiveWorkspaceControl.OpenWebTab(lUrl, true);
            }
            catch (Exception lE)
            {
                // Any failure is reported and not rethrown, so a lookup never throws to the
                // caller.
                PDFUtil.Report.Err(lE);
            }
        }

        public void DoRefreshDisplay()
        {
            // Refreshing is skipped until loading has completed, and also while the form is
            // suspended or closing, when its controls may not be ready or may already be torn
            // down.
            if (!LoadComplete || Suspended || Closing)
            {
                return;
            }

            // The order is main control, annotation toolbars, toolbars, then menus; the script
            // manager and wheel manager follow only when they exist.
            m_oRevuControl.DoRefreshDisplay();
            m_oAnnotationToolbarManager.RefreshDispay();
            m_oToolbarManager.RefreshDisplay();
            m_oMenuManager.RefreshDisplay();

            // With no active document or context, the script manager refreshes against
            // SECURITY_FLAGS_NONE.
            var lSecurity = Core.ActiveDocumentContext?.Document?.DocSecurityFlags ?? DocSecurityFlags.SECURITY_FLAGS_NONE;
            _scriptManager?.RefreshDisplay(lSecurity);

            m_oWheelManager?.RefreshDisplay();
        }

        /// <summary>
        /// Pairs with Core_OnAnnotationsRebuild: the Properties dock tab stops refreshing for the
        /// length of an annotation rebuild and resumes when it ends.
        /// </summary>
        private void Core_OnBeforeAnnotationsRebuild()
        {
            (DockTabs["Properties"] as DockTabProperties).SuspendRefresh();
        }

        private void Core_OnAnnotationsRebuild(DradeZa.Document pDocument, string pText)
        {
            (DockTabs["Properties"] as DockTabProperties).ResumeRefresh();
        }

        private void InputManager_OnBeforeInteractionModeInit()
        {
            // Before an interaction mode starts, each workspace turns real-time stylus handling on
            // or off according to whether the new interaction supports a tablet stylus.
            var canUseTabletStylus = InputManager.CurrentInteraction.SupportsTabletStylus;
            foreach (var workspaceControl in m_oRevuControl.MainWorkspaceContainerControl)
            {
                workspaceControl.HandleRealTimeStylus(canUseTabletStylus);
            }
        }

        private void PreferenceKeg_OnTabletTouchPanZoomChanged()
        {
            // A change to the tablet touch pan/zoom preference rebuilds the pen plug-in of each
            // workspace, using the current interaction's stylus support.
            var canUseTabletStylus = InputManager.CurrentInteraction.SupportsTabletStylus;
            foreach (var workspaceControl in m_oRevuControl.MainWorkspaceContainerControl)
            {
                workspaceControl.ResetPenPlugin(canUseTabletStylus);
            }
        }

        private void Core_OnResetPenPlugins()
        {
            ResetPenPlugins(force: false);
        }

        public void ResetPenPlugins(bool force)
        {
            // Unless forced, a reset is put off while ink is being added or erased: the canvas
            // flag records that a reset is still owed, and the plug-ins are left as they are.
            if (!force
                && (InputManager.CurrentInteraction is AddInkTablet || InputManager.CurrentInteraction is EraseInk))
            {
                DocumentCanvas.MustResetPenPlugins = true;
                return;
            }

            // Doing the reset now clears the pending flag first, then rebuilds the plug-in in each
            // workspace.
            DocumentCanvas.MustResetPenPlugins = false;
            var canUseTabletStylus = InputManager.CurrentInteraction.SupportsTabletStylus;
            foreach (var workspaceControl in m_oRevuControl.MainWorkspaceContainerControl)
            {
                workspaceControl.ResetPenPlugin(canUseTabletStylus);
            }
        }

        private void PreferenceKeg_OnTabTruncationChanged()
        {
            m_oRevuControl.Refresh();
        }

        private void RebuildRevertList(DradeZa.Document pActiveDocument)
        {
            // The rebuild is queued asynchronously through the invoker, so this overload may be
            // called from any thread and returns before the menu changes.
            GetInvoker().BeginInvoke(new HandlerDocument(RebuildRevertList_Invoked), pActiveDocument);
        }

        private void RebuildRevertList_Invoked(DradeZa.Document pActiveDocument)
        {
            // Looks up the Revert menu through the menu manager and hands it to the overload that
            // fills it.
            var lMenuItem = (ToolStripMenuItem)m_oMenuManager.GetOrEmplaceMenu(MenuManager.RevertMenuKey);

            RebuildRevertList(pActiveDocument, lMenuItem);
        }

        private void RebuildRevertList(DradeZa.Document pActiveDocument, ToolStripMenuItem pMenuItem)
        {
            // When the menu cannot be found nothing is changed.
            if (pMenuItem == null)
            {
                return;
            }

            // The old entries are always cleared, so a document that is not eligible leaves an
            // empty Revert menu rather than the previous document's revisions.
            pMenuItem.DropDownItems.Clear();
            // Revisions are listed only for a local, revertable document whose security flags
            // allow reverting.
            if (pActiveDocument != null && pActiveDocument.Revertable && pActiveDocument.DocSecurityFlags.CanRevert && !pActiveDocument.IsRemote)
            {
                var itemsArray = pActiveDocument.GetRevisions().Select(i =>
                {
                    // Each revision becomes one item whose text is the localized revision label
                    // plus the revision, with the revision kept in Tag for the shared click
                    // handler; revision 3, for example, yields the label followed by " 3".
                    var item = new NorraReltripMenuItem(CoreLoc.Translated.StrRevision + " " + i);
                    item.Click += m_oRevuControl.revertToolStripMenuItem_Click;
                    item.Tag = i;
                    return item;
                }).ToArray();
                pMenuItem.DropDownItems.AddRange(itemsArray);
            }
        }

        private Rover.RoverPromo m_oRoverPromo;

        /// <summary>
        /// The promotion shown in the Help menu and its announcement, made on first use with the
        /// promotion service's client, the analytics and the entitlements.
        /// </summary>
        private Rover.RoverPromo RoverPromo
        {
            get
            {
                // The promotion object is built on the first access and reused on every later one.
                if (m_oRoverPromo == null)
                    m_oRoverPromo = new Rover.RoverPromo(new Mirilix.Core.Application.Rover.RoverPromoClientFactory(), Analytics, EntitlementService);
                return m_oRoverPromo;
            }
        }

        /// <summary>
        /// The Help menu offers the promotion while one was announced and not yet ended.
        /// </summary>
        internal bool ShouldShowPromoHelp()
        {
            return RoverPromo.ShouldShowPromoInHelp();
        }

        /// <summary>
        /// Opens the promotion's page (the Help menu's promotion item).
        /// </summary>
        internal System.Threading.Tasks.Task RoverPromoBrowse()
        {
            return RoverPromo.BrowsePromoUrl();
        }

        public void ShowWhatsNew()
        {
            try
            {
                // Beta builds skip the What's New page entirely.
                if (!UtilitiesFactory.Worker.IsBeta)
                {
                    ActiveWorkspaceControl.OpenWebTab(CoreLoc.Regional.StrWhatsNewURL, true, WebTabControlFlagsEnum.None, false);
                }
            }
            catch (Exception lE)
            {
                PDFUtil.Report.Err(lE);
            }
        }

        public void ShowWelcomePage(bool firstRunOfRevu = false)
        {
            var wfm = WorkflowManager;
            // Nothing happens when no workflow is registered under "WELCOME".
            var welcomeWorkflow = wfm.Get("WELCOME");
            if (welcomeWorkflow == null)
            {
                return;
            }
            // On the first run the start page is launched with a null URL; otherwise it uses the
            // workflow's welcome page URL.
            wfm.LaunchStartPage(welcomeWorkflow, firstRunOfRevu ? null : welcomeWorkflow.WelcomePageUrl);
        }

        public void ShowMachineLicenseDialog()
        {
            var vm = new Dialogs.MachineLicense.DialogMachineLicenseViewModel();
            vm.DialogService.ShowModal(vm);
        }

        /// <summary>
        ///     Opens the Mirilix University website in the user's default browser.
        /// </summary>
        public void ShowMirilixUniversity()
        {
            try
            {
                // The URL is handed to the operating system, which opens it with the default
                // handler; failures are reported, not thrown.
                Process.Start(CoreLoc.Regional.MirilixUniversityUrl);
            }
            catch (Exception lE)
            {
                PDFUtil.Report.Err(lE);
            }
        }

        /// <summary>
        ///     Opens the Mirilix Community site in the user's default browser.
        /// </summary>
        public void ShowMirilixCommunity()
        {
            try
            {
                Process.Start(CoreLoc.Regional.MirilixCommunityUrl);
            }
            catch (Exception lE)
            {
                PDFUtil.Report.Err(lE);
            }
        }

        internal void ToggleReuse()
        {
            // Flips the Reuse preference and keeps the new value for the steps that follow.
            var lReuse = !Keg.Reuse;
            Keg.Reuse = lReuse;

            // Turning reuse off also drops the temporary sticky mode before the display refresh,
            // so the refreshed toolbars no longer show the tool as sticky.
            if (!lReuse)
            {
                InputManager.TempStickyInteractionMode = false;
            }

            RefreshDisplay();
            ToolbarManager.InvalidateStickyToolbars();

            // The default interaction is set only after the refresh and the toolbar invalidation,
            // and only when reuse was turned off.
            if (!lReuse)
            {
                InputManager.SetDefaultInteraction();
            }
        }

        internal void ToggleSync()
        {
            // Synchronized views and crosshairs are plain preference toggles followed by a view
            // refresh.
            Keg.SynchronizeViews = !Keg.SynchronizeViews;

            DoViewRefresh();
        }

        internal void ToggleCrosshair()
        {
            Keg.MouseCrosshairs = !Keg.MouseCrosshairs;
            DoViewRefresh();
        }

        internal void ProcessKeyNumber(int pNum)
        {
            // The feature flag picks the tool chest: the new tool chest view model, or the classic
            // dock tab. Either one may be absent, in which case the number key does nothing.
            if (FeatureFlagsCollection.Current[FeatureFlagDefinition.ToolChestEnabled])
            {
                m_oToolSetManager.DockTabToolChestViewModel?.SelectItem(pNum);
            }
            else
            {
                (DockTabs["Tool Chest Classic"] as DockTabToolChest)?.SelectItem(pNum);
            }
        }

        private void PreferenceManager_OnConstructed(PreferenceManager pPreferenceManager)
        {
            // The profile and workflow managers need the preference manager, so they are created
            // here, as soon as it is constructed; the recent-files database load is started right
            // after.
            m_oProfileManager = new ProfileManager(pPreferenceManager, Analytics, _messageManager);
            _workflowManager = new Workflows.WorkflowManager();

            LoadRecentFileDb(pPreferenceManager);
        }

        private void LoadRecentFileDb(PreferenceManager prefs)
        {
            // The recent-files database lives in the same directory as the preference file.
            var directoryRecentDb = Path.GetDirectoryName(PreferenceCan.PREFERENCE_LOCATION);

            // If the preferences are already loaded the load starts now; otherwise it waits for
            // the preference manager's OnLoaded event.
            if (Keg.Loaded)
            {
                LoadRecentsConcurrently(directoryRecentDb);
            }
            else
            {
                prefs.OnLoaded += val => LoadRecentsConcurrently(directoryRecentDb);
            }
        }

        private void LoadRecentsConcurrently(string directory)
        {
            // The load runs on its own thread so startup does not wait for it. Exceptions are
            // caught and reported, because an unhandled exception on a worker thread would end the
            // process.
            new Thread(() =>
            {
                try
                {
                    m_oRecentFilesDb.Load(directory);
                }
                catch (Exception ex)
                {
                    PDFUtil.Report.Err(ex);
                }
            })
            {
                // As a background thread it does not keep the process alive when the application
                // exits.
                IsBackground = true
            }.Start();
        }

        public void ProcessDefaultOpenTabs()
        {
            // Home pages open only when the startup preference asks for them; reopening files from
            // the last session is checked separately below.
            if (Keg.StartupHomePages)
            {
                if (FormRedline.IsWebViewWebTabEnabled)
                {
                    WebTabHeaderControl lWebTab = null;

                    // Standard home pages come first, then the user's own, and the last tab added
                    // is the one that gets focus.
                    var lItems = new List<ListViewItem>();
                    lItems.AddRange(m_oFavoritesManager.StandardHomePages);
                    lItems.AddRange(m_oFavoritesManager.HomePages);

                    foreach (var lItem in lItems)
                    {
                        lWebTab = ActiveWorkspaceControl.AddWebViewTab(lItem.ToolTipText, true);
                    }

                    // The company URL is opened when the last add returned no tab, which includes
                    // the case of no home pages at all.
                    if (lWebTab == null)
                    {
                        lWebTab = ActiveWorkspaceControl.AddWebViewTab(CoreLoc.Regional.CompanyURL, true);
                    }

                    lWebTab?.BrowserFocus();
                }
                else
                {
                    // The Chromium path also records each page as that tab's custom home, and
                    // falls back to the company URL only when the list is empty.
                    ChromiumWebTabHeaderControl lWebTab = null;

                    var lItems = new List<ListViewItem>();
                    lItems.AddRange(m_oFavoritesManager.StandardHomePages);
                    lItems.AddRange(m_oFavoritesManager.HomePages);

                    if (lItems.Count > 0)
                    {
                        foreach (var lItem in lItems)
                        {
                            lWebTab = ActiveWorkspaceControl.AddWebTab(lItem.ToolTipText, true);
                            lWebTab.SetCustomHome(lItem.ToolTipText);
                        }
                    }
                    else
                    {
                        lWebTab = ActiveWorkspaceControl.AddWebTab(CoreLoc.Regional.CompanyURL, true);
                    }

                    if (lWebTab != null)
                    {
                        lWebTab.BrowserControl.Focus();
                    }
                }
            }

            // Files open at the end of the last session are reopened through the File Manager dock
            // tab.
            if (Keg.StartupReopenFilesFromLastSession)
            {
                (DockTabs["File Manager"] as DockTabFileManager).ApplicationCloseOpenFiles();
            }
        }

        public void DoColorUpdate()
        {
            OnColorUpdate?.Invoke();
        }

        private bool PromptDocumentChangeSecuritys(DradeZa.Document pDocument)
        {
            return Dialogs.DialogChangeSecurityViewModel.CanChangeSecurity(pDocument, _messageManager);
        }

        private bool PromptDocumentChangeprotections(DradeZa.Document pDocument)
        {
            return Dialogs.DialogChangeProtectionViewModel.CanChangeProtection(pDocument, _messageManager);
        }


        // =============================
        // Menu Events
        // =============================

        #region Menu

        #region File

        public void DocumentChangeSecurity(bool pBatch)
        {
            // The page index defaults to 0 when there is no active page, and the selection may be
            // null when there is no active context.
            var lDocument = ActiveDocument;
            var lPageIndex = ActivePage?.Index ?? 0;
            var lSelectedPageIndices = ActiveDocumentContext?.GetSelectedPages(true);

            // A batch run never starts from a MIP document; the dialog receives a null document in
            // that case.
            if (pBatch && lDocument != null && lDocument.IsMipDocument)
            {
                lDocument = null;
            }

            var lVm = new Dialogs.DialogChangeSecurityViewModel(lDocument, lPageIndex, lSelectedPageIndices, _messageManager, DMSManager);
            // The dialog is shown only when Init accepts the document and batch mode; the display
            // is refreshed either way.
            if (lVm.Init(lDocument, pBatch))
            {
                lVm.DialogService.ShowModal(lVm);
            }

            RefreshDisplay();
        }

        public void DocumentChangeProtection(bool pBatch)
        {
            var lDocument = ActiveDocument;
            var lPageIndex = ActivePage?.Index ?? 0;
            var lSelectedPageIndices = ActiveDocumentContext?.GetSelectedPages(true);

            // Same flow as DocumentChangeSecurity, except a MIP document is still passed on in
            // batch mode.
            var lVm = new Dialogs.DialogChangeProtectionViewModel(lDocument, lPageIndex, lSelectedPageIndices, _messageManager, DMSManager);
            if (lVm.Init(lDocument, pBatch))
            {
                lVm.DialogService.ShowModal(lVm);
            }

            RefreshDisplay();
        }

        #endregion //File

        #endregion //Menu

        #region Events

        private void Redline_OnDocumentContextSettled(Core.Framework.DocumentView.IDocumentContextCore pDocumentContext)
        {
            // Because views and documents are structural, we must reset up the document->view linkage, in case the view is moved
            if (pDocumentContext != null && pDocumentContext.DocumentCanvas != null)
            {
                // The context is added to the workspace history, and views are synchronized only
                // when its canvas is a DocumentCanvas.
                var lWorkspaceControl = m_oRevuControl.MainWorkspaceContainerControl;
                lWorkspaceControl.AddHistoryItem(pDocumentContext as DocumentContext);

                if (pDocumentContext.DocumentCanvas is DocumentCanvas lDocumentCanvas)
                {
                    lWorkspaceControl.SynchronizeViews(lDocumentCanvas);
                }
            }
        }

        /// <summary>
        ///     When switching between documents in a mdi (tabbed) window, it is our responsibility to move the user from one
        ///     document to the next.
        /// </summary>
        private void Redline_OnDocumentViewSwitch(DradeZa.Document pDestinationDocument)
        {
            // The first visible tab for the destination document is used; when the document has no
            // tab, the switch does nothing.
            var lHeaderControl = MainWorkspaceContainerControl.TryGetTabFirstVisible(pDestinationDocument);

            if (lHeaderControl == null) return;

            // The tab's workspace is activated first when it is not the active one, then the tab
            // becomes that workspace's active tab.
            if (lHeaderControl.WorkspaceControl != ActiveWorkspaceControl)
            {
                MainWorkspaceContainerControl.DoActivate(lHeaderControl.WorkspaceControl);
            }

            lHeaderControl.WorkspaceControl.ActiveTabHeader = lHeaderControl;
        }

        private bool ColorDropDown_OnGetColor(out Color pColor)
        {
            // Gets the color through GetColor and converts it to a GDI color for the drop-down;
            // the return value says whether a color was chosen.
            var ret = GetColor(out var lColor);
            pColor = lColor.ToGDIColor();
            return ret;
        }

        private int[] ColorDropDownControl_OnCustomColorGet()
        {
            // Custom colors are stored in, and read from, the preferences as an int array.
            return Keg.CustomColors;
        }

        private void ColorDropDownControl_OnCustomColorSet(int[] pColors)
        {
            Keg.CustomColors = pColors;
        }

        private void PageSetBatchMatch(Mirilix.Framework.Tabs.PageSet.PageSetBEXFile pPageSetBEXFile)
        {
            if (pPageSetBEXFile == null)
            {
                return;
            }

            try
            {
                // The in-progress flag is set before any work and cleared in the finally block, so
                // it is reset even when a batch operation throws.
                pPageSetBEXFile.BatchMatchInProgress = true;

                var lMixedDocuments = new List<Mirilix.Framework.Tabs.PageSet.PageSetItem>();
                var lNatives = new List<Mirilix.Framework.Tabs.PageSet.PageSetItem>();

                // The two empty lists are filled by the page set: mixed documents and native files
                // to be matched.
                pPageSetBEXFile.SetBatchMatchParameters(lMixedDocuments, lNatives);
                var lParentWindow = (Control)ParentWindow;
                // Sorting by page label only maps to page-label matching; any other sort order
                // matches by file name.
                var lBatchMatchSortType = pPageSetBEXFile.SortBy == Mirilix.Framework.Tabs.PageSet.PageSetBEXFile.PageSortBy.PageLabelOnly ? Dialogs.BatchMatch.BatchMatchTypeEnu.PageLabel : Dialogs.BatchMatch.BatchMatchTypeEnu.FileName;

                // Documents stay open for the length of the batch run; closing is allowed again
                // only when the run finishes without an exception.
                pPageSetBEXFile.CanCloseDocuments = false;

                // We don't want to close active documents if interactions are happening without this.
                // This way they will be completed before closing
                InputManager.SetDefaultInteractionAndClearInputFlags();

                var lActiveDocumentContext = ActiveDocumentContext;
                if (lActiveDocumentContext != null)
                {
                    // Clearing the active annotation ends any edit in progress before the batch
                    // run uses the documents.
                    lActiveDocumentContext.ActiveAnnotation = null;
                }

                // Only slip sheet, overlay pages and compare documents have an action here; for
                // any other match type the call just resets the flags.
                if (pPageSetBEXFile.m_eBatchMatchType == Mirilix.Framework.Tabs.PageSet.PageSetBEXFile.SetsBatchMatchType.SlipSheet)
                {
                    BatchMatchManager.SetsSlipSheet(lParentWindow, lMixedDocuments, lNatives,
                        pPageSetBEXFile.CopyMarkups, pPageSetBEXFile.UnflattenMarkups, pPageSetBEXFile.FlattenMarkups,
                        pPageSetBEXFile.StampPrevious, lBatchMatchSortType, _messageManager, DMSManager);
                }
                else if (pPageSetBEXFile.m_eBatchMatchType == Mirilix.Framework.Tabs.PageSet.PageSetBEXFile.SetsBatchMatchType.OverlayPages)
                {
                    BatchMatchManager.SetsOverlayPages(lParentWindow, lMixedDocuments, lNatives, lBatchMatchSortType, _messageManager, DMSManager);
                }
                else if (pPageSetBEXFile.m_eBatchMatchType == Mirilix.Framework.Tabs.PageSet.PageSetBEXFile.SetsBatchMatchType.CompareDocuments)
                {
                    BatchMatchManager.SetsCompareDocuments(lParentWindow, lMixedDocuments, lNatives, lBatchMatchSortType, _messageManager, DMSManager);
                }

                pPageSetBEXFile.CanCloseDocuments = true;
            }
            finally
            {
                pPageSetBEXFile.BatchMatchInProgress = false;
            }
        }

        private void Application_OnPageSetReverseSlipSheet(Mirilix.Framework.Tabs.PageSet.PageSetBEXFile pPageSetBEXFile)
        {
            // A reverse slip sheet runs a batch match only when the page set allows batch matching
            // and either copies markups or stamps previous pages.
            if (pPageSetBEXFile != null && pPageSetBEXFile.CanBatchMatch)
            {
                if (pPageSetBEXFile.CopyMarkups || pPageSetBEXFile.StampPrevious)
                {
                    PageSetBatchMatch(pPageSetBEXFile);
                }
            }
        }

        private void Application_DoPageSetBatchMatch(Mirilix.Framework.Tabs.PageSet.PageSetBEXFile pPageSetBEXFile)
        {
            PageSetBatchMatch(pPageSetBEXFile);
        }

        private void Application_OnPageSetOverlayPages(Mirilix.Framework.Tabs.PageSet.PageSetBEXFile pPageSetBEXFile)
        {
            var lDocuments = new List<DradeZa.Document>();
            var lPages = new List<DradeZa.Page>();
            var lPageIndices = new List<int>();
            var lFixedDesignations = new List<string>();
            // Fills the four lists with the documents, pages, page indices and fixed designations
            // of the overlay.
            pPageSetBEXFile.GetOverlayDocumentsAndPages(lDocuments, lPages, lPageIndices, lFixedDesignations);
            // The interaction reset is tried only when there is at least one document and page,
            // and the dialog opens only when that reset succeeds.
            if (lDocuments.Count > 0 && lPages.Count > 0 && InputManager.SetDefaultInteractionAndClearInputFlags())
            {
                List<OCGroup> lSelectedGroups;
                // The first document and page are the dialog's primary target, and the full lists
                // go along with them; the selected layer groups returned are not used.
                LayersAddViewModel.Show(lDocuments[0], lPages[0], lPageIndices, LayersAddViewModel.LayerTypeEnum.Overlay, out lSelectedGroups, _messageManager, DMSManager,
                    lDocuments, lPages, lFixedDesignations);
            }
        }

        private void Redline_OnDocumentContextSwitch(Core.Framework.DocumentView.IDocumentContextCore pDocumentContext)
        {
            // With no context the Revert menu is emptied, and nothing else is done.
            if (pDocumentContext == null)
            {
                RebuildRevertList(null);
                return;
            }

            if (pDocumentContext.Document != null)
            {
                SetViewModeForProtectedDocuments(pDocumentContext.Document);
            }

            // Switching to a MIP document sends an Escape key to the input manager, and the Revert
            // menu is left as it is.
            if (pDocumentContext.Document != null && pDocumentContext.Document.IsMipDocument)
            {
                InputManager?.KeyDown(new KeyEventArgs(Keys.Escape));
            }
            else
            {
                var lDocument = pDocumentContext.Document;
                if (lDocument != null)
                {
                    // An interaction that the new document's security flags don't allow is
                    // replaced by the default interaction.
                    if (!InputManager.CurrentInteraction.ValidateSecurity(lDocument.DocSecurityFlags))
                    {
                        InputManager.SetDefaultInteraction();
                    }

                    // The document takes the scale of its context before the Revert menu is
                    // rebuilt.
                    lDocument.SetScale(pDocumentContext.Scale);
                }

                RebuildRevertList(lDocument);
            }
        }

        private BBDialogResult DocumentsOnFileLockedContinue(string pFileName)
        {
            var lInvoker = GetInvoker();
            // When called from another thread, the call re-enters itself on the invoker's thread
            // and waits for the user's answer.
            if (lInvoker.InvokeRequired)
            {
                return (BBDialogResult)lInvoker.Invoke(new HandlerStringRetDialogResult(DocumentsOnFileLockedContinue), pFileName);
            }

            var lQuestionDialog = new DialogQuestion();
            // Literal "\n" sequences in the localized text become CRLF line breaks before the file
            // name is formatted in; the user can answer Yes, No or Retry.
            lQuestionDialog.SetupQuestion(CoreLoc.Translated.StrFileLocked, string.Format(CoreLoc.Translated.StrFileLockedQuestion.Replace("\\n", "\r\n"), pFileName), DialogQuestion.DialogQuestionEnum.Yes_No_Retry);

            return lQuestionDialog.ShowDialog(ParentWindow).ToBB();
        }

        private void m_oDocuments_OnDocSave(DradeZa.Document pDocument)
        {
            // Saving the active document first ends the current interaction by setting the default
            // one.
            if (pDocument == ActiveDocument)
            {
                InputManager.SetDefaultInteraction();
            }

            // Only a PDF tab in the active workspace has its active and focused annotations
            // cleared; tabs in other workspaces are not touched.
            if (ActiveWorkspaceControl.GetTabHeader(pDocument) is PDFTabHeaderControl lTabHeader)
            {
                lTabHeader.DocumentContext.ActiveAnnotation = null;
                lTabHeader.DocumentContext.ClearFocusedAnnotation();
            }
        }

        private void m_oDocuments_OnDocOpened(DradeZa.Document pDocument)
        {
            // Opening and closing documents only record analytics events.
            Helpers.DocumentAnalyticsHelper.EventTrackOpened(pDocument);
        }

        private void m_oDocuments_OnDocClosed(DradeZa.Document pDocument, bool pBool)
        {
            Helpers.DocumentAnalyticsHelper.EventTrackClosed(pDocument);
        }

        private void m_oDocuments_OnDocSaved(DradeZa.Document pDocument)
        {
            // Saving changes the revisions, so the revert menu is rebuilt when the saved document is the active one.
            if (pDocument == ActiveDocument)
            {
                RebuildRevertList(pDocument);
            }
            RefreshDisplay();
        }

        private void m_oDocuments_OnDocDirty(DradeZa.Document pDocument)
        {
            // A document marked dirty triggers a display refresh.
            RefreshDisplay();
        }

        private void m_oDocuments_OnDMSRebuild(DradeZa.Document pDocument, string pText)
        {
            // DMS rebuild notices are passed on unchanged as a rebuild document event.
            RaiseRebuildDocEvent(pDocument, pText);
        }

        #endregion //Events
    }
}
