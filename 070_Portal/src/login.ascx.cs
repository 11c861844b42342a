/*
 * Login form. btnLogin_Click opens a database context, asks LoginManager whether the email may try
 * again, then attempts the login and records the outcome. On success it resets the stored
 * failed-attempt count, marks the session as logged in and redirects to RedirectPage. On failure
 * it stores the raised count with the current UTC time and shows a message. Closed and suspended
 * accounts arrive as StudioException codes with their own messages. All database work uses the one
 * context, which is disposed when the click ends.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using log4net;

using Mirilix.Studio.Data;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Core.Utilities.Collaboration;

/// <summary>
/// Login control class
/// </summary>
public partial class Controls_login : System.Web.UI.UserControl
{
    private readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

    /// <summary>
    /// URL to redirect to after login is successful
    /// </summary>
    internal string RedirectPage { get; set; }

    public Controls_login()
    {
        // The default target is the main page; a host can set RedirectPage before the click is
        // handled.
        this.RedirectPage = "~/Main.aspx";
    }

    protected void Page_Load(object sender, EventArgs e) { }

    /// <summary>
    /// Event called when the login button is clicked
    /// </summary>
    protected void btnLogin_Click(object sender, EventArgs e)
    {
        var errorCode = 0;
        // Starts at 1, so a first failure with no stored record saves a count of 1.
        int failedAttempts = 1;
        Tuple<int, DateTime> loginControl = null;

        // a new database context
        using (var db = StudioUtilities.CreateStudioDbContext())
        {
            var ctrlLogin = new LoginManager(db);
            string email = this.txtEmail.Text;
            string password = this.txtPassword.Text;

            if (ctrlLogin.LoginAllowed(out loginControl, email))
            {
                if (loginControl != null)
                {
                    // For example, a stored count of 2 gives 3, which is saved only if this
                    // attempt fails.
                    failedAttempts = loginControl.Item1 + 1;
                }
            }
            else
            {
                // When login is blocked, the stored count is left as it is, and the wait shown is
                // worked out from the count and the stored time.
                failedAttempts = loginControl.Item1;
                this.txtMessage.Text = string.Format("There have been too many unsuccessful attempts to log into your account. Try again in {0}.", 
                                                        LoginManager.TimeUntilLoginAllowed(loginControl.Item1, loginControl.Item2));
                return;
            }

            User user = null;
            try
            {
                user = ctrlLogin.Login(Session, email, password, out errorCode);
                if (user != null)
                {
                    // reset failed login attempts
                    ctrlLogin.SetLoginControl(0, DateTime.UtcNow, db, email);
                    log.InfoFormat("{0} logged in", user.Email);

                    // redirect
                    SessionManager.LoginSession(Session, user.Email);
                    // Ending the response throws ThreadAbortException, which is not a
                    // StudioException, so the catch below does not take it.
                    Context.Response.Redirect(this.RedirectPage, true);
                }
                else
                {
                    // increment failed attempts
                    ctrlLogin.SetLoginControl(failedAttempts, DateTime.UtcNow, db, email);
                    log.ErrorFormat("Failed attempt to login {0} from {1}", email, Request.UserHostAddress);

                    // These three codes share one message that does not say whether the email or
                    // the password was wrong; any other code shows a generic error.
                    if (errorCode == 12002 ||
                        errorCode == 12001 ||
                        errorCode == 18000)
                    {
                        txtMessage.Text = "The e-mail address or password provided is incorrect.";
                    }
                    else
                    {
                        txtMessage.Text = "Unknown error.";
                    }
                }
            }
            catch (StudioException exc)
            {
                // Closed and suspended accounts get a message only and do not add to the
                // failed-attempt count.
                if (exc.ErrorCode == 12009)
                {
                    txtMessage.Text = "This account has been closed. An e-mail has been sent with instructions on how to recover the account.";
                }
                else if (exc.ErrorCode == 12008)
                {
                    txtMessage.Text = "This account has been suspended.";
                }
                else
                {
                    ctrlLogin.SetLoginControl(failedAttempts, DateTime.UtcNow, db, email);
                    log.Error(string.Format("Failed attempt to login {0} from {1}", email, Request.UserHostAddress), exc);
                    txtMessage.Text = "Unknown error.";
                }
                // Every StudioException path ends the click here; other exception types are not
                // caught in this method.
                return;
            }
        }
    }
}
