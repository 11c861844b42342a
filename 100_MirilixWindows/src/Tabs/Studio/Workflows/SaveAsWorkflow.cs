using System.IO;
using Mirilix.Framework.DocComponents;
using Mirilix.Studio.Client;
using Mirilix.Windows.Tabs.Studio.Projects;
using Mirilix.Windows.Tabs.Studio.Projects.DMS;
using DocumentOpenResultEnu = DradeZa.Documents.DocumentOpenResultEnu;
using Rp = Mirilix.Windows.Properties.Resources;
using Mirilix.Windows.Tabs.Studio.Models;

namespace Mirilix.Windows.Tabs.Studio.Workflows
{
    using IProjectContext = Mirilix.Studio.Client.IProjectContext;
    using ProjectContext = Mirilix.Windows.Tabs.Studio.Models.ProjectContext;
    /// <summary>
    /// Represents a workflow responsible for providing Save As functionality.
    /// </summary>
    internal class SaveAsWorkflow : ISaveAsWorkflow, IWorkflow
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SaveAsWorkflow"/> class.
        /// Based on the provided <paramref name="pProjectContext"/> and <paramref name="pProjectFile"/>,
        /// this constructor resolves an executable instance of the <see cref="SaveAsWorkflow"/>.
        /// </summary>
        /// <param name="pProjectContext">
        /// The project to which both the <paramref name="pProjectFile"/> and the resulting document copies belong.
        /// </param>
        /// <param name="pProjectFile">
        /// The project file for which this specific document copy description is based on.
        /// </param>
        public SaveAsWorkflow(IProjectContext pProjectContext, IStudioProjectFile pProjectFile)
        {
            if (pProjectContext == null)
            {
                throw new System.ArgumentNullException(nameof(pProjectContext));
            }
            if (pProjectFile == null)
            {
                throw new System.ArgumentNullException(nameof(pProjectFile));
            }

            _projectContext = pProjectContext;
            _projectFile = pProjectFile;
        }

        /// <summary>
        /// Throws an exception if the current state of the executed workflow is unable to support its purpose.
        /// </summary>
        public void ThrowIfNotReady()
        {
        }

        /// <summary>
        /// Saves the project file in a location that is specified by the user.
        /// </summary>
        public void PromptToSaveAs()
        {
            // The dialogs below need the UI thread, so the call is redone there and waits for it
            // to finish.
            if (Revu.Application.GetInvoker().InvokeRequired)
            {
                Revu.Application.GetInvoker().Invoke((System.Action)this.PromptToSaveAs);
                return;
            }

            // If the file is a PDF, try to do a save as now and save back to server only
            if (_projectFile.IsPDF)
            {
                // The as-cast gives null for any context that is not a ProjectContext, which would
                // then throw on this call.
                DMSStudioProjectDocument document = (this._projectContext as ProjectContext).GetOpenDocumentFor(_projectFile, AStudioProjectDocComponent.DocType.Edit);
                if (document == null)
                {
                    document = (this._projectContext as ProjectContext).GetOpenDocumentFor(_projectFile, AStudioProjectDocComponent.DocType.Markup);
                }
                if (document == null)
                {
                    document = (this._projectContext as ProjectContext).GetOpenDocumentFor(_projectFile, AStudioProjectDocComponent.DocType.Comparison);
                }

                if (document != null && document.Document != null)
                {
                    // An open PDF is saved through the application's save-as to the project, and
                    // the file dialog below is skipped.
                    Framework.Redline.Core.SaveAs(document.Document, Framework.SaveAsType.SaveToProject, true, null, false, null, null, false, false, false, false);
                    return;
                }
            }

            using (System.Windows.Forms.SaveFileDialog saveFileDialog = new System.Windows.Forms.SaveFileDialog())
            {
                saveFileDialog.Title = Rp.StrSaveAs;
                saveFileDialog.ValidateNames = true;
                saveFileDialog.OverwritePrompt = true;
                saveFileDialog.Filter = Rp.StrAllFiles;
                saveFileDialog.DefaultExt = Path.GetExtension(_projectFile.Name);

                // If there is a pending change, its name is proposed instead of the stored file
                // name.
                if (_projectContext.PendingChangesService.GetPendingChange(_projectFile.ID) != null)
                {
                    saveFileDialog.FileName = _projectContext.PendingChangesService.GetPendingChange(_projectFile.ID).Name;
                }
                else
                {
                    saveFileDialog.FileName = _projectFile.Name;
                }

                saveFileDialog.CheckPathExists = true;

                // Start dialog and confirm save as
                if (saveFileDialog.ShowDialog(Framework.Redline.Core.DMSManager.ParentForm) == System.Windows.Forms.DialogResult.OK)
                {
                    IStudioProjectFileSystem fileSystem = _projectContext.GetFileSystem();
                    // The working copy is written to the chosen path; the user already confirmed
                    // any overwrite in the dialog.
                    fileSystem.ExtractWorkingCopyToSpecifiedPath(_projectFile, saveFileDialog.FileName);
                    if (_projectFile.IsPDF)
                    {
                        DocumentOpenResultEnu result = default(DocumentOpenResultEnu);
                        // The saved PDF is opened from its new location. The open result is not
                        // checked.
                        Framework.Redline.Core.Documents.Open(saveFileDialog.FileName, out result);
                    }
                }
            }
        }

        #region IWorkflow implementation

        /// <summary>
        /// Executes the task associated to the instance of this <see cref="IWorkflow"/>.
        /// </summary>
        public void Execute()
        {
            ThrowIfNotReady();
            PromptToSaveAs();
        }

        #endregion IWorkflow implementation

        #region Fields

        private readonly IProjectContext _projectContext;
        private readonly IStudioProjectFile _projectFile;

        #endregion Fields
    }
}
