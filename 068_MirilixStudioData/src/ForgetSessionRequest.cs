using Mirilix.Studio.Notifications;
using Mirilix.Utilities;
using Mirilix.Studio.Data.EntityModel;
using System.Linq;
using Newtonsoft.Json.Linq;
using System.ServiceModel.Channels;
using Mirilix.Core.PDF;
using System.ServiceModel;
using Mirilix.Core.Utilities.Collaboration;
using System.ServiceModel.Activation;
using Newtonsoft.Json;
using Mirilix.Core.Utilities;
using System.Data.Entity;

namespace Mirilix.Studio.Data
{
    /// <summary>
    /// 
    /// Business data required by <see cref="StudioOperationForgetSession"/>.
    /// This class defines the client route that this endpoint is called from       
    /// 
    /// </summary>
    public class ForgetSessionRequest
    {
        /// <summary>
        /// Backing field for UserToken. It identifies the user whose session list is changed.
        /// </summary>
        private string mUserToken;
        /// <summary>
        /// 
        /// Access Token for the host
        /// 
        /// </summary>
        public string UserToken
        {
            get { return mUserToken; }
            set { mUserToken = value; }
        }
        /// <summary>
        /// Backing field for PublicSessionID. It is resolved to a Session before the attendee is
        /// looked up.
        /// </summary>
        private string mPublicSessionID;
        /// <summary>
        /// 
        /// PublicSessionID for the session to forget
        /// 
        /// </summary>
        public string PublicSessionID
        {
            get { return mPublicSessionID; }
            set { mPublicSessionID = value; }
        }
    }
}
