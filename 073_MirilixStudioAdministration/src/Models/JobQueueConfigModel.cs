/*
 * Holds the job queue's deleted-session retention days and polling interval, filled as plain
 * integers by Model.LoadDatabaseSettings from the global job queue settings without any range
 * check.
 */
namespace Mirilix.Studio.Administration.Models
{
    public class JobQueueConfigModel
    {
        private int _daysToRetainDeletedSession;
        private int _pollingInterval;

        public int DaysToRetainDeletedSession
        {
            get { return _daysToRetainDeletedSession; }
            set { _daysToRetainDeletedSession = value; }
        }

        public int PollingIntervalSeconds
        {
            get { return _pollingInterval; }
            set { _pollingInterval = value; }
        }
    }
}
