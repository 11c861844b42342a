/*
 * Data contract carrying a user token, a public project ID and a project item ID.
 */
using System.Runtime.Serialization;

namespace Mirilix.Studio.HttpServices
{
    [DataContract(Namespace = "")]
    public class BeginS3CheckinProjectFileRequest
    {
        [DataMember] public string UserToken;
        [DataMember] public string PublicProjectID;
        [DataMember] public int ProjectItemID;
    }
}
