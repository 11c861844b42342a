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
using Mirilix.Studio.Data.Authentication;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Studio.Data.ResponseObjects;
using Xunit;
using Project = Mirilix.Studio.Data.EntityModel.Project;
using Session = Mirilix.Studio.Data.EntityModel.Session;
using User = Mirilix.Studio.Data.EntityModel.User;

namespace Mirilix.Tests.StudioData
{
    /// <summary>
    /// The server's operations run against a context whose tables are in memory (the
    /// connection to the real database is a hidden string): the rules each applies to what it
    /// reads. Execute first checks the client's user agent, whose parsing pattern is a hidden
    /// string, so the tests call the work behind that check.
    /// </summary>
    public class StudioOperationsTests
    {
        // An in-memory set in place of a table: the context's sets are virtual for this.
        private class ListSet<T> : DbSet<T>, IQueryable<T> where T : class
        {
            private readonly IQueryable<T> items;
            public ListSet(IEnumerable<T> items) { this.items = items.ToList().AsQueryable(); }
            Expression IQueryable.Expression { get { return items.Expression; } }
            Type IQueryable.ElementType { get { return items.ElementType; } }
            IQueryProvider IQueryable.Provider { get { return items.Provider; } }
            IEnumerator<T> IEnumerable<T>.GetEnumerator() { return items.GetEnumerator(); }
            IEnumerator IEnumerable.GetEnumerator() { return items.GetEnumerator(); }
        }

        private class MemoryContext : StudioDbContext
        {
            public DbSet<User> users = new ListSet<User>(new User[0]);
            public DbSet<Project> projects = new ListSet<Project>(new Project[0]);
            public DbSet<ProjectMember> members = new ListSet<ProjectMember>(new ProjectMember[0]);
            public DbSet<ProjectItem> items = new ListSet<ProjectItem>(new ProjectItem[0]);
            public DbSet<ProjectItemLock> locks = new ListSet<ProjectItemLock>(new ProjectItemLock[0]);
            public DbSet<Session> sessions = new ListSet<Session>(new Session[0]);
            public DbSet<Document> documents = new ListSet<Document>(new Document[0]);
            public DbSet<SessionRestrictedUser> restricted = new ListSet<SessionRestrictedUser>(new SessionRestrictedUser[0]);
            public DbSet<SharedItem> shared = new ListSet<SharedItem>(new SharedItem[0]);
            public override DbSet<User> Users { get { return users; } set { } }
            public override DbSet<Project> Projects { get { return projects; } set { } }
            public override DbSet<ProjectMember> ProjectMembers { get { return members; } set { } }
            public override DbSet<ProjectItem> ProjectItems { get { return items; } set { } }
            public override DbSet<ProjectItemLock> ProjectItemLocks { get { return locks; } set { } }
            public override DbSet<Session> Sessions { get { return sessions; } set { } }
            public override DbSet<Document> Documents { get { return documents; } set { } }
            public override DbSet<SessionRestrictedUser> SessionRestrictedUsers { get { return restricted; } set { } }
            public override DbSet<SharedItem> SharedItems { get { return shared; } set { } }
        }

        private const string Agent = "Studio_Server/3.5";

        private static readonly User Ann = new User { UserID = 1, Email = "ann@example.com", DefaultName = "Ann" };
        private static readonly User Bob = new User { UserID = 2, Email = "bob@example.com", DefaultName = "Bob" };

