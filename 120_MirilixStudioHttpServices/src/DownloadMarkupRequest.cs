/*
 * Data contract carrying a user token, a public session ID, a document ID and a markup ID.
 */
using System.Runtime.Serialization;

namespace Mirilix.Studio.HttpServices
{
    [DataContract(Namespace = "")]
    public class DownloadMarkupRequest
    {
        [DataMember] public string UserToken;
        [DataMember] public string PublicSessionID;		
        [DataMember] public int DocumentID;
        [DataMember] public int MarkupID;
    }
}
