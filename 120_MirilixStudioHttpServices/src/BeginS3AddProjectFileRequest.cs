/*
 * Data contract carrying a user token, project ID, destination folder ID, file name, CRC and size,
 * where Size is a long so values past the int range fit.
 */
using System.Runtime.Serialization;
using Mirilix.Studio.Data;

namespace Mirilix.Studio.HttpServices
{
    [DataContract(Namespace = "")]
    public class BeginS3AddProjectFileRequest
    {
        [DataMember] public string UserToken;
        [DataMember] public string PublicProjectID;
        [DataMember] public int DestinationFolderID;
        [DataMember] public string FileName;
        [DataMember] public int CRC;
        [DataMember] public long Size;
    }
}
