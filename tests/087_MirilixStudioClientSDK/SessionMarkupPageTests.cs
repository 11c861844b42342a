using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Reflection;
using System.Security.Principal;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.API;
using Mirilix.Studio.API.Client.Model.SessionMarkups;
using Mirilix.Studio.Client.SDK;
using Mirilix.Studio.Client.SDK.Sessions;
using Mirilix.Studio.Data;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Studio.Data.ResponseObjects;
using Xunit;
using Markup = Mirilix.Studio.Data.EntityModel.Markup;
using Session = Mirilix.Studio.Data.EntityModel.Session;
using SessionRestrictedUser = Mirilix.Studio.Data.EntityModel.SessionRestrictedUser;
using User = Mirilix.Studio.Data.EntityModel.User;

namespace Mirilix.Tests.StudioClientSDK
{
    /// <summary>
    /// The SDK's paged markup download against the server's own page: the Web API's markup route answered by the
    /// data layer's page operation over tables held in memory, its markups converted as the Web API converts them.
    /// </summary>
    public partial class SessionConnectionTests
    {
        private class PageContext : StudioDbContext
        {
            public StudioData.ListSet<User> users;
            public StudioData.ListSet<Document> documents;
            public StudioData.ListSet<Markup> markups;
            public override DbSet<User> Users { get { return users; } set { } }
            public override DbSet<Document> Documents { get { return documents; } set { } }
            public override DbSet<Markup> Markups { get { return markups; } set { } }
            public override DbSet<SessionRestrictedUser> SessionRestrictedUsers { get { return new StudioData.ListSet<SessionRestrictedUser>(); } set { } }
        }

        /// <summary>The server's markup page for a GET documents/{id}/markups?fromID=..., as its controller asks the data layer.</summary>
        private static object ServersMarkupPage(PageContext context, Request r)
        {
            var query = System.Web.HttpUtility.ParseQueryString(new Uri("http://localhost" + r.Path).Query);
            var request = new DownloadMarkupPageRequest { DocumentID = 7, FromID = int.Parse(query["fromID"]), count = query["count"] == null ? (int?)null : int.Parse(query["count"]) };
            var op = new StudioOperationDownloadMarkupPage(new StudioOperationParams<DownloadMarkupPageRequest> { Request = request, UserAgent = "Studio_Server/3.5", Identity = new GenericIdentity("ann@x") });
            typeof(AStudioOperation<DownloadMarkupPageRequest>).GetField("_dbContext", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(op, context);
            var page = (MirilixCollaborationResponse)typeof(StudioOperationDownloadMarkupPage).GetMethod("DownloadMarkupPage", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(op, null);
            var converter = new DtoConverter();
            return page.Markups.Select(m => converter.Convert<Mirilix.Studio.API.Model.SessionMarkupDto>(m)).ToList();
        }

        /// <summary>
        /// Downloads the markups ids of document 7, listed to the client, from the server's page over a session's markups
        /// with those ids, asking required which to download and handing save each page; the download's result.
        /// </summary>
        private static bool DownloadFromServersPage(int[] ids, Func<SessionMarkupInfo, System.Threading.Tasks.Task<bool>> required,
            Func<List<SessionMarkupDto>, System.Threading.Tasks.Task<bool>> save)
        {
            var session = new Session { SessionID = 3, PublicID = "444-555-666", UserID = 1, Type = (int)UserAccessControlMode.OpenAccess };
            var document = new Document { DocumentID = 7, Session = session };
            Func<int, Markup> markup = id => new Markup { MarkupID = id, DocumentID = 7, Document = document, Session = session, SessionID = 3, UserID = 1, Status = MarkupStatus.Active, Blob = new byte[] { (byte)id }, CRC = "c" + id, Type = "Square" };
            var context = new PageContext
            {
                users = new StudioData.ListSet<User>(new User { UserID = 1, Email = "ann@x" }),
                documents = new StudioData.ListSet<Document>(document),
                markups = new StudioData.ListSet<Markup>(ids.Select(markup).ToArray())
            };

            using (var server = new StudioServer(r => r.Method == "GET" && r.Path.StartsWith("/api/documents/7/markups?") ? ServersMarkupPage(context, r) : null))
            {
                var connection = server.Connect();
                var documentId = new StudioSessionDocumentId(new StudioSessionId(new StudioEndpoint(server.Url), "444-555-666"), 7, "A-101.pdf");
                var listed = ids.Select(id => new SessionMarkupInfo(new SessionMarkupId(documentId, id), new SessionMarkupDto { MarkupID = id })).ToList();

                var operation = connection.GetSessionMarkupsDownloadOperation(documentId, listed).Result;
                return operation.Download(required, save).Result;
            }
        }

        [Fact]
        public void A_page_of_markups_the_client_lacks_is_downloaded_from_the_servers_page_with_its_first_markup()
        {
            var saved = new List<long>();

            var complete = DownloadFromServersPage(new[] { 11, 12, 13, 14 }, m => System.Threading.Tasks.Task.FromResult(m.id.value == 12 || m.id.value == 13),
                page => { saved.AddRange(page.Select(m => m.MarkupID)); return System.Threading.Tasks.Task.FromResult(true); });

            Assert.Equal(new long[] { 12, 13 }, saved.OrderBy(id => id));
            Assert.True(complete);
        }

        [Fact]
        public void A_page_of_markups_the_client_fails_to_save_leaves_the_download_incomplete()
        {
            var complete = DownloadFromServersPage(new[] { 11, 12 }, m => System.Threading.Tasks.Task.FromResult(true),
                page => System.Threading.Tasks.Task.FromResult(false));

            Assert.False(complete);
        }

        [Fact]
        public void A_batch_of_markup_resources_the_client_fails_to_save_leaves_the_download_incomplete()
        {
            using (var server = new StudioServer(r => r.Method == "POST" && r.Path == "/api/documents/7/markupresources" ? Json("[{\"MarkupResourceID\":41,\"Blob\":\"AQI=\"}]") : null))
            {
                var connection = server.Connect();
                var documentId = new StudioSessionDocumentId(new StudioSessionId(new StudioEndpoint(server.Url), "444-555-666"), 7, "A-101.pdf");
                var resource = new SessionMarkupResourceInfo(new SessionMarkupResourceId(new SessionMarkupId(documentId, 11), 41, "stamp.png"),
                    new Mirilix.Studio.API.Client.Model.SessionMarkupResources.SessionMarkupResourceDto { MarkupID = 11, MarkupResourceID = 41, Name = "stamp.png" });

                var operation = connection.GetSessionMarkupResourcesDownloadOperation(new[] { resource }).Result;
                var complete = operation.Download(required => System.Threading.Tasks.Task.FromResult(required),
                    contents => System.Threading.Tasks.Task.FromResult(false)).Result;

                Assert.False(complete);
            }
        }
    }
}
