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
    /// Business data required by <see cref="StudioOperationFinalizeSessionWeb"/>.
    /// This class defines the client route that this endpoint is called from       
    /// 
    /// </summary>
    public class FinalizeSessionWebRequest
    {
        /// <summary>
        /// Backing field for UserToken. It stays null until the request binder sets it, and the
        /// operation passes it on to the user lookup unchanged.
        /// </summary>
        private string mUserToken;
        /// <summary>
        /// 
        /// Access Token for the requesting user
        /// 
        /// </summary>
        public string UserToken
        {
            get { return mUserToken; }
            set { mUserToken = value; }
        }
        /// <summary>
        /// Backing field for PublicSessionID. This is the public identifier, not the numeric
        /// SessionID that the finalized event later carries.
        /// </summary>
        private string mPublicSessionID;
        /// <summary>
        /// 
        /// PublicSessionID for the session to finalize
        /// 
        /// </summary>
        public string PublicSessionID
        {
            get { return mPublicSessionID; }
            set { mPublicSessionID = value; }
        }
    }
}
