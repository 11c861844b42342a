using System.Linq;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;

namespace Mirilix.Studio.Data
{
    /// <summary>
    /// Takes a user, named by e-mail, out of a session: the user's attendee row is marked out.
    /// The response holds the user's id.
    /// </summary>
    public class StudioOperationExitSession : AStudioOperation<ExitSessionRequest>
    {
        public StudioOperationExitSession(StudioOperationParams<ExitSessionRequest> opParams) : base(opParams)
        { }

        public override StudioResponse Execute()
        {
            if (this.ValidateClientCompatibility(this.UserAgent) == false)
            {
                throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);
            }

            return new BasicStudioResponse<int>(ExitSession());
        }

        private int ExitSession()
        {
            var user = StudioUtilities.GetUserFromEmail(this.DbContext, this.Request.UserEmail);
            var session = StudioUtilities.GetSession(this.DbContext, this.Request.PublicSessionID);

            var attendee = user.Attendees.FirstOrDefault(a => a.SessionID == session.SessionID);
            if (attendee == null)
            {
                throw new StudioException(CErrorCodes.ERROR_C_NOATTENDEE);
            }

            attendee.Status = AttendeeStatus.Out;
            this.DbContext.SaveChanges();

            return user.UserID;
        }

        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version1And2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
