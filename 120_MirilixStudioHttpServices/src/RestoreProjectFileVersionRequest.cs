/*
 * Data contract carrying a user token, a public project ID, a project item ID and a revision ID.
 */
using System.Runtime.Serialization;

namespace Mirilix.Studio.HttpServices
{
    [DataContract(Namespace = "")]
    public class RestoreProjectFileVersionRequest
    {
        [DataMember] public string UserToken;
        [DataMember] public string PublicProjectID;
        [DataMember] public int ProjectItemID;
        [DataMember] public int RevisionID;
    }
}
