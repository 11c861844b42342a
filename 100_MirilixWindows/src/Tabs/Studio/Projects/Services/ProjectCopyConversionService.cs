/*
 * Turns open working-copy documents into project copies when the project context reports a batch
 * of updated project files. The constructor subscribes to that event. The handler moves onto the
 * application's UI thread, gets the working-copy document for each updated file, and converts it
 * only when it is a working copy whose project file is pending a conflict. Conversion builds a
 * project-copy document from the same project file and attaches it to the open document, if there
 * is one.
 */
using DradeZa;
using Mirilix.Studio.Client;
using Mirilix.Windows.Tabs.Studio.Projects.DMS;
using Mirilix.Windows.Tabs.Studio.Projects.FileTransitions;
using System;

namespace Mirilix.Windows.Tabs.Studio.Projects.Services
{
    public class ProjectCopyConversionService : IProjectCopyConversionService
    {
        private readonly IProjectContext projectContext;

        public ProjectCopyConversionService(IProjectContext pProjectContext)
        {
            projectContext = pProjectContext;
            // The subscription lasts for the life of the context, so every batch raised after
            // construction is handled here.
            projectContext.BatchUpdatedProjectFileEvent += sEventHandlerUpdateProjectFile;
        }

        private void sEventHandlerUpdateProjectFile(object sender, BatchUpdatedProjectFileEventArgs e)
        {
            // The event can be raised off the UI thread. In that case the handler re-runs itself
            // synchronously through the invoker and returns, so the loop below runs only on the UI
            // thread.
            if (Revu.Application.GetInvoker().InvokeRequired)
            {
                Revu.Application.GetInvoker().Invoke(
                    new EventHandler<BatchUpdatedProjectFileEventArgs>(sEventHandlerUpdateProjectFile), sender, e);
                return;
            }

            foreach (var projectFile in e.UpdatedProjectFiles)
            {
                var openFileTransition = new OpenFileTransition(projectContext, projectFile);
                // This can return null, and ShouldConvertToProjectCopy rejects null.
                var dmsDocument = openFileTransition.SourceWorkingCopy();
                
                if (ShouldConvertToProjectCopy(dmsDocument))
                {
                    ConvertToProjectCopy(dmsDocument);
                }
            }
        }

        private bool ShouldConvertToProjectCopy(DMSStudioProjectDocument aDmsDocument)
        {
            if (aDmsDocument == null)
            {
                return false;
            }

            var docType = aDmsDocument.DocumentState;

            // Both conditions must hold. A working copy whose file is in any other state, or a
            // document already of another type, is left unchanged.
            return docType == Framework.DocComponents.AStudioProjectDocComponent.DocType.eWorkingCopy &&
                   aDmsDocument.ProjectFile.State == ProjectFileState.PendingConflict;
        }
        
        public void ConvertToProjectCopy(DMSStudioProjectDocument dmsDocument)
        {
            var newDmsDocument = DMSStudioProjectDocument.FromProjectFile(dmsDocument.ProjectFile, Framework.DocComponents.AStudioProjectDocComponent.DocType.eProjectCopy);

            var document = dmsDocument.Document;
            // If no document is attached, the new project-copy document is built but not used.
            if (document != null)
            {
                document.SetDMSDocument(newDmsDocument);
            }
        }
    }
}
