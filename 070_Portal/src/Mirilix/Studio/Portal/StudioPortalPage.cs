/*
 * Base page that binds view state to the session ID and rejects requests whose query string
 * mentions view state. It also provides checks that redirect visitors who have no session user or
 * lack the Administrator role.
 */
using System;

using System.Web;
using System.Web.UI;

namespace Mirilix.Studio.Portal
{
	public class StudioPortalPage : Page
	{
        #region Protections

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            //deal with ViewState corruption
            ViewStateUserKey = Session.SessionID;

            // The ToUpper comparison matches any letter case. Such requests get status 405 and the
            // response ends there.
            if (Request.Url.Query.ToUpper().Contains("VIEWSTATE"))
            {
                Response.StatusCode = 405;
                Response.End();
            }
        }

        protected void LoggedInCheck()
        {
            var user = (Data.EntityModel.User)Session["User"];


            if (user == null)
            {
                // Passing true ends the response, so the rest of the page does not run.
                Response.Redirect("Admin/Timeout.aspx", true);
            }
        }

        protected void AdminCheck()
        {
            // Runs first so that anonymous visitors go to Timeout rather than PermissionError.
            LoggedInCheck();

            var admin = global::UserSecurity.IsInRole("Administrator");

            if (!admin)
            {
                Response.Redirect("PermissionError.aspx", true);
            }
        }
        #endregion

    }
}
