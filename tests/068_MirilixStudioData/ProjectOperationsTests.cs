using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Core.Objects;
using System.Linq;
using System.Reflection;
using System.Security.Principal;
using System.Transactions;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data;
using Mirilix.Studio.Data.EntityModel;
using Xunit;
using User = Mirilix.Studio.Data.EntityModel.User;

namespace Mirilix.Tests.StudioData
{
    /// <summary>
    /// A project's creation behind the client check, the administrator's undelete of a whole project or of a deleted subtree, and the folder creation the undelete
    /// uses, over a context whose tables are lists in memory. The stored procedures that look up a path and undelete
    /// a subtree answer from the test; the folder permission cache reset is a SQL command, where a run stops.
    /// </summary>
    public class ProjectOperationsTests
    {
        private class Answer : ObjectResult<ProjectItem>
        {
            private readonly ProjectItem[] items;
            public Answer(params ProjectItem[] items) { this.items = items; }
            public override IEnumerator<ProjectItem> GetEnumerator() { return ((IEnumerable<ProjectItem>)items).GetEnumerator(); }
        }

        private class MemoryContext : StudioDbContext
        {
            public ListSet<User> users = new ListSet<User>();
            public ListSet<UserRole> roles = new ListSet<UserRole>();
            public ListSet<Project> projects = new ListSet<Project>();
            public ListSet<ProjectItem> items = new ListSet<ProjectItem>();
            public ListSet<ProjectItemDeleted> deleted = new ListSet<ProjectItemDeleted>();
            public Dictionary<string, ProjectItem> paths = new Dictionary<string, ProjectItem>();
            public List<string> looked = new List<string>();
            public List<int?[]> undeleted = new List<int?[]>();
            public int Saves;
            public override DbSet<User> Users { get { return users; } set { } }
            public override DbSet<UserRole> UserRoles { get { return roles; } set { } }
            public override DbSet<Project> Projects { get { return projects; } set { } }
            public override DbSet<ProjectItem> ProjectItems { get { return items; } set { } }
            public override DbSet<ProjectItemDeleted> ProjectItemDeleteds { get { return deleted; } set { } }
            public override int SaveChanges() { return ++Saves; }
            public override ObjectResult<ProjectItem> uspGetProjectItemFromPath(int? projectID, string path)
            {
                looked.Add(path);
                return paths.ContainsKey(path) ? new Answer(paths[path]) : new Answer();
            }
            public Dictionary<int, string> itemPaths = new Dictionary<int, string>();
            public List<object[]> created = new List<object[]>();
            public override int uspGetProjectItemPath(int? projectItemID, ObjectParameter path)
            {
                path.Value = itemPaths[projectItemID.Value];
                return 0;
            }
            public override ObjectResult<ProjectItem> uspCreateProjectItem(int? projectID, int? parentItemID, string name, bool? isFolder, int? status, int? uploaderID)
            {
                created.Add(new object[] { projectID, parentItemID, name, isFolder, status, uploaderID });
                return new Answer(new ProjectItem { ProjectItemID = 60, ProjectID = projectID.Value, Name = name });
            }
            public override ObjectResult<ProjectItem> uspUnDeleteProjectSubtree(int? projectID, int? projectItemDeletedID, int? parentItemID, int? environment)
            {
                undeleted.Add(new[] { projectID, projectItemDeletedID, parentItemID, environment });
                return new Answer(new ProjectItem { ProjectItemID = 50, ProjectID = projectID.Value });
            }
        }

        private readonly User admin = new User { UserID = 1, Email = "ann@example.com" };
        private readonly User member = new User { UserID = 2, Email = "bob@example.com" };

        private MemoryContext Context(int projectStatus)
        {
            var role = new UserRole { User = admin, Role = new Role { RoleName = "Administrator" } };
            admin.UserRoles.Add(role);
            var context = new MemoryContext { users = new ListSet<User>(admin, member), roles = new ListSet<UserRole>(role) };
            context.projects.Rows.Add(new Project { ProjectID = 9, PublicID = "P-1", Owner = admin, UserID = admin.UserID, Status = projectStatus });
            return context;
        }

        private static int Refusal(Action work)
        {
            return Assert.Throws<StudioException>(work).ErrorCode;
        }

