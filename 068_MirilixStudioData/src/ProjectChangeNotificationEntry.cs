using System.Collections.Generic;

using Mirilix.Studio.Data.EntityModel;

namespace Mirilix.Studio.Data
{
    /// <summary>
    /// ProjectOwner is an entity reference, so copying this struct does not copy the user.
    /// </summary>
    public struct ProjectChangeNotificationEntry
    {
        /// <summary>
        /// The name of the related session.
        /// </summary>
        public string ProjectName;

        /// <summary>
        /// The PublicID of the related session.
        /// </summary>
        public string ProjectPublicID;

        /// <summary>
        /// The User entity that owns this project
        /// </summary>
        public User ProjectOwner;

        /// <summary>
        /// List of items similar to:  USERLIST added documentname.pdf
        /// </summary>
        public List<ProjectNotificationItem> DocumentsAdded;

        /// <summary>
        /// List of items similar to:  USERLIST edited documentname.pdf
        /// </summary>
        public List<ProjectNotificationItem> DocumentsEdited;

        /// <summary>
        /// List of items similar to:  USERLIST deleted documentname.pdf
        /// </summary>
        public List<ProjectNotificationItem> DocumentsDeleted;

    }
}
