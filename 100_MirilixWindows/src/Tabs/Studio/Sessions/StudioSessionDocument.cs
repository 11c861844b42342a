/*
 * Represents one file shared in a collaborative studio session as a row in the session's document
 * list, wrapping a StudioRemoteDocument that holds its transfer status, open status and progress.
 * Download fills a per-session temp cache, or reuses a cached copy whose size and CRC match.
 * DownloadDynamicContent then pulls 3D views, sequences and markups in that order, advancing
 * m_downloadingStage so StatusString and FullPath can report the current step. DownloadAndOpen
 * opens the document and positions it, while Delete, SaveAs and SaveLocal remove it from the
 * session or write a local copy with the session markups. Draw and ShowContextMenu render the row
 * and its menu, and delete is offered only to host or full-control attendees.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Framework;
using Mirilix.Framework.Dialogs;
using Mirilix.Framework.View;
using DradeZa;
using DradeZa.Annotations;
using static DradeZa.Documents;
using DradeZa.Remote;
using DradeZa.Util;
using Mirilix.Studio.Client;
using Mirilix.Studio.Data.ResponseObjects;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Windows;
using Mirilix.Windows.Properties;
using Mirilix.Windows.Tabs.FileManager;
using Mirilix.Windows.Tabs.Studio;
using Mirilix.Windows.Tabs.Studio.Dialogs;
using Mirilix.Windows.Tabs.Studio.Transfers;
using Mirilix.Windows.Tabs.Studio.Views;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using StudioContainer = Mirilix.Windows.Tabs.Studio.Models.StudioContainer;

namespace Mirilix.Windows.Tabs.Studio.Sessions
{
	using Markup = Mirilix.Studio.Data.ResponseObjects.Markup;
	using IDownloadOperation = Mirilix.Windows.Tabs.Studio.Transfers.IDownloadOperation;
	using AmazonS3SessionFileDownloadOperation = Mirilix.Windows.Tabs.Studio.Transfers.AmazonS3SessionFileDownloadOperation;
	using StudioDBSessionFileDownloadOperation = Mirilix.Windows.Tabs.Studio.Transfers.StudioDBSessionFileDownloadOperation;
	using SessionDocuments = Mirilix.Windows.Tabs.Studio.Views.SessionDocuments;
	using static Mirilix.Framework.Redline;
	/// <summary>
	/// Most properties forward to m_remoteDocument, so the status and progress read here are
	/// whatever that object last recorded, including changes made by SessionViews, SessionMarkups
	/// and SessionSequences, which share it.
	/// </summary>
	public class StudioSessionDocument : BaseItem, IStudioSessionDocument, IBaseItem, IComparable
	{
		public const string KEY_ID = "ID";

		/// <summary>
		/// Shared by every instance and created once in the static constructor; Draw uses it to
		/// fill the green progress bar behind a transferring row.
		/// </summary>
		private static Brush s_progressBrush;

		private SessionDocuments m_sessionDocuments;

		private StudioRemoteDocument m_remoteDocument;

		private SessionViews m_sessionViews;

		private SessionMarkups m_sessionMarkups;

		private SessionSequences m_sessionSequences;

		private string m_localPath;

		/// <summary>
		/// Read by StatusString and FullPath only while TransferStatus is Downloading, to choose
		/// the sub-step text. The constructor sets it to Document; DownloadViewsAndSequences,
		/// DownloadDynamicContent and the markup progress methods move it forward.
		/// </summary>
		private DownloadingStage m_downloadingStage;

		/// <summary>
		/// Set by Delete before the server delete call, so the progress handler in DownloadFile can
		/// cancel a transfer that is still running for a removed document.
		/// </summary>
		private bool m_deleted;

		/// <summary>
		/// Created lazily by DeleteButton and then reused, which lets IsDeleteButton and the
		/// List.Contains checks in UpdatePermissions find it by reference.
		/// </summary>
		private ItemButton m_deleteButton;

		/// <summary>
		/// Download replaces this with a source linked to the caller's token and the session's
		/// transfer token, so Delete's Cancel on it stops that download.
		/// </summary>
		private CancellationTokenSource m_transferCancellation;

		/// <summary>
		/// Sub-steps of a download in the order they run: the file itself, 3D views (2012 servers
		/// only), sequences, fetching the markup list, then downloading markup data.
		/// </summary>
		private enum DownloadingStage
		{
			Document = 0,
			SessionViews = 1,
			Sequences = 2,
			GettingMarkups = 3,
			DownloadingMarkups = 4
		}

		public SessionDocuments SessionDocuments
		{
			get
			{
				return m_sessionDocuments;
			}
		}

		public SessionMarkups SessionMarkups
		{
			get
			{
				return m_sessionMarkups;
			}
		}

		public SessionSequences SessionSequences
		{
			get
			{
				return m_sessionSequences;
			}
		}

		public int DocumentID
		{
			get
			{
				return m_remoteDocument.DocumentID;
			}
			set
			{
				m_remoteDocument.DocumentID = value;
			}
		}

		public string FileName
		{
			get
			{
				return m_remoteDocument.FileName;
			}
		}

		public string SourcePath
		{
			get
			{
				return m_remoteDocument.SourceLocation;
			}
		}

		public int UploaderID
		{
			get
			{
				return m_remoteDocument.UploaderID;
			}
		}

		/// <summary>
		/// True for Downloading, Uploading and WaitingUpload, and also for UploadCancelled and
		/// UploadFailed; WaitingDownload, DownloadCancelled, DownloadFailed and Ready give false.
		/// </summary>
		public bool TransferInProgress
		{
			get
			{
				StudioRemoteDocument.TransferStatusEnum transferStatus = TransferStatus;
				if (transferStatus != StudioRemoteDocument.TransferStatusEnum.Downloading && transferStatus != StudioRemoteDocument.TransferStatusEnum.UploadCancelled && transferStatus != StudioRemoteDocument.TransferStatusEnum.UploadFailed && transferStatus != StudioRemoteDocument.TransferStatusEnum.Uploading)
				{
					return transferStatus == StudioRemoteDocument.TransferStatusEnum.WaitingUpload;
				}
				return true;
			}
		}

		public StudioRemoteDocument.OpenStatusEnum OpenStatus
		{
			get
			{
				return m_remoteDocument.OpenStatus;
			}
		}

		public StudioRemoteDocument.TransferStatusEnum TransferStatus
		{
			get
			{
				return m_remoteDocument.TransferStatus;
			}
			set
			{
				m_remoteDocument.TransferStatus = value;
			}
		}

		public Document Document
		{
			get
			{
				return ((ARemoteDocument)m_remoteDocument).Document;
			}
		}

		public string CRC
		{
			get
			{
				return m_remoteDocument.CRC;
			}
		}

		/// <summary>
		/// Only Ready counts. A document whose file is complete but whose views, sequences or
		/// markups are still loading is still Downloading and reports false.
		/// </summary>
		public bool IsLocal
		{
			get
			{
				StudioRemoteDocument.TransferStatusEnum transferStatus = TransferStatus;
				if (transferStatus == StudioRemoteDocument.TransferStatusEnum.Ready)
				{
					return true;
				}
				return false;
			}
		}

		/// <summary>
		/// The location text must be non-null, because ToLower runs before the null test. "s3" in
		/// any letter case selects S3 cloud storage, and every other value falls back to the studio
		/// server database.
		/// </summary>
		private StorageLocationType StorageLocation
		{
			get
			{
				string text = m_remoteDocument.Location.ToLower();
				string text2 = text;
				if (text != null && text2 == "s3")
				{
					return StorageLocationType.AmazonS3Cloud;
				}
				return StorageLocationType.StudioServerDB;
			}
		}

		/// <summary>
		/// Builds "&lt;open status&gt; - &lt;transfer status&gt;". For example, an open document
		/// fetching its markup list gives the Open text, " - ", then the updating-markup text. An
		/// open status outside the three cases leaves the left side empty, but the separator is
		/// still appended.
		/// </summary>
		public string StatusString
		{
			get
			{
				StringBuilder stringBuilder = new StringBuilder();
				switch (m_remoteDocument.OpenStatus)
				{
				case StudioRemoteDocument.OpenStatusEnum.Open:
					stringBuilder.Append(Resources.StrOpen);
					break;
				case StudioRemoteDocument.OpenStatusEnum.Closed:
					stringBuilder.Append(Resources.StrClosed);
					break;
				case StudioRemoteDocument.OpenStatusEnum.FailedPassword:
					stringBuilder.Append(Resources.StrPasswordFailed);
					break;
				}
				stringBuilder.Append(" - ");
				switch (m_remoteDocument.TransferStatus)
				{
				case StudioRemoteDocument.TransferStatusEnum.DownloadCancelled:
					stringBuilder.Append(Resources.StrDownloadCanceled);
					break;
				case StudioRemoteDocument.TransferStatusEnum.DownloadFailed:
					stringBuilder.Append(Resources.StrDownloadFailed);
					break;
				case StudioRemoteDocument.TransferStatusEnum.WaitingDownload:
					stringBuilder.Append(Resources.StrWaitingDownload);
					break;
				case StudioRemoteDocument.TransferStatusEnum.Downloading:
					switch (m_downloadingStage)
					{
					case DownloadingStage.Document:
						stringBuilder.Append(Resources.StrDownloading);
						break;
					case DownloadingStage.SessionViews:
						stringBuilder.Append(Resources.StrUpdating3DViewsDot3X);
						break;
					case DownloadingStage.Sequences:
						stringBuilder.Append(Resources.StrUpdatingSequencesDot3X);
						break;
					case DownloadingStage.GettingMarkups:
						stringBuilder.Append(Resources.StrUpdatingMarkupInformationDot3X);
						break;
					case DownloadingStage.DownloadingMarkups:
						stringBuilder.Append(Resources.StrDownloadingMarkups);
						break;
					}
					break;
				case StudioRemoteDocument.TransferStatusEnum.UploadCancelled:
					stringBuilder.Append(Resources.StrUploadCanceled);
					break;
				case StudioRemoteDocument.TransferStatusEnum.UploadFailed:
					stringBuilder.Append(Resources.StrUploadFailed);
					break;
				case StudioRemoteDocument.TransferStatusEnum.WaitingUpload:
					stringBuilder.Append(Resources.StrWaitingUpload);
					break;
				case StudioRemoteDocument.TransferStatusEnum.Uploading:
					stringBuilder.Append(Resources.StrUploading);
					break;
				case StudioRemoteDocument.TransferStatusEnum.Ready:
					stringBuilder.Append(Resources.StrReady);
					break;
				}
				return stringBuilder.ToString();
			}
		}

		public int Size
		{
			get
			{
				return m_remoteDocument.Size;
			}
		}

		public override string Name
		{
			get
			{
				return FileName;
			}
		}

		/// <summary>
		/// Session documents have no folder path here; the on-disk cache location comes from
		/// LocalPath instead.
		/// </summary>
		public override string Path
		{
			get
			{
				return string.Empty;
			}
		}

		public DateTime UploadDate
		{
			get
			{
				return m_remoteDocument.UploadDate;
			}
		}

		/// <summary>
		/// Treated as a 0..1 fraction: Draw multiplies the bar width by it and ProgressString
		/// multiplies it by 100 for the percentage.
		/// </summary>
		public float Progress
		{
			get
			{
				return ((ARemoteDocument)m_remoteDocument).Progress;
			}
		}

		public void ProgressReset(int totalProgress)
		{
			((ARemoteDocument)m_remoteDocument).ProgressReset(totalProgress);
		}

		public void ProgressAdd(int progress)
		{
			((ARemoteDocument)m_remoteDocument).ProgressAdd(progress);
		}

		static StudioSessionDocument()
		{
			s_progressBrush = new SolidBrush(Color.FromArgb(112, 185, 38));
		}

		/// <summary>
		/// Row label. A failed password overrides every transfer status, Ready shows the bare file
		/// name, and other known statuses append " - " and their text. base.FullPath is used only
		/// for an unmatched status, or for Downloading with an unmatched stage.
		/// </summary>
		public override string FullPath
		{
			get
			{
				if (m_remoteDocument.OpenStatus == StudioRemoteDocument.OpenStatusEnum.FailedPassword)
				{
					return FileName + " - " + Resources.StrPasswordFailed;
				}
				switch (m_remoteDocument.TransferStatus)
				{
				case StudioRemoteDocument.TransferStatusEnum.Ready:
					return FileName;
				case StudioRemoteDocument.TransferStatusEnum.DownloadFailed:
					return FileName + " - " + Resources.StrDownloadFailed;
				case StudioRemoteDocument.TransferStatusEnum.DownloadCancelled:
					return FileName + " - " + Resources.StrDownloadCanceled;
				case StudioRemoteDocument.TransferStatusEnum.Downloading:
					switch (m_downloadingStage)
					{
					case DownloadingStage.Document:
						return FileName + " - " + Resources.StrDownloading;
					case DownloadingStage.SessionViews:
						return FileName + " - " + Resources.StrUpdating3DViewsDot3X;
					case DownloadingStage.Sequences:
						return FileName + " - " + Resources.StrUpdatingSequencesDot3X;
					case DownloadingStage.GettingMarkups:
						return FileName + " - " + Resources.StrUpdatingMarkupInformationDot3X;
					case DownloadingStage.DownloadingMarkups:
						return FileName + " - " + Resources.StrDownloadingMarkups;
					}
					break;
				case StudioRemoteDocument.TransferStatusEnum.WaitingDownload:
					return FileName + " - " + Resources.StrWaitingDownload;
				case StudioRemoteDocument.TransferStatusEnum.UploadCancelled:
					return FileName + " - " + Resources.StrUploadCanceled;
				case StudioRemoteDocument.TransferStatusEnum.UploadFailed:
					return FileName + " - " + Resources.StrUploadFailed;
				case StudioRemoteDocument.TransferStatusEnum.Uploading:
					return FileName + " - " + Resources.StrUploading;
				case StudioRemoteDocument.TransferStatusEnum.WaitingUpload:
					return FileName + " - " + Resources.StrWaitingUpload;
				}
				return base.FullPath;
			}
		}

		public override string LocalPath
		{
			get
			{
				return GetLocalPath();
			}
		}

		/// <summary>
		/// Same as the constructor, except SessionMarkups.SetMarkupDownloadStarted is called before
		/// the new entry is handed back.
		/// </summary>
		public static StudioSessionDocument BuildPendingDocument(SessionDocuments pSessionDocuments, FileProperty pData)
		{
			StudioSessionDocument studioSessionDocument = new StudioSessionDocument(pSessionDocuments, pData);
			studioSessionDocument.SetMarkupDownloadStarted();
			return studioSessionDocument;
		}

		/// <summary>
		/// The tooltip text is assembled from FileName on first access and then kept with the
		/// cached button.
		/// </summary>
		private ItemButton DeleteButton
		{
			get
			{
				ItemButton itemButton = m_deleteButton;
				if (itemButton == null)
				{
					StudioSessionDocument studioSessionDocument = this;
					Bitmap @delete = Resources.delete;
					string[] obj = new string[5]
					{
						Resources.StrDelete,
						" ",
						FileName,
						" ",
						Resources.StrFromSession
					};
					itemButton = (studioSessionDocument.m_deleteButton = new ItemButton(@delete, string.Concat(obj), DeleteButtonClick));
				}
				return itemButton;
			}
		}

		/// <summary>
		/// The remote document is created with the current client's user id, the attendee name and
		/// the host-check permission, and the views, markups and sequences helpers all share that
		/// one instance.
		/// </summary>
		public StudioSessionDocument(SessionDocuments pSessionDocuments, FileProperty pData)
		{
			IStudioSession session = pSessionDocuments.Session;
			m_downloadingStage = DownloadingStage.Document;
			m_sessionDocuments = pSessionDocuments;
			IStudioClient client = StudioManager.Client;
			m_remoteDocument = new StudioRemoteDocument(Core.Documents, pData, client.UserID.ToString(), session.AttendeeName, session.SessionPermissions.PermissionsHostCheck);
			m_sessionViews = new SessionViews(this, m_remoteDocument);
			m_sessionMarkups = new SessionMarkups(this, m_remoteDocument);
			m_sessionSequences = new SessionSequences(this, m_remoteDocument);
			// Fixes m_localPath now, because Download, DownloadFile, IsLocalFileValid and Delete
			// read the field directly rather than through LocalPath.
			GetLocalPath();
			// UpdatePermissions adds or removes this button later if the attendee's control level
			// changes.
			if (m_sessionDocuments.Session.HostOrFullControl)
			{
				AddButton(DeleteButton);
			}
		}

		private void SetMarkupDownloadStarted()
		{
			m_sessionMarkups.SetMarkupDownloadStarted();
		}

		public void Update(FileProperty pData)
		{
			m_remoteDocument.Update(pData);
		}

		/// <summary>
		/// Switches the row to the markup-download stage and restarts progress with a total of 0,
		/// then repaints the session view and raises the container's document-progress event.
		/// </summary>
		public void ProgressMarkupDownloadReset()
		{
			m_downloadingStage = DownloadingStage.DownloadingMarkups;
			((ARemoteDocument)m_remoteDocument).ProgressReset(0);
			m_sessionDocuments.Session.SessionView.Invalidate();
			StudioContainer.Instance.DoDocumentProgressEvent();
		}

		/// <summary>
		/// Each call adds pAddByteLength to the running progress and repaints, keeping the row on
		/// the markup-download stage.
		/// </summary>
		public void ProgressMarkupDownloadAdd(int pAddByteLength)
		{
			m_downloadingStage = DownloadingStage.DownloadingMarkups;
			((ARemoteDocument)m_remoteDocument).ProgressAdd(pAddByteLength);
			m_sessionDocuments.Session.SessionView.Invalidate();
			StudioContainer.Instance.DoDocumentProgressEvent();
		}

		public void UpdateOrder(int pPageIndex, IDictionary<int, double> pOrderCache)
		{
			// Hands the remote document a new dictionary built from pOrderCache, so later changes
			// to the caller's cache don't reach it.
			m_remoteDocument.UpdateOrder(pPageIndex, new Dictionary<int, double>(pOrderCache));
		}

		public Dictionary<int, double> BringToFront(IEnumerable<Annotation> pAnnotations, Page pPage, bool pInterGroup, StudioRemoteDocument.MoveRemoteMarkupHandler pMoveHandler)
		{
			// Each of the four z-order methods forwards to the matching StudioRemoteDocument call
			// after materialising pAnnotations with ToList, so a lazy sequence is enumerated
			// exactly once, here.
			return m_remoteDocument.BringToFront(pAnnotations.ToList(), pPage, pInterGroup, pMoveHandler);
		}

		public Dictionary<int, double> SendToBack(IEnumerable<Annotation> pAnnotations, Page pPage, bool pInterGroup, StudioRemoteDocument.MoveRemoteMarkupHandler pMoveHandler)
		{
			return m_remoteDocument.SendToBack(pAnnotations.ToList(), pPage, pInterGroup, pMoveHandler);
		}

		public Dictionary<int, double> BringForward(IEnumerable<Annotation> pAnnotations, Page pPage, bool pInterGroup, StudioRemoteDocument.MoveRemoteMarkupHandler pMoveHandler)
		{
			return m_remoteDocument.BringForward(pAnnotations.ToList(), pPage, pInterGroup, pMoveHandler);
		}

		public FileProperty GetData()
		{
			return m_remoteDocument.GetData();
		}

		/// <summary>
		/// Creates a standalone source on first use. Download later swaps in a new linked source,
		/// so a token taken before a Download call is not tied to that download's cancellation.
		/// </summary>
		public CancellationToken TransferCancellationToken
		{
			get
			{
				if (m_transferCancellation == null)
				{
					m_transferCancellation = new CancellationTokenSource();
				}
				return m_transferCancellation.Token;
			}
		}

		public Dictionary<int, double> SendBackward(IEnumerable<Annotation> pAnnotations, Page pPage, bool pInterGroup, StudioRemoteDocument.MoveRemoteMarkupHandler pMoveHandler)
		{
			return m_remoteDocument.SendBackward(pAnnotations.ToList(), pPage, pInterGroup, pMoveHandler);
		}

		/// <summary>
		/// Empty unless downloading, uploads included. For example, 1 MB done of 4 MB yields the
		/// two formatted sizes joined by the localized "of" and a formatted 25 percent in
		/// parentheses, with a leading CRLF when pLineBreak is set.
		/// </summary>
		public string ProgressString(bool pLineBreak)
		{
			if (m_remoteDocument.TransferStatus != StudioRemoteDocument.TransferStatusEnum.Downloading)
			{
				return string.Empty;
			}
			StringBuilder stringBuilder = new StringBuilder();
			if (pLineBreak)
			{
				stringBuilder.Append("\r\n");
			}
			stringBuilder.Append(PDFUtil.FormatSizeOfBytes(((ARemoteDocument)m_remoteDocument).ProgressBytes, false, false));
			stringBuilder.Append(' ');
			stringBuilder.Append(Resources.StrOf);
			stringBuilder.Append(' ');
			stringBuilder.Append(PDFUtil.FormatSizeOfBytes(((ARemoteDocument)m_remoteDocument).ProgressTotal, false, false));
			stringBuilder.Append(" (");
			stringBuilder.Append(PDFUtil.FormatPercent(((ARemoteDocument)m_remoteDocument).Progress * 100f));
			stringBuilder.Append(')');
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Orders session documents by file name using culture-sensitive string comparison. Any
		/// other object, including null, returns 1, which places this document after it.
		/// </summary>
		public int CompareTo(object obj)
		{
			IStudioSessionDocument studioSessionDocument = obj as IStudioSessionDocument;
			if (studioSessionDocument != null)
			{
				return FileName.CompareTo(studioSessionDocument.FileName);
			}
			return 1;
		}

		/// <summary>
		/// Always returns pRowHeight, even when the row is off screen and nothing is painted, so
		/// the caller's running offset still advances by one row.
		/// </summary>
		public override int Draw(Graphics pGraphics, Font pFont, Font pFontBold, int pOffset, int pRowHeight, Rectangle pDrawRect)
		{
			int num = FormsUtil.ScaleUIHiRes(4);
			m_rBounds = new Rectangle(0, pOffset, pDrawRect.Width, pRowHeight);
			if (pDrawRect.IntersectsWith(m_rBounds))
			{
				Color foreColor = ColorUtil.BB_COLOR_TABLE.ForeColor;
				// Hover, or an open context menu for this row, takes priority over selection; both
				// switch the text to the selected colour.
				if (m_bMouseOver || m_oContextMenu != null)
				{
					pGraphics.FillRectangle(ColorUtil.BB_COLOR_TABLE.BrushSelectionHighlight, m_rBounds);
					foreColor = ColorUtil.BB_COLOR_TABLE.SelectedTextColor;
				}
				else if (m_bSelected)
				{
					pGraphics.FillRectangle(ColorUtil.BB_COLOR_TABLE.BrushSelection, m_rBounds);
					foreColor = ColorUtil.BB_COLOR_TABLE.SelectedTextColor;
				}
				// The bar is inset by 2 scaled pixels on each side, and its width scales with
				// Progress. For example, a 300-pixel row at 50% at scale 1 gives (300 - 4) * 0.5 =
				// 148 pixels.
				if (m_remoteDocument.TransferStatus == StudioRemoteDocument.TransferStatusEnum.Downloading || m_remoteDocument.TransferStatus == StudioRemoteDocument.TransferStatusEnum.Uploading)
				{
					pGraphics.FillRectangle(s_progressBrush, new Rectangle(m_rBounds.X + FormsUtil.ScaleUIHiRes(2), m_rBounds.Y + FormsUtil.ScaleUIHiRes(2), (int)((float)(m_rBounds.Width - FormsUtil.ScaleUIHiRes(4)) * ((ARemoteDocument)m_remoteDocument).Progress), m_rBounds.Height - FormsUtil.ScaleUIHiRes(4)));
				}
				Size imageScalingSizeSmall = FormsUtil.ImageScalingSizeSmall;
				// The text starts after the left margin, the small icon and a 4-pixel gap, and
				// stops 24 scaled pixels short of the right edge, leaving room for the row
				// buttons.
				Rectangle rectangle = new Rectangle(num + imageScalingSizeSmall.Width + FormsUtil.ScaleUIHiRes(4), pOffset, pDrawRect.Width - num - FormsUtil.ScaleUIHiRes(4) - imageScalingSizeSmall.Width - FormsUtil.ScaleUIHiRes(24), pRowHeight);
				pGraphics.DrawImage(RecentItemFile.ICON_PDF, new Rectangle(new Point(num, pOffset + (pRowHeight - imageScalingSizeSmall.Height) / 2), imageScalingSizeSmall));
				TextFormatFlags textFormatFlags = TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform | TextFormatFlags.NoPadding;
				Color foreColor2 = foreColor;
				// Failed or cancelled transfers draw in dark red and queued downloads in gray;
				// every other status keeps the highlight-dependent colour chosen above.
				switch (m_remoteDocument.TransferStatus)
				{
				case StudioRemoteDocument.TransferStatusEnum.UploadCancelled:
				case StudioRemoteDocument.TransferStatusEnum.UploadFailed:
				case StudioRemoteDocument.TransferStatusEnum.DownloadCancelled:
				case StudioRemoteDocument.TransferStatusEnum.DownloadFailed:
					foreColor2 = Color.DarkRed;
					break;
				case StudioRemoteDocument.TransferStatusEnum.WaitingDownload:
					foreColor2 = Color.Gray;
					break;
				}
				TextRenderer.DrawText(pGraphics, FullPath, pFont, rectangle, foreColor2, textFormatFlags);
				if (m_oButtons != null)
				{
					// Buttons are painted only while the row is hovered or its menu is open, laid
					// out right to left in steps of BUTTON_H_OFFSET from the right edge.
					if (m_bMouseOver || m_oContextMenu != null)
					{
						for (int i = 0; i < m_oButtons.Count; i++)
						{
							m_oButtons[i].Draw(pGraphics, new Point(pDrawRect.Width - (i + 1) * ItemButton.BUTTON_H_OFFSET, pOffset + (pRowHeight - m_oButtons[i].Height) / 2));
						}
					}
					else if (m_oButtons.Count > 0)
					{
						// When the row is not hovered, the first button's checked state is cleared
						// so it doesn't stay pressed after the pointer leaves.
						m_oButtons[0].Checked = false;
					}
				}
			}
			return pRowHeight;
		}

		private void DeleteButtonClick(object sender, MouseEventArgs e, int pScrollOffset)
		{
			Delete(true, false);
		}

		/// <summary>
		/// With pPrompt set, the user must first confirm removal, with No focused, and is then
		/// offered a local copy. Cancel at the second question, or cancelling the save dialog after
		/// answering Yes, returns false and leaves the document in place. Without pPrompt, removal
		/// proceeds straight away.
		/// </summary>
		public bool Delete(bool pPrompt, bool pReplacing)
		{
			if (pPrompt)
			{
				string text = string.Format(Resources.StrAreYouSureRemoveFileFromSession, FileName);
				DialogQuestion dialogQuestion = new DialogQuestion();
				((DialogMessage)dialogQuestion).DiaglogMsgType = DialogMessage.DialogMessageEnum.Warn;
				dialogQuestion.SetupQuestion(Resources.StrRemoveFileFromSession, text, DialogQuestion.DialogQuestionEnum.Yes_No);
				dialogQuestion.FocusCancel = true;
				if (((Form)dialogQuestion).ShowDialog(Core.DMSManager.ParentForm) != DialogResult.Yes)
				{
					return false;
				}
				((DialogMessage)dialogQuestion).DiaglogMsgType = DialogMessage.DialogMessageEnum.Question;
				text = string.Format(Resources.StrWouldYouLikeToSaveALocalCopy, FileName);
				dialogQuestion.SetupQuestion(Resources.StrRemoveFileFromSession, text, DialogQuestion.DialogQuestionEnum.Yes_No_Cancel);
				DialogResult dialogResult = ((Form)dialogQuestion).ShowDialog(Core.DMSManager.ParentForm);
				if (dialogResult == DialogResult.Cancel)
				{
					return false;
				}
				if (dialogResult == DialogResult.Yes && !ShowSaveAsDialog())
				{
					return false;
				}
			}
			// Local cleanup runs first: the list entry, each markup's cached file, then the cached
			// document file, whose deletion errors are swallowed so a locked file doesn't stop the
			// removal.
			m_sessionDocuments.RemoveDocument(this);
			foreach (IStudioSessionMarkup sessionMarkup in SessionMarkups)
			{
				sessionMarkup.RemoteMarkup.DeleteCachedFile();
			}
			try
			{
				if (File.Exists(m_localPath))
				{
					File.Delete(m_localPath);
				}
			}
			catch
			{
			}
			IStudioClient client = StudioManager.Client;
			int documentID = m_remoteDocument.DocumentID;
			// Marked deleted before the server call so a running download's progress handler sets
			// Cancel on its next event.
			m_deleted = true;
			m_sessionDocuments.Session.SessionUploader.DeleteDocument(documentID, Name, pReplacing);
			if (TransferStatus == StudioRemoteDocument.TransferStatusEnum.Downloading)
			{
				// Cancels the linked source that Download created for the transfer in progress.
				m_transferCancellation.Cancel();
			}
			// When pReplacing is true, the chat notice and the document refresh are both skipped;
			// otherwise a deletion message is posted to the session chat and the document list is
			// refreshed.
			if (!pReplacing)
			{
				client.ChatDocument(string.Format(Resources.StrStudiolRecordDeletedDocument, FileName), string.Empty);
			}
			if (!pReplacing)
			{
				client.RefreshDocuments();
			}
			return true;
		}

		/// <summary>
		/// Returns false if the user cancels the file dialog; otherwise saves to the chosen path
		/// with the session's attendees and closes the document.
		/// </summary>
		public bool ShowSaveAsDialog()
		{
			string text = SaveAsDialog(FileName);
			if (text == null)
			{
				return false;
			}
			return SaveAs(text, true);
		}

		/// <summary>
		/// Cache path is &lt;temp&gt;\Mirilix Software\Revu\Studio\&lt;server URL&gt;\&lt;session
		/// id&gt;\&lt;name&gt;.btf. For example, "plan.pdf" in session "42" becomes
		/// ...\42\plan.btf. The folder is created on demand.
		/// </summary>
		public static string GetLocalFileName(string pSessionID, string pFileName)
		{
			string text = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "Mirilix Software\\Revu\\Studio\\", StudioContainer.Instance.ResolveServerProvider().URL, pSessionID);
			if (!Directory.Exists(text))
			{
				Directory.CreateDirectory(text);
			}
			return System.IO.Path.Combine(text, System.IO.Path.ChangeExtension(System.IO.Path.GetFileName(pFileName), ".btf"));
		}

		/// <summary>
		/// Computed once and cached in m_localPath; a later change of FileName doesn't move it.
		/// </summary>
		private string GetLocalPath()
		{
			if (string.IsNullOrEmpty(m_localPath))
			{
				m_localPath = StudioSessionDocument.GetLocalFileName(m_sessionDocuments.Session.SessionID, FileName);
			}
			return m_localPath;
		}

		public Stream GetTempFileStream()
		{
			return m_remoteDocument.GetTempFileStream(LocalPath);
		}

		/// <summary>
		/// Returns false if Download fails or the session is exiting. Otherwise the document is
		/// opened and, once open, either repositioned or put back under follow mode; the result is
		/// true only if the document ends up Open.
		/// </summary>
		public bool DownloadAndOpen(CancellationToken ct = default(CancellationToken), string pPagePosition = null)
		{
			if (!Download((Control)(object)Core.ParentWindow, ct))
			{
				return false;
			}
			CancellationToken exitSessionCancelToken;
			int followee;
			bool flag;
			exitSessionCancelToken = m_sessionDocuments.Session.ExitSessionCancelToken;
			if (exitSessionCancelToken.IsCancellationRequested)
			{
				return false;
			}
			// The followee is captured before opening; a value of 0 or more means this attendee is
			// following someone, and that turns the third OpenDocument argument to false.
			followee = m_sessionDocuments.Session.SessionAttendees.Followee;
			flag = (followee >= 0);
			((ARemoteDocument)m_remoteDocument).Enable3DMarkupViews = (m_sessionDocuments.Session.Version == StudioServerVersions.version2012);
			m_remoteDocument.OpenDocument(Core.GetInvoker(), m_localPath, !flag, delegate
			{
				DownloadViewsAndSequences(ct, false);
			});
			// If the session was left while opening, the document just opened is closed again.
			if (m_sessionDocuments.Session.ExitSessionCancelToken.IsCancellationRequested)
			{
				Close();
				return false;
			}
			// Follow mode was active before opening but has since been cleared, so the previous
			// followee is followed again; otherwise the page position is applied. Both run
			// asynchronously on the UI invoker.
			if (flag && m_sessionDocuments.Session.SessionAttendees.Followee < 0)
			{
				Core.GetInvoker().BeginInvoke(new Action<int>(m_sessionDocuments.Session.SessionAttendees.Follow), new object[1] { followee });
			}
			else
			{
				Core.GetInvoker().BeginInvoke(new Action<string, string, bool, bool>(SetPagePosition), new object[4] { pPagePosition, null, false, false });
			}
			return m_remoteDocument.OpenStatus == StudioRemoteDocument.OpenStatusEnum.Open;
		}

		/// <summary>
		/// Negative document ids return true without transferring anything. A document that is
		/// already open or already downloading returns false. Otherwise the file is fetched and
		/// then its views, sequences and markups.
		/// </summary>
		public bool Download(Control pInvokeControl, CancellationToken pCancellationToken = default(CancellationToken))
		{
			try
			{
				if (DocumentID < 0)
				{
					return true;
				}
				pCancellationToken.ThrowIfCancellationRequested();
				if (m_sessionDocuments.Session.ExitSessionCancelToken.IsCancellationRequested)
				{
					return false;
				}
				if (m_remoteDocument.OpenStatus == StudioRemoteDocument.OpenStatusEnum.Open || m_remoteDocument.TransferStatus == StudioRemoteDocument.TransferStatusEnum.Downloading)
				{
					return false;
				}
				bool flag = true;
				CancellationTokenSource oldTransferCancellation = m_transferCancellation;
				// Cancelling either the caller's token or the session's transfer token now cancels
				// this download; the previous source is disposed only after it has been replaced.
				m_transferCancellation = CancellationTokenSource.CreateLinkedTokenSource(new CancellationToken[2] { pCancellationToken, m_sessionDocuments.Session.TransferCancelToken });
				oldTransferCancellation?.Dispose();
				pCancellationToken = m_transferCancellation.Token;
				pCancellationToken.ThrowIfCancellationRequested();
				m_remoteDocument.TransferStatus = StudioRemoteDocument.TransferStatusEnum.Downloading;
				((ARemoteDocument)m_remoteDocument).ProgressReset(m_remoteDocument.TotalFileSizeAndRSize);
				// A cached copy with matching size and CRC counts its full Size as done at once,
				// with no transfer.
				if (IsLocalFileValid())
				{
					flag = true;
					((ARemoteDocument)m_remoteDocument).ProgressAdd(m_remoteDocument.Size);
					m_sessionDocuments.Session.SessionView.Invalidate();
					StudioContainer.Instance.DoDocumentProgressEvent();
				}
				else
				{
					flag = DownloadFile(pInvokeControl, pCancellationToken);
				}
				// Leaving the session mid-download returns false here, before the dynamic content
				// step.
				if (m_sessionDocuments.Session.ExitSessionCancelToken.IsCancellationRequested)
				{
					return false;
				}
				// A failed transfer removes any partial file, so the next attempt does not find a
				// file of the wrong length.
				if (!flag)
				{
					try
					{
						File.Delete(m_localPath);
					}
					catch
					{
					}
					m_remoteDocument.TransferStatus = StudioRemoteDocument.TransferStatusEnum.DownloadFailed;
					return false;
				}
				DownloadDynamicContent(pCancellationToken, true);
				return true;
			}
			catch (OperationCanceledException)
			{
				m_remoteDocument.TransferStatus = StudioRemoteDocument.TransferStatusEnum.DownloadCancelled;
				m_remoteDocument.OpenStatus = StudioRemoteDocument.OpenStatusEnum.Closed;
				return false;
			}
			catch (Amazon.S3.AmazonS3Exception ex)
			{
				m_remoteDocument.TransferStatus = StudioRemoteDocument.TransferStatusEnum.DownloadFailed;
				m_remoteDocument.OpenStatus = StudioRemoteDocument.OpenStatusEnum.Closed;
				// The clock-skew S3 error is rethrown to the caller after the status is set to
				// failed; other S3 errors are reported and return false.
				if (ex.ErrorCode == "RequestTimeTooSkewed")
				{
					throw;
				}
				PDFUtil.Report.Err(ex);
				return false;
			}
			catch (StudioException ex2)
			{
				// Studio error 30000 puts the document back to WaitingDownload without reporting
				// an error; every other studio error is reported and marked failed.
				if (ex2.ErrorCode == 30000)
				{
					m_remoteDocument.TransferStatus = StudioRemoteDocument.TransferStatusEnum.WaitingDownload;
					m_remoteDocument.OpenStatus = StudioRemoteDocument.OpenStatusEnum.Closed;
					return false;
				}
				PDFUtil.Report.Err(ex2);
				m_remoteDocument.TransferStatus = StudioRemoteDocument.TransferStatusEnum.DownloadFailed;
				m_remoteDocument.OpenStatus = StudioRemoteDocument.OpenStatusEnum.Closed;
				return false;
			}
			catch (Exception ex3)
			{
				PDFUtil.Report.Err(ex3);
				m_remoteDocument.TransferStatus = StudioRemoteDocument.TransferStatusEnum.DownloadFailed;
				m_remoteDocument.OpenStatus = StudioRemoteDocument.OpenStatusEnum.Closed;
				return false;
			}
			finally
			{
				// The finally block resets progress on every exit path, success and cancel
				// included, and repaints the session list.
				if (m_remoteDocument != null)
				{
					((ARemoteDocument)m_remoteDocument).ProgressReset();
				}
				m_sessionDocuments.Session.SessionView.Invalidate();
			}
		}

		/// <summary>
		/// A cancelled token throws OperationCanceledException between stages, so a cancel during
		/// the views step skips the sequences step. 3D views are fetched only on 2012 servers.
		/// </summary>
		private void DownloadViewsAndSequences(CancellationToken pCancellationToken, bool pInitialJoin)
		{
			pCancellationToken.ThrowIfCancellationRequested();
			if (m_sessionDocuments.Session.Version == StudioServerVersions.version2012)
			{
				m_downloadingStage = DownloadingStage.SessionViews;
				m_sessionDocuments.Session.SessionView.Invalidate();
				m_sessionViews.Download(!pInitialJoin);
			}
			pCancellationToken.ThrowIfCancellationRequested();
			m_downloadingStage = DownloadingStage.Sequences;
			m_sessionDocuments.Session.SessionView.Invalidate();
			m_sessionSequences.DownloadSequences();
			pCancellationToken.ThrowIfCancellationRequested();
		}

		/// <summary>
		/// Runs views and sequences, then markups, and sets Ready only if no cancellation arrived
		/// by the end. Any exception leaves the transfer status unchanged for the caller to handle.
		/// </summary>
		public void DownloadDynamicContent(CancellationToken pCancellationToken, bool initialJoin = true)
		{
			DownloadViewsAndSequences(pCancellationToken, initialJoin);
			// Markup downloading holds a lock on m_sessionMarkups, which serialises it with any
			// other code locking the same object.
			lock (m_sessionMarkups)
			{
				m_downloadingStage = DownloadingStage.GettingMarkups;
				m_sessionDocuments.Session.SessionView.Invalidate();
				m_sessionMarkups.DownloadMarkups(pCancellationToken, initialJoin);
			}
			pCancellationToken.ThrowIfCancellationRequested();
			m_remoteDocument.TransferStatus = StudioRemoteDocument.TransferStatusEnum.Ready;
		}

		/// <summary>
		/// Picks the transfer by storage location and writes to m_localPath, returning the
		/// operation's own success flag.
		/// </summary>
		private bool DownloadFile(Control pInvokeControl, CancellationToken pCancellationToken)
		{
			IDownloadOperation downloadOperation = null;
			if (StorageLocation == StorageLocationType.AmazonS3Cloud)
			{
				downloadOperation = new AmazonS3SessionFileDownloadOperation(m_sessionDocuments.Session.StudioWebService, m_sessionDocuments.Session.SessionID, DocumentID, CRC, 86400, Size);
			}
			else if (StorageLocation == StorageLocationType.StudioServerDB)
			{
				downloadOperation = new StudioDBSessionFileDownloadOperation(m_remoteDocument, m_sessionDocuments.Session.StudioWebService, m_sessionDocuments.Session);
			}
			downloadOperation.CancelToken = pCancellationToken;
			EventHandler<TransferEventArgs> progressHandler = delegate(object sender, TransferEventArgs e)
			{
				// Each progress event asks the transfer to stop once the client has left the
				// session or the document has been deleted.
				e.Cancel = (!StudioManager.Client.InSession || m_deleted);
				if (!e.Cancel && !pCancellationToken.IsCancellationRequested)
				{
					// Progress is applied on the UI thread through a blocking Invoke, and skipped
					// if the invoke control has been disposed by then.
					MethodInvoker progressInvoker = delegate
					{
						if (!pInvokeControl.IsDisposed)
						{
							((ARemoteDocument)m_remoteDocument).ProgressAdd((int)e.Increment);
							m_sessionDocuments.Session.SessionView.Invalidate();
							StudioContainer.Instance.DoDocumentProgressEvent();
						}
					};
					pInvokeControl.Invoke(progressInvoker);
				}
			};
			pCancellationToken.ThrowIfCancellationRequested();
			downloadOperation.DownloadProgressEvent += progressHandler;
			bool result = downloadOperation.Download(m_localPath);
			pCancellationToken.ThrowIfCancellationRequested();
			return result;
		}

		/// <summary>
		/// A file of the wrong length or with a failing CRC is deleted so the download that follows
		/// starts from an empty cache. The stream is closed before the delete so no open handle
		/// remains on the file.
		/// </summary>
		private bool IsLocalFileValid()
		{
			bool result = false;
			if (File.Exists(m_localPath))
			{
				FileInfo fileInfo = new FileInfo(m_localPath);
				if (fileInfo.Length == m_remoteDocument.Size)
				{
					TempFileStream tempFileStream = new TempFileStream(m_localPath, m_remoteDocument.CRC, false, true);
					try
					{
						if (tempFileStream.CheckCRC())
						{
							result = true;
						}
						else
						{
							((Stream)tempFileStream).Close();
							File.Delete(m_localPath);
						}
					}
					finally
					{
						if (tempFileStream != null)
						{
							((Stream)tempFileStream).Close();
						}
						tempFileStream = null;
					}
				}
				else
				{
					File.Delete(m_localPath);
				}
			}
			return result;
		}

		protected override void OnMouseSelect(object sender, MouseEventArgs e)
		{
			ProcessSelect();
		}

		/// <summary>
		/// An open document is simply activated. A closed one is opened through SessionDocuments,
		/// which downloads it if needed, while a click during a download does nothing.
		/// </summary>
		public void ProcessSelect()
		{
			if (m_remoteDocument.OpenStatus == StudioRemoteDocument.OpenStatusEnum.Open)
			{
				Core.ActivateDocument(((ARemoteDocument)m_remoteDocument).Document, true);
				Core.RefreshDocument();
			}
			else if (m_remoteDocument.TransferStatus != StudioRemoteDocument.TransferStatusEnum.Downloading)
			{
				m_sessionDocuments.OpenDocument(this, null, null, false);
			}
		}

		/// <summary>
		/// Re-invokes itself synchronously on the UI thread when called from another thread, then
		/// closes any loaded document and marks it Closed.
		/// </summary>
		public void Close()
		{
			if (Revu.Application.GetInvoker().InvokeRequired)
			{
				Revu.Application.GetInvoker().Invoke(new Action(Close));
				return;
			}
			if (((ARemoteDocument)m_remoteDocument).Document != null)
			{
				((ARemoteDocument)m_remoteDocument).Document.Documents.Close(((ARemoteDocument)m_remoteDocument).Document, false);
			}
			m_remoteDocument.OpenStatus = StudioRemoteDocument.OpenStatusEnum.Closed;
		}

		/// <summary>
		/// Called as the document begins closing, so the markups can react before it is gone;
		/// OnDocClosed runs afterwards and sets the open status to Closed.
		/// </summary>
		public void OnDocClose()
		{
			m_sessionMarkups.OnDocumentClosing();
		}

		public void OnDocClosed()
		{
			m_remoteDocument.OpenStatus = StudioRemoteDocument.OpenStatusEnum.Closed;
			m_sessionMarkups.OnDocumentClosed();
		}

		/// <summary>
		/// The menu holds Open or Close depending on open status, then a retry item for download or
		/// upload states, then Replace (hidden in Reader mode) and Delete for hosts and
		/// full-control attendees, and finally Properties.
		/// </summary>
		public override void ShowContextMenu(object sender, MouseEventArgs e, int pScrollOffset)
		{
			List<ToolStripItem> list = new List<ToolStripItem>();
			if (m_remoteDocument.OpenStatus != StudioRemoteDocument.OpenStatusEnum.Open)
			{
				list.Add(new ToolStripMenuItem(Resources.StrOpen, RecentItemFile.ICON_PDF, new EventHandler(MenuItemOpenDoc)));
			}
			else
			{
				list.Add(new ToolStripMenuItem(Resources.StrClose, RecentItemFile.ICON_PDF, new EventHandler(MenuItemClose)));
			}
			switch (m_remoteDocument.TransferStatus)
			{
			case StudioRemoteDocument.TransferStatusEnum.WaitingDownload:
			case StudioRemoteDocument.TransferStatusEnum.DownloadCancelled:
			case StudioRemoteDocument.TransferStatusEnum.DownloadFailed:
				list.Add(new ToolStripMenuItem(Resources.StrRetryDownload, null, new EventHandler(MenuItemRetryDownload)));
				break;
			case StudioRemoteDocument.TransferStatusEnum.WaitingUpload:
			case StudioRemoteDocument.TransferStatusEnum.UploadCancelled:
			case StudioRemoteDocument.TransferStatusEnum.UploadFailed:
				list.Add(new ToolStripMenuItem(Resources.StrRetryUpload, null, new EventHandler(MenuItemRetryUpload)));
				break;
			}
			list.Add(new ToolStripSeparator());
			if (m_sessionDocuments.Session.HostOrFullControl)
			{
				if (!Revu.Application.Reader)
				{
					list.Add(new ToolStripMenuItem(Resources.StrReplace, null, new EventHandler(MenuItemReplace)));
				}
				list.Add(new ToolStripMenuItem(Resources.StrDelete, Resources.delete, new EventHandler(MenuItemDelete)));
			}
			list.Add(new ToolStripMenuItem(Resources.StrProperties, null, new EventHandler(MenuItemProperties)));
			// m_oContextMenu stays set while the menu is shown, which keeps Draw's hover highlight
			// and buttons visible; ContextMenuClosed clears it.
			m_oContextMenu = FormsUtil.BuildContextMenu();
			m_oContextMenu.Items.AddRange(list.ToArray());
			ColorUtil.UpdateContextMenu(m_oContextMenu);
			Control pControl = sender as Control;
			m_oContextMenu.Closed += ContextMenuClosed;
			// Shown at the bottom of the row, shifted by the list's scroll offset.
			m_oContextMenu.Show(pControl, new Point(2, m_rBounds.Bottom - pScrollOffset));
		}

		protected void MenuItemOpenDoc(object sender, EventArgs e)
		{
			OnMouseSelect(sender, null);
		}

		/// <summary>
		/// Retries by opening through SessionDocuments, the same route ProcessSelect takes for a
		/// closed document.
		/// </summary>
		private void MenuItemRetryDownload(object sender, EventArgs e)
		{
			m_sessionDocuments.OpenDocument(this, null, null, false);
		}

		private void MenuItemClose(object sender, EventArgs e)
		{
			Core.Documents.Close(((ARemoteDocument)m_remoteDocument).Document, false);
		}

		private void MenuItemRetryUpload(object sender, EventArgs e)
		{
		}

		private void MenuItemDelete(object sender, EventArgs e)
		{
			DeleteButtonClick(sender, null, 0);
		}

		/// <summary>
		/// After confirmation, the file is added again from its original source location with the
		/// replace flag set.
		/// </summary>
		private void MenuItemReplace(object sender, EventArgs e)
		{
			string text = string.Format(Resources.StrAreYouSureReplaceFile, FileName);
			DialogQuestion dialogQuestion = new DialogQuestion();
			dialogQuestion.SetupQuestion(Resources.StrReplaceFileInSession, text, DialogQuestion.DialogQuestionEnum.Yes_No);
			if (((Form)dialogQuestion).ShowDialog(Core.DMSManager.ParentForm) == DialogResult.Yes)
			{
				m_sessionDocuments.AddFileToSession(m_remoteDocument.SourceLocation, true);
			}
		}

		private void MenuItemProperties(object sender, EventArgs e)
		{
			using (DialogStudioDocumentProperties dialogStudioDocumentProperties = new DialogStudioDocumentProperties())
			{
				dialogStudioDocumentProperties.Initialize(this);
				((Form)dialogStudioDocumentProperties).ShowDialog(Core.DMSManager.ParentForm);
			}
		}

		/// <summary>
		/// Records when the menu closed, clears the menu reference, and unchecks the first row
		/// button so the row paints as not pressed.
		/// </summary>
		private void ContextMenuClosed(object sender, ToolStripDropDownClosedEventArgs e)
		{
			m_oContextMenuClosed = DateTime.Now;
			m_oContextMenu = null;
			if (m_oButtons != null && m_oButtons.Count > 0)
			{
				m_oButtons[0].Checked = false;
				m_oButtons[0].CheckOverChanged(null, Point.Empty);
			}
			m_sessionDocuments.Session.SessionView.Invalidate();
		}

		/// <summary>
		/// Returns quietly when any piece is missing: the page position, the loaded document, its
		/// context, or, for the 3D step, the active page.
		/// </summary>
		public void SetPagePosition(string pPagePosition, string p3DPosition, bool pFollowing, bool pActivate)
		{
			if (string.IsNullOrEmpty(pPagePosition))
			{
				return;
			}
			Document document = Document;
			if (document == null)
			{
				return;
			}
			DocumentContext documentContext = Core.FindDocumentContext(document);
			if (documentContext == null)
			{
				return;
			}
			var p = new global::Mirilix.Core.Framework.DocumentView.PagePosition(documentContext, pPagePosition);
			Revu.Application.MainWorkspaceContainerControl.GoToPagePosition(p, pFollowing, pActivate, false);
			if (string.IsNullOrEmpty(p3DPosition))
			{
				return;
			}
			Page activePage = documentContext.ActivePage;
			if (activePage == null)
			{
				return;
			}
			// The 3D position must begin with an annotation id followed by '|'. For example,
			// "17|..." selects annotation 17. A leading '|' or no '|' skips the 3D step, and a
			// non-numeric prefix makes int.Parse throw.
			int num = p3DPosition.IndexOf('|');
			if (num <= 0)
			{
				return;
			}
			int id = int.Parse(p3DPosition.Substring(0, num));
			Annotation3D annotation3D = activePage.Annotations.Find(id) as Annotation3D;
			if (annotation3D != null)
			{
				BB3DControl bB3DControl = documentContext.DocumentCanvas.Get3DControl(annotation3D);
				if (bB3DControl != null)
				{
					documentContext.ActiveScene3D = bB3DControl.Scene;
					// The 3D view is applied with the second argument true only when the user is
					// not following another attendee.
					bB3DControl.Apply3DPosition(p3DPosition, !pFollowing);
				}
			}
		}

		/// <summary>
		/// Seeds the dialog's name, folder and extension from pFilePath, asks before overwriting,
		/// and returns null when the user cancels.
		/// </summary>
		public static string SaveAsDialog(string pFilePath)
		{
			SaveFileDialog saveFileDialog = new SaveFileDialog();
			saveFileDialog.DefaultExt = System.IO.Path.GetExtension(pFilePath);
			saveFileDialog.FileName = System.IO.Path.GetFileName(pFilePath);
			saveFileDialog.InitialDirectory = System.IO.Path.GetDirectoryName(pFilePath);
			saveFileDialog.OverwritePrompt = true;
			saveFileDialog.Filter = Resources.StrFilterPDF;
			if (saveFileDialog.ShowDialog(Core.DMSManager.ParentForm) == DialogResult.OK)
			{
				return saveFileDialog.FileName;
			}
			return null;
		}

		/// <summary>
		/// Collects the user ids of the client's active session's attendees and saves with that
		/// set.
		/// </summary>
		public bool SaveAs(string pFilePath, bool pCloseFile)
		{
			HashSet<string> pUserSet = new HashSet<string>();
			foreach (IStudioSessionAttendee item in StudioManager.Client.ActiveSession.SessionAttendees)
			{
				pUserSet.Add(item.UserID.ToString());
			}
			return SaveAs(pFilePath, pCloseFile, pUserSet);
		}

		public bool SaveAs(string pFilePath, bool pCloseFile, ISet<string> pUserSet)
		{
			// Any exception is reported and shown to the user, then false is returned.
			try
			{
				// When the document isn't open yet, this polls every 100 ms, pumping messages and
				// retrying DownloadAndOpen, until the document appears; it stops once the session
				// ends or a retry fails with no download or open still in progress.
				if (((ARemoteDocument)m_remoteDocument).Document == null)
				{
					// A first open attempt runs before the polling loop begins.
					DownloadAndOpen(default(CancellationToken), null);
					Document document3 = null;
					lock (m_remoteDocument)
					{
						document3 = ((ARemoteDocument)m_remoteDocument).Document;
					}
					while (document3 == null)
					{
						Application.DoEvents();
						Thread.Sleep(100);
						if (!DownloadAndOpen(default(CancellationToken), null) && (m_sessionDocuments.Session.ExitSessionCancelToken.IsCancellationRequested || (TransferStatus != StudioRemoteDocument.TransferStatusEnum.Downloading && OpenStatus != StudioRemoteDocument.OpenStatusEnum.Open)))
						{
							break;
						}
						lock (m_remoteDocument)
						{
							document3 = ((ARemoteDocument)m_remoteDocument).Document;
						}
					}
				}
				// Pending UI messages are pumped on the application invoker before the document
				// context is looked up.
				Revu.Application.GetInvoker().Invoke(new Action(Application.DoEvents));
				DocumentContext documentContext = Core.FindDocumentContext(((ARemoteDocument)m_remoteDocument).Document);
				bool flag3 = false;
				Document document4 = ((ARemoteDocument)m_remoteDocument).Document;
				if (document4 != null)
				{
					// Retries the save until it succeeds or the user accepts losing the markups.
					// Each failure shows an error and a new save dialog, and an empty choice asks
					// for confirmation, with No returning to the dialog. A missing document
					// context passes -1 as the progress id.
					while (!flag3 && !((ARemoteDocument)m_remoteDocument).Document.SaveAs(pFilePath, new HashSet<string>(pUserSet), APreferences.Keg.DocumentSaveMode, (documentContext == null) ? (-1) : documentContext.DocumentCanvas.ProgressID))
					{
						Core.DoErrorMessage(string.Format(Resources.StrCouldNotSaveFile, pFilePath));
						bool flag4 = true;
						while (flag4)
						{
							string text = SaveAsDialog(pFilePath);
							if (string.IsNullOrEmpty(text))
							{
								DialogQuestion dialogQuestion = new DialogQuestion();
								dialogQuestion.SetupQuestion(Resources.StrMarkupsWillBeLost, Resources.StrCancelingSaveWillLoseSessionMarkups, DialogQuestion.DialogQuestionEnum.Yes_No);
								if (((Form)dialogQuestion).ShowDialog(Core.DMSManager.ParentForm) == DialogResult.Yes)
								{
									flag4 = false;
									flag3 = true;
								}
								continue;
							}
							pFilePath = text;
							flag4 = false;
						}
					}
					if (pCloseFile)
					{
						document4.Documents.Close(document4, false);
						Close();
					}
					// True whenever a document was loaded, including when the user gave up saving;
					// false only when no document appeared or an exception occurred.
					return true;
				}
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex);
				Core.DoErrorMessage(ex.ToString());
			}
			return false;
		}

		/// <summary>
		/// Saves back to where the file came from. A DMS location or "Studio Projects" is first
		/// checked out to a writable path; if checkout fails, the user picks a local path, the same
		/// way SaveAs does.
		/// </summary>
		public void SaveLocal(bool pCloseFile, ISet<string> pUserSet)
		{
			Document document = null;
			try
			{
				if (((ARemoteDocument)m_remoteDocument).Document == null)
				{
					// If this leaves no document, the Document dereferences below throw, and the
					// catch block reports the error.
					DownloadAndOpen();
				}
				Revu.Application.GetInvoker().Invoke(new Action(Application.DoEvents));
				bool flag = false;
				string text = m_remoteDocument.SourceLocation;
				string sourceLocation = text;
				Core.FindDocumentContext(((ARemoteDocument)m_remoteDocument).Document);
				bool flag2 = false;
				bool flag3 = Core.DMSManager.IsADMS(text) || text == "Studio Projects";
				flag = flag3;
				if (flag3)
				{
					string filePath = ((ARemoteDocument)m_remoteDocument).Document.FileName;
					if (!Core.DMSManager.CheckOut(text, out text) || text == null)
					{
						Core.DoErrorMessage(string.Format(Resources.StrCouldNotSaveFile, filePath));
						bool flag4 = true;
						while (flag4)
						{
							string text2 = SaveAsDialog(System.IO.Path.GetFileName(filePath));
							if (string.IsNullOrEmpty(text2))
							{
								DialogQuestion dialogQuestion = new DialogQuestion();
								dialogQuestion.SetupQuestion(Resources.StrMarkupsWillBeLost, Resources.StrCancelingSaveWillLoseSessionMarkups, DialogQuestion.DialogQuestionEnum.Yes_No);
								if (((Form)dialogQuestion).ShowDialog(Core.DMSManager.ParentForm) == DialogResult.Yes)
								{
									flag4 = false;
									flag2 = true;
								}
								continue;
							}
							filePath = text2;
							flag4 = false;
						}
						// After falling back to a user-chosen path, the file is no longer treated
						// as a DMS file, so it won't be reopened from the DMS afterwards.
						text = filePath;
						flag = false;
					}
				}
				document = ((ARemoteDocument)m_remoteDocument).Document;
				if (!flag2)
				{
					// Skipped when the user accepted losing the markups. Otherwise saves without
					// closing, so the close or reopen below can follow.
					SaveAs(text, false, new HashSet<string>(pUserSet));
				}
				if (pCloseFile)
				{
					document.Documents.Close(document, false);
				}
				else if (flag)
				{
					document.Documents.Close(document, false);
					DocumentOpenResultEnu rv = default(DocumentOpenResultEnu);
					Core.DMSManager.Open(sourceLocation, true, false, out rv, null, false);
				}
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex);
				Core.DoErrorMessage(ex.ToString());
			}
		}

		/// <summary>
		/// 3D markup views are switched on for 2012 servers and off for version1macamend; other
		/// versions leave the flag untouched. The delete button is then added or removed to match
		/// the current control level.
		/// </summary>
		public void UpdatePermissions(int pPermissions)
		{
			m_remoteDocument.UpdatePermissions(pPermissions);
			switch (m_sessionDocuments.Session.Version)
			{
			case StudioServerVersions.version1macamend:
				((ARemoteDocument)m_remoteDocument).Enable3DMarkupViews = false;
				break;
			case StudioServerVersions.version2012:
				((ARemoteDocument)m_remoteDocument).Enable3DMarkupViews = true;
				break;
			}
			if (m_sessionDocuments.Session.HostOrFullControl)
			{
				if (m_oButtons == null || !m_oButtons.Contains(DeleteButton))
				{
					AddButton(DeleteButton);
				}
			}
			else if (!m_sessionDocuments.Session.HostOrFullControl && m_oButtons != null && m_oButtons.Contains(DeleteButton))
			{
				RemoveButtonAt(m_oButtons.FindIndex(IsDeleteButton));
			}
		}

		public void CommitMarkups(Document pDocument, ISet<string> pUserSet)
		{
			if (pUserSet != null)
			{
				// Passes a copy of the user set when one is given, and null otherwise.
				m_remoteDocument.CommitMarkups(pDocument, null, new HashSet<string>(pUserSet));
			}
			else
			{
				m_remoteDocument.CommitMarkups(pDocument, null, null);
			}
		}

		public TempFileStream GetFileStream(bool pWriteable)
		{
			// Opens the cached file with the document's CRC, writable only when pWriteable is
			// true.
			return new TempFileStream(LocalPath, CRC, pWriteable, true);
		}

		public void SetPending()
		{
		}

		public DateTime Uploaded
		{
			get
			{
				return m_remoteDocument.UploadDate;
			}
		}

		public int RSize
		{
			get
			{
				return m_remoteDocument.RSize;
			}
		}

		public string Location
		{
			get
			{
				return m_remoteDocument.Location;
			}
		}

		/// <summary>
		/// Does nothing when the cached file verifies. Otherwise it deletes the file and downloads
		/// again, without the status, progress or exception handling that Download performs.
		/// </summary>
		public void DownloadDocument(CancellationToken pCancelToken)
		{
			if (VerifyDocument(pCancelToken))
			{
				return;
			}
			if (File.Exists(LocalPath))
			{
				File.Delete(LocalPath);
			}
			IDownloadOperation downloadOperation = null;
			if (StorageLocation == StorageLocationType.AmazonS3Cloud)
			{
				downloadOperation = new AmazonS3SessionFileDownloadOperation(m_sessionDocuments.Session.StudioWebService, m_sessionDocuments.Session.SessionID, DocumentID, CRC, 86400, Size);
			}
			else if (StorageLocation == StorageLocationType.StudioServerDB)
			{
				downloadOperation = new StudioDBSessionFileDownloadOperation(m_remoteDocument, m_sessionDocuments.Session.StudioWebService, m_sessionDocuments.Session);
			}
			downloadOperation.CancelToken = pCancelToken;
			downloadOperation.Download(LocalPath);
		}

		/// <summary>
		/// Same size and CRC test as IsLocalFileValid, except a mismatched file is left on disk.
		/// </summary>
		public bool VerifyDocument(CancellationToken pCancelToken)
		{
			if (!File.Exists(LocalPath))
			{
				return false;
			}
			if (new FileInfo(LocalPath).Length != m_remoteDocument.Size)
			{
				return false;
			}
			using (TempFileStream tempFileStream = new TempFileStream(LocalPath, m_remoteDocument.CRC, false, true))
			{
				return tempFileStream.CheckCRC();
			}
		}

		/// <summary>
		/// Compares by reference against the cached button, creating it first if DeleteButton has
		/// not been read yet.
		/// </summary>
		private bool IsDeleteButton(ItemButton pButton)
		{
			return object.ReferenceEquals(pButton, DeleteButton);
		}
	}
}
