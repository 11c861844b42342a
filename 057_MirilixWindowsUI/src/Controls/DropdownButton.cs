/*
 * A content control that shows a popup when its template's dropdown button is clicked, and that
 * also acts as a command source. OnApplyTemplate finds the button, content presenter and popup
 * parts and wires their events. A click raises Click, runs Command, fills the popup from
 * DropdownItemsSource when no DropdownContent is set, and toggles IsOpen. IsOpen is the shared
 * state: its change callback pushes the value to the popup. The popup closing, a press outside the
 * captured element, and a left-button release on a Menu used as DropdownContent each set it back
 * to false.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Collections.ObjectModel;

namespace Mirilix.Windows.UI.Controls
{
    [TemplatePart(Name = PART_DropdownButton, Type = typeof(ToggleButton))]
    [TemplatePart(Name = PART_ContentPresenter, Type = typeof(ContentPresenter))]
    [TemplatePart(Name = PART_Popup, Type = typeof(Popup))]
    public class DropdownButton : ContentControl, ICommandSource
    {
        /// <summary>The name of the dropdown button template part.</summary>
        protected const string PART_DropdownButton = "PART_DropdownButton";

        /// <summary>The name of the content presenter template part.</summary>
        protected const string PART_ContentPresenter = "PART_ContentPresenter";

        /// <summary>The name of the popup template part.</summary>
        protected const string PART_Popup = "PART_Popup";

        #region Properties

        /// <summary>
        /// Held through OpenDropButton, so the Click handler moves with the part when the template
        /// is replaced.
        /// </summary>
        private ButtonBase m_oButton = null;

        private ContentPresenter m_oContentPresenter = null;

        /// <summary>
        /// Copy of DropdownItemsSource kept by its change callback; the click handler reads it to
        /// build menu items when DropdownContent is null.
        /// </summary>
        private ObservableCollection<object> m_oItemsSource;

        /// <summary>
        /// Popup part of the current template; while it is null, IsOpen changes have no visible
        /// effect.
        /// </summary>
        private Popup m_oPopup = null;

        #endregion // Properties

        #region Dependency Properties

        /// <summary>
        /// When the content is a Menu, the change callback hooks the menu so that releasing the
        /// left mouse button inside it closes the dropdown.
        /// </summary>
        public static readonly DependencyProperty DropdownContentProperty = DependencyProperty.Register("DropdownContent",
            typeof(object), typeof(DropdownButton), new PropertyMetadata(null, new PropertyChangedCallback(DropdownContentChanged)));

        public static readonly DependencyProperty DropdownItemsSourceProperty = DependencyProperty.Register("DropdownItemsSource", 
            typeof(ObservableCollection<Object>), typeof(DropdownButton), new PropertyMetadata(null, new PropertyChangedCallback(DropdownItemsSourceChanged)));

        public static readonly DependencyProperty IsOpenProperty = DependencyProperty.Register("IsOpen",
            typeof(bool), typeof(DropdownButton), new PropertyMetadata(false, new PropertyChangedCallback(IsOpenChanged)));

        public static readonly DependencyProperty ArrowMarginProperty = DependencyProperty.Register("ArrowMargin",
            typeof(Thickness), typeof(DropdownButton), new PropertyMetadata(new Thickness(1)));
        #endregion // Dependency Properties

        #region Constructor

        /// <summary>
        /// Initializes the <see cref="DropdownButton"/> class.
        /// </summary>
        static DropdownButton()
        {
            // Points the default style key at this type, so the control picks up its own theme
            // style instead of ContentControl's.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(DropdownButton),
                new FrameworkPropertyMetadata(typeof(DropdownButton)));
        }

        public DropdownButton()
        {
            // This handler fires for a mouse press outside the element while it holds mouse
            // capture, and it is used to close an open dropdown.
            Mouse.AddPreviewMouseDownOutsideCapturedElementHandler(this, OnMouseDownOutsideCapturedElement);
        }

        #endregion // Constructor

        #region Dropdown Content Equity

        public object DropdownContent
        {
            get { return GetValue(DropdownContentProperty); }
            set { SetValue(DropdownContentProperty, value); }
        }

        private static void DropdownContentChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            DropdownButton dropdownButton = o as DropdownButton;
            if (dropdownButton != null)
            {
                // Detaching from the old Menu first means a replaced menu no longer closes this
                // dropdown.
                if (e.OldValue != null && e.OldValue is System.Windows.Controls.Menu)
                {
                    ((System.Windows.Controls.Menu)e.OldValue).PreviewMouseLeftButtonUp -= new MouseButtonEventHandler(dropdownButton.DropdownMenuContent_PreviewMouseLeftButtonUp);
                }
                if (e.NewValue != null && e.NewValue is System.Windows.Controls.Menu)
                {
                    ((System.Windows.Controls.Menu)e.NewValue).PreviewMouseLeftButtonUp += new MouseButtonEventHandler(dropdownButton.DropdownMenuContent_PreviewMouseLeftButtonUp);
                }
            }
        }

        public ObservableCollection<Object> DropdownItemsSource
        {
            // Uses as, so a stored value of another type reads back as null instead of throwing.
            get { return this.GetValue(DropdownItemsSourceProperty) as ObservableCollection<Object>; }
            set { SetValue(DropdownItemsSourceProperty, value); }
        }

        private static void DropdownItemsSourceChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            DropdownButton dropdownButton = o as DropdownButton;
            // Only an ObservableCollection<object> value is copied into m_oItemsSource; any other
            // new value leaves the field unchanged.
            if (dropdownButton != null && e.NewValue is ObservableCollection<Object>)
            {
                dropdownButton.m_oItemsSource = e.NewValue as ObservableCollection<Object>;
            }
        }

        /// <summary>
        /// A preview handler runs on any left-button release inside the menu before the items
        /// handle it, so choosing an item, or releasing anywhere in the menu, closes the dropdown.
        /// </summary>
        protected void DropdownMenuContent_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            IsOpen = false;
        }

        #endregion // Dropdown Content Equity

        #region IsOpen

        /// <summary>
        /// Gets or sets if the popup should be shown.
        /// </summary>
        public bool IsOpen
        {
            get { return (bool)GetValue(IsOpenProperty); }
            set { SetValue(IsOpenProperty, value); }
        }

        private static void IsOpenChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            DropdownButton dropdownButton = o as DropdownButton;
            if (dropdownButton != null)
            {
                dropdownButton.OnIsOpenChanged((Boolean)e.OldValue, (Boolean)e.NewValue);
            }
        }

        /// <summary>
        /// The popup just mirrors IsOpen. Assigning a value equal to the current one does not raise
        /// this callback again, so Popup_Closed setting false does not loop.
        /// </summary>
        protected virtual void OnIsOpenChanged(Boolean pOldValue, Boolean pNewValue)
        {
            if (m_oPopup != null)
                m_oPopup.IsOpen = pNewValue;
        }

        #endregion // IsOpen

        #region ArrowMargin

        /// <summary>
        /// Gets or sets the amount of margin space to appear between the drop area and the arrow.
        /// </summary>
        public Thickness ArrowMargin
        {
            get { return (Thickness)GetValue(ArrowMarginProperty); }
            set { SetValue(ArrowMarginProperty, value); }
        }

        #endregion // ArrowMargin

        #region Events

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Attach the button's event.
            OpenDropButton = GetTemplateChild(PART_DropdownButton) as ButtonBase;

            // Kept so that Popup_Opened can move keyboard focus into the presented content.
            m_oContentPresenter = GetTemplateChild(PART_ContentPresenter) as ContentPresenter;

            // Unhooking the previous template's popup before the lookup stops an old popup from
            // still driving IsOpen after the template changes.
            if (m_oPopup != null)
            {
                m_oPopup.Opened -= Popup_Opened;
                m_oPopup.Closed -= Popup_Closed;
            }

            m_oPopup = GetTemplateChild(PART_Popup) as Popup;
            if (m_oPopup != null)
            {
                m_oPopup.Opened += Popup_Opened;
                m_oPopup.Closed += Popup_Closed;
            }
        }

        private ButtonBase OpenDropButton
        {
            get { return m_oButton; }
            // The setter moves the Click subscription from the old button to the new one, so
            // re-applying a template never leaves two handlers attached.
            set
            {
                if (m_oButton != null)
                    m_oButton.Click -= OpenDropButton_Click;

                m_oButton = value;

                if (m_oButton != null)
                    m_oButton.Click += OpenDropButton_Click;
            }
        }

        /// <summary>
        /// The order is: Click is raised, then Command runs, then popup content is built if needed,
        /// and last IsOpen flips. SplitButton overrides this method to do only the toggle.
        /// </summary>
        protected virtual void OpenDropButton_Click(object sender, RoutedEventArgs e)
        {
            // Raise our click event.
            RoutedEventArgs oClickEventArgs = new RoutedEventArgs(ClickEvent, this);
            RaiseEvent(oClickEventArgs);

            if (Command != null)
            {
                // A RoutedCommand needs the overload that takes CommandTarget so it is routed from
                // that element; other ICommand implementations take only the parameter.
                RoutedCommand oCommand = Command as RoutedCommand;
                if (oCommand == null)
                {
                    Command.Execute(CommandParameter);
                }
                else
                {
                    oCommand.Execute(CommandParameter, CommandTarget);
                }
            }

            // An explicit DropdownContent wins over the items source. With an items source of
            // three strings, each click builds a new vertical StackPanel holding three MenuItems
            // headed by those strings, and makes it the popup's child in place of the previous
            // one.
            if (DropdownContent == null && m_oItemsSource != null)
            {
                StackPanel oItemsPanel = new StackPanel();
                oItemsPanel.Orientation = Orientation.Vertical;

                foreach (Object oItem in m_oItemsSource)
                {
                    MenuItem oMenuItem = new MenuItem();
                    oMenuItem.Header = oItem;

                    oItemsPanel.Children.Add(oMenuItem);
                }

                m_oPopup.Child = oItemsPanel;
            }

            // Because this toggles, a second click on the button closes an open dropdown.
            IsOpen = !IsOpen;
        }

        private void Popup_Opened(object sender, EventArgs e)
        {
            if (m_oContentPresenter != null)
            {
                // Moves focus to the first focusable element inside the content presenter, so
                // keyboard input lands in the dropdown's content once it is shown.
                m_oContentPresenter.MoveFocus(new TraversalRequest(FocusNavigationDirection.First));
            }
        }

        private void Popup_Closed(object sender, EventArgs e)
        {
            // Keeps IsOpen in step when the popup closes by means other than this control.
            IsOpen = false;
        }

        private void OnMouseDownOutsideCapturedElement(object sender, MouseButtonEventArgs e)
        {
            if (IsOpen)
            {
                IsOpen = false;
            }
        }

        #endregion // Events
        #region ICommandSource Members

        #region Click

        /// <summary>
        /// A bubbling event raised by the dropdown button click; SplitButton raises the same event
        /// from its command button.
        /// </summary>
        public static readonly RoutedEvent ClickEvent =
        EventManager.RegisterRoutedEvent("Click", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(DropdownButton));

        public event RoutedEventHandler Click
        {
            add { AddHandler(ClickEvent, value); }
            remove { RemoveHandler(ClickEvent, value); }
        }

        #endregion

        #region Command

        public ICommand Command
        {
            get
            {
                return (ICommand)GetValue(CommandProperty);
            }
            set
            {
                SetValue(CommandProperty, value);
            }
        }

        /// <summary>
        /// The change callback moves the CanExecuteChanged subscription to the new command and
        /// recomputes IsEnabled.
        /// </summary>
        public static readonly DependencyProperty CommandProperty =
          DependencyProperty.Register("Command", typeof(ICommand), typeof(DropdownButton),
            new PropertyMetadata((ICommand)null, new PropertyChangedCallback(CommandChanged)));

        private static void CommandChanged(DependencyObject d,
          DependencyPropertyChangedEventArgs e)
        {
            DropdownButton oDropdownButton = d as DropdownButton;
            if (oDropdownButton != null)
                oDropdownButton.CommandChanged((ICommand)e.OldValue,
                  (ICommand)e.NewValue);
        }

        protected virtual void CommandChanged(ICommand pOldCommand,
          ICommand pNewCommand)
        {
            if (pOldCommand != null)
                pOldCommand.CanExecuteChanged -= CanExecuteChanged;
            if (pNewCommand != null)
                pNewCommand.CanExecuteChanged += CanExecuteChanged;
            // Called once directly so IsEnabled reflects the new command at once instead of
            // waiting for its first CanExecuteChanged; with a null new command, IsEnabled keeps
            // its last value.
            CanExecuteChanged(null, null);
        }

        private void CanExecuteChanged(object sender, EventArgs e)
        {
            // The whole control's IsEnabled follows CanExecute, so a command that cannot execute
            // also disables the dropdown part.
            if (Command != null)
            {
                RoutedCommand oRoutedCommand = Command as RoutedCommand;
                if (oRoutedCommand != null)
                {
                    // This runs only when the command raises CanExecuteChanged or is replaced; a
                    // change to CommandParameter alone does not trigger it.
                    IsEnabled = oRoutedCommand.CanExecute(CommandParameter, CommandTarget);
                }
                else
                {
                    IsEnabled = Command.CanExecute(CommandParameter);
                }
            }
        }

        #endregion // Command

        #region CommandParameter

        /// <summary>
        /// The DependencyProperty for the CommandParameter.
        /// Flags:              none 
        /// Default Value:      null
        /// </summary>
        public Object CommandParameter
        {
            get
            {
                return GetValue(CommandParameterProperty);
            }
            set
            {
                SetValue(CommandParameterProperty, value);
            }
        }

        /// <summary>
        /// CommandParameter DependencyProperty
        /// </summary>
        public static readonly DependencyProperty CommandParameterProperty =
                DependencyProperty.Register("CommandParameter", typeof(Object), typeof(DropdownButton),
                        new PropertyMetadata((PropertyChangedCallback)null));

        #endregion // CommandParameter

        #region CommandTarget

        /// <summary>
        /// The DependencyProperty for the CommandTarget.  
        /// Flags:              none 
        /// Default Value:      null
        /// </summary>
        public IInputElement CommandTarget
        {
            get { return (IInputElement)GetValue(CommandTargetProperty); }
            set { SetValue(CommandTargetProperty, value); }
        }

        /// <summary>
        /// CommandTarget DependencyProperty
        /// </summary>
        public static readonly DependencyProperty CommandTargetProperty =
                DependencyProperty.Register("CommandTarget", typeof(IInputElement), typeof(DropdownButton),
                        new PropertyMetadata((PropertyChangedCallback)null));

        #endregion // CommandTarget

        #endregion
    }
}
