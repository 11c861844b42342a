using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Http;
using System.Web.Http.Dispatcher;
using Mirilix.Studio.API;
using Xunit;

namespace Mirilix.Tests.CollabWebApi
{
    /// <summary>
    /// The share controller behind the Web API's attribute routes, served in memory. The
    /// server's database is not reachable here (its connection is a hidden string), so an
    /// action that gets past the route's sign-in rule ends in the operation's error code for an
    /// unexpected failure, which the controller answers as a bare 500 (an error thrown by the
    /// controller itself would carry Web API's error body).
    /// </summary>
    public class ShareControllerTests
    {
        // Signs the request in as the given user, as the server's authentication does before the controllers.
        private class SignIn : DelegatingHandler
        {
            private readonly string email;
            public SignIn(string email) { this.email = email; }
            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                // No user: an anonymous caller, whatever principal the process holds.
                request.GetRequestContext().Principal = new GenericPrincipal(new GenericIdentity(email ?? string.Empty), new string[0]);
                return base.SendAsync(request, cancellationToken);
            }
        }

        // The controllers of the API's own assembly, as its web application's bin holds them.
        private class ApiAssembly : IAssembliesResolver
        {
            public ICollection<Assembly> GetAssemblies() { return new[] { typeof(HttpExceptionUtility).Assembly }; }
        }

        private static HttpResponseMessage Send(HttpMethod method, string path, string email)
        {
            var config = new HttpConfiguration();
            config.Services.Replace(typeof(IAssembliesResolver), new ApiAssembly());
            config.MapHttpAttributeRoutes();
            config.MessageHandlers.Add(new SignIn(email));
            config.EnsureInitialized();
            using (var client = new HttpClient(new HttpServer(config)))
            {
                return client.SendAsync(new HttpRequestMessage(method, "http://localhost/" + path)).Result;
            }
        }

        [Fact]
        public void A_projects_share_links_need_a_signed_in_caller_but_a_link_looked_up_by_its_id_does_not()
        {
            Assert.Equal(HttpStatusCode.Unauthorized, Send(HttpMethod.Get, "share?projectID=P5", null).StatusCode);
            Assert.Equal(HttpStatusCode.Unauthorized, Send(HttpMethod.Put, "share/4", null).StatusCode);

            var listed = Send(HttpMethod.Get, "share?projectID=P5", "ann@example.com");
            Assert.Equal(HttpStatusCode.InternalServerError, listed.StatusCode);
            Assert.Null(listed.Content);

            var looked = Send(HttpMethod.Get, "share/k3x9", null);
            Assert.Equal(HttpStatusCode.InternalServerError, looked.StatusCode);
            Assert.Null(looked.Content);
        }
    }
}
