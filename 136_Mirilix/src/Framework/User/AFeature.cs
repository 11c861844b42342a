using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using Enums = Mirilix.Types.Core.Enums;

using DradeZa;
using Mirilix.Revu.Model.Core.KeyboardShortcuts;
using Mirilix.Utilities;
using Mirilix.Utilities.GUI.Support;

namespace Mirilix.Framework.User
{
    /// <summary>
    /// Represents a 'named feature' shared across app containers.  A feature has an ID, a display
    /// string and icons, and can be attached to multiple MenuItems and a ListItem that can be
    /// placed in the UI.  Changes to the feature state are reflected in the attached UI elements.
    /// </summary>
    /// <remarks>
    /// A feature may be created in a "locked" state.  While a feature is locked, its enabled
    /// state cannot be altered.
    /// </remarks>
    public class AFeature : IShortcutAction
    {
        #region Events
        /// <summary>
        /// Fired when the visibility of the feature is changed.
        /// </summary>
        public event HandlerStringBool OnVisibleChanged;
        #endregion

        #region Variables
        /// <summary>
        /// The feature identifier
        /// </summary>
        protected string            m_sID;
        /// <summary>
        /// The display string
        /// </summary>
        protected string            m_sDisplayString;

        /// <summary>
        /// True if the feature cannot be altered
        /// </summary>
        private bool                m_bLocked;

        /// <summary>
        /// The light icon
        /// </summary>
        protected Bitmap            m_oIcon;
        /// <summary>
        /// The dark icon
        /// </summary>
        protected Bitmap            m_oIconDark;

        /// <summary>
        /// True if the feature is enabled
        /// </summary>
        protected bool              m_bEnabled;
        /// <summary>
        /// True if the feature is checked
        /// </summary>
        protected bool              m_bChecked;
        /// <summary>
        /// True if the feature is visible
        /// </summary>
        protected bool              m_bVisible;
        /// <summary>
        /// True to disable the bound UI when the feature is invisible
        /// </summary>
        bool                        m_bDisableWhenInvisible;

        /// <summary>
        /// The underlying ToolStripMenuItem state
        /// </summary>
        protected CheckState        m_eCheckState;

        /// <summary>
        /// MenuItem containers
        /// </summary>
        private List<ToolStripMenuItem>             m_lMenuItems = null;
        /// <summary>
        /// Invisible MenuItems
        /// </summary>
        private List<ToolStripMenuItem>             m_lInvisibleMenuItems = null;
        /// <summary>
        /// ListItem container
        /// </summary>
        private FeatureListItem                     m_oListItem = null;

        /// <summary>
        /// The current state
        /// </summary>
        private string                              m_sCurrentState = string.Empty;
        /// <summary>
        /// Map of alternate states
        /// </summary>
        private Dictionary<string, FeatureState>    m_dStates = null;
        #endregion

        #region Static Constructor
 static AFeature() {
// This runs once before the first AFeature is used, so every pinnable menu item built below has
// its pin handlers in place.
ToolStripMenuItemPinnable.SetPinHandlers(
new ToolStripMenuItemPinnable.CanPinHandler(Redline.Core.Container.CanPinFeature),
new ToolStripMenuItemPinnable.PinGetDropDownHandler(Redline.Core.Container.GetPinDropDown)
);
}
        #endregion

        #region Constructor
        /// <summary>
        /// Creates a new feature.  Should only be called from the Container
        /// </summary>
        /// <param name="pID">The feature identifier</param>
        /// <param name="pDisplayString">The display string</param>
        /// <param name="pLocked">True to create a locked feature. Locked features cannot be altered by the user</param>
        /// <param name="pIcon">The icon</param>
        /// <param name="pIconDark">The optional dark icon.</param>
        protected AFeature(string pID, string pDisplayString, bool pLocked, Bitmap pIcon, Bitmap pIconDark) {
            m_sID = pID;
            m_oIcon = pIcon;
            m_oIconDark = pIconDark;
            m_sDisplayString = pDisplayString;
            m_bLocked = pLocked;
            // A locked feature is created disabled, and since the Enabled setter ignores locked
            // features, it can never become enabled through the setter.
            m_bEnabled = !m_bLocked;
            m_bChecked = false;
            m_bVisible = true;
            m_bDisableWhenInvisible = true;
            m_sCurrentState = string.Empty;
            m_dStates = null;
        }
        #endregion

