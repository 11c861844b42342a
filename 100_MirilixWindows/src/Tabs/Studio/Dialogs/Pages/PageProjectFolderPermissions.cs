/*
 * Shows and edits folder-level permissions for a session's user groups by tying the inherited
 * permissions page to the session's folder permissions view model. The constructor fills the group
 * list once, then refills it and restores the last selected index whenever the view model reports
 * a GroupList change. Selecting, adding and removing groups and opening the group manager are
 * passed to the view model's commands, and button states are refreshed after selection and
 * removal. Expanded states of grid items are kept under slash-joined label paths so they can be
 * re-applied after a property value changes.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Mirilix.Core.Application;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Studio.API.Client.Model;
using Mirilix.Studio.Client.Projects;

namespace Mirilix.Windows.Tabs.Studio.Dialogs.Pages
{
	public class PageProjectFolderPermissions : PageProjectPermissions
	{
		private SessionSettingsFolderPermissionsViewModel _folderPermissions;
		/// <summary>
		/// Maps a label path such as "/Docs/Sub" to whether that grid item was expanded, so the
		/// remember and restore walks must build paths the same way.
		/// </summary>
		private readonly Dictionary<string, bool> _openSubFolders = new Dictionary<string, bool>();
		private string _projectId;

		public PageProjectFolderPermissions(SessionSettingsViewModel pViewModel, bool IsFolderPermission) : base(pViewModel, true)
		{
			_folderPermissions = pViewModel.FolderPermissionViewModel;
			_projectId = pViewModel.GeneralViewModel.SessionID;

			propertyGridAppliedPermissions.SelectedGridItemChanged += PropertyGridAppliedPermissionsOnSelectedGridItemChanged;

			// The list is filled before the handler is subscribed, so the handler only reacts to
			// later changes.
			UpdateGroupList(_folderPermissions);

			_folderPermissions.PropertyChanged += FolderPermissionsOnPropertyChanged;
		}

		private void FolderPermissionsOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
		{
			switch (propertyChangedEventArgs.PropertyName)
			{
				case nameof(_folderPermissions.GroupList):
					UpdateGroupList(_folderPermissions);
					UpdateLastSelectedIndex();
					break;
				case nameof(_folderPermissions.PermissionList):
					break;
			}
		}

		private void PropertyGridAppliedPermissionsOnSelectedGridItemChanged(object sender, SelectedGridItemChangedEventArgs selectedGridItemChangedEventArgs)
		{
		}


		protected void OnPropertyValueChanged(PropertyValueChangedEventArgs e)
		{
			RestoreCollapsedState("", e.ChangedItem);
		}

		private void RememberCollapsedState(string prefix, GridItem item)
		{
			// With an empty prefix and the label "Docs" the path is "/Docs", and its child "Sub"
			// becomes "/Docs/Sub"; Dictionary.Add throws if a path is already recorded.
			var path = prefix + "/" +item.Label;
			_openSubFolders.Add(path, item.Expanded);
			foreach (var gridItem in item.GridItems.OfType<GridItem>().Where(a => a.Expandable && a.Value is ProjectFolderPermissions.ProjectFolderPermission && (a.Value as ProjectFolderPermissions.ProjectFolderPermission).Refreshed))
			{
				RememberCollapsedState(path, gridItem);
			}
		}

		private void RestoreCollapsedState(string prefix, GridItem item)
		{
			string path = prefix + "/" + item.Label;

			// This only expands items; items with no entry, or recorded as collapsed, keep their
			// current state.
			if (_openSubFolders.ContainsKey(path) && _openSubFolders[path]) item.Expanded = true;

			foreach (var gridItem in item.GridItems.OfType<GridItem>().Where(a => a.Expandable))
			{
				RestoreCollapsedState(path, gridItem);
			}
		}

		protected override void SelectedItemChanged(Mirilix.Core.Application.ViewModels.Studio.Group pGroup)
		{
			_folderPermissions.SelectedGroup = pGroup;
			UpdateButtonStates(_folderPermissions);
		}

		protected override async void RemoveUserGroup()
		{
			await _folderPermissions.RemoveUserGroupCommand.ExecuteAsync();
			// This runs after the command completes, so the buttons reflect the group list without
			// the removed group.
			UpdateButtonStates(_folderPermissions);
		}

		protected override void GroupManager()
		{
			_folderPermissions.GroupManagerCommand.ExecuteAsync();
		}

		protected override Task AddUserGroup()
		{
			return _folderPermissions.AddUserGroupCommand.ExecuteAsync();
		}

		protected override bool CheckPermissionsViewModelGettingUsers()
		{
			return _folderPermissions.GettingUsers;
		}
	}
}
