/*
 * Builds the portal's main tabbed page for a signed-in user. OnInit can first sign a user in from
 * a token query parameter and save the vsid and vprev parameters into session. It then requires
 * Session["User"], shows the user's email and adds the tabs: two for every user and more for
 * members of the Administrator role. Logout clears forms authentication, the session manager state
 * and the session user. It then redirects back to this page.
 */
#region using Directives
using System;
using log4net;
using System.Reflection;

using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Portal;
using Mirilix.Studio.WebControls;
using Mirilix.Studio.Data;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Studio.Notifications;
#endregion


public partial class _Default : Mirilix.Studio.Portal.StudioPortalPage
{
    #region variables
    /// <summary>
    /// Used by the logout handler and by unexpected failures in token lookup.
    /// </summary>
    private readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    /// <summary>
    /// Set to true only in the administrator branch of OnInit; this code-behind never reads it.
    /// </summary>
    protected bool preloadAdminPortal;
    #endregion


    protected void Page_Load(object sender, EventArgs e)
    {
        
    }


    #region Protected Methods
    
    protected override void OnInit(EventArgs e)
    {
        // Base initialization runs before any of this page's session handling.
        base.OnInit(e);


        /*
         * We can be redirected here when a user tries to view a session from a web browser then logs in 
         * to Revu after being redirected. Revu is appending 2 params and setting them in the redirect query string. 
         * Keep the session id, and the vprev param if it's there as we will need it later for deep linking. 
         */
        string vsid = Request.Params["vsid"];
        string vprev = Request.Params["vprev"];

        /*
        * 940
        * We can be redirected here from one of the advanced mode pages when the token is not 
        * valid or when the session has expired.
        */
        string userToken = Request.Params["token"];

        // A token that resolves to a user signs that user in before the session check below. An
        // unresolved token is ignored, and the request falls through to that check.
        if (!string.IsNullOrEmpty(userToken))
        {
            string errorMessage = string.Empty;
            int errorCode = 0;
            // The error outputs are discarded here; only whether a user came back matters.
            var user = GetUserByToken(userToken, StudioServerVersions.Version2_0, out errorCode, out errorMessage);

            if (user != null)
            {
                Login(user);

                // Saved only after Login succeeds, so they sit in the session the user is now
                // signed into.
                Session["vprev"] = vprev;
                Session["vsid"] = vsid;
            }
        }

        // Session check.
        User oUser = (User)Session["User"];

        // Redirect with endResponse true ends the request here, so the oUser.Email line below
        // never runs with a null user.
        if (oUser == null)
        {
            Response.Redirect("Default.aspx", true);
        }

        lblUser.Text = oUser.Email;

        // Only the value "all" picks a tab; any other non-empty vprev leaves the panel's default.
        if (!String.IsNullOrEmpty(vprev))
        {
            if (vprev == "all")
            {
                TabbedPanel.ActiveTab = 4;//active the "sessions" tab for admin.
            }
        }

        // Tabs appear in the order they are added, so these two always come before the
        // administrator tabs.
        TabbedPanel.AddTab("My Sessions", "UserSessionList.aspx");
        TabbedPanel.AddTab("My Profile", "UserSettings.aspx");

		bool isAdmin = UserSecurity.IsInRole("Administrator");
        if (isAdmin)
        {
			TabbedPanel.AddTab("Users", "UserList.aspx");
			TabbedPanel.AddTab("Sessions", "SessionList.aspx");
			TabbedPanel.AddTab("Documents", "DocumentList.aspx");
			TabbedPanel.AddTab("Markups", "MarkupList.aspx");
			TabbedPanel.AddTab("Markup Resources", "MarkupResourceList.aspx");
			TabbedPanel.AddTab("E-mails", "EmailList.aspx");
			TabbedPanel.AddTab("Attendees", "AttendeeList.aspx");
			TabbedPanel.AddTab("Restricted Users", "SessionRestrictedUserList.aspx");
			TabbedPanel.AddTab("E-mail Templates", "EmailTemplates.aspx");
			TabbedPanel.AddTab("Control Panel", "ControlPanel.aspx");
			TabbedPanel.AddTab("Project Undelete", "ProjectUnDeleteLander.aspx");
			TabbedPanel.AddTab("Reports", "Reports.aspx");
			TabbedPanel.AddTab("Today's Report", "DailyReporting.aspx");
			TabbedPanel.AddTab("AD Integration", "AdminPortal/Settings");
			TabbedPanel.AddTab("AD Manage Users", "AdminPortal");
            TabbedPanel.AddTab("Server Permissions", "AdminPortal/Permissions");
            preloadAdminPortal = true;
        }
    }


    /// <summary>
    /// The email is read before the session is torn down so the log line can name who left. With no
    /// session user it logs " logged out".
    /// </summary>
    protected void lnkLogout_Click(object sender, EventArgs e)
    {
        string email = String.Empty;

        User oUser = (User)Session["User"];
        if (oUser != null)
        {
            email = oUser.Email;
        }

        log.InfoFormat("{0} logged out", email);

        System.Web.Security.FormsAuthentication.SignOut();

		SessionManager.LogoutSession(Session);
        SessionManager.DeleteSession(Session);
        // After this, the session check in OnInit treats the next request as not signed in.
        Session["User"] = null;

        Response.Redirect("Default.aspx", true);
    }
    #endregion

    #region Methods
    /// <summary>
    /// Hands the user to LoginAlgorithm.Using, which sets the auth cookie and the session user and
    /// roles. The context is disposed when the call returns.
    /// </summary>
    protected void Login(User userData)
    {
        using (var dbContext = StudioUtilities.CreateStudioDbContext())
        {
            LoginAlgorithm loginAlgorithm = 
                new LoginAlgorithm(dbContext, System.Web.HttpContext.Current, this.Session);
            loginAlgorithm.Using(userData);
        }
    }

    /// <summary>
    /// Returns null on failure. Codes: 0 and an empty message on success, even if no user matches;
    /// the StudioException's code and message; or 99998 with its looked-up text for any other
    /// exception.
    /// </summary>
    public User GetUserByToken(string userToken, StudioServerVersions clientStudioVersion, out int errorCode, out string errorMessage)
    {
        try
        {
            User user = null;
            using (StudioDbContext dbContext = StudioUtilities.CreateStudioDbContext())
            {
                user = StudioUtilities.GetUser(
                    dbContext,
                    userToken,
                    null,
                    clientStudioVersion);
            }

            errorCode = 0;
            errorMessage = string.Empty;

            return user;
        }
        catch (StudioException exc)
        {
            errorCode = exc.ErrorCode;
            errorMessage = exc.Message;
            return null;
        }
        catch (Exception exc)
        {
            // Only unexpected exceptions are logged; StudioException results go back through the
            // out parameters alone.
            log.Error("Failed to resolve user by token", exc);
            errorCode = 99998;
            errorMessage = CErrorCodes.Lookup(99998);
            return null;
        }
    }






    #endregion
}
