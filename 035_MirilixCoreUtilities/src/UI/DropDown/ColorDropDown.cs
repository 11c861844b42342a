using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

using Mirilix.Core.Utilities.Interop;

namespace Mirilix.Core.Utilities.UI.DropDown
{
    /// <summary>
    /// A simple drop down control allowing a user to select a custom color
    /// </summary>
    public class ColorDropDown : ToolStripDropDown
    {
        /// <summary>
        /// Handler for the drop down designed for inheriting classes.
        /// </summary>
        /// <param name="pSender">The sender(this).</param>
        public delegate void HandlerColorDropDown(ColorDropDown pSender);

        #region ColorDropDownOptions
        /// <summary>
        /// Class to handle options for a given button
        /// </summary>
        private class ColorDropDownOptions
        {
            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="pButton">The button to register options for</param>
            public ColorDropDownOptions(Button pButton, bool pTransparentAllowed, bool pCustomAllowed, bool pEyeDropperDAllowed, System.Drawing.Color[] pColors, ColorDropDownControl.ColorHandler pOnSelection)
            {
                this.m_oButton = pButton;
                this.m_bTransparentAllowed = pTransparentAllowed;
                this.m_bCustomAllowed = pCustomAllowed;
                this.m_bEyeDropperAllowed = pEyeDropperDAllowed;
                this.m_oColors = pColors;
                this.m_oOnSelection = pOnSelection;
            }

            /// <summary>
            /// Returns the button for the options
            /// </summary>
            public Button Button
            {
                get { return this.m_oButton; }
            }

            public bool TransparentAllowed
            {
                get { return this.m_bTransparentAllowed; }
                set { this.m_bTransparentAllowed = value; }
            }

            public bool CustomAllowed
            {
                get { return this.m_bCustomAllowed; }
                set { this.m_bCustomAllowed = value; }
            }

            public bool EyeDropperAllowed
            {
                get { return this.m_bEyeDropperAllowed; }
                set { this.m_bEyeDropperAllowed = value; }
            }

            public System.Drawing.Color[] Colors
            {
                get { return this.m_oColors; }
                set { this.m_oColors = value; }
            }

            public ColorDropDownControl.ColorHandler OnSelection
            {
                get { return this.m_oOnSelection; }
            }

            private Button m_oButton;
            private bool m_bTransparentAllowed;
            private bool m_bCustomAllowed;
            private bool m_bEyeDropperAllowed;
            private System.Drawing.Color[] m_oColors;
            private ColorDropDownControl.ColorHandler m_oOnSelection;
        } 
        #endregion

        #region Members

        /// <summary>
        /// Keyed by button and shared across all drop-downs. An entry is removed when its button
        /// is disposed.
        /// </summary>
        private static Dictionary<Button, ColorDropDownOptions> BUTTON_REGISTRY = new Dictionary<Button, ColorDropDownOptions>();
        /// <summary>
        /// One cached strike-through image shared by every transparent button; it is rebuilt
        /// whenever a button of a different client size needs it.
        /// </summary>
        private static Bitmap TRANSPARENT_BITMAP = null;
        /// <summary>
        /// The last drop-down built by the static helpers.
        /// </summary>
        private static ColorDropDown HELPER_DROP_DOWN = null;

        ColorDropDownControl m_oControl;

        /// <summary>
        /// A handler given at construction takes precedence over the OnSelection event, which fires
        /// only when no such handler exists.
        /// </summary>
        ColorDropDownControl.ColorHandler m_oOnSelection;
        private Button m_oButton;
        #endregion

