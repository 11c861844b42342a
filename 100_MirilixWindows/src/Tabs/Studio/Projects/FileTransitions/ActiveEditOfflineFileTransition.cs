/*
 * Takes a project file offline for editing, then brings it up in the program. EditOffline passes
 * the file to the project context. With a context, TaskSpecificWork rebuilds the working copy from
 * the project copy; without one, the local files are left alone. AfterUpdateActiveDocument reuses
 * an already open document if SourceWorkingCopy on a fresh transition returns one, activating it
 * and reporting its local file to the DMS manager. Otherwise it opens the file: PDFs as documents,
 * .bex files as page sets, and anything else with the shell's associated program.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Studio.Log;
using DradeZa;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
using Mirilix.Studio.Client;
using Mirilix.Windows.DMS;
using Mirilix.Windows.Tabs.Studio.Projects.DMS;
using Mirilix.Windows.Tabs.Studio.Projects.Services;
using Dispatch = System.Windows.Threading.Dispatcher;
using Mirilix.Windows.Tabs.Studio.Models.Transitions;
using Mirilix.Windows.Tabs.Studio.Services.Abstractions;
using static Mirilix.Windows.Tabs.Studio.Models.Abstractions.ProjectContextFileNodeExtensions;

namespace Mirilix.Windows.Tabs.Studio.Projects.FileTransitions
{
    using DMSStudioProjectDocument = Mirilix.Windows.Tabs.Studio.Projects.DMS.DMSStudioProjectDocument;
    using Redline = Mirilix.Framework.Redline;
    using IProjectContext = Mirilix.Windows.Tabs.Studio.Models.Abstractions.IProjectContext;
    public class ActiveEditOfflineFileTransition : FileTransition, IEditOfflineFileTransition
    {
        /// <summary>
        /// Filled from the program core on the first read of Documents and reused afterwards.
        /// </summary>
        private Documents _documents;
        private readonly IWinDMSManager _dmsManager;
        /// <summary>
        /// Both constructors take this from the program core; it is passed into every DMS document
        /// this class builds.
        /// </summary>
        private readonly InputManager _inputManager;

        public ActiveEditOfflineFileTransition(IWinDMSManager dmsManager, IStudioLogger pLogger)
            : base(pLogger.GetSubsystemLogger("ActiveEditOfflineFileTransition"))
        {
            _dmsManager = dmsManager;
            _inputManager = Redline.Core.InputManager;
        }

        /// <summary>
        /// The edit-offline the tab's workflows run through the project context, over the
        /// program's DMS manager.
        /// </summary>
        public ActiveEditOfflineFileTransition(IProjectContext pProjectContext)
            : base(pProjectContext)
        {
            _dmsManager = Redline.Core.DMSManager;
            _inputManager = Redline.Core.InputManager;
        }

        public void EditOffline(IProjectFileToken pToken)
        {
            m_oProjectContext.EditOffline(m_oProjectContext.FileFor(pToken.ProjectFile));
        }

        public Documents Documents
        {
            get
            {
                if (_documents == null)
                {
                    _documents = Redline.Core.Documents;
                }
                return _documents;
            }
        }
        protected override ITransition CreateTransition(IProjectFileNode pProjectFile)
        {
            return new EditOfflineTransition(pProjectFile);
        }

        /// <summary>
        /// With a project context the working copy is made anew from the project copy; the studio
        /// manager's edit-offline leaves the files to the project tree's cache.
        /// </summary>
        protected override void TaskSpecificWork(IProjectFileToken pToken)
        {
            if (m_oProjectContext == null)
            {
                return;
            }

            Marshal.DeleteWorkingCopy(pToken.ProjectFile);
            Marshal.ReplaceWorkingCopyWithProjectCopy(pToken.ProjectFile);
        }

        protected override void AfterUpdateActiveDocument(IProjectFileToken pToken)
        {
            // A non-null result means the file is already open, so it is only brought forward
            // instead of being opened a second time.
            var rogueEdit = CreateTransition(pToken.ProjectFile).SourceWorkingCopy();
            if (rogueEdit != null)
            {
                ActivateRogueEdit(rogueEdit);
            }
            else
            {
                OpenOfflineEdit(pToken);
            }

            // Only a document that was already open is told that its local file changed; a freshly
            // opened one is not.
            if (rogueEdit != null)
            {
                _dmsManager.DoUpdatedLocalFile(rogueEdit, false);
            }
        }

        private void OpenOfflineEdit(IProjectFileToken pToken)
        {
            if (pToken.ProjectFile.IsPDF)
            {
                OpenPDFDocument(pToken);
            }
            else
            {
                OpenNonPDFDocument(pToken);
            }
        }

        private void OpenNonPDFDocument(IProjectFileToken pToken)
        {
            // The extension check ignores case, so both plan.bex and PLAN.BEX open as page sets;
            // the doc type comes from the file's conflict and check-out state.
            if (string.Equals(Path.GetExtension(pToken.ProjectFile.Label), ".bex",
                StringComparison.OrdinalIgnoreCase))
            {
                var docTypeCalculator = new DocTypeCalculator();
                var docType = docTypeCalculator.GetDocTypeFor(pToken.ProjectFile);

                var dmsDocument = DMSStudioProjectDocument.FromProjectFile(pToken.ProjectFile, docType, _inputManager, _dmsManager);

                var bexOpened = RevuIntegration.OpenBexFile(dmsDocument);
                // IsOpen is set only when the page set actually opened, so a failed open leaves
                // the node marked closed.
                if (bexOpened)
                {
                    pToken.ProjectFile.IsOpen = true;
                }
            }
            else
            {
                // Hands the working copy path to the shell, which opens it with its associated
                // program. The using block releases the process handle at once without waiting for
                // the program, and it also copes with Process.Start returning null.
                using (Process.Start(pToken.ProjectFile.ProjectFile.GetWorkingCopyPathNonAsync())) { }
            }
        }

        private void OpenPDFDocument(IProjectFileToken pToken)
        {
            // PDFs are always wrapped as rogue-edit DMS documents, whatever the file's check-out
            // state.
            var pdfToOpen = DMSStudioProjectDocument.FromProjectFile(pToken.ProjectFile, DMSStudioProjectDocument.DocType.RogueEdit, _inputManager, _dmsManager);
            Documents.DocumentOpenResultEnu result;
            string filePath = pToken.ProjectFile.ProjectFile.GetWorkingCopyPathNonAsync();
            var document = Documents.Open(filePath, false, out result, true, pdfToOpen, null, default(CancellationToken), true, false);
            // Activation is skipped when Documents.Open returns null; the out result is not
            // examined.
            if (document != null)
            {
                RevuIntegration.ActivateDocument(document);
            }
        }

        private void ActivateRogueEdit(DMSStudioProjectDocument dmsDocument)
        {
            RevuIntegration.ActivateDocument(dmsDocument);
        }
    }
}
