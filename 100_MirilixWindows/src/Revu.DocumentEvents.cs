using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.IO.Packaging;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using System.Windows.Threading;
using Mirilix.Autoalignment;
using Mirilix.Core;
using Mirilix.Core.Application;
using Mirilix.Core.Application.Rendering;
using Mirilix.Core.Application.Rendering.BB3D;
using Mirilix.Core.Brand;
using Mirilix.Core.Entitlement;
using Mirilix.Core.Entitlement.Models;
using Mirilix.Core.Framework;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Logger;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Extensions;
using Mirilix.Core.XFA;
using Mirilix.Fonts;
using Mirilix.Revu.Model.Core;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Studio.API.Client;
using Mirilix.Studio.Client.SDK;
using Mirilix.Types.Core.Interfaces;
using Mirilix.Windows.Controls;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.Dialogs.Preferences;
using Mirilix.Windows.Support;
using Mirilix.Windows.Support.RoomExtraction;
using Mirilix.Windows.Tabs;
using Mirilix.Windows.View;
using Mirilix.Windows.View.DocumentTab.StudioTab;
using Mirilix.Windows.View.MarkupButtons.PhotoPreview;
using Microsoft.Ink;
using Newtonsoft.Json;
using Mirilix.FeatureFlags.Core;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Security;
using DradeZa.Util;
using DradeZa.Actions;
using Mirilix.Core.Utilities.GUI;
using Path = System.IO.Path;
using Mirilix.Framework.Dialogs;
using Mirilix.Framework.View.MarkupButtons.PhotoPreview;
using Mirilix.Revu.Model.Core.ApplicationModel;
using Mirilix.Windows.Printing;
using IPhotoPreviewModelFactory = Mirilix.Windows.View.MarkupButtons.PhotoPreview.IPhotoPreviewModelFactory;

namespace Mirilix.Windows
{
    using Redline = Mirilix.Framework.Redline;

	public partial class Revu : Redline, IUserSettings, IParentForm, IPhotoPreviewModelFactory
	{
#if REPEATED_DECLARATION
		/// <summary>
		/// Wraps the workspace container so callers can walk its document views. Each pass reads
		/// the container lazily, at the moment it is enumerated.
		/// </summary>
		private class DocumentViewEnumerator : IEnumerable<DocumentView>, IEnumerable
		{
			private MainWorkspaceContainerControl m_oMainWorkspaceContainerControl;

			public DocumentViewEnumerator(MainWorkspaceContainerControl pDocumentManager)
			{
				m_oMainWorkspaceContainerControl = pDocumentManager;
			}

			public IEnumerator<DocumentView> GetEnumerator()
			{
				foreach (WorkspaceControl current in m_oMainWorkspaceContainerControl)
				{
					yield return current.DocumentView;
				}
			}

			IEnumerator IEnumerable.GetEnumerator()
			{
				foreach (WorkspaceControl current in m_oMainWorkspaceContainerControl)
				{
					yield return current.DocumentView;
				}
			}
		}
#endif

		internal delegate AAction ActionProvider(Document pDoc, AAction pOldAction);

		private struct ProcessedImage
		{
			public bool IsTemporary;

			public bool? Is360;

			public string ImagePath;

			public int Width;

			public int Height;

			public APreferences.CameraToolResolutionEnu Downsample;

			public PixelFormat PixelFormat;

			public string Exception;
		}

		public delegate void StudioDashboardTabHandler(StudioDashboardTabHeaderControl pTabHeader);

		public delegate DialogResult HandlerFormRetDialogResult(Form pForm);

