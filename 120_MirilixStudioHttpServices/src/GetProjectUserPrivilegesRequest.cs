/*
 * Data contract carrying a user token and a public project ID string.
 */
using System.Runtime.Serialization;

namespace Mirilix.Studio.HttpServices
{
    [DataContract(Namespace = "")]
    public class GetProjectUserPrivilegesRequest
    {
        [DataMember] public string UserToken;
        [DataMember] public string PublicProjectID;
    }
}
