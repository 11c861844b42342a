using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using System.Net;
using System.Reflection;
using System.Threading;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio;
using Mirilix.Studio.Collaboration;
using Mirilix.Studio.Data.CacheModel;
using Xunit;

namespace Mirilix.Tests.CollabServer
{
    // The request handlers over the server's session cache held in memory; their replies go out
    // through the SignalR bridge's queue, as they do for a SignalR client.
    public class StudioHandlersTests : IDisposable
    {
        class RecordingQueue : IStudioQueue
        {
            public readonly List<Tuple<string, string, byte[]>> Sent = new List<Tuple<string, string, byte[]>>();
            public bool Initialize(string pConnectionString, CancellationToken pToken) { return true; }
            public void DeclareQueue(string queueName) { }
            public void Send(string pQueue, string pCorrelationId, byte[] pBuffer, int pBytes) { Sent.Add(Tuple.Create(pQueue, pCorrelationId, pBuffer)); }
            public void Send(string pQueue, byte[] pBuffer, int pBytes) { Sent.Add(Tuple.Create(pQueue, (string)null, pBuffer)); }
            public void BeginReceive(string pQueue, Action<string, byte[]> pOnReceive) { }
            public void Dispose() { }
        }

        class ListSet<T> : DbSet<T>, IQueryable<T> where T : class
        {
            public readonly List<T> Rows = new List<T>();
            readonly Func<T, object> key;
            public ListSet(Func<T, object> key) { this.key = key; }
            IQueryable<T> Query { get { return Rows.AsQueryable(); } }
            Expression IQueryable.Expression { get { return Query.Expression; } }
            Type IQueryable.ElementType { get { return typeof(T); } }
            IQueryProvider IQueryable.Provider { get { return Query.Provider; } }
            IEnumerator<T> IEnumerable<T>.GetEnumerator() { return Rows.ToList().GetEnumerator(); }
            IEnumerator IEnumerable.GetEnumerator() { return Rows.ToList().GetEnumerator(); }
            public override T Find(params object[] keyValues) { return Rows.FirstOrDefault(r => Equals(key(r), keyValues[0])); }
            public override T Add(T entity) { Rows.Add(entity); return entity; }
            public override T Remove(T entity) { Rows.Remove(entity); return entity; }
        }

        class MemoryCache : CacheContext
        {
            public readonly ListSet<ServerUser> users = new ListSet<ServerUser>(u => u.Token);
            public readonly ListSet<ServerSession> sessions = new ListSet<ServerSession>(s => s.PublicID);
            public int Saves;
            public MemoryCache() : base("Data Source=(none)") { }
            public override DbSet<ServerUser> ServerUsers { get { return users; } set { } }
            public override DbSet<ServerSession> ServerSessions { get { return sessions; } set { } }
            public override int SaveChanges() { return ++Saves; }
        }

        static readonly FieldInfo CachedSettings = typeof(Mirilix.Studio.Settings).GetField("_system_settings", BindingFlags.Static | BindingFlags.NonPublic);

        readonly RecordingQueue queue = new RecordingQueue();
        readonly EnterpriseSignalRBridgeServer server;
        readonly MemoryCache cache = new MemoryCache();

        public StudioHandlersTests()
        {
            // The server's settings as read from its settings file, here with no database named.
            CachedSettings.SetValue(null, new Mirilix.Studio.Settings());
            server = new EnterpriseSignalRBridgeServer(queue, IPAddress.Loopback, 0, null, "udp-key");
        }

        public void Dispose()
        {
            CachedSettings.SetValue(null, null);
        }

