/*
 * Returns the sessions of one project to a caller who has access to it. Execute rejects clients
 * that fail the version-2 compatibility check. GenerateResponse then resolves the user from the
 * token and the project from its public ID, and throws a permission-denied error when
 * UserHasAccessToProject is false. Otherwise it builds a query of the project's sessions below
 * Deleted status, joined to their owners, and Collate copies the results into the response's
 * Sessions list.
 */
using System.Data.Common;
using System.Linq;
using System.Resources;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Collections.Generic;
using System.Transactions;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Studio.Data.ResponseObjects;

namespace Mirilix.Studio.Data
{
	public class StudioOperationGetProjectSessions : AStudioOperation<GetProjectSessionsRequest>
	{
		public StudioOperationGetProjectSessions(StudioOperationParams<GetProjectSessionsRequest> opParams)
			: base(opParams)
		{
		}

		public override StudioResponse Execute()
		{
			if (!ValidateClientCompatibility(UserAgent))
				throw new Mirilix.Core.Utilities.Collaboration.StudioException(Mirilix.Core.Utilities.Collaboration.CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);

			return new BasicStudioResponse<MirilixCollaborationResponse>(GenerateResponse());
		}

		private MirilixCollaborationResponse GenerateResponse()
		{
			var user = StudioUtilities.GetUser(DbContext, Request.UserToken, Identity, ClientStudioVersion);
			var project = StudioUtilities.GetProject(DbContext, Request.PublicProjectID);

			if (!StudioUtilities.UserHasAccessToProject(DbContext, user, project))
				throw new Mirilix.Core.Utilities.Collaboration.StudioException(Mirilix.Core.Utilities.Collaboration.CErrorCodes.ERROR_C_PERMISSION_DENIED);

			// The query is deferred and runs only when Collate enumerates it. The less-than test
			// keeps every status whose numeric value is below Deleted, so any status numbered
			// after Deleted is also left out.
			var sessions = from s in DbContext.Sessions
				join u in DbContext.Users on s.Owner equals u
				where	s.Project.ProjectID == project.ProjectID
						&& (int) s.Status < (int) SessionStatus.Deleted
				select new ResponseObjects.Session
				{
					Created = s.Created,
					LastConnected = s.LastConnected,
					Name = s.Name,
					OwnerEmail = u.Email,
					PublicID = s.PublicID,
					Status = (int) s.Status
				};

			return Collate(sessions);
		}

		private MirilixCollaborationResponse Collate(IEnumerable<Mirilix.Studio.Data.ResponseObjects.Session> sessions)
		{
			var response = new MirilixCollaborationResponse();

			// Enumerating here executes the query; an empty result returns a response with no
			// sessions added.
			foreach (var session in sessions)
			{
				response.Sessions.Add(session);
			}

			return response;
		}

		public override bool ValidateClientCompatibility(string userAgent)
		{
			return BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
		}
	}
}
