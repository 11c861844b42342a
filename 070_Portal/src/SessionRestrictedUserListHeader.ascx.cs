using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

public partial class Controls_sessionrestricteduserlistheader : System.Web.UI.UserControl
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
    /// Used when paging is off, so that no range or navigation links appear.
    /// </summary>
    public void ShowPaging(bool show)
    {
        // as we don't want the user to see the paging buttons when
        // not needed, turn them off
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

    protected void lnkButtonSearch_Click(object sender, EventArgs e)
    {
        // determine whether to show search
        if (Session["ruserListSearch"] == null)
        {
            Session["ruserListSearch"] = 1; // specify we should show
        }
        else
        {
            // 1 means the search panel is shown and filters apply; 0 hides it and drops the
            // filters without clearing stored values.
            int searchmode = (int)Session["ruserListSearch"];
            if (searchmode == 0)
            {
                Session["ruserListSearch"] = 1; // specify we should show, had been cancel
            }
            else
            {
                Session["ruserListSearch"] = 0; // specify we should hide, had been search, so now cancel
            }
        }
        // Redirecting, not rebinding in place, makes the list control's first-load path read the
        // new session state.
        Response.Redirect("SessionRestrictedUserList.aspx", true); // force to reload list
    }

    protected void lnkButtonRefresh_Click(object sender, EventArgs e)
    {
        Response.Redirect("SessionRestrictedUserList.aspx", true); // force to reload list
    }

    protected void lnkButtonFirst_Click(object sender, EventArgs e)
    {
        Session["ruserListPage"] = 0; // set current page to the first one
        Response.Redirect("SessionRestrictedUserList.aspx", true); // force to list first page
    }

    protected void lnkButtonPrev_Click(object sender, EventArgs e)
    {
        int currentPage = 0;
        if (Session["ruserListPage"] != null)
        {
            currentPage = (int)Session["ruserListPage"];
        }
        if (currentPage > 0)
        {
            currentPage--;
        }
        Session["ruserListPage"] = currentPage; // set current page
        Response.Redirect("SessionRestrictedUserList.aspx", true); // force to reload list at the selected page
    }

    protected void lnkButtonNext_Click(object sender, EventArgs e)
    {
        int currentPage = 0;
        if (Session["ruserListPage"] != null)
        {
            currentPage = (int)Session["ruserListPage"];
        }
        // No upper bound is checked here; the Next button is hidden on the last page, and paging
        // may clamp the value.
        currentPage++;
        Session["ruserListPage"] = currentPage; // set current page
        Response.Redirect("SessionRestrictedUserList.aspx", true); // force to reload list at the selected page
    }

    protected void lnkButtonLast_Click(object sender, EventArgs e)
    {
        int currentPage = 0;
        if (Session["ruserListPageCount"] != null)
        {
            // The page count is stored by the list during paging; with 0 or nothing stored, this
            // click does nothing.
            currentPage = (int)Session["ruserListPageCount"];
        }
        if (currentPage == 0)
        {
            return;
        }
        // Page indexes are zero based, so the last page is the count minus one.
        Session["ruserListPage"] = currentPage - 1; // set current page to the last one
        Response.Redirect("SessionRestrictedUserList.aspx", true); // force to reload list at the selected page
    }
}
