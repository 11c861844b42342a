/*
 * Data contract carrying a user token and an int markup ID.
 */
using System.Runtime.Serialization;

namespace Mirilix.Studio.HttpServices
{
    [DataContract(Namespace = "")]
    public class DeleteMarkupRequest
    {
        [DataMember] public string UserToken;
        [DataMember] public int MarkupID;
    }
}