		/// <summary>
		/// Handles a web server's reply to a form submit: imports it into the document as FDF,
		/// saves it to a file the user chooses, or does nothing. Errors are reported and never
		/// rethrown.
		/// </summary>
		private void m_oDocuments_OnFormSubmitResponse(string pURL, Document pDocument, string pResponse, string pFileName, string pContentType)
		{
			// An empty or whitespace-only reply is dropped without asking anything.
			if (string.IsNullOrWhiteSpace(pResponse))
			{
				return;
			}
			try
			{
				// A URL that Uri cannot parse throws here, inside the try, and is reported like
				// any other failure.
				Uri uri = new Uri(pURL);
				string pCaption = string.Format(CoreLoc.Translated.StrResponseFromX, uri.Host);
				bool flag = false;
				DialogResult dialogResult;
				// Auto-open wins over auto-save-as if both preferences are set. The question is
				// asked only when neither is set.
				if (APreferences.Keg.JavaScriptAutoOpenResponse)
				{
					dialogResult = DialogResult.Yes;
				}
				else if (APreferences.Keg.JavaScriptAutoSaveAsResponse)
				{
					dialogResult = DialogResult.No;
				}
				else
				{
					DialogQuestion dialogQuestion = new DialogQuestion();
					string pMsg = string.Format(CoreLoc.Translated.StrXHasReceivedAFormsResponseQuestion, Path.GetFileName(pDocument.FileName));
					dialogQuestion.SetupQuestion(pCaption, pMsg, DialogQuestion.DialogQuestionEnum.Open_Save_Cancel);
					dialogQuestion.Image = Dialog.DialogBoxImageEnu.None;
					dialogQuestion.CheckBoxMessage = CoreLoc.Translated.StrRememberThisAction;
					// The checkbox starts checked, so accepting the default remembers the choice.
					// flag stays false whenever a saved preference answered instead of the dialog.
					dialogQuestion.CheckBoxValue = true;
					dialogQuestion.CheckBoxVisible = true;
					dialogResult = dialogQuestion.ShowDialog();
					flag = dialogQuestion.CheckBoxValue;
				}
				switch (dialogResult)
				{
				case DialogResult.Yes:
				{
					// The two preferences are always set as a pair so that at most one remembered
					// action applies.
					if (flag)
					{
						APreferences.Keg.JavaScriptAutoOpenResponse = true;
						APreferences.Keg.JavaScriptAutoSaveAsResponse = false;
					}
					// The response is imported from a file path, so it is written to a temp file
					// first. The host is passed along as the FDF import's source.
					string pTempFDF = Path.GetTempFileName();
					try
					{
						File.WriteAllText(pTempFDF, pResponse);
						new DradeZa.FDF.FDFDocument(pDocument, pTempFDF)
						{
							SourceHostName = uri.Host
						}.Import();
					}
					finally
					{
						File.Delete(pTempFDF);
					}
					break;
				}
				case DialogResult.No:
				{
					if (flag)
					{
						APreferences.Keg.JavaScriptAutoSaveAsResponse = true;
						APreferences.Keg.JavaScriptAutoOpenResponse = false;
					}
					// The extension is whatever follows the last '.' in the content type, e.g.
					// "application/vnd.fdf" gives ".fdf" and the name "reply" becomes "reply.fdf".
					string arg = "." + pContentType.Split('.').Last();
					string text = pFileName + arg;
					if (ShowSaveAsFileDialog(pCaption, ref text, arg))
					{
						File.WriteAllText(text, pResponse);
					}
					break;
				}
				}
				// Cancel, or any other result, ends here with nothing opened or saved.
				return;
			}
			catch (Exception pErr)
			{
				PDFUtil.Report.Err(pErr, "Error handling form response");
				return;
			}
		}

		private void m_oDocuments_OnSubmitHTMLPost(string pURL, byte[] pPostData, string pContentType)
		{
			ActiveWorkspaceControl.AddWebTabWithPost(pURL, pPostData, pContentType);
		}

		private void m_oDocuments_OnSubmitEmailPost(string pEmailAddress, string pCC, string pBCC, string pSubject, string pContents, string pFileName)
		{
			try
			{
				// Each address field is normalized into a list before sending; any failure is
				// reported rather than thrown to the document.
				List<string> pTo = EmailAttachment.NormalizeEmail(pEmailAddress);
				List<string> pCC2 = EmailAttachment.NormalizeEmail(pCC);
				List<string> pBCC2 = EmailAttachment.NormalizeEmail(pBCC);
				EmailAttachment.Email(ParentWindow.Handle, pTo, pCC2, pBCC2, pSubject, pContents, pFileName);
			}
			catch (Exception pErr)
			{
				PDFUtil.Report.Err(pErr);
			}
		}

