namespace Mirilix.Utilities.GUI.Support
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using Mirilix.Utilities.GUI.Bar;
    using Mirilix.Utilities.Properties;
    using System.Reflection;

    /// <summary>
    /// In the application context <see cref="ToolStripMenuItemPinnable" /> instances should only appear
    /// within <see cref="ButtonBarDropDown"/> containers.
    /// </summary>
    public class ToolStripMenuItemPinnable : ToolStripMenuItem
    {
        public delegate bool CanPinHandler(string pFeature);
        private static CanPinHandler s_pinHandler;

        public delegate ToolStripDropDownMenu PinGetDropDownHandler(string pFeature);
        private static PinGetDropDownHandler s_pinGetDropDown;

        private static Image s_PinImage;

        /// <summary>
        /// This function must be called before any <see cref="CanPin"/> or <see cref="GetPinDropDown"/> methods will
        /// be used.  This may only be set once.
        /// </summary>
        /// <param name="pPinHandler">Pinning handler.</param>
        /// <param name="pGetPinDropDown">Pin drop down handler.</param>
        /// <exception cref="Exception"> either handler is already set.</exception>
        public static void SetPinHandlers(CanPinHandler pPinHandler, PinGetDropDownHandler pGetPinDropDown)
        {
            // Either handler being set blocks a second call. The pair can only be set once, even
            // when one of them was null.
            if (s_pinHandler != null || s_pinGetDropDown != null)
                throw new Exception("Handler already set");

            s_pinHandler = pPinHandler;
            s_pinGetDropDown = pGetPinDropDown;
        }

        public static bool CanPin(string pFeature)
        {
            // Without a handler nothing can be pinned.
            return (s_pinHandler == null ? false : s_pinHandler(pFeature));
        }

        /// <summary>
        /// If there is a pin-able dropdown associated with the given feature returns it.
        /// </summary>
        /// <param name="pFeature">Feature to examine for a pinning uri.</param>
        /// <returns>An instance of a <see cref="ToolStripDropDownMenu"/> or <c>null</c>.</returns>
        public static ToolStripDropDown GetPinDropDown(string pFeature)
        {
            if (s_pinGetDropDown != null)
                return s_pinGetDropDown(pFeature);

            return null;
        }

        public ToolStripMenuItemPinnable(string pText, Image pImage, string pID) :
            base(pText, pImage)
        {
            m_featureId = pID;
            m_isHoverPinned = false;
            m_isMouseHovering = false;
            m_isMouseDownPinned = false;
            m_pinDropDown = null;
            m_isInGetHasDropDown = false;
            m_isPinDropDown = false;
        }

        #region Private Fields

        /// <summary>
        /// Not static so behavior can be extended to other menu items.
        /// </summary>
        private readonly string m_featureId;

        /// <summary>
        /// Tracks whether the drop down button image should be rendered.
        /// </summary>
        private bool m_isHoverPinned;

        /// <summary>
        /// Tracks whether the mouse is over the drop down button image area.
        /// </summary>
        private bool m_isMouseHovering;

        /// <summary>
        /// Tracks whether the mouse was pressed on the drop down button image area.
        /// </summary>
        private bool m_isMouseDownPinned;

        /// <summary>
        /// The owning, parent tool strip value
        /// </summary>
        private ToolStripDropDown m_pinDropDown;

        private bool m_isInGetHasDropDown;

        private bool m_isPinDropDown;

        #endregion

        #region Public Properties

        /// <summary>
        /// Whether or not the "pin" icon (usually a push-pin) should be drawn.
        /// </summary>
        public bool ShowPinIcon
        {
            get { return m_isHoverPinned; }
        }

        protected override bool ShowKeyboardCues
        {
            get
            {
                // Keyboard cues are forced only when the owning drop-down is a ButtonBarDropDown
                // that requests them.
                ButtonBarDropDown bbdd = m_pinDropDown as ButtonBarDropDown;
                if (bbdd != null)
                {
                    if (bbdd.ForceKeyboardCues)
                        return true;
                }

                return base.ShowKeyboardCues;
            }
        }

        /// <summary>
        /// The bounding rectangle of the clickable area of our “pin,” drawn in a special way. Not really a
        /// rectangle since it may be circular. If none is to be drawn, will return the empty Rectangle.
        /// </summary>
        public Rectangle PinRectangle
        {
            get
            {
                try
                {
                    // Since this is really a quick workaround a few shortcuts will be utilized.  Likely that the parent is a <see cref="ToolStripDropDownMenu"/>
                    // or one of a few other possibilities if extended as such:
                    //
                    //      a) <see cref="ToolStripAutoHideDropDownMenu" />
                    //      b) <see cref="ToolStripDocumentListDropDownMenu" />
                    //      c) <see cref="ToolStripFlippedDocumentListDropDownMenu" />
                    //      d) <see cref="ToolStripTopLevelDropDownMenu" />
                    //      e) <see cref="ToolStripDropDownMenu" />
                    //
                    // Utilize reflection to access the protected <see cref="ToolStripDropDownMenu.ShortcutRectangle" /> property
                    // and optimize the location of the pin draw area to fit concurrent with the shortcut rectangle.
                    if (FormsUtil.IsHiRes)
                    {
                        var mi = this.Owner as ToolStripDropDownMenu;
                        if (mi != null)
                        {
                            // Reflection reads the protected shortcut area so that the pin sits
                            // just right of it. Any failure falls back to the fixed-size
                            // calculation below.
                            var prop = mi.GetType().GetProperty("ShortcutRectangle", BindingFlags.NonPublic | BindingFlags.Instance);
                            Rectangle r = (Rectangle)prop.GetValue(mi, null);

                            // The pin is a square three quarters of the space right of the
                            // shortcut area, centred vertically. For example, 40 pixels of space
                            // gives a 30-pixel square.
                            int width = (int)((this.Width - r.Right) * 0.75f);
                            Rectangle rect = new Rectangle(r.Right, (this.Height - width) / 2, width, width);
                            return rect;
                        }
                    }
                }
                catch
                {
                    // fall through and use our normal calculation
                }

                Size sz = this.Size;
                Size pinSize = FormsUtil.ImageScalingSizeSmall;
                // The pin is centred vertically. It is inset from the right edge by half the spare
                // height, so the margins are equal on the right, top and bottom.
                int paddingY = sz.Height - pinSize.Height;
                Rectangle rect2 = new Rectangle(sz.Width - pinSize.Width - paddingY / 2, paddingY / 2,
                    pinSize.Width, pinSize.Height);
                return rect2;
            }
        }

        #endregion

        #region Public Methods

        public void DrawBackground(Graphics pGraphics)
        {
            // The pin is also drawn while a pin drop-down with items is attached, even after the
            // hover state is cleared.
            bool hasDropDown = m_isPinDropDown && (this.DropDown != null) && this.DropDown.Items.Count > 0;
            if (m_isHoverPinned || hasDropDown)
            {
                // The pin image is loaded once and shared by all instances.
                if (s_PinImage == null)
                    s_PinImage = Resources.ᐝ();

                Rectangle pinRectangle = this.PinRectangle;

                if (m_isMouseHovering || hasDropDown)
                    pGraphics.DrawRectangle(ColorUtil.BB_COLOR_TABLE.PenSelectionAlternate, pinRectangle);

                pGraphics.DrawImage(s_PinImage, pinRectangle);
            }
        }

        #endregion

        #region OnMouse Members

        private void Parent_Closing(object sender, ToolStripDropDownClosingEventArgs e)
        {
            // A click that started on the pin must not close the parent menu. Any other close
            // clears the pin hover state.
            if (m_isHoverPinned && m_isMouseDownPinned && e.CloseReason == ToolStripDropDownCloseReason.ItemClicked)
            {
                e.Cancel = true;
            }
            else
            {
                m_isHoverPinned = false;
            }
        }

        protected override void OnParentChanged(ToolStrip oldParent, ToolStrip newParent)
        {
            base.OnParentChanged(oldParent, newParent);

            // The handler is moved from the old parent to the new one, so a Closing handler is
            // never left on a former parent.
            if (m_pinDropDown != null)
                m_pinDropDown.Closing -= Parent_Closing;

            m_pinDropDown = newParent as ToolStripDropDown;

            if (m_pinDropDown != null)
                m_pinDropDown.Closing += Parent_Closing;
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);

            // Pinnability is checked on every mouse entry, so a handler result that changes takes
            // effect on the next hover.
            m_isHoverPinned = s_pinHandler == null ? false : s_pinHandler(m_featureId);
            if (m_isHoverPinned)
                this.Invalidate();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);

            if (m_isHoverPinned)
            {
                m_isHoverPinned = false;
                this.Invalidate();
            }
            // Leaving the item clears the press on the pin, so a press started on the pin and
            // released elsewhere doesn't count.
            m_isMouseHovering = false;
            m_isMouseDownPinned = false;
        }

        protected override void OnMouseMove(MouseEventArgs mea)
        {
            base.OnMouseMove(mea);

            if (m_isHoverPinned)
            {
                bool isMouseHovering = this.PinRectangle.Contains(mea.Location);
                // The item is only repainted when the mouse crosses the pin boundary, not on every
                // move.
                if (isMouseHovering != m_isMouseHovering)
                {
                    this.m_isMouseHovering = isMouseHovering;

                    // Draw new state
                    this.Invalidate();
                }
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            m_isMouseDownPinned = false;

            if (m_isHoverPinned)
            {
                if (this.PinRectangle.Contains(e.Location))
                {
                    // Prepare for the next call to OnClick()
                    m_isMouseDownPinned = true;
                }
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            // A release on the pin after a press on the pin opens the pin drop-down instead of
            // performing normal item handling. The base OnMouseUp is then skipped.
            if (m_isHoverPinned && m_isMouseDownPinned)
            {
                if (this.PinRectangle.Contains(e.Location))
                {
                    // Pop up the DropDown
                    if (s_pinGetDropDown != null)
                    {
                        ToolStripDropDownMenu tsdd = s_pinGetDropDown(m_featureId);
                        if (tsdd != null)
                        {
                            m_isPinDropDown = true;
                            this.DropDown = tsdd;
                            this.ShowDropDown();
                        }
                    }
                    return;
                }
            }
            base.OnMouseUp(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            try
            {
                // The flag is raised only while the base paints, so HasDropDownItems hides the pin
                // drop-down from painting, such as its submenu arrow. Other callers still see the
                // real value.
                m_isInGetHasDropDown = true;
                base.OnPaint(e);
            }
            finally
            {
                m_isInGetHasDropDown = false;
            }
        }

        public override bool HasDropDownItems
        {
            get
            {
                if (m_isPinDropDown && m_isInGetHasDropDown)
                    return false;

                return base.HasDropDownItems;
            }
        }

        protected override void OnDropDownClosed(EventArgs e)
        {
            base.OnDropDownClosed(e);

            // The pin drop-down is attached only while it is open. Closing it detaches it so the
            // item goes back to being a plain item.
            if (m_isPinDropDown)
            {
                this.DropDown = null;
                m_isPinDropDown = false;
            }
        }

        protected override void OnClick(EventArgs e)
        {
            // A press that began on the pin suppresses the item's own click action.
            if (!m_isMouseDownPinned)
                base.OnClick(e);
        }

        #endregion
    }
}
