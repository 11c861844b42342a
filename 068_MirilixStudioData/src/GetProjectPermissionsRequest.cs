/*
 * Carries the caller's token and the public ID of the project whose permissions are being
 * requested.
 */
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Studio.Data.ResponseObjects;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Core.Utilities;

namespace Mirilix.Studio.Data
{
    public class GetProjectPermissionsRequest
    {
        public string UserToken { get; set; }
        public string PublicProjectID { get; set; }
    }
}
