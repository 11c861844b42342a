/*
 * Mirrors a server-side document state into a keyed collection of client document objects and
 * keeps the two in step through change events. The constructor subscribes to the state's error
 * events and starts a background load. That load waits for the state's own initial refresh,
 * replays every existing entry as an Add, and only then subscribes to the add, remove, update and
 * upload-failure events. Changes and most reads go through a semaphore shared with the state. Adds
 * may start downloads, capped by a per-user count, and RestartDownloading spreads the remaining
 * downloads over up to four background tasks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Mirilix.Core.Utilities.Studio.Log;
using Mirilix.Studio.API.Model;
using Mirilix.Studio.API.Model;
using Mirilix.Studio.Client.SDK.Sessions.ServerState;
using Mirilix.Studio.Client.SDK.Sessions.ServerState.Pending;
using Mirilix.Studio.Client.SDK.Sessions.ServerState.Pending.PendingItems;
// ReSharper disable InconsistentlySynchronizedField
// ReSharper disable InconsistentNaming

namespace Mirilix.Studio.Client.SDK.Sessions
{
	public class StudioSessionDocuments : IEnumerable<StudioSessionDocument>
	{
		private readonly DocumentState state;
		public StudioSessionDocuments(DocumentState documentState)
		{
			// The null check must come first, because the logger line below also reads
			// documentState.Session.
			state = documentState ?? throw new ArgumentNullException(nameof(documentState));
			Documents = new BindingDictionary<StudioSessionDocumentId, StudioSessionDocument>();
			Logger = documentState.Session.Logger.GetSubsystemLogger("StudioSessionDocuments");

			state.DocumentAlreadyExists += DoErrorDocumentAlreadyExists;
			state.MarkupsPlacedOnDeletedDocument += DoErrorDocumentNoLongerExists;

			// Callers can await InitialRefresh to know that the initial list is loaded and the
			// live change handlers are attached. If the state's own initial refresh fails, this
			// task faults too.
			InitialRefresh = Task.Run(() => LoadInitialDocumentsList());
		}

		public BindingDictionary<StudioSessionDocumentId, StudioSessionDocument> Documents { get; set; }
		public SessionDocumentStorage Storage => state.Storage;
		public SessionDocumentDownloader Downloader => state.Downloader;
		public StudioSession Session => state.Session;
		internal IStudioLogger Logger { get; }
		private SemaphoreSlim SyncLock => state.SyncLock;

		public ServerConfiguration ServerConfiguration => state.Session.ServerConfiguration;

		public Task InitialRefresh { get; private set; }

		public IEnumerator<StudioSessionDocument> GetEnumerator()
		{
			// Enumerates a copied list, so changes to Documents during enumeration do not affect
			// the caller's loop.
			IEnumerable<StudioSessionDocument> docs = GetDocumentsSync();
			return docs.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			IEnumerable<StudioSessionDocument> docs = GetDocumentsSync();
			return docs.GetEnumerator();
		}

		private async Task LoadInitialDocumentsList()
		{
			// Reading the state before its first refresh finishes would replay an incomplete list.
			await state.InitialRefresh;

			// The index follows the state's enumeration order and becomes e.index, which
			// ApplyChange compares with the per-user download count. For example, with a limit of
			// 3, entries 0, 1 and 2 start downloading and entry 3 does not.
			int index = 0;
			await SyncLock.WaitAsync();
			try
			{
				foreach (KeyValuePair<StudioSessionDocumentId, SessionDocumentDto> pair in state)
				{
					// Each entry has its own try, so an entry that throws (for example a duplicate
					// key) is logged and the rest still load.
					try
					{
						await ApplyChange(new BindingDictionary<StudioSessionDocumentId, SessionDocumentDto>.ChangeEventArgs()
						{
							ChangeEventType = BindingDictionary<StudioSessionDocumentId, SessionDocumentDto>.ChangeEventType.Add,
							key = pair.Key,
							value = pair.Value,
							index = index++
						});
					}
					catch (Exception ex)
					{
						Logger.WarnException(@"Session document change could not be applied", ex);
					}
				}

				// Handlers attach while the lock is still held, so any handler call that runs
				// before the release waits in DocumentsOnListChanged until the replay is done.
				state.ItemAdded += DocumentsOnListChanged;
				state.ItemRemoved += DocumentsOnListChanged;
				state.ItemUpdated += DocumentsOnListChanged;
				state.ItemFailedToUpload += DocumentsOnItemFailedToUpload;
			}
			finally
			{
				SyncLock.Release();
			}
		}

		private async Task DocumentsOnItemFailedToUpload(StudioSessionDocumentId id)
		{
			await DoLostPermissionError(id, UploadErrorHandler.FailureReason.LostDocumentPermission);
		}

		/// <summary>
		/// Builds a new document object from the state's current DTO, with the constructor flag set
		/// to true, rather than using the instance in Documents. It then passes that object and the
		/// reason to the user's permission-lost handler.
		/// </summary>
		internal async Task DoLostPermissionError(StudioSessionDocumentId id, UploadErrorHandler.FailureReason reason)
		{
			SessionDocumentDto dto = state[id];
			SessionDocumentInfo info = new SessionDocumentInfo(id, dto);
			StudioSessionDocument document = new StudioSessionDocument(this, info, true);
			await Session.user.Behaviors.PermissionLostHandler.HandleLostPermission(new UploadErrorHandler()
			{
				Document = document,
				Reason = reason
			});
		}

		public event Func<string, Task> ErrorDocumentAlreadyExists;

		/// <summary>
		/// Invoking a multicast Func delegate returns only the last handler's task, so with several
		/// subscribers only the last one is awaited.
		/// </summary>
		internal async Task DoErrorDocumentAlreadyExists(string name)
		{
			if (ErrorDocumentAlreadyExists != null)
			{
				await ErrorDocumentAlreadyExists(name);
			}
		}

		public event Func<StudioSessionDocumentId, Task> ErrorDocumentNoLongerExists;

		internal async Task DoErrorDocumentNoLongerExists(StudioSessionDocumentId pID)
		{
			if (ErrorDocumentNoLongerExists != null)
			{
				await ErrorDocumentNoLongerExists(pID);
			}
		}

		/// <summary>
		/// Because this handler is async void, any exception that escaped could not reach the code
		/// that raised the event. ApplyChange failures are therefore logged here, and the lock is
		/// always released.
		/// </summary>
		private async void DocumentsOnListChanged(object sender, BindingDictionary<StudioSessionDocumentId, SessionDocumentDto>.ChangeEventArgs e)
		{
			await SyncLock.WaitAsync();
			try
			{
				await ApplyChange(e);
			}
			catch (Exception ex)
			{
				Logger.WarnException(@"Session document change could not be applied", ex);
			}
			finally
			{
				SyncLock.Release();
			}
		}

		/// <summary>
		/// The caller must hold SyncLock. For Add, Update and Remove, a duplicate add, an unknown
		/// update or a failed remove throws, and the caller logs it.
		/// </summary>
		private async Task ApplyChange(BindingDictionary<StudioSessionDocumentId, SessionDocumentDto>.ChangeEventArgs e)
		{
			switch (e.ChangeEventType)
			{
				case BindingDictionary<StudioSessionDocumentId, SessionDocumentDto>.ChangeEventType.Add:
					if (Documents.ContainsKey(e.key))
					{
						throw new Exception("Received add for document which already exists");
					}

					SessionDocumentInfo newDocumentInfo = new SessionDocumentInfo(e.key, e.value);
					StudioSessionDocument newDocument = new StudioSessionDocument(this, newDocumentInfo, false);
					// With no downloader, the document is only checked against local storage and
					// flagged as waiting if the file is absent.
					if (Downloader == null)
					{
						//nobody downloaded it, mark it as needing a download
						bool isDownloaded = await newDocument.IsFileDownloaded();
						if (isDownloaded == false)
						{
							newDocument.Info.SetTransferName(DocumentTransferNameEnum.WaitingDownload);
						}
					}
					else
					{
						// Pending keys never start a download here. Live events download only if
						// their event index is below NumberOfDocumentsToDownload.
						if (!e.key.IsPending && e.index < this.Session.user.Behaviors.NumberOfDocumentsToDownload)
						{
							// The task is discarded on purpose, but ObserveDownload logs its
							// failure so it is not left unobserved.
							_ = ObserveDownload(Downloader.StartDownloading(new List<SessionDocumentInfo> { newDocumentInfo }));
						}
						if (e.key.IsPending)
						{
							//  see if there is a pending upload
							List<PendingDocument> pendingDocs = (await this.Session.Data.Uploader.GetPendingDocuments()).ToList();

							// A pending key is matched to a queued upload by GUID, and the
							// document takes over that upload's operation if one exists.
							PendingDocument thisPendingDoc = pendingDocs.FirstOrDefault(a => a.id.Guid == e.key.PendingUploadGuid);
							if (thisPendingDoc != null)
							{
								newDocumentInfo.uploadOperation = thisPendingDoc.UploadOperation;
							}
						}
					}

					// The document is added only after the awaits above, so it appears in
					// Documents with its download state or upload operation already set.
					Documents.Add(e.key, newDocument);
					break;
				case BindingDictionary<StudioSessionDocumentId, SessionDocumentDto>.ChangeEventType.Update:
					if (!Documents.TryGetValue(e.key, out StudioSessionDocument documentToUpdate))
					{
						throw new Exception("Received an update for document that hasn't been added. Consider creating anyway?");
					}
					documentToUpdate.Update(new SessionDocumentInfo(e.key, e.value));
					break;
				case BindingDictionary<StudioSessionDocumentId, SessionDocumentDto>.ChangeEventType.Remove:
					{
						// Looks up the document by key, then removes it by its own Id and marks it
						// deleted only if that removal succeeds.
						StudioSessionDocument docToRemove = Documents[e.key];
						if (Documents.Remove(docToRemove.Id))
						{
							docToRemove.WasDeleted();
						}
						else
						{
							throw new Exception("Received a delete for document that hasn't been added. Consider not throwing this?");
						}
					}
					break;
			}
		}

		/// <summary>
		/// Logs cancellation separately from other failures. Neither is rethrown, so the discarded
		/// task never faults.
		/// </summary>
		private async Task ObserveDownload(Task download)
		{
			try
			{
				await download;
			}
			catch (TaskCanceledException ex)
			{
				Logger.WarnException(@"Session document download cancelled", ex);
				// DON'T REROUTE THIS... It was cancelled, who cancelled it? Was it on purpose?
			}
			catch (Exception ex)
			{
				Logger.WarnException(@"Session document download failed", ex);
			}
		}

		/// <summary>
		/// Takes the first NumberOfDocumentsToDownload documents in Documents.Values order under
		/// the lock and drops those already downloaded. The loop runs backwards so that removals do
		/// not skip entries. Downloading then starts after the lock is released.
		/// </summary>
		public async Task RestartDownloading()
		{
			List<StudioSessionDocument> documents;
			try
			{
				await SyncLock.WaitAsync();
				documents = Documents.Values.Take(Session.user.Behaviors.NumberOfDocumentsToDownload).ToList();

				for (int i = documents.Count - 1; i >= 0; i--)
				{
					StudioSessionDocument document = documents[i];
					bool isDownloaded =
						await document.IsDownloaded();
					if (isDownloaded)
					{
						documents.Remove(document);
					}
				}
			}
			finally
			{
				SyncLock.Release();
			}

			if (documents.Any())
			{
				int i = 0;
				// The captured counter deals documents round-robin into four groups. For example,
				// six documents give groups {0,4}, {1,5}, {2} and {3}. Each group starts on its
				// own Task.Run, which is not awaited, so the method returns before the downloads
				// finish.
				foreach (List<StudioSessionDocument> subset in documents.GroupBy(doc => i++ % 4).Select(subset => subset.ToList()))
				{
					// we want to kick off a separate task for each group to balanace out the amount of work required per task
					// kick of quickly and bail, don't await this
					Task.Run(async () =>
					{
						await Downloader.StartDownloading(subset);
					});
				}
			}
		}

		/// <summary>
		/// Copies the values under the lock and sorts them by Id outside it, so callers get an
		/// ordered snapshot.
		/// </summary>
		public async Task<IEnumerable<StudioSessionDocument>> GetDocuments()
		{
			List<StudioSessionDocument> toReturn;
			try
			{
				await SyncLock.WaitAsync();
				toReturn = Documents.Values.ToList();
			}
			finally
			{
				SyncLock.Release();
			}

			toReturn.Sort((StudioSessionDocument a, StudioSessionDocument b) => a.Id.CompareTo(b.Id));
			return toReturn;
		}

		/// <summary>
		/// While another holder has the lock, this tries an unlocked copy and retries every 100 ms
		/// if the copy throws. Once the lock is free, it copies under the lock. Unlike
		/// GetDocuments, the result is not sorted.
		/// </summary>
		public IEnumerable<StudioSessionDocument> GetDocumentsSync()
		{
			while (SyncLock.CurrentCount == 0)
			{
				try
				{
					return Documents.Values.ToList();
				}
				catch
				{
					Thread.Sleep(100);
				}
			}

			SyncLock.Wait();
			try
			{
				return Documents.Values.ToList();
			}
			finally { SyncLock.Release(); }
		}

		/// <summary>
		/// Uses the same lock-or-retry pattern as GetDocumentsSync. The predicate runs over a
		/// copied list and returns null when nothing matches.
		/// </summary>
		public StudioSessionDocument GetDocument(Func<StudioSessionDocument, bool> predicate)
		{
			while (SyncLock.CurrentCount == 0)
			{
				try
				{
					List<StudioSessionDocument> no_lock_list = Documents.Values.ToList();
					return no_lock_list.FirstOrDefault(predicate);
				}
				catch
				{
					Thread.Sleep(100);
				}
			}

			SyncLock.Wait();
			try
			{
				List<StudioSessionDocument> toReturn = Documents.Values.ToList();
				return toReturn.FirstOrDefault(predicate);
			}
			finally { SyncLock.Release(); }
		}

		/// <summary>
		/// Uses the same lock-or-retry pattern to read the count.
		/// </summary>
		public int GetCount()
		{
			while (SyncLock.CurrentCount == 0)
			{
				try
				{
					return Documents.Count();
				}
				catch
				{
					Thread.Sleep(100);
				}
			}

			SyncLock.Wait();
			try
			{
				return Documents.Count();
			}
			finally { SyncLock.Release(); }
		}

		public async Task Refresh()
		{
			await state.Refresh();
		}

		public DocumentState.DynamicContent GetDynamicContentState(StudioSessionDocumentId documentId)
		{
			return state.GetDynamicContentState(documentId);
		}

		/// <summary>
		/// Passes the document's Info and the markups content hash on to the state's delete.
		/// </summary>
		internal async Task Delete(StudioSessionDocument studioSessionDocument, long markupsContentHash)
		{
			await state.Delete(studioSessionDocument.Info, markupsContentHash);
		}

		/// <summary>
		/// Carries a document and the reason for the lost permission to the user's
		/// PermissionLostHandler.
		/// </summary>
		public struct UploadErrorHandler
		{
			public StudioSessionDocument Document;

			public FailureReason Reason;

			public enum FailureReason
			{
				LostDocumentPermission,
				LostMarkupPermission
			};
		}
	}
}
