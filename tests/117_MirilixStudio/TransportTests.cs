using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using Mirilix.Studio.Collaboration;
using Xunit;

namespace Mirilix.Tests.CollabServer
{
    public class TransportTests
    {
        [Fact]
        public void A_command_and_its_data_survive_encoding_and_decoding()
        {
            var encoder = new TransportEncoder();
            var data = encoder.GetDataFromParams("session", "S-1", "text", "say \"hi\", a:b {x} C:\\dir", "skipped", null);
            Assert.False(data.ContainsKey("skipped"));

            byte[] bytes = encoder.Encode("CHAT", data);
            Transport t = encoder.Decode(bytes, bytes.Length);

            Assert.Equal("CHAT", t.Command);
            Assert.Equal("S-1", t.Data["session"]);
            Assert.Equal("say \"hi\", a:b {x} C:\\dir", t.Data["text"]);
        }

        [Fact]
        public void Malformed_transports_and_parameters_are_refused()
        {
            var encoder = new TransportEncoder();
            Func<string, Transport> decode = s => encoder.Decode(Encoding.UTF8.GetBytes(s), Encoding.UTF8.GetByteCount(s));

            Assert.Equal("Invalid transport JSON", Assert.Throws<Exception>(() => decode("{\"a\":\"1\"}")).Message); // no command
            Assert.Equal("Invalid transport JSON", Assert.Throws<Exception>(() => decode("{x:\"1\"}")).Message);     // unquoted text
            Assert.Equal("Invalid transport JSON key", Assert.Throws<Exception>(() => decode("{:\"1\"}")).Message);
            Assert.Throws<Exception>(() => encoder.GetDataFromParams("key-without-value"));

            Assert.Equal(new IPEndPoint(IPAddress.Loopback, 5000), encoder.ParseEndPoint("127.0.0.1:5000"));
            Assert.Throws<FormatException>(() => encoder.ParseEndPoint("127.0.0.1"));
            Assert.Throws<ArgumentException>(() => encoder.ParseEndPoint(""));
        }
    }
}
