/*
 * Returns the folder-level permission settings of one project, after checking that the client
 * passes the version-2 compatibility gate and that the caller can access the project and holds
 * ManagePermissions. Execute runs the client check first, then wraps the result of
 * GetProjectFolderPermissions in a basic response. Projects whose PermissionVersion is null or
 * anything other than 2 get a flat view mapped from project-wide settings, with every entry on
 * folder 0. Version-2 projects get per-folder rows read from the project, user and group
 * permission tables. In both shapes the project root is reported as folder ID 0.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.ResponseObjects;

namespace Mirilix.Studio.Data {
    public class StudioOperationGetProjectFolderPermissions : AStudioOperation<GetProjectFolderPermissionsRequest> {
        public StudioOperationGetProjectFolderPermissions(StudioOperationParams<GetProjectFolderPermissionsRequest> opParams) : base(opParams) {
        }

        public override StudioResponse Execute() {
            // The client check comes before any database work, so an incompatible client gets
            // error 99995 without the user or project being loaded.
            if (!ValidateClientCompatibility(UserAgent))
                throw new StudioException(99995);

            return new BasicStudioResponse<MirilixCollaborationResponse>(GetProjectFolderPermissions());
        }

        private MirilixCollaborationResponse GetProjectFolderPermissions() {
            var user = StudioUtilities.GetUser(DbContext, Request.UserToken, Identity, ClientStudioVersion);
            var project = StudioUtilities.GetProject(DbContext, Request.PublicProjectID);
            // Missing access and missing ManagePermissions both raise code 16000, so the caller
            // cannot tell which check failed.
            if (!StudioUtilities.UserHasAccessToProject(DbContext, user, project))
                throw new StudioException(16000);

            if (!StudioUtilities.UserMeetsAnyProjectPermissions(DbContext, user, project, ProjectPermissionType.ManagePermissions)) {
                throw new StudioException(16000);
            }

            var fpVersion = project.PermissionVersion;
            // Any value but 2, including null, takes this branch; for example, a project with
            // version 1 yields only folder 0 entries for the project, its groups and its users.
            if (fpVersion == null || fpVersion != 2) {
                var response = new MirilixCollaborationResponse();

                var projPermissions = new ProjectFolderPermissions {
                    PublicProjectID = project.PublicID
                };
                response.ProjectFolderPermissions.Add(projPermissions);

                // The mapped set holds one project-wide permission plus group and user permissions
                // keyed by ID; each value is cast to int for the response.
                var permSet = StudioUtilities.MapFolderPermissions(DbContext, project);

                // Folder 0 stands for the project root, the same ID the version-2 branch gives the
                // root folder.
                var rootFolderPermission = new FolderPermission {
                    FolderID = 0,
                    Permission = (int)permSet.ProjectPermission
                };
                projPermissions.FolderPermissions.Add(rootFolderPermission);
                foreach (var gPerm in permSet.GroupPermissions) {
                    // Each group key costs its own query, so the number of lookups grows with the
                    // number of group entries.
                    var group = DbContext.Groups.FirstOrDefault(g => g.GroupID == gPerm.Key);

                    var groupFolderPermission = new GroupFolderPermissions {
                        Name = group.Name,
                        FolderPermissions = new List<FolderPermission> { new FolderPermission { FolderID = 0, Permission = (int)gPerm.Value } }
                    };
                    projPermissions.GroupFolderPermissions.Add(groupFolderPermission);
                }
                foreach (var uPerm in permSet.UserPermissions) {
                    // Each user key is looked up on its own, and the user's Email and DefaultName
                    // are copied into the entry.
                    var u = DbContext.Users.FirstOrDefault(uDomain => uDomain.UserID == uPerm.Key);
                    var userFolderPermission = new UserFolderPermissions {
                        Email = u.Email,
                        Name = u.DefaultName,
                        FolderPermissions = new List<FolderPermission> { new FolderPermission { FolderID = 0, Permission = (int)uPerm.Value } }
                    };
                    projPermissions.UserFolderPermissions.Add(userFolderPermission);
                }

                return response;
            }

            // Rows whose FolderID equals this root item ID are reported as 0, so clients see the
            // root the same way in both permission versions.
            var rootID = StudioUtilities.GetProjectRoot(DbContext, project).ProjectItemID;
            // These three queries are deferred and only reach the database when the loops below
            // enumerate them.
            var projectFolders = from p in DbContext.ProjectFolderPermissions
                                 where p.ProjectID == project.ProjectID
                                 select new FolderPermission {
                                     FolderID = p.FolderID == rootID ? 0 : p.FolderID,
                                     Permission = p.Permission
                                 };
            // Grouping by the user entity gives one group per user, holding that user's rows
            // across all folders of the project.
            var userFolders = from p in DbContext.ProjectUserFolderPermissions
                              where p.ProjectID == project.ProjectID
                              group new {
                                  p.User.Email,
                                  Name = p.User.DefaultName,
                                  p.FolderID,
                                  p.Permission
                              } by p.User;
            var groupFolders = from p in DbContext.ProjectGroupFolderPermissions
                               where p.ProjectID == project.ProjectID
                               group new {
                                   p.Group.Name,
                                   p.FolderID,
                                   p.Permission
                               } by p.Group;

            var collabResponse = new MirilixCollaborationResponse();
            var resProjPermissions = new ProjectFolderPermissions {
                PublicProjectID = project.PublicID
            };
            collabResponse.ProjectFolderPermissions.Add(resProjPermissions);

            foreach (var pf in projectFolders) {
                resProjPermissions.FolderPermissions.Add(pf);
            }
            // Email and Name are set again for each row, but every row in a group belongs to the
            // same user, so the values stay the same.
            foreach (var uf in userFolders) {
                var userPermissions = new UserFolderPermissions();
                foreach (var data in uf) {
                    userPermissions.Email = data.Email;
                    userPermissions.Name = data.Name;
                    userPermissions.FolderPermissions.Add(new FolderPermission {
                        FolderID = data.FolderID == rootID ? 0 : data.FolderID,
                        Permission = data.Permission
                    });
                }
                resProjPermissions.UserFolderPermissions.Add(userPermissions);
            }
            // Each group entity becomes one entry, with its Name and one folder permission per
            // row, and the root folder again mapped to 0.
            foreach (var gf in groupFolders) {
                var groupPermissions = new GroupFolderPermissions();
                foreach (var data in gf) {
                    groupPermissions.Name = data.Name;
                    groupPermissions.FolderPermissions.Add(new FolderPermission {
                        FolderID = data.FolderID == rootID ? 0 : data.FolderID,
                        Permission = data.Permission
                    });
                }
                resProjPermissions.GroupFolderPermissions.Add(groupPermissions);
            }

            return collabResponse;
        }

        /// <summary>
        /// Compatibility is decided entirely by the version-2 gateway.
        /// </summary>
        public override bool ValidateClientCompatibility(String userAgent) {
            return BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
