/*
 * Copies a project file in the background: Execute queues a fresh operation on the thread pool and
 * at once returns the request's ClientAsyncResult wrapped in a BasicStudioResponse. On the worker
 * thread, MyWaitCallback runs the checks and the copy, and turns any exception into an error code
 * with NewProjectItemID -1 before signalling completion. The checks run in order: client
 * compatibility, user, project, project access, project permissions, source and destination folder
 * permissions, then the new file name. For database-hosted projects the copy inserts the item, its
 * content and a history entry in one transaction and reports the new ID. The caller must set
 * ClientAsyncResult on the request, since every outcome writes to it.
 */
using System;
using System.IO;
using System.Linq;
using System.Diagnostics;
using System.Transactions;
using System.Threading;

using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;

namespace Mirilix.Studio.Data
{
    /// <summary>
    /// Copy a project file in the background.
    /// </summary>
    public class StudioOperationBeginCopyProjectFile : AStudioOperation<BeginCopyProjectFileRequest>
    {
        public StudioOperationBeginCopyProjectFile(StudioOperationParams<BeginCopyProjectFileRequest> opParams) : base(opParams)
        { }

        public override StudioResponse Execute()
        {
            return new BasicStudioResponse<IAsyncResult>(BeginCopyProjectFile());
        }

        /// <summary>
        /// Returns as soon as the work item is queued; the result is filled in later from the
        /// worker thread, so ErrorCode and NewProjectItemID mean something only after OnCompleted
        /// has run.
        /// </summary>
        private IAsyncResult BeginCopyProjectFile()
        {
            // In the parent thread, queue the actual work using the thread pool
            Debug.WriteLine("BeginCopyProjectFile: Queued User Work Item");
            // Note that because we are accessing class properties from in the callback, we need to build a new copy to kick off the callback.
            ThreadPool.QueueUserWorkItem(new WaitCallback(new StudioOperationBeginCopyProjectFile(this.Params).MyWaitCallback));

            return this.Request.ClientAsyncResult;
        }

        /// <summary>
        /// Create our own callback so we can catch exceptions that occur after the completion of the original function call.
        /// </summary>
        public void MyWaitCallback(Object state)
        {
            try
            {
                DoMyWaitCallback();
            }
            catch (StudioException catchedException)
            {
                Request.ClientAsyncResult.ErrorCode = catchedException.ErrorCode;
                Request.ClientAsyncResult.NewProjectItemID = -1;
                Request.ClientAsyncResult.OnCompleted();
            }
            catch
            {
                // Any exception other than StudioException is reported as 99998, with the same -1
                // ID used for Studio errors.
                Request.ClientAsyncResult.ErrorCode = 99998;
                Request.ClientAsyncResult.NewProjectItemID = -1;
                Request.ClientAsyncResult.OnCompleted();
            }
        }

        /// <summary>
        /// Each check throws StudioException on failure, so a later step runs only after every
        /// earlier one has passed; all access failures use the code 16000.
        /// </summary>
        private void DoMyWaitCallback()
        {
            // Core Operation
            if (!ValidateClientCompatibility(this.UserAgent))
            {
                throw new StudioException(99995);
            }

            // 1. verify user is logged in
            // this function will throw an error if the user is not logged in
            User user = StudioUtilities.GetUser(DbContext, Request.UserToken, this.Identity, this.ClientStudioVersion);

            // 2. retrieve project from database
            Project project = StudioUtilities.GetProject(DbContext, Request.PublicProjectID);

            // 3. check user rights
            if (!StudioUtilities.UserHasAccessToProject(this.DbContext, user, project))
            {
                throw new StudioException(16000);
            }

            if (!StudioUtilities.UserMeetsAnyProjectPermissions(this.DbContext, user, project, ProjectPermissionType.AddItems, ProjectPermissionType.CreateContent))
            {
                throw new StudioException(16000);
            }

            // 4. retrieve items from database
            ProjectItem projectItem = StudioUtilities.GetProjectItem(DbContext, project, Request.ProjectItemID);

            if(!StudioUtilities.UserMeetsProjectFolderPermissions(this.DbContext, user, project, projectItem.ProjectItemID, ProjectFolderPermissionLevel.ReadWrite))
            {
                throw new StudioException(16000);
            }

            if (!StudioUtilities.UserMeetsProjectFolderPermissions(this.DbContext, user, project, Request.DestinationFolderID, ProjectFolderPermissionLevel.ReadWrite))
            {
                throw new StudioException(16000);
            }

            StudioUtilities.NoteProjectActivity(this.DbContext, project);

            // The new name is checked against the destination folder only after
            // NoteProjectActivity has been called, so a name rejected here still comes after that
            // call.
            StudioUtilities.ThrowExceptionIfFileNameMatchesLinkedPdf(DbContext, Request.DestinationFolderID, Request.NewFileName);

            CopyProjectFile(projectItem, user.UserID);
        }

