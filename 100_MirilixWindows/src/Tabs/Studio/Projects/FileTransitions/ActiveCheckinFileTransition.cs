using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Studio.Log;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
using Mirilix.Studio.Client;
using Mirilix.Windows.DMS;
using Mirilix.Windows.Tabs.Studio.Projects.DMS;
using Dispatch = System.Windows.Threading.Dispatcher;
using Mirilix.Windows.Tabs.Studio.Models.Transitions;
using Mirilix.Windows.Tabs.Studio.Services.Abstractions;
using static Mirilix.Windows.Tabs.Studio.Models.Abstractions.ProjectContextFileNodeExtensions;

namespace Mirilix.Windows.Tabs.Studio.Projects.FileTransitions
{
    using IProjectContext = Mirilix.Windows.Tabs.Studio.Models.Abstractions.IProjectContext;

    /// <summary>
    /// Check-in does nothing special before the active document is updated; the transition object
    /// carries the work.
    /// </summary>
    public class ActiveCheckinFileTransition : FileTransition, ICheckinFileTransition
    {
        public ActiveCheckinFileTransition(IStudioLogger pLogger)
            : base(pLogger.GetSubsystemLogger("ActiveCheckinFileTransition"))
        {
        }

        /// <summary>
        /// The check-in the tab's models run through the project context.
        /// </summary>
        public ActiveCheckinFileTransition(IProjectContext pProjectContext)
            : base(pProjectContext)
        {
        }

        protected override void BeforeUpdateActiveDocument(IProjectFileToken pToken)
        {
        }

        /// <summary>
        /// With a project context, the checked-in working copy becomes the project copy and the
        /// local working files go; the studio manager's check-in leaves the files to the project
        /// tree's cache.
        /// </summary>
        protected override void TaskSpecificWork(IProjectFileToken pToken)
        {
            if (m_oProjectContext == null)
            {
                return;
            }

            Marshal.DeleteProjectCopy(pToken.ProjectFile);
            Marshal.ReplaceProjectCopyWithSpecifiedPath(pToken.ProjectFile, m_oProjectContext.GetWorkingCopyPathFor(pToken.ProjectFile));
            Marshal.DeleteWorkingCopy(pToken.ProjectFile);
            Marshal.DeleteWorkingCopyDir(pToken.ProjectFile);
        }

        /// <summary>
        /// Only passes the file, comment and version choice to the project context; the local
        /// files are moved by UpdateActiveDocument.
        /// </summary>
        public void CheckinWithComment(IProjectFileToken pToken, string pComment, bool? pIsMajor)
        {
            m_oProjectContext.CheckIn(m_oProjectContext.FileFor(pToken.ProjectFile), pComment, pIsMajor);
        }

        protected override ITransition CreateTransition(IProjectFileNode pProjectFile)
        {
            return new CheckinTransition(pProjectFile);
        }
    }
}
