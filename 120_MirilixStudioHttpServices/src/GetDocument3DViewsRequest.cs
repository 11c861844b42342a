/*
 * Data contract carrying a user token, a public session ID and an int document ID.
 */
using System.Runtime.Serialization;

namespace Mirilix.Studio.HttpServices
{
    [DataContract(Namespace = "")]
    public class GetDocument3DViewsRequest
    {
        [DataMember] public string UserToken;
        [DataMember] public string PublicSessionID;
        [DataMember] public int DocumentID;
    }
}