		private void m_oDocuments_OnPrintDocument(Document pDoc, bool pShowUI, int pStart, int pEnd, bool pNoCancel, bool pShrinkToFit, bool pPrintAsImage, bool pReverse, bool pAnnotations)
		{
			JSPrintDoc(pDoc, pShowUI, pStart, pEnd, pNoCancel, pShrinkToFit, pPrintAsImage, pReverse, pAnnotations);
		}

		public bool JSPrintDoc(DradeZa.Document pDocument, bool pbUI, int pnStart, int pnEnd, bool pbSilent, bool pbShrinkToFit, bool pbPrintAsImage, bool pbReverse, bool pbAnnotations)
		{
			return JSPrintDoc(pDocument, printViewModel => printViewModel.JSShowDialog(pbUI, pnStart, pnEnd, pbShrinkToFit, pbPrintAsImage, pbReverse));
		}

		public bool JSPrintDocParams(DradeZa.Document pDocument, DradeZa.JavaScript.JSPrintParams pJSPrintParams)
		{
			return JSPrintDoc(pDocument, printViewModel => printViewModel.JSShowDialog(pJSPrintParams));
		}

		/// <summary>
		/// A script's print: the print view model of the document, on its active page when it is the
		/// active document, shown as pShowDialog asks; the document and view are refreshed after.
		/// </summary>
		private bool JSPrintDoc(DradeZa.Document pDocument, Func<PrintViewModel, BBDialogResult> pShowDialog)
		{
			if (!this.InputManager.SetDefaultInteractionAndClearInputFlags())
			{
				return false;
			}
			try
			{
				if (pDocument != null)
				{
					try
					{
						int activePageIndex = -1;
						if (pDocument == this.ActiveDocument)
						{
							activePageIndex = this.ActivePage.Index;
						}
						PrintViewModel printViewModel = new PrintViewModel(pDocument, activePageIndex, null, false, this.DMSManager, false);
						return pShowDialog(printViewModel) == BBDialogResult.OK;
					}
					finally
					{
						this.RefreshDocument(pDocument, false);
						this.DoViewRefresh(this.ActiveDocumentView);
					}
				}
			}
			catch (Exception ex)
			{
				PDFUtil.Report.ErrSilent(ex);
				return false;
			}
			return true;
		}

		private void m_oDocuments_OnFileAttachmentLaunch(FileAttachment pFileAttachment, FileAttachment.FileAttachmentLaunchMode pLaunchMode)
		{
			DialogFileExtract dialogFileExtract = new DialogFileExtract();
			dialogFileExtract.SetFileAttachment(pFileAttachment);
			switch (pLaunchMode)
			{
			case FileAttachment.FileAttachmentLaunchMode.Save:
				dialogFileExtract.SaveFile();
				break;
			case FileAttachment.FileAttachmentLaunchMode.Open:
				dialogFileExtract.ShowDialog();
				break;
			case FileAttachment.FileAttachmentLaunchMode.SaveAndOpen:
				// PDF attachments open without a prompt. Other extensions need confirmation from a
				// warning that the user can suppress under the key "OpenFileAttachMsg". The
				// extension check ignores case.
				if (string.Compare(Path.GetExtension(pFileAttachment.FileName), ".pdf", true) == 0 || DialogShowAgainManager.ShowDialog(DialogQuestion.DialogQuestionEnum.OK_Cancel, DialogMessage.DialogMessageEnum.Warn, CoreLoc.Translated.WarnStartOnlyOpenTrustedSourceFiles, "OpenFileAttachMsg") == DialogResult.OK)
				{
					dialogFileExtract.OpenFile();
				}
				break;
			}
		}

