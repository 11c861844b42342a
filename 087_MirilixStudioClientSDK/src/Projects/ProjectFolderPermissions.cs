/*
 * Builds the current user's effective permission level for each folder id by layering three sets
 * from the server: entries for everyone, entries for groups the user belongs to, and entries for
 * the user directly. Later layers overwrite earlier ones for the same folder, so a user entry
 * beats a group entry, which beats an everyone entry. Only the merged FinalUserFolderPermissions
 * is serialized; Project and the raw Data are excluded. Data is fetched only when the project
 * grants full control; otherwise the merged map keeps its earlier contents.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using Mirilix.Studio.API.Client.Model;
using Mirilix.Studio.API.Client.Model.ProjectPermissions;
using Mirilix.Studio.API.Model;
using Newtonsoft.Json;


namespace Mirilix.Studio.Client.SDK.Projects
{
	[DataContract]
	public class ProjectFolderPermissions
	{
		Dictionary<int, RESTProjectFolderPermissionLevel>
			        _everyoneProjectFolderPermissions;

		Dictionary<int, RESTProjectFolderPermissionLevel>
			_groupProjectFolderPermissions;

		readonly List<string> _joinedGroups;

		Dictionary<int, RESTProjectFolderPermissionLevel>
			        _userProjectFolderPermissions;

		[JsonConstructor]
		public ProjectFolderPermissions()
		{
			_joinedGroups = new List<string>();
			_everyoneProjectFolderPermissions = new Dictionary<int, RESTProjectFolderPermissionLevel>();
			_groupProjectFolderPermissions = new Dictionary<int, RESTProjectFolderPermissionLevel>();
			_userProjectFolderPermissions = new Dictionary<int, RESTProjectFolderPermissionLevel>();
			FinalUserFolderPermissions = new Dictionary<int, RESTProjectFolderPermissionLevel>();
		}

		[IgnoreDataMember]
		public IStudioProject Project { get; set; }

		[IgnoreDataMember]
		public ProjectFolderPermissionDto Data { get; private set; }

		[DataMember]
		public Dictionary<int, RESTProjectFolderPermissionLevel>
			FinalUserFolderPermissions { get; set; }

		/// <summary>
		/// Returns quietly when there is no project or connection. Group membership is refreshed in
		/// every other case, but the folder data is fetched and merged only with full control.
		/// </summary>
		public async Task ReadPermissionsFromServer()
		{
			if(Project == null || Project.Connection == null)
			{
				return;
			}

			await GetJoinedGroups();

			if(Project.Permissions.HasFullControl())
			{
				Data =
					await Project.Connection.GetProjectFolderPermissions(Project.Info.Id);
				PopulateEveryoneProjectFolderPermissions();
				PopulateGroupProjectFolderPermissions();
				populateUserProjectFolderPermissions();
				CombineProjectFolderPermissionSets();
			}
		}

		/// <summary>
		/// A group counts as joined when any member's email equals the connected user's id value,
		/// using exact, case-sensitive string equality.
		/// </summary>
		async Task GetJoinedGroups()
		{
			if(Project.Connection == null)
			{
				return;
			}

			_joinedGroups.Clear();
			var groups =
				await Project.Connection.GetProjectGroups(Project.Info.Id, false);

			foreach(var group in groups)
			{
				foreach(var member in group.GroupMembers)
				{
					if(Project.Connection.UserInfo.Id.Value == member.Email)
					{
						_joinedGroups.Add(group.Name);
					}
				}
			}
		}

		void PopulateEveryoneProjectFolderPermissions()
		{
			_everyoneProjectFolderPermissions =
				new Dictionary<int, RESTProjectFolderPermissionLevel>();
			var everyonePermissions = Data.FolderPermissions;

			// Everyone permissions will always be valid
			// (you will always be in the everyone group)
			foreach(var element in everyonePermissions)
			{
				// Each server level is converted by its numeric value, so both enums must keep the
				// same number for each level.
				var level = (RESTProjectFolderPermissionLevel) (int) element.Permission;
				_everyoneProjectFolderPermissions[element.FolderID] = level;
			}
		}

		void PopulateGroupProjectFolderPermissions()
		{
			_groupProjectFolderPermissions =
				new Dictionary<int, RESTProjectFolderPermissionLevel>();
			var groupPermissions = Data.GroupFolderPermissions;

			foreach(var element in groupPermissions)
			{
				if(_joinedGroups.Contains(element.Name))
				{
					foreach(var folderPermission in element.FolderPermissions)
					{
						var level =
							(RESTProjectFolderPermissionLevel) (int) folderPermission.Permission;
						// If several joined groups set the same folder, the last one in server
						// order wins, not the highest level.
						_groupProjectFolderPermissions[folderPermission.FolderID] = level;
					}
				}
			}
		}

		void populateUserProjectFolderPermissions()
		{
			_userProjectFolderPermissions =
				new Dictionary<int, RESTProjectFolderPermissionLevel>();
			var userPermissions = Data.UserFolderPermissions;

			foreach(var element in userPermissions)
			{
				if(Project.Connection.UserInfo.Id.Value == element.Email)
				{
					foreach(var folderPermission in element.FolderPermissions)
					{
						var level =
							(RESTProjectFolderPermissionLevel) (int) folderPermission.Permission;
						_userProjectFolderPermissions[folderPermission.FolderID] = level;
					}
				}
			}
		}

		void CombineProjectFolderPermissionSets()
		{
			// The merge writes into the everyone dictionary itself, so after this call both fields
			// refer to the same combined map. For example, folder 7 with everyone, group and user
			// levels ends with the user level, while folder 9 with only an everyone level keeps
			// that level.
			FinalUserFolderPermissions = _everyoneProjectFolderPermissions;

			foreach(var index in _groupProjectFolderPermissions.Keys)
			{
				FinalUserFolderPermissions[index] =
					_groupProjectFolderPermissions[index];
			}

			foreach(var index in _userProjectFolderPermissions.Keys)
			{
				FinalUserFolderPermissions[index] = _userProjectFolderPermissions[index];
			}
		}

		/// <summary>
		/// Sends the project's current name for its id through UpdateProjectName. Unlike
		/// ReadPermissionsFromServer, it does not check for a missing project or connection.
		/// </summary>
		public async Task SendPermissionsUpdated()
		{
			await Project.Connection.UpdateProjectName(Project.Info.Id,
			                                     Project.Info.Name);
		}
	}
}
