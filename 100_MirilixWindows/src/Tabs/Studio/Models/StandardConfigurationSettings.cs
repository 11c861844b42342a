using System;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;

namespace Mirilix.Windows.Tabs.Studio.Models
{
	/// <summary>
	/// Standard configuration values (i.e. hardcoded)
	/// </summary>
	public class StandardConfigurationSettings : IConfigurationSettings
	{
		/// <summary>
		/// Gets the duration of an operation before a freeze warning is
		/// displayed.
		/// </summary>
		public TimeSpan ShowDialogDelay
		{
			// Each getter builds a new fixed value; none of these settings can be configured.
			get { return TimeSpan.FromSeconds(2); }
		}

		/// <summary>
		/// Gets the duration between download retries
		/// </summary>
		public TimeSpan RetryTimeout
		{
			get { return TimeSpan.FromMinutes(1); }
		}

		/// <summary>
		/// Gets the duration for which this time out is allowed
		/// </summary>
		public TimeSpan DownloadTimeout
		{
			// The download and upload limits are both one day, much longer than the one-minute
			// retry delay.
			get { return TimeSpan.FromDays(1); }
		}

		/// <summary>
		/// Gets the duration for which this time out is allowed
		/// </summary>
		public TimeSpan UploadTimeout
		{
			get { return TimeSpan.FromDays(1); }
		}

		/// <summary>
		/// Gets the delay in checking on whether or not an edit to the document has fixed
		/// a publish failure
		/// </summary>
		public TimeSpan DelayBetweenUploadAttempts
		{
			// 500 ms between checks is two checks per second.
			get { return TimeSpan.FromMilliseconds(500); }
		}
	}
}
