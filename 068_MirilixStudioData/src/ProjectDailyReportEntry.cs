using System.Collections.Generic;

using Mirilix.Studio.Data.EntityModel;

namespace Mirilix.Studio.Data
{
    /// <summary>
    /// Per-project section of the daily report. Unlike the change notification, it has no deleted
    /// list.
    /// </summary>
    public struct ProjectDailyReportEntry
    {
        /// <summary>
        /// The name of the related project.
        /// </summary>
        public string ProjectName;

        /// <summary>
        /// The PublicID of the related project.
        /// </summary>
        public string ProjectPublicID;

        /// <summary>
        /// The User entity that owns this project
        /// </summary>
        public User ProjectOwner;

        /// <summary>
        /// List of projects documents added
        /// </summary>
        public List<ProjectReportItem> DocumentsAdded;

        /// <summary>
        /// List of project document edits
        /// </summary>
        public List<ProjectReportItem> DocumentsEdited;
    }
}
