/*
 * Stores one session chat entry: the author's ID and name, the text, a time stamp, and the
 * document and page or 3D position it refers to.
 */
using System;

namespace Mirilix.Studio.Data.EntityModel
{
    public class HistoryChat
    {
        public int HistoryID{ get; set; }
        public int UserID{ get; set; }
        public string UserName{ get; set; }
        public string ChatText{ get; set; }
        public System.DateTime TimeStamp{ get; set; }
        public int DocumentID{ get; set; }
        public string PagePosition{ get; set; }
        public int Type{ get; set; }
        /// <summary>
        /// MarkupIDs is raw bytes, and the code that reads and writes it decides its encoding.
        /// </summary>
        public byte[] MarkupIDs{ get; set; }
        public ChatHistoryItemStatus Status{ get; set; }
        public string ThreeDPosition{ get; set; }
        public string IconType{ get; set; }
        public virtual Session Session{ get; set; }
    }
}
