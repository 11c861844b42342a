using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.UI.Support;
using Mirilix.Windows.Tabs.Studio.Views.Controls;
using Mirilix.Windows.UI.Themes;

namespace Mirilix.Windows.Tabs.Studio.Sessions
{
    /// <summary>
    /// The heading of the Not joined tab: a check box that checks or clears every invitee row,
    /// drawn partly checked (ThirdState) while only some rows are checked, the Invited caption,
    /// and the send-reminder button at the right.
    /// </summary>
    public class SessionInvitedAttendeeHeadingItem : SessionInvitedAttendeeItem
    {
        public SessionInvitedAttendeeHeadingItem()
            : base(null)
        {
        }

        public bool ThirdState { get; set; }

        /// <summary>
        /// Draws the heading pOffset below the top of pDrawRect, with its check box, and returns
        /// its height.
        /// </summary>
        public int DrawHeading(Graphics pGraphics, Font pFont, int pOffset, int pRowHeight, Rectangle pDrawRect, Color pBackgroundColor, TextItemButton pReminderButton, Font pButtonFont)
        {
            m_rBounds = new Rectangle(pDrawRect.X, pDrawRect.Y + pOffset, pDrawRect.Width, pRowHeight);
            m_bCheckBoxShown = true;
            FillBackground(pGraphics, pBackgroundColor);

            CheckBoxState state = Checked ? CheckBoxState.CheckedNormal : ThirdState ? CheckBoxState.MixedNormal : CheckBoxState.UncheckedNormal;
            int textLeft = DrawCheckBox(pGraphics, state);

            int buttonWidth = 0;
            if (pReminderButton != null)
            {
                int gap = FormsUtil.ScaleUIHiRes(8);
                buttonWidth = TextRenderer.MeasureText(pGraphics, pReminderButton.Text ?? string.Empty, pButtonFont).Width + gap * 2;
                pReminderButton.Draw(pGraphics, new Point(m_rBounds.Right - buttonWidth, m_rBounds.Y), pButtonFont, BBTheme.Theme.PrimaryTextColor, buttonWidth, pRowHeight);
            }

            Rectangle textRect = new Rectangle(textLeft, m_rBounds.Y, m_rBounds.Right - buttonWidth - textLeft, pRowHeight);
            TextRenderer.DrawText(pGraphics, CoreLoc.Translated.StrInvited, pFont, textRect, BBTheme.Theme.PrimaryTextColor, TEXT_FLAGS);
            return pRowHeight;
        }
    }
}
