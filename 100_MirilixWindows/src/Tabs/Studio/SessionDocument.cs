/*
 * Represents one file shared in a collaborative session as a row in the session's document list,
 * wrapping a StudioRemoteDocument that holds the file's remote metadata, status and progress.
 * Download takes a file that is not yet Ready through the DownloadingStage steps. It reuses a
 * cached local copy whose size and CRC match, or fetches one from Amazon S3 or the server
 * database, then fetches views, sequences and markups, and can open the document. Draw,
 * StatusString and FullPath turn the remote status and current stage into row text, colour and a
 * progress bar, and the download's progress callback marshals each update onto the UI control's
 * thread. Delete, SaveAs and SaveLocal run dialog-driven flows that may first download the
 * document and then save it with markups for a given set of user IDs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Amazon.S3;
using Mirilix.Framework;
using Mirilix.Framework.Dialogs;
using Mirilix.Framework.View;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Remote;
using DradeZa.Util;
using Mirilix.Utilities;
using Mirilix.Utilities.Collaboration;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Windows.Tabs.FileManager;
using Mirilix.Windows.Tabs.Studio.Dialogs;
using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using Mirilix.Windows.Tabs.Studio.StudioEventArgs;
using Mirilix.Framework.DMS;

namespace Mirilix.Windows.Tabs.Studio
{
    using static Mirilix.Framework.Redline;
    /// <summary>
    /// One list row per session file; most properties forward to the wrapped remote document, and
    /// instances sort by file name through CompareTo.
    /// </summary>
    public class SessionDocument : BaseItem, ISessionDocument, IComparable
    {
        /// <summary>
        /// Only shown while the remote status is Downloading, where StatusString and FullPath pick
        /// their text from it. Download sets Document, SessionViews, Sequences and GettingMarkups
        /// in that order, and the two markup progress methods set DownloadingMarkups.
        /// </summary>
        private enum DownloadingStage
        {
            Document,
            SessionViews,
            Sequences,
            GettingMarkups,
            DownloadingMarkups
        }
        public const string KEY_ID = "ID";
        /// <summary>
        /// Shared by every row and used to fill the download progress bar behind the row text.
        /// </summary>
        private static Brush progressBrush;
        /// <summary>
        /// Owning collection; gives access to the Session whose Active, Version, SessionID and
        /// Invalidate calls are used throughout.
        /// </summary>
        private SessionDocuments sessionDocuments;
        /// <summary>
        /// Source of status, progress counters, size, CRC and the opened Document; the views,
        /// markups and sequences collections are built on this same instance.
        /// </summary>
        private StudioRemoteDocument remoteDocument;
        private SessionViews sessionViews;
        private SessionMarkups sessionMarkups;
        private SessionSequences sessionSequences;
        /// <summary>
        /// Cache file path, filled lazily by GetLocalPath. Download's open and failure steps read
        /// the field directly, so they depend on GetLocalPath having already run.
        /// </summary>
        private string localFilePath;
        /// <summary>
        /// Set from outside and cleared by Update when fresh data arrives.
        /// </summary>
        private bool requireUpdate;
        /// <summary>
        /// Current step of a running download; reset to Document at the start of every file fetch.
        /// </summary>
        private DownloadingStage downloadingStage;
        /// <summary>
        /// Set once the server confirms deletion; the download progress callback reads it to cancel
        /// a transfer still in flight for this file.
        /// </summary>
        private bool deleted;

        public SessionDocuments SessionDocuments
        {
            get
            {
                return this.sessionDocuments;
            }
        }
        public SessionMarkups SessionMarkups
        {
            get
            {
                return this.sessionMarkups;
            }
        }
        public SessionSequences SessionSequences
        {
            get
            {
                return this.sessionSequences;
            }
        }
        public int DocumentID
        {
            get
            {
                return this.remoteDocument.DocumentID;
            }
        }
        public string FileName
        {
            get
            {
                return this.remoteDocument.FileName;
            }
        }
        public string SourcePath
        {
            get
            {
                return this.remoteDocument.SourceLocation;
            }
        }
        public ARemoteDocument.StatusEnum Status
        {
            get
            {
                return this.remoteDocument.Status;
            }
        }
        public Document Document
        {
            get
            {
                return this.remoteDocument.Document;
            }
        }
        public bool RequireUpdate
        {
            get
            {
                return this.requireUpdate;
            }
            set
            {
                this.requireUpdate = value;
            }
        }
        public string CRC
        {
            get
            {
                return this.remoteDocument.CRC;
            }
        }
        /// <summary>
        /// True for the statuses that follow a completed download (Ready, IsOpening, Open, Closing,
        /// Closed); false for every waiting, transferring, failed, cancelled, password-failed or
        /// pending status.
        /// </summary>
        public bool IsLocal
        {
            get
            {
                switch (this.Status)
                {
                    case ARemoteDocument.StatusEnum.Ready:
                    case ARemoteDocument.StatusEnum.IsOpening:
                    case ARemoteDocument.StatusEnum.Open:
                    case ARemoteDocument.StatusEnum.Closing:
                    case ARemoteDocument.StatusEnum.Closed:
                        return true;
                    default:
                        return false;
                }
            }
        }
        /// <summary>
        /// Compares the location case-insensitively with "s3"; any other value maps to the server
        /// database, so only these two storage types are ever returned. Location must not be null,
        /// since ToLower is called on it.
        /// </summary>
        private StorageLocationType GetStorageLocationType()
        {
            string location = this.remoteDocument.Location.ToLower();
            if (location == "s3")
                return StorageLocationType.AmazonS3Cloud;
            return StorageLocationType.StudioServerDB;
        }
        /// <summary>
        /// Status text without the file name. While Downloading the text comes from the current
        /// stage, Pending gets "..." appended, and statuses not listed here, such as IsOpening and
        /// Closing, give an empty string.
        /// </summary>
        public string StatusString
        {
            get
            {
                switch (this.remoteDocument.Status)
                {
                    case ARemoteDocument.StatusEnum.Ready:
                        return Windows.Properties.Resources.StrReady;
                    case ARemoteDocument.StatusEnum.DownloadRequired:
                        return Windows.Properties.Resources.StrWaitingDownload;
                    case ARemoteDocument.StatusEnum.Downloading:
                        switch (this.downloadingStage)
                        {
                            case SessionDocument.DownloadingStage.Document:
                                return Windows.Properties.Resources.StrDownloading;
                            case SessionDocument.DownloadingStage.SessionViews:
                                return Windows.Properties.Resources.StrUpdating3DViewsDot3X;
                            case SessionDocument.DownloadingStage.Sequences:
                                return Windows.Properties.Resources.StrUpdatingSequencesDot3X;
                            case SessionDocument.DownloadingStage.GettingMarkups:
                                return Windows.Properties.Resources.StrUpdatingMarkupInformationDot3X;
                            case SessionDocument.DownloadingStage.DownloadingMarkups:
                                return Windows.Properties.Resources.StrDownloadingMarkups;
                            default:
                                return string.Empty;
                        }
                    case ARemoteDocument.StatusEnum.Open:
                        return Windows.Properties.Resources.StrOpen;
                    case ARemoteDocument.StatusEnum.Closed:
                        return Windows.Properties.Resources.StrClosed;
                    case ARemoteDocument.StatusEnum.DownloadFailed:
                        return Windows.Properties.Resources.StrDownloadFailed;
                    case ARemoteDocument.StatusEnum.DownloadCancelled:
                        return Windows.Properties.Resources.StrDownloadCanceled;
                    case ARemoteDocument.StatusEnum.FailedPassword:
                        return Windows.Properties.Resources.StrPasswordFailed;
                    case ARemoteDocument.StatusEnum.UploadCancelled:
                        return Windows.Properties.Resources.StrUploadCanceled;
                    case ARemoteDocument.StatusEnum.UploadFailed:
                        return Windows.Properties.Resources.StrUploadFailed;
                    case ARemoteDocument.StatusEnum.Uploading:
                        return Windows.Properties.Resources.StrUploading;
                    case ARemoteDocument.StatusEnum.UploadRequired:
                        return Windows.Properties.Resources.StrWaitingUpload;
                    case ARemoteDocument.StatusEnum.Pending:
                        return string.Format("{0}...", Windows.Properties.Resources.StrPending);
                    default:
                        return string.Empty;
                }
            }
        }
        public int Size
        {
            get
            {
                return this.remoteDocument.Size;
            }
        }
        /// <summary>
        /// Rows are identified by the file name alone; Path is always empty.
        /// </summary>
        public override string Name
        {
            get
            {
                return this.FileName;
            }
        }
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
                return this.remoteDocument.UploadDate;
            }
        }
        public float Progress
        {
            get
            {
                return this.remoteDocument.Progress;
            }
        }
        /// <summary>
        /// Row text: the bare file name for Ready, Open and Closed, and "name - status" for the
        /// rest, for example a file "plan.pdf" in stage Sequences shows "plan.pdf - " followed by
        /// the sequences text. IsOpening and Closing fall through to the base class value.
        /// </summary>
        public override string FullPath
        {
            get
            {
                switch (this.remoteDocument.Status)
                {
                    case ARemoteDocument.StatusEnum.Ready:
                        return this.FileName;
                    case ARemoteDocument.StatusEnum.DownloadRequired:
                        return this.FileName + " - " + Windows.Properties.Resources.StrWaitingDownload;
                    case ARemoteDocument.StatusEnum.Downloading:
                        switch (this.downloadingStage)
                        {
                            case SessionDocument.DownloadingStage.Document:
                                return this.FileName + " - " + Windows.Properties.Resources.StrDownloading;
                            case SessionDocument.DownloadingStage.SessionViews:
                                return this.FileName + " - " + Windows.Properties.Resources.StrUpdating3DViewsDot3X;
                            case SessionDocument.DownloadingStage.Sequences:
                                return this.FileName + " - " + Windows.Properties.Resources.StrUpdatingSequencesDot3X;
                            case SessionDocument.DownloadingStage.GettingMarkups:
                                return this.FileName + " - " + Windows.Properties.Resources.StrUpdatingMarkupInformationDot3X;
                            case SessionDocument.DownloadingStage.DownloadingMarkups:
                                return this.FileName + " - " + Windows.Properties.Resources.StrDownloadingMarkups;
                            default:
                                return base.FullPath;
                        }
                    case ARemoteDocument.StatusEnum.Open:
                        return this.FileName;
                    case ARemoteDocument.StatusEnum.Closed:
                        return this.FileName;
                    case ARemoteDocument.StatusEnum.DownloadFailed:
                        return this.FileName + " - " + Windows.Properties.Resources.StrDownloadFailed;
                    case ARemoteDocument.StatusEnum.DownloadCancelled:
                        return this.FileName + " - " + Windows.Properties.Resources.StrDownloadCanceled;
                    case ARemoteDocument.StatusEnum.FailedPassword:
                        return this.FileName + " - " + Windows.Properties.Resources.StrPasswordFailed;
                    case ARemoteDocument.StatusEnum.UploadCancelled:
                        return this.FileName + " - " + Windows.Properties.Resources.StrUploadCanceled;
                    case ARemoteDocument.StatusEnum.UploadFailed:
                        return this.FileName + " - " + Windows.Properties.Resources.StrUploadFailed;
                    case ARemoteDocument.StatusEnum.Uploading:
                        return this.FileName + " - " + Windows.Properties.Resources.StrUploading;
                    case ARemoteDocument.StatusEnum.UploadRequired:
                        return this.FileName + " - " + Windows.Properties.Resources.StrWaitingUpload;
                    case ARemoteDocument.StatusEnum.Pending:
                        return string.Format("{0} - {1}", this.FileName, Windows.Properties.Resources.StrPending);
                    default:
                        return base.FullPath;
                }
            }
        }
        /// <summary>
        /// Resolved through GetLocalPath, so reading it creates the session's cache folder when
        /// missing.
        /// </summary>
        public override string LocalPath
        {
            get
            {
                return this.GetLocalPath();
            }
        }
        /// <summary>
        /// Creates the single brush that all rows share for the progress bar.
        /// </summary>
        static SessionDocument()
        {
            progressBrush = new SolidBrush(Color.FromArgb(112, 185, 38));
        }
        /// <summary>
        /// The remote document is created first because the views, markups and sequences
        /// collections all receive it. It is built from the given data with the client's user ID,
        /// the session's attendee name and its host permission check.
        /// </summary>
        public SessionDocument(SessionDocuments pSessionDocuments, Dictionary<string, string> pData)
        {
            ISession activeSession = pSessionDocuments.Session;
            this.requireUpdate = false;
            this.downloadingStage = DownloadingStage.Document;
            this.sessionDocuments = pSessionDocuments;
            IStudioClient studio = StudioManager.Client;
            this.remoteDocument = new StudioRemoteDocument(Core.Documents, pData, studio.UserID.ToString(), activeSession.AttendeeName, activeSession.PermissionsHostCheck);
            this.sessionViews = new SessionViews(this, this.remoteDocument);
            this.sessionMarkups = new SessionMarkups(this, this.remoteDocument);
            this.sessionSequences = new SessionSequences(this, this.remoteDocument);
            this.localFilePath = null;
            // Only the session host gets the inline delete button; other attendees' rows have no
            // buttons.
            if (!this.sessionDocuments.Session.HostOfSession)
                return;
            this.AddButton(new ItemButton(Windows.Properties.Resources.delete, Windows.Properties.Resources.StrDelete + " " + this.FileName + " " + Windows.Properties.Resources.StrFromSession, new MouseEventScorllHandler(this.OnDeleteButtonClick)));
        }
        /// <summary>
        /// Clears the update flag and passes the remote document a copy of the data, so later
        /// changes to the caller's dictionary do not reach it.
        /// </summary>
        public void Update(IDictionary<string, string> pData)
        {
            this.requireUpdate = false;
            this.remoteDocument.Update(new Dictionary<string, string>(pData));
        }
        /// <summary>
        /// Switches the row to the markup download stage with its progress reset to zero, then
        /// repaints the session list and raises the container's progress event so other views
        /// refresh.
        /// </summary>
        public void ProgressMarkupDownloadReset()
        {
            this.downloadingStage = DownloadingStage.DownloadingMarkups;
            this.remoteDocument.ProgressReset(0);
            this.sessionDocuments.Session.Invalidate();
            StudioContainer.Instance.DoDocumentProgressEvent();
        }
        /// <summary>
        /// Adds the given byte count to the progress and repaints, keeping the stage on
        /// DownloadingMarkups so the row text matches.
        /// </summary>
        public void ProgressMarkupDownloadAdd(int pAddByteLength)
        {
            this.downloadingStage = DownloadingStage.DownloadingMarkups;
            this.remoteDocument.ProgressAdd(pAddByteLength);
            this.sessionDocuments.Session.Invalidate();
            StudioContainer.Instance.DoDocumentProgressEvent();
        }
        /// <summary>
        /// Hands the remote document a copy of the per-annotation order values for the given page.
        /// </summary>
        public void UpdateOrder(int pPageIndex, IDictionary<int, double> pOrderCache)
        {
            this.remoteDocument.UpdateOrder(pPageIndex, new Dictionary<int, double>(pOrderCache));
        }
        /// <summary>
        /// This and the next three z-order methods copy the annotations into a list and delegate to
        /// the remote document, returning the new order values it computes. The handler argument is
        /// passed through for moving markups on the remote side.
        /// </summary>
        public IDictionary<int, double> BringToFront(IEnumerable<Annotation> pAnnotations, Page pPage, bool pInterGroup, StudioRemoteDocument.MoveRemoteMarkupHandler pMoveHandler)
        {
            return this.remoteDocument.BringToFront(Enumerable.ToList<Annotation>(pAnnotations), pPage, pInterGroup, pMoveHandler);
        }
        public IDictionary<int, double> SendToBack(IEnumerable<Annotation> pAnnotations, Page pPage, bool pInterGroup, StudioRemoteDocument.MoveRemoteMarkupHandler pMoveHandler)
        {
            return this.remoteDocument.SendToBack(Enumerable.ToList<Annotation>(pAnnotations), pPage, pInterGroup, pMoveHandler);
        }
        public IDictionary<int, double> BringForward(IEnumerable<Annotation> pAnnotations, Page pPage, bool pInterGroup, StudioRemoteDocument.MoveRemoteMarkupHandler pMoveHandler)
        {
            return this.remoteDocument.BringForward(Enumerable.ToList<Annotation>(pAnnotations), pPage, pInterGroup, pMoveHandler);
        }
        public IDictionary<int, double> SendBackward(IEnumerable<Annotation> pAnnotations, Page pPage, bool pInterGroup, StudioRemoteDocument.MoveRemoteMarkupHandler pMoveHandler)
        {
            return this.remoteDocument.SendBackward(Enumerable.ToList<Annotation>(pAnnotations), pPage, pInterGroup, pMoveHandler);
        }
        /// <summary>
        /// Empty unless the status is Downloading. Otherwise it returns "&lt;done&gt; &lt;of&gt;
        /// &lt;total&gt; (&lt;percent&gt;)", built from the byte counters and Progress times 100; a
        /// Progress of 0.25 is formatted as 25. A leading CRLF is added when pLineBreak is set.
        /// </summary>
        public string ProgressString(bool pLineBreak)
        {
            if (this.remoteDocument.Status == ARemoteDocument.StatusEnum.Downloading)
            {
                StringBuilder stringBuilder = new StringBuilder();
                if (pLineBreak)
                    stringBuilder.Append("\r\n");
                stringBuilder.Append(PDFUtil.FormatSizeOfBytes((long)this.remoteDocument.ProgressBytes, false, false));
                stringBuilder.Append(' ');
                stringBuilder.Append(Windows.Properties.Resources.StrOf);
                stringBuilder.Append(' ');
                stringBuilder.Append(PDFUtil.FormatSizeOfBytes((long)this.remoteDocument.ProgressTotal, false, false));
                stringBuilder.Append(" (");
                stringBuilder.Append(PDFUtil.FormatPercent(this.remoteDocument.Progress * 100f));
                stringBuilder.Append(')');
                return stringBuilder.ToString();
            }
            return string.Empty;
        }
        /// <summary>
        /// Orders by file name using string.CompareTo, which is culture-sensitive. Any object that
        /// is not an ISessionDocument, null included, returns 1, so this row sorts after it.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj is ISessionDocument)
                return this.FileName.CompareTo((obj as ISessionDocument).FileName);
            return 1;
        }
        /// <summary>
        /// Always records the row bounds for hit testing and returns the row height so the caller
        /// can move to the next row, but paints only when the row meets the visible area.
        /// </summary>
        public override int Draw(Graphics pGraphics, Font pFont, Font pFontBold, int pOffset, int pRowHeight, Rectangle pDrawRect)
        {
            int leftMargin = FormsUtil.ScaleUIHiRes(4);
            this.m_rBounds = new Rectangle(0, pOffset, pDrawRect.Width, pRowHeight);
            if (pDrawRect.IntersectsWith(this.m_rBounds))
            {
                Color foreColor = ColorUtil.BB_COLOR_TABLE.ForeColor;
                // Hover or an open context menu takes precedence over the selection fill, keeping
                // the row highlighted while its menu is shown.
                if (this.m_bMouseOver || this.m_oContextMenu != null)
                {
                    pGraphics.FillRectangle((Brush)ColorUtil.BB_COLOR_TABLE.BrushSelectionHighlight, this.m_rBounds);
                    foreColor = ColorUtil.BB_COLOR_TABLE.SelectedTextColor;
                }
                else if (this.m_bSelected)
                {
                    pGraphics.FillRectangle((Brush)ColorUtil.BB_COLOR_TABLE.BrushSelection, this.m_rBounds);
                    foreColor = ColorUtil.BB_COLOR_TABLE.SelectedTextColor;
                }
                // The bar is inset by 2 scaled pixels on each side and scales with Progress: a 300
                // px row at scale 1 with Progress 0.5 gets a bar (300 − 4) × 0.5 = 148 px wide.
                if (this.remoteDocument.Status == ARemoteDocument.StatusEnum.Downloading)
                    pGraphics.FillRectangle(SessionDocument.progressBrush, new Rectangle(this.m_rBounds.X + FormsUtil.ScaleUIHiRes(2), this.m_rBounds.Y + FormsUtil.ScaleUIHiRes(2), (int)((double)((float)(this.m_rBounds.Width - FormsUtil.ScaleUIHiRes(4)) * this.remoteDocument.Progress)), this.m_rBounds.Height - FormsUtil.ScaleUIHiRes(4)));
                Size smallSizeUIHiRes = FormsUtil.ImageScalingSizeSmall;
                // The text area starts after the icon and its gap and leaves 24 scaled pixels on
                // the right for the buttons.
                Rectangle rectangle = new Rectangle(leftMargin + smallSizeUIHiRes.Width + FormsUtil.ScaleUIHiRes(4), pOffset, pDrawRect.Width - leftMargin - FormsUtil.ScaleUIHiRes(4) - smallSizeUIHiRes.Width - FormsUtil.ScaleUIHiRes(24), pRowHeight);
                pGraphics.DrawImage(RecentItemFile.ICON_PDF, new Rectangle(new Point(leftMargin, pOffset + (pRowHeight - smallSizeUIHiRes.Height) / 2), smallSizeUIHiRes));
                TextFormatFlags flags = TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.VerticalCenter | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform | TextFormatFlags.NoPadding;
                Color color = foreColor;
                // Waiting and uploading states are drawn grey and failed or cancelled transfers
                // dark red; every other status keeps the highlight-dependent colour.
                switch (this.remoteDocument.Status)
                {
                    case ARemoteDocument.StatusEnum.UploadRequired:
                    case ARemoteDocument.StatusEnum.Uploading:
                    case ARemoteDocument.StatusEnum.DownloadRequired:
                    case ARemoteDocument.StatusEnum.Pending:
                        color = Color.Gray;
                        break;
                    case ARemoteDocument.StatusEnum.UploadCancelled:
                    case ARemoteDocument.StatusEnum.UploadFailed:
                    case ARemoteDocument.StatusEnum.DownloadCancelled:
                    case ARemoteDocument.StatusEnum.DownloadFailed:
                        color = Color.DarkRed;
                        break;
                }
                TextRenderer.DrawText((IDeviceContext)pGraphics, this.FullPath, pFont, rectangle, color, flags);
                // Pending rows never show buttons. Buttons are laid out from the right edge, the
                // first at width minus BUTTON_H_OFFSET and the next one offset further left, and
                // are drawn only while hovered or while the menu is open; otherwise the first
                // button's checked state is cleared.
                if (this.remoteDocument.Status != ARemoteDocument.StatusEnum.Pending && this.m_oButtons != null)
                {
                    if (this.m_bMouseOver || this.m_oContextMenu != null)
                    {
                        for (int index = 0; index < this.m_oButtons.Count; ++index)
                            this.m_oButtons[index].Draw(pGraphics, new Point(pDrawRect.Width - (index + 1) * ItemButton.BUTTON_H_OFFSET, pOffset + (pRowHeight - this.m_oButtons[index].Height) / 2));
                    }
                    else if (this.m_oButtons.Count > 0)
                        this.m_oButtons[0].Checked = false;
                }
            }
            return pRowHeight;
        }

        /// <summary>
        /// The inline button always asks for confirmation and is never part of a replace.
        /// </summary>
        private void OnDeleteButtonClick(object sender, MouseEventArgs e, int pScrollOffset)
        {
            this.Delete(true, false);
        }
        /// <summary>
        /// With pPrompt, a confirmation defaulting to No is shown, then a Yes/No/Cancel question
        /// about keeping a local copy; Cancel or closing the save dialog abandons the delete. The
        /// local copy is saved for the user IDs of every current attendee and the file is closed.
        /// Deletion then continues whatever SaveAs returns.
        /// </summary>
        public bool Delete(bool pPrompt, bool pReplacing)
        {
            if (pPrompt)
            {
                string message = string.Format(Windows.Properties.Resources.StrAreYouSureRemoveFileFromSession, FileName);
                var dialog = new DialogQuestion()
                {
                    DiaglogMsgType = DialogMessage.DialogMessageEnum.Err,
                };
                dialog.SetupQuestion(Windows.Properties.Resources.StrRemoveFileFromSession, message,
                                     DialogQuestion.DialogQuestionEnum.Yes_No);
                dialog.FocusCancel = true;
                if (dialog.ShowDialog(Core.ParentControl) != DialogResult.Yes)
                    return false;
                dialog.DiaglogMsgType = DialogMessage.DialogMessageEnum.Question;
                message = string.Format(Windows.Properties.Resources.StrWouldYouLikeToSaveALocalCopy, FileName);
                dialog.SetupQuestion(Windows.Properties.Resources.StrRemoveFileFromSession, message, DialogQuestion.DialogQuestionEnum.Yes_No_Cancel);
                DialogResult dialogResult = dialog.ShowDialog(Core.ParentControl);
                if (dialogResult == DialogResult.Cancel)
                    return false;
                if (dialogResult == DialogResult.Yes)
                {
                    string pFilePath = this.PromptSaveFilePath(this.FileName);
                    if (pFilePath == null)
                        return false;
                    var pUserSet = new HashSet<string>();
                    foreach (ISessionAttendee attendee in StudioManager.Client.ActiveSession.SessionAttendees)
                        pUserSet.Add(attendee.UserID.ToString());
                    this.SaveAs(pFilePath, true, pUserSet);
                }
            }
            IStudioClient studio = StudioManager.Client;
            int errorID;
            // An errorID of 0 is the only success case; only then is the row removed, the deleted
            // flag set to stop any running download, and, unless replacing, a chat notice posted.
            studio.StudioWebService.DeleteFileByID(studio.ActiveSession.SessionID, DocumentID, out errorID);
            if (errorID == 0)
            {
                this.sessionDocuments.RemoveDocument(this);
                this.deleted = true;
                if (!pReplacing)
                    studio.ChatDocument(string.Format(Windows.Properties.Resources.StrStudiolRecordDeletedDocument, FileName), string.Empty);
            }
            // Unless replacing, the document list is refreshed after both success and failure.
            if (!pReplacing)
                StudioManager.Client.RefreshDocuments();
            return errorID == 0;
        }

        /// <summary>
        /// The cache path is TEMP\Mirilix Software\Revu\Studio\&lt;session
        /// id&gt;\&lt;name&gt;.btf. The folder is created on demand. Two files with the same base
        /// name in one session share the same cache file.
        /// </summary>
        public static string GetLocalFileName(string pSessionID, string pFileName)
        {
            string path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "Mirilix Software\\Revu\\Studio\\" + pSessionID);
            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);
            return System.IO.Path.Combine(path, System.IO.Path.ChangeExtension(pFileName, ".btf"));
        }
        /// <summary>
        /// Computed once and reused; an empty cached value is recomputed too.
        /// </summary>
        private string GetLocalPath()
        {
            if (string.IsNullOrEmpty(this.localFilePath))
                this.localFilePath = SessionDocument.GetLocalFileName(this.sessionDocuments.Session.SessionID, this.FileName);
            return this.localFilePath;
        }
        /// <summary>
        /// Opens the temp stream at the cache path, which also makes sure the cache folder exists.
        /// </summary>
        public Stream GetTempFileStream()
        {
            return this.remoteDocument.GetTempFileStream(this.LocalPath);
        }

        /// <summary>
        /// Uses a token that is never cancelled and drops the bool result.
        /// </summary>
        public void Download(Control pInvokeControl, bool pOpenFile, string pPagePosition)
        {
            this.Download(pInvokeControl, pOpenFile, pPagePosition, new CancellationToken());
        }
        
        /// <summary>
        /// Returns true only when the document ends up Open, so a successful download with
        /// pOpenFile false returns false. Cancellation sets DownloadCancelled; other failures set
        /// DownloadFailed; the finally block resets progress and repaints on every exit path.
        /// </summary>
        public bool Download(Control pInvokeControl, bool pOpenFile, string pPagePosition, CancellationToken pCancellationToken)
        {
            bool returnVal;
            try
            {
                pCancellationToken.ThrowIfCancellationRequested();
                // An inactive session returns false without changing status.
                if (!this.sessionDocuments.Session.Active)
                {
                    returnVal = false;
                }
                else
                {
                    ARemoteDocument.StatusEnum status = this.remoteDocument.Status;
                    // A download or open already under way makes this call a no-op, so two passes
                    // never run together on one document.
                    if (status == ARemoteDocument.StatusEnum.Downloading || status == ARemoteDocument.StatusEnum.IsOpening)
                    {
                        returnVal = false;
                    }
                    else
                    {
                        bool downloaded = true;
                        // A Ready document skips the file fetch and the metadata stages below and
                        // goes straight to opening.
                        if (this.remoteDocument.Status != ARemoteDocument.StatusEnum.Ready)
                        {
                            pCancellationToken.ThrowIfCancellationRequested();
                            this.downloadingStage = DownloadingStage.Document;
                            this.remoteDocument.Status = ARemoteDocument.StatusEnum.Downloading;
                            // Progress restarts with TotalFileSizeAndRSize as its total before any
                            // bytes are counted.
                            this.remoteDocument.ProgressReset(this.remoteDocument.TotalFileSizeAndRSize);
                            string localPath = this.GetLocalPath();
                            bool isCached = false;
                            // A cached copy is reused only when its length equals the remote Size
                            // exactly and its CRC matches. A 1,048,000 byte file against a Size of
                            // 1,048,576 is deleted without a CRC check, so the download writes a
                            // fresh file.
                            if (File.Exists(localPath))
                            {
                                FileInfo fileInfo = new FileInfo(localPath);
                                if ((long)this.remoteDocument.Size == fileInfo.Length)
                                {
                                    using (TempFileStream tempFileStream = new TempFileStream(localPath, this.remoteDocument.CRC, false, true))
                                    {
                                        if (tempFileStream.CheckCRC())
                                        {
                                            isCached = true;
                                        }
                                        else
                                        {
                                            // The stream is closed first because it holds the file
                                            // open and the delete would fail otherwise.
                                            tempFileStream.Close();
                                            File.Delete(localPath);
                                        }

                                    }

                                }
                                else
                                {
                                    File.Delete(localPath);
                                }
                            }
                            if (!isCached)
                            {
                                IDownloadOperation downloadOperation = null;
                                // GetStorageLocationType returns only these two values, so one
                                // operation is always created.
                                if (this.GetStorageLocationType() == StorageLocationType.AmazonS3Cloud)
                                {
                                    downloadOperation = new AmazonS3SessionFileDownloadOperation(this.sessionDocuments.Session.StudioWebService, this.sessionDocuments.Session.SessionID, this.DocumentID, this.CRC, 86400, this.Size);
                                }
                                else if (this.GetStorageLocationType() == StorageLocationType.StudioServerDB)
                                {
                                    downloadOperation = new StudioDBSessionFileDownloadOperation(this.remoteDocument, this.sessionDocuments.Session.StudioWebService, this.sessionDocuments.Session);
                                }
                                // Called by the download operation for each chunk. Cancel is
                                // requested when the client has left the session or this file was
                                // deleted, and the token is attached so the operation can observe
                                // it. Progress is applied through a synchronous Invoke on
                                // pInvokeControl's thread, so the downloader waits for each
                                // update, and it is skipped once the control is disposed.
                                Action<DownloadEventArgs> progressCallback = delegate(DownloadEventArgs args)
                                {
                                    args.Cancel = (!StudioManager.Client.InSession || this.deleted);
                                    args.CancelToken = pCancellationToken;
                                    if (!args.Cancel && !pCancellationToken.IsCancellationRequested)
                                    {
                                        Control invokeControl = pInvokeControl;
                                        MethodInvoker progressInvoker = delegate
                                        {
                                            if (!pInvokeControl.IsDisposed)
                                            {
                                                this.remoteDocument.ProgressAdd((int)args.BytesDownloaded);
                                                this.sessionDocuments.Session.Invalidate();
                                                StudioContainer.Instance.DoDocumentProgressEvent();
                                            }
                                        };
                                        invokeControl.Invoke(progressInvoker);
                                    }
                                };
                                pCancellationToken.ThrowIfCancellationRequested();
                                downloaded = downloadOperation.Download(localPath, progressCallback);
                                pCancellationToken.ThrowIfCancellationRequested();
                            }
                            else
                            {
                                // A cache hit counts the whole file Size as done in one step.
                                this.remoteDocument.ProgressAdd(this.remoteDocument.Size);
                                this.sessionDocuments.Session.Invalidate();
                                StudioContainer.Instance.DoDocumentProgressEvent();
                                downloaded = true;
                            }
                        }
                        // Continues only if the file fetch succeeded and the session is still
                        // active; otherwise the cache file is removed and the status becomes
                        // DownloadFailed.
                        if (downloaded && this.sessionDocuments.Session.Active)
                        {
                            // Views, then sequences, then markups are fetched, with a cancellation
                            // check between each stage. 3D views are fetched only on version 2.0 or
                            // later servers. Ready is set only after all three succeed.
                            if (this.remoteDocument.Status != ARemoteDocument.StatusEnum.Ready)
                            {
                                pCancellationToken.ThrowIfCancellationRequested();
                                this.downloadingStage = DownloadingStage.SessionViews;
                                this.sessionDocuments.Session.Invalidate();
                                if (this.sessionDocuments.Session.Version >= StudioServerVersions.Version2_0)
                                {
                                    this.sessionViews.Download();
                                }

                                pCancellationToken.ThrowIfCancellationRequested();
                                this.downloadingStage = DownloadingStage.Sequences;
                                this.sessionDocuments.Session.Invalidate();
                                this.sessionSequences.Download();
                                pCancellationToken.ThrowIfCancellationRequested();
                                this.downloadingStage = DownloadingStage.GettingMarkups;
                                this.sessionDocuments.Session.Invalidate();
                                this.sessionMarkups.DownloadMarkups(pCancellationToken);

                                pCancellationToken.ThrowIfCancellationRequested();
                                this.remoteDocument.Status = ARemoteDocument.StatusEnum.Ready;
                            }
                            if (pOpenFile && this.sessionDocuments.Session.Active)
                            {
                                // BBStudio2015 and Version2_0 servers turn 3D markup views on and
                                // Version1_0 turns them off; any other version keeps the current
                                // setting.
                                switch (sessionDocuments.Session.Version)
                                {
                                    case StudioServerVersions.BBStudio2015:
                                        this.remoteDocument.Enable3DMarkupViews = true;
                                        break;
                                    case StudioServerVersions.Version2_0:
                                        this.remoteDocument.Enable3DMarkupViews = true;
                                        break;
                                    case StudioServerVersions.Version1_0:
                                        this.remoteDocument.Enable3DMarkupViews = false;
                                        break;
                                }
                                // A followee of 0 or more means this attendee is following
                                // someone, and OpenDocument's last argument is the negation of
                                // that.
                                int followee = this.sessionDocuments.Session.SessionAttendees.Followee;
                                bool isFollowing = followee >= 0;
                                this.remoteDocument.OpenDocument(Mirilix.Framework.Dependencies.Extensions.GetInvoker(pInvokeControl), this.localFilePath, !isFollowing);
                                if (this.sessionDocuments.Session.Active)
                                {
                                    // If following was cleared during the open, the saved followee
                                    // is followed again; otherwise the requested page position is
                                    // applied. Both are queued with BeginInvoke, so this thread
                                    // does not wait for them. If the session ended during the
                                    // open, the document is closed.
                                    if (isFollowing && this.sessionDocuments.Session.SessionAttendees.Followee < 0)
                                        pInvokeControl.BeginInvoke((Delegate)new HandlerInt(this.sessionDocuments.Session.SessionAttendees.Follow), new object[] { (object)followee });
                                    else
                                        pInvokeControl.BeginInvoke((Delegate)new HandlerStringStringBoolBool(this.SetPagePosition), new object[4] { (object)pPagePosition, null, (object)false, (object)false });
                                }
                                else
                                    this.Close();
                            }
                        }
                        else
                        {
                            // Any exception from the delete, including one for a missing or null
                            // path, is ignored so the failed status is still set.
                            try
                            {
                                File.Delete(this.localFilePath);
                            }
                            catch
                            {
                            }
                            this.remoteDocument.Status = ARemoteDocument.StatusEnum.DownloadFailed;
                        }
                        returnVal = (this.remoteDocument.Status == ARemoteDocument.StatusEnum.Open);
                        
                    }
                    
                }

            }
            catch (OperationCanceledException)
            {
                this.remoteDocument.Status = ARemoteDocument.StatusEnum.DownloadCancelled;
                returnVal = false;
            }
            catch (AmazonS3Exception exception)
            {
                this.remoteDocument.Status = ARemoteDocument.StatusEnum.DownloadFailed;
                // A clock-skew error is rethrown after the status is set, so the caller sees it
                // while the finally block still runs; every other S3 error is reported and returns
                // false.
                if (exception.ErrorCode == "RequestTimeTooSkewed")
                {
                    throw;
                }
                PDFUtil.Report.Err(exception);
                returnVal = false;
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
                this.remoteDocument.Status = ARemoteDocument.StatusEnum.DownloadFailed;
                returnVal = false;
            }
            finally
            {
                if (this.remoteDocument != null)
                {
                    this.remoteDocument.ProgressReset();
                }
                this.sessionDocuments.Session.Invalidate();
            }
            return returnVal;
        }

        protected override void OnMouseSelect(object sender, MouseEventArgs e)
        {
            this.ProcessSelect();
        }
        /// <summary>
        /// Statuses from which a file can be fetched or reopened go through the session's
        /// ForceDownload, and an Open document is activated and refreshed. Downloading, uploading,
        /// Pending, IsOpening and Closing do nothing.
        /// </summary>
        public void ProcessSelect()
        {
            switch (this.remoteDocument.Status)
            {
                case ARemoteDocument.StatusEnum.Ready:
                case ARemoteDocument.StatusEnum.DownloadRequired:
                case ARemoteDocument.StatusEnum.DownloadFailed:
                case ARemoteDocument.StatusEnum.DownloadCancelled:
                case ARemoteDocument.StatusEnum.Closed:
                case ARemoteDocument.StatusEnum.FailedPassword:
                    this.sessionDocuments.Session.ForceDownload(this, null, null, false);
                    break;
                case ARemoteDocument.StatusEnum.Open:
                    Core.ActivateDocument(this.remoteDocument.Document, true);
                    Core.RefreshDocument();
                    break;
            }
        }

        /// <summary>
        /// Re-invokes itself on the application thread when called from elsewhere. Closes the
        /// loaded document if any and sets Closed even when none was loaded.
        /// </summary>
        public void Close()
        {
            if (Revu.Application.InvokeRequired)
            {
                Revu.Application.Invoke(new Handler(this.Close));
                return;
            }
            if (this.remoteDocument.Document != null)
            {
                this.remoteDocument.Document.Documents.Close(this.remoteDocument.Document, false);
            }
            this.remoteDocument.Status = ARemoteDocument.StatusEnum.Closed;
        }
        /// <summary>
        /// Called before the document closes so the markups collection can prepare, while
        /// OnDocClosed sets Closed first and then lets the markups finish.
        /// </summary>
        public void OnDocClose()
        {
            this.sessionMarkups.InitPreRemote();
        }
        public void OnDocClosed()
        {
            this.remoteDocument.Status = ARemoteDocument.StatusEnum.Closed;
            this.sessionMarkups.InitPostRemote();
        }

        /// <summary>
        /// Pending rows get no menu. Open is offered for statuses that can be opened, Retry
        /// Download for failed, cancelled or waiting downloads, Close for an open file and Retry
        /// Upload for upload states. The host also gets Replace (not in Reader mode) and Delete,
        /// and Properties is always added.
        /// </summary>
        public override void ShowContextMenu(object sender, MouseEventArgs e, int pScrollOffset)
        {
            var toolstripItems = new List<ToolStripItem>();
            switch (this.remoteDocument.Status)
            {
                case ARemoteDocument.StatusEnum.Pending:
                    return;
                case ARemoteDocument.StatusEnum.Ready:
                case ARemoteDocument.StatusEnum.Closed:
                case ARemoteDocument.StatusEnum.FailedPassword:
                    toolstripItems.Add(new ToolStripMenuItem(Windows.Properties.Resources.StrOpen, RecentItemFile.ICON_PDF, MenuItemOpenDoc));
                    toolstripItems.Add(new ToolStripSeparator());
                    break;
                case ARemoteDocument.StatusEnum.DownloadRequired:
                case ARemoteDocument.StatusEnum.DownloadCancelled:
                case ARemoteDocument.StatusEnum.DownloadFailed:
                    toolstripItems.Add(new ToolStripMenuItem(Windows.Properties.Resources.StrOpen, RecentItemFile.ICON_PDF, MenuItemOpenDoc));
                    toolstripItems.Add(new ToolStripMenuItem(Windows.Properties.Resources.StrRetryDownload, null, this.MenuItemRetryDownload));
                    toolstripItems.Add(new ToolStripSeparator());
                    break;
                case ARemoteDocument.StatusEnum.Open:
                    toolstripItems.Add(new ToolStripMenuItem(Windows.Properties.Resources.StrClose, RecentItemFile.ICON_PDF, this.MenuItemClose));
                    toolstripItems.Add(new ToolStripSeparator());
                    break;
                case ARemoteDocument.StatusEnum.UploadRequired:
                case ARemoteDocument.StatusEnum.UploadCancelled:
                case ARemoteDocument.StatusEnum.UploadFailed:
                    toolstripItems.Add(new ToolStripMenuItem(Windows.Properties.Resources.StrRetryUpload, null, this.MenuItemRetryUpload));
                    toolstripItems.Add(new ToolStripSeparator());
                    break;
            }
            if (this.sessionDocuments.Session.HostOfSession)
            {
                if (!Revu.Application.Reader)
                    toolstripItems.Add(new ToolStripMenuItem(Windows.Properties.Resources.StrReplace, null, this.MenuItemReplace));
                toolstripItems.Add(new ToolStripMenuItem(Windows.Properties.Resources.StrDelete, Windows.Properties.Resources.delete, this.MenuItemDelete));
            }
            toolstripItems.Add(new ToolStripMenuItem(Windows.Properties.Resources.StrProperties, null, this.MenuItemProperties));
            // The menu is kept in m_oContextMenu so Draw keeps the row highlighted and its buttons
            // visible until OnContextMenuClosed clears it. It appears at the row's bottom edge,
            // shifted by the scroll offset.
            this.m_oContextMenu = FormsUtil.BuildContextMenu();
            this.m_oContextMenu.Items.AddRange(toolstripItems.ToArray());
            ColorUtil.UpdateContextMenu(this.m_oContextMenu);
            var control = sender as Control;
            this.m_oContextMenu.Closed += this.OnContextMenuClosed;
            this.m_oContextMenu.Show(control, new Point(2, this.m_rBounds.Bottom - pScrollOffset));
        }
        /// <summary>
        /// Passes null mouse args; ProcessSelect ignores them.
        /// </summary>
        protected void MenuItemOpenDoc(object sender, EventArgs e)
        {
            this.OnMouseSelect(sender, null);
        }
        private void MenuItemRetryDownload(object sender, EventArgs e)
        {
            this.sessionDocuments.Session.ForceDownload(this, null, null, false);
        }
        /// <summary>
        /// Closes through the document collection without changing status here.
        /// </summary>
        private void MenuItemClose(object sender, EventArgs e)
        {
            Core.Documents.Close(this.remoteDocument.Document, false);
        }
        private void MenuItemRetryUpload(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Goes through the same prompting path as the inline button.
        /// </summary>
        private void MenuItemDelete(object sender, EventArgs e)
        {
            this.OnDeleteButtonClick(sender, null, 0);
        }
        /// <summary>
        /// After confirmation the file is added again from its original source location, with the
        /// second argument set to true.
        /// </summary>
        private void MenuItemReplace(object sender, EventArgs e)
        {
            string message = string.Format(Windows.Properties.Resources.StrAreYouSureReplaceFile, FileName);
            var dialogQuestion = new DialogQuestion();
            dialogQuestion.SetupQuestion(Windows.Properties.Resources.StrReplaceFileInSession, message, DialogQuestion.DialogQuestionEnum.Yes_No);
            if (dialogQuestion.ShowDialog(Core.ParentControl) != DialogResult.Yes)
                return;
            this.sessionDocuments.AddFileToSession(this.remoteDocument.SourceLocation, true);
        }
        /// <summary>
        /// The dialog is disposed when it closes.
        /// </summary>
        private void MenuItemProperties(object sender, EventArgs e)
        {
            using (var dialogStudioDocumentProperties = new DialogStudioDocumentProperties())
            {
                dialogStudioDocumentProperties.Initialize(this);
                dialogStudioDocumentProperties.ShowDialog(Core.ParentControl);
            }
        }
        /// <summary>
        /// Records when the menu closed, clears it so Draw stops treating the row as hovered, and
        /// disposes the menu through BeginInvoke so this happens after the Closed event has
        /// finished. The first button's checked and hover state is reset before repainting.
        /// </summary>
        private void OnContextMenuClosed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            this.m_oContextMenuClosed = DateTime.Now;
            this.m_oContextMenu = null;
            var closedMenu = sender as ToolStripDropDown;
            if (closedMenu != null && !closedMenu.IsDisposed)
                closedMenu.BeginInvoke(new MethodInvoker(closedMenu.Dispose));
            if (this.m_oButtons != null && this.m_oButtons.Count > 0)
            {
                this.m_oButtons[0].Checked = false;
                this.m_oButtons[0].CheckOverChanged((IItemPreviewContainer)null, Point.Empty);
            }
            this.sessionDocuments.Session.Invalidate();
        }

        /// <summary>
        /// Does nothing unless a page position is given, the document is loaded and its context is
        /// found.
        /// </summary>
        public void SetPagePosition(string pPagePosition, string p3DPosition, bool pFollowing, bool pActivate)
        {

            if (!string.IsNullOrEmpty(pPagePosition))
            {
                Document document = Document;
                if (document != null)
                {
                    DocumentContext documentContext = Core.FindDocumentContext(document);
                    if (documentContext != null)
                    {
                        var documentPosition = new global::Mirilix.Core.Framework.DocumentView.PagePosition(documentContext, pPagePosition);
                        Revu.Application.MainWorkspaceContainerControl.GoToPagePosition(documentPosition, pFollowing, pActivate, false);
                        if (!string.IsNullOrEmpty(p3DPosition))
                        {
                            Page activePage = documentContext.ActivePage;
                            if (activePage != null)
                            {
                                // The 3D position must start with a numeric annotation ID followed
                                // by '|', such as "42|…", which looks up annotation 42 on the
                                // active page. A '|' at index 0 or no '|' skips the 3D step, and a
                                // non-numeric prefix makes int.Parse throw.
                                int pos = p3DPosition.IndexOf('|');
                                if (pos > 0)
                                {
                                    var annotation = activePage.Annotations.Find(int.Parse(p3DPosition.Substring(0, pos))) as Annotation3D;
                                    if (annotation != null)
                                    {
                                        BB3DControl control = documentContext.DocumentCanvas.Get3DControl(annotation);
                                        if (control != null)
                                        {
                                            // The matching control's scene becomes the active
                                            // scene before the position is applied; the second
                                            // argument is the negation of pFollowing.
                                            documentContext.ActiveScene3D = control.Scene;
                                            control.Apply3DPosition(p3DPosition, !pFollowing);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Seeds the dialog with the extension, name and folder of pFilePath; a bare file name, as
        /// Delete passes, leaves the initial folder empty. Returns null when the user cancels.
        /// </summary>
        private string PromptSaveFilePath(string pFilePath)
        {
            var saveFileDialog = new SaveFileDialog
            {
                DefaultExt = System.IO.Path.GetExtension(pFilePath),
                FileName = System.IO.Path.GetFileName(pFilePath),
                InitialDirectory = System.IO.Path.GetDirectoryName(pFilePath),
                OverwritePrompt = true,
                Filter = Windows.Properties.Resources.StrFilterPDF
            };
            if (saveFileDialog.ShowDialog(Core.ParentControl) != DialogResult.OK)
                return null;
            return saveFileDialog.FileName;
        }
        /// <summary>
        /// When the document is not loaded, this loops with DoEvents until Download has produced
        /// it. Each pass starts the download again, and the loop ends when a document appears, or
        /// returns false when the download fails or is canceled or the session is no longer active.
        /// A failed save keeps asking for a new path until a save succeeds or the user
        /// accepts that markups will be lost.
        /// </summary>
        public bool SaveAs(string pFilePath, bool pCloseFile, ISet<string> pUserSet)
        {
            try
            {
                if (this.remoteDocument.Document == null)
                {
                    // pOpenFile is true here, so the document appears only after OpenDocument has
                    // run.
                    this.Download(Core.ParentControl, true, null);
                    Document document;
                    lock (this.remoteDocument)
                    {
                        document = this.remoteDocument.Document;
                    }
                    while (document == null)
                    {
                        if (!this.sessionDocuments.Session.Active || this.remoteDocument.Status == ARemoteDocument.StatusEnum.DownloadFailed || this.remoteDocument.Status == ARemoteDocument.StatusEnum.DownloadCancelled)
                            return false;
                        // Pumping messages lets the queued open and progress work run on the UI
                        // thread; each pass waits 100 ms.
                        Application.DoEvents();
                        Thread.Sleep(100);
                        this.Download(Core.ParentControl, true, null);
                        lock (this.remoteDocument)
                        {
                            document = this.remoteDocument.Document;
                        }
                    }
                }
                // Pumps pending messages on the application thread before the context is looked
                // up.
                Revu.Application.Invoke(new Action(Application.DoEvents));
                DocumentContext documentContext = Core.FindDocumentContext(this.remoteDocument.Document);
                bool saveCanceled = false;
                Document document2 = this.remoteDocument.Document;
                if (document2 != null)
                {
                    // The user set is copied for each attempt, and the progress ID is -1 when no
                    // context exists. After the user accepts losing markups, the save loop ends
                    // without another attempt.
                    while (!saveCanceled && !this.remoteDocument.Document.SaveAs(pFilePath, new HashSet<string>(pUserSet),
                        DradeZa.APreferences.Keg.DocumentSaveMode, (documentContext != null) ? documentContext.DocumentCanvas.ProgressID : -1))
                    {
                        Core.DoErrorMessage(string.Format(Windows.Properties.Resources.StrCouldNotSaveFile, pFilePath));
                        bool keepPrompting = true;
                        while (keepPrompting)
                        {
                            string newFilePath = this.PromptSaveFilePath(pFilePath);
                            if (string.IsNullOrEmpty(newFilePath))
                            {
                                var dialogQuestion = new DialogQuestion();
                                dialogQuestion.SetupQuestion(Windows.Properties.Resources.StrMarkupsWillBeLost,
                                    Windows.Properties.Resources.StrCancelingSaveWillLoseSessionMarkups, DialogQuestion.DialogQuestionEnum.Yes_No);
                                if (dialogQuestion.ShowDialog(Core.ParentControl) == DialogResult.Yes)
                                {
                                    keepPrompting = false;
                                    saveCanceled = true;
                                }
                            }
                            else
                            {
                                pFilePath = newFilePath;
                                keepPrompting = false;
                            }
                        }
                    }
                    // Closing happens after a successful save and also after the user gave up
                    // saving; in both cases true is returned.
                    if (pCloseFile)
                    {
                        document2.Documents.Close(document2, false);
                        this.Close();
                    }
                    return true;
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
                Core.DoErrorMessage(ex.ToString());
            }
            // Reached after an exception or when no document is loaded after the first check.
            return false;
        }
        /// <summary>
        /// Saves back to the file's source location. A DMS location, or the literal "Studio
        /// Projects", is checked out first to get a local path; if that fails the user picks a path
        /// and the DMS reopen is skipped.
        /// </summary>
        public void SaveLocal(bool pCloseFile, ISet<string> pUserSet)
        {
            try
            {
                Document document = null;
                if (this.remoteDocument.Document == null)
                {
                    // No wait loop here; SaveAs, called below, waits for the document if it is
                    // still missing.
                    this.Download(Core.ParentControl, true, null);
                }
                Revu.Application.Invoke(new Action(Application.DoEvents));
                bool reopenFromDms = false;
                string filePath = this.remoteDocument.SourceLocation;
                string sourceLocation = filePath;
                DocumentContext documentContext = Core.FindDocumentContext(this.remoteDocument.Document);
                bool saveCanceled = false;
                bool isDms = reopenFromDms = (Core.DMSManager.IsADMS(filePath) || filePath == "Studio Projects");
                if (isDms)
                {
                    string documentFileName = this.remoteDocument.Document.FileName;
                    // A failed checkout or a null checked-out path falls back to the same prompt
                    // loop as SaveAs, and the chosen path replaces the checked-out one.
                    if (!Core.DMSManager.CheckOut(filePath, out filePath) || filePath == null)
                    {
                        Core.DoErrorMessage(string.Format(Windows.Properties.Resources.StrCouldNotSaveFile, documentFileName));
                        bool keepPrompting = true;
                        while (keepPrompting)
                        {
                            string newFileName = this.PromptSaveFilePath(System.IO.Path.GetFileName(documentFileName));
                            if (string.IsNullOrEmpty(newFileName))
                            {
                                var dialogQuestion = new DialogQuestion();
                                dialogQuestion.SetupQuestion(Windows.Properties.Resources.StrMarkupsWillBeLost,
                                    Windows.Properties.Resources.StrCancelingSaveWillLoseSessionMarkups, 
                                    DialogQuestion.DialogQuestionEnum.Yes_No);
                                if (dialogQuestion.ShowDialog(Core.ParentControl) == DialogResult.Yes)
                                {
                                    keepPrompting = false;
                                    saveCanceled = true;
                                }
                            }
                            else
                            {
                                documentFileName = newFileName;
                                keepPrompting = false;
                            }
                        }
                        filePath = documentFileName;
                        reopenFromDms = false;
                    }
                }
                document = this.remoteDocument.Document;
                if (!saveCanceled)
                {
                    // Called with pCloseFile false so closing is decided here; the set is copied
                    // again.
                    this.SaveAs(filePath, false, new HashSet<string>(pUserSet));
                }
                // pCloseFile closes the document. Otherwise a DMS checkout closes it and reopens
                // sourceLocation through the DMS manager.
                if (pCloseFile)
                {
                    document.Documents.Close(document, false);
                }
                else if (reopenFromDms)
                {
                    document.Documents.Close(document, false);
                    DradeZa.Documents.DocumentOpenResultEnu openResult;
                    Core.DMSManager.Open(sourceLocation, true, false, out openResult);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
                Core.DoErrorMessage(ex.ToString());
            }
        }
        /// <summary>
        /// A version 1.0 server always turns 3D views off and a version 2.0 server always turns them
        /// on. Any other version keeps the current setting.
        /// </summary>
        public void UpdatePermissions(int pPermissions)
        {
            this.remoteDocument.UpdatePermissions(pPermissions);
            switch (sessionDocuments.Session.Version)
            {
                case StudioServerVersions.Version1_0:
                    this.remoteDocument.Enable3DMarkupViews = false;
                    break;
                case StudioServerVersions.Version2_0:
                    this.remoteDocument.Enable3DMarkupViews = true;
                    break;
            }
        }
        /// <summary>
        /// Passes a copy of the user set, or null when none is given.
        /// </summary>
        public void CommitMarkups(Document pDocument, ISet<string> pUserSet, bool pResetDirty)
        {
            if (pUserSet != null)
                this.remoteDocument.CommitMarkups(pDocument, null, new HashSet<string>(pUserSet), pResetDirty);
            else
                this.remoteDocument.CommitMarkups(pDocument, null, null, pResetDirty);
        }
        /// <summary>
        /// Builds a new stream over the cache path with the remote CRC; the caller owns and
        /// disposes it.
        /// </summary>
        public TempFileStream GetFileStream(bool pWriteable)
        {
            return new TempFileStream(this.LocalPath, this.CRC, pWriteable, true);
        }
        /// <summary>
        /// A Pending row is drawn grey, has no buttons and shows no context menu.
        /// </summary>
        public void SetPending()
        {
            this.remoteDocument.Status = ARemoteDocument.StatusEnum.Pending;
        }
        /// <summary>
        /// Same value as UploadDate.
        /// </summary>
        public DateTime Uploaded
        {
            get
            {
                return this.remoteDocument.UploadDate;
            }
        }
        public int RSize
        {
            get
            {
                return this.remoteDocument.RSize;
            }
        }

        public string Location
        {
            get
            {
                return this.remoteDocument.Location;
            }
        }

        /// <summary>
        /// Skips the transfer when the cached copy verifies; otherwise it deletes the stale file
        /// and downloads it again. No progress callback, status change or stage update is made.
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
            if (this.GetStorageLocationType() == StorageLocationType.AmazonS3Cloud)
            {
                downloadOperation = new AmazonS3SessionFileDownloadOperation(this.sessionDocuments.Session.StudioWebService,
                    this.sessionDocuments.Session.SessionID, this.DocumentID, this.CRC, 0x15180, this.Size);
            }
            else
            {
                if (this.GetStorageLocationType() == StorageLocationType.StudioServerDB)
                {
                    downloadOperation = new StudioDBSessionFileDownloadOperation(this.remoteDocument, this.sessionDocuments.Session.StudioWebService, this.sessionDocuments.Session);
                }
            }
            downloadOperation.Download(this.LocalPath, null);
        }

        /// <summary>
        /// Same size and CRC tests as Download's cache check, but a mismatched file is left in
        /// place. Returns false when the file is missing, its length differs or the CRC fails.
        /// </summary>
        public bool VerifyDocument(CancellationToken pCancelToken)
        {
            if (!File.Exists(this.LocalPath))
            {
                return false;
            }
            FileInfo info = new FileInfo(this.LocalPath);
            if (info.Length != remoteDocument.Size)
            {
                return false;
            }
            using (TempFileStream stream = new TempFileStream(this.LocalPath, this.remoteDocument.CRC, false, true))
            {
                if (stream.CheckCRC())
                {
                    return true;
                }
            }
            return false;
        }
    }
}
