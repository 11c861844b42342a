/*
 * Turns callbacks from the document layer into UI for the main Revu form: file pickers, message
 * boxes, retry prompts and XFA prompts. It converts between document-layer enums and dialog enums
 * in both directions. The mouse, paint and shift hooks pass straight through to m_oRevuControl,
 * which holds their behaviour. Some paths pump the Windows message loop with Application.DoEvents
 * so the UI keeps responding while a caller waits synchronously, as in the retry dialog and
 * AwaitTask. Properties expose state the document layer queries, such as the active document's
 * security flags and whether the current interaction is a measurement.
 */
#region Using directives

using Mirilix.Core.Entitlement;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Mirilix.Core.Utilities.Extensions;
using Mirilix.Core.XFA;
using DradeZa;
using DradeZa.Actions;
using DradeZa.Annotations;
using DradeZa.APreferences;
using DradeZa.Documents;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Security;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Types.Core.Interfaces;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.Support;
using Mirilix.Windows.Support.RoomExtraction;
using Mirilix.Windows.Tabs;
using Mirilix.Windows.View;
using Mirilix.Windows.View.DocumentTab.StudioTab;
using Mirilix.Windows.View.MarkupButtons.PhotoPreview;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.GUI;

#pragma warning disable CA1416

#endregion

namespace Mirilix.Windows
{
	public partial class Revu : Redline, IUserSettings, IParentForm, IPhotoPreviewModelFactory
	{
		#region Inner Types

		internal delegate AAction ActionProvider(Document pDoc, AAction pOldAction);

		public delegate DialogResult HandlerFormRetDialogResult(Form pForm);

		/// <summary>
		/// Groups the outcome of preparing one image; Exception holds error text as a string rather
		/// than an exception object, and Is360 is nullable so it can stay unset.
		/// </summary>
		private struct ProcessedImage
		{
			public bool IsTemporary;
			public bool? Is360;
			public string ImagePath;
			public int    Width;
			public int    Height;
			public CameraToolResolutionEnu    Downsample;
			public System.Drawing.Imaging.PixelFormat PixelFormat;
			public string Exception;
		}

		#endregion

		#region Variables

		public delegate void StudioDashboardTabHandler(StudioDashboardTabHeaderControl pTabHeader);

		#endregion

		#region Methods

		//-------------------------------------------------------
		// document event handlers
		//-------------------------------------------------------

		private string Documents_OnSelectFile(SelectFileFilter pFilter)
		{
			// The using block disposes the dialog only after FileName has been read and returned.
			using (var dlg = new OpenFileDialog())
			{
				dlg.Filter = BuildFilterString(pFilter);
				if (dlg.ShowDialog() == DialogResult.OK)
				{
					return dlg.FileName;
				}
			}

			// Reached when the user cancels or closes the picker, so callers must treat null as no
			// file chosen.
			return null;
		}

		private string BuildFilterString(SelectFileFilter pFilter)
		{
			// Only jsIconGraphic gets a specific filter; every other filter value falls back to
			// all files.
			if (pFilter == SelectFileFilter.jsIconGraphic)
			{
				return CoreLoc.Translated.StrFilterJSIconGraphic;
			}

			return CoreLoc.Translated.StrAllFiles;
		}

		private void Documents_OnShouldClearSignatures(ShouldClearDigitalSignaturesEventArgs pArgs)
		{
			var viewModel = new MessageBoxViewModel(CoreLoc.Translated.MsgClearSignatures, null, CoreLoc.Translated.MsgClearSignatureQuestion, AlertIcons.Question, false, AlertButtons.OKCancel.ToDialogResults());
			// Only OK counts as consent; Cancel or closing the box leaves ClearDigitalSignatures
			// false.
			pArgs.ClearDigitalSignatures = viewModel.DialogService.ShowModal(viewModel) == BBDialogResult.OK;
		}

		private void Documents_OnSignatureCertificationFoundError()
		{
			var viewModel = new MessageBoxViewModel(CoreLoc.Translated.MsgDocumentContainsCertificates, null, CoreLoc.Translated.ErrMsgDocumentContainsCertificates, AlertIcons.Warning, false, AlertButtons.OK.ToDialogResults());
			viewModel.DialogService.ShowModal(viewModel);
		}

