/*
 * Undoes the checkout of a project file and brings the copies on disk and any open documents back
 * to the non-checked-out state. UndoCheckout refreshes the file info and downloads to the
 * marshalling service's temp file when ProjectFileDownloadSpecification says so. It then calls
 * UndoCheckOut. UpdateActiveDocument relies on UndoCheckout having set the download flag, and
 * dispatches on which of the transition's two documents are open. Every path refreshes the project
 * copy and then has the working copy deleted; a working document is re-pointed at the project copy
 * path, since its own file is gone.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Windows.Tabs.Studio.Models.Transitions;
using Mirilix.Windows.Tabs.Studio.Models.Transitions.Abstractions;
using Mirilix.Windows.Tabs.Studio.Services.Abstractions;
using Mirilix.Windows.Tabs.Studio.Extensions;
using Mirilix.Windows.Tabs.Studio.Specifications;

namespace Mirilix.Windows.Tabs.Studio.Services
{
	public class ActiveUndoCheckoutAgentService : IUndoCheckoutAgentService
	{
		#region Field members

		/// <summary>
		/// Supplies file info, paths, downloads and the undo call, and is passed to the default
		/// marshalling service.
		/// </summary>
		[SuppressMessage("Microsoft.Reliability", "CA2006:UseSafeHandleToEncapsulateNativeResources", Justification="Db")]
		private readonly ProjectContext _projectContext;

		private readonly ProjectFile _projectFile;

		private IRevuIntegrationService _revuIntegrationService;

		private IUndoCheckoutFileMarshallingService _undoCheckoutFileMarshallingService;

		private ITransition _transition;

		#endregion

		#region Constructors/Destructors

		public ActiveUndoCheckoutAgentService(ProjectContext pProjectContext, ProjectFile pProjectFile)
		{
			_projectContext = pProjectContext;
			_projectFile = pProjectFile;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Created on first read. The setter takes one non-null value and only before any instance
		/// exists, so inject replacements before first use or InvalidOperationException is thrown.
		/// </summary>
		public IRevuIntegrationService RevuIntegration
		{
			get
			{
				if(_revuIntegrationService == null)
				{
					_revuIntegrationService = new RevuIntegrationService();
				}
				return _revuIntegrationService;
			}
			set
			{
				if(value == null)
				{
					throw new InvalidOperationException();
				}

				if(_revuIntegrationService != null)
				{
					throw new InvalidOperationException();
				}

				_revuIntegrationService = value;
			}
		}
		
		/// <summary>
		/// Same one-time injection rule; the default is an UndoCheckoutFileMarshallingService over
		/// the project context.
		/// </summary>
		public IUndoCheckoutFileMarshallingService Marshal
		{
			get
			{
				if(_undoCheckoutFileMarshallingService == null)
				{
					_undoCheckoutFileMarshallingService = new UndoCheckoutFileMarshallingService(_projectContext);
				}
				return _undoCheckoutFileMarshallingService;
			}
			set
			{
				if(value == null)
				{
					throw new InvalidOperationException();
				}

				if(_undoCheckoutFileMarshallingService != null)
				{
					throw new InvalidOperationException();
				}

				_undoCheckoutFileMarshallingService = value;
			}
		}

		/// <summary>
		/// Lazily built UndoCheckoutTransition, which finds the open documents and supplies the
		/// state the working document takes.
		/// </summary>
		public ITransition Transition
		{
			get
			{
				if(_transition == null)
				{
					_transition = new UndoCheckoutTransition(_projectContext,_projectFile);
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

		public void UndoCheckout()
		{
            // Refreshed first, so the download specification is evaluated against current file
            // info.
            _projectContext.UpdateProjectFileInfo(_projectFile);
            var specification = new ProjectFileDownloadSpecification(_projectContext);
            // A download goes to the temp file, not to the project copy, because the update step
            // moves it into place only after an open document has released its file.
            if (specification.IsSpecifiedBy(_projectFile))
            {
                Marshal.UpdateRequired = true;
                _projectContext.DownloadProjectFileTo(Marshal.TempFilePath, _projectFile);
            }
            // The undo is issued whether or not a download happened.
            _projectContext.UndoCheckOut(_projectFile);
		}

		public void UpdateActiveDocument()
		{

			// When InvokeRequired is true, the call re-issues itself through
			// Revu.Application.Invoke and returns, so document work runs only when InvokeRequired
			// is false.
			if (Revu.Application.InvokeRequired)
			{
				Revu.Application.Invoke(new Action(UpdateActiveDocument));
				return;
			}

            var projectDoc = Transition.SourceProjectCopy();
            var workingDoc = Transition.SourceWorkingCopy();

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
            // working-document path does the full disk update alone.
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

                // The project copy is refreshed before the working copy is deleted, so the working
                // document has a current file to be pointed at in the second block.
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

                Marshal.DeleteWorkingCopy(_projectFile);
            }
            finally
            {
                if (pWorkingDoc != null)
                {
                    try
                    {
                        try
                        {
                            // The working document is pointed at the project copy path, not the
                            // working copy path, because DeleteWorkingCopy has just been called
                            // for that file.
                            string projectCopyPath = _projectContext.GetProjectCopyPathFor(_projectFile);
                            pWorkingDoc.UpdateLocalFile(projectCopyPath, _projectFile.GetADMSState());
                            pWorkingDoc.DocumentState = Transition.TargetDocumentState;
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
                        // Default interaction is restored even if the working document update
                        // failed.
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

                Marshal.UpdateProjectCopyFileReference(_projectFile);
                // Deleted after the project copy update; the working copy goes even though only
                // the project document is open.
                Marshal.DeleteWorkingCopy(_projectFile);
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

                Marshal.UpdateProjectCopyFileReference(_projectFile);
                Marshal.DeleteWorkingCopy(_projectFile);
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

        /// <summary>
        /// With no open document, only the disk work is done: the project copy is refreshed and the
        /// working copy deleted.
        /// </summary>
        private void UpdateNoFile()
        {
            Marshal.UpdateProjectCopyFileReference(_projectFile);
            Marshal.DeleteWorkingCopy(_projectFile);
        }
		#endregion
	}
}
