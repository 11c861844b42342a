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
    /// Implementation of business logic for  client route 
    /// 
    /// </summary>
    public class StudioOperationForgetSession : AStudioOperation<ForgetSessionRequest>
    {
        /// <summary>
        /// 
        /// Constructor.  Here we simply pall back up to the base class.
        /// 
        /// </summary>
        /// <param name="opParams"> <see cref="StudioOperationParams{T}"/> </param>
        public StudioOperationForgetSession(StudioOperationParams<ForgetSessionRequest> opParams) : base(opParams)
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
                // Rejected before any lookup, so no attendee row is touched.
                throw new StudioException(99995);
            }
            this.Execute_ForgetSession();
            return null;
        }

        /// <summary>
        /// 
        /// Execution of business logic was moved here for testability
        /// 
        /// </summary>
        private void Execute_ForgetSession()
        {
            //First, check that there is a user, throws an exception ig there is not.
            var user = StudioUtilities.GetUser(this.DbContext, this.Request.UserToken, this.Identity, this.ClientStudioVersion);

            //Then get the session, because we need to verify the user attends it
            var session = StudioUtilities.GetSession(this.DbContext, this.Request.PublicSessionID);

            // Get the member from the user's list using linq
            var member = user.Attendees.FirstOrDefault(p => p.Session == session);
            // The attendee is matched by comparing Session references. This relies on both the
            // session and the user's attendees coming from the same DbContext. A user who does not
            // attend the session fails with 11010.
            if (member is null)
                throw new StudioException(11010);

            //Save the new database state - this will mark the session as forgotten for this user.
            member.Forgotten = true;
            // Only this user's attendee row is flagged, so the session stays visible to others.
            // Repeating the call is harmless.
            this.DbContext.SaveChanges();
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

            return BasicClientVersionCompatibilityGateway.Version1And2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
