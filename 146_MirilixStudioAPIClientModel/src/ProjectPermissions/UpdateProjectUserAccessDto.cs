using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Mirilix.Studio.API.Client.Model.ProjectPermissions
{
	///  <summary>
    /// Data transfer object for updating a user's access to a project.
    /// </summary>
    public class UpdateProjectUserAccessDto{
        /// <summary>
        /// The requested project access status to assign to selected user
        /// </summary>
        public int Status { get; set; }

    }
}
