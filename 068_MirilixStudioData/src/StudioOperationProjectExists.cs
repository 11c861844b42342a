/*
 * Answers whether a non-deleted project exists for a public ID, and wraps the bool in a
 * BasicStudioResponse. Execute first rejects clients that fail the version-2 compatibility
 * gateway. ProjectExists then resolves the caller from the request token, cleanses the public ID
 * and queries projects. When no project matches, it also checks sessions for the same public ID
 * and logs an error only if neither is found.
 */
using System.Linq;

using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;

namespace Mirilix.Studio.Data
{
	public class ProjectExistsRequest
	{
		private string m_userToken;
		public string UserToken {
			get {
				return m_userToken;
			}
			set {
				m_userToken = value;
			}
		}

		private string m_publicProjectID;
		public string PublicProjectID {
			get {
				return m_publicProjectID;
			}
			set {
				m_publicProjectID = value;
			}
		}
	}

	public class StudioOperationProjectExists : AStudioOperation<ProjectExistsRequest>
	{
		public StudioOperationProjectExists(StudioOperationParams<ProjectExistsRequest> opParams)
			: base(opParams)
		{
		}

		public override StudioResponse Execute()
		{
			if (!ValidateClientCompatibility(UserAgent)) {
				throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);
			}

			return new BasicStudioResponse<bool>(ProjectExists());
		}

		private bool ProjectExists()
		{
			// Determine the user
			User fromUser = StudioUtilities.GetUser(this.DbContext, this.Request.UserToken,
				this.Identity, this.ClientStudioVersion);

			string projectPublicID = StudioUtilities.CleansePublicID(this.Request.PublicProjectID);

			// A project whose Status equals ProjectStatus.Deleted counts as absent, so a deleted
			// project yields false.
			Project project = this.DbContext.Projects.FirstOrDefault(
				p => p.PublicID == projectPublicID && p.Status != (int)ProjectStatus.Deleted);

			// A session match only suppresses the log; the result is still false, because only a
			// project counts as existing.
			if (project == null) {
				//Check if session
				bool isSession = this.DbContext.Sessions.Any(s => s.PublicID == projectPublicID);
				if (!isSession) {
					//Log name not found, it may not be bad.
					Log.ErrorFormat("Requested a Project With PublicID but could not find it: {0}", this.Request.PublicProjectID);
				}
			}

			return project != null;
		}

		public override bool ValidateClientCompatibility(string userAgent)
		{
			return BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
		}
	}
}
