using System;
using System.Diagnostics;
using Mirilix.Framework.Documents;
using Mirilix.Framework.Redline.Core;
using DradeZa;
using DradeZa.DocComponents;
using DradeZa.Documents;
using DradeZa.DocumentManagementSystems;
using Mirilix.Windows.Tabs.Studio.Extensions;
using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Windows.Tabs.Studio.Services.Abstractions;

namespace Mirilix.Windows.Tabs.Studio.Services
{
    /// <summary>
    /// Edits a project file offline: refreshes an already open document in place, or copies the
    /// project copy to a working copy and opens it.
    /// </summary>
    public class ActiveEditOfflineAgentService : IEditOfflineAgentService
    {
        private readonly ProjectContext mProjectContext;
        private readonly ProjectFile mProjectFile;

        /// <summary>
        /// Both collaborators below are created on first read unless set beforehand; each can be
        /// set once only, and only before any read.
        /// </summary>
        private IRevuIntegrationService mRevuIntegration;
        private IEditOfflineFileMarshallingService mMarshal;

        public ActiveEditOfflineAgentService(ProjectContext pProjectContext, ProjectFile pProjectFile)
        {
            mProjectContext = pProjectContext;
            mProjectFile = pProjectFile;
        }

        public IRevuIntegrationService RevuIntegration
        {
            get
            {
                if (mRevuIntegration == null)
                {   //  Default
                    mRevuIntegration = new RevuIntegrationService();
                }

                return mRevuIntegration;
            }
            set
            {
                // A null value is refused so the getter never has to fall back after an explicit
                // assignment.
                if (value == null)
                {
                    throw new InvalidOperationException();
                }

                // Once the default has been created by a read, setting throws, so collaborators
                // must be set before first use.
                if (mRevuIntegration != null)
                {   //  Cannot override existing
                    throw new InvalidOperationException();
                }

                mRevuIntegration = value;
            }
        }

        public IEditOfflineFileMarshallingService Marshal
        {
            get
            {
                if (mMarshal == null)
                {   //  Default
                    mMarshal = new EditOfflineFileMarshallingService(mProjectContext);
                }

                return mMarshal;
            }
            set
            {
                if (value == null)
                {
                    throw new InvalidOperationException();
                }

                if (mMarshal != null)
                {   //  Cannot override existing
                    throw new InvalidOperationException();
                }

                mMarshal = value;
            }
        }

        public void UpdateActiveDocument()
        {
            // Open documents can only be read on the UI thread; the call is re-run there
            // synchronously with Invoke, so the caller waits for it to finish.
            if (Revu.Application.InvokeRequired)
            {   //  Trampoline back to UI thread to access active documents
                Revu.Application.Invoke((Action)UpdateActiveDocument);
                return;
            }

            //      Trampolining will require the project context to pull open documents from the session,
            //      the user still has the project loaded, and expects FindDocument to return them
            var studioDocument = mProjectContext.GetOpenDocumentFor(mProjectFile, AStudioProjectDocComponent.DocType.PreSavedState);
            // A view-only document is just brought forward; its file is not touched.
            if (studioDocument != null)
            {   //  The file is open in View-only mode
                UpdateStudioViewDocument(studioDocument);
                return;
            }

            studioDocument = mProjectContext.GetOpenDocumentFor(mProjectFile, AStudioProjectDocComponent.DocType.WriteState);
            // An edit-mode document holds a lock on the working copy, so it takes the release,
            // replace and relock path instead.
            if (studioDocument != null)
            {   //  The file is open in Edit mode
                UpdateStudioEditDocument(studioDocument);
                return;
            }

            // The file is not open at all: a fresh working copy is made from the project copy
            // before opening it.
            Marshal.PrepareOfflineEdit(mProjectFile);

            OpenForeignDocument();
        }

        private void OpenForeignDocument()
        {
            //  Non-PDF should be opened in its native program
            if (!mProjectFile.IsPDF)
            {
                // Process.Start on a file path opens it with the program registered for its type.
                OpenForeignForeignApplication();
                return;
            }

            //  PDF files should be opened in Revu
            OpenForeignRevuDocument();
        }

        private void OpenForeignForeignApplication()
        {
            var pathToForeignDocument = mProjectContext.GetWorkingCopyPathFor(mProjectFile);
            Process.Start(pathToForeignDocument);
        }

        private void OpenForeignRevuDocument()
        {
            var studioDocument = DMSStudioProjectDocument.FromProjectFile(mProjectFile, AStudioProjectDocComponent.DocType.WriteState);
            DocumentOpenResultEnu resultCode;
            var pathToForeignDocument = mProjectContext.GetWorkingCopyPathFor(mProjectFile);
            // The open result code is not checked; only a null document means the open failed.
            var openedDocument = Documents.Open(pathToForeignDocument, false, out resultCode, true, studioDocument);

            // The project context records the file as open only when opening succeeded.
            if (openedDocument != null)
            {   // Successfully opened file
                mProjectContext.Open(mProjectFile);
                RevuIntegration.ActivateDocument(openedDocument);
            }
        }

        private void UpdateStudioEditDocument(DMSStudioProjectDocument pStudioDocument)
        {
            //  Release file locks
            try
            {
                // The lock must be released before the working copy is deleted and replaced, or
                // the delete fails on the locked file.
                pStudioDocument.ReleaseLocalFile();
                Marshal.PrepareOfflineEdit(mProjectFile);
            }
            finally
            {
                // Relocking runs even if release or copy threw, so the document is never left
                // pointing at an unlocked file unless relocking fails too.
                try
                {
                    var pathToWorkingCopy = mProjectContext.GetWorkingCopyPathFor(mProjectFile);

                    //  Relock file
                    pStudioDocument.UpdateLocalFile(pathToWorkingCopy, mProjectFile.GetADMSState());
                    // The document is marked writable again whatever state it had before the
                    // release.
                    pStudioDocument.DocumentState = AStudioProjectDocComponent.DocType.WriteState;

                    //  Refresh Revu's checked out flags and document title bar
                    RevuIntegration.RefreshCheckedOutFlag(pStudioDocument);
                    RevuIntegration.RefreshDMSStatus(pStudioDocument);

                    //  Bring document to top of Z-Order just in case the user has jumped to another document
                    RevuIntegration.ActivateDocument(pStudioDocument);
                }
                catch
                {
                    //  An error occurred while trying to replace the locked file
                    //      Orphan the broken document
                    RevuIntegration.CloseBrokenDMSDocument(pStudioDocument);
                }
                finally
                {
                    //   Final clean up
                    RevuIntegration.SetDefaultInteraction();
                }
            }
        }

        /// <summary>
        /// View-only documents are only activated; no file is replaced.
        /// </summary>
        private void UpdateStudioViewDocument(DMSStudioProjectDocument pStudioDocument)
        {
            // Bring document to top of Z-Order
            RevuIntegration.ActivateDocument(pStudioDocument);
        }

        /// <summary>
        /// Prepare only marks the file for offline edit in the project context; the working copy is
        /// made later by UpdateActiveDocument.
        /// </summary>
        public void Prepare()
        {
            mProjectContext.EditOffline(mProjectFile);
        }
    }
}
