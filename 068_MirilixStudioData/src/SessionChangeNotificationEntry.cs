using System.Collections.Generic;

namespace Mirilix.Studio.Data
{
    /// <summary>
    /// Per-session section of a change notification e-mail.
    /// </summary>
    public struct SessionChangeNotificationEntry
    {
        /// <summary>
        /// The name of the related session.
        /// </summary>
        public string SessionName;

        /// <summary>
        /// The PublicID of the related session.
        /// </summary>
        public string SessionPublicID;

        /// <summary>
        /// List of items similar to:  User1, User2, and 9 others added/removed documents.pdf
        /// </summary>
        public List<DocumentsAddedRemoved> dar;

        /// <summary>
        /// List of items similar to: User1, User2, and 9 others joined the session.
        /// </summary>
        public List<UserStatusChange> usc;
    }
}
