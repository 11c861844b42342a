/*
 * Lets the studio service account take over a check-in that a user started from a session. The
 * operation checks the client version and that the caller is the service account. It then loads
 * the project, the item and the user doing the check-in, and checks that user's permissions.
 * Inside one transaction it sets ServerHasLock on the item's lock, but only if the lock belongs to
 * that user, covers the requested document, and the document is waiting for a server check-in.
 */
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;
using log4net;
using System.Linq;
using System.Transactions;

namespace Mirilix.Studio.Data
{
    public class BeginServerCheckinRequest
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

        public int DocumentID
        {
            get;
            set;
        }
    }

    public partial class StudioOperationBeginServerCheckin : AStudioOperation<BeginServerCheckinRequest>
    {
        public StudioOperationBeginServerCheckin(StudioOperationParams<BeginServerCheckinRequest> opsParams)
            : base(opsParams)
        {
            // These are the permissions checked for the check-in user later in ExecuteInternal;
            // having any one of them is enough.
            _permissions_exclusive = new[] { ProjectPermissionType.ReviseFiles, ProjectPermissionType.ReviseFiles };
        }

        public override StudioResponse Execute()
        {
            if (!ValidateClientCompatibility(UserAgent))
            {
                throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);
            }

            ExecuteInternal();
            return null;
        }

        /// <summary>
        /// The studio service account takes over the check-in a user asked for from a session:
        /// the item's lock must be the user's, over the requested document, with the check-in
        /// pending; the user must still have the check-in permissions. The lock then becomes the
        /// server's.
        /// </summary>
        private void ExecuteInternal()
        {
            // The token identifies the calling service account, not the user doing the check-in,
            // who is named separately by CheckinUserID.
            User serviceUser = StudioUtilities.GetUser(DbContext, Request.UserToken, Identity, ClientStudioVersion);
            if (!StudioUtilities.IsStudioServiceAccount(serviceUser))
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);

            Project project = StudioUtilities.GetProject(DbContext, Request.PublicProjectID);
            ProjectItem projectItem = StudioUtilities.GetProjectItem(DbContext, project, Request.ProjectItemID);
            // The check-in user is looked up directly by numeric ID, and a missing user gives
            // ERROR_C_NOUSER rather than a null reference later.
            User checkinUser = DbContext.Users.FirstOrDefault(u => u.UserID == Request.CheckinUserID);
            if (checkinUser == null)
                throw new StudioException(CErrorCodes.ERROR_C_NOUSER);

            // The permission is checked against the check-in user, not the service account, so a
            // user who lost ReviseFiles since starting the check-in is refused.
            if (!StudioUtilities.UserMeetsAnyProjectPermissions(DbContext, checkinUser, project, _permissions_exclusive))
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);

            using (TransactionScope transaction = StudioUtilities.CreateTransactionScope())
            {
                // The lock is read inside the transaction so that the owner checks and the
                // ServerHasLock update below act on the same read.
                var projectItemLock = DbContext.ProjectItemLocks.FirstOrDefault(l => l.ProjectItemID == projectItem.ProjectItemID);
                if (projectItemLock == null || projectItemLock.UserID != checkinUser.UserID || projectItemLock.DocumentID != Request.DocumentID)
                    throw new StudioException(CErrorCodes.ERROR_C_PROJECT_NOT_ITEM_LOCK_OWNER);

                // A lock the server already holds is refused, so a second begin for the same
                // check-in fails with ERROR_C_OPERATION_FAILED.
                if (projectItemLock.ServerHasLock || projectItemLock.Document == null || !projectItemLock.Document.PendingServerCheckin)
                    throw new StudioException(CErrorCodes.ERROR_C_OPERATION_FAILED);

                projectItemLock.ServerHasLock = true;
                DbContext.SaveChanges();
                // If any check above throws, the scope is disposed without Complete and nothing is
                // saved.
                transaction.Complete();
            }
        }

        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
        }


        private ProjectPermissionType[] _permissions_exclusive;
    }
}
