/*
 * Contract for a session's drawing and input handling inside a StudioPanel. It draws into a given
 * rectangle, routes mouse up, move and hover events, hit-tests and drags a sizer, and exposes
 * attendee, document and history panels.
 */
using Mirilix.Windows.Tabs.Studio.Sessions;
using Mirilix.Windows.Tabs.Studio.Views;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Studio.Client;

namespace Mirilix.Windows.Tabs.Studio.Sessions
{
    public interface IStudioSessionView
    {
        void UpdateButtons();
        bool Flash { get; }
        /// <summary>
        /// The mouse handlers take the same attendee and document offsets that Draw receives as
        /// scroll offsets.
        /// </summary>
        void MouseUp(StudioPanel pParentPanel, MouseEventArgs e, int pAttendeesOffset, int pDocumentsOffset);
        void MouseMove(StudioPanel pPanel, MouseEventArgs e, int pAttendeesOffset, int pDocumentsOffset);
        void MouseHover(StudioPanel pPanel, System.EventArgs e, Point pMousePosition, int pAttendeesOffset, int pDocumentsOffset);
        bool MoveOnSizer(int pMaxHeight, Point pOldPoint, Point pNewPoint);
        bool MouseOnSizer(Point pMousePosition);
        Rectangle TitleBounds { get; set; }
        void Draw(Graphics pGraphics, StudioPanel pParent, Rectangle pDrawRect, ComboBox pComboBoxStatus, int pAttendeesScrollOffset, int pAttendeesScrollBarWidth, int pDocumentsScrollOffset, int pDocumentsScrollBarWidth);
        void Invalidate();
        /// <summary>
        /// Takes the session height, the parent control and two float percentages, one for
        /// attendees and one for documents.
        /// </summary>
        void InitalLayout(int pSessionHeight, Control pParent, float pPercentAttendees, float pPercentDocuments);
        void Close();
        SessionAttendeesPanel SessionAttendeesPanel { get; }
        SessionDocumentsPanel SessionDocumentsPanel { get; }
        SessionHistoryPanel SessionHistoryPanel { get;}
    }
}
