using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Security.Principal;
using System.Transactions;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Studio.Data.ResponseObjects;
using Xunit;
using Project = Mirilix.Studio.Data.EntityModel.Project;
using Session = Mirilix.Studio.Data.EntityModel.Session;
using User = Mirilix.Studio.Data.EntityModel.User;
using ProjectItemHistory = Mirilix.Studio.Data.EntityModel.ProjectItemHistory;
using Markup = Mirilix.Studio.Data.EntityModel.Markup;
using MarkupResource = Mirilix.Studio.Data.EntityModel.MarkupResource;

namespace Mirilix.Tests.StudioData
{
    /// <summary>
    /// A file's revision history and a markup resource upload, run over in-memory tables as in
    /// StudioOperationsTests (the work behind each operation's client check).
    /// </summary>
    public class ProjectItemHistoryTests
    {
        private class ListSet<T> : DbSet<T>, IQueryable<T> where T : class
        {
            private readonly IQueryable<T> items;
            public ListSet(params T[] items) { this.items = items.AsQueryable(); }
            Expression IQueryable.Expression { get { return items.Expression; } }
            Type IQueryable.ElementType { get { return items.ElementType; } }
            IQueryProvider IQueryable.Provider { get { return items.Provider; } }
            IEnumerator<T> IEnumerable<T>.GetEnumerator() { return items.GetEnumerator(); }
            IEnumerator IEnumerable.GetEnumerator() { return items.GetEnumerator(); }
        }

        private class MemoryContext : StudioDbContext
        {
            public DbSet<User> users = new ListSet<User>();
            public DbSet<Project> projects = new ListSet<Project>();
            public DbSet<ProjectItem> items = new ListSet<ProjectItem>();
            public DbSet<ProjectItemHistory> histories = new ListSet<ProjectItemHistory>();
            public DbSet<ProjectItemContent> contents = new ListSet<ProjectItemContent>();
            public DbSet<Session> sessions = new ListSet<Session>();
            public DbSet<Markup> markups = new ListSet<Markup>();
            public DbSet<MarkupResource> resources = new ListSet<MarkupResource>();
            public override DbSet<User> Users { get { return users; } set { } }
            public override DbSet<Project> Projects { get { return projects; } set { } }
            public override DbSet<ProjectItem> ProjectItems { get { return items; } set { } }
            public override DbSet<ProjectItemHistory> ProjectItemHistories { get { return histories; } set { } }
            public override DbSet<ProjectItemContent> ProjectItemContents { get { return contents; } set { } }
            public override DbSet<Session> Sessions { get { return sessions; } set { } }
            public override DbSet<Markup> Markups { get { return markups; } set { } }
            public override DbSet<MarkupResource> MarkupResources { get { return resources; } set { } }
        }

        private static readonly User Ann = new User { UserID = 1, Email = "ann@example.com", DefaultName = "Ann" };
        private static readonly User Bob = new User { UserID = 2, Email = "bob@example.com", DefaultName = "Bob" };

        private static T Run<T, TRequest>(AStudioOperation<TRequest> op, MemoryContext context, string method)
        {
            // A pool thread can carry an aborted ambient transaction that Mono's WCF host left behind; the operation's own scope would join it.
            Transaction.Current = null;
            typeof(AStudioOperation<TRequest>).GetField("_dbContext", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(op, context);
            try
            {
                return (T)op.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(op, null);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        private static MirilixCollaborationResponse History(MemoryContext context, User user)
        {
            var opParams = new StudioOperationParams<GetProjectItemHistoryRequest>
            {
                Request = new GetProjectItemHistoryRequest { PublicProjectID = "P5", ProjectItemID = 9 },
                UserAgent = "Studio_Server/3.5",
                Identity = new GenericIdentity(user.Email)
            };
            return Run<MirilixCollaborationResponse, GetProjectItemHistoryRequest>(new StudioOperationGetProjectItemHistory(opParams), context, "GetProjectItemHistory");
        }

        // Added with its own content, checked in (the newest content is the item's own), deleted:
        // the check-in takes the item's content and the delete copies it.
        [Fact]
        public void HistoryListsOldestFirstAndADeleteCarriesTheLatestRevision()
        {
            var project = new Project { ProjectID = 5, PublicID = "P5", UserID = 1, Owner = Ann };
            var current = new ProjectItemContent { ProjectItemBlobID = 70, CRC = 77, Size = 700 };
            var first = new ProjectItemContent { ProjectItemBlobID = 60, CRC = 66, Size = 600 };
            var item = new ProjectItem { ProjectItemID = 9, ProjectID = 5, Project = project, Name = "a.pdf", ProjectItemBlobID = 70, ProjectItemContent = current };
            var context = new MemoryContext
            {
                users = new ListSet<User>(Ann, Bob),
                projects = new ListSet<Project>(project),
                items = new ListSet<ProjectItem>(item),
                contents = new ListSet<ProjectItemContent>(first, current),
                histories = new ListSet<ProjectItemHistory>(
                    new ProjectItemHistory { ProjectItemHistoryID = 12, ProjectItemID = 9, OperationType = (int)ProjectItemOperationType.CheckIn, User = Bob, RevisionNumber = 2 },
                    new ProjectItemHistory { ProjectItemHistoryID = 11, ProjectItemID = 9, OperationType = (int)ProjectItemOperationType.Add, User = Ann, RevisionNumber = 1, ProjectItemBlobID = 60, ProjectItemContent = first },
                    new ProjectItemHistory { ProjectItemHistoryID = 13, ProjectItemID = 9, OperationType = (int)ProjectItemOperationType.Delete, User = Ann },
                    new ProjectItemHistory { ProjectItemHistoryID = 14, ProjectItemID = 8, OperationType = (int)ProjectItemOperationType.Add, User = Ann })
            };

            var history = History(context, Ann).ProjectItemHistories;

            Assert.Equal(new[] { ProjectItemOperationType.Add, ProjectItemOperationType.CheckIn, ProjectItemOperationType.Delete }, history.Select(h => h.OperationType).ToArray());
            Assert.Equal(new[] { 66, 77, 77 }, history.Select(h => h.CRC));
            Assert.All(history, h => Assert.True(h.RevisionAvailable));
            Assert.True(history[0].RevisionRestorable);
            Assert.Equal("Bob", history[1].UserName);
            Assert.Equal(history[1].RevisionID, history[2].RevisionID);

            Assert.Equal(CErrorCodes.ERROR_C_PERMISSION_DENIED, Assert.Throws<StudioException>(() => History(context, Bob)).ErrorCode);
        }

        // A resource id that belongs to another markup is refused before anything is written.
        [Fact]
        public void AMarkupResourceOfAnotherMarkupIsNotOverwritten()
        {
            var session = new Session { SessionID = 7, PublicID = "123-456-789" };
            var markup = new Markup { MarkupID = 3, SessionID = 7 };
            var other = new MarkupResource { MarkupResourceID = 4, MarkupID = 99, SessionID = 7, Name = "old.png" };
            var context = new MemoryContext { resources = new ListSet<MarkupResource>(other) };
            var request = new UploadMarkupResourceRequest { MarkupID = 3, MarkupResourceID = 4, Blob = new byte[] { 1, 2, 3 }, Size = 3, Name = "new.png" };

            var e = Assert.Throws<StudioException>(() => StudioOperationUploadMarkupResource.UploadMarkupResourceWorker(markup, session, Ann, context, request));
            Assert.Equal(CErrorCodes.ERROR_C_NOMARKUP, e.ErrorCode);
            Assert.Equal("old.png", other.Name);
            Assert.Equal(0, markup.ResourceCount);
        }
    }
}
