/*
 * Bridges a shared markup session between the local document model and the collaboration client,
 * in both directions. Local annotation add, update, delete, parent-update, sequence and batch
 * events become session uploads, notifications and chat lines. Client notifications for markups,
 * popups, sequences, 3D views and the followed user's 3D context are applied to the matching
 * session document. RegisterEvents must run before any client markup or popup notification
 * arrives, because it creates the per-document, per-user batch buffer those handlers read;
 * UnregisterEvents detaches the same handlers. One cached annotation, the last one added by a text
 * or freehand tool, links the add, update, delete and interaction-switch handlers so its add is
 * announced only once.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Framework;
using Mirilix.Framework.Support.Annotations;
using Mirilix.Framework.Tabs;
using Mirilix.Framework.View;
using Mirilix.Framework.View.Input;
using Mirilix.Framework.View.Input.Edit;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.PDFGraphics3D;
using DradeZa.Remote;
using DradeZa.Util;
using Mirilix.Studio.Data.ResponseObjects;
using Mirilix.Windows;
using Mirilix.Windows.Properties;
using Mirilix.Windows.View.Input.Add;
using Newtonsoft.Json;
using MarkupNotifyTypeEnum = Mirilix.Core.Utilities.Collaboration.CCommands.MarkupNotifyTypeEnum;
using MarkupNotifyBatchTypeEnum = Mirilix.Core.Utilities.Collaboration.CCommands.MarkupNotifyBatchTypeEnum;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
// ReSharper disable InconsistentNaming

namespace Mirilix.Windows.Tabs.Studio.Sessions
{
	using Markup = Mirilix.Studio.Data.ResponseObjects.Markup;
	using Redline = Mirilix.Framework.Redline;

	/// <summary>
	/// Holds no subscriptions until RegisterEvents is called, and does all of its work through the
	/// StudioSession passed to the constructor.
	/// </summary>
	public class SessionEventHandlers
	{
		#region Fields

		/// <summary>
		/// Session whose documents, uploader, attendees and ID the handlers use; it is set once in
		/// the constructor.
		/// </summary>
		private StudioSession Studio;
		/// <summary>
		/// Markup most recently added by a free-text, note, rich-text or freehand-line tool, as set
		/// by IsAddForChat. While it is set, its add chat is pending. The interaction-switch
		/// handler or the next markup update announces it as an add, and a delete clears it without
		/// any chat.
		/// </summary>
		private AnnotationMarkup mLastAnnotationAddedByTool;
		/// <summary>
		/// Buffers remote notifications between a batch Begin and End. The key is the document ID
		/// and user ID joined by a dot, so document 12 and user 7 give "12.7". The field is null
		/// until RegisterEvents creates it.
		/// </summary>
		private Dictionary<string, List<AStudioRemoteBatchItem>> mBatchArgs;

		#endregion

		#region Constructor
		public SessionEventHandlers(StudioSession studioSession)
		{
			mLastAnnotationAddedByTool = null; // Reset the detail cache
			Studio = studioSession;
		}

		#endregion

		#region Register and Unregister Event Handlers

		/// <summary>
		/// Recreates the batch buffer, so any batches still open from an earlier registration are
		/// dropped.
		/// </summary>
		public void RegisterEvents()
		{
			mBatchArgs = new Dictionary<string, List<AStudioRemoteBatchItem>>();

			Redline.Core.Documents.OnAnnotation3DUpdate2DMarkupMode += Document_Annotation3DUpdate2DMarkupMode;
			Redline.Core.Documents.OnAnnotation3DBeforeAddView += Document_Annotation3DBeforeAddView;

			Redline.Core.Documents.OnDocClose += Documents_OnDocClose;
			Redline.Core.Documents.OnDocClosed += Documents_OnDocClosed;

			Redline.Core.Documents.OnAnnotationAdd += Document_AnnotationAdded;
			Redline.Core.Documents.OnAnnotationUpdate += Document_AnnotationUpdated;
			Redline.Core.Documents.OnAnnotationDelete += Document_AnnotationDeleted;
			Redline.Core.Documents.OnAnnotationParentUpdate += Documents_OnAnnotationParentUpdate;

			Redline.Core.Documents.OnSequencesUpdated += Documents_OnSequencesUpdated;
			Redline.Core.BatchAnnotationManager.OnEndBatch += BatchAnnotationManager_OnEndBatch;

			Redline.Core.Documents.OnRemoteDocumentAnnotationsRebuild += Documents_OnRemoteDocumentAnnotationsRebuild;

			Redline.Core.InputManager.OnAfterInteractionModeSwitch += InputManager_OnAfterInteractionModeSwitch;

			StudioManager.Client.MarkupUpdatedEvent += StudioClient_MarkupUpdatedEvent;
			StudioManager.Client.MarkupBatchedEvent += StudioClient_MarkupBatchedEvent;
			StudioManager.Client.PopupUpdatedEvent += StudioClient_PopupUpdatedEvent;
			StudioManager.Client.SequencesUpdatedEvent += StudioClient_SequencesUpdatedEvent;
			StudioManager.Client.SessionUpdatedEvent += StudioClient_SessionUpdatedEvent;
			StudioManager.Client.ThreeDViewUpdatedEvent += StudioClient_ThreeDViewUpdatedEvent;
			StudioManager.Client.Updated2DContextIn3DViewEvent += StudioClient_Updated2DContextIn3DViewEvent;

			// Markup-order notifications go straight to the session's order manager rather than to
			// a handler in this class; UnregisterEvents removes the same delegate.
			StudioManager.Client.MarkupOrderUpdatedEvent += Studio.MarkupOrderManager.StudioClient_MarkupOrderUpdatedEvent;
		}

		/// <summary>
		/// Detaches every handler that RegisterEvents attached; the batch buffer is left as it is.
		/// </summary>
		public void UnregisterEvents()
		{
			Redline.Core.Documents.OnAnnotation3DBeforeAddView -= Document_Annotation3DBeforeAddView;

			Redline.Core.Documents.OnDocClose -= Documents_OnDocClose;
			Redline.Core.Documents.OnDocClosed -= Documents_OnDocClosed;

			Redline.Core.Documents.OnAnnotationAdd -= Document_AnnotationAdded;
			Redline.Core.Documents.OnAnnotationUpdate -= Document_AnnotationUpdated;
			Redline.Core.Documents.OnAnnotationDelete -= Document_AnnotationDeleted;
			Redline.Core.Documents.OnAnnotationParentUpdate -= Documents_OnAnnotationParentUpdate;

			Redline.Core.Documents.OnSequencesUpdated -= Documents_OnSequencesUpdated;
			Redline.Core.BatchAnnotationManager.OnEndBatch -= BatchAnnotationManager_OnEndBatch;

			Redline.Core.Documents.OnRemoteDocumentAnnotationsRebuild -= Documents_OnRemoteDocumentAnnotationsRebuild;

			Redline.Core.InputManager.OnAfterInteractionModeSwitch -= InputManager_OnAfterInteractionModeSwitch;

			Redline.Core.Documents.OnAnnotation3DUpdate2DMarkupMode -= Document_Annotation3DUpdate2DMarkupMode;

			StudioManager.Client.ThreeDViewUpdatedEvent -= StudioClient_ThreeDViewUpdatedEvent;
			StudioManager.Client.MarkupUpdatedEvent -= StudioClient_MarkupUpdatedEvent;
			StudioManager.Client.MarkupBatchedEvent -= StudioClient_MarkupBatchedEvent;
			StudioManager.Client.PopupUpdatedEvent -= StudioClient_PopupUpdatedEvent;
			StudioManager.Client.SequencesUpdatedEvent -= StudioClient_SequencesUpdatedEvent;
			StudioManager.Client.SessionUpdatedEvent -= StudioClient_SessionUpdatedEvent;
			StudioManager.Client.Updated2DContextIn3DViewEvent -= StudioClient_Updated2DContextIn3DViewEvent;

			StudioManager.Client.MarkupOrderUpdatedEvent -= Studio.MarkupOrderManager.StudioClient_MarkupOrderUpdatedEvent;
		}

		#endregion

		#region Document Methods

		/// <summary>
		/// Broadcasts the local user's 3D view state when the 2D markup mode of a 3D annotation is
		/// toggled. This happens only for a studio remote document shown in the active document
		/// context.
		/// </summary>
		private void Document_Annotation3DUpdate2DMarkupMode(Annotation3D annotation3D, bool value)
		{
			// This event may be thrown from a thread other than the main UI thread.
			// The proper way to address this is to invoke the call to the main thread.
			if (Revu.Application.GetInvoker().InvokeRequired)
			{
				// Re-posts itself asynchronously on the UI thread with the same arguments; the
				// off-thread call then returns without doing anything else.
				Revu.Application.GetInvoker().BeginInvoke((Action<Annotation3D, bool>) Document_Annotation3DUpdate2DMarkupMode,
					new object[] {annotation3D, value});
			}
			else
			{
				try
				{
					// Do the thing
					Annotation3D markup = annotation3D;

					if (markup.Document.IsRemote && markup.Document.RemoteDocument is StudioRemoteDocument)
					{
						DocumentContext documentContext = Redline.Core.FindDocumentContext(markup.Document);
						if (documentContext == null)
							return;

						if (markup == null)
							return;

						// Only the active document is broadcast, because the page position and
						// cursor below are read from this context's canvas.
						if (Redline.Core.ActiveDocumentContext != documentContext)
							return;

						IStudioSessionDocument tempIStudioSessionDocument = Studio.SessionDocuments.FindSessionDocument(markup.Document);
						// A remote document with no session entry is treated as an error and only
						// reported by the catch below.
						if (tempIStudioSessionDocument == null) { throw new FileNotFoundException(); }
						int pUserID = StudioManager.Client.UserID;
						string pSessionId = Studio.SessionID;
						int pDocumentId = tempIStudioSessionDocument.DocumentID;
						int pPageIndex = markup.Page.Index;
						int pAnnotationId = markup.ID;
						int? pCurrentViewID = markup.Scene.RenderState.CurrentView.ID;
						// A view without a local ID is sent as -1; for example, ID 5 gives 5 and
						// null gives -1.
						int pCurrentViewXRef = pCurrentViewID.HasValue ? pCurrentViewID.Value : -1;
						int pCurrentViewRemoteID = markup.Scene.RenderState.CurrentView.GetRemoteID();
						string pPagePosition = documentContext.GetPagePosition().ToString();
						DocumentCanvas canvas = documentContext.DocumentCanvas;
						// The global cursor position is converted to canvas client coordinates and
						// then to PDF page space, and sent as "X|Y"; for example, page point
						// (120.5, 300) becomes "120.5|300".
						BBPoint screenPoint = canvas.PointToClient(System.Windows.Forms.Cursor.Position).ToBB();
						BBPoint pagePoint = canvas.ScreenToPDF(screenPoint);
						string pCursorPosition = pagePoint.X + "|" + pagePoint.Y;
						string pThreeDPosition = markup.Scene.RenderState.Get3DPosition();

						StudioManager.Client.NotifyView3DUpdate2D(new Updated2DContextIn3DViewEventArgs(pUserID, pSessionId, pDocumentId,
							pPageIndex, pAnnotationId, pCurrentViewXRef, pCurrentViewRemoteID, pPagePosition, pThreeDPosition, pCursorPosition, value));
					}
				}
				catch (Exception ex)
				{
					// A failure is only reported; the local toggle is not undone.
					PDFUtil.Report.Err(ex.ToString());
				}
			}
		}

		/// <summary>
		/// Uploads a newly added 3D view of a studio document to the session, then tags the view
		/// with the ID the server returns. A view that already has a valid remote ID is not
		/// uploaded a second time.
		/// </summary>
		private void Document_Annotation3DBeforeAddView(Annotation3D annotation3D, View3D view)
		{
			if (view.IsValidRemoteID())
				return;

			try
			{
				// Do the thing
				StudioRemoteDocument remote = null;
				Document document = annotation3D.Document;
				// A temporary remote copy uses its real remote document. Anything that is not a
				// studio remote document ends the handler quietly.
				if (document.IsTempRemote) { remote = document.RealRemoteDocument as StudioRemoteDocument; }
				else if (document.IsRemote) { remote = document.RemoteDocument as StudioRemoteDocument; }
				if (remote == null) { return; }
				IStudioSessionDocument tempIStudioSessionDocument = Studio.SessionDocuments.FindSessionDocument(annotation3D.Document);
				if (tempIStudioSessionDocument == null) { throw new FileNotFoundException(); }
				int userID = StudioManager.Client.UserID;
				string pSessionID = Studio.SessionID;
				int pDocumentId = tempIStudioSessionDocument.DocumentID;
				int pAnnotationId = annotation3D.ID;
				int pPageIndex = annotation3D.Page.Index;
				string data3D = view.GetDataStudio();
				// The view data is compressed into one blob. That same blob is uploaded, written
				// to the local view cache and its length recorded as the view size.
				byte[] blob = PDFUtil.StringToZippedByteArray(data3D);
				// Add3DView returns the server view ID, which names the local cache file and
				// becomes the view's remote ID.
				int viewID = Studio.SessionUploader.Add3DView(new SessionViewArgs(Studio.StudioWebService, pSessionID,
					pDocumentId, pAnnotationId, pPageIndex, view.ExternalName, blob));
				SessionViews.WriteLocalFile(pSessionID, pDocumentId, viewID, blob);
				view.SetRemoteID(viewID);
				view.RemoteAddSuccess = true;
				Annotation3DView apiView = new Annotation3DView
				{
					AnnotationXRef = pAnnotationId,
					DocumentID = pDocumentId,
					Name = view.ExternalName,
					ID = viewID,
					PageIndex = pPageIndex,
					Size = blob.Length
				};
				// Records the view as pending in the uploader's cache under the uploader's email
				// and the session ID.
				Studio.SessionUploader.Cache.AddPendingDocument3DView(Studio.SessionUploader.Email, Studio.SessionID, pDocumentId, apiView);
			}
			catch (Exception ex)
			{
				// A failure at any step leaves RemoteAddSuccess false, even when an earlier step
				// such as the upload itself already succeeded.
				view.RemoteAddSuccess = false;
				PDFUtil.Report.Err(ex.ToString());
			}
		}

		/// <summary>
		/// Argument bundle for a 3D view upload. The service reference is excluded from JSON
		/// serialization, while the session, document, annotation, page, name and blob fields are
		/// included.
		/// </summary>
		public class SessionViewArgs
		{
			public SessionViewArgs(IStudioWebService pService, string pSessionID, int pDocumentID, int pAnnotationID,
				int pPageIndex, string pExternalName, byte[] pBlob)
			{
				PService = pService;
				PSessionId = pSessionID;
				PDocumentId = pDocumentID;
				PAnnotationId = pAnnotationID;
				PPageIndex = pPageIndex;
				PExternalName = pExternalName;
				PBlob = pBlob;
			}

			[JsonIgnore]
			public IStudioWebService PService;

			public string PSessionId, PExternalName;

			public int PAnnotationId, PDocumentId, PPageIndex;

			public byte[] PBlob;
		}

		#endregion

		#region User Methods

		/// <summary>
		/// Applies a 3D view added by another user. It finds the 3D annotation on the given page,
		/// downloads the view blob into the local cache, adds it to the studio remote document and
		/// applies it.
		/// </summary>
		private void StudioClient_ThreeDViewUpdatedEvent(object sender, ThreeDViewUpdatedEventArgs e)
		{
			try
			{
				// Do the thing
				IStudioSessionDocument tempIStudioSessionDocument = Studio.SessionDocuments.FindSessionDocument(e.DocumentID);
				// An unknown document ID or page index throws here and is only reported by the
				// catch.
				Document document = tempIStudioSessionDocument.Document;
				if (document == null) { return; }
				StudioRemoteDocument remote = document.RemoteDocument as StudioRemoteDocument;
				Page page = document.DocCatalog.Pages[e.PageIndex];
				// The page's annotations are loaded before the search so the 3D annotation can be
				// found in its list.
				page.LoadAnnotations(false);
				List<Annotation3D> markupList = page.Annotations.OfType<Annotation3D>().ToList();
				Annotation3D markup = markupList.Find(x => x.ID == e.AnnotationID);
				if (markup == null) { throw new InvalidOperationException(); }
				SessionViews.DownloadView(Studio.StudioWebService, Studio.SessionID, e.DocumentID, e.ViewID, e.Size);
				// The download is verified by the local cache file existing; if it is missing, the
				// view is not added and a missing-file error is reported.
				if (!File.Exists(SessionViews.GetLocalFileName(Studio.SessionID, e.ViewID)))
				{
					throw new FileNotFoundException(Resources.ErrMissingFile, SessionViews.GetLocalFileName(Studio.SessionID, e.ViewID));
				}
				StudioRemoteView view = remote.AddView(e.PageIndex, e.AnnotationID, e.ViewID, Studio.SessionID, e.DocumentID, e.Size);
				remote.ApplyView(view);
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex.ToString());
			}
		}

		/// <summary>
		/// Mirrors the followed user's 3D context, and ignores notifications from anyone else. The
		/// position goes to the attendee tracker first. The matching view is then made current in
		/// the 3D control, and 2D markups are shown or hidden as the followee had them.
		/// </summary>
		private void StudioClient_Updated2DContextIn3DViewEvent(object sender, Updated2DContextIn3DViewEventArgs e)
		{
			try
			{
				if (e.UserID != Studio.SessionAttendees.Followee)
				{
					return;
				}
				Studio.SessionAttendees.StudioClient_PositionUpdatedEvent(Studio, new PositionUpdatedEventArgs(e.UserID,
					e.DocumentID.ToString(), e.PagePosition, e.ThreeDPosition, e.CursorPosition));
				IStudioSessionDocument tempIStudioSessionDocument = Studio.SessionDocuments.FindSessionDocument(e.DocumentID);
				Document document = tempIStudioSessionDocument.Document;
				Page page = document.DocCatalog.Pages[e.PageIndex];
				Annotation3D markup = page.Annotations.Find(annot => annot is Annotation3D && (annot as Annotation3D).ID == e.AnnotationID) as Annotation3D;
				View3D view = null;
				if (e.ViewRemoteID == 0)
				{
					// This is a local view ID - that is, the AnnotationXRef. We use this when we've just
					// launched the view, and it's not been verified by the server. Once it's verified 
					// we should get the remote view ID. Until then, we need this map.
					view = markup.ViewsWithDefault.Find(p => p.ID == e.ViewXRefID && p.ID != null);
				}
				else
				{
					// Once the server has assigned an ID, views are matched on their remote ID
					// instead.
					view = markup.ViewsWithDefault.Find(p => p.GetRemoteID() == e.ViewRemoteID);
				}
				
				if (view == null) { return; } //We don't have the view, so lets not open the 3D.
				DocumentContext documentContext = Redline.Core.FindDocumentContext(document);
				if (documentContext == null)
					return;
				BB3DControl control = documentContext.DocumentCanvas.Get3DControl(markup);
				if (control == null) return;
				// Sets the view and applies the 2D mode, then repaints both the 3D control and the
				// surrounding canvas.
				control.Scene.SetAsCurrentView(view, true);
				control.ShowMarkups = e.Show2DMode;
				control.Refresh();
				documentContext.DocumentCanvas.Invalidate();						
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex.ToString());
			}
		}

		#endregion

		#region Document Handling

		private void Documents_OnDocClose(Document document)
		{
			// This event can be thrown from a thread other than the main UI thread.
			// The proper way to address this is to invoke the call to the main thread.
			if (Revu.Application.GetInvoker().InvokeRequired)
			{
				Revu.Application.GetInvoker().BeginInvoke((Action<Document>) Documents_OnDocClose, new object[] {document});
			}
			else
			{
				// Close events for any document arrive here; the session document collection
				// decides whether the document belongs to it. Nothing happens when the session has
				// no documents.
				if (Studio.SessionDocuments != null && Studio.SessionDocuments.Count > 0)
				{
					Studio.SessionDocuments.CloseSessionDocumentPage(document);
				}
			}
		}

		private void Documents_OnDocClosed(Document document, bool merged)
		{
			// Generally, a closing of a markup is kicked off by a close command, which starts from db console event.
			// This ends up running on a thread that's not the main thread, causing the app to crash when trying to
			// interact with the object model.
			if (Revu.Application.GetInvoker().InvokeRequired)
			{
				Revu.Application.GetInvoker().BeginInvoke((Action<Document, bool>) Documents_OnDocClosed, new object[] {document, merged});
			}
			else
			{
				if (Studio.SessionDocuments != null && Studio.SessionDocuments.Count > 0)
				{
					Studio.SessionDocuments.CloseSessionDocument(document);
				}               
			}
		}

		/// <summary>
		/// Uploads one locally added annotation, rebuilds the 3D tree when the annotation belongs
		/// to a 3D annotation, and posts an add chat. While the document's batch is queueing, the
		/// event is skipped, because BatchAnnotationManager_OnEndBatch handles it with the group;
		/// temp documents are never sent.
		/// </summary>
		private void Document_AnnotationAdded(Annotation annotation)
		{
			if (Redline.Core.BatchAnnotationManager.GetQueing(annotation.Document) || annotation.Document.IsTemp)
			{ return; }
			if (UploadAddedMarkup(annotation))
			{
				// Push 3D model change
				AnnotationMarkup addedMarkup = annotation as AnnotationMarkup;
				// A markup attached to a 3D annotation changes the 3D model tree, so that dock tab
				// rebuilds its views when it exists.
				if (addedMarkup != null && addedMarkup.Annotation3D != null)
				{
					DockTabModel3DTree tab3D = Redline.Core.DockTabs["3D Model tree"] as DockTabModel3DTree;
					if (tab3D != null)
					{
						tab3D.RebuildViews(null);
					}
				}
				// Do not send chat for suppressed messages
				if (IsAddForChat(annotation))
				{
					// IsAddForChat caches a tool-made add, and
					// InputManager_OnAfterInteractionModeSwitch or the next update announces it
					// later, so nothing is sent now.
					return;
				}
				if (annotation is AnnotationMarkup)
				{
					// The chat is the add text, a space and the display text, followed by the
					// contents in parentheses when present; for example, display "Cloud" with
					// contents "check" gives "<add text> Cloud (check)".
					StringBuilder sb = new StringBuilder();
					sb.Append(Resources.StrAdd);
					sb.Append(' ');
					sb.Append(annotation.DisplayText);
					if (!String.IsNullOrEmpty(annotation.Contents))
					{
						sb.Append(" (");
						sb.Append(annotation.Contents);
						sb.Append(")");
					}
					StudioManager.Client.ChatMarkups(sb.ToString(), new HashSet<Annotation> {annotation});
				}
			}
		}

		/// <summary>
		/// Determines if this event is from the active tool. If so, notification is done during the post event, after the initial add.
		/// </summary>
		/// <param name="annotation">Annotation being processed</param>
		/// <returns>True if pre-event</returns>
		private bool IsAddForChat(Annotation annotation)
		{
			// Besides answering, this caches the annotation, so a true result leaves its add chat
			// pending. A non-markup annotation is cached as null.
			AInteraction ih = Redline.Core.InputManager.CurrentInteraction;
			if (ih is AddFreeText || ih is AddNote || ih is AEditRichText
				|| (ih is AddLine && (ih as AddLine).LineType == AnnotationLine.LineTypeEnum.Freehand))
			{
				mLastAnnotationAddedByTool = annotation as AnnotationMarkup;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Sends the pending add chat once the input mode switches to anything other than the three
		/// text-content editors. While one of those editors is active, the entry stays cached, and
		/// the next markup update announces the add and clears it.
		/// </summary>
		private void InputManager_OnAfterInteractionModeSwitch(String id)
		{
			// Any top-level (i.e. parent) editor that is not handled automatically given the previously value
			// must be handled here.
			if (id != "EditFreeTextContent" && id != "EditLeaderLineText" && id != "EditPopupContent")
			{
				if (mLastAnnotationAddedByTool != null)
				{
					StudioManager.Client.ChatMarkups(Resources.StrAdd + " " + mLastAnnotationAddedByTool.DisplayText,
						new HashSet<Annotation> {mLastAnnotationAddedByTool});
					mLastAnnotationAddedByTool = null;
				}
			}
		}

		/// <summary>
		/// Uploads one locally changed annotation and posts an edit chat. Markups flagged to
		/// suppress status-update chat, and text annotations with a state model, are neither
		/// uploaded nor announced here.
		/// </summary>
		private void Document_AnnotationUpdated(Annotation annotation)
		{
			if (Redline.Core.BatchAnnotationManager.GetQueing(annotation.Document) || annotation.Document.IsTemp)
			{ return; }
			if ((annotation is AnnotationMarkup) && (annotation as AnnotationMarkup).SuppressStatusUpdateChatMessage
				|| (annotation is AnnotationText) && (annotation as AnnotationText).StateModel != null)
			{
				return;
			}
			if (UploadUpdatedMarkup(annotation))
			{
				// A popup that uploads successfully gets no chat; only markups are announced.
				if ((annotation is AnnotationMarkup) && !(annotation as AnnotationMarkup).SuppressStatusUpdateChatMessage)
				{
					string action = Resources.StrEdit;
					// While a tool add is pending, the first update is announced as an add
					// instead. The cache is then cleared so the interaction-switch handler does
					// not announce it again.
					if (mLastAnnotationAddedByTool != null)
					{
						action = Resources.StrAdd;
					}
					StringBuilder sb = new StringBuilder();
					sb.Append(action);
					sb.Append(" ");
					sb.Append(annotation.DisplayText);
					if (!String.IsNullOrEmpty(annotation.Contents))
					{
						sb.Append(" (");
						sb.Append(annotation.Contents);
						sb.Append(")");
					}
					StudioManager.Client.ChatMarkups(sb.ToString(), new HashSet<Annotation> {annotation});
					mLastAnnotationAddedByTool = null;
				}
			}
		}

		/// <summary>
		/// Removes the markup from the session. A markup whose add chat was still pending is
		/// dropped without any chat, so neither an add nor a delete is announced for it.
		/// </summary>
		private void Document_AnnotationDeleted(Annotation annotation)
		{
			if (Redline.Core.BatchAnnotationManager.GetQueing(annotation.Document) || annotation.Document.IsTemp)
			{ return; }
			if (DeleteMarkup(annotation))
			{
				if (annotation == mLastAnnotationAddedByTool)
				{
					mLastAnnotationAddedByTool = null;
					return;
				}
				if (annotation is AnnotationMarkup)
				{
					StudioManager.Client.ChatMarkups(Resources.StrDelete + " " + annotation.DisplayText, new HashSet<Annotation> {annotation});
				}
			}
		}

		/// <summary>
		/// A parent change is sent as a z-order notification through SendMarkup instead of a
		/// re-upload; documents outside the session are ignored.
		/// </summary>
		private void Documents_OnAnnotationParentUpdate(Annotation annotation)
		{
			if (Redline.Core.BatchAnnotationManager.GetQueing(annotation.Document) || annotation.Document.IsTemp)
			{ return; }
			IStudioSessionDocument sessionDocument = Studio.SessionDocuments.FindSessionDocument(annotation.Document);
			if (sessionDocument != null)
			{
				SendMarkup(sessionDocument, annotation);
			}
		}

		/// <summary>
		/// Merged updates are ignored. For a remote, non-temp document, the first session entry for
		/// it uploads its sequences and then notifies the client, which other instances of this
		/// class turn into a download in StudioClient_SequencesUpdatedEvent.
		/// </summary>
		private void Documents_OnSequencesUpdated(Document document, bool merged)
		{
			if (merged)
			{ return; }
			// Update all sequences for associated session data
			if (document.IsRemote && !document.IsTemp)
			{
				foreach (IStudioSessionDocument item in Studio.SessionDocuments)
				{
					if (item.Document == document)
					{
						item.SessionSequences.UploadSequences();
						StudioManager.Client.NotifySequences(item.DocumentID);
						break;
					}
				}
			}
		}
		
		// Use a batch for markup add/update rather than processing individually to manage
		// block actions like process links.
		private void BatchAnnotationManager_OnEndBatch(List<BatchAnnotationManager.AnnEventItem> events, String actionName,
			bool isUndoingCommand, bool merged, bool isBatchDelete)
		{
			// Merged batches and batch deletes are not handled here.
			if (merged || isBatchDelete)
			{
				return;
			}
			// chat starts true and is cleared for an empty list, a non-remote document or a
			// deleted pending tool add. The early returns for a temp document, a document outside
			// the session or a non-studio remote leave it true, so the finally block still posts
			// actionName with an empty annotation set.
			bool chat = true;
			// Uploads and the annotation set are collected across the whole batch and flushed in
			// the finally block, so whatever was gathered before an early return or exception is
			// still uploaded.
			List<MarkupUploadModel> uploads = new List<MarkupUploadModel>();
			HashSet<Annotation> annotations = new HashSet<Annotation>();
			try
			{
				if (events.Count == 0)
				{
					chat = false;
					return;
				}
				// Only the first event's document is checked and used for the whole batch.
				Document document = events[0].Annotation.Document;
				if (document.IsTemp)
				{
					return;
				}
				if (!document.IsRemote)
				{
					chat = false;
					return;
				}
				IStudioSessionDocument tempIStudioSessionDocument = Studio.SessionDocuments.FindSessionDocument(document);
				if (tempIStudioSessionDocument == null)
				{
					return;
				}
				StudioRemoteDocument remote = document.RemoteDocument as StudioRemoteDocument;
				if (remote == null)
				{
					return;
				}
				BatchAnnotationManager.AnnEventItem prevItem = null;
				foreach (BatchAnnotationManager.AnnEventItem item in events)
				{
					Annotation annotation = item.Annotation;
					switch (item.ItemType)
					{
						case BatchAnnotationManager.AnnEventEnum.Add:
							MarkupUploadModel tempChangeInfo = AddMarkup(annotation);
							if ((tempChangeInfo != null) && tempChangeInfo.UploadRequired)
							{
								uploads.Add(tempChangeInfo);
							}
							// Push 3D model change
							if (annotation is AnnotationMarkup)
							{
								annotations.Add(annotation);
							}
							break;
						case BatchAnnotationManager.AnnEventEnum.Update:
							// Suppress update of single update followed by zorder (such as T request for edit)
							if ((prevItem != null) && (prevItem.ItemType == BatchAnnotationManager.AnnEventEnum.Add) &&
								ReferenceEquals(prevItem.Annotation, item.Annotation))
							{
								// An Update directly after an Add of the same annotation object is
								// skipped, since the Add already uploads it. Because continue
								// skips the prevItem assignment, Add(A), Update(A), Update(A)
								// skips both updates, while Add(A), Update(B), Update(A) uploads A
								// twice.
								continue;
							}
							MarkupUploadModel newChangeInformation = UpdateMarkup(annotation);
							if ((newChangeInformation != null) && newChangeInformation.UploadRequired)
							{
								uploads.Add(newChangeInformation);
							}
							// Push 3D model change
							if ((annotation is AnnotationMarkup) && !annotations.Contains(annotation))
							{
								annotations.Add(annotation);
							}
							break;
						// Deleting the pending tool markup clears the cache and silences chat for
						// the whole batch. The delete is sent at once rather than collected, and
						// the markup leaves the 3D rebuild set.
						case BatchAnnotationManager.AnnEventEnum.Delete:
							if (ReferenceEquals(mLastAnnotationAddedByTool, annotation))
							{
								mLastAnnotationAddedByTool = null;
								chat = false;
							}
							DeleteMarkup(annotation);
							//Don't need to perform a view rebuild on the delete, because when the CM slides out, we'll call
							// an update to the markup, which rebuilds the views.
							if (annotations.Contains(annotation))
							{
								annotations.Remove(annotation);
							}
							break;
						case BatchAnnotationManager.AnnEventEnum.UpdateParent:
							SendMarkup(tempIStudioSessionDocument, annotation);
							// Push 3D model change
							if (annotation is AnnotationMarkup)
							{
								annotations.Add(annotation);
							}
							break;
					}
					prevItem = item;
				}
			}
			finally
			{
				// One model is uploaded singly and several go in one array call; with none, no
				// upload call is made.
				if (uploads.Count == 1)
				{
					Studio.SessionUploader.AddMarkup(uploads.Single());
				}
				else if (uploads.Count > 1)
				{
					Studio.SessionUploader.AddMarkup(uploads.ToArray());
				}
				// Cleanup and trigger 3D build
				foreach (Annotation mk in annotations)
				{
					// The 3D tree views are rebuilt once for each collected markup that is tied to
					// a 3D annotation.
					if (mk is AnnotationMarkup)
					{
						AnnotationMarkup item = mk as AnnotationMarkup;
						if (item.Annotation3D != null)
						{
							DockTabModel3DTree tab3D = Redline.Core.DockTabs["3D Model tree"] as DockTabModel3DTree;
							if (tab3D != null)
							{
								tab3D.RebuildViews(null);
							}
						}
					}
				}
				// Suppressions for add
				if (annotations.Count == 1)
				{
					// A single-markup batch from a text or freehand tool leaves its chat to the
					// pending-add path. For several markups, the parent from
					// AnnotationMarkup.IsGroupOnly is checked the same way when that call returns
					// true.
					if (IsAddForChat(annotations.First()))
					{
						chat = false;
					}
				}
				else
				{
					Annotation parent = null;
					List<AnnotationMarkup> backgrounds = null;
					if (AnnotationMarkup.IsGroupOnly(annotations, out parent, out backgrounds))
					{
						if (IsAddForChat(parent))
						{
							chat = false;
						}
					}
				}

				if (chat)
				{
					// Posts the batch's action name together with the collected markups.
					StudioManager.Client.ChatMarkups(actionName, annotations);
				}
			}
		}

		/// <summary>
		/// Reconciles the active studio document with the session after its annotations are
		/// rebuilt. Server markups missing locally are deleted, local remote markups are uploaded
		/// as updates or adds, and popups that differ are re-sent or deleted. Rebuilds for any
		/// other document are ignored.
		/// </summary>
		private void Documents_OnRemoteDocumentAnnotationsRebuild(Document document, string reason)
		{
			Document doc = Redline.Core.ActiveDocument;
			if (document != doc) return;

			IStudioSessionDocument pSessionDocument = Studio.SessionDocuments.FindSessionDocument(doc);
			if (pSessionDocument != null)
			{
				StudioRemoteDocument remote = doc.RemoteDocument as StudioRemoteDocument;
				if (remote != null)
				{
					HashSet<Annotation> notificationMarkups = new HashSet<Annotation>();
					try
					{
						foreach (Page page in doc.DocCatalog.Pages)
						{
							page.LoadAnnotations(false);

							int pageIndex = page.Index;
							// Server-side markups for the page, read through a thread-safe
							// accessor. When this is null, every local remote markup on the page
							// is uploaded as new.
							StudioRemoteMarkup[] remoteMarkups = remote.GetMarkupsThreadSafe(pageIndex);

							//Remove any annotations that the server doesn't know about
							if (remoteMarkups != null)
							{
								foreach (StudioRemoteMarkup remoteMarkup in remoteMarkups)
								{
									AnnotationMarkup currentMarkup = remoteMarkup.Markup;
									if (currentMarkup == null) continue;

									bool found = false;
									foreach (Annotation annotation in page.Annotations)
									{
										// Matching is by NameID. Assigning found inside the
										// condition leaves it true only on a match, so it ends
										// false when no annotation on the page matches.
										if (found = currentMarkup.NameID == annotation.NameID)
										{
											break;
										}
									}
									if (!found)
									{
										DeleteMarkup(currentMarkup);
									}
								}
							}


							//Check to see if the annotations in the studio client are correct
							foreach (Annotation annotation in page.Annotations)
							{
								AnnotationMarkup currentMarkup = annotation as AnnotationMarkup;
								if (currentMarkup == null || !currentMarkup.IsRemote) continue;

								//Do we have the annotation on the server?  If so, stuff it into the remote.

								bool popupUpdate = false;
								if (remoteMarkups != null)
								{
									StudioRemoteMarkup foundMarkup = null;
									foreach (StudioRemoteMarkup remoteMarkup in remoteMarkups)
									{
										AnnotationMarkup currentRemoteMarkup = remoteMarkup.Markup;
										if (currentRemoteMarkup != null && currentRemoteMarkup.NameID == annotation.NameID)
										{
											foundMarkup = remoteMarkup;

											AnnotationPopup serverPopup = foundMarkup.Markup.Popup;
											AnnotationPopup localPopup = currentMarkup.Popup;
											// A popup needs sending when only one side has one, or
											// both have one but differ in open state or rectangle;
											// for example, server open and local closed gives
											// true, while both absent gives false.
											if (serverPopup != null || localPopup != null)
											{
												if (serverPopup != null && localPopup != null)
												{
													popupUpdate = serverPopup.Open != localPopup.Open || !PDFUtil.CompareRectangle(serverPopup.Rectangle, localPopup.Rectangle);
												}
												else
												{
													popupUpdate = true;
												}
											}

											foundMarkup.Markup = currentMarkup; //This way we only have to submit popups to the server
											break;
										}
									}

									// A server match becomes an update, and the markup is
									// announced only when that upload reports success.
									if (foundMarkup != null)
									{
										if (UploadUpdatedMarkup(annotation) && (annotation is AnnotationMarkup))
										{
											notificationMarkups.Add(annotation);
										}
									}
									else
									{
										// Without a server match the markup is uploaded as an add
										// and always announced, and its popup is sent whenever it
										// has one.
										UploadAddedMarkup(annotation);

										if (annotation is AnnotationMarkup)
											notificationMarkups.Add(annotation);

										popupUpdate = currentMarkup.Popup != null;
									}
								}
								else
								{
									UploadAddedMarkup(annotation);

									popupUpdate = currentMarkup.Popup != null;

									if (annotation is AnnotationMarkup)
										notificationMarkups.Add(annotation);
								}

								// A needed popup change uploads the local popup, or deletes the
								// server popup when the local markup no longer has one.
								if (popupUpdate)
								{
									if (currentMarkup.Popup != null)
									{
										Studio.UploadPopup(pSessionDocument, currentMarkup.Popup);
									}
									else
									{
										Studio.DeletePopup(currentMarkup);
									}
								}
							}
						}

						// The Markups tab list is rebuilt for the active document context once all
						// pages are processed.
						DockTabMarkup tab = Redline.Core.DockTabs["Markups"] as DockTabMarkup;
						if (tab != null)
							tab.RebuildMarkupList(Redline.Core.ActiveDocumentContext);
					}
					finally
					{
						// The chat runs even after an exception, using the reason, or the default
						// rebuild text when the reason is null.
						StudioManager.Client.ChatMarkups(reason ?? Resources.StrRebuild, notificationMarkups);
					}
				}
			}
		}
		#endregion

		#region Helper Methods

		// Modification
		internal MarkupUploadModel AddMarkup(Annotation annotation)
		{
			// Builds an upload model for an added markup without sending it, for the batch handler
			// to collect. Popups are uploaded at once and yield null, as do non-markups,
			// non-remote or temp documents, and documents outside the session. The session markup
			// lookup may be null for a new markup and is passed on as it is.
			Document document = annotation.Document;
			if (!document.IsRemote || document.IsTemp)
			{
				return null;
			}
			foreach (IStudioSessionDocument item in Studio.SessionDocuments)
			{
				if (item.Document != document)
				{ continue; }
				AnnotationPopup popup = annotation as AnnotationPopup;
				if (popup != null)
				{
					Studio.UploadPopup(item, popup);
					return null;
				}
				AnnotationMarkup annot = annotation as AnnotationMarkup;
				if (annot == null)
				{
					return null;
				}
				IStudioSessionMarkup markup = item.SessionMarkups.FindMarkup(annot);
				return new MarkupUploadModel(annot, item.DocumentID, markup, Studio, false);
			}
			return null;
		}

		internal MarkupUploadModel UpdateMarkup(Annotation annotation)
		{
			// Like AddMarkup, but returns a model only when the session already knows the markup;
			// an unknown markup yields null and is left out of the batch upload.
			Document document = annotation.Document;
			if (!document.IsRemote || document.IsTemp)
			{
				return null;
			}
			foreach (IStudioSessionDocument item in Studio.SessionDocuments)
			{
				if (item.Document != document)
				{
					continue;
				}
				AnnotationPopup popup = annotation as AnnotationPopup;
				if (popup != null)
				{
					Studio.UploadPopup(item, popup);
					return null;
				}
				AnnotationMarkup annot = annotation as AnnotationMarkup;
				if (annot == null)
				{
					return null;
				}
				IStudioSessionMarkup markup = item.SessionMarkups.FindMarkup(annot);
				if (markup != null)
				{
					return new MarkupUploadModel(annot, item.DocumentID, markup, Studio, false);
				}
				// Remote markup should have been submitted on add
			}
			return null;
		}

		private bool UploadAddedMarkup(Annotation annotation)
		{
			// Sends an added annotation immediately and returns whether anything was sent. Popups
			// always count as sent, markups return the session upload result, and anything else or
			// a document outside the session gives false.
			Document document = annotation.Document;
			if (!document.IsRemote || document.IsTemp)
			{
				return false;
			}
			foreach (IStudioSessionDocument item in Studio.SessionDocuments)
			{
				if (item.Document != document)
				{ continue; }
				AnnotationPopup popup = annotation as AnnotationPopup;
				if (popup != null)
				{
					Studio.UploadPopup(item, popup);
					return true;
				}
				AnnotationMarkup annot = annotation as AnnotationMarkup;
				if (annot == null)
				{
					return false;
				}
				return Studio.UploadMarkup(annot, item.DocumentID, null, false);
			}
			return false;
		}

		/// <summary>
		/// Immediate counterpart of UpdateMarkup. A markup the session does not know returns false
		/// without uploading, which also keeps Document_AnnotationUpdated from announcing it.
		/// </summary>
		private bool UploadUpdatedMarkup(Annotation annotation)
		{
			Document document = annotation.Document;
			if (!document.IsRemote || document.IsTemp)
			{
				return false;
			}
			foreach (IStudioSessionDocument item in Studio.SessionDocuments)
			{
				if (item.Document != document)
				{ continue; }
				AnnotationPopup popup = annotation as AnnotationPopup;
				if (popup != null)
				{
					Studio.UploadPopup(item, popup);
					return true;
				}
				AnnotationMarkup annot = annotation as AnnotationMarkup;
				if (annot == null)
				{
					return false;
				}
				IStudioSessionMarkup markup = item.SessionMarkups.FindMarkup(annot);
				if (markup != null)
				{
					return Studio.UploadMarkup(annot, item.DocumentID, markup, false);
				}
				return false;
			}
			return false;
		}

		private bool DeleteMarkup(Annotation annotation)
		{
			AnnotationMarkup annot = annotation as AnnotationMarkup;
			if (annot == null)
			{
				return false;
			}
			Document document = annot.Document;
			if (document.IsRemote && !document.IsTemp)
			{
				// success stays null when no session document holds the markup, and the method
				// then returns false without touching the 3D tree. An attempted delete rebuilds
				// the 3D tree views for a 3D-linked markup and returns the delete's own result.
				bool? success = null;
				foreach (IStudioSessionDocument item in Studio.SessionDocuments)
				{
					if (item.Document != document)
					{
						continue;
					}
					IStudioSessionMarkup markup = item.SessionMarkups.FindMarkup(annot);
					if (markup != null)
					{
						success = Studio.DeleteMarkup(item, markup, item.DocumentID);
						break;
					}
				}
				if (success.HasValue) // okay, we did something            
				{
					if (annot.Annotation3D != null)
					{
						DockTabModel3DTree tab3D = Redline.Core.DockTabs["3D Model tree"] as DockTabModel3DTree;
						if (tab3D != null)
						{
							tab3D.RebuildViews(null);
						}
					}
					return success.Value;
				}
			}
			return false;
		}

		private bool SendMarkup(IStudioSessionDocument pSessionDocument, Annotation pAnnotation)
		{
			// Notifies the client of a z-order change for a markup already known to the session,
			// reusing the page, size, CRC, type, resource count and sort key stored on its remote
			// markup; nothing is uploaded. Returns false for a non-markup, a non-remote or temp
			// document, a null session document or an unknown markup.
			AnnotationMarkup annot = pAnnotation as AnnotationMarkup;
			if (annot == null)
			{
				return false;
			}
			Document document = annot.Document;

			if (!document.IsRemote || document.IsTemp)
				return false;

			if (pSessionDocument == null)
				return false;

			IStudioSessionMarkup markup = pSessionDocument.SessionMarkups.FindMarkup(annot);
			if (markup == null)
				return false;

			IStudioClient client = StudioManager.Client;
			StudioRemoteMarkup tempStudioRemoteMarkup = markup.RemoteMarkup;
			client.NotifyMarkup(MarkupNotifyTypeEnum.ZorderUpdate, markup.MarkupID, pSessionDocument.DocumentID, tempStudioRemoteMarkup.PageIndex,
				tempStudioRemoteMarkup.Size, tempStudioRemoteMarkup.CRCString, tempStudioRemoteMarkup.AnnotType.ToString(),
				tempStudioRemoteMarkup.ResourceCount, tempStudioRemoteMarkup.SortKey, client.ActiveSession.SessionID
				);

			return true;
		}

		#endregion

		#region Studio Events

		/// <summary>
		/// Applies one remote markup change to its session document. If a batch is open for the
		/// same document and user, the change is only buffered as a batch item and applied when the
		/// batch ends.
		/// </summary>
		private void StudioClient_MarkupUpdatedEvent(object sender, MarkupUpdatedEventArgs e)
		{
			int documentId = e.DocumentID;
			string key = documentId + "." + e.UserID;
			List<AStudioRemoteBatchItem> updateList;
			if (mBatchArgs.TryGetValue(key, out updateList))
			{
				updateList.Add(new StudioRemoteMarkupBatchItem(e.NotifyType, e.MarkupID, e.PageNumber, e.MarkupSize, e.CRC, e.Modified, e.UserID,
					e.Type, e.ResCount, e.SortKey));
				return;
			}
			IStudioSessionDocument sessionDocument = Studio.SessionDocuments.FindSessionDocument(e.DocumentID);
			if (sessionDocument != null)
			{
				switch (e.NotifyType)
				{
					case MarkupNotifyTypeEnum.Add:
						sessionDocument.SessionMarkups.AddMarkup(e.MarkupID, e.PageNumber, e.MarkupSize, e.CRC, e.Modified, e.UserID,
							e.Type, e.ResCount, e.SortKey);
						break;
					case MarkupNotifyTypeEnum.Update:
						sessionDocument.SessionMarkups.UpdateMarkup(e.MarkupID, e.PageNumber, e.MarkupSize, e.CRC, e.Modified, e.UserID,
							e.Type, e.ResCount, e.SortKey);
						break;
					case MarkupNotifyTypeEnum.Delete:
						sessionDocument.SessionMarkups.DeleteMarkup(e.MarkupID, e.PageNumber, e.MarkupSize, e.CRC, e.Modified, e.UserID,
							e.Type, e.ResCount, e.SortKey);
						break;
					case MarkupNotifyTypeEnum.ZorderUpdate:
						// A z-order change only refreshes the Markups tab entry, and is skipped
						// when the session markup has no remote markup or local annotation.
						IStudioSessionMarkup markup = sessionDocument.SessionMarkups.FindMarkupWait(e.MarkupID);
						if (markup != null)
						{
							DockTabMarkup tab = Redline.Core.DockTabs["Markups"] as DockTabMarkup;
							if (tab != null && !(markup.RemoteMarkup == null) && !(markup.RemoteMarkup.Markup == null))
							{
								tab.ProcessAnnotationUpdate(markup.RemoteMarkup.Markup);
							}
						}
						break;
				}
			}
		}

		/// <summary>
		/// A remote popup change is buffered into an open batch in the same way as markup changes,
		/// and otherwise applied at once.
		/// </summary>
		private void StudioClient_PopupUpdatedEvent(
			object sender, PopupUpdatedEventArgs e)
		{
			int documentId = e.DocumentID;
			string key = documentId + "." + e.UserID;
			List<AStudioRemoteBatchItem> updateList;
			if (mBatchArgs.TryGetValue(key, out updateList))
			{
				updateList.Add(new StudioRemotePopupBatchItem(e.MarkupID, e.PageIndex, e.Popup));
				return;
			}
			IStudioSessionDocument sessionDocument = Studio.SessionDocuments.FindSessionDocument(e.DocumentID);
			if (sessionDocument != null)
			{
				sessionDocument.SessionMarkups.UpdatePopup(e.UserID, e.MarkupID, e.PageIndex, e.Popup);
			}
		}

		/// <summary>
		/// Any sequence notification for a session document triggers a full download of its
		/// sequences.
		/// </summary>
		private void StudioClient_SequencesUpdatedEvent(
			object sender, SequencesUpdatedEventArgs e)
		{
			IStudioSessionDocument sessionDocument = Studio.SessionDocuments.FindSessionDocument(e.DocumentID);
			if (sessionDocument != null)
			{
				sessionDocument.SessionSequences.DownloadSequences();
			}
		}

		// API 7.3 and 7.4 events

		private void StudioClient_MarkupBatchedEvent(
			object sender, MarkupBatchedEventArgs e)
		{
			// Begin opens a buffer for the document and user, and a repeated Begin keeps the
			// existing one. End queues the buffered items in arrival order on the session
			// document's processing queue, then starts processing. An End without a Begin is
			// ignored, and the items are dropped when the document is no longer in the session.
			int documentId = e.DocumentID;
			string key = documentId + "." + e.UserID;
			List<AStudioRemoteBatchItem> updateList;
			switch (e.NotifyType)
			{
				case MarkupNotifyBatchTypeEnum.Begin:
					if (!mBatchArgs.TryGetValue(key, out updateList)) // not an error (shouldn't happen anyway, event sent once)
					{
						mBatchArgs[key] = new List<AStudioRemoteBatchItem>();
					}
					break;
				case MarkupNotifyBatchTypeEnum.End:
					if (mBatchArgs.TryGetValue(key, out updateList))
					{
						// The buffer is removed before the items are processed, so notifications
						// arriving after End are handled directly.
						mBatchArgs.Remove(key);
						IStudioSessionDocument sessionDocument = Studio.SessionDocuments.FindSessionDocument(e.DocumentID);
						if (sessionDocument != null)
						{
							foreach (AStudioRemoteBatchItem item in updateList)
							{
								sessionDocument.SessionMarkups.MarkupProcessingQueue.Enqueue(item);
							}
							sessionDocument.SessionMarkups.StartProcessingMarkups();
						}
					}
					break;
			}
		}

		private void StudioClient_SessionUpdatedEvent(
			object sender, SessionUpdatedEventArgs e)
		{
			// Session-level changes are passed straight to the session, with no buffering or
			// filtering here.
			Studio.SessionUpdatedEvent(e);
		}

		#endregion
	}
}
