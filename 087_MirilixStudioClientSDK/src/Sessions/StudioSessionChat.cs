using System;
using System.Collections.Generic;
using Mirilix.Studio.API.Model;

namespace Mirilix.Studio.Client.SDK.Sessions
{
    /// <summary>
    /// One entry of a session's history: a chat message, or a note of a markup, document,
    /// attendee or alert change. An entry made for an upload still queued on this client has
    /// HistoryID -1 and carries the upload guids of its markups.
    /// </summary>
    public class StudioSessionChat
    {
        private readonly StudioSessionHistory history;

        public StudioSessionChat(StudioSessionHistory history, ChatDto data)
            : this(history, data, new List<Guid>())
        {
        }

        public StudioSessionChat(StudioSessionHistory history, ChatDto data, List<Guid> markupGuids)
        {
            this.history = history;
            Data = data ?? throw new ArgumentNullException(nameof(data));
            MarkupGuids = markupGuids;
        }

        public ChatDto Data { get; private set; }

        /// <summary>
        /// The entry's place in the session's history, from 1.
        /// </summary>
        public int Index => Data.SequenceID;

        public int HistoryID => Data.HistoryID;

        public ChatType Type => (ChatType)Data.Type;

        /// <summary>
        /// The name of the attendee who wrote the entry.
        /// </summary>
        public string Name => Data.UserName;

        public string Message => Data.ChatText;

        /// <summary>
        /// When the entry was written (the server's ticks, in UTC).
        /// </summary>
        public DateTime TimeStamp => new DateTime(Data.TimeStamp, DateTimeKind.Utc);

        public int DocumentID => Data.DocumentID;

        public string PagePosition => Data.PagePosition;

        public string IconType => Data.IconType;

        public List<Guid> MarkupGuids { get; }

        /// <summary>
        /// True when the current user wrote the entry.
        /// </summary>
        public bool CreatedByMe => Data.UserID == history.Session.UserID;

        public void Update(ChatDto data)
        {
            Data = data;
        }
    }
}
