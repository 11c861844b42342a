using System;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using Xunit;
using Item = Controls_sessionlist.SessionListItem;

namespace Mirilix.Tests.StudioPortal
{
    /// <summary>The administrator's session list (sessionlist.ascx): its search over the list rows, kept in the
    /// browser session's state. The rows come from the server's database (its connection is a hidden string), so
    /// the search runs here over rows held in memory.</summary>
    public class PortalSessionListTests
    {
        private class SessionList : Controls_sessionlist
        {
            public IQueryable<Item> Search(IQueryable<Item> rows) { return AddSearchCriteria(rows); }
        }

        private static HttpSessionState NewSession()
        {
            var ctx = new HttpContext(new HttpRequest("SessionList.aspx", "http://localhost/SessionList.aspx", ""), new HttpResponse(TextWriter.Null));
            SessionStateUtility.AddHttpSessionStateToContext(ctx, new HttpSessionStateContainer("s1", new SessionStateItemCollection(),
                new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            HttpContext.Current = ctx;
            return ctx.Session;
        }

        private static Item Row(string id, string host, string status, int code, int day)
        {
            return new Item { PublicID = id, UserID = host, Status = status, SessionStatus = code, Created = new DateTime(2026, 3, day) };
        }

        [Fact]
        public void The_list_leaves_purged_sessions_out_newest_first_and_searches_by_host_and_status_text()
        {
            var rows = new[]
            {
                Row("111", "ann@example.com", "Active", 0, 1), Row("222", "ann@example.com", "Suspended", 1, 3),
                Row("333", "bob@example.com", "Suspended", 1, 2), Row("444", "ann@example.com", "Purged", 5, 4),
            }.AsQueryable();
            var list = new SessionList { Page = new Page() };
            var session = NewSession();
            try
            {
                Assert.Equal(new[] { "222", "333", "111" }, list.Search(rows).Select(r => r.PublicID));

                session["meetingListSearchUser"] = "ann@example.com";
                session["meetingListSearchStatus"] = "Suspended";
                Assert.Equal(3, list.Search(rows).Count());
                session["meetingListSearch"] = 1;
                Assert.Equal(new[] { "222" }, list.Search(rows).Select(r => r.PublicID));
            }
            finally
            {
                HttpContext.Current = null;
            }
        }
    }
}
