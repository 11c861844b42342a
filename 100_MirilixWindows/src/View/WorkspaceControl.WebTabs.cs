using System.Linq;
using System.Windows.Forms;
using Mirilix.Revu.Model.Core.Enums;
using Mirilix.Windows.View.DocumentTab.WebTab;

namespace Mirilix.Windows.View
{
    public partial class WorkspaceControl
    {
        private Control _shownWebContent;

        /// <summary>
        /// Opens a web page in a new tab with its navigation bar; with open the tab becomes active, else it
        /// opens behind the active one. pEnableRevuEvents lets the page call the program's events.
        /// </summary>
        public ChromiumWebTabHeaderControl AddWebTab(string pUrl, bool open = true, WebTabControlFlagsEnum pFlags = WebTabControlFlagsEnum.Default, bool pEnableRevuEvents = false)
        {
            var tab = new ChromiumWebTabHeaderControl(pUrl, pFlags, pEnableRevuEvents);
            AddWebTabHeader(tab, open);
            return tab;
        }

        /// <summary>
        /// Opens a web page as AddWebTab does, unless a tab of this workspace already shows it: that tab is
        /// activated (with open) instead.
        /// </summary>
        public ChromiumWebTabHeaderControl OpenWebTab(string pUrl, bool open = true, WebTabControlFlagsEnum pFlags = WebTabControlFlagsEnum.Default, bool pEnableRevuEvents = false)
        {
            var tab = _tabHeaders.OfType<ChromiumWebTabHeaderControl>().FirstOrDefault(webTab => IsShowing(webTab, pUrl));
            if (tab == null)
                return AddWebTab(pUrl, open, pFlags, pEnableRevuEvents);

            if (open)
                ActiveTabHeader = tab;

            return tab;
        }

        /// <summary>
        /// Opens a web page in a new tab with the browser alone (no navigation bar).
        /// </summary>
        public WebTabHeaderControl AddWebViewTab(string pUrl, bool open = true)
        {
            var tab = new WebTabHeaderControl(pUrl);
            AddWebTabHeader(tab, open);
            return tab;
        }

        /// <summary>
        /// Opens a new active web tab that posts the data to the address.
        /// </summary>
        public ChromiumWebTabHeaderControl AddWebTabWithPost(string pUrl, byte[] pPostData, string pContentType)
        {
            var tab = new ChromiumWebTabHeaderControl(pUrl, WebTabControlFlagsEnum.Default, false);
            tab.GoTo(pUrl, pPostData, pContentType);
            AddWebTabHeader(tab, true);
            return tab;
        }

        /// <summary>
        /// Closes every web tab of this workspace and releases its browser. Returns true when no web tab is
        /// left open.
        /// </summary>
        public bool CloseWebTabs()
        {
            foreach (var tab in _tabHeaders.OfType<WebTabHeaderControl>().ToList())
            {
                RemoveTab(tab, true, true, false, false);
            }

            return !_tabHeaders.OfType<WebTabHeaderControl>().Any();
        }

        private void AddWebTabHeader(WebTabHeaderControl pTab, bool pActivate)
        {
            InsertTabHeader(pTab, _tabHeaders.Count);
            if (pActivate || _activeTabHeader == null)
                ActiveTabHeader = pTab;
        }

        private static bool IsShowing(WebTabHeaderControl pTab, string pUrl)
        {
            return string.Equals(pTab.Browser.Address, pUrl, System.StringComparison.OrdinalIgnoreCase)
                || (string.IsNullOrEmpty(pTab.Browser.Address) && string.Equals(pTab.StartUrl, pUrl, System.StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Shows the active web tab's page over the document view, or the document view when the active tab
        /// shows no web page.
        /// </summary>
        private void ShowActiveWebContent()
        {
            var content = (_activeTabHeader as WebTabHeaderControl)?.ContentControl;
            if (content == _shownWebContent)
                return;

            if (_shownWebContent != null)
                Controls.Remove(_shownWebContent);

            _shownWebContent = content;
            if (content != null)
            {
                Controls.Add(content);
                content.BringToFront();
            }

            _documentView.Visible = content == null;
        }
    }
}
