using System;
using System.Collections.Generic;
using System.Net;
using System.Reflection;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNet.SignalR;
using Microsoft.AspNet.SignalR.Hubs;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio;
using Mirilix.Studio.Collaboration;
using Mirilix.Studio.SignalR;
using Mirilix.Studio.SignalRProxy;
using Xunit;

namespace Mirilix.Tests.CollabServer
{
    // The SignalR proxy: its hub runs 117's handlers for the calling connection, and its server
    // answers SignalR clients through the hub's clients and every other endpoint through the queue.
    [Collection("SignalR proxy start")]
    public class StudioServerHubTests : IDisposable
    {
        class RecordingQueue : IStudioQueue
        {
            public readonly List<Tuple<string, string, byte[]>> Sent = new List<Tuple<string, string, byte[]>>();
            public readonly List<string> Read = new List<string>();
            public bool Initialize(string pConnectionString, CancellationToken pToken) { return true; }
            public void DeclareQueue(string queueName) { }
            public void Send(string pQueue, string pCorrelationId, byte[] pBuffer, int pBytes) { Sent.Add(Tuple.Create(pQueue, pCorrelationId, pBuffer)); }
            public void Send(string pQueue, byte[] pBuffer, int pBytes) { Sent.Add(Tuple.Create(pQueue, (string)null, pBuffer)); }
            public void BeginReceive(string pQueue, Action<string, byte[]> pOnReceive) { Read.Add(pQueue); }
            public void Dispose() { }
        }

        // The hub's clients: each call to a connection is recorded.
        class RecordingClients : IHubContext, IHubConnectionContext<IClientProxy>, IClientProxy
        {
            public readonly List<Tuple<string, string, object[]>> Calls = new List<Tuple<string, string, object[]>>();
            string connection;
            public IHubConnectionContext<IClientProxy> Clients { get { return this; } }
            public IClientProxy Client(string connectionId) { connection = connectionId; return this; }
            public Task Invoke(string method, params object[] args) { Calls.Add(Tuple.Create(connection, method, args)); return Task.FromResult(0); }
        }

        static readonly FieldInfo CachedSettings = typeof(Mirilix.Studio.Settings).GetField("_system_settings", BindingFlags.Static | BindingFlags.NonPublic);

        readonly RecordingQueue queue = new RecordingQueue();
        readonly RecordingClients clients = new RecordingClients();
        readonly SignalRServer server;

        public StudioServerHubTests()
        {
            CachedSettings.SetValue(null, new Mirilix.Studio.Settings());
            server = new SignalRServer(queue, "udp-key");
            typeof(SignalRServer).GetField("m_oClientProxyFactory", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(server, new SignalRClientProxyFactory(clients));
        }

        public void Dispose()
        {
            CachedSettings.SetValue(null, null);
        }

        [Fact]
        public void The_server_answers_a_SignalR_connection_through_the_hub_and_any_other_endpoint_through_the_queue()
        {
            Assert.Equal(new[] { "MirilixSignalRMessageQueue" }, queue.Read);

            server.Send(new SignalREndPoint("abc"), "EC", "CM", "hello");
            server.Send(new IPEndPoint(IPAddress.Loopback, 5000), "EC", "CM", "over tcp");

            var call = Assert.Single(clients.Calls);
            Assert.Equal("abc", call.Item1);
            Assert.Equal("EC", call.Item2);
            Assert.Equal("hello", ((Dictionary<string, string>)call.Item3[0])["CM"]);

            var sent = Assert.Single(queue.Sent);
            Assert.Equal("MirilixTCPMessageQueue", sent.Item1);
            Assert.Equal("127.0.0.1:5000", sent.Item2);
            Transport t = new TransportEncoder().Decode(sent.Item3, sent.Item3.Length);
            Assert.Equal("EC", t.Command);
            Assert.Equal("over tcp", t.Data["CM"]);
        }

        [Fact]
        public void Logging_into_a_session_through_the_hub_answers_the_token_logins_refusal_of_the_client()
        {
            StudioServerHub.Server = server;
            var hub = new StudioServerHub { Context = new HubCallerContext("abc", new GenericPrincipal(new GenericIdentity(""), null)) };

            LoginToSessionResponse answer = hub.LoginToSession("12345", "Studio_Server/3.5", "123-456-789", "Ann");

            // The client check's pattern of allowed user agents is a hidden string: every agent is refused.
            Assert.Equal(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT, answer.errorCode);
            Assert.Equal(CErrorCodes.Lookup(answer.errorCode), answer.errorMessage);
            Assert.Empty(clients.Calls);
        }
    }
}
