/*
 * A menu item that can show a pin icon at its right edge and open a separate pin drop-down from
 * it. Two static handlers, set through SetPinHandlers, decide whether an item ID may be pinned and
 * supply that drop-down. Mouse events track hover and press on PinRectangle. Releasing on the pin
 * swaps the item's DropDown for the handler's menu, and OnDropDownClosed removes it again. OnPaint
 * draws the pin after the base paint. A press on the pin also cancels the parent menu's item-click
 * closing.
 */
using System;
using System.Reflection;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Core.Utilities.UI.Support;
using Mirilix.Windows.UI.Themes;

namespace Mirilix.Windows.UI.WinForms.Controls
{
    public class NorraReltripMenuItemPinnable : NorraReltripMenuItem
    {
        #region Static members

        public delegate Boolean CanPinHandler(String pFeature);
        public delegate ToolStripDropDownMenu PinGetDropDownHandler(String pFeature);

        private static CanPinHandler Private_CanPin;
        private static PinGetDropDownHandler Private_GetPinDropDown;
        private static Image PIN_IMAGE;
        private static Pen _penHilite;

        public static void SetPinHandlers(CanPinHandler pPinHandler, PinGetDropDownHandler pGetPinDropDown)
        {
            // This throws once either stored handler is non-null. Each call that passes the check
            // also hooks the static theme handler.
            if (Private_CanPin != null || Private_GetPinDropDown != null)
                throw new Exception("Pin Handlers can be assigned only once");

            Private_CanPin = pPinHandler;
            Private_GetPinDropDown = pGetPinDropDown;

            BBTheme.ThemeChanged += BBTheme_ThemeChanged;
        }

	    private static void BBTheme_ThemeChanged(object sender, EventArgs e)
	    {
		    // Disposing the shared pen makes HilitePen build a new one in the new theme's colour,
		    // and the pin image is reloaded from the new theme.
		    _penHilite?.Dispose();
		    _penHilite = null;
		    PIN_IMAGE = BBTheme.Theme.Images.Pin;
	    }

        public static Boolean CanPin(String pFeature)
        {
            // With no handler set, nothing can be pinned; GetPinDropDown likewise returns null.
            return Private_CanPin != null ? Private_CanPin(pFeature) : false;
        }

        public static ToolStripDropDown GetPinDropDown(String pFeature)
        {
            return Private_GetPinDropDown != null ? Private_GetPinDropDown(pFeature) : null;
        }

        #endregion Static members

        #region Member variables

        private String m_sID;

        private Boolean m_bShowPinIcon;
        private Boolean m_bPinHighlighted;
        private Boolean m_bPinMouseDown;

        private ToolStripDropDown m_oParent;

        private Boolean m_bOverrideHasDropDownItems;

        private Boolean m_bDropDownIsPin;

        #endregion Member variables

        #region Designer generated constructor

		public NorraReltripMenuItemPinnable(string pText, string imageName, string pID) : base(pText, imageName)
        {
            m_sID = pID;

            m_bShowPinIcon = false;
            m_bPinHighlighted = false;
            m_bPinMouseDown = false;

            m_oParent = null;

            m_bOverrideHasDropDownItems = false;
            m_bDropDownIsPin = false;
        }
        #endregion Designer generated constructor

        #region Properties

		public Boolean ShowPinIcon => m_bShowPinIcon;

		protected override bool ShowKeyboardCues => base.ShowKeyboardCues;

        public Rectangle PinRectangle
        {
            get
            {
                try
                {
                    if (FormsUtil.IsHiRes)
                    {
                        if (Owner is ToolStripDropDownMenu)
                        {
                            // This reads the owner menu's non-public TextRectangle by reflection.
                            // The pin is a square 75% as wide as the space right of the text,
                            // centred vertically. For example, a width of 200 with text ending at
                            // 170 gives 22, and a height of 30 puts it at top 4. Any failure falls
                            // through to the fixed layout below.
                            var tdText = (Rectangle)((ToolStripDropDownMenu)Owner).GetType()
                                                                     .GetProperty("TextRectangle", BindingFlags.NonPublic | BindingFlags.Instance)
                                                                     .GetValue(Owner, null);
                            var cx = (int)((Width - tdText.Right) * 0.75f);
                            return new Rectangle(tdText.Right, (Height - cx) / 2, cx, cx);
                        }
                    }
                }
                catch
                {
                }

                var size = Size;
                var sizeImage = FormsUtil.ImageScalingSizeSmall;
                // The pin is right-aligned with half the spare height as margin. For example, a
                // 200x24 item and a 16x16 image give offset 8 and the rectangle (180, 4, 16, 16).
                var offset = size.Height - sizeImage.Height;
                return new Rectangle(size.Width - sizeImage.Width - offset / 2, offset / 2, sizeImage.Width, sizeImage.Height);
            }
        }

        private Pen HilitePen
        {
            get
            {
                // The pen is static and shared by every instance, created lazily in the current
                // theme's blue.
                if (_penHilite == null)
                {
                    _penHilite = new Pen(Theme.MirilixBlueColor);
                }

                return _penHilite;
            }
        }

        #endregion Properties

