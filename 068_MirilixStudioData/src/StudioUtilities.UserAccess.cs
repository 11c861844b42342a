using System;
using System.Collections.Generic;
using System.DirectoryServices.AccountManagement;
using System.Linq;
using System.Transactions;
using Mirilix.Studio.Data.EntityModel;
using System.Web;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Core.Utilities;

namespace Mirilix.Studio.Data
{
	public static partial class StudioUtilities
	{
		#region Permissions
		
		/// <summary>
		/// Evaluates the permissions on the specified session for the specified user.  This method will look at any cached permissions first.
		/// If there are no cached permissions it will call the stored procedure uspGetUserSessionPermissions to recalculate and cache any permissions for that user and session.
		/// </summary>		
		public static List<CachedSessionPermission> GetCachedSessionPermissions(StudioDbContext dbContext, User user, Session session)
		{
			List<CachedSessionPermission> rv;
			using (var transaction = CreateTransactionScope())
			{
				// The cache is treated as all-or-nothing for a user and session: any cached row at
				// all skips the stored procedure, so a partial set is never refilled here.
				rv = session.CachedSessionPermissions.Where(p => p.UserID == user.UserID).ToList();

				if (!rv.Any())
				{
					// Rows with a null PermissionType or Allow are dropped. If the procedure
					// returns nothing usable, nothing is cached, and the procedure runs again on
					// the next call.
					foreach (var p in dbContext.uspGetUserSessionPermissions(user.UserID, session.SessionID))
					{
						if (p.PermissionType != null && p.Allow != null)
						{
							rv.Add(new CachedSessionPermission()
							{
								User = user,
								Session = session,
								PermissionType = (int)p.PermissionType.Value,
								Allow = p.Allow.Value != 0
							});
						}
					}
					// The check, the fill and the save share one transaction scope, so the cache
					// is written together with the read that found it empty.
					dbContext.CachedSessionPermissions.AddRange(rv);
					dbContext.SaveChanges();
				}

				transaction.Complete();
			}

			return rv;
		}

		/// <summary>
		/// Evaluates the permissions on the specified project for the specified user.  This method will look at any cached permissions first.
		/// If there are no cached permissions it will call the stored procedure uspGetUserProjectPermissions to recalculate and cache any permissions for that user and project.
		/// </summary>		
		public static List<CachedProjectPermission> GetCachedProjectPermissions(StudioDbContext dbContext, User user, Project project)
		{
			List<CachedProjectPermission> rv;
			using (var transaction = CreateTransactionScope())
			{
				// Works the same way as the session cache: any existing row for this user skips
				// the recalculation.
				rv = project.CachedProjectPermissions.Where(p => p.UserID == user.UserID).ToList();

				if (!rv.Any())
				{
					foreach (var p in dbContext.uspGetUserProjectPermissions(user.UserID, project.ProjectID))
					{
						if (p.PermissionType != null && p.Allow != null)
						{
							rv.Add(new CachedProjectPermission()
							{
								User = user,
								Project = project,
								PermissionType = (int)p.PermissionType.Value,
								Allow = p.Allow.Value != 0
							});
						}
					}
					dbContext.CachedProjectPermissions.AddRange(rv);
					dbContext.SaveChanges();
				}

				transaction.Complete();
			}
			return rv;
		}

		public static bool UserHasAccessToProject(StudioDbContext dbContext, User user, Project project)
		{
			// Access comes from owning the project or from being one of its members; a User with
			// no membership row gets false.
			bool rv = false;
			if (project.UserID == user.UserID)
			{
				rv = true;
			}
			else if (project.Members.FirstOrDefault(pm => pm.UserID == user.UserID) != null)
			{
				rv = true;
			}

			return rv;
		}

		/* 		
		* Session access control if set to Allow specific users (restricted) allows only emails in SessionRestrictedUsers
		* Session access control if set to Block specific users (unrestricted) allows everyone except those emails in SessionRestrictedUsers
		* Sys admins can always access the session
		*/
		public static bool UserHasAccessToSession(StudioDbContext dbContext, User user, Session session)
		{
			//Session access control if set to Allow specific users allows only emails in the SessionRestrictedUsers table
			//Session access control set to Block specific users allows everyone except those emails that are in the SessionRestrictedUsers table
			switch ((UserAccessControlMode)session.Type)
			{
				// In Allow mode, only addresses listed as Allowed get through here; anyone else
				// falls through to the sysadmin and owner checks below.
				case UserAccessControlMode.ClosedAccess:
					if (dbContext.SessionRestrictedUsers.Any(s => s.Session.SessionID == session.SessionID && s.Email == user.Email && s.Status == (int)RestrictedUserStatus.Allow))
					{
						return true;
					}
					break;
				case UserAccessControlMode.OpenAccess:
					// In Block mode, everyone gets through unless their address is listed as
					// Blocked; a blocked user can still reach the session as a sysadmin or an
					// owner.
					if (!dbContext.SessionRestrictedUsers.Any(s => s.Session.SessionID == session.SessionID && s.Email == user.Email && s.Status == (int)RestrictedUserStatus.Deny))
					{
						return true;
					}
					break;
			}
			if(user.UserRoles.FirstOrDefault(u => u.Role.RoleName == "StudioAdmin") != null)
			{
				return true;
			}
			return UserMeetsAnySessionPermissions(dbContext, user, session, SessionPermissionType.FullControl);
		}

