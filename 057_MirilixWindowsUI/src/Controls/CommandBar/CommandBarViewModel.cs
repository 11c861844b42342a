/*
 * Builds the command bar's tabs and panels from the owning CommandBar's TabDefinitions and
 * MenuPanels lists. Building is lazy: it happens the first time MenuTabs or MenuPanels is read
 * while that collection is empty. Selecting a tab sets SelectedTab to the tab's Tag. Each panel's
 * Visibility is multi-bound to the panel itself and to SelectedTab through
 * CommandBarTabSelectionConverter, so every change to SelectedTab raises PropertyChanged and
 * re-evaluates each panel's visibility. A single context menu is shared by all tabs and lets the
 * user hide or show each tab.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;

namespace Mirilix.Windows.UI.Controls.CommandBar
{
    class CommandBarViewModel : INotifyPropertyChanged
    {
        private CommandBar m_oCommandBar;
        /// <summary>
        /// Filled by BuildTabs. The getter rebuilds only while this collection is empty, so a
        /// CommandBar with no tab definitions is re-scanned on every read.
        /// </summary>
        private ObservableCollection<CommandBarMenuTab> m_oMenuTabs = new ObservableCollection<CommandBarMenuTab>();
        private ObservableCollection<FrameworkElement> m_oMenuPanels = new ObservableCollection<FrameworkElement>();
        /// <summary>
        /// Holds the Tag of the selected tab. It stays empty until BuildTabs selects the first tab.
        /// </summary>
        private string m_sSelectedTabTag = "";

        public CommandBarViewModel(CommandBar pCommandBar)
        {
            m_oCommandBar = pCommandBar;
        }
        
        public string SelectedTab
        {
            get { return m_sSelectedTabTag; }
            // This notification is what makes the panel multi-bindings run the converter again.
            set { m_sSelectedTabTag = value; NotifyPropertyChanged("SelectedTab"); }
        }

        public ObservableCollection<CommandBarMenuTab> MenuTabs
        {
            get
            {
                // A collection assigned through the setter is filled here as well if it is empty
                // when it is read.
                if (m_oMenuTabs.Count == 0)
                {
                    BuildTabs();
                }
                return m_oMenuTabs;
            }
            set { m_oMenuTabs = value; NotifyPropertyChanged("MenuTabs"); }
        }

        public ObservableCollection<FrameworkElement> MenuPanels
        {
            get 
            {
                if (m_oMenuPanels.Count == 0)
                {
                    BuildPanels();
                }
                return m_oMenuPanels;
            }
            set { m_oMenuPanels = value; NotifyPropertyChanged("MenuPanels"); }
        }

        private void BuildTabs()
        {
            m_oMenuTabs.Clear();
            List<Object> oTabDefinitions = m_oCommandBar.TabDefinitions;

            // Every item is checked before any tab or menu item is created, so one wrong item type
            // aborts the build with only the Clear done.
            foreach (Object obj in oTabDefinitions)
            {
                if (!(obj is CommandBarTabDefinition))
                {
                    throw new System.Windows.Markup.XamlParseException("Items assigned to TabDefinition property of CommandBar must be of type CommandBarTabDefinition");
                }
            }

            // Create a shared context menu

            CommandBarMenuTab oMenuTab;
            MenuItem oContextMenuItem;

            // This one ContextMenu instance is assigned to every tab, so right-clicking any tab
            // shows one checkable item per tab.
            ContextMenu oContextMenu = new ContextMenu();
            foreach (CommandBarTabDefinition oTabDef in oTabDefinitions)
            {
                oMenuTab = new CommandBarMenuTab();
                oMenuTab.Header = oTabDef.Header;
                oMenuTab.Tag = oTabDef.Tag;
                oMenuTab.OnTabSelected += MenuTab_OnTabSelected;
                m_oMenuTabs.Add(oMenuTab);

                oContextMenuItem = new MenuItem();
                oContextMenuItem.Header = oMenuTab.Header;
                // The item's Tag carries the tab it controls, and TabContextMenu_Click reads it
                // back from there.
                oContextMenuItem.Tag = oMenuTab;
                // Tabs start visible, so their items start checked.
                oContextMenuItem.IsChecked = true;
                oContextMenuItem.Click += TabContextMenu_Click;
                oContextMenu.Items.Add(oContextMenuItem);

                oMenuTab.ContextMenu = oContextMenu;
            }

            // Note - Select first tab as default
            if (m_oMenuTabs.Count > 0)
            {
                // The Tag comes from the definition, so a definition without a Tag leaves
                // SelectedTab null.
                SelectedTab = m_oMenuTabs[0].Tag as string;
            }
        }

        private void MenuTab_OnTabSelected(CommandBarMenuTab pSelectedTab)
        {
            SelectedTab = pSelectedTab.Tag as string;
        }

        private void TabContextMenu_Click(object sender, RoutedEventArgs e)
        {
            MenuItem oMenuItem = sender as MenuItem;
            if (oMenuItem != null)
            {
                CommandBarMenuTab oMenuTab = oMenuItem.Tag as CommandBarMenuTab;
                if (oMenuTab != null)
                {
                    // Visible switches to Collapsed and unchecks the item. Any other state, Hidden
                    // included, switches to Visible and checks it.
                    if (oMenuTab.Visibility == Visibility.Visible)
                    {
                        oMenuTab.Visibility = Visibility.Collapsed;
                        oMenuItem.IsChecked = false;
                    }
                    else
                    {
                        oMenuTab.Visibility = Visibility.Visible;
                        oMenuItem.IsChecked = true;
                    }
                }
            }
        }

        private void BuildPanels()
        {
            m_oMenuPanels.Clear();
            List<Object> oTabPanels = m_oCommandBar.MenuPanels;
            
            // Setup bindings on menu panels
            MultiBinding oMultiBinding;
            // The foreach casts each item to FrameworkElement, so an item of any other type throws
            // InvalidCastException.
            foreach(FrameworkElement oMenuPanel in oTabPanels)
            {
                // Use a multi-binding to assign the visibility of the panel if it's corresponding tab is selected
                oMultiBinding = new MultiBinding();
                oMultiBinding.Converter = new CommandBarTabSelectionConverter();
                // The first converter value is the panel itself.
                oMultiBinding.Bindings.Add(new Binding() { RelativeSource = new RelativeSource(RelativeSourceMode.Self) });
                // The second value has no Source, so it resolves SelectedTab against the panel's
                // DataContext. It updates whenever PropertyChanged names SelectedTab.
                oMultiBinding.Bindings.Add(new Binding() { Path = new PropertyPath("SelectedTab") });
                oMenuPanel.SetBinding(FrameworkElement.VisibilityProperty, oMultiBinding);

                m_oMenuPanels.Add(oMenuPanel);
            }
        }


        #region Notify Property Changed
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// By the INotifyPropertyChanged convention, the default empty name tells listeners that
        /// all properties may have changed.
        /// </summary>
        protected void NotifyPropertyChanged(String pPropertyName = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(pPropertyName));
            }
        } 
        #endregion
    }
}
