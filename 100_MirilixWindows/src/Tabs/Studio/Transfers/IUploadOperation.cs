/*
 * Uploads the file at a full path, returns success as a bool, and reports progress through an
 * event.
 */
using System;

namespace Mirilix.Windows.Tabs.Studio.Transfers
{
  public interface IUploadOperation
  {
    event EventHandler<TransferEventArgs> UploadProgressEvent;
    bool Upload(string pFullPath);
  }
}
