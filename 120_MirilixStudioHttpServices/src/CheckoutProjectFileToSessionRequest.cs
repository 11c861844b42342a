/*
 * Data contract naming a project item by public project ID and item ID, together with a public
 * session ID.
 */
using System.Runtime.Serialization;

namespace Mirilix.Studio.HttpServices
{
    [DataContract(Namespace = "")]
    public class CheckoutProjectFileToSessionRequest
    {
        [DataMember] public string UserToken;
        [DataMember] public string PublicProjectID;
        [DataMember] public int ProjectItemID;
        [DataMember] public string PublicSessionID;
    }
}
