/*
 * Checks a project file out, then brings its copies on disk and any open documents in line with
 * the new state. Prepare refreshes the file info and gets a checksum from one of three sources: a
 * fresh download, the local project copy or the pending change. It passes that checksum to
 * CheckOut and records whether the working copy must be rebuilt. UpdateActiveDocument, run after
 * Prepare, asks the transition for the open project-copy and working-copy documents and picks one
 * of four update paths by which of them exist. A path with a document releases its local file,
 * lets the marshalling service replace files on disk, then re-points the document and refreshes
 * its status.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Mirilix.Utilities.IO;
using Mirilix.Windows.Tabs.Studio.Extensions;
using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Windows.Tabs.Studio.Models.Transitions;
using Mirilix.Windows.Tabs.Studio.Models.Transitions.Abstractions;
using Mirilix.Windows.Tabs.Studio.Services.Abstractions;

namespace Mirilix.Windows.Tabs.Studio.Services
{
    public class ActiveCheckoutAgentService : ICheckoutAgentService
    {
        #region Field members

        /// <summary>
        /// Supplies file state, local paths, downloads and the checkout call; it is also handed to
        /// the default marshalling service, so ProjectContext serves as that service's path
        /// provider.
        /// </summary>
        [SuppressMessage("Microsoft.Reliability", "CA2006:UseSafeHandleToEncapsulateNativeResources", Justification="Db")]
        private readonly ProjectContext _projectContext;

        private readonly ProjectFile _projectFile;

        private IRevuIntegrationService _revuIntegrationService;

        private ICheckoutFileMarshallingService _checkoutFileMarshallingService;

        private ITransition _transition;

        /// <summary>
        /// Set only by Prepare. It is true when the file was Available with no pending change
        /// before the refresh, and then every update path rebuilds the working copy; false leaves
        /// an existing working copy alone.
        /// </summary>
        private bool _updateWorkingFile;

        #endregion

        #region Constructors/Destructors

        public ActiveCheckoutAgentService(ProjectContext pProjectContext, ProjectFile pProjectFile)
        {
            _projectContext = pProjectContext;
            _projectFile = pProjectFile;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Created on first read. The setter accepts one non-null value and only while nothing has
        /// been created yet, so a replacement must be injected before any member reads this
        /// property, or InvalidOperationException is thrown.
        /// </summary>
        public IRevuIntegrationService RevuIntegration
        {
            get
            {
                if (_revuIntegrationService == null)
                {
                    _revuIntegrationService = new RevuIntegrationService();
                }
                return _revuIntegrationService;
            }
            set
            {
                if (value == null)
                {
                    throw new InvalidOperationException();
                }

                if (_revuIntegrationService != null)
                {
                    throw new InvalidOperationException();
                }

                _revuIntegrationService = value;
            }
        }

        /// <summary>
        /// Same one-time injection rule as RevuIntegration; the default is a
        /// CheckoutFileMarshallingService that reads its paths from the project context.
        /// </summary>
        public ICheckoutFileMarshallingService Marshal
        {
            get
            {
                if (_checkoutFileMarshallingService == null)
                {
                    _checkoutFileMarshallingService = new CheckoutFileMarshallingService(_projectContext);
                }
                return _checkoutFileMarshallingService;
            }
            set
            {
                if (value == null)
                {
                    throw new InvalidOperationException();
                }

                if (_checkoutFileMarshallingService != null)
                {
                    throw new InvalidOperationException();
                }

                _checkoutFileMarshallingService = value;
            }
        }

        /// <summary>
        /// Lazily built CheckoutTransition, which locates the open project-copy and working-copy
        /// documents and gives the state the working document takes; the setter follows the same
        /// one-time rule.
        /// </summary>
        public ITransition Transition
        {
            get
            {
                if(_transition == null)
                {
                    _transition = new CheckoutTransition(_projectContext, _projectFile);
                }
                return _transition;
            }
            set
            {
                if(value == null)
                {
                    throw new InvalidOperationException();
                }

                if(_transition != null)
                {
                    throw new InvalidOperationException();
                }

                _transition = value;
            }
        }

        #endregion

        #region Methods
        /// <summary>
        /// Must run before UpdateActiveDocument, because it sets _updateWorkingFile and, on a
        /// download, Marshal.UpdateRequired, and the update paths read both.
        /// </summary>
        public void Prepare()
        {
            bool updatedState = false;
            string filePath;

            // Evaluated before UpdateProjectFileInfo, so the decision uses the state held before
            // the refresh. For example, Available with no pending change gives true; any other
            // state gives false without asking about pending changes.
            if (_projectFile.State == ProjectFileState.Available)
            {
                updatedState = !_projectContext.HasPendingChange(_projectFile);
            }

            _projectContext.UpdateProjectFileInfo(_projectFile);

            // Re-checked after the refresh. With no pending change the checksum comes from file
            // content; with one, the pending change supplies it and nothing is downloaded.
            if (!_projectContext.HasPendingChange(_projectFile))
            {
                filePath = _projectContext.GetProjectCopyPathFor(_projectFile);
                // A needed download goes to the temp file rather than to the project copy, which
                // may be open in a document; UpdateRequired tells UpdateProjectCopyFileReference
                // to move it into place later.
                if (_projectFile.DownloadRequired(filePath))
                {
                    Marshal.UpdateRequired = true;
                    _projectContext.DownloadProjectFileTo(Marshal.TempFilePath, _projectFile);
                    int crc = CRC32.CalculateCRC(Marshal.TempFilePath);
                    _projectContext.CheckOut(_projectFile, crc);
                }
                else
                {
                    // No download is needed, so the checksum is taken from the existing local
                    // project copy.
                    int crc = CRC32.CalculateCRC(filePath);
                    _projectContext.CheckOut(_projectFile, crc);
                }
            }
            else
            {
                int crc = _projectContext.GetCRCFromPendingChangeFor(_projectFile);
                _projectContext.CheckOut(_projectFile, crc);
            }

            _updateWorkingFile = updatedState;
        }

        public void UpdateActiveDocument()
        {
            // When InvokeRequired is true, the call is re-issued through Revu.Application.Invoke
            // and this invocation returns, so the document work below runs only when
            // InvokeRequired is false.
            if (Revu.Application.InvokeRequired)
            {
                Revu.Application.Invoke(new Action(UpdateActiveDocument));
                return;
            }

            var projectDoc = Transition.SourceProjectCopy();
            var workingDoc = Transition.SourceWorkingCopy();

            // Both documents being open is checked first; otherwise a single document, or neither,
            // selects its own path, and the no-document path still updates the files on disk.
            if ((workingDoc != null) && (projectDoc != null))
            {
                UpdateProjectAndWorkingFile(projectDoc, workingDoc);
                return;
            }

            if (projectDoc != null)
            {
                UpdateProjectFile(projectDoc);
                return;
            }

            if (workingDoc != null)
            {
                UpdateWorkingFile(workingDoc);
                return;
            }

            UpdateNoFile();
        }

        /// <summary>
        /// With no open document only the disk work is done: the downloaded temp file, if any,
        /// replaces the project copy, and the working copy is rebuilt when Prepare asked for it.
        /// </summary>
        private void UpdateNoFile()
        {
            Marshal.UpdateProjectCopyFileReference(_projectFile);

            if (_updateWorkingFile)
            {
                Marshal.PrepareWorkingCopy(_projectFile);
            }
        }

        private void UpdateProjectFile(DMSStudioProjectDocument pProjectDoc)
        {
            // Releasing the local file first frees the project copy so it can be replaced. The
            // finally block re-points the document even when the disk work throws, and that
            // exception still propagates afterwards.
            try
            {
                if (pProjectDoc != null)
                {
                    pProjectDoc.ReleaseLocalFile();
                }

                // Runs before PrepareWorkingCopy because the working copy is copied from the
                // project copy.
                Marshal.UpdateProjectCopyFileReference(_projectFile);

                if (_updateWorkingFile)
                {
                    Marshal.PrepareWorkingCopy(_projectFile);
                }
            }
            finally
            {
                if (pProjectDoc != null)
                {
                    try
                    {
                        string projectCopyPath = _projectContext.GetProjectCopyPathFor(_projectFile);
                        pProjectDoc.UpdateLocalFile(projectCopyPath, _projectFile.GetADMSState());
                        RevuIntegration.RefreshCheckedOutFlag(pProjectDoc);
                        RevuIntegration.RefreshDMSStatus(pProjectDoc);
                    }
                    catch
                    {
                        // If re-pointing or refreshing fails, the document is closed as broken
                        // rather than left on a stale file.
                        RevuIntegration.CloseBrokenDMSDocument(pProjectDoc);
                    }
                }
            }
        }

        private void UpdateWorkingFile(DMSStudioProjectDocument pWorkingDoc)
        {
            try
            {
                if (pWorkingDoc != null)
                {
                    pWorkingDoc.ReleaseLocalFile();
                }

                Marshal.UpdateProjectCopyFileReference(_projectFile);

                if (_updateWorkingFile)
                {
                    Marshal.PrepareWorkingCopy(_projectFile);
                }
            }
            finally
            {
                if (pWorkingDoc != null)
                {
                    try
                    {
                        try
                        {
                            // The working document is re-pointed at the working copy path and
                            // given the transition's target state.
                            string projectCopyPath = _projectContext.GetWorkingCopyPathFor(_projectFile);
                            pWorkingDoc.UpdateLocalFile(projectCopyPath, _projectFile.GetADMSState());
                            pWorkingDoc.DocumentState = Transition.TargetDocumentState;
                            RevuIntegration.RefreshCheckedOutFlag(pWorkingDoc);
                            RevuIntegration.RefreshDMSStatus(pWorkingDoc);

                        }
                        catch
                        {
                            RevuIntegration.CloseBrokenDMSDocument(pWorkingDoc);
                        }
                    }
                    finally
                    {
                        // Restores default interaction whether or not the document update failed.
                        RevuIntegration.SetDefaultInteraction();
                    }
                }
            }
        }

        private void UpdateProjectAndWorkingFile(
            DMSStudioProjectDocument pProjectDoc, DMSStudioProjectDocument pWorkingDoc)
        {
            // When both documents refer to the same local file, the project document is closed and
            // only the working-document path runs, which also does all the disk work.
            if (pWorkingDoc.LocalFileName == pProjectDoc.LocalFileName)
            {
                Revu.Application.CloseDocument(pProjectDoc.Document, true);
                UpdateWorkingFile(pWorkingDoc);
                return;
            }

            try
            {
                if (pProjectDoc != null)
                {
                    pProjectDoc.ReleaseLocalFile();
                }

                // Only the project copy is refreshed here; the working copy is rebuilt in the
                // second block, after the working document has released its file.
                Marshal.UpdateProjectCopyFileReference(_projectFile);
            }
            finally
            {
                if (pProjectDoc != null)
                {
                    try
                    {
                        string projectCopyPath = _projectContext.GetProjectCopyPathFor(_projectFile);
                        pProjectDoc.UpdateLocalFile(projectCopyPath, _projectFile.GetADMSState());
                        RevuIntegration.RefreshCheckedOutFlag(pProjectDoc);
                        RevuIntegration.RefreshDMSStatus(pProjectDoc);
                    }
                    catch
                    {
                        RevuIntegration.CloseBrokenDMSDocument(pProjectDoc);
                    }
                }
            }

            try
            {
                if (pWorkingDoc != null)
                {
                    pWorkingDoc.ReleaseLocalFile();
                }

                // Runs after the project copy was refreshed above, so the working copy is built
                // from the new content.
                if (_updateWorkingFile)
                {
                    Marshal.PrepareWorkingCopy(_projectFile);
                }
            }
            finally
            {
                if (pWorkingDoc != null)
                {
                    try
                    {
                        try
                        {
                            string projectCopyPath = _projectContext.GetWorkingCopyPathFor(_projectFile);
                            pWorkingDoc.UpdateLocalFile(projectCopyPath, _projectFile.GetADMSState());
                            pWorkingDoc.DocumentState = Transition.TargetDocumentState;
                            RevuIntegration.RefreshCheckedOutFlag(pWorkingDoc);
                            RevuIntegration.RefreshDMSStatus(pWorkingDoc);
                        }

                        catch
                        {
                            RevuIntegration.CloseBrokenDMSDocument(pWorkingDoc);
                        }
                    }
                    finally
                    {
                        RevuIntegration.SetDefaultInteraction();
                    }
                }
            }
        }

        #endregion
    }
}
