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
    /// Business data required by <see cref="StudioOperationFollowMeWeb"/>.
    /// This class defines the client route that this endpoint is called from       
    /// 
    /// </summary>
    public class FollowMeRequest
    {
        /// <summary>
        /// Backing field for UserToken. The token identifies the host who asks the others to
        /// follow.
        /// </summary>
        private string mUserToken;
        /// <summary>
        /// 
        /// Access Token for the sessions host
        /// 
        /// </summary>
        public string UserToken
        {
            get { return mUserToken; }
            set { mUserToken = value; }
        }
        /// <summary>
        /// Backing field for PublicSessionID. It is resolved to a Session entity before anything is
        /// announced.
        /// </summary>
        private string mPublicSessionID;
        /// <summary>
        /// 
        /// PublicSessionID for the session to follow
        /// 
        /// </summary>
        public string PublicSessionID
        {
            get { return mPublicSessionID; }
            set { mPublicSessionID = value; }
        }
    }
}
