using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.PathResolvers;
using Mirilix.Utilities;
using Mirilix.Utilities.JSON;
using Mirilix.Windows.Utilities.Server;
using Xunit;

namespace Mirilix.Tests.CoreUtilities
{
    // Jobs of 194_Mirilix (Mirilix.Utilities, WebUtil) and 044_MirilixWindowsUtilities
    // (Mirilix.Windows.Utilities) that run without Windows.
    public class UtilitiesTests
    {
        // The translator reads a web service's JSON answer through JSONObject.
        [Fact]
        public void JsonResponseIsParsedIntoObjectsStringsNumbersBoolsAndArrays()
        {
            var response = JSONObject.ParseJSON(
                "{\"responseData\": {\"language\":\"de\", \"isReliable\":true, \"confidence\":0.25}, " +
                "\"responseDetails\": \"ok \\\"quoted\\\" \\u00e9\", \"responseStatus\": 200, \"lines\": [\"a\", \"b\"], \"none\": null}");

            Assert.Equal(200.0, ((JSONNumber)response["responseStatus"]).Value);
            Assert.Equal("ok \"quoted\" \u00e9", ((JSONString)response["responseDetails"]).Value);
            var data = (JSONObject)response["responseData"];
            Assert.Equal("de", ((JSONString)data["language"]).Value);
            Assert.True(((JSONBool)data["isReliable"]).Value);
            Assert.Equal(0.25, ((JSONNumber)data["confidence"]).Value);
            var lines = (JSONArray)response["lines"];
            Assert.Equal(2, lines.Count);
            Assert.Equal("b", ((JSONString)lines[1]).Value);
            Assert.True(response.TryGetObject("none", out JSONBase none));
            Assert.Null(none);
            Assert.False(response.TryGetObject("missing", out _));
        }

        // Malformed answers are refused rather than half read.
        [Fact]
        public void MalformedJsonIsRefused()
        {
            Assert.ThrowsAny<Exception>(() => JSONObject.ParseJSON("{\"a\": 1"));
            Assert.ThrowsAny<Exception>(() => JSONObject.ParseJSON("{\"a\": [1,,2]}"));
            Assert.ThrowsAny<Exception>(() => JSONObject.ParseJSON("{\"a\": tru}"));
            Assert.Null(JSONObject.ParseJSON("[1]"));
        }

        // An answer with an empty object and a string holding an escaped backslash before "u" is
        // read as sent.
        [Fact]
        public void JsonEmptyObjectsAndEscapedBackslashesAreReadAsSent()
        {
            var response = JSONObject.ParseJSON("{\"a\": {}, \"b\": \"x\\\\u0041\"}");

            Assert.Empty((JSONObject)response["a"]);
            Assert.Equal("x\\u0041", ((JSONString)response["b"]).Value);
        }

        // Links in documents: URL text is encoded for requests and decoded for display and paths.
        [Fact]
        public void WebUtilEncodesDecodesAndRecognisesAddresses()
        {
            Assert.Equal("a+b%26c", WebUtil.BBUrlEncode("a b&c"));
            Assert.Equal("a%20b", WebUtil.BBUrlPathEncode("a b"));
            Assert.Equal("a b&c \u00e9", WebUtil.BBUrlDecode(WebUtil.BBUrlEncode("a b&c \u00e9")));
            Assert.Equal("C++ notes", WebUtil.BBUrlDecode("C++%20notes", true));

            Assert.True(WebUtil.IsUrl("https://www.example.com/docs"));
            Assert.False(WebUtil.IsUrl("ftp://example.com"));
            Assert.True(WebUtil.IsEmail("someone@example.com"));
            Assert.False(WebUtil.IsEmail("someone@"));
        }

        // A character outside the basic plane, such as an emoji, is sent as one four-byte UTF-8
        // sequence and read back as the same character.
        [Fact]
        public void WebUtilEncodesAndDecodesCharactersBeyondTheBasicPlane()
        {
            Assert.Equal("a%F0%9F%98%80", WebUtil.BBUrlEncode("a\U0001F600"));
            Assert.Equal("a\U0001F600", WebUtil.BBUrlDecode("a%F0%9F%98%80"));
        }

