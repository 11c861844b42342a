/*
 * Routes collaboration events from the shared StudioManager.Client to one session's documents,
 * markups, attendees and views. The constructor subscribes every handler, and UnregisterEvents
 * detaches them; until then the client keeps calling into this session. For each document and user
 * pair, markup and popup notifications are applied at once, except between a batch Begin and End,
 * when they are buffered and then queued for processing together. 3D view events download a view
 * file and apply it. 2D-context events follow the followed attendee to a view, opening the
 * document when the view is not found locally. Exceptions in those two view handlers are reported,
 * not thrown.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;

using BCrypt.Net;

using Mirilix.Core.Graphics;
using Mirilix.Core.PDF;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collaboration;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Measurement;
using DradeZa.PDFGraphics3D;
using DradeZa.Remote;
using DradeZa.Util;
using Mirilix.Studio.API.Client;
using Mirilix.Studio.API.Model;

namespace Mirilix.Studio.Client.Sessions
{
	public class SessionEventHandlers
	{
		private readonly StudioSession _session;

		/// <summary>
		/// Open batches keyed "DocumentID.UserID", so document 12 and user 7 give "12.7"; a key
		/// exists only between a Begin and an End for that pair.
		/// </summary>
		private readonly Dictionary<string, List<AStudioRemoteBatchItem>> _batchedMarkups;

		public SessionEventHandlers(StudioSession studioSession)
		{
			_session = studioSession;
			_batchedMarkups = new Dictionary<string, List<AStudioRemoteBatchItem>>();
			RegisterEvents();
		}


		/// <summary>
		/// Finds the 3D annotation by ID on the page and downloads the view. If the file is then on
		/// disk, the view is registered on the remote document and applied. A missing annotation or
		/// file becomes an exception that the catch below only reports.
		/// </summary>
		private void ThreeDViewUpdated_Handler(object sender, ThreeDViewUpdatedEventArgs e)
		{
			try
			{
				var doc = _session.SessionDocuments.FindSessionDocument(e.DocumentID).Document;

				if (doc != null)
				{
					var service = doc.RemoteDocument as StudioRemoteDocument;

					var page = doc.DocCatalog.Pages[e.PageIndex];
					// Annotations are loaded before the search so the 3D annotation can be found.
					page.LoadAnnotations(false);

					var markups = page.Annotations.OfType<Annotation3D>().ToList();
					var annotation = markups.Find(p => p.ID == e.AnnotationID);
					if (annotation != null)
					{
						SessionViews.DownloadView(_session.StudioWebService, _session.SessionID, e.DocumentID, e.ViewID, e.Size);
						if (System.IO.File.Exists(SessionViews.GetLocalFileName(_session.SessionID, e.ViewID)))
						{
							StudioRemoteView newView = service.AddView(e.PageIndex, e.AnnotationID, e.ViewID,
									_session.SessionID, e.DocumentID, e.Size);
							// Cause the view to be applied
							service.ApplyView(newView);
						}
						else
						{
							throw new System.IO.FileNotFoundException(StudioContainer.Instance.Strings.ErrMissingFile, SessionViews.GetLocalFileName(_session.SessionID, e.ViewID));
						}
					}
					else
					{
						throw new InvalidOperationException();
					}
				}
			}
			catch (Exception exp)
			{
				PDFUtil.Report.Err(exp.ToString());
			}
		}


		private void StudioClient_Updated2DContextIn3DViewEvent(object sender, Updated2DContextIn3DViewEventArgs e)
		{
			try
			{
				// Only updates from the attendee this client follows are acted on; their position
				// is applied before the view is located and published.
				if (e.UserID != _session.SessionAttendees.Followee) return;

				//update position of the attendee who initiated the move view command
				_session.SessionAttendees.StudioClient_PositionUpdatedEvent(_session,
						new PositionUpdatedEventArgs(e.UserID, e.DocumentID.ToString(),
								e.PagePosition, e.ThreeDPosition, e.CursorPosition));

				var sessionDoc = _session.SessionDocuments.FindSessionDocument(e.DocumentID);
				var doc = sessionDoc.Document;

				var page = doc.DocCatalog.Pages[e.PageIndex];

				var markup = page.Annotations.Find(p => p is Annotation3D && (p as Annotation3D).ID == e.AnnotationID) as Annotation3D;

				View3D view = null;
				// Use Legacy behavior for no remoteID, or use default behavior if we find the view
				if (e.ViewRemoteID == 0)
				{
					view = markup.ViewsWithDefault.Find(p => p.ID == e.ViewXRefID);
				}
				else
				{
					view = markup.ViewsWithDefault.Find(p => _session.SessionUploader.GetNonPendingID(p.GetRemoteID()) == e.ViewRemoteID);
				}

				// Could not find the view, the document might not exist locally
				if (view == null)
				{
					// When no view matches, the document is downloaded and opened at the event's
					// page position, and the same lookup is repeated on the markup found earlier.
					sessionDoc.DownloadAndOpen(_session.TransferCancelToken, e.PagePosition);

					if (e.ViewRemoteID == 0)
					{
						view = markup.ViewsWithDefault.Find(p => p.ID == e.ViewXRefID);
					}
					else
					{
						view = markup.ViewsWithDefault.Find(p => _session.SessionUploader.GetNonPendingID(p.GetRemoteID()) == e.ViewRemoteID);
					}
				}

				// If the view is still missing, the event is dropped without a report.
				if (view == null) { return; }

				StudioEventPublisher.Instance.RaiseSessionUpdated2DContextIn3DViewUpdatedEvent(new SessionUpdated2DContextIn3DViewEventArgs(e.Show2DMode, doc, markup, view));
			}
			catch (Exception exp)
			{
				PDFUtil.Report.Err(exp.ToString());
			}
		}


		private void StudioClient_MarkupUpdatedEvent(object sender, MarkupUpdatedEventArgs e)
		{
			var key = e.DocumentID + "." + e.UserID;
			// While a batch is open for this document and user, the change is buffered instead of
			// applied, to be queued with the rest at End.
			if (_batchedMarkups.TryGetValue(key, out List<AStudioRemoteBatchItem> batch))
			{
				batch.Add(new StudioRemoteMarkupBatchItem(e.NotifyType, e.MarkupID, e.PageNumber,
						e.MarkupSize, e.CRC, e.Modified, e.UserID, e.Type, e.ResCount, e.SortKey));
			}
			else
			{
				var sDoc = _session.SessionDocuments.FindSessionDocument(e.DocumentID);
				if (sDoc != null)
				{
					// Add, Update and Delete go to the session markups. PlaceHolder raises a
					// markup-updated event only when the markup, its remote markup and its Markup
					// are all found. Other notify types, and events for unknown documents, do
					// nothing.
					switch (e.NotifyType)
					{
						case CCommands.MarkupNotifyTypeEnum.Add:
							sDoc.SessionMarkups.AddMarkup(e.MarkupID, e.PageNumber, e.MarkupSize, e.CRC, e.Modified, e.UserID, e.Type, e.ResCount, e.SortKey);
							break;
						case CCommands.MarkupNotifyTypeEnum.Update:
							sDoc.SessionMarkups.UpdateMarkup(e.MarkupID, e.PageNumber, e.MarkupSize, e.CRC, e.Modified, e.UserID, e.Type, e.ResCount, e.SortKey);
							break;
						case CCommands.MarkupNotifyTypeEnum.Delete:
							sDoc.SessionMarkups.DeleteMarkup(e.MarkupID, e.PageNumber, e.MarkupSize, e.CRC, e.Modified, e.UserID, e.Type, e.ResCount, e.SortKey);
							break;
						case CCommands.MarkupNotifyTypeEnum.PlaceHolder:
							var studioSessionMarkup = sDoc.SessionMarkups.FindMarkupWait(e.MarkupID);
							if (studioSessionMarkup != null && studioSessionMarkup.RemoteMarkup != null)
							{
								var markup = studioSessionMarkup.RemoteMarkup.Markup;
								if (markup != null)
								{
									StudioEventPublisher.Instance.RaiseSessionMarkupUpdatedEvent(new SessionMarkupUpdatedEventArgs(markup));
								}
							}
							break;
					}
				}
			}
		}


		private void StudioClient_PopupUpdatedEvent(object sender, PopupUpdatedEventArgs e)
		{
			var key = e.DocumentID + "." + e.UserID;
			// Popup changes share the markup batch of the same document and user, so they are
			// queued in order with the markups.
			if (_batchedMarkups.TryGetValue(key, out List<AStudioRemoteBatchItem> batch))
			{
				batch.Add(new StudioRemotePopupBatchItem(e.MarkupID, e.PageIndex, e.Popup));
			}
			else
			{
				var sDoc = _session.SessionDocuments.FindSessionDocument(e.DocumentID);
				if (sDoc != null)
				{
					sDoc.SessionMarkups.UpdatePopup(e.UserID, e.MarkupID, e.PageIndex, e.Popup);
				}
			}
		}


		private void StudioClient_SequencesUpdatedEvent(object sender, SequencesUpdatedEventArgs e)
		{
			// Sequence notifications are not batched; each one downloads the document's sequences
			// again.
			var sDoc = _session.SessionDocuments.FindSessionDocument(e.DocumentID);
			if (sDoc != null)
			{
				sDoc.SessionSequences.DownloadSequences();
			}
		}


		private void StudioClient_MarkupBatchedEvent(object sender, MarkupBatchedEventArgs e)
		{
			var key = e.DocumentID + "." + e.UserID;
			switch (e.NotifyType)
			{
				case CCommands.MarkupNotifyBatchTypeEnum.Begin:
					// A repeated Begin keeps the existing list, so items already buffered are not
					// lost.
					if (!_batchedMarkups.TryGetValue(key, out List<AStudioRemoteBatchItem> batch))
					{
						_batchedMarkups[key] = new List<AStudioRemoteBatchItem>();
					}

					break;
				case CCommands.MarkupNotifyBatchTypeEnum.End:
					// An End with no open batch is ignored. The key is removed before enqueuing,
					// so events arriving afterwards apply directly. If the document is not found,
					// the buffered items are discarded.
					if (_batchedMarkups.TryGetValue(key, out List<AStudioRemoteBatchItem> batch2))
					{
						_batchedMarkups.Remove(key);
						var sDoc = _session.SessionDocuments.FindSessionDocument(e.DocumentID);
						if (sDoc != null)
						{
							foreach (var batchItem in batch2)
							{
								sDoc.SessionMarkups.MarkupProcessingQueue.Enqueue(batchItem);
							}
							// Processing is started once, after every item of the batch is queued.
							sDoc.SessionMarkups.StartProcessingMarkups();
						}
					}
					break;
			}
		}


		private void StudioClient_SessionUpdatedEvent(object sender, SessionUpdatedEventArgs e)
		{
			// Permissions, name, attendee restriction and expiration from the event replace the
			// session's state.
			_session.SetState(e.Permissions, e.SessionName, e.RestrictAttendees, e.ExpirationDate, e.Expired);
		}
		#region IEventHandlers Members

		/// <summary>
		/// Called by the constructor; a second call adds another set of subscriptions, so each
		/// handler would then run twice per event.
		/// </summary>
		public void RegisterEvents()
		{
			StudioManager.Client.MarkupUpdatedEvent += new EventHandler<MarkupUpdatedEventArgs>(StudioClient_MarkupUpdatedEvent);
			StudioManager.Client.MarkupBatchedEvent += new EventHandler<MarkupBatchedEventArgs>(StudioClient_MarkupBatchedEvent);
			StudioManager.Client.PopupUpdatedEvent += new EventHandler<PopupUpdatedEventArgs>(StudioClient_PopupUpdatedEvent);
			StudioManager.Client.SequencesUpdatedEvent += new EventHandler<SequencesUpdatedEventArgs>(StudioClient_SequencesUpdatedEvent);
			StudioManager.Client.SessionUpdatedEvent += new EventHandler<SessionUpdatedEventArgs>(StudioClient_SessionUpdatedEvent);
			StudioManager.Client.ThreeDViewUpdatedEvent += new EventHandler<ThreeDViewUpdatedEventArgs>(ThreeDViewUpdated_Handler);
			StudioManager.Client.Updated2DContextIn3DViewEvent += new EventHandler<Updated2DContextIn3DViewEventArgs>(StudioClient_Updated2DContextIn3DViewEvent);
			StudioManager.Client.MarkupOrderUpdatedEvent += _session.MarkupOrderManager.StudioClient_MarkupOrderUpdatedEvent;
		}


		/// <summary>
		/// Removing through new delegate instances works because delegates compare equal by target
		/// and method. The MarkupOrderManager handler is removed only if _session still holds the
		/// manager instance it was registered with.
		/// </summary>
		public void UnregisterEvents()
		{
			StudioManager.Client.ThreeDViewUpdatedEvent -= new EventHandler<ThreeDViewUpdatedEventArgs>(ThreeDViewUpdated_Handler);
			StudioManager.Client.MarkupUpdatedEvent -= new EventHandler<MarkupUpdatedEventArgs>(StudioClient_MarkupUpdatedEvent);
			StudioManager.Client.MarkupBatchedEvent -= new EventHandler<MarkupBatchedEventArgs>(StudioClient_MarkupBatchedEvent);
			StudioManager.Client.PopupUpdatedEvent -= new EventHandler<PopupUpdatedEventArgs>(StudioClient_PopupUpdatedEvent);
			StudioManager.Client.SequencesUpdatedEvent -= new EventHandler<SequencesUpdatedEventArgs>(StudioClient_SequencesUpdatedEvent);
			StudioManager.Client.SessionUpdatedEvent -= new EventHandler<SessionUpdatedEventArgs>(StudioClient_SessionUpdatedEvent);
			StudioManager.Client.Updated2DContextIn3DViewEvent -= new EventHandler<Updated2DContextIn3DViewEventArgs>(StudioClient_Updated2DContextIn3DViewEvent);
			StudioManager.Client.MarkupOrderUpdatedEvent -= _session.MarkupOrderManager.StudioClient_MarkupOrderUpdatedEvent;
		}
		#endregion


		/// <summary>
		/// Bundles the service, session, document, annotation, page, external name and raw blob for
		/// a view; PService carries JsonIgnore, so Newtonsoft serializes the other fields without
		/// the service.
		/// </summary>
		public class SessionViewArgs
		{
			#region Fields

			public int PAnnotationId;

			public byte[] PBlob;

			public int PDocumentId;

			public string PExternalName;

			public int PPageIndex;

			[Newtonsoft.Json.JsonIgnore]
			public IStudioWebService PService;

			public string PSessionId;

			#endregion


			public SessionViewArgs(IStudioWebService pService, string pSessionID, int pDocumentID, int pAnnotationID, int pPageIndex, string pExternalName, byte[] pBlob)
			{
				this.PService = pService;

				this.PSessionId = pSessionID;
				this.PDocumentId = pDocumentID;
				this.PAnnotationId = pAnnotationID;
				this.PPageIndex = pPageIndex;
				this.PExternalName = pExternalName;
				this.PBlob = pBlob;
			}
		}
	}
}
