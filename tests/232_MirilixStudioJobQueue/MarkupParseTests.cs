using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Entity;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Studio.Data.Parsing;
using Xunit;

namespace Mirilix.Tests.StudioJobQueue
{
    /// <summary>The markup parse job's storage: the queue of markups not yet read, each markup's reply and status read
    /// from its stored blob and kept as its MarkupReply row, and the rows of deleted markups dropped; over tables in
    /// memory.</summary>
    public class MarkupParseTests
    {
        private class ListSet<T> : DbSet<T>, IQueryable<T> where T : class
        {
            public readonly List<T> Rows;
            public ListSet(IEnumerable<T> items) { Rows = items.ToList(); }
            Expression IQueryable.Expression { get { return Rows.AsQueryable().Expression; } }
            Type IQueryable.ElementType { get { return typeof(T); } }
            IQueryProvider IQueryable.Provider { get { return Rows.AsQueryable().Provider; } }
            IEnumerator<T> IEnumerable<T>.GetEnumerator() { return Rows.GetEnumerator(); }
            IEnumerator IEnumerable.GetEnumerator() { return Rows.GetEnumerator(); }
            public override T Add(T entity) { Rows.Add(entity); return entity; }
            public override IEnumerable<T> RemoveRange(IEnumerable<T> entities) { var gone = entities.ToList(); Rows.RemoveAll(gone.Contains); return gone; }
        }

        private class MarkupsContext : StudioDbContext
        {
            public ListSet<Markup> markups;
            public ListSet<MarkupReply> replies;
            public int Saves;
            public override DbSet<Markup> Markups { get { return markups; } set { } }
            public override DbSet<MarkupReply> MarkupReplies { get { return replies; } set { } }
            public override int SaveChanges() { return ++Saves; }
        }

        private static byte[] Blob(string dictionary)
        {
            var ms = new MemoryStream();
            var zip = new DeflaterOutputStream(ms);
            byte[] bytes = dictionary.Select(c => (byte)c).ToArray();
            zip.Write(bytes, 0, bytes.Length);
            zip.Finish();
            return ms.ToArray();
        }

        private static Markup NewMarkup(int id, string dictionary, DateTime? deleted = null)
        {
            return new Markup { MarkupID = id, DocumentID = 7, UserID = 3, Type = "Text", Blob = dictionary == null ? null : Blob(dictionary), Deleted = deleted };
        }

        [Fact]
        public void TheQueueHoldsUnreadMarkupsAndEachIsStoredAsReplyOrStatus()
        {
            var read = NewMarkup(1, "<</Subtype/Text/Contents(seen)>>");
            var context = new MarkupsContext
            {
                markups = new ListSet<Markup>(new[]
                {
                    NewMarkup(4, "<</Subtype/Text/IRT(m2)/StateModel(Review)/State(Accepted)>>"),
                    NewMarkup(2, "<</Subtype/Square>>"),
                    NewMarkup(3, "<</Subtype/Text/IRT(m2)/Contents(why?)>>"),
                    read,
                    NewMarkup(5, null),
                    NewMarkup(6, "<</Subtype/Text>>", DateTime.UtcNow)
                }),
                replies = new ListSet<MarkupReply>(new[] { new MarkupReply { ReplyMarkupID = 1, ReplyMarkup = read } })
            };

            var results = new List<IReportMarkup>();
            using (var storage = new SqlStatusStorage(context))
            {
                Markup markup;
                while (storage.TryGetMarkupFromQueue(out markup))
                    results.Add(storage.ProcessMarkup(markup));
            }

            Assert.Equal(new[] { 2, 3, 4 }, results.Select(r => r.MarkupID).ToArray());
            Assert.Equal(new[] { "No", "Yes", "No" }, results.Select(r => r.IsNonStatusReply).ToArray());
            Assert.Equal(new[] { "No", "No", "Yes" }, results.Select(r => r.IsStatus).ToArray());
            Assert.Equal("Accepted", results[2].State);
            Assert.Null(results[1].State);

            var stored = context.replies.Rows.ToDictionary(r => r.ReplyMarkupID);
            Assert.Equal(new[] { 1, 2, 3, 4 }, stored.Keys.OrderBy(k => k).ToArray());
            Assert.False(stored[2].IsReply);
            Assert.True(stored[3].IsReply);
            Assert.Null(stored[3].Status);
            Assert.True(stored[4].IsReply);
            Assert.Equal("Accepted", stored[4].Status);
            Assert.Equal(3, context.Saves);
        }

        [Fact]
        public void CleaningDropsOnlyTheRowsOfDeletedMarkups()
        {
            var live = NewMarkup(1, "<</Subtype/Text>>");
            var gone = NewMarkup(2, "<</Subtype/Text>>", DateTime.UtcNow);
            var context = new MarkupsContext
            {
                markups = new ListSet<Markup>(new[] { live, gone }),
                replies = new ListSet<MarkupReply>(new[]
                {
                    new MarkupReply { ReplyMarkupID = 1, ReplyMarkup = live },
                    new MarkupReply { ReplyMarkupID = 2, ReplyMarkup = gone }
                })
            };

            new SqlStatusStorage(context).CleanOldReportInformation();

            Assert.Equal(new[] { 1 }, context.replies.Rows.Select(r => r.ReplyMarkupID).ToArray());
            Assert.Equal(1, context.Saves);
        }
    }
}
