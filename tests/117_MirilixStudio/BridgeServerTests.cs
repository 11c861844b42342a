using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using Mirilix.Studio;
using Mirilix.Studio.Collaboration;
using Xunit;

namespace Mirilix.Tests.CollabServer
{
    public class BridgeServerTests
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

        [Fact]
        public void A_command_for_a_SignalR_client_goes_out_through_the_queue_and_others_do_not()
        {
            var queue = new RecordingQueue();
            var server = new EnterpriseSignalRBridgeServer(queue, IPAddress.Loopback, 0, null, "udp-key");

            server.Send(new SignalREndPoint("abc"), "CHAT", "text", "hello");
            server.Send(new IPEndPoint(IPAddress.Loopback, 5000), "CHAT", "text", "no socket");

            var sent = Assert.Single(queue.Sent);
            Assert.Equal("STUDIO_SIGNALR_OUT", sent.Item1);
            Assert.Equal("C:abc", sent.Item2);
            Transport t = new TransportEncoder().Decode(sent.Item3, sent.Item3.Length);
            Assert.Equal("CHAT", t.Command);
            Assert.Equal("hello", t.Data["text"]);
        }
    }
}