        #region Memters (Public)
        public event ColorDropDownControl.ColorHandler OnSelection;
        public event HandlerColorDropDown OnProcessOpening;
        /// <summary>
        /// Static so any host can supply the eyedropper: it returns false when no color was picked,
        /// and no eyedropper result is reported while nobody subscribes.
        /// </summary>
        public static event ColorDropDownControl.GetColorHandler OnGetColor;
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public ColorDropDown()
        {
            m_oControl = new ColorDropDownControl(null);
            Items.Add(new ToolStripControlHost(m_oControl));
            m_oControl.OnSelection += new ColorDropDownControl.ColorHandler(m_oControl_OnSelection);
            m_oControl.OnEyeDrop += new Action(m_oControl_OnEyeDrop);
            this.Opening += new System.ComponentModel.CancelEventHandler(ColorDropDown_Opening);
            this.Closing += new ToolStripDropDownClosingEventHandler(ColorDropDown_Closing);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pOnSelection">
        /// Called when a color is selected or the eye dropper is used.
        /// </param>
        public ColorDropDown(ColorDropDownControl.ColorHandler pOnSelection)
        {
            m_oControl = new ColorDropDownControl(null);
            Items.Add(new ToolStripControlHost(m_oControl));
            this.m_oOnSelection = pOnSelection;
            m_oControl.OnSelection += new ColorDropDownControl.ColorHandler(m_oControl_OnSelection);
            m_oControl.OnEyeDrop += new Action(m_oControl_OnEyeDrop);
            this.Opening += new System.ComponentModel.CancelEventHandler(ColorDropDown_Opening);
            this.Closing += new ToolStripDropDownClosingEventHandler(ColorDropDown_Closing);
        }

        private ColorDropDown(ColorDropDownOptions pOptions, Color pActiveColor)
        {
            // Each helper call builds a new drop-down, so the one built before is released here.
            if (HELPER_DROP_DOWN != null)
            {
                HELPER_DROP_DOWN.Dispose();
            }
            HELPER_DROP_DOWN = this;
            m_oControl = new ColorDropDownControl(pOptions.Colors);
            Items.Add(new ToolStripControlHost(m_oControl));
            m_oButton = pOptions.Button;
            m_oOnSelection = pOptions.OnSelection;
            m_oControl.TransparentAllowed = pOptions.TransparentAllowed;
            m_oControl.CustomAllowed = pOptions.CustomAllowed;
            m_oControl.EyeDropperAllowed = pOptions.EyeDropperAllowed;
            m_oControl.SetActiveColor(pActiveColor);
            m_oControl.OnSelection += new ColorDropDownControl.ColorHandler(m_oControl_OnSelection);
            m_oControl.OnEyeDrop += new Action(m_oControl_OnEyeDrop);
            this.Opening += new System.ComponentModel.CancelEventHandler(ColorDropDown_Opening);
            this.Closing +=new ToolStripDropDownClosingEventHandler(ColorDropDown_Closing);
        }

        #endregion

        #region Event Handler
        /// <summary>
        /// Closes first so the popup is gone before callers react. When a button is attached and
        /// the chosen color equals its current BackColor, no callback fires, so picking the same
        /// color counts as no change.
        /// </summary>
        void m_oControl_OnSelection(Color pColor)
        {
            Close();
            if (m_oButton != null)
            {
                if (pColor != m_oButton.BackColor)
                {
                    m_oButton.BackColor = pColor;
                }
                else
                {
                    return;
                }
            }
            
            if (m_oOnSelection != null)
            {
                m_oOnSelection(pColor);
            }
            else if (OnSelection != null)
            {
                OnSelection(pColor);
            }
        }

        /// <summary>
        /// Follows the same close, compare and notify order as a normal selection, but only when
        /// the OnGetColor provider reports a color.
        /// </summary>
        void m_oControl_OnEyeDrop()
        {
            Close();
            Color oColor;
            if (OnGetColor != null && OnGetColor(out oColor))
            {
                if (m_oButton != null)
                {
                    if (oColor != m_oButton.BackColor)
                    {
                        m_oButton.BackColor = oColor;
                    }
                    else
                    {
                        return;
                    }
                }
                
                if (m_oOnSelection != null)
                {
                    m_oOnSelection(oColor);
                }
                else if (OnSelection != null)
                {
                    OnSelection(oColor);
                }
            }
        }
        /// <summary>
        /// Subscribers to OnProcessOpening run before the inner control prepares itself, so option
        /// changes they make there are seen by ProcessOpening.
        /// </summary>
        void ColorDropDown_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (OnProcessOpening != null)
            {
                OnProcessOpening(this);
            }
            m_oControl.ProcessOpening();
        }

        /// <summary>
        /// When focus leaves the app but the foreground window is still the owner's form, the close
        /// is cancelled. This keeps a click back on the drop-down's own form from dismissing it.
        /// </summary>
        void ColorDropDown_Closing(object sender, ToolStripDropDownClosingEventArgs e)
        {
            //Prevent it from closing if you click on the dropdown again.
            if (e.CloseReason == ToolStripDropDownCloseReason.AppFocusChange)
            {
                ToolStripItem oFirst = this.OwnerItem;
                if (oFirst != null)
                {
                    // Assumes the owner item has a current parent inside a form; otherwise
                    // FindForm yields null and reading Handle throws.
                    Form oParentForm = oFirst.GetCurrentParent().FindForm();

                    if (User32.GetForegroundWindow() == oParentForm.Handle)
                    {
                        e.Cancel = true;
                    }
                }
            }
        }
        #endregion

        #region Methods
        public bool TransparentAllowed
        {
            get { return m_oControl.TransparentAllowed; }
            set
            {
                m_oControl.TransparentAllowed = value;
            }
        }

