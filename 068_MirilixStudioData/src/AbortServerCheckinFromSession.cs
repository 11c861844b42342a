/*
 * Defines the request for dropping a server check-in and the operation that carries it out. After
 * a version 2 client check, the operation resolves the caller from the token, the project from its
 * public ID and the item through that project. It then asks StudioUtilities to remove the server
 * lock on the item's checked-out document, and returns no response body.
 */
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;

namespace Mirilix.Studio.Data
{
    public class AbortServerCheckinFromSessionRequest
    {
        public string UserToken
        {
            get;
            set;
        }

        public int CheckinUserID
        {
            get;
            set;
        }

        public string PublicProjectID
        {
            get;
            set;
        }

        public int ProjectItemID
        {
            get;
            set;
        }
    }

    public partial class StudioOperationAbortServerCheckinFromSession : AStudioOperation<AbortServerCheckinFromSessionRequest>
    {
        public StudioOperationAbortServerCheckinFromSession(StudioOperationParams<AbortServerCheckinFromSessionRequest> opsParams)
            : base(opsParams)
        {
        }

        public override StudioResponse Execute()
        {
            // The client version is checked before any database lookup, so an incompatible client
            // is turned away without DbContext ever being created.
            if (!ValidateClientCompatibility(UserAgent))
            {
                throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);
            }

            ExecuteInternal();

            // A null response means the client gets no payload; success is shown only by the
            // absence of a StudioException.
            return null;
        }

        /// <summary>
        /// The studio service account drops a pending server check-in of the item's session
        /// document (StudioUtilities.RemoveCheckedOutDocumentServerLock).
        /// </summary>
        private void ExecuteInternal()
        {
            // The lookups run in order because each feeds the next: the project is needed to find
            // the item, and the resolved user is passed on to the lock removal.
            User user = StudioUtilities.GetUser(DbContext, Request.UserToken, Identity, ClientStudioVersion);
            Project project = StudioUtilities.GetProject(DbContext, Request.PublicProjectID);
            ProjectItem projectItem = StudioUtilities.GetProjectItem(DbContext, project, Request.ProjectItemID);

            StudioUtilities.RemoveCheckedOutDocumentServerLock(DbContext, projectItem, user);
        }

        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
