/*
 * Reply to CreateSession with one public Session field, serialized as Session and null unless the
 * service assigns it.
 */
using System.Runtime.Serialization;

using Mirilix.Studio.Data;

namespace Mirilix.Studio.HttpServices
{
    [DataContract(Namespace = "")]
    public class CreateSessionResponse : StudioHttpResponse
    {
        [DataMember]
        public SessionData Session;

        public CreateSessionResponse() : base()
        {
        }
    }
}
