using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using Mirilix.Windows.Tabs.Studio.Services.Abstractions;

namespace Mirilix.Windows.Tabs.Studio.Services
{
    /// <summary>
    /// This object contains logic for how all steps of a "Save As..."
    /// workflow is handled.
    /// </summary>
    /// <CreationDate>5/6/2013</CreationDate>
    public class SaveAsWorkflowService : ISaveAsWorkflowService
    {
        /// <summary>
        /// The project context to interact with.
        /// </summary>
        private readonly IProjectContext m_oProjectContext;
        /// <summary>
        /// The IProjectFile to save.
        /// </summary>
        private readonly IProjectFile m_oProjectFile;
        /// <summary>
        /// Service that handles marshalling project files around the file
        /// system during different stages of the "Save As" process.
        /// </summary>
        private IProjectFileMarshallingService m_oMarshal;

        /// <summary>
        /// Constructs an object.
        /// </summary>
        /// <param name="pProjectContext">The project context to interact with.</param>
        /// <param name="pProjectFile">The project file to save.</param>
        public SaveAsWorkflowService(IProjectContext pProjectContext, 
                                     IProjectFile pProjectFile)
        {
            // No files are touched here; all work takes place in PromptToSaveAs.
            m_oProjectContext = pProjectContext;
            m_oProjectFile = pProjectFile;
        }
        /// <summary>
        /// Service that handles marshalling project files around the file
        /// system during different stages of the "Save As" process.
        /// </summary>
        public IProjectFileMarshallingService Marshal
        {
            get
            {
                if (m_oMarshal == null)
                {
                    m_oMarshal = new ProjectFileMarshallingService(m_oProjectContext);
                }
                return m_oMarshal;
            }
            set
            {
                if (value == null) throw new System.InvalidOperationException();
                if (m_oMarshal != null) throw new System.InvalidOperationException();
                m_oMarshal = value;
            }
        }
        /// <summary>
        /// Checks that the workflow is ready; the "Save As" workflow has
        /// no preconditions.
        /// </summary>
        public void ThrowIfNotReady()
        {
        }
        /// <summary>
        /// Prompts to user to save the working copy to the specified folder and
        /// with a specified name.
        /// </summary>
        public void PromptToSaveAs()
        {
            // The prompt has to run on the UI thread; Invoke waits until the marshalled call has
            // finished.
            if (Revu.Application.InvokeRequired)
            {
                Revu.Application.Invoke(new System.Action(PromptToSaveAs));
                return;
            }
            if (m_oProjectFile.IsPDF)
            {
                // An open document is looked up by type, PlanSet first, then PDF, then View; the
                // first one found is saved through the viewer's own Save As instead of the file
                // dialog.
                var dmsProjectDoc = m_oProjectContext.GetOpenDocumentFor(m_oProjectFile, DradeZa.DocComponents.AStudioProjectDocComponent.DocType.PlanSet);

                if (dmsProjectDoc == null)
                {
                    dmsProjectDoc = m_oProjectContext.GetOpenDocumentFor(m_oProjectFile, DradeZa.DocComponents.AStudioProjectDocComponent.DocType.PDF);
                }
                if (dmsProjectDoc == null)
                {
                    dmsProjectDoc = m_oProjectContext.GetOpenDocumentFor(m_oProjectFile, DradeZa.DocComponents.AStudioProjectDocComponent.DocType.View);
                }

                if (dmsProjectDoc != null)
                {
                    Mirilix.Framework.Redline.Core.SaveAs(dmsProjectDoc.Document, Mirilix.Framework.SaveAsType.SAVE_CURRENT_FORMAT, true, null, false, null, null, false, false, false, false);
                    return;
                }
            }

            using (var dialog = new System.Windows.Forms.SaveFileDialog())
            {
                dialog.Title = Mirilix.Windows.Properties.Resources.StrSaveAs;
                dialog.ValidateNames = true;
                dialog.OverwritePrompt = true;
                dialog.Filter = Mirilix.Windows.Properties.Resources.StrAllFiles;
                dialog.DefaultExt = System.IO.Path.GetExtension(m_oProjectFile.Name);
                // A pending change supplies the suggested file name, since it may differ from the
                // file's name on the server.
                var pending = m_oProjectContext.PendingChangesService.GetPendingChange(m_oProjectFile.ID);

                if (pending != null )
                {
                    dialog.FileName = m_oProjectContext.PendingChangesService.GetPendingChange(m_oProjectFile.ID).Name;
                    
                }
                else
                {
                    dialog.FileName = m_oProjectFile.Name;
                }

                dialog.CheckPathExists = true;

                var dialogResult = dialog.ShowDialog(Revu.Application);

                if (dialogResult == System.Windows.Forms.DialogResult.OK)
                {
                    // The working copy is copied to the chosen path. Only PDFs are reopened from
                    // that new location in the viewer.
                    Marshal.ExtractWorkingCopyToSpecifiedPath(m_oProjectFile, dialog.FileName);

                    if (m_oProjectFile.IsPDF)
                    {
                        DradeZa.Documents.DocumentOpenResultEnu docOpenRes;
                        Mirilix.Framework.Redline.Core.Documents.Open(dialog.FileName, out docOpenRes);
                    }
                }
            }
        }
    }
}
