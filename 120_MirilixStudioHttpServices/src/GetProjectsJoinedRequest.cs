/*
 * Data contract holding only a user token string.
 */
using System.Runtime.Serialization;

namespace Mirilix.Studio.HttpServices
{
    [DataContract(Namespace = "")]
    public class GetProjectsJoinedRequest
    {
        [DataMember] public string UserToken;
    }
}