		private void Documents_OnProcessEventQueue()
		{
			// Lets queued window messages run during long document operations so the window
			// repaints; other handlers can run re-entrantly inside this call.
			System.Windows.Forms.Application.DoEvents();
		}

		private void Documents_OnXfaPrompt(object sender, XfaPromptEventArgs pArgs)
		{
			string title = pArgs.Caption;
			string message = pArgs.Message;
			BBDialogResult[] buttons = ConvertXfaButtonId(pArgs.ButtonId);
			AlertIcons icon = ConvertXfaIconId(pArgs.IconId);
			MessageBoxViewModel viewModel = new MessageBoxViewModel(title, null, message, icon, false, buttons);
			BBDialogResult result = viewModel.DialogService.ShowModal(viewModel);
			// Result is the only value handed back to the XFA engine; OK, Yes and No keep their
			// meaning and anything else becomes Cancel.
			pArgs.Result = ConvertBBDialogResult(result);
		}

		private AlertIcons ConvertXfaIconId(PromptIconId iconId)
		{
			switch (iconId)
			{
				// Status has no icon of its own and shares the warning icon; unlisted ids get the
				// plain message icon.
				case PromptIconId.Warning:
				case PromptIconId.Status:
					return AlertIcons.Warning;

				case PromptIconId.Error:
					return AlertIcons.Error;

				case PromptIconId.Question:
					return AlertIcons.Question;

				default:
					return AlertIcons.Message;
			}
		}

		private PromptResult ConvertBBDialogResult(BBDialogResult result)
		{
			switch (result)
			{
				case BBDialogResult.OK:
					return PromptResult.Ok;

				case BBDialogResult.No:
					return PromptResult.No;

				case BBDialogResult.Yes:
					return PromptResult.Yes;

				// Any other result, including None from closing the box, reaches the prompt as
				// Cancel.
				default:
					return PromptResult.Cancel;
			}
		}

		private void m_oDocuments_OnDocMessage(Document pDocument, string pMsg)
		{
			using (var oDialog = new DialogMessage(DialogMessage.DialogMessageEnum.Msg, pMsg))
			{
				oDialog.ShowDialog(this.ParentWindow);
			}
		}

		private void m_oDocuments_OnDocWarning(Document pDocument, string pMsg)
		{
			using (var oDialog = new DialogMessage(DialogMessage.DialogMessageEnum.Warn, pMsg))
			{
				oDialog.ShowDialog(this.ParentWindow);
			}
		}

		private void m_oDocuments_OnWarningDoNotShowAgain(string pKey, string pMsg)
		{
			DialogShowAgainManager.ShowDialog(DialogQuestion.DialogQuestionEnum.OK
				, DialogMessage.DialogMessageEnum.Warn
				, pMsg
				, pKey);
		}

		private void m_oDocuments_OnWarning(string pMsg)
		{
			DoWarningMessage(pMsg);
		}

		private void m_oDocuments_OnWarningHelp(string pMsg, string pHelpURL)
		{
			DoWarningMessage(pMsg, pHelpURL);
		}

		private void m_oDocuments_OnError(string pMsg)
		{
			DoErrorMessage(pMsg);
		}

		private void m_oDocuments_OnDocError(Document pDocument, string pMsg)
		{
			// When called off the UI thread, BeginInvoke reposts this same handler to the UI
			// thread without waiting, so the caller is not blocked by the dialog and the reposted
			// call takes the else branch.
			var invoker = GetInvoker();
			if (invoker.InvokeRequired)
			{
				invoker.BeginInvoke(new HandlerDocumentString(m_oDocuments_OnDocError), new object[] { pDocument, pMsg });
			}
			else
			{
				using (var oDialog = new DialogMessage(DialogMessage.DialogMessageEnum.Err, pMsg))
				{
					oDialog.ShowDialog(this.ParentWindow);
				}
			}
		}

