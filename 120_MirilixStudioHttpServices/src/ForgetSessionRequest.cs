/*
 * Data contract carrying a user token and a public session ID string.
 */
using System.Runtime.Serialization;

namespace Mirilix.Studio.HttpServices
{
    [DataContract(Namespace = "")]
    public class ForgetSessionRequest
    {
        [DataMember] public string UserToken;
        [DataMember] public string PublicSessionID;
    }
}
