using System.Data.Entity.Core;
using System.Data.SqlClient;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;

namespace Mirilix.Studio.Data {
  // v1 Related Interfaces
  public class DeleteGroupRequest {
    /// <summary>
    /// Token that represents user
    /// </summary>
    public string UserToken { get; set; }

    /// <summary>
    /// The name of the group that should be deleted
    /// </summary>
    public string GroupName { get; set; }
  }
}
