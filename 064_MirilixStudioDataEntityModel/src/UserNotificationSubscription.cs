namespace Mirilix.Studio.Data.EntityModel
{
    public partial class UserNotificationSubscription
    {
        /// <summary>
        /// The watched property of a session's subscribers (the notifications' [WatchProperty]).
        /// </summary>
        public const string PROP_SESSION_ID = "SessionID";

        public UserNotificationSubscription()
        {
        }
    
        /// <summary>
        /// Watches one property for a given int value on behalf of a user.
        /// </summary>
        public int SubscriptionID { get; set; }
        public int UserID { get; set; }
        public int WatchValue { get; set; }
        public string WatchProperty { get; set; }
    
        public virtual User User { get; set; }
    }
}