		private Document m_oDocuments_OnFileAttachmentPDFOpen(FileAttachment pFileAttachment)
		{
			if (string.Compare(Path.GetExtension(pFileAttachment.FileName), ".pdf", true) == 0)
			{
				try
				{
					string tempFileName = pFileAttachment.GetTempFileName();
					// An attachment already opened under its temp name is returned again instead
					// of being extracted a second time.
					Document document = pFileAttachment.Document.Documents[tempFileName];
					if (document != null)
					{
						return document;
					}
					if (pFileAttachment.ExtractFileTo(tempFileName) && File.Exists(tempFileName))
					{
						// Only a document outside a package becomes the default document; inside a
						// package it is registered with the package instead.
						bool setAsDefault = pFileAttachment.Document.PackageDocument == null;
						document = pFileAttachment.Document.Documents.Open(tempFileName, setAsDefault, out _);
						pFileAttachment.Document.PackageDocument?.AddAttachedDocument(pFileAttachment, document);
						return document;
					}
				}
				catch (Exception pErr)
				{
					PDFUtil.Report.Err(pErr);
				}
			}
			// Null means a non-PDF attachment, a failed extraction or a reported exception.
			return null;
		}

		private void Documents_OnFormFieldUpdate(Document pDocument, string pText)
		{
			((IRefreshView)Core).DoViewRefresh(pDocument, Mirilix.Core.Utilities.GraphicsUtil.RefreshFlags.OnlyRefreshView);
		}

		private string Documents_OnSelectFile(Documents.SelectFileFilter pFilter)
		{
			using OpenFileDialog openFileDialog = new OpenFileDialog();
			openFileDialog.Filter = BuildFilterString(pFilter);
			if (openFileDialog.ShowDialog() == DialogResult.OK)
			{
				return openFileDialog.FileName;
			}
			return null;
		}

		private string BuildFilterString(Documents.SelectFileFilter pFilter)
		{
			// Only the image filter gets its own string; every other filter value shows all files.
			if (pFilter == Documents.SelectFileFilter.GraphicFiles)
			{
				return CoreLoc.Translated.StrFilterJSIconGraphic;
			}
			return CoreLoc.Translated.StrAllFiles;
		}

		private void Documents_OnShouldClearSignatures(Documents.ShouldClearDigitalSignaturesEventArgs pArgs)
		{
			MessageBoxViewModel messageBoxViewModel = new MessageBoxViewModel(CoreLoc.Translated.MsgClearSignatures, null, CoreLoc.Translated.MsgClearSignatureQuestion, AlertIcons.Question, pIsDoNotShowAgainVisible: false, AlertButtons.OkCancel.ToDialogResults());
			// Signatures are cleared only on Ok; Cancel or closing the dialog keeps them.
			pArgs.ClearDigitalSignatures = messageBoxViewModel.DialogService.ShowModal(messageBoxViewModel) == BBDialogResult.OK;
		}

		private void Documents_OnSignatureCertificationFoundError()
		{
			MessageBoxViewModel messageBoxViewModel = new MessageBoxViewModel(CoreLoc.Translated.MsgDocumentContainsCertificates, null, CoreLoc.Translated.ErrMsgDocumentContainsCertificates, AlertIcons.Error, pIsDoNotShowAgainVisible: false, AlertButtons.Ok.ToDialogResults());
			messageBoxViewModel.DialogService.ShowModal(messageBoxViewModel);
		}

		/// <summary>
		/// Runs pending window messages in the middle of document work, so other handlers can run
		/// re-entrantly from here.
		/// </summary>
		private void Documents_OnProcessEventQueue()
		{
			System.Windows.Forms.Application.DoEvents();
		}

		private void Documents_OnXfaPrompt(object sender, XfaPromptEventArgs pArgs)
		{
			string title = pArgs.Caption;
			string messageText = pArgs.Message;
			MessageBoxViewModel messageBoxViewModel = new MessageBoxViewModel(title, null, messageText, ConvertXfaIconId(pArgs.IconId), pIsDoNotShowAgainVisible: false, ConvertXfaButtonId(pArgs.ButtonId));
			BBDialogResult result = messageBoxViewModel.DialogService.ShowModal(messageBoxViewModel);
			pArgs.Result = ConvertBBDialogResult(result);
		}

		private AlertIcons ConvertXfaIconId(PromptIconId iconId)
		{
			switch (iconId)
			{
			case PromptIconId.Error:
			case PromptIconId.StatusError:
				return AlertIcons.Error;
			case PromptIconId.Warning:
				return AlertIcons.Warning;
			case PromptIconId.Question:
				return AlertIcons.Question;
			// Any icon id not listed falls back to Info.
			default:
				return AlertIcons.Information;
			}
		}

