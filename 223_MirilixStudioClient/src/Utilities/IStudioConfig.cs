/*
 * Declares read-only timing settings as TimeSpan values for dialog delay, download and upload
 * timeouts, and retries.
 */
using System;

namespace Mirilix.Studio.Client.Utilities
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
