/*
 * Data contract carrying a user token, a public session ID, a markup ID and a markup resource ID,
 * with no XML namespace.
 */
using System.Runtime.Serialization;
using Mirilix.Studio.Data;

namespace Mirilix.Studio.HttpServices
{
    [DataContract(Namespace = "")]
    public class DownloadMarkupResourceStartRequest
    {
        [DataMember] public string UserToken;
        [DataMember] public string PublicSessionID;
        [DataMember] public int MarkupID;
        [DataMember] public int MarkupResourceID;
    }
}
