/*
 * Holds four per-session limits (markup size, file size, file count and attendees), copied from
 * the global studio session settings by Model.LoadDatabaseSettings; values are stored without
 * range checks, and this class does not fix the size units.
 */
namespace Mirilix.Studio.Administration.Models
{
    public class StudioSessionOptionsModel
    {
        private int _maxMarkupSize;
        private int _maxFileSize;
        private int _maxFileCount;
        private int _maxAttendees;

        public int MaxMarkupSize
        {
            get { return _maxMarkupSize; }
            set { _maxMarkupSize = value; }
        }

        public int MaxFileSize
        {
            get { return _maxFileSize; }
            set { _maxFileSize = value; }
        }

        public int MaxFileCount
        {
            get { return _maxFileCount; }
            set { _maxFileCount = value; }
        }

        public int MaxAttendees
        {
            get { return _maxAttendees; }
            set { _maxAttendees = value; }
        }
    }
}
