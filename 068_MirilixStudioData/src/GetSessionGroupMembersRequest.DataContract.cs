using System;
using System.Runtime.Serialization;

namespace Mirilix.Studio.Data
{
    /// <summary>
    /// Object that holds data for GetGroupMembers operation
    /// </summary>
    [DataContract]
    public class GetSessionGroupMembersRequest
    {
        /// <summary>
        /// The user token
        /// </summary>
        [DataMember]
        public string UserToken { get; set; }

        /// <summary>
        /// The public session ID
        /// </summary>
        [DataMember]
        public string PublicSessionID { get; set; }

        /// <summary>
        /// GroupName
        /// </summary>
        [DataMember]
        public string GroupName { get; set; }
    }
}