		/// <summary>
		/// Emulates a modal wait: the dialog is shown modelessly and polled every 32 ms while
		/// messages are pumped, until a result is set or the dialog is hidden. The result is then
		/// mapped to BBDialogResult.
		/// </summary>
		private BBDialogResult m_oDocuments_OnDocErrorRetry(Document pDocument, string pMsg, bool pCloseButton)
		{
			var oDialog = new DialogMessage(DialogMessage.DialogMessageEnum.Err, pMsg);
			oDialog.EnableCancel = true;
			oDialog.EnableRetry = true;
			if (pCloseButton)
			{
				oDialog.CancelButtonText = CoreLoc.Translated.StrClose;
			}

			oDialog.Show();

			while ((oDialog.DialogResult == DialogResult.None) && (oDialog.Visible == true))
			{
				Thread.Sleep(32);
				System.Windows.Forms.Application.DoEvents();
			}

			oDialog.Close();

			// Hiding the dialog without a choice leaves None; forcing Cancel means callers get
			// Retry or Cancel and never None.
			if (oDialog.DialogResult.ToBB() == BBDialogResult.None)
			{
				oDialog.DialogResult = DialogResult.Cancel;
			}

			// Pumps once more so messages from closing the dialog are handled before control
			// returns to the document layer.
			System.Windows.Forms.Application.DoEvents();

			return oDialog.DialogResult.ToBB();
		}

		public DradeZa.Security.DocSecurityFlags ActiveDocSecurityFlags
		{
			get
			{
				// With no active document the getter returns SECURITY_FLAGS_NONE instead of
				// failing on null.
				Document doc = this.ActiveDocument;
				if (doc == null)
				{
					return DocSecurityFlags.SECURITY_FLAGS_NONE;
				}

				return doc.DocSecurityFlags;
			}
		}

		public bool DynamicDefault
		{
			get
			{
				// The as cast yields null if the tab is missing or of another type, which falls
				// through. A selected Tool Chest item turns dynamic defaults off first; only when
				// neither check applies does the Keg setting decide.
				var tcTab = base.DockTabs["Tool Chest"] as DockTabToolChest;
				if (tcTab != null && tcTab.SelectedItem != null)
				{
					return false;
				}

				if (InputManager.TempStickyInterractionAddCount > 0)
				{
					//if the interraction is temporary
					//it means that it was probably added manually
					//so no dynamic default is applied
					return false;
				}

				return Keg.DynamicDefault;
			}
		}

		public bool IsMeasureInteraction
		{
			get
			{
				// Matches exact key strings, so any other key, including a differently cased one,
				// is not a measure interaction; Features.Measure3PointRadius sits outside the
				// Measure. group and is listed separately.
				var key = InputManager.CurrentInteraction.Key;
				switch (key)
				{
					case "Measure.Angle":
					case "Measure.Count":
					case "Measure.Area":
					case "Measure.Diameter":
					case "Measure.Length":
					case "Measure.Volume":
					case "Measure.Perimeter":
					case "Measure.Polylength":
					case "Measure.CenterRadius":
					case "Features.Measure3PointRadius":
						return true;
				}

				return false;
			}
		}

		public void UpdateStatusMessage(String pStatus)
		{
			m_oRevuControl.UpdateStatusMessage(pStatus);
		}

		private void SetViewModeForProtectedDocuments(Document doc)
		{
			// IsInViewMode is set through the type, not the doc instance, so this is one shared
			// setting that the last call overwrites. MIP documents always force view mode, others
			// follow RevuContextModel.
			if (doc.IsMipDocument)
			{
				DocSecurityFlags.IsInViewMode = true;
			}
			else
			{
				DocSecurityFlags.IsInViewMode = RevuContextModel.IsViewMode;
			}
		}

		public IPhotoPreviewModel CreatePhotoPreviewModel(IPhotoPreviewView pView, DocumentContext pDocumentContext, AnnotationMarkup pAnnMarkup, IShowMessage messageManager)
		{
			// Besides the caller's arguments, the model receives this form's DMSManager and
			// EntitlementService.
			return new PhotoPreviewModelEx(pView, pDocumentContext, pAnnMarkup, messageManager, DMSManager, EntitlementService);
		}

