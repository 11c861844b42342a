/*
 * A session record for an attendee event, shown with the shared user icon.
 */
using Mirilix.Utilities.Collaboration;
using Mirilix.Windows.Properties;
using System;
using System.Drawing;

namespace Mirilix.Windows.Tabs.Studio
{
    public class RecordItemAttendee : ARecordItem
    {
        public override Bitmap Image => (Bitmap)SessionAttendee.ICON_USER;
        /// <summary>
        /// Passes null for the base's last three arguments, so the entry carries no document or
        /// positions.
        /// </summary>
        public RecordItemAttendee(
            ISession pSession, 
            DateTime pTimeStamp, 
            Int32 pUserID, Int32 pChatID, 
            String pMessage)
            : base(pSession, pTimeStamp, pUserID, pChatID, pMessage, null, null, null)
        {
        }
    }
}
