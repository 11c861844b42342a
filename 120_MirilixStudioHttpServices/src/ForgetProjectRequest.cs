/*
 * Data contract carrying a user token and a public project ID string, with no XML namespace.
 */
using System.Runtime.Serialization;

namespace Mirilix.Studio.HttpServices
{
    [DataContract(Namespace = "")]
    public class ForgetProjectRequest
    {
        [DataMember]
        public string UserToken;
        [DataMember]
        public string PublicProjectID;
    }

}
