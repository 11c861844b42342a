/*
 * Holds portal paging, password length, column length and local time settings that
 * Model.LoadDatabaseSettings copies from the global portal settings; values are stored as given,
 * so zero or negative numbers pass through unchanged.
 */
namespace Mirilix.Studio.Administration.Models
{
    public class PortalConfigModel
    {
        private int _itemsPerPage;
        private int _minimumPasswordLength;
        private int _maxColumnLength;
        private string _local_time;
        private int _local_time_offset;
        private string _time_zone_id;

        public int ItemsPerPage
        {
            get { return _itemsPerPage; }
            set { _itemsPerPage = value; }
        }

        public int MinimumPasswordLength
        {
            get { return _minimumPasswordLength; }
            set { _minimumPasswordLength = value; }
        }

        public int MaxColumnLength
        {
            get { return _maxColumnLength; }
            set { _maxColumnLength = value; }
        }

        /// <summary>
        /// LocalTime and TimeZoneId are kept as raw strings and LocalTimeOffset as an int; nothing
        /// here parses or cross-checks them.
        /// </summary>
        public string LocalTime
        {
            get { return _local_time; }
            set { _local_time = value; }
        }

        public int LocalTimeOffset
        {
            get { return _local_time_offset; }
            set { _local_time_offset = value; }
        }

        public string TimeZoneId
        {
            get { return _time_zone_id; }
            set { _time_zone_id = value; }
        }
    }
}
