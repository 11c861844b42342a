/*
 * Notification-preferences page that can be reached by a posted login form, a user token in the
 * query string or an existing session. OnInit runs first: on a POST carrying email and password it
 * logs in through LoginManager and tracks failed attempts. A POST without them that is not a
 * postback clears the session. Page_Load then tries the token, sends users without Session["User"]
 * to Default.aspx, and finally shows a single session or project editor when an id is given.
 * OnClickApply saves every part of the page that is currently visible.
 */
using System;
using System.Reflection;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Mirilix.Studio.Data;
using Mirilix.Studio.Data.EntityModel;
using log4net;

namespace Mirilix.Studio.Portal
{
    using Mirilix.Studio.Portal.Controls;

    using Label = System.Web.UI.WebControls.Label;

    public class Notifications : Page
    {
        private readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        protected HtmlGenericControl PageBody;
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected Label userEmailLabel;
        protected HtmlGenericControl selectedSessionContainer;
        protected usernotificationsession usernotificationsession1;
        protected HtmlGenericControl selectedProjectContainer;
        protected usernotificationproject usernotificationproject1;
        protected global::Controls_usernotificationpreferenceslist usernotificationpreferences1;
        protected HtmlGenericControl allSessionsProjectsToggle;
        protected HtmlGenericControl allSessionsProjects;
        protected usernotificationsessionlist usernotificationsessions1;
        protected usernotificationprojectlist usernotificationprojects1;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Built only from posted ids, with the session id winning over the project id, so the
            // login page can be sent back here with the same selection.
            var parameters = string.Empty;
            var sessionPublicID = Request.Form["sessionpublicid"];
            var projectPublicID = Request.Form["projectpublicid"];
            if (sessionPublicID != null)
            {
                var cleanID = StudioUtilities.CleansePublicID(sessionPublicID);
                parameters += "&sessionpublicid=" + cleanID;
            }
            else if (projectPublicID != null)
            {
                var cleanID = StudioUtilities.CleansePublicID(projectPublicID);
                parameters += "&projectpublicid=" + cleanID;
            }

            if (Request.QueryString["usertoken"] != null)
            {
                var userToken = Request.QueryString["usertoken"];
                using (var context = StudioUtilities.CreateStudioDbContext())
                {
                    var loginAlgorithm = new LoginAlgorithm(context, HttpContext.Current, Session);
                    // A false result redirects to the login page at once; the return is not
                    // reached, because the redirect ends the request.
                    var status = loginAlgorithm.Using(userToken);
                    if (status == false)
                    {
                        Response.Redirect("~/Default.aspx?notifications=true" + parameters, endResponse: true);
                        return;
                    }
                }
            }

            // Whatever OnInit or the token login left in Session["User"] decides access; with no
            // user the browser goes to Default.aspx with notifications=true and the id parameters.
            var user = Session["User"] as User;
            if (user == null)
            {
                Response.Redirect("Default.aspx?notifications=true" + parameters, endResponse: true);
            }
            else
            {
                userEmailLabel.Text = user.Email;
            }

            // Form values take precedence over query-string values, and a session id wins over a
            // project id because of the early return below.
            var qSessionPublicID = Request.Form["sessionpublicid"] ?? Request.QueryString["sessionpublicid"];
            var qProjectPublicID = Request.Form["projectpublicid"] ?? Request.QueryString["projectpublicid"];

            if (!string.IsNullOrEmpty(qSessionPublicID))
            {
                qSessionPublicID = StudioUtilities.CleansePublicID(qSessionPublicID);
                selectedSessionContainer.Visible = true;
                usernotificationsession1.SessionPublicID = qSessionPublicID;
                allSessionsProjectsToggle.Visible = true;
                allSessionsProjects.Visible = false;
                return;
            }

            if (!string.IsNullOrEmpty(qProjectPublicID))
            {
                qProjectPublicID = StudioUtilities.CleansePublicID(qProjectPublicID);
                selectedProjectContainer.Visible = true;
                usernotificationproject1.ProjectPublicID = qProjectPublicID;
                allSessionsProjectsToggle.Visible = true;
                allSessionsProjects.Visible = false;
            }
        }

        /// <summary>
        /// Runs before Page_Load, so a successful form login is already in the session when
        /// Page_Load checks Session["User"].
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            if (Request.HttpMethod == "POST")
            {
                var email = Request.Form["email"];
                var password = Request.Form["password"];
                if (!string.IsNullOrEmpty(email) && !string.IsNullOrEmpty(password))
                {
                    using (var context = StudioUtilities.CreateStudioDbContext())
                    {
                        int loginResult;
                        // attempts becomes the stored failure count plus one, e.g. 2 earlier
                        // failures give 3. A success below resets the count to 0.
                        var attempts = 1;
                        Tuple<int, DateTime> fails;
                        var manager = new LoginManager(context);
                        var allowed = manager.LoginAllowed(out fails, email);
                        if (!allowed)
                        {
                            this.log.ErrorFormat("Login of {0} from {1} refused after too many failed attempts", email, Request.UserHostAddress);
                            // A refused login only logs and returns; Page_Load then redirects
                            // unless the session or a user token already supplies a user.
                            return;
                        }

                        if (fails != null)
                            attempts = fails.Item1 + 1;
                        var user = manager.Login(this.Session, email, password, out loginResult);
                        if (user != null)
                        {
                            manager.SetLoginControl(0, DateTime.UtcNow, context, email);
                            this.log.InfoFormat("{0} logged in", user.Email);
                            SessionManager.LoginSession(this.Session, user.Email);
                            userEmailLabel.Text = user.Email;
                        }
                        else
                        {
                            manager.SetLoginControl(attempts, DateTime.UtcNow, context, email);
                            this.log.ErrorFormat("Failed attempt to login {0} from {1}", email, Request.UserHostAddress);
                        }
                    }
                }
                else if (!IsPostBack)
                {
                    // Invalidate sessions just in case...
                    SessionManager.LogoutSession(this.Session);
                    SessionManager.DeleteSession(this.Session);
                    Session["User"] = null;
                }
            }
        }

        protected void ToggleVisibility(object sender, EventArgs e)
        {
            // Flip visibility
            var visible = allSessionsProjects.Visible;
            // Hides or shows the full session and project lists; the event arguments are ignored.
            allSessionsProjects.Visible = !visible;
        }

        protected void OnClickApply(object sender, EventArgs e)
        {
            // Preferences are always applied; every other control is applied only when it, or its
            // container, is visible.
            usernotificationpreferences1.Apply();
            if (usernotificationsessions1.Visible)
                usernotificationsessions1.Apply();
            if (usernotificationprojects1.Visible)
                usernotificationprojects1.Apply();
            if (selectedSessionContainer.Visible)
                usernotificationsession1.Apply();
            if (selectedProjectContainer.Visible)
                usernotificationproject1.Apply();
        }
    }
}
