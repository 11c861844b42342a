/*
 * Asks the user whether to save project files whose open documents have unsaved changes, and
 * records a refusal for a later check. PromptToSave runs on the UI thread and collects at most one
 * dirty open document per target. It shows a single save dialog for all of them and saves each one
 * on Yes. A Cancel result or a failed save sets a flag that ThrowIfPromptToSaveCanceled turns into
 * OperationCanceledException, so callers act on the answer by calling it after PromptToSave.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DradeZa;
using Mirilix.Framework.Dialogs;
using Mirilix.Studio.Client;
using Mirilix.Windows.Dialogs;
using static Mirilix.Windows.Revu;
using Mirilix.Windows.Tabs.Studio.Projects.DMS;
using Mirilix.Framework.DMS;
using Mirilix.Redline.Dialogs;
using Mirilix.Windows.Tabs.Studio.Models;

namespace Mirilix.Windows.Tabs.Studio.Projects.Services
{
    using Redline = Mirilix.Framework.Redline;
    using ProjectContext = Mirilix.Windows.Tabs.Studio.Models.ProjectContext;
    public class ProjectDialogPromptService : IProjectDialogPromptService
    {
        private readonly IProjectContext m_ProjectContext;

        /// <summary>
        /// Set by PromptToSave and cleared only by ThrowIfPromptToSaveCanceled. PromptToSave never
        /// resets it, so an unchecked cancel from an earlier call still counts at the next check.
        /// </summary>
        private bool m_Cancel;

        public ProjectDialogPromptService(IProjectContext pProjectContext)
        {
            m_ProjectContext = pProjectContext;
        }

        public void PromptToSave(IEnumerable<IStudioProjectFile> targets)
        {
            // Invoke runs the whole call on the UI thread and waits, so the caller can check the
            // flag as soon as this returns.
            if (Revu.Application.GetInvoker().InvokeRequired)
            {
                Revu.Application.GetInvoker().Invoke(new Action<IEnumerable<IStudioProjectFile>>(PromptToSave), targets);
                return;
            }

            List<ADMSDocument> list = new List<ADMSDocument>();
            foreach (var target in targets)
            {
                // The cast supports only the concrete ProjectContext; any other IProjectContext
                // throws InvalidCastException. Lookup order is WorkingCopy, UpdatedLocalFile, then
                // SourceWorkingCopy, and only the first open one is tested for IsDirty. For
                // example, a clean open working copy means a dirty updated local file for the same
                // target is not offered for saving.
                DMSStudioProjectDocument opendoc = ((ProjectContext) m_ProjectContext).GetOpenDocumentFor(target, DMSStudioProjectDocument.DocType.WorkingCopy);
                if (opendoc == null)
                {
                    opendoc = ((ProjectContext)m_ProjectContext).GetOpenDocumentFor(target, DMSStudioProjectDocument.DocType.UpdatedLocalFile);
                }
                if(opendoc == null)
                {
                    opendoc = ((ProjectContext)m_ProjectContext).GetOpenDocumentFor(target, DMSStudioProjectDocument.DocType.SourceWorkingCopy);
                }
                if (opendoc != null)
                {
                    if (opendoc.Document != null && opendoc.Document.IsDirty)
                    {
                        list.Add(opendoc);
                    }
                }
            }

            // With no dirty documents, no dialog is shown and the flag keeps whatever value it
            // had.
            if (list.Any())
            {
                string[] names = list.Select(a => a.Document.FileName).ToArray();
                using (DialogPromptSave dialogPromptSave = new DialogPromptSave(names))
                {
                    // Only Cancel and Yes are handled; any other result, such as No, saves nothing
                    // and leaves the flag unchanged.
                    switch (dialogPromptSave.ShowDialog(Redline.Core.DMSManager.ParentForm))
                    {
                        case DialogResult.Cancel:
                            m_Cancel = true;
                            break;
                        case DialogResult.Yes:
                            foreach (var doc in list.Select(a => a.Document))
                            {
                                var context = Revu.Application.FindDocumentContext(doc);
                                // -1 is passed when the document has no context or no canvas to
                                // report progress on.
                                int progressId = -1;
                                if (context != null && context.DocumentCanvas != null)
                                {
                                    progressId = context.DocumentCanvas.ProgressID;
                                }

                                // The first save that returns false marks the operation canceled,
                                // and this break leaves the loop, so the remaining documents are
                                // not saved.
                                if (!doc.Save(APreferences.Keg.DocumentSaveMode, progressId))
                                {
                                    m_Cancel = true;
                                    break;
                                }
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// m_Cancel is cleared when it is reported, so one cancel aborts only the next check.
        /// </summary>
        public void ThrowIfPromptToSaveCanceled()
        {
            if (m_Cancel)
            {
                m_Cancel = false;
                throw new System.OperationCanceledException();
            }
        }
    }
}
