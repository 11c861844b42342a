/*
 * After the inherited AdminCheck, redirects to the address held in the viewer app setting. It
 * passes the vsid and vprev session values and the session user's token as query parameters.
 */
using System;
using System.Configuration;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;

using Mirilix.Studio.Data;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Studio.Portal;

public partial class DidgeridooRedirect : StudioPortalPage
{
    protected void Page_Load(object sender, System.EventArgs e)
    {
        AdminCheck();
        // Redirect to the configured viewer with the user's token
        var user = (Mirilix.Studio.Data.UserData)Session["User"];
        string token = null;
        if (user != null)
        {
            token = user.Token;
        }
        string sessionId = (string)Session["vsid"];
        string prevId = (string)Session["vprev"];
        
        string viewerLocation = ConfigurationManager.AppSettings.Get("viewer");

        // Missing session values concatenate as empty strings; for example, no vprev gives
        // "...&vprev=&token=...".
        Response.Redirect(viewerLocation + "?vsid=" + sessionId + "&vprev=" + prevId + "&token=" + token);
    }
}
