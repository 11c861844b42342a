namespace Mirilix.Studio.Client
{
    using static Mirilix.Core.Utilities.Collaboration.CCommands;

    /// <summary>
    /// Custom Chat args class holding info pertaining to chat object interpretation.
    /// </summary>
    public class ChatArgs
    {
        /// <summary>
        /// Creates a new instance of <see cref="ChatArgs"/>.
        /// </summary>
        public ChatArgs(
            ChatTypeEnum pChatType,
            string pDocumentID,
            string message,
            string pagePos,
            string threeDPos,
            int[] markupIDs
            )
        {
            // Values are stored as given; no argument is checked for null, so an empty or missing
            // document ID or position reaches consumers unchanged.
            this.ChatType = pChatType;
            this.DocumentID = pDocumentID;
            this.Message = message;
            this.PagePos = pagePos;
            this.ThreeDPos = threeDPos;
            // The array reference is kept, not copied, and MarkupIDs has a public setter, so
            // callers sharing the array see each other's changes.
            this.MarkupIDs = markupIDs;
        }

        /// <summary>
        /// Gets the ChatTypeEnum instance.
        /// </summary>
        public ChatTypeEnum ChatType
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the string containing the document ID.
        /// </summary>
        public string DocumentID
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the string containing the message.
        /// </summary>
        public string Message
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the string containing the page pos.
        /// </summary>
        public string PagePos
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the string containing the 3D pos.
        /// </summary>
        public string ThreeDPos
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets or sets the array of markup ids.
        /// </summary>
        public int[] MarkupIDs
        {
            // Unlike the other properties this setter is public, so the markup ids can be replaced
            // after construction.
            get;
            set;
        }
    }
}
