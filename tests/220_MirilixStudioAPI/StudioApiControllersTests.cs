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
    /// The group, session permission, chat history and markup resource routes behind the Web API's attribute routes, served in
    /// memory. The server's database is not reachable here (its connection is a hidden string),
    /// and a request without the client's user agent is refused by the operation's client check
    /// (a bare 400 carrying the error's text as its reason); a failure inside the controller
    /// itself is a 500 carrying Web API's error body.
    /// </summary>
    public class StudioApiControllersTests
    {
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

        private class ApiAssembly : IAssembliesResolver
        {
            public ICollection<Assembly> GetAssemblies() { return new[] { typeof(HttpExceptionUtility).Assembly }; }
        }

        private static HttpResponseMessage Send(HttpMethod method, string path, string email, string json = null)
        {
            var config = new HttpConfiguration();
            config.Services.Replace(typeof(IAssembliesResolver), new ApiAssembly());
            config.MapHttpAttributeRoutes();
            config.MessageHandlers.Add(new SignIn(email));
            config.EnsureInitialized();
            using (var client = new HttpClient(new HttpServer(config)))
            {
                var request = new HttpRequestMessage(method, "http://localhost/" + path);
                if (json != null)
                {
                    request.Content = new StringContent(json, System.Text.Encoding.UTF8, "application/json");
                }
                return client.SendAsync(request).Result;
            }
        }

        [Fact]
        public void Group_names_in_routes_are_decoded_before_the_operation_and_the_routes_need_a_signed_in_caller()
        {
            Assert.Equal(HttpStatusCode.Unauthorized, Send(HttpMethod.Delete, "groups/Team", null).StatusCode);
            Assert.Equal(HttpStatusCode.Unauthorized, Send(HttpMethod.Put, "sessions/123-456-789/permissions/groups/Team", null, "{\"Type\":1,\"Allow\":1}").StatusCode);

            var reached = Send(HttpMethod.Delete, "groups/$VGVhbQ==", "ann@example.com");
            Assert.Equal(HttpStatusCode.BadRequest, reached.StatusCode);
            Assert.Equal(HttpExceptionUtility.GetMessageFor(99995), reached.ReasonPhrase);

            var malformed = Send(HttpMethod.Delete, "groups/$no*base64", "ann@example.com");
            Assert.Equal(HttpStatusCode.InternalServerError, malformed.StatusCode);
            Assert.NotNull(malformed.Content);
        }

        [Fact]
        public void Chat_history_needs_a_signed_in_caller_and_a_markup_resource_batch_without_ids_is_answered_empty_without_the_operation()
        {
            Assert.Equal(HttpStatusCode.Unauthorized, Send(HttpMethod.Get, "sessions/123-456-789/history?fromID=4&count=2&desc=true", null).StatusCode);

            var empty = Send(HttpMethod.Post, "documents/20/markupresources", "ann@example.com", "{\"MarkupResourceIDs\":[]}");
            Assert.Equal(HttpStatusCode.OK, empty.StatusCode);
            Assert.Equal("[]", empty.Content.ReadAsStringAsync().Result);

            var asked = Send(HttpMethod.Post, "documents/20/markupresources", "ann@example.com", "{\"MarkupResourceIDs\":[1,2]}");
            Assert.Equal(HttpStatusCode.BadRequest, asked.StatusCode);
        }

        [Fact]
        public void A_sessions_settings_update_needs_a_signed_in_caller_and_reaches_the_web_update_operation()
        {
            Assert.Equal(HttpStatusCode.Unauthorized, Send(HttpMethod.Put, "sessions/123-456-789", null, "{\"SessionName\":\"Final review\"}").StatusCode);

            var reached = Send(HttpMethod.Put, "sessions/123-456-789", "ann@example.com", "{\"SessionName\":\"Final review\",\"RestrictAttendees\":true}");
            Assert.Equal(HttpStatusCode.BadRequest, reached.StatusCode);
            Assert.Equal(HttpExceptionUtility.GetMessageFor(99995), reached.ReasonPhrase);
        }

        [Fact]
        public void The_studio_configuration_is_served_to_an_anonymous_caller_through_its_operation()
        {
            var reached = Send(HttpMethod.Get, "configuration", null);
            Assert.Equal(HttpStatusCode.BadRequest, reached.StatusCode);
            Assert.Equal(HttpExceptionUtility.GetMessageFor(99995), reached.ReasonPhrase);
        }

        [Fact]
        public void A_page_of_a_documents_markups_needs_a_signed_in_caller_and_reaches_its_operation()
        {
            Assert.Equal(HttpStatusCode.Unauthorized, Send(HttpMethod.Get, "documents/20/markups?fromID=1&count=2", null).StatusCode);

            var reached = Send(HttpMethod.Get, "documents/20/markups?fromID=1&count=2", "ann@example.com");
            Assert.Equal(HttpStatusCode.BadRequest, reached.StatusCode);
            Assert.Equal(HttpExceptionUtility.GetMessageFor(99995), reached.ReasonPhrase);
        }

        [Fact]
        public void A_sessions_documents_need_a_signed_in_caller_and_the_list_reaches_its_operation()
        {
            Assert.Equal(HttpStatusCode.Unauthorized, Send(HttpMethod.Get, "sessions/123-456-789/documents", null).StatusCode);

            var reached = Send(HttpMethod.Get, "sessions/123-456-789/documents", "ann@example.com");
            Assert.Equal(HttpStatusCode.BadRequest, reached.StatusCode);
            Assert.Equal(HttpExceptionUtility.GetMessageFor(99995), reached.ReasonPhrase);
        }

        [Fact]
        public void A_projects_groups_need_a_signed_in_caller_and_reach_their_operations()
        {
            Assert.Equal(HttpStatusCode.Unauthorized, Send(HttpMethod.Get, "projects/P-1/groups", null).StatusCode);

            var groups = Send(HttpMethod.Get, "projects/P-1/groups", "ann@example.com");
            Assert.Equal(HttpStatusCode.BadRequest, groups.StatusCode);
            Assert.Equal(HttpExceptionUtility.GetMessageFor(99995), groups.ReasonPhrase);

            var group = Send(HttpMethod.Get, "projects/P-1/groups/$VGVhbQ==", "ann@example.com");
            Assert.Equal(HttpStatusCode.BadRequest, group.StatusCode);
        }

        [Fact]
        public void A_projects_permission_updates_need_a_signed_in_caller_and_reach_their_operations()
        {
            Assert.Equal(HttpStatusCode.Unauthorized, Send(HttpMethod.Put, "projects/P-1/permissions/user/$Ym9iQGV4YW1wbGUuY29t", null, "{\"PermissionType\":3,\"PermissionSetting\":0,\"PermissionVersion\":2}").StatusCode);

            var user = Send(HttpMethod.Put, "projects/P-1/permissions/user/$Ym9iQGV4YW1wbGUuY29t", "ann@example.com", "{\"PermissionType\":3,\"PermissionSetting\":0,\"PermissionVersion\":2}");
            Assert.Equal(HttpStatusCode.BadRequest, user.StatusCode);
            Assert.Equal(HttpExceptionUtility.GetMessageFor(99995), user.ReasonPhrase);

            var groupFolders = Send(HttpMethod.Put, "projects/P-1/permissions/folder/group/$VGVhbQ==", "ann@example.com", "{\"Permissions\":{\"0\":3,\"12\":0}}");
            Assert.Equal(HttpStatusCode.BadRequest, groupFolders.StatusCode);
            Assert.Equal(HttpExceptionUtility.GetMessageFor(99995), groupFolders.ReasonPhrase);
        }

        [Fact]
        public void A_project_creation_needs_a_signed_in_caller_and_reaches_the_create_operation()
        {
            Assert.Equal(HttpStatusCode.Unauthorized, Send(HttpMethod.Post, "projects", null, "{\"ProjectName\":\"Tower\",\"Version\":2,\"PermissionVersion\":2}").StatusCode);

            var created = Send(HttpMethod.Post, "projects", "ann@example.com", "{\"ProjectName\":\"Tower\",\"Version\":2,\"PermissionVersion\":2}");
            Assert.Equal(HttpStatusCode.BadRequest, created.StatusCode);
            Assert.Equal(HttpExceptionUtility.GetMessageFor(99995), created.ReasonPhrase);
        }

        [Fact]
        public void An_attendee_access_update_without_the_access_is_refused_and_a_markup_update_that_is_not_multipart_is_unsupported()
        {
            Assert.Equal(HttpStatusCode.BadRequest, Send(HttpMethod.Put, "sessions/123-456-789/attendees/7", "ann@example.com", "{}").StatusCode);
            Assert.Equal(HttpStatusCode.UnsupportedMediaType, Send(HttpMethod.Put, "documents/20/markups", "ann@example.com", "{\"Name\":\"Cloud\"}").StatusCode);
        }

        [Fact]
        public void A_project_files_content_needs_a_signed_in_caller_and_reaches_the_download_operations()
        {
            Assert.Equal(HttpStatusCode.Unauthorized, Send(HttpMethod.Get, "projects/P-1/items/9/content", null).StatusCode);

            var whole = Send(HttpMethod.Get, "projects/P-1/items/9/content", "ann@example.com");
            Assert.Equal(HttpStatusCode.BadRequest, whole.StatusCode);
            Assert.Equal(HttpExceptionUtility.GetMessageFor(99995), whole.ReasonPhrase);

            var streamed = Send(HttpMethod.Get, "projects/P-1/items/9/content?stream=true", "ann@example.com");
            Assert.Equal(HttpStatusCode.BadRequest, streamed.StatusCode);
            Assert.Equal(HttpExceptionUtility.GetMessageFor(99995), streamed.ReasonPhrase);
        }
    }
}