        public bool CustomAllowed
        {
            get { return m_oControl.CustomAllowed; }
            set
            {
                m_oControl.CustomAllowed = value;
            }
        }

        public bool EyeDropperAllowed
        {
            get { return m_oControl.EyeDropperAllowed; }
            set
            {
                m_oControl.EyeDropperAllowed = value;
            }
        }

        /// <summary>
        /// Set the active color
        /// </summary>
        /// <param name="pColor">
        /// Color to be active. Nullable type, set to Null if no active color (Transparent). 
        /// </param>
        public void SetActiveColor(Color? pColor)
        {
            m_oControl.SetActiveColor(pColor);
        }

        /// <summary>
        /// Attaches a button instance to show the drop down on press
        /// </summary>
        public static void AttachButton(Button pButton, bool pTransparentAllowed, bool pCustomAllowed, bool pEyeDropperAllowed, ColorDropDownControl.ColorHandler pOnSelection)
        {
            AttachButton(pButton, pTransparentAllowed, pCustomAllowed, pEyeDropperAllowed, null, pOnSelection);
        }

        /// <summary>
        /// Attaches a button instance to show the drop down on press
        /// </summary>
        public static void AttachButton(Button pButton, bool pTransparentAllowed, bool pCustomAllowed, bool pEyeDropperAllowed, Color[] pColors, ColorDropDownControl.ColorHandler pOnSelection)
        {
            ColorDropDownOptions oOptions = new ColorDropDownOptions(pButton, pTransparentAllowed, pCustomAllowed, pEyeDropperAllowed, pColors, pOnSelection);
            // Re-attaching the same button replaces its options and keeps a single Click handler.
            BUTTON_REGISTRY[pButton] = oOptions;
            pButton.Click -= new EventHandler(pButton_Click);
            pButton.Click += new EventHandler(pButton_Click);
            pButton.Disposed -= new EventHandler(pButton_Disposed);
            pButton.Disposed += new EventHandler(pButton_Disposed);
            // The strike-through image is kept in step with BackColor only for buttons that allow
            // transparency.
            if (pTransparentAllowed)
            {
                pButton.BackColorChanged -= new EventHandler(pButton_BackColorChanged);
                pButton.BackColorChanged += new EventHandler(pButton_BackColorChanged);
                UpdateButtonTransparentImage(pButton);
            }
        }

        private static void pButton_Disposed(object sender, EventArgs e)
        {
            BUTTON_REGISTRY.Remove((Button)sender);
        }

        private static void pButton_BackColorChanged(object sender, EventArgs e)
        {
            UpdateButtonTransparentImage(sender as Button);
        }

        private static void UpdateButtonTransparentImage(Button pButton)
        {
            Color oColor = pButton.BackColor;
            // Compares ARGB values because a Color built from the same components is not equal to
            // the named Color.Transparent.
            if (oColor.ToArgb() == Color.Transparent.ToArgb())
            {
                int nWidth = pButton.ClientSize.Width;
                int nHeight = pButton.ClientSize.Height;
                if (TRANSPARENT_BITMAP == null || TRANSPARENT_BITMAP.Width != nWidth || TRANSPARENT_BITMAP.Height != nHeight)
                {
                    TRANSPARENT_BITMAP = new Bitmap(nWidth, nHeight);
                    Graphics oGraph = Graphics.FromImage(TRANSPARENT_BITMAP);
                    oGraph.Clear(Color.Transparent);
                    oGraph.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                    Pen oPen = new Pen(Color.Red, 2);
                    // Draws a red diagonal from the top-right to the bottom-left corner to mark
                    // "no color".
                    oGraph.DrawLine(oPen, nWidth - 1, 0, 0, nHeight - 1);
                    oPen.Dispose();
                    oGraph.Dispose();
                }
                pButton.Image = TRANSPARENT_BITMAP;
            }
            else
            {
                pButton.Image = null;
            }
        }

        /// <summary>
        /// Updates the options for a registered button.
        /// </summary>
        public static void UpdateButtonOptions(Button pButton, bool pTransparentAllowed, bool pCustomAllowed, bool pEyeDropperAllowed)
        {
            ColorDropDownOptions oOptions;
            // Unregistered buttons are ignored. Changes take effect on the next press, because
            // each press builds a new drop-down from these options.
            BUTTON_REGISTRY.TryGetValue(pButton, out oOptions);
            if (oOptions != null)
            {
                oOptions.TransparentAllowed = pTransparentAllowed;
                oOptions.CustomAllowed = pCustomAllowed;
                oOptions.EyeDropperAllowed = pEyeDropperAllowed;                
            }
        }