        #region Enabled
        /// <summary>
        /// Gets or sets the enabled state of the feature.  If the feature is locked, setting
        /// the value has no effect on the feature state.
        /// </summary>
        public bool Enabled {
            get { return m_bEnabled; }
            set {
                // A locked feature starts disabled (see the constructor) and stays that way
                // through this setter. SetEnabled can still be called directly by derived code.
                if (m_bLocked) { return; }

                if (m_bEnabled != value) {
                    m_bEnabled = value;

                    // This pushes the logical enabled state even while the feature is invisible.
                    // That can re-enable UI that Visible disabled when DisableWhenInvisible is
                    // set.
                    SetEnabled(m_bEnabled);
                }
            }
        }
        #endregion

        /// <summary>
        /// Whether the active document, selection and interaction allow the feature; the refresh of the
        /// display sets it on every feature, and it is the feature's enabled state.
        /// </summary>
        public bool CanEnable {
            get { return Enabled; }
            set { Enabled = value; }
        }

        #region Locked
        /// <summary>
        /// Gets the locked state of the feature. A locked feature cannot be altered by the user
        /// </summary>
        public bool Locked {
            get { return m_bLocked; }
        }
        /// <summary>
        /// Handles changes in the enabled state
        /// </summary>
        /// <param name="pEnabled">True if the feature is enabled, false if it is disabled</param>
        protected internal virtual void SetEnabled(bool pEnabled) {
            if (null != m_lMenuItems) {
                foreach (ToolStripMenuItem lMenuItem in m_lMenuItems) {
                    lMenuItem.Enabled = pEnabled;
                }
            }

            if (null != m_oListItem) {
                m_oListItem.SetEnabled(pEnabled);
            }
        }
        #endregion

        #region DisableWhenInvisible
        /// <summary>
        /// Gets or sets whether bound UI elements are disabled when the feature becomes invisible
        /// </summary>
        public bool DisableWhenInvisible {
            get { return m_bDisableWhenInvisible; }
            set { m_bDisableWhenInvisible = value; }
        }
        #endregion

        #region Visible
        /// <summary>
        /// Gets or sets whether the feature is visible
        /// </summary>
        public bool Visible {
            get { return m_bVisible; }
            set {
                if (m_bVisible != value) {
                    m_bVisible = value;
                    if (m_bDisableWhenInvisible) {
                        // When hidden, the UI is disabled but m_bEnabled is kept, so becoming
                        // visible again restores the stored enabled value. For example, an enabled
                        // feature that is hidden and then shown again ends up enabled.
                        SetEnabled(m_bVisible ? m_bEnabled : false);
                    }

                    // Only items built through BuildMenuItemAllowInvisible are hidden; other menu
                    // items stay visible and are only disabled.
                    if (null != m_lInvisibleMenuItems) {
                        foreach (ToolStripMenuItem lMenuItem in m_lInvisibleMenuItems) {
                            lMenuItem.Visible = m_bVisible;
                        }
                    }

                    if (null != OnVisibleChanged) {
                        // The event receives the new value after the UI has been updated, and it
                        // fires only on an actual change.
                        OnVisibleChanged(m_sID, value);
                    }
                }
            }
        }
        #endregion

