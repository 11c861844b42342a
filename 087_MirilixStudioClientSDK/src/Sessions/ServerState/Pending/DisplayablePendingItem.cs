/*
 * Converts a queued PendingItem into a flat record for display. The constructor picks an ItemType
 * from the concrete class of the source and copies its message. Where the kind has them, it also
 * copies the document name or the markup icon and data. Status starts as Queued and Created as the
 * current UTC tick count, and StatusString renders Status as text. CreateChat later turns the
 * record into a StudioSessionChat, attaching page position, document id and markup guids only when
 * markup data was captured.
 */
using System;
using Mirilix.Studio.Client.SDK.Sessions.ServerState.Pending.PendingItems;
using Mirilix.Studio.API.Model;


namespace Mirilix.Studio.Client.SDK.Sessions.ServerState.Pending
{

  /// <summary>
  /// This class describes a pending item to be displayed to the user in a light, JSON-friendly format.
  /// </summary>
  public class DisplayablePendingItem
  {
    public enum ItemStatus
    {
      Queued,
      Active,
      Complete,
      Failed
    }

    public Guid PendingItemGuid;

    public enum ItemType
    {
      Alert,
      Chat,
      Document,
      DocumentDelete,
      Markups,
      MarkupDelete,
      Sequence,
      View
    }

    public String MarkupIconType;

    public PendingMarkupsData MarkupsData;
    public String Message { get; set; }
    public String DocumentName { get; set; }


    /// <summary>
    /// The type checks run in order and the first match wins, so a source matching none keeps the
    /// Chat default. MarkupsData is set only for PendingMarkups, so CreateChat treats every other
    /// kind as a plain chat.
    /// </summary>
    public DisplayablePendingItem(PendingItem source)
    {
      PendingItemGuid = source.id.Guid;
      Type = ItemType.Chat;
      MarkupIconType = "";
      DocumentName = "";

      if (source is PendingAlert)
      {
        Type = ItemType.Alert;
      }
      else if (source is PendingChat)
      {
        Type = ItemType.Chat;
      }
      else if (source is PendingDocument)
      {
        Type = ItemType.Document;
        DocumentName = ((PendingDocument) source).Name;
      }
      else if (source is PendingDocumentDeletion)
      {
        Type = ItemType.DocumentDelete;
      }
      else if (source is IPendingItemWithDeletedMarkupIds)
      {
        Type = ItemType.MarkupDelete;
      }
      else if (source is PendingSequence)
      {
        Type = ItemType.Sequence;
      }
      else if (source is PendingView)
      {
       Type = ItemType.View;
      }
      else if (source is PendingMarkups)
      {
        Type = ItemType.Markups;
        MarkupIconType = ((PendingMarkups) source).IconType;

        MarkupsData = ((PendingMarkups) source).markupsData;        
      }

      Message = source.Message;
      Status = ItemStatus.Queued;
      // Ticks count 100-nanosecond intervals since the start of the calendar, and this value
      // becomes the chat timestamp in CreateChat.
      Created = DateTime.UtcNow.Ticks;
    }

    public ItemStatus Status;

    public string StatusString
    {
      get
      {
        switch (Status)
        {
          case ItemStatus.Active:
            return "Active";
          case ItemStatus.Complete:
            return "Complete";
          case ItemStatus.Failed:
            return "Failed";
          case ItemStatus.Queued:
            return "Queued";
          default:
            // Reached only for a value outside the declared members, such as an integer cast to
            // ItemStatus.
            return "???";
        }
      }
    }

    public ItemType Type;
    public Int64 Created;

    public StudioSessionChat CreateChat(StudioSessionHistory pHistory)
    {
      var chatItem = new ChatDto
      {
        ChatText = this.Message,
        DocumentID = -1,
        HistoryID = -1,
        IconType = this.MarkupIconType,
        TimeStamp = this.Created
      };

      // Without markup data the chat keeps -1 for both the document id and the history id.
      if (MarkupsData == null)
      {
        return new StudioSessionChat(pHistory, chatItem);
      }

      //PendingMarkups
      var markupGuids = new System.Collections.Generic.List<Guid>();

      chatItem.PagePosition = MarkupsData.PagePosition;
      chatItem.DocumentID = MarkupsData.SessionDocumentId.value;

      // Each pass overwrites MarkupIDs and UserID, so the chat ends up with those of the last
      // markup enumerated, while the guid of every markup is collected into the list.
      foreach (var markupData in MarkupsData.Markups)
      {
        chatItem.MarkupIDs = markupData.Value.MarkupID.ToString();
        chatItem.UserID = markupData.Value.UserID;

        markupGuids.Add(markupData.Value.guid);
      }

      return new StudioSessionChat(pHistory, chatItem, markupGuids);
    }
  }
}
