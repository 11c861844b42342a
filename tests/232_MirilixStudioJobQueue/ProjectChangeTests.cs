using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data;
using Mirilix.Studio.Data.EntityModel;
using Xunit;

namespace Mirilix.Tests.StudioJobQueue
{
    /// <summary>The project change e-mail's entry: a project's documents added, checked in (edited) and deleted inside
    /// the span, one item per document, action and user name; over tables in memory.</summary>
    public class ProjectChangeTests
    {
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

        private class ProjectContext : StudioDbContext
        {
            public DbSet<ProjectItem> items;
            public DbSet<ProjectItemDeleted> deleted;
            public override DbSet<ProjectItem> ProjectItems { get { return items; } set { } }
            public override DbSet<ProjectItemDeleted> ProjectItemDeleteds { get { return deleted; } set { } }
        }

        [Fact]
        public void AddsEditsAndDeletesInsideTheSpanAreListedPerDocument()
        {
            var start = new DateTime(2026, 3, 1, 0, 0, 0, DateTimeKind.Utc);
            var end = start.AddDays(1);
            var ann = new User { UserID = 1, DefaultName = "Ann", Email = "ann@example.com" };
            var bob = new User { UserID = 2, DefaultName = "Bob", Email = "bob@example.com" };

            var plan = new ProjectItem { ProjectID = 5, Name = "plan.pdf" };
            Action<ProjectItem, ProjectItemOperationType, DateTime, User> history = (item, op, at, user) =>
                item.ProjectItemHistories.Add(new ProjectItemHistory { ProjectItem = item, OperationType = (int)op, Timestamp = at, User = user });
            history(plan, ProjectItemOperationType.Add, start.AddHours(1), ann);
            history(plan, ProjectItemOperationType.CheckIn, start.AddHours(2), bob);
            history(plan, ProjectItemOperationType.CheckIn, start.AddHours(3), bob);
            // The end instant belongs to the next span; a move is no change reported.
            history(plan, ProjectItemOperationType.CheckIn, end, ann);
            history(plan, ProjectItemOperationType.Move, start.AddHours(4), ann);
            var folder = new ProjectItem { ProjectID = 5, Name = "Sheets", IsFolder = true };
            history(folder, ProjectItemOperationType.Add, start.AddHours(1), ann);
            var other = new ProjectItem { ProjectID = 6, Name = "other.pdf" };
            history(other, ProjectItemOperationType.Add, start.AddHours(1), ann);

            var gone = new ProjectItemDeleted { ProjectID = 5, Name = "old.pdf", ProjectItemHistoryDeleted = new List<ProjectItemHistoryDeleted>() };
            gone.ProjectItemHistoryDeleted.Add(new ProjectItemHistoryDeleted { ProjectItemDeleted = gone, OperationType = (int)ProjectItemOperationType.Delete, Timestamp = start.AddHours(5), User = ann });

            var context = new ProjectContext
            {
                items = new ListSet<ProjectItem>(new[] { plan, folder, other }),
                deleted = new ListSet<ProjectItemDeleted>(new[] { gone })
            };

            var entry = ProjectChangeNotificationBuilder.GetProjectChangeNotificationEntry(context, new Project { ProjectID = 5, Name = "Tower" }, start, end);

            Assert.Equal("Tower", entry.ProjectName);
            var added = Assert.Single(entry.DocumentsAdded);
            Assert.Equal(new object[] { "plan.pdf", "Processing", "ann@example.com" }, new object[] { added.Document, added.Action, added.Users.Single() });
            var edited = Assert.Single(entry.DocumentsEdited);
            Assert.Equal(new object[] { "plan.pdf", "2 Edits", "bob@example.com" }, new object[] { edited.Document, edited.Action, edited.Users.Single() });
            var deleted = Assert.Single(entry.DocumentsDeleted);
            Assert.Equal(new object[] { "old.pdf", "Deleted" }, new object[] { deleted.Document, deleted.Action });
        }
    }
}
