/*
 * Data contract holding only a user token string.
 */
using System.Runtime.Serialization;

namespace Mirilix.Studio.HttpServices
{
    [DataContract(Namespace = "")]
    public class GetProjectsOwnedRequest
    {
        [DataMember] public string UserToken;
    }
}
