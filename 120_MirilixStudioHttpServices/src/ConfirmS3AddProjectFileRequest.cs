/*
 * Data contract carrying a user token, a public project ID, a project item ID and a comment
 * string.
 */
using System.Runtime.Serialization;

namespace Mirilix.Studio.HttpServices
{
    [DataContract(Namespace = "")]
    public class ConfirmS3AddProjectFileRequest
    {
        [DataMember] public string UserToken;
        [DataMember] public string PublicProjectID;
        [DataMember] public int ProjectItemID;
        [DataMember] public string Comment;
    }
}
