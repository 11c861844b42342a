/*
 * Provides a check-in half and a checkout half for one project file, each updating the copies on
 * disk and the open documents after the server call. CheckinWithComment sends the check-in, and
 * UpdateActiveDocumentToCheckedInState rebuilds the project copy and removes the working copy,
 * with documents steered by CheckinTransition. Checkout computes a checksum from a download or the
 * local project copy and passes it to CheckOut. UpdateActiveDocumentToCheckedOutState then
 * refreshes the project copy and prepares a working copy, steered by CheckoutTransition. Each
 * update method dispatches to one of four paths by which of its transition's two documents are
 * open.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Mirilix.Utilities.IO;
using Mirilix.Windows.Tabs.Studio.Extensions;
using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Windows.Tabs.Studio.Models.Transitions.Abstractions;
using Mirilix.Windows.Tabs.Studio.Services.Abstractions;
using Mirilix.Windows.Tabs.Studio.Specifications;

namespace Mirilix.Windows.Tabs.Studio.Services
{
	public class ActiveUpdateServerCopyAgentService : IUpdateServerCopyAgentService
	{
		#region Field members

		/// <summary>
		/// Supplies file info, paths, downloads and the check-in and checkout calls, and is passed
		/// to the default marshalling service.
		/// </summary>
		[SuppressMessage("Microsoft.Reliability", "CA2006:UseSafeHandleToEncapsulateNativeResources", Justification="Db")]
		private readonly ProjectContext _projectContext;

		private readonly ProjectFile _projectFile;
		/// <summary>
		/// The default is an UpdateServerCopyFileMarshallingService over the project context; see
		/// the Marshal property.
		/// </summary>
		private IUpdateServerCopyFileMarshallingService _updateServerCopyFileMarshallingService;
		private IRevuIntegrationService _revuIntegrationService;
	    /// <summary>
	    /// Two transitions are kept because the checked-in and checked-out updates each ask their
	    /// own transition for source documents and target state.
	    /// </summary>
	    private ITransition _checkinTransition;
        private ITransition _checkoutTransition;

		#endregion	
	
		#region Constructors/Destructors
	
		public ActiveUpdateServerCopyAgentService(ProjectContext pProjectContext, ProjectFile pProjectFile)
		{
			_projectContext = pProjectContext;
			_projectFile = pProjectFile;
		}
	
		#endregion

        #region Properties

        /// <summary>
        /// Created on first read. The setter takes one non-null value and only before any instance
        /// exists, so a replacement must be injected before first use or InvalidOperationException
        /// is thrown.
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
        /// Same one-time injection rule as RevuIntegration.
        /// </summary>
        public IUpdateServerCopyFileMarshallingService Marshal
        {
            get
            {
                if (_updateServerCopyFileMarshallingService == null)
                {
                    _updateServerCopyFileMarshallingService = new UpdateServerCopyFileMarshallingService(_projectContext);
                }
                return _updateServerCopyFileMarshallingService;
            }
            set
            {
                if (value == null)
                {
                    throw new InvalidOperationException();
                }

                if (_updateServerCopyFileMarshallingService != null)
                {
                    throw new InvalidOperationException();
                }

                _updateServerCopyFileMarshallingService = value;
            }
        }

        /// <summary>
        /// Lazily built CheckinTransition, read only by the checked-in update paths; its setter
        /// follows the same one-time rule.
        /// </summary>
        public ITransition CheckinTransition
        {
            get
            {
                if (_checkinTransition == null)
                {
                    _checkinTransition = new CheckinTransition(_projectContext, _projectFile);
                }
                return _checkinTransition;
            }
            set
            {
                if (value == null)
                {
                    throw new InvalidOperationException();
                }

                if (_checkinTransition != null)
                {
                    throw new InvalidOperationException();
                }

                _checkinTransition = value;
            }
        }

        /// <summary>
        /// Lazily built CheckoutTransition, read only by the ForCheckout update paths; its setter
        /// follows the same one-time rule.
        /// </summary>
        public ITransition CheckoutTransition
        {
            get
            {
                if (_checkoutTransition == null)
                {
                    _checkoutTransition = new CheckoutTransition(_projectContext, _projectFile);
                }
                return _checkoutTransition;
            }
            set
            {
                if (value == null)
                {
                    throw new InvalidOperationException();
                }

                if (_checkoutTransition != null)
                {
                    throw new InvalidOperationException();
                }

                _checkoutTransition = value;
            }
        }

        #endregion

        #region Methods

        public void CheckinWithComment(string comment)
        {
            // Only the server call; the copies on disk and the documents are left to
            // UpdateActiveDocumentToCheckedInState.
            _projectContext.CheckIn(_projectFile, comment);
        }

        public void UpdateActiveDocumentToCheckedInState()
        {

            // When InvokeRequired is true, the call is re-issued through Revu.Application.Invoke
            // and this invocation returns, so document work runs only when InvokeRequired is
            // false.
            if (Revu.Application.InvokeRequired)
            {
                Revu.Application.Invoke(new Action(UpdateActiveDocumentToCheckedInState));
                return;
            }

            var projectDoc = CheckinTransition.SourceProjectCopy();
            var workingDoc = CheckinTransition.SourceWorkingCopy();

            // Both documents being open is checked first; otherwise a single document, or neither,
            // selects its own path, and the no-document path still does the disk work.
            if ((projectDoc != null) && (workingDoc != null))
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

        private void UpdateProjectAndWorkingFile(
            DMSStudioProjectDocument pProjectDoc, DMSStudioProjectDocument pWorkingDoc)
        {
            // When both documents use the same local file, the project document is closed and the
            // working-document path does all the disk work alone.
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

                // The project copy is rebuilt while the project document has its file released.
                // The finally block re-points the document even if this throws, and the exception
                // then propagates.
                Marshal.PrepareProjectCopy(_projectFile);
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

            // Working copy removal has its own release and restore block, so the working
            // document's file is released only now.
            try
            {
                if (pWorkingDoc != null)
                {
                    pWorkingDoc.ReleaseLocalFile();
                }

                Marshal.RemoveWorkingCopy(_projectFile);
            }
            finally
            {
                if (pWorkingDoc != null)
                {
                    try
                    {
                        try
                        {
                            // After removal the working document is pointed at the project copy
                            // path and given the check-in target state.
                            string projectCopyPath = _projectContext.GetProjectCopyPathFor(_projectFile);
                            pWorkingDoc.UpdateLocalFile(projectCopyPath, _projectFile.GetADMSState());
                            pWorkingDoc.DocumentState = CheckinTransition.TargetDocumentState;
                            RevuIntegration.RefreshCheckedOutFlag(pWorkingDoc);
                            RevuIntegration.RefreshDMSStatus(pWorkingDoc);

                        }
                        catch
                        {
                            // A document that cannot be re-pointed or refreshed is closed as
                            // broken.
                            RevuIntegration.CloseBrokenDMSDocument(pWorkingDoc);
                        }
                    }
                    finally
                    {
                        // Default interaction is restored whether or not the working document
                        // update failed.
                        RevuIntegration.SetDefaultInteraction();
                    }
                }
            }
        }

        private void UpdateProjectFile(DMSStudioProjectDocument pProjectDoc)
        {
            try
            {
                if (pProjectDoc != null)
                {
                    pProjectDoc.ReleaseLocalFile();
                }

                // The project copy is prepared before the working copy is removed, so the working
                // copy still exists during preparation.
                Marshal.PrepareProjectCopy(_projectFile);
                Marshal.RemoveWorkingCopy(_projectFile);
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
        }

        private void UpdateWorkingFile(DMSStudioProjectDocument pWorkingDoc)
        {
            try
            {
                if (pWorkingDoc != null)
                {
                    pWorkingDoc.ReleaseLocalFile();
                }

                // Same disk order as the project-document path: prepare the project copy first,
                // then remove the working copy.
                Marshal.PrepareProjectCopy(_projectFile);
                Marshal.RemoveWorkingCopy(_projectFile);
            }
            finally
            {
                if (pWorkingDoc != null)
                {
                    try
                    {
                        try
                        {
                            string projectCopyPath = _projectContext.GetProjectCopyPathFor(_projectFile);
                            pWorkingDoc.UpdateLocalFile(projectCopyPath, _projectFile.GetADMSState());
                            pWorkingDoc.DocumentState = CheckinTransition.TargetDocumentState;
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

        /// <summary>
        /// With no open document, only the disk work of the checked-in state is done.
        /// </summary>
        private void UpdateNoFile()
        {
            Marshal.PrepareProjectCopy(_projectFile);
            Marshal.RemoveWorkingCopy(_projectFile);
        }

        /// <summary>
        /// No UpdateProjectFileInfo call precedes the specification check, so it judges the file
        /// info _projectFile already holds.
        /// </summary>
        public void Checkout()
        {
            var specification = new ProjectFileDownloadSpecification(_projectContext);
            // On the download path the file goes to the temp file, UpdateRequired is set, and the
            // checksum passed to CheckOut is taken from the downloaded file; otherwise it comes
            // from the existing local project copy.
            if (specification.IsSpecifiedBy(_projectFile))
            {
                Marshal.UpdateRequired = true;
                _projectContext.DownloadProjectFileTo(Marshal.TempFilePath, _projectFile);
                int crc = CRC32.CalculateCRC(Marshal.TempFilePath);
                _projectContext.CheckOut(_projectFile, crc);
            }
            else
            {
                string filePath = _projectContext.GetProjectCopyPathFor(_projectFile);
                int crc = CRC32.CalculateCRC(filePath);
                _projectContext.CheckOut(_projectFile, crc);
            }
        }

        public void UpdateActiveDocumentToCheckedOutState()
        {

            // Same thread check as the checked-in update, re-issuing this method instead.
            if (Revu.Application.InvokeRequired)
            {
                Revu.Application.Invoke(new Action(UpdateActiveDocumentToCheckedOutState));
                return;
            }

            var projectDoc = CheckoutTransition.SourceProjectCopy();
            var workingDoc = CheckoutTransition.SourceWorkingCopy();

            // Same dispatch as the checked-in update, but with the ForCheckout paths and
            // CheckoutTransition.
            if ((projectDoc != null) && (workingDoc != null))
            {
                UpdateProjectAndWorkingFileForCheckout(projectDoc, workingDoc);
                return;
            }

            if (projectDoc != null)
            {
                UpdateProjectFileForCheckout(projectDoc);
                return;
            }

            if (workingDoc != null)
            {
                UpdateWorkingFileForCheckout(workingDoc);
                return;
            }

            UpdateNoFileForCheckout();
        }

        private void UpdateProjectAndWorkingFileForCheckout(
            DMSStudioProjectDocument pProjectDoc, DMSStudioProjectDocument pWorkingDoc)
        {
            // When both documents use the same local file, the project document is closed and only
            // the working-document path runs.
            if (pWorkingDoc.LocalFileName == pProjectDoc.LocalFileName)
            {
                Revu.Application.CloseDocument(pProjectDoc.Document, true);
                UpdateWorkingFileForCheckout(pWorkingDoc);
                return;
            }

            try
            {
                if (pProjectDoc != null)
                {
                    pProjectDoc.ReleaseLocalFile();
                }

                // The project copy is refreshed first; PrepareWorkingCopy in the second block
                // works from it.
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

                Marshal.PrepareWorkingCopy(_projectFile);
            }
            finally
            {
                if (pWorkingDoc != null)
                {
                    try
                    {
                        try
                        {
                            // Unlike the check-in paths, the working document is pointed at the
                            // working copy path, which PrepareWorkingCopy has just produced.
                            string projectCopyPath = _projectContext.GetWorkingCopyPathFor(_projectFile);
                            pWorkingDoc.UpdateLocalFile(projectCopyPath, _projectFile.GetADMSState());
                            pWorkingDoc.DocumentState = CheckoutTransition.TargetDocumentState;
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
                        // Default interaction is restored whether or not the working document
                        // update failed.
                        RevuIntegration.SetDefaultInteraction();
                    }
                }
            }
        }

        private void UpdateProjectFileForCheckout(DMSStudioProjectDocument pProjectDoc)
        {
            try
            {
                if (pProjectDoc != null)
                {
                    pProjectDoc.ReleaseLocalFile();
                }

                Marshal.UpdateProjectCopyFileReference(_projectFile);
                // A working copy is prepared even though only the project document is open.
                Marshal.PrepareWorkingCopy(_projectFile);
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
        }

        private void UpdateWorkingFileForCheckout(DMSStudioProjectDocument pWorkingDoc)
        {
            try
            {
                if (pWorkingDoc != null)
                {
                    pWorkingDoc.ReleaseLocalFile();
                }

                Marshal.UpdateProjectCopyFileReference(_projectFile);
                Marshal.PrepareWorkingCopy(_projectFile);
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
                            pWorkingDoc.DocumentState = CheckoutTransition.TargetDocumentState;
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

        /// <summary>
        /// With no open document, only the disk work of the checked-out state is done: refresh the
        /// project copy, then prepare the working copy.
        /// </summary>
        private void UpdateNoFileForCheckout()
        {
            Marshal.UpdateProjectCopyFileReference(_projectFile);
            Marshal.PrepareWorkingCopy(_projectFile);
        }

        #endregion
	}
}
