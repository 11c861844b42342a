/*
 * Immutable event data for a batch markup notification: the batch notification type, the document
 * ID and the user ID, all set in the constructor.
 */
using System;
using static Mirilix.Utilities.Collaboration.CCommands;

namespace Mirilix.Windows.Tabs.Studio.StudioEventArgs
{
    public class MarkupBatchNotificationEventArgs : EventArgs
    {
        private readonly MarkupNotifyBatchTypeEnum _notifyType;
        /// <summary>
        /// Here the document ID is an int, whereas the chat and attendee position event args carry
        /// it as a string.
        /// </summary>
        private readonly int _documentID;
        private readonly int _userID;

        public MarkupBatchNotificationEventArgs(MarkupNotifyBatchTypeEnum pNotifyType, int pDocumentID, int pUserID)
        {
            _notifyType = pNotifyType;
            _documentID = pDocumentID;
            _userID = pUserID;
        }

        public MarkupNotifyBatchTypeEnum NotifyType { get { return _notifyType; } }
        public int DocumentID { get { return _documentID; } }
        public int UserID { get { return _userID; } }
    }
}
