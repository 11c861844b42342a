using System.Xml;
using System.Xml.Linq;
using Mirilix.Windows.Tabs.Studio.Views;
using Mirilix.Revu.ViewModel.Core.Studio;
using Mirilix.Windows.Tabs.Studio;
using Mirilix.Windows.Dock;

namespace Mirilix.Windows.Tabs
{
    using DockSideEnu = Mirilix.Framework.Dock.DockSideEnu;

    /// <summary>
    /// Hosts the WPF DockTabStudioView; exposes its StudioPanel and view model so the dock can
    /// forward open events and user settings.
    /// </summary>
    public class DockTabStudio : DockTabHostWPF
    {
        public StudioPanel StudioPanel { get; }
        public DockTabStudioViewModel DockStudioViewModel { get; }

        /// <summary>
        /// The client of 223's session layer that the program's container links with this tab when
        /// the Studio manager starts.
        /// </summary>
        public Mirilix.Studio.Client.IStudioClient StudioClient { get; set; }

        public DockTabStudio(System.Windows.UIElement wpfElement) : base(wpfElement)
        {
            // Both properties stay null when the element is not a DockTabStudioView; OnOpen
            // tolerates that, but the settings overrides do not.
            var dockTabStudioView = wpfElement as DockTabStudioView;

            OnOpen += DockTabStudio_OnOpen;

            StudioPanel = dockTabStudioView?.StudioPanel;

            DockStudioViewModel = dockTabStudioView?.DataContext as DockTabStudioViewModel;
        }

        private void DockTabStudio_OnOpen(Mirilix.Framework.Dock.DockTab pDockTab)
        {
            if (DockStudioViewModel != null)
            {
                // The margin converter reads this flag, so it is refreshed each time the tab opens
                // in case the dock side changed.
                DockStudioViewModel.IsDockedOnBottom = DockSide == DockSideEnu.Bottom;
            }

            StudioManager.Client?.ActiveSession?.SessionDocuments?.BuildSortButton();
        }

        /// <summary>
        /// The panel the Studio panel shows last (recents, session, project or signed out).
        /// </summary>
        public SessionDisplayEnum DisplayMode { get; private set; }

        /// <summary>
        /// Enables or disables the tab's tool strip buttons; the Studio panel turns them off while it
        /// signs in, joins, creates a session or swaps its client.
        /// </summary>
        public void ToggleButtons(bool pEnabled)
        {
            if (ToolStrip == null)
                return;

            foreach (System.Windows.Forms.ToolStripItem item in ToolStrip.Items)
                item.Enabled = pEnabled;
        }

        /// <summary>
        /// Takes the panel the Studio panel now shows and repaints the tab.
        /// </summary>
        public void LastMode(SessionDisplayEnum pMode)
        {
            DisplayMode = pMode;
            Invalidate();
        }


        public override void LoadUserSettings(XElement pXel)
        {
            // The panel's settings are handled before the base tab's, and saving keeps the same
            // order.
            StudioPanel.LoadUserSettings(pXel);
            base.LoadUserSettings(pXel);
        }

        public override void SaveUserSettings(XmlWriter pXmlTextWriter)
        {
            StudioPanel.SaveUserSettings(pXmlTextWriter);
            base.SaveUserSettings(pXmlTextWriter);
        }
    }
}
