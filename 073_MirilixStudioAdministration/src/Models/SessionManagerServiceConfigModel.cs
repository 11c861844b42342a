/*
 * Holds the session manager's archive and delete thresholds for sessions and notifications, its
 * polling interval and a weekend flag, all copied one to one by Model.LoadDatabaseSettings.
 */
namespace Mirilix.Studio.Administration.Models
{
    public class SessionManagerServiceConfigModel
    {
        private int _daysBeforeArchivingSession;
        private int _daysBeforeDeletingSession;
        private int _daysBeforeDeletingNotifications;
        private int _daysBeforeArchivingNotifications;
        private int _pollingInterval;
        private bool _weekendBreak;

        /// <summary>
        /// The four day counts are plain ints; no rule here keeps the delete thresholds above the
        /// archive ones or rejects zero.
        /// </summary>
        public int DaysBeforeArchivingSession
        {
            get { return _daysBeforeArchivingSession; }
            set { _daysBeforeArchivingSession = value; }
        }

        public int DaysBeforeDeletingSession
        {
            get { return _daysBeforeDeletingSession; }
            set { _daysBeforeDeletingSession = value; }
        }

        public int DaysBeforeDeletingNotifications
        {
            get { return _daysBeforeDeletingNotifications; }
            set { _daysBeforeDeletingNotifications = value; }
        }

        public int DaysBeforeArchivingNotifications
        {
            get { return _daysBeforeArchivingNotifications; }
            set { _daysBeforeArchivingNotifications = value; }
        }

        /// <summary>
        /// Filled from the global PollingIntervalSeconds value with no unit conversion on the way.
        /// </summary>
        public int PollingInterval
        {
            get { return _pollingInterval; }
            set { _pollingInterval = value; }
        }

        public bool WeekendBreak
        {
            get { return _weekendBreak; }
            set { _weekendBreak = value; }
        }
    }
}
