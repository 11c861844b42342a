using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Studio.API.Client.Model;
using Mirilix.Studio.API.Model;

namespace Mirilix.Core.Application
{
    /// <summary>
    /// View model for a user's permission settings, where one permission type, the last in each
    /// group's list, acts as FullControl over the others.
    /// </summary>
    public class SessionSettingsUserPermissionsViewModel : ASessionSettingsPermissionsViewModel<RESTPermissionSetting> 
    {
        public SessionSettingsUserPermissionsViewModel(StudioViewModel pViewModel, IStudioItemModel pModel) : base(pViewModel, pModel) { }

        /// <summary>
        /// Sets every type except FullControl to Allow on the selected group; each call goes back
        /// through UpdatePermission, so this keeps the rule that FullControl is Allow only when all
        /// others are.
        /// </summary>
        private async Task SetAllToAllow()
        {
            var permissionsModel = await Model.GetPermissionsModel();

            // loop through all the permission types
            var fullControl = GetFullControlPermission(SelectedGroup);
            foreach (var type in permissionsModel.Types)
            {
                // Dont update the FullControl since they are all being updated
                if (type != fullControl.Type)
                {
                    // Uses SelectedGroup rather than the group passed to UpdatePermission, so both
                    // must refer to the same group for the cascade to land where intended.
                    await UpdatePermission(RESTPermissionSetting.Allow, type, SelectedGroup);
                }
            }
        }

        /// <summary>
        /// Returns null on an empty permission list, and the callers then read its Type or Allow
        /// without a check.
        /// </summary>
        private IPermissionModel GetFullControlPermission(Group pGroup)
        {
            // Must always assume the FullControl permission type is the last item in the list
            return pGroup.NewPermissions.LastOrDefault();
        }

        //Called from the UserPermissions page when switching the combobox
        public override async Task UpdatePermission(RESTPermissionSetting pSetting, int pType, Group pGroup)
        {

            // Throws if the group has no permission of this type, because FirstOrDefault yields
            // null before Update is called.
            await pGroup.NewPermissions.FirstOrDefault(p => p.Type == pType)
                            .Update(pSetting);
            var fullControl = GetFullControlPermission(pGroup);
                        
            // If type is full control and setting is allow mark all changeable permissions to be allowed as well
            if (pType == fullControl.Type && pSetting == RESTPermissionSetting.Allow)
            {
                // Each nested UpdatePermission call passes a type other than FullControl with
                // Allow, so neither branch fires again and the recursion stops after one level.
                await SetAllToAllow();
            }
            // If type is not full control and FullControl permission is currently set to allow since all can't have full control if there 
            // is a individual permission being disabled
            else if(pType != fullControl.Type && pSetting != RESTPermissionSetting.Allow && 
                        Equals(fullControl.Allow, RESTPermissionSetting.Allow))
            {
                // Lowering any single permission below Allow, including to Default, turns
                // FullControl to Deny so FullControl never shows Allow while some permission is
                // not allowed.
                await fullControl.Update(RESTPermissionSetting.Deny);
            }
        }

        protected override async void RefreshChoicesAndPermissions(Group pGroup)
        {
            var choices = new List<RESTPermissionSetting>
            {
                RESTPermissionSetting.Allow,
                RESTPermissionSetting.Deny
            };

            // Only Contributor and ProjectAdmin get a third choice, Default; every other group
            // type sees just Allow and Deny.
            switch (pGroup.Type)
            {
                // Contributor and ProjectAdmin use a cascading permissions structure
                // Default is where the permissions inherit the default value from the cascading parent
                // Default only makes sence when you have an cascading parent to reference and therfore
                // only has the option to be set default when the Contributor and
                // ProjectAdmin
                case GroupTypeEnum.Contributor:
                case GroupTypeEnum.ProjectAdmin:
                    choices.Add(RESTPermissionSetting.Default);
                    break;
            }

            AvailablePermissionChoices = choices;
            var fullControl = GetFullControlPermission(pGroup);
            // Repairs a loaded state where FullControl is Allow but some other permission is not;
            // one mismatch is enough, hence the break.
            foreach (var permission in pGroup.NewPermissions)
            {
                if (!Equals(permission.Allow, RESTPermissionSetting.Allow) && Equals(fullControl.Allow, RESTPermissionSetting.Allow))
                {
                    // This Update is awaited, so the list below is assigned only after the
                    // change completes.
                    await fullControl.Update(RESTPermissionSetting.Deny);
                    break;
                }
            }

            PermissionList = pGroup.NewPermissions;
        }

        protected override async Task<IPermissionsModel> GetPermissionsModel()
        {
            return await Model.GetPermissionsModel();
        }

        /// <summary>
        /// Reports a save is needed on any pending new or deleted group, or on any permission whose
        /// value differs from the original or has no original of the same type.
        /// </summary>
        public override bool NeedsSave()
        {
            if(_deletedGroups.Any() || _newGroups.Any())
            {
                return true;
            }

            if (GroupList != null)
            {
                foreach (var group in GroupList)
                {
                    foreach(var perm in group.NewPermissions)
                    {
                        // Matching is by Type, not by position, so the two lists may differ in
                        // order.
                        var orgPerm = group.OriginalPermissions.FirstOrDefault(item => item.Type == perm.Type);
                        if(orgPerm == null || orgPerm.Allow != perm.Allow)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        public override async Task SaveSettings()
        {
            // Deleted groups are reset before new ones are written, and both pending lists are
            // cleared, so a second save does not repeat them.
            await SaveDeletedGroupsandUsers();
            await SaveNewGroupsandUsers();
            foreach (var group in GroupList)
            {
                foreach (var perm in group.NewPermissions)
                {
                    var orgPerm = group.OriginalPermissions.FirstOrDefault(item => item.Type == perm.Type);
                    // Permissions with no original counterpart are skipped here even though
                    // NeedsSave counts them as changes.
                    if (orgPerm != null && orgPerm.Allow != perm.Allow)
                    {
                        await orgPerm.Update(perm.Allow);
                    }
                }
            }
            // Reloads from the server before telling others, so the broadcast follows the saved
            // state.
            await RefreshPermissions();
            var permissionsModel = await Model.GetPermissionsModel();
            await permissionsModel.SendPermissionsUpdated();
        }


        // Permissions of deleted user should all be reset to Default so they no longer
        // have any permissions of their own and can not access the session
        protected override async Task SaveDeletedGroupsandUsers()
        {

            foreach (var group in _deletedGroups)
            {
                foreach (var perm in group.NewPermissions)
                {
                    var orgPerm = group.OriginalPermissions.FirstOrDefault(item => item.Type == perm.Type);
                    if (orgPerm != null)
                    {
                        await orgPerm.Update(RESTPermissionSetting.Default);
                    }
                }
            }

            // Clears only after every reset has been awaited; an exception part way leaves the
            // list intact for a retry.
            _deletedGroups.Clear();
        }

        // Permission of new user should be set to what the user has set them
        // since they will not have any permissions at all if there saved later
        protected async Task SaveNewGroupsandUsers()
        {
            foreach (var group in _newGroups)
            {
                foreach (var perm in group.NewPermissions)
                {
                    var orgPerm = group.OriginalPermissions.FirstOrDefault(item => item.Type == perm.Type);
                    if (orgPerm != null)
                    {
                        await orgPerm.Update(perm.Allow);
                    }
                }
            }

            _newGroups.Clear();
        }
    }
}
