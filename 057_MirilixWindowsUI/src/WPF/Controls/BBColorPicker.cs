namespace Mirilix.Windows.UI.WPF.Controls
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls.Primitives;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using Mirilix.Core.Utilities.Eventing;

    /// <summary>
    /// A control that allows for selecting a color out of a pallete or by referencing an eyedropper object.
    /// </summary>
    [TemplatePart(Name = PART_Popup, Type = typeof(Popup))]
    [TemplatePart(Name = PART_ColorPicker, Type = typeof(IBBColorPickerPopup))]
    [TemplatePart(Name = PART_ToggleButton, Type = typeof(ToggleButton))]
    public class BBColorPicker : Control
    {
        /// <summary>
        /// An identify property for the color source on this control.
        /// This really has no use for this control and is just used in the BBColorChooserDropdownButton user control to set the color to the custom color palette.
        /// </summary>
        public static readonly DependencyProperty ColorSourceProperty = DependencyProperty.Register(
                nameof(ColorSource), typeof(IEnumerable<Color>), typeof(BBColorPicker), new FrameworkPropertyMetadata(null));

        /// <summary>An identify property for if the popup is shown.</summary>
        public static readonly DependencyProperty IsExpandedProperty = DependencyProperty.Register(
                nameof(IsExpanded),
                typeof(bool),
                typeof(BBColorPicker),
                new PropertyMetadata(false));

        /// <summary>Identify property for selected color.</summary>
        public static readonly DependencyProperty SelectedColorProperty = DependencyProperty.Register(
                nameof(SelectedColor),
                typeof(Color?),
                typeof(BBColorPicker),
                new PropertyMetadata(Colors.Red));

        /// <summary>Property to determine whether a transparent swatch should be available to the user.</summary>
        public static readonly DependencyProperty AllowTransparentProperty = DependencyProperty.Register(
                nameof(AllowTransparent),
                typeof(bool),
                typeof(BBColorPicker),
                new PropertyMetadata(false, AllowTransparentChanged));

        /// <summary>
        /// Whether or not to show the eye dropper.
        /// </summary>
        public static readonly DependencyProperty ShowEyeDropperProperty = DependencyProperty.Register(
                nameof(ShowEyeDropper),
                typeof(bool),
                typeof(BBColorPicker),
                new PropertyMetadata(false, ShowEyeDropperChanged));

        /// <summary>
        /// Identify property for beginning an edit to the color.
        /// </summary>
        public static readonly DependencyProperty BeginEditCommandProperty =
            DependencyProperty.Register(nameof(BeginEditCommand), typeof(ICommand), typeof(BBColorPicker));

        /// <summary>
        /// Identify property for ending an edit to the color.
        /// </summary>
        public static readonly DependencyProperty EndEditCommandProperty =
            DependencyProperty.Register(nameof(EndEditCommand), typeof(ICommand), typeof(BBColorPicker));

        /// <summary>
        /// The template part names.
        /// </summary>
        private const string PART_ToggleButton = "PART_ToggleButton",
                             PART_Popup = "PART_Popup",
                             PART_ColorPicker = "PART_ColorPicker";

        /// <summary>
        /// The Popup part.
        /// </summary>
        private Popup _popup;

        /// <summary>
        /// The IBBColorPickerPopup part.
        /// </summary>
        private IBBColorPickerPopup popupContent;

        /// <summary>
        /// A signature for when a request is made to get the custom colors off of this control from an external resource.
        /// </summary>
        /// <returns>The custom color array as RGB integers.</returns>
        public delegate int[] CustomColorGetHandler();

        /// <summary>
        /// A signature for when the picker custom colors have been changed and need to be persisted.
        /// </summary>
        /// <param name="colors">An array of RGB int values representing the custom colors.</param>
        public delegate void CustomColorSetHandler(int[] colors);

        /// <summary>Custom palette get event</summary>
        public static event CustomColorGetHandler OnCustomColorGet;

        /// <summary>Custom palette set event</summary>
        public static event CustomColorSetHandler OnCustomColorSet;

        /// <summary>
        /// Occurs when closed.
        /// </summary>
        public event EventHandler OnPopupClosed;

        /// <summary>
        /// Initializes a new instance of the <see cref="BBColorPicker"/> class.
        /// </summary>
        public BBColorPicker()
        {
            // We allow show the eyedropper in this control by default.
            // This is turned off in one context at this time (Form field appearance) because the eyedropper doesn't
            // work consistently in modal dialogs
            this.ShowEyeDropper = true;
        }

        /// <summary>
        /// Reacts to the application of this templates visual tree.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            this._popup = this.GetTemplateChild(BBColorPicker.PART_Popup) as Popup;

            if (this._popup != null)
            {
                // Detaching before attaching keeps a single handler on the same popup when the
                // template is applied more than once.
                this._popup.Opened -= this.PopupOnOpened;
                this._popup.Opened += this.PopupOnOpened;
                this._popup.Closed -= this.PopupOnClosed;
                this._popup.Closed += this.PopupOnClosed;
            }

            // ColorPicker calls GetTemplateChild on every access. It is null until a template with
            // a matching part is applied.
            var picker = this.ColorPicker;

            if (picker != null)
            {
                // The change callbacks only forward values once the part exists. These copies
                // carry over values set before the template was applied.
                picker.ShowEyeDropper = this.ShowEyeDropper;
                picker.AllowTransparent = this.AllowTransparent;
                // PopupOnClosed reads the custom colours through this field.
                this.popupContent = this.ColorPicker;

                picker.BeforeEyeDropperGetColor += () =>
                {
                    // Close the popup before the eyedropper picks a color.
                    this._popup.IsOpen = false;
                };

                // PopupOnOpened removes and re-adds this handler, leaving the subscription count
                // as it was.
                picker.CloseRequested += this.PickerOnCloseRequested;
            }

            // Both commands stay null until a template is applied. Each application replaces them
            // with new instances.
            this.EscapeKeyCommand = new RelayCommand<object>(a => this.EscapeKeyPressed());
            this.DeleteKeyCommand = new RelayCommand<object>(a => this.DeleteKeyPressed());
        }

        /// <summary>
        /// The on close command executed handler.
        /// </summary>
        private void PickerOnCloseRequested()
        {
            // Setting IsOpen to false raises Closed, which runs PopupOnClosed and persists the
            // custom colours.
            this._popup.IsOpen = false;
        }

        /// <summary>
        /// Gets the color picker part.
        /// </summary>
        private IBBColorPickerPopup ColorPicker
        {
            // Yields null if the part is absent or does not implement IBBColorPickerPopup.
            get { return this.GetTemplateChild(BBColorPicker.PART_ColorPicker) as IBBColorPickerPopup; }
        }

        /// <summary>Gets or sets a collection of colors to be displayed in the popup.</summary>
        public IEnumerable<Color> ColorSource
        {
            get { return (IEnumerable<Color>)this.GetValue(BBColorPicker.ColorSourceProperty); }
            set { this.SetValue(BBColorPicker.ColorSourceProperty, value); }
        }

        /// <summary>Gets or set if the color palette is visible.</summary>
        public bool IsExpanded
        {
            get { return (bool)this.GetValue(BBColorPicker.IsExpandedProperty); }
            set { this.SetValue(BBColorPicker.IsExpandedProperty, value); }
        }

        /// <summary>Gets or sets the selected color.</summary>
        public Color? SelectedColor
        {
            get { return (Color?)this.GetValue(BBColorPicker.SelectedColorProperty); }
            set { this.SetValue(BBColorPicker.SelectedColorProperty, value); }
        }

        /// <summary>Handles pressing the escape key.</summary>
        private void EscapeKeyPressed()
        {
            // The first Escape collapses an open palette. A press while collapsed moves focus out
            // of the control.
            if (this.IsExpanded)
            {
                this.IsExpanded = false;
            }
            else
            {
                ChangeFocus(this.GetTemplateChild(PART_ToggleButton) as ToggleButton);
            }
        }

        /// <summary>
        /// deprecated --- This function will be the last resort if our newly built color picker and
        /// BBColorDropDownButton aren't in the visual tree so an element can exist with focus.
        /// At this point, we'll just try and find the first element in the tree that is able to take focus.
        /// </summary>
        /// <param name="toggleButton">The element whose ancestors are searched for a focusable element.</param>
        public static void ChangeFocus(UIElement toggleButton)
        {
            // The argument must not be null, because GetParent rejects null. The search starts at
            // the parent, so the element itself is never focused. If no ancestor is focusable,
            // focus stays where it is.
            for (DependencyObject curItem = VisualTreeHelper.GetParent(toggleButton); curItem != null; curItem = VisualTreeHelper.GetParent(curItem))
            {
                UIElement test = curItem as UIElement;
                if (test != null && test.Focusable)
                {
                    test.Focus();
                    return;
                }
            }
        }

        /// <summary>Handles pressing the delete key.</summary>
        private void DeleteKeyPressed()
        {
            // Forwards to the part's command, so the template must already be applied with the
            // part present.
            ColorPicker.DeleteKeyCommand.Execute(null);
        }

        /// <summary>
        /// Gets the escape key action for this control.
        /// </summary>
        public RelayCommand<object> EscapeKeyCommand { get; private set; }

        /// <summary>
        /// Gets the delete key command for this control.
        /// </summary>
        public RelayCommand<object> DeleteKeyCommand { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether a transparent swatch should be available to the user.
        /// </summary>
        public bool AllowTransparent
        {
            get { return (bool)this.GetValue(AllowTransparentProperty); }
            set { this.SetValue(AllowTransparentProperty, value); }
        }

        /// <summary>
        /// Reacts to the <see cref="AllowTransparentProperty"/> value changing.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event arguments.</param>
        public static void AllowTransparentChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var self = sender as BBColorPicker;
            // Before the template is applied there is no part. OnApplyTemplate copies the value
            // over later.
            if (self?.ColorPicker != null)
            {
                self.ColorPicker.AllowTransparent = (bool)e.NewValue;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether form field eyedropper should be shown. Default is True.
        /// </summary>
        public bool ShowEyeDropper
        {
            get { return (bool)this.GetValue(ShowEyeDropperProperty); }
            set { this.SetValue(ShowEyeDropperProperty, value); }
        }

        /// <summary>
        /// Reacts to the <see cref="ShowEyeDropperProperty"/> value changing.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event arguments.</param>
        public static void ShowEyeDropperChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var self = sender as BBColorPicker;
            // Before the template is applied there is no part. OnApplyTemplate copies the value
            // over later.
            if (self?.ColorPicker != null)
            {
                self.ColorPicker.ShowEyeDropper = (bool)e.NewValue;
            }
        }

        /// <summary>
        /// Reacts to the drop down having the control on it being closed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="eventArgs">The event arguments.</param>
        private void PopupOnClosed(object sender, EventArgs eventArgs)
        {
            // Colours are persisted, IsExpanded reset and focus moved only when a set handler is
            // attached and the template has the picker part. OnPopupClosed is raised either way.
            if (BBColorPicker.OnCustomColorSet != null && this.popupContent != null)
            {
                // This relies on popupContent having been set in OnApplyTemplate. The array keeps
                // the swatch order.
                int[] colors = new int[this.popupContent.CustomColors.Count];

                for (int i = 0; i < colors.Length; i++)
                {
                    Color test = this.popupContent.CustomColors[i];
                    // On a little-endian machine, bytes B, G, R, A read as one int give
                    // 0xAARRGGBB. For example, A=255, R=16, G=32, B=48 gives 0xFF102030.
                    // PopupOnOpened unpacks the same layout.
                    int value = BitConverter.ToInt32(new[] { test.B, test.G, test.R, test.A }, 0);
                    colors[i] = value;
                }

                // The event is static, so every picker instance saves through the same handlers.
                BBColorPicker.OnCustomColorSet.Invoke(colors);

                // Close the popup
                this.IsExpanded = false;

                // Focus is moved back only if some element currently holds keyboard focus.
                if (Keyboard.FocusedElement != null)
                {
                    this._popup.MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous));
                }
            }

            // Raised on every close, whether or not colours were saved.
            this.OnPopupClosed?.Invoke(sender, eventArgs);
        }

        /// <summary>
        /// Triggered when the pop has been opened.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="eventArgs">The event arguments.</param>
        private void PopupOnOpened(object sender, EventArgs eventArgs)
        {
            // Reset the custom colour picker. 
            int[] colors = BBColorPicker.OnCustomColorGet?.Invoke();
            // A new collection replaces whatever the part held, so each opening shows the
            // currently stored colours.
            var source = new ObservableCollection<Color>();

            // With no get handler, or a null result, the custom list is left empty.
            if (colors != null)
            {
                foreach (var color in colors)
                {
                    // This reverses the packing in PopupOnClosed: byte 3 is alpha, 2 red, 1 green,
                    // 0 blue. For example, 0xFF102030 becomes A=255, R=16, G=32, B=48.
                    var argb = BitConverter.GetBytes(color);
                    source.Add(Color.FromArgb(argb[3], argb[2], argb[1], argb[0]));
                }
            }

            var picker = this.GetTemplateChild(BBColorPicker.PART_ColorPicker) as IBBColorPickerPopup;

            if (picker == null)
            {
                return;
            }

            picker.CustomColors = source;

            // Removing before adding keeps one subscription per earlier add, so reopening the
            // popup does not stack handlers.
            this.ColorPicker.CloseRequested -= this.PickerOnCloseRequested;

            // After updating the swatches we can restore the selected color.
            // The call to the delayed selection has to happen after the popup is open because the swatch templates haven't initialized yet.
            picker.SelectedColor = this.SelectedColor;
            this.ColorPicker.CloseRequested += this.PickerOnCloseRequested;
        }

        /// <summary>
        /// Gets or sets the command for beginning a color edit.
        /// </summary>
        public ICommand BeginEditCommand
        {
            get
            {
                return (ICommand)GetValue(BeginEditCommandProperty);
            }

            set
            {
                SetValue(BeginEditCommandProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the command for ending a color edit.
        /// </summary>
        public ICommand EndEditCommand
        {
            get
            {
                return (ICommand)GetValue(EndEditCommandProperty);
            }

            set
            {
                SetValue(EndEditCommandProperty, value);
            }
        }
    }
}
