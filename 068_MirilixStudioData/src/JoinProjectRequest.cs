using System;
using System.Security.Policy;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Studio.Data.ResponseObjects;

namespace Mirilix.Studio.Data
{
    /// <summary>
    /// Object containing the data required to join a project.
    /// </summary>
    public class JoinProjectRequest
    {
        /// <summary>
        /// Gets or sets the user token.
        /// </summary>
        public String UserToken { get; set; }

        /// <summary>
        /// Gets or sets the public id of the project.
        /// </summary>
        public String PublicProjectID { get; set; }
    }
}
