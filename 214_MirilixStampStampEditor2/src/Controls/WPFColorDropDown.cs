/*
 * Lets any WPF button whose content is a Shape open a shared color drop-down and shows the picked
 * color in that shape. AttachButton records each button's options in a static registry. A click
 * marks the button as active, seeds the drop-down with the button's current fill and opens it
 * below the button. The selection callback then repaints the active button's shape and calls that
 * button's handler. All of this state is static, so a selection goes to the most recently clicked
 * button.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

using Mirilix.Utilities.GUI.DropDown;

using FormPoint = System.Drawing.Point;
using Color = System.Drawing.Color;

namespace Mirilix.Stamp.StampEditor2.Controls
{
    public class WPFColorDropDown
    {
        public delegate void WPFColorHandler(System.Windows.Media.Color pColor);

        /// <summary>
        /// Read-only bundle of one button's drop-down settings and its optional selection handler.
        /// </summary>
        private class WPFColorDropDownOptions
        {
            private Button m_oButton;
            private bool m_bTransparentAllowed;
            private bool m_bCustomAllowed;
            private bool m_bEyeDropperAllowed;
            private WPFColorHandler m_oOnSelection;

            public WPFColorDropDownOptions(Button pButton, bool pTransparentAllowed, bool pCustomAllowed, bool pEyeDropperDAllowed, WPFColorHandler pOnSelection)
            {
                this.m_oButton = pButton;
                this.m_bTransparentAllowed = pTransparentAllowed;
                this.m_bCustomAllowed = pCustomAllowed;
                this.m_bEyeDropperAllowed = pEyeDropperDAllowed;
                this.m_oOnSelection = pOnSelection;
            }

            public Button Button
            {
                get { return m_oButton; }
            }

            public bool TransparentAllowed
            {
                get { return m_bTransparentAllowed; }
            }

            public bool CustomAllowed
            {
                get { return m_bCustomAllowed; }
            }

            public bool EyeDropperAllowed
            {
                get { return m_bEyeDropperAllowed; }
            }

            public WPFColorHandler OnSelection
            {
                get { return m_oOnSelection; }
            }
        }

        /// <summary>
        /// Static and shared by all panels. Buttons are held for the life of the process, and
        /// attaching the same button again replaces its options and keeps a single Click handler.
        /// </summary>
        private static Dictionary<Button, WPFColorDropDownOptions> BUTTON_REGISTRY = new Dictionary<Button, WPFColorDropDownOptions>();
        /// <summary>
        /// Set on each click and read by OnColorSelection. It is never cleared, so a later
        /// selection still goes to whichever button was clicked last.
        /// </summary>
        private static Button ACTIVE_BUTTON = null;

        public static void AttachButton(Button pButton, bool pTransparentAllowed, bool pCustomAllowed, bool pEyeDropperAllowed, WPFColorHandler pOnSelection)
        {
            WPFColorDropDownOptions oOptions = new WPFColorDropDownOptions(pButton, pTransparentAllowed, pCustomAllowed, pEyeDropperAllowed, pOnSelection);
            BUTTON_REGISTRY[pButton] = oOptions;
            // Removing the handler first does nothing harmful when no handler is attached yet.
            pButton.Click -= pButton_Click;
            pButton.Click += pButton_Click;
        }

        private static void pButton_Click(object sender, RoutedEventArgs e)
        {
            ACTIVE_BUTTON = sender as Button;
            // A sender that was never attached throws here, because the registry lookup fails.
            WPFColorDropDownOptions oOptions = BUTTON_REGISTRY[ACTIVE_BUTTON];
            ColorDropDown oDropDown = new ColorDropDown(OnColorSelection);
            oDropDown.TransparentAllowed = oOptions.TransparentAllowed;
            oDropDown.CustomAllowed = oOptions.CustomAllowed;
            oDropDown.EyeDropperAllowed = oOptions.EyeDropperAllowed;

            // The button's content must be a Shape. A fill that is not a SolidColorBrush leaves
            // the drop-down without an active color.
            Brush oFillBrush = ((Shape)ACTIVE_BUTTON.Content).Fill;
            if (oFillBrush is SolidColorBrush)
            {
                SolidColorBrush oSolidBrush = oFillBrush as SolidColorBrush;
                System.Windows.Media.Color rColor = oSolidBrush.Color;
                // The three-argument FromArgb builds an opaque color from the red, green and blue
                // parts.
                Color oColor = Color.FromArgb(rColor.R, oSolidBrush.Color.G, oSolidBrush.Color.B);
                oDropDown.SetActiveColor(oColor);
            }

            // Takes the button's bottom-left corner in screen pixels, truncated to integers for
            // the Windows Forms point, so the drop-down opens just under the button.
            System.Windows.Point oCoordinates = ACTIVE_BUTTON.PointToScreen(new System.Windows.Point(0, ACTIVE_BUTTON.ActualHeight));
            oDropDown.Show(new FormPoint((int)oCoordinates.X, (int)oCoordinates.Y));
        }

        private static void OnColorSelection(Color pColor)
        {
            if (ACTIVE_BUTTON != null)
            {
                System.Windows.Media.Color eColor = new System.Windows.Media.Color();
                // Transparent is matched by its packed ARGB value. Every other pick is forced to
                // alpha 255, so a half-transparent red becomes opaque red.
                if (pColor.ToArgb() == Color.Transparent.ToArgb())
                {
                    eColor = System.Windows.Media.Colors.Transparent;
                }
                else
                {
                    eColor.A = 255;
                    eColor.R = pColor.R;
                    eColor.G = pColor.G;
                    eColor.B = pColor.B;
                }
                ((Shape)ACTIVE_BUTTON.Content).Fill = new SolidColorBrush(eColor);

                // The handler runs after the shape is repainted and receives the WPF color.
                WPFColorDropDownOptions oOptions = BUTTON_REGISTRY[ACTIVE_BUTTON];
                if (oOptions.OnSelection != null)
                {
                    oOptions.OnSelection(eColor);
                }
            }
        }
    }
}
