/*
 * Keeps a keyed registry of dockable tabs whose content is built only on demand. The constructor
 * creates one DockTabItem per built-in tab and passes each to Initialize. Initialize stores the
 * item under its key and registers a feature that calls the item's ShowHandler from a menu entry
 * or shortcut. Each item holds a loader delegate that GetDockTab runs once through the framework
 * invoker. Settings that arrive before that are cached as XML, then replayed at creation or
 * written back unchanged, and subclasses can override the Load methods to supply other tab types.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using Mirilix.Windows.Tabs;
using System.Windows.Forms;
using System.Collections;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Interfaces;
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.UI.Themes.Interfaces;
using Mirilix.Windows.User;
using Mirilix.Windows.View.Input;

namespace Mirilix.Windows.Dock
{
    using Redline = Mirilix.Framework.Redline;

    public abstract class ADockTabs : IEnumerable<ADockTabs.DockTabItem>
    {
        /// <summary>
        /// A loader receives the item's key and text; returning null leaves the item unloaded, so
        /// the next GetDockTab calls the loader again.
        /// </summary>
        public delegate DockTab DockTabLoader(string pKey, string pText);
        public delegate void DockTabItemHandler(DockTabItem pDockTabItem);

        /// <summary>
        /// Feature keys are this prefix plus the item key, e.g. "Bookmarks" becomes
        /// "Tab.Bookmarks"; Initialize registers under that string and the item's open and close
        /// handlers look it up the same way.
        /// </summary>
        private const string KEY_FEATURE_PREFIX = "Tab.";
        #region Tab Keys
        /// <summary>
        /// These strings are the dictionary keys used by the indexer, IsLoaded and
        /// WillHideOtherTab; renaming one also renames its feature key, and several double as image
        /// names or preference keys in the constructor.
        /// </summary>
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
        #endregion

        #region Fields
        protected readonly IAnalytics _analytics;
        protected Dictionary<string, DockTabItem> m_oDockTabs;

        /// <summary>
        /// Each Initialize call overwrites this with the feature manager's InputManager, so it ends
        /// up holding the value read at the last registration.
        /// </summary>
        protected InputManager _inputManager;
        #endregion

        #region Constructors
        /// <summary>
        /// Only lightweight items are built here and no tab content exists yet; the loaders are
        /// method groups of virtual methods, so a subclass override is what GetDockTab eventually
        /// calls.
        /// </summary>
        protected ADockTabs()
        {
            m_oDockTabs = new Dictionary<string, DockTabItem>();

            DockTabItem oDockTab;

            oDockTab = new DockTabItem(Bookmarks, CoreLoc.Translated.StrBookmarks, Bookmarks, Keys.B | Keys.Alt, Bookmarks, false,
                                       LoadBookmarks);
            Initialize(Bookmarks, oDockTab);

            oDockTab = new DockTabItem(JavaScriptConsole, CoreLoc.Translated.StrJavaScriptConsole, "Javascript",
                                       Keys.J | Keys.Alt, null, false, LoadJavaScriptConsole);
            Initialize(JavaScriptConsole, oDockTab);

            oDockTab = new DockTabItem(Layers, CoreLoc.Translated.StrLayers, Layers, Keys.Y | Keys.Alt, Layers, false,
                                       LoadLayers);
            Initialize(Layers, oDockTab);

            oDockTab = new DockTabItem(Markup, CoreLoc.Translated.StrMarkups, "MarkupsList", Keys.L | Keys.Alt, "MarkupList",
                                       false, LoadMarkup);
            Initialize(Markup, oDockTab);

            oDockTab = new DockTabItem(Thumbnails, CoreLoc.Translated.StrTabThumbnails, Thumbnails, Keys.T | Keys.Alt,
                                       Thumbnails, false, LoadThumbnails);
            Initialize(Thumbnails, oDockTab);

            oDockTab = new DockTabItem(ModelTree, CoreLoc.Translated.Str3DModelTree, "_3DModelTree",
                                       Keys.LButton | Keys.RButton | Keys.ShiftKey | Keys.Space | Keys.Alt, "3D Model Tree", false, Load3DModelTable);
            Initialize(ModelTree, oDockTab);

            oDockTab = new DockTabItem(Spaces, CoreLoc.Translated.StrSpaces, Spaces, Keys.S | Keys.Alt, null, false, LoadSpaces);
            Initialize(Spaces, oDockTab);

            oDockTab = new DockTabItem(Signatures, CoreLoc.Translated.StrFeatureSignatures, Signatures, Keys.MButton | Keys.ShiftKey | Keys.Space | Keys.Alt, Signatures, false, LoadSignatures);
            Initialize(Signatures, oDockTab);

            oDockTab = new DockTabItem(PageSets, CoreLoc.Regional.StrPageSets, PageSets, Keys.RButton | Keys.ShiftKey | Keys.Space | Keys.Alt, "PageSets", false, LoadPageSet);

            Initialize(PageSets, oDockTab);

            // Assigned after registration, yet LoadLayers still sees it because Initialize does
            // not run loaders; they run only on a later GetDockTab.
            _analytics = UtilitiesFactory.Worker.GetAnalytics();

            // On a theme change only loaded tabs with a header are refreshed; items created later
            // pick up the current theme image in CreateDockTab.
            BBTheme.ThemeChanged += OnThemeChanged;
        }

        private void OnThemeChanged(object sender, EventArgs eventArgs)
        {
            foreach (var item in m_oDockTabs)
            {
                item.Value.UpdateHeaderImage();
            }
        }

        public virtual void ProcessPostContainerLoaded()
        {
        }
        #endregion

        #region Properties
        public int Count => m_oDockTabs.Count;

        /// <summary>
        /// Unlike IsLoaded, indexing a registered key creates the tab on first access; an unknown
        /// key gives null, as does a loader that returns null.
        /// </summary>
        public DockTab this[string pKey]
        {
            get
            {
                DockTabItem item;
                if (m_oDockTabs.TryGetValue(pKey, out item))
                {
                    return item.GetDockTab();
                }
                return null;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Never creates the tab; false for unknown keys and for items whose tab has not been
        /// built.
        /// </summary>
        public bool IsLoaded(string pKey)
        {
            DockTabItem item;
            return m_oDockTabs.TryGetValue(pKey, out item) && item.IsLoaded;
        }

        /// <summary>
        /// Null for an unknown key, for an item that has received no settings, and once the tab
        /// exists, because CreateDockTab applies and then clears the cache.
        /// </summary>
        public XElement PeekAtCachedSettings(string pKey)
        {
            DockTabItem item;
            if (m_oDockTabs.TryGetValue(pKey, out item))
            {
                return item.CachedXElement;
            }
            return null;
        }

        #region Events
        /// <summary>
        /// CreateDockTab raises this through the instance in Redline.Core.DockTabs, after the
        /// header is attached but before cached settings are loaded into the tab.
        /// </summary>
        public event DockTab.DockTabEventHandler OnDockTabLoaded;
        #endregion

        #region Loading
        /// <summary>
        /// Each loader builds one concrete tab type and initializes it with the item's key and
        /// text; only LoadLayers passes along _analytics.
        /// </summary>
        protected virtual DockTab LoadBookmarks(string pKey, string pText)
        {
            var bookmarks = new DockTabBookmarks();
            bookmarks.Initialize(pKey, pText);

            return bookmarks;
        }

        protected virtual DockTab LoadJavaScriptConsole(string pKey, string pText)
        {
            var javaScriptConsole = new DockTabJavaScriptConsole();
            javaScriptConsole.Initialize(pKey, pText);

            return javaScriptConsole;
        }

        protected virtual DockTab LoadLayers(string pKey, string pText)
        {
            var layers = new DockTabLayers(_analytics);
            layers.Initialize(pKey, pText);

            return layers;
        }

        protected virtual DockTab LoadMarkup(string pKey, string pText)
        {
            var markup = new DockTabMarkup();
            markup.Initialize(pKey, pText);

            return markup;
        }

        protected virtual DockTab Load3DModelTable(string pKey, string pText)
        {
            var modelTable = new DockTabModelTable();
            modelTable.Initialize(pKey, pText);

            return modelTable;
        }

        protected virtual DockTab LoadThumbnails(string pKey, string pText)
        {
            var thumbnails = new DockTabThumbnails();
            thumbnails.Initialize(pKey, pText);

            return thumbnails;
        }

        protected virtual DockTab LoadPageSet(string pKey, string pText)
        {
            var pageSet = new DockTabPageSet();
            pageSet.Initialize(pKey, pText);

            return pageSet;
        }

        protected virtual DockTab LoadSpaces(string pKey, string pText)
        {
            var spaces = new DockTabSpacesOld();
            spaces.Initialize(pKey, pText);

            return spaces;
        }

        protected virtual DockTab LoadSignatures(string pKey, string pText)
        {
            var signatures = new DockTabSignatures();
            signatures.Initialize(pKey, pText);

            return signatures;
        }

        /// <summary>
        /// Add runs before registration, so a duplicate key throws and no second feature is
        /// registered; the feature is wired to ShowHandler and the item's shortcut.
        /// </summary>
        protected void Initialize(string pKey, DockTabItem pDockTab)
        {
            m_oDockTabs.Add(pKey, pDockTab);
            var featureManager = Redline.Core.FeatureManager;
            featureManager.Register(pDockTab.FeatureKey, pDockTab.Text, pDockTab.ImageName, false,
                                    pDockTab.ShowHandler, pDockTab.KeyboardShortcut);

            _inputManager = featureManager.InputManager;
        }
        #endregion

        #region Event Handlers
        internal void DoDockTabLoaded(DockTab pDockTab)
        {
            if (OnDockTabLoaded != null)
            {
                OnDockTabLoaded(pDockTab);
            }
        }
        #endregion

        /// <summary>
        /// Reports whether showing one tab would put it on the side of another tab already shown,
        /// without loading either, since IsLoaded is checked before indexing. The result is false
        /// when either tab is unloaded, the tab to show is already shown or the other is hidden. A
        /// tab with DockSide None is judged by its DefaultDockSide, so a default equal to the other
        /// tab's DockSide gives true. pOtherTab is set whenever the other tab is loaded, even if
        /// the result is false.
        /// </summary>
        public bool WillHideOtherTab(string pKeyTabToShow, string pKeyOtherTab, out DockTab pOtherTab)
        {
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
        #endregion

        #region IEnumerable Members

        /// <summary>
        /// Yields the wrappers rather than the tabs, so enumerating never runs a loader; changing
        /// the dictionary during enumeration throws InvalidOperationException.
        /// </summary>
        public IEnumerator<DockTabItem> GetEnumerator()
        {
            foreach (var dockTabItem in m_oDockTabs.Values)
            {
                yield return dockTabItem;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            foreach (var dockTabItem in m_oDockTabs.Values)
            {
                yield return dockTabItem;
            }
        }

        #endregion

        #region Sub-classes
        /// <summary>
        /// Identity, text, image and shortcut are fixed at construction, while the loader and the
        /// settings cache can change until the tab is created; as IUserSettings the item accepts
        /// settings before its tab exists.
        /// </summary>
        public class DockTabItem : Mirilix.Types.Core.Interfaces.IUserSettings
        {
            #region Fields

            /// <summary>
            /// Only consulted while _dockTab is null, so SwitchLoader after creation does not
            /// affect the existing tab.
            /// </summary>
            private DockTabLoader _loader;
            private DockTab _dockTab;
            #endregion

            #region Constructors
            /// <summary>
            /// Preference registration comes last, after every field is set, because it hands this
            /// object to the preference manager; a null or empty key skips it, as for the
            /// JavaScript console and spaces tabs.
            /// </summary>
            public DockTabItem(string pKey, string pText, string pImageName, Keys pKeyboardShortcut, string pPreferencesKey, bool pPreferencesLocal, DockTabLoader pLoader)
            {
                Key = pKey;
                Text = pText;
                ImageName = pImageName;
                KeyboardShortcut = pKeyboardShortcut;
                _loader = pLoader;
                CachedXElement = null;
                _dockTab = null;
                if (!string.IsNullOrEmpty(pPreferencesKey))
                {
                    Redline.Core.PreferenceManager.Register(pPreferencesKey, this, pPreferencesLocal);
                }
            }
            #endregion

            #region Properties
            public string FeatureKey => KEY_FEATURE_PREFIX + Key;

            public string Key { get; }
            public string Text { get; }
            public string ImageName { get; }
            public Keys KeyboardShortcut { get; }
            #endregion

            #region Events
            public event DockTabItemHandler OnOpen;
            public event DockTabItemHandler OnClose;
            #endregion

            /// <summary>
            /// Guards _dockTab and CachedXElement. CreateDockTab, including the loader and the
            /// OnDockTabLoaded handlers, runs while it is held, and _dockTab is assigned only after
            /// CreateDockTab returns, so IsLoaded reads false during that time.
            /// </summary>
            private readonly object _dockTabSyncRoot = new object();
            #region Methods
            /// <summary>
            /// Click target for the registered feature. A ToolStripItem sender whose Tag holds a
            /// DockTabItemHandler gets that handler instead of the default. Otherwise the tab is
            /// loaded if needed. A call with both arguments null on a docked, shown tab collapses
            /// its dock parent, while any other call shows a hidden tab and makes it the parent's
            /// active tab.
            /// </summary>
            public void ShowHandler(object sender, EventArgs e)
            {
                var oOption = sender as ToolStripItem;
                DockTabItemHandler oHandler = null;

                if (oOption != null)
                {
                    oHandler = oOption.Tag as DockTabItemHandler;
                }

                if (oHandler != null)
                {
                    oHandler(this);
                }
                else
                {
                    var dockTab = GetDockTab();
                    if (dockTab != null)
                    {
                        if (sender == null && e == null && dockTab.IsDocked && dockTab.IsShown)
                        {
                            dockTab.DockParent.Collapse();
                        }
                        else
                        {
                            if (!dockTab.IsShown)
                            {
                                dockTab.ShowTab();
                            }

                            if (!dockTab.IsActive())
                            {
                                dockTab.DockParent.ActiveTab = dockTab;
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Order matters: load, attach the themed header, announce the tab, hook open and
            /// close, then replay cached settings. A null loader result returns before all of these
            /// and leaves the cache in place for a later attempt.
            /// </summary>
            private DockTab CreateDockTab()
            {
                var dockTab = _loader(Key, Text);

                if (dockTab == null)
                {
                    return null;
                }

                IDockTabHeader tabHeader = new DockTabHeader(this);

                if (tabHeader != null)
                {
                    tabHeader.Image = BBTheme.Theme.Images.GetImageFromName(ImageName);

                    dockTab.AttachHeader(tabHeader);
                }

                // If the global DockTabs is not set, no loaded event is raised for this tab.
                if (Redline.Core.DockTabs != null)
                {
                    Redline.Core.DockTabs.DoDockTabLoaded(dockTab);
                }

                dockTab.OnOpen += m_oDockTab_OnOpen;
                dockTab.OnClose += m_oDockTab_OnClose;

                // Cleared once applied so SaveUserSettings and PeekAtCachedSettings stop using the
                // old copy; later settings go to the tab directly.
                if (CachedXElement != null)
                {
                    dockTab.LoadUserSettings(CachedXElement);
                    CachedXElement = null;
                }

                return dockTab;
            }

            /// <summary>
            /// The first lock gives a fast path for an existing tab and is released before Invoke,
            /// so it is not held while waiting on the invoker. Inside, the null check is repeated
            /// under the lock, so two callers that both passed the first check still create only
            /// one tab.
            /// </summary>
            public DockTab GetDockTab()
            {
                lock (_dockTabSyncRoot)
                {
                    if (_dockTab != null)
                        return _dockTab;
                }
                
                return Redline.Core.GetInvoker().Invoke(() =>
                {
                    lock (_dockTabSyncRoot)
                    {
                        if (_dockTab == null)
                            _dockTab = CreateDockTab();

                        return _dockTab;
                    }
                });
            }

            /// <summary>
            /// Notifies item subscribers, then checks the feature registered under FeatureKey so
            /// its menu entry matches the open state; the close handler below unchecks it the same
            /// way.
            /// </summary>
            private void m_oDockTab_OnOpen(DockTab pDockTab)
            {
                if (OnOpen != null)
                {
                    OnOpen(this);
                }

                Redline.Core.FeatureManager[FeatureKey].Checked = true;
            }

            private void m_oDockTab_OnClose(DockTab pDockTab)
            {
                if (OnClose != null)
                {
                    OnClose(this);
                }

                Redline.Core.FeatureManager[FeatureKey].Checked = false;
            }
            #endregion

            public Action<ToolStripMenuItem> MenuItemInitializer { get; set; }

            public bool IsLoaded
            {
                get
                {
                    lock (_dockTabSyncRoot)
                    {
                        return _dockTab != null;
                    }
                }
            }

            public bool Shown
            {
                get
                {
                    lock (_dockTabSyncRoot)
                    {
                        if (_dockTab != null)
                            return _dockTab.DockParent != null;
                    }

                    return false;
                }
            }

            public void SwitchLoader(DockTabLoader pNewLoader)
            {
                _loader = pNewLoader;
            }

            #region Settings
            /// <summary>
            /// Each LoadUserSettings call made before creation replaces any earlier cached element.
            /// </summary>
            internal XElement CachedXElement { get; private set; }

            public void LoadUserSettings(XElement pXel)
            {
                lock (_dockTabSyncRoot)
                {
                    if (_dockTab != null)
                        _dockTab.LoadUserSettings(pXel);
                    else
                        CachedXElement = pXel;
                }
            }

            /// <summary>
            /// A live tab writes its own settings. Otherwise the cached element is written back:
            /// every attribute except Key, then each child element, so a cache of &lt;Tab
            /// Key="Layers" Size="2"&gt;&lt;Item/&gt;&lt;/Tab&gt; writes Size="2" and
            /// &lt;Item/&gt;. With neither tab nor cache nothing is written, and the writer must be
            /// inside an open start element for the attribute writes to succeed.
            /// </summary>
            public void SaveUserSettings(XmlWriter pXmlTextWriter)
            {
                lock (_dockTabSyncRoot)
                {
                    if (_dockTab != null)
                        _dockTab.SaveUserSettings(pXmlTextWriter);

                    else if (CachedXElement != null)
                    {
                        foreach (var oAttribute in CachedXElement.Attributes())
                        {
                            if (oAttribute.Name != "Key")
                            {
                                pXmlTextWriter.WriteAttributeString(oAttribute.Name.ToString(), oAttribute.Value);
                            }
                        }

                        foreach (var oElement in CachedXElement.Elements())
                        {
                            oElement.WriteTo(pXmlTextWriter);
                        }
                    }
                }
            }
            #endregion

            /// <summary>
            /// Re-reads the image by name from the current theme; unloaded tabs and tabs without a
            /// header are left alone.
            /// </summary>
            public void UpdateHeaderImage()
            {
                lock (_dockTabSyncRoot)
                {
                    if (_dockTab?.Header != null)
                    {
                        _dockTab.Header.Image = BBTheme.Theme.Images.GetImageFromName(ImageName);
                    }
                }
            }
        }
        #endregion
    }
}
