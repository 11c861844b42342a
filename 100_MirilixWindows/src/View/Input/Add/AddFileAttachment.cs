/*
 * Lets the user choose a file and then click on the page to place a file attachment annotation
 * there. Init asks the DMS manager for a file, falls back to a standard Windows file dialog when
 * that returns Retry, and stores the chosen local path; a cancel or empty result restores the
 * default interaction instead. MouseDownLeft checks the file against the remote markup size limit,
 * adds the annotation inside a batch that is either ended or cancelled, and always clears the
 * stored path. BuildTempAnnotation fills Redline.Core.TempAnnotation, which the add call receives.
 */
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using DradeZa.Annotations;
using DradeZa.Remote;
using DradeZa.Security;
using Mirilix.Revu.Model.Core;
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels.Interactions.Add;
using Mirilix.Studio.Client.SDK;
using Mirilix.Windows.DMS;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Framework.Support.Units;
using Mirilix.Windows.UI.Utilities;
using Mirilix.Windows.View.Input;
using Mirilix.Framework.DMS;
using Mirilix.Framework.Support.Annotations;

namespace Mirilix.Windows.View.Input.Add
{
	using Redline = Mirilix.Framework.Redline;

	public class AddFileAttachment : AInteraction, IAddAnnotation
	{
		private readonly IShowMessage _messageManager;
		private readonly IWinDMSManager _dmsManager;

		/// <summary>
		/// Path of the file to attach. Null means no file is pending, and MouseDownLeft then
		/// ignores clicks; Init sets it and each click attempt resets it.
		/// </summary>
		private string m_sFileName;

		public override bool AllowAnnotationSelection
		{
			get { return false; }
		}

		public override Cursor Cursor
		{
			get { return CursorManager.CrossHair; }
		}

		public override string Message
		{
			get { return CoreLoc.Translated.StrAddAttachmentMsg; }
		}

		public AddFileAttachment(InputManager pInputManager, UnitsManager pUnitsManager, BatchAnnotationManager pBatchAnnotationManager, string pKey, IShowMessage messageManager, IWinDMSManager dmsManager)
			: base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey)
		{
			this._dmsManager = dmsManager;
			this.m_sFileName = null;
			this._messageManager = messageManager;
		}

		public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
		{
			// Null flags deny the interaction; otherwise only comment permission decides.
			if (pDocSecurityFlags == null)
			{
				return false;
			}
			return pDocSecurityFlags.CanComment;
		}

		public override void Init()
		{
			base.Init();
			List<ADMSDocument> openedFiles = null;
			var res = this._dmsManager.OpenFilesDialog(null, true, false, false, false, DMSFileFilterType.All, out openedFiles, "", false);
			switch (res)
			{
				case DialogResult.OK:
					// An OK with no files is handled like a cancel, and only the first returned
					// file is used.
					if (openedFiles != null && openedFiles.Count > 0)
					{
						this.m_sFileName = openedFiles[0].LocalFileName;
					}
					else
					{
						this.InputManager.SetDefaultInteraction(false);
					}
					break;
				// Retry switches to a single-selection local dialog owned by the main window,
				// disposed once it closes.
				case DialogResult.Retry:
					OpenFileDialog openFileDialog = new OpenFileDialog();
					openFileDialog.Title = CoreLoc.Translated.StrAddAttachment;
					openFileDialog.Multiselect = false;
					if (openFileDialog.ShowDialog(Redline.Core.ParentWindow) == DialogResult.OK)
						this.m_sFileName = openFileDialog.FileName;
					else
						this.InputManager.SetDefaultInteraction(false);
					openFileDialog.Dispose();
					break;
				case DialogResult.Cancel:
					this.InputManager.SetDefaultInteraction(false);
					break;
			}
		}

		public override bool IsMarkupIn3DContent(BBRectangleF pBBox)
		{
			return true;
		}


