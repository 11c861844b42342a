/*
 * Color picker drop-down that hosts a ColorDropDownControl and reports the picked color to a
 * callback. AttachButton stores a button's options in a static map. Each click on that button
 * builds a new drop-down from those options and shows it under the button, and the static Show
 * does the same for any control and point. Building through these paths disposes the previous
 * drop-down held in g_oHelperDropDown, so at most one built this way is alive. On selection the
 * drop-down closes, updates the target button's BackColor, and invokes the stored callback or, if
 * there is none, the OnSelection event.
 */
namespace Mirilix.Redline.Support.Annotations.DropDown
{
    using Redline = Mirilix.Framework.Redline;
    using Mirilix.Utilities.GUI.Support;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public class ColorDropDown : ToolStripDropDown
    {
        /// <summary>
        /// Static map from each attached button to its options. A button attached a second time
        /// replaces its entry; a disposed button leaves the map.
        /// </summary>
        private static Dictionary<Button, ColorDropDownOptions> g_oDropDownPreferences = new Dictionary<Button, ColorDropDownOptions>();
        /// <summary>
        /// The last drop-down built by AttachButton's click or Show.
        /// </summary>
        private static ColorDropDown g_oHelperDropDown = null;
        /// <summary>
        /// Subscribers of the OnSelection event; they are invoked only when no options callback is
        /// set.
        /// </summary>
        private ColorDropDownControl.ColorHandler m_delgOnSelection;
        private ColorDropDownControl m_pControl;
        /// <summary>
        /// Callback taken from the options; when set, it is used instead of the event.
        /// </summary>
        private ColorDropDownControl.ColorHandler m_pOnSelection;
        /// <summary>
        /// Null for the public constructor and for Show, so those skip both the button update and
        /// the same-color check.
        /// </summary>
        private Button m_pTargetButton;

        public event ColorDropDownControl.ColorHandler OnSelection
        {
            add
            {
                this.m_delgOnSelection = (ColorDropDownControl.ColorHandler)Delegate.Combine(this.m_delgOnSelection, value);
            }
            remove
            {
                this.m_delgOnSelection = (ColorDropDownControl.ColorHandler)Delegate.Remove(this.m_delgOnSelection, value);
            }
        }

        /// <summary>
        /// Public form: no preset colors, no target button and no callback, so picks reach only
        /// OnSelection subscribers. It does not touch g_oHelperDropDown.
        /// </summary>
        public ColorDropDown(Redline pRedline)
        {
            this.Renderer = ColorUtil.BB_RENDERER;
            this.m_pControl = new ColorDropDownControl(pRedline, null);
            this.m_pControl.BackColor = ((ProfessionalColorTable)ColorUtil.BB_COLOR_TABLE).ToolStripDropDownBackground;
            this.Items.Add(new ToolStripControlHost(this.m_pControl));
            this.m_pControl.OnSelection += new ColorDropDownControl.ColorHandler(this.m_pControl_OnSelection);
            base.Opening += new CancelEventHandler(this.ColorDropDown_Opening);
        }

        private ColorDropDown(Redline pRedline, ColorDropDownOptions pOptions)
        {
            // Each call builds a new drop-down, so the one built before is released here.
            if (g_oHelperDropDown != null)
            {
                g_oHelperDropDown.Dispose();
            }
            g_oHelperDropDown = this;
            this.Renderer = ColorUtil.BB_RENDERER;
            // Colors may be null, as passed by the shorter AttachButton overload and by Show.
            this.m_pControl = new ColorDropDownControl(pRedline, pOptions.Colors);
            this.m_pControl.BackColor = ((ProfessionalColorTable)ColorUtil.BB_COLOR_TABLE).ToolStripDropDownBackground;
            this.Items.Add(new ToolStripControlHost(this.m_pControl));
            this.m_pTargetButton = pOptions.Button;
            this.m_pOnSelection = pOptions.OnSelection;
            this.m_pControl.ShowTransparent = pOptions.TransparentAllowed;
            this.m_pControl.ShowCustomColor = pOptions.CustomAllowed;
            this.m_pControl.OnSelection += new ColorDropDownControl.ColorHandler(this.m_pControl_OnSelection);
            base.Opening += new CancelEventHandler(this.ColorDropDown_Opening);
        }

        /// <summary>
        /// Shorthand that passes no color list.
        /// </summary>
        public static void AttachButton(Button pButton, bool pTransparentAllowed, bool pCustomAllowed, ColorDropDownControl.ColorHandler pOnSelection)
        {
            AttachButton(pButton, pTransparentAllowed, pCustomAllowed, null, pOnSelection);
        }

        public static void AttachButton(Button pButton, bool pTransparentAllowed, bool pCustomAllowed, Color[] pColors, ColorDropDownControl.ColorHandler pOnSelection)
        {
            ColorDropDownOptions options = new ColorDropDownOptions(pButton, pTransparentAllowed, pCustomAllowed, pColors, pOnSelection);
            // Indexer assignment replaces any earlier options for the same button instead of
            // throwing.
            g_oDropDownPreferences[pButton] = options;
            // Removing before adding keeps a single subscription per handler when a button is
            // attached repeatedly, so one click opens one drop-down.
            pButton.Click -= pButton_Click;
            pButton.Click += pButton_Click;
            pButton.Disposed -= pButton_Disposed;
            pButton.Disposed += pButton_Disposed;
        }

        /// <summary>
        /// Drops the disposed button from the static map, which otherwise keeps a reference to it.
        /// </summary>
        private static void pButton_Disposed(object sender, EventArgs e)
        {
            g_oDropDownPreferences.Remove((Button)sender);
        }

        /// <summary>
        /// Runs before every opening: reapplies the background from the shared color table and
        /// calls Reset on the hosted control.
        /// </summary>
        private void ColorDropDown_Opening(object sender, CancelEventArgs e)
        {
            this.m_pControl.BackColor = ((ProfessionalColorTable)ColorUtil.BB_COLOR_TABLE).ToolStripDropDownBackground;
            this.m_pControl.Reset();
        }

        /// <summary>
        /// Closes first, then compares. When the picked color equals the target button's current
        /// BackColor, neither the callback nor the event runs. For example, with a red button,
        /// picking red reports nothing, while picking blue turns the button blue and reports blue.
        /// </summary>
        private void m_pControl_OnSelection(Color pColor)
        {
            this.Close(ToolStripDropDownCloseReason.CloseCalled);
            if (this.m_pTargetButton != null)
            {
                if (pColor == this.m_pTargetButton.BackColor)
                {
                    return;
                }
                this.m_pTargetButton.BackColor = pColor;
            }
            if (this.m_pOnSelection != null)
            {
                this.m_pOnSelection(pColor);
                return;
            }
            if (this.m_delgOnSelection != null)
            {
                this.m_delgOnSelection(pColor);
            }
        }

        /// <summary>
        /// Looks the options up by sender; the entry exists while the button is attached and not
        /// disposed. (0, Height) in the button's coordinates places the drop-down just below its
        /// lower-left corner.
        /// </summary>
        private static void pButton_Click(object sender, EventArgs e)
        {
            Button pButton = sender as Button;
            ColorDropDownOptions options = g_oDropDownPreferences[pButton];
            ColorDropDown colorDropDown = new ColorDropDown(Redline.Core, options);
            colorDropDown.Show(pButton, new Point(0, pButton.Height));
        }

        /// <summary>
        /// With no target button, every pick goes to pOnSelection, whatever color it is.
        /// </summary>
        public static void Show(Control pControl, Point pLocation, bool pTransparentAllowed, bool pCustomAllowed, ColorDropDownControl.ColorHandler pOnSelection)
        {
            ColorDropDownOptions pOptions = new ColorDropDownOptions(null, pTransparentAllowed, pCustomAllowed, null, pOnSelection);
            ColorDropDown colorDropDown = new ColorDropDown(Redline.Core, pOptions);
            colorDropDown.Show(pControl, pLocation);
        }

        /// <summary>
        /// These properties pass through to the hosted control, so a change applies to this
        /// instance only.
        /// </summary>
        internal bool TransparentAllowed
        {
            get
            {
                return this.m_pControl.ShowTransparent;
            }
            set
            {
                this.m_pControl.ShowTransparent = value;
            }
        }

        internal bool CustomAllowed
        {
            get
            {
                return this.m_pControl.ShowCustomColor;
            }
            set
            {
                this.m_pControl.ShowCustomColor = value;
            }
        }

        /// <summary>
        /// Immutable record of the arguments given to AttachButton or Show, read when each
        /// drop-down is built.
        /// </summary>
        private class ColorDropDownOptions
        {
            private readonly Button m_pButton;
            private readonly bool m_pCustomAllowed;
            private readonly Color[] m_pstrColors;
            private readonly ColorDropDownControl.ColorHandler m_pstrOnSelection;
            private readonly bool m_pTransparentAllowed;

            public ColorDropDownOptions(Button pButton, bool pTransparentAllowed, bool pCustomAllowed, Color[] pColors, ColorDropDownControl.ColorHandler pOnSelection)
            {
                this.m_pButton = pButton;
                this.m_pTransparentAllowed = pTransparentAllowed;
                this.m_pCustomAllowed = pCustomAllowed;
                this.m_pstrColors = pColors;
                this.m_pstrOnSelection = pOnSelection;
            }

            public Button Button
            {
                get
                {
                    return this.m_pButton;
                }
            }

            public bool TransparentAllowed
            {
                get
                {
                    return this.m_pTransparentAllowed;
                }
            }

            public bool CustomAllowed
            {
                get
                {
                    return this.m_pCustomAllowed;
                }
            }

            public Color[] Colors
            {
                get
                {
                    return this.m_pstrColors;
                }
            }

            public ColorDropDownControl.ColorHandler OnSelection
            {
                get
                {
                    return this.m_pstrOnSelection;
                }
            }
        }
    }
}
