/*
 * Data contract carrying a user token and an int sequence ID.
 */
using System.Runtime.Serialization;

namespace Mirilix.Studio.HttpServices
{
    [DataContract(Namespace = "")]
    public class DeleteSequenceRequest
    {
        [DataMember] public string UserToken;
        [DataMember] public int SequenceID;
    }
}
