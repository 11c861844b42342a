/*
 * Keeps one session's chat history in a dictionary keyed by chat ID and guarded by a lock, filling
 * it in pages from the web service, with the local session cache as the fallback. Construction
 * subscribes to incoming chats and starts a background load of the first page. Chats received or
 * typed before that load finishes are chained as continuations on the shared
 * StudioContainer.Instance.AddChat task, so they run after it. Listeners learn of loaded state,
 * single additions, merged pages and clears through public delegate fields.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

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

namespace Mirilix.Studio.Client
{
	public class SessionHistory
	{
		#region Fields

		private readonly CancellationTokenSource _cancellationToken;

		private readonly object _chatHistoryLock;

		private readonly Dictionary<int, ChatEntry> _history;

		private readonly StudioSession _session;

		private Task _initializeChatHistoryTask;

		private bool _loaded;

		/// <summary>
		/// Lowest ChatID over every non-empty page loaded so far, or null before one arrives;
		/// LoadHistoryChunk passes it as the anchor for the next page.
		/// </summary>
		private int? _minChatId;

		#endregion


		public SessionHistory(StudioSession pSession)
		{
			_session = pSession;

			_chatHistoryLock = new object();
			_minChatId = null;

			_history = new Dictionary<int, ChatEntry>();
			_cancellationToken = new CancellationTokenSource();
			StudioManager.Client.ChatReceivedEvent += StudioClient_ChatReceivedEvent;
			InitializeChatHistoryWithTask();
		}


		#region Properties

		/// <summary>
		/// Copies the values under the lock on each read, so callers can enumerate the list while
		/// other threads add chats.
		/// </summary>
		public List<ChatEntry> ChatHistory
		{
			get
			{
				lock (_chatHistoryLock)
				{
					return _history.Values.ToList();
				}
			}
		}


		public bool Loaded
		{
			get { return _loaded; }
			// OnLoadedChanged fires only on a real change and before the field is written, so a
			// handler that reads Loaded still sees the old value.
			set
			{
				if (_loaded != value)
				{
					OnLoadedChanged?.Invoke(value);
				}
				_loaded = value;
			}
		}

		#endregion

		#region Events

		public Action<ChatEntry> OnChatEntryAdded;

		public Action<List<ChatEntry>> OnChatsPrepended;

		public Action OnClear;

		public Action<bool> OnLoadedChanged;

		public Action StartUpdatingRecord;

		public Action FinishUpdatingRecord;
		#endregion


		/// <summary>
		/// Chats arriving before the load task is assigned, or after Destroy, are dropped.
		/// Otherwise a chat is added at once if the last queued step (or the initial load, when the
		/// chain is empty) has finished; if not, it is appended to the shared chain, so received
		/// chats are added in arrival order after the first page.
		/// </summary>
		private void StudioClient_ChatReceivedEvent(object sender, ChatReceivedEventArgs e)
		{
			Task prevAddChat;
			var initTask = _initializeChatHistoryTask;
			if (initTask == null)
			{
				return;
			}

			lock (_chatHistoryLock)
			{
				prevAddChat = StudioContainer.Instance.AddChat ?? initTask;
				if (prevAddChat.IsCompleted)
				{
					AddReceivedChat(e);
				}
				else
				{
					StudioContainer.Instance.AddChat = prevAddChat.ContinueWith(t => { AddReceivedChat(e); });
				}
			}
		}


		internal void Destroy()
		{
			try
			{
				if (_cancellationToken != null)
				{
					_cancellationToken.Cancel();
				}

				// Clearing the shared chain makes the next caller start again from its own load
				// task instead of waiting on this session's continuations.
				StudioContainer.Instance.AddChat = null;
				AbortWebService();
			}
			finally
			{
				_initializeChatHistoryTask = null;
				_loaded = false;
				StudioManager.Client.ChatReceivedEvent -= StudioClient_ChatReceivedEvent;
			}
		}

		#region Public Interface

		public void AddChat(MessageEnteredEventArgs messageEnteredEventArgs)
		{
			Task prevAddChat;
			lock (_chatHistoryLock)
			{
				var initTask = _initializeChatHistoryTask;
				// Statuses up to Running mean the load has not finished, so the outgoing message
				// waits behind the chain; after completion, fault or cancellation it is sent
				// directly.
				if (initTask != null && initTask.Status <= TaskStatus.Running)
				{
					prevAddChat = StudioContainer.Instance.AddChat ?? initTask;
					StudioContainer.Instance.AddChat =
							prevAddChat.ContinueWith(t => { AddChat(messageEnteredEventArgs.Message); });
				}
				else
				{
					AddChat(messageEnteredEventArgs.Message);
				}
			}
		}


		private void AddReceivedChat(ChatReceivedEventArgs e)
		{
			var entry = new ChatEntry(e.ChatType, e.TimeStamp, e.UserID, e.ChatID, e.Message, e.DocumentID, e.PagePosition, e.Position3D, e.MarkupIDs, e.SequenceID, e.IconType);
			lock (_chatHistoryLock)
			{
				// A chat already present, for example one also returned in a loaded page, is
				// ignored and raises no event.
				if (_history.ContainsKey(entry.ChatID))
				{
					return;
				}
				_history.Add(entry.ChatID, entry);
			}

			OnChatEntryAdded?.Invoke(entry);
		}


		private void AddChat(string message)
		{
			// Matching ignores case and outer spaces, so "  Follow Me " calls FollowMe instead of
			// being sent as chat text.
			if (message.ToLower().Trim() == "follow me")
			{
				StudioManager.Client.FollowMe();
			}
			else
			{
				StudioManager.Client.Chat(message);
			}
		}


		private void PrependHistory(List<ChatEntry> entries)
		{
			lock (_chatHistoryLock)
			{
				foreach (var entry in entries)
				{
					// Existing entries are kept, yet OnChatsPrepended still receives the whole
					// page, duplicates included.
					if (!_history.ContainsKey(entry.ChatID))
					{
						_history.Add(entry.ChatID, entry);
					}
				}
			}

			OnChatsPrepended?.Invoke(entries);
		}


		private void InitializeChatHistoryWithTask()
		{
			_initializeChatHistoryTask = Task.Run(() =>
					{
						LoadInitialHistoryChunk();
					});
		}


		public void LoadHistoryChunk()
		{
			LoadHistory(_minChatId, 1000, true);
		}


		private static void AbortWebService()
		{
			var webService = StudioManager.Client.StudioWebService;
			if (webService != null)
			{
				webService.Abort();
			}
		}


		public void UpdateHistoryToLatest()
		{
			LoadHistory(null, 1000, true);
		}

		#endregion

		#region Methods

		public void GetWholeRecordLog()
		{
			LoadHistory(null, null, false);
		}


		/// <summary>
		/// Runs on the caller's thread. A non-null page from the service is cached, and a null one
		/// is replaced by the cached copy. A null size means a full reload, so the history is
		/// cleared before merging. Exceptions from the service or cache propagate before
		/// FinishUpdatingRecord is raised.
		/// </summary>
		private void LoadHistory(int? aboveChatID, int? size, bool loadFromCache)
		{
			if (StartUpdatingRecord != null)
			{
				StartUpdatingRecord.Invoke();
			}
			var client = StudioManager.Client;
			var email = StudioManager.Credentials.Email;
			var sessionID = _session.SessionID;

			IEnumerable<Mirilix.Studio.Data.ResponseObjects.Chat> chats = client.StudioWebService.GetSessionChatHistoryPage(sessionID, aboveChatID, size, loadFromCache)?.Select(Mirilix.Studio.Client.Chat.Convert).ToList();
			if (chats != null)
			{
				_session.SessionCacheService.SaveSessionChatHistory(email, sessionID, chats);
			}
			else
			{
				chats = _session.SessionCacheService.LoadSessionChatHistory(email, sessionID).ToList();
			}
			
			var entries = Process(chats);

			if (!size.HasValue)
			{
				Clear();
			}

			PrependHistory(entries);

			if (entries.Count > 0)
			{
				var pageMin = entries.Min(otherItem => otherItem.ChatID);
				// With _minChatId 500 and a page minimum of 320 this yields 320; on the first
				// non-empty page the page minimum is taken as is.
				_minChatId = Math.Min(pageMin, _minChatId ?? pageMin);
			}

			Loaded = true;
			FinishUpdatingRecord?.Invoke();
		}


		private void Clear()
		{
			lock (_chatHistoryLock)
			{
				_history.Clear();
			}

			if (OnClear != null)
			{
				OnClear.Invoke();
			}
		}


		private List<ChatEntry> Process(IEnumerable<Mirilix.Studio.Data.ResponseObjects.Chat> chats)
		{
			var history = new List<ChatEntry>();

			foreach (var chat in chats)
			{
				// Each chat converts inside its own try, so one bad record, such as MarkupIDs
				// "3;x" failing int.Parse, is reported and skipped while the rest load.
				try
				{
					var chatType = (CCommands.ChatTypeEnum)chat.Type;

					int[] markupIDs = null;
					if (!String.IsNullOrWhiteSpace(chat.MarkupIDs))
					{
						markupIDs = chat.MarkupIDs.Split(';').Select(int.Parse).ToArray();
					}

					// HistoryID becomes the entry's ChatID, the key used for de-duplication,
					// sorting and _minChatId.
					var item = new ChatEntry(chatType, new DateTime(chat.TimeStamp), chat.UserID, chat.HistoryID, chat.ChatText, chat.DocumentID.ToString(),
							chat.PagePosition, chat.ThreeDPosition, markupIDs, chat.SequenceID, chat.IconType);
					history.Add(item);
				}
				catch (Exception e)
				{
					PDFUtil.Report.Err(e);
				}
			}

			history.Sort((a, b) => a.ChatID.CompareTo(b.ChatID));
			return history;
		}


		private void LoadInitialHistoryChunk()
		{
			LoadHistory(_minChatId, 1000, true);
		}

		#endregion
	}
}
