/*
 * Data contract carrying a user token and a group name, serialized as Groupname rather than
 * GroupName.
 */
using System.Runtime.Serialization;

namespace Mirilix.Studio.HttpServices
{
    [DataContract(Namespace = "")]
    public class DeleteGroupRequest
    {
        [DataMember] public string UserToken;
        [DataMember] public string Groupname;
    }
}
