/*
 * Supplies fixed timing settings through one shared IStudioConfig reached via Instance. Each
 * property builds a hard-coded TimeSpan on every read, so nothing can change at run time;
 * DownloadTimeout and UploadTimeout are one day each, and RetryTimeout is one minute.
 */
using System;

namespace Mirilix.Studio.Client.Utilities
{
    public sealed class StudioConfig : IStudioConfig
    {
        public static IStudioConfig Instance
        {
            get{ return settings.Value; }
        }

        /// <summary>
        /// Lazy&lt;T&gt; is thread-safe by default, so concurrent first reads of Instance still
        /// create only one object.
        /// </summary>
        private static readonly Lazy<IStudioConfig> settings =
            new Lazy<IStudioConfig>(() => { return new StudioConfig(); });
        
        private StudioConfig() { }

        public TimeSpan ShowDialogDelay
        {
            get { return TimeSpan.FromSeconds(2); }
        }

        /// <summary>
        /// Download timeout applied to entire download process
        /// </summary>
        public TimeSpan DownloadTimeout
        {
            get { return TimeSpan.FromDays(1); } // 1 day
        }

        /// <summary>
        /// Upload timeout applied to entire upload process
        /// </summary>
        public TimeSpan UploadTimeout 
        {
            get { return TimeSpan.FromDays(1); } // 1 day
        } 

        public TimeSpan RetryTimeout 
        {
            get { return TimeSpan.FromMinutes(1); } // 1 Min
        } 

        public TimeSpan DelayBetweenUploadAttempts
        {
            get { return TimeSpan.FromMilliseconds(500); } // 0.5 Sec
        }
    }
}
