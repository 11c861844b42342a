namespace Mirilix.Studio.Client
{
    using System;

    using static Mirilix.Core.Utilities.Collaboration.CCommands;

    /// <summary>
    /// Specifies a chat entry for a user. May contain text or commands.
    /// </summary>
    public class ChatEntry
    {
        /// <summary>
        /// SequenceID defaults to -1, meaning not in a sequence, and IconType defaults to an empty
        /// string, meaning no icon; callers that omit them get those meanings.
        /// </summary>
        public ChatEntry(
            ChatTypeEnum chatType,
            DateTime timeStamp,
            int userId,
            int chatId,
            string message,
            string documentId,
            string pagePosition,
            string position3D,
            int[] markupIDs,
            int sequenceId = -1,
            string iconType = ""
            )
        {
            // Nothing is validated here; a null message or null markup array is stored as is and
            // must be handled by whoever reads the entry.
            this.ChatType = chatType;
            this.TimeStamp = timeStamp;
            this.UserID = userId;
            this.ChatID = chatId;
            this.Message = message;
            this.DocumentID = documentId;
            this.PagePosition = pagePosition;
            this.Position3D = position3D;
            // The markup array is held by reference, so changing the caller's array after
            // construction changes what this entry reports.
            this.MarkupIDs = markupIDs;
            this.SequenceID = sequenceId;
            this.IconType = iconType;
        }

        /// <summary>
        /// Gets the type of this chat entry.
        /// </summary>
        public ChatTypeEnum ChatType
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the time stamp of this chat entry.
        /// </summary>
        public DateTime TimeStamp
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the User id of the chat entry.
        /// </summary>
        public int UserID
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the chat id of the chat entry.
        /// </summary>
        public int ChatID
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the message string of the chat entry.
        /// </summary>
        public string Message
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the document id of the chat entry.
        /// </summary>
        public string DocumentID
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the page position of the chat entry.
        /// </summary>
        public string PagePosition
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the 3D position of the chat entry.
        /// </summary>
        public string Position3D
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the ids of the markups the chat entry is associated with.
        /// </summary>
        public int[] MarkupIDs
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the message sequence id.  -1 means not in a sequence.
        /// </summary>
        public int SequenceID
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the mesasge icon type.  If empty string, no icon.
        /// </summary>
        public string IconType
        {
            get;
            private set;
        }

    }
}
