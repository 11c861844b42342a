/*
 * Describes one device registered to a user: its platform endpoint, user agent and device token,
 * with a reference back to the User.
 */
namespace Mirilix.Studio.Data.EntityModel
{
    public partial class Device
    {
        public int Id { get; set; }
        public int UserID { get; set; }
        public string PlatformEndpointArn { get; set; }
        public string UserAgent { get; set; }
        public string DeviceToken { get; set; }

        public virtual User User { get; set; }
    }
}