        #region Methods
        public void DrawPinWidget(Graphics pGraphics)
        {
            // bSubmenu holds while the handler's pin drop-down with items is attached, so the pin
            // stays drawn and outlined even when not hovered.
            var bSubmenu = m_bDropDownIsPin && DropDown != null && DropDown.Items.Count > 0;
            if (m_bShowPinIcon || bSubmenu)
            {
                // Until a theme change sets it, the shared image is fetched lazily here.
                if (PIN_IMAGE == null)
                {
                    PIN_IMAGE = Theme.Images.Pin;
                }

                var rcPin = PinRectangle;

                if (m_bPinHighlighted || bSubmenu)
                {
                    pGraphics.DrawRectangle(HilitePen, rcPin);
                }

                pGraphics.DrawImage(PIN_IMAGE, rcPin);
            }
        }
        #endregion Methods

        #region Overridden methods
        protected override void OnParentChanged(ToolStrip oldParent, ToolStrip newParent)
        {
            base.OnParentChanged(oldParent, newParent);

            // Only ToolStripDropDown parents are tracked. The old subscription is removed first,
            // so an item moved between menus listens only to its current one.
            if (m_oParent != null)
            {
                m_oParent.Closing -= m_oParent_Closing;
            }

            m_oParent = newParent as ToolStripDropDown;
            if (m_oParent != null)
            {
                m_oParent.Closing += m_oParent_Closing;
            }
        }

        private void m_oParent_Closing(Object sender, ToolStripDropDownClosingEventArgs e)
        {
            // A parent closing for an item click is cancelled while the pin is shown and pressed,
            // keeping the menu open; any other close hides the pin.
            if (m_bShowPinIcon && m_bPinMouseDown && e.CloseReason == ToolStripDropDownCloseReason.ItemClicked)
			{
				e.Cancel = true;
			}
            else
			{
				m_bShowPinIcon = false;
			}
		}

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);

            // Each hover asks the pin handler again for this item's ID.
            m_bShowPinIcon = (Private_CanPin != null) ? Private_CanPin(m_sID) : false;
            if (m_bShowPinIcon)
            {
                Invalidate();
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);

            if (m_bShowPinIcon)
            {
                m_bShowPinIcon = false;
                Invalidate();
            }

            // Leaving the item drops any highlight and pending press, so a press cannot complete
            // after the pointer returns.
            m_bPinHighlighted = false;
            m_bPinMouseDown = false;
        }

        protected override void OnMouseMove(MouseEventArgs mea)
        {
            base.OnMouseMove(mea);

            if (m_bShowPinIcon)
            {
                var rcPin = PinRectangle;
                var bHit = rcPin.Contains(mea.Location);
                // The item repaints only when the pointer crosses into or out of the pin.
                if (bHit != m_bPinHighlighted)
                {
                    m_bPinHighlighted = bHit;
                    Invalidate();
                }
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            if (m_bShowPinIcon)
            {
                var rcPin = PinRectangle;
                if (rcPin.Contains(e.Location))
                {
                    // A press counts only when it starts inside the pin.
                    m_bPinMouseDown = true;
                }
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            Boolean bClickConsumed = false;

            if (m_bShowPinIcon && m_bPinMouseDown)
            {
                var rcPin = PinRectangle;
                // The release must also land inside the pin; otherwise the normal mouse-up path
                // runs.
                if (rcPin.Contains(e.Location))
                {
                    bClickConsumed = true;

                    if (Private_GetPinDropDown != null)
                    {
                        var oDropDown = Private_GetPinDropDown(m_sID);
                        if (oDropDown != null)
                        {
                            // The flag marks DropDown as the handler's menu, which
                            // HasDropDownItems and OnDropDownClosed rely on.
                            m_bDropDownIsPin = true;
                            DropDown = oDropDown;
                            ShowDropDown();
                        }
                    }
                }
            }


            // A release consumed by the pin skips the item's normal mouse-up handling.
            if (!bClickConsumed)
            {
                base.OnMouseUp(e);
            }

            // The flag is cleared last, so it is still set during base.OnMouseUp.
            m_bPinMouseDown = false;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // During painting only, HasDropDownItems reports false while a pin drop-down is
            // attached, so the base paint treats the item as having no submenu. The finally block
            // restores the value even if painting throws.
            m_bOverrideHasDropDownItems = true;
            try
            {
                base.OnPaint(e);
                DrawPinWidget(e.Graphics);
            }
            finally
            {
                m_bOverrideHasDropDownItems = false;
            }
        }

        public override Boolean HasDropDownItems => m_bDropDownIsPin && m_bOverrideHasDropDownItems ? false : base.HasDropDownItems;

		protected override void OnDropDownClosed(EventArgs e)
        {
            base.OnDropDownClosed(e);

            if (m_bDropDownIsPin)
            {
                // The pin menu is detached once it closes, so the item returns to having no
                // drop-down of its own.
                DropDown = null;
                m_bDropDownIsPin = false;
            }
        }

        protected override void OnClick(EventArgs e)
        {
            // Clicks are ignored while a pin press is in progress.
            if (!m_bPinMouseDown)
            {
                base.OnClick(e);
            }
        }

		public String ID => m_sID;

		#endregion Overridden methods
    }
}
