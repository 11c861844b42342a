using System;
using System.Windows.Forms;
using DradeZa;
using Mirilix.Framework.DocComponents;
using Mirilix.Redline.Dialogs;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Windows.Tabs.Studio.Services.Abstractions;

namespace Mirilix.Windows.Tabs.Studio.Services
{
    /// <summary>
    /// Runs checks on the UI thread before project operations; throwing OperationCanceledException
    /// stops the operation.
    /// </summary>
    public class FileContentionBrokeringService : IFileContentionBrokeringService
    {
        private readonly ProjectContext mProjectContext;

        public FileContentionBrokeringService(ProjectContext pProjectContext)
        {
            mProjectContext = pProjectContext;
        }

        public void AdviseOnCheckIn(ProjectFile targetFile)
        {
            if (Revu.Application.InvokeRequired)
            {   //  Trampoline back to UI thread
                // Invoke waits for the UI thread, so an exception thrown there reaches this caller
                // and can cancel the check-in.
                Revu.Application.Invoke(new Action<ProjectFile>(AdviseOnCheckIn), targetFile);
                return;
            }

            // Only a document open in checked-out state can hold unsaved edits that the check-in
            // would miss.
            var fileOpenInWriteMode = mProjectContext.GetOpenDocumentFor(targetFile, AStudioProjectDocComponent.DocType.WorkingCopy);
            if (fileOpenInWriteMode != null)
            {   //  This file is open

                //  Obtain a reference to the document
                var document = fileOpenInWriteMode.Document;
                if (document.IsDirty)
                {   //  The Document has changes in memory which must be saved or discarded
                    using (var promptForSaveDialog = new DialogPromptSave(new[] { document.FileName }))
                    {   //  Show Save Prompt
                        switch (promptForSaveDialog.ShowDialog(Revu.Application))
                        {
                            //  The user chose [Save]
                            case DialogResult.Yes:
                                var documentContext = Revu.Application.FindDocumentContext(document);
                                // A progress id of -1 is passed when the document has no canvas to
                                // report progress on.
                                var progressId = -1;
                                if (documentContext != null &&
                                    documentContext.DocumentCanvas != null)
                                {
                                    progressId = documentContext.DocumentCanvas.ProgressID;
                                }

                                // Save returns false when the user cancels the Save As dialog.
                                var wasSaved = document.Save(APreferences.Keg.DocumentSaveMode, progressId);

                                //  This operation is transactional, if saving fails, we stop the operation
                                if (wasSaved == false)
                                {   //  User pressed Cancel in the Save As Dialog, we cancel the Check-in operation
                                    throw new OperationCanceledException();
                                }
                                break;

                            //  The operation could not have started if there were pending modifications
                            case DialogResult.No:
                            // Declining to save, closing the prompt, or any other result cancels
                            // the check-in, so unsaved edits are never silently dropped.
                            default:
                                //  User pressed Cancel in the Save-Dirty Prompt, we cancel the Check-in operation
                                throw new OperationCanceledException();
                        }
                    }
                }
            }
        }

        public void AdviseOnCheckOut(ProjectFile targetFile)
        {
            if (Revu.Application.InvokeRequired)
            {   //  Trampoline back to UI thread
                // The remaining Advise methods only move to the UI thread and do nothing else.
                Revu.Application.BeginInvoke(new Action<ProjectFile>(AdviseOnCheckOut), targetFile);
                return;
            }


        }

        public void AdviseOnUndoCheckOut(ProjectFile targetFile)
        {
            if (Revu.Application.InvokeRequired)
            {   //  Trampoline back to UI thread
                Revu.Application.BeginInvoke(new Action<ProjectFile>(AdviseOnUndoCheckOut), targetFile);
                return;
            }


        }

        public void AdviseOnDiscardChanges(ProjectFile targetFile)
        {
            if (Revu.Application.InvokeRequired)
            {   //  Trampoline back to UI thread
                Revu.Application.BeginInvoke(new Action<ProjectFile>(AdviseOnDiscardChanges), targetFile);
                return;
            }


        }

        public void AdviseOnConflict(ProjectFile targetFile)
        {
            if (Revu.Application.InvokeRequired)
            {   //  Trampoline back to UI thread
                Revu.Application.BeginInvoke(new Action<ProjectFile>(AdviseOnConflict), targetFile);
                return;
            }


        }

        public void AdviseOnClose(ProjectFile targetFile)
        {
            if (Revu.Application.InvokeRequired)
            {   //  Trampoline back to UI thread
                Revu.Application.BeginInvoke(new Action<ProjectFile>(AdviseOnClose), targetFile);
                return;
            }


        }

        public void AdviseOnDeleted(ProjectFile targetFile)
        {
            if (Revu.Application.InvokeRequired)
            {   //  Trampoline back to UI thread
                Revu.Application.BeginInvoke(new Action<ProjectFile>(AdviseOnDeleted), targetFile);
                return;
            }


        }

        public void AdviseOnRenamed(ProjectFile targetFile)
        {
            if (Revu.Application.InvokeRequired)
            {   //  Trampoline back to UI thread
                Revu.Application.BeginInvoke(new Action<ProjectFile>(AdviseOnRenamed), targetFile);
                return;
            }


        }
    }
}
