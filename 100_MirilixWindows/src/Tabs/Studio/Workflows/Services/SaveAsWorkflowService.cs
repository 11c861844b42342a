/*
 * Saves a copy of a project file under a new name. For PDFs it first looks for an open copy and,
 * if one has a loaded document, hands that document to the application's save-as to project.
 * Otherwise it shows a file dialog, extracts the working copy to the chosen path and, for PDFs,
 * opens the new file.
 */
using Mirilix.Framework;
using Mirilix.Framework.DocComponents;
using DradeZa;
using Mirilix.Windows.Tabs.Studio.Projects;
using Mirilix.Windows.Tabs.Studio.Projects.DMS;
using Mirilix.Windows.Tabs.Studio.Projects.Services;
using System;
using System.IO;
using System.Windows.Forms;
using Mirilix.Studio.Client;

namespace Mirilix.Windows.Tabs.Studio.Workflows.Services
{
    public class SaveAsWorkflowService : ISaveAsWorkflowService
    {
        #region MyRegion
        private readonly IProjectContext m_oProjectContext;
        private readonly IStudioProjectFile m_oProjectFile;
        private IStudioProjectFileSystem m_oProjectFileSystem;
        #endregion

        public SaveAsWorkflowService (IProjectContext pProjectContext, IStudioProjectFile pProjectFile)
        {
            m_oProjectContext = pProjectContext;
            m_oProjectFile = pProjectFile;
        }

        #region Methods
        public void ThrowIfNotReady ()
        {
        }

        /// <summary>
        /// Dialogs must run on the UI thread: off that thread the method re-invokes itself through
        /// the application object and returns, so the body does not also run on the calling thread.
        /// </summary>
        public void PromptToSaveAs ()
        {
            if (Revu.Application.InvokeRequired)
            {
                Revu.Application.Invoke(new Action(PromptToSaveAs));
                return;
            }
            if (m_oProjectFile.IsPDF)
            {
                // Looks for an open copy in the order edit, markup, comparison, and
                // uses the first found.
                DMSStudioProjectDocument openDocument = (m_oProjectContext as Models.ProjectContext).GetOpenDocumentFor(m_oProjectFile, AStudioProjectDocComponent.DocType.Edit);
                if (openDocument == null)
                {
                    openDocument = (m_oProjectContext as Models.ProjectContext).GetOpenDocumentFor(m_oProjectFile, AStudioProjectDocComponent.DocType.Markup);
                }
                if (openDocument == null)
                {
                    openDocument = (m_oProjectContext as Models.ProjectContext).GetOpenDocumentFor(m_oProjectFile, AStudioProjectDocComponent.DocType.Comparison);
                }
                // An open copy with no loaded document counts as none and falls through to the
                // file dialog; when one is found, the early return skips the dialog and extraction
                // below.
                if ((openDocument != null) && (openDocument.Document != null))
                {
                    Framework.Redline.Core.SaveAs(openDocument.Document, Framework.SaveAsType.SaveToProject, true, null, false, null, null, false, false, false, false);
                    return;
                }
            }
            using (var oDialog = new SaveFileDialog())
            {
                oDialog.Title = Properties.Resources.StrSaveAs;
                oDialog.ValidateNames = true;
                oDialog.OverwritePrompt = true;
                oDialog.Filter = Properties.Resources.StrAllFiles;
                oDialog.DefaultExt = Path.GetExtension(m_oProjectFile.Name);
                // When a pending change exists for the file, its Name is offered as the suggested
                // file name instead of the file's own name.
                if (m_oProjectContext.PendingChangesService.GetPendingChange(m_oProjectFile.ID) != null)
                {
                    oDialog.FileName = m_oProjectContext.PendingChangesService.GetPendingChange(m_oProjectFile.ID).Name;
                }
                else
                {
                    oDialog.FileName = m_oProjectFile.Name;
                }
                oDialog.CheckPathExists = true;
                // Canceling the dialog leaves everything unchanged; on OK the working copy is
                // written to the chosen path after the dialog's own overwrite confirmation, and
                // PDFs are then opened from that path with the open result ignored.
                if (oDialog.ShowDialog(Framework.Redline.Core.DMSManager.ParentForm) == DialogResult.OK)
                {
                    IStudioProjectFileSystem projectFileSystem = m_oProjectContext.GetFileSystem();
                    projectFileSystem.ExtractWorkingCopyToSpecifiedPath(m_oProjectFile, oDialog.FileName);
                    if (m_oProjectFile.IsPDF)
                    {
                        Documents.DocumentOpenResultEnu documentOpenResultEnu;
                        Framework.Redline.Core.Documents.Open(oDialog.FileName, out documentOpenResultEnu);
                    }
                }
            }
        }
        #endregion
    }
}
