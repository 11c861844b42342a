/*
 * Provides a templated control that shows a colour and opens a ColorPickerDropDown beneath itself
 * when its template button is clicked. OnApplyTemplate finds the button part, and the ColorButton
 * setter wires up its Click. Each click builds a fresh popup and listens for its Closed event,
 * where the picked colour is copied into SelectedColor. Setting SelectedColor keeps IsTransparent
 * in step through a property-changed callback, so templates can bind to either one. After the
 * popup closes, the main window is also asked to repaint through Win32.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;

namespace Mirilix.Windows.UI.Controls
{
    [TemplatePart(Name = PART_Button, Type = (typeof(Button)))]   
        public class ColorPickerButton : Control
    {
        /// <summary>
        /// Templates must name their button with this key; if no Button carries it, no Click
        /// handler is attached and the popup never opens.
        /// </summary>
        protected const string PART_Button = "PART_Button";

        private Button m_oButton;
        private ColorPickerDropDown m_oDropDown;

        public static readonly DependencyProperty SelectedColorProperty;
        public static readonly DependencyProperty IsTransparentProperty;        

        static ColorPickerButton()
        {
            // The default is Colors.Transparent, paired with IsTransparent defaulting to true: the
            // changed callback does not run for a default value, so the two defaults have to agree
            // on their own.
            SelectedColorProperty = DependencyProperty.Register("SelectedColor", typeof(Color), typeof(ColorPickerButton),
                new PropertyMetadata(Colors.Transparent, new PropertyChangedCallback(SelectedColorChanged)));
                 
            IsTransparentProperty = DependencyProperty.Register("IsTransparent", typeof(Boolean), typeof(ColorPickerButton),
                new PropertyMetadata(true)); 
             
            // Makes WPF look up this control's default style by its own type, so a theme style for
            // ColorPickerButton supplies the template.
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(ColorPickerButton),
                new FrameworkPropertyMetadata(typeof(ColorPickerButton))
            );
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Runs again on every re-templating; the ColorButton setter detaches the previous
            // button before attaching the new one.
            ColorButton = this.GetTemplateChild(PART_Button) as Button;
        }

        /// <summary>
        /// Win32 call that marks a window's client area for repainting; a zero rect pointer means
        /// the whole client area.
        /// </summary>
        [DllImport("user32.dll", ExactSpelling = true, CharSet = CharSet.Auto)]
        public static extern bool InvalidateRect(System.IntPtr hWnd, System.IntPtr rect, [MarshalAs(UnmanagedType.Bool)] bool erase);  

        public Color SelectedColor
        {
            set { SetValue(SelectedColorProperty, value); }
            get { return (Color)GetValue(SelectedColorProperty); }
        }

        static private void SelectedColorChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            ColorPickerButton oParent = o as ColorPickerButton;

            if (oParent != null)
            {
                Color oValue = (Color)e.NewValue;

                // IsTransparent becomes true only for exactly Colors.Transparent; any other colour
                // with zero alpha counts as not transparent.
                if (oValue == Colors.Transparent)
                {
                    oParent.IsTransparent = true;
                }
                else
                {
                    oParent.IsTransparent = false;
                }
            }
        }

        public bool IsTransparent
        {
            set { SetValue(IsTransparentProperty, value); }
            get { return (bool)GetValue(IsTransparentProperty); }
        }

        private Button ColorButton
        {
            set
            {
                // Unhooking the old button keeps a replaced template from still opening the popup
                // and prevents a second handler on the same button.
                if (m_oButton != null)
                {
                    m_oButton.Click -= Button_Click;
                }

                m_oButton = value;

                if (m_oButton != null)
                {
                    m_oButton.Click += Button_Click;
                }
            }

            get
            {
                return m_oButton;
            }
        }   

        private void Button_Click(object sender, RoutedEventArgs e)
        {       
            // Each click creates a new popup with no memory of earlier selections; the field is
            // simply overwritten, and DropDown_Closed reads whichever popup is stored here.
            m_oDropDown = new ColorPickerDropDown();
            m_oDropDown.Closed += new EventHandler(DropDown_Closed);
            m_oDropDown.PlacementTarget = this;
            m_oDropDown.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
            m_oDropDown.IsOpen = true;           
        }

        private void DropDown_Closed(object sender, EventArgs e)
        {
            // Gets the window handle of the application's main window; the whole client area is
            // then invalidated with erase set, forcing a repaint once the popup is gone.
            IntPtr hwndParent = new WindowInteropHelper(Application.Current.MainWindow).Handle;
            InvalidateRect(hwndParent, IntPtr.Zero, true);

            // Closing the popup without picking anything leaves its SelectedColor at the all-zero
            // Color value, so the current colour is kept in that case.
            if (m_oDropDown.SelectedColor != default(Color))
            {
                SelectedColor = m_oDropDown.SelectedColor;
            }
        }
    }
}
