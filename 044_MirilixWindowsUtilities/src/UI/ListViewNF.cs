using System.Windows.Forms;

namespace Mirilix.Windows.Utilities.UI
{
    /// <summary>
    /// A descendant of ListView that doesn't allow the control to flicker.
    /// </summary>
    public class ListViewNF : ListView
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ListViewNF()
        {
            // Double buffering with all painting done in WM_PAINT draws each frame off screen and
            // shows it in one step, so the list is not visibly redrawn in pieces.
            this.SetStyle(ControlStyles.AllPaintingInWmPaint |
                          ControlStyles.OptimizedDoubleBuffer, true);

            //
            // We can let windows do this handling instead of OnNotifyMessage
            //
            this.SetStyle(ControlStyles.EnableNotifyMessage, true);
        }

        /// <summary>
        /// Don't let the background erase.  Wihtout this you end up with steaking artifacts in the ListView.
        /// <remk>
        /// I changed this to check on the message to erase the background because if you have check boxes enabled
        /// and use arrow keys then I started seeing flicker again.  This fixed it.
        /// </remk>
        /// </summary>
        /// <param name="m"></param>
        protected override void OnNotifyMessage(Message m)
        {
            // Only erase-background notifications are kept from the base handler; every other
            // message is passed on unchanged.
            if (m.Msg != 0x0014) // erase bkgnd message
            {
                base.OnNotifyMessage(m);
            }
        }
    }
}
