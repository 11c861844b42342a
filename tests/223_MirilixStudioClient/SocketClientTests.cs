using System.Collections.Generic;
using System.Linq;
using Mirilix.Studio;
using Mirilix.Studio.Client;
using Mirilix.Utilities.Collaboration;
using Xunit;

namespace Mirilix.Tests.CollabClient
{
    /// <summary>
    /// The collaboration socket client's requests under the server's names: the client's socket
    /// encodes what it sends, its transport decodes it as a receiving socket does, and the command
    /// and keys are the ones the server's handlers are registered for and read.
    /// </summary>
    public class SocketClientTests
    {
        /// <summary>
        /// The client's socket with its packets kept as the bytes its encoder makes (the TLS stream
        /// under it is left out).
        /// </summary>
        private sealed class KeptPacketsClient : CClient
        {
            public readonly List<byte[]> Packets = new List<byte[]>();

            public KeptPacketsClient() : base("127.0.0.1", 0, 1000) {}

            public override void Send(CSslSocket pSocket, string pCommand, Dictionary<string, string> pData)
            {
                Packets.Add(m_oTransportEncoder.Encode(pCommand, pData.Where(p => p.Value != null).ToDictionary(p => p.Key, p => p.Value)));
            }
        }

        [Fact]
        public void A_refresh_documents_request_reaches_the_server_as_its_refresh_command_with_the_callers_token_and_session()
        {
            var socket = new KeptPacketsClient();
            new StudioSocketClient(socket).SendRefreshDocumentsRequest(7, "S-1");

            byte[] packet = Assert.Single(socket.Packets);
            Transport request = new TransportEncoder().Decode(packet, packet.Length);

            Assert.Equal(CCommandList.RefreshDocuments, request.Command);
            Assert.Equal("7", request.Data[CParamList.UserToken]);
            Assert.Equal("S-1", request.Data[cHandlerParams.SESSION_PUBLIC_ID]);
        }
    }
}
