/*
 * Data contract carrying a user token and an int markup resource ID, with no XML namespace.
 */
using System.Runtime.Serialization;

namespace Mirilix.Studio.HttpServices
{
    [DataContract(Namespace = "")]
    public class DeleteMarkupResourceRequest
    {
        [DataMember]
        public string UserToken;
        [DataMember]
        public int MarkupResourceID;   
    }
}
