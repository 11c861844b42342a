using Mirilix.Studio.Notifications;
using Mirilix.Utilities;
using System.Collections.Generic;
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
    /// Implementation of business logic for  client route 
    /// 
    /// </summary>
    public class StudioOperationFollowMeWeb : AStudioOperation<FollowMeRequest>
    {
        /// <summary>
        /// 
        /// Constructor.  Here we simply pall back up to the base class.
        /// 
        /// </summary>
        /// <param name="opParams"> <see cref="StudioOperationParams{T}"/> </param>
        public StudioOperationFollowMeWeb(StudioOperationParams<FollowMeRequest> opParams) : base(opParams)
        { }

        /// <summary>
        /// 
        /// Execution of business logic - Called from the base class after data validation
        /// 
        /// </summary>
        /// <returns>
        /// 
        /// This methods return value will be serialized as JSON and placed in the body.
        /// If <c>null</c> is returned, no data will be returned in the body.
        /// 
        /// </returns>
        public override StudioResponse Execute()
        {
            if (this.ValidateClientCompatibility(this.UserAgent) == false)
            {
                // An incompatible client is refused before any lookup, and no follow event is
                // sent.
                throw new StudioException(99995);
            }
            this.Execute_FollowMeWeb();
            return null;
        }

        /// <summary>
        /// 
        /// Execution of business logic was moved here for testability
        /// 
        /// </summary>
        private void Execute_FollowMeWeb()
        {
            //First, check that there is a user, throws an exception ig there is not.
            var user = StudioUtilities.GetUser(this.DbContext, this.Request.UserToken, this.Identity, this.ClientStudioVersion);
            
            //Then get the session, because we need to verify the user has authority to take this action
            var session = StudioUtilities.GetSession(this.DbContext, this.Request.PublicSessionID);

            //If this user has no access to this session, we throw an exception
            if (StudioUtilities.UserHasAccessToSession(this.DbContext, user, session) == false)
            {
                // Only access to the session is checked here, with no permission check as in
                // finalize, so any participant with access can trigger a follow request.
                throw new StudioException(16000);
            }

            //Announce the follow request to the session
            this.Execute_FollowMeWeb(user, session);
        }

        /// <summary>
        /// 
        /// Execution of business logic was moved here for testability
        /// 
        /// </summary>
        /// <param name="user">The user object</param>
        /// <param name="session">The session object</param>
        private void Execute_FollowMeWeb(User user, Session session)
        {
            var data = new Dictionary<string, string>();
            // Keys come from Field constants, so listeners must read the same names. The ids are
            // sent as strings.
            data["SourceUserID"] = user.UserID.ToString();
            data["SourceSessionID"] = session.SessionID.ToString();

            // Nothing is written to the database. The announcement through RealtimeEventForwarder
            // is the whole effect of this request.
            RealtimeEventForwarder.FireEvent("HostParticipatedInFollowMe", data);
        }

        /// <summary>
        /// 
        /// Override of base validation
        /// 
        /// </summary>
        /// <param name="userAgent"><see cref="StudioOperationInquireClientVersionInfo.UserAgent"/></param>
        /// <returns><c>true</c> if the client is compatible</returns>
        public override bool ValidateClientCompatibility(string userAgent)
        {
          
            // Shares the gateway used by the other handlers in this group.
            return BasicClientVersionCompatibilityGateway.Version1And2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
