/*
 * Sets the login control's destination from the query string, or signs a user in directly from a
 * usertoken. Only the first present of notifications, sharedlinks and usertoken is acted on, in
 * that order.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using Mirilix.Studio.Data.EntityModel;
using Mirilix.Studio.Portal;

public partial class Login : StudioPortalPage
{
    protected void Page_Load(object sender, System.EventArgs e)
    {
        if (Request.QueryString["notifications"] != null)
        {
            string url = "~/Notifications.aspx";
            // A session public ID takes precedence over a project ID, and whichever is used goes
            // through CleansePublicID before it is appended to the URL.
            if (Request.QueryString["sessionpublicid"] != null)
            {
                string sessionpublicid = Mirilix.Studio.Data.StudioUtilities.CleansePublicID(Request.QueryString["sessionpublicid"]);
                url += "?sessionpublicid=" + sessionpublicid;
            }
            else if (Request.QueryString["projectpublicid"] != null)
            {
                string projectpublicid = Mirilix.Studio.Data.StudioUtilities.CleansePublicID(Request.QueryString["projectpublicid"]);
                url += "?projectpublicid=" + projectpublicid;
            }
            login1.RedirectPage = url;
        }        
        else if (Request.QueryString["sharedlinks"] != null) 
        {
            string url = "~/SharedLinks.aspx";
            login1.RedirectPage = url;
        }
        else if (Request.QueryString["usertoken"] != null)
        {
            string usertoken = Request.QueryString["usertoken"];
            using (var db = Mirilix.Studio.Data.StudioUtilities.CreateStudioDbContext())
            {
                LoginAlgorithm la = new LoginAlgorithm(db, HttpContext.Current, Session);
                // When the token does not authenticate, the page simply goes on to render.
                bool authenticated = la.Using(usertoken);
                if (authenticated)
                {
                    // A redirect with true ends the response by throwing, and the using block
                    // still disposes the context on the way out.
                    HttpContext.Current.Response.Redirect("~/Main.aspx", true);
                }
            }
        }
    }
}
