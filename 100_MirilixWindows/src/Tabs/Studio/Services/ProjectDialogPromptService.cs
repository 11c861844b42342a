using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using Mirilix.Framework.View;
using DradeZa;
using Mirilix.Framework.DocComponents;
using Mirilix.Framework.DMS;
using Mirilix.Redline.Dialogs;

using Mirilix.Windows.Dialogs;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using Mirilix.Windows.Tabs.Studio.Services.Abstractions;

namespace Mirilix.Windows.Tabs.Studio.Services
{
    /// <summary>
    /// Workflow service helping to prompt a user to save dirty project files.
    /// </summary>
    public class ProjectDialogPromptService : IProjectDialogPromptService
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectDialogPromptService"/> class.
        /// </summary>
        /// <param name="pProjectContext">The project context used for this workflow.</param>
        public ProjectDialogPromptService(IProjectContext pProjectContext)
        {
            mProjectContext = pProjectContext;
        }

        /// <summary>
        /// Sequentially prompts the user to save dirty documents.
        /// </summary>
        /// <param name="targets">The target project files to be prompted for.</param>
        public void PromptToSave(IEnumerable<IProjectFile> targets)
        {
            // Dialogs must be shown on the UI thread, so a call from another thread is marshalled
            // there and this invocation stops; Invoke blocks until the marshalled call finishes.
            if (Revu.Application.InvokeRequired)
            {
                Revu.Application.Invoke(new System.Action<IEnumerable<IProjectFile>>(PromptToSave), new object[] { targets });

                return;
            }

            var dirtyDocuments = new List<ADMSDocument>();
            foreach (var projectFile in targets)
            {
                // Call get on doc types of interest in precedence to find if we have matches in order of dialogs user would see if the files were closed
                var projectDoc = mProjectContext.GetOpenDocumentFor(projectFile, AStudioProjectDocComponent.DocType.ServerCopy);
                // Only the first open document found is kept, in the precedence ServerCopy, then
                // PDSectionToEdit, then WCToEdit, so at most one document per project file is
                // prompted for.
                projectDoc = projectDoc ?? mProjectContext.GetOpenDocumentFor(projectFile, AStudioProjectDocComponent.DocType.PDSectionToEdit);
                projectDoc = projectDoc ?? mProjectContext.GetOpenDocumentFor(projectFile, AStudioProjectDocComponent.DocType.WCToEdit);

                // Add dirty projects to our list to be queried for saving. 
                if (projectDoc != null && projectDoc.Document.IsDirty)
                {
                    dirtyDocuments.Add(projectDoc);
                }
            }

            // With no dirty documents no dialog is shown and the canceled flag keeps its current
            // value.
            if (dirtyDocuments.Any())
            {
                var dirtyFileNames = dirtyDocuments.Select(d => d.Document.FileName).ToArray();
                using (var promptDialog = new DialogPromptSave(dirtyFileNames))
                {
                    var promptResult = promptDialog.ShowDialog(Revu.Application);
                    switch (promptResult)
                    {
                        case DialogResult.Cancel:
                            // Canceling leaves every document unsaved; the flag is only reported
                            // later by ThrowIfPromptToSaveCanceled.
                            mUserCanceled = true;
                            break;

                        case DialogResult.Yes:
                            foreach (var doc in dirtyDocuments.Select(d => d.Document))
                            {
                                var docContext = Revu.Application.FindDocumentContext(doc);
                                // -1 is passed when no canvas is found for the document, so the
                                // save runs without a canvas progress id.
                                int progressId = -1;
                                if (docContext != null && docContext.DocumentCanvas != null)
                                {
                                    progressId = docContext.DocumentCanvas.ProgressID;
                                }

                                // A failed save counts as a cancel and stops saving the remaining
                                // documents, so some may already be saved while later ones are
                                // not.
                                if (!doc.Save(APreferences.Keg.DocumentSaveMode, progressId))
                                {
                                    mUserCanceled = true;
                                    break;
                                }
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Throws an exception if when prompted to save dirty documents the user canceled the action.
        /// </summary>
        public void ThrowIfPromptToSaveCanceled()
        {
            // The flag is cleared when it is reported, so one cancel aborts only the next check.
            if (mUserCanceled)
            {
                mUserCanceled = false;
                throw new System.OperationCanceledException();
            }
        }

        #region Delegated Members and Properties

        private readonly IProjectContext mProjectContext;
        private bool mUserCanceled = false;

        #endregion
    }
}
