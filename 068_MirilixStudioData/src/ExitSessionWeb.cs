/*
 * Announces that a web client has left a session. Execute checks the client version and resolves
 * the user and session. Callers without session access are refused with
 * ERROR_C_SESSION_USER_DENIED. Otherwise it fires a UserLeftSession realtime event carrying both
 * numeric IDs and replies with the integer 0.
 */
using System.Collections.Generic;
using System.Security.Cryptography;
using Mirilix.Studio.Data.EntityModel;
using Session = Mirilix.Studio.Data.EntityModel.Session;
using User = Mirilix.Studio.Data.EntityModel.User;
using Mirilix.Studio.Data.ResponseObjects;
using Mirilix.Studio.Notifications;
using Mirilix.Core.Utilities.Web;
using Mirilix.Core.Utilities.Collaboration;

namespace Mirilix.Studio.Data
{
    public class ExitSessionWebRequest
    {
        public string UserToken { get; set; }
        public string PublicSessionID { get; set; }
    }

    public class StudioOperationExitSessionWeb : AStudioOperationSession<ExitSessionWebRequest>
    {
        public StudioOperationExitSessionWeb(StudioOperationParams<ExitSessionWebRequest> opParams)
            : base(opParams)
        {
        }

        public override StudioResponse Execute()
        {
            if (!this.ValidateClientCompatibility(this.UserAgent))
                throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);

            User user = StudioUtilities.GetUser(this.DbContext, this.Request.UserToken, this.Identity, this.ClientStudioVersion);

            Session session = StudioUtilities.GetSession(this.DbContext, this.Request.PublicSessionID);

            //Check to see if user has access to the session
            if (!StudioUtilities.UserHasAccessToSession(this.DbContext, user, session))
                throw new StudioException(CErrorCodes.ERROR_C_SESSION_USER_DENIED);

            puddle_WebClientLeaveSession(user, session);

            //Response is useless.
            return new BasicStudioResponse<int>(0);
        }

        /// <summary>
        /// The payload keys are "user" and "session", and the values are the IDs as decimal
        /// strings. For example, user 42 leaving session 7 gives { user: "42", session: "7" }.
        /// </summary>
        private static void puddle_WebClientLeaveSession(User user, Session session)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();

            dic["user"] = user.UserID.ToString();
            dic["session"] = session.SessionID.ToString();

            // Fired only after the access check passes, so a denied caller produces no event.
            RealtimeEventForwarder.FireEvent("UserLeftSession", dic);
        }

        public override bool ValidateClientCompatibility(string userAgent)
        {
            // Both Version1 and Version2 clients may signal that they are leaving.
            return BasicClientVersionCompatibilityGateway.Version1And2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
