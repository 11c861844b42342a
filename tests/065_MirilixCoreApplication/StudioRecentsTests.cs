using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Text;
using System.Threading;
using DradeZa.Dependencies;
using Mirilix.Core.Application;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Studio.API.Model;
using Mirilix.Studio.Client.SDK;
using Mirilix.Studio.Discovery.Models;
using Mirilix.Windows.Utilities.Dependencies;
using Newtonsoft.Json;
using Xunit;
using ClientSessionDto = Mirilix.Studio.API.Client.Model.Sessions.SessionDto;

namespace Mirilix.Tests.CoreApplication
{
    /// <summary>
    /// The recents page lists the signed-in user's sessions and projects as a loopback Studio server
    /// of the test's own hands them out: owned, attended and archived sessions, owned and attended projects.
    /// </summary>
    public class StudioRecentsTests
    {
        // The host's descriptor: its invoker runs the view model's notifications at once.
        private sealed class Descriptor : RealProxy
        {
            public Descriptor() : base(typeof(IStudioDescriptor)) { }

            public override IMessage Invoke(IMessage pMessage)
            {
                var call = (IMethodCallMessage)pMessage;
                object answer = call.MethodName == "get_MainThreadInvoker" ? new MainThreadInvokerDefault() : null;
                return new ReturnMessage(answer, null, 0, call.LogicalCallContext, call);
            }
        }

        private static object Api(string path)
        {
            if (path == "/api/sessions")
                return new List<ClientSessionDto>
                {
                    new ClientSessionDto { PublicID = "111-111-111", Name = "Old review", Owner = 1, Status = 2, LastConnected = new DateTime(2026, 1, 1).Ticks },
                    new ClientSessionDto { PublicID = "222-222-222", Name = "Tower review", Owner = 1, LastConnected = new DateTime(2026, 1, 2).Ticks },
                    new ClientSessionDto { PublicID = "333-333-333", Name = "Bob's markups", Owner = 0, LastConnected = new DateTime(2026, 1, 3).Ticks },
                    new ClientSessionDto { PublicID = "444-444-444", Name = "Ann's plans", Owner = 1, LastConnected = new DateTime(2026, 1, 4).Ticks },
                };
            if (path == "/api/projects")
                return new List<ProjectResponseDto>
                {
                    new ProjectResponseDto { PublicID = "555-555-555", Name = "Tower", OwnerEmail = "ann@x", Created = new DateTime(2026, 1, 2), Guid = Guid.NewGuid(), AccessControlMode = UserAccessControlModeEnum.ClosedAccess, ContentHost = "s3", Sessions = new List<ProjectSessionsResponseDto>() },
                    new ProjectResponseDto { PublicID = "666-666-666", Name = "Depot", OwnerEmail = "bob@x", Created = new DateTime(2026, 1, 3), Guid = Guid.NewGuid(), AccessControlMode = UserAccessControlModeEnum.ClosedAccess, ContentHost = "s3", Sessions = new List<ProjectSessionsResponseDto>() },
                };
            return new List<AlertDto>();
        }

        [Fact]
        public void The_recents_list_the_signed_in_users_sessions_and_projects_as_the_server_hands_them_out()
        {
            WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            var listener = new HttpListener();
            string url = "http://127.0.0.1:" + Loopback.FreePort() + "/";
            listener.Prefixes.Add(url);
            listener.Start();
            var keg = DradeZa.APreferences.Keg;
            string sortBefore = keg.SessionListSortOrder;
            keg.SessionListSortOrder = "Date";
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext ctx;
                    try { ctx = listener.GetContext(); } catch { return; }
                    string path = ctx.Request.Url.AbsolutePath;
                    object reply = path.StartsWith("/discovery/api")
                        ? new List<Api> { new Api { Id = "rest", Name = "RestService1", FullUrl = url + "api", Protocol = "http" } }
                        : Api(path);
                    byte[] body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(reply));
                    ctx.Response.ContentType = "application/json";
                    ctx.Response.OutputStream.Write(body, 0, body.Length);
                    ctx.Response.Close();
                }
            }) { IsBackground = true }.Start();
            try
            {
                var endpoint = new StudioEndpoint(url);
                var connection = new AuthenticatedStudioConnection(endpoint, new DiscoveryHostnameProvider(endpoint.Value, null), "Revu/21", "en");
                connection.SetAuthenticationHeader("Bearer", "t-1");
                var logger = new StudioLogger(m => { });
                var user = new StudioUser(new StudioUserInfo(new StudioUserId(endpoint, "ann@x"), 4, "Ann"), "ann@x", "Revu/21",
                    new DefaultStudioBehaviors(), new ServerConfiguration(logger), logger);
                var studio = new StudioViewModel((IStudioDescriptor)new Descriptor().GetTransparentProxy(), null, logger);
                var recents = new StudioRecentsViewModel(studio);

                // Offline nothing is asked of the server and the lists stay empty.
                recents.ProcessSessionList(user).Wait();
                Assert.Null(recents.MySessionList);

                user.GoOnline(connection);
                recents.ProcessSessionList(user).Wait();
                recents.ProcessProjectList(user).Wait();

                Assert.Equal(new[] { "Ann's plans", "Tower review" }, recents.MySessionList.Select(s => s.Name));
                Assert.Equal("Bob's markups", recents.AttendedSessionList.Single().Name);
                Assert.Equal("Old review", recents.InactiveSessionList.Single().Name);
                Assert.Equal("Tower", recents.MyProjectList.Single().Name);
                Assert.Equal("Depot", recents.AttendedProjectList.Single().Name);
                Assert.Empty(recents.Alerts);
            }
            finally
            {
                listener.Close();
                keg.SessionListSortOrder = sortBefore;
            }
        }
    }
}
