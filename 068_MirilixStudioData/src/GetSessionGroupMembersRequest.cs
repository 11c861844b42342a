using System.ServiceModel;

using log4net;

namespace Mirilix.Studio.Data
{
  /// <summary>
  /// This request carries the same token and public session ID pair as the other session requests,
  /// plus GroupName to pick a group within the session. It has no data contract attributes, unlike
  /// GetIdentityRequest.
  /// </summary>
  public class GetSessionGroupMembersRequest
    {
        private string mUserToken;
        /// <summary>
        /// 
        /// Access Token for the desired user
        /// 
        /// </summary>
        public string UserToken
        {
            get { return mUserToken; }
            set { mUserToken = value; }
        }
        private string mPublicSessionID;
        /// <summary>
        /// 
        /// PublicSessionID for the desired session
        /// 
        /// </summary>
        public string PublicSessionID
        {
            get { return mPublicSessionID; }
            set { mPublicSessionID = value; }
        }
        private string mGroupName;
        /// <summary>
        /// 
        /// Name of the desired group
        /// 
        /// </summary>
        public string GroupName
        {
            get { return mGroupName; }
            set { mGroupName = value; }
        }
    }
}
