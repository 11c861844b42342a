using System;
using System.Data.Entity;
using System.Data.SqlClient;
using System.IO;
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
    /// Expected response returned by <see cref="StudioOperationGetIdentity"/>.
    /// 
    /// </summary>
    [DataContractAttribute(Namespace = "")]    
    public class GetIdentityResponse
    {
        /// <summary>
        /// Backing field for EmailAddressKey. It stays null unless the directory lookup in the
        /// operation succeeds.
        /// </summary>
        private string mEmailAddressKey;
        /// <summary>
        /// 
        /// Directory SID of the user, if one could be resolved
        /// 
        /// </summary>
        [DataMemberAttribute]
        public string EmailAddressKey
        {
            // Null whenever the authentication mode is not directory or mixed, no directory user
            // row exists, no active domain configuration matches, or the directory entry cannot be
            // resolved.
            get { return mEmailAddressKey; }
            set { mEmailAddressKey = value; }
        }

        /// <summary>
        /// Backing field for EmailAddress. It is copied from the user record in every mode.
        /// </summary>
        private string mEmailAddress;
        /// <summary>
        /// 
        /// Email address of the user
        /// 
        /// </summary>
        [DataMemberAttribute]
        public string EmailAddress
        {
            get { return mEmailAddress; }
            set { mEmailAddress = value; }
        }

        /// <summary>
        /// Backing field for DefaultName, copied from the user record.
        /// </summary>
        private string mDefaultName;
        /// <summary>
        /// 
        /// Default user name
        /// 
        /// </summary>
        [DataMemberAttribute]
        public string DefaultName
        {
            get { return mDefaultName; }
            set { mDefaultName = value; }
        }

        /// <summary>
        /// Backing field for ShowEmail. It is derived from an integer column on the user.
        /// </summary>
        private Boolean mShowEmail;
        /// <summary>
        /// 
        /// Whether or not to show email in sessions
        /// 
        /// </summary>
        [DataMemberAttribute]
        public Boolean ShowEmail
        {
            // True for any nonzero stored value, for example 1 or 2, and false only for 0.
            get { return mShowEmail; }
            set { mShowEmail = value; }
        }

        /// <summary>
        /// Backing field for ErrorCode. The operation never assigns it, so it is serialized as 0.
        /// </summary>
        private int mErrorCode;
        /// <summary>
        /// 
        /// Error code if it failed
        /// 
        /// </summary>
        [DataMemberAttribute]
        public int ErrorCode
        {
            get { return mErrorCode; }
            set { mErrorCode = value; }
        }
    }
}