        /// <summary>
        /// Updates the colors for a registered button.
        /// </summary>
        /// <param name="pButton">Button to be updated </param>
        /// <param name="pColors">The colors to be used instead of the default</param>                
        public static void UpdateButtonColors(Button pButton, Color[] pColors)
        {
            // A null button is ignored here, unlike UpdateButtonOptions, where a null key makes
            // TryGetValue throw.
            if (pButton != null)
            {
                ColorDropDownOptions oOptions;
                BUTTON_REGISTRY.TryGetValue(pButton, out oOptions);
                if (oOptions != null)
                {
                    oOptions.Colors = pColors;
                }
            }
        }

        private static void pButton_Click(object sender, EventArgs e)
        {
            Button oButton = sender as Button;
            // Throws if the button was not registered through AttachButton. The button's current
            // BackColor becomes the highlighted color.
            ColorDropDown oDropDown = new ColorDropDown(BUTTON_REGISTRY[oButton], oButton.BackColor);
            oDropDown.Show(oButton, new Point(0, oButton.Height));
        }

        /// <summary>
        /// Shows the drop down at the specified point.
        /// </summary>
        /// <param name="pControl">Control to reference the location.</param>
        /// <param name="pLocation">Location to place the drop down</param>
        /// <param name="pTransparentAllowed">Allow transparency option</param>
        /// <param name="pCustomAllowed">Allow custom dialog</param>
        /// <param name="pEyeDropperAllowed">Allow eyedropper</param>
        /// <param name="pActiveColor">Color to highlight</param>
        /// <param name="pOnSelection">Delegate handling color selection (result)</param>
        public static void Show(Control pControl, Point pLocation, bool pTransparentAllowed, bool pCustomAllowed, bool pEyeDropperAllowed, Color pActiveColor, ColorDropDownControl.ColorHandler pOnSelection)
        {
            // With no button, selection never updates a BackColor and every pick, even a repeated
            // color, is reported.
            ColorDropDownOptions oColorDropDownOptions = new ColorDropDownOptions(null, pTransparentAllowed, pCustomAllowed, pEyeDropperAllowed, null, pOnSelection);
            ColorDropDown oDropDown = new ColorDropDown(oColorDropDownOptions, pActiveColor);
            oDropDown.Show(pControl, pLocation);
        }

        /// <summary>
        /// Shows the drop down at the specified point.
        /// </summary>
        /// <param name="pLocation">Location to place the drop down</param>
        /// <param name="pTransparentAllowed">Allow transparency option</param>
        /// <param name="pCustomAllowed">Allow custom dialog</param>
        /// <param name="pEyeDropperAllowed">Allow eyedropper</param>
        /// <param name="pActiveColor">Color to highlight</param>
        /// <param name="pOnSelection">Delegate handling color selection (result)</param>
        public static void Show(Point pLocation, bool pTransparentAllowed, bool pCustomAllowed, bool pEyeDropperAllowed, Color pActiveColor, ColorDropDownControl.ColorHandler pOnSelection)
        {
            ColorDropDownOptions oColorDropDownOptions = new ColorDropDownOptions(null, pTransparentAllowed, pCustomAllowed, pEyeDropperAllowed, null, pOnSelection);
            ColorDropDown oDropDown = new ColorDropDown(oColorDropDownOptions, pActiveColor);
            oDropDown.Show(pLocation);
        }

        /// <summary>
        /// Shows the drop down at the specified point.
        /// </summary>
        /// <param name="pButton">Button to reference the location.</param>
        /// <param name="pTransparentAllowed">Allow transparency option</param>
        /// <param name="pCustomAllowed">Allow custom dialog</param>
        /// <param name="pEyeDropperAllowed">Allow eyedropper</param>
        /// <param name="pActiveColor">Color to highlight</param>
        /// <param name="pColors">Array of colors to choose from</param>
        /// <param name="pOnSelection">Delegate handling color selection (result)</param>
        public static void Show(Button pButton, bool pTransparentAllowed, bool pCustomAllowed, bool pEyeDropperAllowed, Color pActiveColor, Color[] pColors, ColorDropDownControl.ColorHandler pOnSelection)
        {
            // The button is not registered, so this drop-down is one-off, but picks still update
            // the button's BackColor and skip unchanged colors.
            ColorDropDownOptions oColorDropDownOptions = new ColorDropDownOptions(pButton, pTransparentAllowed, pCustomAllowed, pEyeDropperAllowed, pColors, pOnSelection);
            ColorDropDown oDropDown = new ColorDropDown(oColorDropDownOptions, pActiveColor);
            oDropDown.Show(pButton, new Point(0, pButton.Height));
        }
        #endregion
    }
}
