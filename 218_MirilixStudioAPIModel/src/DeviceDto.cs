/*
 * Device shapes: DeviceDto is the full record, and the register, unregister and update requests
 * each identify the user by a UserToken.
 */
namespace Mirilix.Studio.API.Model
{
    public class DeviceDto
    {
        public int UserID { get; set; }

        public string DeviceToken { get; set; }

        public string PlatformEndpointArn { get; set; }

        public string UserAgent { get; set; }
    }

    public class RegisterDeviceDto
    {
        /// <summary>
        /// UserToken is a string here but an int in UnregisterDeviceDto and UpdateDeviceDto, so the
        /// three requests do not share one token type.
        /// </summary>
        public string UserToken { get; set; }

        public string DeviceToken { get; set; }

        public string UserAgent { get; set; }
    }

    public class UnregisterDeviceDto
    {
        public int UserToken { get; set; }

        public string DeviceToken { get; set; }
    }

    public class UpdateDeviceDto
    {
        public int UserToken { get; set; }

        /// <summary>
        /// Carries both the old and the new device token in one request.
        /// </summary>
        public string OldDeviceToken { get; set; }

        public string NewDeviceToken { get; set; }
    }
}
