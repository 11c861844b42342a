using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Mirilix.Studio.Client.Cache;
using Mirilix.Studio.Client.Cache.Services;
using Mirilix.Studio.Data.ResponseObjects;
using Xunit;

namespace Mirilix.Tests.CollabClient
{
    /// <summary>
    /// The offline session cache, kept per server host and session under the session cache root:
    /// cached markups with the uploader's pending ones laid over them, pending IDs, and documents
    /// deleted offline.
    /// </summary>
    public class SessionCacheServiceTests : IDisposable
    {
        private const string Email = "user@example.com";
        private const string SessionID = "123-456-789";
        private readonly string m_strHost = "cache-test-" + Guid.NewGuid().ToString("N");
        private readonly SessionCacheService m_oCache;
        private readonly List<Markup> m_oPendingMarkups = new List<Markup>();
        private readonly List<Markup> m_oPendingDeletions = new List<Markup>();

        public SessionCacheServiceTests()
        {
            var calls = new List<object[]>();
            var hostname = ServiceFake<IHostnameProvider>.Make(calls, new Dictionary<string, Func<object[], object>>
            {
                { "get_DisplayHostname", args => m_strHost },
            });
            m_oCache = new SessionCacheService(hostname);
            m_oCache.SetPendingSource(id => m_oPendingDeletions.Where(a => id == 7), id => m_oPendingMarkups.Where(a => id == 7));
        }

        public void Dispose()
        {
            var path = Path.Combine(SessionCacheService.SessionCacheRoot, m_strHost);
            if (Directory.Exists(path))
                Directory.Delete(path, true);
        }

        private static Markup MarkupOf(int pUserID, int pMarkupID, string pType)
        {
            return new Markup { UserID = pUserID, MarkupID = pMarkupID, Type = pType };
        }

        [Fact]
        public void A_document_uploaded_after_it_was_cached_offline_keeps_its_markups_under_its_new_id()
        {
            m_oCache.SaveDocumentMarkups(Email, SessionID, -5, new[] { MarkupOf(1, 1, "Saved"), MarkupOf(1, 2, "Saved") });

            m_oCache.PendingDocumentIsNowUploaded(Email, SessionID, -5, 42);

            Assert.Equal(new[] { 1, 2 }, m_oCache.LoadDocumentMarkups(Email, SessionID, 42).Select(a => a.MarkupID).OrderBy(a => a).ToArray());
        }

        [Fact]
        public void A_documents_markups_are_the_cached_ones_with_the_pending_changes_over_them_and_the_pending_deletions_left_out()
        {
            m_oCache.SaveDocumentMarkups(Email, SessionID, 7, new[] { MarkupOf(1, 1, "Saved"), MarkupOf(1, 2, "Saved"), MarkupOf(1, 3, "Saved") });
            m_oPendingMarkups.Add(MarkupOf(1, 2, "Changed"));
            m_oPendingMarkups.Add(MarkupOf(1, -2, "New"));
            m_oPendingDeletions.Add(MarkupOf(1, 3, "Saved"));

            var markups = m_oCache.LoadDocumentMarkups(Email, SessionID, 7).OrderBy(a => a.MarkupID).ToList();

            Assert.Equal(new[] { -2, 1, 2 }, markups.Select(a => a.MarkupID).ToArray());
            Assert.Equal(new[] { "New", "Saved", "Changed" }, markups.Select(a => a.Type).ToArray());
            Assert.Equal(new[] { true, false, true }, markups.Select(a => a.IsPendingUpload).ToArray());
        }

        [Fact]
        public void An_uploaded_markup_is_kept_under_the_id_the_server_gave_it_and_a_deleted_one_is_gone()
        {
            m_oCache.SaveDocumentMarkups(Email, SessionID, 7, new[] { MarkupOf(1, 1, "Saved"), MarkupOf(1, -2, "New") });

            m_oCache.PendingMarkupIsNowUploaded(Email, SessionID, 7, -2, MarkupOf(1, 40, "New"));
            m_oCache.DeleteMarkup(Email, SessionID, 7, MarkupOf(1, 1, "Saved"));

            var markup = Assert.Single(m_oCache.LoadDocumentMarkups(Email, SessionID, 7));
            Assert.Equal(40, markup.MarkupID);
            Assert.Equal("New", markup.Type);
        }

        [Fact]
        public void Pending_ids_count_down_from_minus_two_and_the_map_to_server_ids_is_kept()
        {
            // the session's folder is there once its documents are cached
            m_oCache.SaveDocuments(Email, SessionID, new List<FileProperty>());

            Assert.Equal(-2, m_oCache.GetNextPendingID(Email, SessionID));
            Assert.Equal(-3, m_oCache.GetNextPendingID(Email, SessionID));
            Assert.Equal(-4, m_oCache.GetNextPendingID(Email, SessionID));

            m_oCache.AddPendingIDEntry(Email, SessionID, Tuple.Create(-2, 40));
            m_oCache.AddPendingIDEntry(Email, SessionID, Tuple.Create(-3, 41));

            var map = m_oCache.LoadPendingIDMap(Email, SessionID);
            Assert.Equal(40, map[-2]);
            Assert.Equal(41, map[-3]);

            // an entry added to a map saved empty
            m_oCache.SavePendingIDMap(Email, SessionID, new Dictionary<int, int>());
            m_oCache.AddPendingIDEntry(Email, SessionID, Tuple.Create(-4, 42));
            Assert.Equal(new Dictionary<int, int> { { -4, 42 } }, m_oCache.LoadPendingIDMap(Email, SessionID));
        }

        [Fact]
        public void A_document_deleted_offline_is_hidden_until_the_server_confirms_and_shows_again_when_it_refuses()
        {
            m_oCache.SaveDocuments(Email, SessionID, new List<FileProperty> { new FileProperty { DocumentID = 5 }, new FileProperty { DocumentID = 6 } });
            m_oCache.SaveDocumentMarkups(Email, SessionID, 5, new[] { MarkupOf(1, 1, "Saved") });

            m_oCache.AddPendingDocumentDeletion(Email, SessionID, 5);
            m_oCache.AddPendingDocumentDeletion(Email, SessionID, 6);
            Assert.Empty(m_oCache.LoadDocuments(Email, SessionID));
            Assert.Empty(m_oCache.LoadDocumentMarkups(Email, SessionID, 5));

            m_oCache.PendingDocumentDeletionIsNowDeleted(Email, SessionID, 5);
            m_oCache.PendingDocumentDeletionFailed(Email, SessionID, 6);

            Assert.Equal(new[] { 6 }, m_oCache.LoadDocuments(Email, SessionID).Select(a => a.DocumentID).ToArray());
        }
    }
}
