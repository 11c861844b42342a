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
    public class StudioOperationForgetProject : AStudioOperation<ForgetProjectRequest>
    {
        /// <summary>
        /// 
        /// Constructor.  Here we simply pall back up to the base class.
        /// 
        /// </summary>
        /// <param name="opParams"> <see cref="StudioOperationParams{T}"/> </param>
        public StudioOperationForgetProject(StudioOperationParams<ForgetProjectRequest> opParams) : base(opParams)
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
                // Rejected before any lookup, so no membership row is touched.
                throw new StudioException(99995);
            }
            this.Execute_ForgetProject();
            return null;
        }

        /// <summary>
        /// 
        /// Execution of business logic was moved here for testability
        /// 
        /// </summary>
        private void Execute_ForgetProject()
        {
            //First, check that there is a user, throws an exception ig there is not.
            var user = StudioUtilities.GetUser(this.DbContext, this.Request.UserToken, this.Identity, this.ClientStudioVersion);

            //Then get the project, because we need to verify the user is a member of it
            var project = StudioUtilities.GetProject(this.DbContext, this.Request.PublicProjectID);

            // Get the member from the user's list using linq
            var member = user.JoinedProjects.FirstOrDefault(p => p.ProjectID == project.ProjectID);
            // Membership is matched by ProjectID among the user's JoinedProjects. A project the
            // user never joined fails with 22000 and nothing is changed.
            if (member is null)
                throw new StudioException(22000);

            //Save the new database state - this will mark the project as forgotten for this user.
            member.Forgotten = true;
            // Only this user's membership row is flagged, so the project itself and other members'
            // lists are untouched. Repeating the call saves the same true value again.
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

            // Shares the gateway used by the other handlers in this group.
            return BasicClientVersionCompatibilityGateway.Version1And2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
