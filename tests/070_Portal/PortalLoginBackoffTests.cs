using System.IO;
using System.Web;
using System.Web.SessionState;
using Xunit;

namespace Mirilix.Tests.StudioPortal
{
    /// <summary>The portal's login throttle: each failed login in a browser session doubles the wait before the
    /// next attempt (2^n - 1 ms), kept in that ASP.NET session's state.</summary>
    public class PortalLoginBackoffTests
    {
        static HttpSessionState NewSession()
        {
            var ctx = new HttpContext(new HttpRequest("Login.aspx", "http://localhost/Login.aspx", ""), new HttpResponse(TextWriter.Null));
            SessionStateUtility.AddHttpSessionStateToContext(ctx, new HttpSessionStateContainer("s1", new SessionStateItemCollection(),
                new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            return ctx.Session;
        }

        [Fact]
        public void FailedLoginsInASessionHoldBackTheNextAttempt()
        {
            var session = NewSession();
            var checker = new AspNetSessionExponentialBackoffChecker(session);
            Assert.True(checker.LoginAllowed());        // nothing recorded yet

            for (int i = 0; i < 14; i++) checker.FailedLogin();   // 2^14 - 1 ms, about 16 s, to wait
            Assert.Equal(14, (int)session["loginAttempts"]);
            Assert.False(checker.LoginAllowed());

            checker.SuccessfulLogin();                  // leaves the count as it is
            Assert.False(checker.LoginAllowed());

            // A new session starts again at zero.
            Assert.True(new AspNetSessionExponentialBackoffChecker(NewSession()).LoginAllowed());
        }
    }
}
