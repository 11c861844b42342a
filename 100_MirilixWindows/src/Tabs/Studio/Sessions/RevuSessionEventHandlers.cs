/*
 * Connects local document and annotation events to a collaborative session. The constructor
 * subscribes the handlers to document, batch, context and input-mode events. Each handler checks
 * that the affected document is remote, not temporary and held by the session before it uploads,
 * deletes or announces markups and 3D views through the session, its uploader and the studio
 * client. Single-annotation events are skipped while the batch manager is queuing for that
 * document; the end-of-batch handler builds upload models for the whole batch and sends them as
 * one upload. The annotationAdd field holds the markup just added by a text or arrow tool, so its
 * add chat waits until the user leaves the text-editing modes. A rebuild handler checks every page
 * of the active document against the server's markups.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Mirilix.Core.Graphics;
using Mirilix.Framework;
using Mirilix.Framework.Support.Annotations;
using Mirilix.Framework.Tabs;
using Mirilix.Framework.View;
using Mirilix.Framework.View.Input.Edit;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.PDFGraphics3D;
using DradeZa.Remote;
using DradeZa.Util;
using Mirilix.Studio.Client;
using Mirilix.Studio.Client.Sessions;
using Mirilix.Windows.View.Input.Add;

namespace Mirilix.Windows.Tabs.Studio.Sessions
{
	using Redline = Mirilix.Framework.Redline;
	using StudioManager = Mirilix.Studio.Client.StudioManager;
	using SessionViews = Mirilix.Studio.Client.SessionViews;
	using Updated2DContextIn3DViewEventArgs = Mirilix.Studio.Client.Updated2DContextIn3DViewEventArgs;

	/// <summary>
	/// The constructor subscribes to shared event sources, and those sources keep a reference to
	/// this instance. UnregisterEvents has to be called to stop its handlers from running.
	/// </summary>
	public class RevuSessionEventHandlers
	{
		StudioSession session;
		/// <summary>
		/// Markup whose add chat message is waiting. ChatSingularAnnotation sets it. The
		/// mode-switch handler or UpdateMarkup uses it up, and deleting that markup clears it.
		/// </summary>
		AnnotationMarkup annotationAdd;
		
		public RevuSessionEventHandlers(StudioSession pSession)
		{
			this.session = pSession;
			this.annotationAdd = null;
			// Handlers can run as soon as construction finishes.
			RegisterEvents();
		}

		/// <summary>
		/// Calling this again without UnregisterEvents adds each handler a second time, so every
		/// event would then be handled twice.
		/// </summary>
		public void RegisterEvents()
		{
			Redline.Core.Documents.OnAnnotation3DUpdate2DMarkupMode += new HandlerAnnotation3DBool(Documents_OnAnnotation3DUpdate2DMarkupMode);
			Redline.Core.Documents.OnAnnotation3DBeforeAddView += new HandlerAnnotation3DView3D(Annotation3D_OnAnnotation3DBeforeAddView);
			Redline.Core.Documents.OnDocClose += new HandlerDocument(Documents_OnDocClose);
			Redline.Core.Documents.OnDocClosed += new HandlerDocumentBool(Documents_OnDocClosed);
			Redline.Core.Documents.OnAnnotationAdd += new HandlerAnnotation(Documents_OnAnnotationAdd);
			Redline.Core.Documents.OnAnnotationUpdate += new HandlerAnnotation(Documents_OnAnnotationUpdate);
			Redline.Core.Documents.OnAnnotationDelete += new HandlerAnnotation(Documents_OnAnnotationDelete);
			Redline.Core.Documents.OnAnnotationParentUpdate += new HandlerAnnotation(Documents_OnAnnotationParentUpdate);
			Redline.Core.Documents.OnSequencesUpdated += new HandlerDocumentBool(Documents_OnSequencesUpdated);

			Redline.Core.OnDocumentContextSettled += new HandlerDocumentContext(Core_OnDocumentContextSettled);

			Redline.Core.BatchAnnotationManager.OnEndBatch += new BatchAnnotationManager.AnnotationListHandler(BatchAnnotationManager_OnEndBatch);
			Redline.Core.Documents.OnRemoteDocumentAnnotationsRebuild += new HandlerDocumentString(Documents_OnRemoteDocumentAnnotationsRebuild);

			Redline.Core.InputManager.OnAfterInteractionModeSwitch += new HandlerString(InputManager_OnAfterInteractionModeSwitch);
		}

		/// <summary>
		/// A new delegate instance can remove the one added earlier because delegate equality
		/// compares the target and the method. The order of removal differs from RegisterEvents,
		/// and the order does not matter.
		/// </summary>
		public void UnregisterEvents()
		{
			Redline.Core.Documents.OnAnnotation3DBeforeAddView -= new HandlerAnnotation3DView3D(Annotation3D_OnAnnotation3DBeforeAddView);
			Redline.Core.Documents.OnDocClose -= new HandlerDocument(Documents_OnDocClose);
			Redline.Core.Documents.OnDocClosed -= new HandlerDocumentBool(Documents_OnDocClosed);
			Redline.Core.Documents.OnAnnotationAdd -= new HandlerAnnotation(Documents_OnAnnotationAdd);
			Redline.Core.Documents.OnAnnotationUpdate -= new HandlerAnnotation(Documents_OnAnnotationUpdate);
			Redline.Core.Documents.OnAnnotationDelete -= new HandlerAnnotation(Documents_OnAnnotationDelete);
			Redline.Core.Documents.OnAnnotationParentUpdate -= new HandlerAnnotation(Documents_OnAnnotationParentUpdate);
			Redline.Core.Documents.OnSequencesUpdated -= new HandlerDocumentBool(Documents_OnSequencesUpdated);

			Redline.Core.OnDocumentContextSettled -= new HandlerDocumentContext(Core_OnDocumentContextSettled);

			Redline.Core.BatchAnnotationManager.OnEndBatch -= new BatchAnnotationManager.AnnotationListHandler(BatchAnnotationManager_OnEndBatch);
			Redline.Core.Documents.OnRemoteDocumentAnnotationsRebuild -= new HandlerDocumentString(Documents_OnRemoteDocumentAnnotationsRebuild);
			Redline.Core.InputManager.OnAfterInteractionModeSwitch -= new HandlerString(InputManager_OnAfterInteractionModeSwitch);
			Redline.Core.Documents.OnAnnotation3DUpdate2DMarkupMode -= new HandlerAnnotation3DBool(Documents_OnAnnotation3DUpdate2DMarkupMode);
		}

		/// <summary>
		/// Returns true and stores the annotation in annotationAdd only while the current
		/// interaction adds free text or a note, edits rich text, or draws an arrow line. Any other
		/// interaction returns false and leaves the field unchanged. If the annotation is not an
		/// AnnotationMarkup, the field becomes null but true is still returned.
		/// </summary>
		bool ChatSingularAnnotation(Annotation a)
		{
			var interaction = Redline.Core.InputManager.CurrentInteraction;
			if (interaction is AddFreeText || interaction is AddNote || interaction is AEditRichText ||
				(interaction is AddLine && (interaction as AddLine).LineType == AnnotationLine.LineTypeEnum.LineArrow))
			{
				annotationAdd = a as AnnotationMarkup;

				return true;
			}
			return false;
		}

		/// <summary>
		/// Tells other participants that a 3D annotation on the active remote document switched to
		/// or from 2D markup mode. It sends IDs, the page position, the 3D camera and the cursor's
		/// PDF coordinate.
		/// </summary>
		void Documents_OnAnnotation3DUpdate2DMarkupMode(Annotation3D a, bool bUpdatedTo2D)
		{
			// Re-posts itself to the UI thread, since it reads the canvas and the cursor.
			// BeginInvoke returns without waiting, so the work runs later.
			if (Revu.Application.GetInvoker().InvokeRequired)
			{
				Revu.Application.GetInvoker().BeginInvoke(new Action<Annotation3D, bool>(Documents_OnAnnotation3DUpdate2DMarkupMode), new object[] { a, bUpdatedTo2D });
				return;
			}

			try
			{
				var i3DAnnot = a;

				// Only documents whose remote object is a StudioRemoteDocument are handled. Any
				// other document falls through without sending anything.
				if (i3DAnnot.Document.IsRemote && (i3DAnnot.Document.RemoteDocument as StudioRemoteDocument) != null)
				{
					var context = Redline.Core.FindDocumentContext(i3DAnnot.Document);
					if (null == context)
					{
						return;
					}

					if (null == i3DAnnot)
					{
						return;
					}

				// Changes on a context that is not the active one are not broadcast.
				if (!object.ReferenceEquals(Redline.Core.ActiveDocumentContext, context))
				{
					return;
				}

				var doc = session.SessionDocuments.FindSessionDocument(i3DAnnot.Document);
				if (doc == null)
				{
					// A remote document the session does not hold is treated as an error. The
					// catch below only reports it.
					throw new FileNotFoundException();
				}

				int nAuthorID = StudioManager.Client.UserID;
				string sessionGUID = session.SessionID;
				int nDocumentID = doc.DocumentID;
				int nPageIndex = i3DAnnot.Page.Index;
				int nAnnotationID = i3DAnnot.ID;
				// A view without a local ID is sent as -1.
				int nViewID = i3DAnnot.Scene.RenderState.CurrentView.ID ?? -1;
				int nRemoteViewID = i3DAnnot.Scene.RenderState.CurrentView.GetRemoteID();

					// A negative remote ID means the view is not resolved yet. The uploader is
					// asked up to 5 times, 100 ms apart, so this UI-thread call can wait about
					// half a second. An ID still negative after 5 tries is sent as it is.
					int nMaxRetries = 5;
					int nRetryCount;
					for (nRetryCount = 0; nRetryCount < nMaxRetries && nRemoteViewID < 0; nRetryCount++)
					{
						nRemoteViewID = session.SessionUploader.GetNonPendingID(i3DAnnot.Scene.RenderState.CurrentView.GetRemoteID());
						Thread.Sleep(100);
					}

					string pos = context.GetPagePosition().ToString();

				var canvas = context.DocumentCanvas;
				// The cursor's screen position is converted to canvas client coordinates, then to
				// PDF coordinates, and formatted as X|Y.
				var bbp = canvas.PointToClient(Cursor.Position).ToBB();
				var wp = canvas.ScreenToPDF(bbp);
				string wpStr = string.Format("{0}|{1}", wp.X, wp.Y);
				string cam3D = i3DAnnot.Scene.RenderState.Get3DPosition();

					StudioManager.Client.NotifyView3DUpdate2D(new Updated2DContextIn3DViewEventArgs(nAuthorID, sessionGUID, nDocumentID, nPageIndex, nAnnotationID, nViewID, nRemoteViewID, pos, cam3D, wpStr, bUpdatedTo2D));
				}
			}
			catch (Exception e)
			{
				// Any failure, including the missing session document, is reported and the
				// notification is skipped.
				PDFUtil.Report.Err(e.ToString());
			}
		}

		/// <summary>
		/// Before a 3D view is added locally, this uploads the view to the session and gives it the
		/// server ID. Views that already have a valid remote ID return at once, so they are not
		/// uploaded twice.
		/// </summary>
		void Annotation3D_OnAnnotation3DBeforeAddView(Annotation3D a, View3D view3D)
		{
			if (view3D.IsValidRemoteID())
			{
				return;
			}

			try
			{
				StudioRemoteDocument remote = null;
				Document doc = a.Document;

				// Temporary-remote and remote documents are handled the same way; both branches
				// read the same remote object.
				if (doc.IsTempRemote)
				{
					remote = doc.RemoteDocument as StudioRemoteDocument;
				}
				else if (doc.IsRemote)
				{
					remote = doc.RemoteDocument as StudioRemoteDocument;
				}

				if (remote == null)
				{
					return;
				}

				var sessionDoc = session.SessionDocuments.FindSessionDocument(a.Document);
				if (sessionDoc == null)
				{
					throw new FileNotFoundException();
				}

				string sessionGUID = session.SessionID;
				int nDocumentID = sessionDoc.DocumentID;
				int nPageIndex = a.Page.Index;
				int nAnnotationID = a.ID;
				string viewXML = view3D.GetDataStudio();
				// The view XML is zipped once. The same bytes are uploaded and written to the
				// local view file, and their length is stored as the view size.
				byte[] viewXMLBytes = PDFUtil.StringToZippedByteArray(viewXML);

				// Add3DView returns the new server view ID. That ID names the local file and is
				// set on the view and on the remote document.
				int newViewID = session.SessionUploader.Add3DView(
					new SessionEventHandlers.SessionViewArgs(
					session.StudioWebService,
					sessionGUID,
					nDocumentID,
					nAnnotationID,
					nPageIndex,
					view3D.ExternalName,
					viewXMLBytes));
				SessionViews.WriteLocalFile(sessionGUID, nDocumentID, newViewID, viewXMLBytes);
				view3D.SetRemoteID(newViewID);
				// RemoteAddSuccess reports the outcome to the raiser of the event. The catch block
				// sets it to false on any failure.
				view3D.RemoteAddSuccess = true;

				var remoteView = new Mirilix.Studio.Data.ResponseObjects.Annotation3DView()
				{
					AnnotationXRef = nAnnotationID,
					DocumentID = nDocumentID,
					Name = view3D.ExternalName,
					ID = newViewID,
					PageIndex = nPageIndex,
					Size = viewXMLBytes.Length,
				};

				remote.AddView(nPageIndex, remoteView.AnnotationXRef, newViewID, sessionGUID, nDocumentID, viewXMLBytes.Length);

				// The view is also recorded as pending in the uploader's cache, keyed by the
				// uploader's email, the session and the document.
				session.SessionUploader.Cache.AddPendingDocument3DView(
					session.SessionUploader.Email,
					session.SessionID,
					nDocumentID,
					remoteView);
			}
			catch (Exception e)
			{
				view3D.RemoteAddSuccess = false;
				PDFUtil.Report.Err(e.ToString());
			}
		}

		/// <summary>
		/// Flattens a group into the markup plus every descendant reached through GetGroupChildren.
		/// The result is sorted by each markup's index in its page's annotation list. For example,
		/// a parent at index 4 with children at 2 and 7 gives 2, 4, 7. Each recursive level sorts
		/// its own list before the caller merges and sorts again.
		/// </summary>
		private List<AnnotationMarkup> GetAnnotationMarkupThreadSafe(AnnotationMarkup a)
		{
			List<AnnotationMarkup> children = new List<AnnotationMarkup> { a };
			if (a.GetGroupChildren() != null)
			{
				children.AddRange(a.GetGroupChildren().SelectMany(anno => GetAnnotationMarkupThreadSafe(anno)));
			}

			children.Sort(CompareMarkupDrawOrder);

			return children;
		}

		/// <summary>
		/// A markup missing from its page list gets IndexOf -1 and sorts first.
		/// </summary>
		private int CompareMarkupDrawOrder(AnnotationMarkup a, AnnotationMarkup b)
		{
			int nDrawOrderA = a.Page.Annotations.IndexOf(a);
			int nDrawOrderB = b.Page.Annotations.IndexOf(b);

			return nDrawOrderA.CompareTo(nDrawOrderB);
		}

		/// <summary>
		/// Handles a finished batch of annotation events; undone or cancelled batches are ignored.
		/// Adds and updates become upload models, at most one per markup ID. Deletes and placements
		/// are sent right away. The finally block refreshes the 3D tree, decides whether the chat
		/// goes out now or waits through annotationAdd, and sends either one batch upload carrying
		/// the message or a plain chat.
		/// </summary>
		private void BatchAnnotationManager_OnEndBatch(List<BatchAnnotationManager.AnnEventItem> items, string message, bool bSetAsDirty, bool bUndone, bool bCancelled)
		{
			if (bUndone || bCancelled)
			{
				return;
			}

			// Cleared to suppress the chat: on an empty batch, a non-remote document, deletion of
			// the markup whose add chat is waiting, or a deferred add chat.
			Boolean showChatAnnotations = true;
			// Keyed by annotation so a later delete in the same batch can drop that annotation's
			// request. Values are kept unique by markup ID.
			Dictionary<Annotation, MarkupUploadModel> markupReqests = new Dictionary<Annotation, MarkupUploadModel>();
			HashSet<Annotation> processedAnnotations = new HashSet<Annotation>();

			try
			{
				IStudioSessionDocument sd;
				StudioRemoteDocument remote;

				// The early returns below still run the finally block. For a temporary document, a
				// document the session does not hold, or a non-studio remote, showChatAnnotations
				// stays true, so the message may still be posted as chat.
				if (items.Count == 0)
				{
					showChatAnnotations = false;
					return;
				}

				// The whole batch is taken to belong to the first item's document.
				Document doc = items[0].Annotation.Document;
				if (doc.IsTemp)
				{
					return;
				}

				if (!doc.IsRemote)
				{
					showChatAnnotations = false;
					return;
				}

				sd = session.SessionDocuments.FindSessionDocument(doc);
				if (sd == null)
				{
					return;
				}

				remote = doc.RemoteDocument as StudioRemoteDocument;
				if (remote == null)
				{
					return;
				}

				// Items are grouped by event type in the enum's order. List.Sort is not stable, so
				// the original order within one type is not kept.
				items.Sort((x, y) => x.ItemType.CompareTo(y.ItemType));

				foreach (BatchAnnotationManager.AnnEventItem itemEvent in items)
				{
					Annotation anno = itemEvent.Annotation;
					AnnotationMarkup markup = anno as AnnotationMarkup;

					switch (itemEvent.ItemType)
					{
						case BatchAnnotationManager.AnnEventEnum.Add:
						case BatchAnnotationManager.AnnEventEnum.Update:
							// A change to any grouped markup re-checks the whole tree below its
							// topmost markup parent.
							if (markup != null && markup.IsGrouped)
							{
								AnnotationMarkup parentGroup = markup;
								while (parentGroup.GroupParent is AnnotationMarkup)
								{
									parentGroup = parentGroup.GroupParent as AnnotationMarkup;
								}

								List<AnnotationMarkup> children = GetAnnotationMarkupThreadSafe(parentGroup);

								foreach (AnnotationMarkup child in children)
								{
									// Markups whose NameID is listed as baked into the page are
									// skipped.
									if (child.Page.Annotations.BakedInNameIDs.Contains(child.NameID))
									{
										continue;
									}

									IStudioSessionMarkup sessionMarkup = sd.SessionMarkups.FindMarkupByName(child.NameID);

									// A child is checked if the session does not track it yet or
									// its markup ID is not already queued. An update model is
									// preferred, with an add model as the fallback.
									if (sessionMarkup == null || !markupReqests.Values.Any(a => a.Markup.MarkupID == sessionMarkup.MarkupID))
									{
										MarkupUploadModel Model = MarkupUploadModel.BuildUpdateModel(child, session) ?? MarkupUploadModel.BuildAddModel(child, session);

										// Comparing the built model's markup ID with the queued
										// ones makes two annotations that map to one server markup
										// produce a single request.
										if (Model != null && markupReqests.Values.All(id => { var it = id.Markup; return it.MarkupID != Model.Markup.MarkupID; }))
										{
											markupReqests[child] = Model;
										}

										if (!processedAnnotations.Contains(child))
										{
											processedAnnotations.Add(child);
										}
									}
								}
							}
							else
							{
								if (anno != null)
								{
									MarkupUploadModel Model = MarkupUploadModel.BuildUpdateModel(anno, session);

									// For an ungrouped annotation, an add model is built only for
									// Add events, so an Update event with no update model queues
									// nothing. Unlike the group path, the model must also report
									// UploadRequired.
									if (Model == null && itemEvent.ItemType != BatchAnnotationManager.AnnEventEnum.Update)
									{
										Model = MarkupUploadModel.BuildAddModel(anno, session);
									}

									if (Model != null && markupReqests.Values.All(id => { var it = id.Markup; return it.MarkupID != Model.Markup.MarkupID; }) && Model.UploadRequired)
									{
										markupReqests[anno] = Model;
									}

									if (!processedAnnotations.Contains(anno))
									{
										processedAnnotations.Add(anno);
									}
								}
							}
							break;
						case BatchAnnotationManager.AnnEventEnum.Delete:
							// Deleting the markup whose add chat is waiting cancels that chat and
							// also this batch's chat.
							if (ReferenceEquals(this.annotationAdd, anno))
							{
								this.annotationAdd = null;
								showChatAnnotations = false;
							}
							// The delete goes to the server at once. Any request or processed
							// entry queued earlier in this batch for the same annotation is then
							// dropped.
							DeleteMarkup(anno);
							if (processedAnnotations.Contains(anno))
							{
								processedAnnotations.Remove(anno);
							}
							if (markupReqests.ContainsKey(anno))
							{
								markupReqests.Remove(anno);
							}

							break;
						case BatchAnnotationManager.AnnEventEnum.Place:
							// Placements are announced at once through SessionPlaceMarkup. Only
							// markups are recorded as processed.
							SessionPlaceMarkup(sd, anno);
							if (anno is AnnotationMarkup)
							{
								processedAnnotations.Add(anno);
							}
							break;
					}
				}
			}
			finally
			{
				// Each processed markup linked to a 3D annotation rebuilds the views in the 3D
				// model tree tab, once for each such markup.
				foreach (Annotation a in processedAnnotations)
				{
					if (a is AnnotationMarkup)
					{
						var m = a as AnnotationMarkup;
						if (m.Annotation3D != null)
						{
							var tab3DTree = Redline.Core.DockTabs["3D Model tree"] as DockTabModel3DTree;
							if (tab3DTree != null)
							{
								tab3DTree.RebuildViews(null);
							}
						}
					}
				}

				Annotation parent = null;
				List<AnnotationMarkup> children = null;
				// If the batch comes down to one annotation, or to a single group parent through
				// IsGroupOnly, and a text or arrow tool is active, the chat waits for the mode
				// switch.
				if (processedAnnotations.Count == 1)
				{
					if (this.ChatSingularAnnotation(processedAnnotations.First()))
					{
						showChatAnnotations = false;
					}
				}
				else if (AnnotationMarkup.IsGroupOnly(processedAnnotations, out parent, out children) && ChatSingularAnnotation(parent))
				{
					showChatAnnotations = false;
				}

				// Queued requests come first, and the chat text is sent with the batch upload. A
				// plain chat is sent only when nothing needs uploading, chat is not suppressed and
				// the message is not empty.
				if (markupReqests.Any())
				{
					session.SessionUploader.UploadMarkupBatch(StudioManager.Client.BuildMarkupChatArgs(message, processedAnnotations), markupReqests.Values.ToArray());
				}
				else if (showChatAnnotations && !string.IsNullOrEmpty(message))
				{
					StudioManager.Client.ChatMarkups(message, processedAnnotations);
				}
			}
		}

		/// <summary>
		/// Brings the active remote document in line with the server's markup list, page by page.
		/// Server markups missing locally are deleted, local remote markups the server lacks get
		/// add models, matched ones get update models, and popups that differ are queued. Events
		/// for any other document are ignored.
		/// </summary>
		private void Documents_OnRemoteDocumentAnnotationsRebuild(Document doc, string message)
		{
			Document activeDoc = Redline.Core.ActiveDocument;
			if (!ReferenceEquals(doc, activeDoc))
			{
				return;
			}

			IStudioSessionDocument sd;
			sd = session.SessionDocuments.FindSessionDocument(activeDoc);
			if (sd == null)
			{
				return;
			}

			StudioRemoteDocument remote;
			remote = activeDoc.RemoteDocument as StudioRemoteDocument;
			if (remote == null)
			{
				return;
			}

			HashSet<Annotation> processedAnnotations = new HashSet<Annotation>();
			List<MarkupUploadModel> uploadMarkups = new List<MarkupUploadModel>();
			List<Action> uploadPopups = new List<Action>();
			try
			{
				foreach (Page p in activeDoc.DocCatalog.Pages)
				{
					p.LoadAnnotations(false);
					int pageIndex = p.Index;
					// A null result means the server has no markups for this page, so every local
					// remote markup on it is treated as new.
					StudioRemoteMarkup[] remoteMarkups = remote.GetMarkupsThreadSafe(pageIndex);

					if (remoteMarkups != null)
					{
						//Compare by IDs to see if annotation no longer exists
						foreach (var remoteMarkup in remoteMarkups)
						{
							AnnotationMarkup markup = remoteMarkup.Markup;
							// Markups are matched by NameID. A server markup with no local
							// annotation of the same NameID is deleted through DeleteMarkup.
							if (markup != null && p.Annotations.All(s => s.NameID != markup.NameID))
							{
								DeleteMarkup(markup);
							}
						}
					}

					foreach (Annotation anno in p.Annotations)
					{

						AnnotationMarkup markup = anno as AnnotationMarkup;

						// Only markups flagged IsRemote are checked.
						if (markup != null && markup.IsRemote)
						{
							bool hasPopup = false;
							if (remoteMarkups == null)
							{
								// markup is new (nonexistent on server) -> add it.
								MarkupUploadModel Model = MarkupUploadModel.BuildAddModel(anno, session);

								if (Model != null && Model.UploadRequired)
								{
									uploadMarkups.Add(Model);
								}

								hasPopup = markup.Popup != null;

								if (anno is AnnotationMarkup)
								{
									processedAnnotations.Add(anno);
								}
							}
							else
							{
								//find the markup on the server.
								StudioRemoteMarkup remoteMarkup = null;
								foreach (StudioRemoteMarkup r in remoteMarkups)
								{
									AnnotationMarkup m = r.Markup;

									if (m != null && m.NameID == anno.NameID)
									{
										// we found it!  It exists on server.

										// need to add popup to queue if it exists locally
										// but not on server.  Or if it is exists in both, but is different.
										remoteMarkup = r;
										AnnotationPopup remotePopup = remoteMarkup.Markup.Popup;
										AnnotationPopup localPopup = markup.Popup;

										if (remotePopup != null || localPopup != null)
										{
											if (remotePopup != null && localPopup != null)
											{
												// When both popups exist, they differ if the open
												// state or the rectangle differs. When only one
												// exists, the popup is queued, and the queued action
												// uploads the local popup or deletes it.
												hasPopup = (remotePopup.Open != localPopup.Open || !PDFUtil.CompareRectangle(remotePopup.Rectangle, localPopup.Rectangle));
											}
											else
											{
												// at least one of them is null, so one does not exist, so add it to the queue.
												hasPopup = true;
											}
										}

										// After the comparison, the server record is pointed at
										// the local markup object.
										remoteMarkup.Markup = markup;
										break;
									}
								}

								if (remoteMarkup == null)
								{
									// markup is new (nonexistent on server) -> add it.
									MarkupUploadModel Model = MarkupUploadModel.BuildAddModel(anno, session);

									if (Model != null && Model.UploadRequired)
									{
										uploadMarkups.Add(Model);
									}

									hasPopup = markup.Popup != null;
									if (anno is AnnotationMarkup)
									{
										processedAnnotations.Add(anno);
									}
								}
								else
								{
									// Markup was found locally and on the server -> check it for changes
									MarkupUploadModel Model = MarkupUploadModel.BuildUpdateModel(anno, session);

									// A matched markup counts as processed only when its update
									// model needs an upload. New markups are processed even when
									// nothing needs uploading.
									if (Model != null && Model.UploadRequired)
									{
										uploadMarkups.Add(Model);
										processedAnnotations.Add(anno);
									}
								}
							}

							if (hasPopup)
							{
								// Popup work is held as actions and run in the finally block after
								// the markup upload is queued.
								uploadPopups.Add(() =>
								{
									if (markup.Popup != null)
									{
										session.UploadPopup(sd, markup.Popup);
									}
									else
									{
										session.DeletePopup(markup);
									}
								});
							}
						}
					}
				}

				// The Markups tab list is rebuilt for the active context only if the loop above
				// did not throw.
				var tabMarkup = (Redline.Core.DockTabs["Markups"] as DockTabMarkup);
				if (tabMarkup != null)
				{
					tabMarkup.RebuildMarkupList(Mirilix.Framework.Redline.Core.ActiveDocumentContext);
				}
			}
			finally
			{
				// Add all required Markups to the update queue
				if (uploadMarkups.Any())
				{
					// A null message is replaced by the StrRebuild resource, both here and in the
					// plain chat.
					session.SessionUploader.UploadMarkupBatch(StudioManager.Client.BuildMarkupChatArgs(message ?? Mirilix.Windows.Properties.Resources.StrRebuild, processedAnnotations), uploadMarkups.ToArray());
				}
				else if (!string.IsNullOrWhiteSpace(message) || processedAnnotations.Any())
				{
					// Without uploads, a chat is still sent when there is a non-blank message or
					// any processed annotation.
					StudioManager.Client.ChatMarkups(message ?? Mirilix.Windows.Properties.Resources.StrRebuild, processedAnnotations);
				}

				foreach (var action in uploadPopups)
				{
					action();
				}
			}
		}
		#region Events

		/// <summary>
		/// Close events are passed on only while the session holds at least one document.
		/// </summary>
		private void Documents_OnDocClose(Document doc)
		{
			if (session.SessionDocuments != null && session.SessionDocuments.Count > 0)
			{
				session.SessionDocuments.OnDocClose(doc);
			}
		}

		private void Documents_OnDocClosed(Document document, bool saveAs)
		{
			if (session.SessionDocuments != null && session.SessionDocuments.Count > 0)
			{
				session.SessionDocuments.OnDocClosed(document);
			}
		}

		private void Documents_OnAnnotationAdd(Annotation anno)
		{
			// Single events are left to OnEndBatch while the batch manager is queuing for the
			// document, and temporary documents are ignored.
			if (Redline.Core.BatchAnnotationManager.GetQueing(anno.Document) || anno.Document.IsTemp)
			{
				return;
			}

			// After a successful upload, a markup linked to 3D refreshes the 3D tree, and
			// ChatSingularAnnotation may hold a later add chat for it.
			if (UploadNewMarkup(anno))
			{
				if (anno is AnnotationMarkup)
				{
					var markup = anno as AnnotationMarkup;
					if (markup.Annotation3D != null)
					{
						var tab3DTree = Redline.Core.DockTabs["3D Model tree"] as DockTabModel3DTree;
						if (tab3DTree != null)
						{
							tab3DTree.RebuildViews(null);
						}
					}
				}
				ChatSingularAnnotation(anno);
			}
		}

		private void Documents_OnAnnotationUpdate(Annotation anno)
		{
			if (Redline.Core.BatchAnnotationManager.GetQueing(anno.Document) || anno.Document.IsTemp)
			{
				return;
			}

			UpdateMarkup(anno);
		}

		private void Documents_OnAnnotationDelete(Annotation anno)
		{
			if (Redline.Core.BatchAnnotationManager.GetQueing(anno.Document) || anno.Document.IsTemp)
			{
				return;
			}

			if (DeleteMarkup(anno))
			{
				// When the deleted markup is the one whose add chat is waiting, that entry is
				// dropped and no delete chat is sent.
				if (ReferenceEquals(anno, this.annotationAdd))
				{
					annotationAdd = null;
					return;
				}

				if (anno is AnnotationMarkup)
				{
					StudioManager.Client.ChatMarkups(Mirilix.Windows.Properties.Resources.StrDelete + " " + anno.DisplayText, new HashSet<Annotation>() { anno });
				}
			}
		}

		/// <summary>
		/// A parent change is announced as a placement, and only when the session holds the
		/// document.
		/// </summary>
		private void Documents_OnAnnotationParentUpdate(Annotation anno)
		{
			if (Redline.Core.BatchAnnotationManager.GetQueing(anno.Document) || anno.Document.IsTemp)
			{
				return;
			}

			IStudioSessionDocument sd;
			sd = session.SessionDocuments.FindSessionDocument(anno.Document);
			if (sd != null)
			{
				SessionPlaceMarkup(sd, anno);
			}
		}

		/// <summary>
		/// Sequences are uploaded only after updating finishes, for the first session document
		/// matching the remote non-temporary document. A notification with its document ID follows.
		/// </summary>
		private void Documents_OnSequencesUpdated(Document doc, bool bUpdating)
		{
			if (bUpdating)
			{
				return;
			}

			if (doc.IsRemote && !doc.IsTemp)
			{
				foreach (IStudioSessionDocument sd in session.SessionDocuments)
				{
					if (sd.Document == doc)
					{
						sd.SessionSequences.UploadSequences();
						StudioManager.Client.NotifySequences(sd.DocumentID);
						break;
					}
				}
			}
		}

		private void Core_OnDocumentContextSettled(DocumentContext arg)
		{
			// Every settled document context sends a position update.
			StudioManager.Client.SendPositionUpdate(false);
		}

		#endregion

		#region Annotation Sync - Methods

		private void InputManager_OnAfterInteractionModeSwitch(string name)
		{
			// Leaving for any mode other than the three text-editing modes sends the waiting add
			// chat and clears it. Switching among those three modes keeps it waiting.
			if (name != "EditFreeTextContent" && name != "EditLeaderLineText" && name != "EditPopupContent")
			{
				if (this.annotationAdd != null)
				{
					StudioManager.Client.ChatMarkups(Mirilix.Windows.Properties.Resources.StrAdd + " " + this.annotationAdd.DisplayText, new HashSet<Annotation>() { this.annotationAdd });
					this.annotationAdd = null;
				}
			}
		}

		/// <summary>
		/// Uploads a new popup or markup for the first matching session document. A popup is
		/// uploaded directly and counts as success. A markup is sent with a chat of StrAdd, the
		/// display text, and the contents in parentheses when Contents is not empty. Returns false
		/// for other annotation types, non-remote or temporary documents, or documents the session
		/// does not hold.
		/// </summary>
		Boolean UploadNewMarkup(Annotation a)
		{
			var doc = a.Document;
			if (doc.IsRemote && !doc.IsTemp)
			{
				foreach (IStudioSessionDocument sd in session.SessionDocuments)
				{
					if (sd.Document == doc)
					{
						var popup = a as AnnotationPopup;
						if (popup != null)
						{
							session.UploadPopup(sd, popup);
							return true;
						}
						var m = a as AnnotationMarkup;
						if (m == null)
						{
							return false;
						}
						StringBuilder chatArgs = new StringBuilder();
						chatArgs.Append(Mirilix.Windows.Properties.Resources.StrAdd);
						chatArgs.Append(' ');
						chatArgs.Append(a.DisplayText);
						if (!string.IsNullOrEmpty(a.Contents))
						{
							chatArgs.Append(" (");
							chatArgs.Append(a.Contents);
							chatArgs.Append(")");
						}

						ChatArgs chatMessage = StudioManager.Client.BuildMarkupChatArgs(chatArgs.ToString(), new HashSet<Annotation>() { a });
						return session.UploadMarkup(m, sd.DocumentID, null, chatMessage, false);
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Sends an Add notification built from the tracked markup's stored remote record, using
		/// the client's active session ID; nothing is uploaded. Returns false for non-markups,
		/// non-remote or temporary documents, a null session document, or markups the session does
		/// not track.
		/// </summary>
		Boolean SessionPlaceMarkup(IStudioSessionDocument sd, Annotation anno)
		{
			var m = anno as AnnotationMarkup;
			if (m == null)
			{
				return false;
			}
			Document doc = m.Document;
			if (doc.IsRemote && !doc.IsTemp && sd != null)
			{
				IStudioSessionMarkup sessionMarkup = sd.SessionMarkups.FindMarkup(m);
				if (sessionMarkup != null)
				{
					StudioManager.Client.NotifyMarkup(Mirilix.Core.Utilities.Collaboration.CCommands.MarkupNotifyTypeEnum.Add, sessionMarkup.MarkupID, sd.DocumentID, sessionMarkup.RemoteMarkup.PageIndex, sessionMarkup.RemoteMarkup.Size, sessionMarkup.RemoteMarkup.CRCString, sessionMarkup.RemoteMarkup.AnnotType.ToString(),
						sessionMarkup.RemoteMarkup.ResourceCount, sessionMarkup.RemoteMarkup.SortKey, StudioManager.Client.ActiveSession.SessionID);
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Deletes the tracked server markup in the first session document that has it and returns
		/// the result of that call. The 3D tree is rebuilt after any attempted delete of a
		/// 3D-linked markup, whether it succeeded or not.
		/// </summary>
		Boolean DeleteMarkup(Annotation anno)
		{
			var m = anno as AnnotationMarkup;
			if (m == null)
			{
				return false;
			}
			Document doc = m.Document;
			if (doc.IsRemote && !doc.IsTemp)
			{
				// Null means no tracked markup was found, which is kept apart from a delete that
				// ran and failed.
				bool? success = null;
				foreach (IStudioSessionDocument sd in session.SessionDocuments)
				{
					if (sd.Document == doc)
					{
						IStudioSessionMarkup sessionMarkup = sd.SessionMarkups.FindMarkup(m);
						if (sessionMarkup != null)
						{
							success = session.DeleteMarkup(sd, sessionMarkup, sd.DocumentID);
							break;
						}
					}
				}

				if (success.HasValue)
				{
					if (m.Annotation3D != null)
					{
						var tab3DTree = Redline.Core.DockTabs["3D Model tree"] as DockTabModel3DTree;
						if (tab3DTree != null)
						{
							tab3DTree.RebuildViews(null);
						}
					}
					return success.Value;
				}
			}
			return false;
		}

		/// <summary>
		/// Uploads an edited popup directly, or an edited tracked markup with a chat message. The
		/// verb is StrAdd while an add chat is waiting and StrEdit otherwise. Building the message
		/// clears annotationAdd, so this update takes the place of the waiting add chat.
		/// </summary>
		private bool UpdateMarkup(Annotation anno)
		{
			Document doc = anno.Document;
			if (doc.IsRemote && !doc.IsTemp)
			{
				foreach (IStudioSessionDocument sd in session.SessionDocuments)
				{
					if (sd.Document == doc)
					{
						var popup = anno as AnnotationPopup;
						if (popup != null)
						{
							session.UploadPopup(sd, popup);
							return true;
						}

						var m = anno as AnnotationMarkup;
						if (m == null)
						{
							return false;
						}

						IStudioSessionMarkup sessionMarkup = sd.SessionMarkups.FindMarkup(m);

						ChatArgs chatMessage = null;
						// When the markup suppresses status-update chat, nothing is uploaded and
						// false is returned. A markup the session does not track also returns
						// false, but only after annotationAdd has been cleared.
						if (anno is AnnotationMarkup && !(anno as AnnotationMarkup).SuppressStatusUpdateChatMessage)
						{
							string verb = Mirilix.Windows.Properties.Resources.StrEdit;
							if (annotationAdd != null)
							{
								verb = Mirilix.Windows.Properties.Resources.StrAdd;
							}

							StringBuilder chatArgs = new StringBuilder();
							chatArgs.Append(verb);
							chatArgs.Append(" ");
							chatArgs.Append(anno.DisplayText);
							if (!string.IsNullOrEmpty(anno.Contents))
							{
								chatArgs.Append(" (");
								chatArgs.Append(anno.Contents);
								chatArgs.Append(")");
							}

							chatMessage = StudioManager.Client.BuildMarkupChatArgs(chatArgs.ToString(), new HashSet<Annotation>() { anno });
							annotationAdd = null;

							if (sessionMarkup != null)
							{
								return session.UploadMarkup(m, sd.DocumentID, sessionMarkup, chatMessage, false);
							}
						}
						return false;
					}
				}
			}
			return false;
		}
		#endregion
	}
}
