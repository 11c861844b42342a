/*
 * Header strip for the markup resource list. It exposes its labels and links so the list control
 * can fill in the range and hide buttons. Its click handlers change the page number and search
 * flag in Session, then redirect to MarkupResourceList.aspx, which reads those values on the new
 * request.
 */
using System;
using System.Web;
using Mirilix.Studio.Data;
using System.Web.UI;
using System.Web.UI.WebControls;

public partial class Controls_markupresourcelistheader : System.Web.UI.UserControl
{
    #region Properties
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

    /// <summary>
    /// Hides or shows every paging element together, including the "of" label between the range and
    /// the count.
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

    #region Events
    /// <summary>
    /// Flips the search flag between 0 and 1, starting at 1 when none is stored. The list shows the
    /// search panel while it is 1.
    /// </summary>
    protected void lnkButtonSearch_Click(object sender, EventArgs e)
    {
        // Search
        if (Session["markupResourceListSearch"] == null)
            Session["markupResourceListSearch"] = 1;
        else
        {
            int state = (int)Session["markupResourceListSearch"];

            if (state == 0)
                Session["markupResourceListSearch"] = 1;
            else
                Session["markupResourceListSearch"] = 0;
        }

        // Passing true ends the current response, so nothing after the redirect runs.
        Response.Redirect("MarkupResourceList.aspx", true);
    }

    protected void lnkButtonRefresh_Click(object sender, EventArgs e)
    {
        Response.Redirect("MarkupResourceList.aspx", true);
    }

    protected void lnkButtonFirst_Click(object sender, EventArgs e)
    {
        Session["markupResourceListPage"] = 0;
        Response.Redirect("MarkupResourceList.aspx", true);
    }

    protected void lnkButtonPrev_Click(object sender, EventArgs e)
    {
        int page = 0;
        if (Session["markupResourceListPage"] != null)
            page = (int)Session["markupResourceListPage"];

        if (page > 0)
            page--;

        Session["markupResourceListPage"] = page;

        Response.Redirect("MarkupResourceList.aspx", true);
    }

    protected void lnkButtonNext_Click(object sender, EventArgs e)
    {
        int page = 0;
        if (Session["markupResourceListPage"] != null)
            page = (int)Session["markupResourceListPage"];

        // No upper limit is checked here. The list control hides Next on the last page.
        Session["markupResourceListPage"] = page + 1;

        Response.Redirect("MarkupResourceList.aspx", true);
    }

    /// <summary>
    /// The page count comes from GetData's paging call. It is turned into the zero-based last page,
    /// so 4 pages gives page 3.
    /// </summary>
    protected void lnkButtonLast_Click(object sender, EventArgs e)
    {
        int page = 0;
        if (Session["markupResourceListPageCount"] != null)
            page = (int)Session["markupResourceListPageCount"];

        // With no stored count, the click does nothing and no redirect happens.
        if (page == 0)
        {
            // Error
            return;
        }
        else
            page--;

        Session["markupResourceListPage"] = page;

        Response.Redirect("MarkupResourceList.aspx", true);
    }
    #endregion

}
