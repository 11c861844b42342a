/*
 * Data contract carrying a user token and a group name string.
 */
using System.Runtime.Serialization;

namespace Mirilix.Studio.HttpServices
{
    [DataContract(Namespace = "")]
    public class CreateGroupRequest
    {
        [DataMember] public string UserToken; 
        [DataMember] public string GroupName;        
    }


}
