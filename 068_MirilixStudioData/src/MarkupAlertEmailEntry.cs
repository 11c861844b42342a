using System;

namespace Mirilix.Studio.Data
{
    /// <summary>
    /// Struct carrying one mention for the alert e-mail. AlertID and AlertSubjectID default to 0
    /// when unset.
    /// </summary>
    public struct MarkupAlertEmailEntry
    {
        /// <summary>
        /// Email of the Markup author.
        /// </summary>
        public string Sender;

        /// <summary>
        /// ID of the MarkupAlert to be associated with this entry.
        /// </summary>
        public int AlertID;

        /// <summary>
        /// ID of the MarkupAlertSubject to be associated with each User in Subjects.UserList.
        /// These IDs are required to properly log the email sent and handle closure of alert notifications.
        /// </summary>
        public int AlertSubjectID;

        /// <summary>
        /// Name of the project containing the markup. Also used as a fallback if the DisplayName fails to display.
        /// </summary>
        public string DisplayName;

        /// <summary>
        /// Subject of the parent markup "thread".
        /// </summary>
        public string AlertSubject;

        /// <summary>
        /// Name of the document containing the markup.
        /// </summary>
        public string AlertDocument;

        /// <summary>
        /// Name of the markup space containing the markup.
        /// </summary>
        public string MarkupSpace;

        /// <summary>
        /// Name of the markup layer containing the markup.
        /// </summary>
        public string MarkupLayer;

        /// <summary>
        /// Status (if any) of the parent markup "thread".
        /// </summary>
        public string MarkupStatus;

        /// <summary>
        /// The comment containing the mention.
        /// </summary>
        public string MarkupComment;

        /// <summary>
        /// The page number on which this markup has been found.
        /// </summary>
        public string AlertPage;

        /// <summary>
        /// The email of the markup author.
        /// </summary>
        public string Author;

        /// <summary>
        /// The time the markup was added.
        /// </summary>
        public DateTime MarkupDateAdded;

        /// <summary>
        /// The PublicID of the image attachment corresponding to the markup.
        /// </summary>
        public string AttachmentID;

        /// <summary>
        /// The file path of the image attachment corresponding to the matkup. Currently only used if
        /// IncludeImages is true and the image should be accessed from a remote server.
        /// </summary>
        public string AttachmentFilepath;
    }
}
