/*
 * Data contract carrying a user token and an email string, with no XML namespace.
 */
using System.Runtime.Serialization;

namespace Mirilix.Studio.HttpServices
{
    [DataContract(Namespace = "")]
    public class AccountExistsRequest
    {
        [DataMember] public string UserToken;
        [DataMember] public string UserEmail;
    }
}
