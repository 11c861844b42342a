/*
 * Keeps a client-side collection of chat entries, keyed by int, in step with a server history
 * state, and lets callers filter, enumerate and page through it. The constructor subscribes
 * directly to the state's add, remove and update events. Each event is applied synchronously to
 * History, throwing on a duplicate add or on an unknown update or remove. Reads copy the values
 * under the state's semaphore and sort them by HistoryID, and filtered reads apply the user's
 * HistoryFilters per ChatType. Loading more entries is delegated to the state, after which
 * RebuildRequested is raised so listeners can rebuild their views.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Mirilix.Studio.API.Model;
using Mirilix.Studio.API.Model;
using Mirilix.Studio.Client.SDK.Sessions.ServerState;

namespace Mirilix.Studio.Client.SDK.Sessions
{
	public class HistoryFilters
	{
		public bool ShowAlert = true;
		public bool ShowAttendee = true;
		public bool ShowChat = true;
		public bool ShowDocument = true;
		public bool ShowMarkup = true;

		/// <summary>
		/// Any chat type not listed falls through to true, so it is shown whatever the filter
		/// settings are.
		/// </summary>
		public bool ShouldShow(StudioSessionChat chat)
		{
			switch (chat.Type)
			{
				case ChatType.Chat: return ShowChat;
				case ChatType.Markup: return ShowMarkup;
				case ChatType.Alert: return ShowAlert;
				case ChatType.Attendee: return ShowAttendee;
				case ChatType.Document: return ShowDocument;
			}
			return true;
		}
	}

	public class HistoryFilterUpdateEventArgs : EventArgs
	{
		public ChatType ChatType { get; set; }
		public bool FilterValue { get; set; }
	}

	public class StudioSessionHistory : IEnumerable<StudioSessionChat>
	{
		private readonly HistoryState state;

		/// <summary>
		/// No null check is made here; a null historyState throws a NullReferenceException at the
		/// first event subscription below.
		/// </summary>
		public StudioSessionHistory(HistoryState historyState)
		{
			History = new BindingDictionary<int, StudioSessionChat>();

			state = historyState;
			state.ItemAdded += HistoryOnListChanged;
			state.ItemRemoved += HistoryOnListChanged;
			state.ItemUpdated += HistoryOnListChanged;
		}

		internal StudioSession Session => state.Session;

		public HistoryFilters Filters => Session.user.SessionChatFilters;

		public BindingDictionary<int, StudioSessionChat> History { get; set; }

		/// <summary>
		/// Builds a new list on every access and reads the user's filters at that moment, so a
		/// changed filter applies to the next read.
		/// </summary>
		public List<StudioSessionChat> FilteredHistory => History.Values.Where(Filters.ShouldShow).ToList();

		/// <summary>
		/// Sequence ids start at 1, so more entries exist on the server until the lowest loaded one
		/// is 1. An empty History reports none.
		/// </summary>
		public bool MoreHistoryItemsAvailable
		{
			get
			{
				if (!History.Values.Any())
				{
					return false;
				}
				// For example, if loaded entries have Index values 120 to 619, the minimum is 120,
				// so more history is reported.
				int minSeqId = History.Values.Min(x => x.Index);
				return minSeqId != 1;
			}
		}

		private System.Threading.SemaphoreSlim SyncLock => state.SyncLock;

		public IEnumerator<StudioSessionChat> GetEnumerator()
		{
			// Blocks the calling thread until GetChats finishes. GetChats awaits the lock with
			// ConfigureAwait(false), so its continuation does not need the blocked caller's
			// context.
			return GetChats().ConfigureAwait(false).GetAwaiter().GetResult().GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetChats().ConfigureAwait(false).GetAwaiter().GetResult().GetEnumerator();
		}

		private void HistoryOnListChanged(object sender, BindingDictionary<int, ChatDto>.ChangeEventArgs e)
		{
			switch (e.ChangeEventType)
			{
				case BindingDictionary<int, ChatDto>.ChangeEventType.Add:
					if (History.ContainsKey(e.key))
					{
						throw new Exception("Received add for chat which already exists");
					}
					History.Add(key: e.key, value: new StudioSessionChat(this, e.value));
					break;
				case BindingDictionary<int, ChatDto>.ChangeEventType.Update:
					if (!History.TryGetValue(e.key, out StudioSessionChat chatToUpdate))
					{
						throw new Exception("Received an update for chat that hasn't been added. Consider creating anyway?");
					}
					chatToUpdate.Update(e.value);
					break;
				case BindingDictionary<int, ChatDto>.ChangeEventType.Remove:
					if (!History.Remove(e.key))
					{
						throw new Exception("Received a delete for chat that hasn't been added. Consider not throwing this?");
					}
					break;
			}
		}

		private async Task<IEnumerable<StudioSessionChat>> GetChats()
		{
			await SyncLock.WaitAsync().ConfigureAwait(false);
			List<StudioSessionChat> toReturn = History.Values.ToList();
			SyncLock.Release();

			// Sorting happens after the lock is released, on the copied list, so History itself is
			// never reordered.
			toReturn.Sort((StudioSessionChat a, StudioSessionChat b) => a.HistoryID.CompareTo(b.HistoryID));
			return toReturn;
		}

		private async Task<IEnumerable<StudioSessionChat>> GetFilteredChats()
		{
			await SyncLock.WaitAsync();
			// FilteredHistory already returns a new list, so sorting it leaves History untouched.
			List<StudioSessionChat> toReturn = FilteredHistory;
			SyncLock.Release();

			toReturn.Sort((StudioSessionChat a, StudioSessionChat b) => a.HistoryID.CompareTo(b.HistoryID));
			return toReturn;
		}

		public event EventHandler RebuildRequested;

		public async Task LoadMoreChats()
		{
			// Passes 500 to the state's loader, where LoadAllChats passes null. Listeners are told
			// to rebuild only after the load completes.
			await state.LoadMoreChatMessages(500);

			if (RebuildRequested != null)
			{
				// The event is raised with null arguments, so handlers must not rely on the
				// EventArgs.
				RebuildRequested(this, null);
			}
		}

		public async Task LoadAllChats()
		{
			// When the state's lowest sequence id is already 1, nothing is loaded and
			// RebuildRequested is not raised.
			if (state.MinSequenceId == 1)
			{
				return;
			}

			await state.LoadMoreChatMessages(null);

			if (RebuildRequested != null)
			{
				RebuildRequested(this, null);
			}
		}

		public async Task Refresh()
		{
			await state.Refresh();
		}

		/// <summary>
		/// Both branches return lists sorted by HistoryID. Only the filtered branch applies the
		/// user's HistoryFilters.
		/// </summary>
		public async Task<IEnumerable<StudioSessionChat>> GetChatsForRecordSummary(bool filteredItemsOnly)
		{
			if (filteredItemsOnly)
			{
				return await GetFilteredChats();
			}
			else
			{
				return await GetChats();
			}
		}
	}
}
