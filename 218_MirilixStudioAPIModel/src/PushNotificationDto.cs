namespace Mirilix.Studio.API.Model
{
    /// <summary>
    /// PlatformEndpointArn identifies the push endpoint the message is delivered to.
    /// </summary>
    public class PushNotificationDto
    {
        public int AlertID { get; set; }

        /// <summary>
        /// Will show up in the alert center and should be shown in the notification center.
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// May be null if the sender does not associate the alert with a specific session.
        /// </summary>
        public string PublicSessionID { get; set; }

        public string PlatformEndpointArn { get; set; }
    }
}