		#endregion

		#region Collaboration Related Methods
		/// <summary>
		/// Manages the Collaboration.ProjectRestrictedUser table by adding or updating rows to the table.
		/// If the RestrictedUserStatus is Blocked then the user will also be removed from the project.
		/// </summary>
		public static void UpdateProjectUserAccess(StudioDbContext dbContext, Project project, string userEmail, RestrictedUserStatus status)
		{
			using (var transaction = CreateTransactionScope())
			{
				ProjectRestrictedUser restrictedUser = dbContext.ProjectRestrictedUsers.FirstOrDefault(u => u.ProjectID == project.ProjectID && u.Email == userEmail);

				if (restrictedUser != null)
				{
					restrictedUser.Status = (int)status;
				}
				else
				{
					restrictedUser = new ProjectRestrictedUser
					{
						Email = userEmail,
						Project = project,
						Status = (int)status
					};

					dbContext.ProjectRestrictedUsers.Add(restrictedUser);
				}

				// Blocking also drops project membership, so a blocked address loses access that
				// would otherwise come from being a member.
				if (status == RestrictedUserStatus.Deny)
				{
					RevokeProjectMembership(dbContext, project, userEmail);
				}

				// Both this save and the one inside RevokeProjectMembership run in the same scope,
				// so the status change and the removal of membership commit together.
				dbContext.SaveChanges();
				transaction.Complete();
			}
		}

		public static void RevokeProjectMembership(StudioDbContext dbContext, Project project, string userEmail)
		{
			// Check to make sure the user still exists
			User userToBlock = TryGetUserFromEmail(dbContext, userEmail);

			// A member is removed only when the address still maps to a user; the save runs either
			// way.
			if (userToBlock != null)
			{
				ProjectMember memberToRemove = project.Members.FirstOrDefault(t => t.User.Email == userEmail);
				if (memberToRemove != null)
				{
					project.Members.Remove(memberToRemove);
				}
			}
			dbContext.SaveChanges();
		}

		#endregion


		#region Configuration
		public static Dictionary<string, string> GetUserStudioConfiguration(StudioDbContext dbContext, int userID)
		{
			// A UserID of -1 holds the organization-wide settings.
			Dictionary<string, string> orgConfig = GetStudioConfiguration(dbContext, -1);

			if (userID == -1)
			{
				return orgConfig;
			}

			Dictionary<string, string> userConfig = GetStudioConfiguration(dbContext, userID);
			Dictionary<string, string> finalConfig = new Dictionary<string, string>();

			// User values override org values for shared keys; keys found only on one side are
			// copied as they are. For example, org {A=1,B=2} with user {B=3,C=4} gives
			// {A=1,B=3,C=4}.
			foreach (string key in orgConfig.Keys)
			{
				if (!userConfig.ContainsKey(key))
				{
					finalConfig[key] = orgConfig[key];
				}
				else
				{
					finalConfig[key] = userConfig[key];
				}
			}
			foreach (string key in userConfig.Keys)
			{
				if (!orgConfig.ContainsKey(key))
				{
					finalConfig[key] = userConfig[key];
				}
			}

			return finalConfig;
		}

		/// <summary>
		/// Get a list of configuration User/Org settings.
		/// </summary>
		public static Dictionary<string, string> GetStudioConfiguration(StudioDbContext dbContext, int userID)
		{
			// ToDictionary throws if one UserID has two rows with the same Key.
			Dictionary<string, string> rv = dbContext.Configurations.AsNoTracking().Where(c => c.UserID == userID).ToDictionary(c => c.Name, c => c.Value);

			return rv;
		}
		#endregion

		#region PublicID

		public static string GenerateUniquePublicID(StudioDbContext dbContext)
		{
			int i = GeneratePublicID();
			string publicID;
			do
			{
				publicID = FormatToken(i++);
			} while (dbContext.Projects.FirstOrDefault(p => p.PublicID == publicID) != null || dbContext.Sessions.FirstOrDefault(s => s.PublicID == publicID) != null);

			return publicID;
		}

		#endregion
	}
}