		private BBDialogResult[] ConvertXfaButtonId(PromptButtonId buttonId)
		{
			switch (buttonId)
			{
			case PromptButtonId.OKCancel:
				return new BBDialogResult[] { BBDialogResult.OK, BBDialogResult.Cancel };
			case PromptButtonId.YesNo:
				return new BBDialogResult[] { BBDialogResult.Yes, BBDialogResult.No };
			case PromptButtonId.YesNoCancel:
				return new BBDialogResult[] { BBDialogResult.Yes, BBDialogResult.No, BBDialogResult.Cancel };
			default:
				return new BBDialogResult[] { BBDialogResult.OK };
			}
		}

		private PromptResult ConvertBBDialogResult(BBDialogResult result)
		{
			// Only Ok, No and Yes map directly; every other result, including a dismissed dialog,
			// becomes Cancel.
			return result switch
			{
				BBDialogResult.OK => PromptResult.OK, 
				BBDialogResult.No => PromptResult.No, 
				BBDialogResult.Yes => PromptResult.Yes, 
				_ => PromptResult.Cancel, 
			};
		}

		private void m_oDocuments_OnDocMessage(Document pDocument, string pMsg)
		{
			using (DialogMessage dialogMessage = new DialogMessage(DialogMessage.DialogMessageEnum.Msg, pMsg))
			{
				dialogMessage.ShowDialog(ParentWindow);
			}
		}

		private void m_oDocuments_OnDocWarning(Document pDocument, string pMsg)
		{
			using (DialogMessage dialogMessage = new DialogMessage(DialogMessage.DialogMessageEnum.Warn, pMsg))
			{
				dialogMessage.ShowDialog(ParentWindow);
			}
		}

		private void m_oDocuments_OnWarningDoNotShowAgain(string pKey, string pMsg)
		{
			DialogShowAgainManager.ShowDialog(DialogQuestion.DialogQuestionEnum.OK, DialogMessage.DialogMessageEnum.Warn, pMsg, pKey);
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
			IMainThreadInvoker invoker = GetInvoker();
			if (invoker.InvokeRequired)
			{
				// Error events can arrive off the UI thread. BeginInvoke queues this handler on
				// the main thread and returns at once, so the caller does not wait for the dialog.
				invoker.BeginInvoke(new HandlerDocumentString(m_oDocuments_OnDocError), pDocument, pMsg);
				return;
			}
			using (DialogMessage dialogMessage = new DialogMessage(DialogMessage.DialogMessageEnum.Err, pMsg))
			{
				dialogMessage.ShowDialog(ParentWindow);
			}
		}

		private BBDialogResult m_oDocuments_OnDocErrorRetry(Document pDocument, string pMsg, bool pCloseButton)
		{
			DialogMessage dialogMessage = new DialogMessage(DialogMessage.DialogMessageEnum.Err, pMsg)
			{
				EnableCancel = true,
				EnableRetry = true
			};
			if (pCloseButton)
			{
				dialogMessage.CancelButtonText = CoreLoc.Translated.StrClose;
			}
			dialogMessage.Show();
			// The dialog is shown modeless and this loop pumps messages until a button sets a
			// result or the window is hidden (closed from the title bar), so the caller gets a
			// synchronous answer. The 32 ms sleep keeps the wait from spinning the CPU.
			while (dialogMessage.DialogResult == DialogResult.None && dialogMessage.Visible)
			{
				Thread.Sleep(32);
				System.Windows.Forms.Application.DoEvents();
			}
			dialogMessage.Close();
			// A window closed without pressing a button still has None here; that case is reported
			// to the caller as Cancel.
			if (dialogMessage.DialogResult.ToBB() == BBDialogResult.None)
			{
				dialogMessage.DialogResult = DialogResult.Cancel;
			}
			// Lets the close and any queued messages run before control goes back to the document
			// code.
			System.Windows.Forms.Application.DoEvents();
			return dialogMessage.DialogResult.ToBB();
		}

