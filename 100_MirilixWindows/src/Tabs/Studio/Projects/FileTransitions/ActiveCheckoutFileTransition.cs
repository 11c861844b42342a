/*
 * Checks a project file out, either through a project context or through the studio manager, and
 * brings the local project and working copies in line. Checkout uses the project context. It
 * refreshes the file info and, unless a pending change exists, downloads a newer server copy to
 * the token's temp path. It also records in m_bCheckoutCausedChange whether the file was Available
 * with no pending change beforehand. TaskSpecificWork then moves the download into the project
 * copy and, if that flag is set, rebuilds the working copy; without a context it copies the
 * token's alternate temp file over both copies. AfterUpdateActiveDocument checks out on the server
 * and reports the local file of whichever studio document is open.
 */
using System.IO;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Studio.Log;
using DradeZa;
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
    using Redline = Mirilix.Framework.Redline;
    using IProjectContext = Mirilix.Windows.Tabs.Studio.Models.Abstractions.IProjectContext;
    public class ActiveCheckoutFileTransition : FileTransition, ICheckoutFileTransition
    {
        /// <summary>
        /// The logger constructor takes this from the caller, and the project-context constructor
        /// takes the program core's DMS manager; AfterUpdateActiveDocument uses it in both modes.
        /// </summary>
        private readonly IWinDMSManager _dmsManager;

        /// <summary>
        /// Written by Checkout and read by TaskSpecificWork, so Checkout has to run before the
        /// local update for the same file; the value stays until the next Checkout.
        /// </summary>
        private bool m_bCheckoutCausedChange;

        public ActiveCheckoutFileTransition(IWinDMSManager dmsManager, IStudioLogger pLogger)
            : base(pLogger.GetSubsystemLogger("ActiveCheckoutFileTransition"))
        {
            _dmsManager = dmsManager;
        }

        /// <summary>
        /// The check-out the tab's models run through the project context, over the program's DMS
        /// manager.
        /// </summary>
        public ActiveCheckoutFileTransition(IProjectContext pProjectContext)
            : base(pProjectContext)
        {
            _dmsManager = Redline.Core.DMSManager;
        }

        /// <summary>
        /// Downloads a newer project copy to the token's temp path unless a pending change holds
        /// local edits; the server check-out follows the local update (AfterUpdateActiveDocument).
        /// </summary>
        public void Checkout(IProjectFileToken pToken)
        {
            var projectFile = m_oProjectContext.FileFor(pToken.ProjectFile);

            bool bDownloadRequired = false;

            // This is evaluated before UpdateProjectFileInfo, so it reflects the state before the
            // refresh. A file that was Available with no pending change yields true even if the
            // refreshed info then reports something else.
            if (projectFile.State == ProjectFileState.Available)
            {
                bDownloadRequired = !m_oProjectContext.HasPendingChange(projectFile);
            }

            // Refreshes the server info so that DownloadRequired below compares the project copy
            // against current data.
            m_oProjectContext.UpdateProjectFileInfo(projectFile);

            if (!m_oProjectContext.HasPendingChange(projectFile))
            {
                var strProjFilePath = m_oProjectContext.GetProjectCopyPathFor(projectFile);
                // The download goes to the token's temp path, not into the project copy;
                // TaskSpecificWork moves it in when the token reports UpdateRequired.
                if (projectFile.DownloadRequired(strProjFilePath))
                {
                    m_oProjectContext.DownloadProjectFileTo(pToken.TempFilePath, projectFile);
                }
            }

            m_bCheckoutCausedChange = bDownloadRequired;
        }

        protected override void TaskSpecificWork(IProjectFileToken pToken)
        {
            if (m_oProjectContext != null)
            {
                // The project copy is refreshed from the download first, because the working copy
                // is rebuilt from it.
                if (pToken.UpdateRequired)
                {
                    Marshal.DeleteProjectCopy(pToken.ProjectFile);
                    Marshal.ReplaceProjectCopyWithSpecifiedPath(pToken.ProjectFile, pToken.TempFilePath);
                }

                if (m_bCheckoutCausedChange)
                {
                    Marshal.DeleteWorkingCopy(pToken.ProjectFile);
                    Marshal.ReplaceWorkingCopyWithProjectCopy(pToken.ProjectFile);
                }
                return;
            }

            // Without a project context, the token's alternate temp file supplies the new content.
            // The project copy path comes from an asynchronous lookup, which is waited on before
            // its Result is read.
            if (pToken.UpdateRequired || !string.IsNullOrEmpty(pToken.AltTempFilePath))
            {
                var projectCopyPath = pToken.ProjectFile.ProjectFile.GetProjectCopyPath();
                StudioManager.WaitToFinishAsyncTask(projectCopyPath);
                var projectCopyPathResult = projectCopyPath.Result;

                // Copying is skipped when the alternate file already is the project copy, because
                // deleting the target first would remove the source as well.
                if (projectCopyPathResult != pToken.AltTempFilePath)
                {
                    StudioProjectViewModel.FileDelete(projectCopyPathResult);
                    File.Copy(pToken.AltTempFilePath, projectCopyPathResult);
                }
            }

            // Files that are or were rogue edits keep their working copy untouched and get no
            // backup.
            if (!pToken.ProjectFile.IsRogueEdit && !pToken.WasRogueEdit)
            {
                var projectWorkingCopyPath = pToken.ProjectFile.ProjectFile.GetWorkingCopyPath();
                StudioManager.WaitToFinishAsyncTask(projectWorkingCopyPath);
                var projectWorkingCopyPathResult = projectWorkingCopyPath.Result;

                if (pToken.UpdateRequired || pToken.AltTempFilePath != null)
                {
                    if (projectWorkingCopyPathResult != pToken.AltTempFilePath)
                    {
                        StudioProjectViewModel.FileDelete(projectWorkingCopyPathResult);
                        File.Copy(pToken.AltTempFilePath, projectWorkingCopyPathResult);
                    }
                }

                // The backup is taken after any copy, so it holds the refreshed working copy.
                StudioManager.WaitToFinishAsyncTask(pToken.ProjectFile.ProjectFile.BackupWorkingCopy());
            }
        }


        protected override void AfterUpdateActiveDocument(IProjectFileToken pToken)
        {
            // With a project context the server check-out takes place after the local files are
            // updated, and passes the CRC of the token's content.
            if (m_oProjectContext != null)
            {
                m_oProjectContext.CheckOut(m_oProjectContext.FileFor(pToken.ProjectFile), pToken.GetCRC(m_oProjectContext));
            }

            // Open documents are searched as working copy, then rogue edit, then conflicted edit;
            // only the first one found gets the local-file update.
            var workingCopy = StudioManager.Instance
                .GetOpenDocumentFor(pToken.ProjectFile, DMSStudioProjectDocument.DocType.WorkingCopy, Redline.Core.Documents);
            if (workingCopy == null)
            {
                workingCopy = StudioManager.Instance
                    .GetOpenDocumentFor(pToken.ProjectFile, DMSStudioProjectDocument.DocType.RogueEdit, Redline.Core.Documents);
            }
            if (workingCopy == null)
            {
                workingCopy = StudioManager.Instance
                    .GetOpenDocumentFor(pToken.ProjectFile, DMSStudioProjectDocument.DocType.ConflictedEdit, Redline.Core.Documents);
            }
            if (workingCopy != null)
            {
                _dmsManager.DoUpdatedLocalFile(workingCopy, false);
            }
        }

        protected override ITransition CreateTransition(IProjectFileNode pProjectFile)
        {
            return new CheckoutTransition(pProjectFile);
        }
    }
}
