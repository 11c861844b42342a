/*
 * Data contract carrying a user token, a public session ID and a document ID, with no XML
 * namespace.
 */
using System.Runtime.Serialization;

namespace Mirilix.Studio.HttpServices
{
    [DataContract(Namespace = "")]
    public class ConfirmS3AddSessionDocumentRequest
    {
        [DataMember]
        public string UserToken;
        [DataMember]
        public string PublicSessionID;
        [DataMember]
        public int DocumentID; 
    }
}
