/*
 * Runs a check-in of several project files as steps that share state. The steps are: check that
 * each working copy exists, prompt to save, ask once for one comment shared by all files, check
 * whether that prompt was cancelled, then run the check-in task in a dual-progress dialog. The
 * comment text and the cancel flag live in fields, so PromptForComment has to run before
 * ThrowIfCanceledComment and PerformCheckin to have any effect. The marshalling and prompt
 * services are built from the project context on first use unless injected beforehand.
 */
using System;
using System.Collections.Generic;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using Mirilix.Windows.Tabs.Studio.Services.Abstractions;
using DradeZa.Remote;
using DradeZa.MeasurementEngine.Types;
using DradeZa.PDFTypes;
using DradeZa;

namespace Mirilix.Windows.Tabs.Studio.Services
{
	public class BulkCheckinWorkflowService : ICheckinWorkflowService
	{
		private readonly IProjectContext m_oProjectContext;
		private readonly IEnumerable<IProjectFile> m_rgProjectFiles;
		private IProjectFileMarshallingService m_oMarshallingService;
		private IProjectDialogPromptService m_oPromptService;
		private bool m_fCancelComment;
		private string m_strComment;
		private bool m_fPromptForComment;

		/// <summary>
		/// Comment prompting starts enabled, and because its setter is private, only this
		/// constructor ever sets it.
		/// </summary>
		public BulkCheckinWorkflowService(IProjectContext m_oProjectContext, IEnumerable<IProjectFile> m_oProjectFiles)
		{
			this.m_oProjectContext = m_oProjectContext;
			m_rgProjectFiles = m_oProjectFiles;
			EnablePromptForComment = true;
		}

		/// <summary>
		/// The getter builds a ProjectFileMarshallingService from the project context on first
		/// read. The setter accepts a replacement only once and only before the getter has run,
		/// since either path fills the field. A null value or a second assignment throws
		/// InvalidOperationException.
		/// </summary>
		public IProjectFileMarshallingService Marshal
		{
			get
			{
				if (m_oMarshallingService == null)
				{
					m_oMarshallingService = new ProjectFileMarshallingService(m_oProjectContext);
				}
				return m_oMarshallingService;
			}
			set
			{
				if (value == null)
				{
					throw new InvalidOperationException();
				}
				if (m_oMarshallingService != null)
				{
					throw new InvalidOperationException();
				}
				m_oMarshallingService = value;
			}
		}

		/// <summary>
		/// Same lazy-or-inject-once rule as Marshal, applied to the dialog prompt service.
		/// </summary>
		public IProjectDialogPromptService ProjectDialogPromptAgent
		{
			get
			{
				if (m_oPromptService == null)
				{
					m_oPromptService = new ProjectDialogPromptService(m_oProjectContext);
				}
				return m_oPromptService;
			}
			set
			{
				if (value == null)
				{
					throw new InvalidOperationException();
				}
				if (m_oPromptService != null)
				{
					throw new InvalidOperationException();
				}
				m_oPromptService = value;
			}
		}

		public string Comment
		{
			get { return m_strComment; }
			private set { m_strComment = value; }
		}

		public bool EnablePromptForComment
		{
			get { return m_fPromptForComment;}
			private set { m_fPromptForComment = value; }
		}

		/// <summary>
		/// Throws on the first file whose working copy is missing and names that file in the
		/// message; an empty file list passes.
		/// </summary>
		public void ThrowIfNotReady()
		{
			foreach (var projectFile in m_rgProjectFiles)
			{
				if (!Marshal.IsWorkingCopyReady(projectFile))
				{
					throw new InvalidOperationException(
						string.Format(Properties.Resources.ErrStrTheWorkingCopyForXDoesNotExist, projectFile.Name));
				}
			}
		}

		public void PromptToSave()
		{
			ProjectDialogPromptAgent.PromptToSave(m_rgProjectFiles);
		}

		public void ThrowIfCanceledSave()
		{
            ProjectDialogPromptAgent.ThrowIfPromptToSaveCanceled();
		}

		public void PromptForComment()
		{
			if (!EnablePromptForComment)
			{
				return;
			}

			// The dialog has to be shown on the UI thread, so off that thread the method re-runs
			// itself through the application's Invoke and returns.
			if (Revu.Application.InvokeRequired)
			{
				Revu.Application.Invoke(new Action(PromptForComment));
				return;
			}

			using (var oDialog = new Dialogs.DialogBulkCheckInProjectFile())
			{
				var result = oDialog.ShowDialog(Revu.Application);
				// Any result other than OK or Cancel leaves both fields untouched, so Comment
				// keeps its earlier value, which is null if it was never set.
				switch (result)
				{
					case System.Windows.Forms.DialogResult.OK:
						Comment = oDialog.Comment;
						break;
					case System.Windows.Forms.DialogResult.Cancel:
						m_fCancelComment = true;
						break;
				}
			}
		}

		/// <summary>
		/// With prompting disabled, PromptForComment returns early and can never set the cancel
		/// flag, so this check is skipped as well.
		/// </summary>
		public void ThrowIfCanceledComment()
		{
			if (!EnablePromptForComment)
			{
				return;
			}
			if (m_fCancelComment)
			{
				throw new OperationCanceledException();
			}
		}

		/// <summary>
		/// The check-in model takes the active project from the global client, not the context
		/// given to the constructor, together with whatever comment was entered.
		/// </summary>
		public void PerformCheckin()
		{
			var oModel = new UIModels.BulkCheckInProjectFilesModel(
				StudioManager.Client.ActiveProject,
				m_rgProjectFiles,
				Comment
			);
			using (var oView = new Views.DualProgressTaskView(oModel))
			{
				oView.ShowDialog(Revu.Application, Utilities.StudioConfig.Instance.ShowDialogDelay);
			}
		}
	}
}
