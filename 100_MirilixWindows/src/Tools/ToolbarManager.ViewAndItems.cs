/*
 * Builds and manages the toolbar side of the main window. The View, Spaces and Destinations setup
 * methods register toolbar items, by feature key or as ready-made controls, in a keyed item table.
 * Those items are later resolved by key through LookupItem and listed through LookupAll and
 * LookupItems. The toolbar map is shared by several parts: AddToolbar and DeleteToolbar maintain
 * it, BuildToolbarMenuItemList and RebuildMenuLists mirror it as checkable "show toolbar" menu
 * items, and SetToolStripVisible and JoinToolStripToAvailablePosition dock strips into the
 * container's panels. RefreshDisplay resyncs the combos and the menu checkmarks with the active
 * document. SaveToolbarUserSetting writes the toolbar layout, the bars and the lock state as XML.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml;

using Mirilix.Core.Application.Rendering;
using Mirilix.Core.Brand;
using Mirilix.Core.Entitlement;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.UI.Support;
using DradeZa;
using DradeZa.Security;
using DradeZa.Util;
using Mirilix.Revu.Model.PDF;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.DMS;
using Mirilix.Windows.Dock;
using Mirilix.Windows.UI;
using Mirilix.Windows.UI.WinForms.Controls;
using Mirilix.Windows.UI.WinForms.Controls.Interfaces;
using Mirilix.Windows.View;
using Mirilix.Windows.Popover;

using Mirilix.Framework.DMS;

namespace Mirilix.Windows.Tools
{
    using Constants = Mirilix.Framework.Constants;
    using Redline = Mirilix.Framework.Redline;

    public partial class ToolbarManager
    {
        #region Properties

        /// <summary>
        /// Gets if the toolbars are locked.
        /// </summary>
        private bool Locked
        {
            get => m_bPrivateLocked;
            set
            {
                // Only a real change does anything: every toolbar in the map gets its grip hidden
                // when locked and shown when unlocked. AddToolbar applies the same rule to
                // toolbars added later, so all strips keep matching grips.
                if (value != m_bPrivateLocked)
                {
                    // save new lock state
                    m_bPrivateLocked = value;

                    // make the change
                    foreach (Toolbar tb in m_oToolbarMap.Values)
                    {
                        tb.ToolStrip.GripStyle = m_bPrivateLocked ? ToolStripGripStyle.Hidden : ToolStripGripStyle.Visible;
                    }
                }
            }
        }
        #endregion

        #region Methods:Initializing
        /// <summary>
        /// Registers the View category: plain feature items by key, plus custom controls (the scale
        /// combo, the profiles drop-down and the dimmer split button) under their own keys.
        /// </summary>
        private void InitializeView()
        {
            InitializeItem(CATEGORY_VIEW, "Pan");
            InitializeItem(CATEGORY_VIEW, "Zoom");

            // The fractional zoom entries are built with the current culture's decimal separator,
            // so they match the text RefreshScaleCombo writes; with a comma separator they read
            // "12,5%" and "8,33%".
            string sep = Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            string zoomOut = "12" + sep + "5%";
            string zoomIn = "8" + sep + "33%";

            m_oComboBoxScale = new NorraReltripComboBox();
            // Every edit and selection event of the scale combo is routed to the RevuControl
            // handlers; this class only fills the list and sets its text.
            m_oComboBoxScale.SelectedIndexChanged += new EventHandler(Revu.Application.RevuControl.toolStripComboBoxScale_SelectedIndexChanged);
            m_oComboBoxScale.KeyPress += new KeyPressEventHandler(Revu.Application.RevuControl.toolStripComboBoxScale_KeyPress);
            m_oComboBoxScale.KeyUp += new KeyEventHandler(Revu.Application.RevuControl.toolStripComboBoxScale_KeyUp);
            m_oComboBoxScale.Leave += new EventHandler(Revu.Application.RevuControl.toolStripComboBoxScale_Leave);
            m_oComboBoxScale.MaxDropDownItems = 19;
            m_oComboBoxScale.AutoSize = false;
            // The width is passed through FormsUtil.ScaleUIHiRes, so the 96-pixel base width grows
            // with the display scaling.
            m_oComboBoxScale.Width = FormsUtil.ScaleUIHiRes(96);
            m_oComboBoxScale.Items.AddRange(new object[] {
                "6400%",
                "3200%",
                "1600%",
                "800%",
                "400%",
                "200%",
                "150%",
                "125%",
                "100%",
                "75%",
                "50%",
                "25%",
                zoomOut,
                zoomIn,
                CoreLoc.Translated.StrActualSize,
                CoreLoc.Translated.StrFitPage,
                CoreLoc.Translated.StrFitWidth});
            InitializeItem(CATEGORY_VIEW, m_oComboBoxScale, KEY_COMBO_SCALE, CoreLoc.Translated.StrScale, ViewModePolicy.ShowAll);

            InitializeItem(CATEGORY_VIEW, "Document.RotateCounterclockwise");
            InitializeItem(CATEGORY_VIEW, "Document.RotateClockwise");
            InitializeItem(CATEGORY_VIEW, "View.OneFullPage");
            InitializeItem(CATEGORY_VIEW, "View.ScrollingPages");
            InitializeItem(CATEGORY_VIEW, "View.ActualSize");
            InitializeItem(CATEGORY_VIEW, "View.Continuous");
            InitializeItem(CATEGORY_VIEW, "View.FitPage");
            InitializeItem(CATEGORY_VIEW, "View.FitWidth");
            InitializeItem(CATEGORY_VIEW, "View.SideBySide");
            InitializeItem(CATEGORY_VIEW, "View.SideBySideContinuous");
            InitializeItem(CATEGORY_VIEW, "View.Single");
            InitializeItem(CATEGORY_VIEW, "View.DisableLineWeights");
            InitializeItem(CATEGORY_VIEW, "View.InvertColors");
            InitializeItem(CATEGORY_VIEW, "View.WebTabNew");
            InitializeItem(CATEGORY_VIEW, "View.Split");
            InitializeItem(CATEGORY_VIEW, "View.SplitHorizontal");
            InitializeItem(CATEGORY_VIEW, "View.UnSplit");

            InitializeItem(CATEGORY_VIEW, "Zoom.In");
            InitializeItem(CATEGORY_VIEW, "Zoom.Out");

            //Profile Dropdown
            m_oProfilesDropDownButton = new NorraReltripDropDownButton(CoreLoc.Translated.StrProfiles, "Profile", string.Empty);
            // Matches the drop-down's image size to the scaled toolbar images. The button's
            // DropDown itself can later be replaced through SetProfileDropDown.
            m_oProfilesDropDownButton.DropDown.ImageScalingSize = FormsUtil.ImageScalingSize;

            InitializeItem(CATEGORY_VIEW, m_oProfilesDropDownButton, KEY_SPLIT_BUTTON_PROFILES, CoreLoc.Translated.StrProfiles, ViewModePolicy.ShowAll);

            //Dimmer
            string sDimmerLabel = CoreLoc.Translated.StrDimmer + string.Format(" ({0}+F5)", Constants.KeyCtrl);
            // The label carries the shortcut in brackets, built as " (" + Constants.KeyCtrl +
            // "+F5)". The main button part and the drop-down entries get separate click handlers.
            m_oSplitButtonDimmer = new NorraReltripSplitButton(sDimmerLabel, "DimmerOn", string.Empty);
            m_oSplitButtonDimmer.ButtonClick += new EventHandler(m_oSplitButtonDimmer_ButtonClick);
            m_oSplitButtonDimmer.DropDown.ImageScalingSize = FormsUtil.ImageScalingSize;
            ToolStripMenuItem[] menuItems = new ToolStripMenuItem[11];
            int index = 0;
            // Creates one menu item per text in DimmerViewModel.MenuItemTexts, in enumeration
            // order, and wires each one to dimmerItem_Click.
            foreach (string text in DimmerViewModel.MenuItemTexts)
            {
                ToolStripMenuItem tsmi = new ToolStripMenuItem(text);
                tsmi.Click += dimmerItem_Click;
                menuItems[index++] = tsmi;
            }
            m_oSplitButtonDimmer.DropDownItems.AddRange(menuItems);
            InitializeItem(CATEGORY_VIEW, m_oSplitButtonDimmer, KEY_SPLIT_BUTTON_DIMMER, CoreLoc.Translated.StrDimmer, ViewModePolicy.ShowAll);

            //Fullscreen
            InitializeItem(CATEGORY_VIEW, KEY_TOGGLE_FULLSCREEN);

            //Presentation
            InitializeItem(CATEGORY_VIEW, "Presentation");
        }

        /// <summary>
        /// Swaps the drop-down shown by the toolbar's profile button. UpdateProfileButton reads
        /// this same drop-down, so navigation-bar buttons follow whatever was set here last.
        /// </summary>
        internal void SetProfileDropDown(ToolStripDropDown dropDown) => m_oProfilesDropDownButton.DropDown = dropDown;

        /// <summary>
        /// A navigation bar's profile button shares the profiles dropdown of the toolbar's
        /// profile button, the one ProfileManager.RefreshProfileCombo builds.
        /// </summary>
        internal static void UpdateProfileButton(ToolStripSplitButton pButton) =>
            pButton.DropDown = Revu.Application.ToolbarManager.m_oProfilesDropDownButton.DropDown;

        /// <summary>
        /// Fills a profiles drop-down with one item per profile, as the profiles menu lists them: the
        /// item's tag is its profile, the active one is checked (none in full screen), and a click
        /// loads it.
        /// </summary>
        internal static void ᐂ(ToolStripItemCollection pItems)
        {
            var profileManager = Revu.Application.ProfileManager;
            // The collection is cleared first, so a repeated fill replaces the list instead of
            // appending to it.
            pItems.Clear();
            foreach (Mirilix.Redline.Support.Preferences.ProfileItem profile in profileManager.Profiles)
            {
                var item = new NorraReltripMenuItem(profile.DisplayName);
                item.Tag = profile;
                // The check mark needs both conditions, so while full screen is on no profile is
                // shown as active.
                item.Checked = profile == profileManager.ActiveProfile && !profileManager.FullScreen;
                item.Click += profileManager.OnProfileButtonClick;
                pItems.Add(item);
            }
        }

        /// <summary>
        /// Registers the Spaces category feature items, keyed by feature name like the View items.
        /// </summary>
        private void InitializeSpaces()
        {
            InitializeItem(CATEGORY_SPACES, "Space.Edit");
            InitializeItem(CATEGORY_SPACES, "Space.Add");
            InitializeItem(CATEGORY_SPACES, "Space.Properties");
            InitializeItem(CATEGORY_SPACES, "Space.Highlight");
            InitializeItem(CATEGORY_SPACES, "Space.CreateAreaMeasurement");
        }

        private void InitializeDestinations()
        {
            InitializeItem(CATEGORY_DESTINATIONS, "Destination.Add");
        }

        /// <summary>
        /// Each feature overload builds a ToolbarItemFeature and stores it in the item table under
        /// the feature name. That name is the key LookupItem and RemoveItem later use.
        /// </summary>
        public void InitializeItem(string pCategory, string pFeature)
        {
            ToolbarItemFeature tbif = new ToolbarItemFeature(pCategory, pFeature);
            _itemsMarkupMode.Add(pFeature, tbif);
        }

        public void InitializeItem(string pCategory, string pFeature, ToolbarItemFeature.FeatureTypeEnu pType)
        {
            ToolbarItemFeature tbif = new ToolbarItemFeature(pCategory, pFeature, pType, null, null);
            _itemsMarkupMode.Add(pFeature, tbif);
        }

        public void InitializeItem(string pCategory, string pFeature, string pStickyInteraction)
        {
            ToolbarItemFeature tbif = new ToolbarItemFeature(pCategory, pFeature, pStickyInteraction);
            _itemsMarkupMode.Add(pFeature, tbif);
        }

        public void InitializeItem(string pCategory, string pFeature, ToolbarItemFeature.FeatureTypeEnu pType, string pStickyInteraction, object pParameter)
        {
            ToolbarItemFeature tbif = new ToolbarItemFeature(pCategory, pFeature, pType, pStickyInteraction, pParameter);
            _itemsMarkupMode.Add(pFeature, tbif);
        }

        /// <summary>
        /// A custom control is stored under pKey rather than a feature name. With ShowAll or
        /// WebOnly the item is registered; with any other policy it is built but never added, so
        /// lookups by its key fall through to ToolbarItemMissing.
        /// </summary>
        public void InitializeItem(string pCategory, ToolStripItem pToolStripItem, string pKey, string pText, ViewModePolicy policy = ViewModePolicy.ShowAll)
        {
            ToolbarItemCustom tbif = new ToolbarItemCustom(pCategory, pToolStripItem, pKey, pText);
            if (policy == ViewModePolicy.ShowAll || policy == ViewModePolicy.WebOnly)
            {
                _itemsMarkupMode.Add(pKey, tbif);
            }
        }

        /// <summary>
        /// Keys that are not in Items are ignored silently.
        /// </summary>
        public void UpdateItemText(string pKey, string pText)
        {
            if (Items.TryGetValue(pKey, out AToolbarItem item))
                item.Text = pText;
        }

        /// <summary>
        /// Destroys the item before it leaves the table. An unknown key is a no-op.
        /// </summary>
        public void RemoveItem(string pKey)
        {
            if (_itemsMarkupMode.TryGetValue(pKey, out AToolbarItem item))
            {
                item.Destroy();
                _itemsMarkupMode.Remove(pKey);
            }
        }
        #endregion

        #region Methods:Toolbar Visibility

        /// <summary>
        /// Asks every toolbar in the map to invalidate its sticky state.
        /// </summary>
        internal void InvalidateStickyToolbars()
        {
            foreach (Toolbar tb in m_oToolbarMap.Values)
            {
                tb.InvalidateSticky();
            }
        }

        internal void RegisterSticky(ToolStripButton pButton, string pInteraction)
        {
            // Records which interaction the button belongs to and hooks the double-click detector.
            // UnregisterSticky undoes both.
            m_oStickyMap.Add(pButton, pInteraction);
            pButton.MouseDown += OnStickyMouseDown;
        }

        internal void UnregisterSticky(ToolStripButton pButton)
        {
            // The handler is detached only for buttons that were registered, so an unknown button
            // is left alone.
            if (m_oStickyMap.ContainsKey(pButton))
            {
                m_oStickyMap.Remove(pButton);
                pButton.MouseDown -= OnStickyMouseDown;
            }
        }

        private void OnStickyMouseDown(object sender, MouseEventArgs e)
        {
            ToolStripButton button = sender as ToolStripButton;
            if (button != null)
            {
                // Clicks on disabled buttons never toggle the sticky mode.
                if (!button.Enabled)
                    return;

                //Toggle the sticky toolmode on a double-click
                if (e.Clicks == 2)
                {
                    // Clicks == 2 marks the second press of a double-click. The temporary sticky
                    // mode flips and RevuControl repaints to show it; a single press changes
                    // nothing here.
                    _inputManager.TempStickyInteractionMode = !_inputManager.TempStickyInteractionMode;
                    Revu.Application.RevuControl.Refresh();
                }
            }
        }

        internal void BuildToolbarMenuItemList(ToolStripItemCollection pCollection)
        {
            // The collection is remembered so RebuildMenuLists can refill it. The Contains guard
            // also keeps that rebuild from adding to m_oMenuCollections while it iterates the
            // list.
            if (!m_oMenuCollections.Contains(pCollection))
                m_oMenuCollections.Add(pCollection);

            NorraReltripMenuItem[] arr = new NorraReltripMenuItem[m_oToolbarMap.Count];
            int index = 0;

            //Add the new items
            foreach (string key in m_oToolbarMap.Keys)
            {
                NorraReltrip ts = m_oToolbarMap[key].ToolStrip;
                // An ampersand is doubled so WinForms shows it literally instead of treating it as
                // a mnemonic marker; for example "A&B" becomes "A&&B".
                NorraReltripMenuItem tsmi = new NorraReltripMenuItem(ts.Text.Replace("&", "&&"));
                // The Tag links the menu item to its strip. OnMenuItemClick and RefreshDisplay
                // read it back.
                tsmi.Tag = ts;
                tsmi.Checked = ts.Visible;
                tsmi.Click += OnMenuItemClick;
                arr[index] = tsmi;
                // Each item is tracked in m_oMenuItems so RefreshDisplay can resync check marks
                // and RebuildMenuLists can unhook and dispose it.
                m_oMenuItems.Add(tsmi);
                index++;
            }
            // The keys are enumerated in map order, so the array is sorted afterwards by each
            // strip's Text using string CompareTo.
            Array.Sort(arr, (x, y) =>
            {
                ToolStrip xTS = x.Tag as ToolStrip;
                ToolStrip yTS = y.Tag as ToolStrip;
                return xTS.Text.CompareTo(yTS.Text);
            });
            pCollection.AddRange(arr);
            pCollection.Add(new NorraReltripSeparator());

            //Add the 'Lock' and 'Customize'
            NorraReltripMenuItem lockItem = new NorraReltripMenuItem(CoreLoc.Translated.StrFeatureLock, null, OnLockClick);
            lockItem.Checked = Locked;
            // Every lock item is tracked, because each collection gets its own copy and
            // OnLockClick must update the check on all of them.
            m_oLockMenuItems.Add(lockItem);
            pCollection.Add(lockItem);
            NorraReltripMenuItem customizeItem = new NorraReltripMenuItem(CoreLoc.Translated.StrCustomize + "...", null, OnCustomizeClick);
            IEntitlementService entitlementService = UtilitiesFactory.Worker.GetEntitlementService();
            // The Customize entry stays visible but is disabled when the
            // "Personalization.CustomizeToolbars" entitlement is off.
            customizeItem.Enabled = entitlementService.IsFeatureEnabled("Personalization.CustomizeToolbars");
            pCollection.Add(customizeItem);
        }

        internal void RebuildMenuLists()
        {
            // If no menu was ever built there is nothing to refresh.
            if (m_oMenuCollections.Count == 0)
                return;

            //clear out references
            foreach (ToolStripItemCollection tsic in m_oMenuCollections)
            {
                // The collections are emptied before the items are disposed, so no menu still
                // shows a disposed item.
                tsic.Clear();
            }
            foreach (ToolStripMenuItem tsmi in m_oMenuItems)
            {
                // Unhooks each item before disposing it, so the old items no longer reach
                // OnMenuItemClick.
                tsmi.Click -= OnMenuItemClick;
                tsmi.Dispose();
            }
            m_oMenuItems.Clear();
            // Lock items are only forgotten here, not disposed; BuildToolbarMenuItemList re-adds
            // fresh ones for each collection.
            m_oLockMenuItems.Clear();

            //recreate items and add them to each.
            foreach (ToolStripItemCollection tsic in m_oMenuCollections)
            {
                // Each remembered collection is refilled with items for the current toolbar map,
                // so added or deleted toolbars show up.
                BuildToolbarMenuItemList(tsic);
            }

            Revu.Application.MenuManager.RefreshToolbarMenu();
        }

        private void OnLockClick(object sender, EventArgs e)
        {
            //Lock toolbars
            Locked = !Locked;

            // Syncs every lock entry across all menus with the new state.
            foreach (ToolStripMenuItem tsmi in m_oLockMenuItems)
            {
                tsmi.Checked = Locked;
            }
        }

        private void OnMenuItemClick(object sender, EventArgs e)
        {
            // Toggles the visibility of the strip stored in the clicked item's Tag.
            NorraReltrip ts = (sender as ToolStripMenuItem).Tag as NorraReltrip;
            SetToolStripVisible(ts, !ts.Visible);
        }

        private void OnCustomizeClick(object sender, EventArgs e)
        {
            try
            {
                // The dialog receives the Text of the strip last right-clicked. The ?. passes null
                // when there is none.
                using (DialogCustomizeToolbars dct = new DialogCustomizeToolbars(m_oMouseUpToolstrip?.Text, _messageManager))
                {
                    if (dct.ShowDialog(Revu.Application.ParentWindow) == DialogResult.OK)
                    {
                        // Popovers are closed only when the dialog ends with OK.
                        ClosePopover(PopoverViewModel.PopoverType.All);
                    }
                }
            }
            finally
            {
                // Cleared even if the dialog throws, so a later Customize opened from the menu
                // does not reuse a stale strip.
                m_oMouseUpToolstrip = null;
            }
        }

        internal void SetToolStripVisible(ToolStrip pToolStrip, bool pVisible)
        {
            if (pVisible)
            {
                // Showing a strip that is already visible returns early, so no display refresh
                // happens in that case.
                if (pToolStrip.Visible)
                {
                    return;
                }

                // The Tag holds a pending placement. NEW_TAG means "append to the top panel"; a
                // side tag rejoins that panel at the strip's stored Location.
                switch (pToolStrip.Tag as string)
                {
                    case NEW_TAG:
                        {
                            JoinToolStripToAvailablePosition(pToolStrip);
                            break;
                        }
                    case TOP_TAG:
                        {
                            Revu.Application.RevuControl.toolStripContainer.TopToolStripPanel.Join(pToolStrip, pToolStrip.Location.X, pToolStrip.Location.Y);
                            break;
                        }
                    case BOTTOM_TAG:
                        {
                            Revu.Application.RevuControl.toolStripContainer.BottomToolStripPanel.Join(pToolStrip, pToolStrip.Location.X, pToolStrip.Location.Y);
                            break;
                        }
                    case LEFT_TAG:
                        {
                            Revu.Application.RevuControl.toolStripContainer.LeftToolStripPanel.Join(pToolStrip, pToolStrip.Location.X, pToolStrip.Location.Y);
                            break;
                        }
                    case RIGHT_TAG:
                        {
                            Revu.Application.RevuControl.toolStripContainer.RightToolStripPanel.Join(pToolStrip, pToolStrip.Location.X, pToolStrip.Location.Y);
                            break;
                        }
                }
                // The Tag is cleared after placement so it is applied only once; later hide/show
                // cycles just toggle Visible.
                pToolStrip.Tag = null;
                pToolStrip.Visible = true;
            }
            else
            {
                // Hiding leaves the strip in its current panel and position, so showing it again
                // takes the early-return path or a plain Visible change.
                pToolStrip.Visible = false;
            }
            Redline.Core.RefreshDisplay();
        }

        /// <summary>
        /// End of the last row in topToolStripPanel, or a new row if it doesn't fit
        /// </summary>
        private void JoinToolStripToAvailablePosition(ToolStrip pToolStrip)
        {
            // Uses the last row of the top panel, the row where a new strip would be appended.
            int rowCount = Revu.Application.RevuControl.toolStripContainer.TopToolStripPanel.Rows.Length;
            if (rowCount > 0)
            {
                ToolStripPanelRow row0 = Revu.Application.RevuControl.toolStripContainer.TopToolStripPanel.Rows[rowCount - 1];

                int right = 0;
                // right becomes the largest Right edge of the controls in that row, which is where
                // the row's used space ends.
                foreach (Control c in row0.Controls)
                {
                    if (c.Right > right)
                    {
                        right = c.Right;
                    }
                }
                // The free width must be strictly larger than the strip's preferred width.
                // Example: panel 800, right 650, strip 120 gives 150 > 120, so it joins the last
                // row at x = 650; a 160-wide strip goes to a new row instead.
                if (Revu.Application.RevuControl.toolStripContainer.TopToolStripPanel.Width - right > pToolStrip.PreferredSize.Width)
                {
                    Revu.Application.RevuControl.toolStripContainer.TopToolStripPanel.Join(pToolStrip,
                        new Point(right, row0.Bounds.Y));
                    return;
                }
                else
                {
                    // Passing rowCount as the row index puts the strip on a new row after the last
                    // one.
                    Revu.Application.RevuControl.toolStripContainer.TopToolStripPanel.Join(pToolStrip, rowCount);
                    return;
                }
            }
            // With no rows yet, rowCount is 0, so the strip starts the first row.
            Revu.Application.RevuControl.toolStripContainer.TopToolStripPanel.Join(pToolStrip, rowCount);
        }
        #endregion

        #region Methods:Display

        /// <summary>
        /// Resyncs the toolbar controls with the active document. Without one, the security flags
        /// fall back to SECURITY_FLAGS_NONE and the scale combo is disabled.
        /// </summary>
        internal void RefreshDisplay()
        {
            DocumentContext documentContext = Redline.Core.ActiveDocumentContext;
            Document doc = documentContext?.Document;

            bool bDoc = doc != null;

            // most of the toolbar should be hidden/disabled when we have no doc
            DocSecurityFlags securityFlags = bDoc ? doc.DocSecurityFlags : DocSecurityFlags.SECURITY_FLAGS_NONE;

            string interaction = _inputManager.CurrentInteraction.Key;
            m_oComboBoxScale.Enabled = bDoc;
            RefreshScaleCombo(documentContext);
            RefreshDMSCombo();
            RefreshPageBox();
            RefreshDimmer();
            RefreshSecurity();
            RefreshHeaderFooter();
            RefreshDocSyncButton();

            // The stamp button follows the CanComment flag of the current security flags.
            _buttonStamp.Enabled = securityFlags.CanComment;

            // Check marks are resynced from each strip's Visible, which picks up strips shown or
            // hidden other than through the menu.
            foreach (ToolStripMenuItem tsmi in m_oMenuItems)
            {
                NorraReltrip ts = tsmi.Tag as NorraReltrip;
                tsmi.Checked = ts.Visible;
            }
        }

        // Used to see if we are currently refreshing the the scale combo box
        internal bool RefreshingScaleCombo
        {
            get
            {
                // True only while RefreshScaleCombo is writing the combo text, so code reacting to
                // the combo can tell that change came from the refresh and not from the user.
                return m_bRefreshingScaleCombo;
            }
        }

        /// <summary>
        /// Writes the document's zoom into the combo as a percentage. A null context leaves the
        /// text as it was.
        /// </summary>
        internal void RefreshScaleCombo(IDocumentContextCore pDocumentContext)
        {
            try
            {
                m_bRefreshingScaleCombo = true;

                if (pDocumentContext != null)
                {
                    float scale = pDocumentContext.Scale * 100.0f;
                    string scaleAsText = null;
                    // Whole percentages are written without decimals, others with two. For
                    // example, a scale of 1.5 gives "150%", and a scale of 0.083333 gives 8.3333,
                    // written as "8.33%". Both use the current culture's separator, as in the list
                    // entries.
                    if (BBMath.IsZero(scale - (float)Math.Round(scale)))
                    {
                        scaleAsText = scale.ToString("0") + "%";
                    }
                    else
                    {
                        scaleAsText = scale.ToString("0.00") + "%";
                    }

                    m_oComboBoxScale.Text = scaleAsText;
                }
            }
            finally
            {
                // The flag is reset in finally, so an exception cannot leave it stuck at true.
                m_bRefreshingScaleCombo = false;
            }
        }

        /// <summary>
        /// Syncs the DMS combo with the DMS manager's configuration list and active selection,
        /// repopulating it only when the list actually changed.
        /// </summary>
        internal void RefreshDMSCombo()
        {
            // make sure the DMS combo is up to date
            List<ADMSConfig> items = _dmsManager.ADMSConfigs;
            int countCombo = m_oComboBoxDMS.Items.Count;

            if (items != null)
            {
                bool isDifferent = countCombo != items.Count;
                if (!isDifferent)
                {
                    int index = 0;
                    // Compares entries position by position. Items[index] is typed object, so ==
                    // is reference identity. The loop stops at the first mismatch.
                    for (; index < countCombo && m_oComboBoxDMS.Items[index] == items[index]; index++)
                        ;

                    // Example: the combo holds [A, B] and the configs are [A, C]; the loop stops
                    // at index 1, and since 1 < 2 the list counts as different.
                    isDifferent = index < countCombo;
                }
                ADMSConfig selectedConfig = _dmsManager.ActiveDMSConfig;

                if (isDifferent)
                {
                    // The combo is rebuilt only on a difference, so an unchanged list keeps its
                    // current items and selection.
                    m_oComboBoxDMS.Items.Clear();
                    m_oComboBoxDMS.Items.AddRange(items.ToArray());
                }

                if (selectedConfig != null && m_oComboBoxDMS.Items.Contains(selectedConfig))
                {
                    m_oComboBoxDMS.SelectedItem = selectedConfig;
                }
                else
                {
                    // An active config that is missing from the combo is treated as no selection.
                    selectedConfig = null;
                }

                if (selectedConfig == null && m_oComboBoxDMS.Items.Count > 0)
                {
                    // Without a usable active config, the first entry is selected whenever the
                    // combo has any items.
                    m_oComboBoxDMS.SelectedIndex = 0;
                }
            }
            else if (countCombo > 0)
            {
                // When the manager has no list, any stale entries are removed.
                m_oComboBoxDMS.Items.Clear();
            }
        }

        #endregion

        #region Methods:Collections
        internal Toolbar NavBarLeft { get { return m_oToolbarNavBarLeft; } }
        internal Toolbar NavBarMiddle { get { return m_oToolbarNavBarMiddle; } }
        internal Toolbar NavBarRight { get { return m_oToolbarNavBarRight; } }
        internal Toolbar HoverBar { get { return m_oHoverBar; } }

        private void m_oHoverBar_OnRebuild()
        {
            // Forwards the hover bar's rebuild to any OnHoverBarRebuild subscribers; with none,
            // nothing happens.
            OnHoverBarRebuild?.Invoke();
        }

        /// <summary>
        /// Never returns null. Registered keys give the stored item, an empty key gives a new
        /// separator, "Blank" gives a new blank item, and any other key gives a ToolbarItemMissing
        /// that carries the key.
        /// </summary>
        internal AToolbarItem LookupItem(string pKey)
        {
            if (Items.TryGetValue(pKey, out AToolbarItem tbi))
            {
                return tbi;
            }

            switch (pKey)
            {
                case "":
                    return new ToolbarItemSeparator();
                case "Blank":
                    return new ToolbarItemBlank();
                default:
                    return new ToolbarItemMissing(pKey);
            }
        }

        internal bool ContainsItem(string pKey)
        {
            return Items.ContainsKey(pKey);
        }

        internal List<AToolbarItem> LookupAll()
        {
            // Copies all registered items and sorts them by Text using string CompareTo. The
            // caller gets its own list.
            List<AToolbarItem> list = new List<AToolbarItem>();
            foreach (var item in Items.Values)
            {
                list.Add(item);
            }

            //sort the list
            list.Sort((x, y) =>
            {
                return x.Text.CompareTo(y.Text);
            });

            return list;
        }

        internal List<AToolbarItem> LookupItems(string pCategory)
        {
            // Like LookupAll, but keeps only items whose Category equals pCategory exactly.
            List<AToolbarItem> list = new List<AToolbarItem>();
            foreach (var item in Items.Values)
            {
                if (item.Category == pCategory)
                {
                    list.Add(item);
                }
            }

            //sort the list
            list.Sort((x, y) =>
            {
                return x.Text.CompareTo(y.Text);
            });

            return list;
        }

        internal Dictionary<string, Toolbar> ToolbarMap { get { return m_oToolbarMap; } }

        /// <summary>
        /// Registers a toolbar under its strip's Name; the indexer replaces any toolbar already
        /// stored under that name. The grip follows the current lock state.
        /// </summary>
        internal void AddToolbar(Toolbar pToolbar, bool pVisible)
        {
            NorraReltrip ts = pToolbar.ToolStrip;
            m_oToolbarMap[ts.Name] = pToolbar;
            ts.ParentChanged += ts_ParentChanged;
            ts.MouseUpRight += ts_MouseUpRight;
            ts.GripStyle = m_bPrivateLocked ? ToolStripGripStyle.Hidden : ToolStripGripStyle.Visible;
            if (pVisible)
            {
                // A visible toolbar is docked at once at the end of the top panel, or on a new
                // row.
                JoinToolStripToAvailablePosition(ts);
            }
            else
            {
                // A hidden toolbar is tagged NEW_TAG, so SetToolStripVisible places it on first
                // show and the layout saver writes the NEW_TAG element for it.
                ts.Tag = NEW_TAG;
                ts.Visible = false;
            }
        }

        internal void DeleteToolbar(Toolbar pToolbar)
        {
            NorraReltrip ts = pToolbar.ToolStrip;
            // The strip is removed from the map and its handlers are unhooked before Free, undoing
            // what AddToolbar attached.
            m_oToolbarMap.Remove(ts.Name);
            ts.ParentChanged -= ts_ParentChanged;
            ts.MouseUpRight -= ts_MouseUpRight;

            pToolbar.Free();
        }

        internal ToolStripDropDownButton ButtonStamp { get { return _buttonStamp; } }
        internal ToolStripLabel ToolStripLabelLineStylePreview { get { return m_oLabelLineStylePreview; } }

        internal Dictionary<ToolbarButtonEnu, ToolStripButton> ToolStripButtons { get { return m_oToolStripButtons; } }
        internal Dictionary<ToolbarButtonEnu, ToolStripDropDownButton> ToolStripDropDownButtons { get { return m_oToolStripDropDownButtons; } }
        internal Dictionary<ToolbarButtonEnu, NorraReltripComboBox> ToolStripComboBoxes { get { return m_oToolStripComboBoxes; } }

        #endregion

        public bool IsMarkupsListTabShown()
        {
            // Returns true only when the "Markups" tab exists, reports that key, is Visible and
            // IsShown; otherwise false.
            var markupsTab = Redline.Core.DockTabs["Markups"];
            bool isShown = false;
            if (markupsTab != null)
            {
                if (markupsTab.Key == "Markups" && markupsTab.Visible)
                {
                    isShown = markupsTab.IsShown;
                }
            }

            return isShown;
        }

        public AToolbarItem GetNavbarRightButtons(string key)
        {
            AToolbarItem button = null;
            // Returns null when the right navigation bar or its strip is absent.
            if (m_oToolbarNavBarRight?.ToolStrip == null)
            {
                return button;
            }

            //Find the button
            var item = m_oToolbarNavBarRight.Items.FirstOrDefault(x => x.Key == key);
            if (item != null)
            {
                button = item;
            }

            return button;
        }

        /// <summary>
        /// Writes sibling elements into whatever element the caller has open. The per-toolbar
        /// entries come first, then the three navigation bars and the hover bar (each wrapped in
        /// its key element), then Module entries, and last the Version, Scale and Lock values.
        /// </summary>
        internal void SaveToolbarUserSetting(XmlWriter pXmlTextWriter)
        {
            //Save the Toolbars
            List<Toolbar> tbList = new List<Toolbar>();
            foreach (Toolbar tb in m_oToolbarMap.Values)
            {
                tbList.Add(tb);
            }
            // Toolbars are written in ToolbarComparer order instead of map order.
            tbList.Sort(new ToolbarComparer());
            foreach (Toolbar tb in tbList)
            {
                SaveToolbarUserSetting(pXmlTextWriter, tb);
            }

            //Save the Nav Bar
            pXmlTextWriter.WriteStartElement(KEY_NAV_BAR_LEFT);
            m_oToolbarNavBarLeft.Save(pXmlTextWriter);
            pXmlTextWriter.WriteEndElement();

            pXmlTextWriter.WriteStartElement(KEY_NAV_BAR_MIDDLE);
            m_oToolbarNavBarMiddle.Save(pXmlTextWriter);
            pXmlTextWriter.WriteEndElement();

            pXmlTextWriter.WriteStartElement(KEY_NAV_BAR_RIGHT);
            m_oToolbarNavBarRight.Save(pXmlTextWriter);
            pXmlTextWriter.WriteEndElement();

            //Save the Hover Bar
            pXmlTextWriter.WriteStartElement(KEY_HOVER_BAR);
            m_oHoverBar.Save(pXmlTextWriter);
            pXmlTextWriter.WriteEndElement();

            //Save XMTs that were loaded for this session.
            HashSet<string> modules = Revu.Application.GetActiveExtremeFeatures();
            // Writes one Module element per name from GetActiveExtremeFeatures; an empty set
            // writes none.
            if (modules.Count > 0)
            {
                foreach (string module in modules)
                {
                    pXmlTextWriter.WriteStartElement("Module");
                    pXmlTextWriter.WriteAttributeString("Name", module);
                    pXmlTextWriter.WriteEndElement();
                }
            }

            //Save the toolbar state
            pXmlTextWriter.WriteElementString("Version", TOOLBAR_VERSION.ToString(PDFUtil.NFI));
            pXmlTextWriter.WriteElementString("Scale", FormsUtil.ScaleFactorHiRes.ToString(PDFUtil.NFI));
            pXmlTextWriter.WriteElementString("Lock", Locked.ToString());
        }

        /// <summary>
        /// Writes one ToolStrip element: name, optional module, position, visibility, a pending
        /// NEW_TAG marker, the docking panel and the toolbar's own items.
        /// </summary>
        private void SaveToolbarUserSetting(XmlWriter pXmlTextWriter, Toolbar pToolbar)
        {
            pXmlTextWriter.WriteStartElement("ToolStrip");

            NorraReltrip ts = pToolbar.ToolStrip;
            pXmlTextWriter.WriteElementString("Name", ts.Name);
            // The Module element is written only for toolbars that have a module.
            if (!string.IsNullOrEmpty(pToolbar.Module))
            {
                pXmlTextWriter.WriteElementString("Module", pToolbar.Module);
            }

            pXmlTextWriter.WriteElementString("X", ts.Location.X.ToString());
            pXmlTextWriter.WriteElementString("Y", ts.Location.Y.ToString());
            pXmlTextWriter.WriteElementString("Visible", ts.Visible.ToString());
            // Strips still waiting for first placement get a NEW_TAG element set to "True".
            if (ts.Tag as string == NEW_TAG)
            {
                pXmlTextWriter.WriteElementString(NEW_TAG, true.ToString());
            }
            // The Location starts as TOP_TAG, so a strip in none of the four panels, such as a
            // never-shown new one, is recorded as top.
            string location = TOP_TAG;
            if (ts.Parent == Revu.Application.RevuControl.toolStripContainer.TopToolStripPanel)
                location = TOP_TAG;
            else if (ts.Parent == Revu.Application.RevuControl.toolStripContainer.LeftToolStripPanel)
                location = LEFT_TAG;
            else if (ts.Parent == Revu.Application.RevuControl.toolStripContainer.RightToolStripPanel)
                location = RIGHT_TAG;
            else if (ts.Parent == Revu.Application.RevuControl.toolStripContainer.BottomToolStripPanel)
                location = BOTTOM_TAG;

            pXmlTextWriter.WriteElementString("Location", location);

            //Save the child items
            pXmlTextWriter.WriteStartElement("Items");
            pToolbar.Save(pXmlTextWriter);
            pXmlTextWriter.WriteEndElement();

            pXmlTextWriter.WriteEndElement();
        }

    }
}
