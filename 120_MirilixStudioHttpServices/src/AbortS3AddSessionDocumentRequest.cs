/*
 * Data contract carrying a user token, a public session ID and a document ID, each serialized
 * under its field name.
 */
using System.Runtime.Serialization;

namespace Mirilix.Studio.HttpServices
{
    [DataContract(Namespace = "")]
    public class AbortS3AddSessionDocumentRequest
    {
        [DataMember]
        public string UserToken;
        [DataMember]
        public string PublicSessionID;
        [DataMember]
        public int DocumentID;   
    }
}
