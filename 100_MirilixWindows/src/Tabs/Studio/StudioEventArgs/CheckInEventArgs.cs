/*
 * Progress data for a check-in upload, the total bytes to upload and the bytes uploaded so far;
 * through CancelEventArgs a handler can set Cancel for the raiser to read afterwards.
 */
using System.ComponentModel;

namespace Mirilix.Windows.Tabs.Studio.StudioEventArgs
{
    public class CheckInEventArgs : CancelEventArgs
    {
        private readonly long _totalBytesToUpload;
        private readonly long _totalBytesUploaded;

        public CheckInEventArgs(long pTotalBytesToUpload, long pTotalBytesUploaded)
        {
            _totalBytesToUpload = pTotalBytesToUpload;
            _totalBytesUploaded = pTotalBytesUploaded;
        }

        public long TotalBytesToUpload => _totalBytesToUpload;
        public long TotalBytesUploaded => _totalBytesUploaded;
    }
}
