/*
 * Immutable event data for one chat message: its chat type, timestamp, sender user ID, chat ID and
 * text, plus the document, page position, 3D position and markup IDs it is tied to, all set once
 * in the constructor.
 */
using System;
using static Mirilix.Utilities.Collaboration.CCommands;

namespace Mirilix.Windows.Tabs.Studio.StudioEventArgs
{
    public class ChatEventArgs : EventArgs
    {
        /// <summary>
        /// ChatTypeEnum comes from the statically imported CCommands type.
        /// </summary>
        private readonly ChatTypeEnum _chatType;
        private readonly DateTime _timeStamp;
        private readonly int _userID;
        private readonly int _chatID;
        private readonly string _message;
        private readonly string _documentID;
        /// <summary>
        /// Positions are opaque strings passed through unchanged.
        /// </summary>
        private readonly string _pagePosition;
        private readonly string _position3D;
        /// <summary>
        /// The array reference is stored and returned as is, so a handler that changes its elements
        /// changes them for every other handler and for the caller.
        /// </summary>
        private readonly int[] _markupIDs;

        public ChatEventArgs(ChatTypeEnum pChatType, DateTime pTimeStamp, int pUserID, int pChatID, string pMessage, string pDocumentID, string pPagePosition, string pPosition3D, int[] pMarkupIDs)
        {
            _chatType = pChatType;
            _timeStamp = pTimeStamp;
            _userID = pUserID;
            _chatID = pChatID;
            _message = pMessage;
            _documentID = pDocumentID;
            _pagePosition = pPagePosition;
            _position3D = pPosition3D;
            _markupIDs = pMarkupIDs;
        }

        public ChatTypeEnum ChatType { get { return _chatType; } }
        public DateTime TimeStamp { get { return _timeStamp; } }
        public int UserID { get { return _userID; } }
        public int ChatID { get { return _chatID; } }
        public string Message { get { return _message; } }
        public string DocumentID { get { return _documentID; } }
        public string PagePosition { get { return _pagePosition; } }
        public string Position3D { get { return _position3D; } }
        public int[] MarkupIDs { get { return _markupIDs; } }
    }
}
