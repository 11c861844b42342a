using Mirilix.Core.Utilities.Collaboration;
using DradeZa.Annotations;
using Mirilix.Studio.Data.ResponseObjects;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Text;
using System.Threading;
using DradeZa.Remote;
using Mirilix.Core.Utilities;
using System.Diagnostics;
using Mirilix.Core.PDF;
using DradeZa;
using DradeZa.Util;
using Mirilix.Studio.API.Model;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Mirilix.Studio.Client
{
	/// <summary>
	/// Parent to all <see cref="StudioSessionMarkup"/>'s, one is created per <see cref="IStudioSessionDocument"/>
	/// </summary>
	public class SessionMarkups : IEnumerable<IStudioSessionMarkup>
	{
		private Dictionary<string, int> _undoMarkupIDMap = new Dictionary<string, int>();

		public bool TryGetUndoMarkupID(string pNameID, out int pMarkupID)
		{
			return _undoMarkupIDMap.TryGetValue(pNameID, out pMarkupID);
		}

		public void AddUndoMarkupID(string pNameID, int pMarkupID)
		{
			// The newest markup ID replaces any earlier one for the same name.
			if (!_undoMarkupIDMap.ContainsKey(pNameID)) { _undoMarkupIDMap.Add(pNameID, pMarkupID); }
			else { _undoMarkupIDMap[pNameID] = pMarkupID; }
		}

		/// <summary>
		/// This is the budget for one resource batch request: 10 MB, which is 10,485,760 bytes.
		/// </summary>
		private const int kTotalSizeToAttemptToDownload = 10 * 1024 * 1024;

		private IStudioSessionDocument _sessionDocument;

		private StudioRemoteDocument _remoteDocument;

		/// <summary>
		/// Stores the <see cref="StudioSessionMarkup"/> within a <see cref="Dictionary{int, StudioSessionMarkup}"/> so that lookups are very efficient.
		/// </summary>
		private Dictionary<int, IStudioSessionMarkup> _sessionMarkups;

		private Dictionary<int, IStudioSessionMarkup> _sessionMarkupsByCRC;

		private object _syncRoot;

		public ConcurrentQueue<AStudioRemoteBatchItem> MarkupProcessingQueue;

		private Task MarkupTask;

		private bool _downloadUnderway;

		private bool _downloaded;

		private bool _needsFallbackDownload = false;

		/// <summary>
		/// Should be used to set the initial download progress state.
		/// </summary>
		private SessionMarkupsDownloadProgress _downloadProgress;

		/// <summary>
		/// Gets/Sets the download progress for the <see cref="SessionMarkups"/>
		/// </summary>
		public SessionMarkupsDownloadProgress DownloadProgress
		{
			get { return _downloadProgress; }
			set { _downloadProgress = value; }
		}

		/// <summary>
		/// Gets a <see cref="IStudioSessionDocument"/> that represents current session document.
		/// </summary>
		public IStudioSessionDocument SessionDocument
		{
			get { return _sessionDocument; }
		}

		/// <summary>
		/// Creates a new instance of the <see cref="SessionMarkups"/> class.
		/// </summary>
		/// <param name="pSessionDocument">Session Document related to session markups</param>
		/// <param name="pRemoteDocument">The remote document object.</param>
		public SessionMarkups(IStudioSessionDocument pSessionDocument, StudioRemoteDocument pRemoteDocument)
		{
			_sessionDocument = pSessionDocument;
			_remoteDocument = pRemoteDocument;
			_sessionMarkups = new Dictionary<int, IStudioSessionMarkup>();
			_sessionMarkupsByCRC = new Dictionary<int, IStudioSessionMarkup>();
			_syncRoot = new object();
			MarkupProcessingQueue = new ConcurrentQueue<AStudioRemoteBatchItem>();
			_downloadUnderway = false;
			_downloadProgress = SessionMarkupsDownloadProgress.Initial;
		}

		/// <summary>
		/// The CRC map only keeps the first entry for an ID; later calls for the same ID are
		/// ignored.
		/// </summary>
		internal void AddWaiting(int pMarkupID, IStudioSessionMarkup pMarkup)
		{
			lock (_sessionMarkupsByCRC)
			{
				if (!_sessionMarkupsByCRC.ContainsKey(pMarkupID))
				{
					_sessionMarkupsByCRC.Add(pMarkupID, pMarkup);
				}
			}
		}

		public bool IsMarkupTracked(int pMarkupID)
		{
			lock (_sessionMarkupsByCRC)
			{
				return _sessionMarkupsByCRC.ContainsKey(pMarkupID);
			}
		}

		public IStudioSessionMarkup AddMyMarkup(int pMarkupID, int pPageNumber, int pMarkupSize, string pCRC, DateTime pModified, int pUserID, string pType, int pResCount, double pSortKey)
		{
			var data = BuildData(pMarkupID, pPageNumber, pMarkupSize, pCRC, pModified, pUserID, pType, pResCount, pSortKey);
			return AddMyMarkup(data);
		}

		public IStudioSessionMarkup AddMyMarkupOrUpdate(Mirilix.Studio.Data.ResponseObjects.Markup data, int oldID)
		{
			IStudioSessionMarkup m;
			lock (_sessionMarkups)
			{
				_sessionMarkups.TryGetValue(oldID, out m);
			}

			if (m == null)
			{
				return AddMyMarkup(data);
			}
			else
			{
				m.UpdateExceptResources(data);
				// When the server assigns a new ID, both maps and the remote document are moved to
				// that ID.
				if (oldID != data.MarkupID)
				{
					lock (_sessionMarkupsByCRC)
					{
						_sessionMarkupsByCRC.Remove(oldID);
						_sessionMarkupsByCRC[data.MarkupID] = m;
					}

					lock (_sessionMarkups)
					{
						_sessionMarkups.Remove(oldID);
						_sessionMarkups[data.MarkupID] = m;
					}

					_remoteDocument.UpdateMarkupID(data.PageNumber, oldID, data.MarkupID);
				}

				return m;
			}
		}

		public IStudioSessionMarkup AddMyMarkup(Mirilix.Studio.Data.ResponseObjects.Markup data)
		{
			IStudioSessionMarkup m = new StudioSessionMarkup(this, _remoteDocument, data);
			// Data is fetched before the markup is added to the map, so lookups never find a
			// markup without its data.
			if (m.DownloadRequired()) { m.Download(); }
			lock (_sessionMarkups)
			{
				if (!_sessionMarkups.ContainsKey(m.MarkupID))
				{
					_sessionMarkups.Add(m.MarkupID, m);
				}
			}
			_remoteDocument.AddMarkup(m.RemoteMarkup, false);
			return m;
		}

		public void AddMarkup(int pMarkupID, int pPageNumber, int pMarkupSize, string pCRC, DateTime pModified, int pUserID, string pType, int pResCount, double pSortKey)
		{
			var batchData = new StudioRemoteMarkupBatchItem(CCommands.MarkupNotifyTypeEnum.Add, pMarkupID, pPageNumber, pMarkupSize, pCRC, pModified, pUserID, pType, pResCount, pSortKey);
			this.MarkupProcessingQueue.Enqueue(batchData);
			StartProcessingMarkups();
		}

		public void UpdateMarkup(int pMarkupID, int pPageNumber, int pMarkupSize, string pCRC, DateTime pModified, int pUserID, string pType, int pResCount, double pSortKey)
		{
			var batchData = new StudioRemoteMarkupBatchItem(CCommands.MarkupNotifyTypeEnum.Update, pMarkupID, pPageNumber, pMarkupSize, pCRC, pModified, pUserID, pType, pResCount, pSortKey);
			this.MarkupProcessingQueue.Enqueue(batchData);
			StartProcessingMarkups();
		}

		public void UpdatePopup(int pUserID, int pMarkupID, int pPageIndex, string pPopup)
		{
			var batchData = new StudioRemotePopupBatchItem(pMarkupID, pPageIndex, pPopup);
			this.MarkupProcessingQueue.Enqueue(batchData);
			StartProcessingMarkups();
		}

		public void DeleteMyMarkup(int pMarkupID)
		{
			if (_sessionDocument.OpenStatus != StudioRemoteDocument.OpenStatusEnum.Open) { return; }
			IStudioSessionMarkup markup = FindMarkup(pMarkupID);
			if (markup == null) { return; }
			var r = markup.RemoteMarkup;
			lock (_sessionMarkups)
			{
				_sessionMarkups.Remove(markup.MarkupID);
			}

			lock (_sessionMarkupsByCRC)
			{
				if (_sessionMarkupsByCRC.ContainsKey(pMarkupID))
				{
					_sessionMarkupsByCRC.Remove(pMarkupID);
				}
			}

			_remoteDocument.DeleteMarkup(r);
		}

		public void DeleteMarkup(int pMarkupID, int pPageNumber, int pMarkupSize, string pCRC, DateTime pModified, int pUserID, string pType, int pResCount, double pSortKey)
		{
			var batchData = new StudioRemoteMarkupBatchItem(CCommands.MarkupNotifyTypeEnum.Delete, pMarkupID, pPageNumber, pMarkupSize, pCRC, pModified, pUserID, pType, pResCount, pSortKey);
			MarkupProcessingQueue.Enqueue(batchData);
			StartProcessingMarkups();
		}

		/// <summary>
		/// Starts the processing markups on a new thread.
		/// </summary>
		public void StartProcessingMarkups()
		{
			lock (_syncRoot)
			{
				// Nothing is processed before a download has begun; queued items wait until the
				// next call after that.
				if (_downloadUnderway == false) { return; }

				Action work = ProcessMarkupQueue;
				// A new worker starts only when none exists or the last one has finished, faulted
				// or been canceled, so at most one drains the queue at a time.
				if (MarkupTask == null || MarkupTask.Status > TaskStatus.Running)
				{
					MarkupTask = Task.Factory.StartNew(work);
				}
			}
		}

		/// <summary>
		/// Keeps processing markups until the <see cref="MarkupProcessingQueue"/> is empty.
		/// </summary>
		private void ProcessMarkupQueue()
		{
			// Items queued while a batch is being processed are picked up by the next pass rather
			// than dropped. The worker clears MarkupTask under the lock once the queue is empty, so
			// an item queued after that check starts a new worker.
			while (true)
			{
				while (MarkupProcessingQueue.Any())
				{
					ProcessMarkups();
				}

				lock (_syncRoot)
				{
					if (!MarkupProcessingQueue.Any()) { MarkupTask = null; return; }
				}
			}
		}

		/// <summary>
		/// Processes the markups that are found within the <see cref="MarkupProcessingQueue"/>
		/// </summary>
		private void ProcessMarkups()
		{
			var container = StudioContainer.Instance;
			var resolver = container.ResolveCredentialsProvider();
			var user = resolver.Email;
			var session = SessionDocument.SessionDocuments.Session;
			var cacheService = session.SessionCacheService;
			var addedMarkups = new List<AnnotationMarkup>();
			var processedMarkups = new List<AStudioRemoteBatchItem>();
			var hasChanges = false;
			while (MarkupProcessingQueue.TryDequeue(out AStudioRemoteBatchItem batchInfo))
			{
				processedMarkups.Add(batchInfo);
				hasChanges = true;
				if (batchInfo is StudioRemoteMarkupBatchItem mi)
				{
					var markupNotifyType = mi.NotifyType;
					switch (markupNotifyType)
					{
						case CCommands.MarkupNotifyTypeEnum.Add:
							var existingMarkup = FindMarkup(mi.MarkupID);
							if (existingMarkup == null)
							{
								var newMarkup = mi.BuildData();
								cacheService.AddMarkup(user, session.SessionID, this.SessionDocument.DocumentID, newMarkup);
								var sessionMarkup = new StudioSessionMarkup(this, _remoteDocument, newMarkup);

								if (_sessionDocument.OpenStatus == StudioRemoteDocument.OpenStatusEnum.Open ||
									_sessionDocument.OpenStatus == StudioRemoteDocument.OpenStatusEnum.Opening ||
									_sessionDocument.TransferStatus == StudioRemoteDocument.TransferStatusEnum.Downloading)
								{
									if (sessionMarkup.DownloadRequired()) { sessionMarkup.Download(); }
								}

								lock (_sessionMarkups)
								{
									if (!_sessionMarkups.ContainsKey(sessionMarkup.MarkupID))
									{
										_sessionMarkups.Add(sessionMarkup.MarkupID, sessionMarkup);
									}
								}

								_remoteDocument.AddMarkup(sessionMarkup.RemoteMarkup, false);
							}
							else
							{
								// This Added notification is for a markup already tracked locally,
								// so it is flagged as skipped but still passed on with the
								// processed batch.
								batchInfo.Skip = true;
							}

							break;

						case CCommands.MarkupNotifyTypeEnum.Update:
							// Updates, deletes and resource updates wait for the markup to show up
							// in the CRC map. If it does not arrive in time, the item is dropped
							// from the event but still sent to ProcessBatchMarkups.
							var existingMarkupForUpdate = FindMarkupWait(mi.MarkupID);
							if (existingMarkupForUpdate == null)
							{
								continue;
							}

							var markupForUpdate = mi.BuildData();
							cacheService.UpdateMarkup(user, session.SessionID, this.SessionDocument.DocumentID, markupForUpdate);
							existingMarkupForUpdate.Update(markupForUpdate);
							if (_sessionDocument.OpenStatus == StudioRemoteDocument.OpenStatusEnum.Open && existingMarkupForUpdate.DownloadRequired())
							{
								existingMarkupForUpdate.Download();
							}

							if (existingMarkupForUpdate.RemoteMarkup == null || existingMarkupForUpdate.RemoteMarkup.Markup == null)
							{
								continue;
							}

							addedMarkups.Add(existingMarkupForUpdate.RemoteMarkup.Markup);
							break;

						case CCommands.MarkupNotifyTypeEnum.Delete:
							var existingMarkupForDelete = FindMarkupWait(mi.MarkupID);
							if (existingMarkupForDelete == null)
							{
								continue;
							}

							cacheService.DeleteMarkup(user, session.SessionID, this.SessionDocument.DocumentID, new Mirilix.Studio.Data.ResponseObjects.Markup()
							{
								MarkupID = batchInfo.MarkupID,
								UserID = mi.UserID
							});
							lock (_sessionMarkups)
							{
								_sessionMarkups.Remove(existingMarkupForDelete.MarkupID);
							}

							lock (_sessionMarkupsByCRC)
							{
								if (_sessionMarkupsByCRC.ContainsKey(batchInfo.MarkupID))
								{
									_sessionMarkupsByCRC.Remove(batchInfo.MarkupID);
								}
							}

							break;

						case CCommands.MarkupNotifyTypeEnum.ResourceUpdated:
							var waitingMarkup = FindMarkupWait(mi.MarkupID);
							if (waitingMarkup == null)
							{
								continue;
							}

							addedMarkups.Add(waitingMarkup.RemoteMarkup.Markup);
							break;

						default:
							break;
					}
				}
				else if (batchInfo is StudioRemotePopupBatchItem pop)
				{
					var markup = FindMarkupWait(pop.MarkupID);
					markup?.UpdatePopup(pop.PopupData);
				}
			}

			// The batch is applied to the remote document through the invoker, before the
			// completion event is raised.
			StudioContainer.Instance.GetInvoker().Invoke((Action)(() => _remoteDocument.ProcessBatchMarkups(processedMarkups)));

			var handler = new SessionProcessBatchMarkupsCompletedEventArgs(hasChanges, addedMarkups, _sessionDocument.Document);
			StudioEventPublisher.Instance.HandleSessionProcessBatchMarkupsCompleted(handler);
		}

		/// <summary>
		/// Builds a <see cref="Markup"/> from the provided data.
		/// </summary>
		/// <param name="pMarkupID">The markupID.</param>
		/// <param name="pPageNumber">The pageNumber.</param>
		/// <param name="pMarkupSize">The size of the markup.</param>
		/// <param name="pCRC">The markups CRC value.</param>
		/// <param name="pModified">The modified date of the markup.</param>
		/// <param name="pUserID">The userID of the owner.</param>
		/// <param name="pType">The type of the markup.</param>
		/// <param name="pResCount">The count for the amount of resources.</param>
		/// <param name="pSortKey">The default sort value for the markup.</param>
		/// <returns></returns>
		public static Mirilix.Studio.Data.ResponseObjects.Markup BuildData(int pMarkupID, int pPageNumber, int pMarkupSize, string pCRC, DateTime pModified, int pUserID, string pType, int pResCount, double pSortKey)
		{
			return new Mirilix.Studio.Data.ResponseObjects.Markup()
			{
				MarkupID = pMarkupID,
				PageNumber = pPageNumber,
				Size = pMarkupSize,
				CRC = pCRC,
				Modified = pModified,
				UserID = pUserID,
				Type = pType,
				ResourceCount = pResCount,
				SortKey = pSortKey
			};
		}

		/// <summary>
		/// Finds <see cref="StudioSessionMarkup"/> that is waiting until the progress is completed and then returns it.  A cancel token can be used to cancel the waiting
		/// before completion.
		/// </summary>
		/// <param name="pMarkupID"></param>
		/// <param name="pCancellationToken">The cancellation token that stops the waiting action if signalled.</param>
		/// <returns>Returns a <see cref="StudioSessionMarkup"/> if a <see cref="StudioSessionMarkup"/> is found with the same matching id.</returns>
		public IStudioSessionMarkup FindMarkupWaitCancelToken(int pMarkupID, CancellationToken pCancellationToken)
		{
			IStudioSessionMarkup m = null;
			var loopCount = 0;
			// Polling stops once the markup is found, after 50 tries of about 200 ms each (about
			// 10 seconds), when the transfer has failed, been made obsolete or been canceled, or
			// when the token is signalled.
			while (!pCancellationToken.IsCancellationRequested && m == null)
			{
				if (Monitor.TryEnter(_sessionMarkupsByCRC, 1))
				{
					try
					{
						if (_sessionMarkupsByCRC.TryGetValue(pMarkupID, out m))
						{
							break;
						}
					}
					finally { Monitor.Exit(_sessionMarkupsByCRC); }
				}

				pCancellationToken.WaitHandle.WaitOne(199);

				loopCount++;

				if (loopCount >= 50)
				{
					break;
				}

				var transferStopped = false;
				switch (_remoteDocument.TransferStatus)
				{
					case StudioRemoteDocument.TransferStatusEnum.DownloadFailed:
					case StudioRemoteDocument.TransferStatusEnum.Obsolete:
					case StudioRemoteDocument.TransferStatusEnum.DownloadCancelled:
						transferStopped = true;
						break;
				}

				if (transferStopped)
				{
					break;
				}
			}

			// A markup in Updated status is awaited until its status changes. Any status other
			// than Created, ResourceUpdated or Updated returns null.
			while (!pCancellationToken.IsCancellationRequested && m != null)
			{
				switch (m.RemoteMarkup.Status)
				{
					default:
						return null;
					case StudioRemoteMarkup.MarkupStatusEnum.Ready:
						return m;
					case StudioRemoteMarkup.MarkupStatusEnum.Downloading:
						pCancellationToken.WaitHandle.WaitOne(100);
						break;
				}
			}

			return null;
		}

		/// <summary>
		/// Finds <see cref="StudioSessionMarkup"/> that is waiting until the progress is completed and then returns it.
		/// </summary>
		/// <param name="pMarkupID"></param>
		/// <returns>Returns a <see cref="StudioSessionMarkup"/> if a <see cref="StudioSessionMarkup"/> is found with the same matching id.</returns>
		public IStudioSessionMarkup FindMarkupWait(int pMarkupID)
		{
			IStudioSessionMarkup m = null;
			int loopCount = 0;
			// This tries up to 50 times with a 100 ms sleep between tries, about 5 to 10 seconds
			// in total, and cannot be canceled.
			while (m == null)
			{
				if (Monitor.TryEnter(_sessionMarkupsByCRC, 100))
				{
					try
					{
						if (_sessionMarkupsByCRC.TryGetValue(pMarkupID, out m))
						{
							break;
						}
					}
					finally { Monitor.Exit(_sessionMarkupsByCRC); }
				}

				Thread.Sleep(100);

				loopCount++;

				if (loopCount >= 50)
				{
					break;
				}
			}

			// There is no time limit here, so a markup stuck in Updated status blocks the caller.
			while (m != null)
			{
				switch (m.RemoteMarkup.Status)
				{
					default:
						return null;
					case StudioRemoteMarkup.MarkupStatusEnum.Ready:
						return m;
					case StudioRemoteMarkup.MarkupStatusEnum.Downloading:
						Thread.Sleep(100);
						break;
				}
			}

			return null;
		}

		/// <summary>
		/// Finds <see cref="StudioSessionMarkup"/> within the <see cref="Dictionary{int, StudioSessionMarkup}"/> with the same markup ID.
		/// </summary>
		/// <param name="pMarkupID">Markup ID to look for.</param>
		/// <returns>Returns a <see cref="StudioSessionMarkup"/> if a <see cref="StudioSessionMarkup"/> is found with the same matching ID, otherwise it returns a null.</returns>
		public IStudioSessionMarkup FindMarkup(int pMarkupID)
		{
			lock (_sessionMarkups)
			{
				_sessionMarkups.TryGetValue(pMarkupID, out IStudioSessionMarkup m);
				return m;
			}
		}

		/// <summary>
		/// Finds <see cref="StudioSessionMarkup"/> within the <see cref="Dictionary{int, StudioSessionMarkup}"/> with the same markup ID.
		/// Doesn't lock - used for cancelling session uploads
		/// </summary>
		/// <param name="pMarkupID">Markup ID to look for.</param>
		/// <returns>Returns a <see cref="StudioSessionMarkup"/> if a <see cref="StudioSessionMarkup"/> is found with the same matching ID, otherwise it returns a null.</returns>
		public IStudioSessionMarkup FindMarkupDontLock(int pMarkupID)
		{
			try
			{
				_sessionMarkups.TryGetValue(pMarkupID, out IStudioSessionMarkup m); return m;
			}
			catch { return null; }
		}

		public IStudioSessionMarkup FindMarkup(AnnotationMarkup pMarkup)
		{
			lock (_sessionMarkups)
			{
				foreach (var m in _sessionMarkups.Values)
				{
					if (m.RemoteMarkup.Markup == pMarkup)
					{
						return m;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Finds <see cref="StudioSessionMarkup"/> within the <see cref="Dictionary{int, StudioSessionMarkup}"/> with the same name ID.
		/// </summary>
		/// <param name="ID">name to look for.</param>
		/// <returns>Returns a <see cref="StudioSessionMarkup"/> if a <see cref="StudioSessionMarkup"/> is found with the same matching name ID, otherwise it returns a null.</returns>
		public IStudioSessionMarkup FindMarkupByName(string ID)
		{
			lock (_sessionMarkups)
			{
				foreach (var m in _sessionMarkups.Values)
				{
					if (m.RemoteMarkup != null && m.RemoteMarkup.Markup != null && m.RemoteMarkup.Markup.NameID == ID)
					{
						return m;
					}
				}
			}

			return null;
		}

		public bool DownloadMarkups(CancellationToken pCancellationToken, bool Clear = true)
		{
			try
			{
				DownloadProgress = SessionMarkupsDownloadProgress.Initial;

				// Clearing first removes every local markup, so CreateSpec treats every server
				// markup as new and queues no updates or deletes.
				if (Clear)
				{
					Close();
				}

				// The full download runs while holding _sessionMarkups. CreateSpec copies the
				// dictionary without taking a lock, so it depends on this outer lock.
				lock (_sessionMarkups)
				{
					_needsFallbackDownload = false;
					if (!DownloadMarkupsInternal(pCancellationToken, Clear)) { return false; }
				}

				if (pCancellationToken.IsCancellationRequested) { return false; }
				_downloaded = true;
				return true;
			}
			catch
			{
				return false;
			}
			finally
			{
				// Finished is set on every exit path, including failure and cancellation, so
				// progress observers are never left waiting.
				DownloadProgress = SessionMarkupsDownloadProgress.Finished;
			}
		}

		/// <summary>
		/// Downloads session markups from the web service and caches them locally.  Then parses them into studio markups and adds them to the list.
		/// </summary>
		private bool DownloadMarkupsInternal(CancellationToken pCancellationToken, bool clearOldMarkups)
		{
			var session = this.SessionDocument.SessionDocuments.Session;

			// The loop repeats once at most, when a page download sets _needsFallbackDownload.
			// Otherwise it finishes after a single pass.
			var reloaded = false;
			while (true)
			{
				DownloadProgress = SessionMarkupsDownloadProgress.Downloading_Session_Markups;
				if (!DownloadMarkupsList(out var o)) { return false; }

				DownloadProgress = SessionMarkupsDownloadProgress.Downloading_Markup_Blobs;
				var spec = CreateSpec(o);
				DownloadMarkups(pCancellationToken, spec);
				DownloadMarkupBlobs(pCancellationToken, session, spec.toDownloadPages);
				CreateMarkups(pCancellationToken, spec.allMarkups, !clearOldMarkups);
				if (_needsFallbackDownload)
				{
					_needsFallbackDownload = false;
					if (!reloaded)
					{
						reloaded = true;
						continue;
					}
				}

				return true;
			}
		}

		private bool DownloadMarkupsList(out IEnumerable<Mirilix.Studio.Data.ResponseObjects.Markup> o)
		{
			lock (_syncRoot)
			{
				var container = StudioManager.Client;
				var webService = container.StudioWebService;
				var emailAddress = StudioManager.Credentials.Email;
				var session = this.SessionDocument.SessionDocuments.Session;
				var cacheService = session.SessionCacheService;
				var sessionID = session.SessionID;
				// Setting this lets StartProcessingMarkups start draining the queue; until then,
				// notifications only pile up.
				_downloadUnderway = true;

				var resp = webService.GetDocumentMarkupsNew(this.SessionDocument.DocumentID);
				// When the server gives no response, the list cached by an earlier run is used
				// instead.
				if (resp != null)
				{
					cacheService.SaveDocumentMarkups(emailAddress, sessionID, this.SessionDocument.DocumentID, resp.Markups.Select(Markup.Convert));
				}

				var documentMarkups = cacheService.LoadDocumentMarkups(emailAddress, sessionID, this.SessionDocument.DocumentID).ToList();
				// Sorting by ID lets CreateSpec group markups that need data into pages of
				// ascending, adjacent IDs.
				documentMarkups.Sort((a, b) => a.MarkupID.CompareTo(b.MarkupID));
				o = documentMarkups;
			}

			return true;
		}

		private MarkupDownloadSpecification CreateSpec(IEnumerable<Mirilix.Studio.Data.ResponseObjects.Markup> documentMarkups)
		{
			var totalMarkupSize = documentMarkups.Sum(x => x.Size);
			var totalResourceSize = documentMarkups.Sum(x => x.ResourceSize);
			var totalDownloadSize = totalMarkupSize + totalResourceSize;
			var spec = new MarkupDownloadSpecification();
			StudioContainer.Instance.ResourceProgressEnabled = totalResourceSize == 0 ? false : true;

			((ARemoteDocument)_remoteDocument).ProgressReset(-1);
			((ARemoteDocument)_remoteDocument).ProgressReset(totalDownloadSize);
			// Create a copy of _sessionMarkups for this thread and work from it
			// this reduces lock contention and scope
			var myMarkups = new Dictionary<int, IStudioSessionMarkup>(this._sessionMarkups);

			// This is true when at least one local markup already holds parsed data. In that case,
			// local markups whose data was released are downloaded again even if their CRC
			// matches.
			var allIStudioSessionMarkupsWithDownloadableMarkupData = myMarkups.Values.Any(x => x.RemoteMarkup != null && x.RemoteMarkup.Markup != null);

			foreach (var markup in documentMarkups)
			{
				IStudioSessionMarkup localMarkup;
				if (myMarkups.TryGetValue(markup.MarkupID, out localMarkup))
				{
					// A CRC change on a markup still waiting to upload is ignored so the server
					// copy cannot replace the local edit.
					if (!markup.IsPendingUpload && localMarkup.RemoteMarkup.CRCString != markup.CRC)
					{
						UpdateMarkup(markup.MarkupID, markup.PageNumber, markup.Size, markup.CRC, markup.Modified, markup.UserID, markup.Type, markup.ResourceCount, markup.SortKey);
					}

					if (localMarkup.GetPopupString() != markup.Popup)
					{
						UpdatePopup(markup.UserID, markup.MarkupID, markup.PageNumber, markup.Popup);
					}

					localMarkup.RemoteMarkup.SortKey = markup.SortKey;
					// Whatever is left in myMarkups once the loop ends is missing on the server
					// and gets queued for deletion.
					myMarkups.Remove(localMarkup.MarkupID);
					if (!localMarkup.DownloadRequired() && (!allIStudioSessionMarkupsWithDownloadableMarkupData || localMarkup.RemoteMarkup == null || localMarkup.RemoteMarkup.Markup != null))
					{
						continue;
					}
				}

				try
				{
					// Document Creation elides this step because it blasts in a fresh set of markups and doesn't bother with a diff
					var mm = new StudioSessionMarkup(this, _remoteDocument, markup);

					// Markups pending upload are never fetched, since the server has no data for
					// them yet.
					if (mm.DownloadRequired() && !markup.IsPendingUpload)
					{
						spec.ToDownload(mm);
					}
					else
					{
						spec.AlreadyDownloaded(mm);
					}

					if (mm.HasResources)
					{
						foreach (var resource in mm.RemoteMarkup.Resources)
						{
							// positive resource IDs exist somewhere on the server
							// negative ones are temporary client-wide IDs we use for pending
							// uploads that haven't completed resolving against the server yet
							if (resource.ResourceID > 0 && resource.DownloadRequired())
							{
								spec.ToDownload(mm, resource);
							}
							else
							{
								SessionDocument.ProgressAdd(resource.Size);
							}
						}
					}
				}
				catch (Exception e)
				{
					PDFUtil.Report.Err(e);
				}
			}

			// The last run of markups that need data is only added to the page list here.
			spec.FinishLastPage();

			// Local markups missing from the server list are queued as deletions rather than
			// removed directly.
			foreach (var deletedMarkup in myMarkups.Values)
			{
				DeleteMarkup(deletedMarkup.MarkupID, deletedMarkup.RemoteMarkup.PageIndex, deletedMarkup.RemoteMarkup.Size, deletedMarkup.RemoteMarkup.CRCString, deletedMarkup.RemoteMarkup.Modified, int.Parse(deletedMarkup.RemoteMarkup.UserID), deletedMarkup.RemoteMarkup.AnnotType.ToString(), deletedMarkup.RemoteMarkup.ResourceCount, deletedMarkup.RemoteMarkup.SortKey);
			}

			return spec;
		}

		private void DownloadMarkups(CancellationToken cancellationToken, MarkupDownloadSpecification spec)
		{
			// If any of the markups in the spec already have markup data downloaded
			if (spec.allMarkups.Except(spec.markupsToDownload).Any())
			{
				SessionDocument.ProgressAdd(spec.allMarkups.Except(spec.markupsToDownload).Sum(a => a.GetSize()));

				Task task = Task.Run(() =>
				{
					if (spec.resourcesToDownload.Any())
						StartDownloadingMarkupResources(spec.resourcesToDownload);
				}, cancellationToken);
				// This pumps UI events while waiting, so a caller on the UI thread does not
				// freeze.
				while (!task.IsCompleted) { StudioContainer.Instance.DoEvents(); }
				if (task.IsFaulted) { ((IStudioContainerExternal)StudioContainer.Instance).Log(task.Exception); }

				{
					// perform final progress update
					SessionDocument.ProgressMarkupDownloadAdd(0);
				}
			}
		}

		private void DownloadMarkupBlobs(CancellationToken cancellationToken, IStudioSession session, List<List<IStudioSessionMarkup>> pages)
		{
			foreach (var page in pages)
			{
				if (cancellationToken.IsCancellationRequested) { break; }

				try
				{
					DownloadMarkupPage(cancellationToken, session, page);
				}
				catch (StudioException se)
				{
					// Error code 30000 is ignored for this page so the remaining pages can still
					// download; any other StudioException stops the whole download.
					if (se.ErrorCode != 30000)
					{
						throw;
					}
				}
				catch (Exception e)
				{
					PDFUtil.Report.Err(e, $"Unable to download a markup page - sessionID: {session.SessionID}, documentID: {SessionDocument.DocumentID}, fromID: {page.First().MarkupID - 1}, count: {page.Count()}");
				}
			}
		}

		private void DownloadMarkupPage(CancellationToken cancellationToken, IStudioSession session, List<IStudioSessionMarkup> page)
		{
			// Work through the remote markups, adding them to the local list
			var downloaded = false;
			var encounteredMissingMarkups = false;
			try
			{
				// The service takes the ID just before the first markup plus a count. For IDs 41
				// to 45, it is called with 40 and 5.
				var blocks = StudioManager.Client.StudioWebService.DownloadMarkupPage(session.SessionID, this.SessionDocument.DocumentID, page.First().MarkupID - 1, page.Count());
				if (blocks == null) { return; }

				var markupResourcesToDownloadAfterDecodingMarkups = new List<Tuple<IStudioSessionMarkup, StudioRemoteMarkupResource>>();

				foreach (var markup in blocks)
				{
					string data = markup.Blob;
					var markupID = markup.MarkupID;
					byte[] decoded = Convert.FromBase64String(data);
					SessionDocument.ProgressMarkupDownloadAdd(decoded.Length);
					var existingMarkup = page.SingleOrDefault(m => m.MarkupID == markupID);
					if (existingMarkup != null)
					{
						existingMarkup.Process(decoded);
						if (existingMarkup.RemoteMarkup.Resources != null)
						{
							markupResourcesToDownloadAfterDecodingMarkups.AddRange(existingMarkup.RemoteMarkup.Resources.Select((remoteResource) => new Tuple<IStudioSessionMarkup, StudioRemoteMarkupResource>(existingMarkup, remoteResource)));
						}

						downloaded = true;
					}
					else
					{
						encounteredMissingMarkups = true;
						continue;
					}
				}

				if (markupResourcesToDownloadAfterDecodingMarkups.Any())
				{
					StartDownloadingMarkupResources(markupResourcesToDownloadAfterDecodingMarkups);
				}
			}
			catch (ActionNotSupportedException)
			{
				foreach (var m in page)
				{
					m.Download();
					SessionDocument.ProgressMarkupDownloadAdd((int)m.GetSize());
				}
			}
			finally
			{
				// Blobs returned for IDs not in this page mark the local list as out of step.
				// DownloadMarkupsInternal then fetches the list again and repeats the whole pass.
				this._needsFallbackDownload |= encounteredMissingMarkups;
			}

			if (!downloaded) { return; }

			// if we found any that haven't been downloaded, re-request them
			var groups = new List<List<IStudioSessionMarkup>>();
			var unfinished = new List<IStudioSessionMarkup>();
			// Consecutive markups that still need data are grouped into runs, because a page
			// request covers a contiguous span of IDs starting after an ID and taking a count.
			foreach (var mm in page)
			{
				if (mm.DownloadRequired())
				{
					unfinished.Add(mm);
					continue;
				}
				else if (unfinished.Any())
				{
					groups.Add(unfinished);
					unfinished = new List<IStudioSessionMarkup>();
				}
			}

			// When some markups in the page are still pending, only those runs are re-requested.
			// When every markup is still pending, asking again would repeat the same request with
			// no progress, so the failure is reported instead of recursing.
			if (unfinished.Any() && !unfinished.SequenceEqual(page))
			{
				groups.Add(unfinished);
			}
			else if (unfinished.Any())
			{
				var builder = new StringBuilder();
				builder.Append(page.First().MarkupID);
				if (page.Count > 1)
				{
					foreach (var markup in page.Skip(1))
					{
						builder.Append(",");
						builder.Append(markup.MarkupID);
					}
				}

				PDFUtil.Report.Err($"MarkupDownloadPage made no progress after attempting to download a markup page containing ID(s): {builder.ToString()}");
			}

			{
				if (groups.Any())
				{
					DownloadMarkupBlobs(cancellationToken, session, groups);
				}
			}
		}

		private void StartDownloadingMarkupResources(List<Tuple<IStudioSessionMarkup, StudioRemoteMarkupResource>> allMarkupResourcesToDownload)
		{
			if (StudioManager.Client.Mode == StudioClientMode.OfflineMode) { return; }
			var totalRemoteMarkupResourcesToDownload = allMarkupResourcesToDownload.Count;
			// markup resources may take less than the resource.Size requested
			var actualMarkupResourcesToDownload = TryDownloadMarkupResourcesInBatch(allMarkupResourcesToDownload);
			if (actualMarkupResourcesToDownload.Count == 0) { return; }
			// An unchanged count means the batch returned nothing usable, so repeating it would
			// recurse forever; each resource is then fetched singly and failures are only logged.
			if (totalRemoteMarkupResourcesToDownload == actualMarkupResourcesToDownload.Count)
			{
				// we failed to make any progress
				// fallback to downloading markup resources individually
				((IStudioContainerExternal)StudioContainer.Instance).Log("Failed to make any download progress with batch markup resource download, falling back to individual downloads");
				foreach (var markupResource in actualMarkupResourcesToDownload)
				{
					bool manuallyDownloadedResource;
					try { manuallyDownloadedResource = markupResource.Item1.DownloadResource(markupResource.Item2); }
					catch { manuallyDownloadedResource = false; }
					if (!manuallyDownloadedResource)
					{
						((IStudioContainerExternal)StudioContainer.Instance).Log($"Failed to manually download a resource for markup {markupResource.Item1.MarkupID} with resourceID {markupResource.Item2.ResourceID}");
					}
				}
			}
			else
			{
				// we might have more markup resources to download - try again
				this.StartDownloadingMarkupResources(actualMarkupResourcesToDownload);
			}
		}

		private List<Tuple<IStudioSessionMarkup, StudioRemoteMarkupResource>> TryDownloadMarkupResourcesInBatch(List<Tuple<IStudioSessionMarkup, StudioRemoteMarkupResource>> allMarkupResourcesToDownload)
		{
			// The web services PageSize is 20MB but That is by design to limit the memory footprint that the web server requires when downloading resources
			// We currently set the goal to being 10MB using the kTotalSizeToAttemptToDownload constant but could easily change it to
			// 20MB if we need to speed up resource download.
			var totalSizeToAttemptToDownload = kTotalSizeToAttemptToDownload;
			// TakeWhile keeps resources while the remaining budget stays above zero. With a 10 MB
			// budget and sizes 4, 4 and 3 MB, the first two are taken (2 MB left) and the third
			// would go to -1 MB, so it is left for the next batch.
			var markupResourcesToDownload = allMarkupResourcesToDownload.TakeWhile(tuple =>
			{
				totalSizeToAttemptToDownload -= tuple.Item2.Size;
				return totalSizeToAttemptToDownload > 0;
			}).ToList();

			// A single resource larger than the whole budget would leave the batch empty and stall
			// the loop, so the first one is sent on its own.
			if (!markupResourcesToDownload.Any())
			{
				// If the max download size is smaller than any single resource just download the first resource
				markupResourcesToDownload.Add(allMarkupResourcesToDownload.First());
			}

			var downloadResourcesResponses = StudioManager.Client.StudioWebService.DownloadMarkupResourceBatch(this.SessionDocument.DocumentID, markupResourcesToDownload.Select(a => (long)a.Item2.ResourceID).ToList());
			// The loop runs over a copy because matched entries are removed from the list itself.
			// Whatever remains after the loop was not returned and is handed back for another
			// round.
			foreach (var markupResource in allMarkupResourcesToDownload.ToList())
			{
				if (downloadResourcesResponses.All(a => a.MarkupResourceID != markupResource.Item2.ResourceID))
				{ continue; }
				var downloadResourceResponse = downloadResourcesResponses.First(a => a.MarkupResourceID == markupResource.Item2.ResourceID);
				if (downloadResourceResponse.MarkupResourceID != markupResource.Item2.ResourceID) { continue; }
				markupResource.Item2.Process(downloadResourceResponse.data);
				SessionDocument.ProgressAdd(downloadResourceResponse.data.Length);
				// remove from the markup resources to download
				allMarkupResourcesToDownload.Remove(markupResource);
				// remove from the responses
				downloadResourcesResponses.Remove(downloadResourceResponse);
			}

			return allMarkupResourcesToDownload;
		}

		private void CreateMarkups(CancellationToken cancellationToken, List<IStudioSessionMarkup> allMarkups, bool clear)
		{
			HashSet<int> pageToRefresh = new HashSet<int>();

			foreach (StudioSessionMarkup markup in allMarkups)
			{
				if (cancellationToken.IsCancellationRequested) { break; }

				try
				{
					lock (_sessionMarkups)
					{
						if (!_sessionMarkups.ContainsKey(markup.MarkupID))
						{
							// A negative key is a local markup still awaiting upload; if its
							// server ID maps to this markup, adding it here would create a second
							// entry for the same markup, so it is skipped.
							if (_sessionMarkups.Where(kvp => kvp.Key < 0).Select(kvp => this.SessionDocument.SessionDocuments.Session.SessionUploader.GetNonPendingID(kvp.Key)).Contains(markup.MarkupID))
							{
								// skip remote copies that haven't been updated with the new markup ID yet
								continue;
							}

							_sessionMarkups.Add(markup.MarkupID, markup);

							if (_remoteDocument.AddMarkup(markup.RemoteMarkup, clear))
							{
								if (clear)
								{
									var annot = markup.RemoteMarkup.Markup;
									// work with the clear flag as a hint
									if (annot is AnnotationText && annot.InReplyTo != null
										&& (annot as AnnotationText).StateModel != null)
									{
										pageToRefresh.Add(markup.RemoteMarkup.PageIndex);
									}
								}
							}
						}
					}
				}
				catch (Exception e)
				{
					PDFUtil.Report.Err(e);
				}
			}

			foreach (var refresh in pageToRefresh)
			{
				StudioContainer.Instance.GetInvoker().BeginInvoke(new Action(() => _remoteDocument.HandleStatusProperties(refresh)));
			}
		}

		/// <summary>
		/// Closes the session markups.
		/// </summary>
		internal void Close()
		{
			// Both maps are cleared before the remote document, so lookups and waits stop finding
			// markups that are being removed.
			lock (_sessionMarkups) { _sessionMarkups.Clear(); }
			lock (_sessionMarkupsByCRC) { _sessionMarkupsByCRC.Clear(); }

			_remoteDocument.ClearMarkups();
		}

		/// <summary>
		/// Releases the session markups.
		/// </summary>
		internal void ReleaseSessionMarkups()
		{
			lock (_sessionMarkups)
			{
				foreach (var markup in _sessionMarkups.Values)
				{
					// Only the parsed data is dropped; the entries stay, so a later download
					// fetches the data again.
					markup.RemoteMarkup.Markup = null;
				}
			}
		}

		/// <summary>
		/// Invalidates the downloaded data.
		/// </summary>
		internal void InvalidateDownloadedData()
		{
			_downloaded = false;
		}

		/// <summary>
		/// gets a value indicating whether the markups have been downloaded or not.
		/// </summary>
		public bool Downloaded
		{
			get { return _downloaded; }
		}

		public IEnumerator<IStudioSessionMarkup> GetEnumerator()
		{
			// This enumerates a copy taken under the dictionary's lock, so a change made on
			// another thread during enumeration does not reach it.
			lock (_sessionMarkups)
			{
				return _sessionMarkups.Values.ToList().GetEnumerator();
			}
		}

		#region IEnumerable Members

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		#endregion IEnumerable Members

		public void SetMarkupDownloadStarted()
		{
			_downloadUnderway = true;
		}

		/// <summary>
		/// Used to create download packages or batches
		/// </summary>
		private class MarkupDownloadSpecification
		{
			public List<IStudioSessionMarkup> allMarkups { get; set; }
			public List<IStudioSessionMarkup> markupsToDownload { get; set; }
			public List<IStudioSessionMarkup> currentPage { get; set; }
			public List<List<IStudioSessionMarkup>> toDownloadPages { get; set; }
			public List<Tuple<IStudioSessionMarkup, StudioRemoteMarkupResource>> resourcesToDownload { get; set; }

			public MarkupDownloadSpecification()
			{
				allMarkups = new List<IStudioSessionMarkup>();
				markupsToDownload = new List<IStudioSessionMarkup>();
				currentPage = null;
				toDownloadPages = new List<List<IStudioSessionMarkup>>();
				resourcesToDownload = new List<Tuple<IStudioSessionMarkup, StudioRemoteMarkupResource>>();
			}

			public void ToDownload(IStudioSessionMarkup mm)
			{
				allMarkups.Add(mm);
				ToSpec(mm);
				markupsToDownload.Add(mm);
			}

			/// <summary>
			/// An already-downloaded markup breaks the run of adjacent IDs, so the page in progress
			/// is closed.
			/// </summary>
			public void AlreadyDownloaded(IStudioSessionMarkup mm)
			{
				allMarkups.Add(mm);
				FinishLastPage();
			}

			public void FinishLastPage()
			{
				if (currentPage != null)
				{
					toDownloadPages.Add(currentPage);
					currentPage = null;
				}
			}

			private void ToSpec(IStudioSessionMarkup a)
			{
				if (currentPage == null)
				{
					currentPage = new List<IStudioSessionMarkup> { a };
					return;
				}

				currentPage.Add(a);
			}

			public void ToDownload(IStudioSessionMarkup markup, StudioRemoteMarkupResource resource)
			{
				resourcesToDownload.Add(new Tuple<IStudioSessionMarkup, StudioRemoteMarkupResource>(markup, resource));
			}
		}
	}
}
