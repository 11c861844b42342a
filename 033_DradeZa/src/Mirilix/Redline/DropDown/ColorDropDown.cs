/*
 * Shows a color picker in a toolstrip drop-down by hosting a ColorDropDownControl and turning its
 * selection and eyedropper events into one color callback. Instances come either from the public
 * constructors, where the caller keeps and shows the drop-down, or from static helpers. The
 * helpers build a fresh picker per request from a BDropDownOptions and keep only the latest one
 * undisposed. AttachButton keeps options per button in a static dictionary and opens a picker
 * under the button on each click. That picker uses the button's back color as its active color and
 * writes the picked color back into it. Eyedropper picks depend on a static OnGetColor handler
 * shared by all instances.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DradeZa.Documents;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Utilities.GUI.Color;

namespace Mirilix.Redline.DropDown {
    public class ColorDropDown : ToolStripDropDown {

        /// <summary>
        /// Delegates
        /// </summary>
        private ColorDropDownControl.ColorHandler m_OnColor;

        /// <summary>
        /// Static, so one handler set serves every picker. Without a handler, the eyedropper only
        /// closes the drop-down.
        /// </summary>
        private static ColorDropDownControl.GetColorHandler m_OnGetColor;

        /// <summary>
        /// The last picker built by the static helpers.
        /// </summary>
        private static ColorDropDown m_HelperDropDown;

        /// <summary>
        /// Private members
        /// </summary>
        private ColorDropDownControl m_Control;
        /// <summary>
        /// Callback from a constructor or from options. When set, it takes precedence over
        /// OnSelection subscribers.
        /// </summary>
        private ColorDropDownControl.ColorHandler m_OnSelection;
        
        /// <summary>
        /// Button whose BackColor mirrors the picked color, or null for pickers not tied to a
        /// button.
        /// </summary>
        private Button m_Button;

        /// <summary>
        /// Events
        /// </summary>
        public event ColorDropDownControl.ColorHandler OnSelection {
            add { m_OnColor += value; }
            remove { m_OnColor -= value; }
        }

        public static event ColorDropDownControl.GetColorHandler OnGetColor {
            add { m_OnGetColor += value; }
            remove { m_OnGetColor -= value; }
        }
        
        #region Constructors

        #region Public Constructors

        /// <summary>
        /// Leaves m_OnSelection null, so picks reach only OnSelection subscribers. It passes null
        /// to the control where the private constructor passes preset colors.
        /// </summary>
        public ColorDropDown() : base() {
           
            this.Renderer = ColorUtil.BB_RENDERER;

            m_Control = new ColorDropDownControl(null);
            m_Control.BackColor = ColorUtil.BB_COLOR_TABLE.ToolStripDropDownBackground;
            this.Items.Add(new ToolStripControlHost(m_Control));
            m_Control.OnSelection += ColorClick;
            m_Control.OnEyeDrop += Eyedropper_Click;
            this.Opening += new System.ComponentModel.CancelEventHandler(this.OpenEvent);
        }


        /// <summary>
        /// Same as the parameterless constructor, but stores pOnSelection, which then receives
        /// picks instead of any OnSelection subscribers.
        /// </summary>
        public ColorDropDown(ColorDropDownControl.ColorHandler pOnSelection)
            : base() {
            
            this.Renderer = ColorUtil.BB_RENDERER;

            m_Control = new ColorDropDownControl(null);
            m_Control.BackColor = ColorUtil.BB_COLOR_TABLE.ToolStripDropDownBackground;
            this.Items.Add(new ToolStripControlHost(m_Control));
            m_OnSelection = pOnSelection;
            m_Control.OnSelection += ColorClick;
            m_Control.OnEyeDrop += Eyedropper_Click;
            this.Opening += new System.ComponentModel.CancelEventHandler(this.OpenEvent);
        }

        /// <summary>
        /// Used only by the static helpers. pActiveColor is the button's back color when called
        /// from AttachClick, or the caller's value when called from Show.
        /// </summary>
        private ColorDropDown(BDropDownOptions pOptions, Color pActiveColor)
            : base() {
            // Each helper call builds a new picker, so the one built before is released here.
            if (m_HelperDropDown != null) {
                m_HelperDropDown.Dispose();
            }
            // Recorded before the rest of the setup, so the next helper call disposes this picker.
            m_HelperDropDown = this;
            
            this.Renderer = ColorUtil.BB_RENDERER;

            m_Control = new ColorDropDownControl(pOptions.GetPresetColors());
            m_Control.BackColor = ColorUtil.BB_COLOR_TABLE.ToolStripDropDownBackground;
            this.Items.Add(new ToolStripControlHost(m_Control));
            //Store the button
            m_Button = pOptions.GetButton();
            m_OnSelection = pOptions.GetOnSelection();
            //Set the options/parameters
            m_Control.SetTransparencyAllowed(pOptions.GetTransparentAllowed());
            m_Control.SetCustomColorAllowed(pOptions.GetCustomAllowed());
            m_Control.SetEyeDropperAllowed(pOptions.GetEyeDropperAllowed());
            m_Control.SetActiveColor(pActiveColor);
            //Finish setting-up the drop down control
            m_Control.OnSelection += ColorClick;
            m_Control.OnEyeDrop += Eyedropper_Click;
            this.Opening += new System.ComponentModel.CancelEventHandler(this.OpenEvent);
        }

        #endregion
        #endregion



        /// <summary>
        ///  Event Handlers
        /// </summary>
        /// <param name="pColor"></param>
        private void ColorClick(Color pColor) {
            // Closes first, so the drop-down is gone before any callback runs. If the button
            // already has this color, the method returns without calling back, so picking the
            // current color is not reported.
            this.Close(ToolStripDropDownCloseReason.CloseCalled);
            //Store the color in the button if it is set
            if (m_Button != null) {
                if (pColor == m_Button.BackColor)
                    return;

                m_Button.BackColor = pColor;
            }
            //Call the callback
            if (m_OnSelection != null) {
                m_OnSelection(pColor);
            }
            else if (m_OnColor != null) {
                m_OnColor(pColor);
            }
        }

        private void Eyedropper_Click() {
            this.Close(ToolStripDropDownCloseReason.CloseCalled);
            Color c;
            //Call the callback
            if (m_OnGetColor != null && m_OnGetColor(out c)) {
                if (m_Button != null) {
                    // Same rule as ColorClick: an unchanged button color suppresses the callback.
                    if (c == m_Button.BackColor)
                        return;

                    m_Button.BackColor = c;
                }
                //Call the callback
                if (m_OnSelection != null) {
                    m_OnSelection(c);
                }
                else if (m_OnColor != null) {
                    m_OnColor(c);
                }
            }

        }

        private void OpenEvent(object pSender, System.ComponentModel.CancelEventArgs e) {
            // Reapplied on every opening so the picker follows the shared color table's current
            // background; then the control runs its own opening step.
            m_Control.BackColor = ColorUtil.BB_COLOR_TABLE.ToolStripDropDownBackground;
            m_Control.OpenEvent();
            return;
        }


        /// <summary>
        /// These forward to the hosted control, so they can also be changed after construction.
        /// </summary>
        public bool TransparentAllowed { get { return m_Control.GetTransparencyAllowed(); } set { m_Control.SetTransparencyAllowed(value); } }
        public bool CustomAllowed { get { return m_Control.GetCustomColorAllowed(); } set { m_Control.SetCustomColorAllowed(value); } }
        public bool EyeDropperAllowed { get { return m_Control.GetEyeDropperAllowed(); } set { m_Control.SetEyeDropperAllowed(value); } }

        /// <summary>
        /// Sets the swatch's color.
        /// </summary>
        /// <param name="pColor"></param>
        public void SetActiveColor(Color pColor) {
            m_Control.SetActiveColor(pColor);
        }


        public static void AttachButton(Button pButton, bool pTransparentAllowed, bool pCustomAllowed, bool pEyeDropperAllowed, ColorDropDownControl.ColorHandler pOnSelection) {
            AttachButton(pButton, pTransparentAllowed, pCustomAllowed, pEyeDropperAllowed, null, pOnSelection);
        }


        /// <summary>
        /// The picker itself is built later, on each click, from the stored options.
        /// </summary>
        public static void AttachButton(Button pButton, bool pTransparentAllowed, bool pCustomAllowed, bool pEyeDropperAllowed, Color[] pColors, ColorDropDownControl.ColorHandler pOnSelection) {
            BDropDownOptions lOptions = new BDropDownOptions(pButton, pTransparentAllowed, pCustomAllowed, pEyeDropperAllowed, pColors, pOnSelection);
            // A button attached again replaces its stored options and keeps a single Click handler.
            m_mDropdownOptions[pButton] = lOptions;
            //Add on-click to the control
            pButton.Click -= new System.EventHandler(AttachClick);
            pButton.Click += new System.EventHandler(AttachClick);
            // The Disposed hook drops the button's entry, so the static dictionary does not keep
            // holding disposed buttons.
            pButton.Disposed -= new System.EventHandler(AttachDisposed);
            pButton.Disposed += new System.EventHandler(AttachDisposed);
        }

        private static void AttachDisposed(object pSender, EventArgs pEventArgs) {
            m_mDropdownOptions.Remove((Button)pSender);
        }

        private static void AttachClick(object pSender, EventArgs pEventArgs) {
            Button lButton = pSender as Button;
            // Looks up the options stored by AttachButton, and the button's current BackColor
            // becomes the picker's active color.
            BDropDownOptions lOptions = m_mDropdownOptions[lButton];
            //Show the drop down
            ColorDropDown lDropDown = new ColorDropDown(lOptions, lButton.BackColor);
            // Point (0, Height) in button coordinates places the picker just below the button's
            // left edge.
            lDropDown.Show(lButton, new Point(0, lButton.Height));
        }


        public static void Show(Control pControl, Point pLocation, bool pTransparentAllowed, bool pCustomAllowed, bool pEyeDropperAllowed, Color pActiveColor, ColorDropDownControl.ColorHandler pOnSelection) {
            // No button is stored, so ColorClick never compares or writes a back color, and every
            // pick goes to pOnSelection when it is given.
            BDropDownOptions lOptions = new BDropDownOptions(null, pTransparentAllowed, pCustomAllowed, pEyeDropperAllowed, null, pOnSelection);
            ColorDropDown lDropDown = new ColorDropDown(lOptions, pActiveColor);
            lDropDown.Show(pControl, pLocation);
        }

        /// <summary>
        /// Without a control, pLocation is taken as a screen position.
        /// </summary>
        public static void Show(Point pLocation, bool pTransparentAllowed, bool pCustomAllowed, bool pEyeDropperAllowed, Color pActiveColor, ColorDropDownControl.ColorHandler pOnSelection) {
            BDropDownOptions lOptions = new BDropDownOptions(null, pTransparentAllowed, pCustomAllowed, pEyeDropperAllowed, null, pOnSelection);
            ColorDropDown lDropDown = new ColorDropDown(lOptions, pActiveColor);
            lDropDown.Show(pLocation);
        }

        /// <summary>
        /// Unlike AttachButton, this opens once with an explicit active color and preset colors,
        /// and does not register the button for later clicks.
        /// </summary>
        public static void Show(Button pButton, bool pTransparentAllowed, bool pCustomAllowed, bool pEyeDropperAllowed, Color pActiveColor, Color[] pColors, ColorDropDownControl.ColorHandler pOnSelection) {
            BDropDownOptions lOptions = new BDropDownOptions(pButton, pTransparentAllowed, pCustomAllowed, pEyeDropperAllowed, pColors, pOnSelection);
            ColorDropDown lDropDown = new ColorDropDown(lOptions, pActiveColor);
            lDropDown.Show(pButton, new Point(0, pButton.Height));
        }




        /// <summary>
        /// Holds options for every attached button; an entry is removed when its button is disposed.
        /// </summary>
        private static Dictionary<Button, BDropDownOptions> m_mDropdownOptions = new Dictionary<Button, BDropDownOptions>();


        /// <summary>
        /// Read-only holder of the settings a helper-built picker needs, filled once through the
        /// constructor and read back through the getters.
        /// </summary>
        private class BDropDownOptions {
            private Button m_Button;
            private bool m_TransparentAllowed;
            private bool m_CustomAllowed;
            private bool m_EyeDropperDAllowed;
            private Color[] m_Colors;
            private ColorDropDownControl.ColorHandler m_OnSelection;
            
            public BDropDownOptions(Button pButton, bool pTransparentAllowed, bool pCustomAllowed, bool pEyeDropperDAllowed, Color[] pColors, ColorDropDownControl.ColorHandler pOnSelection) {
                m_Button = pButton;
                m_TransparentAllowed = pTransparentAllowed;
                m_CustomAllowed = pCustomAllowed;
                m_EyeDropperDAllowed = pEyeDropperDAllowed;
                m_Colors = pColors;
                m_OnSelection = pOnSelection;
            }

            public Button GetButton() { return m_Button; }
            public bool GetTransparentAllowed() { return m_TransparentAllowed; }
            public bool GetCustomAllowed() { return m_CustomAllowed; }
            public bool GetEyeDropperAllowed() { return m_EyeDropperDAllowed; }
            public Color[] GetPresetColors() { return m_Colors; }
            public ColorDropDownControl.ColorHandler GetOnSelection() { return m_OnSelection; }
        }
    }
}
