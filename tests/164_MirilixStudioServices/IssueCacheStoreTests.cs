using System;
using System.IO;
using System.Linq;
using Mirilix.Studio.Services.Issues.DtoModels;
using Mirilix.Studio.Services.Issues.IssuesCache.CacheObjects;
using Mirilix.Studio.Services.Issues.IssuesCache.DtoConverters;
using Mirilix.Studio.Services.IssuesCache;
using Mirilix.Studio.Services.IssuesCache.CacheObjects;
using SQLite;
using Xunit;

namespace Mirilix.Tests.StudioServices
{
    /// <summary>The issue cache's store: its unit of work over a SQLite file (sqlite-net), as IssueCache uses it.</summary>
    public class IssueCacheStoreTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "g10-issues-" + Guid.NewGuid().ToString("N"));
        private string DbPath => Path.Combine(dir, "issues_data.db");

        public IssueCacheStoreTests() { NativeSqlite.Preload(); Directory.CreateDirectory(dir); }
        public void Dispose() { try { Directory.Delete(dir, true); } catch { } }

        /// <summary>The tables IssueCache.CreateTables makes.</summary>
        private SQLiteConnection Open()
        {
            var c = new SQLiteConnection(DbPath, false);
            c.CreateTable<IssueCacheObject>();
            c.CreateTable<StatusCacheObject>();
            c.CreateTable<PriorityCacheObject>();
            c.CreateTable<AssigneeCacheObject>();
            c.CreateTable<LastUpdatedCacheObject>();
            return c;
        }

        [Fact]
        public void Issues_statuses_and_the_last_update_row_round_trip_through_the_file()
        {
            using (var c = Open())
            {
                var uow = new IssueCacheUnitOfWork(c);
                uow.Issues.InsertOrUpdate(new IssueCacheObject { Id = "i-1", Title = "Door swing", Number = "7", NumberInt = 7, StatusId = 2, PriorityId = 1, Tags = "a,b" });
                uow.Statuses.InsertOrUpdate(new StatusCacheObject { Id = 2, Name = "Open", Rank = 1, Color = "#ff0000" });
                uow.LastUpdated.InsertOrUpdate(new LastUpdatedCacheObject { Id = "last-updated", TimestampUtcTicks = 42 });
                // queued only: nothing is in the file before Complete
                Assert.Empty(uow.Issues.GetAll());
                uow.Complete();
            }
            using (var c = Open())
            {
                var uow = new IssueCacheUnitOfWork(c);
                // insert-or-update replaces the row with the same key (one "last-updated" row per database)
                uow.LastUpdated.InsertOrUpdate(new LastUpdatedCacheObject { Id = "last-updated", TimestampUtcTicks = 43 });
                uow.Complete();
            }
            using (var c = Open())
            {
                var uow = new IssueCacheUnitOfWork(c);
                IssueCacheObject issue = uow.Issues.GetEntity("i-1");
                Assert.Equal("Door swing", issue.Title);
                Assert.Equal(7, issue.NumberInt);
                Assert.Equal("a,b", issue.Tags);
                Assert.Equal("Open", uow.Statuses.GetEntity(issue.StatusId).Name);
                Assert.Null(uow.Priorities.GetEntity(issue.PriorityId));
                var last = uow.LastUpdated.GetAll();
                Assert.Single(last);
                Assert.Equal(43, last[0].TimestampUtcTicks);
            }
        }

        [Fact]
        public void A_failing_repository_rolls_back_the_whole_commit_and_keeps_its_queue()
        {
            using (var c = Open())
            {
                var uow = new IssueCacheUnitOfWork(c);
                uow.Statuses.InsertOrUpdate(new StatusCacheObject { Id = 2, Name = "Open" });
                uow.Complete();
            }
            using (var c = Open())
            {
                var uow = new IssueCacheUnitOfWork(c);
                uow.Issues.InsertOrUpdate(new IssueCacheObject { Id = "i-9", Title = "written first" });
                // a plain Insert of a key already there fails in the second repository, after the issues were written
                uow.Statuses.Insert(new StatusCacheObject { Id = 2, Name = "Duplicate" });
                Assert.ThrowsAny<SQLiteException>(() => uow.Complete());
                Assert.Null(uow.Issues.GetEntity("i-9"));
                Assert.Equal("Open", uow.Statuses.GetEntity(2).Name);
                // the queue is not cleared: a second Complete fails the same way
                Assert.ThrowsAny<SQLiteException>(() => uow.Complete());
            }
        }

        [Fact]
        public void An_issue_time_sent_with_an_offset_is_cached_as_the_same_instant()
        {
            // SaveIssuesToDatabase, then GetIssues: the service's times carry the author's offset
            var issue = new IssueDto { Id = "i-2", Title = "Stair rail", Created = "2024-05-01T10:00:00+02:00", Status = new StatusDto { Id = 1 }, Priority = new PriorityDto { Id = 1 } };
            using (var c = Open())
            {
                var uow = new IssueCacheUnitOfWork(c);
                uow.Issues.InsertOrUpdate(IssueDtoConverter.ToIssueCacheObject(issue));
                uow.Complete();
            }
            using (var c = Open())
            {
                var read = IssueDtoConverter.ToIssue(new IssueCacheUnitOfWork(c).Issues.GetEntity("i-2"));
                Assert.Equal(new DateTimeOffset(2024, 5, 1, 8, 0, 0, TimeSpan.Zero), read.Created.Value);
            }
        }
    }
}
