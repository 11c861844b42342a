/*
 * Data contract carrying a user token and a meeting ID string.
 */
using System.Runtime.Serialization;

namespace Mirilix.Studio.HttpServices
{
    [DataContract(Namespace = "")]
    public class DeleteSessionRequest
    {
        [DataMember] public string UserToken;
        [DataMember] public string MeetingID;
    }
}
