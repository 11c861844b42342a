/*
 * Changes a user's password from a form. The two entries must match and pass a complexity checker
 * chosen from the portal settings; the password is then hashed by the credential provider and
 * saved. The target is the signed-in user, unless a different "uid" is given, which is honored
 * only for administrators. The outcome or an error number is shown in a label.
 */
using System;
using System.Data.Odbc;
using System.Runtime.InteropServices;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Linq;

using Mirilix.Studio.Data;
using Mirilix.Studio.Data.Authentication;
using Mirilix.Studio.Data.EntityModel;

public partial class Controls_userchangepassword : System.Web.UI.UserControl
{
    /// <summary>
    /// Builds the checker lazily: the setting "Complex" gives ComplexPasswordChecker and any other
    /// value gives SimplePasswordChecker. The setter accepts one non-null value only while nothing
    /// is set yet; a null value, or any set after a get or an earlier set, throws.
    /// </summary>
    protected APasswordComplexityChecker PasswordComplexity
    {
        get
        {
            if (this.passwordComplexityChecker == null)
                {
                    string passwordComplexity = GlobalSettings.PortalSettings.PasswordComplexity;
                    switch (passwordComplexity)
                    {

                        case "Complex":
                            passwordComplexityChecker = new ComplexPasswordChecker();
                            break;
                        default:
                            passwordComplexityChecker = new SimplePasswordChecker();
                            break;
                    }

                }
                return this.passwordComplexityChecker;
        }
        set
        {
            if (this.passwordComplexityChecker == null && value != null)
            {
                this.passwordComplexityChecker = value;
            }
            else
                throw new InvalidOperationException("The PasswordComplexity property has already been assigned a value.");
        }
    }
    private readonly ICredentialProvider credentialProvider;
    private APasswordComplexityChecker passwordComplexityChecker;

    /// <summary>
    /// The credential provider is resolved once, when the control is constructed.
    /// </summary>
    public Controls_userchangepassword()
    {
        this.credentialProvider = StudioContainer.Instance.ResolveCredentialProvider();
    }

    protected void Page_Load(object sender, EventArgs e)
    {

    }

    protected void btnChangePassword_Click(object sender, EventArgs e)
    {
        // A mismatch stops here, before the complexity check.
        if (txtPassword.Text != txtRePassword.Text)
        {
            lblChangePswdMessage.Text = "Retyped password does not match!";
            return;
        }

        var errored = false;
        var password = this.txtPassword.Text;

        if (!this.PasswordComplexity.MeetsRequirements(password))
        {
            this.lblChangePswdMessage.Text = this.PasswordComplexity.ErrorMessage;
            errored = true;
        }

        if (errored)
            return;

        lblChangePswdMessage.Text = "";
        using (var studioDb = StudioUtilities.CreateStudioDbContext())
        {
            var sessionUser = (User)Session["User"];

            User user = null;

            if (sessionUser == null)
            {
                // Redirect with endResponse true ends the request, so the code below runs only
                // when there is a session user.
                Response.Redirect("Admin/Timeout.aspx", true);
            }

            string uid = Request.Params["uid"];
            // With no uid, or the user's own id, the user is loaded again from this context so
            // that the hash change is tracked and saved.
            if (String.IsNullOrEmpty(uid) || uid == sessionUser.UserID.ToString())
            {
                user = studioDb.Users.Where(u => u.UserID == sessionUser.UserID).FirstOrDefault();
            }
            else
            {
                // A non-administrator asking for another uid leaves user null and gets "Invalid
                // user!"; an unparseable uid searches for id -1.
                if (UserSecurity.IsInRole("Administrator"))
                {
                    int id = -1;
                    try
                    {
                        id = Convert.ToInt32(uid);
                    }
                    catch
                    {
                    }
                    user = studioDb.Users.Where(u => u.UserID == id).FirstOrDefault();
                }
            }

            if (user != null)
            {
                user.PasswordHash = this.credentialProvider.HashPassword(txtPassword.Text);

                int ierr = 0;

                try
                {
                    studioDb.SaveChanges();

                    // When users change their own password, the session copy is replaced with the
                    // updated entity.
                    if (user.UserID == sessionUser.UserID)
                        Session["User"] = user;
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.TraceError(ex.ToString());
                    // The shown error number is the exception's HRESULT; a zero HRESULT is changed
                    // to -1 so that ierr still marks a failure.
                    ierr = Marshal.GetHRForException(ex);
                    if (ierr == 0)
                        ierr = -1;
                }

                if (ierr == 0)
                {
                    lblChangePswdMessage.Text = "Password successfully changed.";

                }
                else
                {
                    lblChangePswdMessage.Text = "An error occured. Error number: " + ierr;
                }
            }
            else
            {
                lblChangePswdMessage.Text = "Invalid user!";
            }    
        }
    }
}
