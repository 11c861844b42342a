/*
 * Data contract holding only a key string and no user token.
 */
using System.Runtime.Serialization;

namespace Mirilix.Studio.HttpServices
{
    [DataContract(Namespace = "")]
    public class DownloadMarkupFinalizeRequest
    {
        [DataMember] public string Key;
    }
}
