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

namespace Mirilix.Windows.Tabs.Studio.Projects.FileTransitions
{
    using Redline = Mirilix.Framework.Redline;
    public class ActiveCheckoutFileTransition : FileTransition
    {
        private readonly IWinDMSManager _dmsManager;

        public ActiveCheckoutFileTransition(IWinDMSManager dmsManager, IStudioLogger pLogger)
            : base(pLogger.GetSubsystemLogger("ActiveCheckoutFileTransition"))
        {
            _dmsManager = dmsManager;
        }

        protected override void TaskSpecificWork(IProjectFileToken pToken)
        {
            // The project copy is replaced from the alternate temp file only when the two paths
            // differ, so a file is never copied onto itself.
            if (pToken.UpdateRequired || !string.IsNullOrEmpty(pToken.AltTempFilePath))
            {
                var projectCopyPath = pToken.ProjectFile.ProjectFile.GetProjectCopyPath();
                // The path comes from an async task, so its Result is read only after it has
                // finished.
                StudioManager.WaitToFinishAsyncTask(projectCopyPath);
                var projectCopyPathResult = projectCopyPath.Result;

                if (projectCopyPathResult != pToken.AltTempFilePath)
                {
                    StudioProjectViewModel.FileDelete(projectCopyPathResult);
                    File.Copy(pToken.AltTempFilePath, projectCopyPathResult);
                }
            }

            // Rogue edits, current or past, keep their working copy untouched and get no backup.
            if (!pToken.ProjectFile.IsRogueEdit && !pToken.WasRogueEdit)
            {
                var projectWorkingCopyPath = pToken.ProjectFile.ProjectFile.GetWorkingCopyPath();
                StudioManager.WaitToFinishAsyncTask(projectWorkingCopyPath);
                var projectWorkingCopyPathResult = projectWorkingCopyPath.Result;

                // This test uses a null check while the one above uses IsNullOrEmpty, so an empty
                // AltTempFilePath still gets here.
                if (pToken.UpdateRequired || pToken.AltTempFilePath != null)
                {
                    StudioProjectViewModel.FileDelete(projectWorkingCopyPathResult);

                    if (projectWorkingCopyPathResult != pToken.AltTempFilePath)
                    {
                        StudioProjectViewModel.FileDelete(projectWorkingCopyPathResult);
                        File.Copy(pToken.AltTempFilePath, projectWorkingCopyPathResult);
                    }
                }

                // The working copy is backed up only after it has been replaced.
                StudioManager.WaitToFinishAsyncTask(pToken.ProjectFile.ProjectFile.BackupWorkingCopy());
            }
        }


        protected override void AfterUpdateActiveDocument(IProjectFileToken pToken)
        {
            // Looks for an open editable copy in order: working copy, then rogue edit, then
            // conflicted edit.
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
