using System.Windows.Forms;
using Mirilix.Core.Localization;
using Mirilix.Framework.Dock;
using Mirilix.Windows.Bookmarks;
using Mirilix.Windows.Properties;
using Mirilix.Windows.Tabs;
using DockTabProperties = Mirilix.Redline.DockTabs.DockTabProperties;

namespace Mirilix.Windows
{
    /// <summary>
    /// The program's dock tabs: the framework's tabs, and the properties tab, which shows the
    /// selected markups or the document and reports through the program's message manager.
    /// </summary>
    public class DockTabs : ADockTabs
    {
        public const string PropertiesTab = "Properties";
        public const string FileManagerTab = "File Manager";
        public const string HyperlinksTab = "Hyperlinks";
        public const string StitchingTab = "Stitching";

        private IShowMessage m_oMessageManager = null;

        public DockTabs(IShowMessage pMessageManager) : base()
        {
            m_oMessageManager = pMessageManager;

            DockTabItem oTab = new DockTabItem(PropertiesTab, Resources.StrTabProperties, Resources.properties, Keys.Alt | Keys.P, "FileProperties", false, LoadProperties);
            Initialize(PropertiesTab, oTab);

            oTab = new DockTabItem(FileManagerTab, Resources.StrPreferencePanelFileManager, null, Keys.None, "FileManager", false, LoadFileManager);
            Initialize(FileManagerTab, oTab);

            oTab = new DockTabItem(Flags, Resources.StrFlags, Resources.flag_16x16, Keys.None, null, false, LoadFlags);
            Initialize(Flags, oTab);

            oTab = new DockTabItem(HyperlinksTab, CoreLoc.Translated.StrHyperlinks, null, Keys.None, null, false, LoadHyperlinks);
            Initialize(HyperlinksTab, oTab);

            oTab = new DockTabItem(StitchingTab, CoreLoc.Translated.StrStitching, null, Keys.None, null, false, LoadStitching);
            Initialize(StitchingTab, oTab);
        }//end ctor

        protected virtual DockTab LoadProperties(string pKey, string pText)
        {
            DockTab tab = new DockTabProperties(m_oMessageManager);
            tab.Initialize(pKey, pText, null);
            return tab;
        }

        protected override DockTab LoadPageSet(string pKey, string pText)
        {
            // The sets tab takes the program's extender: its search and publish commands.
            DockTabPageSetEx extender = new DockTabPageSetEx();
            DockTab tab = extender.Create();
            tab.Initialize(pKey, pText, extender);
            return tab;
        }

        protected override DockTab LoadBookmarks(string pKey, string pText)
        {
            // The bookmarks tab takes the program's extender: adding, deleting, renaming, dragging
            // and the actions and properties of bookmarks, with the structure templates' panel above
            // the tree.
            DockTabBookmarksEx extender = new DockTabBookmarksEx2();
            DockTab tab = extender.Create();
            tab.Initialize(pKey, pText, extender);
            return tab;
        }

        protected override DockTab LoadThumbnails(string pKey, string pText)
        {
            // The thumbnails tab takes the program's extender: its page drag and drop, paste and
            // page moves between running programs.
            DockTabThumbnailsEx extender = new DockTabThumbnailsEx();
            DockTab tab = extender.Create();
            tab.Initialize(pKey, pText, extender);
            return tab;
        }

        protected override DockTab LoadMarkup(string pKey, string pText)
        {
            // The markups tab takes the program's extender: editing cells in place, status,
            // checkmarks, export and summary, columns and the markups' colours.
            DockTabMarkupEx extender = new DockTabMarkupEx();
            DockTab tab = extender.Create();
            tab.Initialize(pKey, pText, extender);
            return tab;
        }

        protected override DockTab LoadLayers(string pKey, string pText)
        {
            // The layers tab takes the program's extender: adding, deleting, exporting and
            // importing layers, the active markup layer and reordering layers by dragging.
            DockTabLayersEx extender = new DockTabLayersEx();
            DockTab tab = extender.Create();
            tab.Initialize(pKey, pText, extender);
            return tab;
        }

        protected override DockTab LoadSignatures(string pKey, string pText)
        {
            // The signatures tab takes the program's extender: the signing commands in its tool
            // strip and the certificate panel's menu.
            DockTabSignaturesEx extender = new DockTabSignaturesEx();
            DockTab tab = extender.Create();
            tab.Initialize(pKey, pText, extender);
            return tab;
        }

        protected override DockTab Load3DModelTree(string pKey, string pText)
        {
            // The 3D model tree tab takes the program's extender: its view edit buttons unlocked
            // and the views reordered by dragging in the manage-views list.
            DockTabModel3DTreeEx extender = new DockTabModel3DTreeEx();
            DockTab tab = extender.Create();
            tab.Initialize(pKey, pText, extender);
            return tab;
        }

        protected virtual DockTab LoadFileManager(string pKey, string pText)
        {
            DockTab tab = new DockTabFileManager();
            tab.Initialize(pKey, pText, null);
            return tab;
        }

        protected virtual DockTab LoadFlags(string pKey, string pText)
        {
            DockTab tab = new DockTabFlags();
            tab.Initialize(pKey, pText, null);
            return tab;
        }

        protected virtual DockTab LoadHyperlinks(string pKey, string pText)
        {
            DockTab tab = new DockTabHyperlinks();
            tab.Initialize(pKey, pText, null);
            return tab;
        }

        protected virtual DockTab LoadStitching(string pKey, string pText)
        {
            DockTab tab = new DockTabStitching();
            tab.Initialize(pKey, pText, null);
            return tab;
        }
    }//end class
}//end namespace
