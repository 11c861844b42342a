/*
 * Checks in a file at a full path with a comment, and reports progress through an event.
 */
using System;

namespace Mirilix.Windows.Tabs.Studio.Transfers
{
  public interface ICheckInOperation
  {
    event EventHandler<TransferEventArgs> CheckInProgressEvent;
    bool CheckIn(string pComment, string pFullPath);
  }
}
