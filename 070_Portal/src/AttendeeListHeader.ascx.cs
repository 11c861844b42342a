/*
 * Paging and search-toggle header for the attendee list. It exposes its labels and link buttons so
 * the hosting page can fill in the page text and hide paging, and its click handlers keep the list
 * state in session. The page index (zero-based) is stored under "attendeeListPage", the page total
 * under "attendeeListPageCount" and the search panel flag under "attendeeListSearch". Each handler
 * changes session state and then redirects to AttendeeList.aspx, which reads that state back on
 * the new request.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

public partial class Controls_attendeelistheader : System.Web.UI.UserControl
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
    /// Sets every paging element to the same visibility, including the "of" label, which has no
    /// public accessor; the search button is not changed.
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


    #region Event handlers

    protected void Page_Load(object sender, EventArgs e)
    {
    }

    protected void lnkButtonSearch_Click(object sender, EventArgs e)
    {
        // A missing flag counts as off, so the first click turns search on. After that, 0 becomes
        // 1 and any other stored value becomes 0. The cast expects a boxed Int32 under this key.
        if (Session["attendeeListSearch"] == null)
        {
            Session["attendeeListSearch"] = 1;
        }
        else
        {
            Int32 state = (Int32)Session["attendeeListSearch"];
            if (state == 0)
            {
                Session["attendeeListSearch"] = 1;
            }
            else
            {
                Session["attendeeListSearch"] = 0;
            }
        }
        // Passing true ends the current response, so no code after the redirect runs.
        Response.Redirect("AttendeeList.aspx", true);
    }

    protected void lnkButtonRefresh_Click(object sender, EventArgs e)
    {
        Response.Redirect("AttendeeList.aspx", true);
    }

    protected void lnkButtonFirst_Click(object sender, EventArgs e)
    {
        Session["attendeeListPage"] = 0;
        Response.Redirect("AttendeeList.aspx", true);
    }

    protected void lnkButtonPrev_Click(object sender, EventArgs e)
    {
        Int32 page = 0;
        if (Session["attendeeListPage"] != null)
        {
            page = (Int32)Session["attendeeListPage"];
        }
        // Stops at zero: page 0 stays 0 and page 3 becomes 2.
        if (page > 0)
        {
            page--;
        }
        Session["attendeeListPage"] = page;
        Response.Redirect("AttendeeList.aspx", true);
    }

    protected void lnkButtonNext_Click(object sender, EventArgs e)
    {
        Int32 page = 0;
        if (Session["attendeeListPage"] != null)
        {
            page = (Int32)Session["attendeeListPage"];
        }

        // Adds one to the stored page, starting from 0 when none is stored.
        Session["attendeeListPage"] = page + 1;
        Response.Redirect("AttendeeList.aspx", true);
    }

    protected void lnkButtonLast_Click(object sender, EventArgs e)
    {
        Int32 pageCount = 0;
        if (Session["attendeeListPageCount"] != null)
        {
            pageCount = (Int32)Session["attendeeListPageCount"];
        }
        // With no known page count there is no last page, so the click does nothing and no
        // redirect happens.
        if (pageCount == 0)
        {
            return;
        }
        // Pages are zero-based, so a count of 5 selects page 4.
        Session["attendeeListPage"] = pageCount - 1;
        Response.Redirect("AttendeeList.aspx", true);
    }

    #endregion
}
