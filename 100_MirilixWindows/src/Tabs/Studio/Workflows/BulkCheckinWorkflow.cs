/*
 * Checks in a set of project files as one batch. Execute runs fixed steps in order. It verifies
 * each file's working copy, then asks on the UI thread for a comment and a major/minor choice. It
 * stops with OperationCanceledException if that prompt was cancelled. Otherwise it auto-saves the
 * dirty open documents for the files and runs the check-in in a progress dialog. Documents, the
 * integration service and the prompt agent are created lazily on first read; each can be injected
 * through its setter only once and only before that read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Mirilix.Framework;
using Mirilix.Framework.DocComponents;
using DradeZa;
using Mirilix.Studio.Client;
using Mirilix.Studio.Client.Utilities;
using Mirilix.Windows.Properties;
using Mirilix.Windows.Tabs.Studio.Dialogs;
using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Windows.Tabs.Studio.Projects;
using Mirilix.Windows.Tabs.Studio.Projects.DMS;
using Mirilix.Windows.Tabs.Studio.Projects.Services;
using Mirilix.Windows.Tabs.Studio.Services;
using Mirilix.Windows.Tabs.Studio.Views;
using IRevuIntegrationService = Mirilix.Windows.Tabs.Studio.Services.Abstractions.IRevuIntegrationService;

namespace Mirilix.Windows.Tabs.Studio.Workflows
{
	using Redline = Mirilix.Framework.Redline;
	using ProjectDialogPromptService = Mirilix.Windows.Tabs.Studio.Projects.Services.ProjectDialogPromptService;
	using ProjectContext = Mirilix.Windows.Tabs.Studio.Models.ProjectContext;
	internal class BulkCheckinWorkflow : ICheckinWorkflow, IWorkflow
	{
		/// <summary>
		/// Rejects a null or empty file list. The sequence is stored as given and is enumerated
		/// again by Documents, ThrowIfNotReady and ShowCommentDialog.
		/// </summary>
		public BulkCheckinWorkflow(ProjectContext pProjectContext, IEnumerable<IStudioProjectFile> pProjectFiles)
		{
			if (pProjectContext == null)
			{
				throw new ArgumentNullException("pProjectContext");
			}
			if (pProjectFiles == null)
			{
				throw new ArgumentNullException("pProjectFiles");
			}
			if (!pProjectFiles.Any<IStudioProjectFile>())
			{
				throw new ArgumentException("Must have a non-empty list", "pProjectFiles");
			}
			this.projectContext = pProjectContext;
			this.projectFiles = pProjectFiles;
			this.EnablePromptForComment = true;
		}

		public IEnumerable<Document> Documents
		{
			get
			{
				// Computed once and cached. For each file, the open document is looked up as
				// Annotations, then PDF, then Other, and only the first one found is considered.
				// That document is kept only if its Document exists and is dirty. For example, a
				// file open only as a PDF with unsaved edits contributes that document, while a
				// clean one contributes nothing.
				if (this.documents == null)
				{
					var list = new List<Document>();
					foreach (var current in this.projectFiles)
					{
						var studioProjectDocument = this.projectContext.GetOpenDocumentFor(current, AStudioProjectDocComponent.DocType.Annotations);
						if (studioProjectDocument == null)
						{
							studioProjectDocument = this.projectContext.GetOpenDocumentFor(current, AStudioProjectDocComponent.DocType.PDF);
						}
						if (studioProjectDocument == null)
						{
							studioProjectDocument = this.projectContext.GetOpenDocumentFor(current, AStudioProjectDocComponent.DocType.Other);
						}
						if (studioProjectDocument != null && studioProjectDocument.Document != null && studioProjectDocument.Document.IsDirty)
						{
							list.Add(studioProjectDocument.Document);
						}
					}
					this.documents = list;
				}
				return this.documents;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException();
				}
				// The setter refuses once a value exists, including one cached by an earlier read
				// of the getter.
				if (this.documents != null)
				{
					throw new InvalidOperationException();
				}
				this.documents = value;
			}
		}

		public IRevuIntegrationService RevuIntegrationService
		{
			get
			{
				if (this.revuIntegrationService == null)
				{
					this.revuIntegrationService = new RevuIntegrationService();
				}
				return this.revuIntegrationService;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException();
				}
				// Injection works only before the first read, because that read creates and keeps
				// the default RevuIntegrationService.
				if (this.revuIntegrationService != null)
				{
					throw new InvalidOperationException();
				}
				this.revuIntegrationService = value;
			}
		}

		public IProjectDialogPromptService ProjectDialogPromptAgent
		{
			get
			{
				if (this.projectDialogPromptAgent == null)
				{
					this.projectDialogPromptAgent = new ProjectDialogPromptService(this.projectContext);
				}
				return this.projectDialogPromptAgent;
			}
			set
			{
				if (value == null)
				{
					throw new InvalidOperationException();
				}
				// The same rule applies here: the first read creates a ProjectDialogPromptService
				// for the project context, and after that the setter throws.
				if (this.projectDialogPromptAgent != null)
				{
					throw new InvalidOperationException();
				}
				this.projectDialogPromptAgent = value;
			}
		}

		public virtual string Comment
		{
			get
			{
				return this.comment;
			}
			private set
			{
				this.comment = value;
			}
		}

		public virtual bool IsMajor
		{
			get
			{
				return this.isMajor;
			}
			private set
			{
				this.isMajor = value;
			}
		}

		public virtual bool EnablePromptForComment { get; private set; }

		public virtual void ThrowIfNotReady()
		{
			var fileSystem = this.projectContext.GetFileSystem();
			foreach (var current in this.projectFiles)
			{
				// Throws on the first file whose working copy is not ready and names that file in
				// the message.
				if (!fileSystem.IsWorkingCopyReady(current))
				{
					throw new InvalidOperationException(string.Format(Resources.ErrStrTheWorkingCopyForXDoesNotExist, current.Name));
				}
			}
		}

		public virtual void PromptToSave()
		{
			this.ProjectDialogPromptAgent.PromptToSave(this.projectFiles);
		}

		public virtual void ThrowIfCanceledSave()
		{
			this.ProjectDialogPromptAgent.ThrowIfPromptToSaveCanceled();
		}

		public virtual void PromptForComment()
		{
			if (!this.EnablePromptForComment)
			{
				return;
			}
			// The flag records a comment dialog that ended without OK. ThrowIfCanceledComment
			// later turns it into an exception.
			this.checkInCanceled = !this.ShowCommentDialog();
		}

		public virtual bool ShowCommentDialog()
		{
			// When called from another thread, the method runs itself synchronously on the UI
			// thread through the invoker and returns that thread's result.
			if (Revu.Application.GetInvoker().InvokeRequired)
			{
				return (bool)Revu.Application.GetInvoker().Invoke(new Func<bool>(this.ShowCommentDialog), new object[0]);
			}
			DialogBulkCheckInProjectFile dialogBulkCheckInProjectFile = new DialogBulkCheckInProjectFile();
			using (dialogBulkCheckInProjectFile)
			{
				dialogBulkCheckInProjectFile.IsMajorMinorVisible = Mirilix.Studio.Client.SDK.ServerConfigurationManager.MajorMinorVersionsEnabled;
				// Version numbers appear only when there is a single file. If its VersionNumber
				// yields both parts, say 3 and 2, the options read as the major label followed by
				// (3) and the minor label followed by (2). Several files, or a missing part, give
				// the plain labels.
				if (this.projectFiles.Count<IStudioProjectFile>() == 1)
				{
					var tuple = StudioFileVersionNumber.FindMajorAndMinorVersionNumbers(this.projectFiles.FirstOrDefault<IStudioProjectFile>().VersionNumber);
					var item = tuple.Item1;
					var item2 = tuple.Item2;
					if (item != null && item2 != null)
					{
						dialogBulkCheckInProjectFile.IsMajorText = string.Format("{0} ({1})", Resources.StrMajor, item);
						dialogBulkCheckInProjectFile.IsMinorText = string.Format("{0} ({1})", Resources.StrMinor, item2);
					}
					else
					{
						dialogBulkCheckInProjectFile.IsMajorText = Resources.StrMajor;
						dialogBulkCheckInProjectFile.IsMinorText = Resources.StrMinor;
					}
				}
				else
				{
					dialogBulkCheckInProjectFile.IsMajorText = Resources.StrMajor;
					dialogBulkCheckInProjectFile.IsMinorText = Resources.StrMinor;
				}
				DialogResult dialogResult = dialogBulkCheckInProjectFile.ShowDialog(Redline.Core.DMSManager.ParentForm);
				// Comment and IsMajor change only when the user confirms with OK. Any other result
				// returns false and leaves them as they were.
				if (dialogResult == DialogResult.OK)
				{
					this.Comment = dialogBulkCheckInProjectFile.Comment;
					this.IsMajor = dialogBulkCheckInProjectFile.IsMajor;
					return true;
				}
			}
			return false;
		}

		public virtual void ThrowIfCanceledComment()
		{
			// With comment prompting off, PromptForComment never sets the flag, so this check does
			// nothing.
			if (!this.EnablePromptForComment)
			{
				return;
			}
			if (this.checkInCanceled)
			{
				throw new OperationCanceledException();
			}
		}

		public virtual void PerformCheckin()
		{
			// Comment stays null and IsMajor false unless a comment dialog was confirmed before
			// this call.
			var busyTaskModel = new BulkCheckInProjectFilesModel(StudioManager.Client.ActiveProject, this.projectFiles, this.Comment, new bool?(this.IsMajor));
			using (var busyTaskView = new DualProgressTaskView(busyTaskModel))
			{
				// The view is disposed as soon as the dialog returns.
				busyTaskView.ShowDialog(Redline.Core.DMSManager.ParentForm, StudioConfig.Instance.ShowDialogDelay);
			}
		}

		public virtual void AutoSave(IEnumerable<Document> documents)
		{
			// A false result from auto-save cancels the workflow before anything is checked in.
			if (!this.RevuIntegrationService.AutoSave(documents))
			{
				throw new OperationCanceledException();
			}
		}

		public virtual void Execute()
		{
			// The order matters. A cancelled comment throws before auto-save, so nothing is saved,
			// and the check-in runs only after auto-save has succeeded.
			this.ThrowIfNotReady();
			this.PromptForComment();
			this.ThrowIfCanceledComment();
			this.AutoSave(this.Documents);
			this.PerformCheckin();
		}

		private readonly ProjectContext projectContext;

		private readonly IEnumerable<IStudioProjectFile> projectFiles;

		/// <summary>
		/// Set by PromptForComment and read by ThrowIfCanceledComment.
		/// </summary>
		private bool checkInCanceled;

		private IEnumerable<Document> documents;

		private IRevuIntegrationService revuIntegrationService;

		private IProjectDialogPromptService projectDialogPromptAgent;

		private string comment;

		private bool isMajor;
	}
}
