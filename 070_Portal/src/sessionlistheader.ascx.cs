/*
 * Paging and search bar above the session list. It exposes its labels and link buttons so the list
 * can fill them in. Its click handlers change the paging or search state in the ASP.NET session
 * and redirect to SessionList.aspx, which reads that state again on load.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using Mirilix.Studio.Data;
using Mirilix.Studio.Data.EntityModel;

public partial class Controls_sessionlistheader : System.Web.UI.UserControl
{
    public Label PageSelection { get { return lblPageSelection; } }
    public Label PageSelectionItemCount { get { return lblPageSelectionItemCount; } }
    public LinkButton ButtonFirst { get { return lnkButtonFirst; } }
    public LinkButton ButtonPrev { get { return lnkButtonPrev; } }
    public LinkButton ButtonNext { get { return lnkButtonNext; } }
    public LinkButton ButtonLast { get { return lnkButtonLast; } }
    public LinkButton ButtonSearch { get { return lnkButtonSearch; } }

    /// <summary>
    /// Hides or shows every paging control, including the "of" label that has no property; the list
    /// calls it with false when paging is off.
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
    /// A missing flag turns search on; otherwise the flag flips between 0 and 1, which the list
    /// reads to show the search panel and apply the filters.
    /// </summary>
    protected void lnkButtonSearch_Click(object sender, EventArgs e)
    {
        if (Session["meetingListSearch"] == null)
            Session["meetingListSearch"] = 1;
        else
        {
            int searchEnabled = (int)Session["meetingListSearch"];
            if (searchEnabled == 0)
                Session["meetingListSearch"] = 1;
            else
                Session["meetingListSearch"] = 0;
        }
        Response.Redirect("SessionList.aspx", true);
    }

    protected void lnkButtonRefresh_Click(object sender, EventArgs e)
    {
        Response.Redirect("SessionList.aspx", true);
    }

    protected void lnkButtonFirst_Click(object sender, EventArgs e)
    {
        Session["meetingListPage"] = 0;
        Response.Redirect("SessionList.aspx", true);
    }

    /// <summary>
    /// Page numbers are zero-based; a missing number counts as 0 and Prev stops at page 0.
    /// </summary>
    protected void lnkButtonPrev_Click(object sender, EventArgs e)
    {
        int pageNumber = 0;
        if (Session["meetingListPage"] != null)
            pageNumber = (int)Session["meetingListPage"];

        if (pageNumber > 0)
            pageNumber--;

        Session["meetingListPage"] = pageNumber;
            
        Response.Redirect("SessionList.aspx", true);
    }

    protected void lnkButtonNext_Click(object sender, EventArgs e)
    {
        int pageNumber = 0;
        if (Session["meetingListPage"] != null)
            pageNumber = (int)Session["meetingListPage"];

        // No upper bound is applied here, because the list's header logic hides Next on the last
        // page.
        Session["meetingListPage"] = pageNumber + 1;

        Response.Redirect("SessionList.aspx", true);
    }

    /// <summary>
    /// The page count is the one stored under meetingListPageCount during the list's paging; with
    /// none stored or zero pages the click does nothing and no redirect happens.
    /// </summary>
    protected void lnkButtonLast_Click(object sender, EventArgs e)
    {
        int pageCount =0;
        if (Session["meetingListPageCount"] != null)
            pageCount = (int)Session["meetingListPageCount"];

        if (pageCount == 0)
            return;

        Session["meetingListPage"] = pageCount - 1;

        Response.Redirect("SessionList.aspx", true);
    }
}