		/// <summary>
		/// With no active document, this reports no security flags.
		/// </summary>
		public DocSecurityFlags ActiveDocSecurityFlags => ActiveDocument?.DocSecurityFlags ?? DocSecurityFlags.SECURITY_FLAGS_NONE;

		/// <summary>
		/// Any selected Tool Chest item, or a temporary sticky interaction still counted, turns
		/// dynamic default off whatever the preference says. Which Tool Chest is checked depends on
		/// the ToolSetUpdate feature flag.
		/// </summary>
		public bool DynamicDefault
		{
			get
			{
				if (FeatureFlagsCollection.Current[FeatureFlagDefinition.ToolSetUpdate])
				{
					if (ToolSetManager?.DockTabToolChestViewModel?.SelectedItem != null)
					{
						return false;
					}
				}
				else if (DockTabs["Tool Chest Classic"] is DockTabToolChest dockTabToolChest && dockTabToolChest.SelectedItem != null)
				{
					return false;
				}
				if (InputManager.TempStickyInterractionAddCount > 0)
				{
					return false;
				}
				return APreferences.Keg.DynamicDefault;
			}
		}

		/// <summary>
		/// Only the keys listed count as measuring; a new measuring tool key has to be added here
		/// to be reported.
		/// </summary>
		public bool IsMeasureInteraction
		{
			get
			{
				switch (InputManager.CurrentInteraction.Key)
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
				default:
					return false;
				}
			}
		}

		public void UpdateStatusMessage(string pStatus)
		{
			m_oRevuControl.UpdateStatusMessage(pStatus);
		}

		/// <summary>
		/// The flag is static, so it applies to the whole application, not just to doc.
		/// MIP-protected documents always force view mode; others follow the context's setting.
		/// </summary>
		private void SetViewModeForProtectedDocuments(Document doc)
		{
			if (doc.IsMipDocument)
			{
				DradeZa.Security.DocSecurityFlags.IsInViewMode = true;
			}
			else
			{
				DradeZa.Security.DocSecurityFlags.IsInViewMode = RevuContextModel.IsViewMode;
			}
		}

		public IPhotoPreviewModel CreatePhotoPreviewModel(IPhotoPreviewView pView, DocumentContext pDocumentContext, AnnotationMarkup pAnnMarkup, IShowMessage messageManager)
		{
			return new PhotoPreviewModelEx(pView, pDocumentContext, pAnnMarkup, messageManager, DMSManager, EntitlementService);
		}

		public bool ProcessMouseWheel(MouseEventArgs e, Point pScreenPoint)
		{
			return m_oRevuControl.ProcessMouseWheel(e, pScreenPoint);
		}

		public bool ProcessMouseMove(DocumentCanvas pDocumentCanvas, MouseEventArgs e, Annotation pAnnotation)
		{
			return m_oRevuControl.ProcessMouseMove(pDocumentCanvas, e, pAnnotation);
		}

		public bool ProcessMouseDownLeft(MouseEventArgs e, Annotation pAnnotation)
		{
			return m_oRevuControl.ProcessMouseDownLeft(e, pAnnotation);
		}

		public bool ProcessMouseUpLeft(MouseEventArgs e, Annotation pAnnotation)
		{
			return m_oRevuControl.ProcessMouseUpLeft(e, pAnnotation);
		}

		public bool ProcessMouseMoveLeft(MouseEventArgs e, Annotation pAnnotation)
		{
			return m_oRevuControl.ProcessMouseMoveLeft(e, pAnnotation);
		}

		public bool ProcessMouseUpRight(MouseEventArgs e, Annotation pAnnotation)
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

		public IntPtr ApplicationHandle => m_oRevuControl.Handle;

		public RoomExtractionManager RoomExtractionMgr => _roomExtractionManager;

		/// <summary>
		/// Pumps the UI message loop while waiting so the window keeps responding. Returns when the
		/// task has completed, faulted or been canceled, and never rethrows the task's exception.
		/// </summary>
		public void AwaitTask(Task task)
		{
			while (!task.IsCompleted && !task.IsFaulted)
			{
				System.Windows.Forms.Application.DoEvents();
			}
		}
	}
}
