/*
 * Data contract carrying a user token, a public project ID, a project item ID and a revision ID,
 * with no XML namespace.
 */
using System.Runtime.Serialization;

namespace Mirilix.Studio.HttpServices
{
    [DataContract(Namespace = "")]
    public class DownloadS3ProjectFileVersionRequest
    {
        [DataMember]
        public string UserToken;
        [DataMember]
        public string PublicProjectID;
        [DataMember]
        public int ProjectItemID;
        [DataMember]
        public int RevisionID;      
    }
}
