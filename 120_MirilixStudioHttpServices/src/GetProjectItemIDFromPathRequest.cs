/*
 * Data contract naming a project item by a path string, not an int ID, within a public project.
 */
using System.Runtime.Serialization;

namespace Mirilix.Studio.HttpServices
{
    [DataContract(Namespace = "")]
    public class GetProjectItemIDFromPathRequest
    {
        [DataMember] public string UserToken;
        [DataMember] public string PublicProjectID;
        [DataMember] public string ProjectItemPath;
    }
}
