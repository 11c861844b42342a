/*
 * Data contract naming a file by string within a session, alongside the user token.
 */
using System.Runtime.Serialization;

namespace Mirilix.Studio.HttpServices
{
    [DataContract(Namespace = "")]
    public class DeleteFileByNameRequest
    {
        [DataMember] public string UserToken;
        [DataMember] public string PublicSessionID;
        [DataMember] public string FileName;
    }
}
