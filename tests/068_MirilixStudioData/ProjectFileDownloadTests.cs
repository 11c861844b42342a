using System.Data.Entity;
using System.Reflection;
using System.Security.Principal;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data;
using Mirilix.Studio.Data.Core;
using Mirilix.Studio.Data.EntityModel;
using Xunit;
using Project = Mirilix.Studio.Data.EntityModel.Project;
using User = Mirilix.Studio.Data.EntityModel.User;

namespace Mirilix.Tests.StudioData
{
    /// <summary>
    /// A project file's chunked download begun over in-memory tables (the work behind the
    /// operation's client check).
    /// </summary>
    public class ProjectFileDownloadTests
    {
        private class MemoryContext : StudioDbContext
        {
            public DbSet<User> users = new ListSet<User>();
            public DbSet<Project> projects = new ListSet<Project>();
            public DbSet<ProjectItem> items = new ListSet<ProjectItem>();
            public ListSet<ProjectDownloadRecord> records = new ListSet<ProjectDownloadRecord>();
            public override DbSet<User> Users { get { return users; } set { } }
            public override DbSet<Project> Projects { get { return projects; } set { } }
            public override DbSet<ProjectItem> ProjectItems { get { return items; } set { } }
            public override DbSet<ProjectDownloadRecord> ProjectDownloadRecords { get { return records; } set { } }
        }

        private static string Start(MemoryContext context, string email)
        {
            var op = new StudioOperationDownloadProjectFileStart(new StudioOperationParams<DownloadProjectFileStartRequest>
            {
                Request = new DownloadProjectFileStartRequest { PublicProjectID = "P5", ProjectItemID = 9 },
                UserAgent = "Studio_Server/3.5",
                ClientIP = "::1",
                Identity = new GenericIdentity(email)
            });
            typeof(AStudioOperation<DownloadProjectFileStartRequest>).GetField("_dbContext", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(op, context);
            try
            {
                return (string)op.GetType().GetMethod("DownloadProjectFileStart", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(op, null);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        // The owner's download is recorded with the handed-out content and read back by its key;
        // a user who is no member of the project is refused and nothing is recorded.
        [Fact]
        public void AStartedDownloadIsRecordedAndAnOutsiderIsRefused()
        {
            var ann = new User { UserID = 1, Email = "ann@example.com" };
            var bob = new User { UserID = 2, Email = "bob@example.com" };
            var project = new Project { ProjectID = 5, PublicID = "P5", UserID = 1, Owner = ann };
            var content = new ProjectItemContent { ProjectItemBlobID = 70, Blob = new byte[] { 37, 80, 68, 70 } };
            var context = new MemoryContext
            {
                users = new ListSet<User>(ann, bob),
                projects = new ListSet<Project>(project),
                items = new ListSet<ProjectItem>(new ProjectItem { ProjectItemID = 9, ProjectID = 5, Project = project, Name = "a.pdf", ProjectItemContent = content })
            };

            Assert.Equal(CErrorCodes.ERROR_C_PERMISSION_DENIED, Assert.Throws<StudioException>(() => Start(context, bob.Email)).ErrorCode);
            Assert.Empty(context.records.Rows);

            var transfer = new DownloadChunkTransfer(Start(context, ann.Email));
            Assert.Equal(content.Blob, transfer.GetContentChunk(0, 100));
            transfer.WipeCache();
            var record = Assert.Single(context.records.Rows);
            Assert.Equal(new object[] { 5, 1, "ann@example.com", "::1" }, new object[] { record.ProjectID, record.UserID, record.Username, record.IpAddress });
            Assert.Same(content, Assert.Single(record.ProjectItemContents));
        }
    }
}