		/// <summary>
		/// Main hook to allow custom mouse wheel behaviors.
		/// </summary>
		/// <returns>
		/// True if event should be handled and not passed any further.
		/// </returns>
		public bool ProcessMouseWheel(System.Windows.Forms.MouseEventArgs e, System.Drawing.Point pScreenPoint)
		{
			// The mouse hooks below forward their arguments unchanged; a true result means the
			// event was consumed.
			return m_oRevuControl.ProcessMouseWheel(e, pScreenPoint);
		}

		public bool ProcessMouseMove(DocumentCanvas pDocumentCanvas, System.Windows.Forms.MouseEventArgs e, Annotation pAnnotation)
		{
			return m_oRevuControl.ProcessMouseMove(pDocumentCanvas, e, pAnnotation);
		}

		public bool ProcessMouseDownLeft(System.Windows.Forms.MouseEventArgs e, Annotation pAnnotation)
		{
			return m_oRevuControl.ProcessMouseDownLeft(e, pAnnotation);
		}

		public bool ProcessMouseUpLeft(System.Windows.Forms.MouseEventArgs e, Annotation pAnnotation)
		{
			return m_oRevuControl.ProcessMouseUpLeft(e, pAnnotation);
		}

		public bool ProcessMouseMoveLeft(System.Windows.Forms.MouseEventArgs e, Annotation pAnnotation)
		{
			return m_oRevuControl.ProcessMouseMoveLeft(e, pAnnotation);
		}

		public bool ProcessMouseUpRight(System.Windows.Forms.MouseEventArgs e, Annotation pAnnotation)
		{
			return m_oRevuControl.ProcessMouseUpRight(e, pAnnotation);
		}

		public void ProcessMouseEnter(DocumentCanvas pDocumentCanvas)
		{
			m_oRevuControl.ProcessMouseEnter(pDocumentCanvas);
		}

		public void ProcessShift(bool pDown)
		{
			m_oRevuControl.ProcessShift(pDown);
		}

		public void ProcessPaint(DocumentCanvas pDocumentCanvas, APDFGraphics pGraphics)
		{
			m_oRevuControl.ProcessPaint(pDocumentCanvas, pGraphics);
		}

		public IntPtr ApplicationHandle
		{
			get { return m_oRevuControl.Handle; }
		}

		/// <summary>
		/// Yields the DocumentView of each WorkspaceControl lazily, so each enumeration reflects
		/// the container's contents at that moment. The foreach cast throws InvalidCastException if
		/// the container holds an item that is not a WorkspaceControl.
		/// </summary>
		private class DocumentViewEnumerator : IEnumerable<DocumentView>
		{
			private MainWorkspaceContainerControl m_oMainWorkspaceContainerControl;

			public DocumentViewEnumerator(MainWorkspaceContainerControl pDocumentManager)
			{
				m_oMainWorkspaceContainerControl = pDocumentManager;
			}

			public IEnumerator<DocumentView> GetEnumerator()
			{
				foreach (WorkspaceControl control in m_oMainWorkspaceContainerControl)
				{
					yield return control.DocumentView;
				}
			}

			IEnumerator IEnumerable.GetEnumerator()
			{
				// The non-generic enumerator repeats the same loop so both interfaces produce the
				// same sequence.
				foreach (WorkspaceControl control in m_oMainWorkspaceContainerControl)
				{
					yield return control.DocumentView;
				}
			}
		}

		public RoomExtractionManager RoomExtractionMgr
		{
			get { return _roomExtractionManager; }
		}

		public void AwaitTask(Task task)
		{
			// Blocks the caller on the UI thread while pumping messages until the task ends; a
			// canceled task also counts as completed. The task's result or exception is not read
			// here, so callers must inspect the task afterwards.
			while (!task.IsCompleted && !task.IsFaulted)
			{
				System.Windows.Forms.Application.DoEvents();
			}
		}

		#endregion
	}
}