        [Fact]
        public void A_deleted_project_is_undeleted_from_its_deleted_root_at_the_free_root_path_until_the_cache_reset_goes_to_the_database()
        {
            var context = Context((int)ProjectStatus.Deleted);
            context.deleted.Rows.Add(new ProjectItemDeleted { ProjectItemDeletedID = 30, ProjectID = 9, HierarchyLevel = 0, DeletedStatus = (int)ProjectItemDeletedStatus.Deleted, OriginalLocation = "", Deleted = DateTime.UtcNow });
            context.deleted.Rows.Add(new ProjectItemDeleted { ProjectItemDeletedID = 31, ProjectID = 9, HierarchyLevel = 1, DeletedStatus = (int)ProjectItemDeletedStatus.DeletedDescendant, OriginalLocation = "/plan.pdf", Deleted = DateTime.UtcNow });

            Assert.ThrowsAny<Exception>(() => new DeferredProjectDelete().UnDeleteProject(context, admin.UserID, "P-1"));
            Assert.Equal(new[] { "/" }, context.looked);
            Assert.Equal(new int?[] { 9, 30, 0, 2 }, Assert.Single(context.undeleted));
            Assert.Equal((int)ProjectStatus.Deleted, context.projects.Rows[0].Status);

            Assert.Equal(CErrorCodes.ERROR_C_PERMISSION_DENIED, Refusal(() => new DeferredProjectDelete().UnDeleteProject(context, member.UserID, "P-1")));
            Assert.Equal(CErrorCodes.ERROR_C_NOPROJECT, Refusal(() => new DeferredProjectDelete().UnDeleteProjectSubtree(context, admin.UserID, "P-1", 30, false)));
            context.projects.Rows[0].Status = (int)ProjectStatus.Active;
            Assert.Equal(CErrorCodes.ERROR_C_INVALID_ARGUMENT, Refusal(() => new DeferredProjectDelete().UnDeleteProject(context, admin.UserID, "P-1")));
            Assert.Single(context.undeleted);
        }

        [Fact]
        public void A_deleted_subtree_is_undeleted_under_its_original_folders_only_where_they_stand_and_its_place_is_free()
        {
            var context = Context((int)ProjectStatus.Active);
            context.deleted.Rows.Add(new ProjectItemDeleted { ProjectItemDeletedID = 40, ProjectID = 9, HierarchyLevel = 3, DeletedStatus = (int)ProjectItemDeletedStatus.Deleted, OriginalLocation = "/a/b/plan.pdf" });
            context.paths["/a"] = new ProjectItem { ProjectItemID = 11, IsFolder = true };

            Assert.Equal(CErrorCodes.ERROR_C_PROJECT_INVALID_FOLDER, Refusal(() => new DeferredProjectDelete().UnDeleteProjectSubtree(context, admin.UserID, "P-1", 40, false)));
            Assert.Equal(new[] { "/a", "/a/b" }, context.looked);

            context.paths["/a/b"] = new ProjectItem { ProjectItemID = 12, IsFolder = true };
            context.paths["/a/b/plan.pdf"] = new ProjectItem { ProjectItemID = 13 };
            Assert.Equal(CErrorCodes.ERROR_C_PROJECT_INVALID_FOLDER, Refusal(() => new DeferredProjectDelete().UnDeleteProjectSubtree(context, admin.UserID, "P-1", 40, false)));
            Assert.Empty(context.undeleted);

            context.paths.Remove("/a/b/plan.pdf");
            Assert.ThrowsAny<Exception>(() => new DeferredProjectDelete().UnDeleteProjectSubtree(context, admin.UserID, "P-1", 40, false));
            Assert.Equal(new int?[] { 9, 40, 12, 2 }, Assert.Single(context.undeleted));

            Assert.Equal(CErrorCodes.ERROR_C_PROJECT_INVALID_ITEM, Refusal(() => new DeferredProjectDelete().UnDeleteProjectSubtree(context, admin.UserID, "P-1", 41, false)));
            Assert.Equal(CErrorCodes.ERROR_C_PERMISSION_DENIED, Refusal(() => new DeferredProjectDelete().UnDeleteProjectSubtree(context, member.UserID, "P-1", 40, false)));
        }

