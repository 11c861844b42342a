/*
 * Holds the shared state behind the permission dialogs: a sorted list of attendee, group and user
 * entries, the selected entry and its editable permissions. RefreshPermissions rebuilds the list
 * from the permissions model and keeps the selection by position. Commands add entries picked in a
 * dialog, remove the selected entry, apply a permission change or open group management. Additions
 * and removals are tracked in _newGroups and _deletedGroups. Derived classes supply the
 * permissions model, permission updates, refreshing of choices and saving.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Mirilix.Core.Framework;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Core.Utilities.Extensions;
using Mirilix.Studio.Client.SDK;
using Mirilix.Studio.Client.SDK.Sessions;
using JetBrains.Annotations;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// Abstract class that is used by all SessionSettings dialogs i.e. Permission, Host Controls and Restricted Users.
    /// </summary>
    /// <seealso cref="Mirilix.Core.Application.ApplicationViewModel" />
    public abstract class ASessionSettingsPermissionsViewModel<T> : AStudioBaseViewModel
    {
        #region Members

        /// <summary>
        /// Created once and never replaced; the GroupList setter refills it in place, so any
        /// reference to it stays current.
        /// </summary>
        protected readonly List<Group> _groupList;
        protected Group _selectedGroup;

        protected List<IPermissionModel> _permissionList;

        protected List<T> _availablePermissionChoices;

        /// <summary>
        /// Removals and additions made in this dialog. RemoveUserGroupCommandExecute takes an entry
        /// back out of _newGroups when it is removed, but the entry is still added to
        /// _deletedGroups.
        /// </summary>
        protected readonly List<Group> _deletedGroups;
        protected readonly List<Group> _newGroups;

        #endregion

        #region Properties

        /// <summary>
        /// The model
        /// </summary>
        public IStudioItemModel Model { get; private set; }

        /// <summary>
        /// The SetPermissionCommand
        /// </summary>        
        public IAsyncCommand SetPermissionCommand { get; private set; }

        /// <summary>
        /// The AddUserGroupCommand
        /// </summary>        
        public IAsyncCommand AddUserGroupCommand { get; private set; }

        /// <summary>
        /// The GroupManagerCommand
        /// </summary>        
        public IAsyncCommand GroupManagerCommand { get; private set; }

        /// <summary>
        /// The RemoveUserGroupCommand
        /// </summary>        
        public IAsyncCommand RemoveUserGroupCommand { get; private set; }

        /// <summary>
        /// Gets or sets the group list.
        /// </summary>
        /// <value>
        /// The group list.
        /// </value>
        [NotNull]
        public List<Group> GroupList
        {
            get { return _groupList; }

            set
            {
                // Copies into the existing list instead of swapping references, then sorts it with
                // Group.CompareTo, which keeps the attendees entry first.
                _groupList.Clear();
                _groupList.AddRange(value);
                _groupList.Sort();

                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the selected group.
        /// </summary>
        /// <value>
        /// The selected group.
        /// </value>
        public Group SelectedGroup
        {
            get { return _selectedGroup; }

            set
            {
                _selectedGroup = value;

                NotifyPropertyChanged();

                // The setter does not compare old and new values, so every assignment, including a
                // repeated one, rebuilds choices and permissions for the group.
                RefreshChoicesAndPermissions(_selectedGroup);
            }
        }

        /// <summary>
        /// Gets or sets the permission list.
        /// </summary>
        /// <value>
        /// The permission list.
        /// </value>
        [NotNull]
        public List<IPermissionModel> PermissionList
        {
            get { return _permissionList; }

            set
            {
                _permissionList = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the available permission choices.
        /// </summary>
        /// <value>
        /// The available permission choices.
        /// </value>
        [NotNull]
        public List<T> AvailablePermissionChoices
        {
            get { return _availablePermissionChoices; }
            set
            {
                _availablePermissionChoices = value;
                NotifyPropertyChanged();
            }
        }

        #endregion

        #region Methods

        [NotNull]
        public abstract Task UpdatePermission(T pSetting, int pType, Group pGroup);

        protected abstract void RefreshChoicesAndPermissions(Group pGroup);

        [NotNull]
        protected abstract Task<IPermissionsModel> GetPermissionsModel();

        public abstract bool NeedsSave();

        [NotNull]
        public abstract Task SaveSettings();

        [NotNull]
        protected abstract Task SaveDeletedGroupsandUsers();

        #endregion

        #region Constructor

        /// <summary>
        /// Stores the model and creates the choice and group lists. It then starts
        /// RefreshPermissions and builds the four commands.
        /// </summary>
        protected ASessionSettingsPermissionsViewModel([NotNull]StudioViewModel pViewModel, [NotNull] IStudioItemModel pModel) : base(pViewModel)
        {
            Model = pModel;

            _availablePermissionChoices = new List<T>();

            _groupList = new List<Group>();

            // refresh the permission settings
            RefreshPermissions();

            // command setup
            SetPermissionCommand = new RelayCommandAsync<object>(SetPermissionCommandExecute);
            AddUserGroupCommand = new RelayCommandAsync<object>(AddUserGroupCommandExecute);
            GroupManagerCommand = new RelayCommandAsync<object>(GroupManagerCommandExecute);
            // This is the only command with a can-execute check, which blocks removal of the
            // global attendees entry and removal when nothing is selected.
            RemoveUserGroupCommand = new RelayCommandAsync<object>(RemoveUserGroupCommandExecute, RemoveUserGroupCommandCanExecute);

            _permissionList = new List<IPermissionModel>();
            _deletedGroups = new List<Group>();
            _newGroups = new List<Group>();
        }

        #endregion

        #region Command Handling

        protected async Task SetPermissionCommandExecute(object pObject)
        {
            // The command parameter is read as a SetPermissionArg<T>. Its setting and type are
            // applied to the current selection, and the choices and permissions are then rebuilt
            // from that same group.
            var arg = pObject as SetPermissionArg<T>;
            await UpdatePermission(arg.Setting, arg.Type, SelectedGroup);
            RefreshChoicesAndPermissions(SelectedGroup);
        }

        protected async Task RefreshPermissions()
        {
            // Sessions whose info version is 1 return here, so whatever list is already shown
            // stays as it is.
            var sessionModel = Model as SessionModel;
            //If it's an old session we don't want to refresh it as it won't work anyways
            if (sessionModel != null && sessionModel.Session.Info.Version == 1)
            {
                return;
            }

            // The position is captured before the list is replaced, and 0 is used when nothing is
            // selected or the selection is not found. For example, a selection at index 2 later
            // selects whatever sorts third in the rebuilt list, or the first entry if the list has
            // fewer than three entries.
            var selectedGroupIndex = SelectedGroup != null && GroupList.IndexOf(SelectedGroup) >= 0 ? GroupList.IndexOf(SelectedGroup) : 0;
            var permissions = await GetPermissionsModel();

            // remake the dictionary
            var groups = new List<Group>();

            // The global entry is named with the localized attendees string, which is what
            // CompareTo checks to keep it at the top.
            groups.Add(new Group(CoreLoc.Translated.StrAttendees, GroupTypeEnum.Global, permissions.GlobalPermissions));

            var groupPermissions = permissions.GroupPermissions;
            foreach (var group in groupPermissions.Keys)
            {
                groups.Add(new Group(group, GroupTypeEnum.Group, groupPermissions[group]));
            }

            var userPermissions = permissions.UserPermissions;
            foreach (var user in userPermissions.Keys)
            {
                groups.Add(new Group(user, GroupTypeEnum.User, userPermissions[user]));
            }

            // reassign
            GroupList = groups;
            // Assigning SelectedGroup runs RefreshChoicesAndPermissions before PermissionList is
            // pointed at that group's editable NewPermissions copies rather than
            // OriginalPermissions.
            SelectedGroup = selectedGroupIndex < GroupList.Count ? GroupList[selectedGroupIndex] : GroupList[0];

            PermissionList = SelectedGroup.NewPermissions;
        }

        public bool CancelGettingUsers { get; set; }

        /// <summary>
        /// True only while candidates are being fetched. CancelGettingUsers is checked after the
        /// fetch and suppresses the dialog when set.
        /// </summary>
        public bool GettingUsers { get; private set; }

        private async Task AddUserGroupCommandExecute(object pObject)
        {
            // Does nothing while offline or before the list has loaded. A null result also skips
            // the dialog, and entries chosen in the dialog come back through AddGroupOrUser.
            if (StudioViewModel.Online && GroupList.Count > 0)
            {
                GettingUsers = true;
                List<Group> groupsAndUsers = await this.GetGroupsAndUsersNotAlreadyAddedToPermissions();
                GettingUsers = false;

                if (groupsAndUsers != null && CancelGettingUsers == false)
                {
                    StudioViewModel.Descriptor.DialogService.PresentSelectUsersAndGroupsDialog(groupsAndUsers, AddGroupOrUser);
                }
            }
        }

        protected async Task<List<Group>> GetGroupsAndUsersNotAlreadyAddedToPermissions()
        {
            try
            {
                // Only projects pass their ID, so the group lookup gets null for sessions.
                var projectId = (Model is ProjectModel) ? Model.ID : null;
                var groups = await StudioViewModel.GetGroups(projectId, includeUnapprovedStudioGroups: false);
                var permissions = await GetPermissionsModel();

                // Each candidate group gets fresh permissions from CreateNewGroupPermission, not
                // the permissions of any entry already shown.
                var listOfAllGroups = groups.Select(pGroup => new Group(pGroup.Name, GroupTypeEnum.Group, permissions.CreateNewGroupPermission(pGroup.Name))).ToList();

                if ((Model is SessionModel) && StudioViewModel.SessionViewModel.Session != null)
                {
                    var attendees = await StudioViewModel.SessionViewModel.Session.Attendees.GetAttendees();
                    var pendinguUsers = StudioViewModel.ServerConfiguration.SessionIncludePendingUsers
                        ? StudioViewModel.SessionViewModel.Session.Attendees.NotJoinedAttendeeList
                        : new List<string>();

                    // Non-host attendees are merged with not-yet-joined invitees, which are
                    // included when SessionIncludePendingUsers is set. Both are lowercased first,
                    // so Union lists an address present in both sources once.
                    var users = attendees.Where(a => a.Host == false)
                        .Select(a => a.Email.ToLower())
                        .Union(pendinguUsers.Select(a => a.ToLower()))
                        .Select(email => new Group(email, GroupTypeEnum.User, permissions.CreateNewUserPermission(email)))
                        .ToList();

                    listOfAllGroups.AddRange(users);
                }
                else if (Model is ProjectModel)
                {
                    var rum = await Model.GetRestrictedUserManager();

                    // For projects, restricted users who have not joined are included only when
                    // ProjectIncludePendingUsers is set. These emails are used as given, without
                    // lowercasing.
                    var users = (StudioViewModel.ServerConfiguration.ProjectIncludePendingUsers
                        ? rum.RestrictedUsers
                        : rum.RestrictedUsers.Where(a => a.JoinState != JoinState.NotJoined)).Select(pUser => new Group(pUser.Email, GroupTypeEnum.User, permissions.CreateNewUserPermission(pUser.Email))).ToList();

                    listOfAllGroups.AddRange(users);
                }

                // Send back all the groups/users that we have not already added
                var usersAndGroups = listOfAllGroups.Except(GroupList).ToList();
                // The Except above relies on Group.Equals and GetHashCode, which compare names
                // only. Any candidate whose name matches a listed entry is therefore dropped
                // whatever its type, and the remainder is ordered with CompareTo.
                usersAndGroups.Sort();

                return usersAndGroups;
            }
            catch (Exception ex) when ((ex is InvalidOperationException && StudioViewModel.Online == false) || ex.Contains<WebException>())
            {
                // we ran out of cache data and we are offline, just ignore for now                
            }

            // Reached only when the exception filter matched: an InvalidOperationException while
            // offline, or an exception for which Contains<WebException>() is true. The null result
            // tells the caller to skip the dialog.
            return null;
        }

        public virtual Task AddGroupOrUser(List<Group> pGroupsUsers)
        {
            var list = new List<Group>(GroupList);

            // The selection is set before the list is rebuilt, so the last picked entry becomes
            // selected. An empty pick sets the selection to null.
            SelectedGroup = pGroupsUsers.LastOrDefault();

            list.AddRange(pGroupsUsers);

            _newGroups.AddRange(pGroupsUsers);

            GroupList = list;

            return Task.CompletedTask;
        }

        protected Task RemoveUserGroupCommandExecute(object pObject)
        {
            var groups = new List<Group>(GroupList);
            // List.Remove matches by name through Group.Equals, so it removes the entry with the
            // selected name.
            groups.Remove(SelectedGroup);
            _deletedGroups.Add(SelectedGroup);

            GroupList = groups;

            if (_newGroups.Contains(SelectedGroup))
            {
                _newGroups.Remove(SelectedGroup);
            }

            return Task.CompletedTask;
        }

        protected bool RemoveUserGroupCommandCanExecute(object pObject)
        {
            return (SelectedGroup != null && SelectedGroup.Type != GroupTypeEnum.Global);
        }

        /// <summary>
        /// Opens group management scoped to the project ID for projects, or to null for sessions.
        /// Like adding, it requires being online with a loaded list.
        /// </summary>
        protected Task GroupManagerCommandExecute(object pObject)
        {
            if (StudioViewModel.Online && GroupList.Count > 0)
            {
                var projectId = (Model is ProjectModel) ? Model.ID : null;

                var vm = new GroupManagementViewModel(StudioViewModel, projectId);

                StudioViewModel.Descriptor.DialogService.PresentGroupManagementDialog(vm, false);
            }

            return Task.CompletedTask;
        }

        #endregion
    }

    /// <summary>
    /// Command parameter pairing a setting with an integer type, both passed unchanged to
    /// UpdatePermission.
    /// </summary>
    public class SetPermissionArg<T>
    {
        public SetPermissionArg(T pSetting, int pType)
        {
            Setting = pSetting;
            Type = pType;
        }

        public T Setting { get; private set; }

        public int Type { get; private set; }
    }

    public class Group: IComparable
    {
        /// <summary>
        /// OriginalPermissions keeps the given list. NewPermissions holds one empty update
        /// permission per entry, sorted by DisplayOrder, and is null when no list is given.
        /// </summary>
        public Group(string pName, GroupTypeEnum pType, List<IPermissionModel> pPermissions)
        {
            Name = pName;
            Type = pType;
            OriginalPermissions = pPermissions;
            NewPermissions = pPermissions?.Select(perm => perm.CreateEmptyUpdatePermission()).ToList();

            if (NewPermissions != null)
            {
                // Subtraction comparer: for display orders 3 and 1 it returns 2, so the permission
                // with order 1 comes first.
                NewPermissions.Sort((p1, p2) => p1.DisplayOrder - p2.DisplayOrder);
            }
        }

        public string Name { get; private set; }

        public GroupTypeEnum Type { get; private set; }

        public List<IPermissionModel> OriginalPermissions { get; private set; }

        public List<IPermissionModel> NewPermissions { get; set; }

        /// <summary>
        /// Orders the entry named with the localized attendees string first, then by the numeric
        /// order of Type, then by Name.
        /// </summary>
        public int CompareTo(object obj)
        {
            var g = obj as Group;

            var isAll = Name == CoreLoc.Translated.StrAttendees;
            var otherIsAll = g.Name == CoreLoc.Translated.StrAttendees;
            if (isAll != otherIsAll)
            {
                return isAll ? -1 : 1;
            }
            if (Type < g.Type)
            {
                return -1;
            }
            if (g.Type < Type)
            {
                return 1;
            }
            return Name.CompareTo(g.Name);
        }

        /// <summary>
        /// Equality and hash use Name alone, so a group and a user with the same name are treated
        /// as the same entry by Except, IndexOf and Remove.
        /// </summary>
        public override bool Equals(object obj)
        {
            var g = obj as Group;

            return Name == g.Name;
        }

        public override int GetHashCode()
        {
            return Name.GetHashCode();
        }
    }
}
