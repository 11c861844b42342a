/*
 * Supplies fixed timing values through one lazily created instance: a 2-second dialog delay,
 * one-day download and upload timeouts, a one-minute retry timeout and 500 milliseconds between
 * upload attempts.
 */
using System;

namespace Mirilix.Windows.Tabs.Studio.Utilities
{
	public sealed class StudioConfig : IStudioConfig
	{
		#region Singleton

		private static readonly Lazy<IStudioConfig> lazy = new Lazy<IStudioConfig>(() => new StudioConfig());

		public static IStudioConfig Instance
		{
			get { return lazy.Value; }
		}

		#endregion

		private StudioConfig() { }

		public TimeSpan ShowDialogDelay
		{
			get { return TimeSpan.FromSeconds(2); }
		}

		public TimeSpan DownloadTimeout
		{
			get { return TimeSpan.FromDays(1); }
		}

		public TimeSpan UploadTimeout
		{
			get { return TimeSpan.FromDays(1); }
		}

		public TimeSpan RetryTimeout
		{
			get { return TimeSpan.FromMinutes(1); }
		}

		public TimeSpan DelayBetweenUploadAttempts
		{
			get { return TimeSpan.FromMilliseconds(500); }
		}
	}
}