        [Fact]
        public void A_folder_is_made_only_under_a_folder_of_its_own_project_and_its_name_check_goes_to_the_database()
        {
            var context = Context((int)ProjectStatus.Active);
            context.items.Rows.Add(new ProjectItem { ProjectItemID = 11, ProjectID = 9, Project = context.projects.Rows[0], IsFolder = true, Name = "a" });
            context.items.Rows.Add(new ProjectItem { ProjectItemID = 21, ProjectID = 8, Project = new Project { ProjectID = 8 }, IsFolder = true, Name = "x" });

            Assert.Equal(CErrorCodes.ERROR_C_NOPROJECT, Refusal(() => new DeferredProjectDelete().CreateProjectFolder(context, StudioServerVersions.Version2_0, admin, "P-1", 21, "b", "", false)));
            // The new name is checked against the parent folder's path, which a stored procedure gives.
            Assert.ThrowsAny<Exception>(() => new DeferredProjectDelete().CreateProjectFolder(context, StudioServerVersions.Version2_0, admin, "P-1", 11, "b", "", false));
            Assert.NotNull(context.projects.Rows[0].LastActivity);
        }

        [Fact]
        public void A_project_is_created_only_under_a_valid_licence_and_without_one_nothing_is_staged()
        {
            var context = Context((int)ProjectStatus.Active);
            var request = new CreateProjectRequest { ProjectName = "Tower", Version = 2, PermissionVersion = 2 };
            var op = new StudioOperationCreateProject(new StudioOperationParams<CreateProjectRequest> { Request = request, UserAgent = "Studio_Server/3.5", Identity = new GenericIdentity(admin.Email) });
            typeof(AStudioOperation<CreateProjectRequest>).GetField("_dbContext", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(op, context);

            // The enterprise licence is read from the server's database, which is not here.
            Assert.Equal(CErrorCodes.ERROR_C_TRIAL_EXPIRED, Refusal(() =>
            {
                try { typeof(StudioOperationCreateProject).GetMethod("CreateProject", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(op, null); }
                catch (TargetInvocationException e) { throw e.InnerException; }
            }));
            Assert.Single(context.projects.Rows);
            Assert.Equal(0, context.Saves);
        }

        private MemoryContext FolderContext()
        {
            var context = Context((int)ProjectStatus.Active);
            var project = context.projects.Rows[0];
            project.ContentHost = "DB";
            context.items.Rows.Add(new ProjectItem { ProjectItemID = 11, ProjectID = 9, Project = project, IsFolder = true, Name = "a" });
            context.items.Rows.Add(new ProjectItem { ProjectItemID = 13, ProjectID = 9, Project = project, Name = "plan.pdf" });
            context.items.Rows.Add(new ProjectItem { ProjectItemID = 21, ProjectID = 8, Project = new Project { ProjectID = 8 }, IsFolder = true, Name = "x" });
            context.itemPaths[11] = "/a";
            context.itemPaths[13] = "/plan.pdf";
            return context;
        }

        private static T Operation<T, TRequest>(MemoryContext context, TRequest request, User user) where T : AStudioOperation<TRequest> where TRequest : class
        {
            var op = (T)Activator.CreateInstance(typeof(T), new StudioOperationParams<TRequest> { Request = request, UserAgent = "Studio_Server/3.5", Identity = new GenericIdentity(user.Email) });
            typeof(AStudioOperation<TRequest>).GetField("_dbContext", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(op, context);
            return op;
        }

        private static object Run(object op, string method, params object[] args)
        {
            // A pool thread can carry an aborted ambient transaction that Mono's WCF host left behind; the operation's own scope would join it.
            Transaction.Current = null;
            try { return op.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(op, args); }
            catch (TargetInvocationException e) { throw e.InnerException; }
        }

        [Fact]
        public void A_file_is_copied_into_a_folder_as_a_new_item_unless_a_pdf_there_has_its_name_and_the_run_stops_at_the_cache_reset()
        {
            var context = FolderContext();
            var result = new CopyProjectFileAsyncResult(-1, 0, null, null);
            var request = new BeginCopyProjectFileRequest { PublicProjectID = "P-1", ProjectItemID = 13, DestinationFolderID = 11, NewFileName = "plan copy.pdf", ClientAsyncResult = result };
            var op = Operation<StudioOperationBeginCopyProjectFile, BeginCopyProjectFileRequest>(context, request, admin);

            // On the pool thread every failure lands on the async result: here the client check, whose product names are hidden strings.
            op.MyWaitCallback(null);
            Assert.Equal(99995, result.ErrorCode);
            Assert.Equal(-1, result.NewProjectItemID);

            context.paths["/a/plan.pdf"] = new ProjectItem { ProjectItemID = 14, Name = "plan.pdf" };
            Assert.Equal(CErrorCodes.ERROR_C_PROJECT_ITEM_DUPLICATE_NAME, Refusal(() => StudioUtilities.ThrowExceptionIfFileNameMatchesLinkedPdf(context, 11, "plan.pdf")));
            StudioUtilities.ThrowExceptionIfFileNameMatchesLinkedPdf(context, 11, "plan copy.pdf");
            Assert.Equal(new[] { "/a/plan.pdf", "/a/plan copy.pdf" }, context.looked);

            // The copy of a database-held file is a new item of the destination; the cache reset after it is a SQL command.
            Assert.ThrowsAny<Exception>(() => Run(op, "CopyProjectFile", context.items.Rows[1], admin.UserID));
            Assert.Equal(new object[] { 9, 11, "plan copy.pdf", false, (int)ProjectItemStatus.Active, 1 }, Assert.Single(context.created));

            context.projects.Rows[0].ContentHost = "FS";
            Assert.Equal(99997, Refusal(() => Run(op, "CopyProjectFile", context.items.Rows[1], admin.UserID)));
        }

        [Fact]
        public void A_file_is_uploaded_only_into_a_folder_of_its_project_and_its_item_is_created_before_the_cache_reset()
        {
            var context = FolderContext();
            var request = new UploadProjectFileRequest { PublicProjectID = "P-1", DestinationFolderID = 21, FileName = "site.pdf", Blob = new byte[] { 1, 2 }, CRC = 7 };
            var op = Operation<StudioOperationUploadProjectFile, UploadProjectFileRequest>(context, request, admin);
            Assert.Equal(CErrorCodes.ERROR_C_PROJECT_INVALID_FOLDER, Refusal(() => Run(op, "UploadProjectFile")));
            Assert.Empty(context.created);

            request.DestinationFolderID = 11;
            // Any failure after the item's creation, here the cache reset's SQL command, is reported as a SQL error.
            Assert.Equal(CErrorCodes.ERROR_C_SQL, Refusal(() => Run(op, "UploadProjectFile")));
            Assert.Equal(new object[] { 9, 11, "site.pdf", false, (int)ProjectItemStatus.Active, 1 }, Assert.Single(context.created));

            var refused = Operation<StudioOperationUploadProjectFile, UploadProjectFileRequest>(context, request, member);
            Assert.Equal(CErrorCodes.ERROR_C_PERMISSION_DENIED, Refusal(() => Run(refused, "UploadProjectFile")));
        }

        [Fact]
        public void A_streamed_file_is_read_whole_and_uploaded_only_into_a_folder_of_its_project()
        {
            var context = FolderContext();
            var request = new UploadProjectFileStreamRequest { PublicProjectID = "P-1", DestinationFolderID = 21, FileName = "site.pdf", CRC = 7, InputStream = new System.IO.MemoryStream(new byte[] { 1, 2, 3 }) };
            var op = Operation<StudioOperationUploadProjectFileStream, UploadProjectFileStreamRequest>(context, request, admin);
            Assert.Equal(CErrorCodes.ERROR_C_PROJECT_INVALID_ITEM, Refusal(() => Run(op, "ExecuteInternal")));
            Assert.Empty(context.created);

            request.DestinationFolderID = 11;
            Assert.Equal(CErrorCodes.ERROR_C_SQL, Refusal(() => Run(op, "ExecuteInternal")));
            Assert.Equal(new object[] { 9, 11, "site.pdf", false, (int)ProjectItemStatus.Active, 1 }, Assert.Single(context.created));
        }
    }
}