        void Run(AStudioServiceOperation handler)
        {
            typeof(AStudioServiceOperation).GetProperty("Cache", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(handler, cache);
            handler.Execute();
        }

        List<Tuple<string, Transport>> Replies()
        {
            return queue.Sent.Select(s => Tuple.Create(s.Item2, new TransportEncoder().Decode(s.Item3, s.Item3.Length))).ToList();
        }

        ServerUser Attendee(int userID, string connection, ServerSession session)
        {
            var user = new ServerUser { UserID = userID, Token = 100 + userID, EndPoint = new SignalREndPoint(connection).ToString(), Language = "en", Session = session };
            cache.users.Rows.Add(user);
            if (session != null)
            {
                session.Users.Add(user);
            }
            return user;
        }

        // A request names its user by the token the login gave (the cache's key), as the clients send it.
        static Dictionary<string, string> Request(int userID, string publicSessionID)
        {
            return new Dictionary<string, string> { { CCommands.KEY_USER_TOKEN, (100 + userID).ToString() }, { CCommands.KEY_SESSION_ID, publicSessionID } };
        }

        [Fact]
        public void A_session_update_from_a_user_the_server_does_not_know_is_refused()
        {
            Run(new UpdateSessionHandler(server, new SignalREndPoint("abc"), Request(5, "123-456-789")));

            var reply = Assert.Single(Replies());
            Assert.Equal("C:abc", reply.Item1);
            Assert.Equal(CCommands.CMD_UPDATE_SESSION_RESPONSE, reply.Item2.Command);
            Assert.Equal(CErrorCodes.ERROR_C_INVALID_ARGUMENT.ToString(), reply.Item2.Data[CCommands.KEY_ERROR_CODE]);
            Assert.Equal("ValidateUser.fake_user_or_outdated_client_version", reply.Item2.Data[CCommands.KEY_ERROR]);
        }

        [Fact]
        public void A_known_user_on_another_connection_or_outside_a_session_is_refused()
        {
            Attendee(5, "abc", null);

            Run(new UpdateSessionHandler(server, new SignalREndPoint("xyz"), Request(5, "123-456-789")));
            Run(new UpdateSessionHandler(server, new SignalREndPoint("abc"), Request(5, "123-456-789")));

            var replies = Replies();
            Assert.Equal(2, replies.Count);
            Assert.Equal(CErrorCodes.ERROR_C_INVALID_ARGUMENT.ToString(), replies[0].Item2.Data[CCommands.KEY_ERROR_CODE]);
            Assert.Equal(CErrorCodes.ERROR_C_NOSESSION.ToString(), replies[1].Item2.Data[CCommands.KEY_ERROR_CODE]);
            Assert.Equal("ValidateUserAndSession.user_not_in_any_session", replies[1].Item2.Data[CCommands.KEY_ERROR]);
        }

        [Fact]
        public void A_request_naming_another_session_than_the_users_is_refused()
        {
            var session = new ServerSession { PublicID = "123-456-789", SessionID = 7 };
            cache.sessions.Rows.Add(session);
            Attendee(5, "abc", session);

            Run(new UpdateSessionHandler(server, new SignalREndPoint("abc"), Request(5, "987-654-321")));

            var reply = Assert.Single(Replies());
            Assert.Equal(CErrorCodes.ERROR_C_SESSION_INVALID.ToString(), reply.Item2.Data[CCommands.KEY_ERROR_CODE]);
            Assert.Equal("ValidateUserAndSession.user_session_mismatched", reply.Item2.Data[CCommands.KEY_ERROR]);
        }

        [Fact]
        public void Refreshing_documents_tells_every_attendee_of_the_session_and_no_one_else()
        {
            var session = new ServerSession { PublicID = "123-456-789", SessionID = 7 };
            cache.sessions.Rows.Add(session);
            Attendee(5, "abc", session);
            Attendee(6, "def", session);
            Attendee(8, "ghi", null);

            Run(new RefreshDocumentsHandler(server, new SignalREndPoint("abc"), Request(5, "123-456-789")));

            var replies = Replies();
            Assert.Equal(new[] { "C:abc", "C:def" }, replies.Select(r => r.Item1).OrderBy(e => e).ToArray());
            Assert.All(replies, r => Assert.Equal("refresh_docs", r.Item2.Command));
        }

        [Fact]
        public void A_markup_batch_from_the_data_layer_goes_to_every_other_attendee_markup_by_markup_for_a_client_without_batches()
        {
            var session = new ServerSession { PublicID = "123-456-789", SessionID = 7 };
            cache.sessions.Rows.Add(session);
            Attendee(5, "abc", session).UserAgent = "Revu/20.0";
            Attendee(6, "xyz", session).UserAgent = "Revu/20.0";
            var markups = new List<Mirilix.Studio.Data.MarkupNotification>
            {
                new Mirilix.Studio.Data.MarkupNotification { MarkupID = 41, documentID = 20, NotifyType = CCommands.MarkupNotifyTypeEnum.Add, Crc = "c41", Type = "Circle" },
                new Mirilix.Studio.Data.MarkupNotification { MarkupID = 42, documentID = 20, NotifyType = CCommands.MarkupNotifyTypeEnum.Update, Crc = "c42", Type = "Square" },
            };
            // The event's data as the batch upload operation fires it.
            var data = new Dictionary<string, string>
            {
                { Mirilix.Studio.Data.SpecialPacket.Params.DocID, "123-456-789" },
                { Mirilix.Studio.Data.SpecialPacket.Params.ExcludeUser, "5" },
                { Mirilix.Studio.Data.SpecialPacket.Params.MarkupList, Newtonsoft.Json.JsonConvert.SerializeObject(markups) },
            };

            Run(new WebAPIEventBatchMarkup(server, data));

            var replies = Replies();
            Assert.All(replies, r => Assert.Equal("C:xyz", r.Item1));
            Assert.Equal(new[] { "EBMA", CCommands.CMD_EVENT_MARKUP_NOTIFY, CCommands.CMD_EVENT_MARKUP_NOTIFY, "EBMA" }, replies.Select(r => r.Item2.Command));
            Assert.Equal(new[] { "0", "1" }, new[] { replies[0], replies[3] }.Select(r => r.Item2.Data[CCommands.KEY_MARKUP_NOTIFY_BATCH_TYPE]));
            Assert.Equal(((int)CCommands.MarkupNotifyTypeEnum.Update).ToString(), replies[2].Item2.Data[CCommands.KEY_MARKUP_NOTIFY_TYPE]);
            Assert.Equal("41", replies[1].Item2.Data[CCommands.KEY_MARKUP_ID]);
            Assert.Equal("20", replies[1].Item2.Data[CCommands.KEY_DOCUMENT_ID]);
            Assert.Equal("42", replies[2].Item2.Data[CCommands.KEY_MARKUP_ID]);
        }
    }
}
