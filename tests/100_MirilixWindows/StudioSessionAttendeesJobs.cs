extern alias revu100;
using System;
using System.IO;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Mirilix.Core.Application;
using Mirilix.Core.Application.ViewModels.Studio;
using DradeZa.Dependencies;
using Mirilix.Core.Utilities.Studio.Log;
using Mirilix.Core.Utilities.UI.Support;
using Mirilix.Studio.API.Model;
using Mirilix.Studio.Client.SDK;
using Mirilix.Studio.Client.SDK.Sessions;
using SessionAttendeesPanel = revu100::Mirilix.Windows.Tabs.Studio.Views.SessionAttendeesPanel;
using StudioClientUtil = revu100::Mirilix.Windows.Tabs.Studio.StudioClientUtil;
using Xunit;

namespace Mirilix.Tests.StudioClientSDK
{
    /// <summary>
    /// The attendees panel the Studio panel makes over the Studio view model's session, for a session
    /// joined online from the loopback server of SessionConnectionTests.
    /// </summary>
    public partial class SessionConnectionTests
    {
        private sealed class MainThreadDescriptor : RealProxy
        {
            public MainThreadDescriptor() : base(typeof(IStudioDescriptor)) { }

            public override IMessage Invoke(IMessage pMessage)
            {
                var call = (IMethodCallMessage)pMessage;
                object answer = call.MethodName == "get_MainThreadInvoker" ? new MainThreadInvokerDefault() : null;
                return new ReturnMessage(answer, null, 0, call.LogicalCallContext, call);
            }
        }

        [Fact]
        public void The_attendees_panel_lists_a_joined_sessions_attendees_online_and_offline()
        {
            var cacheDir = Path.Combine(Path.GetTempPath(), "sdk-session-" + Guid.NewGuid().ToString("N"));
            int rowHeight = StudioClientUtil.ROW_HEIGHT;
            using (var server = new StudioServer(r => r.Method == "GET" && r.Path.Split('?')[0] == "/api/sessions/444-555-666/attendees"
                ? (object)new[]
                {
                    new SessionAttendeeDto { Email = "ann@x", UserID = 4, Host = 1, Self = 1, Status = 1, SessionName = "Ann" },
                    new SessionAttendeeDto { Email = "bob@x", UserID = 5, Status = 1, SessionName = "Bob" },
                    new SessionAttendeeDto { Email = "cy@x", UserID = 6, Status = 0, SessionName = "Cy" }
                }
                : Api(r)))
            {
                try
                {
                    StudioClientUtil.ROW_HEIGHT = 20;
                    var session = Join(server, cacheDir);
                    Assert.True(Eventually(() => session.Attendees.Attendees.Count == 3));
                    var studio = new StudioViewModel((IStudioDescriptor)new MainThreadDescriptor().GetTransparentProxy(), null, new StudioLogger(m => { }));
                    studio.SessionViewModel.Session = session;

                    var attendees = new SessionAttendeesPanel(studio.SessionViewModel, null, () => { });

                    // two online rows under their heading, a separator, one offline row under its heading
                    Assert.Equal(5 * 20 + FormsUtil.ScaleUIHiRes(12), attendees.HeightOfItems);

                    session.Leave().Wait(TimeSpan.FromSeconds(10));
                    studio.SessionViewModel.Session = null;
                    Assert.Equal(0, attendees.HeightOfItems);
                }
                finally
                {
                    StudioClientUtil.ROW_HEIGHT = rowHeight;
                    try { Directory.Delete(cacheDir, true); } catch (IOException) { }
                }
            }
        }
    }
}
