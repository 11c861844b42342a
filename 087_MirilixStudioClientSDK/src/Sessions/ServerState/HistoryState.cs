using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Mirilix.Studio.API.Model;

namespace Mirilix.Studio.Client.SDK.Sessions.ServerState
{
    /// <summary>
    /// The session's chat and activity history, keyed by each entry's sequence number in the
    /// session (1 for the first entry). It holds the newest page at first and grows backwards as
    /// older pages are asked for; a chat event from the server brings in what is newer.
    /// </summary>
    public class HistoryState : ServerStateComponent<int, ChatDto>
    {
        private const string CMD_EVENT_CHAT = "EC";

        /// <summary>
        /// How many entries the first refresh reads.
        /// </summary>
        private const int FirstPageSize = 100;

        public HistoryState(SessionServerState serverState)
            : base(serverState, "History")
        {
            serverState.RegisterEventHandler(CMD_EVENT_CHAT, _ => Refresh());
            serverState.RegisterOnConnected(Refresh);

            // Online, the newest page is read first and later refreshes read what is newer than
            // the newest entry held; the entries read are also cached. Offline, the cached
            // entries are taken.
            refresher = new TaskRefresher(async () =>
            {
                List<ChatDto> latest = null;

                if (serverState.ConnectionState == ConnectionState.SignedInOnline)
                {
                    try
                    {
                        latest = Count == 0
                            ? (await serverState.Connection.GetChats(Session.Id, null, FirstPageSize, true)).ToList()
                            : (await serverState.Connection.GetChats(Session.Id, Keys.Max() + 1, null, false)).ToList();
                        await serverState.Cache.Update(latest);
                    }
                    catch (Exception e)
                    {
                        Logger.Error("Refreshing Error: " + e.Message);
                    }
                }

                if (latest == null)
                {
                    Logger.Info("Loading Cache");
                    latest = serverState.Cache.History.ToList();
                }

                Merge(latest);
            });
        }

        /// <summary>
        /// The lowest sequence number held; 1 when the history is held back to its start, 0 when
        /// nothing is held yet.
        /// </summary>
        public int MinSequenceId => Count == 0 ? 0 : Keys.Min();

        /// <summary>
        /// Reads up to count entries older than the oldest held (all of them when count is
        /// null) and adds them.
        /// </summary>
        public async Task LoadMoreChatMessages(int? count)
        {
            if (MinSequenceId == 1 || serverState.Connection == null)
            {
                return;
            }

            var older = (await serverState.Connection.GetChats(Session.Id, MinSequenceId, count == null ? (int?)null : -count.Value, true))
                .Where(chat => MinSequenceId == 0 || chat.SequenceID < MinSequenceId)
                .ToList();

            await SyncLock.WaitAsync();
            try
            {
                Merge(older);
            }
            finally
            {
                SyncLock.Release();
            }

            await serverState.Cache.Update(older);
        }

        public override int GetKey(ChatDto value)
        {
            return value.SequenceID;
        }

        protected override bool UpdateRequired(ChatDto existing, ChatDto other)
        {
            return existing.HistoryID != other.HistoryID ||
                   existing.ChatText != other.ChatText ||
                   existing.Type != other.Type ||
                   existing.MarkupIDs != other.MarkupIDs ||
                   existing.TimeStamp != other.TimeStamp;
        }

        /// <summary>
        /// Adds the entries not held and replaces the changed ones; nothing is removed, since a
        /// page holds only part of the history.
        /// </summary>
        private void Merge(IEnumerable<ChatDto> chats)
        {
            foreach (var chat in chats)
            {
                var key = GetKey(chat);
                if (!TryGetValue(key, out ChatDto existing))
                {
                    Add(key, chat);
                }
                else if (UpdateRequired(existing, chat))
                {
                    this[key] = chat;
                }
            }
        }
    }
}
