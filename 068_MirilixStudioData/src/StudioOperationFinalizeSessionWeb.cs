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
    public class StudioOperationFinalizeSessionWeb : AStudioOperation<FinalizeSessionWebRequest>
    {
        /// <summary>
        /// 
        /// Constructor.  Here we simply pall back up to the base class.
        /// 
        /// </summary>
        /// <param name="opParams"> <see cref="StudioOperationParams{T}"/> </param>
        public StudioOperationFinalizeSessionWeb(StudioOperationParams<FinalizeSessionWebRequest> opParams) : base(opParams)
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
            // The client check runs before any database work, so an incompatible client is
            // rejected without loading the user or the session.
            if (this.ValidateClientCompatibility(this.UserAgent) == false)
            {
                throw new StudioException(99995);
            }
            this.Execute_FinalizeSessionWeb();
            return null;
        }

        /// <summary>
        /// 
        /// Execution of business logic was moved here for testability
        /// 
        /// </summary>
        private void Execute_FinalizeSessionWeb()
        {            
            //First, check that there is a user, throws an exception ig there is not.
            var user = StudioUtilities.GetUser(this.DbContext, this.Request.UserToken, this.Identity, this.ClientStudioVersion);
            
            //Then get the session, because we need to verify the user has authority to take this action
            var session = StudioUtilities.GetSession(this.DbContext, this.Request.PublicSessionID);

            //If this user has no access to this session, we throw an exception
            if (StudioUtilities.UserHasAccessToSession(this.DbContext, user, session) == false)
            {
                // Failing the access check stops the request before the permission check, so a
                // non-participant always gets 16000 rather than 11002.
                throw new StudioException(16000);
            }

            //If this user has the permissions to view the talk with every one, he also can lock the session
            if (StudioUtilities.UserMeetsAnySessionPermissions(this.DbContext, user, session, SessionPermissionType.FullControl) == false)
            {
                // Access to the session alone is not enough to lock it. The user must also hold
                // VIEW_TALK_WITH_EVERYONE, or the request fails with 11002 and the status stays
                // unchanged.
                throw new StudioException(11002);
            }

            // The lock is only set in the tracked entity here. It does not reach the database
            // until SaveChanges below.
            session.Status = SessionStatus.Finalizing;

            //Save the new database state - this will mark that shiny session as locked.
            this.DbContext.SaveChanges();

            //Announce that the session was finalized
            this.Execute_FinalizeSessionWeb(user, session);
        }

        /// <summary>
        /// 
        /// Execution of business logic was moved here for testability
        /// 
        /// </summary>
        /// <param name="user">The user object</param>
        /// <param name="session">The session object</param>
        private void Execute_FinalizeSessionWeb(User user, Session session)
        {
                    // The event payload is flat string pairs, so both ids are sent as their
                    // ToString form, for example a SessionID of 42 becomes "42".
                    var data = new Dictionary<string, string>();
                    data["SourceUserID"] = user.UserID.ToString();
                    data["SourceSessionID"] = session.SessionID.ToString();

                    // This fires only after SaveChanges has returned, so listeners never hear of a
                    // lock that was not stored. If saving throws, no event is sent. The event name
                    // here is a literal string, unlike the follow-me handler, which uses Event and
                    // Field constants.
                    RealtimeEventForwarder.FireEvent("SessionFinalized", data);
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

            // Same gateway as the other handlers in this group, so the set of accepted clients is
            // shared across them.
            return BasicClientVersionCompatibilityGateway.Version1And2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
