/*
 * Lets a user who followed a lost-password email link choose a new password. Page_Load checks the
 * token from the "cid" parameter: it must be valid, carry the LostPassword action and name the
 * same email as the "e" parameter. It then loads the user with that email. On a first load it
 * shows the form while the token is unexpired, or has a fresh link mailed once it has expired.
 * btnSave_Click validates the two text boxes, hashes the password through the credential provider
 * and saves it in a new database context. It relies on m_oUser, which Page_Load sets earlier in
 * the same request.
 */
using System;
using System.Linq;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Mirilix.Studio.Data;
using Mirilix.Studio.Data.Authentication;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Studio.Portal;

public class ChangePassword : StudioPortalPage
{
    protected HtmlForm form1;
    protected Panel panelChangePswd;
    protected TextBox txtPassword;
    protected TextBox txtRePassword;
    protected Panel panelRePasswordMsg;
    protected Label lblRePasswordMsg;
    protected Panel panelPasswordMsg;
    protected Label lblPasswordMsg;
    protected Label lblChangePswdMessage;
    protected Button btnSave;
    protected Panel panelSuccess;
    protected Panel panelFailed;
    protected Label lblFailedMessage;
    protected Panel panelError;
    protected Label lblErrorMessage;

    #region members
    /// <summary>
    /// Reloaded on every request by Page_Load; null means no user has the email from the "e"
    /// parameter, and the save then shows "Invalid user!".
    /// </summary>
    private User m_oUser;

    // The email provided
    private string m_sEmail = String.Empty;
    private string m_sEmailValidationKey = String.Empty;
    private readonly ICredentialProvider credentialProvider;
    private APasswordComplexityChecker passwordComplexityChecker = null;
    #endregion

    #region constructor
    public ChangePassword()
    {
        // Resolved once per page instance; btnSave_Click uses it only to hash the new password
        // before it is stored.
        credentialProvider = StudioContainer.Instance.ResolveCredentialProvider();
    }
    #endregion

    #region properties

    /// <summary>
    /// The getter builds its checker lazily: the setting "Complex" gives ComplexPasswordChecker,
    /// and any other value gives SimplePasswordChecker.
    /// </summary>
    public APasswordComplexityChecker PasswordComplexity
    {
        get
        {
            if (passwordComplexityChecker == null)
            {
                switch (GlobalSettings.PortalSettings.PasswordComplexity)
                {
                    case "Complex":
                        passwordComplexityChecker = new ComplexPasswordChecker();
                        break;

                    default:
                        passwordComplexityChecker = new SimplePasswordChecker();
                        break;
                }
            }

            return passwordComplexityChecker;
        }
        set
        {
            // Only one non-null assignment is accepted, and only before anything is stored; a null
            // value, a second assignment or a set after the getter has run throws.
            if (passwordComplexityChecker == null && value != null)
                passwordComplexityChecker = value;
            else
                throw new InvalidOperationException("The PasswordComplexity property has already been assigned a value.");
        }
    }
    #endregion

