using System;
using System.IO;
using System.Web;
using System.Web.SessionState;
using Mirilix.Studio.Data.EntityModel;
using Xunit;

namespace Mirilix.Tests.StudioPortal
{
    /// <summary>The e-mail details page (EmailDetails.aspx), opened from the administrators' e-mail list: it is
    /// limited to administrators as the list is.</summary>
    public class PortalEmailDetailsTests
    {
        [Fact]
        public void A_signed_in_user_who_is_no_administrator_is_sent_to_the_permission_error_page()
        {
            // A page's request reads ASP.NET's web configuration, which needs the application's paths: the page
            // runs in an application domain given them, as ASP.NET's host gives them.
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            AppDomain domain = AppDomain.CreateDomain("EmailDetails", null, new AppDomainSetup { ApplicationBase = folder });
            try
            {
                domain.SetData(".appVPath", "/");
                domain.SetData(".appPath", folder);
                domain.DoCallBack(OpenAsSignedInUser);
                Assert.Equal("302 /PermissionError.aspx", domain.GetData("result"));
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        private static void OpenAsSignedInUser()
        {
            var ctx = new HttpContext(new HttpRequest("EmailDetails.aspx", "http://localhost/EmailDetails.aspx", "emid=1"), new HttpResponse(TextWriter.Null));
            SessionStateUtility.AddHttpSessionStateToContext(ctx, new HttpSessionStateContainer("s1", new SessionStateItemCollection(),
                new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            ctx.Session["User"] = new User { UserID = 1, Email = "ann@example.com" };
            HttpContext.Current = ctx;

            ((IHttpHandler)new EmailDetails()).ProcessRequest(ctx);

            AppDomain.CurrentDomain.SetData("result", ctx.Response.StatusCode + " " + ctx.Response.RedirectLocation);
        }
    }
}