        #region Checked
        /// <summary>
        /// Gets or sets the checked state of the feature.
        /// </summary>
        public bool Checked {
            get {
                return m_bChecked;
            }
            set {
                // Only a matching Checked or Unchecked state returns early. From Indeterminate,
                // both true and false fall through, so setting Checked always resolves an
                // indeterminate state.
                switch (m_eCheckState) {
                    case CheckState.Checked:
                        if (value) { return; }
                        break;
                    case CheckState.Unchecked:
                        if (!value) { return; }
                        break;
                }

                if (value) {
                    m_bChecked = true;
                    m_eCheckState = CheckState.Checked;
                } else {
                    m_bChecked = false;
                    m_eCheckState = CheckState.Unchecked;
                }

                this.SetChecked(value);
            }
        }
        /// <summary>
        /// Handles changes in the checked state
        /// </summary>
        /// <param name="pChecked">True if the feature is checked, false if it is unchecked</param>
        protected virtual void SetChecked(bool pChecked) {
            if (null != m_lMenuItems) {
                foreach (ToolStripMenuItem lMenuItem in m_lMenuItems) {
                    lMenuItem.Checked = pChecked;
                }
            }
            if (null != m_oListItem) {
                m_oListItem.SetChecked(pChecked);
            }
        }
        #endregion

