/*
 * Answers a request carrying a user token with the projects that user has joined but does not own.
 * Execute first checks the user agent against the version-2 compatibility gateway and throws an
 * incompatible-client error if the check fails. Only then does GenerateResponse resolve the user
 * from the token, query the project memberships and map each project and its sessions into a
 * MirilixCollaborationResponse, which Execute wraps in a BasicStudioResponse.
 */
using System.Data.Common;
using System.Linq;
using System.Resources;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Web;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Studio.Data.ResponseObjects;

namespace Mirilix.Studio.Data
{
	[DataContract(Namespace = DataObjectNamespace.Namespace)]
	public class GetProjectsJoinedRequest
	{
		/// <summary>
		/// The token is the only input; GenerateResponse hands it to StudioUtilities.GetUser to
		/// identify the caller.
		/// </summary>
		[DataMember]
		public string UserToken { get; set; }
	}

	public partial class StudioOperationGetProjectsJoined : AStudioOperation<GetProjectsJoinedRequest>
	{
		public StudioOperationGetProjectsJoined(StudioOperationParams<GetProjectsJoinedRequest> opParams)
			: base(opParams)
		{
		}

		public override StudioResponse Execute()
		{
			// The compatibility check runs before any database work, so a rejected client never
			// reaches the user lookup.
			if (!ValidateClientCompatibility(UserAgent))
				throw new Mirilix.Core.Utilities.Collaboration.StudioException(Mirilix.Core.Utilities.Collaboration.CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);

			return new BasicStudioResponse<MirilixCollaborationResponse>(GenerateResponse());
		}

		public override bool ValidateClientCompatibility(string userAgent)
		{
			return BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
		}

		/// <summary>
		/// The projects the user is a member of (not forgotten) and does not own, with their
		/// sessions; deleted projects are left out.
		/// </summary>
		private MirilixCollaborationResponse GenerateResponse()
		{
			var user = StudioUtilities.GetUser(DbContext, Request.UserToken, Identity, ClientStudioVersion);

			// ToList runs the query once, before the loop. The owner test drops projects the
			// caller owns even when the caller also has a membership row for them.
			var projects = (from m in DbContext.ProjectMembers
							where m.UserID == user.UserID && !m.Forgotten
								&& m.Project.UserID != user.UserID && m.Project.Status != (int)Mirilix.Core.Utilities.Collaboration.ProjectStatus.Deleted
							select m.Project).ToList();

			var response = new MirilixCollaborationResponse();
			foreach (var p in projects)
			{
				response.Projects.Add(new ResponseObjects.Project
				{
					Name = p.Name,
					PublicID = p.PublicID,
					OwnerEmail = p.Owner.Email,
					Created = p.Created,
					Notifications = false,
					AccessControlMode = (Mirilix.Core.Utilities.Collaboration.UserAccessControlMode)p.AccessControlMode,
					Guid = p.Guid,
					ContentHost = p.ContentHost,
					Version = p.Version,
					Sessions = p.Sessions.Select(ProjectToSession).ToList()
				});
			}

			return response;
		}

		/// <summary>
		/// Copies one entity session into the response shape without filtering by status, so each
		/// project carries all of its sessions, deleted ones included.
		/// </summary>
		static ResponseObjects.Session ProjectToSession(EntityModel.Session s)
		{
			return new ResponseObjects.Session
			{
				Created = s.Created,
				LastConnected = s.LastConnected,
				Name = s.Name,
				OwnerEmail = s.Owner.Email,
				PublicID = s.PublicID,
				Status = (int)s.Status
			};
		}
	}
}
