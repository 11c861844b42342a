using System.Runtime.Serialization;

namespace Mirilix.Studio.Data
{
    /// <summary>
    /// Public facing version of the GetShareLinksRequests call
    /// The important difference here is that this CAN be called in such a way that leaves the authentication tokens blank or unauthenticate
    /// </summary>
    [DataContract]
    public class GetShareLinksRequests
    {
        /// <summary>
        /// The user token - pass a blank string of there is no validated user (i.e. a "silent login")
        /// </summary>
        [DataMember]
        public string UserToken { get; set; }

        /// <summary>
        /// The public project ID to affect.
        /// The string value of the Studio public project id number - this appears in the URL when viewing a session online in your browser
        /// </summary>
        [DataMember]
        public string PublicProjectID { get; set; }

        /// <summary>
        /// Determines if we should pull back disabled or deactivated links
        /// </summary>
        [DataMember]
        public bool Disabled { get; set; }

        /// <summary>
        /// Determines if we should pull back hidden links
        /// </summary>
        [DataMember]
        public bool Hidden { get; set; }
    }
}