        private void CopyProjectFile(ProjectItem originalProjectItem, int userID)
        {
            // Dispatches on the owning project's content host: the DB host takes the
            // CopyProjectFileFileSystem path, and any host not listed throws 99997.
            switch (originalProjectItem.Project.ContentHost)
            {
                case Strings.ProjectContentHost.S3:
                    CopyProjectFileS3(originalProjectItem, userID);
                    break;
                case Strings.ProjectContentHost.DB:
                    CopyProjectFileFileSystem(originalProjectItem, userID);
                    break;
                default:
                    throw new StudioException(99997);
            }
        }

        private void CopyProjectFileS3(ProjectItem originalProjectItem, int userID)
        {
            throw new NotSupportedException();
        }

        private void CopyProjectFileFileSystem(ProjectItem originalProjectItem, int userID)
        {
            ProjectItem projectItem = null;
            string originalFilePath = StudioUtilities.GetProjectItemPath(DbContext, originalProjectItem.ProjectItemID);
            // Both paths are used only for the history comment; backslashes in the new path become
            // forward slashes, so on Windows a folder path Docs\Specs with name a.txt gives
            // Docs/Specs/a.txt.
            string newFilePath = Path.Combine(StudioUtilities.GetProjectItemPath(DbContext, Request.DestinationFolderID), Request.NewFileName).Replace(@"\", @"/");

            // The item insert, the content, the history entry and SaveChanges all commit together;
            // a throw before Complete leaves the scope to roll all of it back when it is disposed.
            using (TransactionScope trans = StudioUtilities.CreateTransactionScope())
            {
                // create ProjectItem entry
                projectItem = this.DbContext.uspCreateProjectItem(originalProjectItem.ProjectID, 
                                                                  Request.DestinationFolderID, 
                                                                  Request.NewFileName, 
                                                                  false, 
                                                                  (int)ProjectItemStatus.Active,
                                                                  userID).FirstOrDefault();
                // When the procedure returns no row, 99997 is thrown inside the scope, so nothing
                // is committed.
                if (projectItem == null)
                {
                    throw new StudioException(99997);
                }

                StudioUtilities.InvalidateProjectFolderPermissionCache(this.DbContext, projectItem.ProjectID);

                // The new item gets its own content entity, whose Blob, CRC and Size values come
                // from the source item's content.
                projectItem.ProjectItemContent = new EntityModel.ProjectItemContent
                {
                    Blob = originalProjectItem.ProjectItemContent.Blob,
                    CRC = originalProjectItem.ProjectItemContent.CRC,
                    Size = originalProjectItem.ProjectItemContent.Size
                };

                // create ProjectItemHistory entry
                this.DbContext.ProjectItemHistories.Add(new EntityModel.ProjectItemHistory
                                              {
                                                  ProjectItem = projectItem,
                                                  UserID = userID,
                                                  OperationType = (int)ProjectItemOperationType.Copy,
                                                  Comment = CopyProjectFileFileSystemComment(this.DbContext, originalFilePath, newFilePath)
                                              });

                // Commit Changes
                this.DbContext.SaveChanges();
                // Complete only marks the transaction for commit; the commit happens when the
                // using block disposes the scope, after the async result below has been updated.
                trans.Complete();

                // Update request for response.  Not really required, but this way the client
                // can call the end function with no arguments if they already have the async result
                Request.ClientAsyncResult.NewProjectItemID = projectItem.ProjectItemID;
                Request.ClientAsyncResult.OnCompleted();
            }
        }

        private static string CopyProjectFileFileSystemComment(StudioDbContext dbContext, string oldPath, string newPath)
        {
            // Example: oldPath a/b.txt and newPath c/b.txt give "Copied a/b.txt to c/b.txt.",
            // which ufnClipStringToFit receives with the limit 256; its return value becomes the
            // comment.
            string comment = string.Format("Copied {0} to {1}.", oldPath, newPath);

            return dbContext.ufnClipStringToFit(comment, 256);
        }
        
        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
