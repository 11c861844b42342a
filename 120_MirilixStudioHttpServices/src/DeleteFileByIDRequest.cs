/*
 * Data contract carrying a user token, a public session ID and a document ID.
 */
using System.Runtime.Serialization;

namespace Mirilix.Studio.HttpServices
{
    [DataContract(Namespace = "")]
    public class DeleteFileByIDRequest
    {
        [DataMember]
        public string UserToken;
        [DataMember]
        public string PublicSessionID;
        [DataMember]
        public int DocumentID;
    }


}
