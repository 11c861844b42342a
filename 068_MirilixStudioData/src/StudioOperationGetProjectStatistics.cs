/*
 * Returns the figures for one project. Execute first rejects clients that fail the version 2
 * compatibility check, then BuildResponse resolves the caller from the token and the project from
 * its public ID. It refuses callers without access to the project and returns a response holding
 * one Project entry. That entry's member, file and folder counts and its byte total each come from
 * a separate database query.
 */
using System.Linq;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;
using Newtonsoft.Json;
using System.Dynamic;
using System.ServiceModel.Web;
using System.Web;

namespace Mirilix.Studio.Data
{
    public class GetProjectStatisticsRequest
    {
        public string UserToken { get; set; }
        public string PublicProjectID { get; set; }
    }

    public partial class StudioOperationGetProjectStatistics : AStudioOperation<GetProjectStatisticsRequest>
    {
        public StudioOperationGetProjectStatistics(StudioOperationParams<GetProjectStatisticsRequest> opParams) : base(opParams) { }

        public override StudioResponse Execute()
        {
            if (!ValidateClientCompatibility(UserAgent))
                throw new StudioException(99995);

            return new BasicStudioResponse<ResponseObjects.MirilixCollaborationResponse>(BuildResponse());

        }

        /// <summary>
        /// The project's figures for a member: members, files and folders (items still being
        /// created left out), the bytes their latest contents take and the project's quota.
        /// </summary>
        private ResponseObjects.MirilixCollaborationResponse BuildResponse()
        {
            var user = StudioUtilities.GetUser(DbContext, Request.UserToken, Identity, ClientStudioVersion);
            var project = StudioUtilities.GetProject(DbContext, Request.PublicProjectID);

            if (!StudioUtilities.UserHasAccessToProject(DbContext, user, project))
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);

            // This stays a deferred query, so each Count and Sum below runs as its own database
            // query over the same filter rather than over a loaded list.
            var items = DbContext.ProjectItems.Where(i => i.ProjectID == project.ProjectID && i.Status == (int)ProjectItemStatus.Active);
            // The cast to long? lets a sum over no rows come back as null instead of failing, and
            // ?? 0 turns that into 0; a project with no stored content reports 0 here.
            long contentBytes = items.Where(i => i.ProjectItemContent != null).Select(i => (long?)i.ProjectItemContent.Size).Sum() ?? 0;
            // Same pattern for S3 sizes; TotalBytes adds both sums, so an item holding both kinds
            // of content counts in each.
            long s3Bytes = items.Where(i => i.ProjectItemS3Content != null).Select(i => (long?)i.ProjectItemS3Content.Size).Sum() ?? 0;

            var response = new ResponseObjects.MirilixCollaborationResponse();
            // FileCount and FolderCount split the active items on IsFolder, so together they equal
            // the active item count; UserCount leaves out forgotten members.
            response.Projects.Add(new ResponseObjects.Project
            {
                Name = project.Name,
                PublicID = project.PublicID,
                OwnerEmail = project.Owner.Email,
                Created = project.Created,
                Guid = project.Guid,
                AccessControlMode = (UserAccessControlMode)project.AccessControlMode,
                Version = project.Version,
                ContentHost = project.ContentHost,
                UserCount = DbContext.ProjectMembers.Count(m => m.ProjectID == project.ProjectID && !m.Forgotten),
                FileCount = items.Count(i => !i.IsFolder),
                FolderCount = items.Count(i => i.IsFolder),
                TotalBytes = contentBytes + s3Bytes,
                MaxBytes = project.StorageQuota
            });
            return response;
        }

        /// <summary>
        /// Only clients that pass the version 2 compatibility gateway are accepted.
        /// </summary>
        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
