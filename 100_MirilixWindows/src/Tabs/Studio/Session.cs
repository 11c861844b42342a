/*
 * Keeps one joined collaboration session in step with the server. It owns the attendee, document
 * and history panels, and it turns local editor events on markups, popups, sequences, markup order
 * and 3D views into uploads, each followed by a client notification. Notifications from other
 * attendees go to the matching session document, or are held per document and user between a batch
 * Begin and End. Downloads run on background threads under a lock that panel creation also takes,
 * and UI work is reposted to the application thread. The constructor attaches every editor and
 * client handler and Close detaches them. Page positions are saved to a per-session XML file and
 * read back from it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Amazon.S3;
using Amazon.S3.Model;
using Mirilix.Framework;
using Mirilix.Framework.Dialogs;
using Mirilix.Framework.Support.Annotations;
using Mirilix.Framework.Tabs;
using Mirilix.Framework.View;
using Mirilix.Framework.View.Input;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.PDFGraphics3D;
using DradeZa.Remote;
using DradeZa.Util;
using Mirilix.Studio.Data.ResponseObjects;
using Mirilix.Utilities;
using Mirilix.Utilities.Collaboration;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Windows.Properties;
using Mirilix.Windows.Tabs.Studio.Dialogs;
using Mirilix.Windows.Tabs.Studio.DataTransferObjects;
using Mirilix.Windows.Tabs.Studio.Extensions;
using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using Mirilix.Windows.Tabs.Studio.UIModels;
using Mirilix.Windows.Tabs.Studio.Views;
using Mirilix.Windows.View.Input.Add;
using CCommands = Mirilix.Utilities.Collaboration.CCommands;
using CErrorCodes = Mirilix.Core.Utilities.Collaboration.CErrorCodes;
using DradeZa.PDFGraphics3D.Scene;
using Mirilix.Core.Utilities.IO;
using Mirilix.Studio.Client;
using Mirilix.Core.Localization;

namespace Mirilix.Windows.Tabs.Studio
{
    using RestrictedUser = Mirilix.Windows.Tabs.Studio.Models.RestrictedUser;
    using IStudioWebService = Mirilix.Windows.Tabs.Studio.Models.Abstractions.IStudioWebService;
    using PermissionSetting = Mirilix.Studio.Client.PermissionSetting;
    using SessionPermissionsDTO = Mirilix.Studio.Client.SessionPermissionsDTO;
    using SessionPrivilegesDTO = Mirilix.Windows.Tabs.Studio.DataTransferObjects.SessionPrivilegesDTO;
    using Redline = Mirilix.Framework.Redline;
    using UploadSessionDocumentsModel = Mirilix.Windows.Tabs.Studio.UIModels.UploadSessionDocumentsModel;
    using IStudioClient = Mirilix.Windows.Tabs.Studio.Models.Abstractions.IStudioClient;
    /// <summary>
    /// One instance per joined session. Close sets m_bActive to false, and from then on the upload
    /// loops, drawing, mouse handling and new download threads do nothing for this session.
    /// </summary>
    public class Session : ISession
    {
        /// <summary>
        /// All three permission bits set at once: 1 for SaveAs, 2 for Print and 4 for Markup, as
        /// the Permissions property decodes them. PermissionsHostCheck returns this value for the
        /// host.
        /// </summary>
        public const int PERMISSIONS_ALLOW_ALL = 7;

        /// <summary>
        /// Files of this size and larger come down in chunks of this size; smaller ones in one call.
        /// </summary>
        public static int Chunk_Size
        {
            // Read from StudioClientUtil on every access rather than cached, so it always matches
            // the constant the transfer code uses.
            get { return StudioClientUtil.FILE_TRANSFER_CHUNK_SIZE_DOWNLOAD; }
        }

        /// <summary>
        /// Files of this size and larger go up in chunks of this size; smaller ones in one call.
        /// </summary>
        public static int Upload_Chunk_Size
        {
            // The markup and resource uploads below compare the zipped blob length against this
            // same constant to choose between a single call and a chunked ticket upload.
            get { return StudioClientUtil.FILE_TRANSFER_CHUNK_SIZE_UPLOAD; }
        }

        /// <summary>
        /// Server session ID. It names the per-session temp folder, is shown in the title and is
        /// sent with every markup, resource and view upload.
        /// </summary>
        private readonly string m_sSessionID;
        private string m_sSessionName;
        private readonly string m_sAttendeeName;
        private bool m_bRestrictAttendees;
        private readonly bool m_bHostOfSession;
        /// <summary>
        /// Set to true in the constructor and to false only in Close. Upload loops, Draw, the mouse
        /// handlers and the download threads check it so that a closed session stops working.
        /// </summary>
        private bool m_bActive;
        private bool m_bEmailNotification;
        /// <summary>
        /// Draw sets this to the title row. MouseUp uses it to test for a right click on the title,
        /// and doMenu places the menu just below its bottom edge.
        /// </summary>
        private Rectangle m_oSessionRect = new Rectangle(); // session bounds for right click
        private SessionAttendees m_oAttendees;
        private SessionDocuments m_oDocuments;
        private SessionHistory m_oHistory;
        /// <summary>
        /// Holds the three panels so that the flash timer can poll each one and Close can detach
        /// their alert events.
        /// </summary>
        private List<ASessionPanel> m_oPanels;
        /// <summary>
        /// A Windows Forms timer, so its ticks run on the UI thread. Each tick toggles m_bFlash
        /// while any panel still has an alert.
        /// </summary>
        private System.Windows.Forms.Timer m_oFlashTimer;
        /// <summary>
        /// Static, so one lock serves every Session. Panel creation in any constructor and the
        /// whole body of any MainDownloadThread run one at a time.
        /// </summary>
        private static readonly object s_oLock = new object();
        private bool m_bFlash; // flash blink
        private IEnumerable<Document> m_oUploadDocuments; // document list for uploading
        /// <summary>
        /// Reset to false before each markup upload and set by the dialog's cancel event. The chunk
        /// loops stop when it is true, and Core_AddMarkupToSession then returns false.
        /// </summary>
        private bool m_bProgressCancel; // progress bar cancel
        /// <summary>
        /// Stored by UploadDocuments together with the document list for the upload model.
        /// </summary>
        private bool m_bRefreshDocuments;

        /// <summary>
        /// Built fresh in doMenu for each right click and set to null again when the menu closes.
        /// </summary>
        protected ContextMenuStrip m_oContextMenu = null;
        protected DateTime m_oContextMenuClosed;

        /// <summary>
        /// Maps a document name to its saved page position. UpdateSessionPosition fills it from
        /// SessionInfo.xml, and MainDownloadThread clears it after its passes; null means no saved
        /// file was read.
        /// </summary>
        private Dictionary<string, string> m_oPagePositions;
        /// <summary>
        /// Name of the document saved under the Active element. The download thread activates the
        /// document with this name once it has been downloaded.
        /// </summary>
        private string m_sActiveDocumentName;

        /// <summary>
        /// Notifications that arrive between a remote batch Begin and End, keyed by
        /// "documentID.userID", so document 12 and user 7 give "12.7". Batches from different users
        /// or documents never mix.
        /// </summary>
        private Dictionary<string, List<AStudioRemoteBatchItem>> m_oBatchItems;
        /// <summary>
        /// A markup whose chat line is held back while its text is still being edited. The update,
        /// delete, batch-end and interaction-switch handlers either send it or drop it.
        /// </summary>
        private AnnotationMarkup m_oQueuedMarkup;
        /// <summary>
        /// Source of the token handed to downloads and uploads. CancelDownload cancels it and then
        /// replaces it, so each cancel reaches only the transfers started before it.
        /// </summary>
        private CancellationTokenSource m_oCancellation;
        public StorageLocationType StorageLocation { get; private set; }
        public StudioServerVersions Version { get; private set; }
        public DateTime CreatedDate { get; private set; }


        /// <summary>
        /// True during the on half of a blink. Painting code reads it to choose the highlighted
        /// look.
        /// </summary>
        public bool Flash
        {
            get { return m_bFlash; }
        }

        /// <summary>
        /// Taken from the shared studio client on every access, so all sessions use the same web
        /// service instance.
        /// </summary>
        public IStudioWebService StudioWebService
        {
            get { return StudioManager.Client.StudioWebService; }
        }

        public string SessionID
        {
            get { return m_sSessionID; }
        }

        public string SessionName
        {
            get { return m_sSessionName; }
            set { m_sSessionName = value; }
        }

        /// <summary>
        /// The host always gets all three bits. Any other attendee gets the bits decoded from
        /// Privileges.
        /// </summary>
        public int PermissionsHostCheck
        { 
            get { return m_bHostOfSession ? PERMISSIONS_ALLOW_ALL : Permissions; }
        }

        public string AttendeeName
        {
            get { return m_sAttendeeName; }
        }

        public bool RestrictAttendees
        {
            get { return m_bRestrictAttendees; }
            set { m_bRestrictAttendees = value; }
        }

        public bool EmailNotification
        {
            get { return m_bEmailNotification; }
            set { m_bEmailNotification = value; }
        }

        public bool HostOfSession
        {
            get { return m_bHostOfSession; }
        }

        public bool Active
        {
            get { return m_bActive; }
        }

        /// <summary>
        /// Returns the first attendee flagged as this client's own, or null when no attendee is
        /// flagged. A new list is built on every call.
        /// </summary>
        public ISessionAttendee ActiveAttendee
        {
            get
            {
                return SessionAttendees.ToList().Find((a) => a.MyAttendee);
            }
        }

        public SessionAttendees SessionAttendees
        {
            get { return m_oAttendees; }
        }

        public SessionDocuments SessionDocuments
        {
            get { return m_oDocuments; }
        }

        public SessionHistory SessionHistory
        {
            get { return m_oHistory; }
        }

        public int TotalAttendees
        {
            get { return SessionAttendees.Count; }
        }

        public int TotalDocuments
        {
            get { return SessionDocuments.Count; }
        }

        public Int64 TotalDocumentsSize
        {
            get { return SessionDocuments.TotalSize; }
        }

        /// <summary>
        /// Formats TotalDocumentsSize, which SessionDocuments sums over its documents.
        /// </summary>
        public string TotalDocumentsSizeFormatted
        {
            get { return StudioClientUtil.FormatByteSize(TotalDocumentsSize); }
        }

        /// <summary>
        /// The version 2 refresh replaces this object as a whole, while version 1 keeps one
        /// instance and edits it through the Permissions setter. It stays null for any other server
        /// version.
        /// </summary>
        public SessionPrivilegesDTO Privileges { get; private set; }


        /// <summary>
        /// Packs Privileges into bits: SaveAs is 1, Print is 2 and Markup is 4. AddDocuments has no
        /// bit, so this property neither reads nor writes it.
        /// </summary>
        public int Permissions
        {
            get
            {
                int perm = 0;

                // For example, SaveAs and Markup allowed with Print denied gives 1 | 4 = 5.
                if (Privileges.SaveAs)
                    perm |= 1;
                if (Privileges.Print)
                    perm |= 2;
                if (Privileges.Markup)
                    perm |= 4;
                return perm;
            }
            // Each bit is tested on its own. A value of 5 sets SaveAs and Markup to true and Print
            // to false, 0 clears all three, and bits above 4 are ignored.
            set
            {
                Privileges.SaveAs = ((value & 1) == 1);
                Privileges.Print = ((value & 2) == 2);
                Privileges.Markup = ((value & 4) == 4);
            }
        }

        /// <summary>
        /// Wires the session into the editor and the studio client. Privileges is set before the
        /// panels are built, because the panels and the Permissions getter read it.
        /// </summary>
        public Session(string pSessionID, string pSessionName,  int? pPermissions, string pAttendeeName, bool pRestrictAttendees, bool pEmailNotifications, bool pHostOfSession, StorageLocationType pStorageLocationType, int pVersion, DateTime pCreatedDate)
        {
            StorageLocation = pStorageLocationType;
            // The int is cast with no range check. An unknown value falls to the default branch
            // below and leaves Privileges null.
            Version = (StudioServerVersions)pVersion;
            CreatedDate = pCreatedDate;

            // The session counts as active from construction on, so uploads triggered by the first
            // editor events are not refused.
            m_bActive = true;

            m_sSessionID = pSessionID;
            m_sSessionName = pSessionName;
            m_sAttendeeName = pAttendeeName;
            m_bRestrictAttendees = pRestrictAttendees;
            m_bEmailNotification = pEmailNotifications;
            m_bHostOfSession = pHostOfSession;

            switch (Version)
            {
                case StudioServerVersions.Version1_0:
                    Privileges = new SessionPrivilegesDTO();
                    // Version 1 servers pass permissions as a bit mask, so pPermissions must have
                    // a value here or .Value throws.
                    Permissions = pPermissions.Value;
                    break;
                case StudioServerVersions.Version2_0:
                    // Version 2 asks the server for this user's privileges. It is a blocking web
                    // call made on the thread that builds the session.
                    Privileges = RefreshSessionPrivilegesTask();
                    break;
                default:
                    break;
            }

            m_oBatchItems = new Dictionary<string, List<AStudioRemoteBatchItem>>();
            m_oQueuedMarkup = null;

            // Saved page positions from the previous visit are loaded before
            // StartMainDownloadThread can read m_oPagePositions.
            UpdateSessionPosition();

            // Taken under the static lock, so this waits while any session's download thread is
            // running and no download can see half-built panels.
            lock (s_oLock)
            {
                m_oAttendees = new SessionAttendees(this);
                m_oDocuments = new SessionDocuments(this);
                m_oHistory = new SessionHistory(this);
                m_oPanels = new List<ASessionPanel>();
                m_oPanels.Add(m_oAttendees);
                m_oPanels.Add(m_oDocuments);
                m_oPanels.Add(m_oHistory);

                foreach (var panel in m_oPanels)
                {
                    // An alert from any panel starts the title flash through AlertFlashEvent.
                    panel.AlertEvent += AlertFlashEvent;
                }
            }


            m_oFlashTimer = new System.Windows.Forms.Timer();
            // Each tick flips m_bFlash, so one full on-off blink takes two ticks, which is one
            // second.
            m_oFlashTimer.Interval = 500;
            m_oFlashTimer.Tick += FlashTimer_Tick;
            m_bFlash = false;

            // A fresh source for each session, so a cancel in one session does not reach another
            // session's transfers.
            m_oCancellation = new CancellationTokenSource();

            // Every handler attached from here on is detached in Close. Without Close, these
            // long-lived editor and client events keep calling into the session.
            Redline.Core.Documents.OnAnnotation3DUpdate2DMarkupMode += Documents_OnAnnotation3DUpdate2DMarkupMode;
            Redline.Core.Documents.OnAnnotation3DBeforeAddView += Documents_OnAnnotation3DBeforeAddView;
            Redline.Core.Documents.OnDocClose += Documents_OnDocClose;
            Redline.Core.Documents.OnDocClosed += Documents_OnDocClosed;
            Redline.Core.Documents.OnAnnotationAdd += Documents_OnAnnotationAdd;
            Redline.Core.Documents.OnAnnotationUpdate += Documents_OnAnnotationUpdate;
            Redline.Core.Documents.OnAnnotationDelete += Documents_OnAnnotationDelete;
            Redline.Core.Documents.OnAnnotationParentUpdate += Documents_OnAnnotationParentUpdate;
            Redline.Core.Documents.OnSequencesUpdated += Documents_OnSequencesUpdated;
            Redline.Core.BatchAnnotationManager.OnEndBatch += BatchAnnotationManager_OnEndBatch;
            Redline.Core.Documents.OnRemoteDocumentAnnotationsRebuild += Documents_OnRemoteDocumentAnnotationsRebuild;
            Redline.Core.InputManager.OnAfterInteractionModeSwitch += InputManager_OnAfterInteractionModeSwitch;

            StudioManager.Client.MarkupNotificationEvent += StudioClient_OnMarkupNotification;
            StudioManager.Client.MarkupBatchNotificationEvent += StudioClient_OnMarkupBatchNotification;
            StudioManager.Client.MarkupOrderUpdateNotificationEvent += StudioClient_OnMarkupOrderUpdateNotification;
            StudioManager.Client.PopupUpdateNotificationEvent += StudioClient_OnPopupUpdateNotification;
            StudioManager.Client.OnSequencesNotify += StudioClient_OnSequencesNotify;
            StudioManager.Client.SessionUpdateEvent += StudioClient_OnSessionUpdate;
            StudioManager.Client.On3DViewNotify += StudioClient_On3DViewNotify;
            StudioManager.Client.OnView3DUpdate2DNotify += StudioClient_OnView3DUpdate2DNotify;

            Redline.Core.RefreshDisplay();
        }

        /// <summary>
        /// Read on each access, so a caller that reads it after CancelDownload gets the new,
        /// uncancelled token.
        /// </summary>
        public CancellationToken TransferCancelToken
        {
            get { return m_oCancellation.Token; }
        }

        /// <summary>
        /// Cancels every transfer that holds the current token, then installs a fresh source so
        /// that later transfers start uncancelled. The old source is not disposed here.
        /// </summary>
        public void CancelDownload()
        {
            m_oCancellation.Cancel();
            m_oCancellation = new CancellationTokenSource();
        }

        /// <summary>
        /// Per-session folder under the user's temp path, keyed by session ID. It holds
        /// SessionInfo.xml for SaveSessionInfoOnClose and UpdateSessionPosition.
        /// </summary>
        private string GetBaseSessionPath()
        {
            return Path.Combine(Path.GetTempPath(), "Mirilix Software", "Revu", "Studio", m_sSessionID);
        }

        /// <summary>
        /// Tells the other attendees that this user switched the 2D markup display of a 3D
        /// annotation. It sends the page position, 3D camera position and cursor position so that
        /// followers can mirror the change.
        /// </summary>
        void Documents_OnAnnotation3DUpdate2DMarkupMode(Annotation3D pAnnotation, bool pShow2DMode)
        {
            // Editor events can arrive off the UI thread. In that case the call is reposted to the
            // application thread with the same arguments and this invocation ends.
            if (Revu.Application.InvokeRequired)
            {
                Revu.Application.BeginInvoke(new Action<Annotation3D, bool>(Documents_OnAnnotation3DUpdate2DMarkupMode), pAnnotation, pShow2DMode);
                return;
            }
            
            try
            {
                DocumentContext context;

                // Only documents opened from a studio session are announced. Local files and other
                // remote document types are ignored.
                if (pAnnotation.Document.IsRemote && pAnnotation.Document.RemoteDocument is StudioRemoteDocument)
                {
                    context = Redline.Core.FindDocumentContext(pAnnotation.Document);
                    if (context == null)
                    {
                        return;
                    }
                    if (pAnnotation == null) //could not find the 3D markup annotation
                    {
                        return;
                    }
                    // Only the document in the active view is reported, because the cursor and
                    // page position are taken from that view.
                    if (Redline.Core.ActiveDocumentContext != context)
                    {
                        return;
                    }

                    ISessionDocument pSessionDocument = FindDocument(pAnnotation.Document);
                    if (pSessionDocument == null)
                    {
                        throw new FileNotFoundException();
                    }

                    int pUserID = StudioManager.Client.UserID;
                    string pSessionID = SessionID;
                    int pDocumentID = pSessionDocument.DocumentID;
                    int pPageIndex = pAnnotation.Page.Index;
                    int pAnnotationID = pAnnotation.ID;
                    // A view with no local or remote ID is sent as 0. The receiving handler in
                    // this class searches by remote ID unless that ID is 0, and then searches by
                    // the local ID instead.
                    int pViewID = pAnnotation.Scene.RenderState.CurrentView.ID ?? 0;
                    int pViewRemoteViewID = pAnnotation.Scene.RenderState.CurrentView.RemoteID ?? 0;
                    string pPagePosition = context.GetPagePosition().ToString();
                    DocumentCanvas canvas = context.DocumentCanvas;
                    // The cursor is converted from screen to canvas client coordinates and then to
                    // PDF page coordinates. It is sent as "x|y", for example "312|488".
                    Point p = canvas.PointToClient(Cursor.Position);
                    Point p2 = canvas.ScreenToPDF(p.ToBB()).ToGDI();
                    string pCursorPosition = p2.X.ToString() + "|" + p2.Y.ToString();
                    string pThreeDPosition = pAnnotation.Scene.RenderState.Get3DPosition();

                    StudioManager.Client.NotifyView3DUpdate2D(new Updated2DContextIn3DViewEventArgs(pUserID, pSessionID, pDocumentID,
                        pPageIndex, pAnnotationID, pViewID, pViewRemoteViewID, pPagePosition, pThreeDPosition, pCursorPosition, pShow2DMode));
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex.ToString());
            }
        }

        /// <summary>
        /// Uploads a newly added 3D view to the session before it is added locally. It stores the
        /// server ID on the view and announces the view so that other attendees can download it.
        /// </summary>
        void Documents_OnAnnotation3DBeforeAddView(Annotation3D pAnnotation, View3D pView)
        {
            if (pView.RemoteID.HasValue) //when markup fails to upload
            {
                return;
            }

            try
            {
                StudioRemoteDocument remoteDoc = null;
                Document doc = pAnnotation.Document;
                // Temporary documents (IsTempRemote) carry the session document they stand for
                // in RemoteDocument, as the session's own documents do.
                if (doc.IsTempRemote)
                {
                    remoteDoc = doc.RemoteDocument as StudioRemoteDocument;
                }
                else if(doc.IsRemote)
                {
                    remoteDoc = doc.RemoteDocument as StudioRemoteDocument;
                }

                // A document that is neither temporary nor remote, or whose remote document is not
                // a studio document, is not uploaded.
                if (remoteDoc == null)
                {
                    return;
                }

                ISessionDocument pSessionDocument = FindDocument(pAnnotation.Document);
                if (pSessionDocument == null)
                {
                    throw new FileNotFoundException();
                }

                int pUserID = StudioManager.Client.UserID;
                string pSessionID = SessionID;
                int pDocumentID = pSessionDocument.DocumentID;
                int pPageIndex = pAnnotation.Page.Index;
                int pAnnotationID = pAnnotation.ID;

                SceneNode pPart = null;
                if (Redline.Core.ActiveDocumentCanvas != null)
                {
                    BB3DControl pControlFind = Redline.Core.ActiveDocumentCanvas.Get3DControl(pAnnotation);
                    if (pControlFind != null)
                    {
                        pPart = pControlFind.Scene.PartGroup;
                    }
                }

                // View data is text that is zipped before upload. The zipped length is what the
                // notification reports as the size.
                string blobText = pView.GetDataStudio();
                byte[] pBlob = PDFUtil.StringToZippedByteArray(blobText);
                int viewID = UploadView(StudioWebService, pSessionID, pDocumentID, pAnnotationID, pPageIndex, pView.ExternalName, pBlob);

                // Setting RemoteID also makes any later BeforeAddView for the same view return at
                // once.
                pView.RemoteID = viewID;
                pView.RemoteAddSuccess = true;

                // The notification carries the new server view ID and the blob length, which
                // StudioClient_On3DViewNotify passes to the download.
                StudioManager.Client.Notify3DView(new Models.On3DViewNotifyEventArgs(pUserID, pSessionID, pDocumentID, pPageIndex, pAnnotationID, viewID, pBlob.Length));
            }
            catch (Exception ex)
            {
                // Any failure, including a session document that cannot be found, marks the view
                // as not added on the server and is only logged.
                pView.RemoteAddSuccess = false;
                PDFUtil.Report.Err(ex.ToString());
            }
        }

        /// <summary>
        /// Runs the upload inside a modal progress dialog that cannot be cancelled. The dialog's
        /// process callback does the work, and progress is bytes sent over total, so 300 of 1200
        /// gives 0.25.
        /// </summary>
        private static int UploadView(IStudioWebService pService, string pSessionID, int pDocumentID, int pAnnotationID, int pPageIndex, string pExternalName, byte[] pBlob)
        {
            // Stays -1 unless the process callback runs and stores the ID returned by
            // SessionViews.UploadView.
            int viewID = -1;
            
            using (var dp = new DialogProgress())
            {
                dp.Message = Resources.StrUploadMarkupResources;
                dp.Abortable = false;
                dp.ShowCancel = false;

                Action<StudioEventArgs.UploadEventArgs> uploadProgress = (pArgs) => { dp.Progress = (float)pArgs.TotalBytesUploaded/(float)pArgs.TotalBytesToUpload; };

                Action action = () =>
                {
                    viewID = SessionViews.UploadView(pService, pSessionID, pDocumentID, pAnnotationID, pPageIndex, pExternalName,
                        pBlob, uploadProgress);
                };

                dp.OnProgressProcess += (m) => { action(); };

                dp.ShowDialog(Redline.Core.ParentControl, 2000);
            }
            return viewID;
        }

        /// <summary>
        /// Handles a new 3D view from another attendee. It loads the page annotations, finds the 3D
        /// annotation by ID, downloads the view blob, then adds the view to the remote document and
        /// applies it.
        /// </summary>
        private void StudioClient_On3DViewNotify(Models.On3DViewNotifyEventArgs pArgs)
        {
            try
            {
                Document doc = SessionDocuments.FindSessionDocument(pArgs.DocumentID).Document;
                if (doc != null)
                {
                    StudioRemoteDocument remoteDoc = doc.RemoteDocument as StudioRemoteDocument;
                    Page page = doc.DocCatalog.Pages[pArgs.PageIndex];
                    // Annotations are loaded first so that the ID search below can see the page's
                    // 3D annotations.
                    page.LoadAnnotations(false);

                    List<Annotation3D> pAnnotationList = page.Annotations.OfType<Annotation3D>().ToList();
                    Annotation3D pAnnotation = pAnnotationList.Find(p => p.ID == pArgs.AnnotationID);
                    if (pAnnotation != null)
                    {
                        SessionViews.DownloadView(StudioWebService, SessionID, pArgs.DocumentID, pArgs.ViewID, pArgs.Size);
                        // The download writes to the local file name for this session and view.
                        // The view is added only if that file now exists; otherwise a missing-file
                        // error is thrown and logged.
                        if (File.Exists(SessionViews.GetLocalFileName(SessionID, pArgs.ViewID)))
                        {
                            StudioRemoteView view = remoteDoc.AddView(pArgs.PageIndex, pArgs.AnnotationID, pArgs.ViewID, SessionID, pArgs.DocumentID, pArgs.Size);
                            remoteDoc.ApplyView(view);
                        }
                        else
                        {
                            throw new FileNotFoundException(Resources.ErrMissingFile, SessionViews.GetLocalFileName(SessionID, pArgs.ViewID));
                        }
                    }
                    else
                    {
                        // An unknown annotation ID is treated as an error and is caught and logged
                        // below like the other failures.
                        throw new InvalidOperationException();
                    }
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex.ToString());
            }
        }

        /// <summary>
        /// Mirrors a 3D view change made by another attendee, but only for the attendee this user
        /// follows. Updates from everyone else are dropped.
        /// </summary>
        private void StudioClient_OnView3DUpdate2DNotify(Updated2DContextIn3DViewEventArgs pArgs)
        {
            try
            {
                if (pArgs.UserID != SessionAttendees.Followee)
                {
                    return;
                }

                // The followed attendee's position is updated before the view change, so page, 3D
                // and cursor positions stay in step.
                SessionAttendees.AttendeeUpdatePosition(new StudioEventArgs.AttendeePositionUpdateEventArgs(pArgs.UserID, pArgs.DocumentID.ToString(), pArgs.PagePosition, pArgs.ThreeDPosition, pArgs.CursorPosition));

                ISessionDocument pSessionDocument = FindDocument(pArgs.DocumentID.ToString());

                Document doc = pSessionDocument.Document;
                Page page = doc.DocCatalog.Pages[pArgs.PageIndex];
                // The 3D annotation is found by its ID among the page's annotations. That ID is
                // the same annotation ID the sender put into the event.
                Annotation3D pAnnotation = (Annotation3D)page.Annotations.Find((p) => p is Annotation3D && (p as Annotation3D).ID == pArgs.AnnotationID);

                View3D pView = null;
                if (pArgs.ViewRemoteID == 0) //remote View ID will be 0 if the ID was not updated at the time this session was registered
                {
                    pView = pAnnotation.ViewsWithDefault.Find((p) => p.ID == pArgs.ViewXRefID);
                }
                else
                {
                    pView = pAnnotation.ViewsWithDefault.Find((p) => p.RemoteID == pArgs.ViewRemoteID); //updated again since it was not updated when the session was registered
                }

                if (pView == null) // this view does not exist
                {
                    return;
                }

                // The matched view becomes the current one. If no view matched, the return above
                // leaves the current view unchanged.
                pAnnotation.Scene.SetAsCurrentView(pView, true);

                DocumentContext pDocContext = Redline.Core.FindDocumentContext(doc);
                if(pDocContext == null)
                {
                    return;
                }

                // The markup visibility change and repaint happen only for a document that is open
                // in a canvas with a live 3D control.
                BB3DControl pBB3DControl = pDocContext.DocumentCanvas.Get3DControl(pAnnotation);
                if (pBB3DControl == null)
                {
                    return;
                }
                else
                {
                    // Show2DMode from the sender decides whether 2D markups are drawn over this 3D
                    // control.
                    pBB3DControl.ShowMarkups = pArgs.Show2DMode;
                    pBB3DControl.Refresh();
                    pDocContext.DocumentCanvas.Invalidate();
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex.ToString());
            }
        }

        /// <summary>
        /// Forwards the close to the documents panel only when the session holds at least one
        /// document. The Closed handler below follows the same rule.
        /// </summary>
        private void Documents_OnDocClose(Document pDoc)
        {
            if(m_oDocuments != null && m_oDocuments.Count > 0)
            {
                m_oDocuments.oFormDocument_DocClose(pDoc);
            }
        }

        private void Documents_OnDocClosed(Document pDoc, bool pAbort)
        {
            if(m_oDocuments != null && m_oDocuments.Count > 0)
            {
                m_oDocuments.oFormDocument_OnDocClosed(pDoc);
            }
        }

        /// <summary>
        /// Announces a locally added annotation. It uploads the annotation, then posts a chat line
        /// such as "Add Cloud (needs review)" unless the line has been queued.
        /// </summary>
        private void Documents_OnAnnotationAdd(Annotation pAnnotation)
        {
            // Annotations added while the editor is queueing a batch for the document are handled
            // once, in BatchAnnotationManager_OnEndBatch. Annotations on temporary documents never
            // reach the session.
            if (Redline.Core.BatchAnnotationManager.GetQueing(pAnnotation.Document) || pAnnotation.Document.IsTemp)
            {
                return;
            }

            if (Core_AddMarkupToSession(pAnnotation))
            {
                // While the user is still typing into a free text, note, rich text or leader line,
                // the chat line waits until editing ends.
                if (MarkupQueueForChatMessage(pAnnotation))
                {
                    return;
                }


                // Popups are uploaded too but get no chat line; only markups are announced.
                if (pAnnotation is AnnotationMarkup)
                {
                    var sb = new StringBuilder();
                    sb.Append(Resources.StrAdd);
                    sb.Append(' ');
                    sb.Append(pAnnotation.DisplayText);
                    if (!string.IsNullOrEmpty(pAnnotation.Contents))
                    {
                        sb.Append(" (");
                        sb.Append(pAnnotation.Contents);
                        sb.Append(")");
                    }

                    StudioManager.Client.ChatMarkups(sb.ToString(), new HashSet<Annotation>() { pAnnotation });

                }
            }
        }

        /// <summary>
        /// Queues the markup for a later chat line when the current interaction is one that
        /// continues into text editing, and returns true when it does. A non-markup passed in is
        /// stored as null.
        /// </summary>
        private bool MarkupQueueForChatMessage(Annotation pAnnotation)
        {
            AInteraction inter = Redline.Core.InputManager.CurrentInteraction;

            if (inter is AddFreeText || inter is AddNote 
                || inter is Mirilix.Framework.View.Input.Edit.AEditRichText 
                || (inter is AddLine && (inter as AddLine).LineType == AnnotationLine.LineTypeEnum.LeaderLine))
            {
                m_oQueuedMarkup = pAnnotation as AnnotationMarkup;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sends a queued chat line once the user leaves the text-editing modes. Switching into one
        /// of the three named editing modes keeps the line waiting, and the line carries only the
        /// display text, without contents.
        /// </summary>
        void InputManager_OnAfterInteractionModeSwitch(string obj)
        {
            if (obj != "EditFreeTextContent"
                && obj != "EditLeaderLineText"
                && obj != "EditPopupContent"
                && m_oQueuedMarkup != null) //queued markups have not been processed, but the interation mode changed.
            {
                StudioManager.Client.ChatMarkups(Resources.StrAdd + " " + m_oQueuedMarkup.DisplayText, new HashSet<Annotation>() {m_oQueuedMarkup});
                m_oQueuedMarkup = null;
            }
        }


        /// <summary>
        /// Announces an edited annotation. When a markup is still queued, the first update after
        /// creation is reported as an Add, because the Add handler sent no chat line, and the queue
        /// is then cleared.
        /// </summary>
        private void Documents_OnAnnotationUpdate(Annotation pAnnotation)
        {
            if (Redline.Core.BatchAnnotationManager.GetQueing(pAnnotation.Document) || pAnnotation.Document.IsTemp)
            {
                return;
            }

            // Core_UpdateMarkupInSession returns false when the markup is unchanged on the server
            // or is not part of the session, and then nothing is announced.
            if (Core_UpdateMarkupInSession(pAnnotation) && pAnnotation is AnnotationMarkup)
            {
                string action = Resources.StrEdit;
                if (m_oQueuedMarkup != null)
                {
                    action = Resources.StrAdd;
                }

                var sb = new StringBuilder();
                sb.Append(action);
                sb.Append(" ");
                sb.Append(pAnnotation.DisplayText);
                if (!string.IsNullOrEmpty(pAnnotation.Contents))
                {
                    sb.Append(" (");
                    sb.Append(pAnnotation.Contents);
                    sb.Append(")");
                }

                StudioManager.Client.ChatMarkups(sb.ToString(), new HashSet<Annotation>(){pAnnotation});
                m_oQueuedMarkup = null;
            }
        }

        /// <summary>
        /// Deletes the markup from the session. Deleting a markup that is still queued clears the
        /// queue and posts nothing, because its Add was never announced.
        /// </summary>
        private void Documents_OnAnnotationDelete(Annotation pAnnotation)
        {
            if (Redline.Core.BatchAnnotationManager.GetQueing(pAnnotation.Document) || pAnnotation.Document.IsTemp)
            {
                return;
            }

            if (Core_DeleteMarkupInSession(pAnnotation))
            {
                if (pAnnotation == m_oQueuedMarkup)
                {
                    m_oQueuedMarkup = null;
                    return;
                }

                if (pAnnotation is AnnotationMarkup)
                {
                    StudioManager.Client.ChatMarkups(Resources.StrDelete + " " + pAnnotation.DisplayText, new HashSet<Annotation>() { pAnnotation });
                }
            }
        }

        /// <summary>
        /// Re-announces a markup whose parent link changed. Nothing is uploaded; the cached size,
        /// CRC and sort key are sent again with the ParentUpdate type.
        /// </summary>
        private void Documents_OnAnnotationParentUpdate(Annotation pAnnotation)
        {
            if (Redline.Core.BatchAnnotationManager.GetQueing(pAnnotation.Document) || pAnnotation.Document.IsTemp)
            {
                return;
            }

            ISessionDocument pSessionDocument = FindDocument(pAnnotation.Document);
            if (pSessionDocument != null)
            {
                Core_NotifyMarkupParentUpdate(pSessionDocument, pAnnotation);
            }
        }

        /// <summary>
        /// When a non-local event changes the sequences of a session document, they are uploaded
        /// and the other attendees are told to download them. Local changes return at once.
        /// </summary>
        private void Documents_OnSequencesUpdated(Document pDoc, bool pLocal)
        {
            if (pLocal)
            {
                return;
            }

            if (pDoc.IsRemote && !pDoc.IsTemp) 
            {
                foreach(ISessionDocument pDocument in SessionDocuments)
                {
                    if(pDocument.Document == pDoc)
                    {
                        pDocument.SessionSequences.UploadSequences();
                        StudioManager.Client.NotifySequences(pDocument.DocumentID);        
                        break;
                    }
                }
            }

        }

        /// <summary>
        /// Used to check if multiple markups were altered with one action. 
        /// The markup list and batch change description are obtained from the end of batch changes event.
        /// </summary>
        /// <param name="pEventList">List of annotations affected by action.</param>
        /// <param name="pDescription">The description of the action.</param>
        /// <param name="pUndo">Not used.</param>
        /// <param name="pAbort">True if change was actually an aborted change.</param>
        /// <param name="pLocal">True if annotation batch was not for the local using. (ie. This was fired by our code).</param>
        void BatchAnnotationManager_OnEndBatch(List<BatchAnnotationManager.AnnEventItem> pEventList, string pDescription, bool pUndo, bool pAbort, bool pLocal)
        {
            // Aborted batches and batches flagged as local are not sent; neither path touches the
            // server or the chat.
            if (pAbort)
            {
                return;
            }

            if (pLocal)
            {
                return;
            }


            // closeList gathers the markups named in the chat line. showAnnotation turns false
            // when the line gets queued or when a queued markup is deleted.
            var closeList = new HashSet<Annotation>();
            bool showAnnotation = true;

            // Stays -1 until every check below passes, so the finally block does nothing for an
            // empty batch, a temporary or local document, or a document outside the session.
            int documentID = -1;
            try
            {
                if (pEventList.Count == 0)
                {
                    return;
                }

                // The whole batch is taken to belong to the document of its first event.
                Document doc = pEventList[0].Annotation.Document;
                if (doc.IsTemp)
                {
                    return;
                }

                if (!doc.IsRemote)
                {
                    return;
                }

                ISessionDocument pissedDoc = FindDocument(doc);
                if (pissedDoc == null)
                {
                    return;
                }

                StudioRemoteDocument remoteDoc = doc.RemoteDocument as StudioRemoteDocument;
                if (remoteDoc == null)
                {
                    return;
                }


                documentID = remoteDoc.DocumentID;
                // A batch of one event goes out as a plain notification. Larger batches are
                // wrapped in Begin and End so that receivers buffer the events and apply them
                // together.
                if(pEventList.Count > 1)
                {
                    StudioManager.Client.NotifyMarkupBatchBegin(documentID);
                }

                BatchAnnotationManager.AnnEventItem previousEvent = null;
                foreach (BatchAnnotationManager.AnnEventItem item in pEventList)
                {
                    Annotation annot = item.Annotation;
                    switch (item.ItemType)
                    {
                        case BatchAnnotationManager.AnnEventEnum.Add:
                        {
                            Core_AddMarkupToSession(annot);
                            if (annot is AnnotationMarkup)
                            {
                                closeList.Add(annot);
                            }
                        }
                            break;
                        case BatchAnnotationManager.AnnEventEnum.Update:
                        {
                            // An Update right after the Add of the same annotation is skipped,
                            // because the Add already uploaded the annotation's current state.
                            if (previousEvent != null && previousEvent.ItemType == BatchAnnotationManager.AnnEventEnum.Add && previousEvent.Annotation == item.Annotation)
                            {
                                continue;
                            }

                            Core_UpdateMarkupInSession(annot);
                            if (annot is AnnotationMarkup && !closeList.Contains(annot))
                            {
                                closeList.Add(annot);
                            }
                        }
                            break;
                        case BatchAnnotationManager.AnnEventEnum.Delete:
                        {
                            // Deleting the queued markup drops it and suppresses the chat line for
                            // the whole batch.
                            if (m_oQueuedMarkup == annot) 
                            {
                                m_oQueuedMarkup = null;
                                showAnnotation = false; //do not include it in the chat message.
                            }

                            Core_DeleteMarkupInSession(annot);
                            // A markup added and then deleted in the same batch is left out of the
                            // chat line.
                            if (closeList.Contains(annot))
                            {
                                closeList.Remove(annot);
                            }
                        }
                            break;

                        case BatchAnnotationManager.AnnEventEnum.UpdateParent:
                        {
                            // Parent updates are only re-announced with cached values; they upload
                            // nothing.
                            Core_NotifyMarkupParentUpdate(pissedDoc, annot);
                            if (annot is AnnotationMarkup)
                            {
                                closeList.Add(annot);
                            }
                        }
                            break;
                    }
                    previousEvent = item;
                }
            }
            finally
            {
                // This block runs even when an upload throws, so an End always follows a Begin
                // that was sent.
                if (documentID >= 0)
                {
                    if (pEventList.Count > 1)
                    {
                        StudioManager.Client.NotifyMarkupBatchEnd(documentID, pAbort);
                    }

                    // A single markup, or a list that is only one group of parent and children,
                    // may still be in text editing. In that case it is queued instead of
                    // announced.
                    if (closeList.Count == 1)
                    {
                        if (MarkupQueueForChatMessage(closeList.First()))
                        {
                            showAnnotation = false;
                        }
                    }
                    else
                    {
                        Annotation groupAnnot;
                        List<AnnotationMarkup> groupItems;
                        if (AnnotationMarkup.IsGroupOnly(closeList, out groupAnnot, out groupItems) && MarkupQueueForChatMessage(groupAnnot))
                        {
                            showAnnotation = false;
                        }
                    }

                    if (showAnnotation)
                    {
                        // The editor's batch description becomes the chat text, listed with every
                        // markup left in closeList.
                        StudioManager.Client.ChatMarkups(pDescription, closeList);
                    }
                }
            }
        }


		/// <summary>
		/// Update all the markups in the current document by comparing the markup currently in the document against those in the sessions. Also works if document was taken offline.
		/// </summary>
		/// <param name="pDoc">The document to update.</param>
		/// <param name="pMessage">The message to show in the chat log.</param>
        private void Documents_OnRemoteDocumentAnnotationsRebuild(Document pDoc, string pMessage)
        {
            // Only the active document is rebuilt. Any other document returns without doing
            // anything.
            Document pActiveDoc = Redline.Core.ActiveDocument;
            if (pDoc != pActiveDoc)
            {
                return; //should not be possible
            }

            ISessionDocument pSessionDocument = FindDocument(pActiveDoc);
            if(pSessionDocument == null)
            {
                return;
            }

            // Updates all markups in the document
            StudioRemoteDocument remoteDoc = pActiveDoc.RemoteDocument as StudioRemoteDocument;
            if (remoteDoc != null)
            {
                var changedMarkupSet = new HashSet<Annotation>();
                

                try
                {
                    // The rebuild is sent as one batch. The finally block closes it and posts the
                    // chat line even if an upload throws.
                    StudioManager.Client.NotifyMarkupBatchBegin(remoteDoc.DocumentID);

                    foreach (Page page in pActiveDoc.DocCatalog.Pages)  // for each page
                    {
                        // Annotations are loaded so that the comparison covers every page, not
                        // only pages that have already been viewed.
                        page.LoadAnnotations(false);

                        int pageIndex = page.Index;

                        // The cached session markups for this page, or null when the page has
                        // none.
                        var remoteMarkupArray = remoteDoc.GetMarkupsThreadSafe(pageIndex);
                        if (remoteMarkupArray != null)
                        {
                            foreach (var cachedRemoteMarkup in remoteMarkupArray)
                            {
                                var remoteMarkup = cachedRemoteMarkup.Markup;
                                if (remoteMarkup == null)
                                {
                                    continue;
                                }

                                bool found = false;
                                foreach (Annotation markup in page.Annotations)
                                {
                                    // This assigns and tests in one step: found holds the result
                                    // of the last comparison, so it is true only when the loop
                                    // broke on a matching NameID.
                                    if (found = remoteMarkup.NameID == markup.NameID)
                                    {
                                        break;
                                    }
                                }

                                if (!found)
                                {
                                    // A session markup with no local annotation of the same NameID
                                    // was removed locally, so it is deleted from the server.
                                    Core_DeleteMarkupInSession(remoteMarkup);
                                }
                            }
                        }
                        foreach (Annotation annotation in page.Annotations)
                        {
                            AnnotationMarkup markupAnnotation = annotation as AnnotationMarkup;
                            // Only remote markups are compared. Local-only annotations and popups
                            // are skipped.
                            if (markupAnnotation == null || !markupAnnotation.IsRemote)
                            {
                                continue;
                            }

                            bool updatePopup = false;

                            StudioRemoteMarkup sessionMarkup = null;
                            bool found = false;

                            if (remoteMarkupArray != null)
                            {
                                foreach (var cachedRemoteMarkup in remoteMarkupArray)
                                {
                                    var remoteMarkup = cachedRemoteMarkup.Markup;
                                    if (remoteMarkup == null)
                                    {
                                        continue;
                                    }

                                    if (remoteMarkup.NameID == annotation.NameID)
                                    {
                                        sessionMarkup = cachedRemoteMarkup;
                                        var pCurrentPopup = sessionMarkup.Markup.Popup;
                                        var pMyPopup = markupAnnotation.Popup;
                                        // Popup state counts as changed when only one side has a
                                        // popup, or when both have one and their open state or
                                        // rectangle differ. When neither side has a popup, nothing
                                        // changes.
                                        if (pCurrentPopup != null || pMyPopup != null) //trap otherwise true
                                        {
                                            if (pCurrentPopup != null && pMyPopup != null)
                                            {
                                                updatePopup = pCurrentPopup.Open != pMyPopup.Open ||
                                                              !PDFUtil.CompareRectangle(pCurrentPopup.Rectangle, pMyPopup.Rectangle);
                                            }
                                            else
                                            {
                                                updatePopup = true;
                                            }
                                        }

                                        // The cache now points at the local annotation, so the
                                        // update below compares and uploads the annotation's
                                        // current data.
                                        sessionMarkup.Markup = markupAnnotation;
                                        
                                        found = true;
                                        break;
                                    }
                                }
                            }

                            if (found)
                            {
                                if (Core_UpdateMarkupInSession(annotation) && annotation is AnnotationMarkup) // => we added a new resource, which means the markup is changed
                                {
                                    changedMarkupSet.Add(annotation);
                                }
                            }
                            else
                            {
                                // A remote markup that is missing from the cache is added as new,
                                // and its popup, if it has one, is uploaded as well.
                                Core_AddMarkupToSession(annotation);
                                if (annotation is AnnotationMarkup)
                                {
                                    changedMarkupSet.Add(annotation);
                                }
                                updatePopup = markupAnnotation.Popup != null;
                            }

                            // A popup that is present is uploaded, and a popup that has
                            // disappeared is cleared on the server.
                            if (updatePopup)
                            {
                                if (markupAnnotation.Popup != null)
                                {
                                    Core_UpdateMarkupPopupInSession(pSessionDocument, markupAnnotation.Popup);
                                }
                                else
                                {
                                    Core_UpdateMarkupPopupInSession(markupAnnotation);
                                }
                            }
                        }
                    }
                }
                finally
                {
                    StudioManager.Client.NotifyMarkupBatchEnd(remoteDoc.DocumentID, false);
                    // The chat line uses the caller's message, or the default rebuild text when
                    // the message is null, and it lists only the markups that actually changed.
                    StudioManager.Client.ChatMarkups(pMessage ?? Resources.StrRebuild, changedMarkupSet);
                }
            }
        }

        #region Misc Core Methods
        /// <summary>
        /// Pushes updates to markup list
        /// </summary>
        /// <param name="pAnnotation">The annotation to update.</param>
        /// <returns>True if the annotation was found in the session and was updated.</returns>
        private bool Core_AddMarkupToSession(Annotation pAnnotation)
        {
            // Only non-temporary remote documents that belong to this session are uploaded; for
            // anything else the method returns false.
            Document pDoc = pAnnotation.Document;
            if (pDoc.IsRemote && !pDoc.IsTemp) // when active document is remote and is not a temp (group only) document
            {
                foreach (ISessionDocument pSessionDocument in SessionDocuments)
                {
                    if (pSessionDocument.Document == pDoc)
                    {
                        AnnotationPopup annotationPopup = pAnnotation as AnnotationPopup;
                        if (annotationPopup != null)
                        {
                            // A popup is stored as part of its parent markup, so it goes through
                            // the popup update instead of a markup upload.
                            Core_UpdateMarkupPopupInSession(pSessionDocument, annotationPopup);
                            return true;
                        }

                        AnnotationMarkup annotationMarkup = pAnnotation as AnnotationMarkup;
                        if (annotationMarkup == null)
                        {
                            return false; // everything must be a markup or a popup
                        }

                        // A null existing markup makes the upload create a new server markup and
                        // announce it as Add.
                        Core_AddMarkupToSession(annotationMarkup, pSessionDocument.DocumentID, null);
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Works like the add path, but only for markups the session already knows. An unknown
        /// markup returns false without uploading.
        /// </summary>
        private bool Core_UpdateMarkupInSession(Annotation pAnnotation)
        {
            Document pDoc = pAnnotation.Document;
            if (pDoc.IsRemote && !pDoc.IsTemp) // when active document is remote and is not a temp (group only) document
            {
                foreach (ISessionDocument pSessionDocument in SessionDocuments)
                {
                    if (pSessionDocument.Document == pDoc)
                    {
                        AnnotationPopup annotationPopup = pAnnotation as AnnotationPopup;
                        if (annotationPopup != null)
                        {
                            Core_UpdateMarkupPopupInSession(pSessionDocument, annotationPopup);
                            return true;
                        }

                        AnnotationMarkup annotationMarkup = pAnnotation as AnnotationMarkup;
                        if (annotationMarkup == null)
                        {
                            return false; // everything must be a markup or a popup
                        }

                        ISessionMarkup sessionMarkup = pSessionDocument.SessionMarkups.FindMarkup(annotationMarkup);
                        if (sessionMarkup != null)
                        {
                            // Returns false when the size and CRC match the cache and no resource
                            // changed.
                            return Core_AddMarkupToSession(annotationMarkup, pSessionDocument.DocumentID, sessionMarkup);
                        }
                        return false;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Popups and other non-markups return false. A deletion needs a session markup found for
        /// this document; otherwise the scan ends with false.
        /// </summary>
        private bool Core_DeleteMarkupInSession(Annotation pAnnotation)
        {
            if (!(pAnnotation is AnnotationMarkup))
            {
                return false;
            }

            AnnotationMarkup pMarkup = (AnnotationMarkup) pAnnotation;

            Document pDoc = pMarkup.Document;
            if (pDoc.IsRemote && !pDoc.IsTemp) // when active document is remote and is not a temp (group only) document
            {
                foreach (ISessionDocument pSessionDocument in SessionDocuments)
                {
                    if (pSessionDocument.Document == pDoc)
                    {

                        ISessionMarkup sessionMarkup = pSessionDocument.SessionMarkups.FindMarkup(pMarkup);
                        if (sessionMarkup != null)
                        {
                            return Core_DeleteMarkupFromSession(pSessionDocument, sessionMarkup, pSessionDocument.DocumentID);
                        }
                    }
                }
            }
            return false;
        }

        private bool Core_NotifyMarkupParentUpdate(ISessionDocument pSessionDocument, Annotation pAnnotation)
        {
            AnnotationMarkup pMarkup = pAnnotation as AnnotationMarkup;
            if (pMarkup == null)
            {
                return false;
            }

            Document doc = pMarkup.Document;
            if (doc.IsRemote && !doc.IsTemp && pSessionDocument != null)
            {
                ISessionMarkup sessionMarkup = pSessionDocument.SessionMarkups.FindMarkup(pMarkup);
                if (sessionMarkup != null)
                {
                    // The cached remote values are sent, so receivers see the same size and CRC
                    // and only refresh the parent relation.
                    IStudioClient studioClient = StudioManager.Client;
                    var remoteMarkup = sessionMarkup.RemoteMarkup;
                    studioClient.NotifyMarkup(CCommands.MarkupNotifyTypeEnum.ParentUpdate, sessionMarkup.MarkupID, pSessionDocument.DocumentID, remoteMarkup.PageIndex, remoteMarkup.Size, remoteMarkup.CRCString, remoteMarkup.AnnotType.ToString(), remoteMarkup.ResourceCount, remoteMarkup.SortKey);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Handles a single markup change from another attendee. It is buffered when that user has
        /// an open batch on the document; otherwise it is applied to the session document's markup
        /// list.
        /// </summary>
        private void StudioClient_OnMarkupNotification(StudioEventArgs.MarkupNotificationEventArgs pArgs)
        {
            // Uses the same key format as the batch handler, so document 12 and user 7 give
            // "12.7".
            string batchKey = pArgs.DocumentID.ToString() + "." + pArgs.UserID.ToString();
            List<AStudioRemoteBatchItem> batchList;
            if (m_oBatchItems.TryGetValue(batchKey, out batchList))
            {
                // The notify type is cast between two enums of the same name in different
                // namespaces, so their numeric values must stay aligned.
                batchList.Add(new StudioRemoteMarkupBatchItem((Mirilix.Core.Utilities.Collaboration.CCommands.MarkupNotifyTypeEnum)pArgs.NotifyType, pArgs.MarkupID, pArgs.PageNumber, pArgs.MarkupSize, pArgs.CRC, pArgs.Modified, pArgs.UserID, pArgs.Type, pArgs.ResCount, pArgs.SortKey));
                return;
            }

            ISessionDocument pSessionDocument = m_oDocuments.FindSessionDocument(pArgs.DocumentID);
            if (pSessionDocument == null)
            {
                // Notifications for documents that are not in this session are ignored.
                return;
            }

            switch (pArgs.NotifyType)
            {
                case CCommands.MarkupNotifyTypeEnum.Add:
                    pSessionDocument.SessionMarkups.AddMarkup(pArgs.MarkupID, pArgs.PageNumber, pArgs.MarkupSize, pArgs.CRC, pArgs.Modified, pArgs.UserID, pArgs.Type, pArgs.ResCount, pArgs.SortKey);
                    break;
                case CCommands.MarkupNotifyTypeEnum.Update:
                    pSessionDocument.SessionMarkups.UpdateMarkup(pArgs.MarkupID, pArgs.PageNumber, pArgs.MarkupSize, pArgs.CRC, pArgs.Modified, pArgs.UserID, pArgs.Type, pArgs.ResCount, pArgs.SortKey);
                    break;
                case CCommands.MarkupNotifyTypeEnum.Delete:
                    pSessionDocument.SessionMarkups.DeleteMarkup(pArgs.MarkupID, pArgs.PageNumber, pArgs.MarkupSize, pArgs.CRC, pArgs.Modified, pArgs.UserID, pArgs.Type, pArgs.ResCount, pArgs.SortKey);
                    break;
                case CCommands.MarkupNotifyTypeEnum.ParentUpdate:
                {
                    // A ParentUpdate carries no new data. The Markups tab is asked to reprocess
                    // the cached annotation so that its parent display refreshes.
                    ISessionMarkup sessionMarkup = pSessionDocument.SessionMarkups.FindMarkupWait(pArgs.MarkupID);
                    if (sessionMarkup != null)
                    {
                        DockTabMarkup markupTab = Redline.Core.DockTabs["Markups"] as DockTabMarkup;
                        markupTab.ProcessAnnotationUpdate(sessionMarkup.RemoteMarkup.Markup);
                    }
                }
                    break;
            }
        }

        /// <summary>
        /// Popup changes follow the same buffering rule as markup notifications, using the same
        /// document and user key.
        /// </summary>
        private void StudioClient_OnPopupUpdateNotification(StudioEventArgs.PopupUpdateNotificationEventArgs pArgs)
        {
            string batchKey = pArgs.DocumentID.ToString() + "." + pArgs.UserID.ToString();
            List<AStudioRemoteBatchItem> batchList;
            if (m_oBatchItems.TryGetValue(batchKey, out batchList))
            {
                batchList.Add(new StudioRemotePopupBatchItem(pArgs.MarkupID, pArgs.PageIndex, pArgs.Popup));
                return;
            }

            ISessionDocument pSessionDocument = m_oDocuments.FindSessionDocument(pArgs.DocumentID);
            if (pSessionDocument != null)
            {
                pSessionDocument.SessionMarkups.UpdatePopup(pArgs.UserID, pArgs.MarkupID, pArgs.PageIndex, pArgs.Popup);
            }
        }

        /// <summary>
        /// Downloads the sequences of the named document after another attendee has uploaded them.
        /// Unknown documents are ignored.
        /// </summary>
        private void StudioClient_OnSequencesNotify(int pDocumentID)
        {
            ISessionDocument pSessionDocument = m_oDocuments.FindSessionDocument(pDocumentID);
            if (pSessionDocument != null)
            {
                pSessionDocument.SessionSequences.Download();
            }
        }

        /// <summary>
        /// Begin opens a buffer for the document and user, keeping one that is already open. End
        /// closes the buffer and applies its items in one call, and an End with no open buffer is
        /// ignored.
        /// </summary>
        private void StudioClient_OnMarkupBatchNotification(StudioEventArgs.MarkupBatchNotificationEventArgs pArgs)
        {
            string batchKey = pArgs.DocumentID.ToString() + "." + pArgs.UserID.ToString();
            List<AStudioRemoteBatchItem> batchList;
            switch (pArgs.NotifyType)
            {
                case CCommands.MarkupNotifyBatchTypeEnum.Begin:
                    if (!m_oBatchItems.TryGetValue(batchKey, out batchList))
                    {
                        m_oBatchItems[batchKey] = new List<AStudioRemoteBatchItem>();
                    }
                    break;
                case CCommands.MarkupNotifyBatchTypeEnum.End:
                    if (m_oBatchItems.TryGetValue(batchKey, out batchList))
                    {
                        m_oBatchItems.Remove(batchKey);
                        ISessionDocument pSessionDocument = m_oDocuments.FindSessionDocument(pArgs.DocumentID);
                        if (pSessionDocument != null)
                        {
                            pSessionDocument.SessionMarkups.ProcessBatchMarkups(pArgs.UserID, batchList);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Applies another attendee's new markup order for one page. The markup list is rebuilt
        /// only when that document is active, but the view is refreshed whenever the document is in
        /// the session.
        /// </summary>
        private void StudioClient_OnMarkupOrderUpdateNotification(StudioEventArgs.MarkupOrderUpdateNotificationEventArgs pArgs)
        {
            ISessionDocument pSessionDocument = m_oDocuments.FindSessionDocument(pArgs.DocumentID);
            if (pSessionDocument != null)
            {
                pSessionDocument.UpdateOrder(pArgs.PageIndex, pArgs.OrderCache);
                DocumentContext context = Redline.Core.ActiveDocumentContext;
                if (context != null && context.Document == pSessionDocument.Document)
                {
                    context.DocumentCanvas.RebuildMarkupList();
                }
                Redline.Core.DoViewRefresh();
            }
        }

        /// <summary>
        /// Detaches the handlers attached in Core_AddMarkupToSession, so a closed dialog no longer
        /// calls back into the session.
        /// </summary>
        private void pDialog_OnProgressClose(DialogProgress pDialog)
        {
            if (pDialog != null)
            {
                pDialog.OnProgressProcess -= pDialog_OnProgressAddMarkup;
                pDialog.OnProgressCancel -= pDialog_OnProgressCancel;
                pDialog.OnProgressClose -= pDialog_OnProgressClose;
            }
        }

        /// <summary>
        /// Sets the flag that the chunk loops check and that Core_AddMarkupToSession reads after
        /// its dialog closes.
        /// </summary>
        private void pDialog_OnProgressCancel(DialogProgress pDialog)
        {
            m_bProgressCancel = true;
        }

        /// <summary>
        /// A server result of 0 means the markup was deleted; only then are the others told and the
        /// markup removed from the local list. Any other result returns false and keeps the local
        /// copy.
        /// </summary>
        private bool Core_DeleteMarkupFromSession(ISessionDocument pSessionDocument, ISessionMarkup pSessionMarkup, int pDocumentID)
        {
            IStudioClient studioClient = StudioManager.Client;
            IStudioWebService studioWebService = studioClient.StudioWebService;
            int result = studioWebService.DeleteMarkup(pSessionMarkup.MarkupID);
            if (result == 0)
            {
                var remoteMarkup = pSessionMarkup.RemoteMarkup;
                studioClient.NotifyMarkup(CCommands.MarkupNotifyTypeEnum.Delete, pSessionMarkup.MarkupID, pDocumentID, remoteMarkup.PageIndex, remoteMarkup.Size, remoteMarkup.CRCString, remoteMarkup.AnnotType.ToString(), remoteMarkup.ResourceCount, remoteMarkup.SortKey);
                if (pSessionDocument != null)
                {
                    pSessionDocument.SessionMarkups.DeleteMyMarkup(pSessionMarkup.MarkupID);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Uploads a popup as part of its parent markup. The popup string is
        /// "open|x|y|width|height", for example "True|72|144|180|90", with numbers written using
        /// PDFUtil.NFI, and the cache and the other attendees get the same values.
        /// </summary>
        private void Core_UpdateMarkupPopupInSession(ISessionDocument pSessionDocument, AnnotationPopup pAnnotation)
        {
            AnnotationMarkup pMarkup = pAnnotation.PopupParent;
            if (pMarkup != null && pSessionDocument != null)
            {
                ISessionMarkup sessionMarkup = pSessionDocument.SessionMarkups.FindMarkup(pMarkup);
                if (sessionMarkup != null)
                {
                    var studioClient = StudioManager.Client;

                    var studioWebService = studioClient.StudioWebService;
                    StringBuilder sb = new StringBuilder();
                    sb.Append(pAnnotation.Open.ToString());
                    sb.Append('|');
                    var rect = pAnnotation.Rect;
                    sb.Append(rect.X.ToString(PDFUtil.NFI));
                    sb.Append('|');
                    sb.Append(rect.Y.ToString(PDFUtil.NFI));
                    sb.Append('|');
                    sb.Append(rect.Width.ToString(PDFUtil.NFI));
                    sb.Append('|');
                    sb.Append(rect.Height.ToString(PDFUtil.NFI));
                    string pPopupString = sb.ToString();
                    studioWebService.UpdateMarkupPopup(sessionMarkup.MarkupID, pPopupString);

                    var remoteMarkup = sessionMarkup.RemoteMarkup;
                    remoteMarkup.UpdatePopup(pAnnotation.Open, pAnnotation.Rectangle);

                    studioClient.NotifyPopupUpdate(pSessionDocument.DocumentID, sessionMarkup.MarkupID, remoteMarkup.PageIndex, pPopupString);
                }
            }
        }

        /// <summary>
        /// Clears a markup's popup on the server by sending null, resets the cached popup to closed
        /// with an empty rectangle, and tells the other attendees.
        /// </summary>
        private void Core_UpdateMarkupPopupInSession(AnnotationMarkup pAnnotation)
        {
            if (pAnnotation != null)
            {
                ISessionDocument pSessionDocument = null;
                Document doc = pAnnotation.Document;
                foreach (ISessionDocument pDoc in SessionDocuments)
                {
                    if (pDoc.Document == doc)
                    {
                        pSessionDocument = pDoc;
                        break;
                    }
                }

                if (pSessionDocument != null)
                {
                    ISessionMarkup sessionMarkup = pSessionDocument.SessionMarkups.FindMarkup(pAnnotation);
                    if (sessionMarkup != null)
                    {
                        var studioClient = StudioManager.Client;
                        var studioWebService = studioClient.StudioWebService;
                        studioWebService.UpdateMarkupPopup(sessionMarkup.MarkupID, null);

                        var remoteMarkup = sessionMarkup.RemoteMarkup;
                        remoteMarkup.UpdatePopup(false, RectangleF.Empty.ToBB());

                        studioClient.NotifyPopupUpdate(pSessionDocument.DocumentID, sessionMarkup.MarkupID, remoteMarkup.PageIndex, null);
                    }
                }
            }
        }

        /// <summary>
        /// Runs the upload inside a modal progress dialog. The arguments go in through Tag as an
        /// object array, and the process callback replaces Tag with the bool result, which is read
        /// back after ShowDialog returns.
        /// </summary>
        private bool Core_AddMarkupToSession(AnnotationMarkup pAnnotation, int pDocumentID, ISessionMarkup pExistingMarkup)
        {
            bool result = false;

            // Setup dialog
            DialogProgress pDialog = new DialogProgress();
            pDialog.Tag = new object[] { pAnnotation, pDocumentID, pExistingMarkup };
            pDialog.OnProgressClose += pDialog_OnProgressClose;
            pDialog.OnProgressProcess += pDialog_OnProgressAddMarkup;
            pDialog.Abortable = false;
            pDialog.ShowCancel = false;
            // Reset before each upload so that an earlier cancel does not stop this one.
            m_bProgressCancel = false;
            pDialog.ShowDialog(Redline.Core.ParentControl, 2000);
            result = (bool)pDialog.Tag;
            pDialog.Dispose();
            if (m_bProgressCancel) // Shouldn't ever happen
            {
                return false;
            }

            return result;
        }

        /// <summary>
        /// Unpacks the arguments from Tag in the order they were packed: annotation, document ID,
        /// existing markup. Any exception leaves false in Tag.
        /// </summary>
        void pDialog_OnProgressAddMarkup(DialogProgress pDialog)
        {
            if (pDialog != null)
            {
                try
                {
                    object[] tag = (object[])pDialog.Tag;
                    AnnotationMarkup pAnnotation = tag[0] as AnnotationMarkup;
                    int documentID = (int)tag[1];
                    ISessionMarkup pExistingMarkup = tag[2] as ISessionMarkup;
                    pDialog.Tag = Core_AddMarkupToSession(pDialog, pAnnotation, documentID, pExistingMarkup);
                }
                catch (Exception ex)
                {                    
                    pDialog.Tag = false;
                    PDFUtil.Report.Err(ex);
                }
            }
        }

        /// <summary>
        /// Adds or updates a markup in the session.
        /// </summary>
        /// <returns>True if the markup changed and was announced to the session.</returns>
        /// <param name="pDialog">Pointer to the progress bar dialog</param>
        /// <param name="pAnnotation">Pointer to the annotation to add.</param>
        /// <param name="pDocumentID">The document associated with the session.</param>
        /// <param name="pExistingMarkup">The markup object that is being updated</param>
        private bool Core_AddMarkupToSession(DialogProgress pDialog, AnnotationMarkup pAnnotation, int pDocumentID, ISessionMarkup pExistingMarkup)
        {
            // The export data is zipped once. Its length and CRC32 identify this version of the
            // markup and let an unchanged markup skip the upload.
            var blob = PDFUtil.StringToZippedByteArray(pAnnotation.GetDataForExport());
            IStudioClient studioClient = StudioManager.Client;
            IStudioWebService studioWebService = studioClient.StudioWebService;
            try
            {
                // A session closed by Close uploads nothing.
                if (!m_bActive)
                {
                    return false;
                }
                int pBlobSize = blob.Length;
                // The same memory stream also feeds the chunked reader below.
                MemoryStream ms = new MemoryStream(blob);
                String pCRC = CRC32.CRCString(ms.ToArray());
                // -1 tells the server to create a new markup; an existing markup's ID makes the
                // server overwrite that markup instead.
                int pMarkupID = pExistingMarkup == null ? -1 : pExistingMarkup.MarkupID;
                int pPageIndex = pAnnotation.Page.Index;
                String pAnnotationType = pAnnotation.TYPE.ToString();

                double pSortKey = 0;
                int pResult = 0;

                bool toUpload = true;
                // An existing markup whose cached size and CRC already match is not uploaded
                // again. Its resources are still checked below.
                if (pMarkupID != -1 && pExistingMarkup != null)
                {
                    toUpload = !pExistingMarkup.RemoteMarkup.CheckResourceUpToDate(pBlobSize, pCRC);
                }

                if (toUpload)
                {
                    if (pDialog != null)
                    {
                        pDialog.Message = Resources.StrUploading + " " + Resources.StrMarkup;
                    }

                    // A blob smaller than the upload chunk size goes up in one call, which returns
                    // the markup ID and the sort key.
                    if (blob.Length < StudioClientUtil.FILE_TRANSFER_CHUNK_SIZE_UPLOAD)
                    {
                        pMarkupID = studioWebService.UploadMarkup(m_sSessionID, pDocumentID, blob, pPageIndex, pBlobSize, pCRC, pAnnotationType, pMarkupID, out pSortKey, out pResult);
                    }
                    else
                    {

                        string pTicket = studioWebService.UploadMarkupStart(m_sSessionID, pDocumentID, pPageIndex, pBlobSize, pCRC, pAnnotationType, pMarkupID, out pResult);
                        // An empty ticket or a non-zero result means the server refused the start.
                        // pMarkupID is then set to -1, and the -1 check below reports the
                        // failure.
                        if (pTicket != String.Empty && pResult == 0)
                        {
                            // The loop reads chunk-sized blocks until the reader returns an empty
                            // array. A blob 2.5 chunks long is sent as two full chunks and one
                            // half chunk, and progress reads 0.4, 0.8 and 1.0.
                            int pTotalUploaded = 0;
                            ms.Position = 0;
                            BinaryReader reader = new BinaryReader(ms);
                            // A non-zero chunk result, a closed session or a cancel stops the
                            // loop. The ticket is then cancelled on the server and the upload
                            // returns false without an error message.
                            while (pResult == 0 && (m_bActive && !m_bProgressCancel))
                            {
                                byte[] pChunk = reader.ReadBytes(StudioClientUtil.FILE_TRANSFER_CHUNK_SIZE_UPLOAD);
                                if (pChunk == null || pChunk.Length == 0)
                                {
                                    break;
                                }
                                pResult = studioWebService.UploadMarkupChunk(pChunk, pTicket);
                                pTotalUploaded += pChunk.Length;
                                if (pDialog != null)
                                {
                                    pDialog.Progress = (float)pTotalUploaded / (float)pBlobSize;
                                }
                            }
                            if (pResult == 0 && (m_bActive && !m_bProgressCancel))
                            {
                                // Finalize returns the markup ID and the sort key assigned by the
                                // server.
                                pMarkupID = studioWebService.UploadMarkupFinalize(pTicket, out pSortKey);
                            }
                            else
                            {
                                pResult = studioWebService.UploadMarkupCancel(pTicket);
                                return false;
                            }
                        }
                        else
                        {
                            pMarkupID = -1;
                        }
                    }

                    //success - lets write the file out.
                    try
                    {
                        // The uploaded blob is also written to the local cache file named for this
                        // server host, session, user and markup. Errors while writing it are
                        // ignored.
                        if (pMarkupID != -1)
                        {
                            string pFilename = StudioRemoteMarkup.GetLocalFileName(DradeZa.APreferences.Keg.StudioURL, m_sSessionID, studioClient.UserID.ToString(), pMarkupID);
                            FileStream pFS =
                                new FileStream(pFilename, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
                            pFS.Write(blob, 0, blob.Length);
                            pFS.Close();
                        }
                    }
                    catch
                    {
                    }

                    // A failed upload undoes the local add, shows an error and throws. The outer
                    // catch logs the exception and returns false.
                    if (pMarkupID == -1)
                    {
                        pAnnotation.CancelAdd();
                        MessageBox.Show(CoreLoc.Translated.ErrFailedToUploadMarkup, Resources.StrError, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        throw new Exception("The markup failed to upload." +
                                            (pResult != 0
                                                 ? String.Format(" Error: {0}", CErrorCodes.Lookup(pResult))
                                                 : ""));
                    }

                    //success - update our cached copy of the markup
                    if (pExistingMarkup != null)
                    {
                        // The cache takes the new size, CRC and sort key only after a successful
                        // upload.
                        pExistingMarkup.RemoteMarkup.UpdateCRC(pBlobSize, pCRC, pSortKey);
                    }

                }

                // Resources are names in the document's global resource list; a null list counts
                // as zero resources.
                IList<string> pResources = pAnnotation.GlobalResList;
                int pTotalResources = (pResources == null ? 0 : pResources.Count);
                // addNew stays true when an existing markup was passed in, and that case is
                // announced as Update. A new markup sets it to false and is announced as Add.
                bool addNew = true;
                if (pExistingMarkup == null)
                {
                    addNew = false;
                    ISessionDocument pSessionDocument = m_oDocuments.FindSessionDocument(pDocumentID);
                    if (pSessionDocument != null)
                    {
                        // The new markup joins this user's local list with the current UTC time
                        // and is linked to the local annotation.
                        pExistingMarkup = pSessionDocument.SessionMarkups.AddMyMarkup(pMarkupID, pPageIndex, pBlobSize, pCRC, DateTime.UtcNow, studioClient.UserID, pAnnotationType, pTotalResources, pSortKey);
                        if (pExistingMarkup != null) //can be null
                        {
                            pExistingMarkup.RemoteMarkup.Markup = pAnnotation;
                        }
                    }
                }

                bool resourcesChanged = false;
                if (pTotalResources > 0)
                {
                    int i = 1;
                    foreach (string curRes in pResources)
                    {
                        // For the second of three resources, the dialog message reads the resource
                        // upload text followed by "(2 of 3)".
                        if (pDialog != null)
                        {
                            StringBuilder sb = new StringBuilder();
                            sb.Append(Resources.StrUploadMarkupResources);
                            sb.Append(" (");
                            sb.Append(i);
                            sb.Append(' ');
                            sb.Append(Resources.StrOf);
                            sb.Append(' ');
                            sb.Append(pTotalResources);
                            sb.Append(')');
                            pDialog.Message = sb.ToString();
                        }

                        // Any resource actually uploaded counts as a change, even when the markup
                        // blob itself was up to date.
                        if (Core_AddMarkupResourceToSession(pDialog, pDocumentID, pExistingMarkup, pAnnotation, curRes))
                        {
                            resourcesChanged = true;
                        }
                        i++;
                    }
                }


                // Server resources whose names are no longer in the annotation's list are deleted
                // one by one. A failing delete is logged and the rest continue.
                if (pExistingMarkup != null && !pAnnotation.Document.IsTemp)
                {
                    foreach (StudioRemoteMarkupResource pRes in pExistingMarkup.RemoteMarkup.Resources)
                    {
                        try
                        {
                            if (pResources == null || !pResources.Contains(pRes.Name))
                            {
                                studioWebService.DeleteMarkupResource(pRes.ResourceID);
                                pExistingMarkup.RemoteMarkup.RemoveResource(pRes);
                                resourcesChanged = true;
                            }
                        }
                        catch (Exception ex)
                        {
                            PDFUtil.Report.Err(ex);
                        }
                    }
                }

                // Nothing changed on the server, so no notification is sent and the caller sees no
                // change.
                if (addNew && toUpload == false && resourcesChanged == false) //the document was taken offline and the markup was modified
                {
                    return false;
                }

                if (addNew)
                {
                    studioClient.NotifyMarkup(CCommands.MarkupNotifyTypeEnum.Update, pMarkupID, pDocumentID, pPageIndex, pBlobSize, pCRC, pAnnotationType, pTotalResources, pSortKey);
                }
                else
                {
                    studioClient.NotifyMarkup(CCommands.MarkupNotifyTypeEnum.Add, pMarkupID, pDocumentID, pPageIndex, pBlobSize, pCRC, pAnnotationType, pTotalResources, pSortKey);
                }

                return true;
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
            return false;
        }

        /// <summary>
        /// Updates a markup resource to the session.
        /// </summary>
        /// <param name="pDialog">Pointer to the progress bar dialog</param>
        /// <param name="pDocumentID">The document associated with this markup resource.</param>
        /// <param name="pSessionMarkup">The session markup that contains this resource.</param>
        /// <param name="pAnnotation">The annotation that this resource belongs to.</param>
        /// <param name="pResourceName">The name of the resource to be uploaded.</param>
        /// <returns>True when the resource was uploaded.</returns>
        private bool Core_AddMarkupResourceToSession(DialogProgress pDialog, int pDocumentID, ISessionMarkup pSessionMarkup, AnnotationMarkup pAnnotation, string pResourceName)
        {
            IStudioClient studioClient = StudioManager.Client;
            IStudioWebService studioWebService = studioClient.StudioWebService;
            string script;
            // A resource that is missing from the document's global resource list is not uploaded,
            // and the method returns false.
            if (pAnnotation.Document.Documents.GlobalPDFRes.Get(pResourceName, out script))
            {
                try
                {
                    if (!m_bActive)
                    {
                        return true;
                    }

                    // Resources are identified the same way as markups: zipped bytes, their length
                    // and their CRC32.
                    var blob = PDFUtil.StringToZippedByteArray(script);
                    var pBlobSize = blob.Length;
                    MemoryStream ms = new MemoryStream(blob);
                    String pCRC = CRC32.CRCString(ms.ToArray());

                    int pMarkupID = pSessionMarkup.MarkupID;
                    int pPageIndex = pAnnotation.Page.Index;

                    StudioRemoteMarkupResource remoteRes = null;

                    if (pSessionMarkup != null)
                    {
                        remoteRes = pSessionMarkup.FindRemoteResource(pResourceName);
                        if (remoteRes != null)
                        {
                            // An unchanged resource is not uploaded and returns false, so it does
                            // not count as a change.
                            if (remoteRes.CheckResourceUpToDate(pBlobSize, pCRC))
                            {
                                return false;
                            }
                            
                            
                        }
                    }

                    // -1 asks the server to create the resource; an existing resource's ID makes
                    // the server update it in place.
                    int pResourceID = (remoteRes == null ? -1 : remoteRes.ResourceID);
                    int result = 0;

                    if (blob.Length < StudioClientUtil.FILE_TRANSFER_CHUNK_SIZE_UPLOAD)
                    {
                        pResourceID = studioWebService.UploadMarkupResource(m_sSessionID, pDocumentID, pMarkupID, blob, pBlobSize, pCRC, pResourceName, pResourceID, out result);
                    }
                    else
                    {
                        string pTicket = studioWebService.UploadMarkupResourceStart(m_sSessionID, pDocumentID, pMarkupID, pBlobSize, pCRC, pResourceName, pResourceID, out result);
                        if (pTicket != String.Empty && result == 0)
                        {
                            int pTotalUploaded = 0;
                            ms.Position = 0;
                            BinaryReader reader = new BinaryReader(ms);
                            // Same chunk loop as the markup upload. It ends on an empty read, and
                            // a failure, a closed session or a cancel cancels the ticket and
                            // returns false.
                            while (result == 0 && (m_bActive && !m_bProgressCancel))
                            {
                                byte[] pChunk = reader.ReadBytes(StudioClientUtil.FILE_TRANSFER_CHUNK_SIZE_UPLOAD);
                                if (pChunk == null || pChunk.Length == 0)
                                {
                                    break;
                                }
                                result = studioWebService.UploadMarkupResourceChunk(pChunk, pTicket);
                                pTotalUploaded += pChunk.Length;
                                if (pDialog != null)
                                {
                                    pDialog.Progress = (float)pTotalUploaded / (float)pBlobSize;
                                }
                            }
                            if (result == 0 && (m_bActive && !m_bProgressCancel))
                            {
                                pResourceID = studioWebService.UploadMarkupResourceFinalize(pTicket);
                            }
                            else
                            {
                                result = studioWebService.UploadMarkupResourceCancel(pTicket);
                                return false;
                            }
                        }
                    }

                    //success - lets write the file out.
                    try
                    {
                        // The blob is cached locally under the server host, session, user, markup
                        // and resource IDs. Errors while writing it are ignored.
                        if (pResourceID != -1)
                        {
                            string pFilename = StudioRemoteMarkupResource.GetLocalFileName(DradeZa.APreferences.Keg.StudioURL, m_sSessionID, studioClient.UserID.ToString(), pMarkupID, pResourceID);
                            FileStream pFS = new FileStream(pFilename, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
                            pFS.Write(blob, 0, blob.Length);
                            pFS.Close();
                        }
                    }
                    catch
                    {
                    }

                    if (pResourceID == -1)
                    {
                        pAnnotation.CancelAdd();
                        MessageBox.Show(CoreLoc.Translated.ErrFailedToUploadMarkupResource, Resources.StrError, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        throw new Exception("The markup resource failed to upload." +
                                            (result != 0
                                                 ? String.Format(" Error: {0}", CErrorCodes.Lookup(result))
                                                 : ""));
                    }

                    // A new resource is added to the session markup; an existing one only takes
                    // the new size and CRC.
                    if (remoteRes == null)
                    {
                        pSessionMarkup.AddMarkupResource(pResourceID, pBlobSize, pCRC, DateTime.UtcNow, pResourceName);
                    }
                    else
                    {
                        //success - update our cached copy of the markup resource
                        remoteRes.UpdateCrc(pBlobSize, pCRC);
                    }

                    return true;
                }
                catch (Exception ex)
                {
                    PDFUtil.Report.Err(ex);
                }
            }
            return false;
        }

        /// <summary>
        /// Builds the title context menu. Leave is always present; the host gets Copy invite and
        /// everyone else gets Copy ID; Finalize appears after a separator only for a host in a
        /// non-reader application.
        /// </summary>
        private void doMenu(object pSender, MouseEventArgs e)
        {
            List<ToolStripItem> menuItemList = new List<ToolStripItem>();

            var leaveSession = new ToolStripMenuItem(Resources.StrLeaveSession, SessionItem.ICON_SESSION_Y, new EventHandler(LeaveSession_Click));
            leaveSession.Tag = pSender;
            menuItemList.Add(leaveSession);

            if (m_bHostOfSession)
            {
                menuItemList.Add(new ToolStripMenuItem(Resources.StrCopySessionInvite, null, new EventHandler(CopyInvite_Click)));
            }
            else
            {
                menuItemList.Add(new ToolStripMenuItem(Resources.StrCopySessionID, null, new EventHandler(CopyID_Click)));
            }

            if (!Revu.Application.Reader && m_bHostOfSession)
            {
                menuItemList.Add(new ToolStripSeparator());
                menuItemList.Add(new ToolStripMenuItem(Resources.StrFinalizeSession, null, new EventHandler(FinalizeSession_Click)));
            }

            m_oContextMenu = FormsUtil.BuildContextMenu();
            m_oContextMenu.Items.AddRange(menuItemList.ToArray());
            ColorUtil.UpdateContextMenu(m_oContextMenu);

            Control pControl = pSender as Control;

            // The menu opens just below the title row that Draw recorded in m_oSessionRect.
            m_oContextMenu.Closed += m_oContextMenu_Closed;
            m_oContextMenu.Show(pControl, new Point(0, m_oSessionRect.Bottom));
        }

        private void CopyInvite_Click(object sender, EventArgs e)
        {
            CopyInvitation();
        }

        private void CopyID_Click(object sender, EventArgs e)
        {
            Clipboard.SetText(SessionID);
        }


        private void FinalizeSession_Click(object sender, EventArgs e)
        {
            DockTabStudio studioTab = Redline.Core.DockTabs["Studio"] as DockTabStudio;
            studioTab.StudioPanel.FinalizeSession();
        }

        private void LeaveSession_Click(object sender, EventArgs e)
        {
           StudioManager.Client.LeaveSession(true);
        }

        /// <summary>
        /// Records when the menu closed and drops the reference to it. The menu is disposed through
        /// BeginInvoke, so disposal runs after the close event has finished instead of inside it.
        /// </summary>
        private void m_oContextMenu_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            m_oContextMenuClosed = DateTime.Now;
            m_oContextMenu = null;
            var closedMenu = sender as ToolStripDropDown;
            if (closedMenu != null && !closedMenu.IsDisposed)
                closedMenu.BeginInvoke(new MethodInvoker(closedMenu.Dispose));
            // The Studio tab is repainted once the menu is gone.
            Redline.Core.DockTabs["Studio"].Refresh();
        }
        #endregion

        /// <summary>
        /// Moves the selected markups to the top of the active page. The session document reorders
        /// them through MoveRemoteMarkup and the canvas list is rebuilt; the new order is broadcast
        /// only when a session document was found.
        /// </summary>
        public void BringToFront()
        {
            DocumentContext context = Redline.Core.ActiveDocumentContext;
            if (context == null)
            {
                return;
            }

            int documentID = -1;
            int pageIndex = -1;
            Dictionary<int, double> orderCache = null;
            Document doc = context.Document;
            if (doc.IsRemote && !doc.IsTemp)
            {
                foreach (ISessionDocument pSessionDocument in m_oDocuments)
                {
                    if (pSessionDocument.Document == doc)
                    {
                        List<Annotation> annotations;
                        bool currentOnly = GetOrderAnnotations(context, out annotations);
                        documentID = pSessionDocument.DocumentID;
                        Page page = context.ActivePage;
                        pageIndex = page.Index;
                        // The order returned by the session document is copied into a new
                        // dictionary before it is sent.
                        orderCache = new Dictionary<int, double>(pSessionDocument.BringToFront(annotations, page, currentOnly, new StudioRemoteDocument.MoveRemoteMarkupHandler(MoveRemoteMarkup)));
                        break;
                    }
                }
            }

            // The markup list is rebuilt and the view refreshed even for a document outside the
            // session, where no order is sent.
            context.DocumentCanvas.RebuildMarkupList();
            Redline.Core.DoViewRefresh();
            if (documentID >= 0 && pageIndex >= 0 && orderCache != null)
            {
                StudioManager.Client.NotifyMarkupOrderUpdate(documentID, pageIndex, orderCache);
            }
        }

        /// <summary>
        /// Same flow as BringToFront, but through the session document's SendToBack.
        /// </summary>
        public void SendToBack()
        {
            DocumentContext context = Redline.Core.ActiveDocumentContext;
            if (context == null)
            {
                return;
            }

            int documentID = -1;
            int pageIndex = -1;
            Dictionary<int, double> orderCache = null;
            Document doc = context.Document;
            if (doc.IsRemote && !doc.IsTemp)
            {
                foreach (ISessionDocument pSessionDocument in m_oDocuments)
                {
                    if (pSessionDocument.Document == doc)
                    {
                        List<Annotation> annotations;
                        bool currentOnly = GetOrderAnnotations(context, out annotations);
                        documentID = pSessionDocument.DocumentID;
                        Page page = context.ActivePage;
                        pageIndex = page.Index;
                        orderCache = new Dictionary<int, double>(pSessionDocument.SendToBack(annotations, page, currentOnly, new StudioRemoteDocument.MoveRemoteMarkupHandler(MoveRemoteMarkup)));
                        break;
                    }
                }
            }

            context.DocumentCanvas.RebuildMarkupList();
            Redline.Core.DoViewRefresh();
            if (documentID >= 0 && pageIndex >= 0 && orderCache != null)
            {
                StudioManager.Client.NotifyMarkupOrderUpdate(documentID, pageIndex, orderCache);
            }
        }

        /// <summary>
        /// Same flow as BringToFront, moving the markups one step up through BringForward.
        /// </summary>
        public void BringForward()
        {
            DocumentContext context = Redline.Core.ActiveDocumentContext;
            if (context == null)
            {
                return;
            }

            int documentID = -1;
            int pageIndex = -1;
            Dictionary<int, double> orderCache = null;
            Document doc = context.Document;
            if (doc.IsRemote && !doc.IsTemp)
            {
                foreach (ISessionDocument pSessionDocument in m_oDocuments)
                {
                    if (pSessionDocument.Document == doc)
                    {
                        List<Annotation> annotations;
                        bool currentOnly = GetOrderAnnotations(context, out annotations);
                        documentID = pSessionDocument.DocumentID;
                        Page page = context.ActivePage;
                        pageIndex = page.Index;
                        orderCache = new Dictionary<int, double>(pSessionDocument.BringForward(annotations, page, currentOnly, new StudioRemoteDocument.MoveRemoteMarkupHandler(MoveRemoteMarkup)));
                        break;
                    }
                }
            }

            context.DocumentCanvas.RebuildMarkupList();
            Redline.Core.DoViewRefresh();
            if (documentID >= 0 && pageIndex >= 0 && orderCache != null)
            {
                StudioManager.Client.NotifyMarkupOrderUpdate(documentID, pageIndex, orderCache);
            }
        }

        /// <summary>
        /// Same flow as BringToFront, moving the markups one step down through SendBackward.
        /// </summary>
        public void SendBackward()
        {
            DocumentContext context = Redline.Core.ActiveDocumentContext;
            if (context == null)
            {
                return;
            }

            int documentID = -1;
            int pageIndex = -1;
            Dictionary<int, double> orderCache = null;
            Document doc = context.Document;
            if (doc.IsRemote && !doc.IsTemp)
            {
                foreach (ISessionDocument pSessionDocument in m_oDocuments)
                {
                    if (pSessionDocument.Document == doc)
                    {
                        List<Annotation> annotations;
                        bool currentOnly = GetOrderAnnotations(context, out annotations);
                        documentID = pSessionDocument.DocumentID;
                        Page page = context.ActivePage;
                        pageIndex = page.Index;
                        orderCache = new Dictionary<int, double>(pSessionDocument.SendBackward(annotations, page, currentOnly, new StudioRemoteDocument.MoveRemoteMarkupHandler(MoveRemoteMarkup)));
                        break;
                    }
                }
            }

            context.DocumentCanvas.RebuildMarkupList();
            Redline.Core.DoViewRefresh();
            if (documentID >= 0 && pageIndex >= 0 && orderCache != null)
            {
                StudioManager.Client.NotifyMarkupOrderUpdate(documentID, pageIndex, orderCache);
            }
        }

        /// <summary>
        /// Shift without Ctrl limits the move to the annotation under input, and the list stays
        /// null when there is none. Otherwise all active annotations are used, and the return value
        /// tells which of the two modes was chosen.
        /// </summary>
        private bool GetOrderAnnotations(DocumentContext pContext, out List<Annotation> pAnnotations)
        {
            pAnnotations = null;
            bool currentOnly = false;
            if (Redline.Core.InputManager.SHIFTDown && !Redline.Core.InputManager.CTRLDown)
            {
                currentOnly = true;
                Annotation current = Redline.Core.InputManager.CurrentInputAnnotation;
                if (current != null)
                {
                    pAnnotations = new List<Annotation>();
                    pAnnotations.Add(current);
                }
            }
            else
            {
                pAnnotations = pContext.ActiveAnnotations;
            }
            return currentOnly;
        }

        /// <summary>
        /// Passed in as the move handler. It moves one markup on the server to the target index and
        /// returns the double the server sends back; the document ID is not sent.
        /// </summary>
        private double MoveRemoteMarkup(int pDocumentID, int pMarkupID, int pTargetIndex)
        {
            IStudioClient studioClient = StudioManager.Client;
            IStudioWebService studioWebService = studioClient.StudioWebService;
            return studioWebService.MoveMarkup(pMarkupID, pTargetIndex);
        }

        /// <summary>
        /// Applies a session change from the server: permissions according to the server version,
        /// then the name, attendee restriction and email setting. It then pushes the new permission
        /// bits to every document and redraws the studio panel, the display and the Measurements
        /// tab.
        /// </summary>
        private void StudioClient_OnSessionUpdate(StudioEventArgs.SessionUpdateEventArgs pArgs)
        {
            switch (Version)
            {
                case StudioServerVersions.Version1_0:
                    Permissions = pArgs.Permissions;
                    break;
                case StudioServerVersions.Version2_0:
                    Privileges = RefreshSessionPrivilegesTask();
                    break;
            }

            m_sSessionName = pArgs.SessionName;
            m_bRestrictAttendees = pArgs.RestrictAttendees;
            m_bEmailNotification = pArgs.EmailNotifications;

            foreach (ISessionDocument pSessionDocument in m_oDocuments)
            {
                // Documents receive the packed bits, so AddDocuments does not reach them from
                // here.
                pSessionDocument.UpdatePermissions(Permissions);
            }

            Invalidate();
            Redline.Core.RefreshDisplay();

            DockTabMeasure2 measureTab = Redline.Core.DockTabs["Measurements"] as DockTabMeasure2;
            measureTab.RefreshDisplay();
            m_oDocuments.BuildSortButton();
        }

        /// <summary>
        /// Starts flashing only when the preference allows it and the timer is idle, so further
        /// alerts during a flash do not restart it.
        /// </summary>
        private void AlertFlashEvent(AlertEventArgs pArgs)
        {
            if (DradeZa.APreferences.Keg.SessionEnableFlash && !m_oFlashTimer.Enabled)
            {
                DockTabStudio studioTab = Redline.Core.DockTabs["Studio"] as DockTabStudio;
                studioTab.Alert();
                m_bFlash = true;
                m_oFlashTimer.Enabled = true;
                Invalidate();
            }
        }

        /// <summary>
        /// On each tick every panel is asked to end its alert, with no short cut, so each panel
        /// gets the call. Flashing stops when all alerts have ended or the preference has been
        /// turned off, leaving m_bFlash false.
        /// </summary>
        private void FlashTimer_Tick(object sender, EventArgs e)
        {
            m_bFlash = !m_bFlash;
            bool alertsEnded = true;
            foreach (ASessionPanel panel in m_oPanels)
            {
                if (!panel.TryEndAlert())
                {
                    alertsEnded = false;
                }
            }

            Invalidate();
            if (alertsEnded || !DradeZa.APreferences.Keg.SessionEnableFlash)
            {
                m_oFlashTimer.Enabled = false;
                m_bFlash = false;
            }
        }

        /// <summary>
        /// Splits the available height between the attendees and documents panels. With height 500
        /// and title height 20, the history anchor is 500, two title rows leave 460, and a share of
        /// 0.25 gives each panel 115.
        /// </summary>
        public void InitalLayout(int pSessionHeight, Control pParent, float pPercentAttendees, float pPercentDocuments)
        {
            // -1 marks the row sizes as not yet measured. They are measured once, from the
            // parent's font, and then reused by every session.
            if (StudioClientUtil.TITLE_HEIGHT == -1)
            {
                StudioClientUtil.TITLE_HEIGHT = DrawingUtil.GetHeaderHeightSmall(pParent.Font);
                StudioClientUtil.ROW_HEIGHT = DrawingUtil.GetHeaderHeight(pParent.Font, FormsUtil.ImageScalingSize.Height);
            }

            m_oHistory.AchorBottom = pSessionHeight;
            pSessionHeight -= StudioClientUtil.TITLE_HEIGHT;
            // A share of 1 or more is replaced with a quarter.
            if (pPercentAttendees >= 1f)
            {
                pPercentAttendees = 0.25f;
            }
            if (pPercentDocuments >= 1f)
            {
                pPercentDocuments = 0.25f;
            }

            pSessionHeight -= StudioClientUtil.TITLE_HEIGHT;
            // The remaining height never drops below three title rows; with title height 20 it
            // stays at least 60.
            if (pSessionHeight < StudioClientUtil.TITLE_HEIGHT * 3)
            {
                pSessionHeight = StudioClientUtil.TITLE_HEIGHT * 3;
            }

            m_oAttendees.Height = (int)(pSessionHeight * pPercentAttendees);
            m_oDocuments.Height = (int)(pSessionHeight * pPercentDocuments);
        }

        /// <summary>
        /// Parses the ID and scans the session documents. A non-numeric string such as "abc"
        /// returns null, and "42" matches the document whose ID is 42.
        /// </summary>
        public ISessionDocument FindDocument(string pDocumentID)
        {
            int documentID;
            if (!int.TryParse(pDocumentID, out documentID))
            {
                return null;
            }

            if (m_oDocuments != null)
            {
                foreach (ISessionDocument pSessionDocument in m_oDocuments)
                {
                    if (pSessionDocument.DocumentID == documentID)
                    {
                        return pSessionDocument;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Linear scan comparing document references. It returns null when no documents panel
        /// exists or no document matches.
        /// </summary>
        public ISessionDocument FindDocument(Document pDoc)
        {
            if (m_oDocuments != null)
            {
                foreach (ISessionDocument pSessionDocument in m_oDocuments)
                {
                    if (pSessionDocument.Document == pDoc)
                    {
                        return pSessionDocument;
                    }
                }
            }
            return null;
        }

        public bool IsDocumentPartOfSession(Document pDoc)
        {
            if (m_oDocuments != null)
            {
                foreach (ISessionDocument pSessionDocument in m_oDocuments)
                {
                    if (pSessionDocument.Document == pDoc)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Paints the gradient background, the title with session name and ID, the status label and
        /// the combo box position. The attendee and document panels follow in turn, each Draw
        /// result moving y down, with history last. A closed session paints nothing, and any
        /// exception is swallowed.
        /// </summary>
        public void Draw(Graphics pGraphics, StudioPanel pParent, Rectangle pDrawRect, ComboBox pComboBoxStatus, int pAttendeesScrollOffset, int pAttendeesScrollBarWidth, int pDocumentsScrollOffset, int pDocumentsScrollBarWidth)
        {
            try
            {
                if (!m_bActive)
                {
                    return;
                }

                int top = 0;
                // The gradient spans the title, the status row, both panels and a second title
                // row, for example 20 + 22 + 115 + 115 + 20 = 292 pixels.
                int bottom = StudioClientUtil.TITLE_HEIGHT + pComboBoxStatus.Height + m_oAttendees.Height + m_oDocuments.Height + StudioClientUtil.TITLE_HEIGHT;
                LinearGradientBrush brush = new LinearGradientBrush(new Point(0, top), new Point(0, bottom), ColorUtil.BB_COLOR_TABLE.GradientBegin, ColorUtil.BB_COLOR_TABLE.GradientEnd);
                pGraphics.FillRectangle(brush, 0, top, pDrawRect.Width, bottom - top);
                brush.Dispose();

                // Recorded here so that MouseUp and doMenu use the title rectangle from the last
                // paint.
                m_oSessionRect = new Rectangle(0, 0, pDrawRect.Width, StudioClientUtil.TITLE_HEIGHT);
                if (pDrawRect.IntersectsWith(m_oSessionRect))
                {
                    int left = DrawingUtil.BUTTON_SPACER;
                    int width = m_oSessionRect.Width - left;
                    if (width > 0)
                    {
                        Rectangle titleRect = new Rectangle(left, m_oSessionRect.Y, width, m_oSessionRect.Height);
                        DrawingUtil.DrawText(pGraphics, pParent.Font, m_sSessionName + " - " + m_sSessionID, titleRect, ColorUtil.BB_COLOR_TABLE.ForeColor, true, false);
                    }
                }

                Rectangle statusRect = new Rectangle(0, StudioClientUtil.TITLE_HEIGHT, pDrawRect.Width, pComboBoxStatus.Height + 2);
                if (pDrawRect.IntersectsWith(statusRect))
                {
                    int left = DrawingUtil.BUTTON_SPACER;
                    int width = statusRect.Width - left;
                    if (width > 0)
                    {
                        Rectangle textRect = new Rectangle(left, statusRect.Y, width, statusRect.Height);
                        DrawingUtil.DrawText(pGraphics, pParent.Font, Resources.StrStatus + Resources.StrColon, textRect, ColorUtil.BB_COLOR_TABLE.ForeColor, true, false);
                    }
                }

                pComboBoxStatus.Location = new Point(pComboBoxStatus.Left, StudioClientUtil.TITLE_HEIGHT);
                int y = StudioClientUtil.TITLE_HEIGHT + pComboBoxStatus.Height;
                y += m_oAttendees.Draw(pGraphics, pParent, y, pDrawRect, pAttendeesScrollOffset, pAttendeesScrollBarWidth);
                y += m_oDocuments.Draw(pGraphics, pParent, y, pDrawRect, pDocumentsScrollOffset, pDocumentsScrollBarWidth);
                m_oHistory.Draw(pGraphics, pParent, y, pDrawRect);
            }
            catch
            {
            }
        }

        /// <summary>
        /// A right click on the title opens the session menu and goes no further. Any other click
        /// is passed to all three panels with their scroll offsets.
        /// </summary>
        public void MouseUp(StudioPanel pParentPanel, MouseEventArgs e, int pAttendeesOffset, int pDocumentsOffset)
        {
            if (!m_bActive)
            {
                return;
            }

            if (e.Button == MouseButtons.Right && m_oSessionRect.Contains(e.Location))
            {
                doMenu(pParentPanel, e);
                return;
            }

            m_oAttendees.SessionPanelOnMouseDown(pParentPanel, e, pAttendeesOffset);
            m_oDocuments.CheckMouseUp(pParentPanel, e, pDocumentsOffset);
            m_oHistory.OnMouseDown(pParentPanel, e);
        }

        public void MouseMove(StudioPanel pPanel, MouseEventArgs e, int pAttendeesOffset, int pDocumentsOffset)
        {
            if (m_bActive)
            {
                m_oAttendees.SessionPanelOnMouseMove(pPanel, e, pAttendeesOffset);
                m_oDocuments.CheckMouseOverChanged(pPanel, e, pDocumentsOffset);
                m_oHistory.OnMouseMove(pPanel, e);
            }
        }

        public bool MouseOnSizer(Point pMousePosition)
        {
            if (m_bActive)
            {
                if (m_oAttendees.MouseOnSizer(pMousePosition))
                {
                    return true;
                }
                if (m_oDocuments.MouseOnSizer(pMousePosition))
                {
                    return true;
                }
                if (m_oHistory.MouseOnSizer(pMousePosition))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Resizes the panels while a sizer is dragged. Dragging the documents sizer grows the
        /// attendees panel by the drag distance and shrinks the documents panel unless that is at
        /// one title row or less; dragging the history sizer resizes only the documents panel. A
        /// drag that starts on the attendees sizer returns false.
        /// </summary>
        public bool MoveOnSizer(int pMaxHeight, Point pOldPoint, Point pNewPoint)
        {
            if (m_bActive && !m_oAttendees.MouseOnSizer(pOldPoint))
            {
                if (m_oDocuments.MouseOnSizer(pOldPoint))
                {
                    // A move into the last title row above the bottom is refused.
                    if (pNewPoint.Y < pMaxHeight - StudioClientUtil.TITLE_HEIGHT)
                    {
                        int delta = pNewPoint.Y - pOldPoint.Y;
                        m_oAttendees.Height += delta;
                        if (m_oDocuments.Height > StudioClientUtil.TITLE_HEIGHT)
                        {
                            m_oDocuments.Height -= delta;
                        }
                        return true;
                    }
                }
                else if (m_oHistory.MouseOnSizer(pOldPoint) && pNewPoint.Y < pMaxHeight)
                {
                    m_oDocuments.Height += pNewPoint.Y - pOldPoint.Y;
                    return true;
                }
            }
            return false;
        }

        public void MouseHover(StudioPanel pPanel, EventArgs e, Point pMousePosition, int pAttendeesOffset, int pDocumentsOffset)
        {
            if (m_bActive)
            {
                m_oAttendees.SessionPanelOnMouseHover(pPanel, e, pMousePosition, pAttendeesOffset);
                m_oDocuments.ShowToolTip(pPanel, e, pMousePosition, pDocumentsOffset);
                m_oHistory.OnMouseHover(pPanel, e, pMousePosition);
            }
        }

        /// <summary>
        /// Repaints the studio panel from any thread by reposting to the application thread.
        /// Failures, such as a missing Studio tab, are swallowed.
        /// </summary>
        public void Invalidate()
        {
            if (Revu.Application.InvokeRequired)
            {
                Revu.Application.BeginInvoke(new Action(Invalidate));
                return;
            }

            try
            {
                (Redline.Core.DockTabs["Studio"] as DockTabStudio).StudioPanel.Invalidate();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Starts one background download thread at below-normal priority for this session; a
        /// closed session starts none.
        /// </summary>
        public void StartMainDownloadThread()
        {
            if (m_bActive)
            {
                Thread thread = ThreadFactory.Create(new ThreadStart(MainDownloadThread));
                thread.Priority = ThreadPriority.BelowNormal;
                thread.Name = "Main Studio Download Thread : " + m_sSessionName + " - " + m_sSessionID;
                thread.IsBackground = true;
                thread.Start();
            }
        }

        /// <summary>
        /// Downloads every document still in Remote status. Whole passes repeat until a pass finds
        /// nothing to download, so documents that turn Remote during a pass are picked up by the
        /// next one.
        /// </summary>
        private void MainDownloadThread()
        {
            // Captured once. A CancelDownload during the run cancels this token, and the loop ends
            // at the next document it reaches.
            CancellationToken token = m_oCancellation.Token;
            // Held for the whole run, so another session's constructor or download thread waits
            // until this one finishes.
            lock (s_oLock)
            {
                try
                {
                    bool downloaded = true;
                    int count = 0;
                    while (downloaded && m_bActive)
                    {
                        downloaded = false;
                        for (int i = 0; i < m_oDocuments.Count; i++)
                        {
                            token.ThrowIfCancellationRequested();
                            ISessionDocument pSessionDocument = m_oDocuments[i];
                            if (pSessionDocument.Status == ARemoteDocument.StatusEnum.Remote)
                            {
                                // With saved positions, Download is told whether a position was
                                // saved under the document's name and is given that position, or
                                // null. The document saved as active is activated on the UI thread
                                // after its download.
                                if (m_oPagePositions != null)
                                {
                                    string pagePosition = null;
                                    m_oPagePositions.TryGetValue(pSessionDocument.Name, out pagePosition);
                                    pSessionDocument.Download(Redline.Core.ParentControl, m_oPagePositions.ContainsKey(pSessionDocument.Name), pagePosition, m_oCancellation.Token);
                                    if (pSessionDocument.Name == m_sActiveDocumentName)
                                    {
                                        Redline.Core.ParentControl.BeginInvoke(new HandlerDocument(Redline.Core.ActivateDocument), pSessionDocument.Document);
                                    }
                                }
                                else
                                {
                                    // Without saved positions, the second argument is true only
                                    // for the first document this thread downloads.
                                    pSessionDocument.Download(Redline.Core.ParentControl, count++ == 0, (string)null, m_oCancellation.Token);
                                }
                                downloaded = true;
                            }
                        }
                    }

                    // Saved positions are used only for the first full download after joining.
                    m_oPagePositions = null;
                    m_sActiveDocumentName = null;
                }
                catch (OperationCanceledException)
                {
                    // A cancelled download closes every session document and repaints.
                    foreach (ISessionDocument pSessionDocument in m_oDocuments)
                    {
                        pSessionDocument.Close();
                    }
                    Redline.Core.ParentControl.Invoke(new Handler(Invalidate));
                }
                catch (AmazonS3Exception ex)
                {
                    // Amazon S3 reports RequestTimeTooSkewed when the local clock differs too far
                    // from the server's, so the user is told to correct the system clock.
                    if (ex.ErrorCode == "RequestTimeTooSkewed")
                    {
                        Redline.Core.DoErrorMessage(Resources.StrYourSystemClockIsNotSetToTheCorrectTime);
                    }
                    Redline.Core.ParentControl.Invoke(new Handler(Invalidate));
                    PDFUtil.Report.Err(ex);
                }
                catch (Exception ex)
                {
                    Redline.Core.ParentControl.Invoke(new Handler(Invalidate));
                    PDFUtil.Report.Err(ex);
                }
            }
        }

        /// <summary>
        /// Opens a session document for a page position request. A local copy just moves to the
        /// position, a document in a transitional state is left alone, and any other status starts
        /// a background download.
        /// </summary>
        public void ForceDownload(ISessionDocument pSessionDocument, string pPagePosition, string p3DPosition, bool pFollowing)
        {
            switch (pSessionDocument.Status)
            {
                case ARemoteDocument.StatusEnum.Local:
                    pSessionDocument.SetPagePosition(pPagePosition, p3DPosition, pFollowing, true);
                    break;
                case ARemoteDocument.StatusEnum.Unknown:
                case ARemoteDocument.StatusEnum.Uploading:
                case ARemoteDocument.StatusEnum.Downloading:
                case ARemoteDocument.StatusEnum.Processing:
                case ARemoteDocument.StatusEnum.Pending:
                    break;
                default:
                    if (m_bActive)
                    {
                        Thread thread = ThreadFactory.Create(new ParameterizedThreadStart(ForceDownloadThread));
                        thread.Priority = ThreadPriority.BelowNormal;
                        thread.Name = "Forced Session Document Download Thread : " + pSessionDocument.FileName;
                        thread.IsBackground = true;
                        thread.Start(new object[] { pSessionDocument, pPagePosition, p3DPosition, pFollowing });
                    }
                    break;
            }
        }

        /// <summary>
        /// Downloads one document, then on the UI thread either moves to the requested page
        /// position or, when none was given, activates the document.
        /// </summary>
        private void ForceDownloadThread(object pArgs)
        {
            if (m_oCancellation.IsCancellationRequested)
            {
                return;
            }

            try
            {
                object[] args = pArgs as object[];
                ISessionDocument pSessionDocument = args[0] as ISessionDocument;
                string pagePosition = args[1] as string;
                string threeDPosition = args[2] as string;
                bool following = (bool)args[3];
                if (pSessionDocument == null)
                {
                    return;
                }

                // The status is checked again because it may have changed while the thread was
                // starting. Deleted documents are skipped here as well.
                switch (pSessionDocument.Status)
                {
                    case ARemoteDocument.StatusEnum.Unknown:
                    case ARemoteDocument.StatusEnum.Uploading:
                    case ARemoteDocument.StatusEnum.Downloading:
                    case ARemoteDocument.StatusEnum.Processing:
                    case ARemoteDocument.StatusEnum.Pending:
                    case ARemoteDocument.StatusEnum.Local:
                    case ARemoteDocument.StatusEnum.Deleted:
                        return;
                }

                if (pSessionDocument.Download(Redline.Core.ParentControl, true, (string)null, m_oCancellation.Token))
                {
                    if (!string.IsNullOrEmpty(pagePosition))
                    {
                        Redline.Core.ParentControl.Invoke(new HandlerStringStringBoolBool(pSessionDocument.SetPagePosition), pagePosition, threeDPosition, following, true);
                    }
                    else
                    {
                        Redline.Core.ParentControl.Invoke(new HandlerDocument(Redline.Core.ActivateDocument), pSessionDocument.Document);
                    }
                }
            }
            catch (AmazonS3Exception ex)
            {
                if (ex.ErrorCode == "RequestTimeTooSkewed")
                {
                    Redline.Core.DoErrorMessage(Resources.StrYourSystemClockIsNotSetToTheCorrectTime);
                }
                Redline.Core.ParentControl.Invoke(new Handler(Invalidate));
                PDFUtil.Report.Err(ex);
            }
            catch (Exception ex)
            {
                Redline.Core.ParentControl.Invoke(new Handler(Invalidate));
                PDFUtil.Report.Err(ex);
            }
        }

        /// <summary>
        /// Stores the list and the refresh flag, then runs the upload model in a modal progress
        /// view: the dual progress view for more than one document, the single view otherwise. The
        /// model gets the session's current cancel token.
        /// </summary>
        public void UploadDocuments(IEnumerable<Document> pDocumentList, bool pRefreshDocuments)
        {
            m_oUploadDocuments = pDocumentList;
            m_bRefreshDocuments = pRefreshDocuments;
            UploadSessionDocumentsModel model = new UploadSessionDocumentsModel(this, m_oUploadDocuments, m_oCancellation.Token);
            if (m_oUploadDocuments.Count() > 1)
            {
                using (DualProgressTaskView view = new DualProgressTaskView(model))
                {
                    view.ShowDialog(Revu.Application);
                }
            }
            else
            {
                using (ProgressTaskView view = new ProgressTaskView(model))
                {
                    view.ShowDialog(Revu.Application);
                }
            }
        }

        /// <summary>
        /// Marks the session inactive first, so that upload loops, drawing, mouse handling and new
        /// download threads stop. It then detaches every handler the constructor attached and
        /// releases the panels; errors are only logged.
        /// </summary>
        public void Close()
        {
            try
            {
                m_bActive = false;

                Redline.Core.Documents.OnAnnotation3DBeforeAddView -= Documents_OnAnnotation3DBeforeAddView;
                Redline.Core.Documents.OnDocClose -= Documents_OnDocClose;
                Redline.Core.Documents.OnDocClosed -= Documents_OnDocClosed;
                Redline.Core.Documents.OnAnnotationAdd -= Documents_OnAnnotationAdd;
                Redline.Core.Documents.OnAnnotationUpdate -= Documents_OnAnnotationUpdate;
                Redline.Core.Documents.OnAnnotationDelete -= Documents_OnAnnotationDelete;
                Redline.Core.Documents.OnAnnotationParentUpdate -= Documents_OnAnnotationParentUpdate;
                Redline.Core.Documents.OnSequencesUpdated -= Documents_OnSequencesUpdated;
                Redline.Core.BatchAnnotationManager.OnEndBatch -= BatchAnnotationManager_OnEndBatch;
                Redline.Core.Documents.OnRemoteDocumentAnnotationsRebuild -= Documents_OnRemoteDocumentAnnotationsRebuild;
                Redline.Core.InputManager.OnAfterInteractionModeSwitch -= InputManager_OnAfterInteractionModeSwitch;

                Redline.Core.Documents.OnAnnotation3DUpdate2DMarkupMode -= Documents_OnAnnotation3DUpdate2DMarkupMode;
                StudioManager.Client.On3DViewNotify -= StudioClient_On3DViewNotify;

                StudioManager.Client.MarkupNotificationEvent -= StudioClient_OnMarkupNotification;
                StudioManager.Client.MarkupBatchNotificationEvent -= StudioClient_OnMarkupBatchNotification;
                StudioManager.Client.MarkupOrderUpdateNotificationEvent -= StudioClient_OnMarkupOrderUpdateNotification;
                StudioManager.Client.PopupUpdateNotificationEvent -= StudioClient_OnPopupUpdateNotification;
                StudioManager.Client.OnSequencesNotify -= StudioClient_OnSequencesNotify;
                StudioManager.Client.SessionUpdateEvent -= StudioClient_OnSessionUpdate;
                StudioManager.Client.OnView3DUpdate2DNotify -= StudioClient_OnView3DUpdate2DNotify;

                m_oAttendees.Dispose();
                m_oDocuments.Close();
                m_oHistory.Release();

                foreach (ASessionPanel panel in m_oPanels)
                {
                    panel.AlertEvent -= AlertFlashEvent;
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
        }

        public void CopyInvitation()
        {
            // The email is added, in parentheses, only when the client is allowed to show it.
            string email = StudioManager.Client.ShowEmail ? StudioManager.Credentials.Email : String.Empty;
            if (!string.IsNullOrEmpty(email))
            {
                email = " (" + email + ")";
            }
            // The join link is built from the server host preference and the session ID.
            string link = "https://" + DradeZa.APreferences.Keg.StudioURL + "/join.html?ID=" + m_sSessionID;

            // Format arguments in order: attendee name, email part, session name, session ID, join
            // link.
            string sessionInfo = string.Format(Resources.StrStudioSessionInviteMessage, m_sAttendeeName, email, m_sSessionName, m_sSessionID, link);

            Clipboard.SetText(sessionInfo);
        }

        /// <summary>
        /// Ignored for an empty ID or a document that is not in the session. Otherwise
        /// ForceDownload decides by status what to do.
        /// </summary>
        public void ProcessPagePosition(string pDocumentID, string pPagePosition, string p3DPosition, bool pFollowing)
        {
            if (!String.IsNullOrEmpty(pDocumentID))
            {
                ISessionDocument pSessionDocument = FindDocument(pDocumentID);
                if (pSessionDocument != null)
                {
                    ForceDownload(pSessionDocument, pPagePosition, p3DPosition, pFollowing);
                }
            }
        }

        public void BuildReport()
        {
            DialogStudioReport pDialog = new DialogStudioReport();
            pDialog.SetupSessionReport(this);

            pDialog.ShowDialog(Revu.Application);
        }
        
        /// <summary>
        /// Writes SessionInfo.xml with one Document element, "name?position", for each session
        /// document open in a view, plus an Active element for the document in the active view.
        /// UpdateSessionPosition reads the file on the next join.
        /// </summary>
        public void SaveSessionInfoOnClose()
        {
            try
            {
                string sess_info = GetBaseSessionPath();
                if (!Directory.Exists(sess_info))
                {
                    Directory.CreateDirectory(sess_info);
                }
                sess_info = Path.Combine(sess_info, "SessionInfo.xml");
                FileStream fs = new FileStream(sess_info, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
                XmlTextWriter xml = new XmlTextWriter(fs, Encoding.UTF8);
                xml.Formatting = Formatting.Indented;
                xml.Indentation = 2;
                xml.WriteStartDocument();
                xml.WriteStartElement("Session");
                // The version attribute must stay 1.0, because the reader accepts only that value.
                xml.WriteAttributeString("Version", "1.0");

                DocumentContext context = Redline.Core.ActiveDocumentContext;
                Document documentToSelectFirst = null;

                foreach (ISessionDocument ssdoc in SessionDocuments)
                {
                    // Documents that are not open in any view are not written, so they get no
                    // saved position.
                    DocumentContext pDocumentContext = Redline.Core.FindDocumentContext(ssdoc.Document);
                    if (pDocumentContext != null)
                    {
                        DocumentContext.PagePosition pagePosition = pDocumentContext.GetPagePosition();
                        if (pagePosition != null)
                        {
                            xml.WriteElementString("Document", ssdoc.Name + "?" + pagePosition.ToString());
                        }
                    }

                    if (context != null)
                    {
                        if (ssdoc.Document == context.Document)
                        {
                            documentToSelectFirst = ssdoc.Document;
                        }
                    }
                }

                if (documentToSelectFirst != null)
                {
                    DocumentContext pDocumentContext = Redline.Core.FindDocumentContext(documentToSelectFirst);
                    if (pDocumentContext != null)
                    {
                        DocumentContext.PagePosition pagePosition = context.GetPagePosition();
                        if (pagePosition != null)
                        {
                            xml.WriteElementString("Active", context.Document.FileName + "?" + pagePosition.ToString());
                        }
                    }
                }

                xml.WriteEndElement();
                xml.WriteEndDocument();
                xml.Close();
                fs.Close();
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
        }

        /// <summary>
        /// Reads the file written by SaveSessionInfoOnClose into m_oPagePositions and
        /// m_sActiveDocumentName. The active name is reset to null first, and any failure is logged
        /// and leaves the positions unread or partly filled.
        /// </summary>
        private void UpdateSessionPosition()
        {
            try
            {
                m_sActiveDocumentName = null;

                string sess_info = GetBaseSessionPath();
                if (!Directory.Exists(sess_info))
                {
                    Directory.CreateDirectory(sess_info);
                }
                sess_info = Path.Combine(sess_info, "SessionInfo.xml");
                if (File.Exists(sess_info))
                {
                    XmlTextReader reader = new XmlTextReader(new StreamReader(sess_info, Encoding.UTF8));
                    reader.WhitespaceHandling = WhitespaceHandling.None;
                    // With DtdProcessing.Prohibit, a file that contains a DTD throws on load, and
                    // the catch below logs the exception.
                    reader.DtdProcessing = DtdProcessing.Prohibit;
                    reader.XmlResolver = null;
                    XmlDocument xml = new XmlDocument();
                    try
                    {
                        xml.Load(reader);
                    }
                    finally
                    {
                        reader.Close();
                    }
                    // Only a Session root element with Version 1.0 is used; any other file is
                    // ignored.
                    if (xml.DocumentElement.Name == "Session" && xml.DocumentElement.Attributes.GetNamedItem("Version").Value == "1.0")
                    {
                        m_oPagePositions = new Dictionary<string, string>();
                        XmlNodeList pNodeList = xml.DocumentElement.SelectNodes("Document");
                        if (pNodeList != null)
                        {
                            foreach (XmlNode child in pNodeList)
                            {
                                var text = child.FirstChild.Value;
                                if (!string.IsNullOrEmpty(text))
                                {
                                    // Each entry is split at '?' into name and position, so
                                    // "A.pdf?P" gives the key "A.pdf" and the position "P". A
                                    // later entry with the same name overwrites an earlier one.
                                    string[] pPair = text.Split('?');
                                    m_oPagePositions[pPair[0]] = pPair[1];
                                }
                            }
                        }

                        XmlNode pNode = xml.DocumentElement.SelectSingleNode("Active");
                        if (pNode != null)
                        {
                            string text = pNode.FirstChild.Value;
                            if (!string.IsNullOrEmpty(text))
                            {
                                string[] pPair = text.Split('?');
                                // Only the name part of the active entry is kept.
                                m_sActiveDocumentName = pPair[0];
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
        }

        /// <summary>
        /// Returns attendees first and then groups, each fetched with its own web call.
        /// </summary>
        public IEnumerable<OrganizationUnit> GetSessionOrganization()
        {
            List<OrganizationUnit> pList = new List<OrganizationUnit>();
            List<OrganizationUnit> pList1 = GetAttendeeList();
            pList.AddRange(pList1);
            List<OrganizationUnit> pList2 = GetGroupList();
            pList.AddRange(pList2);
            return pList;
        }

        /// <summary>
        /// One Group unit per server group, marked Clean so that UpdatePermissions skips it unless
        /// it is edited.
        /// </summary>
        private List<OrganizationUnit> GetGroupList()
        {
            var res = StudioWebService.GetSessionGroups(SessionID);
            List<OrganizationUnit> pList = new List<OrganizationUnit>();
            foreach (GroupNode node in res.Groups)
            {
                OrganizationUnit pUnit = new OrganizationUnit();
                pUnit.Name = node.Name;
                pUnit.Type = OrganizationUnitType.Group;
                pUnit.State = Mirilix.Studio.Client.UIState.Clean;
                pList.Add(pUnit);
            }
            return pList;
        }

        /// <summary>
        /// Attendees arrive as XML; the first node of the parsed document is taken as the listing
        /// root.
        /// </summary>
        private List<OrganizationUnit> GetAttendeeList()
        {
            string XML = StudioWebService.GetSessionAttendees(SessionID);
            XmlDocument xml = new XmlDocument();
            xml.XmlResolver = null;
            xml.LoadXml(XML);
            XmlNode node = xml.FirstChild;
            return ParseAttendeeListing(node);
        }

        /// <summary>
        /// Each AttendeeNode becomes a User unit named by the text of its Email element.
        /// </summary>
        private List<OrganizationUnit> ParseAttendeeListing(XmlNode pNode)
        {
            List<OrganizationUnit> pList = new List<OrganizationUnit>();
            XmlNodeList attendeeNodeList = pNode.SelectNodes("AttendeeNode");
            foreach (XmlNode child in attendeeNodeList)
            {
                XmlNode xDefaultName = child.SelectSingleNode("DefaultName");
                XmlNode xUserID = child.SelectSingleNode("UserID");
                XmlNode xEmail = child.SelectSingleNode("Email");
                OrganizationUnit pUnit = new OrganizationUnit();
                pUnit.Name = xEmail.InnerText;
                pUnit.Type = OrganizationUnitType.User;
                pList.Add(pUnit);
            }
            return pList;
        }

        /// <summary>
        /// Builds the permission editor's model from the first session permission entry. It holds a
        /// root unit named by the attendees label with the session-wide permissions, then one unit
        /// per group and per user, each with its own DTO and all marked Clean.
        /// </summary>
        public IDictionary<OrganizationUnit, object> GetSessionPermissions()
        {
            var res = StudioWebService.GetSessionPermissions(SessionID);
            Dictionary<OrganizationUnit, object> pList = new Dictionary<OrganizationUnit, object>();
            OrganizationUnit root = new OrganizationUnit();
            root.Name = Resources.StrAttendees;
            root.Type = OrganizationUnitType.SessionGroup;
            root.State = Mirilix.Studio.Client.UIState.Clean;
            RootSessionPermissionsDTO perm = new RootSessionPermissionsDTO();
            foreach (Permission xPer in res.SessionPermissions[0].Permissions) // this works for session "Everyone"
            {
                SessionPermissionType pSPerm = (SessionPermissionType)xPer.Type;
                // Each server permission updates the matching field of the DTO through its type.
                pSPerm.Update(perm, xPer.Allow);
            }
            pList.Add(root, perm);

            foreach (GroupPermissions gPerm in res.SessionPermissions[0].GroupPermissions)
            {
                OrganizationUnit group = new OrganizationUnit();
                group.Name = gPerm.Name;
                group.Type = OrganizationUnitType.Group;
                group.State = Mirilix.Studio.Client.UIState.Clean;
                SessionPermissionsDTO cPerm = new SessionPermissionsDTO();
                foreach (Permission xPerm in gPerm.Permissions)
                {
                    SessionPermissionType pSPerm = (SessionPermissionType)xPerm.Type;
                    pSPerm.Update(cPerm, xPerm.Allow);
                }
                pList.Add(group, cPerm);
            }
            foreach (UserPermissions uPerm in res.SessionPermissions[0].UserPermissions)
            {
                OrganizationUnit user = new OrganizationUnit();
                user.Name = uPerm.Email;
                user.Type = OrganizationUnitType.User;
                user.State = Mirilix.Studio.Client.UIState.Clean;
                SessionPermissionsDTO aPerm = new SessionPermissionsDTO();
                foreach (Permission xPerm in uPerm.Permissions)
                {
                    SessionPermissionType pSPerm = (SessionPermissionType)xPerm.Type;
                    pSPerm.Update(aPerm, xPerm.Allow);
                }
                pList.Add(user, aPerm);
            }
            return pList;
        }

        /// <summary>
        /// Sends only units marked for create, update or delete. Create and update both write the
        /// four permissions, while delete resets a group's or a user's four permissions to Default;
        /// the root session unit has no delete branch.
        /// </summary>
        public void UpdatePermissions(IDictionary<OrganizationUnit, object> pPermissions)
        {
            foreach (OrganizationUnit item in pPermissions.Keys)
            {
                switch (item.State)
                {
                    case Mirilix.Studio.Client.UIState.MarkedForCreate:
                    case Mirilix.Studio.Client.UIState.MarkedForUpdate:
                        switch (item.Type)
                        {
                            case OrganizationUnitType.SessionGroup:
                                UpdateSessionPermissions(pPermissions[item] as RootSessionPermissionsDTO);
                                break;
                            case OrganizationUnitType.Group:
                                UpdateGroupPermission(item, pPermissions[item] as SessionPermissionsDTO);
                                break;
                            case OrganizationUnitType.User:
                                UpdateUserPermission(item, pPermissions[item] as SessionPermissionsDTO);
                                break;
                        }
                        break;
                    case Mirilix.Studio.Client.UIState.MarkedForDelete:
                        switch (item.Type)
                        {
                            case OrganizationUnitType.Group:
                                DeleteGroupPermission(item);
                                break;
                            case OrganizationUnitType.User:
                                DeleteUserPermission(item);
                                break;
                        }
                        break;
                    case Mirilix.Studio.Client.UIState.Clean:
                        break;
                }
            }
        }

        /// <summary>
        /// Four separate web calls, one for each permission type.
        /// </summary>
        public void UpdateSessionPermissions(RootSessionPermissionsDTO pPermission)
        {
            StudioWebService.UpdateSessionPermission(SessionID, SessionPermissionType.SaveCopy, pPermission.SaveCopy);
            StudioWebService.UpdateSessionPermission(SessionID, SessionPermissionType.Markup, pPermission.Markup);
            StudioWebService.UpdateSessionPermission(SessionID, SessionPermissionType.PrintCopy, pPermission.PrintCopy);
            StudioWebService.UpdateSessionPermission(SessionID, SessionPermissionType.AddDocuments, pPermission.AddDocuments);
        }

        private void UpdateGroupPermission(OrganizationUnit pOU, SessionPermissionsDTO pPermission)
        {
            StudioWebService.UpdateSessionGroupPermission(SessionID, pOU.Name, SessionPermissionType.SaveCopy, pPermission.SaveCopy);
            StudioWebService.UpdateSessionGroupPermission(SessionID, pOU.Name, SessionPermissionType.Markup, pPermission.Markup);
            StudioWebService.UpdateSessionGroupPermission(SessionID, pOU.Name, SessionPermissionType.PrintCopy, pPermission.PrintCopy);
            StudioWebService.UpdateSessionGroupPermission(SessionID, pOU.Name, SessionPermissionType.AddDocuments, pPermission.AddDocuments);
        }

        private void UpdateUserPermission(OrganizationUnit pOU, SessionPermissionsDTO pPermission)
        {
            StudioWebService.UpdateSessionUserPermission(SessionID, pOU.Name, SessionPermissionType.SaveCopy, pPermission.SaveCopy);
            StudioWebService.UpdateSessionUserPermission(SessionID, pOU.Name, SessionPermissionType.Markup, pPermission.Markup);
            StudioWebService.UpdateSessionUserPermission(SessionID, pOU.Name, SessionPermissionType.PrintCopy, pPermission.PrintCopy);
            StudioWebService.UpdateSessionUserPermission(SessionID, pOU.Name, SessionPermissionType.AddDocuments, pPermission.AddDocuments);
        }

        /// <summary>
        /// Deleting a group entry means setting each of its four permissions back to Default;
        /// UpdateSessionGroupPermission is the call that does this.
        /// </summary>
        private void DeleteGroupPermission(OrganizationUnit pOU)
        {
            StudioWebService.UpdateSessionGroupPermission(SessionID, pOU.Name, SessionPermissionType.SaveCopy, PermissionSetting.Default);
            StudioWebService.UpdateSessionGroupPermission(SessionID, pOU.Name, SessionPermissionType.Markup, PermissionSetting.Default);
            StudioWebService.UpdateSessionGroupPermission(SessionID, pOU.Name, SessionPermissionType.PrintCopy, PermissionSetting.Default);
            StudioWebService.UpdateSessionGroupPermission(SessionID, pOU.Name, SessionPermissionType.AddDocuments, PermissionSetting.Default);
        }

        private void DeleteUserPermission(OrganizationUnit pOU)
        {
            StudioWebService.UpdateSessionUserPermission(SessionID, pOU.Name, SessionPermissionType.SaveCopy, PermissionSetting.Default);
            StudioWebService.UpdateSessionUserPermission(SessionID, pOU.Name, SessionPermissionType.Markup, PermissionSetting.Default);
            StudioWebService.UpdateSessionUserPermission(SessionID, pOU.Name, SessionPermissionType.PrintCopy, PermissionSetting.Default);
            StudioWebService.UpdateSessionUserPermission(SessionID, pOU.Name, SessionPermissionType.AddDocuments, PermissionSetting.Default);
        }

        /// <summary>
        /// Reads the restricted users from the single response root element of the returned XML.
        /// </summary>
        public IEnumerable<RestrictedUser> GetRestrictedUsers()
        {
            string XML = StudioWebService.GetSessionRestrictedUsers(SessionID);
            XmlDocument xml = new XmlDocument();
            xml.XmlResolver = null;
            xml.LoadXml(XML);
            XmlNode node = xml.SelectSingleNode("MirilixCollaborationResponse");
            return ParseRestrictedUsers(node);
        }

        /// <summary>
        /// Each UserNode becomes a RestrictedUser named by its Email, with its numeric Status cast
        /// to the access enum. A non-numeric status throws FormatException from int.Parse.
        /// </summary>
        private IEnumerable<RestrictedUser> ParseRestrictedUsers(XmlNode pNode)
        {
            List<RestrictedUser> pList = new List<RestrictedUser>();
            XmlNodeList pNodeList = pNode.SelectNodes("UserNode");
            foreach (XmlNode child in pNodeList)
            {
                XmlNode xEmail = child.SelectSingleNode("Email");
                XmlNode xStatus = child.SelectSingleNode("Status");
                XmlNode xName = child.SelectSingleNode("Name");
                int pState = int.Parse(xStatus.InnerText);
                RestrictedUser pUnit = new RestrictedUser();
                pUnit.Name = xEmail.InnerText;
                pUnit.Type = OrganizationUnitType.RestrictedUser;
                pUnit.State = Mirilix.Studio.Client.UIState.Clean;
                pUnit.Access = (RestrictedStatusEnum)pState;
                pList.Add(pUnit);
            }
            return pList;
        }

        /// <summary>
        /// The host is granted all four privileges. Everyone else gets the allow flags of the first
        /// user permission entry, and types that are not listed keep the DTO defaults; the server
        /// is queried in both cases.
        /// </summary>
        private SessionPrivilegesDTO RefreshSessionPrivilegesTask()
        {
            var res = StudioWebService.GetSessionPrivileges(SessionID);
            SessionPrivilegesDTO pPrivilegeInfo = new SessionPrivilegesDTO();
            if (HostOfSession) //allow all of their own sessions
            {
                pPrivilegeInfo.AddDocuments = true;
                pPrivilegeInfo.Markup = true;
                pPrivilegeInfo.Print = true;
                pPrivilegeInfo.SaveAs = true;
            }
            else
            {
                foreach (Permission xPerm in res.UserPermissions[0].Permissions)
                {
                    SessionPermissionType pSPerm = (SessionPermissionType)xPerm.Type;
                    switch (pSPerm)
                    {
                        case SessionPermissionType.Markup:
                            pPrivilegeInfo.Markup = xPerm.Allow;
                            break;
                        case SessionPermissionType.PrintCopy:
                            pPrivilegeInfo.Print = xPerm.Allow;
                            break;
                        case SessionPermissionType.SaveCopy:
                            pPrivilegeInfo.SaveAs = xPerm.Allow;
                            break;
                        case SessionPermissionType.AddDocuments:
                            pPrivilegeInfo.AddDocuments = xPerm.Allow;
                            break;
                    }
                }
            }
            return pPrivilegeInfo;
        }

        /// <summary>
        /// Replaces Privileges with a fresh copy from the server; the Permissions getter reads from
        /// it afterwards.
        /// </summary>
        public void RefreshSessionPrivileges()
        {
            Privileges = RefreshSessionPrivilegesTask();
        }

        /// <summary>
        /// Gets the project ID from the session's project document.
        /// </summary>
        /// <returns>The Session's Project ID</returns>
        public string GetProjectID()
        {
            // The project document is the session document whose source path equals that literal.
            // Without one, or when the server returns no document info, the result is null.
            var docList = SessionDocuments.ToList();
            ISessionDocument pDocument = docList.Find((p => p.SourcePath == "Studio Projects"));
            if (pDocument == null)
            {
                return null;
            }
            var remoteDoc =
                StudioManager.Client.StudioWebService.GetSessionDocumentInfo(SessionID, pDocument.DocumentID);
            if (remoteDoc != null && remoteDoc.SessionDocuments.Count > 0)
            {
                return remoteDoc.SessionDocuments[0].PublicProjectID;
            }
            return null;
        }
    }
}
