/*
 * Holds the search form of the user session list. On first load it copies four session values
 * (status text, public ID prefix, from date and to date) into its text boxes. On submit it writes
 * the trimmed entries back and redirects, so the list's next fresh load builds its filter from
 * them.
 */
using System;

using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Mirilix.Studio.Data;

public partial class Controls_usersessionlistsearch : System.Web.UI.UserControl
{
    /// <summary>
    /// Filling only on the first request keeps posted entries from being replaced by the old
    /// session values before btnSearch_Click reads them, since Page_Load runs before click
    /// handlers.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!Page.IsPostBack)
        {
            PopulateSearchFields();
        }
    }

    protected void PopulateSearchFields()
    {
        if (Session["usListSearchPublicID"] != null)
        {
            txtPublicID.Text = (string)Session["usListSearchPublicID"];
        }

        if (Session["usListSearchDateFrom"] != null)
        {
            txtDateFrom.Text = (string)Session["usListSearchDateFrom"];
        }

        if (Session["usListSearchDateTo"] != null)
        {
            txtDateTo.Text = (string)Session["usListSearchDateTo"];
        }

        if (Session["usListSearchStatus"] != null)
        {
            txtStatus.Text = (string)Session["usListSearchStatus"];
        }
    }

    /// <summary>
    /// A blank or whitespace-only box stores null, which clears that criterion, because the list
    /// skips null or empty values when building its filter. Dates stay as typed and are parsed and
    /// shifted by the local offset only when the list queries.
    /// </summary>
    protected void btnSearch_Click(object sender, EventArgs e)
    {
        // update search status
        string sStatus = null;
        if (!string.IsNullOrEmpty(txtStatus.Text.Trim()))
        {
            sStatus = txtStatus.Text.Trim();
        }
        Session["usListSearchStatus"] = sStatus;

        // UID
        string sPublicID = null;
        if (!string.IsNullOrEmpty(txtPublicID.Text.Trim()))
        {
            sPublicID = txtPublicID.Text.Trim();
        }
        Session["usListSearchPublicID"] = sPublicID;

        // From Date
        string sDateFrom = null;
        if (!string.IsNullOrEmpty(txtDateFrom.Text.Trim()))
        {
            sDateFrom = txtDateFrom.Text.Trim();
        }
        Session["usListSearchDateFrom"] = sDateFrom;

        // To Date
        string sDateTo = null;
        if (!string.IsNullOrEmpty(txtDateTo.Text.Trim()))
        {
            sDateTo = txtDateTo.Text.Trim();
        }
        Session["usListSearchDateTo"] = sDateTo;

        int iUID = -1;

        // get the user uid
        Mirilix.Studio.Data.EntityModel.User user = GetUser();
        if (user != null)
        {
            iUID = user.UserID;
        }

        // find and process the prev query
        string sPrev = Request.Params["prev"];
        // Same redirect rule as the header bar: prev=all returns to the user settings page,
        // otherwise the list reloads.
        if (!string.IsNullOrEmpty(sPrev) && sPrev == "all")
        {
            Response.Redirect("UserSettings.aspx?uid=" + iUID + "&prev=all", true);
        }
        else
        {
            // refresh the page
            Response.Redirect("UserSessionList.aspx", true);
        }
    }

    /// <summary>
    /// Resolves the viewed user the same way as the header bar: a uid other than the user's own id
    /// counts only for Administrators.
    /// </summary>
    protected Mirilix.Studio.Data.EntityModel.User GetUser()
    {
        Mirilix.Studio.Data.EntityModel.User user = (Mirilix.Studio.Data.EntityModel.User)Session["User"];
        if (user == null)
            Response.Redirect("Admin/Timeout.aspx", true);

        string sUID = Request.Params["uid"];
        if (string.IsNullOrEmpty(sUID) ||
            sUID == user.UserID.ToString())
        {
            user = (Mirilix.Studio.Data.EntityModel.User)Session["User"];
        }
        else if (UserSecurity.IsInRole("Administrator"))
        {
            int uid = -1;
            try
            {
                uid = Convert.ToInt32(sUID);
            }
            catch { }

            using (var context = StudioUtilities.CreateStudioDbContext())
                user = context.Users
                    .Where(u => u.UserID == uid)
                    .FirstOrDefault();
        }

        return user;
    }
}
