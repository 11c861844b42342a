/*
 * Keeps open documents in line with batch updates of project files. The constructor subscribes to
 * the context's batch-updated event, and the handler moves itself onto the UI thread. For each
 * updated file, the handler looks up the document open as that file's working copy. When that
 * document is a working copy checked out by the current user, its underlying Document is given a
 * new project-copy backing built from the same project file.
 */
using System;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using Mirilix.Windows.Tabs.Studio.Services.Abstractions;
using Mirilix.Windows.Tabs.Studio.StudioEventArgs;
using DradeZa;
using Mirilix.Framework.DMS;
using Mirilix.Windows.Tabs.Studio.Projects.DMS;


namespace Mirilix.Windows.Tabs.Studio.Services
{
	using IProjectContext = Mirilix.Windows.Tabs.Studio.Models.Abstractions.IProjectContext;
	using BatchUpdatedProjectFileEventArgs = Mirilix.Windows.Tabs.Studio.StudioEventArgs.BatchUpdatedProjectFileEventArgs;

	public class ProjectCopyConversionService : IProjectCopyConversionService
	{
		private readonly IProjectContext m_oContext;

		public ProjectCopyConversionService(IProjectContext pProjectContext)
		{
			m_oContext = pProjectContext;
			// Each instance adds its own handler to the context's event, so every service created
			// on a context reacts to each batch.
			m_oContext.BatchUpdatedProjectFileEvent += OnProjectFilesUpdated;
		}

		private void OnProjectFilesUpdated(BatchUpdatedProjectFileEventArgs pEventArgs)
		{
			//subscribed events are invoked from non-main thread. to avoid blocking the Project Worker Thread we want
			//to invoke the current method on the main thread
			if (Revu.Application.InvokeRequired)
			{
				// The event arguments are packed into an object array that matches the delegate's
				// single parameter.
				Revu.Application.Invoke(new Action<BatchUpdatedProjectFileEventArgs>(OnProjectFilesUpdated), new object[] { pEventArgs });
				return;
			}

			foreach (var projectFile in pEventArgs.UpdatedProjectFiles)
			{
				// Get the source dmsdoc for this file, so that we can check if current open Document is a workingcopy

				var _transition = new Projects.FileTransitions.OpenFileTransition(projectFile.FileNode());
				// The lookup may return null; the check below treats null as no matching document.
				var _dmsDocument = _transition.SourceWorkingCopy();
				if (_dmsDocumentIsWorkingCopy(_dmsDocument))
				{
					ConvertToProjectCopy(_dmsDocument);
				}
			}
		}
		/// <summary>
		/// Returns true only for an existing document whose state is WorkingCopy and whose project
		/// file is checked out by the current user.
		/// </summary>
		private bool _dmsDocumentIsWorkingCopy(DMSStudioProjectDocument dmsDocument)
		{
			if (dmsDocument == null)
				return false;

			var _documentState = dmsDocument.DocumentState;

			return _documentState == DMSStudioProjectDocument.DocType.WorkingCopy &&
				dmsDocument.ProjectFile.IsCheckedOutByMe;

		}
		public void ConvertToProjectCopy(DMSStudioProjectDocument dmsDocument)
		{
			// The new backing is a project-copy document for the same project file, built with the
			// framework's input and DMS managers. Only the existing Document's backing is swapped;
			// the Document object itself is kept.
			DMSStudioProjectDocument _newDmsDoc = DMSStudioProjectDocument.FromProjectFile(dmsDocument.ProjectFile,
				DMSStudioProjectDocument.DocType.ProjectCopy, Mirilix.Framework.Redline.Core.InputManager, Mirilix.Framework.Redline.Core.DMSManager);
			DradeZa.Document _docToConvert = dmsDocument.Document;
			_docToConvert.SetDMSDocument(_newDmsDoc);
		}
	}
}
