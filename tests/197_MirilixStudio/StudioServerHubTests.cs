using System;
using System.Collections.Generic;
using System.Net;
using System.Reflection;
using System.Threading;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio;
using Mirilix.Studio.Collaboration;
using Mirilix.Studio.SignalRProxy;
using Xunit;

namespace Mirilix.Tests.CollabServer
{
    // The SignalR proxy's server: it answers SignalR clients through the hub's clients (StartupTests,
    // over a hosted hub) and every other endpoint through the queue.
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

        static readonly FieldInfo CachedSettings = typeof(Mirilix.Studio.Settings).GetField("_system_settings", BindingFlags.Static | BindingFlags.NonPublic);

        readonly RecordingQueue queue = new RecordingQueue();
        readonly SignalRServer server;

        public StudioServerHubTests()
        {
            CachedSettings.SetValue(null, new Mirilix.Studio.Settings());
            server = new SignalRServer(queue, "udp-key");
        }

        public void Dispose()
        {
            CachedSettings.SetValue(null, null);
        }

        [Fact]
        public void The_server_queues_its_answer_to_an_endpoint_that_is_no_SignalR_connection()
        {
            Assert.Equal(new[] { "MirilixSignalRMessageQueue" }, queue.Read);

            server.Send(new SignalREndPoint("abc"), "EC", "CM", "hello");
            server.Send(new IPEndPoint(IPAddress.Loopback, 5000), "EC", "CM", "over tcp");

            var sent = Assert.Single(queue.Sent);
            Assert.Equal("MirilixTCPMessageQueue", sent.Item1);
            Assert.Equal("127.0.0.1:5000", sent.Item2);
            Transport t = new TransportEncoder().Decode(sent.Item3, sent.Item3.Length);
            Assert.Equal("EC", t.Command);
            Assert.Equal("over tcp", t.Data["CM"]);
        }
    }
}
