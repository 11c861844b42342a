/*
 * Login page that focuses the login control on load and accepts a user only when forms
 * authentication validates the entered name and password against configured credentials.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.Security;

namespace ServerReporting
{
    public partial class Login : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            LoginBbServerReporting.Focus();
        }

       

        protected void LoginBbServerReporting_Authenticate(object sender, 
            System.Web.UI.WebControls.AuthenticateEventArgs e)
        {
            // On failure e.Authenticated stays false, so the login control reports the failed
            // attempt.
            if (System.Web.Security.FormsAuthentication.Authenticate(LoginBbServerReporting.UserName,
                LoginBbServerReporting.Password))
                e.Authenticated = true;
        }
    }
}
