/*
 * Request body for a session's chat history: the caller's token, the session ID, and three
 * nullable paging values (start ID, count, descending flag) that may be left unset.
 */
using System.ServiceModel.Web;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;

namespace Mirilix.Studio.Data
{
    public class GetSessionChatHistoryRequest
    {
        public string UserToken { get; set; }
        public string SessionID { get; set; }

        public int? fromID { get; set; }
        public int? count { get; set; }
        public bool? desc { get; set; }
    }
}
