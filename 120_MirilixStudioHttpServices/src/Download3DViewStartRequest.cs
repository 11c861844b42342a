/*
 * Data contract carrying a user token, a public session ID and an int view ID.
 */
using System.Runtime.Serialization;

namespace Mirilix.Studio.HttpServices
{
    [DataContract(Namespace = "")]
    public class Download3DViewStartRequest
    {
        [DataMember] public string UserToken;
        [DataMember] public string PublicSessionID;
        [DataMember] public int ViewID;
    }
}
