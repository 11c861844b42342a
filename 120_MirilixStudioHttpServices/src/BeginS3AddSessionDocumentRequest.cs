/*
 * Data contract carrying a user token, session ID, file name, source string, long size and int
 * CRC, all in no XML namespace.
 */
using System.Runtime.Serialization;

namespace Mirilix.Studio.HttpServices
{
    [DataContract(Namespace = "")]
    public class BeginS3AddSessionDocumentRequest
    {
        [DataMember] public string UserToken;
        [DataMember] public string PublicSessionID;
        [DataMember] public string FileName;
        [DataMember] public string Source;
        [DataMember] public long Size;
        [DataMember] public int CRC;
    }
}
