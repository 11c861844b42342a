/*
 * Builds editable permission entries for a project from its loaded permission data. Each entry
 * pairs a ProjectPermissionType with a starting PermissionStatus and an async callback. When
 * invoked, the callback sends that one type with the chosen status through the project's
 * connection, keyed by project id and, for groups and users, by group name or user email. The
 * three read views return empty results unless the caller can manage permissions. Every access
 * rebuilds fresh lists, so entries are snapshots of Data at that moment.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading.Tasks;
using Mirilix.Studio.Client.SDK.Projects;
using Mirilix.Studio.API.Client.Model.ProjectPermissions;
using Mirilix.Studio.API.Model;
using PermissionTypes = Mirilix.Studio.API.Model.RESTProjectPermissionType;
using PermissionStatus = Mirilix.Studio.API.Model.RESTPermissionSetting;
using System.Diagnostics.CodeAnalysis;


namespace Mirilix.Core.Application
{
    public class ProjectPermissionsModel : IPermissionsModel
    {
        public ProjectPermissionsModel(ProjectPermissions pPermissions)
        {
            Permissions = pPermissions;
        }

        /// <summary>
        /// Source of both the stored data and the connection; callbacks read Permissions.Project
        /// when they run, not when the entry is built.
        /// </summary>
        public ProjectPermissions Permissions { get; private set; }

        public async Task SendPermissionsUpdated()
        {
            await Permissions.SendPermissionsUpdated();
        }

        /// <summary>
        /// Each value is cast by number to RESTProjectPermissionType wherever it is sent, so
        /// changing a number changes which type the server receives. Enum.GetValues yields them in
        /// ascending order 4, 5, 6, 7, 8, 9, 11, giving seven entries per list.
        /// </summary>
        [SuppressMessage("ReSharper", "UnusedMember.Global")]
        public enum ProjectPermissionType
        {
            // Global Permissions
            CreateSessions = 4,
            UndoCheckouts = 5,
            Invite = 6,
            ManageParticipants = 7,
            ManagePermissions = 8,
            FullControl = 9,

            // Folder/Document
            ShareItems = 11,
        }

        /// <summary>
        /// Starting values for a group that has no stored data yet: FullControl starts as Deny and
        /// the other six types as Default. The callback posts a single type with the status it is
        /// given, and repeats pGroup as the DTO's GroupName.
        /// </summary>
        public List<IPermissionModel> CreateNewGroupPermission(string pGroup)
        {
            var models = new List<IPermissionModel>();
            foreach (ProjectPermissionType setting in Enum.GetValues(typeof(ProjectPermissionType)))
            {
                var localType = (PermissionTypes)setting;
                PermissionStatus status = setting == ProjectPermissionType.FullControl ? PermissionStatus.Deny : PermissionStatus.Default;

                models.Add(new ProjectPermissionModel(setting, status, async delegate(PermissionStatus b)
                {
                    await Permissions.Project.Connection.UpdateGroupProjectPermission(Permissions.Project.Info.Id, pGroup, new UpdateGroupPermissionsDto() { GroupName = pGroup, PermissionType = localType, PermissionSetting = b, PermissionVersion = 2 });
                }));
            }

            return models;
        }

        /// <summary>
        /// Same defaults as for a new group, but pGroup is passed as the user key to
        /// UpdateUserProjectPermission and the DTO carries no name.
        /// </summary>
        public List<IPermissionModel> CreateNewUserPermission(string pGroup)
        {
            var models = new List<IPermissionModel>();
            foreach (ProjectPermissionType setting in Enum.GetValues(typeof(ProjectPermissionType)))
            {
                var localType = (PermissionTypes)setting;
                PermissionStatus status = setting == ProjectPermissionType.FullControl ? PermissionStatus.Deny : PermissionStatus.Default;

                models.Add(new ProjectPermissionModel(setting, status, async delegate(PermissionStatus b)
                {
                    await Permissions.Project.Connection.UpdateUserProjectPermission(Permissions.Project.Info.Id, pGroup, new UpdateProjectPermissionDto() { PermissionType = localType, PermissionSetting = b, PermissionVersion = 2 });
                }));
            }

            return models;
        }

        /// <summary>
        /// Project-wide entries. A type with no entry in Data.Permissions reads as Deny here, while
        /// group and user entries fall back to Default.
        /// </summary>
        public List<IPermissionModel> GlobalPermissions
        {
            get
            {
                var models = new List<IPermissionModel>();
                if (!Permissions.CanManagePermissions())
                {
                    return models;
                }

                // The value is discarded, so only the effect of evaluating the Data getter matters
                // before the loop reads it again.
                _ = Permissions.Data;

                foreach (ProjectPermissionType setting in Enum.GetValues(typeof(ProjectPermissionType)))
                {
                    var localType = (PermissionTypes)setting;
                    models.Add(new ProjectPermissionModel(setting,
                                                           ReadPermissionSetting(Permissions.Data.Permissions, setting),
                                                           async delegate(PermissionStatus b)
                                                           {
                                                               await Permissions.Project.Connection.UpdateProjectPermissions(Permissions.Project.Info.Id, new UpdateProjectPermissionDto() { PermissionType = localType, PermissionSetting = b, PermissionVersion = 2 });

                                                           }
                                                           ));
                }

                return models;
            }
        }

        /// <summary>
        /// One list of seven entries per stored group, keyed by group.Name; Dictionary.Add throws
        /// ArgumentException if two groups share a name.
        /// </summary>
        public Dictionary<string, List<IPermissionModel>> GroupPermissions
        {
            get
            {
                var models = new Dictionary<string, List<IPermissionModel>>();
                if (!Permissions.CanManagePermissions())
                {
                    return models;
                }

                _ = Permissions.Data;

                foreach (GroupPermissionDto group in Permissions.Data.GroupPermissions)
                {
                    var tempTypes = new List<IPermissionModel>();
                    foreach (ProjectPermissionType thisType in Enum.GetValues(typeof(ProjectPermissionType)))
                    {
                        // Copies captured by the callback, so each entry updates its own group and
                        // type rather than whatever the loops hold later.
                        var localGroup = group;
                        var localType = (PermissionTypes)thisType;
                        tempTypes.Add(new ProjectPermissionModel(thisType,
                                                                   ReadPermissionSetting(localGroup, thisType),
                                                                   async delegate(PermissionStatus b)
                                                                   {
                                                                       await Permissions.Project.Connection.UpdateGroupProjectPermission(Permissions.Project.Info.Id, localGroup.Name, new UpdateGroupPermissionsDto() { GroupName = localGroup.Name, PermissionType = localType, PermissionSetting = b, PermissionVersion = 2 });
                                                                   }
                                                                   ));
                    }

                    models.Add(group.Name, tempTypes);
                }

                return models;
            }
        }

        /// <summary>
        /// One list per stored user, keyed by Email; two users with the same Email make
        /// Dictionary.Add throw ArgumentException.
        /// </summary>
        public Dictionary<string, List<IPermissionModel>> UserPermissions
        {
            get
            {
                var models = new Dictionary<string, List<IPermissionModel>>();
                if (!Permissions.CanManagePermissions())
                {
                    return models;
                }

                _ = Permissions.Data;

                foreach (UserPermissionDto user in Permissions.Data.UserPermissions)
                {
                    var tempTypes = new List<IPermissionModel>();
                    foreach (ProjectPermissionType thisType in Enum.GetValues(typeof(ProjectPermissionType)))
                    {
                        var localUser = user;
                        var localType = (PermissionTypes)thisType;
                        tempTypes.Add(new ProjectPermissionModel(thisType,
                                                                   ReadPermissionSetting(localUser, thisType),
                                                                   async delegate(PermissionStatus b)
                                                                   {
                                                                       // The user is identified by email here, matching the
                                                                       // dictionary key.
                                                                       await Permissions.Project.Connection.UpdateUserProjectPermission(Permissions.Project.Info.Id, localUser.Email, new UpdateProjectPermissionDto() { PermissionType = localType, PermissionSetting = b, PermissionVersion = 2 });
                                                                   }
                                                                   ));
                    }

                    models.Add(user.Email, tempTypes);
                }

                return models;
            }
        }

        /// <summary>
        /// Numeric values in enum order, for example 4, 5, 6, 7, 8, 9, 11; a fresh list is built on
        /// every read.
        /// </summary>
        public List<int> Types
        {
            get
            {
                var reply = new List<int>();
                foreach (ProjectPermissionType thisType in Enum.GetValues(typeof(ProjectPermissionType)))
                {
                    reply.Add((int)thisType);
                }

                return reply;
            }
        }

        /// <summary>
        /// The first stored entry whose Type equals the enum number wins, and a missing type reads
        /// as Default. For example, a user holding only Type 8 with Allow false reads Deny for
        /// ManagePermissions and Default for the other six types.
        /// </summary>
        private PermissionStatus ReadPermissionSetting(UserPermissionDto user, ProjectPermissionType thisType)
        {
            PermissionStatus setting = PermissionStatus.Default;
            PermissionDto temp = user.Permissions.FirstOrDefault(a => a.Type == (int)thisType);
            if (temp != null)
            {
                setting = temp.Allow ? PermissionStatus.Allow : PermissionStatus.Deny;
            }

            return setting;
        }

        /// <summary>
        /// Same lookup as the user overload, applied to the group's permission list.
        /// </summary>
        private PermissionStatus ReadPermissionSetting(GroupPermissionDto group, ProjectPermissionType thisType)
        {
            PermissionStatus setting = PermissionStatus.Default;
            PermissionDto temp = group.Permissions.FirstOrDefault(a => a.Type == (int)thisType);
            if (temp != null)
            {
                setting = temp.Allow ? PermissionStatus.Allow : PermissionStatus.Deny;
            }

            return setting;
        }

        /// <summary>
        /// Unlike the group and user overloads, this starts from Deny, so a type absent from the
        /// project list reads as Deny. A present entry maps Allow true to Allow and false to Deny.
        /// </summary>
        private PermissionStatus ReadPermissionSetting(List<PermissionDto> pPermissions, ProjectPermissionType thisType)
        {
            PermissionStatus setting = PermissionStatus.Deny;
            PermissionDto temp = pPermissions.FirstOrDefault(a => a.Type == (int)thisType);
            if (temp != null)
            {
                setting = temp.Allow ? PermissionStatus.Allow : PermissionStatus.Deny;
            }

            return setting;
        }
    }
}
