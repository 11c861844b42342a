using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.Core;
using Mirilix.Studio.Data.EntityModel;

namespace Mirilix.Studio.Data
{
    /// <summary>
    /// Request to begin downloading a document markup, returns a token is requried to perform the
    /// chunked download.
    /// </summary>
    public class DownloadMarkupStartRequest
    {
        /// <summary>
        /// provided by the auth service to pipe download file requests through
        /// </summary>
        public string UserToken { get; set; }  
        /// <summary>
        /// This is declared alongside the other markup requests but is not used by any operation in
        /// this file.
        /// </summary>
        public string PublicSessionID { get; set; }
        public int DocumentID { get; set; }
        public int MarkupID { get; set; }
    }
}
