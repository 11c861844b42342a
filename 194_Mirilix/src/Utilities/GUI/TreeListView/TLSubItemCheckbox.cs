namespace Mirilix.Utilities.GUI.TreeListView
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using Mirilix.Utilities;
    using Mirilix.Utilities.GUI.Support;

    /// <summary>
    /// This class is used to define the sub item display in a certain way.
    /// </summary>
    public class TLSubItemCheckbox : ATLSubItem
    {
        /// <summary>The size of the checkbox's checkmark and, if applicable, checkbox.</summary>
        protected static readonly int CHECKBOX_SIZE = FormsUtil.ScaleUIHiRes(12);

        /// <summary>The checkbox's checkmark to pop up when a TLItem is Checked.</summary>
        private static Image checkmark = null;

        /// <summary>
        /// Whether this TLSubItemCheckbox is checked.
        /// </summary>
        protected bool m_bChecked;

        /// <summary>
        /// Construct.
        /// </summary>
        /// <param name="pChecked">Whether to construct it checked.</param>
        public TLSubItemCheckbox(bool pChecked)
        {
            m_bChecked = pChecked;
        }

        /// <summary>
        /// The height of the sub item.
        /// </summary>
        public override int Height
        {
            get
            {
                // Matches the row's standard height so the checkbox never makes a row taller.
                return m_oParent.StandardHeight;
            }
        }

        /// <summary>
        /// True to indicate that drawing is clipped to our bounds.
        /// </summary>
        protected internal override bool ClipWhenDrawing
        {
            get
            {
                // Clipping keeps a box that is wider than a narrow column from spilling into
                // neighbouring cells.
                return true;
            }
        }

        /// <summary>
        /// The image to display when the TLItem is checked.
        /// </summary>
        protected virtual Image CheckImage
        {
            get
            {
                // Loaded once and shared by all instances; subclasses can override CheckImage to
                // use another image.
                if (checkmark == null)
                {
                    checkmark = Mirilix.Utilities.Properties.Resources.Checkmark;
                }
                return checkmark;
            }
        }

        /// <summary>
        /// Gets or sets whether this TLSubItemCheckbox is checked.
        /// </summary>
        public bool Checked
        {
            get
            {
                return m_bChecked;
            }

            set
            {
                // Read-only silently ignores every set, including those from Toggle and mouse
                // clicks, and sends no notification.
                if (m_bReadOnly)    // if read only, then the user should not be able to set this
                {
                    return;
                }
                // Setting the current value again does nothing and does not notify the view.
                if (m_bChecked != value)
                {
                    // The new value is stored before the view is notified, so the view sees the
                    // proposed state while deciding; on cancel the old value is put back.
                    bool oldChecked = m_bChecked;
                    m_bChecked = value;

                    // With no view attached the change is applied without anyone being able to
                    // veto it.
                    if (m_oTLView != null)
                    {
                        // Giving the TLView the opportunity to veto our decision
                        TLSubItemCheckBoxEventArgs ce = new TLSubItemCheckBoxEventArgs();
                        m_oTLView.RaiseSubItemCheckBoxChanged(this, ce);
                        if (ce.Cancel)
                        {
                            m_bChecked = oldChecked;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// False if the checkmark shouldn't ever be visible. Default is true.
        /// </summary>
        protected virtual bool CheckmarkVisible
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// False if the borders around the checkmark shouldn't ever be visible. Default is true.
        /// </summary>
        protected virtual bool CheckboxVisible
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Toggles this TLSubItemCheckbox.
        /// </summary>
        public virtual void Toggle()
        {
            // Goes through Checked so the read-only rule and the view's veto apply to toggles as
            // well.
            Checked = !m_bChecked;
        }

        /// <summary>
        /// The method that paints the sub item.
        /// </summary>
        /// <param name="g">The given graphics object.</param>
        /// <param name="pActive">True if the parent of this sub item is active.</param>
        public override void Paint(Graphics g, bool pActive)
        {
            // delegate to our DoPaint method (so that maybe others can call it).
            DoPaint(g, Rectangle, m_oParent.GetTextColor(pActive), pActive, m_bChecked);
        }

        /// <summary>
        /// The method that paints this sub item to draw a popup, if it wants to (else it
        /// will just call DrawItem() by default).
        /// </summary>
        /// <param name="g">The given graphics object.</param>
        /// <param name="pRectangle">The rectangle to draw inside</param>
        /// <param name="pForeColor">The foreground color to use</param>
        /// <param name="pActive">True if the parent of this sub item is active.</param>
        /// <param name="pAllowMultiline">True if this sub item can draw its text
        /// on multiple lines, false if it can't. Ignored by all but TLSubItemString.</param>
        public override void PaintPopup(Graphics g, Rectangle pRectangle, Color pForeColor,
            bool pActive, bool pAllowMultiline)
        {
            // delegate to our DoPaint method (so that maybe others can call it).
            DoPaint(g, pRectangle, pForeColor, pActive,
                m_bChecked);
        }

        /// <summary>
        /// A helper method, to paint the sub item under whatever circumstances.
        /// </summary>
        /// <param name="g">The given graphics object.</param>
        /// <param name="pRectangle">The rectangle to draw inside</param>
        /// <param name="pForeColor">The foreground color to use</param>
        /// <param name="pActive">True if the parent of this sub item is active.</param>
        /// <param name="pChecked">True to draw it as checked, false to draw it as unchecked</param>
        protected virtual void DoPaint(Graphics g, Rectangle pRectangle, Color pForeColor,
            bool pActive, bool pChecked)
        {
            if (CheckmarkVisible)
            {
                Rectangle pBackRect = GetCheckRect(pRectangle);

                if (CheckboxVisible)
                {
                    g.FillRectangle(Mirilix.Utilities.GUI.Support.ColorUtil.BB_COLOR_TABLE.BrushControl, pBackRect);
                    // In GDI+ the outline covers one pixel more to the right and bottom than the
                    // fill.
                    g.DrawRectangle(Mirilix.Utilities.GUI.Support.ColorUtil.BB_COLOR_TABLE.PenControlLightLight, pBackRect);
                }

                if (pChecked)
                {
                    //Set up our scaling.
                    Image img = this.CheckImage;
                    int subWidth = CHECKBOX_SIZE;
                    int subHeight = CHECKBOX_SIZE;

                    //Draw the image.
                    g.DrawImage(img, new Rectangle(pBackRect.X, pBackRect.Y + pBackRect.Height - subHeight,
                        subWidth, subHeight));
                }
            }
        }

        /// <summary>
        /// Calculates and returns the check rect (the light gray box the checkmark goes in).
        /// </summary>
        /// <param name="pRectangle">The given rectangle to what regard.</param>
        /// <returns>The check rect as a rectangle.</returns>
        protected virtual Rectangle GetCheckRect(Rectangle pRectangle)
        {
            // Centres a square of CHECKBOX_SIZE in the cell; with X=10, Width=40 and a size of 12
            // the box starts at 10 + 28/2 = 24. A cell narrower than the box gives a negative
            // offset, so the box overhangs both sides.
            return new Rectangle(pRectangle.X + (pRectangle.Width - CHECKBOX_SIZE) / 2,
                pRectangle.Y + (pRectangle.Height - CHECKBOX_SIZE) / 2,
                CHECKBOX_SIZE, CHECKBOX_SIZE);
        }

        /// <summary>
        /// Determines if another TLSubItem matches this one.
        /// </summary>
        /// <param name="obj">The other TLSubItem to test.</param>
        /// <returns>True if they match, false if they don't.</returns>
        public override bool Equals(object obj)
        {
            TLSubItemCheckbox other = obj as TLSubItemCheckbox;
            if (other == null)
            {
                return false;
            }

            // Only the checked state is compared, so two cells in different rows or columns with
            // the same state are equal.
            return other.Checked == m_bChecked;
        }

        /// <summary>
        /// An event in the parent TLView has been received by the MouseDown() event;
        /// react to it (only if it applies to us).
        /// </summary>
        /// <param name="e">The MouseEventArgs describing the event.</param>
        protected internal override void MouseDown(MouseEventArgs e)
        {
            // A hidden checkmark also means the cell cannot be toggled by the mouse.
            if (CheckmarkVisible && !ReadOnly)
            {
                // Uses the same rectangle as painting, so only a click on the drawn box toggles,
                // not anywhere in the cell.
                Rectangle rect = GetCheckRect(Rectangle);

                if ((e.Button == MouseButtons.Left)
                    && rect.Contains(e.Location))
                {
                    Toggle();
                }
            }
        }

        /// <summary>
        /// Returns a hash code based on the checked state, consistent with Equals.
        /// </summary>
        /// <returns>The hash code of this object.</returns>
        public override int GetHashCode()
        {
            return m_bChecked.GetHashCode();
        }

        /// <summary>
        /// Gets the string representation of this TLSubItemCheckbox.
        /// </summary>
        /// <returns>The string representation of this TLSubItemCheckbox.</returns>
        public override string ToString()
        {
            // These texts come from resources rather than true/false, so they can be localised.
            if (m_bChecked)
            {
                return Properties.Resources.Included;
            }
            else
            {
                return Properties.Resources.Excluded;
            }
        }

        /// <summary>
        /// The method that determines the preferred width of this sub item.
        /// For this type of sub item, we'll return the minimum width of
        /// one checkbox plus a little bit so it looks nicer.
        /// </summary>
        /// <returns>The minimum preferred width.</returns>
        public override int GetPreferredWidth()
        {
            // Leaves 2 pixels either side of the centred box; with an unscaled size of 12 this
            // gives 16.
            return CHECKBOX_SIZE + 4;
        }

        /// <summary>
        /// Clone (see base class for description).
        /// </summary>
        /// <returns>A clone of this TLSubItemCheckbox.</returns>
        public override ATLSubItem Clone()
        {
            TLSubItemCheckbox newCheck = new TLSubItemCheckbox(m_bChecked);

            // clone our own ATLSubItem elements
            newCheck.m_oTLView = this.m_oTLView;
            // The clone belongs to no row; Height and Paint read m_oParent, so a parent must be
            // assigned before they are used.
            newCheck.m_oParent = null;
            newCheck.m_oLocation = this.m_oLocation;
            newCheck.m_iWidth = this.m_iWidth;
            newCheck.m_bReadOnly = this.m_bReadOnly;
            newCheck.m_oColumn = this.m_oColumn;

            return newCheck;
        }

        /// <summary>
        /// A class simply having a Cancel property.
        /// </summary>
        public class TLSubItemCheckBoxEventArgs
        {
            /// <summary>
            /// Construct.
            /// </summary>
            public TLSubItemCheckBoxEventArgs()
            {
                // The change stands unless a handler sets Cancel.
                this.m_bCancel = false;
            }

            /// <summary>Whether to cancel the associated event action.</summary>
            private bool m_bCancel;

            /// <summary>Whether to cancel the associated event action.</summary>
            public bool Cancel
            {
                get
                {
                    return this.m_bCancel;
                }
                set
                {
                    this.m_bCancel = value;
                }
            }
        }
    }
}
