/*
 * Data contract carrying a user token, public project ID, parent folder ID, folder name and
 * comment string.
 */
using System.Runtime.Serialization;

namespace Mirilix.Studio.HttpServices
{
    [DataContract(Namespace = "")]
    public class CreateProjectFolderRequest
    {
        [DataMember] public string UserToken;
        [DataMember] public string PublicProjectID;
        [DataMember] public int ParentFolderID;
        [DataMember] public string FolderName;
        [DataMember] public string Comment;
    }
}
