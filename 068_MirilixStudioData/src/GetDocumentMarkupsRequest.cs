using System;
using System.Runtime.Serialization;

namespace Mirilix.Studio.Data
{
    /// <summary>
    /// Object that holds data for GetDocumentMarkups operation
    /// </summary>
    [DataContract]
    public class GetDocumentMarkupsRequest
    {
        /// <summary>
        /// The user token
        /// </summary>
        [DataMember]
        public string UserToken { get; set; }

        /// <summary>
        /// The session document ID
        /// </summary>
        [DataMember]
        public int DocumentID { get; set; }
    }
}