    #region events
    protected void Page_Load(object sender, EventArgs e)
    {
        // "e" holds the plain email and "cid" the encoded token; both must agree before anything
        // else happens.
        var queryString = Request.Params["e"];
        var strParam = Request.Params["cid"];
        var lostpass = new Token<EmailTokenContent>(strParam);
        if (!lostpass.Valid())
        {
            this.panelError.Visible = true;
            this.lblErrorMessage.Text = "Error: Provided credentials do not match.";
            // With endResponse true the request stops here, so later checks never run against a
            // bad token; the browser only sees the redirect, not the label text.
            Response.Redirect("PermissionError.aspx", endResponse: true);
        }

        if (lostpass.obj.Action != EmailAction.LostPassword)
        {
            this.panelError.Visible = true;
            this.lblErrorMessage.Text = "Error: Provided credentials do not match.";
            Response.Redirect("PermissionError.aspx", endResponse: true);
        }

        // String != is ordinal and case-sensitive, so an email differing only in letter case from
        // the token is refused.
        if (queryString != lostpass.obj.Email)
        {
            this.panelError.Visible = true;
            this.lblErrorMessage.Text = "Error: Provided credentials do not match.";
            Response.Redirect("PermissionError.aspx", endResponse: true);
        }

        // The context is disposed right after the lookup, so btnSave_Click fetches the user again
        // in its own context before changing it.
        using (var userCtx = StudioUtilities.CreateStudioDbContext())
        {
            this.m_oUser = StudioUtilities.GetUserFromEmail(userCtx, queryString);
        }
        
        // This also runs on postbacks, so an unknown user keeps seeing only the error panel.
        if (this.m_oUser == null)
        {
            panelChangePswd.Visible = false;
            panelError.Visible = true;
            panelSuccess.Visible = false;
            panelFailed.Visible = false;
            lblErrorMessage.Text = "Error: Unknown user.";
            return;
        }

        // Panels are reset only on the first load; on postbacks their Visible state comes back
        // from view state and btnSave_Click changes it.
        if (!this.Page.IsPostBack)
        {
            panelChangePswd.Visible = false;
            panelError.Visible = false;
            panelSuccess.Visible = false;
            panelFailed.Visible = false;

            if (DateTime.UtcNow < lostpass.obj.Expires && queryString == lostpass.obj.Email)
            {
                panelChangePswd.Visible = true;
            }
            else if (DateTime.UtcNow >= lostpass.obj.Expires && queryString == lostpass.obj.Email)
            {
                // The user is told by the label that a new email was sent; the lost-password
                // operation below is given only the email address.
                lostpass.obj.Expires = DateTime.UtcNow + TimeSpan.FromDays(3);
                var newLostPass = new Token<EmailTokenContent>(lostpass.obj);
                this.panelError.Visible = true;
                this.lblErrorMessage.Text = "Error: Expired link, To protect your account an email has been sent containing a new one.";

                var parameter = new StudioOperationParams<LostPasswordRequest>
                {
                    Request = new LostPasswordRequest
                    {
                        Email = queryString
                    }
                };

                var lostPasswordOp = new StudioOperationLostPassword(parameter);
                lostPasswordOp.LostPassword();
            }
            else
            {
                this.panelError.Visible = true;
                this.lblErrorMessage.Text = "Error: Provided credentials do not match.";
            }
        }
    }

    protected void btnSave_Click(object sender, EventArgs e)
    {
        panelPasswordMsg.Visible = false;
        panelRePasswordMsg.Visible = false;
        bool bError = false;

        // Both fields are trimmed, so " abc " and "abc" count as the same password.
        string password = this.txtPassword.Text.Trim();
        string confirmPassword = this.txtRePassword.Text.Trim();

        if (!PasswordComplexity.MeetsRequirements(password))
        {
            panelPasswordMsg.Visible = true;
            lblPasswordMsg.Text = PasswordComplexity.ErrorMessage;
            bError = true;
        }

        // The confirmation is only checked for being blank here; whether it matches is checked
        // only after both fields pass.
        if (String.IsNullOrEmpty(confirmPassword))
        {
            panelRePasswordMsg.Visible = true;
            lblRePasswordMsg.Text = "Required field cannot be left blank";
            bError = true;
        }

        lblChangePswdMessage.Text = String.Empty;
        if (bError == true)
        {
            return;
        }

        if (password != confirmPassword)
        {
            lblChangePswdMessage.Text = "Passwords do not match.";
            return;
        }

        if (this.m_oUser != null)
        {
            using (var ctx = StudioUtilities.CreateStudioDbContext())
            {
                // Get Instance of this user in context
                var innerUser = ctx.Users.Where(u => u.UserID == this.m_oUser.UserID).FirstOrDefault();
                innerUser.PasswordHash = credentialProvider.HashPassword(password);

                var exceptionCode = 0;
                try
                {
                    ctx.SaveChanges();
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.TraceError(ex.ToString());
                    // The exception's HRESULT is shown as the error code; 0 is turned into -1 so
                    // that exceptionCode != 0 always marks a failed save.
                    exceptionCode = System.Runtime.InteropServices.Marshal.GetHRForException(ex);
                    if (exceptionCode == 0)
                        exceptionCode = -1;
                }

                if (exceptionCode != 0)
                {
                    panelChangePswd.Visible = false;
                    panelFailed.Visible = true;
                    lblFailedMessage.Text = "Failure. Error code '" + exceptionCode + "'. Try again later.";
                }
                else
                {
                    panelChangePswd.Visible = false;
                    panelSuccess.Visible = true;
                }
            }
        }
        else
        {
            lblChangePswdMessage.Text = "Invalid user!";
        }
    }
    #endregion
}
