using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Studio.Data.ResponseObjects;
using System.Data.Entity;

namespace Mirilix.Studio.Data
{
    /// <summary>
    /// The form object representing a request to get the members and permissions for a session.
    /// </summary>
    public class GetSessionPermissionsRequest
    {
        /// <summary>
        /// Gets or sets the user token for the request.
        /// </summary>
        /// <value>
        /// The user token.
        /// </value>
        public string UserToken { get; set; }

        /// <summary>
        /// Gets or sets the session ID for the request.
        /// </summary>
        /// <value>
        /// The session identifier.
        /// </value>
        public string PublicSessionID { get; set; }
    }
}
