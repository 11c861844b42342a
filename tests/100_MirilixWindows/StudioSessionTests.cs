extern alias revu100;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Mirilix.Studio.Client;
using Mirilix.Studio.Client.Cache;
using Mirilix.Studio.Client.StudioServiceReference;
using Mirilix.Tests.CollabClient;
using SessionMarkupAlertManager = revu100::Mirilix.Windows.Tabs.Studio.Sessions.SessionMarkupAlertManager;
using SessionViews = revu100::Mirilix.Windows.Tabs.Studio.SessionViews;
using StudioClientUtil = revu100::Mirilix.Windows.Tabs.Studio.StudioClientUtil;
using StudioException = Mirilix.Core.Utilities.Collaboration.StudioException;
using ViewService = revu100::Mirilix.Windows.Tabs.Studio.Models.Abstractions.IStudioWebService;
using Xunit;

namespace Mirilix.Tests.Part100
{
    /// <summary>
    /// The collaboration tab's session parts over stand-ins of the web service: the 3D views a
    /// session document sends and caches, and the markup alerts the session panel shows.
    /// </summary>
    public class StudioSessionTests
    {
        [Fact]
        public void A_view_longer_than_one_upload_chunk_goes_up_whole_and_nothing_more()
        {
            var blob = new byte[StudioClientUtil.FILE_TRANSFER_CHUNK_SIZE_UPLOAD * 2 + 100];
            new Random(7).NextBytes(blob);
            var sent = new List<byte>();
            var service = ServiceFake<ViewService>.Make(new List<object[]>(), new Dictionary<string, Func<object[], object>>
            {
                { "Upload3DViewStart", args => "up-1" },
                { "Upload3DViewChunk", args => { sent.AddRange((byte[])args[2]); return 0; } },
                { "Upload3DViewFinalize", args => 42 },
            });

            Assert.Equal(42, SessionViews.UploadView(service, "444-555-666", 7, 3, 0, "Front", blob));
            Assert.Equal(blob, sent.ToArray());
        }

        [Fact]
        public void A_view_whose_download_breaks_off_leaves_no_cached_file_behind()
        {
            string session = "views-" + Guid.NewGuid().ToString("N");
            string path = SessionViews.GetLocalFileName(session, 42);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            int chunks = 0;
            var service = ServiceFake<ViewService>.Make(new List<object[]>(), new Dictionary<string, Func<object[], object>>
            {
                { "Download3DViewStart", args => "down-1" },
                { "Download3DViewChunk", args => { if (++chunks > 1) throw new IOException("connection reset"); return new byte[1000]; } },
            });
            try
            {
                Assert.False(SessionViews.DownloadView(service, session, 7, 42, StudioClientUtil.FILE_TRANSFER_CHUNK_SIZE_DOWNLOAD * 2));
                Assert.False(File.Exists(path));
            }
            finally
            {
                Directory.Delete(Path.GetDirectoryName(path), true);
            }
        }

        private static void WithAlertsService(Func<AlertResponse[]> pGetAlerts, Action pTest)
        {
            var calls = new List<object[]>();
            var webService = ServiceFake<IStudioWebService>.Make(calls, new Dictionary<string, Func<object[], object>>
            {
                { "GetAlerts", args => pGetAlerts() },
            });
            var client = ServiceFake<IStudioClient>.Make(calls, new Dictionary<string, Func<object[], object>>
            {
                { "get_Mode", args => StudioClientMode.OnlineMode },
                { "get_StudioWebService", args => webService },
            });
            var credentials = new DefaultCredentialsProvider("ann@example.com", "secret");
            var cache = ServiceFake<IStudioCacheService>.Make(calls, new Dictionary<string, Func<object[], object>>());
            var container = ServiceFake<IStudioContainer>.Make(calls, new Dictionary<string, Func<object[], object>>
            {
                { "ResolveStudioClient", args => client },
                { "ResolveCredentialsProvider", args => credentials },
                { "ResolveStudioCacheService", args => cache },
            });
            // StudioManager follows the container installed when it is first used: the real one, not this test's.
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(StudioManager).TypeHandle);
            var previous = StudioContainer.Instance;
            StudioContainer.SetInstance(container);
            try
            {
                pTest();
            }
            finally
            {
                StudioContainer.SetInstance(previous);
            }
        }

        [Fact]
        public void The_alerts_shown_stay_when_the_server_refuses_the_alerts_request()
        {
            bool refuse = false;
            WithAlertsService(() =>
            {
                if (refuse)
                    throw new StudioException(Mirilix.Core.Utilities.Collaboration.CErrorCodes.ERROR_C_OPERATION_FAILED);
                return new[] { new AlertResponse { AlertID = 5, SenderName = "Bob" } };
            }, () =>
            {
                var alerts = new SessionMarkupAlertManager();
                Assert.Equal(5, alerts.GetAlerts().Single().AlertID);

                refuse = true;
                Assert.Equal(5, alerts.GetAlerts().Single().AlertID);
            });
        }

        [Fact]
        public void An_alert_the_server_returns_again_as_read_shows_as_read()
        {
            bool read = false;
            WithAlertsService(() => new[] { new AlertResponse { AlertID = 5, SenderName = "Bob", Read = read } }, () =>
            {
                var alerts = new SessionMarkupAlertManager();
                var shown = alerts.GetAlerts().Single();
                Assert.False(shown.Read);

                read = true;
                Assert.Same(shown, alerts.GetAlerts().Single());
                Assert.True(shown.Read);
            });
        }
    }
}
