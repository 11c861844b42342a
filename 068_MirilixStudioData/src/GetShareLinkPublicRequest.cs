using System.Linq;
using System.Runtime.Serialization;

namespace Mirilix.Studio.Data
{
    /// <summary>
    /// Public facing class for getting the shared link present in email notifications 
    /// </summary>
    [DataContract]
    public class GetShareLinkPublicRequest
    {
        /// <summary>
        /// The token from the URL - this is used to build the link in share notification emails
        /// </summary>
        [DataMember]
        public string LinkID { get; set; }

        /// <summary>
        /// This is the inputted password to gain access to a password protected shared link
        /// </summary>
        [DataMember]
        public string Password { get; set; }
    }
}
