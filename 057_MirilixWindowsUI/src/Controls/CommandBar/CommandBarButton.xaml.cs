/*
 * A command bar button that, when its main area is clicked, either runs a bound ICommand or opens
 * a dropdown. An optional split area always opens a context menu. The control is its own
 * DataContext, so the setters raise PropertyChanged for the XAML bindings, including derived
 * values such as HasImage and ShowMainSelection. MenuItems holds the menu content, and
 * CommandContainerGroup can fill it with CommandBarMenuItems and separators. Assigning a new
 * MenuItems collection switches ShowDropdownArrow on or off. IsEnabled follows the command's
 * CanExecute through CanExecuteChanged, and the mouse handlers keep the main and split hover flags
 * exclusive.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

using Mirilix.Windows.UI.Command;

namespace Mirilix.Windows.UI.Controls.CommandBar
{
    /// <summary>
    /// Interaction logic for CommandBarButton.xaml
    /// </summary>
    public partial class CommandBarButton : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Raised on a main-area click only when no Command is set and before any dropdown, popup
        /// or menu opens; setting Cancel to true stops all three.
        /// </summary>
        public event CancelEventHandler OnOpening;
        public event PropertyChangedEventHandler PropertyChanged;

        public static readonly DependencyProperty IsSelectedProperty =
            DependencyProperty.Register("IsSelected", typeof(bool), typeof(CommandBarButton), new PropertyMetadata(false));


        /// <summary>
        /// The callback fires only when a different collection is assigned, not when items are
        /// added to the current one, so ShowDropdownArrow reflects the item count at assignment
        /// time.
        /// </summary>
        public static readonly DependencyProperty MenuItemsProperty =
            DependencyProperty.Register("MenuItems", typeof(ObservableCollection<object>), typeof(CommandBarButton), 
            new PropertyMetadata(new ObservableCollection<object>(), MenuItemsPropertyChanged));
        

        
        private ImageSource m_oImage;
        
        private string m_sID = "";
        private string m_sHeader = "";
        /// <summary>
        /// Also drives MaxWidth at 1.5 times this value, so the default 30 gives a 45-pixel limit.
        /// </summary>
        private double m_dImageHeight = 30;
        private bool m_bShowHeader = true;
        private bool m_bIsToolbarButton;
        private bool m_bIsChecked;
        private bool m_bMouseOverMain;
        private bool m_bMouseOverSplit;
        private bool m_bIsSplitButton;
        private bool m_bShowNonSplitDropdown;
        
        /// <summary>
        /// Caller-supplied element that is wrapped in a new Popup on each qualifying click; it
        /// takes precedence over m_oExternalPopup.
        /// </summary>
        UIElement m_oDropdownContent;

        /// <summary>
        /// The popup currently hosting m_oDropdownContent; it is null again after that popup
        /// closes.
        /// </summary>
        Popup m_oDropdownContentPopup;

        /// <summary>
        /// Caller-supplied popup that is reused and repositioned under the button on each
        /// qualifying click.
        /// </summary>
        Popup m_oExternalPopup;
        

        public CommandBarButton() : this(false)
        {
            
        }

        public CommandBarButton(bool pAllowCommandGroupMenuItemsInvisible)
        {
            // Set before InitializeComponent so the XAML bindings resolve against this control's
            // own properties.
            DataContext = this;

            // This must be stored before CommandContainerGroup is assigned, because it is passed
            // to each CommandBarMenuItem built there.
            m_bAllowCommandGroupMenuItemsInvisible = pAllowCommandGroupMenuItemsInvisible;
            // Assigning a fresh, empty collection for each instance runs MenuItemsPropertyChanged
            // with zero items, which leaves ShowDropdownArrow false.
            MenuItems = new ObservableCollection<object>();

            InitializeComponent();

            //dont allow too wide of buttons
            MaxWidth = m_dImageHeight * 1.5;
        }

        public string ID
        {
            get { return m_sID; }
            set { m_sID = value; }
        }
       
        /// <summary>
        /// This is used when the buttons are in the toolbar.
        /// - The Look and feel should be more traditional toolbar look.
        /// </summary>
        public bool IsToolbarButton
        {
            get { return m_bIsToolbarButton; }
            // Each assignment applies a whole preset: true gives an 18-pixel image, 1-pixel
            // padding, no text and a MaxWidth of 27, while false gives 30, 2/4 padding, text and
            // 45. Either way, any earlier custom ImageHeight or ShowText is overwritten.
            set
            {
                m_bIsToolbarButton = value;

                if (m_bIsToolbarButton)
                {
                    ImageHeight = 18;
                    Padding = new Thickness(1);
                    ShowText = false;
                }
                else
                {
                    ImageHeight = 30;
                    Padding = new Thickness(2, 4, 2, 4);
                    ShowText = true;
                }
            }
        }

        public string Header
        {
            get { return m_sHeader; }
            set
            {
                // Ampersands are removed rather than turned into access keys, so "&Save" is shown
                // as "Save". A null value throws here.
                m_sHeader = value.Replace("&", "");
                NotifyPropertyChanged();
                NotifyPropertyChanged("HasImage");
            }
        }

        public bool ShowText
        {
            get  { return m_bShowHeader;  }
            set
            {
                m_bShowHeader = value;
                NotifyPropertyChanged();
            }
        }

        public ImageSource Image
        {
            get { return m_oImage; }
            set
            {
                m_oImage = value;
                NotifyPropertyChanged();
                NotifyPropertyChanged("HasImage");
            }
        }

        /// <summary>
        /// True only when an Image is set; the Image setter raises the change notification for it.
        /// </summary>
        public bool HasImage
        {
            get { if (m_oImage != null) return true; return false; }
        }

        public double ImageHeight
        {
            get { return m_dImageHeight; }
            set
            {
                m_dImageHeight = value;
                // Keeps the width cap in step with the image size, so 18 gives 27.
                MaxWidth = m_dImageHeight * 1.5;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Displays the drop down arrow on the right if true.
        /// Used only when IsSplitButton is false.
        /// </summary>
        public bool ShowDropdownArrow
        {
            get {  return m_bShowNonSplitDropdown; }
            set
            {
                m_bShowNonSplitDropdown = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Used on a main-area click only while ShowDropdownArrow is true.
        /// </summary>
        public UIElement DropdownContent
        {
            get { return m_oDropdownContent; }
            set { m_oDropdownContent = value; }
        }

        public Popup DropdownPopup
        {
            get { return m_oExternalPopup; }
            set { m_oExternalPopup = value; }
        }

        /// <summary>
        /// If true, then the user can click on the button or arrow for two different events
        /// </summary>
        public bool IsSplitButton
        {
            get { return m_bIsSplitButton; }
            set
            {
                // Turning the split mode on clears the dropdown arrow so the main area stops
                // acting as a dropdown. Turning it off does not restore the arrow.
                m_bIsSplitButton = value;
                if (m_bIsSplitButton)
                {
                    ShowDropdownArrow = false;
                }
                NotifyPropertyChanged();
            }
        }

        public bool IsChecked
        {
            get { return m_bIsChecked; }
            set
            {
                m_bIsChecked = value;
                NotifyPropertyChanged();
                // ShowMainSelection depends on IsChecked, so its binding must be refreshed too.
                NotifyPropertyChanged("ShowMainSelection");
            }
        }

        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }

        public ObservableCollection<object> MenuItems
        {
            get { return (ObservableCollection<object>)GetValue(MenuItemsProperty); }
            set { SetValue(MenuItemsProperty, value); }
        }

        /// <summary>
        /// Shows the arrow exactly when the newly assigned collection has items, and leaves it
        /// unchanged when the new value is null. It also runs on split buttons, so assigning a
        /// non-empty collection after IsSplitButton is set turns ShowDropdownArrow back on.
        /// </summary>
        private static void MenuItemsPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CommandBarButton oButton = d as CommandBarButton;

            if (oButton != null)
            {
                ObservableCollection<object> coll = e.NewValue as ObservableCollection<object>;

                if (coll != null)
                {
                    if (coll.Count > 0)
                    {
                        oButton.ShowDropdownArrow = true;
                    }
                    else
                    {
                        oButton.ShowDropdownArrow = false;
                    }
                }
            }
        }

        /// <summary>
        /// Builds a new ContextMenu on each call and returns null when there are no items. MenuItem
        /// and Separator objects are added as they are, and any other object is wrapped in a
        /// MenuItem that uses it as its header. The same item instances go into every new menu,
        /// which is why SplitButtonMenu_Closed clears the items afterwards.
        /// </summary>
        private ContextMenu BuildSplitMenu()
        {
            if (MenuItems != null && MenuItems.Count > 0)
            {
                ContextMenu oMenu = new ContextMenu();
                foreach (object obj in MenuItems)
                {
                    if (obj is MenuItem)
                    {
                        oMenu.Items.Add(obj as MenuItem);
                    }
                    else if (obj is Separator)
                    {
                        oMenu.Items.Add(obj as Separator);
                    }
                    else
                    {
                        MenuItem oItem = new MenuItem();
                        oItem.Header = obj;
                        oMenu.Items.Add(oItem);
                    }
                }

                return oMenu;
            }
            return null;
        }
        
        private ICommand m_oCommand;
        /// <summary>
        /// Moves the CanExecuteChanged subscription from the old command to the new one, then syncs
        /// IsEnabled at once. Assigning null leaves IsEnabled at its last value.
        /// </summary>
        public ICommand Command
        {
            get { return m_oCommand; }
            set 
            {
                if (m_oCommand != null)
                {
                    m_oCommand.CanExecuteChanged -= Command_CanExecuteChanged;
                }

                m_oCommand = value;

                if (m_oCommand != null)
                {
                    m_oCommand.CanExecuteChanged += Command_CanExecuteChanged;
                    // Runs the handler directly so IsEnabled is correct before the command first
                    // raises CanExecuteChanged.
                    Command_CanExecuteChanged(null, null);
                }
            }
        }

        private ICommandContainer m_oCommandContainer;

        /// <summary>
        /// This will set the command, image and the header.
        /// (generally used in command bar)
        /// </summary>
        public ICommandContainer CommandContainer
        {
            get { return m_oCommandContainer; }
            // Copies the command, header and icon from the container. The current Image is kept
            // when the container has no icon, and a null container throws.
            set
            {
                m_oCommandContainer = value;
                Command = m_oCommandContainer.Command;

                Header = m_oCommandContainer.DisplayString.Replace("&", "");

                if (m_oCommandContainer.Icon != null)
                {
                    Image = m_oCommandContainer.Icon;
                }
            }
        }

        private ICommandContainerGroup m_oCommandContainerGroup = null;

        /// <summary>
        /// This will build a group of items based on an ICommandContainerGroup.
        /// </summary>
        public ICommandContainerGroup CommandContainerGroup
        {
            get { return m_oCommandContainerGroup; }
            // If the group is also an ICommandContainer, it supplies the header and image only
            // where they are still empty. It supplies the command only for split buttons, so the
            // main area runs the group command and the split area opens the menu. A null group
            // only clears the field and leaves MenuItems as it was.
            set
            {
                m_oCommandContainerGroup = value;

                ///////////////////////////////////////
                //Implement ICommandContainerGroup if this makes sense.
                ICommandContainer oGroupCC = m_oCommandContainerGroup as ICommandContainer;
                if (oGroupCC != null)
                {
                    if (Header == "")
                    {
                        Header = oGroupCC.DisplayString.Replace("&", "");
                    }
                    if (Image == null)
                    {
                        Image = oGroupCC.Icon;
                    }
                    if (IsSplitButton)
                    {
                        Command = oGroupCC.Command;
                    }
                }
                ///////////////////////////////////////

                if (m_oCommandContainerGroup != null)
                {
                    ObservableCollection<object> oMenuItems = new ObservableCollection<object>();
                    var oCollection = m_oCommandContainerGroup.CommandContainers;

                    for (int i = 0; i < oCollection.Count; i++)
                    {
                        // A separator goes before item i when i is listed. For example, locations
                        // {2} with four containers give item0, item1, separator, item2, item3.
                        if (m_oCommandContainerGroup.SeparatorLocations != null && Array.IndexOf(m_oCommandContainerGroup.SeparatorLocations, i) >=0)
                        {
                            oMenuItems.Add(new Separator());
                        }

                        oMenuItems.Add(new CommandBarMenuItem(oCollection[i], m_bAllowCommandGroupMenuItemsInvisible));
                    }
                    // Assigning a new collection runs MenuItemsPropertyChanged, which shows the
                    // arrow whenever the group has containers.
                    MenuItems = oMenuItems;
                }
            }
        }

        private bool m_bAllowCommandGroupMenuItemsInvisible;
        
        

        

        /// <summary>
        /// IsEnabled mirrors CanExecute, with this control passed as the parameter.
        /// </summary>
        private void Command_CanExecuteChanged(object sender, EventArgs e)
        {
            if (m_oCommand != null)
            {
                if (m_oCommand.CanExecute(this))
                {
                    this.IsEnabled = true;
                }
                else
                {
                    this.IsEnabled = false;
                }
            }
        }

        public bool MouseOverMain
        {
            // Reports no hover while the command cannot execute, so a disabled button gets no
            // hover highlight.
            get 
            {
                if (Command != null && !Command.CanExecute(null))
                {
                    return false;
                }
                return m_bMouseOverMain;
            }
            set
            {
                m_bMouseOverMain = value;
                NotifyPropertyChanged();
                NotifyPropertyChanged("ShowMainSelection");
            }
        }

        public bool MouseOverSplit
        {
            get
            {
                if (Command != null && !Command.CanExecute(null))
                {
                    return false;
                }
                return m_bMouseOverSplit;
            }
            set
            {
                m_bMouseOverSplit = value;
                NotifyPropertyChanged();
            }
        }


        /// <summary>
        /// The main area is highlighted while it is hovered or while the button is checked.
        /// </summary>
        public bool ShowMainSelection
        {
            get
            {
                if (MouseOverMain == true || IsChecked == true)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// The context menu that is currently open, shared by the split and main areas. While it is
        /// non-null, a second menu cannot be opened.
        /// </summary>
        ContextMenu m_oMenu;
        private void SplitGrid_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The split area opens a menu only on split buttons and only when no menu is already
            // open.
            if (IsSplitButton && m_oMenu == null)
            {
                m_oMenu = BuildSplitMenu();
                if (m_oMenu != null)
                {
                    m_oMenu.Placement = PlacementMode.Bottom;
                    m_oMenu.PlacementTarget = this;
                    m_oMenu.Closed += SplitButtonMenu_Closed;
                    m_oMenu.IsOpen = true;
                }
            }
        }

        void SplitButtonMenu_Closed(object sender, RoutedEventArgs e)
        {
            // Clearing the items releases them from this menu so the next BuildSplitMenu call can
            // add the same instances to a new menu. Resetting the field allows the menu to open
            // again.
            m_oMenu.Items.Clear();
            m_oMenu = null;
        }

        private void SplitGrid_MouseEnter(object sender, MouseEventArgs e)
        {
            // Entering the split area clears the main hover so only one area is highlighted.
            MouseOverSplit = true;
            MouseOverMain = false;
        }

        private void SplitGrid_MouseLeave(object sender, MouseEventArgs e)
        {
            MouseOverSplit = false;
        }

        /// <summary>
        /// Checks in a fixed order. A Command always wins and runs. Otherwise OnOpening may cancel,
        /// then DropdownContent opens in a new popup, then DropdownPopup opens. The menu is the
        /// last choice and opens when MenuItems is non-empty. The two popup options apply only
        /// while ShowDropdownArrow is true.
        /// </summary>
        private void ButtonGrid_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (Command != null)
            {
                Command.Execute(this);
                return;
            }

            if (OnOpening != null)
            {
                CancelEventArgs oArgs = new System.ComponentModel.CancelEventArgs();
                OnOpening(this, oArgs);
                if (oArgs.Cancel) return;
            }

            if (ShowDropdownArrow && m_oDropdownContent != null)
            {
                // With StaysOpen set to false, a click outside closes the popup, which then runs
                // m_oDropdownContentPopup_Closed.
                m_oDropdownContentPopup = new Popup
                {
                    Child = m_oDropdownContent,
                    Placement = PlacementMode.Bottom,
                    PlacementTarget = this,
                    StaysOpen = false
                };
                m_oDropdownContentPopup.Closed += m_oDropdownContentPopup_Closed;
                m_oDropdownContentPopup.IsOpen = true;
            }
            else if (ShowDropdownArrow && m_oExternalPopup != null)
            {
                m_oExternalPopup.Placement = PlacementMode.Bottom;
                m_oExternalPopup.PlacementTarget = this;
                m_oExternalPopup.StaysOpen = false;
                m_oExternalPopup.IsOpen = true;
            }
            else
            {
                if (MenuItems.Count > 0 && m_oMenu == null)
                {
                    m_oMenu = BuildSplitMenu();
                    if (m_oMenu != null)
                    {
                        m_oMenu.Placement = PlacementMode.Bottom;
                        m_oMenu.PlacementTarget = this;
                        m_oMenu.Closed += SplitButtonMenu_Closed;
                        m_oMenu.IsOpen = true;
                    }
                }
            }
        }

        void m_oDropdownContentPopup_Closed(object sender, EventArgs e)
        {
            if (m_oDropdownContentPopup != null)
            {
                // Detaching the child lets the same m_oDropdownContent become the child of the
                // popup created on the next click.
                m_oDropdownContentPopup.Child = null;
            }
            m_oDropdownContentPopup = null;
        }

        private void ButtonGrid_MouseEnter(object sender, MouseEventArgs e)
        {
            // Entering the main area clears the split hover so the two highlights stay exclusive.
            MouseOverMain = true;
            MouseOverSplit = false;
        }

        private void ButtonGrid_MouseLeave(object sender, MouseEventArgs e)
        {
            MouseOverMain = false;
        }

        /// <summary>
        /// When called without a name, this raises the event with an empty string, which WPF
        /// bindings treat as a change to every property, so all bindings on this control refresh.
        /// </summary>
        private void NotifyPropertyChanged(string pPropertyName = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(pPropertyName));
            }
        }
    }

    /// <summary>
    /// Holds a list of menu objects that starts empty and can be replaced through the setter.
    /// </summary>
    public class SplitMenuDefinition
    {
        private List<object> m_oMenuItems = new List<object>();

        public SplitMenuDefinition()
        {
        }

        public List<object> MenuItems
        {
            get { return m_oMenuItems; }
            set { m_oMenuItems = value; }
        }
    }
}
