/*
 * Supplies timing settings as TimeSpan values: the dialog delay, the download and upload timeouts,
 * the delay between upload attempts and the retry timeout.
 */
using System;

namespace Mirilix.Windows.Tabs.Studio.Utilities
{
  public interface IStudioConfig
  {
    TimeSpan ShowDialogDelay { get; }
    TimeSpan DownloadTimeout { get; }
    TimeSpan UploadTimeout { get; }
    TimeSpan DelayBetweenUploadAttempts { get; }
    TimeSpan RetryTimeout { get; }
  }
}
