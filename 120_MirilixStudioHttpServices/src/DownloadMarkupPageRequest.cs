/*
 * Data contract carrying a user token, public session ID, and document, markup and FromID ints,
 * plus an optional count.
 */
using System.Runtime.Serialization;

namespace Mirilix.Studio.HttpServices
{
    [DataContract(Namespace = "")]
    public class DownloadMarkupPageRequest
    {
        [DataMember] public string UserToken;
        [DataMember] public string PublicSessionID;
        [DataMember] public int DocumentID;
        [DataMember] public int MarkupID;
        [DataMember] public int FromID;
        /// <summary>
        /// A nullable auto-property, so a caller may leave count unset and it stays null.
        /// </summary>
        [DataMember] public int? count { get; set; }
    }
}
