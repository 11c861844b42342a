/*
 * Holds the user notifier's polling interval and two hour values copied from the global notifier
 * settings; Hour is a plain int, so nothing here keeps it within 0 to 23.
 */
namespace Mirilix.Studio.Administration.Models
{
    public class UserNotifierServiceConfigModel
    {
        private int _pollingInterval;
        private int _hour;
        private int _elapsedHour;

        public int PollingInterval
        {
            get { return _pollingInterval; }
            set { _pollingInterval = value; }
        }

        public int Hour
        {
            get { return _hour; }
            set { _hour = value; }
        }

        public int ElapsedHour
        {
            get { return _elapsedHour; }
            set { _elapsedHour = value; }
        }
    }
}
