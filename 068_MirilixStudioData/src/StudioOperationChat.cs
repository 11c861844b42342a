/*
 * Defines two property bags for chat traffic: the request carries sender email, public session ID,
 * chat type, message text, a document ID, page and 3D position strings and markup IDs, and the
 * response returns a chat ID, timestamp, duplicate flag, icon type and sequence number.
 */
using System;
using Mirilix.Core.PDF;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;

namespace Mirilix.Studio.Data
{
  public class ChatRequest
  {
    public string UserEmail { get; set; }
    public string PublicSessionID { get; set; }
    public CCommands.ChatTypeEnum ChatType { get; set; }
    public string ChatMessage { get; set; }
    public string DocumentID { get; set; }
    public string PagePosition { get; set; }
    public string ThreeDPosition { get; set; }
    public int[] MarkupIDs { get; set; }
  }

  public class ChatResponse
  {
    public int ChatID { get; set; }
    public DateTime TimeStamp { get; set; }
    public bool Duplicate { get; set; }
    public string IconType { get; set; }
    public int SequenceID { get; set; }
  }
}