        // The operation as the server builds it, signed in as the given user, over the context.
        private static TOp Op<TOp, TRequest>(TRequest request, MemoryContext context, User user) where TOp : AStudioOperation<TRequest>
        {
            var opParams = new StudioOperationParams<TRequest> { Request = request, UserAgent = Agent, Identity = user == null ? null : new GenericIdentity(user.Email) };
            var op = (TOp)Activator.CreateInstance(typeof(TOp), opParams);
            typeof(AStudioOperation<TRequest>).GetField("_dbContext", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(op, context);
            return op;
        }

        // The operation's work behind its client check.
        private static T Run<T>(object op, string method)
        {
            // A pool thread can carry an aborted ambient transaction that Mono's WCF host left behind; the operation's own scope would join it.
            Transaction.Current = null;
            try
            {
                return (T)op.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(op, null);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        [Fact]
        public void APasswordProtectedShareLinkHandsOutItsDownloadOnlyForTheRightPassword()
        {
            var link = new SharedItem
            {
                ShareLink = "k3x9", DownloadLink = "http://loopback/d/k3x9", Enabled = true, PasswordProtected = true,
                PasswordHash = new BCryptCredentialProvider().HashPassword("open sesame"), SharingUser = Ann,
                ProjectItem = new ProjectItem { Name = "plan.pdf" }, FlattenState = (int)FlattenState.WaitingForMetadataExtraction
            };
            var context = new MemoryContext { shared = new ListSet<SharedItem>(new[] { link }) };

            var view = Op<StudioOperationGetShareLinkPublic, GetShareLinkPublicRequest>(new GetShareLinkPublicRequest { LinkID = "k3x9" }, context, null).GetLink();
            Assert.Null(view.DownloadLink);
            Assert.Equal("plan.pdf", view.Filename);
            Assert.True(view.PasswordProtected && view.FlattenPending);

            var wrong = Op<StudioOperationGetShareLinkPublic, GetShareLinkPublicRequest>(new GetShareLinkPublicRequest { LinkID = "k3x9", Password = "guess" }, context, null);
            Assert.Equal(CErrorCodes.ERROR_C_INVALID_PASSWORD, Assert.Throws<StudioException>(() => wrong.GetLink()).ErrorCode);
            Assert.Equal(0, link.DownloadCount);
        }

        [Fact]
        public void ShareLinksListOnlyLiveUnhiddenLinksAndOnlyToThoseWithAccessToTheProject()
        {
            var project = new Project { ProjectID = 5, PublicID = "P5", UserID = 1, Owner = Ann };
            Func<int, bool, bool, DateTime?, SharedItem> link = (id, enabled, hidden, expires) => new SharedItem
            {
                SharedItemID = id, ProjectID = 5, Project = project, ShareLink = "l" + id, Enabled = enabled, Hidden = hidden, Expires = expires
            };
            var context = new MemoryContext
            {
                users = new ListSet<User>(new[] { Ann, Bob }),
                projects = new ListSet<Project>(new[] { project }),
                shared = new ListSet<SharedItem>(new[] { link(1, false, false, null), link(2, true, true, null), link(3, true, false, DateTime.UtcNow.AddDays(-1)) })
            };

            Assert.Empty(StudioOperationGetShareLinks.ShareLinkResponses(context, Ann, "P5", false, false));
            var e = Assert.Throws<StudioException>(() => StudioOperationGetShareLinks.ShareLinkResponses(context, Bob, "P5", true, true));
            Assert.Equal(CErrorCodes.ERROR_C_PERMISSION_DENIED, e.ErrorCode);
        }

        [Fact]
        public void SessionDocumentsListTheLiveDocumentsOfTheSessionOnly()
        {
            var session = new Session { SessionID = 7, PublicID = "123-456-789", UserID = Ann.UserID, Type = (int)UserAccessControlMode.OpenAccess };
            var other = new Session { SessionID = 8, PublicID = "987-654-321" };
            var context = new MemoryContext
            {
                users = new ListSet<User>(new[] { Ann }),
                sessions = new ListSet<Session>(new[] { session, other }),
                documents = new ListSet<Document>(new[]
                {
                    new Document { DocumentID = 1, Name = "a.pdf", Session = session },
                    new Document { DocumentID = 2, Name = "old.pdf", Session = session, Status = (int)DocumentStatus.Deleted },
                    new Document { DocumentID = 3, Name = "b.pdf", Session = other },
                })
            };

            var response = Run<MirilixCollaborationResponse>(Op<StudioOperationGetSessionDocuments, GetSessionDocumentsRequest>(
                new GetSessionDocumentsRequest { SessionID = "123-456-789" }, context, Ann), "GetSessionDocuments");
            Assert.Equal(new[] { "a.pdf" }, response.FileProperties.Select(d => d.Name));
        }

        [Fact]
        public void JoinedProjectsAreTheMembershipsNotOwnedForgottenOrDeleted()
        {
            Func<int, string, int, int, Project> project = (id, name, owner, status) => new Project { ProjectID = id, PublicID = "P" + id, Name = name, UserID = owner, Owner = owner == 1 ? Ann : Bob, Status = status };
            var shared = project(1, "Shared", 2, 0);
            var own = project(2, "Own", 1, 0);
            var gone = project(3, "Gone", 2, (int)ProjectStatus.Deleted);
            var left = project(4, "Left", 2, 0);
            var context = new MemoryContext
            {
                users = new ListSet<User>(new[] { Ann, Bob }),
                members = new ListSet<ProjectMember>(new[]
                {
                    new ProjectMember { UserID = 1, Project = shared }, new ProjectMember { UserID = 1, Project = own },
                    new ProjectMember { UserID = 1, Project = gone }, new ProjectMember { UserID = 1, Project = left, Forgotten = true },
                })
            };

            var response = Run<MirilixCollaborationResponse>(Op<StudioOperationGetProjectsJoined, GetProjectsJoinedRequest>(new GetProjectsJoinedRequest(), context, Ann), "GenerateResponse");
            var joined = Assert.Single(response.Projects);
            Assert.Equal("Shared", joined.Name);
            Assert.Equal("bob@example.com", joined.OwnerEmail);
        }

        [Fact]
        public void ProjectStatisticsCountTheLiveFilesFoldersBytesAndMembers()
        {
            var project = new Project { ProjectID = 5, PublicID = "P5", Name = "Tower", UserID = 1, Owner = Ann, StorageQuota = 1000 };
            project.Members.Add(new ProjectMember { UserID = 2 });
            var context = new MemoryContext
            {
                users = new ListSet<User>(new[] { Ann }),
                projects = new ListSet<Project>(new[] { project }),
                members = new ListSet<ProjectMember>(new[] { new ProjectMember { ProjectID = 5, UserID = 2 }, new ProjectMember { ProjectID = 5, UserID = 3, Forgotten = true } }),
                items = new ListSet<ProjectItem>(new[]
                {
                    new ProjectItem { ProjectID = 5, IsFolder = true, Name = "/" },
                    new ProjectItem { ProjectID = 5, Name = "a.pdf", ProjectItemContent = new ProjectItemContent { Size = 300 } },
                    new ProjectItem { ProjectID = 5, Name = "b.pdf", ProjectItemContent = new ProjectItemContent { Size = 200 } },
                    new ProjectItem { ProjectID = 5, Name = "c.pdf", Status = (int)ProjectItemStatus.Creating, ProjectItemContent = new ProjectItemContent { Size = 999 } },
                    new ProjectItem { ProjectID = 6, Name = "x.pdf", ProjectItemContent = new ProjectItemContent { Size = 999 } },
                })
            };

            var stats = Run<MirilixCollaborationResponse>(Op<StudioOperationGetProjectStatistics, GetProjectStatisticsRequest>(
                new GetProjectStatisticsRequest { PublicProjectID = "P5" }, context, Ann), "BuildResponse").Projects.Single();
            Assert.Equal(1, stats.UserCount);
            Assert.Equal(2, stats.FileCount);
            Assert.Equal(1, stats.FolderCount);
            Assert.Equal(500L, stats.TotalBytes);
            Assert.Equal(1000L, stats.MaxBytes);
        }

        [Fact]
        public void UndoingACheckoutOfAnUnlockedFileFailsAndAStrangerIsRefused()
        {
            var project = new Project { ProjectID = 5, PublicID = "P5", UserID = 1, Owner = Ann };
            var item = new ProjectItem { ProjectItemID = 9, ProjectID = 5, Project = project, Name = "a.pdf" };
            var context = new MemoryContext
            {
                users = new ListSet<User>(new[] { Ann, Bob }),
                projects = new ListSet<Project>(new[] { project }),
                items = new ListSet<ProjectItem>(new[] { item }),
            };
            var request = new UndoProjectItemCheckoutRequest { PublicProjectID = "P5", ProjectItemID = 9 };

            var e = Assert.Throws<StudioException>(() => Run<object>(Op<StudioOperationUndoProjectItemCheckout, UndoProjectItemCheckoutRequest>(request, context, Ann), "UndoCheckout"));
            Assert.Equal(CErrorCodes.ERROR_C_PROJECT_NOT_ITEM_LOCK_OWNER, e.ErrorCode);
            e = Assert.Throws<StudioException>(() => Run<object>(Op<StudioOperationUndoProjectItemCheckout, UndoProjectItemCheckoutRequest>(request, context, Bob), "UndoCheckout"));
            Assert.Equal(CErrorCodes.ERROR_C_PERMISSION_DENIED, e.ErrorCode);
        }
    }
}