        #region Checked State
        /// <summary>
        /// Gets or sets the checked state of the feature
        /// </summary>
        public CheckState CheckState {
            get { return m_eCheckState; }
            set {
                if (value != m_eCheckState) {
                    m_eCheckState = value;

                    switch (m_eCheckState) {
                        case CheckState.Checked:
                        case CheckState.Indeterminate:
                            // Indeterminate counts as checked for the boolean view, so Checked
                            // reads true while the menu items show the mixed glyph.
                            m_bChecked = true;
                            break;
                        case CheckState.Unchecked:
                            m_bChecked = false;
                            break;
                    }

                    SetCheckState(value);
                }
            }
        }
        /// <summary>
        /// Handles changes in the checked state
        /// </summary>
        /// <param name="pCheckState">The new checked state</param>
        protected virtual void SetCheckState(CheckState pCheckState) {
            if (null != m_lMenuItems) {
                foreach (ToolStripMenuItem lMenuItem in m_lMenuItems) {
                    lMenuItem.CheckState = pCheckState;
                }
            }
            if (null != m_oListItem) {
                // The list item only understands a boolean, so Indeterminate is passed on as
                // checked.
                m_oListItem.SetChecked(pCheckState != CheckState.Unchecked);
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the feature identifier
        /// </summary>
        public string ID {
            get { return m_sID; }
        }
        /// <summary>
        /// Gets the feature display string
        /// </summary>
        public string DisplayString {
            get { return m_sDisplayString; }
        }

        /// <summary>
        /// The shortcut editor knows the feature by its identifier
        /// </summary>
        string IShortcutAction.Key {
            get { return m_sID; }
        }
        /// <summary>
        /// Gets the feature group the shortcut editor lists the feature under. A feature that is
        /// not a <see cref="Feature"/> runs no shortcut and belongs to no group.
        /// </summary>
        public virtual Enums.FeatureGroups Group {
            get { return Enums.FeatureGroups.None; }
        }
        /// <summary>
        /// Gets the name of the theme image the shortcut editor shows for the feature
        /// </summary>
        public virtual string ThemedIconHandle {
            get { return ImageName; }
        }

        /// <summary>
        /// Gets the current icon for the feature.
        /// </summary>
        public Bitmap ActiveIcon {
            get {
                // The dark icon is used only when it exists and the alternate-icon flag is set;
                // otherwise the light icon is used.
                return (m_oIconDark == null) ? m_oIcon : (ColorUtil.USE_ALTERNATE_ICONS) ? m_oIconDark : m_oIcon;
            }
        }
        /// <summary>
        /// Gets the feature icon for the Dark theme if it exists, otherwise the default icon.
        /// </summary>
        public Bitmap DarkIcon {
            // This falls back to the light icon, so it never returns null while m_oIcon is set.
            get { return (null != m_oIconDark) ? m_oIconDark : m_oIcon; }
        }
        /// <summary>
        /// Gets whether the feature has a dark icon
        /// </summary>
        public bool HasDarkIcon {
            get { return (null != m_oIconDark); }
        }

        /// <summary>
        /// Updates the feature's display string
        /// </summary>
        /// <param name="pDisplayString">The new display string</param>
        public void UpdateDisplayString(string pDisplayString) {
            // Assigning the same string does not touch the bound UI.
            if (pDisplayString != m_sDisplayString) {
                m_sDisplayString = pDisplayString;
                SetDisplayString();
            }
        }
        /// <summary>
        /// Refreshes the bound UI after the feature's shortcuts changed: the shortcut shown beside
        /// each menu item, and the texts and tooltips that include the shortcut.
        /// </summary>
        public void UpdateDisplayStrings() {
            if (null != m_lMenuItems) {
                foreach (ToolStripMenuItem lMenuItem in m_lMenuItems) {
                    lMenuItem.ShortcutKeyDisplayString = this.ShortcutString;
                }
            }
            SetDisplayString();
        }
        /// <summary>
        /// Handles changes of the feature display string
        /// </summary>
        protected virtual void SetDisplayString() {
            if (null != m_lMenuItems) {
                foreach (ToolStripMenuItem lMenuItem in m_lMenuItems) {
                    lMenuItem.Text = m_sDisplayString;
                }
            }
            
            if (null != m_oListItem) {
                m_oListItem.UpdateSubItems();
            }
        }
        #endregion

        #region Menu Generation
        /// <summary>
        /// Generates a new MenuItem for the feature
        /// </summary>
        public ToolStripMenuItem BuildMenuItem() {
            return BuildMenuItem(m_sDisplayString, null, false);
        }
        /// <summary>
        /// Generates a new MenuItem for the feature
        /// </summary>
        public ToolStripMenuItem BuildMenuItem(object pParameter) {
            return BuildMenuItem(m_sDisplayString, pParameter, false);
        }
        /// <summary>
        /// Generates a new MenuItem for the feature
        /// </summary>
        public ToolStripMenuItem BuildMenuItem(string pDisplayString, object pParameter) {
            return BuildMenuItem(pDisplayString, pParameter, false);
        }

        /// <summary>
        /// Generates a new MenuItem for the feature.  When the feature becomes invisible,
        /// this menu item will be hidden
        /// </summary>
        public ToolStripMenuItem BuildMenuItemAllowInvisible() {
            return BuildMenuItem(m_sDisplayString, null, true);
        }
        /// <summary>
        /// Generates a new MenuItem for the feature.  When the feature becomes invisible,
        /// this menu item will be hidden
        /// </summary>
        public ToolStripMenuItem BuildMenuItemAllowInvisible(object pParameter) {
            return BuildMenuItem(m_sDisplayString, pParameter, true);
        }
        /// <summary>
        /// Generates a new MenuItem for the feature.  When the feature becomes invisible,
        /// this menu item will be hidden
        /// </summary>
        public ToolStripMenuItem BuildMenuItemAllowInvisible(string pDisplayString, object pParameter) {
            return BuildMenuItem(pDisplayString, pParameter, true);
        }

        /// <summary>
        /// Makes the menu items of every feature from the display string, the feature's image name
        /// and its id, when the application supplies its own menu item type; without it the
        /// feature builds a ToolStripMenuItemPinnable.
        /// </summary>
        public static Func<string, string, string, ToolStripMenuItem> MenuItemFactory { get; set; }

        /// <summary>
        /// Builds a menu item for the feature
        /// </summary>
        /// <param name="pDisplayString">The display string</param>
        /// <param name="pParameter">The optional parameter stored in the menu item Tag property</param>
        /// <param name="pAllowInvisible">True to allow the menu item to become invisible</param>
        /// <returns>The menu item</returns>
        protected virtual ToolStripMenuItem BuildMenuItem(string pDisplayString, object pParameter, bool pAllowInvisible) {
            if (null == m_lMenuItems) {
                m_lMenuItems = new List<ToolStripMenuItem>();
            }
            ToolStripMenuItem lMenuItem = MenuItemFactory != null
                ? MenuItemFactory(pDisplayString, ImageName, this.m_sID)
                : new ToolStripMenuItemPinnable(pDisplayString, ActiveIcon, this.m_sID);
            lMenuItem.Tag = pParameter;
            // The virtual ShortcutString lets derived features show a shortcut hint; an empty
            // string leaves the item's default.
            string lShortcutKeyDisplayString = this.ShortcutString;
            if (false == string.IsNullOrEmpty(lShortcutKeyDisplayString)) {
                lMenuItem.ShortcutKeyDisplayString = lShortcutKeyDisplayString;
            }

            // Every built item is tracked in m_lMenuItems, including the allow-invisible ones, so
            // enabled, checked and text updates reach them all. The allow-invisible list is an
            // extra index for visibility only.
            m_lMenuItems.Add(lMenuItem);

            if (pAllowInvisible) {
                if (null == m_lInvisibleMenuItems) {
                    m_lInvisibleMenuItems = new List<ToolStripMenuItem>();
                }
                m_lInvisibleMenuItems.Add(lMenuItem);

                // A new item picks up the current hidden state at once; it is not waiting for the
                // next change of Visible.
                if (false == m_bVisible) {
                    lMenuItem.Visible = false;
                }
            }

            // Only the stored enabled flag is applied here. A feature that is hidden with
            // DisableWhenInvisible still gets a new item that is enabled when m_bEnabled is true.
            if (!m_bEnabled) {
                lMenuItem.Enabled = false;
            }
            // Unchecked is the ToolStripMenuItem default, so only the other states need copying.
            if (CheckState.Unchecked != m_eCheckState) {
                lMenuItem.CheckState = m_eCheckState;
            }

            return lMenuItem;
        }
        /// <summary>
        /// Frees a ToolStripMenuItem from the feature.  Thie item will no longer be updated
        /// by state changes from the feature
        /// </summary>
        public virtual bool Free(ToolStripItem pItem) {
            ToolStripMenuItem lItem = pItem as ToolStripMenuItem;
            if ((null != lItem) && (null != m_lMenuItems) && m_lMenuItems.Contains(lItem)) {
                // The item is removed from m_lMenuItems and, if it was built as allow-invisible,
                // from m_lInvisibleMenuItems too, so it no longer receives any updates.
                m_lMenuItems.Remove(lItem);
                if (null != m_lInvisibleMenuItems) {
                    m_lInvisibleMenuItems.Remove(lItem);
                }
                return true;
            }
            return false;
        }
        #endregion

        #region ListItem Generation
        /// <summary>
        /// Generates a new ListView Item for the feature
        /// </summary>
        public FeatureListItem BuildListItem() {
            // A feature supports a single list item; a second call throws instead of replacing the
            // first.
            if (m_oListItem == null) {
                m_oListItem = new FeatureListItem(this);
                m_oListItem.SetEnabled(m_bEnabled);
                // The list item is synced to the current state on creation, because later changes
                // only push deltas.
                m_oListItem.SetChecked(m_bChecked);
                return m_oListItem;
            }

            throw new Exception("Only one list item may be built");
        }
        #endregion

        #region Feature UI
        /// <summary>
        /// Gets the shortcut string
        /// </summary>
        public virtual string ShortcutString {
            get {
                return string.Empty;
            }
        }

        /// <summary>
        /// Gets whether the feature is attached to a UI element
        /// </summary>
        public virtual bool Attached {
            get {
                // This stays true after every item is freed, since the lists are never set back to
                // null.
                return (null != m_lMenuItems) || (null != m_lInvisibleMenuItems);
            }
        }
        #endregion

        #region Colors
        /// <summary>
        /// Updates a feature based on the color of the theme.
        /// </summary>
        protected internal virtual void OnColorUpdate() {
            // Without a dark icon the active icon never changes with the theme, so the items are
            // left untouched.
            if (this.HasDarkIcon == true) {
                Bitmap lActiveIcon = this.ActiveIcon;
                if (null != lActiveIcon) {
                    if (null != m_lMenuItems) {
                        // Allow-invisible items also sit in m_lMenuItems, so they are updated
                        // twice here. This is harmless because the same image is assigned.
                        foreach (ToolStripMenuItem lMenuItem in m_lMenuItems) {
                            lMenuItem.Image = lActiveIcon;
                        }
                    }
                    if (null != m_lInvisibleMenuItems) {
                        foreach (ToolStripMenuItem lMenuItem in m_lInvisibleMenuItems) {
                            lMenuItem.Image = lActiveIcon;
                        }
                    }
                }
            }
        }
        #endregion

        #region Feature state methods
        /// <summary>
        /// Refreshes the display string and menu item icon(s) to the current state of the feature.
        /// </summary>
        protected internal virtual void RefreshFeatureState() {
            // The list item is not refreshed here, only the menu items.
            Bitmap lActiveIcon = ActiveIcon;
            if (null != m_lMenuItems) {
                foreach (ToolStripMenuItem lMenuItem in m_lMenuItems) {
                    lMenuItem.Text = m_sDisplayString;
                    lMenuItem.Image = lActiveIcon;
                }
            }

            if (null != m_lInvisibleMenuItems) {
                foreach (ToolStripMenuItem lMenuItem in m_lInvisibleMenuItems) {
                    lMenuItem.Text = m_sDisplayString;
                    lMenuItem.Image = lActiveIcon;
                }
            }
        }
        /// <summary>
        /// Adds a new feature state
        /// </summary>
        /// <param name="pStateID">The feature state identifier</param>
        /// <param name="pDisplayString">The display string</param>
        /// <param name="pIcon">The feature icon</param>
        public void AddFeatureState(string pStateID, string pDisplayString, Bitmap pIcon) {
            AddFeatureState(pStateID, pDisplayString, pIcon, null);
        }
        /// <summary>
        /// Adds a new feature state
        /// </summary>
        /// <param name="pStateID">The feature state identifier</param>
        /// <param name="pDisplayString">The display string</param>
        /// <param name="pIcon">The feature icon</param>
        /// <param name="pIconDark">Icon used in the Dark theme</param>
        public void AddFeatureState(string pStateID, string pDisplayString, Bitmap pIcon, Bitmap pIconDark) {
            if (null == m_dStates) {
                m_dStates = new Dictionary<string, FeatureState>();
                // The first added state also records the feature's display string and icons under
                // the empty ID, so ResetFeatureState can restore them later. It captures the
                // values at the moment of the first add, not at construction.
                m_dStates.Add(string.Empty, new FeatureState(
                    this, string.Empty, m_sDisplayString, m_oIcon, m_oIconDark
                ));
            }

            // Dictionary.Add throws ArgumentException on a duplicate ID, including an explicit
            // empty ID once the default state exists.
            m_dStates.Add(pStateID, new FeatureState(this, pStateID, pDisplayString, pIcon, pIconDark));
        }
        /// <summary>
        /// Adds a new feature state whose icon is named: the image of that name in the light theme, and
        /// in the dark theme for its dark icon.
        /// </summary>
        /// <param name="pStateID">The feature state identifier</param>
        /// <param name="pDisplayString">The display string</param>
        /// <param name="pImageName">The name of the state's image</param>
        public void AddFeatureState(string pStateID, string pDisplayString, string pImageName) {
            AddFeatureState(pStateID, pDisplayString,
                FeatureManager.GetThemeImage(Mirilix.Windows.UI.Themes.BBTheme.LightTheme, pImageName),
                FeatureManager.GetThemeImage(Mirilix.Windows.UI.Themes.BBTheme.DarkTheme, pImageName));
        }
        /// <summary>
        /// Sets the current feature state
        /// </summary>
        /// <param name="pStateID">The identifier of the state to activate.</param>
        public void SetFeatureState(string pStateID) {
            // States only work after AddFeatureState has been called at least once; before that
            // this call is silently ignored. Switching to the state that is already current is a
            // no-op, so the feature's fields are not rewritten.
            if ((null != m_dStates) && (m_sCurrentState != pStateID)) {
                // Throws KeyNotFoundException if pStateID was never added, so the null check below
                // does not cover unknown IDs. The current state is left unchanged in that case.
                FeatureState lState = m_dStates[pStateID];

                if (null != lState) {
                    lState.UpdateFeature();
                }

                m_sCurrentState = pStateID;
            }
        }
        /// <summary>
        /// Resets the feature to the default state (i.e. no state)
        /// </summary>
        public void ResetFeatureState() {
            SetFeatureState(string.Empty);
        }
        /// <summary>
        /// Represents an AFeature state
        /// </summary>
        private class FeatureState {
            #region Variables
            /// <summary>
            /// The parent feature
            /// </summary>
            private AFeature    m_oFeature;
            /// <summary>
            /// The state identifier
            /// </summary>
            private string      m_sStateID;

            /// <summary>
            /// The display string
            /// </summary>
            private string      m_sDisplayString;
            /// <summary>
            /// The light icon
            /// </summary>
            private Bitmap      m_oIcon;
            /// <summary>
            /// The dark icon
            /// </summary>
            private Bitmap      m_oIconDark;
            #endregion

            #region Constructor
            /// <summary>
            /// Constructs a new feature state
            /// </summary>
            public FeatureState(AFeature pFeature, string pStateID, string pDisplayString, Bitmap pIcon, Bitmap pIconDark) {
                m_oFeature = pFeature;
                m_sStateID = pStateID;

                m_sDisplayString = pDisplayString;
                m_oIcon = pIcon;
                m_oIconDark = pIconDark;
            }
            #endregion

            #region Methods
            /// <summary>
            /// Updates the feature's state
            /// </summary>
            public void UpdateFeature() {
                // Update the feature using field access to take locked state out of the equation
                m_oFeature.m_sDisplayString = m_sDisplayString;
                m_oFeature.m_oIcon = m_oIcon;
                m_oFeature.m_oIconDark = m_oIconDark;

                // The new strings and icons reach only the menu items here; the list item's text
                // is not updated.
                m_oFeature.RefreshFeatureState();
            }
            #endregion
        }
        #endregion

        #region IsLockedInViewMode
        /// <summary>
        /// Gets whether the feature is disabled while the program is in view mode (the markup tools,
        /// content editing and saving to a server are not offered to a viewer).
        /// </summary>
        public bool IsLockedInViewMode {
            get { return m_bLockedInViewMode; }
            internal set { m_bLockedInViewMode = value; }
        }
        /// <summary>
        /// True if the feature is disabled while the program is in view mode
        /// </summary>
        private bool m_bLockedInViewMode;

        /// <summary>
        /// Gets whether the feature can run now: it is enabled, and the program is not in view mode
        /// when the feature is locked in view mode.
        /// </summary>
        public bool IsEnabled() {
            if (!m_bEnabled) {
                return false;
            }
            return !(m_bLockedInViewMode && Redline.Core != null && Redline.Core.IsInViewMode);
        }
        #endregion

        /// <summary>
        /// Gets the name of the theme image the feature's icons were taken from (null when the
        /// feature was registered with bitmaps).
        /// </summary>
        public string ImageName {
            get; internal set;
        }
    }
}