        // A hyperlink from one document to another is stored relative to the source, and read
        // back to the full address.
        [Fact]
        public void RelativeLinksBetweenDocumentsResolveBothWays()
        {
            const string source = "http://server/projects/plan/a.pdf";
            const string target = "http://server/projects/plan/details/b c.pdf";

            string relative = UriPathResolver.GetRelativePathFromFullUriString(source, target, false);
            Assert.Equal("details/b c.pdf", relative);
            Assert.Equal(target, UriPathResolver.GetFullPathFromRelativeUriString(source, "details/b c.pdf", false));
        }

        // The studio connection hands received bytes through a ring buffer; data that wraps
        // around the end comes out in order.
        [Fact]
        public void CircularByteBufferKeepsOrderAcrossTheWrap()
        {
            var buffer = new CircularByteBuffer(8);
            var output = new byte[6];

            buffer.Enqueue(Encoding.ASCII.GetBytes("abcdef"), 0, 6);
            buffer.DequeueBytes(output, 0, 4);
            Assert.Equal("abcd", Encoding.ASCII.GetString(output, 0, 4));

            buffer.Enqueue(Encoding.ASCII.GetBytes("ghijkl"), 0, 6);
            buffer.DequeueBytes(output, 0, 6);
            Assert.Equal("efghij", Encoding.ASCII.GetString(output));
            Assert.False(buffer.WaitForUsed(3, 0));
            Assert.True(buffer.WaitForUsed(2, 0));
        }

        // The display client reads the stream before the studio has sent anything; the read waits
        // for the bytes instead of reporting the end of the stream.
        [Fact]
        public void CircularByteBufferStreamWaitsForDataWhenEmpty()
        {
            var buffer = new CircularByteBuffer(8);
            var output = new byte[2];
            var reader = Task.Run(() => buffer.Stream.Read(output, 0, 2));
            Thread.Sleep(200);

            buffer.Enqueue(Encoding.ASCII.GetBytes("ab"), 0, 2);
            Assert.True(reader.Wait(5000));
            Assert.Equal(2, reader.Result);
            Assert.Equal("ab", Encoding.ASCII.GetString(output));
        }

        // Before saving, the program asks whether a path can be written.
        [Fact]
        public void FileAccessTellsWritableFromReadOnly()
        {
            string dir = Path.Combine(Path.GetTempPath(), "access-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                string newFile = Path.Combine(dir, "new.pdf");
                Assert.Equal(Mirilix.Utilities.BBFileAccessEnum.FileReadWrite, Mirilix.Utilities.BBFileAccess.GetFileAccess(newFile));
                Assert.False(File.Exists(newFile));

                string locked = Path.Combine(dir, "locked.pdf");
                File.WriteAllText(locked, "x");
                File.SetAttributes(locked, FileAttributes.ReadOnly);
                Assert.Equal(Mirilix.Utilities.BBFileAccessEnum.FileReadOnly, Mirilix.Utilities.BBFileAccess.GetFileAccess(locked));
                File.SetAttributes(locked, FileAttributes.Normal);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        // A pipe message whose "é" is split between two reads reaches the handler whole.
        [Fact]
        public void PipeReadJoinsACharacterSplitBetweenReads()
        {
            string value = null;
            var commands = new System.Collections.Generic.Dictionary<string, Mirilix.Utilities.PipeUtil.PipeCommand>
            {
                ["X"] = (id, data) => value = data["A"]
            };
            var reader = new Mirilix.Utilities.PipeUtil.PipeReadObj(null);
            byte[] bytes = Encoding.UTF8.GetBytes("{\"CMD\":\"X\",\"ID\":\"p\",\"A\":\"\u00e9\"}");
            int split = bytes.Length - 3;

            Array.Copy(bytes, reader.Buffer, split);
            reader.Process(null, false, split, commands);
            Array.Copy(bytes, split, reader.Buffer, 0, bytes.Length - split);
            reader.Process(null, false, bytes.Length - split, commands);

            Assert.Equal("\u00e9", value);
        }
    }
}
