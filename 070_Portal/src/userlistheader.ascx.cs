/*
 * Paging and search bar for the user list. It exposes its labels and buttons so the list control
 * can set their texts and visibility. Each button writes to the shared session keys and then
 * redirects to UserList.aspx, so the list rebuilds from that state. The Last button relies on
 * userListPageCount having been stored during an earlier load of the list.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

public partial class Controls_userlistheader : System.Web.UI.UserControl
{
    #region Public properties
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
    #endregion

    #region Public Methods
    /// <summary>
    /// Shows or hides every paging element together, including the "of" label; the search and
    /// refresh buttons are left as they are.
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
    #endregion

    #region Page events handling
    protected void Page_Load(object sender, EventArgs e)
    {
    }
    /// <summary>
    /// Flips the search flag between 0 and 1, treating a missing value as 0, so one button both
    /// opens and cancels search.
    /// </summary>
    protected void lnkButtonSearch_Click(object sender, EventArgs e)
    {
        if (Session["userListSearch"] == null)
        {
            // No Session.. so set the value to 1.
            Session["userListSearch"] = 1;
        }
        else
        {
            int val = (int)Session["userListSearch"];
            if (val == 0)
            {
                Session["userListSearch"] = 1;
            }
            else
            {
                Session["userListSearch"] = 0;
            }
        }

        // Passing true ends the current response, so the list is rebuilt by a fresh request that
        // reads the new session values.
        Response.Redirect("UserList.aspx", true);
    }
    protected void lnkButtonRefresh_Click(object sender, EventArgs e)
    {
        Response.Redirect("UserList.aspx", true);
    }
    protected void lnkButtonFirst_Click(object sender, EventArgs e)
    {
        // Reset the Page #
        Session["userListPage"] = 0;
        Response.Redirect("UserList.aspx", true);
    }
    protected void lnkButtonPrev_Click(object sender, EventArgs e)
    {
        int pageNumber = 0;
        if (Session["userListPage"] != null)
        {
            pageNumber = (int)Session["userListPage"];
        }

        // The page number never goes below 0.
        if (pageNumber > 0)
        {
            pageNumber--;
        }

        Session["userListPage"] = pageNumber;
        Response.Redirect("UserList.aspx", true);
    }
    protected void lnkButtonNext_Click(object sender, EventArgs e)
    {
        int pageNumber = 0;
        if (Session["userListPage"] != null)
        {
            pageNumber = (int)Session["userListPage"];
        }

        // No upper limit is checked here.
        Session["userListPage"] = pageNumber + 1;

        Response.Redirect("UserList.aspx", true);
    }
    protected void lnkButtonLast_Click(object sender, EventArgs e)
    {
        int pageCount = 0;
        if (Session["userListPageCount"] != null)
        {
            pageCount = (int)Session["userListPageCount"];
        }

        // Without a stored page count there is nothing to jump to, so no redirect happens; with 4
        // pages stored, the page becomes 3.
        if (pageCount == 0)
            return;
    
        // Reset the Page #
        Session["userListPage"] = pageCount - 1;
        Response.Redirect("UserList.aspx", true);
    }
    #endregion
}
