using System;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Mirilix.Core.Application;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Core.Localization;

namespace Mirilix.Windows.Tabs.Studio.Dialogs.Pages
{
	/// <summary>
	/// A permissions page of the settings dialog of a project: the groups and users that have
	/// permissions on the left, the selected one's permissions in the property grid on the right, and
	/// the buttons that add a group or user, remove the selected one and open the group manager.
	/// Subclasses hand the selection and the buttons to their view model.
	/// </summary>
	public abstract class PageProjectPermissions : UserControl
	{
		protected ListBox listBoxGroups;
		protected PropertyGrid propertyGridAppliedPermissions;
		protected Button buttonAdd;
		protected Button buttonRemove;
		protected Button buttonGroupManager;

		private readonly string _projectId;
		private int _lastSelectedIndex;

		protected PageProjectPermissions(SessionSettingsViewModel pViewModel, bool pFolderPermissions)
		{
			_projectId = pViewModel.GeneralViewModel.SessionID;
			InitializeComponent();
			Text = pFolderPermissions ? CoreLoc.Translated.StrFolderPermissions : CoreLoc.Translated.StrPermissions;
		}

		/// <summary>
		/// Lists the view model's groups and users, each with its permissions for the grid.
		/// </summary>
		protected void UpdateGroupList(SessionSettingsFolderPermissionsViewModel pViewModel)
		{
			listBoxGroups.BeginUpdate();
			listBoxGroups.Items.Clear();
			foreach (Group group in pViewModel.GroupList ?? Enumerable.Empty<Group>())
			{
				listBoxGroups.Items.Add(new PermissionsGroupItem(group, pViewModel, _projectId));
			}
			listBoxGroups.EndUpdate();
		}

		/// <summary>
		/// Selects again the place selected before the list was made again (the first entry if the
		/// list is now shorter).
		/// </summary>
		protected void UpdateLastSelectedIndex()
		{
			if (listBoxGroups.Items.Count > 0)
			{
				listBoxGroups.SelectedIndex = _lastSelectedIndex < listBoxGroups.Items.Count ? _lastSelectedIndex : 0;
			}
		}

		/// <summary>
		/// Remove is offered for a group or user the view model can remove; adding waits while the
		/// users are being read.
		/// </summary>
		protected void UpdateButtonStates(SessionSettingsFolderPermissionsViewModel pViewModel)
		{
			buttonRemove.Enabled = pViewModel.RemoveUserGroupCommand.CanExecute(null);
			buttonAdd.Enabled = !CheckPermissionsViewModelGettingUsers();
		}

		protected abstract void SelectedItemChanged(Group pGroup);

		protected abstract void RemoveUserGroup();

		protected abstract void GroupManager();

		protected abstract Task AddUserGroup();

		protected abstract bool CheckPermissionsViewModelGettingUsers();

		private void listBoxGroups_SelectedIndexChanged(object sender, EventArgs e)
		{
			var item = listBoxGroups.SelectedItem as PermissionsGroupItem;
			if (item == null)
			{
				return;
			}
			_lastSelectedIndex = listBoxGroups.SelectedIndex;
			propertyGridAppliedPermissions.SelectedObject = item;
			SelectedItemChanged(item.GroupOrAttendee);
		}

		private async void buttonAdd_Click(object sender, EventArgs e)
		{
			buttonAdd.Enabled = false;
			await AddUserGroup();
			buttonAdd.Enabled = !CheckPermissionsViewModelGettingUsers();
		}

		private void InitializeComponent()
		{
			listBoxGroups = new ListBox();
			propertyGridAppliedPermissions = new PropertyGrid();
			buttonAdd = new Button();
			buttonRemove = new Button();
			buttonGroupManager = new Button();
			SuspendLayout();
			Size = new Size(560, 360);
			listBoxGroups.Location = new Point(0, 0);
			listBoxGroups.Size = new Size(180, 320);
			listBoxGroups.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
			listBoxGroups.Name = "listBoxGroups";
			listBoxGroups.SelectedIndexChanged += listBoxGroups_SelectedIndexChanged;
			propertyGridAppliedPermissions.Location = new Point(188, 0);
			propertyGridAppliedPermissions.Size = new Size(372, 360);
			propertyGridAppliedPermissions.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			propertyGridAppliedPermissions.Name = "propertyGridAppliedPermissions";
			propertyGridAppliedPermissions.ToolbarVisible = false;
			propertyGridAppliedPermissions.PropertySort = PropertySort.NoSort;
			buttonAdd.Location = new Point(0, 330);
			buttonAdd.Size = new Size(56, 24);
			buttonAdd.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			buttonAdd.Name = "buttonAdd";
			buttonAdd.Text = CoreLoc.Translated.StrAdd;
			buttonAdd.Click += buttonAdd_Click;
			buttonRemove.Location = new Point(60, 330);
			buttonRemove.Size = new Size(56, 24);
			buttonRemove.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			buttonRemove.Name = "buttonRemove";
			buttonRemove.Text = CoreLoc.Translated.StrRemove;
			buttonRemove.Click += (sender, e) => RemoveUserGroup();
			buttonGroupManager.Location = new Point(120, 330);
			buttonGroupManager.Size = new Size(60, 24);
			buttonGroupManager.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			buttonGroupManager.Name = "buttonGroupManager";
			buttonGroupManager.Text = CoreLoc.Translated.StrManageGroups;
			buttonGroupManager.Click += (sender, e) => GroupManager();
			Controls.Add(listBoxGroups);
			Controls.Add(propertyGridAppliedPermissions);
			Controls.Add(buttonAdd);
			Controls.Add(buttonRemove);
			Controls.Add(buttonGroupManager);
			Name = "PageProjectPermissions";
			ResumeLayout(false);
		}
	}
}
