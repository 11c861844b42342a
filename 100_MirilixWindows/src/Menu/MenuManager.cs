/*
 * Builds the main menu strip and the page, text, annotation, signature, tab, dock and empty-area
 * context menus, and keeps their enabled, checked and visible states in step with the active
 * document, entitlements and preferences. Top-level menus start empty and are filled from MenuDef
 * lists the first time they open. CreateMenu turns each definition into a plain or feature-backed
 * item and records keyed items in _mainMenuItems, where GetMenu finds them and EmplaceMenu can
 * swap one in place. Context menus are built on first show and only have their state adjusted
 * afterwards. Preference changes recompute Alt-key accelerators for the top-level items.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using DradeZa;
using DradeZa.Annotations;
using DradeZa.Util;
using DradeZa.Remote;
using DradeZa.Forms;
using DradeZa.Legend;
using Redline = Mirilix.Redline;
using User = Mirilix.Windows.User;
using Mirilix.Windows.DMS;
using Mirilix.Windows.Entitlement;
using ContextMenuStrip = Mirilix.Windows.UI.WinForms.Controls.BBContextMenuStrip;
using ToolStripMenuItem = Mirilix.Windows.UI.WinForms.Controls.NorraReltripMenuItem;
using Mirilix.Windows.View;
using Mirilix.Windows.View.Input;
using Mirilix.Windows.Tabs;
using Mirilix.Windows.Tabs.Studio;
using Mirilix.Windows.UI.WinForms.Controls;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Interfaces;
using Mirilix.Core.Utilities.MediaFoundation;
using FeatureFlagsCollection = Mirilix.FeatureFlags.Core.FeatureFlagsCollection;
using static Mirilix.FeatureFlags.Core.FeatureFlagsCollection;
using static DradeZa.APreferences;
using static DradeZa.Util.PDFUtil;
using static Mirilix.Framework.Dock.ADockTabs;
using Mirilix.FeatureFlags.Core;
using Mirilix.Windows.Dock;
using Mirilix.Core.Entitlement;
using Mirilix.Windows.Web;
using Mirilix.Windows.User;
using ContextMenuEnu = Mirilix.Framework.ContextMenuEnu;
using Mirilix.Framework.DMS;
using Mirilix.Framework.Dock;
using Mirilix.Framework.Tabs;
using Mirilix.Framework.User;
using DockSideEnu = Mirilix.Framework.Dock.DockSideEnu;
using DockRoot = Mirilix.Redline.Dock.DockRoot;

namespace Mirilix.Windows.Menu {
    using Redline = Mirilix.Framework.Redline;

    /// <summary>
    /// Manage the menu strips in the redline application
    /// </summary>
    public class MenuManager : IMenuManager {

        /// <summary>
        /// Resolved through the utilities factory on every access, not cached, so it follows
        /// whatever analytics service the factory returns at that moment.
        /// </summary>
        private IAnalytics _analyticsI { 
            get {
                return UtilitiesFactory.Worker.GetAnalytics();
            }
        }

        /// <summary>
        /// Same per-access lookup as _analyticsI; it backs the entitlement checks for image capture
        /// and legends in this class.
        /// </summary>
        private IEntitlementService _entitlementService {
            get {
                return UtilitiesFactory.Worker.GetEntitlementService();
            }
        }

        #region Menu Keys

        /// <summary>
        /// Keys under which menu items are registered in _mainMenuItems. Several are used only for
        /// invisible placeholders created by PlaceHolderDef, which hold a slot in their list that
        /// EmplaceMenu can later fill in place.
        /// </summary>
        public static readonly string ProfilesMenuKey = "Key.Profiles";
        public static readonly string PdfTemplatesMenuKey = "Key.PdfTemplates";
        public static readonly string RecentFilesMenuKey = "Key.RecentFiles";
        public static readonly string NewStudioProjectMenuKey = "Key.NewStudioProject";
        public static readonly string UndoHistoryMenuKey = "Key.UndoHistory";
        public static readonly string RedactionTextCntxtMenuKey = "Key.MarkForRedactionTextCntxt";
        public static readonly string MarkupRedactionMenuKey = "Key.MarkupRedaction";
        public static readonly string SelectedTextMarkForRedactionMenuKey = "Key.SelectedTextMarkForRedaction";
        public static readonly string DocumentApplyRedactionsMenuKey = "Key.DocumentApplyRedactions";
        public static readonly string SyncDocMenuKey = "Key.SyncDoc";
        public static readonly string SyncPageMenuKey = "Key.SyncPage";
        /// <summary>
        /// Also the prefix of the per-percentage dimmer item keys built by PopulateDimmerMenu, for
        /// example "Key.Dimmer-30".
        /// </summary>
        public static readonly string DimmerMenuKey = "Key.Dimmer";
        public static readonly string OcrMenuKey = "Key.OCR";
        public static readonly string BatchOcrMenuKey = "Key.BatchOCR";
        public static readonly string BatchHyperlinkMenuKey = "Key.BatchHyperlink";
        public static readonly string BatchSlipSheetMenuKey = "Key.BatchSlipSheet";
        public static readonly string MarkupImageFromCameraMenuKey = "Key.MarkupImageFromCamera";
        public static readonly string StampMenuKey = "Key.StampMenu";
        public static readonly string FormsMenuKey = "Key.FormsMenu";
        public static readonly string ToolbarsMenuKey = "Key.ToolbarsMenu";
        public static readonly string PanelTabsMenuKey = "Key.PanelTabsMenu";
        public static readonly string ScriptMenuKey = "Key.ScriptMenu";
        public static readonly string BatchScriptMenuKey = "Key.BatchScriptMenu";
        public static readonly string RevertMenuKey = "Key.RevertMenu";
        public static readonly string DimmerToggleMenuKey = "Key.DimmerToggle";
        public static readonly string EmailTeamplateMenuKey = "Key.EmailTeamplateMenu";
        public static readonly string ProductPackageMenuKey = "Key.ProductPackageMenu";

        #endregion

        /// <summary>
        /// Context menus built by their Build methods on first show and then reused; a null field
        /// means the menu has not been built yet.
        /// </summary>
        Mirilix.Windows.UI.WinForms.Controls.BBContextMenuStrip m_oAnnotationContextMenu;
        Mirilix.Windows.UI.WinForms.Controls.BBContextMenuStrip m_oPageContextMenu;
        Mirilix.Windows.UI.WinForms.Controls.BBContextMenuStrip m_oTextContextMenu;
        Mirilix.Windows.UI.WinForms.Controls.BBContextMenuStrip m_oSignatureContextMenu;

        /// <summary>
        /// One-shot timer that pops the hot word shortly after a page or text context menu closes;
        /// HotWordContextMenu_Closed starts it.
        /// </summary>
        private Timer m_oHotWordPopTimer;
        Mirilix.Windows.UI.WinForms.Controls.BBContextMenuStrip m_oTabContextMenu;
        Mirilix.Windows.UI.WinForms.Controls.BBContextMenuStrip m_oDockContextMenu;
        /// <summary>
        /// The only context menu that is thrown away and rebuilt, which happens when entitlements
        /// change.
        /// </summary>
        Mirilix.Windows.UI.WinForms.Controls.BBContextMenuStrip m_oEmptyContextMenu;

        /// <summary>
        /// The object the dock context menu was last opened for, either a DockTabItem or a
        /// DockRoot. The Show, Hide and Attach handlers are created only once and read this field
        /// when clicked, so it must be set before the menu is shown.
        /// </summary>
        object m_oDockSource;
        ToolStripMenuItem m_oDockShowMenuItem;
        ToolStripMenuItem m_oDockHideMenuItem;
        ToolStripMenuItem m_oDockAttachMenuItem;
        /// <summary>
        /// Annotation menu items created in BuildAnnotationContextMenu. ShowContextMenuAnnotation
        /// rewrites their enabled state and drop-downs before every display.
        /// </summary>
        ToolStripMenuItem m_oLayerMenuItem;
        ToolStripMenuItem m_oAddToLegendMenuItem;
        ToolStripMenuItem m_oAddToToolChestMenuItem;
        ToolStripMenuItem m_oSetStatusMenuItem;
        /// <summary>
        /// Stays null when no camera device existed when the annotation menu was built.
        /// RefreshCameraMenu then has nothing to update.
        /// </summary>
        ToolStripMenuItem m_oAttachPhotoMenuItem;

        /// <summary>
        /// Registry of keyed items, filled by CreateMenu and EmplaceMenu. A key declared inside a
        /// top-level drop-down appears only after that drop-down has been opened and built for the
        /// first time.
        /// </summary>
        Dictionary<string, ToolStripMenuItem> _mainMenuItems;
        /// <summary>
        /// Toolbar toggle items supplied by the toolbar manager. AddToolBarMenus creates the
        /// collection on first use and RefreshToolbarMenu appends it again.
        /// </summary>
        private ToolStripItemCollection _toolbarMenuItems;

        /// <summary>
        /// One shared converter that parses single-character strings into Keys values for the
        /// accelerator checks.
        /// </summary>
        static KeysConverter s_oKeysConverter = new KeysConverter();

        private EmailMenuBuilder _emailMenuBuilder;

        private readonly FeatureManager _featureManager;
        private readonly InputManager _inputManager;

        private FeatureSearch _featureSearch;
        private MenuManagerMenuStrip _menuStrip;

        /// <summary>
        /// Order matters here. The feature item factory and pin handlers are set before
        /// BuildMainMenu, so every feature item built afterwards is a pinnable item.
        /// </summary>
        public MenuManager(EmailMenuBuilder emailMenuBuilder, FeatureManager featureManager,
            InputManager inputManager) {

            // Preference updates drive the accelerator and enabled-state logic in
            // PreferenceKeg_OnPreferencesUpdated.
            DradeZa.APreferences.Keg.OnPreferencesUpdated += PreferenceKeg_OnPreferencesUpdated;

            _emailMenuBuilder = emailMenuBuilder;
            _featureManager = featureManager;
            _inputManager = inputManager;

            _featureSearch = new FeatureSearch();
            _mainMenuItems = new Dictionary<string, ToolStripMenuItem>();
            // The features build their menu items as this menu's pinnable items, which carry the
            // key, image name and markup-mode flag the menu reads.
            AFeature.MenuItemFactory = (text, imageName, id) => new NorraReltripMenuItemPinnable(text, imageName, id);
            // Pin capability checks and pin drop-downs for those items come from the framework
            // container.
            NorraReltripMenuItemPinnable.SetPinHandlers(Mirilix.Framework.Redline.Core.Container.CanPinFeature, Mirilix.Framework.Redline.Core.Container.GetPinDropDown);
            // Creates only the top-level items. Their contents are built the first time each one
            // opens.
            BuildMainMenu();

            // A WinForms Timer ticks on the UI thread. With a 10 ms interval, the pop runs on a
            // later message-loop pass after the menu has closed, not inside the close event.
            m_oHotWordPopTimer = new Timer();
            m_oHotWordPopTimer.Interval = 10;
            m_oHotWordPopTimer.Tick += m_oHotWordPopTimer_Tick;

            // An entitlement change resets the empty-area menu and refreshes menu states through
            // MenuManager_EntitlementChanged.
            UtilitiesFactory.Worker.GetEntitlementService()
                .EntitlementChanged += MenuManager_EntitlementChanged;
        }

        /// <summary>
        /// Disposes and clears the empty-area menu so BuildEmptyContextMenu recreates it on the
        /// next show. It then refreshes the undo, revert, dimmer and camera states.
        /// </summary>
        private void MenuManager_EntitlementChanged(object sender, EventArgs e) {
            m_oEmptyContextMenu?.Dispose();
            m_oEmptyContextMenu = null;

            RefreshDisplay();
        }

        #region Menu House Keeping

        /// <summary>
        /// Get the specific keyed menu
        /// </summary>
        /// <param name="key">the menu key for the menu to retrieve</param>
        /// <returns>the menu</returns>
        public  ToolStripMenuItem GetMenu(string key) {
            // A missing key returns null instead of throwing, so callers such as RefreshDisplay
            // test for null.
            if (!_mainMenuItems.ContainsKey(key)) {
                return null;
            }
            return _mainMenuItems[key];
        }

        /// <summary>
        /// Retrieves the key or creates a new one if it does not exist.
        /// </summary>
        /// <param name="key">the key to get the menu if it exists</param>
        /// <returns>The value inside the key or a new menu if the key is not contained</returns>
        public  ToolStripMenuItem GetOrEmplaceMenu(string key) {

            // When the key is absent, EmplaceMenu creates a blank, text-less item through
            // CreateMenu and registers it. The new item is not attached to any strip.
            if (!_mainMenuItems.ContainsKey(key)) {
                return EmplaceMenu(key);
            }

            return _mainMenuItems[key];
        }

        /// <summary>
        /// Places the given menu.
        /// </summary>
        /// <param name="key">The key under which to place the menu</param>
        /// <param name="menu">The menu to place under the key</param>
        /// <returns>The menu just placed</returns>
        public  ToolStripMenuItem EmplaceMenu(string key,
            ToolStripMenuItem menu = null) {

            // The item currently under the key is kept so its position in its owner can be given
            // to the replacement.
            ToolStripMenuItem oldMenu = _mainMenuItems.ContainsKey(key) ? _mainMenuItems[key] : null;
            // With no menu supplied, a plain item is built from a key-only definition. If the key
            // were already registered, CreateMenu's reuse branch would return that same item, and
            // the swap below would leave it in its slot.
            ToolStripMenuItem newMenu = menu ?? CreateMenu(new MenuDef(key: key)) as ToolStripMenuItem;

            // Registers supplied menus as well; CreateMenu registers only the items it builds
            // itself.
            _mainMenuItems[key] = newMenu;


            // Swap in place. For example, the redaction placeholder sits at index 9 of the Edit
            // menu's PDF content submenu; it is removed and the new menu is inserted at index 9,
            // so the neighbours keep their order. An old item with no owner is only dropped from
            // the registry.
            if (oldMenu != null && oldMenu.Owner != null) {
                var oldMenuOwner = oldMenu.Owner;
                var i = oldMenuOwner.Items.IndexOf(oldMenu);
                if (i >= 0) {
                    oldMenuOwner.Items.RemoveAt(i);
                    oldMenuOwner.Items.Insert(i, newMenu);
                }
            }

            return _mainMenuItems[key];
        }

        /// <summary>
        /// The menu strip containing the main menus
        /// </summary>
        public BBMenuStrip MenuStrip {
            // Exposes the MenuManagerMenuStrip created in BuildMainMenu.
            get {
                return _menuStrip;
            }
        }

        /// <summary>
        /// The title for products packages drop down menu
        /// </summary>
        public string ProductPackageTitle {
            get {
                return CoreLoc.Translated.ProductPackages;
            }
        }

        /// <summary>
        /// Updates the state of the menus depending on the context
        /// </summary>
        public void RefreshDisplay() {
            // Null when no document is active; each step below allows for that.
            var doc = Redline.Core.ActiveDocumentContext?.Document;

            //Undo History
            var undoHistoryMenu = this.GetMenu(UndoHistoryMenuKey);
            if (undoHistoryMenu != null) {
                undoHistoryMenu.Enabled = Redline.Core.UndoManager.HasUndoItems(doc);
            }

            //Revert
            var doc_is_loaded = doc != null;
            var revertMenuItem = this.GetMenu(RevertMenuKey);
            if (revertMenuItem != null) {
                // Revert needs a loaded, non-remote document whose security flags allow reverting,
                // and at least one entry already in its drop-down. The doc_is_loaded test comes
                // first, so the null document is never dereferenced.
                revertMenuItem.Enabled = doc_is_loaded && revertMenuItem.DropDownItems.Count > 0
                    && !(doc.IsRemote) && doc.DocSecurityFlags.CanRevert;
            }
            
            // Both helpers return early while their items do not exist, which is the case until
            // the View menu has been opened and the annotation menu built on a machine with a
            // camera.
            RefreshDimmerMenu();
            RefreshCameraMenu();
        }

        /// <summary>
        /// Enables the Capture submenu only when the document allows comments, the capture
        /// entitlement is on and every selected annotation is an editable markup. With no
        /// selection, the first two conditions decide on their own.
        /// </summary>
        private void RefreshCameraMenu() {
            var docContext = Redline.Core.ActiveDocumentContext;
            var doc = docContext?.Document;

            if (m_oAttachPhotoMenuItem != null) {
                var captureImageFlag = doc?.DocSecurityFlags.CanComment == true
                    && _entitlementService.IsFeatureEnabled("SpecialtyMarkup.CaptureImage");

                if (captureImageFlag) {
                    var selectedAnnots = docContext?.ActiveAnnotations;
                    if (selectedAnnots != null) {
                        // A single non-markup, read-only or locked annotation disables capture for
                        // the whole selection; the loop stops at the first one.
                        foreach (var markupAnnot in selectedAnnots) {
                            if (!(markupAnnot is AnnotationMarkup) ||
                                markupAnnot.ReadOnly || markupAnnot.Locked) {
                                captureImageFlag = false;
                                break;
                            }
                        }
                    }
                }
                m_oAttachPhotoMenuItem.Enabled = captureImageFlag;
            }
        }

        /// <summary>
        /// Shows the context menu at the given location
        /// </summary>
        public void ShowContextMenu(ContextMenuEnu pContextMenu, Point pPoint) {
            // Enum values other than Page, Annotation and Text show nothing.
            switch (pContextMenu) {
                case ContextMenuEnu.Page:
                    ShowContextMenuPage(pPoint);
                    break;
                case ContextMenuEnu.Annotation:
                    ShowContextMenuAnnotation(pPoint);
                    break;
                case ContextMenuEnu.Text:
                    ShowContextMenuText(pPoint);
                    break;
            }
        }
        #endregion

        #region Context Menus

        /// <summary>
        /// Resets the input mode, pushes the hot word under the click, refreshes, then builds
        /// (once) and shows the menu. The hot word is popped by the timer after the menu closes.
        /// </summary>
        private void ShowContextMenuPage(Point pPoint) {
            var canvas = Redline.Core.ActiveDocumentCanvas;

            //Change to default interaction manager if necessary
            if (_inputManager.SetCurrentInteractionChecked(_inputManager.DefaultInterractionMode)) {
                canvas.Invalidate();
            }
            //Highlight the hot word
            Redline.Core.TextManager.PushHotWord(pPoint.ToBB());
            // Runs the core refresh before the menu is built and shown.
            Redline.Core.RefreshDisplay();


            BuildPageContextMenu();
            // Reapplied on every show because the menu is built once while view mode can change
            // between showings.
            ToolStripMenuItem.SetToolStripItemViewMode(
                m_oPageContextMenu.Items, Revu.Application.IsInViewMode);

            var dc = Redline.Core.ActiveDocumentContext;
            // Items[0] is the Edit.Paste entry, the first definition in BuildPageContextMenu. It
            // is forced visible for documents whose remote document is a StudioRemoteDocument and
            // that allow commenting.
            if(dc?.Document.RemoteDocument is StudioRemoteDocument 
                && dc.Document.DocSecurityFlags.CanComment) {
                m_oPageContextMenu.Items[0].Visible = true;
            }

            // This Show overload places the menu at pPoint relative to the canvas.
            m_oPageContextMenu.Show(canvas, pPoint);
        }

        /// <summary>
        /// Pushes the hot word like the page menu, but does not reset the interaction mode or
        /// refresh first. The shared closed handler pops the hot word.
        /// </summary>
        private void ShowContextMenuText(Point pPoint) {
            Redline.Core.TextManager.PushHotWord(pPoint.ToBB());
            BuildTextContextMenu();
            ToolStripMenuItem.SetToolStripItemViewMode(m_oTextContextMenu.Items, Revu.Application.IsInViewMode);
            m_oTextContextMenu.Show(Redline.Core.ActiveDocumentCanvas, pPoint);
        }

        /// <summary>
        /// Chooses between the signature and annotation menus, then works out, for the current
        /// selection, whether the layer, legend and tool chest items are enabled and what they
        /// contain.
        /// </summary>
        private void ShowContextMenuAnnotation(Point pPoint) {
            DocumentContext dc = Redline.Core.ActiveDocumentContext;
            if (dc == null) {
                return;
            }
            var selectedAnnots = dc.ActiveAnnotations;
            if (selectedAnnots == null) {
                return;
            }

            int count = selectedAnnots.Count;

            var currentAnnot = _inputManager.CurrentInputAnnotation;
            Annotation firstAnnot = null;

            // With no selection, the annotation under input (CurrentInputAnnotation) is tested.
            // With two or more selected, firstAnnot stays null, so a multi-selection never opens
            // the signature menu.
            switch (count) {
                case 0:
                    firstAnnot = currentAnnot;
                    break;
                case 1:
                    firstAnnot = selectedAnnots[0];
                    break;
            }

            ///////////////////////////////////////////////////////////////////
            // Signature Menu //
            ////////////////////

            if (firstAnnot != null
                && firstAnnot is AnnotationWidget
                && (firstAnnot as AnnotationWidget).FormField is AcroFormFieldSignature
                && ((firstAnnot as AnnotationWidget).FormField as AcroFormFieldSignature).Signature != null
                ) {
                // A widget whose signature field holds a signature gets the signature menu instead
                // of the annotation menu, even when nothing is selected.
                BuildSignatureContextMenu();
                m_oSignatureContextMenu.Show(Redline.Core.ActiveDocumentCanvas, pPoint);
                return;
            }

            // With nothing selected and no signed widget under input, no menu is shown at all.
            if (count == 0)
                return;


            ///////////////////////////////////////////////////////////////////
            // Annotation Menu //
            /////////////////////

            BuildAnnotationContextMenu();

            // This flag gates the layer and legend items below. It starts true and becomes the
            // document's CanEdit flag as soon as a hyperlink is found in the selection.
            var bCanDeleteFromToolChest = true;
            // Adding to the tool chest needs comment rights, and the loop below also requires
            // every selected annotation to be a non-text markup that is entitled to the tool
            // chest. For example, one text markup among three shapes disables the item.
            var bCanAddToToolChest = dc.Document.DocSecurityFlags.CanComment;

            if (bCanAddToToolChest) {
                //Check if any of the selected annots can add to tool chest
                for (int i = 0; i < count; i++) {
                    var markup = selectedAnnots[i] as AnnotationMarkup;
                    //If there is a non-markup
                    if (markup == null) {
                        bCanAddToToolChest = false;
                        break;
                    }
                    //If there is an text markup, no toolchest plz
                    if (markup.IsTextMarkup) {
                        bCanAddToToolChest = false;
                        break;
                    }

                    if (!selectedAnnots[i].IsEntitledToAddToToolchest()) { //check if the markups are entitled to be added to TC
                        bCanAddToToolChest = false;
                        break;
                    }
                }
            }

            // The layer and legend items need comment rights; without them, the else branch
            // disables both.
            if (dc.Document.DocSecurityFlags.CanComment) {
                var bHasReadOnlyAnnot = false;

                foreach (var a in selectedAnnots) {
                    // Any read-only or locked annotation in the selection disables both the layer
                    // and the legend item.
                    if (a.ReadOnly || a.Locked) {
                        bHasReadOnlyAnnot = true;
                    }

                    if (a is AnnotationHyperlink) {
                        if (bCanDeleteFromToolChest) {
                            bCanDeleteFromToolChest = dc.Document.DocSecurityFlags.CanEdit;
                        }
                    }
                }

                m_oLayerMenuItem.Enabled = bCanDeleteFromToolChest && !bHasReadOnlyAnnot;
                // Old layer entries are cleared on every show. When enabled, the drop-down is
                // replaced by one built by the Layers dock tab at this item's height; if that tab
                // is not found, the item is disabled.
                m_oLayerMenuItem.DropDownItems.Clear();
                if (Redline.Core.ActiveDocumentContext != null && m_oLayerMenuItem.Enabled) {
                    var oDockTabLayers = Redline.Core.DockTabs["Layers"] as DockTabLayers;
                    if (oDockTabLayers != null) {
                        m_oLayerMenuItem.DropDown = oDockTabLayers.BuildContextMenuDropDown(m_oLayerMenuItem.Height);
                    } else {
                        m_oLayerMenuItem.Enabled = false;
                    }
                }

                // The legend item needs a document that is not a StudioRemoteDocument, no
                // read-only or locked annotation, at least one markup that MarkupLegend accepts,
                // and the legend entitlement.
                var anyMarkupInSelectedAnnots = selectedAnnots.OfType<AnnotationMarkup>().Any((AnnotationMarkup oMarkup) => MarkupLegend.IsValidMarkup(oMarkup));
                m_oAddToLegendMenuItem.Enabled = bCanDeleteFromToolChest
                    && !(dc.Document.RemoteDocument is StudioRemoteDocument)
                    && !bHasReadOnlyAnnot
                    && anyMarkupInSelectedAnnots
                    && _entitlementService.IsFeatureEnabled("SpecialtyMarkup.CreateLegends");
                // Cleared on every show and refilled by the legend wizard only when enabled, so a
                // disabled item carries no stale entries.
                m_oAddToLegendMenuItem.DropDownItems.Clear();
                if (Redline.Core.ActiveDocumentContext != null && m_oAddToLegendMenuItem.Enabled) {
                    Revu.Application.LegendWizard.PopuplateMarkupLegendDropdown(m_oAddToLegendMenuItem);
                }
            } else {
                m_oLayerMenuItem.Enabled = false;
                m_oAddToLegendMenuItem.Enabled = false;
            }

            // Tool chest entries are rebuilt on every show from the tool chest's current views.
            m_oAddToToolChestMenuItem.Enabled = bCanAddToToolChest;
            m_oAddToToolChestMenuItem.DropDownItems.Clear();
            if (bCanAddToToolChest) {
                // The handler reads the active document context and selection again when clicked,
                // instead of using the values gathered for this show. The target view name comes
                // from the clicked item's Tag.
                EventHandler oHandler = (sender, e) => {
                    var dc1 = Redline.Core.ActiveDocumentContext;
                    if (dc1 != null) {
                        var selectedAnnots1 = dc1.ActiveAnnotations;
                        if (selectedAnnots1 != null) {
                            var strToolChestViewName = (sender as ToolStripMenuItem).Tag as string;
                            var oToolChest = Redline.Core.DockTabs["Tool Chest"] as DockTabToolChest;
                            if (oToolChest != null) {
                                oToolChest.ShowTab();
                                oToolChest.AddItemToToolchest(strToolChestViewName, selectedAnnots1, false);
                            }
                        }
                    }

                };
                var oDockTabToolChest = Redline.Core.DockTabs["Tool Chest"] as DockTabToolChest;
                if (oDockTabToolChest != null) {
                    foreach (var oToolChestView in oDockTabToolChest.ToolChestViews) {
                        // Recents, hidden and untitled views are skipped. The text doubles "&" so
                        // a title like "A&B" shows literally instead of making B an accelerator,
                        // while Tag keeps the raw title for the tool chest lookup.
                        if (!oToolChestView.IsRecents && !oToolChestView.Hidden
                            && !string.IsNullOrEmpty(oToolChestView.Title)) {
                            var oToolStripMenuItem = new ToolStripMenuItem(
                                oToolChestView.Title.Replace("&", "&&"), null, oHandler) {
                                    Tag = oToolChestView.Title
                                };
                            m_oAddToToolChestMenuItem.DropDownItems.Add(oToolStripMenuItem);
                        }
                    }
                }
            }

            // Shown only after every item's state has been set for this selection.
            m_oAnnotationContextMenu.Show(Redline.Core.ActiveDocumentCanvas, pPoint);
        }

        /// <summary>
        /// Built once; later calls return immediately, so shows adjust the existing items.
        /// </summary>
        private void BuildPageContextMenu() {
            if (m_oPageContextMenu != null)
                return;

            m_oPageContextMenu = new ContextMenuStrip();

            // Each definition goes through CreateMenu. Edit.Paste passes true as its feature
            // parameter, and MarkUpModeOnly entries, including their separators, get
            // IsMarkupModeOnly set.
            AddMenu(m_oPageContextMenu.Items, new MenuDef[]{
                FeatureDef("Edit.Paste", null, true, MenuDefFlags.MarkUpModeOnly),
                FeatureDef("AddNote", flags: MenuDefFlags.MarkUpModeOnly),
                FeatureDef("AddBookmark", flags: MenuDefFlags.MarkUpModeOnly),
                FeatureDef("AddFlag", flags: MenuDefFlags.MarkUpModeOnly),
                SeparatorDef(MenuDefFlags.MarkUpModeOnly),
                FeatureDef("View.PageNext"),
                FeatureDef("View.PagePrevious"),
                SeparatorDef(),
                FeatureDef("SelectAll"),
                FeatureDef("Edit.SelectAllText"),
                FeatureDef("Edit.DeselectAllText"),
                SeparatorDef(),
                FeatureDef("Document.Print"),
                FeatureDef("LookUp"),
                FeatureDef("Search.HotWord")
            });


            // Closing starts the deferred hot-word pop.
            m_oPageContextMenu.Closed += HotWordContextMenu_Closed;
        }


        private void BuildTextContextMenu() {
            if (m_oTextContextMenu != null)
                return;

            m_oTextContextMenu = new ContextMenuStrip();

            // The RedactionTextCntxtMenuKey placeholder holds a slot between the hyperlink item
            // and the first separator, which EmplaceMenu can fill without disturbing the order.
            AddMenu(m_oTextContextMenu.Items, new MenuDef[]{
                FeatureDef("AddBookmark", flags: MenuDefFlags.MarkUpModeOnly),
                FeatureDef("SelectedText.Hyperlink", flags: MenuDefFlags.MarkUpModeOnly),
                PlaceHolderDef(RedactionTextCntxtMenuKey),
                SeparatorDef(MenuDefFlags.MarkUpModeOnly),
                FeatureDef("Edit.Copy"),
                FeatureDef("Edit.Paste", null, true, MenuDefFlags.MarkUpModeOnly),
                SeparatorDef(MenuDefFlags.MarkUpModeOnly),
                FeatureDef("SelectedText.Highlight", flags: MenuDefFlags.MarkUpModeOnly),
                FeatureDef("SelectedText.Underline", flags: MenuDefFlags.MarkUpModeOnly),
                FeatureDef("SelectedText.Squiggly", flags: MenuDefFlags.MarkUpModeOnly),
                FeatureDef("SelectedText.Strikethrough", flags: MenuDefFlags.MarkUpModeOnly),
                FeatureDef("SelectedText.Replace", flags: MenuDefFlags.MarkUpModeOnly),
                FeatureDef("Text.InsertAtCursor", flags: MenuDefFlags.MarkUpModeOnly | MenuDefFlags.AllowInvisible),
                SeparatorDef(),
                FeatureDef("Edit.SelectAllText"),
                FeatureDef("Edit.DeselectAllText"),
                SeparatorDef(),
                FeatureDef("LookUp"),
                FeatureDef("Search.HotWord")
            });
            m_oTextContextMenu.Closed += HotWordContextMenu_Closed;
        }

        /// <summary>
        /// Built once. Signature.Clear uses BuildMenuItemAllowInvisible; the other entries use
        /// BuildMenuItem.
        /// </summary>
        private void BuildSignatureContextMenu() {
            if (m_oSignatureContextMenu != null)
                return;

            m_oSignatureContextMenu = new ContextMenuStrip();

            var items = new List<ToolStripItem>();

            items.Add(_featureManager["Signature.Clear"].BuildMenuItemAllowInvisible());
            items.Add(_featureManager["Signature.Validate"].BuildMenuItem());
            items.Add(new NorraReltripSeparator());
            items.Add(_featureManager["Signature.Properties"].BuildMenuItem());

            m_oSignatureContextMenu.Items.AddRange(items.ToArray());
        }

        /// <summary>
        /// Built once. Many entries use BuildMenuItemAllowInvisible. The layer, legend, status,
        /// capture and tool chest items are plain items kept in fields so every show can re-enable
        /// and repopulate them.
        /// </summary>
        private void BuildAnnotationContextMenu() {
            if (m_oAnnotationContextMenu != null)
                return;

            m_oAnnotationContextMenu = new ContextMenuStrip();

            var items = new List<ToolStripItem>();

            items.Add(_featureManager["Edit.Cut"].BuildMenuItem());
            items.Add(_featureManager["Edit.Copy"].BuildMenuItem());
            items.Add(_featureManager["Markup.SnapshotLegend"].BuildMenuItemAllowInvisible());
            items.Add(_featureManager["Edit.Paste"].BuildMenuItem(true));
            items.Add(_featureManager["Edit.Multiply"].BuildMenuItem(true));
            items.Add(_featureManager["Markup.FormatPainter"].BuildMenuItemAllowInvisible());
            items.Add(_featureManager["Delete"].BuildMenuItem());
            items.Add(_featureManager["DeleteItemFromGroup"].BuildMenuItemAllowInvisible());
            items.Add(new NorraReltripSeparator());

            items.Add(_featureManager["Markup.TogglePopup"].BuildMenuItemAllowInvisible());
            // Separator built from the TogglePopup feature key.
            items.Add(_featureManager.BuildSeparator("Markup.TogglePopup"));

            // these are all very specific annot edit commands
            items.Add(_featureManager.GetGroup("ControlPoint").BuildMenuItemAllowInvisible());
            items.Add(_featureManager["ConvertToArc"].BuildMenuItemAllowInvisible());
            items.Add(_featureManager["Measure.DeleteAreaCutout"].BuildMenuItemAllowInvisible());
            items.Add(_featureManager["ChangeColors"].BuildMenuItemAllowInvisible());
            items.Add(_featureManager["FlipDimensionText"].BuildMenuItemAllowInvisible());
            items.Add(_featureManager["ResetExtensionLength"].BuildMenuItemAllowInvisible());
            items.Add(_featureManager["SplitPoly"].BuildMenuItemAllowInvisible());
            items.Add(_featureManager["SplitPolyAll"].BuildMenuItemAllowInvisible());
            items.Add(_featureManager["ResumePoly"].BuildMenuItemAllowInvisible());
            items.Add(_featureManager["ResetCaptionPosition"].BuildMenuItemAllowInvisible());
            items.Add(_featureManager["AutosizeTextBox"].BuildMenuItemAllowInvisible());
            items.Add(_featureManager["SnapToSpace"].BuildMenuItemAllowInvisible());
            items.Add(_featureManager["Leader.Add"].BuildMenuItemAllowInvisible());
            items.Add(_featureManager["Leader.Delete"].BuildMenuItemAllowInvisible());
            items.Add(_featureManager["ResumeCount"].BuildMenuItemAllowInvisible());
            items.Add(_featureManager["SplitCount"].BuildMenuItemAllowInvisible());
            items.Add(_featureManager["SplitAll"].BuildMenuItemAllowInvisible());
            items.Add(_featureManager["MergeCounts"].BuildMenuItemAllowInvisible());
            items.Add(_featureManager["ResumeSequence"].BuildMenuItemAllowInvisible());
            items.Add(_featureManager["SelectSequence"].BuildMenuItemAllowInvisible());
            items.Add(_featureManager["ChangeSequenceNumber"].BuildMenuItemAllowInvisible());
            items.Add(_featureManager["CropImage"].BuildMenuItemAllowInvisible());


            // The keys passed here are the specialised edit commands added just above, from
            // ControlPoint to CropImage.
            items.Add(_featureManager.BuildSeparator("ControlPoint", "ConvertToArc",
                "Measure.DeleteAreaCutout", "ChangeColors", "FlipDimensionText", "ResetExtensionLength", 
                "ResetCaptionPosition", "AutosizeTextBox", "SnapToSpace", "Leader.Add", "Leader.Delete", 
                "SplitPoly", "ResumeCount", "SplitCount", "SplitAll", "SplitPolyAll", "ResumePoly",
                "MergeCounts", "ResumeSequence", "SelectSequence", "ChangeSequenceNumber", "CropImage"));

            m_oLayerMenuItem = new ToolStripMenuItem(CoreLoc.Translated.StrFeatureLayer);
            items.Add(m_oLayerMenuItem);

            items.Add(_featureManager.GetGroup("Order").BuildMenuItem());
            items.Add(_featureManager.GetGroup("Align").BuildMenuItem());

            items.Add(_featureManager["Markup.EditAction"].BuildMenuItem());
            items.Add(_featureManager["Markup.DeleteAction"].BuildMenuItemAllowInvisible());

            // Camera presence is checked only at the first build, because the menu is kept
            // afterwards. Without a camera, a single attach-photo item takes the place of the
            // Capture submenu and m_oAttachPhotoMenuItem stays null.
            if (MFCameraAPI.CameraDeviceExists) {
                m_oAttachPhotoMenuItem = new ToolStripMenuItem(CoreLoc.Translated.StrCapture);
                //Add Photo from camera
                m_oAttachPhotoMenuItem.DropDownItems.Add(_featureManager["Markup.ImageFromCamera"]
                    .BuildMenuItem(CoreLoc.Translated.StrFeaturePhotoFromCamera, null));
                //Add Photo from file
                m_oAttachPhotoMenuItem.DropDownItems.Add(_featureManager["Markup.AttachPhoto"]
                    .BuildMenuItem(CoreLoc.Translated.StrFeaturePhotoFromFile, null));
                items.Add(m_oAttachPhotoMenuItem);
            }
            else {
                items.Add(_featureManager["Markup.AttachPhoto"]
                    .BuildMenuItem());
            }

            items.Add(_featureManager["Markup.Flatten"].BuildMenuItem());
            items.Add(_featureManager["Markup.UnGroup"].BuildMenuItemAllowInvisible());
            items.Add(_featureManager["Markup.Group"].BuildMenuItemAllowInvisible());
            items.Add(_featureManager["Markup.ToggleLock"].BuildMenuItem());
            items.Add(_featureManager["View.Hide"].BuildMenuItem(true));

            m_oAddToLegendMenuItem = new ToolStripMenuItem(CoreLoc.Translated.StrFeatureMarkupLegend, "Legends");
            items.Add(m_oAddToLegendMenuItem);

            items.Add(new NorraReltripSeparator());

            items.Add(_featureManager["Markup.Reply"].BuildMenuItem());

            m_oSetStatusMenuItem = new ToolStripMenuItem(CoreLoc.Translated.StrFeatureSetStatus);
            items.Add(m_oSetStatusMenuItem);
            Revu.Application.AnnotationStateManager.Register(m_oSetStatusMenuItem);

            items.Add(_featureManager["Markup.Check"].BuildMenuItemAllowInvisible());
            items.Add(_featureManager["Markup.Uncheck"].BuildMenuItemAllowInvisible());

            var alertAttendee = _featureManager["Markup.AlertAttendee"].BuildMenuItemAllowInvisible();
            // The alert-attendee item is registered with the Studio markup alert manager before it
            // is added.
            Mirilix.Windows.Tabs.Studio.StudioManager.Instance.MarkupAlertManager.Register(alertAttendee);
            items.Add(alertAttendee);
            items.Add(new NorraReltripSeparator());

            m_oAddToToolChestMenuItem = new ToolStripMenuItem(CoreLoc.Translated.StrFeatureAddToToolChest);
            items.Add(m_oAddToToolChestMenuItem);
            items.Add((_featureManager["Markup.SetAsDefault"].BuildMenuItemAllowInvisible()));

            items.Add(_featureManager["ApplyToAllPages"].BuildMenuItem());
            items.Add(_featureManager["ShowPropertiesTab"].BuildMenuItem());

            m_oAnnotationContextMenu.Items.AddRange(items.ToArray());

            // Refreshes application state right after the first build so the new items start in a
            // consistent state.
            Redline.Core.RefreshDisplay();
        }


        /// <summary>
        /// Starts the timer instead of popping inline, which moves the pop to a later tick after
        /// the close has finished.
        /// </summary>
        private void HotWordContextMenu_Closed(object sender, ToolStripDropDownClosedEventArgs e) {
            m_oHotWordPopTimer.Start();
        }

        private void m_oHotWordPopTimer_Tick(object sender, EventArgs e) {
            try {
                // The timer is stopped first so each close produces one pop. Exceptions are
                // reported instead of escaping the timer event.
                m_oHotWordPopTimer.Stop();
                Redline.Core.TextManager.PopHotWord();
            }
            catch (Exception ex) {
                PDFUtil.Report.Err(ex);
            }
        }


        #endregion

        #region Tab and Dock Context Menus

        /// <summary>
        /// Show the tab context menu
        /// </summary>
        public void ShowTabContextMenu(Point pPoint) {
            // Builds the menu or refreshes its state, then shows it at pPoint, which this Show
            // overload treats as screen coordinates.
            BuildTabContextMenu();
            m_oTabContextMenu.Show(pPoint);
        }

        /// <summary>
        /// The source is stored before the menu is built or shown because its click handlers read
        /// m_oDockSource. Hide and Attach apply only to a tab item, never to a dock root.
        /// </summary>
        public void ShowDockContextMenu(Point pPoint, object pSource) {
            m_oDockSource = pSource;
            BuildDockContextMenu();
            m_oDockHideMenuItem.Enabled = (m_oDockSource is DockTabItem);
            m_oDockAttachMenuItem.Enabled = (m_oDockSource is DockTabItem);
            m_oDockContextMenu.Show(pPoint);
        }

        /// <summary>
        /// Rebuilt only after an entitlement change has disposed it; view mode is reapplied on
        /// every show.
        /// </summary>
        public void ShowEmptyContextMenu(Point pPoint) {
            BuildEmptyContextMenu();
            ToolStripMenuItem.SetToolStripItemViewMode(
                m_oEmptyContextMenu.Items, Revu.Application.IsInViewMode);
            m_oEmptyContextMenu.Show(pPoint);
        }

        /// <summary>
        /// The DMS check-out state of the active document is refreshed on every opening. After the
        /// first build, only the core refresh runs, so existing items update in place.
        /// </summary>
        private void BuildTabContextMenu() {
            var oDoc = Redline.Core.ActiveDocument;
            if (oDoc != null) {
                if (oDoc.DMSDocument is ADMSDocument) {
                    (oDoc.DMSDocument as ADMSDocument).RefreshCheckOutState();
                }
            }

            if (m_oTabContextMenu != null) {
                Redline.Core.RefreshDisplay();
                return;
            }

            m_oTabContextMenu = new ContextMenuStrip();

            var items = new List<ToolStripItem>();

            items.Add(_featureManager["Document.Save"].BuildMenuItemAllowInvisible());
            items.Add(_featureManager["Document.SaveAs"].BuildMenuItemAllowInvisible());
            items.Add(_featureManager["Document.SaveAll"].BuildMenuItemAllowInvisible());
            items.Add(_featureManager["View.CloseTab"].BuildMenuItem());
            items.Add(_featureManager["View.CloseOtherTabs"].BuildMenuItem());
            items.Add(_featureManager["View.Split"].BuildMenuItem());
            items.Add(_featureManager["View.SplitHorizontal"].BuildMenuItem());
            items.Add(_featureManager["View.Switch"].BuildMenuItem());
            items.Add(_featureManager["View.Undock"].BuildMenuItem());
            items.Add(_featureManager["View.ReDock"].BuildMenuItemAllowInvisible());

            items.Add(new NorraReltripSeparator());
            items.Add(_featureManager["View.OpenStudioProjectTab"].BuildMenuItemAllowInvisible());
            items.Add(_featureManager["Document.ExploreFolder"].BuildMenuItem());
            items.Add(_featureManager["CopyPathToClipboard"].BuildMenuItem());
            items.Add(_featureManager["Document.SudioAdd"].BuildMenuItemAllowInvisible());

            m_oTabContextMenu.Items.AddRange(items.ToArray());
        }

        /// <summary>
        /// Built once. The handlers it creates read m_oDockSource when clicked, so one menu serves
        /// every dock source.
        /// </summary>
        private void BuildDockContextMenu() {
            if (m_oDockContextMenu != null)
                return;

            m_oDockContextMenu = new ContextMenuStrip();

            var items = new List<ToolStripItem>();
            m_oDockShowMenuItem = new ToolStripMenuItem(CoreLoc.Translated.StrFeatureShow);

            var dockShowSubItems = m_oDockShowMenuItem.DropDownItems;
            // For a tab item source, the chosen tab is inserted beside the source tab in the
            // source's DockRoot. For a DockRoot source with, say, 3 tab headers, it is inserted at
            // index 3, which is the end.
            var dockShowTabItems = Revu.Application.DockContainer.BuildDockTabMenuItemList(
                delegate (DockTabItem pDockTabItem) {
                    var oDockTab = pDockTabItem.GetDockTab();
                    if (m_oDockSource is DockTabItem) {
                        var oDockTabSource = (m_oDockSource as DockTabItem).GetDockTab();
                        (oDockTabSource.DockParent as DockRoot).InsertTab(oDockTab, oDockTabSource);
                    } else if (m_oDockSource is DockRoot) {
                        var oDockRootSource = (DockRoot)m_oDockSource;
                        var iCount = oDockRootSource.GetDockTabHeaders().Count;
                        oDockRootSource.InsertTab(oDockTab, iCount);
                    }
                }
            );

            dockShowSubItems.AddRange(dockShowTabItems);
            items.Add(m_oDockShowMenuItem);
            m_oDockHideMenuItem = new ToolStripMenuItem(CoreLoc.Translated.StrFeatureHide, null,
                (object sender, EventArgs e) => {
                    var dockTabItem = m_oDockSource as DockTabItem;
                    if (dockTabItem != null && dockTabItem.IsLoaded) {
                        dockTabItem.GetDockTab().HideTab();
                        // The event name joins "Tab.Hide" and the key with no separator, so key
                        // "Layers" gives "Tab.HideLayers". Only loaded tab items are hidden.
                        UtilitiesFactory.Worker?.GetAnalytics().EventTrack(AnalyticsCategory.Action,
                            "Tab.Hide" + dockTabItem.Key);
                    }
                }
            );
            items.Add(m_oDockHideMenuItem);

            // Attach submenu: Left, Right and Bottom dock the tab on that side and show it; Detach
            // passes None to DockHelper.
            m_oDockAttachMenuItem = new ToolStripMenuItem(CoreLoc.Translated.StrFeatureAttach);
            var mItemDockLeft = new ToolStripMenuItem(CoreLoc.Translated.StrDirectionLeft, null, (object sender, EventArgs e) => {
                DockHelper(DockSideEnu.Left);
            });

            var mItemDockRight = new ToolStripMenuItem(CoreLoc.Translated.StrDirectionRight, null, (object sender, EventArgs e) => {
                DockHelper(DockSideEnu.Right);
            });

            var mItemDockBottom = new ToolStripMenuItem(CoreLoc.Translated.StrBottom, null, (object sender, EventArgs e) => {
                DockHelper(DockSideEnu.Bottom);
            });

            var mItemDetach = new ToolStripMenuItem(CoreLoc.Translated.StrFeatureDetach, null, (object sender, EventArgs e) => {
                DockHelper(DockSideEnu.None);
            });

            m_oDockAttachMenuItem.DropDownItems.AddRange(
                new ToolStripItem[] {
                    mItemDockLeft,
                    mItemDockRight,
                    mItemDockBottom,
                    mItemDetach
                });

            items.Add(m_oDockAttachMenuItem);
            items.Add(new NorraReltripSeparator());

            var mItemAutoHidePanelAccess = _featureManager["Toggle.AutoHidePanelAccess"].BuildMenuItem();
            // The checked state is read once, when the menu is built.
            mItemAutoHidePanelAccess.Checked = Revu.Application.RevuControl.AutoHidePanelAccess;
            items.Add(mItemAutoHidePanelAccess);

            m_oDockContextMenu.Items.AddRange(items.ToArray());
        }

        /// <summary>
        /// None detaches the tab at the cursor position, but only if it currently has a dock
        /// parent. Any other side adds the tab there and shows it. A DockRoot source does nothing
        /// because it fails the DockTabItem cast.
        /// </summary>
        private void DockHelper(DockSideEnu pDockSide) {
            DockTabItem oDockTabItem = m_oDockSource as DockTabItem;
            if (oDockTabItem != null) {
                DockTab oDockTab = oDockTabItem.GetDockTab();
                if (pDockSide == DockSideEnu.None) {
                    // Detach
                    if (oDockTab.DockParent != null) {
                        Revu.Application.DockContainer.DetachDockTab(oDockTab, Cursor.Position);
                    }
                } else {
                    Revu.Application.DockContainer.AddDockTab(oDockTab, pDockSide, false);
                    oDockTab.ShowTab();
                }
            }
        }

        #endregion

        /// <summary>
        /// Applies view mode to the top-level items only. Drop-down contents get it each time they
        /// open, in CreateTopLevelMenu's opening handler.
        /// </summary>
        public void SetViewMode(bool isViewer) {
            ToolStripMenuItem.SetToolStripItemViewMode(MenuStrip.Items, isViewer);
        }

        /// <summary>
        /// Recreated after MenuManager_EntitlementChanged has nulled the field.
        /// </summary>
        private void BuildEmptyContextMenu() {
            if (m_oEmptyContextMenu != null) {
                return;
            }

            m_oEmptyContextMenu = new ContextMenuStrip();

            AddMenu(m_oEmptyContextMenu.Items, new MenuDef[] {
                FeatureDef("File.Open"),

                SeparatorDef(MenuDefFlags.MarkUpModeOnly),
                FeatureDef("Document.New", flags: MenuDefFlags.MarkUpModeOnly),
                FeatureDef("File.CreatePDF", flags: MenuDefFlags.MarkUpModeOnly),
                FeatureDef("File.CombinePDFs", flags: MenuDefFlags.MarkUpModeOnly),
                FeatureDef("View.WebTabNew"),
            });
        }


        #region Menu Building

        /// <summary>
        /// Only items whose state differs are changed. The foreach cast expects every top-level
        /// item to be a menu item, which holds for the items CreateTopLevelMenu adds.
        /// </summary>
        private void UpdateMainMenuItemsEnabled(bool pIsEnabled) {
            foreach (ToolStripMenuItem item in _menuStrip.Items) {
                if (item.Enabled != pIsEnabled) {
                    item.Enabled = pIsEnabled;
                }
            }
        }

        /// <summary>
        /// Tests whether KeysConverter can parse the character. For example, "F" parses, while a
        /// character it does not know throws. Both outcomes of a failed parse return false, but
        /// only failures other than the argument error are reported.
        /// </summary>
        private bool CanConvertToKey(string pStrKey) {
            try {
                var key = (Keys)s_oKeysConverter.ConvertFromString(pStrKey);
                return true;
            }
            catch (Exception e) {
                if (e.HResult != -2147024809) {//HRESULT error code for argument exception
                    PDFUtil.Report.Err(e);
                }
                return false;
            }
        }

        /// <summary>
        /// Updates the main menu items to turn on accessible features via keyboard shortcuts
        /// </summary>
        private void UpdateMainMenuItemAccessibility() {
            // With accelerators off, the "&" markers are stripped from every top-level caption and
            // no Alt keys stay reserved.
            if (!DradeZa.APreferences.Keg.AccessMenusViaKeyboardAccelerators) {
                foreach (ToolStripMenuItem item in _menuStrip.Items) {
                    item.Text = item.Text.Replace("&", String.Empty);
                }
                _featureManager.ClearAccessibilityKeys();
                return;
            }

            //Force re-route of keyboard events for reconstructed menus
            var needsMoreReroutes = true;

            //Number of attempts at setting accessibility
            int charIndex = 0;

            //Current uniqueness map
            HashSet<int> redundantItemIndex = new HashSet<int>();
            HashSet<string> alphabetCounter = new HashSet<string>();
            var processedItemIndex = new HashSet<int>();

            //Temporary cache of known key output to guarantee uniqueness
            for (int i = 0; i < _menuStrip.Items.Count; i++) {
                _menuStrip.Items[i].Text = _menuStrip.Items[i].Text.Replace("&", String.Empty);
                redundantItemIndex.Add(i);
            }

            // Each pass tries character position charIndex of every unresolved caption and takes
            // it if the upper-cased letter is unused and parses as a key. For example, "File" and
            // "Format": pass 0 gives "&File"; F is now taken, so pass 1 gives "F&ormat". An item
            // leaves the set when it is assigned, when charIndex passes its last character, or
            // after its first pass if it contains parentheses.
            do {
                foreach (int i in redundantItemIndex) {
                    //A quick encapsulater for top-level menu item text surrounded by parentheses (which should always be the priority)
                    string strEncapsulation = System.Text.RegularExpressions.Regex.Match(_menuStrip.Items[i].Text, @"\(([^)]*)\)").Groups[1].Value;

                    //Basic menu item text string and attempted index at which we will place the accelerator
                    string itemMenuKey = _menuStrip.Items[i].Text;
                    int itemMenuStartIndex = itemMenuKey.Length - 1;
                    int currentCharLookupIndex = charIndex;

                    //It's a very special menu: the encapsulation check provides a more relevant accelerator key for us to use
                    if (itemMenuKey.Contains("(") || itemMenuKey.Contains(")")) {
                        // A caption with parentheses uses the first occurrence of its bracketed
                        // text. For example, "Ansicht (V)" yields index 9 and becomes "Ansicht
                        // (&V)". The item is marked processed either way, so if that letter is
                        // already taken it gets no accelerator.
                        currentCharLookupIndex = (String.IsNullOrEmpty(strEncapsulation) ? -1 : itemMenuKey.IndexOf(strEncapsulation));
                        processedItemIndex.Add(i); //Don't visit this guy again
                    }

                    //Have a valid index we can access our string from
                    if (currentCharLookupIndex > -1 && itemMenuStartIndex > -1 && currentCharLookupIndex <= itemMenuStartIndex) {

                        //Desired character which we would like to access with a modifier key (upper-cased)
                        string itemMenuNewKeySubstr = itemMenuKey.Substring(currentCharLookupIndex, 1).ToUpper();

                        //This is a unique letter that will bind to the alt key.
                        if (!alphabetCounter.Contains(itemMenuNewKeySubstr) && CanConvertToKey(itemMenuNewKeySubstr)) {
                            alphabetCounter.Add(itemMenuNewKeySubstr);
                            _menuStrip.Items[i].Text = itemMenuKey.Insert(currentCharLookupIndex, "&");

                            //Skip revalidating
                            processedItemIndex.Add(i);
                        }
                    } else {
                        processedItemIndex.Add(i);
                    }
                }

                //Remove the processed items so we don't revist
                foreach (int j in processedItemIndex) {
                    redundantItemIndex.Remove(j);
                }

                charIndex++;

                //clear the HashSet
                processedItemIndex.Clear();

                // The loop ends once every item is resolved. Since charIndex grows by one each
                // pass, every remaining item eventually runs past its last character and is
                // dropped.
                needsMoreReroutes = redundantItemIndex.Count == 0 ? false : true;
            } while (needsMoreReroutes);

            //Disable features that can be accessed with alt key
            DisableAltKeyFeatureShortcuts(alphabetCounter);
        }

        /// <summary>
        /// Disable feature shortcuts, which share keys with top level menu key accelerators
        /// </summary>
        private void DisableAltKeyFeatureShortcuts(HashSet<string> pTopLevelMenuAccelerators) {
            // Earlier reservations are cleared first. Then Alt is combined with each chosen
            // letter, so "F" becomes Alt+F, and each combination is passed to the feature manager.
            // A letter that fails to convert is reported and skipped.
            _featureManager.ClearAccessibilityKeys();
            foreach (string strKey in pTopLevelMenuAccelerators) {
                //Disallow the activation of related feature options
                try {
                    var key = Keys.Alt | (Keys)s_oKeysConverter.ConvertFromString(strKey);
                    _featureManager.AddAccessibilityKeys(key);
                }
                catch (Exception ex) {
                    PDFUtil.Report.Err(ex);
                }

            }
        }

        /// <summary>
        /// Used only while accelerators are off. The top-level items are enabled while the mouse is
        /// over the strip and disabled again when it leaves.
        /// </summary>
        private void MenuStripMouseEnter(object sender, EventArgs e) {
            UpdateMainMenuItemsEnabled(true);
        }

        private void MenuStripMouseLeave(object sender, EventArgs e) {
            UpdateMainMenuItemsEnabled(false);
        }

        /// <summary>
        /// Build the main menu
        /// </summary>
        private void BuildMainMenu() {
            // MenuManagerMenuStrip receives the input manager. Its ReRouteKeyUpAndKeyDown flag is
            // set in PreferenceKeg_OnPreferencesUpdated.
            _menuStrip = new MenuManagerMenuStrip(_inputManager);
            _menuStrip.Name = "MainMenu";
            MenuStrip.Dock = DockStyle.Top;

            // The strip shows the top-level menus in this order. Each creator runs on its menu's
            // first opening, and Batch is the only one marked markup-mode-only.
            CreateTopLevelMenu(CoreLoc.Regional.StrFeatureRevu, CreateRevuMenu);
            CreateTopLevelMenu(CoreLoc.Translated.StrFeatureFile, CreateFileMenu);
            CreateTopLevelMenu(CoreLoc.Translated.StrFeatureEdit, CreateEditMenu);
            CreateTopLevelMenu(CoreLoc.Translated.StrFeatureView, CreateViewMenu);
            CreateTopLevelMenu(CoreLoc.Translated.StrFeatureDocument, CreateDocumentMenu);
            CreateTopLevelMenu(CoreLoc.Translated.StrFeatureBatch, CreateBatchMenu, true);
            CreateTopLevelMenu(CoreLoc.Translated.StrFeatureTools, CreateToolsMenu);
            CreateTopLevelMenu(CoreLoc.Translated.StrFeatureWindow, CreateWindowMenu);
            CreateTopLevelMenu(CoreLoc.Translated.StrFeatureHelp, CreateHelpMenu);

            // At this point no drop-down has been built, so none of the keyed items RefreshDisplay
            // looks for exist yet and each of its steps is skipped.
            RefreshDisplay();
        }

        /// <summary>
        /// Adds a Debug menu at the end of the strip when the debug preference is set.
        /// </summary>
        private void Keg_OnUserSettingsLoaded() {
            //show debug menu if required
            if (DradeZa.APreferences.Keg.DebugBombarder) {
                CreateTopLevelMenu(CoreLoc.Translated.StrFeatureDebug, CreateDebugMenu);
                RefreshDisplay();
            }
        
        }

        /// <summary>
        /// Creates a top-level item whose contents are built by menuCreator the first time it
        /// opens, attaches optional analytics, and appends it to the strip.
        /// </summary>
        private ToolStripMenuItem CreateTopLevelMenu(string name, Action<ToolStripMenuItem> menuCreator, bool isMarkupModeOnly = false) {
            var item = new ToolStripMenuItem(name) {
                Name = name,
                IsMarkupModeOnly = isMarkupModeOnly
            };
            // A plain, empty-text placeholder gives the item a drop-down, so DropDownOpening
            // fires. It is replaced by the real items on first opening.
            item.DropDownItems.Add(new System.Windows.Forms.ToolStripMenuItem());

            // Analytics handlers are attached only if the flag is on when the menu is created.
            if (FeatureFlagsCollection.Current[FeatureFlagDefinition.Analytics]) {
                item.Click += (sender, e) => {
                    ToolStripMenuItem menu = sender as ToolStripMenuItem;
                    var menuItemStatement = "";
                    if (menu != null) {
                        //Grab the menu name, and if empty, the owner
                        menuItemStatement = !String.IsNullOrEmpty(menu.Name) ? menu.Name : menu.ToString() ?? "";
                        menuItemStatement = string.Format("{0}.{1}", String.IsNullOrEmpty(menu.Owner.Name) ? "" : menu.Owner.Name, menuItemStatement);
                    }

                    if (!String.IsNullOrEmpty(menuItemStatement)) {
                        AnalyticsCategory eCategory = AnalyticsCategory.MenuItem;
                        _analyticsI.EventTrack(eCategory, menuItemStatement);
                    }
                };
            }

            item.DropDownOpening += (sender, e) => {
                ToolStripMenuItem mi = sender as ToolStripMenuItem;
                if (mi != null) {
                    // A single empty-text item that is not shown can only be the placeholder,
                    // which means the menu has never been built, so the creator runs just once.
                    // Later openings only reapply view mode and refresh state.
                    if (mi.DropDownItems.Count == 1 && mi.DropDownItems[0].Text == string.Empty && !mi.DropDownItems[0].Visible) {
                        mi.DropDownItems.RemoveAt(0);
                        menuCreator(mi);
                    }

                    ToolStripMenuItem.SetToolStripItemViewMode(mi.DropDownItems, Revu.Application.IsInViewMode);
                    Redline.Core.RefreshDisplay();
                }
            };


            if (FeatureFlagsCollection.Current[FeatureFlagDefinition.Analytics]) {
                // Under the same flag, clicks inside the drop-down are logged by MouseDown.
                item.DropDownItemClicked += MouseDown;
            }

            MenuStrip.Items.Add(item);

            return item;
        }

        /// <summary>
        /// Builds "owner.menu.clicked" from the top-level item and the clicked entry. For example,
        /// "MainMenu.File.Save As" is logged as "MainMenu.File.SaveAs" after spaces and "&amp;"
        /// markers are removed.
        /// </summary>
        public void MouseDown(object sender, ToolStripItemClickedEventArgs e) {
            ToolStripItem menu = sender as ToolStripItem;
            var menuItemStatement = menu.Name;
            if (menu.Owner != null) {
                menuItemStatement = String.Format("{0}{1}", String.IsNullOrEmpty(menu.Owner.Name) ? "" : menu.Owner.Name + ".", menuItemStatement);
            }
            var clicked = e.ClickedItem.ToString();
            menuItemStatement = string.Format("{0}.{1}", menuItemStatement, clicked);

            //remove whitespace/& added by ampersand preference
            menuItemStatement = menuItemStatement.Replace(" ", "");
            menuItemStatement = menuItemStatement.Replace("&", "");
            if (!String.IsNullOrEmpty(menuItemStatement)) {
                AnalyticsCategory eCategory = AnalyticsCategory.MenuItem;
                _analyticsI.EventTrack(eCategory, menuItemStatement);
            }
        }

        /// <summary>
        /// Every MenuDef list is built here. A registered key is reused; "-" makes a separator;
        /// anything else becomes a plain or feature-backed item, which is registered when keyed and
        /// has its submenus built recursively.
        /// </summary>
        private ToolStripItem CreateMenu(MenuDef def) {
            var key = def.Key;
            ToolStripMenuItem menuItem;

            //Reuse an already registered menu
            if (!string.IsNullOrEmpty(key) && _mainMenuItems.ContainsKey(key)) {
                var existingMenu = _mainMenuItems[key];
                if (!string.IsNullOrEmpty(def.Text)) {
                    existingMenu.Text = def.Text;
                }
                if (def.Image != null) {
                    existingMenu.ImageName = def.Image;
                }
                if (def.IsMarkupModeOnly) {
                    existingMenu.IsMarkupModeOnly = def.IsMarkupModeOnly;
                }
                return _mainMenuItems[key];
            }

            // Separators are returned before registration, so "-" never enters _mainMenuItems and
            // every SeparatorDef yields a fresh separator.
            if (key == "-") {
                return new NorraReltripSeparator() { IsMarkupModeOnly = def.IsMarkupModeOnly };
            }

            // Definitions without a feature, such as TextDef and PlaceHolderDef results, become
            // plain items with the given text and image.
            if (string.IsNullOrEmpty(def.Feature)) {
                menuItem = new ToolStripMenuItem(def.Text, def.Image);
            } else {
                AFeature feature;
                if (def.IsFeatureGroup) {
                    feature = _featureManager.GetGroup(def.Feature);
                } else {
                    feature = _featureManager[def.Feature];
                }
                // Feature items use the feature's DisplayString unless text is supplied, and Param
                // is forwarded to whichever build method the AllowInvisible flag selects.
                var text = string.IsNullOrEmpty(def.Text) ? feature.DisplayString : def.Text;
                menuItem = (ToolStripMenuItem)(def.AllowInvisible ? feature.BuildMenuItemAllowInvisible(text, def.Param) : feature.BuildMenuItem(text, def.Param));
            }

            // Every item built here, nested submenus included, sends clicks in its own drop-down
            // to MenuMouseDown.
            menuItem.DropDownItemClicked += MenuMouseDown;

            if (def.IsMarkupModeOnly) {
                menuItem.IsMarkupModeOnly = true;
            }

            if (!string.IsNullOrEmpty(key)) {
                _mainMenuItems[key] = menuItem;
            }
            // Key is assigned even when it is null, so unkeyed items carry a null Key.
            menuItem.Key = def.Key;

            // Invisible definitions, meaning placeholders and entries hidden by a feature flag,
            // are hidden and marked inactive.
            if (def.IsInvisible) {
                menuItem.Visible = false;
                menuItem.IsActive = false;
            }

            if (def.Submenus != null) {
                // Submenus take the same path, so keys inside them are registered too; null
                // results are filtered out.
                menuItem.DropDown.Items.AddRange(def.Submenus.Select(subdef => CreateMenu(subdef)).Where(i => i != null).ToArray());
            }

            return menuItem;
        }

        /// <summary>
        /// Unlike the top-level handlers, this one checks the analytics flag at click time, so it
        /// follows later flag changes.
        /// </summary>
        public void MenuMouseDown(object sender, ToolStripItemClickedEventArgs e) {
            if (!FeatureFlagsCollection.Current[FeatureFlagDefinition.Analytics]) {
                return;
            }

            ToolStripItem menu = sender as ToolStripItem;
            var statement = menu.Name;
            if (menu.Owner != null) {
                var ownerName = menu.Owner.Name;
                statement = String.Format("{0}{1}", String.IsNullOrEmpty(ownerName) ? "" : ownerName + ".", statement);
            }

            // For example, clicking a recent file named "plan.pdf" logs only the owner and item
            // names.
            var clickedText = e.ClickedItem.ToString();
            //file names are left out of the tracked statement
            if (!clickedText.Contains(".pdf")) {
                statement = string.Format("{0}.{1}", statement, clickedText);
            }

            statement = statement.Replace(" ", "").Replace("&", "");
            if (!String.IsNullOrEmpty(statement)) {
                _analyticsI.EventTrack(AnalyticsCategory.MenuItem, statement);
            }
        }


        class ImageDef {
            public string ImageName { get; set; }

            public ImageDef(string img) {
                ImageName = img;
            }
        }

        /// <summary>
        /// Bit flags combined with |; MenuDef masks each bit out separately.
        /// </summary>
        [Flags]
        enum MenuDefFlags {
            None = 0,
            MarkUpModeOnly = 1,
            // specialized flags
            AllowInvisible = 4,                          // Used when the feature has extra funtionality, beyond menu display, 
            // that should always be run, even if menu item is hidden.
            FeatureGroup = 16,
            // @@ this is for feature groups, because seriously man: why can't you just use a string??!?
            Invisible = 32,
        }

        /// <summary>
        /// Set once by its constructor apart from Submenus, which SubmenuDef fills after
        /// construction.
        /// </summary>
        class MenuDef {
            public string Feature { get; private set; }

            public string Key { get; private set; } // @@ required for registration

            public string Image { get; private set; } // @@ optional and only present if it changes from the feature default

            public string Text { get; private set; } // @@ optional and only present if it changes from the feature default

            public bool IsMarkupModeOnly { get; private set; } // @@ indicates whether this menu appears no-matter what or only in markup mode

            public bool AllowInvisible { get; private set; } // @@ whether or not a feature should be created invisible, for extra-functionality only 

            public bool IsFeatureGroup { get; private set; } // @@ to determine how to build menu items from features

            public bool IsInvisible { get; private set; }

            public object Param { get; private set; } // extra parameter to pass to the feature, can't change the key because it's used somewhere

            public MenuDef(string feature = null, string key = null, string txt = null, string img = null, MenuDefFlags flags = MenuDefFlags.None, object param = null) {
                Feature = feature;
                Key = key;
                Image = img;
                Text = txt;
                // Each boolean tests one bit. For example, MarkUpModeOnly | Invisible (1 + 32 =
                // 33) sets IsMarkupModeOnly and IsInvisible and leaves the other two false.
                IsMarkupModeOnly = ((int)flags & (int)MenuDefFlags.MarkUpModeOnly) > 0;

                AllowInvisible = ((int)flags & (int)MenuDefFlags.AllowInvisible) > 0;
                IsFeatureGroup = ((int)flags & (int)MenuDefFlags.FeatureGroup) > 0;
                IsInvisible = ((int)flags & (int)MenuDefFlags.Invisible) > 0;

                Param = param;
            }

            public List<MenuDef> Submenus { get; set; }
        }

        /// <summary>
        /// FeatureDef(feature) binds to this overload instead of the optional-flags one. A call
        /// with a MenuDefFlags second argument, such as the FeatureGroup entries, binds to the
        /// flags overload.
        /// </summary>
        private MenuDef FeatureDef(string feature) {
            return new MenuDef(feature);
        }
        private MenuDef FeatureDef(string feature, MenuDefFlags flags = MenuDefFlags.None) {
            return new MenuDef(feature, flags: flags);
        }

        private MenuDef FeatureDef(string feature, string text, MenuDefFlags flags = MenuDefFlags.None) {
            return new MenuDef(feature, txt: text, flags: flags);
        }

        private MenuDef FeatureDef(string feature, string text, object param, MenuDefFlags flags = MenuDefFlags.None) {
            return new MenuDef(feature, txt: text, param: param, flags: flags);
        }
        /// <summary>
        /// A null fourth argument can bind only here, since an enum cannot be null.
        /// PopulateDimmerMenu relies on this to register its toggle under DimmerToggleMenuKey.
        /// </summary>
        private MenuDef FeatureDef(string feature, string text, string key, object param, MenuDefFlags flags = MenuDefFlags.None) {
            return new MenuDef(feature, key: key, txt: text, param: param, flags: flags);
        }

        private MenuDef FeatureKeyDef(string feature, string key, MenuDefFlags flags = MenuDefFlags.None) {
            return new MenuDef(feature, key: key, flags: flags);
        }
        private MenuDef FeatureKeyDef(string feature, string key, object param, MenuDefFlags flags = MenuDefFlags.None) {
            return new MenuDef(feature, key: key, param: param, flags: flags);
        }

        /// <summary>
        /// An invisible, text-less, keyed item that holds a position in its list for EmplaceMenu to
        /// fill later.
        /// </summary>
        private MenuDef PlaceHolderDef(string key, MenuDefFlags flags = MenuDefFlags.None) {
            return TextDef(null, key, flags: (MenuDefFlags.Invisible | flags));
        }
        private MenuDef TextDef(string txt, string key = null, string img = null, MenuDefFlags flags = MenuDefFlags.None) {
            return new MenuDef(key: key, txt: txt, img: img, flags: flags);
        }

        private MenuDef SubmenuDef(string txt, params MenuDef[] sub) {
            return SubmenuDef(txt, null, null, MenuDefFlags.None, sub);
        }
        /// <summary>
        /// The params array is copied into Submenus, which CreateMenu builds recursively.
        /// </summary>
        private MenuDef SubmenuDef(string txt, string img, string key, MenuDefFlags flags, params MenuDef[] sub) {
            return new MenuDef(key: key, txt: txt, img: img, flags: flags) { Submenus = sub.ToList() };
        }
        private MenuDef SubmenuDef(string txt, MenuDefFlags flags, params MenuDef[] sub) {
            return SubmenuDef(txt, null, null, flags, sub);
        }

        /// <summary>
        /// "-" is the key CreateMenu treats as a separator.
        /// </summary>
        private MenuDef SeparatorDef(MenuDefFlags flags = MenuDefFlags.None) {
            return new MenuDef(key: "-", flags: flags);
        }

        /// <summary>
        /// Builds each definition in order and adds the results, skipping any null.
        /// </summary>
        private void AddMenu(ToolStripItemCollection items, params MenuDef[] defs) {
            items.AddRange(defs.Select(def => CreateMenu(def)).Where(def => def != null).ToArray());
        }

        /// <summary>
        /// Maps a feature flag to visibility: flag on gives None, flag off gives Invisible, so the
        /// entry is built hidden.
        /// </summary>
        private MenuDefFlags IsVisible(Mirilix.FeatureFlags.Core.FeatureFlagDefinition featureFlag) {
            return FeatureFlagsCollection.Current[featureFlag] ? MenuDefFlags.None : MenuDefFlags.Invisible;
        }

        private void CreateRevuMenu(ToolStripMenuItem menu) {
            var revuMenuDefs = new List<MenuDef>() {
                FeatureDef("About"),
                FeatureDef("Edit.Preferences"),
                SeparatorDef(),
                TextDef(CoreLoc.Translated.StrFeatureProfiles, ProfilesMenuKey, "Profile"),
                FeatureDef("KeyboardShortcuts"),
                FeatureDef("Administrator"),
                SeparatorDef(),
                FeatureDef("Window.Close", CoreLoc.Translated.StrExit),
            };

            AddMenu(menu.DropDownItems, revuMenuDefs.ToArray());
        }

        private void CreateFileMenu(ToolStripMenuItem menu) {
            // The Create and Export submenus are markup-mode-only as a whole. The Group entries
            // carry FeatureGroup, so CreateMenu looks them up with GetGroup.
            AddMenu(menu.DropDownItems, new MenuDef[] {
                FeatureDef("Document.New", flags: MenuDefFlags.MarkUpModeOnly),
                TextDef(CoreLoc.Translated.NewFromTemplate, PdfTemplatesMenuKey, null, MenuDefFlags.MarkUpModeOnly),
                FeatureDef("File.Open"),
                TextDef(CoreLoc.Translated.StrOpenRecent, RecentFilesMenuKey),
                FeatureDef("Studio.NewProject"),
                SubmenuDef(CoreLoc.Translated.StrCreate,
                "Create", null, MenuDefFlags.MarkUpModeOnly,
                    FeatureDef("File.CreatePDF", CoreLoc.Translated.StrFeatureFromFile, MenuDefFlags.AllowInvisible),
                    FeatureDef("File.BatchCreatePDF", CoreLoc.Translated.StrFeatureFromMultipleFiles, MenuDefFlags.AllowInvisible),
                    FeatureDef("File.Scan", CoreLoc.Translated.StrFeatureFromScannerorCamera),
                    FeatureDef("File.CreateLayeredPDF"),
                    FeatureDef("Document.NewPackage")
                ),
                FeatureDef("File.CombinePDFs", flags: MenuDefFlags.MarkUpModeOnly),
                SeparatorDef(MenuDefFlags.MarkUpModeOnly),
                FeatureDef("File.CloseDocument"),
                FeatureDef("View.CloseAll"),
                FeatureDef("Document.Save"),
                FeatureDef("Document.SaveAs"),
                FeatureDef("Document.SaveAll"),
                TextDef(CoreLoc.Translated.StrFeatureRevertAs, RevertMenuKey),
                FeatureDef("Group.DocumentPublish", MenuDefFlags.FeatureGroup),
                FeatureDef("Document.Email"),
                TextDef(CoreLoc.Translated.StrEmailTemplates, EmailTeamplateMenuKey),
                SubmenuDef(CoreLoc.Translated.StrExport,
                "Export", null, MenuDefFlags.MarkUpModeOnly,
                    FeatureDef("Document.ExportAsPDFA"),
                    SeparatorDef(),
                    FeatureDef("Document.ExportAsTIFF"),
                    FeatureDef("Document.ExportAsJPEG"),
                    FeatureDef("Document.ExportAsPNG"),
                    FeatureDef("Document.ExportAsGIF"),
                    FeatureDef("Document.ExportAsBMP"),
                    SeparatorDef(),
                    FeatureDef("Document.ExportAsText"),
                    FeatureDef("Document.ExportAsRTF"),
                    FeatureDef("Document.ExportAsHTML"),
                    SeparatorDef(),
                    FeatureDef("Group.ExportAsWord", MenuDefFlags.FeatureGroup),
                    FeatureDef("Group.ExportAsExcel", MenuDefFlags.FeatureGroup),
                    FeatureDef("Group.ExportAsPowerPoint", MenuDefFlags.FeatureGroup)
                ),
                SeparatorDef(),
                FeatureDef("Document.Print"),
            });

            // Runs after AddMenu because the email templates key exists only once that item has
            // been built.
            _emailMenuBuilder.RegisterToolStripDropDownItem(GetMenu(EmailTeamplateMenuKey));
        }

        private void CreateEditMenu(ToolStripMenuItem menu) {
            AddMenu(menu.DropDownItems, new MenuDef[] {
                FeatureDef("Edit.Undo"),
                FeatureDef("Edit.Redo"),
                TextDef(CoreLoc.Translated.StrUndoHistory, UndoHistoryMenuKey),
                SeparatorDef(),
                FeatureDef("Edit.Cut"),
                FeatureDef("Edit.Copy"),
                FeatureDef("Edit.Paste"),
                FeatureDef("Edit.Multiply"),
                FeatureDef("Edit.PasteInPlace"),
                FeatureDef("View.Hide"),
                SeparatorDef(),
                FeatureDef("Delete"),
                SeparatorDef(),
                FeatureDef("Pan"),
                FeatureDef("Select"),
                FeatureDef("SelectAll"),
                FeatureDef("Lasso"),
                SeparatorDef(),
                FeatureDef("Snapshot"),
                FeatureDef("Markup.FormatPainter"),
                SubmenuDef(CoreLoc.Translated.StrPdfContent,
                    FeatureDef("SnapshotContent"),
                    SeparatorDef(),
                    FeatureDef("Edit.CutContent", flags: MenuDefFlags.MarkUpModeOnly),
                    FeatureDef("Edit.EraseContent", flags: MenuDefFlags.MarkUpModeOnly),
                    SeparatorDef(MenuDefFlags.MarkUpModeOnly),
                    FeatureDef("Edit.SelectText"),
                    FeatureDef("Edit.SelectAllText"),
                    FeatureDef("Edit.Text"),
                    SeparatorDef(MenuDefFlags.MarkUpModeOnly),
                    PlaceHolderDef(MarkupRedactionMenuKey),
                    PlaceHolderDef(SelectedTextMarkForRedactionMenuKey),
                    PlaceHolderDef(DocumentApplyRedactionsMenuKey),
                    SeparatorDef(MenuDefFlags.MarkUpModeOnly),
                    FeatureDef("Markup.3D", MenuDefFlags.MarkUpModeOnly)
                ),
                SubmenuDef(CoreLoc.Translated.StrCheckSpelling,
                    FeatureDef("SpellCheck"),
                    FeatureDef("Document.MarkupSpellingMistakes")
                ),
            });

            //Undo History
            Revu.Application.UndoManager.SetupUndoHistoryMainMenuOpeningEvent(GetMenu(UndoHistoryMenuKey));
        }

        private void CreateViewMenu(ToolStripMenuItem menu) {
            AddMenu(menu.DropDownItems, new MenuDef[] {
                FeatureDef("View.FitPage"),
                FeatureDef("View.FitWidth"),
                FeatureDef("View.ActualSize"),
                SeparatorDef(),
                FeatureDef("View.Single", CoreLoc.Translated.StrSinglePage),
                FeatureDef("View.Continuous", CoreLoc.Translated.StrContinuousPages),
                FeatureDef("View.SideBySide", CoreLoc.Translated.StrSideBySide),
                FeatureDef("View.SideBySideContinuous", CoreLoc.Translated.StrContinuousSideBySide),
                SeparatorDef(),
                FeatureDef("View.ShowCoverPageInSideBySide", CoreLoc.Translated.StrShowCoverPageInSideBySide),
                SeparatorDef(),

                SubmenuDef(CoreLoc.Translated.StrFeatureRotateView,
                    FeatureDef("View.RotateClockwise", CoreLoc.Translated.StrFeatureClockwise),
                    FeatureDef("View.RotateCounterclockwise", CoreLoc.Translated.StrFeatureCounterclockwise)
                ),
                FeatureDef("View.Split"),
                FeatureDef("View.SplitHorizontal"),
                FeatureDef("View.SplitToggle"),
                FeatureDef("View.Switch"),
                FeatureDef("View.Balance"),
                FeatureDef("View.UnSplit"),
                SeparatorDef(),
                PlaceHolderDef(SyncDocMenuKey),
                PlaceHolderDef(SyncPageMenuKey),
                SeparatorDef(),
                FeatureDef("Toggle.Rulers"),
                FeatureDef("Toggle.Crosshair", CoreLoc.Translated.StrFullScreenCrosshair),
                SeparatorDef(),
                FeatureDef("Toggle.Grid"),
                FeatureDef("Toggle.GridSnap"),
                FeatureDef("Toggle.ContentSnap"),
                FeatureDef("Toggle.MarkupSnap"),
                SeparatorDef(),
                TextDef(CoreLoc.Translated.StrDimmer, DimmerMenuKey),
                FeatureDef("Markup.AlwaysShowReplyIndicators"),
                FeatureDef("View.DisableLineWeights"),
            });
            // Must follow AddMenu, which registers the dimmer key it fills.
            PopulateDimmerMenu();
        }

        /// <summary>
        /// Document.CompareClassic is markup-only and is also built hidden unless the
        /// IntelligentCompare flag is on. The OCR and script entries are keyed placeholders.
        /// </summary>
        private void CreateDocumentMenu(ToolStripMenuItem menu) {
            AddMenu(menu.DropDownItems, new MenuDef[] {
                FeatureDef("Document.Properties"),
                SeparatorDef(MenuDefFlags.MarkUpModeOnly),
                FeatureDef("Document.PageSetup", flags: MenuDefFlags.MarkUpModeOnly),
                FeatureDef("Document.RotatePages", flags: MenuDefFlags.MarkUpModeOnly),
                SubmenuDef(CoreLoc.Translated.StrInsert, MenuDefFlags.MarkUpModeOnly,
                    FeatureDef("Document.InsertBlankPage", CoreLoc.Translated.StrBlankPageEllipsis),
                    FeatureDef("Document.InsertPages", CoreLoc.Translated.StrPagesFromDocEllipsis),
                    FeatureDef("Document.InsertLayeredPage", CoreLoc.Translated.StrLayeredPagesEllipsis),
                    FeatureDef("Document.InsertFromScanner", CoreLoc.Translated.StrFeatureFromScannerorCamera + CoreLoc.Regional.StrEllipsis)
                ),
                FeatureDef("Document.ExtractPages", flags: MenuDefFlags.MarkUpModeOnly),
                FeatureDef("Document.Split", flags: MenuDefFlags.MarkUpModeOnly),
                FeatureDef("Document.ReplacePages", flags: MenuDefFlags.MarkUpModeOnly),
                FeatureDef("Document.DeletePages", flags: MenuDefFlags.MarkUpModeOnly),
                FeatureDef("Document.CropPages", flags: MenuDefFlags.MarkUpModeOnly),
                FeatureDef("Document.NumberPages", flags: MenuDefFlags.MarkUpModeOnly),
                FeatureDef("Document.AutLabelPages", flags: MenuDefFlags.MarkUpModeOnly),
                SeparatorDef(MenuDefFlags.MarkUpModeOnly),
                SubmenuDef(CoreLoc.Translated.StrHeadersAndFooters,
                "HeadersFooters", null, MenuDefFlags.MarkUpModeOnly,
                    FeatureDef("Document.HeadersAndFootersAdd", CoreLoc.Translated.StrAdd),
                    FeatureDef("Document.HeadersAndFootersEdit", CoreLoc.Translated.StrEdit)
                ),
                FeatureDef("Document.Security", flags: MenuDefFlags.MarkUpModeOnly),
                SeparatorDef(MenuDefFlags.MarkUpModeOnly),
                FeatureDef("Document.Compare", flags: MenuDefFlags.MarkUpModeOnly),
                FeatureDef("Document.CompareClassic", flags: MenuDefFlags.MarkUpModeOnly | IsVisible(FeatureFlagDefinition.IntelligentCompare)),
                FeatureDef("Document.OverlayPages", flags: MenuDefFlags.MarkUpModeOnly),
                SeparatorDef(MenuDefFlags.MarkUpModeOnly),
                PlaceHolderDef(OcrMenuKey, MenuDefFlags.MarkUpModeOnly),
                SeparatorDef(MenuDefFlags.MarkUpModeOnly),
                PlaceHolderDef(ScriptMenuKey, MenuDefFlags.MarkUpModeOnly),
                SeparatorDef(MenuDefFlags.MarkUpModeOnly),
                FeatureDef("Document.TranslateMarkups", flags: MenuDefFlags.MarkUpModeOnly),
                FeatureDef("Document.ColorProcessing", flags: MenuDefFlags.MarkUpModeOnly),
                SeparatorDef(MenuDefFlags.MarkUpModeOnly),
                FeatureDef("Document.ReduceFileSize", CoreLoc.Translated.StrReduceFileSizeEllipsis, MenuDefFlags.MarkUpModeOnly),
                FeatureDef("Document.RepairPageContent", CoreLoc.Translated.StrRepairPdfEllipsis, MenuDefFlags.MarkUpModeOnly),
                FeatureDef("Document.PDFArchive", CoreLoc.Translated.StrArchiveAsPdfEllipsis, MenuDefFlags.MarkUpModeOnly),
                SeparatorDef(MenuDefFlags.MarkUpModeOnly),
                FeatureDef("Document.Flatten", flags: MenuDefFlags.MarkUpModeOnly),
                FeatureDef("Document.UnFlatten", CoreLoc.Translated.StrUnflatten, flags: MenuDefFlags.MarkUpModeOnly)
            });
        }

        /// <summary>
        /// The hyperlink, slip sheet, OCR and script entries are keyed placeholders. The whole
        /// Batch menu is markup-mode-only through CreateTopLevelMenu.
        /// </summary>
        private void CreateBatchMenu(ToolStripMenuItem menu) {
            AddMenu(menu.DropDownItems, new MenuDef[] {
                FeatureDef("Document.BatchCropAndPagesSetup", CoreLoc.Translated.StrFeatureBatchCropAndPageSetup),
                FeatureDef("Document.BatchRotatePages"),
                FeatureDef("Document.BatchSplitDocuments"),
                SeparatorDef(),
                FeatureDef("Document.BatchHeadersAndFooters"),
                FeatureDef("Document.BatchSecurity"),
                FeatureDef("Document.BatchSign"),
                FeatureDef("Document.BatchApplyStamp"),
                SeparatorDef(),
                PlaceHolderDef(BatchHyperlinkMenuKey),
                SeparatorDef(),
                FeatureDef("Document.BatchCompare"),
                FeatureDef("Document.BatchOverlayPages"),
                PlaceHolderDef(BatchSlipSheetMenuKey),
                SeparatorDef(),
                PlaceHolderDef(BatchOcrMenuKey),
                SeparatorDef(),
                PlaceHolderDef(BatchScriptMenuKey),
                SeparatorDef(),
                FeatureDef("Document.BatchReduceFileSize"),
                FeatureDef("Document.BatchRepairPageContent"),
                FeatureDef("Document.BatchFlatten"),
                SeparatorDef(),
                FeatureDef("Document.BatchSummary"),
                FeatureDef("Document.BatchPrint"),
            });
        }

        /// <summary>
        /// Stamp is an empty keyed text item and Forms a placeholder. The Toolbars submenu is keyed
        /// so AddToolBarMenus can find it once AddMenu has run.
        /// </summary>
        private void CreateToolsMenu(ToolStripMenuItem menu) {
            AddMenu(menu.DropDownItems, new MenuDef[] {
                SubmenuDef(CoreLoc.Translated.StrMarkup,
                    FeatureDef("Markup.TextBox"),
                    FeatureDef("Markup.Typewriter"),
                    FeatureDef("Markup.Note"),
                    FeatureDef("Markup.Callout"),
                    SeparatorDef(),

                    FeatureDef("Markup.Pen"),
                    FeatureDef("Markup.Highlight"),
                    FeatureDef("Eraser"),
                    SeparatorDef(),

                    FeatureDef("Markup.Line"),
                    FeatureDef("Markup.Arrow"),
                    FeatureDef("Markup.Arc"),
                    FeatureDef("Markup.Polyline"),
                    FeatureDef("Markup.Dimension"),
                    SeparatorDef(),

                    FeatureDef("Markup.Rectangle"),
                    FeatureDef("Markup.Ellipse"),
                    FeatureDef("Markup.Polygon"),
                    SeparatorDef(),

                    FeatureDef("Markup.Cloud"),
                    FeatureDef("Markup.Cloud9"),
                    SeparatorDef(),

                    SubmenuDef(CoreLoc.Translated.StrImage,
                        FeatureDef("Markup.Image", CoreLoc.Translated.StrFromFileEllipsis),
                        FeatureDef("Markup.ImageFromCamera", CoreLoc.Translated.StrFeaturePhotoFromCamera),
                        FeatureDef("Markup.ImageFromScanner", CoreLoc.Translated.StrFromScannerEllipsis),
                        FeatureDef("CropImage")
                    ),

                    SeparatorDef(),
                    FeatureDef("Markup.Flag"),
                    SeparatorDef(),


                    SubmenuDef(CoreLoc.Translated.StrPdfContent,
                        FeatureDef("Markup.ReviewText"),
                        FeatureDef("Markup.Underline"),
                        FeatureDef("Markup.Squiggly"),
                        FeatureDef("Markup.Strikethrough"),
                        SeparatorDef(),
                        FeatureDef("Document.CreateHyperlinksFromURLs")
                    )
                ),

                TextDef(CoreLoc.Translated.StrFeatureStamp, StampMenuKey, "Stamp"),
                SubmenuDef(CoreLoc.Translated.StrMeasure,
                FeatureDef("Document.PageSetScale"),
                    SeparatorDef(),
                    FeatureDef("Measure.Length"),
                    FeatureDef("Measure.Polylength"),
                    FeatureDef("Measure.Area"),
                    FeatureDef("Measure.Perimeter"),
                    FeatureDef("Measure.Diameter"),
                    FeatureDef("Measure.CenterRadius"),
                    FeatureDef("Features.Measure3PointRadius"),
                    FeatureDef("Measure.Angle"),
                    FeatureDef("Measure.Volume"),
                    SeparatorDef(),
                    FeatureDef("Measure.AreaCutout"),
                    FeatureDef("Measure.AreaEllipseCutout"),
                    SeparatorDef(),
                    FeatureDef("Measure.Count"),
                    SeparatorDef(MenuDefFlags.MarkUpModeOnly),
                    FeatureDef("Measure.DynamicFill")
                ),
                SubmenuDef(CoreLoc.Translated.StrSketchToScale,
                    FeatureDef("Markup.PolygonSketchToScale"),
                    FeatureDef("Markup.RectangleSketchToScale"),
                    FeatureDef("Markup.EllipseSketchToScale"),
                    FeatureDef("Markup.PolylineSketchToScale")
                ),
                PlaceHolderDef(FormsMenuKey),
                SubmenuDef(CoreLoc.Translated.StrSignature,
                    FeatureDef("Document.Sign"),
                    FeatureDef("Document.SignatureCertify"),
                    SeparatorDef(),
                    FeatureDef("Signature.ValidateAll"),
                    FeatureDef("Document.SignatureDigitalIDs"),
                    FeatureDef("Signature.TrustedIdentities")
                ),
                SeparatorDef(),
                FeatureDef("Markup.Hyperlink", flags: MenuDefFlags.MarkUpModeOnly),
                FeatureDef("Markup.FileAttachment"),
                SeparatorDef(),
                SubmenuDef(CoreLoc.Translated.StrFeatureToolbars,
                    null, ToolbarsMenuKey, MenuDefFlags.None,
                    FeatureDef("Toggle.StatusBar"),
                    FeatureDef("Toggle.NavBar"),
                    FeatureDef("Toggle.DynamicProperties"),
                    SeparatorDef()
                ),
                SeparatorDef(),
                FeatureDef("Toggle.Reuse", CoreLoc.Translated.StrReuse),
            });

            AddToolBarMenus(GetMenu(ToolbarsMenuKey));
        }

        /// <summary>
        /// The collection belongs to a standalone ToolStrip. The toolbar manager fills it, and its
        /// items are appended after the fixed toggles and separator.
        /// </summary>
        private void AddToolBarMenus(ToolStripMenuItem toolbarMenuItem) {
            if (_toolbarMenuItems == null) {
                _toolbarMenuItems = new ToolStripItemCollection(new ToolStrip(), new ToolStripItem[0]);
            }

            Revu.Application.ToolbarManager.BuildToolbarMenuItemList(_toolbarMenuItems);

            toolbarMenuItem.DropDownItems.AddRange(_toolbarMenuItems);
            // Cancelling item-click closes keeps the drop-down open, so several toolbars can be
            // toggled in one visit; other close reasons go ahead.
            toolbarMenuItem.DropDown.Closing += (sender, args) => {
                if (args.CloseReason == ToolStripDropDownCloseReason.ItemClicked) {
                    args.Cancel = true;
                }
            };
        }

        /// <summary>
        /// Does nothing until the Tools drop-down has been built. Otherwise it rebuilds the three
        /// fixed toggles and the separator, then re-appends the stored toolbar items without asking
        /// the toolbar manager for a new list.
        /// </summary>
        public void RefreshToolbarMenu() {
            ToolStripMenuItem toolbarMenu = GetMenu(ToolbarsMenuKey);
            if (toolbarMenu == null) {
                return;
            }

            var items = (toolbarMenu as ToolStripMenuItem).DropDownItems;
            items.Clear();

            AddMenu(items,
                    FeatureDef("Toggle.StatusBar"),
                    FeatureDef("Toggle.NavBar"),
                    FeatureDef("Toggle.DynamicProperties"),
                    SeparatorDef());
            items.AddRange(_toolbarMenuItems);
        }

        private void CreateWindowMenu(ToolStripMenuItem menu) {
            AddMenu(menu.DropDownItems, new MenuDef[] {
                FeatureDef("Window.Minimize"),
                FeatureDef("Window.Restore"),
                SeparatorDef(),
                FeatureDef("View.WebTabNew"),
                SeparatorDef(),
                FeatureDef("Toggle.FullScreen"),
                FeatureDef("Presentation"),
                SeparatorDef(),

                TextDef(CoreLoc.Translated.StrPanels, PanelTabsMenuKey),
                FeatureDef("Toggle.Panels"),
                FeatureDef("Toggle.AutoHidePanelAccess"),
                SeparatorDef(),
                FeatureDef("Toggle.AutoHideTabs"),
                SeparatorDef(),
                FeatureDef("Toggle.StayOnTop")
            });

            var dockTabMenu = GetMenu(PanelTabsMenuKey);
            var dockTabItems = (dockTabMenu as ToolStripMenuItem).DropDownItems;
            // The panel list comes from the dock container with a null callback, unlike the dock
            // context menu's Show list.
            var dockTabMenuItems = Revu.Application.DockContainer.BuildDockTabMenuItemList(null);
            dockTabItems.AddRange(dockTabMenuItems);
        }

        private void CreateHelpMenu(ToolStripMenuItem menu) {
            // View.Workflows is built hidden when no workflows exist.
            var menuDefs = new List<MenuDef>() {
                SeparatorDef(),
                FeatureDef("Help.MirilixUniversity"),
                SeparatorDef(),
                FeatureDef("Help"),
                FeatureDef("ContactTechnicalSupport"),
                SeparatorDef(),
                FeatureDef("Suggestion"),
                FeatureDef("Help.HelpMakeRevuBetter"),
                FeatureDef("Help.ReportIssue"),
                SeparatorDef(),
                FeatureDef("Revu.ShowWelcomePage"),
                FeatureDef("Help.WhatsNew"),
                FeatureDef("View.Workflows", (!Revu.Application.WorkflowManager.HasWorkflows) ? MenuDefFlags.Invisible : 0),
                FeatureDef("Help.KeyShortcuts"),
                FeatureDef("Help.TrainingResources"),
            };

            if (!GenericRegistryValues.IsInAppUpdatesDisabled) {
                // Entries are inserted by looking up a neighbour rather than at a fixed index. The
                // second FindIndex runs on the list already changed by the first insert, so
                // ProductUpdates lands just before ContactTechnicalSupport and the promo item just
                // before Help.KeyShortcuts.
                int index = menuDefs.FindIndex((m) => m.Feature != null && m.Feature.Equals("ContactTechnicalSupport"));
                menuDefs.Insert(index, FeatureDef("ProductUpdates"));
            }

            if (Revu.Application.ShouldShowPromoHelp()) {
                int index = menuDefs.FindIndex((m) => m.Feature != null && m.Feature.Equals("Help.KeyShortcuts"));
                menuDefs.Insert(index, FeatureDef("Help.RoverPromo"));
            }

            AddMenu(menu.DropDownItems, menuDefs.ToArray());

            // add feature search to Help menu
            _featureSearch.AddToParentMenu(menu);

            // Closing Help clears the feature search.
            menu.DropDownClosed += helpToolStripMenuItem_DropDownClosed;
        }

        void helpToolStripMenuItem_DropDownClosed(object sender, EventArgs e) {
            _featureSearch.Clear();
        }

        private void CreateDebugMenu(ToolStripMenuItem menu) {
            // The preference is checked again here because the drop-down is built later than the
            // top-level item was added.
            if (DradeZa.APreferences.Keg.DebugBombarder) {
                var debugDefs = new List<MenuDef>() {
                    FeatureDef("_AnnotationBombardment"),
                    FeatureDef("_SaveBombardment"),
                };

                AddMenu(menu.DropDownItems, debugDefs.ToArray());
            }
        }

        /// <summary>
        /// Adds the toggle, a separator and eleven percentage items keyed "Key.Dimmer-0" through
        /// "Key.Dimmer-100", with texts "0%" to "100%" and the percentage as the feature parameter,
        /// then syncs the checks.
        /// </summary>
        private void PopulateDimmerMenu() {
            var dimmerMenu = GetMenu(DimmerMenuKey);

            AddMenu(dimmerMenu.DropDownItems,
                FeatureDef("Toggle.Dimmer", CoreLoc.Translated.StrDimContent, DimmerToggleMenuKey, null),
                SeparatorDef()
                );


            for (int i = 0; i <= 100; i += 10) {
                // The concatenation produces text, so i = 30 gives "Key.Dimmer-30".
                dimmerMenu.DropDownItems.Add(CreateMenu(new MenuDef("View.SetDimmerPercentage", DimmerMenuKey + '-' + i.ToString(), i.ToString() + "%", param: i)));
            }

            RefreshDimmerMenu();
        }

        /// <summary>
        /// Skipped until the dimmer menu is built and filled.
        /// </summary>
        private void RefreshDimmerMenu() {
            var dimmerMenu = GetMenu(DimmerMenuKey);
            if (dimmerMenu == null || dimmerMenu.DropDownItems.Count == 0) // not created or populated yet.
                return;

            var percent = DradeZa.APreferences.Keg.PageDimPercent;

            for (int i = 0; i <= 100; i += 10) {
                var key = DimmerMenuKey + '-' + i.ToString();
                var item = GetMenu(key);
                // Checks the item whose percentage equals PageDimPercent, so 40 checks "40%". A
                // value that is not a multiple of 10, such as 35, leaves every item unchecked.
                item.Checked = (i == percent);
            }

            var view = Redline.Core.ActiveDocumentCanvas;
            // The toggle mirrors the active canvas's Dimmer and is unchecked when there is no
            // canvas.
            GetMenu(DimmerToggleMenuKey).Checked = (view != null) ? view.Dimmer : false;

        }

        /// <summary>
        /// Small helper window. Enter a window handle in hexadecimal and press the button to see
        /// the type name of the WinForms control with that handle, or a blank label.
        /// </summary>
        private void DebugForms() {
            var textbox = new TextBox();
            int itemHeight = textbox.Height + 4;

            var panel = new FlowLayoutPanel();
            // Sizes follow the text box height. If it is 20, each row is 24, the panel 320 by 48,
            // the text box 260 wide and the form's client area 326 by 60.
            Size windowSize = new Size(320, itemHeight * 2);
            panel.ClientSize = windowSize;
            panel.Dock = DockStyle.Fill;

            textbox.Size = new Size(windowSize.Width - 60, 0);
            panel.Controls.Add(textbox);

            var button = new Button();
            button.Size = new Size(48, itemHeight);
            button.Text = "apply";
            panel.Controls.Add(button);

            var output = new Label();
            output.Size = new Size(windowSize.Width, itemHeight);
            output.BorderStyle = BorderStyle.FixedSingle;
            panel.Controls.Add(output);

            button.Click += (sender, e) => {
                int addr = 0;
                // "1A2B" parses as handle 6699. Text that fails to parse, or a handle with no
                // control, blanks the label.
                if (int.TryParse(textbox.Text, System.Globalization.NumberStyles.HexNumber, null, out addr)) {
                    var control = Control.FromHandle(new IntPtr(addr));
                    output.Text = (control != null) ? control.GetType().Name : "";
                } else {
                    output.Text = "";
                }
            };


            var debugForms = new Form();
            debugForms.Text = "WinForms helper thing";
            debugForms.ClientSize = new Size(windowSize.Width + 6, windowSize.Height + itemHeight / 2);
            debugForms.Controls.Add(panel);
            // Owned by the main control's parent form and shown without blocking.
            debugForms.Owner = Revu.Application.RevuControl.Parent as Form;
            debugForms.Visible = true;
        }

        /// <summary>
        /// Unsubscribes first so repeated updates don't stack handlers. With accelerators on, the
        /// top-level items stay enabled and key events are not re-routed. With them off, the items
        /// are disabled except while hovered and key events are re-routed.
        /// </summary>
        private void PreferenceKeg_OnPreferencesUpdated() {
            _menuStrip.MouseEnter -= MenuStripMouseEnter;
            _menuStrip.MouseLeave -= MenuStripMouseLeave;

            if (DradeZa.APreferences.Keg.AccessMenusViaKeyboardAccelerators) {
                //Enable top items on boot
                UpdateMainMenuItemsEnabled(true);
            } else {
                _menuStrip.MouseEnter += MenuStripMouseEnter;
                _menuStrip.MouseLeave += MenuStripMouseLeave;
            }

            _menuStrip.ReRouteKeyUpAndKeyDown = !DradeZa.APreferences.Keg.AccessMenusViaKeyboardAccelerators;

            // Final state: enabled exactly when accelerators are on. The accelerator captions and
            // reserved Alt keys are then recomputed.
            UpdateMainMenuItemsEnabled(DradeZa.APreferences.Keg.AccessMenusViaKeyboardAccelerators);
            UpdateMainMenuItemAccessibility();
        }
        #endregion
    }
}
