using System.Security.Principal;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.ResponseObjects;

namespace Mirilix.Studio.Data
{
    #region Request and Response Objects

    /// <summary>
    /// Request for history of one item within a project, identified by public project ID and item
    /// ID.
    /// </summary>
    public class GetProjectItemHistoryRequest
    {
        public string UserToken { get; set; }
        public string PublicProjectID { get; set; }
        public int ProjectItemID { get; set; }
    }
    #endregion
}
