/*
 * Data contract carrying a user token and an int document ID, with no XML namespace.
 */
using System.Runtime.Serialization;

namespace Mirilix.Studio.HttpServices
{
    [DataContract(Namespace = "")]
    public class GetDocumentSequencesRequest
    {
        [DataMember]
        public string UserToken;
        [DataMember]
        public int DocumentID;   
    }
}
