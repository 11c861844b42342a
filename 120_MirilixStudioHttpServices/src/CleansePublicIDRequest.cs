/*
 * Data contract carrying a user token and a single public ID string.
 */
using System.Runtime.Serialization;

namespace Mirilix.Studio.HttpServices
{
    [DataContract(Namespace = "")]
    public class CleansePublicIDRequest
    {
        [DataMember] public string UserToken;
        [DataMember] public string PublicID;
    }
}
