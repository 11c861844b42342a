/*
 * Data contract carrying a user token and an int document ID.
 */
using System.Runtime.Serialization;

namespace Mirilix.Studio.HttpServices
{
    [DataContract(Namespace = "")]
    public class GetFilePropertiesRequest
    {
        [DataMember]
        public string UserToken;
        [DataMember]
        public int DocumentID;
    }
}
