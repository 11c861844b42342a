/*
 * Data contract carrying a user token, a public session ID, a document ID and an int
 * AnnotationXRef, with no XML namespace.
 */
using System.Runtime.Serialization;

namespace Mirilix.Studio.HttpServices
{
    [DataContract(Namespace = "")]
    public class GetDocumentAnnotation3DViewsRequest
    {
        [DataMember]
        public string UserToken;
        [DataMember]
        public string PublicSessionID;
        [DataMember]
        public int DocumentID;
        [DataMember]
        public int AnnotationXRef;
    }
}
