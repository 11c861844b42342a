/*
 * Registers the viewer's two dock tabs, search and properties, with the ADockTabs base. Each tab
 * is described by a DockTabItem holding its key, localized text, a theme image, a key combination,
 * two further settings and a factory delegate. The delegate builds a new tab control and calls
 * Initialize with the key and text it receives before returning it.
 */
using System.Windows.Forms;

using Mirilix.Framework.Dock;
using Mirilix.Windows.UI.Themes;

namespace Mirilix.Viewer
{
    public class DockTabs : Mirilix.Framework.Dock.ADockTabs
    {
        /// <summary>
        /// These strings are the keys under which the tabs are registered; the search key is also
        /// reused as its image name and as an item argument.
        /// </summary>
        public const string Search = "Search";
        public const string PropertiesTab = "Properties";


        /// <summary>
        /// Constructor.
        /// </summary>
        public DockTabs()
        {
            DockTabItem oDockTabSearch = new DockTabItem(Search, Properties.Resources.StrTabSearch, BBTheme.Theme.Images.GetImageFromName(Search),
                                                            Keys.LButton | Keys.ShiftKey | Keys.Space | Keys.Alt,
                                                            Search, true,
                                                            delegate(string pKey, string pText)
                                                            {
                                                                // Each delegate call creates a new control;
                                                                // Initialize must run before the tab is returned so
                                                                // it carries the given key and text.
                                                                DockTab oDockTab = new DockTabSearchLt();
                                                                oDockTab.Initialize(pKey, pText);
                                                                return oDockTab;
                                                            });

            base.Initialize(Search, oDockTabSearch);


            // The properties tab uses the "Settings" theme image rather than one named after its
            // key, and passes "FileProperties" and false where the search tab passes its key and
            // true.
            DockTabItem oPropertiesTab = new DockTabItem(PropertiesTab, Properties.Resources.StrTabProperties, BBTheme.Theme.Images.GetImageFromName("Settings"),
                                                            Keys.P | Keys.Alt,
                                                            "FileProperties", false,
                                                            delegate(string pKey, string pText)
                                                            {
                                                                DockTab oDockTab = new DockTabPropertiesLt();
                                                                oDockTab.Initialize(pKey, pText);
                                                                return oDockTab;
                                                            });

            base.Initialize(PropertiesTab, oPropertiesTab);
        }
    }
}
