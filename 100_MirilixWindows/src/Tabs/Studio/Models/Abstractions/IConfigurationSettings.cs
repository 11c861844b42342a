/*
 * Read-only TimeSpan settings for dialog delay, download and upload timeouts, delay between upload
 * attempts, and retry timeout.
 */
using System;

namespace Mirilix.Windows.Tabs.Studio.Models.Abstractions
{
	public interface IConfigurationSettings
	{
		TimeSpan ShowDialogDelay { get; }

		TimeSpan DownloadTimeout { get; }

		TimeSpan UploadTimeout { get; }

		TimeSpan DelayBetweenUploadAttempts { get; }

		TimeSpan RetryTimeout { get; }
	}
}
