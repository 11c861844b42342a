/*
 * Data contract carrying a user token and an int error code, with no XML namespace.
 */
using System.Runtime.Serialization;

namespace Mirilix.Studio.HttpServices
{
    [DataContract(Namespace = "")]
    public class GetErrorMessageRequest
    {
        [DataMember]
        public string UserToken;
        [DataMember]
        public int ErrorCodeToTranslate;
    }


}
