/*
 * Serves a project's permission listing: it checks the client's user agent, resolves the user and
 * project, requires project access plus either ManagePermissions or FullControl, and then reads
 * the stored permissions. Three queries read project-wide, per-user and per-group permission rows
 * for the project, with user and group rows grouped by their owning entity. Their results go into
 * one ProjectPermissions entry keyed by the project's public ID, which is returned inside a
 * BasicStudioResponse.
 */
using System;
using System.Linq;
using System.Data.Entity;

using Mirilix.Studio.Data.EntityModel;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.ResponseObjects;

namespace Mirilix.Studio.Data
{
	public class StudioOperationGetProjectPermissions : AStudioOperation<GetProjectPermissionsRequest>
	{
		public StudioOperationGetProjectPermissions(StudioOperationParams<GetProjectPermissionsRequest> opParams)
			: base(opParams)
		{
		}


		public override StudioResponse Execute()
		{
			//perform client compatibility check
			if (!ValidateClientCompatibility(UserAgent))
			{
				// The version check runs before any user, project or database lookup.
				throw new StudioException(99995);
			}

			return new BasicStudioResponse<MirilixCollaborationResponse>(GetProjectPermissions());
		}

		private MirilixCollaborationResponse GetProjectPermissions()
		{
			var user = StudioUtilities.GetUser(DbContext, Request.UserToken, Identity, ClientStudioVersion);

			var project = StudioUtilities.GetProject(DbContext, Request.PublicProjectID);
			if (!StudioUtilities.UserHasAccessToProject(DbContext, user, project))
			{
				// No access here and lacking manage rights below both raise the same code, so
				// callers cannot tell the two cases apart.
				throw new StudioException(16000);
			}

			if (!StudioUtilities.UserMeetsAnyProjectPermissions(DbContext, user, project, ProjectPermissionType.ManagePermissions, ProjectPermissionType.FullControl))
			{
				throw new StudioException(16000);
			}

			// First, query the project-wide permissions
			var query = from s in DbContext.ProjectPermissions
						where s.ProjectID == project.ProjectID
						select new Permission
						{
							Type = s.PermissionType,
							Allow = s.Allow
						};

			// Second, query the user-level permissions
			var query2 = from s in DbContext.ProjectUserPermissions
						where s.ProjectID == project.ProjectID
						group s by s.User into g
						select new
						{
							// The grouping key is the user entity itself, so Email and Name are
							// read from the user rather than from a permission row.
							Email = g.Key.Email,
							Name = g.Key.DefaultName,
							Permissions = from p in g
										  select new
										  {
											  Type = p.PermissionType,
											  Allow = p.Allow
										  }
						};

			var query3 = from s in DbContext.ProjectGroupPermissions
						where s.ProjectID == project.ProjectID
						group s by s.Group into g
						select new
						{
							Name = g.Key.Name,
							Permissions = from p in g
										  select new
										  {
											  Type = p.PermissionType,
											  Allow = p.Allow
										  }
						};

			var response = new MirilixCollaborationResponse();

			var projectPermissions = new ProjectPermissions();
			projectPermissions.PublicProjectID = project.PublicID;
			response.ProjectPermissions.Add(projectPermissions);

			// All three queries are deferred and reach the database only when their foreach loops
			// enumerate them.
			foreach (var x in query)
			{
				projectPermissions.Permissions.Add(x);
			}

			foreach (var userEntry in query2)
			{
				var userPermissions = new UserPermissions();
				foreach (var p in userEntry.Permissions)
				{
					// Email and Name are rewritten with the same value on every row of the group;
					// a group always has at least one row, so they are always set.
					userPermissions.Email = userEntry.Email;
					userPermissions.Name = userEntry.Name;
					userPermissions.Permissions.Add(new Permission
					{
						Type = p.Type,
						Allow = p.Allow
					});
				}
				projectPermissions.UserPermissions.Add(userPermissions);
			}

			foreach (var group in query3)
			{
				var groupPermissions = new GroupPermissions();
				foreach (var p in group.Permissions)
				{
					// As with users, Name is set once per row, and every group yields at least one
					// row.
					groupPermissions.Name = group.Name;
					groupPermissions.Permissions.Add(new Permission
					{
						Type = p.Type,
						Allow = p.Allow
					});
				}
				projectPermissions.GroupPermissions.Add(groupPermissions);
			}

			return response;
		}

		public override bool ValidateClientCompatibility(string userAgent)
		{
			// Compatibility is decided entirely by the Version2Compatible gateway.
			return BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
		}
	}
}