		public override bool IsMarkup
		{
			get { return true; }
		}
		public override void MouseDownLeft(MouseEventArgs e, Annotation pAnnotation)
		{
			// No pending file, so the click is ignored and the interaction stays active.
			if (this.m_sFileName == null)
				return;

			DocumentCanvas activeDocumentCanvas = ActiveDocumentCanvas;
			DocumentContext documentContext = activeDocumentCanvas.DocumentContext;
			if (documentContext == null)
				return;

			// Check studio markup size limit
			var remoteDocument = documentContext.Document.RemoteDocument;
			// The check runs only when a remote document has a limit. For example, a 5 MB file
			// against a 2 MB limit shows an error with both sizes formatted and ends the
			// interaction without adding anything.
			if (remoteDocument?.MarkupSizeLimit != null)
			{
				var fileSizeBytes = new FileInfo(this.m_sFileName).Length;
				if (fileSizeBytes > remoteDocument.MarkupSizeLimit)
				{
					string fileSizeString = ServerConfiguration.FormatByteSize(fileSizeBytes);
					string sizeLimitString = ServerConfiguration.FormatByteSize((long)remoteDocument.MarkupSizeLimit);
					this._messageManager.DoErrorMessage(string.Format(CoreLoc.Translated.ErrStudioMarkupLimitExceeded, fileSizeString, sizeLimitString));
					this.InputManager.SetDefaultInteraction(false);
					return;
				}
			}

			try
			{
				DocumentCanvas paramDocCanvas = activeDocumentCanvas;
				// The click is converted from screen to PDF coordinates and then snapped before
				// any annotation is created.
				BBPointF snapPointPDF = this.UnitsManager.GetSnapPointPDF(activeDocumentCanvas, (BBPointF)paramDocCanvas.ScreenToPDF(e.Location.ToBB()));
				AnnotationFileAttachment fileAttachment = (AnnotationFileAttachment)null;
				bool flag = false;
				try
				{
					// The surrounding finally ends the batch, with a description from StrAddX, the
					// display text and the annotation image, only when AttachFile succeeded; a
					// failed attach or an exception cancels it.
					this.BatchAnnotationManager.Begin(documentContext.Document, string.Empty, documentContext.GetPagePosition());
					fileAttachment = documentContext.ActivePage.Annotations.Add(AnnotationTypeEnu.FileAttachment, Redline.Core.TempAnnotation as AnnotationFileAttachment) as AnnotationFileAttachment;
					// On failure CancelAdd is called on the new annotation and its position is
					// never set.
					flag = fileAttachment.AttachFile(this.m_sFileName);
					if (flag)
					{
						fileAttachment.PointF = snapPointPDF;
						((Annotation)fileAttachment).Rebuild();
						// With dynamic defaults on, this attachment becomes the default
						// annotation.
						if (Revu.Application.DynamicDefault)
						{
							Revu.Application.DefaultsManager.SetDefaultAnnotation(fileAttachment);
						}
					}
					else
						((Annotation)fileAttachment).CancelAdd();
				}
				finally
				{
					if (flag)
						this.BatchAnnotationManager.End(documentContext.Document, string.Format(CoreLoc.Translated.StrAddX, ((Annotation)fileAttachment).DisplayText), AnnotationImages.GetImage((Annotation)fileAttachment));
					else
						this.BatchAnnotationManager.Cancel(documentContext.Document);
				}
				if (flag)
					documentContext.ActiveAnnotation = (Annotation)fileAttachment;
				// The tool ends after one placement, whether or not the attach succeeded.
				this.InputManager.SetDefaultInteraction(false);
			}
			finally
			{
				// Clearing here means even an exception leaves no pending file, so later clicks do
				// nothing until Init runs again.
				this.m_sFileName = (string)null;
			}
		}
		public void BuildTempAnnotation()
		{
			if (!this.CheckCleanTempAnnotation<AnnotationFileAttachment>())
				return;
			Redline.Core.TempAnnotation = Redline.Core.TempPage.Annotations.Add(AnnotationTypeEnu.FileAttachment, (Annotation)null);
			AnnotationFileAttachment tempAnnotation = Redline.Core.TempAnnotation as AnnotationFileAttachment;
			// The preview uses a paperclip icon without the file name and is rebuilt so these
			// settings take effect.
			tempAnnotation.Icon = Mirilix.Types.Core.Enums.FileAttachmentIconEnum.Paperclip;
			tempAnnotation.ShowFileName = false;
			((Annotation)tempAnnotation).Rebuild();
		}

		public bool ShowTempAnnotationInProperties
		{
			get
			{
				return true;
			}
		}
	}
}
