using System.Data.Entity;
using System.Data.SqlClient;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using System.Web;
using Newtonsoft.Json.Linq;

using Mirilix.Core.PDF;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Studio.Notifications;
using Mirilix.Utilities;

namespace Mirilix.Studio.Data
{
    /// <summary>
    /// 
    /// Business data required by <see cref="StudioOperationGetIdentity"/>.
    /// This class defines the client route that this endpoint is called from       
    /// 
    /// </summary>
    [DataContractAttribute(Namespace = "")]
    public class GetIdentityRequest
    {
        /// <summary>
        /// Backing field for UserToken. The token is the only input, and the user it resolves to
        /// decides every field in the response.
        /// </summary>
        private string mUserToken;
        /// <summary>
        /// 
        /// Access token for the attempted user
        /// 
        /// </summary>
        [DataMemberAttribute]
        public string UserToken
        {
            // Serialized through DataMember on a contract with an empty namespace, so the member
            // name must match what clients send.
            get { return mUserToken; }
            set { mUserToken = value; }
        }
    }
}
