using System.Collections.Generic;
using System.Linq;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;

namespace Mirilix.Windows.Tabs.Studio.Models
{
    /// <summary>
    /// Repository containing information about a given project file's revision history.
    /// </summary>
    public class ProjectFileRevisionRepository : IProjectFileRevisionRepository
    {
        #region Fields.

        private readonly IProjectContext m_oProjectContext;

        #endregion

        #region Constructors.

        /// <summary>
        /// Initializes a new instance of the ProjectFileRevisionRepository class.
        /// </summary>
        /// <param name="pProjectContext">Project context.</param>
        public ProjectFileRevisionRepository(IProjectContext pProjectContext)
        {
            m_oProjectContext = pProjectContext;
        }

        #endregion

        #region Methods.

        /// <summary>
        /// Gets the history of the target file in descending order.
        /// </summary>
        /// <param name="targetFile">Model of the file whose history we fetch.</param>
        /// <returns>The history of the file in descending order.</returns>
        public IEnumerable<IProjectFileRevision> GetHistoryInDescendingOrder(IProjectFile targetFile)
        {
            var revisions = new List<IProjectFileRevision>();
            // The server history does not include the user's own checked-out revision, so that
            // revision is added separately from pending changes.
            var revisionsNotIncludingTheCheckedOutRevision = m_oProjectContext.GetProjectItemHistoryByID(targetFile);
            var revisionsInDescendingOrder = revisionsNotIncludingTheCheckedOutRevision.OrderByDescending(p => p.Timestamp);

            // A pending change always goes first, ahead of the server revisions, whatever its
            // timestamp, and it is attributed to the current user's email.
            if (m_oProjectContext.HasPendingChange(targetFile))
            {
                var pendingTableEntry = m_oProjectContext.PendingChangesService.GetPendingChange(targetFile.ID);
                revisions.Insert(0, new ProjectFileRevision(pendingTableEntry, targetFile, m_oProjectContext.Email));
            }

            revisions.AddRange(revisionsInDescendingOrder.ToList()); // Copy the rest from the list.

            return revisions;
        }
        #endregion
    }
}
