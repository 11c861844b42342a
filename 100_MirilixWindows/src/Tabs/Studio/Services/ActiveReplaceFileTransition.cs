using System;
using System.Windows.Forms;

using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using Mirilix.Windows.Tabs.Studio.Models.Transitions;
using Mirilix.Windows.Tabs.Studio.Services.Abstractions; 

namespace Mirilix.Windows.Tabs.Studio.Services
{
    using IProjectFileToken = Mirilix.Studio.Client.IProjectFileToken;
    using IProjectFileNode = Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents.IProjectFileNode;
    using ITransition = Mirilix.Windows.Tabs.Studio.Projects.FileTransitions.ITransition;
    using IStudioLogger = Mirilix.Core.Utilities.Studio.Log.IStudioLogger;
    using IWinDMSManager = Mirilix.Windows.DMS.IWinDMSManager;

    /// <summary>
    /// This object encapsulates the logic associated with all steps of an IProjectFile
    /// replacement process.
    /// </summary>
    /// <CreationDate>5/17/2013</CreationDate>
    public class ActiveReplaceFileTransition
        : FileTransition
        , IReplaceFileTransition
        , Projects.FileTransitions.IReplaceFileTransition
    {
        /// <summary>
        /// Indicates that the user aborted this operation.
        /// </summary>
        private bool m_bPromptCanceled;
        /// <summary>
        /// The file path of the file the user wants to replace the project file
        /// with. This may be null.
        /// </summary>
        /// <CreationDate>6/12/2013</CreationDate>
        private string m_strProjectFileSpecifiedPath;

        public ActiveReplaceFileTransition(IProjectContext pProjectContext) : base(pProjectContext)
        {
        }

        private readonly IWinDMSManager _dmsManager;

        /// <summary>
        /// The file to replace the project file with is already chosen, so no prompt is shown.
        /// </summary>
        public ActiveReplaceFileTransition(IWinDMSManager dmsManager, IStudioLogger pLogger, string pSourcePath)
            : base(pLogger.GetSubsystemLogger("ActiveReplaceFileTransition"))
        {
            _dmsManager = dmsManager;
            m_strProjectFileSpecifiedPath = pSourcePath;
        }

        protected override ITransition CreateTransition(IProjectFileNode pProjectFile)
        {
            return new Projects.FileTransitions.ReplaceFileTransition(pProjectFile);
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

        /// <summary>
        /// Prompt the user to select a file to replace the project file with. If 
        /// they cancel the operation then we save this information into an object
        /// field. This is a blocking call.
        /// </summary>
        /// <CreationDate>6/12/2013</CreationDate>
        /// <param name="pToken">The container for the project file the 
        /// prompt should be for.</param>
        public void PromptUserToSpecifyFile(IProjectFileToken pToken)
        {
            // The dialog has to be shown on the UI thread; Invoke blocks until the user closes it,
            // so the fields below are set when this call returns.
            if (Revu.Application.InvokeRequired)
            {
                Revu.Application.Invoke(new System.Action<IProjectFileToken>(PromptUserToSpecifyFile), pToken);
                return;
            }

            using (var openFileDial = new OpenFileDialog())
            {
                // Multiselect is on, but only FileName is read, so only the first selected file is
                // used.
                openFileDial.Multiselect = true;
                openFileDial.RestoreDirectory = true;
                openFileDial.CheckFileExists = true;
                openFileDial.CheckPathExists = true;

                var factory = new ProjectFileFilterFactory(m_oProjectContext.FileFor(pToken.ProjectFile));
                openFileDial.Filter = factory.GetFilter();

                var result = openFileDial.ShowDialog(Revu.Application);

                // Results other than OK or Cancel leave both fields unchanged.
                switch (result)
                {
                    case DialogResult.OK:
                        m_strProjectFileSpecifiedPath = openFileDial.FileName;
                        break;
                    case DialogResult.Cancel:
                        m_bPromptCanceled = true;
                        break;
                }
            }
        }

        /// <summary>
        /// Throws an OperationCanceledException if the user canceled the 
        /// prompt to replace the project file with something else. PromptUserToSpecifyFile 
        /// needs to be invoked before calling this method to set the value of the
        /// m_bPromptCanceled field.
        /// </summary>
        /// <CreationDate>6/12/2013</CreationDate>
        /// <exception cref="OperationCanceledException">If the user canceled
        /// the process.</exception>
        /// <param name="pToken">The container for the project file the 
        /// prompt should be for.</param>
        public void ThrowIfPromptUserToSpecifyFileCanceled(IProjectFileToken pToken)
        {
            // This must run after PromptUserToSpecifyFile, because the flag is false until a
            // cancel is seen.
            if (m_bPromptCanceled)
            {
                throw new OperationCanceledException();
            }
        }

        /// <summary>
        /// Updates the working copy to point at the file the user picked
        /// via the prompt.
        /// </summary>
        /// <CreationDate>6/12/2013</CreationDate>
        /// <param name="pToken">The container for the project file the 
        /// updates should be for.</param>
        protected override void TaskSpecificWork(IProjectFileToken pToken)
        {
            // The old working copy is deleted and cached thumbnails for both paths are cleared
            // before the chosen file is copied in.
            Marshal.DeleteWorkingCopy(pToken.ProjectFile);

            string strProjCopyPath = m_oProjectContext.GetProjectCopyPathFor(pToken.ProjectFile);
            string strWkgCopyPath = m_oProjectContext.GetWorkingCopyPathFor(pToken.ProjectFile);

            RevuIntegration.ClearThumbnailCache(strProjCopyPath, strWkgCopyPath);
            
            Marshal.ReplaceWorkingCopyWithSpecifiedPath
                        (pToken.ProjectFile, m_strProjectFileSpecifiedPath);
        }
    }
}
