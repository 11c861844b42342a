/*
 * Hosts the Studio panel inside this WPF view and keeps the Studio view model's project and
 * session selection in step with the list and tree context menus. The panel is built when the
 * WinForms host initializes and is given the shared Studio view model and the DMS manager. Each
 * menu's Opened handler records which item the menu was opened for. The Closed handlers then clear
 * or deselect that item, so they depend on the Opened handler having run first for the same menu.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using Mirilix.Windows.DMS;
using Mirilix.Revu.ViewModel.Core.Studio;
using Mirilix.Windows.Tabs.Studio;
using Mirilix.Windows.Tabs.Studio.Views;
using Mirilix.Windows.View.Studio;

namespace Mirilix.Windows.Tabs
{
    using Redline = Mirilix.Framework.Redline;

    /// <summary>
    /// Interaction logic for DockTabStudioView.xaml
    /// </summary>
    public partial class DockTabStudioView: UserControl
    {
        public StudioPanel StudioPanel { get; private set; }
        private readonly IWinDMSManager _dmsManager;
        /// <summary>
        /// The item that the most recent context menu was opened for. The Opened handlers write it
        /// and the tree-view Closed handlers read it.
        /// </summary>
        private DockTabStudioItemBaseViewModel _contextMenuSelectedItem;

        public DockTabStudioView()
        {
            // The manager is assigned before InitializeComponent so that it is already set if the
            // host's Initialized handler runs while the XAML loads.
            _dmsManager = Redline.Core.DMSManager;
            InitializeComponent();
        }

        private void SessionViewPanelHost_Initialized(object sender, EventArgs e)
        {
            // The nested initializer sets Visible on the panel's existing SessionView, so the
            // session view starts hidden.
            StudioPanel = new StudioPanel(StudioManager.Instance.StudioViewModel, _dmsManager) { SessionView = { Visible = false } };
            
            SessionViewPanelHost.Child = StudioPanel;
        }

        /// <summary>
        /// A session contextmenu was openened, enable/disable options based on selected object
        /// </summary>
        /// <param name="sender">Context menu</param>
        /// <param name="e">Event</param>
        private void SessionContextMenu_OnOpened(object sender, RoutedEventArgs e)
        {             
            if (this.DataContext is DockTabStudioViewModel castedContext)
            {
                // Raising CanExecuteChanged makes the menu items ask again whether they apply to
                // the session that is now selected.
                castedContext.FinishSessionCommand.RaiseCanExecuteChanged();
                castedContext.CopySessionInviteCommand.RaiseCanExecuteChanged();
                
                _contextMenuSelectedItem = castedContext.SelectedSession;
            }
        }       
        
        private void ProjectContextMenu_OnOpened(object sender, RoutedEventArgs e)
        {             
            if (this.DataContext is DockTabStudioViewModel castedContext)
            {
                _contextMenuSelectedItem = castedContext.SelectedProject;
            }
        }

        /// <summary>
        /// Both selections are cleared no matter which list's menu closed.
        /// </summary>
        private void ListBoxContextMenu_OnClosed(object sender, RoutedEventArgs e)
        {             
            if (this.DataContext is DockTabStudioViewModel castedContext)
            {
                castedContext.SelectedProject = null;
                castedContext.SelectedSession = null;             
            }
        }       
        
        private void TreeViewProjectContextMenu_OnClosed(object sender, RoutedEventArgs e)
        {      
            var selectedItem = _contextMenuSelectedItem;            
            
            // The item is deselected only if it is still the current selection. If the selection
            // has moved to another item, or no menu recorded an item, nothing changes.
            if (this.DataContext is DockTabStudioViewModel castedContext && selectedItem != null && selectedItem == castedContext.SelectedProject)
            {
                selectedItem.IsSelected = false;
            }
        }   
                
        private void TreeViewSessionContextMenu_OnClosed(object sender, RoutedEventArgs e)
        {
            var selectedItem = _contextMenuSelectedItem;            
            
            if (this.DataContext is DockTabStudioViewModel castedContext && selectedItem != null && selectedItem == castedContext.SelectedSession)
            {
                selectedItem.IsSelected = false;
            }
        }
    }
}
