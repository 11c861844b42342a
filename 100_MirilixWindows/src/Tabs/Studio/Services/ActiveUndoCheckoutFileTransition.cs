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
    /// undo checkout.
    /// </summary>
    /// <CreationDate>5/17/2013</CreationDate>
    public class ActiveUndoCheckoutFileTransition
        : FileTransition
        , IUndoCheckoutFileTransition
    {
        /// <summary>
        /// Unlike the other transitions, this one has no per-instance state.
        /// </summary>
        public ActiveUndoCheckoutFileTransition(IProjectContext pProjectContext)
            : base(pProjectContext)
        {

        }

        private readonly IWinDMSManager _dmsManager;

        public ActiveUndoCheckoutFileTransition(IWinDMSManager dmsManager, IStudioLogger pLogger)
            : base(pLogger.GetSubsystemLogger("ActiveUndoCheckoutFileTransition"))
        {
            _dmsManager = dmsManager;
        }

        /// <summary>
        /// This undo checkout both updates the project file 
        /// locally and reverses the checkout state 
        /// with the server.
        /// </summary>
        /// <param name="pToken">contains the project file that is about to have its
        /// checkout reversed plus cooresponding metadata.</param>
        /// <CreationDate>5/17/2013</CreationDate>
        public void UndoCheckout(IProjectFileToken pToken)
        {
            //updates the project file info including the version
            m_oProjectContext.UpdateProjectFileInfo(pToken.ProjectFile);

            //updates the project file copy with the most current version.
            ProjectFileDownloadSpecification projectFileDownloadSpecification
                    = new ProjectFileDownloadSpecification(m_oProjectContext);

            // Any newer version is staged at the temp path before the server checkout is undone,
            // so TaskSpecificWork can install it when UpdateRequired is set.
            if (projectFileDownloadSpecification.IsSpecifiedBy(pToken.ProjectFile))
            {
                m_oProjectContext.DownloadProjectFileTo(pToken.TempFilePath,
                                           pToken.ProjectFile);
            }
            // The server checkout is reversed only after the download, so a failed download leaves
            // the file checked out.
            m_oProjectContext.UndoCheckOut(pToken.ProjectFile);
        }

        protected override void TaskSpecificWork(IProjectFileToken pToken)
        {
            if (pToken.UpdateRequired)
            {
                Marshal.DeleteProjectCopy(pToken.ProjectFile);
                Marshal.ReplaceProjectCopyWithSpecifiedPath(pToken.ProjectFile,
                                                            pToken.TempFilePath);
            }

            // The working copy and its folder are removed, so local edits are dropped and not
            // rebuilt.
            Marshal.DeleteWorkingCopy(pToken.ProjectFile);
            Marshal.DeleteWorkingCopyDir(pToken.ProjectFile);
        }

        protected override ITransition CreateTransition(IProjectFileNode pProjectFile)
        {
            return new Projects.FileTransitions.UndoCheckoutTransition(pProjectFile);
        }

        /// <summary>
        /// The DMS manager is told that the open working copy now reads another local file.
        /// </summary>
        protected override void AfterUpdateActiveDocument(IProjectFileToken pToken)
        {
            if (_dmsManager == null)
            {
                return;
            }

            var workingCopy = CreateTransition(pToken.ProjectFile).SourceWorkingCopy();
            if (workingCopy != null)
            {
                _dmsManager.DoUpdatedLocalFile(workingCopy, false);
            }
        }
    }
}
