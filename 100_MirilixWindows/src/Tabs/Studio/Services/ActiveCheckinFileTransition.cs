using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using Mirilix.Windows.Tabs.Studio.Models.Transitions;
using Mirilix.Windows.Tabs.Studio.Models.Transitions.Abstractions;
using Mirilix.Windows.Tabs.Studio.Services.Abstractions;

namespace Mirilix.Windows.Tabs.Studio.Services
{
    /// <summary>
    /// This object encapsulates the logic associated with all steps of an IProjectFile
    /// check in.
    /// </summary>
    /// <CreationDate>5/17/2013</CreationDate>
    public class ActiveCheckinFileTransition
        : FileTransition
        , ICheckinFileTransition
    {
        #region Constructors
        /// <summary>
        /// Constructor for ActiveCheckinFileTransition.
        /// </summary>
        /// <param name="pProjectContext">the external context that we are interacting with
        /// to perform this file transition</param>
        public ActiveCheckinFileTransition(IProjectContext pProjectContext)
            : base(pProjectContext)
        {
        }
        #endregion

        #region FileTransition overrides
        /// <summary>
        /// The project copy is deleted before the working copy replaces it, and the working copy
        /// and its folder go only after that move, so the checked-in content ends up as the project
        /// copy and no local working files remain.
        /// </summary>
        protected override void TaskSpecificWork(IProjectFileToken pToken)
        {
            Marshal.DeleteProjectCopy(pToken.ProjectFile);
            Marshal.ReplaceProjectCopyWithWorkingCopy(pToken.ProjectFile);
            Marshal.DeleteWorkingCopy(pToken.ProjectFile);
            Marshal.DeleteWorkingCopyDir(pToken.ProjectFile);
        }

        /// <summary>
        /// Each call builds a new CheckinTransition bound to the given file; nothing is cached
        /// between calls.
        /// </summary>
        protected override ITransition CreateTransition(IProjectFile pProjectFile)
        {
            return new CheckinTransition(m_oProjectContext, pProjectFile);
        }
        #endregion

        #region ICheckinFileTransition
        /// <summary>
        /// Checkin the project file with cooresponding to the given
        /// project file token with the specified comment.
        /// </summary>
        /// <param name="pToken">contains the project file that is about to checked in plus
        /// cooresponding metadata.</param>
        /// <param name="comment">the comment to check the project file in with</param>
        /// <CreationDate>5/17/2013</CreationDate>
        public void CheckinWithComment(IProjectFileToken pToken, string comment)
        {
            // This call only passes the comment to the project context; any local file work is
            // done by TaskSpecificWork.
            m_oProjectContext.CheckIn(pToken.ProjectFile, comment);
        }
        #endregion
    }
}
