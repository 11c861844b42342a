/*
 * Data contract carrying a user token, public session ID, int view ID and a download key string.
 */
using System.Runtime.Serialization;

namespace Mirilix.Studio.HttpServices
{
    [DataContract(Namespace = "")]
    public class Download3DViewFinalizeRequest
    {
        [DataMember] public string UserToken;
        [DataMember] public string PublicSessionID;
        [DataMember] public int ViewID;
        [DataMember] public string DownloadKey;
    }
}
