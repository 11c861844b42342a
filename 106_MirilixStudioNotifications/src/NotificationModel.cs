/*
 * Holds a user ID, two notification name strings, a notificator type string and an enabled flag as
 * plain data. Every property is a field-backed getter and setter with no validation or change
 * notification. A new instance therefore has null strings, a UserID of zero and IsEnabled false
 * until they are set.
 */
namespace Mirilix.Studio.Notifications
{
    public class NotificationModel
    {
        public int UserID
        {
            get { return this._UserID; }
            set { this._UserID = value; }
        }

        private int _UserID;

        public string NotificationName
        {
            get { return this._NotificationName; }
            set { this._NotificationName = value; }
        }

        private string _NotificationName;

        public string NotificationDisplayName
        {
            get { return this._NotificationDisplayName; }
            set { this._NotificationDisplayName = value; }
        }

        private string _NotificationDisplayName;

        public string NotificatorType
        {
            get { return this._NotificatorType; }
            set { this._NotificatorType = value; }
        }

        private string _NotificatorType;

        public bool IsEnabled
        {
            get { return this._IsEnabled; }
            set { this._IsEnabled = value; }
        }

        private bool _IsEnabled;
    }
}
