/*
 * Serves the shared-links page only to a signed-in portal user, and signs the user in first when
 * the request carries credentials. OnInit runs first in the ASP.NET page lifecycle. A POST with
 * both email and password goes through LoginManager, which limits repeated failures per email, and
 * a non-postback POST that lacks either one ends the session. Page_Load then tries a usertoken
 * query value through LoginAlgorithm. Last, it requires Session["User"], redirects to Default.aspx
 * with sharedlinks=true when it is missing, and otherwise shows the user's email.
 */
using log4net;
using System;
using System.Reflection;
using System.Web.UI;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Studio.Data;

namespace Mirilix.Studio.Portal
{
    public partial class SharedLinks : Page
    {
        /// <summary>
        /// One logger for the class, named after SharedLinks through reflection.
        /// </summary>
        private readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        protected void Page_Load(object sender, EventArgs e)
        {
            // A query-string token is tried before the session check; if it fails, the request is
            // redirected at once and any existing session user is not used.
            if (Request.QueryString["usertoken"] != null)
            {
                string usertoken = Request.QueryString["usertoken"];
                using (StudioDbContext ctx = StudioUtilities.CreateStudioDbContext())
                {
                    LoginAlgorithm algo = new LoginAlgorithm(ctx, System.Web.HttpContext.Current, Session);
                    bool usingSucceeded = algo.Using(usertoken);

                    if (!usingSucceeded)
                    {
                        string redirectValues = string.Empty;
                        Response.Redirect("Default.aspx?sharedlinks=true" + redirectValues, true);
                        return;
                    }
                }
            }

            {
                // Runs whether or not a token was given, so the page renders only when a User is
                // in the session at this point.
                User user = (User)Session["User"];

                if (user == null)
                {
                    string redirectValues = string.Empty;
                    Response.Redirect("Default.aspx?sharedlinks=true" + redirectValues, true);
                    return;
                }

                this.userEmailLabel.Text = user.Email;
            }
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            if (this.Request.HttpMethod == "POST")
            {
                var email = this.Request.Form["email"];
                var password = this.Request.Form["password"];

                if (!(String.IsNullOrEmpty(email) || String.IsNullOrEmpty(password)))
                {
                    using (StudioDbContext ctx = StudioUtilities.CreateStudioDbContext())
                    {
                        // The failure count to store if this attempt fails: 1 when LoginAllowed
                        // returns no prior state, otherwise one more than the stored count, so a
                        // stored (2, time) becomes 3.
                        int newValue = 1;
                        Tuple<int, DateTime> loginControlState;
                        global::LoginManager lman = new global::LoginManager(ctx);

                        if (lman.LoginAllowed(out loginControlState, email))
                        {
                            if (loginControlState != null)
                            {
                                newValue = loginControlState.Item1 + 1;
                            }
                        }
                        else
                        {
                            log.ErrorFormat("Login not allowed for {0} from {1}", email, Request.UserHostAddress);
                            // This returns only from OnInit; Page_Load still runs and redirects
                            // unless the session already holds a user.
                            return;
                        }

                        int authenticationStatus;
                        User user = lman.Login(Session, email, password, out authenticationStatus);

                        if (user != null)
                        {
                            // reset exponential backoff counter in case of prior failed attempts
                            lman.SetLoginControl(0, DateTime.UtcNow, ctx, email);
                            log.InfoFormat("{0} logged in", user.Email);
                            global::SessionManager.LoginSession(Session, user.Email);
                            this.userEmailLabel.Text = user.Email;
                        }
                        else
                        {
                            lman.SetLoginControl(newValue, DateTime.UtcNow, ctx, email);
                            log.ErrorFormat("Failed attempt to login {0} from {1}", email, Request.UserHostAddress);
                        }
                    }
                }
                else
                {
                    // A POST without credentials that is not a postback of this page logs the
                    // session out and clears the user, which sends Page_Load to the redirect.
                    if (!IsPostBack)
                    {
                        global::SessionManager.LogoutSession(Session);
                        global::SessionManager.DeleteSession(Session);
                        Session["User"] = null;
                    }
                }
            }
        }
    }
}
