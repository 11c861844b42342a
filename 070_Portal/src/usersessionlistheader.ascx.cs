/*
 * Renders the paging and search bar of the user session list. Read-only properties hand its labels
 * and link buttons to the list control, which fills in the range text and hides navigation. Each
 * click handler here only updates session state, either the zero-based page in usListPage or the
 * search flag in usListSearch, and then redirects. The list binds its grid only on a non-postback
 * request, so the redirect is what makes it rebind with the new values.
 */
using System;

using System.Linq;

using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Studio.Data;

public partial class Controls_usersessionlistheader : System.Web.UI.UserControl
{
    public Label PageSelection
    {
        get { return lblPageSelection; }
    }

    public Label PageSelectionItemCount
    {
        get { return lblPageSelectionItemCount; }
    }

    public LinkButton ButtonFirst
    {
        get { return lnkButtonFirst; }
    }

    public LinkButton ButtonPrev
    {
        get { return lnkButtonPrev; }
    }

    public LinkButton ButtonNext
    {
        get { return lnkButtonNext; }
    }

    public LinkButton ButtonLast
    {
        get { return lnkButtonLast; }
    }

    public LinkButton ButtonSearch
    {
        get { return lnkButtonSearch; }
    }

    /// <summary>
    /// The list calls this with false when it has no page range, hiding the range labels, the "of"
    /// label and all four navigation buttons together.
    /// </summary>
    public void ShowPaging(bool show)
    {
        lblPageSelection.Visible = show;
        lblPageSelectionItemCount.Visible = show;
        lnkButtonFirst.Visible = show;
        lnkButtonPrev.Visible = show;
        lnkButtonNext.Visible = show;
        lnkButtonLast.Visible = show;
        lblOf.Visible = show;
    }

    protected void Page_Load(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// An unset value or 0 becomes 1 and anything else becomes 0; the list shows its search
    /// controls and the cancel icon only for 1.
    /// </summary>
    protected void lnkButtonSearch_Click(object sender, EventArgs e)
    {
        // update search variable
        if (Session["usListSearch"] == null)
        {
            // create var, then do search on next pass
            Session["usListSearch"] = 1;
        }
        else
        {
            int iSearch = (int)Session["usListSearch"];
            if (iSearch == 0)
            {
                // do the search on next pass
                Session["usListSearch"] = 1;
            }
            else
            {
                Session["usListSearch"] = 0;
            }
        }

        // refresh the page
        Redirect();
    }

    protected void lnkButtonRefresh_Click(object sender, EventArgs e)
    {
        // refresh the page
        Redirect();
    }

    protected void lnkButtonFirst_Click(object sender, EventArgs e)
    {
        // update the current page number
        Session["usListPage"] = 0;

        // refresh the page
        Redirect();
    }

    /// <summary>
    /// Never goes below page 0; with no stored page it writes 0.
    /// </summary>
    protected void lnkButtonPrev_Click(object sender, EventArgs e)
    {
        // update the current page number
        int iPage = 0;
        if (Session["usListPage"] != null)
        {
            iPage = (int)Session["usListPage"];
        }

        if (iPage > 0)
        {
            iPage--;
        }
        Session["usListPage"] = iPage;

        // refresh the page
        Redirect();
    }

    /// <summary>
    /// No upper bound is checked here, and an unset page counts as 0, so the first click stores
    /// page 1.
    /// </summary>
    protected void lnkButtonNext_Click(object sender, EventArgs e)
    {
        // update the current page number
        int iPage = 0;
        if (Session["usListPage"] != null)
        {
            iPage = (int)Session["usListPage"];
        }

        Session["usListPage"] = iPage + 1;

        // refresh the page
        Redirect();
    }

    /// <summary>
    /// usListPageCount is the key the list hands to its paging helper. With 4 pages this stores
    /// page 3, and a missing or zero count skips the redirect.
    /// </summary>
    protected void lnkButtonLast_Click(object sender, EventArgs e)
    {
        // get the total page count
        int iPageCount = 0;
        if (Session["usListPageCount"] != null)
        {
            iPageCount = (int)Session["usListPageCount"];
        }

        if (iPageCount == 0)
        {
            return;
        }

        // update the current page number
        Session["usListPage"] = iPageCount - 1;

        // refresh the page
        Redirect();
    }

    /// <summary>
    /// With prev=all the user returns to the settings page for the viewed user, using uid -1 if
    /// none is found; otherwise the list page reloads. Passing true ends the current response.
    /// </summary>
    protected void Redirect()
    {
        int iUID = -1;

        // get the user uid
        Mirilix.Studio.Data.EntityModel.User user = GetUser();
        if (user != null)
        {
            iUID = user.UserID;
        }

        // find and process the prev query
        string sPrev = Request.Params["prev"];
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
    /// Without a uid parameter, or with the signed-in user's own id, this is the session user.
    /// Another uid is honoured only for Administrators: an unparseable value becomes -1 and no
    /// match yields null, while other users keep their own account. A missing session user goes to
    /// the timeout page, which ends the response before UserID is read.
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
