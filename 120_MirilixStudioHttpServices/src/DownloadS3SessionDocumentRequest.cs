/*
 * Data contract carrying a user token, a public session ID and a document ID, with no XML
 * namespace.
 */
using System.Runtime.Serialization;
using Mirilix.Studio.Data;

namespace Mirilix.Studio.HttpServices
{
    [DataContract(Namespace = "")]
    public class DownloadS3SessionDocumentRequest
    {
        [DataMember]
        public string UserToken;
        [DataMember]
        public string PublicSessionID;
        [DataMember]
        public int DocumentID;
    }
}
