using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;
using Project = Mirilix.Studio.Data.EntityModel.Project;
using User = Mirilix.Studio.Data.EntityModel.User;
using Mirilix.Studio.Data.ResponseObjects;
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.Studio.Data
{
    /// <summary>
    /// List project folder contents
    /// </summary>
    public class StudioOperationListProjectFolderContents : AStudioOperation<ListProjectFolderContentsRequest>
    {
        // -----------------------------------------------------------------------
        // Private members
        // -----------------------------------------------------------------------

        /// <summary>
        /// Logger instance for the class.
        /// </summary>
        private readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        // -----------------------------------------------------------------------
        // Constructor(s)
        // -----------------------------------------------------------------------

        /// <summary>
        /// Constructor
        /// </summary>
        public StudioOperationListProjectFolderContents(StudioOperationParams<ListProjectFolderContentsRequest> opParams)
            : base(opParams)
        {

        }

        // -----------------------------------------------------------------------
        // Public methods
        // -----------------------------------------------------------------------

        /// <summary>
        /// Execute the operation.
        /// </summary>
        public override StudioResponse Execute()
        {
            if (!ValidateClientCompatibility(UserAgent))
            {
                throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);
            }

            // The result is wrapped in a typed response. Its payload is the folder listing built
            // by Execute_Internal.
            BasicStudioResponse<MirilixCollaborationResponse> operationResults =
                new BasicStudioResponse<MirilixCollaborationResponse>(Execute_Internal());

            return operationResults;
        }

        // -----------------------------------------------------------------------
        // Private methods
        // -----------------------------------------------------------------------


        /// <summary>
        /// Execute the operation.
        /// </summary>
        private MirilixCollaborationResponse Execute_Internal()
        {
            //Get the current user


            User user = StudioUtilities.GetUser(DbContext, Request.UserToken, Identity, ClientStudioVersion);

            //Get the project
            Project project = StudioUtilities.GetProject(DbContext, Request.PublicProjectID);

            // Project access is checked before folder permissions. A user outside the project is
            // refused here, whatever the folder grants.
            if (!StudioUtilities.UserHasAccessToProject(DbContext, user, project))
            {
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);
            }

            // Download level is the minimum needed to list a folder. FolderItemID 0 is passed
            // through as is, and the root is only resolved later.
            if (!StudioUtilities.UserMeetsProjectFolderPermissions(DbContext, user, project, Request.FolderItemID, ProjectFolderPermissionLevel.Read))
            {
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);
            }


            // Activity is noted only after both permission checks pass, so refused requests leave
            // no trace on the project.
            StudioUtilities.NoteProjectActivity(DbContext, project);

            return GetFolderContent(project, Request, user);
        }
        /// <summary>
        /// Get the project folder and hierarchy with content
        /// </summary>
        private MirilixCollaborationResponse GetFolderContent(Project project, ListProjectFolderContentsRequest request, User user)
        {

            //Support for projects created on or before 2.0.0.3
            if (project.ContentHost != Strings.ProjectContentHost.S3 && project.ContentHost != Strings.ProjectContentHost.DB)
            {
                // Only the S3 and DB content hosts have listing procedures. Any other host value
                // cannot be served, so it fails as a server error rather than returning an empty
                // listing.
                throw new StudioException(CErrorCodes.ERROR_C_EXCEPTION);
            }

            MirilixCollaborationResponse response = new MirilixCollaborationResponse();
            // The map is seeded with an empty container under the requested ID, even when that ID
            // is 0. Rows whose parent is the requested folder attach to this container, and the
            // response is read from the same key at the end.
            Dictionary<int, ProjectFolder> folders = new Dictionary<int, ProjectFolder>
            {
                {request.FolderItemID, new ProjectFolder()}
            };

            if (project.PermissionVersion == 2)
            {
                //Get all perms on the folder contents for this user 
                //(do one query to get all, and execute join logic in C#
                var perms = StudioUtilities.GetProjectFolderPermissions(DbContext, user, project);

                //Match what we have in the model
                var folderItemID = request.FolderItemID;
                // A folder ID of 0 means the project root. The stored procedures need the real
                // root item ID, but the dictionary key stays at 0. Root children carry the real
                // root ID as their parent, so they would not find the seeded entry unless the
                // procedure reports them under 0.
                if (folderItemID == 0)
                {
                    folderItemID = StudioUtilities.GetProjectRoot(DbContext, project).ProjectItemID;
                }

                // Only users with the ManageDocuments permission see every file. All other users
                // get just the files they can download.
                bool showOnlyDownloadableFiles = !StudioUtilities.UserMeetsAnyProjectPermissions(DbContext, user, project, new[] {ProjectPermissionType.FullControl});
                //Get the main results, created from the storage procedure
                List<uspListProjectFolderWithPermContentsS3_Result> result = GetFolderContent(project, request, user, folderItemID, showOnlyDownloadableFiles);

                // This is an inner join, so any row without a matching permission entry is dropped
                // entirely. A dropped folder also drops its descendants, because their parent key
                // is never added to the map.
                IEnumerable<Tuple<uspListProjectFolderWithPermContentsS3_Result, Int32>> joinResult = result.Join(
                    perms,
                    child => child.ProjectItemID,
                    perm => (Int32?)perm.ProjectItemID,
                    (child, perm) => new Tuple<uspListProjectFolderWithPermContentsS3_Result, int>(child, perm.Permission));


                foreach (var item in joinResult)
                {
                    // The nullable columns are read with .Value. A null IsFolder, ProjectItemID,
                    // Created, Guid or ParentFolderID throws InvalidOperationException.
                    if (item.Item1.IsFolder.Value)
                    {
                        // A folder must be registered in the map before any of its children are
                        // processed. The code relies on the procedure returning parents ahead of
                        // children; otherwise the parent lookup throws KeyNotFoundException.
                        ProjectFolder ctr = new ProjectFolder
                        {
                            ID = item.Item1.ProjectItemID.Value,
                            Name = item.Item1.Name,
                            Path = item.Item1.Path,
                            Created = item.Item1.Created.Value,
                            Guid = item.Item1.Guid.Value,
                            ParentFolderID = item.Item1.ParentFolderID.Value,
                            Permission = item.Item2
                        };

                        //Add to our parent folder
                        folders[ctr.ParentFolderID].ProjectFolders.Add(ctr);

                        //Map the child ID so +it can be referenced later.
                        folders[item.Item1.ProjectItemID.Value] = ctr;
                    }
                    else
                    {
                        // this is a file, add it to the same list but with file pieces added
                        ProjectFile ctr = new ProjectFile
                        {
                            ID = item.Item1.ProjectItemID.Value,
                            Name = item.Item1.Name,
                            Path = item.Item1.Path,
                            Created = item.Item1.Created.Value,
                            Guid = item.Item1.Guid.Value,
                            ParentFolderID = item.Item1.ParentFolderID.Value,
                            CRC = item.Item1.DocumentCRC ?? 0,
                            Size = item.Item1.DocumentSize ?? 0,
                            ContentLocation = project.ContentHost,
                            IsLocked = item.Item1.IsLocked.Value,
                            LockOwnerEmail = item.Item1.LockOwnerEmail,
                            LockOwnerName = item.Item1.LockOwnerName,
                            InSession = item.Item1.InSession.Value,
                            SessionID = item.Item1.SessionID,
                            SessionName = item.Item1.SessionName,
                            Permission = item.Item2
                        };


                        //Add to our parent folder
                        folders[item.Item1.ParentFolderID.Value].ProjectFiles.Add(ctr);
                    }
                }
            }
            else
            {
                //Match what we have in the model
                var folderItemID = request.FolderItemID;
                // This has the same root resolution as the permission-aware branch. Folders here
                // carry no Permission value.
                if (folderItemID == 0)
                {
                    folderItemID = StudioUtilities.GetProjectRoot(DbContext, project).ProjectItemID;
                }

                // The older permission model lists contents without any per-user filter. Access
                // was enforced only by the folder-level check in Execute_Internal.
                List<uspListProjectFolderContentsS3_Result> oldResult = GetFolderContentOld(project, request, user, folderItemID);

                foreach (uspListProjectFolderContentsS3_Result result in oldResult)
                {
                    // As in the V2 branch, parents must come before children, or the dictionary
                    // lookup throws.
                    if (result.IsFolder)
                    {
                        ProjectFolder ctr = new ProjectFolder
                        {
                            ID = result.ProjectItemID,
                            Name = result.Name,
                            Path = result.Path,
                            Created = result.Created,
                            Guid = result.Guid,
                            ParentFolderID = result.ParentFolderID,
                        };

                        //Add to our parent folder
                        folders[ctr.ParentFolderID].ProjectFolders.Add(ctr);

                        //Map the child ID so +it can be referenced later.
                        folders[result.ProjectItemID] = ctr;
                    }
                    else
                    {
                        // this is a file, add it to the same list but with file pieces added
                        ProjectFile ctr = new ProjectFile
                        {
                            ID = result.ProjectItemID,
                            Name = result.Name,
                            Path = result.Path,
                            Created = result.Created,
                            Guid = result.Guid,
                            ParentFolderID = result.ParentFolderID,
                            CRC = result.DocumentCRC ?? 0,
                            Size = result.DocumentSize ?? 0,
                            ContentLocation = project.ContentHost,
                            IsLocked = result.IsLocked,
                            LockOwnerEmail = result.LockOwnerEmail,
                            LockOwnerName = result.LockOwnerName,
                            InSession = result.InSession,
                            SessionID = result.SessionID,
                            SessionName = result.SessionName
                        };


                        //Add to our parent folder
                        folders[result.ParentFolderID].ProjectFiles.Add(ctr);
                    }
                }
            }


            // Only the direct children of the requested folder are copied to the response. Deeper
            // levels reach the client through the nested ProjectFolders of those children.
            folders[request.FolderItemID].ProjectFolders.ForEach(i => response.ProjectFolders.Add(i));
            folders[request.FolderItemID].ProjectFiles.ForEach(i => response.ProjectFiles.Add(i));

            return response;
        }

        /// <summary>
        /// Get the project folder and hierarchy with content
        /// </summary>
        private List<uspListProjectFolderWithPermContentsS3_Result> GetFolderContent(
            Project project, ListProjectFolderContentsRequest request, User user, int folderItemID, bool showOnlyDownloadableFiles)
        {
            List<uspListProjectFolderWithPermContentsS3_Result> folders = new List<uspListProjectFolderWithPermContentsS3_Result>();
            // The S3 and DB hosts use separate procedures. The DB procedure's rows are converted
            // to the S3 row type so that both hosts share one mapping loop.
            if (project.ContentHost == Strings.ProjectContentHost.S3)
            {
                //Newer projects crated with everything else on ProjectContentHost.S3
                folders = DbContext.uspListProjectFolderWithPermContentsS3(project.ProjectID,
                    folderItemID, request.Recursive, user.UserID, showOnlyDownloadableFiles != false).ToList();
            }
            else
            {
                //Older projects created with everything on ProjectContentHost.DB
                //In this case, we have the same query run from a diffent store procedure as it's return library data type doesn't support nullable bool?
                var dbOldResult = DbContext.uspListProjectFolderWithPermContentsDB(project.ProjectID,
                    folderItemID, request.Recursive, user.UserID, showOnlyDownloadableFiles != false).ToList();

                //Map the response to uspListProjectFolderContentsS3_Result so it has the bool? we expect
                foreach (uspListProjectFolderWithPermContentsDB_Result r in dbOldResult)
                {
                    // The rows are copied field by field. A column added to one result type must
                    // be added here as well, or it will silently arrive as its default value.
                    folders.Add(ConvertListProjectFolderWithPermContentsDBResult(r));
                }
            }


            return folders;
        }

        /// <summary>
        /// Get the project folder and hierarchy with content
        /// </summary>
        private List<uspListProjectFolderContentsS3_Result> GetFolderContentOld(Project project, ListProjectFolderContentsRequest request, User user, int folderItemID)
        {
            List<uspListProjectFolderContentsS3_Result> folders = new List<uspListProjectFolderContentsS3_Result>();
            if (project.ContentHost == Strings.ProjectContentHost.S3)
            {
                //Newer projects crated with everything else on ProjectContentHost.S3
                folders = DbContext.uspListProjectFolderContentsS3(
                    project.ProjectID,
                    folderItemID,
                    request.Recursive).ToList();
            }
            else
            {
                //Older projects created with everything on ProjectContentHost.DB
                //In this case, we have the same query run from a diffent store procedure as it's return library data type doesn't support nullable bool?
                var dbOldResult = DbContext.uspListProjectFolderContentsDB(
                    project.ProjectID,
                    folderItemID,
                    request.Recursive
                    ).ToList();

                //Map the response to uspListProjectFolderContentsS3_Result so it has the bool? we expect
                foreach (uspListProjectFolderContentsDB_Result r in dbOldResult)
                {
                    // Any column missing from the converter reaches the caller as its default
                    // value.
                    folders.Add(ConvertListProjectFolderContentsDB_Result(r));
                }
            }


            return folders;
        }

        /// <summary>
        /// Converts an object type that doesn't support nullable bool? into one that does
        /// </summary>
        private uspListProjectFolderWithPermContentsS3_Result ConvertListProjectFolderWithPermContentsDBResult(uspListProjectFolderWithPermContentsDB_Result theResult)
        {
            uspListProjectFolderWithPermContentsS3_Result newResult = new uspListProjectFolderWithPermContentsS3_Result();
            newResult.ProjectItemID = theResult.ProjectItemID;
            newResult.Name = theResult.Name;
            newResult.Created = theResult.Created;
            newResult.IsFolder = theResult.IsFolder;
            newResult.Guid = theResult.Guid;
            newResult.Path = theResult.Path;
            newResult.ParentFolderID = theResult.ParentFolderID;
            newResult.HierarchyLevel = theResult.HierarchyLevel;
            newResult.IsLocked = theResult.IsLocked;
            newResult.LockOwnerEmail = theResult.LockOwnerEmail;
            newResult.LockOwnerName = theResult.LockOwnerName;
            newResult.DocumentCRC = theResult.DocumentCRC;
            newResult.DocumentSize = theResult.DocumentSize;
            newResult.InSession = theResult.InSession;
            newResult.SessionName = theResult.SessionName;
            newResult.SessionID = theResult.SessionID;

            return newResult;
        }

        /// <summary>
        /// Converts an object type that doesn't support nullable bool? into one that does
        /// </summary>
        private uspListProjectFolderContentsS3_Result ConvertListProjectFolderContentsDB_Result(uspListProjectFolderContentsDB_Result theResult)
        {
            uspListProjectFolderContentsS3_Result newResult = new uspListProjectFolderContentsS3_Result();
            newResult.ProjectItemID = theResult.ProjectItemID;
            newResult.Name = theResult.Name;
            newResult.Created = theResult.Created;
            newResult.IsFolder = theResult.IsFolder;
            newResult.Guid = theResult.Guid;
            newResult.Path = theResult.Path;
            newResult.ParentFolderID = theResult.ParentFolderID;
            newResult.HierarchyLevel = theResult.HierarchyLevel;
            newResult.IsLocked = theResult.IsLocked;
            newResult.LockOwnerEmail = theResult.LockOwnerEmail;
            newResult.LockOwnerName = theResult.LockOwnerName;
            newResult.DocumentCRC = theResult.DocumentCRC;
            newResult.DocumentSize = theResult.DocumentSize;
            newResult.InSession = theResult.InSession;
            newResult.SessionName = theResult.SessionName;
            newResult.SessionID = theResult.SessionID;

            return newResult;
        }

        //####################################################################
        // Client Version Gateways
        //####################################################################


        /// <summary>
        /// Validates the clients Studio Client Version
        /// </summary>
        /// <remarks>
        /// Overridden so this command is only compatible with version 2 clients
        /// </remarks>
        public override bool ValidateClientCompatibility(string userAgent)
        {
            // This operation accepts version 2 clients only. Version 1 clients get
            // CLIENT_INCOMPATIBLE from Execute.
            return BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
