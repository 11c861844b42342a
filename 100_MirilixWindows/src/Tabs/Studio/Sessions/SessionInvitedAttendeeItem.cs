using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using Mirilix.Core.Utilities.UI.Support;
using Mirilix.Windows.Tabs.FileManager;
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.UI.Utilities;
using static Mirilix.Windows.Tabs.Studio.StudioClientUtil;

namespace Mirilix.Windows.Tabs.Studio.Sessions
{
    /// <summary>
    /// A row of the session attendees panel's Not joined tab: the address of one invitee who has
    /// not joined yet, behind a check box that picks the invitee for an e-mail reminder. The box is
    /// drawn, and a click on the row toggles it, only while reminders may be sent. Like the other
    /// rows it is placed pOffset below the top of the rect it is drawn in and hit-tested with the
    /// panel's scroll offset.
    /// </summary>
    public class SessionInvitedAttendeeItem : BaseItem
    {
        protected const TextFormatFlags TEXT_FLAGS = TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform | TextFormatFlags.NoPadding;

        protected bool m_bCheckBoxShown;
        protected Rectangle m_rCheckBox;
        protected bool m_bMouseOverCheckBox;

        public SessionInvitedAttendeeItem(string pEmail)
        {
            Email = pEmail;
        }

        public string Email { get; }

        public override string Name => Email;

        public override string Path => string.Empty;

        public bool Checked { get; set; }

        public int Height => ROW_HEIGHT;

        public override int Draw(Graphics pGraphics, Font pFont, Font pFontBold, int pOffset, int pRowHeight, Rectangle pDrawRect)
            => Draw(pGraphics, pFont, pOffset, pRowHeight, pDrawRect, BBTheme.Theme.UIBackgroundColor, false);

        /// <summary>
        /// Draws the row and returns its height, also for a row outside the visible rect, which is
        /// not drawn.
        /// </summary>
        public int Draw(Graphics pGraphics, Font pFont, int pOffset, int pRowHeight, Rectangle pDrawRect, Color pBackgroundColor, bool pShowCheckBox)
        {
            m_rBounds = new Rectangle(pDrawRect.X, pDrawRect.Y + pOffset, pDrawRect.Width, pRowHeight);
            m_bCheckBoxShown = pShowCheckBox;
            if (pDrawRect.IntersectsWith(m_rBounds))
            {
                FillBackground(pGraphics, pBackgroundColor);
                int textLeft = DrawCheckBox(pGraphics, Checked ? CheckBoxState.CheckedNormal : CheckBoxState.UncheckedNormal);
                Rectangle textRect = new Rectangle(textLeft, m_rBounds.Y, m_rBounds.Right - textLeft, pRowHeight);
                TextRenderer.DrawText(pGraphics, Email, pFont, textRect, BBTheme.Theme.PrimaryTextColor, TEXT_FLAGS);
            }
            return pRowHeight;
        }

        /// <summary>
        /// Toggles the check box when pLocation falls on the row as last drawn with its box;
        /// returns whether it did.
        /// </summary>
        public bool MouseDown(Point pLocation, int pScrollOffset)
        {
            if (!m_bCheckBoxShown || !Shifted(m_rBounds, pScrollOffset).Contains(pLocation))
                return false;
            Checked = !Checked;
            return true;
        }

        /// <summary>
        /// Follows the mouse over the check box, which is then drawn hot; returns whether that
        /// changed.
        /// </summary>
        public bool MouseMove(Point pLocation, int pScrollOffset)
        {
            bool over = m_bCheckBoxShown && !m_rCheckBox.IsEmpty && Shifted(m_rCheckBox, pScrollOffset).Contains(pLocation);
            if (over == m_bMouseOverCheckBox)
                return false;
            m_bMouseOverCheckBox = over;
            return true;
        }

        /// <summary>
        /// Takes the mouse off the row; returns whether it was over it.
        /// </summary>
        public bool ClearMouseOver(IItemPreviewContainer pPanel)
        {
            bool wasOver = m_bMouseOver || m_bMouseOverCheckBox;
            m_bMouseOver = false;
            m_bMouseOverCheckBox = false;
            return wasOver;
        }

        /// <summary>
        /// Updates the hover state for the mouse at pLocation and returns whether the mouse is over
        /// the row.
        /// </summary>
        public bool CheckMouseOver(IItemPreviewContainer pPanel, Point pLocation, int pScrollOffset)
        {
            CheckMouseOverChanged(pPanel, pLocation, pScrollOffset);
            MouseMove(pLocation, pScrollOffset);
            return m_bMouseOver;
        }

        protected void FillBackground(Graphics pGraphics, Color pBackgroundColor)
        {
            Color color = m_bMouseOver && m_bCheckBoxShown
                ? ExtendedGraphics.CalculateColorBlend(pBackgroundColor, BBTheme.Theme.ItemFocusedColor, BBTheme.Theme.HoverOpacity)
                : pBackgroundColor;
            using (SolidBrush brush = new SolidBrush(color))
            {
                pGraphics.FillRectangle(brush, m_rBounds);
            }
        }

        /// <summary>
        /// Draws the check box at the left of the row, when it is shown, and returns where the
        /// text starts.
        /// </summary>
        protected int DrawCheckBox(Graphics pGraphics, CheckBoxState pState)
        {
            int padding = FormsUtil.ScaleUIHiRes(4);
            if (!m_bCheckBoxShown)
            {
                m_rCheckBox = Rectangle.Empty;
                return m_rBounds.X + padding;
            }
            if (m_bMouseOverCheckBox)
                pState += (int)CheckBoxState.UncheckedHot - (int)CheckBoxState.UncheckedNormal;
            Size size = CheckBoxRenderer.GetGlyphSize(pGraphics, pState);
            m_rCheckBox = new Rectangle(new Point(m_rBounds.X + padding, m_rBounds.Y + (m_rBounds.Height - size.Height) / 2), size);
            CheckBoxRenderer.DrawCheckBox(pGraphics, m_rCheckBox.Location, pState);
            return m_rCheckBox.Right + padding;
        }

        private static Rectangle Shifted(Rectangle pBounds, int pScrollOffset)
        {
            pBounds.Offset(0, -pScrollOffset);
            return pBounds;
        }
    }
}
