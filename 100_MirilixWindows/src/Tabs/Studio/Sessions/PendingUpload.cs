/*
 * Defines the kinds of item that can wait for upload, a struct grouping a session with its active
 * upload and queued items, and the results an upload attempt reports.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Mirilix.Core.Utilities;
using Mirilix.Studio.Client;
using Mirilix.Studio.Client.StudioServiceReference;

using Mirilix.Windows.Controls;

namespace Mirilix.Windows.Tabs.Studio.Sessions
{
  public enum PendingItemType
  {
    BASE = -1,
    Chat = 0,
    Document = 1,
    DocumentDeletion = 2,
    Markup = 3,
    Alert = 4,
    BatchMarkup = 5,
    View3D = 6,
    MarkupDeletion = 7,
    Sequence = 8,
    MarkupPopupUpdate = 9
  }

  /// <summary>
  /// As a struct, PendingState is copied on assignment, but each copy still refers to the same
  /// PendingItems list.
  /// </summary>
  public struct PendingState
  {
    public IStudioSession Session;
    public PendingItem ActiveUpload;
    public List<PendingItem> PendingItems;
  }

  public enum PendingUploadResult
  {
    Success,
    Retry,
    Failed_Offer_Retry,
    Failed_Offer_SaveAs
  }
}
