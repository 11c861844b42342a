/*
 * Holds the input for changing a project's access control mode and notification flag.
 */
using Mirilix.Core.Utilities.Collaboration;

namespace Mirilix.Studio.Data
{
    public class UpdateProjectSettingsRequest
    {
        public string UserToken { get; set; }
        public string PublicProjectID { get; set; }
        public int AccessControlMode { get; set; }
        public bool Notifications { get; set; }
    }
}
