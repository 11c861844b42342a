using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;
using Xunit;
using Item = Controls_projectitemundeletetable.ProjItemListItem;

namespace Mirilix.Tests.StudioPortal
{
    /// <summary>The administrator's undelete pages (ProjectItemUnDeleteTable.aspx, ProjectWholeUnDeleteTable.aspx):
    /// the deleted items' search, kept in the browser session's state, over rows held in memory, and the undelete
    /// of a whole project, which stops at the server's database: its provider's name is a hidden string.</summary>
    [CollectionDefinition("Portal undelete", DisableParallelization = true)]
    public class PortalUnDeleteCollection { }

    [Collection("Portal undelete")]
    public class PortalUnDeleteTests
    {
        static readonly FieldInfo CachedSettings = typeof(Mirilix.Studio.Settings).GetField("_system_settings", BindingFlags.Static | BindingFlags.NonPublic);

        private class ItemTable : Controls_projectitemundeletetable
        {
            public IQueryable<Item> Search(IQueryable<Item> rows) { return AddSearchOrderCriteria(rows); }
        }

        private static HttpSessionState NewSession()
        {
            var ctx = new HttpContext(new HttpRequest("ProjectWholeUnDeleteTable.aspx", "http://localhost/ProjectWholeUnDeleteTable.aspx", ""), new HttpResponse(TextWriter.Null));
            SessionStateUtility.AddHttpSessionStateToContext(ctx, new HttpSessionStateContainer("s1", new SessionStateItemCollection(),
                new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            HttpContext.Current = ctx;
            return ctx.Session;
        }

        private static Item Row(string name, string project, int deletedDay)
        {
            return new Item { Name = name, ProjectID = project, Uploader = "ann@example.com", OriginalLocation = "/a/" + name, DateCreated = new DateTime(2026, 2, 1), DateDeleted = new DateTime(2026, 3, deletedDay) };
        }

        [Fact]
        public void Deleted_items_are_listed_newest_deleted_first_and_searched_by_a_public_id_written_with_or_without_dashes()
        {
            var rows = new[] { Row("plan.pdf", "abc-def-ghi", 1), Row("cut.pdf", "abc-def-ghi", 3), Row("site.pdf", "xyz-xyz-xyz", 2) }.AsQueryable();
            var table = new ItemTable { Page = new Page() };
            var session = NewSession();
            try
            {
                Assert.Equal(new[] { "cut.pdf", "site.pdf", "plan.pdf" }, table.Search(rows).Select(r => r.Name));

                session["projectItemUnDeleteTableSearch"] = 1;
                session["projectItemDeleteTableSearchPublicID"] = "abcdefghi";
                Assert.Equal(new[] { "cut.pdf", "plan.pdf" }, table.Search(rows).Select(r => r.Name));
                session["projectItemDeleteTableSearchPublicID"] = "abc-def";
                Assert.Empty(table.Search(rows));
            }
            finally
            {
                HttpContext.Current = null;
            }
        }

        [Fact]
        public void Deleted_items_sorted_by_project_id_or_uploader_email_come_in_that_order()
        {
            var rows = new[] { Row("plan.pdf", "bbb-bbb-bbb", 1), Row("cut.pdf", "ccc-ccc-ccc", 3), Row("site.pdf", "aaa-aaa-aaa", 2) }.AsQueryable();
            rows.First().Uploader = "zed@example.com";
            var table = new ItemTable { Page = new Page() };
            var session = NewSession();
            try
            {
                session["dlv_dir"] = "asc";
                session["dlv_f"] = "ProjectID";
                Assert.Equal(new[] { "site.pdf", "plan.pdf", "cut.pdf" }, table.Search(rows).Select(r => r.Name));
                session["dlv_dir"] = "desc";
                session["dlv_f"] = "Uploader";
                Assert.Equal("plan.pdf", table.Search(rows).First().Name);
            }
            finally
            {
                HttpContext.Current = null;
            }
        }

        [Fact]
        public void A_whole_projects_undelete_stops_at_the_servers_database_whose_provider_is_a_hidden_name_and_answers_with_the_error_text()
        {
            var table = new Controls_projectwholeundeletetable { Page = new Page() };
            var undelete = typeof(Controls_projectwholeundeletetable).GetMethod("UnDelete", BindingFlags.Instance | BindingFlags.NonPublic);
            CachedSettings.SetValue(null, new Mirilix.Studio.Settings { ConnectionString = "Data Source=127.0.0.1,9;Initial Catalog=Studio;Connect Timeout=1" });
            // Entity Framework reads the application's configuration once, here outside a web request (Mono's web
            // configuration is not set up in a test).
            Assert.ThrowsAny<ArgumentException>(() => Mirilix.Studio.Data.StudioUtilities.CreateStudioDbContext());
            var session = NewSession();
            try
            {
                session["User"] = new User { UserID = 1, Email = "ann@example.com" };
                session["UserRoles"] = new List<string> { "User", "Administrator" };

                var answer = (string)undelete.Invoke(table, new object[] { "P-1" });
                Assert.StartsWith("Error: ", answer);
                Assert.Contains("ADO.NET provider", answer);
            }
            finally
            {
                CachedSettings.SetValue(null, null);
                HttpContext.Current = null;
            }
        }
    }
}
