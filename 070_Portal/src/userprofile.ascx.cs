/*
 * Shows the email of the signed-in user, or, for administrators, of the user named by "uid",
 * together with a link back to the user list in that case. A non-administrator asking for another
 * user is transferred to a permission error page.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using Mirilix.Studio.Data;
using Mirilix.Studio.Data.EntityModel;
using System.Data.Entity;
using System.Linq;

    public partial class Controls_userprofile : System.Web.UI.UserControl
    {
        private string m_sUserID = String.Empty;

        protected void Page_Load(object sender, EventArgs e)
        {
            User user = (User)Session["User"];

            m_sUserID = Request.Params["uid"];
            // Expects Session["User"] to be set, and compares uid as text with the user's own id.
            if (string.IsNullOrEmpty(m_sUserID) || m_sUserID == user.UserID.ToString())
            {
                user = (User)Session["User"];
            }
            else
            {
                if (UserSecurity.IsInRole("Administrator"))
                {
                    int id = -1;
                    try
                    {
                        // An unparseable uid leaves id at -1 for the lookup.
                        id = Convert.ToInt32(m_sUserID);
                    }
                    catch
                    {
                    }
                    using (StudioDbContext studioDb = StudioUtilities.CreateStudioDbContext())
                    {
                        user = studioDb.Users.FirstOrDefault(u => u.UserID == id);
                    }
                    
                    // The back link appears only when an administrator is viewing someone else.
                    panelBackLink.Visible = true;
                }
                else
                {
                    // Server.Transfer hands the request to the error page and ends processing
                    // here.
                    Server.Transfer("PermissionError.aspx");
                }
            }

            // User is null when no user matches the id, and the label is then left unchanged.
            if (user != null)
                labelUserEmail.Text = user.Email;
        }

        protected void lnkBack2Users_Click(object sender, EventArgs e)
        {
            Response.Redirect("UserList.aspx", true);
        }
    }
