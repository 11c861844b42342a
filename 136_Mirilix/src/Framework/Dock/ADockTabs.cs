/*
 * Keeps a registry of dockable tabs keyed by string, where each entry is created up front but its
 * DockTab is built by a loader delegate only when first requested. The constructor registers the
 * built-in tabs through Initialize, which adds each entry to the dictionary and registers a
 * FeatureManager feature whose handler is the entry's ShowHandler. When a tab is first built, its
 * header is attached, the global OnDockTabLoaded event fires, its open and close events are
 * mirrored into the feature's Checked state, and any settings cached earlier are applied. Settings
 * that arrive before the tab exists are held in the entry and written back on save.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using System.Windows.Forms;
using Mirilix.Framework.User;
using Mirilix.Framework.Tabs;
using Mirilix.Properties;


namespace Mirilix.Framework.Dock
{
    public abstract class ADockTabs : IEnumerable<ADockTabs.DockTabItem>
    {
        #region Classes
        public delegate void DockTabItemHandler(DockTabItem pDockTabItem);
        public delegate DockTab DockTabLoader(string pKey, string pText);

        /// <summary>
        /// One registered tab: its display data, the loader that builds its DockTab, and either the
        /// built tab or a settings node that is waiting for it.
        /// </summary>
        public class DockTabItem : IUserSettings
        {
            #region Events
            public event DockTabItemHandler OnOpen = null;
            public event DockTabItemHandler OnClose = null;
            #endregion /* Events */

            #region Fields
            private string m_sKey = null;
            private string m_sText = null;
            private Image m_oImage = null;
            private Keys m_oKeyboardShortcut = Keys.None;

            private string m_sPreferencesKey = null;
            private bool m_bPreferencesLocal = false;
            private DockTabLoader m_oLoader = null;

            /// <summary>
            /// Holds a settings node received before the tab was built. GetDockTab passes it on and
            /// clears it.
            /// </summary>
            private XmlNode m_oSettings = null;

            /// <summary>
            /// Stays null until GetDockTab first runs and is not cleared in this class, so the
            /// loader runs at most once and SwitchLoader only matters for an item that is not yet
            /// loaded.
            /// </summary>
            private DockTab m_oTab = null;
            #endregion /* Fields */

            #region Properties
            /// <summary>
            /// Name used with the FeatureManager both for registration and for toggling Checked,
            /// for example key "Layers" gives "Tab.Layers".
            /// </summary>
            public string FeatureKey => "Tab." + m_sKey;
            public string Key => m_sKey;

            public string Text => m_sText;

            public Image Image => m_oImage;

            public Keys KeyboardShortcut => m_oKeyboardShortcut;
            #endregion /* Properties */

            #region Constructor
            public DockTabItem(
                string pKey, string pText, Image pImage,
                Keys pKeyboardShortcut,
                string pPreferencesKey, bool pPreferencesLocal,
                DockTabLoader pLoader)
            {
                m_sKey = pKey;
                m_sText = pText;
                m_oImage = pImage;
                m_oKeyboardShortcut = pKeyboardShortcut;

                m_oLoader = pLoader;

                m_sPreferencesKey = pPreferencesKey;
                m_bPreferencesLocal = pPreferencesLocal;

                m_oSettings = null;
                m_oTab = null;

                // Only a non-empty key registers the item with the PreferenceManager. Several
                // built-in tabs pass null and are not registered.
                if (string.IsNullOrEmpty(pPreferencesKey) == false)
                    Redline.Core.PreferenceManager.Register(pPreferencesKey, this, pPreferencesLocal);
            }
            #endregion  /* Constructor */

            #region Methods
            internal XmlNode GetCachedSettings()
            {
                return m_oSettings;
            }

            /// <summary>
            /// Serves as the feature's click handler. If the sender is a ToolStripItem whose Tag
            /// holds a DockTabItemHandler, that handler takes over and receives this item.
            /// Otherwise the tab is built if needed, shown, and made the active tab of its dock
            /// parent.
            /// </summary>
            public void ShowHandler(object sender, EventArgs e)
            {
                ToolStripItem senderItem = sender as ToolStripItem;
                DockTabItemHandler eventHandler = null;

                if (senderItem != null)
                    eventHandler = senderItem.Tag as DockTabItemHandler;

                if (eventHandler != null)
                    eventHandler(this);
                else
                {
                    DockTab oTab = GetDockTab();
                    oTab.ShowTab();
                    // Runs after ShowTab, so the tab is shown before its dock parent makes it
                    // active.
                    oTab.DockParent.ActiveTab = oTab;
                }
            }

            public DockTab GetDockTab()
            {
                if (m_oTab == null)
                {
                    // Builds the tab; the loader receives this item's key and text.
                    m_oTab = m_oLoader(m_sKey, m_sText);

                    IDockTabHeader tabHeader = Redline.Core.Container.BuildDockTabHeader(this);

                    // The container may return no header, and the tab is then used without one.
                    if (tabHeader != null)
                    {
                        tabHeader.Image = m_oImage;
                        m_oTab.AttachHeader(tabHeader);
                    }

                    // Raises OnDockTabLoaded on the global collection and is skipped while that
                    // collection is not yet set.
                    if (Redline.Core.DockTabs != null)
                        Redline.Core.DockTabs.fireLoadNewDockTab(m_oTab);

                    // These subscriptions are made once, because this block only runs on the first
                    // build.
                    m_oTab.OnOpen += tab_OnOpen;
                    m_oTab.OnClose += tab_OnClose;

                    // Settings cached before loading are applied now and dropped, so later saves
                    // and loads go through the tab itself.
                    if (m_oSettings != null)
                    {
                        m_oTab.LoadUserSettings(m_oSettings);
                        m_oSettings = null;
                    }
                }

                return m_oTab;
            }

            private void tab_OnOpen(DockTab pDockTab)
            {
                if (OnOpen != null)
                    OnOpen(this);

                // Keeps the feature's check mark in step with the tab: it is set on open and
                // cleared on close.
                Redline.Core.FeatureManager[this.FeatureKey].Checked = true;
            }

            private void tab_OnClose(DockTab pDockTab)
            {
                if (OnClose != null)
                    OnClose(this);

                Redline.Core.FeatureManager[this.FeatureKey].Checked = false;
            }
            #endregion /* Methods */

            #region IDockTab
            public bool IsLoaded => m_oTab != null;

            /// <summary>
            /// Shown requires both a built tab and a dock parent, so an item that was never loaded
            /// is never shown.
            /// </summary>
            public bool Shown => (m_oTab != null && m_oTab.DockParent != null);

            public void SwitchLoader(DockTabLoader pNewLoader)
            {
                m_oLoader = pNewLoader;
            }
            #endregion /* IDockTab */

            #region IUserSettings
            /// <summary>
            /// Before the tab exists the node is only stored, and a second call before loading
            /// replaces the first.
            /// </summary>
            public void LoadUserSettings(XmlNode pXmlNode)
            {
                if (m_oTab != null)
                    m_oTab.LoadUserSettings(pXmlNode);
                else
                    m_oSettings = pXmlNode;
            }

            /// <summary>
            /// An unloaded item re-emits its cached node, writing every attribute except Key and
            /// then the node's content. Settings therefore survive a session in which the tab was
            /// never opened. With neither a tab nor a cached node, nothing is written.
            /// </summary>
            public void SaveUserSettings(XmlTextWriter pXmlTextWriter)
            {
                if (m_oTab != null)
                    m_oTab.SaveUserSettings(pXmlTextWriter);
                else if (m_oSettings != null)
                {
                    foreach (XmlAttribute xa in m_oSettings.Attributes)
                    {
                        if (xa.Name != "Key")
                            xa.WriteTo(pXmlTextWriter);
                    }
                    
                    m_oSettings.WriteContentTo(pXmlTextWriter);
                }
            }
            #endregion /* IUserSettings */
        }
        #endregion  /* Classes */

        #region Constants
        public const string Bookmarks = "Bookmarks";
        public const string Debug = "Debug";
        public const string JavaScriptConsole = "JavaScript Console";
        public const string Layers = "Layers";
        public const string Markup = "Markups";
        public const string Thumbnails = "Thumbnails";
        public const string ModelTree = "3D Model tree";
        public const string Spaces = "Spaces";
        public const string PageSets = "Sets";
        public const string Signatures = "Signatures";
        public const string Flags = "Flags";
        #endregion  /* Constants */

        #region Variables
        /// <summary>
        /// Maps each tab key to its entry, whether the tab is built or not.
        /// </summary>
        protected Dictionary<string, DockTabItem> m_oDockTabs = null;
        #endregion  /* Variables */

        #region Events
        public event DockTab.DockTabEventHandler OnDockTabLoaded = null;
        #endregion  /* Events */
        
        #region Methods
        /// <summary>
        /// Registers the built-in tabs, using each constant both as the dictionary key and as the
        /// tab key.
        /// </summary>
        protected ADockTabs()
        {
            m_oDockTabs = new Dictionary<string, DockTabItem>();
            DockTabItem oTab = null;
            oTab = new DockTabItem(Bookmarks, Resources.StrTabBookmarks, Resources.bookmarks, Keys.Alt | Keys.B, Bookmarks, false, LoadBookmarks);
            Initialize(Bookmarks, oTab);
            oTab = new DockTabItem(JavaScriptConsole, Resources.StrTabJavaScriptConsole, Resources.javascript, Keys.Alt | Keys.J, null, false, LoadJavaScriptConsole);
            Initialize(JavaScriptConsole, oTab);
            oTab = new DockTabItem(Layers, Resources.StrTabLayers, Resources.layers, Keys.Alt | Keys.Y, null, false, LoadLayers);
            Initialize(Layers, oTab);
            oTab = new DockTabItem(Markup, Resources.StrTabMarkups, Resources.markups_list, Keys.Alt | Keys.L, "MarkupList", false, LoadMarkup);
            Initialize(Markup, oTab);
            oTab = new DockTabItem(Thumbnails, Resources.StrTabThumbnails, Resources.thumbnails, Keys.Alt | Keys.T, Thumbnails, false, LoadThumbnails);
            Initialize(Thumbnails, oTab);
            // The combined key codes are 0x20|0x02|0x10|0x01 = 0x33, which is Keys.D3, so the
            // shortcut is Alt+3.
            oTab = new DockTabItem(ModelTree, Resources.StrTab3DModelTree, Resources._3d_model, Keys.Space | Keys.RButton | Keys.ShiftKey | Keys.LButton | Keys.Alt, "3D Model Tree", false, Load3DModelTree);
            Initialize(ModelTree, oTab);
            oTab = new DockTabItem(Spaces, Resources.StrTabSpaces, Resources.rooms, Keys.Alt | Keys.S, null, false, LoadSpaces);
            Initialize(Spaces, oTab);
            // The combined key codes are 0x20|0x04|0x10 = 0x34, which is Keys.D4, so the shortcut
            // is Alt+4.
            oTab = new DockTabItem(Signatures, Resources.StrTabSignatures, Resources.digsig_tab, Keys.Space | Keys.MButton | Keys.ShiftKey | Keys.Alt, Signatures, false, LoadSignatures);
            Initialize(Signatures, oTab);

            // In a CES build the page-sets tab is not registered, so the indexer returns null for
            // PageSets.
            if (!Redline.IS_CES_BUILD) 
            {
                // The combined key codes are 0x20|0x02|0x10 = 0x32, which is Keys.D2, so the
                // shortcut is Alt+2.
                oTab = new DockTabItem(PageSets, Resources.StrTabPageSets, Resources.sets, Keys.Space | Keys.RButton | Keys.ShiftKey | Keys.Alt, "PageSets", false, LoadPageSet);
                Initialize(PageSets, oTab);
            }
        }

        // Override in derived instances that support this.
        public virtual void ProcessPostContainerLoaded()
        {
        }
        #endregion  /* Methods */

        #region IEnumerable
        /// <summary>
        /// Yields every entry, built or not, in the dictionary's order. Enumeration does not load
        /// any tab.
        /// </summary>
        public IEnumerator<DockTabItem> GetEnumerator()
        {
            foreach (DockTabItem tab in m_oDockTabs.Values)
                yield return tab;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            foreach (DockTabItem tab in m_oDockTabs.Values)
                yield return tab;
        }
        #endregion /* IEnumerable */

        #region Properties
        public int Count => m_oDockTabs.Count;

        /// <summary>
        /// A registered key builds its tab on first access, while an unknown key returns null
        /// instead of throwing.
        /// </summary>
        public DockTab this[string pKey]
        {
            get
            {
                DockTabItem item = null;

                if (m_oDockTabs.TryGetValue(pKey, out item))
                    return item.GetDockTab();
                else
                    return null;
            }
        }

        /// <summary>
        /// Unlike the indexer, this check never builds the tab.
        /// </summary>
        public bool IsLoaded(string pKey)
        {
            DockTabItem item = null;
            if (m_oDockTabs.TryGetValue(pKey, out item))
                return item.IsLoaded;
            return false;

        }

        /// <summary>
        /// Predicts whether showing one tab would land on the side where the other tab is shown.
        /// The result is false when the tab to show is not loaded or is already shown, or when the
        /// other tab is not loaded or not shown. Otherwise it compares the side the tab will use,
        /// which is its current side or its default when the current side is None, with the other
        /// tab's side. For example, a tab on None with default Left, beside another tab on Left,
        /// gives true.
        /// </summary>
        public bool WillHideOtherTab(string pKeyTabToShow, string pKeyOtherTab, out DockTab pOtherTab)
        {
            // IsLoaded is checked first so the indexer does not build the other tab as a side
            // effect. pOtherTab is set whenever that tab is loaded, whatever the result.
            pOtherTab = IsLoaded(pKeyOtherTab) ? this[pKeyOtherTab] : null;
            DockTab tabToShow = null;
            if (IsLoaded(pKeyTabToShow))
            {
                tabToShow = this[pKeyTabToShow];

                if (tabToShow.IsShown)
                {
                    return false;
                }

                if (pOtherTab != null && pOtherTab.IsShown)
                {
                    var dockSide = (tabToShow.DockSide == DockSideEnu.None) ? tabToShow.DefaultDockSide : tabToShow.DockSide;
                    return (dockSide == pOtherTab.DockSide);
                }
            }

            return false;
        }
            
        /// <summary>
        /// Returns the node still waiting for an unloaded tab without building it. The result is
        /// null for an unknown key, a loaded tab, or a tab that never received settings.
        /// </summary>
        public XmlNode PeekAtCachedSettings(string pKey)
        {

            DockTabItem item = null;

            if (m_oDockTabs.TryGetValue(pKey, out item))
            {
                return item.GetCachedSettings();
            }
            return null;
        }
        #endregion /* Properties */

        #region Load Delegates
        /// <summary>
        /// The loaders are virtual so derived classes can supply other tab types. Each one builds a
        /// new tab and initializes it with the entry's key and text.
        /// </summary>
        protected virtual DockTab LoadBookmarks(string pKey, string pText)
        {
            DockTab tab = new DockTabBookmarks();
            tab.Initialize(pKey, pText, null);
            return tab;
        }

        protected virtual DockTab LoadJavaScriptConsole(string pKey, string pText)
        {
            DockTab tab = new DockTabJavaScriptConsole();
            tab.Initialize(pKey, pText, null);
            return tab;
        }

        protected virtual DockTab LoadLayers(string pKey, string pText)
        {
            DockTab tab = new DockTabLayers();
            tab.Initialize(pKey, pText, null);
            return tab;
        }

        protected virtual DockTab LoadMarkup(string pKey, string pText)
        {
            DockTab tab = new DockTabMarkup();
            tab.Initialize(pKey, pText, null);
            return tab;
        }

        protected virtual DockTab LoadThumbnails(string pKey, string pText)
        {
            DockTab tab = new DockTabThumbnails();
            tab.Initialize(pKey, pText, null);
            return tab;
        }

        protected virtual DockTab LoadPageSet(string pKey, string pText)
        {
            DockTab tab = new DockTabPageSet();
            tab.Initialize(pKey, pText, null);
            return tab;
        }

        protected virtual DockTab Load3DModelTree(string pKey, string pText)
        {
            DockTab tab = new DockTabModel3DTree();
            tab.Initialize(pKey, pText, null);
            return tab;
        }

        protected virtual DockTab LoadSpaces(string pKey, string pText)
        {
            DockTab tab = new DockTabSpaces();
            tab.Initialize(pKey, pText, null);
            return tab;
        }

        protected virtual DockTab LoadSignatures(string pKey, string pText)
        {
            DockTab tab = new DockTabSignatures();
            tab.Initialize(pKey, pText, null);
            return tab;
        }
        #endregion  /* Load Delegates */

        #region DockTab Management
        /// <summary>
        /// The entry is added to the dictionary before the feature is registered, so a duplicate
        /// key throws ArgumentException from Dictionary.Add and nothing reaches the FeatureManager.
        /// The image is passed only if it is a Bitmap and is null otherwise.
        /// </summary>
        protected void Initialize(string pKey, DockTabItem pDockTab)
        {
            m_oDockTabs.Add(pKey, pDockTab);
            FeatureManager oFeatureManager = Redline.Core.FeatureManager;
            oFeatureManager.Register(pDockTab.FeatureKey, pDockTab.Text, pDockTab.Image as System.Drawing.Bitmap, pDockTab.ShowHandler, pDockTab.KeyboardShortcut);
        }

        /// <summary>
        /// Adds a tab that a module brings after the program's own tabs are registered; like
        /// those, it is built only when first requested.
        /// </summary>
        public void AppendDockTab(string pKey, DockTabItem pDockTab)
        {
            Initialize(pKey, pDockTab);
        }

        /// <summary>
        /// Called from DockTabItem.GetDockTab, so subscribers learn of each tab as it is built.
        /// Nothing is raised when there are no subscribers.
        /// </summary>
        internal void fireLoadNewDockTab(DockTab pDockTab)
        {
            if (OnDockTabLoaded != null)
                OnDockTabLoaded(pDockTab);
        }
        #endregion /* DockTab Management */
    }
}
