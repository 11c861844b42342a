/*
 * Lets a studio service account set the status of one Qdio job. After the user-agent check, the
 * user is resolved from the token. A non-service account gets ERROR_C_PERMISSION_DENIED and an
 * unknown job ID gets ERROR_C_NODOCUMENT, both before anything is written. Execute returns null on
 * success.
 */
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;
using System.Linq;

namespace Mirilix.Studio.Data
{
    public class StudioOperationUpdateQdioJob : AStudioOperation<UpdateQdioJobRequest>
    {
        public StudioOperationUpdateQdioJob(StudioOperationParams<UpdateQdioJobRequest> opParams)
            : base(opParams)
        {
        }

        public override StudioResponse Execute()
        {
            if (!ValidateClientCompatibility(UserAgent))
                throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);

            UpdateQdioJob();

            return null;
        }

        private void UpdateQdioJob()
        {
            var user = StudioUtilities.GetUser(DbContext, Request.UserToken, Identity, ClientStudioVersion);

            if (!StudioUtilities.IsStudioServiceAccount(user))
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);

            var job = DbContext.QdioJobs.Where(j => j.JobID == Request.JobID).FirstOrDefault();
            if (job == null)
                throw new StudioException(CErrorCodes.ERROR_C_NODOCUMENT);

            // JobStatus is copied as a raw integer; this operation places no limit on its value.
            job.Status = Request.JobStatus;

            DbContext.SaveChanges();
        }

        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version1And2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
