/*
 * Data contract carrying a user token, project and item IDs, an int CRC, a long size and a
 * comment.
 */
using System.Runtime.Serialization;

namespace Mirilix.Studio.HttpServices
{
    [DataContract(Namespace = "")]
    public class ConfirmS3CheckinProjectFileRequest
    {
        [DataMember] public string UserToken;
        [DataMember] public string PublicProjectID;
        [DataMember] public int ProjectItemID;
        [DataMember] public int CRC;
        [DataMember] public long Size;
        [DataMember] public string Comment;
    }

}
