/*
 * Chat payloads: what a client sends to post a chat message, what the server returns for it, and
 * how a stored history entry reads back.
 */
using System;

namespace Mirilix.Studio.API.Model
{
    public class ChatCreateDto
    {
        public string ChatType { get; set; }
        public string ChatMessage { get; set; }
        public string DocumentID { get; set; }
        public string PagePosition { get; set; }
        public string ThreeDPosition { get; set; }
        /// <summary>
        /// Markup IDs go out as an integer array here but come back in ChatDto as one string.
        /// </summary>
        public Int32[] MarkupIDs { get; set; }
    }

    public class ChatCreateResponseDto
    {
        public Int32 ChatID { get; set; }
        public DateTime TimeStamp { get; set; }
        public Boolean Duplicate { get; set; }
        public String IconType { get; set; }
    }

    public class ChatDto
    {
        public String ChatText { get; set; }
        public Int32 DocumentID { get; set; }
        public Int32 HistoryID { get; set; }
        public String IconType { get; set; }
        public String MarkupIDs { get; set; }
        public String PagePosition { get; set; }
        public Int32 SequenceID { get; set; }
        public String ThreeDPosition { get; set; }
        /// <summary>
        /// TimeStamp is a raw Int64 here, unlike the DateTime in ChatCreateResponseDto.
        /// </summary>
        public Int64 TimeStamp { get; set; }
        public Int32 Type { get; set; }
        public Int32 UserID { get; set; }
        public String UserName { get; set; }
    }
}
