using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using DradeZa.Remote;
using Mirilix.Studio.Client;
using Xunit;
using Markup = Mirilix.Studio.Data.ResponseObjects.Markup;
using MarkupResource = Mirilix.Studio.Data.ResponseObjects.MarkupResource;

namespace Mirilix.Tests.CollabClient
{
    /// <summary>
    /// A markup's upload sends a resource that already has a server ID when its cached data differs from the
    /// server's copy of it.
    /// </summary>
    public class MarkupUploadModelTests
    {
        [Fact]
        public void A_resource_changed_since_its_server_copy_is_uploaded_again()
        {
            var server = "upload-test-" + Guid.NewGuid().ToString("N");
            var data = Encoding.ASCII.GetBytes("stamp image, second edit");
            File.WriteAllBytes(StudioRemoteMarkupResource.GetLocalFileName(server, "444-555-666", "4", 9, 5), data);
            var calls = new List<object[]>();
            var webService = ServiceFake<IStudioWebService>.Make(calls, new Dictionary<string, Func<object[], object>>
            {
                { "UploadMarkupResource", args => 5 },
            });
            var client = ServiceFake<IStudioClient>.Make(calls, new Dictionary<string, Func<object[], object>>
            {
                { "get_UserID", args => 4 },
                { "get_StudioWebService", args => webService },
            });
            var container = ServiceFake<IStudioContainer>.Make(calls, new Dictionary<string, Func<object[], object>>
            {
                { "ResolveStudioClient", args => client },
            });
            var session = ServiceFake<IStudioSession>.Make(calls, new Dictionary<string, Func<object[], object>>
            {
                { "get_SessionID", args => "444-555-666" },
            });
            // The server holds the first edit of the stamp, 18 bytes long.
            var serverCopy = new StudioRemoteMarkupResource(9, 7, server, "444-555-666", 5, 18, "0badc0de", DateTime.UtcNow, "stamp", "4");
            var sessionMarkup = ServiceFake<IStudioSessionMarkup>.Make(calls, new Dictionary<string, Func<object[], object>>
            {
                { "FindRemoteResource", args => serverCopy },
            });
            var model = (MarkupUploadModel)FormatterServices.GetUninitializedObject(typeof(MarkupUploadModel));
            foreach (var field in new Dictionary<string, object> { { "m_localServerURL", server }, { "m_Session", session }, { "m_SessionMarkup", sessionMarkup }, { "m_nDocumentID", 7 }, { "m_oldMarkupID", 9 } })
                typeof(MarkupUploadModel).GetField(field.Key, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(model, field.Value);
            var resource = new MarkupResource { MarkupID = 9, MarkupResourceID = 5, DocumentID = 7, UserID = 4, Name = "stamp", Size = 18, CRC = "0badc0de" };
            // StudioManager follows the container installed when it is first used: the real one, not this test's.
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(StudioManager).TypeHandle);
            var previous = StudioContainer.Instance;
            StudioContainer.SetInstance(container);
            try
            {
                Internals.Call(model, "UploadMarkupResource", resource, new Markup { MarkupID = 9 });

                object[][] seen;
                lock (calls) seen = calls.ToArray();
                Assert.Contains(seen, c => (string)c[c.Length - 1] == "UploadMarkupResource" && (int)c[2] == 9 && (int)c[4] == data.Length && (int)c[7] == 5);
            }
            finally
            {
                StudioContainer.SetInstance(previous);
                Directory.Delete(Path.Combine(StudioRemoteMarkup.SessionCacheRoot, server), true);
            }
        }
    }
}
