/*
 * Downloads to a full path, returns success as a bool and reports progress by event; the caller
 * can assign CancelToken.
 */
using System;
using System.Threading;

namespace Mirilix.Windows.Tabs.Studio.Transfers
{
  public interface IDownloadOperation
  {
    event EventHandler<TransferEventArgs> DownloadProgressEvent;
    bool Download(string pFullPath);
    CancellationToken CancelToken { get; set; }
  }
}
