/*
 * Reverts a project file to its server version. DownloadIfNecessary refreshes the file's info and,
 * when the download specification matches, fetches the project copy into the token's temp path.
 * TaskSpecificWork then installs that temp file as the project copy if the token needs an update,
 * and always rebuilds the working copy from the project copy. The second constructor takes a
 * logger and passes the base a subsystem logger in place of a project context.
 */
using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions; 
using Mirilix.Windows.Tabs.Studio.Models.Transitions;
using Mirilix.Windows.Tabs.Studio.Services.Abstractions;
using Mirilix.Windows.Tabs.Studio.Specifications;

namespace Mirilix.Windows.Tabs.Studio.Services
{
    using IProjectContext = Mirilix.Windows.Tabs.Studio.Models.Abstractions.IProjectContext;
    using IProjectFileToken = Mirilix.Studio.Client.IProjectFileToken;
    using IProjectFileNode = Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents.IProjectFileNode;
    using ITransition = Mirilix.Windows.Tabs.Studio.Projects.FileTransitions.ITransition;
    using IStudioLogger = Mirilix.Core.Utilities.Studio.Log.IStudioLogger;
    using IWinDMSManager = Mirilix.Windows.DMS.IWinDMSManager;

    /// <summary>
    /// This object encapsulates the logic associated with all steps of an IProjectFile
    /// revert changes.
    /// </summary>
    /// <CreationDate>5/17/2013</CreationDate>
    public class ActiveRevertChangesFileTransition
        : FileTransition
        , IRevertChangesFileTransition
        , Projects.FileTransitions.IRevertChangesFileTransition
    {
        public ActiveRevertChangesFileTransition(IProjectContext pProjectContext) 
            : base(pProjectContext)
        {
        }

        public ActiveRevertChangesFileTransition(IStudioLogger pLogger)
            : base(pLogger.GetSubsystemLogger("ActiveRevertChangesFileTransition"))
        {
        }

        protected override void TaskSpecificWork(IProjectFileToken pToken)
        {
            // The project copy is replaced before the working copy so the rebuilt working copy
            // picks up the freshly downloaded version.
            if (pToken.UpdateRequired)
            {
                Marshal.DeleteProjectCopy(pToken.ProjectFile);
                Marshal.ReplaceProjectCopyWithSpecifiedPath(pToken.ProjectFile, 
                                                            pToken.TempFilePath);
            }
            
            // This runs regardless of UpdateRequired, so local edits in the working copy are
            // dropped even when the project copy is already current.
            Marshal.DeleteWorkingCopy(pToken.ProjectFile);
            Marshal.ReplaceWorkingCopyWithProjectCopy(pToken.ProjectFile);
        }

        protected override ITransition CreateTransition(IProjectFileNode pProjectFile)
        {
            return new Projects.FileTransitions.RevertChangesTransition(pProjectFile);
        }

        /// <summary>
        /// Downloads the indicated project file if needed.
        /// </summary>
        /// <CreationDate>5/17/2013</CreationDate>
        /// <param name="pToken">The containing project file token and extra information.</param>
        public void DownloadIfNecessary(IProjectFileToken pToken)
        {
            // Info is refreshed first so the download specification judges against the current
            // server version.
            m_oProjectContext.UpdateProjectFileInfo(pToken.ProjectFile);

            ProjectFileDownloadSpecification projectFileDownloadSpecification
                                    = new ProjectFileDownloadSpecification(m_oProjectContext);

            if (projectFileDownloadSpecification.IsSpecifiedBy(pToken.ProjectFile))
            {
                // The temp file written here is what TaskSpecificWork installs when the token
                // reports UpdateRequired.
                m_oProjectContext.DownloadProjectFileTo(pToken.TempFilePath, pToken.ProjectFile);
            }
        }
    }
}
